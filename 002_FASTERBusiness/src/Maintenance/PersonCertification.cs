/*
 * Business object for one link between a person and a certification, holding the certification
 * date, an expiry computed by the database, audit fields and an optional certificate file, stored
 * through the Maint.PersonCertification procedures. It loads either alone by ID through
 * DataPortal_Fetch or as a list row through Child_Create, and both paths end in Fetch, which also
 * stores a checksum over all fields. Before writing, insert runs CheckInsert against the same
 * person, certification and today's date, while update and delete refetch the row and compare
 * checksums to catch changes made since loading. SetParameters holds the parameters insert and
 * update share and refreshes Validity and ModifiedUserID on each save.
 */
using System;
using System.Security;

using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla.Security;

using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.Application.TableLookup;

using FASTER.BusinessInfo.Maintenance;

namespace FASTER.Business.Maintenance
{
    [Serializable]
    public class PersonCertification : BusinessBase<PersonCertification>
    {
        #region Business Methods

        #region PersonCertificationID

        /// <summary>
        /// Assigned by the database and read-only to callers: it is loaded from a fetched row or
        /// from the insert's output parameter, and stays 0 on a new object until its insert
        /// completes.
        /// </summary>
        private static readonly PropertyInfo<int> PersonCertificationIDProperty =
            RegisterProperty<int>(typeof (PersonCertification), new PropertyInfo<int>("PersonCertificationID",
                                                                                      "Person Certification ID"));

        public int PersonCertificationID
        {
            get { return GetProperty(PersonCertificationIDProperty); }
        }

        #endregion PersonCertificationID

        #region CertificationID

        /// <summary>
        /// Must be at least 1 under AddBusinessRules; it also selects the lookup record whose
        /// Validaton value SetParameters copies into Validity on every save.
        /// </summary>
        private static readonly PropertyInfo<int> CertificationIDProperty =
            RegisterProperty<int>(typeof (PersonCertification), new PropertyInfo<int>("CertificationID",
                                                                                      "Certification ID"));

        public int CertificationID
        {
            get { return GetProperty(CertificationIDProperty); }
            set { SetProperty(CertificationIDProperty, value); }
        }

        #endregion CertificationID

        #region PersonID

        private static readonly PropertyInfo<int> PersonIDProperty =
            RegisterProperty<int>(typeof (PersonCertification), new PropertyInfo<int>("PersonID", "Person ID"));

        public int PersonID
        {
            get { return GetProperty(PersonIDProperty); }
            set { SetProperty(PersonIDProperty, value); }
        }

        #endregion PersonID

        #region CertificationDate

        private static readonly PropertyInfo<DateTime> CertificationDateProperty =
            RegisterProperty<DateTime>(typeof (PersonCertification), new PropertyInfo<DateTime>("CertificationDate",
                                                                                                "Certification Date"));

        /// <summary>
        /// The value is stored as Function.ToUtc returns it and shown through Function.ToLocalTime;
        /// data access uses ReadProperty, so the stored form is what reaches the database while
        /// callers see the local one.
        /// </summary>
        public DateTime CertificationDate
        {
            get { return Function.ToLocalTime(GetProperty(CertificationDateProperty)); }
            set { SetProperty(CertificationDateProperty, Function.ToUtc(value)); }
        }

        #endregion CertificationDate

        #region ExpiryDate

        private static readonly PropertyInfo<DateTime?> ExpiryDateProperty =
            RegisterProperty<DateTime?>(typeof (PersonCertification), new PropertyInfo<DateTime?>("ExpiryDate",
                                                                                                  "Expiry Date"));

        public DateTime? ExpiryDate
        {
            get { return Function.ToLocalTime(GetProperty(ExpiryDateProperty)); }
        }

        #endregion ExpiryDate

        #region Validity

