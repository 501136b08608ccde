/*
 * Loads all task steps of one repair relation as a read-only CSLA list. GetInfoList sends the
 * relation ID through the data portal to DataPortal_Fetch. That method runs a stored procedure and
 * wraps each returned row in a RepairRelationTaskInfo, in the order the reader returns the rows.
 */
using System;
using Csla;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// RepairRelationTaskInfoList (Read Only list of RepairRelationTaskInfo).
    /// </summary>
    [Serializable()]
    public class RepairRelationTaskInfoList : ReadOnlyListBase<RepairRelationTaskInfoList, RepairRelationTaskInfo>
    {
        #region Constructor

        private RepairRelationTaskInfoList() { /* require use of factory method */ }

        #endregion

        #region Factory Methods

        public static RepairRelationTaskInfoList GetInfoList(int repairRelationID)
        {
            return DataPortal.Fetch<RepairRelationTaskInfoList>(repairRelationID);
        }

        #endregion Factory Methods

        #region Data Access
        private void DataPortal_Fetch(int criteria)
        {
            // The list is made writable and its events are silenced only while loading, because
            // ReadOnlyListBase refuses Add while IsReadOnly is true.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var tennantManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper command = tennantManager.CreateCommand(CommandType.StoredProcedure, "Maint.RepairRelationTaskGet"))
            {
                // Only the relation ID is sent here. Unlike the organization list, no user ID is
                // passed.
                command.Parameters.Add(tennantManager.CreateParameter("@p_RepairRelationID", criteria));

                using (var dr = new NullableDataReader(command.ExecuteReader()))
                {
                    while (dr.Read())
                    {
                        Add(new RepairRelationTaskInfo(dr));
                    }
                }
            }

            // The list is locked again and notifications are resumed once every row has been
            // added.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
