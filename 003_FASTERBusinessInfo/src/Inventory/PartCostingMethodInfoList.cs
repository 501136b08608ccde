/*
 * Builds a read-only list of part costing method records. It runs the same stored procedure used
 * for a single record, here with no parameter, and wraps each returned row in a
 * PartCostingMethodInfo through its internal reader constructor. GetInfoList reaches
 * DataPortal_Fetch through the CSLA data portal.
 */
using System;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using System.Security;
using System.Data;

namespace FASTER.BusinessInfo.Inventory
{
    [Serializable()]
    public class PartCostingMethodInfoList : ReadOnlyListBase<PartCostingMethodInfoList, PartCostingMethodInfo>
    {
        #region "Constructor"
        private PartCostingMethodInfoList() { }
        #endregion

        #region "Factory Methods"
        public static bool CanGetObject()
        {
            return true;
        }

        public static PartCostingMethodInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartCostingMethodInfoList"));
            return DataPortal.Fetch<PartCostingMethodInfoList>();
        }
        #endregion
        #region "Data Access"
       
        private void DataPortal_Fetch()
        {
            // List-changed events stay off and the read-only flag is lifted so that Add can be
            // called during the load. Both are restored after the reader is closed, and a result
            // with no rows leaves an empty list.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {           
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.PartCostingMethodGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new PartCostingMethodInfo(dr));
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
