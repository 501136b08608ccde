/*
 * Loads, inserts, updates and deletes one field relabel row through the faster.FieldRelabel stored
 * procedures, using CSLA's data portal. Static factories and Save run permission checks, then hand
 * off to the DataPortal methods, which share one checksum scheme: every load or write stores a
 * Crc32 of the current field values. CheckConcurrency rereads the row by FieldID and refuses an
 * update or delete when the stored and fresh checksums differ. Writes that touch a relabelled row
 * also clear the TitleSetHelper field label and the FieldLabelCache application cache.
 */
using System;
using System.Security;
using Csla;
using Csla.Serialization;
using FASTER.Application;
using FASTER.Application.Common;
using FASTER.Application.Utility;
using Exception = System.Exception;

namespace FASTER.Application.FieldConfiguration
{
    [Serializable]
    public class FieldRelabel : BusinessBase<FieldRelabel>
    {
        private FieldRelabel() { /* Require use of factory method */ }

        /// <summary>
        /// Builds a persisted instance straight from a reader already positioned on a row;
        /// CheckConcurrency uses it to get a fresh copy and its checksum. MarkOld comes first so
        /// the object counts as existing rather than new.
        /// </summary>
        internal FieldRelabel(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// LabelID is the identity value, and it stays zero on a created object until an insert
        /// loads the generated key.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(LabelIDProperty);
        }

        /// <summary>
        /// Each Can*Object method here returns true unconditionally, so the SecurityException
        /// guards in the factories and Save do not throw as written.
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

