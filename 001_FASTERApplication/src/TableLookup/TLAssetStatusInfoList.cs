using System;
using System.Data;
using System.Security;

using FASTER.Application.Common;

using Csla;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// TLAssetStatusInfoList (read only list).<br/>
	/// This is a generated base class of <see cref="TLAssetStatusInfoList"/> business object.
	/// </summary>
	[Serializable]
	public class TLAssetStatusInfoList : ReadOnlyListBase<TLAssetStatusInfoList, TLAssetStatusInfo>
	{
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="TLAssetStatusInfoList"/> class.
		/// </summary>
		/// <remarks> Do not use to create a Csla object. Use factory methods instead.</remarks>
		private TLAssetStatusInfoList()
		{ /* require use of factory method */ }
		#endregion

		#region Factory Methods

		/// <summary>
		/// Determines whether this instance [can get object].
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
		/// </returns>
		public static bool CanGetObject()
		{
			return true;
		}


		/// <summary>
		/// Factory method. Retrieves a read only list object (without filter).
		/// </summary>
		public static TLAssetStatusInfoList GetInfoList()
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetStatusInfoList"));

			return DataPortal.Fetch<TLAssetStatusInfoList>();
		}


		/// <summary>
		/// Factory method. Retrieves a read only list object (with filters).
		/// </summary>
		public static TLAssetStatusInfoList GetInfoList(bool isObsolete)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetStatusInfoList"));

			return DataPortal.Fetch<TLAssetStatusInfoList>(isObsolete);
		}

		#endregion

		#region Data Access

		/// <summary>
		/// Loads all <see cref="TLAssetStatusInfoList"/> read only list object (without filter).
		/// </summary>
		private void DataPortal_Fetch()
		{
			// Loading is suppressed from raising list-changed events and the read-only lock is
			// lifted, because Add would otherwise be refused on a read-only list.
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetStatusGet"))
				{
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						while (dr.Read())
						{ Add(new TLAssetStatusInfo(dr)); }
					}
				}
			}
			// The lock is restored only after every row is added; if the reader throws, these two
			// lines never run on this instance.
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}


		/// <summary>
		/// Loads all <see cref="TLAssetStatusInfoList"/> read only list object (with filters).
		/// </summary>
		private void DataPortal_Fetch(bool criteria)
		{
			// Same load pattern as the unfiltered fetch: unlock, add, relock.
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				// The procedure is called with no parameters and every row is read; the IsObsolete
				// filter is applied here in memory, not by the database.
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetStatusGet"))
				{
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						while (dr.Read())
						{
							// Only rows whose IsObsolete equals the flag are kept, so false gives
							// the active codes and true gives only the obsolete ones.
							if (dr.GetBoolean("IsObsolete").Equals(criteria))
							{ Add(new TLAssetStatusInfo(dr)); }
						}
					}
				}
			}
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		#endregion
	}
}
