/*
 * Represents one logged web-service call, identified by a GUID string and tied to a vendor ID, and
 * stored in and read from the database through stored procedures. Get passes the GUID through the
 * data portal to DataPortal_Fetch, which reads one row via Fetch. The insert sends the GUID,
 * vendor ID and IP address, then takes the transaction date from the procedure's output. Both the
 * fetch and the insert finish by recomputing Crc32 from the field values, and Save runs the
 * delete, add and edit permission checks in that order before handing off to the base save.
 */
using System;
using System.Web;
using Csla;
using Csla.Data;
using System.Data.SqlClient;
using System.Security;
using System.Reflection;
using System.Data;
using Csla.Validation;
using FASTER.Application.Common;
using Csla.Server;

namespace FASTER.Business.Services
{
    [Serializable()]
    public class ServiceTransaction : BusinessBase<ServiceTransaction>
    {
        #region Methods - Properties

        /// <summary>
        /// The GUID is the lookup key for Get and is also read back from the command after an
        /// insert.
        /// </summary>
        private static readonly PropertyInfo<string> GUIDProperty = RegisterProperty<string>(c => c.GUID);
        public string GUID
        {
            get { return GetProperty(GUIDProperty); }
            set { SetProperty(GUIDProperty, value); }
        }

        private static readonly PropertyInfo<int> VendorSecurityIDProperty = RegisterProperty<int>(c => c.VendorSecurityID);
        public int VendorSecurityID
        {
            get { return GetProperty(VendorSecurityIDProperty); }
            set { SetProperty(VendorSecurityIDProperty, value); }
        }

        /// <summary>
        /// Has no setter; the value comes only from the database, either from a fetched row or from
        /// the insert's output parameter.
        /// </summary>
        private static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty<DateTime>(c => c.TransactionDate);
        public DateTime TransactionDate
        {
            // The stored value is kept as the database returned it and is converted to local time
            // on every read of this property, so code that uses ReadProperty on
            // TransactionDateProperty sees the unconverted value.
            get { return Function.ToLocalTime(GetProperty(TransactionDateProperty)); }
        }

        private static readonly PropertyInfo<string> IPAddressProperty = RegisterProperty<string>(c => c.IPAddress);
        public string IPAddress
        {
            get { return GetProperty(IPAddressProperty); }
            set { SetProperty(IPAddressProperty, value); }
        }

        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region Methods - Constructors & Factory Methods

        private ServiceTransaction()
        {
            /* require use of factory methods */
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceTransaction"/> class.
        /// </summary>
        internal ServiceTransaction(NullableDataReader rdr)
        {
            // Only MarkOld is called, not MarkAsChild, so an instance built from a reader is a
            // saved root object whose Save takes the data portal's update path.
            MarkOld();
            Fetch(rdr);
        }

        private static void AddObjectAuthorizationRules()
        {
        }

        #endregion
        #region Methods - Authorizations

        /// <summary>
        /// Every check returns true, so as written the guards in the factory methods and Save never
        /// throw.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanDeleteObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }

        #endregion
        #region Methods - Factory Methods

        /// <summary>
        /// Creates a new instance of ServiceTransaction.
        /// </summary>
        /// <returns>A reference to the created entity.</returns>
        public static ServiceTransaction NewServiceTransaction()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ServiceTransaction"));

            return DataPortal.Create<ServiceTransaction>();
        }

        /// <summary>
        /// Returns the entity object if the currently logged on user has View access.
        /// </summary>
        /// <returns>A reference to the fetched entity.</returns>
        public static ServiceTransaction Get(string guid)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ServiceTransaction"));

            // The GUID string is the fetch criteria; a GUID with no matching row raises
            // DataPortalException from DataPortal_Fetch rather than returning null.
            return DataPortal.Fetch<ServiceTransaction>(guid);
        }

        public ServiceTransaction Save()
        {
            // If user doesn't have permission to delete the object.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "ServiceTransaction"));

            // If the object is new and user doesn't have permission to add.
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "ServiceTransaction"));

            // If user doesn't have permission to change data.
            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "ServiceTransaction"));

            return base.Save();
        }

        #endregion

        #region  Methods - DataPortal

        /// <summary>
        /// Called by the data portal when fetching an existing entity; the database will normally
        /// be accessed.
        /// </summary>
        private void DataPortal_Fetch(string criteria)
        {
            /* make stored procedure/proxy call to database */
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "WebService.ServiceTransactionGet"))
                {
                    /* set up stored procedure parameters */
                    cmd.Parameters.Add(ctx.CreateParameter("@p_GUID", criteria));

                    /* extract the dataset and process it */
                    /* call user function to create a single entity */
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read; an empty result ends in an exception
                        // carrying the ServiceTransactionGet message.
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.ServiceTransactionGet, this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            /* transfer data from stored procedure result set */
            LoadProperty(GUIDProperty, rdr.GetString("GUID"));
            LoadProperty(VendorSecurityIDProperty, rdr.GetInt32("VendorSecurityID"));
            // Loaded raw; the TransactionDate getter applies the local-time conversion.
            LoadProperty(TransactionDateProperty, rdr.GetDateTime("TransactionDate"));
            LoadProperty(IPAddressProperty, rdr.GetString("IPAddress"));

            /* refresh checksum */
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        /// <summary>
        /// Runs when a new root object is saved; TransactionScope wraps the command in an ambient
        /// transaction, so an exception from the row-count check leaves the insert uncommitted.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "WebService.ServiceTransactionInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_GUID", ReadProperty(GUIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorSecurityID", ReadProperty(VendorSecurityIDProperty)));
                    // The transaction date is not sent; the procedure supplies it through this
                    // output parameter, which is read back after execution.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_TransactionDate", DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IPAddress", ReadProperty(IPAddressProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.ServiceTransactionNew, this);
                    // Both values are read back from the command after execution; the casts need
                    // the procedure to leave a string and a non-null date there, and otherwise
                    // they throw.
                    LoadProperty(GUIDProperty, (string)cmd.Parameters["@p_GUID"].Value);
                    LoadProperty(TransactionDateProperty, (DateTime)cmd.Parameters["@p_TransactionDate"].Value);
                    // The checksum is refreshed only after the returned GUID and date are loaded,
                    // so it covers the values as stored.
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        private void CheckInsert(string guid)
        {
            bool ret = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "WebService.ServiceTransactionGet"))
                {                    
                    cmd.Parameters.Add(ctx.CreateParameter("@p_GUID", guid));
                    ret = Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }

            if (ret)
                throw new DataPortalException(StringResources.EntityExist, this);
        }
        #endregion
    }
}