        /// <summary>
        /// Filled from the Validation column on fetch and overwritten in SetParameters from the
        /// certification lookup before each save.
        /// </summary>
        private static readonly PropertyInfo<int> ValidityProperty =
            RegisterProperty<int>(typeof (PersonCertification), new PropertyInfo<int>("Validity", "Validity"));

        public int Validity
        {
            get { return GetProperty(ValidityProperty); }
        }

        #endregion

        #region CreatedDate

        private static readonly PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty<DateTime>(typeof (PersonCertification), new PropertyInfo<DateTime>("CreatedDate",
                                                                                                "Created Date"));

        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        #endregion CreatedDate

        #region ModifiedDate

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty =
            RegisterProperty<DateTime>(typeof (PersonCertification), new PropertyInfo<DateTime>("ModifiedDate",
                                                                                                "Modified Date"));

        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        #endregion ModifiedDate

        #region CreatedUserID

        private static readonly PropertyInfo<int> CreatedUserIDProperty =
            RegisterProperty<int>(typeof (PersonCertification), new PropertyInfo<int>("CreatedUserID",
                                                                                      "Created User ID"));

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        #endregion CreatedUserID

        #region ModifiedUserID

        private static readonly PropertyInfo<int> ModifiedUserIDProperty =
            RegisterProperty<int>(typeof (PersonCertification), new PropertyInfo<int>("ModifiedUserID",
                                                                                      "Modified User ID"));

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        #endregion ModifiedUserID

        #region OriginalCertificationDate

        /// <summary>
        /// Copy of CertificationDate as last loaded or saved; Fetch reads it from the same column,
        /// and insert and update reset it, so CheckUpdate can compare it with the current
        /// certification date.
        /// </summary>
        private static readonly PropertyInfo<DateTime> OriginalCertificationDateProperty =
            RegisterProperty<DateTime>(typeof (PersonCertification), new PropertyInfo<DateTime>("OriginalCertificationDate",
                                                                                                "Original Certification Date"));

        public DateTime OriginalCertificationDate
        {
            get { return Function.ToLocalTime(GetProperty(OriginalCertificationDateProperty)); }
        }

        #endregion OriginalCertificationDate

        #region Certificate
        /// <summary>
        /// Raw certificate file bytes; left at its default when the fetched column is DBNull and
        /// always sent as a binary parameter on save.
        /// </summary>
        public static readonly PropertyInfo<byte[]> CertificateProperty = RegisterProperty<byte[]>(c => c.Certificate);
        public byte[] Certificate
        {
            get { return GetProperty(CertificateProperty); }
            set { SetProperty(CertificateProperty, value); }
        }
        #endregion

        #region FileName
        public static readonly PropertyInfo<string> FileNameProperty = RegisterProperty<string>(c => c.FileName);
        public string FileName
        {
            get { return GetProperty(FileNameProperty); }
            set { SetProperty(FileNameProperty, value); }
        }
        #endregion

        #region FileExtension
        public static readonly PropertyInfo<string> FileExtensionProperty = RegisterProperty<string>(c => c.FileExtension);
        public string FileExtension
        {
            get { return GetProperty(FileExtensionProperty); }
            set { SetProperty(FileExtensionProperty, value); }
        }
        #endregion

        #region Crc32
        /// <summary>
        /// Checksum over the field manager taken on load and after each successful insert or
        /// update, and not retaken when properties are edited, so it reflects the row as last read
        /// or written; CheckConcurrency compares it with the checksum of a fresh copy of the row.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<UInt32> Crc32Property =
            RegisterProperty<UInt32>(typeof (PersonCertification), new PropertyInfo<uint>("Crc32", "Checksum"));

        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion Crc32

        #endregion Business Methods

        #region Constructor

        /// <summary>
        /// Both IDs must be 1 or more, so a new object, whose int fields start at 0, is invalid
        /// until CertificationID and PersonID are set.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // CertificationID
            BusinessRules.AddRule(new MinValue<int>(CertificationIDProperty, 1));

