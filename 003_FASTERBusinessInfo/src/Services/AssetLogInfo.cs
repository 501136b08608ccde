/*
 * Loads one read-only asset-log row, and separately the latest transaction date, for a vendor
 * security ID and asset organisation pair, through the CSLA data portal. GetInfo packs both keys
 * into the private Criteria, and the portal routes it to DataPortal_Fetch(Criteria). That method
 * runs WebService.AssetLogGet and hands the first row to Fetch, which loads the registered
 * properties. GetAssetMaximumTransactionDate uses a separate command object instead: its
 * DataPortal_Execute fills a nullable date that the caller reads back after Execute returns. Each
 * path opens and disposes its own multi-tenant connection per call.
 */
namespace FASTER.BusinessInfo.Services
{
    using System;
    using Csla;
    using Csla.Data;
    using FASTER.Application.Common;

    [Serializable]
    public class AssetLogInfo : ReadOnlyBase<AssetLogInfo>
    {
        #region get-set

        private static readonly PropertyInfo<int> AssetLogIDProperty = RegisterProperty<int>(c => c.AssetLogID);
        public int AssetLogID
        {
            get {return GetProperty(AssetLogIDProperty); }
        }
        
        private static readonly PropertyInfo<int> VendorSecurityIDProperty = RegisterProperty<int>(c => c.VendorSecurityID);
        public int VendorSecurityID
        {
            get { return GetProperty(VendorSecurityIDProperty); }
        }

        private static readonly PropertyInfo<string> AssetOrganisationProperty = RegisterProperty<string>(c => c.AssetOrganisation);
        public string AssetOrganisation
        {
            get { return GetProperty(AssetOrganisationProperty); }
        }

        private static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty<DateTime>(c => c.TransactionDate);
        public DateTime TransactionDate
        {
            // The stored value is kept as read from the database, and Function.ToLocalTime is
            // applied on every read rather than once at load.
            get { return Function.ToLocalTime(GetProperty(TransactionDateProperty)); }
        }
        
        #endregion

        #region constructor

        private AssetLogInfo()
        {
            /* require use of factory method */
        }
        /// <summary>
        /// Lets code in the same assembly build an instance from a reader already positioned on a
        /// row, bypassing the data portal, so the caller must have called Read first.
        /// </summary>
        internal AssetLogInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        #region factory methods
        /// <summary>
        /// Determines whether the user can retrieve a AssetLogInfo.
        /// </summary>
        public static bool CanGetObject()
        {
            // Always returns true, so the check in GetInfo never throws as the code stands.
            return true;
        }

        /// <summary>
        /// retrieves an info object for a AssetLogInfo
        /// </summary>
        public static AssetLogInfo GetInfo(int vendorSecurityID, string assetOrganisation)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetLogInfo"));
            // The Criteria argument type is what makes the portal pick DataPortal_Fetch(Criteria)
            // after creating the object through the private constructor.
            return DataPortal.Fetch<AssetLogInfo>(new Criteria(vendorSecurityID, assetOrganisation));
        }

        #endregion

        #region private fetch methods

        /// <summary>
        /// Must be serializable because the data portal may carry the criteria across a process
        /// boundary before the fetch runs.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _vendorSecurityID;
            public int VendorSecurityID
            {
                get { return _vendorSecurityID; }
            }

            private readonly string _assetOrganisation;
            public string AssetOrganisation
            {
                get { return _assetOrganisation; }
            }

            public Criteria(int vendorSecurityID, string assetOrganisation)
            {
                _vendorSecurityID = vendorSecurityID;
                _assetOrganisation = assetOrganisation;
            }
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            // The connection and command are disposed when the using blocks end, including when
            // the no-row exception below is thrown.
            using (var connection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = connection.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.AssetLogGet"))
                {
                    command.Parameters.Add(connection.CreateParameter("@p_VendorSecurityID", criteria.VendorSecurityID));
                    command.Parameters.Add(connection.CreateParameter("@p_AssetOrganisation", criteria.AssetOrganisation));

                    using (var reader = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Only the first row is loaded and any further rows are ignored; no row at
                        // all raises DataPortalException, so GetInfo never hands back an unfilled
                        // object.
                        if (reader.Read())
                        {
                            Fetch(reader);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AssetLogInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shared by the portal fetch and the internal reader constructor, so the column names must
        /// match the result set of whichever query produced the reader.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(AssetLogIDProperty, dr.GetInt32("AssetLogID"));
            LoadProperty(VendorSecurityIDProperty, dr.GetInt32("VendorSecurityID"));
            LoadProperty(AssetOrganisationProperty, dr.GetString("AssetOrganisation"));
            LoadProperty(TransactionDateProperty, dr.GetDateTime("TransactionDate"));
        }
        
        #endregion

        #region Methods

        /// <summary>
        /// Runs as a CSLA command so the query goes through the data portal, and the filled object
        /// comes back to the caller.
        /// </summary>
        [Serializable]
        private class GetAssetMaximumTransactionDateCommand : CommandBase<GetAssetMaximumTransactionDateCommand>
        {
            private readonly int _vendorSecurityID;
            private readonly string _assetOrganisation;
            /// <summary>
            /// Stays null when the procedure yields no scalar, so callers get null rather than a
            /// default DateTime.
            /// </summary>
            private DateTime? _transactionDate;

            public DateTime? TransactionDate
            {
                get { return _transactionDate; }
            }

            public GetAssetMaximumTransactionDateCommand(int vendorSecurityID, string assetOrganisation)
            {
                _vendorSecurityID = vendorSecurityID;
                _assetOrganisation = assetOrganisation;
            }
            protected override void DataPortal_Execute()
            {
                using (var connection = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var command = connection.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.AssetMaximumTransactionDateGet"))
                    {
                        command.Parameters.Add(connection.CreateParameter("@p_VendorSecurityID", _vendorSecurityID));
                        command.Parameters.Add(connection.CreateParameter("@p_AssetOrganisation", _assetOrganisation));

                        // ExecuteScalar gives null when the result set has no rows, which leaves
                        // _transactionDate null.
                        object result = command.ExecuteScalar();
                        if (result != null)
                        {
                            _transactionDate = Convert.ToDateTime(result);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the highest TransactionDate in AssetLog for given Assets
        /// </summary>
        public static DateTime? GetAssetMaximumTransactionDate(int vendorSecurityID, string assetOrganisation)
        {
            GetAssetMaximumTransactionDateCommand command = DataPortal.Execute(new GetAssetMaximumTransactionDateCommand(vendorSecurityID, assetOrganisation));
            // The returned value is the one converted in DataPortal_Execute, and it is not passed
            // through Function.ToLocalTime the way the TransactionDate property is.
            return command.TransactionDate;
        }
        #endregion
    }
}
