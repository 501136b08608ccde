/*
 * Defines an editable CSLA business object for one class record: its code, description, vehicle
 * equivalency fields, four special-use strings, an obsolete flag and a child exception list.
 * Factory methods go through the DataPortal, which calls the matching DataPortal_* method to run
 * the stored procedures under the faster schema. Each fetch fills the properties through Fetch,
 * keeps the loaded code and description as "original" values, and records a checksum. Before an
 * update or delete, the object re-reads its row and compares checksums to catch concurrent
 * changes. Before an insert or an update, it queries by code and description to reject duplicates.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.Application.TableLookup;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Serializable so the DataPortal can move the object between client and server; BusinessBase
    /// supplies the IsNew, IsDirty and IsDeleted state and the rule engine.
    /// </summary>
    [Serializable()]
    public class TLClass : BusinessBase<TLClass>
    {
        #region Business Methods

        /// <summary>
        /// Read-only to callers; set only by LoadProperty in Fetch and from the insert output
        /// parameter, and returned as the CSLA identity by GetIdValue.
        /// </summary>
        private static PropertyInfo<int> ClassIDProperty = RegisterProperty<int>(typeof(TLClass), new PropertyInfo<int>("ClassID", "Class ID"));
        public int ClassID
        {
            get { return GetProperty(ClassIDProperty); }
        }

        private static PropertyInfo<string> ClassProperty = RegisterProperty<string>(typeof(TLClass), new PropertyInfo<string>("Class", "Class"));
        public string Class
        {
            get { return GetProperty(ClassProperty); }
            set { SetProperty(ClassProperty, value); }
        }

        private static PropertyInfo<string> ClassDescProperty = RegisterProperty<string>(typeof(TLClass), new PropertyInfo<string>("ClassDesc", "Class Description"));
        public string ClassDesc
        {
            get { return GetProperty(ClassDescProperty); }
            set { SetProperty(ClassDescProperty, value); }
        }

        /// <summary>
        /// The four special-use properties are public fields, unlike the others, and are read and
        /// written inside BypassPropertyChecks blocks in Fetch and SetParameters.
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse1Property = RegisterProperty<string>(typeof(TLClass), new PropertyInfo<string>("SpecialUse1", "Special Use 1"));
        public string SpecialUse1
        {
            get { return GetProperty(SpecialUse1Property); }
            set { SetProperty(SpecialUse1Property, value); }
        }

        public static readonly PropertyInfo<string> SpecialUse2Property = RegisterProperty<string>(typeof(TLClass), new PropertyInfo<string>("SpecialUse2", "Special Use 2"));
        public string SpecialUse2
        {
            get { return GetProperty(SpecialUse2Property); }
            set { SetProperty(SpecialUse2Property, value); }
        }

        public static readonly PropertyInfo<string> SpecialUse3Property = RegisterProperty<string>(typeof(TLClass), new PropertyInfo<string>("SpecialUse3", "Special Use 3"));
        public string SpecialUse3
        {
            get { return GetProperty(SpecialUse3Property); }
            set { SetProperty(SpecialUse3Property, value); }
        }

        public static readonly PropertyInfo<string> SpecialUse4Property = RegisterProperty<string>(typeof(TLClass), new PropertyInfo<string>("SpecialUse4", "Special Use 4"));
        public string SpecialUse4
        {
            get { return GetProperty(SpecialUse4Property); }
            set { SetProperty(SpecialUse4Property, value); }
        }

        private static PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLClass), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Holds the code as last loaded from or written to the database; CheckUpdate compares it
        /// with the current Class to decide which duplicate lookups to run.
        /// </summary>
        private static PropertyInfo<string> OriginalClassProperty = RegisterProperty<string>(typeof(TLClass), new PropertyInfo<string>("OriginalClass", "Original Class"));
        public string OriginalClass
        {
            get { return GetProperty(OriginalClassProperty); }
        }

        private static PropertyInfo<string> OriginalClassDescProperty = RegisterProperty<string>(typeof(TLClass), new PropertyInfo<string>("OriginalClassDesc", "Original Class Description"));
        public string OriginalClassDesc
        {
            get { return GetProperty(OriginalClassDescProperty); }
        }

        /// <summary>
        /// Not undoable, so CSLA's undo does not restore an older checksum; CheckConcurrency
        /// compares this value with a freshly fetched copy of the same row.
        /// </summary>
        [NotUndoable]
        private static PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(TLClass), new PropertyInfo<UInt32>("Crc32", "Checksum"));
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        private static readonly PropertyInfo<string> VehicleEquivalencyClassCodeProperty = RegisterProperty<string>(c => c.VehicleEquivalencyClassCode);
        public string VehicleEquivalencyClassCode
        {
            get { return GetProperty(VehicleEquivalencyClassCodeProperty); }
            set { SetProperty(VehicleEquivalencyClassCodeProperty, value); }
        }

        private static readonly PropertyInfo<string> VehicleEquivalencyClassDescProperty = RegisterProperty<string>(c => c.VehicleEquivalencyClassDesc);
        public string VehicleEquivalencyClassDesc
        {
            get { return GetProperty(VehicleEquivalencyClassDescProperty); }
            set { SetProperty(VehicleEquivalencyClassDescProperty, value); }
        }

        /// <summary>
        /// Nullable because Fetch reads it with GetNullableBoolean.
        /// </summary>
        private static readonly PropertyInfo<bool?> VECIsObsoleteProperty = RegisterProperty<bool?>(c => c.VECIsObsolete);
        public bool? VECIsObsolete
        {
            get { return GetProperty(VECIsObsoleteProperty); }
            set { SetProperty(VECIsObsoleteProperty, value); }
        }

        /// <summary>
        /// Gives CSLA the identity used for equality and lists, so two instances with the same
        /// ClassID compare as the same object.
        /// </summary>
        protected override object GetIdValue()
        {
            return ClassID;
        }

        /// <summary>
        /// Child collection with no public setter; it is filled by DataPortal_Create, Child_Create
        /// or Fetch, and saved through UpdateChildren.
        /// </summary>
        private static readonly PropertyInfo<TLClassExceptionList> ExceptionListProperty = RegisterProperty<TLClassExceptionList>(c => c.ExceptionList);
        public TLClassExceptionList ExceptionList
        {
            get { return GetProperty(ExceptionListProperty); }
        }

        #endregion // Business Methods

        #region Validation Rules

        /// <summary>
        /// Rules run on SetProperty, but not on LoadProperty or inside BypassPropertyChecks. This
        /// means values loaded in Fetch are only checked when CheckObjectRules or a later set
        /// triggers them.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new Required(ClassProperty));
            BusinessRules.AddRule(new Required(ClassDescProperty));
            // A Class of 11 characters, for example, breaks this rule and leaves the object
            // invalid, so Save is refused until it is shortened.
            BusinessRules.AddRule(new MaxLength(ClassProperty, 10));
            BusinessRules.AddRule(new MaxLength(ClassDescProperty, 256));
        }

        #endregion // Validation Rules

        #region Authorization Rules

        /// <summary>
        /// All four authorization checks return true, so the SecurityException branches in the
        /// factory methods and Save do not throw as written.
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

        #endregion // Authorization Rules

        #region Factory Methods

        private TLClass()
        {
        }

        /// <summary>
        /// Used by CheckConcurrency to build a snapshot from an open reader. MarkOld makes the
        /// snapshot count as an existing, clean record. Fetch also loads its exception list from
        /// the database.
        /// </summary>
        internal TLClass(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// DataPortal.Create ends in DataPortal_Create below, which runs locally because of
        /// RunLocal.
        /// </summary>
        public static TLClass NewTLClass()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLClass"));

            return DataPortal.Create<TLClass>();
        }

        /// <summary>
        /// Lookup by numeric ID; the DataPortal picks the int overload of DataPortal_Fetch from the
        /// argument type.
        /// </summary>
        public static TLClass Get(int classID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLClass"));

            return DataPortal.Fetch<TLClass>(classID);
        }

        public static TLClass Get(string tempClass)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLClass"));

            return DataPortal.Fetch<TLClass>(tempClass);
        }

        /// <summary>
        /// The Obsolete attribute has its error flag set, so any call to this method fails to
        /// compile; deletion goes through marking the object deleted and calling Save, which
        /// reaches DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int classID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLClass"));

            DataPortal.Delete<TLClass>(new SingleCriteria<TLClass, int>(classID));
        }

        /// <summary>
        /// The checks run in this order: delete permission for deleted objects, add permission for
        /// new ones, then edit permission for every save. After that, base.Save hands off to the
        /// DataPortal, which calls DataPortal_Insert, DataPortal_Update or DataPortal_DeleteSelf.
        /// </summary>
        public TLClass Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLClass"));

            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLClass"));

            // Applied to every save, including new and deleted objects, so edit permission is
            // always required.
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLClass"));

            return base.Save();
        }

        /// <summary>
        /// Initializes a new object.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Runs the Required rules on the empty object at once, so a new instance starts out
            // invalid until Class and ClassDesc are set.
            CheckObjectRules();
            // Loaded before base.DataPortal_Create so the new object already has an empty list to
            // which AddExceptionParameter can add.
            LoadProperty(ExceptionListProperty, TLClassExceptionList.NewExceptionList());
            base.DataPortal_Create();
        }

        protected override void Child_Create()
        {
            LoadProperty(ExceptionListProperty, TLClassExceptionList.NewExceptionList());
            base.Child_Create();
        }

        /// <summary>
        /// Creates the object as a child with an empty exception list, then marks it old and fills
        /// it from the reader. Fetch then replaces that list with one read from the database.
        /// </summary>
        private void DataPortal_Create(NullableDataReader rdr)
        {
            Child_Create();
            MarkOld();
            Fetch(rdr);
        }

        #endregion // Factory Methods

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLClassGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ClassID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read. Any further rows returned for the same
                        // criteria are ignored.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLClassGet, this);
                    }
                }
            }
        }

        private void DataPortal_Fetch(string criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLClassGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Class", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLClassGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Expects the reader to be on a row. ClassID, Class, ClassDesc and IsObsolete are read
        /// with non-nullable getters, while the vehicle equivalency and special-use columns may be
        /// null.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(ClassIDProperty, rdr.GetInt32("ClassID"));
            LoadProperty(ClassProperty, rdr.GetString("Class"));
            LoadProperty(ClassDescProperty, rdr.GetString("ClassDesc"));
            LoadProperty(VehicleEquivalencyClassCodeProperty, rdr.GetNullableString("VehicleEquivalencyClassCode"));
            LoadProperty(VehicleEquivalencyClassDescProperty, rdr.GetNullableString("VehicleEquivalencyClassDesc"));
            LoadProperty(VECIsObsoleteProperty, rdr.GetNullableBoolean("VECIsObsolete"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            // Records the loaded code and description as the baseline that CheckUpdate compares
            // against on the next save.
            LoadProperty(OriginalClassProperty, this.ReadProperty(ClassProperty));
            LoadProperty(OriginalClassDescProperty, this.ReadProperty(ClassDescProperty));
            // The checksum is taken at this point in the load order, before ExceptionList and the
            // special-use values are set. Moving this line changes the value that CheckConcurrency
            // compares.
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
            // Loads the children with a separate call keyed by ClassID, so a fetch involves more
            // than one database round trip.
            LoadProperty(ExceptionListProperty, TLClassExceptionList.GetExceptionList(ClassID));

            // Assigning inside BypassPropertyChecks stores the values without running rules or
            // authorization, much like LoadProperty.
            using (BypassPropertyChecks)
            {
                SpecialUse1 = rdr.GetNullableString("SpecialUse1");
                SpecialUse2 = rdr.GetNullableString("SpecialUse2");
                SpecialUse3 = rdr.GetNullableString("SpecialUse3");
                SpecialUse4 = rdr.GetNullableString("SpecialUse4");
            }
        }

        /// <summary>
        /// The TransactionScope covers the insert, the checksum re-read and the child save, so a
        /// failure in the child save rolls back the parent row too.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Rejects the insert with EntityExist when a row with the same code, or else the
                // same description, is already there.
                CheckInsert(Class, ClassDesc);
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLClassInsert"))
                {
                    SetParameters(ctx, cmd);
                    // The stored procedure returns the new key in this output parameter, and it is
                    // copied into ClassID once the row count has been checked.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_ClassID", DbType.Int32));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLClassNew, this);
                    LoadProperty(ClassIDProperty, (int)cmd.Parameters["@p_ClassID"].Value);
                    LoadProperty(OriginalClassProperty, this.ReadProperty(ClassProperty));
                    LoadProperty(OriginalClassDescProperty, this.ReadProperty(ClassDescProperty));
                    // Fetches the new row again so the stored checksum matches what
                    // CheckConcurrency will compute from the database on the next update or
                    // delete.
                    LoadProperty(Crc32Property, Get(ReadProperty(ClassIDProperty)).Crc32);
                    // Children are saved after ClassID is known, because this object is passed as
                    // the parent to the child save.
                    UpdateChildren();
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs first, so a stale or missing row stops the update before any duplicate
                // check or write happens.
                CheckConcurrency(ReadProperty(ClassIDProperty));
                CheckUpdate(Class, ClassDesc);
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLClassUpdate"))
                {
                    SetParameters(ctx, cmd);
                    // The key is added here, not in SetParameters, because insert passes the same
                    // name as an output parameter.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ClassID", ReadProperty(ClassIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLClassUpdate, this);
                    LoadProperty(OriginalClassProperty, this.ReadProperty(ClassProperty));
                    LoadProperty(OriginalClassDescProperty, this.ReadProperty(ClassDescProperty));
                    LoadProperty(Crc32Property, Get(ReadProperty(ClassIDProperty)).Crc32);
                    UpdateChildren();
                }
            }
        }

        /// <summary>
        /// Shared by insert and update. It binds the current code, description, obsolete flag,
        /// vehicle equivalency code and the four special-use values.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_Class", ReadProperty(ClassProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ClassDesc", ReadProperty(ClassDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
            // The vehicle equivalency code is sent under the shorter name @p_Code.
            cmd.Parameters.Add(ctx.CreateParameter("@p_Code", ReadProperty(VehicleEquivalencyClassCodeProperty)));

            // Reads through the public getters inside BypassPropertyChecks, so no authorization
            // check runs while the parameters are being built.
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_ClassSpecialUse1", SpecialUse1));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ClassSpecialUse2", SpecialUse2));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ClassSpecialUse3", SpecialUse3));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ClassSpecialUse4", SpecialUse4));
            }
        }

        /// <summary>
        /// Saves the exception list through the child DataPortal with this object as the parent.
        /// Each child is then inserted, updated or deleted according to its own state.
        /// </summary>
        protected void UpdateChildren()
        {
            DataPortal.UpdateChild(ReadProperty(ExceptionListProperty), this);
        }

        /// <summary>
        /// Reached through Save when the object is marked deleted; it reuses the criteria delete
        /// with the loaded ClassID.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(ClassIDProperty));
        }

        /// <summary>
        /// Runs in this order: concurrency check, then clearing and saving the children, then the
        /// foreign-key count, then the row delete. All of these share one transaction.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);
                // Clears the list and saves it, so the child rows are removed before the parent.
                // If the foreign-key check below throws, the transaction rolls back that removal.
                DeleteChildren();
                // Any other row that still references this ClassID blocks the delete with
                // DatabaseForeignKeyError.
                if (ForeignKeyInfoList.GetForeignKeyCount("ClassID", this.ClassID) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLClassDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ClassID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLClassDelete, this);
                }
            }
        }

        private void DeleteChildren()
        {
            ReadProperty(ExceptionListProperty).Clear();
            UpdateChildren();
        }

        /// <summary>
        /// Makes two lookups against faster.TLClassGet: first by code, then, if nothing was found,
        /// by description with the code parameter set to null. Any non-null scalar counts as a
        /// match.
        /// </summary>
        private void CheckInsert(string tempClass, string classDesc)
        {
            Boolean exist = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLClassGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Class", tempClass));
                    // ExecuteScalar returns null when no row comes back, so exist is true only
                    // when the lookup found something.
                    exist = (object.Equals(cmd.ExecuteScalar(), null).Equals(false));
                    if (exist.Equals(false))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ClassDesc", classDesc));
                        // Clearing @p_Class makes the second call search by description alone. For
                        // example, a new description "Sedan" that is already in use raises
                        // EntityExist even when the code is new.
                        cmd.Parameters["@p_Class"].Value = null;
                        exist = (object.Equals(cmd.ExecuteScalar(), null).Equals(false));
                    }
                }
            }

            if (exist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Skips the lookups when neither the code nor the description has changed since the last
        /// load or save. It checks only the field or fields that changed, so an unchanged value
        /// that matches this same record is not reported as a duplicate.
        /// </summary>
        private void CheckUpdate(string tempClass, string classDesc)
        {
            Boolean exist = false;
            // ChangeState is computed from the original and current pairs. NoChange returns early,
            // ParamOneOnly checks the code, ParamTwoOnly checks the description, and any other
            // state checks both.
            ChangeState cs = Function.GetChangeState(
                ReadProperty<string>(OriginalClassProperty), tempClass,
                ReadProperty<string>(OriginalClassDescProperty), classDesc);
            if (cs.Equals(ChangeState.NoChange))
                return;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLClassGet"))
                {
                    // With only the code changed, a lookup by the new code that returns any row
                    // means another record already uses it.
                    if (cs.Equals(ChangeState.ParamOneOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Class", tempClass));
                        exist = (object.Equals(cmd.ExecuteScalar(), null).Equals(false));
                    }
                    else if (cs.Equals(ChangeState.ParamTwoOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ClassDesc", classDesc));
                        exist = (object.Equals(cmd.ExecuteScalar(), null).Equals(false));
                    }
                    else
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Class", tempClass));
                        exist = (object.Equals(cmd.ExecuteScalar(), null).Equals(false));
                        if (exist.Equals(false))
                        {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_ClassDesc", classDesc));
                            cmd.Parameters["@p_Class"].Value = null;
                            exist = (object.Equals(cmd.ExecuteScalar(), null).Equals(false));
                        }
                    }
                }
            }

            if (exist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Loads the current database row into a separate TLClass and compares its checksum with
        /// the one held here. A missing row raises EntityNotExist, and a different checksum raises
        /// ConcurrencyException.
        /// </summary>
        private void CheckConcurrency(int classID)
        {
            TLClass current = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLClassGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ClassID", classID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // The snapshot goes through the full Fetch, so its checksum is computed
                        // the same way as this object's and the two can be compared.
                        if (dr.Read())
                            current = new TLClass(dr);
                    }
                }
            }

            if (object.Equals(current, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLClass"), this);

            // The checksums differ when the row has changed since this object loaded or last saved
            // it, because Insert and Update refresh Crc32 from the database after writing.
            if (ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLClass"), this);
        }

        #endregion // Data Access

        /// <summary>
        /// Builds a new child with the meter type and optional meter, MPG and CPM bounds and adds
        /// it to the list. Nothing is written until the parent is saved and UpdateChildren runs.
        /// </summary>
        public void AddExceptionParameter(int meterTypeID, int? minValueMeter, int? maxValueMeter, decimal? minValueMPG, decimal? maxValueMPG, decimal? minValueCPM, decimal? maxValueCPM)
        {
            TLClassException currentClassException;
            currentClassException = TLClassException.NewExceptionClass();
            currentClassException.MeterTypeID = meterTypeID;
            currentClassException.MinValueMeter = minValueMeter;
            currentClassException.MaxValueMeter = maxValueMeter;
            currentClassException.MinValueMPG = minValueMPG;
            currentClassException.MaxValueMPG = maxValueMPG;
            currentClassException.MinValueCPM = minValueCPM;
            currentClassException.MaxValueCPM = maxValueCPM;
            ReadProperty(ExceptionListProperty).Add(currentClassException);
        }
    }
}
