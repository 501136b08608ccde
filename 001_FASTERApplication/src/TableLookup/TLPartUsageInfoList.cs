/*
 * Read-only list of TLPartUsageInfo items loaded by calling faster.TLPartUsageGet with no
 * parameters. The parameterless factory keeps every returned row. The bool overload keeps only
 * rows whose IsObsolete equals its argument, and it filters in memory after the query.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using System.Security;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
	[Serializable()]
	public class TLPartUsageInfoList:ReadOnlyListBase<TLPartUsageInfoList, TLPartUsageInfo>
	{
        #region - Authorization Rules -

        public static bool CanGetObject()
        {
            return true;
        }
        #endregion
        #region - Factory Methods -

        private TLPartUsageInfoList()
        { /* require use of factory methods */ }

        public static TLPartUsageInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartUsageInfoList"));
            return DataPortal.Fetch<TLPartUsageInfoList>();
        }

        /// <summary>
        /// The filtering happens row by row in DataPortal_Fetch(bool): true keeps only obsolete
        /// entries and false only active ones.
        /// </summary>
        public static TLPartUsageInfoList GetInfoList(bool isObselete)
        {
           
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartUsageInfoList"));
            return DataPortal.Fetch<TLPartUsageInfoList>(isObselete);
        }
		#endregion

		#region DataPortal Methods

		private void DataPortal_Fetch()
		{
			// The list is opened for adding, and change notifications are suppressed while rows
			// are added; both are restored afterwards, so callers receive a locked list.
			RaiseListChangedEvents = false;
			IsReadOnly = false;
			using (Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
                using (Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartUsageGet"))
				{
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						while (dr.Read())
							this.Add(new TLPartUsageInfo(dr));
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
            using (Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
                using (Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPartUsageGet"))
				{
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						while (dr.Read())
						{
							// Non-matching rows are skipped without building an item.
							if (dr.GetBoolean("IsObsolete").Equals(criteria))
								this.Add(new TLPartUsageInfo(dr));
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
