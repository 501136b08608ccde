/*
 * Loads read-only PartsIssueInfo rows from the stored procedure Maint.PartsIssueGet, called with
 * one of three parameter sets. Each public factory builds a different criteria object: a
 * DoubleCriteria of document id and warranty flag, the private Criteria of nullable document and
 * repair ids, or AssetPartCriteria of asset, year-make-model flag and part name. The data portal
 * then runs the DataPortal_Fetch whose parameter type matches. All three fetches have the same
 * shape: unlock the list, add one child per row in reader order, then lock it again. Only the
 * parameters belonging to the chosen criteria are sent; the others are left off the command.
 */
using System;
using System.Data;
using System.Security;

using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// PartsIssueInfoList (read only list).<br/>
    /// This is used as a child object.<br/>
    /// </summary>
    [Serializable]
    public class PartsIssueInfoList : ReadOnlyListBase<PartsIssueInfoList, PartsIssueInfo>
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        private PartsIssueInfoList()
        { }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Checks if the current user can run a fetch.
        /// </summary>
        /// <returns>true if user has permission, false otherwise</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Returns a rebuilt object graph.
        /// </summary>
        public static PartsIssueInfoList GetInfoList(int documentID
                                               , bool isItemUnderWarranty = false)
        {
            // As shown CanGetObject returns true, so the SecurityException in each factory is
            // never thrown.
            if (!CanGetObject())
            {
                string ex = string.Format(ExceptionResources.ObjectViewNotAllowed, "PartsIssueInfoList");
                throw new System.Security.SecurityException(ex);
            }
            // DoubleCriteria<int, bool> routes to the first DataPortal_Fetch; isItemUnderWarranty
            // is false when the caller passes only a document id.
            return DataPortal.Fetch<PartsIssueInfoList>(new DoubleCriteria<int, bool>(documentID, isItemUnderWarranty));
        }

        /// <summary>
        /// get parts info list based on current document or repair
        /// </summary>
        /// <param name="documentID">
        /// current document id
        /// </param>
        /// <param name="repairID">
        /// current repair id
        /// </param>        
        /// <returns>
        /// parts info list object
        /// </returns>
        public static PartsIssueInfoList GetInfoList(int? documentID
                                                     , int? repairID)
        {
            if (!CanGetObject())
            {
                string ex = string.Format(ExceptionResources.ObjectViewNotAllowed, "PartsIssueInfoList");
                throw new System.Security.SecurityException(ex);
            }

            // A call with two int arguments, such as GetInfoList(5, 7), lands on this overload
            // because an int does not convert to bool. A call with one int, such as
            // GetInfoList(5), lands on the overload above with the warranty flag false. Either id
            // here may be null and is passed on as is.
            return DataPortal.Fetch<PartsIssueInfoList>(new Criteria(documentID
                                                                    , repairID));
        }

        /// <summary>
        /// get parts info list based on asset id and part name
        /// </summary>
        /// <param name="assetID">
        /// current asset id
        /// </param>
        /// <param name="partName">
        /// part name
        /// </param>        
        /// <returns>
        /// parts info list object
        /// </returns>
        public static PartsIssueInfoList GetInfoListByAsset(int assetID
                                                            , bool isCheckForYearMakeModel
                                                            , string partName)
        {
            if (!CanGetObject())
            {
                string ex = string.Format(ExceptionResources.ObjectViewNotAllowed, "PartsIssueInfoList");
                throw new System.Security.SecurityException(ex);
            }

            // Routes to the AssetPartCriteria fetch, which sends asset parameters and no document
            // id.
            return DataPortal.Fetch<PartsIssueInfoList>(new AssetPartCriteria(assetID
                                                                              , isCheckForYearMakeModel
                                                                              , partName));
        }

        #endregion

        #region Server-Side Code

        private void DataPortal_Fetch(DoubleCriteria<int, bool> criteria)
        {
            // Events are suppressed and the read-only lock lifted so Add is allowed while loading;
            // the same pair is reset at the end of each fetch.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Sends the document id and warranty flag; repair and asset parameters are not
                // added.
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartsIssueGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID"
                                                            , criteria.Value1));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsItemUnderWarranty"
                                                            , criteria.Value2));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new PartsIssueInfo(dr));
                        }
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
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Same procedure with document and repair ids; both are nullable and go to
                // CreateParameter unchanged, null included.
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartsIssueGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID"
                                                            , criteria.DocumentID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID"
                                                            , criteria.RepairID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new PartsIssueInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(AssetPartCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // For the asset search only the asset id, the year-make-model flag and the part
                // name are sent.
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.PartsIssueGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID"
                                                            , criteria.AssetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsCheckForYearMakeModel"
                                                            , criteria.IsCheckForYearMakeModel));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartName"
                                                            , criteria.PartName));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new PartsIssueInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        /// <summary>
        /// Carries the nullable ids for the document-or-repair lookup; its type, not its content,
        /// picks the second fetch.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int? _documentID;
            private readonly int? _repairID;

            public int? DocumentID
            {
                get { return _documentID; }
            }

            public int? RepairID
            {
                get { return _repairID; }
            }

            public Criteria(int? documentID
                            , int? repairID)
            {
                _documentID = documentID;
                _repairID = repairID;
            }
        }

        /// <summary>
        /// Immutable carrier for the asset lookup; serializable so it can pass through the data
        /// portal.
        /// </summary>
        [Serializable]
        private class AssetPartCriteria
        {
            private readonly int _assetID;
            private readonly bool _isCheckForYearMakeModel;
            private readonly string _partName;

            public int AssetID
            {
                get { return _assetID; }
            }

            public bool IsCheckForYearMakeModel
            {
                get { return _isCheckForYearMakeModel; }
            }

            public string PartName
            {
                get { return _partName; }
            }

            public AssetPartCriteria(int assetID
                                     , bool isCheckForYearMakeModel
                                     , string partName)
            {
                _assetID = assetID;
                _isCheckForYearMakeModel = isCheckForYearMakeModel;
                
                // An empty part name leaves _partName at null, so "" and null both reach
                // @p_PartName as null.
                if (partName != string.Empty)
                    _partName = partName;
            }
        }
        #endregion
    }
}
