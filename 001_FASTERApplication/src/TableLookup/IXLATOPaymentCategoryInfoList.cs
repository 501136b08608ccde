/*
 * Loads every payment category the procedure returns into a read-only list. GetInfoList checks
 * permission and fetches through DataPortalCache. DataPortal_Fetch then runs
 * faster.IXLATOPaymentCategoryGet with no parameters. Each row is wrapped in an
 * IXLATOPaymentCategoryInfo through that class's internal reader constructor.
 */
using System;
using Csla.Data;
using Csla;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    ///  IXLATOPaymentCategoryInfoList class (read only collection)
    /// </summary>
    [Serializable]
    public class IXLATOPaymentCategoryInfoList : ReadOnlyListBase<IXLATOPaymentCategoryInfoList, IXLATOPaymentCategoryInfo>
    {
        #region Constructors

        private IXLATOPaymentCategoryInfoList()
        { }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Always true, so GetInfoList never raises the SecurityException as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static IXLATOPaymentCategoryInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOPaymentCategoryInfoList"));
            return DataPortalCache.DataPortalFetch<IXLATOPaymentCategoryInfoList>();
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch()
        {
            // List events are muted and the read-only flag lifted while loading, because a
            // read-only list refuses Add. Both settings are put back after the reader and
            // connection are disposed.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOPaymentCategoryGet"))
                {


                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        // One item is added per row. An empty result leaves an empty list rather
                        // than raising an error.
                        while (dr.Read())
                            this.Add(new IXLATOPaymentCategoryInfo(dr));
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
