/*
 * Provides a read-only list of AdjustmentInfo items, either every row from
 * Accounting.AdjustmentGet or a filtered set from Accounting.AdjustmentSearchGet. The factories
 * check the same permission as AdjustmentInfo. They then call the DataPortal, which picks the
 * fetch overload from the criteria type: nothing, or a BillingAdjustmentSearchCriteria.
 * SetCommandParameters copies every search field into a stored procedure parameter, and each row
 * becomes an AdjustmentInfo through its reader constructor.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using System.Data.SqlClient;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla.Data;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable()]
    public class AdjustmentInfoList
        : ReadOnlyListBase<AdjustmentInfoList, AdjustmentInfo>
    {
        #region Constructors

        /// <summary>
        /// Private so that lists are created only through GetInfoList and the DataPortal.
        /// </summary>
        private AdjustmentInfoList() { }

        #endregion
        #region Factory Methods

        public static bool CanGetObject()
        {
            // The list requires the same AdjustmentGet permission as AdjustmentInfo.CanGetObject.
            return AdjustmentInfo.CanGetObject();
        }
        public static AdjustmentInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AdjustmentInfoList"));
            
            return DataPortal.Fetch<AdjustmentInfoList>();
        }
        public static AdjustmentInfoList GetInfoList(BillingAdjustmentSearchCriteria billingAdjustmentSearchCriteria)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AdjustmentInfoList"));

            // The search object is passed as the criteria, so it must be serializable; it reaches
            // DataPortal_Fetch(BillingAdjustmentSearchCriteria).
            return DataPortal.Fetch<AdjustmentInfoList>(billingAdjustmentSearchCriteria);
        }

        private void DataPortal_Fetch()
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // No parameters are added here, so the procedure runs with none supplied.
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Accounting.AdjustmentGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new AdjustmentInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(BillingAdjustmentSearchCriteria billingAdjustmentSearchCriteria)
        {
            // As in the other fetches, Add needs IsReadOnly cleared, and ListChanged events are
            // suppressed until the whole result is loaded.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Accounting.AdjustmentSearchGet"))
                {
                    // Parameters must be added after the command is created and before
                    // ExecuteReader runs.
                    SetCommandParameters(cm, cmd, billingAdjustmentSearchCriteria);
                    
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new AdjustmentInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// All ten parameters are always added, whether or not the corresponding filter is set.
        /// Unset nullable filters pass their null value straight through.
        /// </summary>
        private void SetCommandParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd, BillingAdjustmentSearchCriteria billingAdjustmentSearchCriteria)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", billingAdjustmentSearchCriteria.DocumentID));
            // An empty string is turned into null, so "" and null send the same value. For
            // example, an AssetNumber of "" is sent as null. Organization is handled the same way.
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetNumber", string.IsNullOrEmpty(billingAdjustmentSearchCriteria.AssetNumber) ? null : billingAdjustmentSearchCriteria.AssetNumber));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Organization", string.IsNullOrEmpty(billingAdjustmentSearchCriteria.Organization) ? null : billingAdjustmentSearchCriteria.Organization));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AccountChargeTypeID", billingAdjustmentSearchCriteria.AccountChargeTypeID));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DepartmentID", billingAdjustmentSearchCriteria.DepartmentID));
            // ExactMatchFlag is a plain bool, so it is always sent, with false when it was never
            // set.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ExactMatchFlag", billingAdjustmentSearchCriteria.ExactMatchFlag));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Billed", billingAdjustmentSearchCriteria.Billed));
            cmd.Parameters.Add(ctx.CreateParameter("@p_UnBilled", billingAdjustmentSearchCriteria.UnBilled));
            cmd.Parameters.Add(ctx.CreateParameter("@p_StartDate", billingAdjustmentSearchCriteria.StartDate));
            cmd.Parameters.Add(ctx.CreateParameter("@p_EndDate", billingAdjustmentSearchCriteria.EndDate));
        }
        #endregion
    }
}
