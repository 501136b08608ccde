using System;
using System.Data;
using System.Security;
using System.Data.SqlClient;
using Csla;
using Csla.Serialization;
using Csla.Data;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// TLReplaceGroupInfoList (read only list).<br/>
	/// This is a generated base class of <see cref="TLReplaceGroupInfoList"/> business object.
	/// </summary>
	/// <remarks>
	/// This class is a read only collection.<br/>
	/// The items of the collection are of type <see cref="TLReplaceGroupInfo"/> objects.
	/// </remarks>
	[Serializable()]
	public class TLReplaceGroupInfoList : Csla.ReadOnlyListBase<TLReplaceGroupInfoList, TLReplaceGroupInfo>
	{
		#region " Constructor "

		/// <summary>
		/// Initializes a new instance of the <see cref="TLReplaceGroupInfoList"/> class.
		/// </summary>
		/// <remarks> Do not use to create a Csla list. Use factory methods instead.</remarks>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		private TLReplaceGroupInfoList()
		{
			/* Require use of factory methods */
		}

    /// <summary>
    /// Check if the user has permission
    /// </summary>
    /// <returns></returns>
    public static bool CanGetObject()
		{
      return true ;
		}

		#endregion
		#region " Factory Methods "

		/// <summary>
		/// Factory method. Loads a <see cref="TLReplaceGroupInfoList"/> collection.
		/// </summary>
		/// <returns>A reference to the fetched <see cref="TLReplaceGroupInfoList"/> collection.</returns>
		public static TLReplaceGroupInfoList GetInfoList()
		{
			if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "TLReplaceGroupInfoList"));
			return Csla.DataPortal.Fetch<TLReplaceGroupInfoList>();
		}

		
		/// <summary>
		/// Factory method. Loads a <see cref="TLReplaceGroupInfoList"/> collection.
		/// </summary>
		/// <returns>A reference to the fetched <see cref="TLReplaceGroupInfoList"/> collection.</returns>
		public static TLReplaceGroupInfoList GetInfoList(bool isObsolete)
		{
			if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "TLReplaceGroupInfoList"));
			return Csla.DataPortal.Fetch<TLReplaceGroupInfoList>(isObsolete);
		}

		#endregion
		#region " Data Access Methods "

		/// <summary>
		/// Loads all <see cref="TLReplaceGroupInfoList"/> collection items from the given SafeDataReader.
		/// </summary>
		private void DataPortal_Fetch()
		{
			// Suspends change notifications and unlocks the list so items can be added, then both
			// are restored after loading.
			RaiseListChangedEvents = false;
      IsReadOnly = false;


			using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
			using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLReplaceGroupGet"))
			{
				using (var dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
				{
					// An empty result leaves an empty list; no exception is thrown.
					while (dr.Read())
					{
						Add(new TLReplaceGroupInfo(dr));
					}
				}
			}
			// Restoring these only after the using blocks means a failed read leaves a list that
			// is never returned.
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		/// <summary>
		/// Loads all <see cref="TLReplaceGroupInfoList"/> collection items from the given SafeDataReader.
		/// </summary>
		/// <param name="criteria">The Is Obsolete.</param>
		private void DataPortal_Fetch(bool criteria)
		{
			RaiseListChangedEvents = false;
      IsReadOnly = false;


			using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
			using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLReplaceGroupGet"))
			{
				using (var dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
				{
					while (dr.Read())
					{ if(dr.GetBoolean("IsObsolete").Equals(criteria))
					{
						Add(new TLReplaceGroupInfo(dr));
					} }
				}
			}
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		#endregion
	}
}
