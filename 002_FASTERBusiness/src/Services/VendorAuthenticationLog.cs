/*
 * Records one vendor authentication attempt (security ID, IP address, optional web service ID and
 * a failure flag) as a CSLA editable object. A new object is validated on creation against a rule
 * requiring VendorSecurityID of at least 1. Save sends it to DataPortal_Insert, which calls the
 * insert procedure in a transaction, copies the generated ID and the date back from output
 * parameters, and then stores a checksum of all fields in Crc32. The reader constructor marks
 * objects as existing, and the list class builds its items with it. A nested command deletes
 * entries by vendor, event flag and date range.
 */
using System;
using System.Security;
using Csla;
using Csla.Core;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;

namespace FASTER.Business.Services
{
    [Serializable]
    public class VendorAuthenticationLog : BusinessBase<VendorAuthenticationLog>
    {
        #region Business Methods (not requiring a security role)
        private static readonly PropertyInfo<int> AuthenticationLogIDProperty = RegisterProperty<int>(c => c.AuthenticationLogID);
        private static readonly PropertyInfo<int> VendorSecurityIDProperty = RegisterProperty<int>(c => c.VendorSecurityID);
        private static readonly PropertyInfo<DateTime> TransactionDateTimeProperty = RegisterProperty<DateTime>(c => c.TransactionDateTime);
        private static readonly PropertyInfo<string> IpAddressProperty = RegisterProperty<string>(c => c.IpAddress);
        /// <summary>
        /// Nullable, so an attempt can be logged without a web service.
        /// </summary>
        private static readonly PropertyInfo<int?> WebServiceIDProperty = RegisterProperty<int?>(c => c.WebServiceID);
        private static readonly PropertyInfo<bool> IsFailedProperty = RegisterProperty<bool>(c => c.IsFailed);
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);

        public int AuthenticationLogID
        {
            get { return GetProperty(AuthenticationLogIDProperty); }
        }

        public int VendorSecurityID
        {
            get { return GetProperty(VendorSecurityIDProperty); }
            set { SetProperty(VendorSecurityIDProperty, value); }
        }

        public DateTime TransactionDateTime
        {
            // As with the other log types, the getter applies ToLocalTime and the setter ToUtc,
            // while LoadProperty after insert stores the database value directly.
            get { return GetProperty(TransactionDateTimeProperty).ToLocalTime(); }
            set { SetProperty(TransactionDateTimeProperty, value.ToUtc()); }
        }

        public string IpAddress
        {
            get { return GetProperty(IpAddressProperty); }
            set { SetProperty(IpAddressProperty, value); }
        }

        public int? WebServiceID
        {
            get { return GetProperty(WebServiceIDProperty); }
            set { SetProperty(WebServiceIDProperty, value); }
        }

