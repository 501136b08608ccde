/*
 * Loads read-only lists of PartListRelationInfo through the CSLA data portal. Each public factory
 * wraps its arguments in its own criteria type, and DataPortal.Fetch routes the call to the
 * DataPortal_Fetch overload whose parameter matches that type. The Criteria and
 * PartListAssociationTypeCriteria overloads call Inventory.PartListRelationGet and build items
 * with the full-row constructor. The AssociationTypeCriteria overload picks a procedure by
 * RelationBy and builds items with the relation-specific constructor. Every overload turns off
 * list-change events and unlocks the list before adding rows, then locks it and turns events back
 * on.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using Csla;
using Csla.Security;
using Csla.Data;
using Csla.Validation;
using FASTER.Application.Common;
using System.Security;


namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// PartListRelationInfoList class.
    /// </summary>
    [Serializable()]
    public class PartListRelationInfoList : ReadOnlyListBase<PartListRelationInfoList, PartListRelationInfo>
    {
        #region Business Methods

        /// <summary>
        /// Returns true unconditionally, so the SecurityException branches in the factories below
        /// are not taken as the code stands.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Constructor

        private PartListRelationInfoList()
        { /* Require use of factory method */ }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="PartListRelationInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="PartListRelationInfoList"/> collection.</returns>
        /// <param name="partListID">The PartListID value.</param>
        /// <param name="assetID">The AssetID value.</param>
        /// <param name="classID">The ClassID value.</param>
        /// <param name="associationType">AssociationType enum</param>
        public static PartListRelationInfoList GetInfoList(int partListID, int assetID, int classID,int associationType)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(
                    ExceptionResources.ObjectViewNotAllowed, "PartListRelationInfoList"));

            // The Criteria instance routes this call to DataPortal_Fetch(Criteria), which sends
            // all four values to the procedure.
            return DataPortal.Fetch<PartListRelationInfoList>(new Criteria(partListID, assetID, classID,associationType));

        }
        /// <summary>
        /// Sends only the part list ID and association type; the asset and class parameters are
        /// never added on this path.
        /// </summary>
        public static PartListRelationInfoList GetInfoList(int partListID, int associationType)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(
                    ExceptionResources.ObjectViewNotAllowed, "PartListRelationInfoList"));
            // PartListAssociationTypeCriteria routes the call to the DataPortal_Fetch overload
            // taking that type.
            return DataPortal.Fetch<PartListRelationInfoList>(new PartListAssociationTypeCriteria(partListID, associationType));
        }

        /// <summary>
        /// Data Portal to fetch associated items based on relationship type. 
        /// </summary>
        /// <param name="partListID">The part list id</param>
        /// <param name="relationBy">The relation by type</param>
        /// <returns></returns>
        public static PartListRelationInfoList GetAssociatedItemsInfoList(int partListID, RelationBy relationBy,bool isFromTaskList)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(
                    ExceptionResources.ObjectViewNotAllowed, "PartListRelationInfoList"));

            // AssociationTypeCriteria carries the RelationBy value through to the fetch. The fetch
            // uses it twice: to choose the stored procedure and to tell each item which columns to
            // read.
            return DataPortal.Fetch<PartListRelationInfoList>(new AssociationTypeCriteria(partListID, relationBy, isFromTaskList)); 
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Load all PartListRelationInfo by PartListID.
        /// </summary>
        /// <param name="criteria">The fetch critiera.</param>
        private void DataPortal_Fetch(int criteria)
        {

            // trace the property change for child object indication
            this.RaiseListChangedEvents = false;
            // remove the IsReadOnly restriction for child object indication.
            IsReadOnly = false;
            // The nested using blocks dispose the reader, the command and the connection manager
            // in reverse order when the block exits.
            using (ZennotiaConnectionManager cmg = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cmg.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListRelationGet"))
                {
                    cmd.Parameters.Add(cmg.CreateParameter("@p_PartListID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            
                            // Each row the reader returns becomes one item, in reader order, with
                            // no check for duplicates.
                            Add(new PartListRelationInfo(dr));
                        }

                    }
                }
            }

            // restore the bindingListChanged and IsReadOnly value;
            IsReadOnly = true;
            // Events are re-enabled only after the list is locked again, so consumers never see
            // the individual Add calls during loading.
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Load all PartListRelationInfo by PartListID, AssetID, ClassID and AssociationType
        /// </summary>
        /// <param name="criteria">The fetch critiera.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {

            // trace the property change for child object indication
            this.RaiseListChangedEvents = false;
            // remove the IsReadOnly restriction for child object indication.
            IsReadOnly = false;
            using (ZennotiaConnectionManager cmg = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cmg.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListRelationGet"))
                {
                    // All four criteria values are ints, so each is always sent as a number. A
                    // caller cannot pass null to leave out the asset or class filter.
                    cmd.Parameters.Add(cmg.CreateParameter("@p_PartListID", criteria.PartListID));
                    cmd.Parameters.Add(cmg.CreateParameter("@p_AssetID", criteria.AssetID));
                    cmd.Parameters.Add(cmg.CreateParameter("@p_ClassID", criteria.ClassID));
                    cmd.Parameters.Add(cmg.CreateParameter("@P_AssociationType", criteria.AssociationType));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {

                            Add(new PartListRelationInfo(dr));
                        }

                    }
                }
            }

            // restore the bindingListChanged and IsReadOnly value;
            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(PartListAssociationTypeCriteria criteria)
        {
            // trace the property change for child object indication
            this.RaiseListChangedEvents = false;
            // remove the IsReadOnly restriction for child object indication.
            IsReadOnly = false;
            using (ZennotiaConnectionManager cmg = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cmg.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListRelationGet"))
                {
                    // Only two parameters are added here, unlike the four-value Criteria fetch
                    // that uses the same procedure.
                    cmd.Parameters.Add(cmg.CreateParameter("@p_PartListID", criteria.PartListID));
                    cmd.Parameters.Add(cmg.CreateParameter("@P_AssociationType", criteria.AssociationType));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {

                            Add(new PartListRelationInfo(dr));
                        }

                    }
                }
            }

            // restore the bindingListChanged and IsReadOnly value;
            IsReadOnly = true;
            this.RaiseListChangedEvents = true;


        }

        private void DataPortal_Fetch(AssociationTypeCriteria criteria)
        {

            // trace the property change for child object indication
            this.RaiseListChangedEvents = false;
            // remove the IsReadOnly restriction for child object indication.
            IsReadOnly = false;
            using (ZennotiaConnectionManager cmg = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The procedure name comes from GetStoreProcedure, so the RelationBy value in the
                // criteria decides which association query runs.
                using (CommandWrapper cmd = cmg.CreateCommand(CommandType.StoredProcedure, GetStoreProcedure(criteria.RelationshipsBy)))
                {
                    cmd.Parameters.Add(cmg.CreateParameter("@p_PartListID", criteria.PartListID));
                    // Both association procedures receive the same two parameters: the part list
                    // ID and the task-list flag.
                    cmd.Parameters.Add(cmg.CreateParameter("@p_IsFromTaskList", criteria.IsFromTaskList)); 
                  
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {

                            // Passing the same RelationBy keeps each item reading only the columns
                            // of the procedure chosen above.
                            Add(new PartListRelationInfo(dr, criteria.RelationshipsBy));
                        }

                    }
                }
            }

            // restore the bindingListChanged and IsReadOnly value;
            IsReadOnly = true;
            this.RaiseListChangedEvents = true;

        }

        /// <summary>
        /// Maps Class to Inventory.AssociationByClassGet and YearMakeModel to
        /// Inventory.AssociationByYearMakeModelGet.
        /// </summary>
        private string GetStoreProcedure(RelationBy relationBy)
        {
            // Starts as null and stays null for any RelationBy value the switch does not list, and
            // that null is what the method returns.
            string storeProcedure=null;
            switch (relationBy)
            {
                case RelationBy.Class:
                    storeProcedure = "Inventory.AssociationByClassGet";
                    break;
                case RelationBy.YearMakeModel:
                    storeProcedure = "Inventory.AssociationByYearMakeModelGet";
                    break;             
            }
            return storeProcedure;
        }

        #endregion

        #region Private classes

        /// <summary>
        /// Immutable carrier for the four-value fetch. It is marked serializable because the data
        /// portal may move criteria between client and server.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            public int AssetID
            {
                get { return _assetID; }
            }

            public int ClassID
            {
                get { return _classID; }
            }

            public int PartListID
            {
                get { return _partListID; }
            }

            public int AssociationType
            {
                get { return _associationType; }
            }

            private readonly int _assetID;
            private readonly int _classID;
            private readonly int _partListID;
            private readonly int _associationType;

            public Criteria(int partListID, int assetID, int classID, int associationType)
            {
                _partListID = partListID;
                _assetID = assetID;
                _classID = classID;
                _associationType = associationType;
            }
        }

        /// <summary>
        /// Carrier whose type alone sends the fetch to the two-parameter PartListRelationGet
        /// overload.
        /// </summary>
        [Serializable()]
        private class PartListAssociationTypeCriteria
        {
            private readonly int _partListID;
            private readonly int _associationType;

            public int PartListID
            {
                get { return _partListID; }
            }

            public int AssociationType
            {
                get { return _associationType; }
            }
            public PartListAssociationTypeCriteria(int partListID, int associationType)
            {
                _partListID = partListID;
                _associationType = associationType;
            }
        }

        [Serializable()]
        private class AssociationTypeCriteria
        {
            

            public int PartListID
            {
                get { return _partListID; }
            }

            public RelationBy RelationshipsBy
            {
                get { return _relationshipsBy; }
            }

            public bool IsFromTaskList
            {
                get { return _isFromTaskList; }
            }
            private readonly int _partListID;
            private readonly RelationBy _relationshipsBy; 
            private readonly bool _isFromTaskList;

            public AssociationTypeCriteria(int partListID, RelationBy relationBy, bool isFromTaskList)
            {
                _partListID = partListID;
                _relationshipsBy = relationBy;
                _isFromTaskList = isFromTaskList;
            }
        }
        #endregion
    }
}
