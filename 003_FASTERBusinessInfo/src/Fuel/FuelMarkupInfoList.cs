/*
 * Loads every fuel markup row as a read-only CSLA list. GetInfoList calls DataPortal.Fetch with no
 * criteria, which runs DataPortal_Fetch(). That method calls faster.FuelMarkupGet with no
 * parameters and wraps each row in a FuelMarkupInfo through its internal reader constructor.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Fuel
{
    [Serializable]
    public class FuelMarkupInfoList : ReadOnlyListBase<FuelMarkupInfoList, FuelMarkupInfo>
    {

        private FuelMarkupInfoList()
        { /* Require use of factory method */ }
        #region Factory Methods
        public static bool CanGetObject()
        {
            return true;
        }

        public static FuelMarkupInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                 string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(FuelMarkupInfoList).Name));

            return DataPortal.Fetch<FuelMarkupInfoList>();
        }
        #endregion

        #region Data Access
        private void DataPortal_Fetch()
        {
            // The list is unlocked and its change events are muted only while rows are added. Both
            // settings are restored after the reader is closed.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.FuelMarkupGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // An empty result leaves the list empty rather than throwing, which
                            // differs from the single-item FuelMarkupInfo.GetInfo.
                            Add(new FuelMarkupInfo(dr));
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
