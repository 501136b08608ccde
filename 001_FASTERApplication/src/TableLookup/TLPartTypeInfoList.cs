/*
 * Read-only list of TLPartTypeInfo items, loaded either in full or filtered by the IsObsolete
 * flag. Both fetches call faster.TLPartTypeGet without parameters and add one item per returned
 * row. The filtered variant skips rows whose flag differs from the criteria. During loading the
 * list is unlocked and change notification is off; both are restored afterwards.
 */
using System;
using System.Data;
using System.Security;

using Csla;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// TLPartTypeInfoList is the list collection for Lookup Part Type.
	/// </summary>
	[Serializable()]
	public class TLPartTypeInfoList : ReadOnlyListBase<TLPartTypeInfoList, TLPartTypeInfo>
	{

		#region  Factory Methods

		private TLPartTypeInfoList()
		{
			/* Require use of factory methods */
		}

		/// <summary>
		/// Returns true unconditionally, so the SecurityException in both GetInfoList overloads is
		/// never thrown as written.
		/// </summary>
		public static bool CanGetObject()
		{
			return true;
		}

		/// <summary>
		/// Retrieves all TLPartTypeInfo objects.
		/// </summary>
		public static TLPartTypeInfoList GetInfoList()
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartTypeInfoList"));
			return DataPortal.Fetch<TLPartTypeInfoList>();
		}
		/// <summary>
		/// Retrieves by criteria the TLPartTypeInfo objects that match the criteria.
		/// </summary>
		public static TLPartTypeInfoList GetInfoList(bool isObselete)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartTypeInfoList"));
			// The bool criteria routes to DataPortal_Fetch(bool).
			return DataPortal.Fetch<TLPartTypeInfoList>(isObselete);
		}
		#endregion

		#region  Data Access

		/// <summary>
		/// Retrieves a list of TLPartTypeInfo objects.
		/// </summary>
		private void DataPortal_Fetch()
		{
			// Change events are suppressed while adding and the read-only lock is lifted so Add is
			// allowed; both are restored after the reader is consumed.
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartTypeGet"))
				{
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						while (dr.Read())
						{
							Add(new TLPartTypeInfo(dr));
						}
					}
				}
			}

			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		private void DataPortal_Fetch(bool criteria)
		{
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartTypeGet"))
				{
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						while (dr.Read())
						{
							// Filtering happens here, not in the database: every row is read and
							// only those whose flag equals the criteria are added, so
							// GetInfoList(true) keeps only obsolete types.
							if (dr.GetBoolean("IsObsolete").Equals(criteria))
							{
								Add(new TLPartTypeInfo(dr));
							}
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
