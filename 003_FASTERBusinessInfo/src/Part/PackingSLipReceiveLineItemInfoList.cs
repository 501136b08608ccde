/*
 * Loads the receive line items for one packing slip into a read-only CSLA list. GetInfoList passes
 * the packing slip ID to DataPortal.Fetch. Its DataPortal_Fetch then calls
 * Inventory.PackingSlipLineItemGet and wraps each returned row in a PackingSlipReceiveLineItemInfo
 * through that class's SafeDataReader constructor.
 */
using FASTER.Application.Common;
using System;
using System.Data;

using Csla;
using Csla.Data;

namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class PackingSlipReceiveLineItemInfoList : ReadOnlyListBase<PackingSlipReceiveLineItemInfoList, PackingSlipReceiveLineItemInfo>
    {
        #region Business Methods

        #endregion

        #region Factory Methods

        private PackingSlipReceiveLineItemInfoList()
        { /* require use of factory methods */ }

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Throws SecurityException when CanGetObject denies access; otherwise the bare packing
        /// slip ID serves as the fetch criteria.
        /// </summary>
        public static PackingSlipReceiveLineItemInfoList GetInfoList(int packingSlipID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "PackingSlipReceiveLineItemInfoList"));

            return DataPortal.Fetch<PackingSlipReceiveLineItemInfoList>(packingSlipID);
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            // Events are turned off and the read-only lock is lifted so Add can run while loading,
            // and both are restored at the end. An ID that returns no rows yields an empty list,
            // not an error.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var ctm = ctx.CreateCommand(CommandType.StoredProcedure,
                "Inventory.PackingSlipLineItemGet"))
                {
                    ctm.Parameters.Add(ctx.CreateParameter("@p_PackingSlipID", criteria));
                    using (var rdr = new SafeDataReader(ctm.ExecuteReader()))
                    {
                        while (rdr.Read())
                        {
                            Add(new PackingSlipReceiveLineItemInfo(rdr));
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
