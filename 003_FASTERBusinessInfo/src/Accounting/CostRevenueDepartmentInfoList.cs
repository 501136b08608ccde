/*
 * Loads the department cost and revenue rows for one cost category into a read-only list. The
 * static factory passes the category string through the CSLA DataPortal, which calls
 * DataPortal_Fetch. That method runs a stored procedure and wraps each returned row in a
 * CostRevenueDepartmentInfo.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable]
    public class CostRevenueDepartmentInfoList : ReadOnlyListBase<CostRevenueDepartmentInfoList, CostRevenueDepartmentInfo>
    {
        private CostRevenueDepartmentInfoList() { }

        public static bool CanGetObject()
        {
            return true;
        }

        public static CostRevenueDepartmentInfoList GetCostRevenueDepartmentInfoList(string costCategory)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,
                                                          "AccountingCostCategoryInfoList"));

            return DataPortal.Fetch<CostRevenueDepartmentInfoList>(costCategory);
        }

        protected void DataPortal_Fetch(string criteria)
        {
            // Change notifications are silenced and the read-only lock is lifted so Add can fill
            // the list. Both are restored at the end in reverse order.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                                                               "Accounting.CostRevenueDepartmentDetailGet"))
                {
                    // The criteria string is the procedure's only parameter. An empty result set
                    // leaves the list empty.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CostCategory",criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            Add(new CostRevenueDepartmentInfo(dr));
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
    }
}