        public bool IsFailed
        {
            get { return GetProperty(IsFailedProperty); }
            set { SetProperty(IsFailedProperty, value); }
        }

        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// MinValue with 1 makes the default 0 invalid: DataPortal_Create runs CheckObjectRules, so
        /// a fresh object starts broken, and CSLA refuses to save it until VendorSecurityID is set.
        /// For example, 0 fails the rule and 5 passes it.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new MinValue<int>(VendorSecurityIDProperty, 1));
        }

        #endregion

        #region Factory Methods

        private VendorAuthenticationLog()
        {
        }

        /// <summary>
        /// MarkOld flags the object as existing and unchanged, so it is not inserted again when
        /// saved; items fetched by the list and the copy in CheckConcurrency come through here.
        /// </summary>
        internal VendorAuthenticationLog(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Each permission method in this class returns true for every caller.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanAddObject()
        {
            return true;
        }

        public static VendorAuthenticationLog NewAuthenticationLog()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "VendorAuthenticationLog"));
            }
            return DataPortal.Create<VendorAuthenticationLog>();
        }

        public static bool CanDeleteObject()
        {
            return true;
        }

        public static VendorAuthenticationLog Get(int authenticationLogID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorAuthenticationLog"));
            }
            // The ID is wrapped in Criteria so CSLA picks DataPortal_Fetch(Criteria) for this
            // call.
            return DataPortal.Fetch<VendorAuthenticationLog>(new Criteria(authenticationLogID));
        }

        /// <summary>
        /// Same permission gate as the other log types, then CSLA's Save, whose returned instance
        /// callers should keep.
        /// </summary>
        public new VendorAuthenticationLog Save()
        {
            if (IsDeleted)
            {
                if (!CanDeleteObject())
                {
                    throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "VendorAuthenticationLog"));
                }
            }
            if (IsNew)
            {
                if (!CanAddObject())
                {
                    throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "VendorAuthenticationLog"));
                }
            }

            return base.Save();
        }

        [RunLocal]
        protected override void DataPortal_Create()
        {
            // if we're not loading from the db we need to check
            // the object's validity based upon the default values
            CheckObjectRules();
        }

        /// <summary>
        /// The insert and the reading of its output parameters run in one TransactionScope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure,
                                                                   "WebService.AuthenticationLogInsert"))
                {
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartRequestNew,
                                                                         this);

                    // The checksum is taken after insert, once the output parameters for date and ID
                    // have been read back into the properties.
                    LoadProperty(AuthenticationLogIDProperty,
                                 Convert.ToInt32(((System.Data.IDataParameter)cmd.Parameters["@p_AuthenticationLogID"]).Value));
                    // Convert.ToDateTime and Convert.ToInt32 throw InvalidCastException if the
                    // procedure leaves an output parameter as DBNull.
                    LoadProperty(TransactionDateTimeProperty,
                                 Convert.ToDateTime(((System.Data.IDataParameter)cmd.Parameters["@p_TransactionDateTime"]).Value));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Fetch(Criteria criteria)
        {
        }

        private void Fetch(NullableDataReader dr)
        {
        }

        /// <summary>
        /// Invoked by CSLA's child data portal when the owning list saves this item; it forwards to
        /// DataPortal_Update.
        /// </summary>
        private void Child_Update()
        {
            DataPortal_Update();
        }

        /// <summary>
        /// TransactionDateTime is added only as an output parameter, so any value set through its
        /// property is never sent and is overwritten after the insert.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorSecurityID", ReadProperty(VendorSecurityIDProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_TransactionDateTime",
                                                       System.Data.DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IpAddress", ReadProperty(IpAddressProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_WebServiceID", ReadProperty(WebServiceIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsFailed", ReadProperty(IsFailedProperty)));
            // Output parameter for the new ID; the insert copies the returned value into
            // AuthenticationLogID.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_AuthenticationLogID", System.Data.DbType.Int32));
        }

        /// <summary>
        /// Re-reads the entry by ID and compares checksums: no row throws EntityNotExist, and a
        /// Crc32 different from the one stored at load time throws ConcurrencyException.
        /// </summary>
        private void CheckConcurrency(int authenticationLogID)
        {
            VendorAuthenticationLog dbData = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.VendorAuthenticationLogGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AuthenticationLogID", authenticationLogID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            dbData = new VendorAuthenticationLog(dr);
                        }
                    }
                }
            }

            if (Equals(dbData, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "VendorAuthenticationLog"), this);

            if (ReadProperty(Crc32Property).Equals(dbData.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "VendorAuthenticationLog"), this);
        }

        /// <summary>
        /// Calls VendorSecurityGet with the authentication log ID and treats any non-null scalar,
        /// DBNull included, as an existing entry, which throws EntityExist.
        /// </summary>
        private void CheckInsert(int authenticationLogID)
        {
            bool isExisting = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.VendorSecurityGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AuthenticationLogID", authenticationLogID));

                    isExisting = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }

            if (isExisting)
                throw new DataPortalException(StringResources.EntityExist, this);
        }
        #endregion

        #region Connectivity
        [Serializable]
        private class VendorAuthenticationLogDeleteCommand : CommandBase<VendorAuthenticationLogDeleteCommand>
        {
            private readonly int? _vendorID;
            private readonly DateTime? _datefrom;
            private readonly DateTime? _dateTo;
            private readonly bool? _eventName;
            private bool _vendorAuthenticationLogDelete;
            public bool VendorAuthenticationLogDelete
            {
                get { return _vendorAuthenticationLogDelete; }
            }
            public VendorAuthenticationLogDeleteCommand(int? vendorID, bool? eventName, DateTime? dateFrom, DateTime? dateTo)
            {
                _vendorID = vendorID;
                _eventName = eventName;
                _datefrom = dateFrom;
                _dateTo = dateTo;
                _vendorAuthenticationLogDelete = false;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.VendorAuthenticationLogDelete"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", _vendorID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_EventName", _eventName));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DateFrom", _datefrom));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DateTo", _dateTo));
                        // True when the procedure returns any first-row value, false when it
                        // returns no rows.
                        _vendorAuthenticationLogDelete = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                }
            }
        }

        /// <summary>
        /// Serializable so the ID can cross the data portal; CSLA matches
        /// DataPortal_Fetch(Criteria) by this type.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _authenticationLogID;

            public int AuthenticationLogID { get { return _authenticationLogID; } }
            public Criteria(int authenticationLogID)
            {
                _authenticationLogID = authenticationLogID;
            }
        }

        /* Factory Methods*/
        public static bool VendorAuthenticationLogDelete(int? vendorID, bool? eventName, DateTime? dateFrom, DateTime? dateTo)
        {
            VendorAuthenticationLogDeleteCommand command = new VendorAuthenticationLogDeleteCommand(vendorID, eventName, dateFrom, dateTo);
            // The flag is read from the instance returned by DataPortal.Execute, not from the one
            // sent.
            command = DataPortal.Execute(command);
            return command.VendorAuthenticationLogDelete;
        }

        #endregion
    }
}
