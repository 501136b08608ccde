/*
 * Loads every shipping location, or only those with a given obsolete flag, as a read-only CSLA
 * list of TLShippingLocationInfo items built row by row from faster.TLShippingLocationGet.
 */
using System;
using System.Data;
using System.Web;
using Csla;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla.Validation;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
	[Serializable]
	public class TLShippingLocationInfoList : ReadOnlyListBase<TLShippingLocationInfoList, TLShippingLocationInfo>
	{
        #region Constructor(s)
		
		private TLShippingLocationInfoList() { }
		
		#endregion

		#region Getter Methods

		public static bool CanGetObject() {
			/* More granular: return ApplicationContext.User.IsInRole("OBJECT") */
			return true;
		}
		
		public static TLShippingLocationInfoList GetInfoList() {
			if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLShippingLocationInfoList"));

			return DataPortal.Fetch<TLShippingLocationInfoList>();
		}

		/// <summary>
		/// The bool goes to the data portal as the criteria, which routes it to the
		/// DataPortal_Fetch(bool) overload.
		/// </summary>
		public static TLShippingLocationInfoList GetInfoList(bool isObsolete)
		{
			if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLShippingLocationInfoList"));

			return DataPortal.Fetch<TLShippingLocationInfoList>(isObsolete);
		}

		#endregion

		#region Data Access

		private void DataPortal_Fetch()
		{
			// Change events are muted and the list is opened for writing only while rows are
			// added; both are restored at the end so callers receive a read-only list.
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLShippingLocationGet"))
				{
					using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						while (rdr.Read())
						{
							// Each row becomes an item through the internal reader constructor,
							// which runs the item's own Fetch on the current row.
							Add(new TLShippingLocationInfo(rdr));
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

			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLShippingLocationGet"))
				{
					using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						while (rdr.Read())
						{
							// Filtering happens here, not in the procedure: every row is read and
							// only those whose IsObsolete equals the criteria are kept, so
							// GetInfoList(false) keeps rows with IsObsolete false.
							if (rdr.GetBoolean("IsObsolete").Equals(criteria))
							{
								Add(new TLShippingLocationInfo(rdr));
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
