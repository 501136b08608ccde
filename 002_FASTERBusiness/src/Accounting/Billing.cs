/*
 * Defines an editable billing record that links a billing type to an organization and an account
 * charge type, plus a list that holds such records. Rows are read through the
 * Accounting.BillingGet stored procedure and written through Accounting.BillingInsert or
 * Accounting.BillingUpdate, with SetParameters filling the columns both writes share. A checksum
 * taken after every load and save lets CheckConcurrency reject an update when the stored row no
 * longer matches what was loaded. CheckInsert rejects a second record for the same organization
 * and billing type. Factory methods check an accounting permission before creating, fetching or
 * saving.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using Csla;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Accounting
{
    /// <summary>
    /// One billing record, identified by BillingID. Its audit fields and OrganizationEx have
    /// getters only and are filled from the database or the current principal.
    /// </summary>
    [Serializable]
    public class Billing: BusinessBase<Billing>
    {
        #region Business Methods
        private static PropertyInfo<int> BillingIDProperty = RegisterProperty<int>(typeof(Billing), new PropertyInfo<int>("BillingID", "Billing ID"));
        public int BillingID
        {
            get { return GetProperty(BillingIDProperty); }
        }

        private static readonly PropertyInfo<string> BillingTypeProperty = RegisterProperty<string>(c => c.BillingType);
        public string BillingType
        {
            get { return GetProperty(BillingTypeProperty); }
            set { SetProperty(BillingTypeProperty, value); }
        }
        private static PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(typeof(Billing), new PropertyInfo<string>("Organization","Organization"));
        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
            set { SetProperty(OrganizationProperty, value); }
        }

        private static PropertyInfo<int> AccountChargeTypeIDProperty = RegisterProperty<int>(typeof(Billing), new PropertyInfo<int>("AccountChargeTypeID","Account Charge Type ID"));
        public int AccountChargeTypeID
        {
            get { return GetProperty(AccountChargeTypeIDProperty); }
            set { SetProperty(AccountChargeTypeIDProperty, value); }
        }

        private static PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(Billing), new PropertyInfo<bool>("IsObsolete","Is Obsolete"));
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// The stored value is kept as it was read or returned by the database. The public getter
        /// passes it through Function.ToLocalTime on every read.
        /// </summary>
        private static PropertyInfo<System.DateTime> CreatedDateProperty = RegisterProperty<System.DateTime>(typeof(Billing), new PropertyInfo<System.DateTime>("CreatedDate","Created Date"));
        public System.DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static PropertyInfo<System.DateTime> ModifiedDateProperty = RegisterProperty<System.DateTime>(typeof(Billing), new PropertyInfo<System.DateTime>("ModifiedDate","Modified Date"));
        public System.DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(Billing), new PropertyInfo<int>("CreatedUserID","Created User ID"));
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(Billing), new PropertyInfo<int>("ModifiedUserID","Modified User ID"));
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// Display text built during Fetch from the description and code columns. For example,
        /// OrganizationDesc "Head Office" and Organization "HQ" give "Head Office[HQ]".
        /// </summary>
        private static PropertyInfo<string> OrganizationExProperty = RegisterProperty<string>(typeof(Billing), new PropertyInfo<string>("OrganizationEx","Organization Extended"));
        public string OrganizationEx
        {
            get { return GetProperty(OrganizationExProperty); }
        }

        /// <summary>
        /// Checksum of the field values, taken right after each load, insert and update.
        /// CheckConcurrency compares it with a fresh copy of the row.
        /// </summary>
        [NotUndoable()]
        private static PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(Billing), new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region Business Rules
        /// <summary>
        /// BillingType must be 1 to 20 characters and Organization 1 to 3 characters.
        /// AccountChargeTypeID must be at least 1, so a new object with the default 0 stays invalid
        /// until a charge type is assigned.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new MinLength(BillingTypeProperty, 1));
            BusinessRules.AddRule(new MaxLength(BillingTypeProperty, 20));
            BusinessRules.AddRule(new MinLength(OrganizationProperty, 1));
            BusinessRules.AddRule(new MaxLength(OrganizationProperty, 3));
            BusinessRules.AddRule(new MinValue<int>(AccountChargeTypeIDProperty, 1));
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Callers go through NewBilling, Get or the data portal rather than constructing directly.
        /// </summary>
        private Billing()
        { /* require use of factory methods */
        }
        

        /// <summary>
        /// Builds an already-persisted child from the reader's current row. MarkOld makes a later
        /// save take the update path instead of the insert path. CheckConcurrency uses this to load
        /// a comparison copy.
        /// </summary>
        internal Billing(NullableDataReader dr)
        {
            this.MarkOld();
            Fetch(dr);
            MarkAsChild(); //mark as child
        }

        /// <summary>
        /// Object identity is the database key, so two instances of the same row compare as the
        /// same object.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty<int>(BillingIDProperty);
        }

        /// <summary>
        /// All three permission checks test the same AccountingPerm.BillingView permission.
        /// </summary>
        public static bool CanAddObject()
        {
            return AccountingPermission.Check(AccountingPerm.BillingView);
        }

        public static bool CanEditObject()
        {
            return AccountingPermission.Check(AccountingPerm.BillingView);
        }

        public static bool CanGetObject()
        {
            return AccountingPermission.Check(AccountingPerm.BillingView);
        }

        /// <summary>
        /// Throws SecurityException before touching the data portal when the user may not add.
        /// Otherwise it creates the object as a child, which runs Child_Create.
        /// </summary>
        public static Billing NewBilling()
        {
            if (!CanAddObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Billing"));
            }

            return DataPortal.CreateChild<Billing>();
        }

        /// <summary>
        /// Fetch goes through the data portal to DataPortal_Fetch with the ID as criteria.
        /// </summary>
        public static Billing Get(int billingID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Billing"));
            }

            return DataPortal.Fetch<Billing>(billingID);
        }

        /// <summary>
        /// A new object needs add permission, or it fails with the add message. An object that
        /// reaches the second test also needs edit permission, or it fails with the update message.
        /// </summary>
        public Billing Save()
        {
            if (base.IsNew && !CanAddObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Billing"));
            }
            else if (!CanEditObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Billing"));
            }

            return base.Save();
        }

        [RunLocal()]
        protected override void Child_Create()
        {
            // Only the creating user is set here; the user ID comes from the current principal, so
            // this assumes it is a ZENNOTIAIdentity.
            LoadProperty<int>(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            // Running the rules straight away marks the empty BillingType and Organization and the
            // zero charge type as broken, so a fresh object reports itself invalid.
            this.CheckObjectRules();
        }

        /// <summary>
        /// Loads one row by ID. Only the first row returned is read.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.BillingGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BillingID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            // No row means the ID does not exist. This is raised as a data portal
                            // error instead of returning an empty object.
                            throw new DataPortalException(ExceptionResources.BillingGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Column names must match what Accounting.BillingGet returns. The checksum is taken last,
        /// so it covers the values just loaded.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<int>(BillingIDProperty, rdr.GetInt32("BillingID"));
            LoadProperty<string>(BillingTypeProperty, rdr.GetString("BillingType"));
            LoadProperty<string>(OrganizationProperty, rdr.GetString("Organization"));
            LoadProperty<int>(AccountChargeTypeIDProperty, rdr.GetInt32("AccountChargeTypeID"));
            LoadProperty<bool>(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty<System.DateTime>(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty<System.DateTime>(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty<int>(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty<int>(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty<string>(OrganizationExProperty, string.Format("{0}[{1}]", rdr.GetString("OrganizationDesc"), rdr.GetString("Organization")));
            LoadProperty<uint>(Crc32Property, FieldManager.GetChecksum());
        }

        /// <summary>
        /// CheckInsert runs first inside the same transaction scope, so a duplicate stops the
        /// insert before any row is written.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected void Child_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckInsert(ReadProperty<string>(OrganizationProperty), ReadProperty<string>(BillingTypeProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.BillingInsert"))
                {
                    // The ID and the created date are output parameters produced by the procedure.
                    // SetParameters adds the shared inputs and the @p_ModifiedDate output.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_BillingID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty<int>(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    SetParameters(ctx, cmd);
                    // The affected-row count is passed to CheckRowsAffected with the BillingNew
                    // message.
                    cmd.ExecuteNonQuery().CheckRowsAffected(true, ExceptionResources.BillingNew, this);
                    // The database-generated ID and the dates are copied back into the object.
                    // @p_ModifiedDate exists only because SetParameters added it before execution.
                    LoadProperty<int>(BillingIDProperty, (int)cmd.Parameters["@p_BillingID"].Value);
                    LoadProperty<System.DateTime>(CreatedDateProperty, (System.DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty<System.DateTime>(ModifiedDateProperty, (System.DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // The checksum is retaken so that a later update compares against the state
                    // just written.
                    LoadProperty<uint>(Crc32Property, FieldManager.GetChecksum());
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Reloads the stored row and compares checksums before updating. If the row has
                // changed or been removed since this object loaded, the update throws instead of
                // overwriting it.
                CheckConcurrency(ReadProperty<int>(BillingIDProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.BillingUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BillingID", ReadProperty<int>(BillingIDProperty)));
                    SetParameters(ctx, cmd);
                    cmd.ExecuteNonQuery().CheckRowsAffected(true, ExceptionResources.BillingUpdate, this);
                    // The procedure returns the new modified date, and the checksum is refreshed
                    // from the saved values.
                    LoadProperty<System.DateTime>(ModifiedDateProperty, (System.DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty<uint>(Crc32Property, FieldManager.GetChecksum());
                }
            }
        }

        /// <summary>
        /// Shared by insert and update. The modifying user is set from the current principal before
        /// it is added as a parameter, so the object records who saved it. The cast throws if the
        /// identity is not a ZENNOTIAIdentity.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            LoadProperty<int>(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            cmd.Parameters.Add(ctx.CreateParameter("@p_Organization", ReadProperty<string>(OrganizationProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_BillingType", ReadProperty<string>(BillingTypeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AccountChargeTypeID", ReadProperty<int>(AccountChargeTypeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty<bool>(IsObsoleteProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty<int>(ModifiedUserIDProperty)));
            // This output parameter must be added here because both callers read @p_ModifiedDate
            // after execution.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
        }

        /// <summary>
        /// Calls BillingGet with the organization and billing type instead of an ID. Any non-null
        /// first value in the result counts as an existing match.
        /// </summary>
        private void CheckInsert(string organization, string billingType)
        {
            bool isExist = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.BillingGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Organization", organization));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BillingType", billingType));
                    isExist = !Object.Equals(cmd.ExecuteScalar(), null);
                }
            }
            if (isExist)
            {
                // The duplicate is reported with this object attached to the exception.
                throw new DataPortalException(StringResources.BillingTypeAlreadyExistForOrganization, this);
            }
        }

        /// <summary>
        /// The comparison copy is built through the internal reader constructor, so its Crc32 comes
        /// from the same Fetch steps that set this object's value.
        /// </summary>
        private void CheckConcurrency(int billingID)
        {
            Billing tmpBilling = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.BillingGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BillingID", billingID));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            tmpBilling = new Billing(rdr);
                        }

                    }
                }
            }
            // A missing row gets its own entity-does-not-exist error rather than a concurrency
            // error.
            if (Object.Equals(tmpBilling, null))
            {
                throw new Csla.DataPortalException(string.Format(StringResources.EntityNotExist, "Billing"), this);
            }
            // Any difference between the checksum kept at load time and the one computed from the
            // current row counts as a concurrent change.
            if (ReadProperty<uint>(Crc32Property).Equals(tmpBilling.Crc32).Equals(false))
            {
                throw new Csla.DataPortalException(string.Format(StringResources.ConcurrencyException, "Billing"), this);
            }
        }

        #endregion
    }

    /// <summary>
    /// Editable collection of Billing children. Saving the list saves each child inside one
    /// transaction scope.
    /// </summary>
    [Serializable()]
    public class BillingList : BusinessListBase<BillingList, Billing>
    {
        #region Factory Methods

        public BillingList()
        {
            // Allows new items to be added to the list, for example through data binding.
            this.AllowNew = true;
        }

        /// <summary>
        /// Before creating the list, checks that no billing exists yet for the organization. If one
        /// does, CheckInsert throws and no list is created.
        /// </summary>
        public static BillingList NewBillingList(string organization)
        {
            CheckInsert(organization);
            return DataPortal.Create<BillingList>();
        }

        public static BillingList NewBillingList()
        {
            return DataPortal.Create<BillingList>();
        }

        /// <summary>
        /// Runs on the client without a server round trip and only initializes the list as a child
        /// container.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            Child_Create();
        }

        /// <summary>
        /// The connection manager stays open around Child_Update, which saves the list's children
        /// within this transaction scope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                Child_Update();
            }
        }

        /// <summary>
        /// Queries BillingGet with only the organization. Any non-null first value counts as an
        /// existing billing, and EntityExist is thrown.
        /// </summary>
        private static void CheckInsert(string organization)
        {
            bool isExist = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.BillingGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Organization", organization));
                    isExist = !Object.Equals(cmd.ExecuteScalar(), null);
                }
            }
            if (isExist)
            {
                throw new DataPortalException(StringResources.EntityExist, new Exception(StringResources.EntityExist));
            }
        }

        #endregion

    }
}
