/*
 * Loads every part-fill row for one part request into a read-only list of PartFillInfo items,
 * after the same PartGet permission check. Fetching goes through the CSLA data portal into
 * DataPortal_Fetch(int). It calls Maint.PartFillGet with only the request ID and builds one child
 * from each row through the internal PartFillInfo constructor.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Parts
{
    [Serializable]
    public class PartFillInfoList : ReadOnlyListBase<PartFillInfoList, PartFillInfo>
    {
        #region Factory Method

        public PartFillInfoList()
        { }

        #endregion

        #region Data Access
        public static bool CanGetObject()
        {
            return PartPermission.Check(FASTER.Application.Security.MaintenancePerm.PartGet);
        }

        public static PartFillInfoList GetInfoList(int partRequestID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartFillInfoList"));

            return DataPortal.Fetch<PartFillInfoList>(partRequestID);
        }

        private void DataPortal_Fetch(int criteria)
        {
            // List-changed events are paused and the read-only lock is lifted while loading, so
            // Add is allowed and no event fires per item; both settings are restored after the
            // reader is exhausted.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartFillGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartRequestID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Items keep the row order the procedure returns, and an empty result
                        // leaves the list empty without raising an error.
                        while (dr.Read())
                            this.Add(new PartFillInfo(dr));
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion

    }
}
