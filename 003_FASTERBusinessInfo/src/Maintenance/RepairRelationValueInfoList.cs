/*
 * Loads the values of one repair relation as a read-only CSLA list, either across all kinds or for
 * one RelationBy kind. Each GetInfoList overload hands a different criteria type to the data
 * portal. The data portal then calls the DataPortal_Fetch overload whose parameter type matches.
 * Both fetches run the same stored procedure. The int fetch sends only the relation ID and builds
 * rows with the full reader. The Criteria fetch also sends the kind and builds rows that read only
 * that kind's columns.
 */
using System;
using Csla;
using System.Data;
using FASTER.Application.Common;


namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// RepairRelationValueInfoList.
    /// </summary>
    [Serializable()]
    public class RepairRelationValueInfoList : ReadOnlyListBase<RepairRelationValueInfoList, RepairRelationValueInfo>
    {
        #region Constructor

        private RepairRelationValueInfoList() { /* require use of factory method */ }

        #endregion

        #region Factory Methods

        /// <summary>
        /// A plain int routes to DataPortal_Fetch(int), so each row is read with every column.
        /// </summary>
        public static RepairRelationValueInfoList GetInfoList(int repairRelationID)
        {
            return DataPortal.Fetch<RepairRelationValueInfoList>(repairRelationID);
        }

        /// <summary>
        /// Both values are wrapped in a Criteria object, because the data portal takes one criteria
        /// argument and chooses the fetch method by its type.
        /// </summary>
        public static RepairRelationValueInfoList GetInfoList(int repairRelationID, int relationByID)
        {
            return DataPortal.Fetch<RepairRelationValueInfoList>(new Criteria(repairRelationID, relationByID));
        }

        #endregion Factory Methods

        #region Data Access
        private void DataPortal_Fetch(int critria)
        {
            // Writing is unlocked and events are suppressed only for the load, since
            // ReadOnlyListBase blocks Add while read-only.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var tennantManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var command = tennantManager.CreateCommand(CommandType.StoredProcedure, "Maint.RepairRelationValueGet"))
            {
                command.Parameters.Add(tennantManager.CreateParameter("@p_RepairRelationID", critria));

                using (var dr = new NullableDataReader(command.ExecuteReader()))
                {
                    while (dr.Read())
                    {
                        Add(new RepairRelationValueInfo(dr));
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var tennantManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var command = tennantManager.CreateCommand(CommandType.StoredProcedure, "Maint.RepairRelationValueGet"))
            {
                command.Parameters.Add(tennantManager.CreateParameter("@p_RepairRelationID", criteria.RepairRelationID));
                // The kind is also sent to the procedure, and the same number is passed to each
                // row below so that its Fetch reads the matching columns.
                command.Parameters.Add(tennantManager.CreateParameter("@p_RelationByID", criteria.RelationByID));

                using (var dr = new NullableDataReader(command.ExecuteReader()))
                {
                    while (dr.Read())
                    {
                        Add(new RepairRelationValueInfo(dr, criteria.RelationByID));
                    }
                }
            }

            // The list is locked again and change notifications resume once loading ends.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Marked Serializable because the data portal may serialize criteria when it passes them
        /// to the fetch. Its fields are read-only and are set once in the constructor.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _repairRelationID;
            public int RepairRelationID
            {
                get { return _repairRelationID; }
            }

            private readonly int _relationByID;
            public int RelationByID
            {
                get { return _relationByID; }
            }

            public Criteria(int repairRelationID, int relationByID)
            {
                _repairRelationID = repairRelationID;
                _relationByID = relationByID;
            }
        }
        #endregion
    }
}