            // PersonID
            BusinessRules.AddRule(new MinValue<int>(PersonIDProperty, 1));
        }

        /// <summary>
        /// Used by the data portal for DataPortal_Fetch and the create paths; callers go through
        /// the factory methods.
        /// </summary>
        private PersonCertification()
        {
        } // require use of factory method

        /// <summary>
        /// Builds an already-saved instance straight from a reader row, checksum included;
        /// CheckConcurrency uses it to learn the current database checksum of a row.
        /// </summary>
        internal PersonCertification(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        #endregion Constructor
        
        #region Authorization Rules############################################################################

        /// <summary>
        /// All four permission checks return true, so the checks in the factory methods and in Save
        /// pass as written.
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

        #region Factory Methods
        #region New
        /// <summary>
        /// Creates a new child, so IsNew is true and a later save of the parent list inserts it;
        /// AddPersonCertificationItem builds items this way.
        /// </summary>
        public static PersonCertification NewPersonCertification()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PersonCertification"));
            return DataPortal.CreateChild<PersonCertification>();
        }

        /// <summary>
        /// Passing the reader makes CreateChild call Child_Create(NullableDataReader), which loads
        /// the row and marks it old; the list fetch uses this for each returned row.
        /// </summary>
        internal static PersonCertification NewPersonCertification(NullableDataReader rdr)
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PersonCertification"));
            return DataPortal.CreateChild<PersonCertification>(rdr);
        }
        #endregion

        #region Fetch
        /// <summary>
        /// Loads one record by ID through DataPortal_Fetch(int), which throws if the procedure
        /// returns no row.
        /// </summary>
        public static PersonCertification Get(int personCertificationID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PersonCertification"));
            return DataPortal.Fetch<PersonCertification>(personCertificationID);
        }
        #endregion
        #region Save
        /// <summary>
        /// Checks the delete permission for deleted objects, the add permission for new ones and
        /// the edit permission for every save, in that order, before the base save runs.
        /// </summary>
        public new PersonCertification Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "PersonCertification"));

            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PersonCertification"));

            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "PersonCertification"));
            return base.Save();
        }
        #endregion

        #region Child_Create Methods

        /// <summary>
        /// Rule checking is suppressed while loading rows from the list reader, so partly filled
        /// properties do not raise broken rules. It is switched back on once the row is loaded.
        /// </summary>
        private void Child_Create(NullableDataReader rdr)
        {
            BusinessRules.SuppressRuleChecking = true;
            Child_Create();
            // MarkOld before Fetch makes a row read from the database count as existing, so the
            // list does not insert it again when it saves.
            MarkOld();
            Fetch(rdr);
            BusinessRules.SuppressRuleChecking = false;
        }

        #endregion Child_Create Methods

        #region Data Access - Fetch

        /// <summary>
        /// Fetches by ID only; a missing row raises a DataPortalException instead of leaving a
        /// half-empty object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PersonCertificationGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PersonCertificationID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.PersonCertificationGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Maps one reader row onto the fields with LoadProperty, which sets values without running
        /// rules or marking the object dirty. Validity comes from the Validation column, and
        /// OriginalCertificationDate is read from the same CertificationDate column, so both dates
        /// start equal.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(PersonCertificationIDProperty, dr.GetInt32("PersonCertificationID"));
            LoadProperty(CertificationIDProperty, dr.GetInt32("CertificationID"));
            LoadProperty(PersonIDProperty, dr.GetInt32("PersonID"));
            LoadProperty(ValidityProperty, dr.GetInt32("Validation"));
            LoadProperty(CertificationDateProperty, dr.GetDateTime("CertificationDate"));
            LoadProperty(ExpiryDateProperty, dr.GetNullableDateTime("ExpiryDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(OriginalCertificationDateProperty, dr.GetDateTime("CertificationDate"));
            // FileName and FileExtension go through their setters, so BypassPropertyChecks keeps
            // this load from running rules or authorization checks on them.
            using (BypassPropertyChecks)
            {
                FileName = dr.GetNullableString("FileName");
                FileExtension = dr.GetNullableString("FileExtension");
            }
            // The cast runs only when the column holds a value; a DBNull would not cast to a byte
            // array.
            if (dr["Certificate"] != DBNull.Value)
            {
                LoadProperty(CertificateProperty, (Byte[])dr["Certificate"]);
            }
            // The checksum is taken after every field, the certificate bytes included, as it is
            // after a save.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
        #endregion

        #region Data Access - Insert

        /// <summary>
        /// Inserts a new child: takes CreatedUserID from the current identity, rejects a duplicate
        /// through CheckInsert, runs the insert procedure, then loads the ID, expiry and dates the
        /// procedure returns and retakes the checksum. For example, a child with CertificationID 4
        /// and PersonID 9 fails with EntityExist if the Get procedure already returns a value for
        /// 4, 9 and today's UTC date.
        /// </summary>
        private void Child_Insert()
        {
            // Turns rule checking back on and validates before anything is written.
            BusinessRules.SuppressRuleChecking = false;
            CheckObjectRules();
            // The current principal's identity is cast to ZENNOTIAIdentity, so any other identity
            // type makes this cast throw before anything is written.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckInsert(ReadProperty(CertificationIDProperty), ReadProperty(PersonIDProperty));
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PersonCertificationInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_PersonCertificationID", System.Data.DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CertificationID", ReadProperty(CertificationIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PersonID", ReadProperty(PersonIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", System.Data.DbType.DateTime));
                    // SetParameters adds the shared inputs and the @p_ExpiryDate and
                    // @p_ModifiedDate outputs, so it has to run before those outputs are read
                    // below.
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PersonCertificationNew, this);
                    // The new ID is read back from the output parameter so later updates, deletes
                    // and concurrency checks can address the row.
                    LoadProperty(PersonCertificationIDProperty, (Int32)cmd.Parameters["@p_PersonCertificationID"].Value);
                    // A DBNull expiry output maps to a null ExpiryDate instead of failing the
                    // cast.
                    if (cmd.Parameters["@p_ExpiryDate"].Value != DBNull.Value)
                        LoadProperty(ExpiryDateProperty, (DateTime?)cmd.Parameters["@p_ExpiryDate"].Value);
                    else LoadProperty(ExpiryDateProperty, null);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // The saved CertificationDate becomes the new baseline for CheckUpdate, and
                    // the checksum is taken last so it covers the ID and dates returned by the
                    // database.
                    LoadProperty(OriginalCertificationDateProperty, ReadProperty(CertificationDateProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Adds the parameters insert and update share. It first reloads Validity from the
        /// certification lookup and ModifiedUserID from the current identity, so both follow the
        /// current certification and user on each save, and registers ExpiryDate and ModifiedDate
        /// as outputs for the procedure to fill.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // Validity
            TLCertification certificate = TLCertification.Get(ReadProperty(CertificationIDProperty));
            LoadProperty(ValidityProperty, certificate.Validaton);

            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            cmd.Parameters.Add(ctx.CreateParameter("@p_CertificationDate", ReadProperty(CertificationDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Validation", ReadProperty(ValidityProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ExpiryDate", System.Data.DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", System.Data.DbType.DateTime));
            // The file fields are read through their getters inside BypassPropertyChecks so no
            // authorization check runs on them during the save.
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_FileExtension", this.FileExtension));
                cmd.Parameters.Add(ctx.CreateParameter("@p_FileName", this.FileName));
                var p = ctx.CreateParameter("@p_Certificate", this.Certificate);
                // The type is set to Binary explicitly instead of being left to what
                // CreateParameter infers from the value, which matters when Certificate is null.
                p.DbType = System.Data.DbType.Binary;
                cmd.Parameters.Add(p);
            }
        }
        #endregion

        #region Data Access - Update
        /// <summary>
        /// Runs in a TransactionScope. The concurrency check comes first, so a row changed or
        /// removed since this object was loaded raises an exception before anything is written;
        /// unlike insert, it sends the existing ID and leaves the created fields alone.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("PersonCertification DataPortal_Update");
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(ReadProperty(PersonCertificationIDProperty));
                CheckUpdate(ReadProperty(CertificationDateProperty));
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PersonCertificationUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PersonCertificationID", ReadProperty(PersonCertificationIDProperty)));
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PersonCertificationUpdate, this);
                    if (cmd.Parameters["@p_ExpiryDate"].Value != DBNull.Value)
                        LoadProperty(ExpiryDateProperty, (DateTime?)cmd.Parameters["@p_ExpiryDate"].Value);
                    else LoadProperty(ExpiryDateProperty, null);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(OriginalCertificationDateProperty, ReadProperty(CertificationDateProperty));
                    // The checksum is retaken after the new expiry and modified date are loaded,
                    // so the next save of this same object passes CheckConcurrency.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        #endregion

        #region Data Access - Delete
        /// <summary>
        /// Deleting a root object and deleting a child both end in DataPortal_Delete with this
        /// object's own ID.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("PersonCertification DataPortal_DeleteSelf");
            DataPortal_Delete(ReadProperty(PersonCertificationIDProperty));
        }

        private void Child_DeleteSelf()
        {
            Logger.Info("PersonCertification DataPortal_DeleteSelf");
            DataPortal_Delete(ReadProperty(PersonCertificationIDProperty));
        }

        /// <summary>
        /// Checks first that the row is unchanged since loading, then refuses with a foreign key
        /// error while other records still reference this one; only after both checks does the
        /// delete procedure run. The reference count is looked up by this object's
        /// PersonCertificationID, which equals the argument on both calling paths.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int personCertificationID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(personCertificationID);
                if (ForeignKeyInfoList.GetForeignKeyCount("PersonCertificationID", ReadProperty(PersonCertificationIDProperty)) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }
                else
                {
                    using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PersonCertificationDelete"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PersonCertificationID", personCertificationID));
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PersonCertificationDelete, this);
                    }
                }
            }
        }
        #endregion

        #region Check Rules

        /// <summary>
        /// Calls the Get procedure with the certification, the person and today's UTC date, and
        /// treats any non-null scalar as an existing record, throwing EntityExist; ExecuteScalar
        /// returns null when the procedure returns no rows.
        /// </summary>
        private void CheckInsert(int certificationID, int personID)
        {
            bool itemExist = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PersonCertificationGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CertificationID", certificationID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PersonID", personID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ExpiryDate", Function.GetCurrentUtcDate().Date));
                    itemExist = ((cmd.ExecuteScalar() == null).Equals(false));
                }
            }
            if (itemExist) throw new DataPortalException(StringResources.EntityExist, this);
        }

        private void CheckUpdate(DateTime certificationDate)
        {
            // Compare Certification Date
            Function.GetChangeState(ReadProperty(OriginalCertificationDateProperty), certificationDate);
        }

        /// <summary>
        /// Refetches the row by ID into a new instance, whose constructor retakes the checksum, and
        /// compares it with the checksum held here. If this object was loaded with checksum A and
        /// another save has since changed the row so it now checksums to B, a ConcurrencyException
        /// is thrown; a missing row throws EntityNotExist instead.
        /// </summary>
        private void CheckConcurrency(int personCertificationID)
        {
            PersonCertification PersonCertificationInfo = null;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PersonCertificationGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PersonCertificationID", personCertificationID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            PersonCertificationInfo = new PersonCertification(dr);
                    }
                }

            if (Object.Equals(PersonCertificationInfo, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "PersonCertification"), this);

            if ((ReadProperty(Crc32Property).Equals(PersonCertificationInfo.Crc32)).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "PersonCertification"), this);
        }
        #endregion
        #endregion Data Access
    }
}
