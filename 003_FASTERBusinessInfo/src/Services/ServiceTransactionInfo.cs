/*
 * Looks up a single service transaction by its GUID string and exposes it read-only. GetInfo
 * passes the string to the data portal, which selects DataPortal_Fetch(string). That method runs
 * WebService.ServiceTransactionGet and loads the first row through Fetch, throwing
 * DataPortalException when no row comes back. The transaction date is converted to local time each
 * time the property is read.
 */
namespace FASTER.BusinessInfo.Services
{
    using System;
    using Csla;
    using Csla.Data;
    using FASTER.Application.Common;

    [Serializable]
    public class ServiceTransactionInfo : ReadOnlyBase<ServiceTransactionInfo>
    {
        #region get-set

        /// <summary>
        /// The GUID is held as a string exactly as the reader returns it; no parsing or format
        /// check happens here.
        /// </summary>
        private static readonly PropertyInfo<string> GUIDProperty = RegisterProperty<string>(c => c.GUID);
        public string GUID
        {
            get { return GetProperty(GUIDProperty); }
        }

        private static readonly PropertyInfo<int> VendorSecurityIDProperty = RegisterProperty<int>(c => c.VendorSecurityID);
        public int VendorSecurityID
        {
            get { return GetProperty(VendorSecurityIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty<DateTime>(c => c.TransactionDate);
        public DateTime TransactionDate
        {
            // Function.ToLocalTime runs on every read, so the stored value stays as loaded from
            // the database.
            get { return Function.ToLocalTime(GetProperty(TransactionDateProperty)); }
        }

        private static readonly PropertyInfo<string> IPAddressProperty = RegisterProperty<string>(c => c.IPAddress);
        public string IPAddress
        {
            get { return GetProperty(IPAddressProperty); }
        }
        #endregion

        #region constructor
    
        private ServiceTransactionInfo()
        {
            /* require use of factory method */
        }

        internal ServiceTransactionInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region factory methods
        /// <summary>
        /// Determines whether the user can retrieve a ServiceTransactionInfo.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// retrieves an info object for a ServiceTransactionInfo
        /// </summary>
        public static ServiceTransactionInfo GetInfo(string guid)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ServiceTransactionInfo"));
            // A string criteria is what makes the portal pick DataPortal_Fetch(string).
            return DataPortal.Fetch<ServiceTransactionInfo>(guid);
        }

        #endregion

        #region private fetch methods


        private void DataPortal_Fetch(string criteria)
        {
            using (var connection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = connection.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.ServiceTransactionGet"))
                {
                    command.Parameters.Add(connection.CreateParameter("@p_GUID", criteria));

                    using (var reader = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Only the first row counts; no matching GUID raises DataPortalException.
                        if (reader.Read())
                        {
                            Fetch(reader);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.ServiceTransactionInfoGet, this);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Also used by the internal constructor, so the reader must already be on a row with these
        /// four columns.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(GUIDProperty, rdr.GetString("GUID"));
            LoadProperty(VendorSecurityIDProperty, rdr.GetInt32("VendorSecurityID"));
            LoadProperty(TransactionDateProperty, rdr.GetDateTime("TransactionDate"));
            LoadProperty(IPAddressProperty, rdr.GetString("IPAddress"));
        }
        #endregion
    }
}
