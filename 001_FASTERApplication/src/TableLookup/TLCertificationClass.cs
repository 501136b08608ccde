/*
 * Provides an editable view, a single-row view and a list view of a certification class lookup
 * record, each backed by CSLA data portal calls to stored procedures in the faster schema.
 * TLCertificationClass loads a row through Fetch and keeps a snapshot of its name and a checksum
 * of its fields. On save it re-reads the stored row to compare checksums and rejects names that
 * already exist, and only then runs the insert, update or delete procedure.
 * TLCertificationClassInfo maps the same Get procedure into a read-only object.
 * TLCertificationClassInfoList builds a read-only collection of those objects from every row the
 * procedure returns, optionally passing an obsolete flag.
 */
using System;
using System.Data;
using System.Text;
using System.Security.Principal;
using Csla;
using Csla.Data;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Editable lookup entity. Instances come only from NewTLCertificationClass, Get, or the
    /// internal reader constructor used by the concurrency check, and changes reach the database
    /// through Save.
    /// </summary>
    [Serializable()]
    public class TLCertificationClass : BusinessBase<TLCertificationClass>
    {

        #region Properties

        /// <summary>
        /// The identifier has no setter; it is loaded from the database by Fetch or from the insert
        /// procedure's output parameter.
        /// </summary>
        private static readonly PropertyInfo<int> CertificationClassIDProperty = RegisterProperty<int>(c => c.CertificationClassID, "Certification Class ID");
        public int CertificationClassID
        {
            get { return GetProperty(CertificationClassIDProperty); }
        }

        private static readonly PropertyInfo<string> CertificationClassNameProperty = RegisterProperty<string>(c => c.CertificationClassName, "Certification Class Name");
        public string CertificationClassName
        {
            get { return GetProperty(CertificationClassNameProperty); }
            set { SetProperty(CertificationClassNameProperty, value); }
        }

        private static readonly PropertyInfo<string> CertificationClassDescProperty = RegisterProperty<string>(c => c.CertificationClassDesc, "Certification Class Description");
        public string CertificationClassDesc
        {
            get { return GetProperty(CertificationClassDescProperty); }
            set { SetProperty(CertificationClassDescProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete, "Is Obsolete");
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Holds the name as last read from or written to the database; CheckUpdate compares the
        /// current name against it to decide whether a duplicate-name lookup is needed.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalCertificationClassNameProperty = RegisterProperty<string>(c => c.OriginalCertificationClassName, "Original Certification Class Name");
        public string OriginalCertificationClassName
        {
            get { return GetProperty(OriginalCertificationClassNameProperty); }
        }

        /// <summary>
        /// Checksum recomputed after each load, insert and update; CheckConcurrency compares it
        /// with the checksum of a freshly read copy of the row.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32, "Checksum");
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion // Properties

        #region Constructor\Initializer

        private TLCertificationClass()
        { /* Require use of factory methods */ }

        /// <summary>
        /// Builds an object from the reader's current row. MarkOld flags it as existing rather than
        /// new, so saving it would take the update path. CheckConcurrency uses this constructor to
        /// obtain a fresh checksum.
        /// </summary>
        internal TLCertificationClass(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        #endregion // Constructor\Initializer
        #region Identity

        protected override object GetIdValue()
        {
            return ReadProperty(CertificationClassIDProperty);
        }

        #endregion // Identity

        #region Validation

        /// <summary>
        /// The name must be present and at most 60 characters; a 61-character name breaks the
        /// MaxLength rule and leaves the object invalid.
        /// </summary>
        protected override void AddBusinessRules()
        {
            BusinessRules.AddRule(new Required(CertificationClassNameProperty));
            BusinessRules.AddRule(new MaxLength(CertificationClassNameProperty, 60));
        }

        #endregion // Validation

        #region Authorization

        /// <summary>
        /// All four checks return true unconditionally, so the SecurityException branches in the
        /// factory methods and in Save are not reached with this code.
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

        #endregion // Authorization

        #region Factory Methods

        public static TLCertificationClass NewTLCertificationClass()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLCertificationClass"));

            return DataPortal.Create<TLCertificationClass>();
        }

        public static TLCertificationClass Get(int certificationClassID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCertificationClass"));

            return DataPortal.Fetch<TLCertificationClass>(new object[] {
                 certificationClassID });
        }

        /// <summary>
        /// Marked obsolete with error set to true, so any call to it fails to compile. Deleting an
        /// existing object goes through saving it once it is marked deleted, which reaches
        /// DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int certificationClassID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLCertificationClass"));

            DataPortal.Delete<TLCertificationClass>(new object[] { new SingleCriteria<TLCertificationClass, int>(certificationClassID) } );
        }

        /// <summary>
        /// Checks run in order: delete permission for a deleted object, then add permission for a
        /// new one, then edit permission for every save. Only if all pass does base.Save send the
        /// object through the data portal to insert, update or delete.
        /// </summary>
        public TLCertificationClass Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLCertificationClass"));
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLCertificationClass"));
            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLCertificationClass"));

            return base.Save();
        }

        #endregion // Factory Methods

        #region Data Access


        /// <summary>
        /// RunLocal keeps creation on the calling side with no database access. CheckObjectRules
        /// runs the name rules against the default values, so the new object's validity reflects
        /// them from the start.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        /// <summary>
        /// Reached from Get. A missing row raises DataPortalException instead of returning an empty
        /// object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
              using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLCertificationClassGet"))
              {
                cmd.Parameters.Add(mgr.CreateParameter("@p_CertificationClassID", criteria));

                using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                {
                  if (rdr.Read())
                  {
                    Fetch(rdr);
                  }
                  else
                  throw new DataPortalException(ExceptionResources.TLCertificationClassGet, this);
                }  
              }
            }
        }

        /// <summary>
        /// Maps one reader row onto the properties, reading the description as nullable. The
        /// original name is copied from the name just loaded, and the checksum is taken last so it
        /// is computed after every field has been loaded.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(CertificationClassIDProperty, rdr.GetInt32("CertificationClassID"));
            LoadProperty(CertificationClassNameProperty, rdr.GetString("CertificationClassName"));
            LoadProperty(CertificationClassDescProperty, rdr.GetNullableString("CertificationClassDesc"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(OriginalCertificationClassNameProperty, ReadProperty(CertificationClassNameProperty));
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        /// <summary>
        /// Runs inside a transaction scope. The duplicate-name check comes before the insert, so an
        /// existing name throws before any row is written. After the procedure runs,
        /// CheckRowsAffected validates the count, and then the generated ID, original name and
        /// checksum are loaded so a later update compares against the saved state.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckInsert(ReadProperty(CertificationClassNameProperty));
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLCertificationClassInsert"))
                {
                    SetValues(mgr, cmd);
                    cmd.Parameters.Add(mgr.CreateOutParameter("@p_CertificationClassID", DbType.Int32));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLCertificationClassNew, this);
                    // The output parameter is read only after ExecuteNonQuery has run the
                    // procedure, and its value is cast directly to int.
                    LoadProperty(CertificationClassIDProperty, (int)cmd.Parameters["@p_CertificationClassID"].Value);
                    LoadProperty(OriginalCertificationClassNameProperty, ReadProperty(CertificationClassNameProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Order matters here. CheckConcurrency first re-reads the row and throws if its checksum
        /// differs from the one held here. CheckUpdate then rejects a changed name that already
        /// exists, and only after both does the update procedure run. Both checks open their own
        /// connection manager inside this transaction scope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(ReadProperty(CertificationClassIDProperty));
                CheckUpdate(ReadProperty(CertificationClassNameProperty));
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLCertificationClassUpdate"))
                {
                    SetValues(mgr, cmd);
                    cmd.Parameters.Add(mgr.CreateParameter("@p_CertificationClassID", ReadProperty(CertificationClassIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLCertificationClassUpdate, this);
                    // The original name and checksum are refreshed after the write so the next
                    // save compares against the values just written.
                    LoadProperty(OriginalCertificationClassNameProperty, ReadProperty(CertificationClassNameProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Adds the three editable parameters shared by insert and update. Callers add the ID
        /// parameter themselves: as an output for insert and as an input for update.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_CertificationClassName", ReadProperty(CertificationClassNameProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CertificationClassDesc", ReadProperty(CertificationClassDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }

        /// <summary>
        /// Deletes by this object's own ID through DataPortal_Delete, inside a transaction scope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(CertificationClassIDProperty));
        }

        /// <summary>
        /// Runs the concurrency check first. It then refuses the delete with a foreign-key error
        /// when ForeignKeyInfoList reports any reference to this ID: a count of 1 throws and a
        /// count of 0 proceeds. CheckRowsAffected then validates the delete procedure's result.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);
                if (ForeignKeyInfoList.GetForeignKeyCount ("CertificationClassID", criteria) > 0 )
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);    
                }
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLCertificationClassDelete"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_CertificationClassID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLCertificationClassDelete, this);
                }
            }
        }

        #endregion // Data Access


        /// <summary>
        /// Reads the stored row by ID into a new instance, whose constructor computes a checksum
        /// from the stored values. If no row comes back, an entity-not-exist error is thrown; if
        /// the fresh checksum differs from this object's Crc32, a concurrency error is thrown and
        /// the save is refused.
        /// </summary>
        private void CheckConcurrency(int certificationClassID)
        {
            var obj = default(TLCertificationClass);
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLCertificationClassGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_CertificationClassID", certificationClassID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            obj = new TLCertificationClass(dr);
                        }
                    }
                }
            }
            if (object.Equals(obj, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLCertificationClass"), this);

            if (!(ReadProperty(Crc32Property).Equals(obj.Crc32)))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLCertificationClass"), this);
        }

        /// <summary>
        /// Looks up the name by passing it as the Get procedure's name parameter. A null scalar
        /// result counts as not found, and any other result counts as found, which throws
        /// EntityExist.
        /// </summary>
        private void CheckInsert(string certificationClassName)
        {
            bool exist = false;
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
              using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLCertificationClassGet"))
              {
                cmd.Parameters.Add(mgr.CreateParameter("@p_CertificationClassName", certificationClassName));
                exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
              }
            }
            if (exist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// The comparison is a case-sensitive string Equals against the original name. With an
        /// original of "Welding", saving "Welding" returns without a lookup, while "welding" is
        /// treated as changed and goes through CheckInsert.
        /// </summary>
        private void CheckUpdate(string certificationClassName)
        {
            if (certificationClassName.Equals(ReadProperty(OriginalCertificationClassNameProperty)).Equals(true))
                return;
            CheckInsert(certificationClassName);
        }
    }

    /// <summary>
    /// Read-only view of one certification class row. It has the same four columns as the editable
    /// class but no original name, no checksum and no save path.
    /// </summary>
    [Serializable()]
    public class TLCertificationClassInfo : ReadOnlyBase<TLCertificationClassInfo>
    {
        #region Properties

        private readonly static PropertyInfo<int> CertificationClassIDProperty = RegisterProperty<int>(c => c.CertificationClassID, "Certification Class ID");
        public int CertificationClassID
        {
            get { return GetProperty(CertificationClassIDProperty); }
        }
        private readonly static PropertyInfo<string> CertificationClassNameProperty = RegisterProperty<string>(c => c.CertificationClassName, "Certification Class Name");
        public string CertificationClassName
        {
            get { return GetProperty(CertificationClassNameProperty); }
        }
        private readonly static PropertyInfo<string> CertificationClassDescProperty = RegisterProperty<string>(c => c.CertificationClassDesc, "Certification Class Description");
        public string CertificationClassDesc
        {
            get { return GetProperty(CertificationClassDescProperty); }
        }
        private readonly static PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete, "Is Obsolete");
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        #endregion // Properties

        #region Constructor\Initializer

        private TLCertificationClassInfo()
        { /* Require use of factory methods */ }

        /// <summary>
        /// Used by TLCertificationClassInfoList to build one item from the reader's current row,
        /// without a database call of its own.
        /// </summary>
        internal TLCertificationClassInfo(NullableDataReader dr)
        { Fetch(dr); }

        #endregion // Constructor\Initializer

        #region Identity

        protected override object GetIdValue()
        {
            return ReadProperty(CertificationClassIDProperty);
        }

        #endregion // Identity

        #region Authorization

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion // Authorization

        #region Factory Methods

        /// <summary>
        /// Fetches by ID through DataPortal_Fetch; a missing row raises DataPortalException with
        /// the Info-specific message.
        /// </summary>
        public static TLCertificationClassInfo GetInfo(int certificationClassID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCertificationClassInfo"));

            return DataPortal.Fetch<TLCertificationClassInfo>(new object[] {
                 certificationClassID });
        }

        #endregion // Factory Methods

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
              using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLCertificationClassGet"))
              {
                cmd.Parameters.Add(mgr.CreateParameter("@p_CertificationClassID", criteria));

                using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                {
                  if (rdr.Read())
                  {
                    Fetch(rdr);
                  }
                  else
                  throw new DataPortalException(ExceptionResources.TLCertificationClassInfoGet, this);
                }  
              }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(CertificationClassIDProperty, rdr.GetInt32("CertificationClassID"));
            LoadProperty(CertificationClassNameProperty, rdr.GetString("CertificationClassName"));
            LoadProperty(CertificationClassDescProperty, rdr.GetNullableString("CertificationClassDesc"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
        }

        #endregion // Data Access
    }

    /// <summary>
    /// Read-only collection of TLCertificationClassInfo items loaded from the Get procedure, called
    /// either with no parameters or with an obsolete flag.
    /// </summary>
    [Serializable()]
    public class TLCertificationClassInfoList : ReadOnlyListBase<TLCertificationClassInfoList, TLCertificationClassInfo>
    {
        #region Constructor\Initializer

        private TLCertificationClassInfoList()
        { /* Require use of factory methods */ }

        #endregion // Constructor\Initializer

        #region Authorization

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion // Authorization

        #region Factory Methods

        public static TLCertificationClassInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCertificationClassInfoList"));

            return DataPortal.Fetch<TLCertificationClassInfoList>();
        }
        public static TLCertificationClassInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCertificationClassInfoList"));

            return DataPortal.Fetch<TLCertificationClassInfoList>(new object[]{
                 isObsolete});
        }

        #endregion // Factory Methods

        #region Data Access

        /// <summary>
        /// While rows load, list-changed events are suppressed and the read-only lock is lifted so
        /// Add works without raising an event per item; both are restored after the reader is
        /// exhausted. The procedure is called with no parameters and every returned row becomes one
        /// item, so zero rows yield an empty list.
        /// </summary>
        private void DataPortal_Fetch()
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
              using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLCertificationClassGet"))
              {

                using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                {
                  while (rdr.Read())
                  {
                    this.Add(new TLCertificationClassInfo(rdr));
                  }
                }
              }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLCertificationClassGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_isObsolete", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (rdr.Read())
                        {
                            this.Add(new TLCertificationClassInfo(rdr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion // Data Access
    }
}