        public static FieldRelabel NewFieldRelabel()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "FieldRelabel"));
            return DataPortal.Create<FieldRelabel>();
        }

        public static FieldRelabel Get(int fieldID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FieldRelabel"));
            return DataPortal.Fetch<FieldRelabel>(fieldID);
        }

        /// <summary>
        /// Obsolete with error set to true, so any call to it fails to compile; deletion by label
        /// ID goes through DataPortal_DeleteSelf instead.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int labelID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "FieldRelabel"));
            DataPortal.Delete<FieldRelabel>(new SingleCriteria<FieldRelabel, int>(labelID));
        }

        /// <summary>
        /// Checks run in the order delete, add, edit, and the edit check applies to every save,
        /// including inserts and deletes.
        /// </summary>
        public FieldRelabel Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "FieldRelabel"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "FieldRelabel"));
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "FieldRelabel"));
            return base.Save();
        }


        #region Data Access

        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Validation runs at creation, so a new object reports the Required rules on both
            // labels until they are filled in.
            CheckObjectRules();
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.FieldRelabelGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FieldID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // A missing row is an error here: no row throws DataPortalException with
                        // the FieldRelabelGet message.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.FieldRelabelGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Column names come from nameof on the properties, so renaming a property also changes the
        /// column it reads. The checksum must be computed after every other field is loaded, since
        /// it is taken over the field manager's current values.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(LabelIDProperty, rdr.GetInt32(nameof(FieldRelabel.LabelID)));
            LoadProperty(CanRelabelProperty, rdr.GetBoolean(nameof(FieldRelabel.CanRelabel)));
            LoadProperty(FieldIDProperty, rdr.GetInt32(nameof(FieldRelabel.FieldID)));
            LoadProperty(LabelDefaultProperty, rdr.GetString(nameof(FieldRelabel.LabelDefault)));
            LoadProperty(LabelCurrentProperty, rdr.GetString(nameof(FieldRelabel.LabelCurrent)));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.FieldRelabelInsert"))
                {
                    SetValues(ctx, cmd);
                    // Output parameter for the generated key; it is read back after
                    // ExecuteNonQuery and loaded into LabelID.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_LabelID", System.Data.DbType.Int32));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.FieldRelabelNew, this);
                    LoadProperty(LabelIDProperty, ((int)cmd.Parameters["@p_LabelID"].Value));
                    // Recomputed after LabelID is loaded so the checksum covers the new key,
                    // matching what a later Fetch of the same row would compute.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                    // Caches are cleared only when the inserted row is relabelled; a row with
                    // CanRelabel false leaves them untouched.
                    if(CanRelabel)
                    {
                        TitleSetHelper.Instance.ClearFieldLabel();
                        Function.ClearDependentApplicationCache("FieldLabelCache", string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the four editable values shared by insert and update; each caller adds the LabelID
        /// parameter itself, as output on insert and as input on update.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_CanRelabel", ReadProperty(CanRelabelProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FieldID", ReadProperty(FieldIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LabelDefault", ReadProperty(LabelDefaultProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LabelCurrent", ReadProperty(LabelCurrentProperty)));
        }


        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs before the update command on its own connection, comparing this object's
                // checksum with a fresh read keyed by FieldID; a missing row or a mismatch throws
                // DataPortalException inside the transaction.
                CheckConcurrency(ReadProperty(FieldIDProperty));
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.FieldRelabelUpdate"))
                {
                    SetValues(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_LabelID", ReadProperty(LabelIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.FieldRelabelUpdate, this);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                    // The dirty check covers switching CanRelabel from true to false: the new
                    // value alone would skip the clear, but the changed field still triggers it.
                    if(CanRelabel || FieldManager.IsFieldDirty(CanRelabelProperty))
                    {
                        TitleSetHelper.Instance.ClearFieldLabel();
                        Function.ClearDependentApplicationCache("FieldLabelCache", string.Empty);
                    }
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deletes by this object's LabelID, while the concurrency check inside
            // DataPortal_Delete looks the row up by FieldID.
            DataPortal_Delete(ReadProperty(LabelIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(ReadProperty(FieldIDProperty));
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.FieldRelabelDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_LabelID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.FieldRelabelDelete, this);
                    // Uses the in-memory CanRelabel value, so caches are cleared only when this
                    // object holds the deleted row as relabelled.
                    if(CanRelabel)
                    {
                        TitleSetHelper.Instance.ClearFieldLabel();
                        Function.ClearDependentApplicationCache("FieldLabelCache", string.Empty);
                    }
                }
            }
        }

        private void CheckConcurrency(int fieldID)
        {
            FieldRelabel tmpFieldRelabel = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.FieldRelabelGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FieldID", fieldID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            tmpFieldRelabel = new FieldRelabel(rdr);
                        }
                    }
                }
            }
            // Example: if another session changed LabelCurrent after this object was loaded, the
            // fresh copy's Crc32 differs from the held one and ConcurrencyException is thrown; no
            // row at all gives EntityNotExist instead.
            if (object.Equals(tmpFieldRelabel, null)) throw new DataPortalException(string.Format(StringResources.EntityNotExist, "FieldRelabel"), this);
            if (!ReadProperty(Crc32Property).Equals(tmpFieldRelabel.Crc32)) throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "FieldRelabel"), this);
        }



        #endregion

        #region Property Definitions

        private static readonly PropertyInfo<int> LabelIDProperty = RegisterProperty<int>(c => c.LabelID, "Label ID");
        public int LabelID
        {
            get { return GetProperty(LabelIDProperty); }
        }

        private static readonly PropertyInfo<bool> CanRelabelProperty = RegisterProperty<bool>(c => c.CanRelabel, "Can Relabel");
        public bool CanRelabel
        {
            get { return GetProperty(CanRelabelProperty); }
            set { SetProperty(CanRelabelProperty, value); }
        }

        private static readonly PropertyInfo<int> FieldIDProperty = RegisterProperty<int>(c => c.FieldID, "Field ID");
        public int FieldID
        {
            get { return GetProperty(FieldIDProperty); }
            set { SetProperty(FieldIDProperty, value); }
        }

        private static readonly PropertyInfo<string> LabelDefaultProperty = RegisterProperty<string>(c => c.LabelDefault, "Label Default");
        public string LabelDefault
        {
            get { return GetProperty(LabelDefaultProperty); }
            set { SetProperty(LabelDefaultProperty, value); }
        }

        private static readonly PropertyInfo<string> LabelCurrentProperty = RegisterProperty<string>(c => c.LabelCurrent, "Label Current");
        public string LabelCurrent
        {
            get { return GetProperty(LabelCurrentProperty); }
            set { SetProperty(LabelCurrentProperty, value); }
        }

        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32, "Checksum");
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        #endregion
        #region Business Rules

        /// <summary>
        /// Both labels are required and capped at 60 characters each, so a 61-character
        /// LabelCurrent makes the object invalid and blocks Save.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(LabelDefaultProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(LabelCurrentProperty));
            BusinessRules.AddRule
              (new Csla.Rules.CommonRules.MaxLength(LabelDefaultProperty, 60));
            BusinessRules.AddRule
              (new Csla.Rules.CommonRules.MaxLength(LabelCurrentProperty, 60));
        }

        #endregion
    }
}
