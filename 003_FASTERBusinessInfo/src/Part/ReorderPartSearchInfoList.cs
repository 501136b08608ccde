using System;
using System.Data;
using FASTER.Application.Common;
using Csla;
using System.Security.Principal;
using System.Security;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// Represents a readonly collection of <see cref="ReorderPartSearchInfo"/> objects.
    /// </summary>
    [Serializable]
    public class ReorderPartSearchInfoList : ReadOnlyListBase<ReorderPartSearchInfoList, ReorderPartSearchInfo>
    {
        #region Factory Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="ReorderPartSearchInfoList"/> class.
        /// </summary>
        private ReorderPartSearchInfoList() { }

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            // Always true, so the SecurityException in GetInfoList is never thrown while this
            // holds.
            return true;
        }

        /// <summary>
        /// Gets ReOrderPart infos the list.
        /// </summary>
        /// <param name="partReorderCriteria">The part reorder criteria.</param>
        /// <returns></returns>
        public static ReorderPartSearchInfoList GetInfoList(PartReorderCriteria partReorderCriteria)
        {

            // Checked before the data portal call, so a denied caller never reaches the database.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ReorderPartSearchInfoList"));

            // The criteria go in an object array and reach DataPortal_Fetch(PartReorderCriteria)
            // as its single argument.
            return DataPortal.Fetch<ReorderPartSearchInfoList>(new object[] { partReorderCriteria });
        }
        #endregion

        #region Data Access
        /// <summary>
        /// Fetches the data.
        /// </summary>
        /// <param name="partReorderCriteria">The criteria.</param>
        private void DataPortal_Fetch(PartReorderCriteria partReorderCriteria)
        {

            // Events are off and the list is opened for edits while rows are added; both are
            // restored at the end.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager ccm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ccm.CreateCommand(CommandType.StoredProcedure, "Inventory.ReorderPartSearchGet"))
                {
                    // Every criteria value is passed as given, so filters left null or zero are
                    // sent to the procedure that way.
                    cmd.Parameters.Add(ccm.CreateParameter("@p_VendorID", partReorderCriteria.VendorID)); 
                    cmd.Parameters.Add(ccm.CreateParameter("@p_PartNumber", partReorderCriteria.PartNumber));
                    cmd.Parameters.Add(ccm.CreateParameter("@p_Storeroom", partReorderCriteria.Storeroom));
                    cmd.Parameters.Add(ccm.CreateParameter("@p_PartCategory", partReorderCriteria.PartCategory));
                    cmd.Parameters.Add(ccm.CreateParameter("@p_BinLocation", partReorderCriteria.BinLocation));
                    cmd.Parameters.Add(ccm.CreateParameter("@p_PartUsage", partReorderCriteria.PartUsage));
                    cmd.Parameters.Add(ccm.CreateParameter("@p_ExactMatch", partReorderCriteria.ExactMatch));
                    
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // One item per row; if nothing matches, the result is an empty list,
                            // not null.
                            Add(new ReorderPartSearchInfo(dr));
                        }
                    }
                }
            }

            // Skipped if the query throws, but the list is then discarded by the failed fetch
            // anyway.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion

    }
}
