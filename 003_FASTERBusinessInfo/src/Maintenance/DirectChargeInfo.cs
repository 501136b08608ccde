/*
 * Loads a read-only snapshot of one direct charge document through the CSLA data portal, extending
 * DocumentInfo with asset and status fields. Each public factory passes a different criteria shape
 * (int, DoubleCriteria, WebServiceCriteria, or a department/asset pair), and CSLA routes it to the
 * matching DataPortal_Fetch overload, all of which call the stored procedure Maint.DirectChargeGet
 * with different parameter sets. Rows are loaded in layers: FetchWebService fills the web-service
 * document fields plus AssetID, and the full Fetch adds the remaining document fields, the asset
 * label and the status strings. Separate nested CommandBase classes run one-off queries for
 * existence, status, total cost and adjustments, and each one returns its answer through the
 * command object handed back by DataPortal.Execute.
 */
using System;
using System.Linq;
using System.Text;
using Csla;
using System.Security;
using System.Data;
using System.Data.SqlClient;
using Csla.Data;
using FASTER.Application.Common;
namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// Objects are built only by the data portal or by the collection constructor, because the
    /// default constructor is private and there are no public setters.
    /// </summary>
    [System.Serializable]
    public class DirectChargeInfo : DocumentInfo<DirectChargeInfo>
    {
        #region Business Properties

        /// <summary>
        /// AssetID is loaded by FetchWebService, so it is filled on both the web-service path and
        /// the full path; it is null when the row has no asset.
        /// </summary>
        internal static PropertyInfo<int?> AssetIDProperty = RegisterProperty<int?>(c => c.AssetID);
        /// <summary>
        /// Gets AssetID value.
        /// </summary>
        /// <value>AssetID value, or null if empty.</value>
        public int? AssetID
        {
            get { return GetProperty<int?>(AssetIDProperty); }
        }

        /// <summary>
        /// Filled only by the full Fetch path, so objects returned by GetInfoForWebService never
        /// have this label loaded.
        /// </summary>
        internal static PropertyInfo<string> AssetNumberOrganizationProperty = RegisterProperty<string>(c => c.AssetNumberOrganization);
        /// <summary>
        /// Gets Asset Number Organization value.
        /// </summary>
        /// <value>Asset Number Organization value, or null if empty.</value>
        public string AssetNumberOrganization
        {
            get { return GetProperty<string>(AssetNumberOrganizationProperty); }
        }
        /// <summary>
        /// Raw status code read from the Status column; it is paired with StatusDesc to build
        /// StatusDescEx.
        /// </summary>
        internal static PropertyInfo<string> StatusProperty = RegisterProperty<string>(c => c.Status);
        /// <summary>
        /// Gets Status value.
        /// </summary>
        /// <value>Status value, or null if empty.</value>
        public string Status
        {
            get { return GetProperty<string>(StatusProperty); }
        }

        internal static PropertyInfo<string> StatusDescProperty = RegisterProperty<string>(c => c.StatusDesc);
        /// <summary>
        /// Gets Status Description value.
        /// </summary>
        /// <value>Status Description value, or null if empty.</value>
        public string StatusDesc
        {
            get { return GetProperty<string>(StatusDescProperty); }
        }

        /// <summary>
        /// Derived value, never read from its own column; see the Fetch method for how it is
        /// formatted.
        /// </summary>
        internal static PropertyInfo<string> StatusDescExProperty = RegisterProperty<string>(c => c.StatusDescEx);
        /// <summary>
        /// Gets Status Description Ex value.
        /// </summary>
        /// <value>Status Description Ex value, or null if empty.</value>
        public string StatusDescEx
        {
            get { return GetProperty<string>(StatusDescExProperty); }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        private DirectChargeInfo()
        {
        }


        /// <summary>
        /// This is the constructor used by the <see cref="DirectChargeInfo"/>Collection class.
        /// </summary>
        /// <param name="rdr">DataReader</param>
        internal DirectChargeInfo(NullableDataReader rdr)
        {
            // The reader must already be positioned on a row by the caller; this constructor runs
            // the full Fetch, not the web-service subset.
            Fetch(rdr);
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// This method checks if the current user have permission to execute the method CanGetObject.
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            // Returns true unconditionally, so the SecurityException branches in the factories
            // below never fire as written.
            return true;
        }

        /// <summary>
        /// Create a new instance of <see cref="DirectChargeInfo"/>.
        /// </summary>
        /// <param name="documentID">The Document ID</param>
        /// <returns>New <see cref="DirectChargeInfo"/> info object.</returns>
        public static DirectChargeInfo GetInfo(int documentID, bool includeObsoleteDocument = false)
        {
            if (!CanGetObject()) throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "DirectChargeInfo"));
            // When the flag is false, the plain int overload runs and @p_IncludeObsoleteDocument
            // is not sent at all; only a true flag switches to the DoubleCriteria overload, which
            // sends both values.
            if (includeObsoleteDocument)
            {
                DoubleCriteria<int, bool> criteria = new DoubleCriteria<int, bool>(documentID, includeObsoleteDocument);
                return DataPortal.Fetch<DirectChargeInfo>(criteria);
            }
            // Routes to DataPortal_Fetch(int), which throws when no row is returned.
            return DataPortal.Fetch<DirectChargeInfo>(documentID);
        }

        /// <summary>
        /// Create a new instance of <see cref="DirectChargeInfo"/>.
        /// </summary>
        /// <param name="departmentID">The department Id to get the direct charge created from stock room</param>
        /// <returns>New <see cref="DirectChargeInfo"/> info object.</returns>
        public static DirectChargeInfo GetInfo(int? departmentID, int? assetID)
        {
            if (!CanGetObject()) throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "DirectChargeInfo"));
            // CSLA matches these two arguments to DataPortal_Fetch(int?, int?); unlike the other
            // paths, that overload does not throw when no row matches, so the caller receives an
            // object with no properties loaded.
            return DataPortal.Fetch<DirectChargeInfo>(departmentID, assetID);
        }

        /// <summary>
        /// Create a new instance of <see cref="DirectChargeInfo"/>.
        /// </summary>
        /// <param name="documentID">The Document ID</param>
        /// <returns>New <see cref="DirectChargeInfo"/> info object.</returns>
        public static DirectChargeInfo GetInfoForWebService(int documentID)
        {
            if (!CanGetObject()) throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "DirectChargeInfo"));
            // Wrapping the ID in WebServiceCriteria is what selects the lighter loader; passing
            // the bare int would instead run the full Fetch.
            return DataPortal.Fetch<DirectChargeInfo>(new WebServiceCriteria(documentID));
        }


        /// <exclude />
        [Serializable()]
        private class WebServiceCriteria
        {
            private readonly int _documentID;

            public int DocumentID { get { return _documentID; } }

            public WebServiceCriteria(int documentID)
            {
                _documentID = documentID;
            }
        }

        /// <summary>
        /// Only the first row of the result is used; an empty result is treated as an error rather
        /// than an empty object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure,
                                                             "Maint.DirectChargeGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_DocumentID", criteria));

                    using (NullableDataReader reader = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (reader.Read())
                        {
                            Fetch(reader);
                        }
                        else
                        {
                            // The exception carries this partly built object together with the
                            // DirectChargeInfoGet resource message.
                            throw new Csla.DataPortalException(ExceptionResources.DirectChargeInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same procedure and parameter as the int overload, but it loads only the web-service
        /// field set through FetchWebService.
        /// </summary>
        private void DataPortal_Fetch(WebServiceCriteria criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure,
                                                             "Maint.DirectChargeGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_DocumentID", criteria.DocumentID));
                    
                    using (NullableDataReader reader = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (reader.Read())
                        {
                            FetchWebService(reader);
                        }
                        else
                        {
                            throw new Csla.DataPortalException(ExceptionResources.DirectChargeInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reached only from GetInfo when includeObsoleteDocument is true, so Value2 is always true
        /// on this path.
        /// </summary>
        private void DataPortal_Fetch(DoubleCriteria<int, bool> criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure,
                                                             "Maint.DirectChargeGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_DocumentID", criteria.Value1));
                    // Sends the obsolete flag so the procedure can also return an obsolete
                    // document for this ID.
                    cmd.Parameters.Add(cm.CreateParameter("@p_IncludeObsoleteDocument", criteria.Value2));

                    using (NullableDataReader reader = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (reader.Read())
                        {
                            Fetch(reader);
                        }
                        else
                        {
                            throw new Csla.DataPortalException(ExceptionResources.DirectChargeInfoGet, this);
                        }
                    }
                }
            }
        }


        #endregion

        #region Data Access



        /// <summary>
        /// Loads the non-closed, non-obsoleted direct charge for the given department and asset.
        /// </summary>
        /// <param name="departmentID">Department ID</param>
        /// <param name="assetID">Asset ID</param>
        private void DataPortal_Fetch(int? departmentID, int? assetID)
        {
            // Looks up a document by asset and department instead of by document ID, asking only
            // for documents that are not closed and not obsolete.
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure,
                                                             "Maint.DirectChargeGet"))
                {

                    // Null assetID or departmentID values are passed straight to CreateParameter;
                    // how they reach the procedure depends on that helper.
                    cmd.Parameters.Add(cm.CreateParameter("@p_AssetID", assetID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_IncludeObsoleteDocument", false));
                    // Together with the false obsolete flag above, this narrows the result to
                    // documents that are still open and not obsolete.
                    cmd.Parameters.Add(cm.CreateParameter("@p_IsNonClosedNotObsoleted", true));
                    cmd.Parameters.Add(cm.CreateParameter("@p_DepartmentID", departmentID));

                    using (NullableDataReader reader = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // If several rows match, only the first is loaded; if none match, the
                        // object is returned empty without an exception.
                        if (reader.Read())
                        {
                            Fetch(reader);
                        }
                    }
                }
            }        }

        /// <summary>
        /// Get all the DirectCharge info values from a DataReader.
        /// </summary>
        /// <param name="rdr">DataReader</param>
        private void FetchWebService(NullableDataReader rdr)
        {
            // The base-class loader runs first and fills the shared document fields that the web
            // service needs; AssetID is the only field this class adds on this path.
            FetchDocumentForWebService(rdr);

            LoadProperty(AssetIDProperty, rdr.GetNullableInt32("AssetID"));
        }

        /// <summary>
        /// Get all the DirectCharge info values from a DataReader.
        /// </summary>
        /// <param name="rdr">DataReader</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Order matters: the web-service subset and AssetID load first, then FetchDocument
            // loads the full document fields, and only after that are the asset label and status
            // strings built.
            FetchWebService(rdr);
            FetchDocument(rdr);

            // With an organization the label reads "AssetNumber [AssetOrganization]", for example
            // "A100 [North]"; without one it is just the asset number, which may itself be null.
            if (rdr.GetNullableString("AssetOrganization") != null)
            {
                // String.Format turns a null AssetNumber into an empty string, so a row with an
                // organization but no number gives " [North]".
                LoadProperty(AssetNumberOrganizationProperty, String.Format("{0} [{1}]", rdr.GetNullableString("AssetNumber"), rdr.GetNullableString("AssetOrganization")));
            }
            else
            {
                LoadProperty(AssetNumberOrganizationProperty, rdr.GetNullableString("AssetNumber"));
            }            
            // Status and StatusDesc are read as non-nullable strings, unlike the asset columns
            // above.
            LoadProperty(StatusProperty, rdr.GetString("Status"));
            LoadProperty(StatusDescProperty, rdr.GetString("StatusDesc"));
            // Reads back through the public getters, so it must run after the two loads above; for
            // example StatusDesc "Open" and Status "O" give "Open [O]".
            LoadProperty(StatusDescExProperty, String.Format("{0} [{1}]", StatusDesc, Status));
        }
        #endregion

        #region DirectChargeIsExists

        /// <exclude />
        [Serializable()]
        private class DirectChargeIsExistsCommand : CommandBase<DirectChargeIsExistsCommand>
        {

            /// <summary>
            /// The ID is captured when the command is built on the client and travels with the
            /// command through the data portal.
            /// </summary>
            private readonly int _documentID;
            private bool _isExist;

            /// <summary>
            /// IsExist
            /// </summary>
            public bool IsExist
            {
                get { return _isExist; }
            }

            /// <summary>
            /// DirectChargeExitsCommand
            /// </summary>
            /// <param name="documentID">The Document ID.</param>
            public DirectChargeIsExistsCommand(int documentID)
            {
                _isExist = false;
                _documentID = documentID;
            }

            /// <summary>
            /// Execute
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure,
                                                                 "Maint.DirectChargeIsExists"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_DocumentID", _documentID));
                        // ExecuteScalar returns null only when the procedure returns no rows, so
                        // any first-column value, including DBNull.Value, counts as existing.
                        _isExist = !Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }
        }

        /// <summary>
        /// Checks if the DirectCharge is already exists.
        /// </summary>
        /// <param name="documentID">Document ID</param>
        /// <returns>True if exists else returns false</returns>
        public static bool DirectChargeIsExists(int documentID)
        {
            // The result is read from the instance returned by DataPortal.Execute, because with a
            // remote portal that is a different copy from the one passed in.
            DirectChargeIsExistsCommand command = DataPortal.Execute<DirectChargeIsExistsCommand>(new DirectChargeIsExistsCommand(documentID));
            return command.IsExist;
        }
        #endregion

        #region DirectChargeIsValid

        /// <exclude />
        [Serializable()]
        private class DirectChargeIsValidStatusCommand : CommandBase<DirectChargeIsValidStatusCommand>
        {

            /// <summary>
            /// Reuses Maint.DirectChargeGet only to read the Status column of the first row.
            /// </summary>
            private readonly int _documentID;
            private string _directChargeStatus;
            private bool _includeObsoleteDocument;

            /// <summary>
            /// Status
            /// </summary>
            public string DirectChargeStatus
            {
                get { return _directChargeStatus; }
            }
            /// <summary>
            /// IncludeObsoleteDocument
            /// </summary>
            public bool IncludeObsoleteDocument
            {
                get { return _includeObsoleteDocument; }
            }

            /// <summary>
            /// DirectChargeIsValidStatusCommand
            /// </summary>
            /// <param name="documentID">The Document ID.</param>
            /// <param name="includeObsoleteDocument">IncludeObsoleteDocument</param>
            public DirectChargeIsValidStatusCommand(int documentID, bool includeObsoleteDocument)
            {
                _documentID = documentID;
                _includeObsoleteDocument = includeObsoleteDocument;
            }

            /// <summary>
            /// Execute
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure,
                                                                 "Maint.DirectChargeGet"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_DocumentID", _documentID));
                        cmd.Parameters.Add(cm.CreateParameter("@p_IncludeObsoleteDocument", _includeObsoleteDocument));

                        using (NullableDataReader reader = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            if (reader.Read())
                            {
                                // When no row is returned, _directChargeStatus stays null, and the
                                // caller treats that as not valid.
                                _directChargeStatus = reader.GetString("Status");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks if the DirectCharge is valid not obslleted and not closed.
        /// </summary>
        /// <param name="documentID">Document ID</param>
        /// <returns>True if valid else returns false</returns>
        public static bool DirectChargeIsValidStatus(int documentID, bool includeObsoleteDocument = false)
        {
            DirectChargeIsValidStatusCommand command = DataPortal.Execute<DirectChargeIsValidStatusCommand>(new DirectChargeIsValidStatusCommand(documentID, includeObsoleteDocument));
            // Valid means a row was found and its status text is not the Closed enum name:
            // "Closed" gives false, no row gives false, and any other status gives true. The
            // comparison is case-sensitive.
            return command.DirectChargeStatus != null && !command.DirectChargeStatus.Equals(DirectChargeStatus.Closed.ToString());
        }
        #endregion
        #region DirectChargeGetInfo
        /// <exclude />
        [Serializable()]
        private class GetDirectChargeTotalCostInfoCommand : CommandBase<GetDirectChargeTotalCostInfoCommand>
        {
            private readonly int _documentID;
            private bool _partIssueCostOnly;

            /// <summary>
            /// Stays at its default of 0 when the procedure returns no rows.
            /// </summary>
            private decimal _directChargeCost;
            /// <summary>
            /// Direct Charge Cost
            /// </summary>
            public decimal DirectChargeCost
            {
                get { return _directChargeCost; }
            }


            /// <summary>
            /// GetDirectChargeInfoCommand
            /// </summary>
            /// <param name="documentID">The Document ID.</param>
            /// <param name="partIssueCostOnly">Part Issue Work Only.</param>
            public GetDirectChargeTotalCostInfoCommand(int documentID, bool partIssueCostOnly)
            {
                _documentID = documentID;
                _partIssueCostOnly = partIssueCostOnly;
            }

            /// <summary>
            /// Execute
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure,
                                                                 "Maint.DirectChargeAllCostGet"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_DocumentID", _documentID));
                        // When true, the procedure is asked for part-issue cost only instead of
                        // all costs.
                        cmd.Parameters.Add(cm.CreateParameter("@p_partIssueCostOnly", _partIssueCostOnly));

                        // A null scalar means no rows, which leaves the cost at 0; any value
                        // returned must be a boxed decimal for the cast to succeed.
                        object totalCost = cmd.ExecuteScalar();
                        if (totalCost != null)
                        {
                            this._directChargeCost = (decimal)totalCost;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns 0 when the procedure yields no rows, so a zero result does not show whether the
        /// document exists.
        /// </summary>
        public static decimal GetDirectChargeTotalCostInfo(int documentID, bool partIssueCostOnly = false)
        {
            GetDirectChargeTotalCostInfoCommand command = DataPortal.Execute<GetDirectChargeTotalCostInfoCommand>(new GetDirectChargeTotalCostInfoCommand(documentID, partIssueCostOnly));
            return command.DirectChargeCost;
        }
        #endregion
        #region IsOpenAdjustmentExists
        /// <exclude />
        [Serializable()]
        private class AdjustmentIsExistsCommand : CommandBase<AdjustmentIsExistsCommand>
        {
            /// <summary>
            /// Same pattern as DirectChargeIsExistsCommand, but it queries
            /// Accounting.AdjustmentIsExists with the direct charge document ID.
            /// </summary>
            private readonly int _documentID;
            private bool _isExist;

            /// <summary>
            /// IsExist
            /// </summary>
            public bool IsExist
            {
                get { return _isExist; }
            }

            /// <summary>
            /// AdjustmentExitsCommand
            /// </summary>
            /// <param name="documentID">Direct charge document id</param>
            public AdjustmentIsExistsCommand(int documentID)
            {
                _isExist = false;
                _documentID = documentID;
            }

            /// <summary>
            /// Execute
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure,
                                                                 "Accounting.AdjustmentIsExists"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_DocumentID", _documentID));
                        // Any returned row counts as an existing adjustment, including one whose
                        // first column is DBNull.
                        _isExist = !Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }
        }

        /// <summary>
        /// Checks if the open adjustment exists.
        /// </summary>
        /// <param name="documentID">Direct charge document id</param>
        /// <returns>True if exists else returns false</returns>
        public static bool IsOpenAdjustmentExists(int documentID)
        {
            // As with the other commands, the answer comes from the command instance returned by
            // the data portal.
            AdjustmentIsExistsCommand command = DataPortal.Execute<AdjustmentIsExistsCommand>(new AdjustmentIsExistsCommand(documentID));
            return command.IsExist;
        }
        #endregion

    }
}
