/*
 * Abstract CSLA business base for maintenance documents that keeps the shared document fields as
 * registered managed properties, fills them from a data reader row, and writes them out as command
 * parameters. A subclass supplies itself as T, calls FetchDocument with a reader positioned on a
 * row, and calls SetDocumentParameters while building its own save command; both work on the same
 * managed property store. Date properties pass through Function.ToUtc when set and
 * Function.ToLocalTime when read, while the data methods handle the stored values directly.
 * Deleting is routed back through the data portal as a delete of T keyed by DocumentID.
 */
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Microsoft.SqlServer.Server;
using System;

namespace FASTER.Business.Maintenance
{
    /// <summary>
    /// The self-referencing constraint makes T the concrete subclass, so the RegisterProperty
    /// lambdas and DataPortal.Delete&lt;T&gt; resolve against it; each closed T has its own copy of
    /// the static PropertyInfo fields.
    /// </summary>
    [Serializable()]
    public abstract class Document<T> : DeadlockRetryBusinessBase<T> where T : Document<T>
    {
        public static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);
        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
            set { SetProperty(DocumentIDProperty, value); }
        }

        public static readonly PropertyInfo<int> DepartmentIDProperty = RegisterProperty<int>(c => c.DepartmentID);
        public int DepartmentID
        {
            get { return GetProperty(DepartmentIDProperty); }
            set { SetProperty(DepartmentIDProperty, value); }
        }

        public static readonly PropertyInfo<int> MaintShopIDProperty = RegisterProperty<int>(c => c.MaintShopID);
        public int MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
            set { SetProperty(MaintShopIDProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> InDateProperty = RegisterProperty<DateTime>(c => c.InDate);
        /// <summary>
        /// The setter stores Function.ToUtc(value) and the getter returns Function.ToLocalTime of
        /// the stored value, so LoadProperty and ReadProperty on InDateProperty deal in the stored
        /// form, not the form callers see.
        /// </summary>
        public DateTime InDate
        {
            get { return Function.ToLocalTime(GetProperty(InDateProperty)); }
            set { SetProperty(InDateProperty, Function.ToUtc(value)); }
        }

        public static readonly PropertyInfo<String> DescriptionProperty = RegisterProperty<String>(c => c.Description);
        public String Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        public static readonly PropertyInfo<int?> PersonIDProperty = RegisterProperty<int?>(c => c.PersonID);
        public int? PersonID
        {
            get { return GetProperty(PersonIDProperty); }
            set { SetProperty(PersonIDProperty, value); }
        }

        public static readonly PropertyInfo<string> BillCodeProperty = RegisterProperty<string>(c => c.BillCode);
        public string BillCode
        {
            get { return GetProperty(BillCodeProperty); }
            set { SetProperty(BillCodeProperty, value); }
        }

        public static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        public static readonly PropertyInfo<bool> IsApprovedAboveThresholdProperty = RegisterProperty<bool>(c => c.IsApprovedAboveThreshold);
        public bool IsApprovedAboveThreshold
        {
            get { return GetProperty(IsApprovedAboveThresholdProperty); }
            set { SetProperty(IsApprovedAboveThresholdProperty, value); }
        }

        public static readonly PropertyInfo<string> ApprovedAboveThresholdProperty = RegisterProperty<string>(c => c.ApprovedAboveThreshold);
        /// <summary>
        /// Text form of IsApprovedAboveThreshold, filled only in FetchDocument; it is set once
        /// there, so changing IsApprovedAboveThreshold later leaves this text as it was until the
        /// next fetch.
        /// </summary>
        public string ApprovedAboveThreshold
        {
            get { return GetProperty(ApprovedAboveThresholdProperty); }
            private set { SetProperty(ApprovedAboveThresholdProperty, value); }
        }

        public static readonly PropertyInfo<int?> ApprovedAboveThresholdUserIDProperty = RegisterProperty<int?>(c => c.ApprovedAboveThresholdUserID);
        public int? ApprovedAboveThresholdUserID
        {
            get { return GetProperty(ApprovedAboveThresholdUserIDProperty); }
            set { SetProperty(ApprovedAboveThresholdUserIDProperty, value); }
        }

        public static readonly PropertyInfo<DateTime?> ApprovedAboveThresholdDateProperty = RegisterProperty<DateTime?>(c => c.ApprovedAboveThresholdDate);
        /// <summary>
        /// Same conversion pair as InDate, applied to a nullable value.
        /// </summary>
        public DateTime? ApprovedAboveThresholdDate
        {
            get { return Function.ToLocalTime(GetProperty(ApprovedAboveThresholdDateProperty)); }
            set { SetProperty(ApprovedAboveThresholdDateProperty, Function.ToUtc(value)); }
        }

        public static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        /// <summary>
        /// Read-only to callers; the only code here that fills it is FetchDocument.
        /// </summary>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }

        }

        public static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        /// <summary>
        /// Besides FetchDocument, SetDocumentParameters overwrites this with the current user's id,
        /// so it reflects the last save attempt even before the database confirms it.
        /// </summary>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }

        }

        public static readonly PropertyInfo<String> DepartmentDescExProperty = RegisterProperty<String>(c => c.DepartmentDescEx);
        /// <summary>
        /// Display text built at fetch time, e.g. DepartmentDesc "Paint Shop" and Department "PS"
        /// give "Paint Shop [PS]".
        /// </summary>
        public String DepartmentDescEx
        {
            get { return GetProperty(DepartmentDescExProperty); }
        }

        [NotUndoable]
        public static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(c => c.Crc32);
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
            
        }

        /// <summary>
        /// Touching this static field from the constructor forces the static field initializers of
        /// the closed generic type to run, so every RegisterProperty call above has completed
        /// before any property is used.
        /// </summary>
        static int _forceInit;
       

        /// <summary>
        /// Deserialization does not run the constructor, so the same static touch is repeated here
        /// to keep the property registrations in place on a deserialized copy.
        /// </summary>
        protected override void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            _forceInit = 0;          
        }

        protected Document()
        {
            _forceInit = 0;

            
        }

        private static void AddObjectAuthorizationRules()
        {
            
        }
        
        #region Data Access

        /// <summary>
        /// Loads every shared field straight from the current reader row with LoadProperty, which
        /// bypasses the public setters, so no UTC conversion is applied and dates are kept exactly
        /// as the columns hold them. Columns read with GetInt32, GetString, GetDateTime or
        /// GetBoolean are treated as non-nullable; only Description, PersonID and the two approver
        /// columns use the nullable readers.
        /// </summary>
        internal void FetchDocument(NullableDataReader rdr)
        {
            LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            LoadProperty(DepartmentIDProperty, rdr.GetInt32("DepartmentID"));

            // Both department columns are read only to build this combined display string; neither
            // is stored on its own.
            LoadProperty(DepartmentDescExProperty, string.Format("{0} [{1}]", rdr.GetString("DepartmentDesc"), rdr.GetString("Department")));

            LoadProperty(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            LoadProperty(BillCodeProperty, rdr.GetString("BillCode"));
            LoadProperty(InDateProperty, rdr.GetDateTime("InDate"));
            LoadProperty(DescriptionProperty, rdr.GetNullableString("Description"));
            LoadProperty(PersonIDProperty, rdr.GetNullableInt32("PersonID"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(IsApprovedAboveThresholdProperty, rdr.GetBoolean("IsApprovedAboveThreshold"));

            // The same column is read a second time to derive the text form: true gives "Yes",
            // false gives "No".
            LoadProperty(ApprovedAboveThresholdProperty, rdr.GetBoolean("IsApprovedAboveThreshold") ? "Yes" : "No");
            LoadProperty(ApprovedAboveThresholdUserIDProperty, rdr.GetNullableInt32("ApprovedAboveThresholdUserID"));
            LoadProperty(ApprovedAboveThresholdDateProperty, rdr.GetNullableDateTime("ApprovedAboveThresholdDate"));

            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
        }

        #endregion

        #region Data Access - Common

        /// <summary>
        /// Adds the shared document parameters to a command the caller has already created;
        /// DocumentID, IsObsolete and the created fields are not added here, so the caller supplies
        /// whatever else its command needs. Values come from ReadProperty, so InDate and
        /// ApprovedAboveThresholdDate are sent in their stored form, the one their setters produced
        /// with Function.ToUtc.
        /// </summary>
        internal void SetDocumentParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // Stamps the current user as modifier before any parameter is read, so the in-memory
            // ModifiedUserID matches what is sent. This requires ApplicationContext.User.Identity
            // to be a ZENNOTIAIdentity, otherwise the cast throws before the command is built.
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            // Output parameter: its value is set by the executed command, and reading it back is
            // left to the caller.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", System.Data.DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DepartmentID", ReadProperty(DepartmentIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopID", ReadProperty(MaintShopIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Description", ReadProperty(DescriptionProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PersonID", ReadProperty(PersonIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_BillCode", ReadProperty(BillCodeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_InDate", ReadProperty(InDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsApprovedAboveThreshold", ReadProperty(IsApprovedAboveThresholdProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ApprovedAboveThresholdUserID", ReadProperty(ApprovedAboveThresholdUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ApprovedAboveThresholdDate", ReadProperty(ApprovedAboveThresholdDateProperty)));
        }

        #endregion    

        #region DataPortal logic

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("Document DataPortal_DeleteSelf");

            DataPortal.Delete<T>(new object[] { this.GetProperty(DocumentIDProperty) });
        }

        #endregion       
    }
}
