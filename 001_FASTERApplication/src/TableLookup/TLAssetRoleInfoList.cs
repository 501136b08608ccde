using System;

using Csla;

using FASTER.Application.Common;
using FASTER.Application.Security;

using ExceptionResources = FASTER.Application.Common.ExceptionResources;
namespace FASTER.Application.TableLookup
{
	#region TLAssetRoleInfoList

	/// <summary>
	/// TLAssetRoleInfoList (read only list).<br/>
	/// This is a generated <see cref="TLAssetRoleInfoList"/> business object.
	/// </summary>
	/// <remarks>
	/// This class is a root collection.<br/>
	/// The items of the collection are <see cref="TLAssetRoleInfo"/> objects.
	/// </remarks>
	[Serializable]
	public class TLAssetRoleInfoList : ReadOnlyListBase<TLAssetRoleInfoList, TLAssetRoleInfo>
	{
		#region Authorization Rules

		public static bool CanGetObject()
		{
			return true;
		}

		#endregion

		#region Factory Methods

		/// <summary>
		/// Returns every role, obsolete or not.
		/// </summary>
		public static TLAssetRoleInfoList GetInfoList()
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetRoleInfoList"));
			return DataPortal.Fetch<TLAssetRoleInfoList>();
		}

		/// <summary>
		/// Returns only roles whose IsObsolete equals the argument; true yields just the obsolete
		/// ones.
		/// </summary>
		public static TLAssetRoleInfoList GetInfoList(bool isObsolete)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetRoleInfoList"));
			return DataPortal.Fetch<TLAssetRoleInfoList>(isObsolete);
		}
		#endregion

		#region Constructor
		private TLAssetRoleInfoList() { /* require use of factory methods */ }
		#endregion

		#region Data Access

		/// <summary>
		/// Loads a <see cref="TLAssetRoleInfoList"/> collection from the database.
		/// </summary>
		private void DataPortal_Fetch()
		{
			// Events are off and the list is opened for writing only while loading, so binding
			// sees no per-item notifications.
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAssetRoleGet"))
				{
					using (var dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						while (dr.Read())
						{
							Add(new TLAssetRoleInfo(dr));
						}
					}
				}
			}
			// Restores read-only state only after the reader closes; an exception during the load
			// skips this.
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		/// <summary>
		/// Loads a <see cref="TLAssetRoleInfoList"/> collection from the database.
		/// </summary>
		private void DataPortal_Fetch(bool criteria)
		{
			RaiseListChangedEvents = false;
			IsReadOnly = false;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAssetRoleGet"))
				{
					using (var dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						while (dr.Read())
						{
							// The filter runs here in code, so every row is still read from the
							// database and the unmatched ones are dropped.
							if (dr.GetBoolean("IsObsolete").Equals(criteria))
								this.Add(new TLAssetRoleInfo(dr));
						}
					}
				}
			}
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}
		#endregion
	}
	#endregion
}
