/*
 * Loads every organization linked to one repair relation as a read-only CSLA list. GetInfoList
 * sends the relation ID through the data portal to DataPortal_Fetch. That method runs a stored
 * procedure and adds one RepairRelationOrganizationInfo for each returned row.
 */
using System;
using Csla;
using FASTER.Application.Common;
using System.Data;


namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// RepairRelationOrganizationInfoList (Read Only list of RepairRelationOrganizationInfo).
    /// </summary>
    [Serializable()]
    public class RepairRelationOrganizationInfoList : ReadOnlyListBase<RepairRelationOrganizationInfoList, RepairRelationOrganizationInfo>
    {
        #region Constructor

        /// <summary>
        /// The data portal creates the list through this private constructor before it calls
        /// DataPortal_Fetch.
        /// </summary>
        private RepairRelationOrganizationInfoList() { /* require use of factory method */ }

        #endregion

        #region Factory Methods

        public static RepairRelationOrganizationInfoList GetInfoList(int repairRelationID)
        {
            return DataPortal.Fetch<RepairRelationOrganizationInfoList>(repairRelationID);
        }

        #endregion Factory Methods

        #region Data Access
        private void DataPortal_Fetch(int criteria)
        {
            // Change notifications are switched off and the list is briefly made writable, because
            // a ReadOnlyListBase rejects Add while IsReadOnly is true.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var tennantManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper command = tennantManager.CreateCommand(CommandType.StoredProcedure, "Maint.RepairRelationOrganizationGet"))
            {
                command.Parameters.Add(tennantManager.CreateParameter("@p_RepairRelationID", criteria));
                // The current user's ID is passed to the procedure together with the relation ID.
                command.Parameters.Add(tennantManager.CreateParameter("@p_UserID", FASTER.Application.Common.Function.GetCurrentUserID()));

                using (var dr = new NullableDataReader(command.ExecuteReader()))
                {
                    while (dr.Read())
                    {
                        Add(new RepairRelationOrganizationInfo(dr));
                    }
                }
            }

            // Both flags are restored after loading, so callers get a list that cannot be changed.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
