/*
 * Edits one vehicle equivalency class lookup row as a CSLA editable object backed by the
 * faster.TLVehicleEquivalencyClass stored procedures. The factory methods first check the static
 * permission methods and then go through the data portal to DataPortal_Create or DataPortal_Fetch.
 * Save reaches DataPortal_Insert, DataPortal_Update or DataPortal_DeleteSelf. Fetch, Insert and
 * Update each end by copying the current code and description into OriginalCode and
 * OriginalDescription and storing a Crc32 checksum of the fields. Update and delete reread the row
 * and compare checksums before writing, and CheckUpdate uses the originals to decide which
 * duplicate lookups to run.
 */
using System;
using System.Data;
using System.Security;
using System.Data.SqlClient;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using Csla.Validation;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLVehicleEquivalencyClass.
    /// </summary>
    [Serializable]
    public class TLVehicleEquivalencyClass : BusinessBase<TLVehicleEquivalencyClass>
    {
        #region Business Methods
        /// <summary>
        /// Has no public setter; it is loaded only from a fetched row or from the insert's output
        /// parameter.
        /// </summary>
        private static readonly PropertyInfo<int> VehicleEquivalencyClassIDProperty = RegisterProperty<int>(c => c.VehicleEquivalencyClassID);

        public int VehicleEquivalencyClassID
        {
            get { return GetProperty<int>(VehicleEquivalencyClassIDProperty); }
        }

        /// <summary>
        /// Gets or sets the vehicle equivalency code.
        /// </summary>
        /// <value>The vehicle equivalency Code.</value>
        private static readonly PropertyInfo<string> VehicleEquivalencyClassCodeProperty = RegisterProperty<string>(c => c.VehicleEquivalencyClassCode);
        public string VehicleEquivalencyClassCode
        {
            get { return GetProperty<string>(VehicleEquivalencyClassCodeProperty); }
            // SetProperty runs CSLA rules and marks the object dirty, unlike the LoadProperty
            // calls used when loading from the database.
            set { SetProperty<string>(VehicleEquivalencyClassCodeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the vehicle equivalency desc.
        /// </summary>
        /// <value>The vehicle equivalency desc.</value>
        private static readonly PropertyInfo<string> VehicleEquivalencyClassDescProperty = RegisterProperty<string>(c => c.VehicleEquivalencyClassDesc);
        public string VehicleEquivalencyClassDesc
        {
            get { return GetProperty<string>(VehicleEquivalencyClassDescProperty); }
            set { SetProperty<string>(VehicleEquivalencyClassDescProperty, value); }
        }

        private static readonly PropertyInfo<bool> BaselineProperty = RegisterProperty<bool>(c => c.Baseline);
        public bool Baseline
        {
            get { return GetProperty<bool>(BaselineProperty); }
            set { SetProperty<bool>(BaselineProperty, value); }
        }

        /// <summary>
        /// Gets or sets the obsolete status.
        /// </summary>
        /// <value>The Obsolete Status.</value>
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
        public bool IsObsolete
        {
            get { return GetProperty<bool>(IsObsoleteProperty); }
            set { SetProperty<bool>(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Holds the code as last loaded or saved. CheckUpdate passes it with the current code to
        /// GetChangeState to decide which duplicate lookups to run.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalCodeProperty = RegisterProperty<string>(c => c.OriginalCode);
        public string OriginalCode
        {
            get { return GetProperty<string>(OriginalCodeProperty); }
        }

        /// <summary>
        /// Holds the description as last loaded or saved, and is the counterpart of OriginalCode in
        /// the same GetChangeState call.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalDescriptionProperty = RegisterProperty<string>(c => c.OriginalDescription);
        public string OriginalDescription
        {
            get { return GetProperty<string>(OriginalDescriptionProperty); }
        }

        /// <summary>
        /// Computed only at the end of Fetch, Insert and Update. Later edits to other properties
        /// leave it unchanged, so it describes the state the object last loaded or saved, and
        /// CheckConcurrency compares it with a reread row.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        public uint Crc32
        {
            get { return GetProperty<uint>(Crc32Property); }
        }

        protected override object GetIdValue()
        {
            // The identity value reported to CSLA is the code, not the numeric ID.
            return ReadProperty<string>(VehicleEquivalencyClassCodeProperty);
        }

        #endregion

        #region Permissions
        public static bool CanAddObject()
        {
            // Each permission method returns true, so the SecurityException branches in the
            // factories and in Save are reached only if one of these is changed to return false.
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

        private TLVehicleEquivalencyClass()
        { /* require use of factory methods */ }

        /// <summary>
        /// Receive
        /// </summary>
        /// <param name="rdr"></param>
        internal TLVehicleEquivalencyClass(NullableDataReader rdr)
        {
            // MarkOld sets IsNew to false, so the instance counts as an existing row.
            // CheckConcurrency builds its database copy through this constructor.
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Creates a new <see cref="TLVehicleEquivalencyClass"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="TLVehicleEquivalencyClass"/> object.</returns>
        public static TLVehicleEquivalencyClass NewTLVehicleEquivalencyClass()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, typeof(TLVehicleEquivalencyClass).Name));

            // Ends in DataPortal_Create below, which reads nothing from the database.
            return DataPortal.Create<TLVehicleEquivalencyClass>();
        }

        /// <summary>
        /// Gets an existing <see cref="TLVehicleEquivalencyClass"/> object.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="TLVehicleEquivalencyClass"/> object.</returns>
        public static TLVehicleEquivalencyClass Get(int vehicleEquivalencyID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(TLVehicleEquivalencyClass).Name));

            // The int is the criteria for DataPortal_Fetch(int), so this parameter is a numeric
            // ID, not a code.
            return DataPortal.Fetch<TLVehicleEquivalencyClass>(vehicleEquivalencyID);
        }

        /// <summary>
        /// Deletes the specified vehicle equivalency.
        /// </summary>
        /// <param name="vehicleEquivalencyStatus">The vehicle equivalency status.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(string vehicleEquivalencyStatus)
        {
            // The Obsolete attribute is set with error true, so any call to this method fails to
            // compile. Deletion goes through marking the object deleted and calling Save, which
            // reaches DataPortal_DeleteSelf.
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, typeof(TLVehicleEquivalencyClass).Name));

            DataPortal.Delete(new SingleCriteria<TLVehicleEquivalencyClass, string>(vehicleEquivalencyStatus));
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        /// <returns>TLVehicleEquivalencyClass.</returns>
        public new TLVehicleEquivalencyClass Save()
        {
            // The checks run in the order delete, add, then edit. The edit check applies to every
            // save, so a new or deleted object also needs CanEditObject to return true.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, typeof(TLVehicleEquivalencyClass).Name));

            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, typeof(TLVehicleEquivalencyClass).Name));

            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, typeof(TLVehicleEquivalencyClass).Name));

            // base.Save chooses insert, update or delete from IsNew and IsDeleted. It returns the
            // object sent back by the data portal, which callers should use in place of this
            // instance.
            return base.Save();
        }
        #endregion

        #region Data Access
        [Csla.RunLocal]
        protected override void DataPortal_Create()
        {
            // RunLocal keeps creation on the calling side. A new object starts with default values
            // and with its object rules already evaluated.
            CheckObjectRules();
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLVehicleEquivalencyClassGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_VehicleEquivalencyClassID", criteria));

                using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    // If no row matches the ID, nothing is loaded, including the checksum, and the
                    // object keeps its defaults.
                    if (rdr.Read())
                    {
                        Fetch(rdr);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(VehicleEquivalencyClassIDProperty, rdr.GetInt32("VehicleEquivalencyClassID"));
            LoadProperty(VehicleEquivalencyClassCodeProperty, rdr.GetString("VehicleEquivalencyClassCode"));
            LoadProperty(VehicleEquivalencyClassDescProperty, rdr.GetString("VehicleEquivalencyClassDesc"));
            LoadProperty(BaselineProperty, rdr.GetBoolean("Baseline"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            // The originals are copied from the values just loaded, so they match the database
            // row.
            LoadProperty(OriginalCodeProperty, ReadProperty(VehicleEquivalencyClassCodeProperty));
            LoadProperty(OriginalDescriptionProperty, ReadProperty(VehicleEquivalencyClassDescProperty));
            // The checksum is taken last, after every other field including the originals is
            // loaded. CheckConcurrency builds its fresh copy through this same method, so both
            // checksums come from the same load sequence.
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        [Csla.Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The duplicate check runs before the insert procedure. It throws
                // DataPortalException when the code, or failing that the description, is found.
                CheckInsert(ReadProperty(VehicleEquivalencyClassCodeProperty), ReadProperty(VehicleEquivalencyClassDescProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLVehicleEquivalencyClassInsert"))
                {
                    SetValues(ctx, cmd);
                    // The new ID comes back through this output parameter. The (int) cast below
                    // needs the procedure to set it to an integer value.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_VehicleEquivalencyClassID", DbType.Int32));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLVehicleEquivalencyClassNew, this);

                    LoadProperty(VehicleEquivalencyClassIDProperty, (int)cmd.Parameters["@p_VehicleEquivalencyClassID"].Value);
                    LoadProperty(OriginalCodeProperty, ReadProperty(VehicleEquivalencyClassCodeProperty));
                    LoadProperty(OriginalDescriptionProperty, ReadProperty(VehicleEquivalencyClassDescProperty));
                    // The originals and checksum are refreshed after the write, so a later update
                    // or delete compares against the values just saved.
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        [Csla.Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check comes first, then the duplicate check, and both run before
                // the update procedure, so a failing check throws before any write.
                CheckConcurrency(ReadProperty(VehicleEquivalencyClassIDProperty));

                CheckUpdate(ReadProperty(VehicleEquivalencyClassCodeProperty), ReadProperty(VehicleEquivalencyClassDescProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLVehicleEquivalencyClassUpdate"))
                {
                    SetValues(ctx, cmd);
                    // The ID is added after SetValues because only the update procedure takes it
                    // as an input.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VehicleEquivalencyClassID", ReadProperty(VehicleEquivalencyClassIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLVehicleEquivalencyClassUpdate, this);
                    LoadProperty(OriginalCodeProperty, ReadProperty(VehicleEquivalencyClassCodeProperty));
                    LoadProperty(OriginalDescriptionProperty, ReadProperty(VehicleEquivalencyClassDescProperty));

                    // The checksum is recomputed after the write, in the same order as Fetch.
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Shared by insert and update. It adds the four editable values, read with ReadProperty so
        /// no authorization check runs.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_VehicleEquivalencyClassCode", ReadProperty(VehicleEquivalencyClassCodeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VehicleEquivalencyClassDescription", ReadProperty(VehicleEquivalencyClassDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Baseline", ReadProperty(BaselineProperty)));
        }

        [Csla.Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deletes by the ID loaded from the database, not by the code that GetIdValue reports.
            DataPortal_Delete(ReadProperty(VehicleEquivalencyClassIDProperty));
        }

        [Csla.Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int veID)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The row is reread and its checksum compared before deleting. A missing row or a
                // different checksum throws instead of running the delete procedure.
                CheckConcurrency(veID);
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLVehicleEquivalencyClassDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VehicleEquivalencyClassID", veID));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLVehicleEquivalencyClassDelete, this);
                }
            }
        }

        /// <summary>
        /// Used only by DataPortal_Insert to refuse a new row whose code or description is already
        /// present.
        /// </summary>
        private void CheckInsert(string veStatus, string veDescription)
        {
            bool exists = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLVehicleEquivalencyClassGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_VehicleEquivalencyClassCode", veStatus));
                // ExecuteScalar returns null when the procedure yields no rows, so exists is true
                // whenever the lookup by code returned anything.
                exists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                if (exists.Equals(false))
                {
                    // The second lookup reuses the same command. It adds the description parameter
                    // and sets the code parameter's value to null before running again. Example:
                    // code X is not found but description Y is, so exists becomes true and
                    // EntityExist is thrown.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VehicleEquivalencyClassDescription", veDescription));
                    cmd.Parameters["@p_VehicleEquivalencyClassCode"].Value = null;
                    exists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }
            if (exists)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        private void CheckConcurrency(int veID)
        {
            // The database copy is built through the internal constructor, whose Fetch computes a
            // checksum on the reread row by the same steps used when this object was loaded.
            TLVehicleEquivalencyClass databaseValue = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLVehicleEquivalencyClassGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_VehicleEquivalencyClassID", veID));
                using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    if (rdr.Read())
                    {
                        databaseValue = new TLVehicleEquivalencyClass(rdr);
                    }
                }
            }
            // When no row has this ID, EntityNotExist is thrown, so both update and delete fail on
            // a row that is no longer there.
            if (object.Equals(databaseValue, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, typeof(TLVehicleEquivalencyClass).Name), this);

            // The checksum stored at this object's last load or save must equal the one computed
            // from the reread row; otherwise ConcurrencyException is thrown and nothing is
            // written.
            if (ReadProperty(Crc32Property).Equals(databaseValue.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, typeof(TLVehicleEquivalencyClass).Name), this);
        }

        private void CheckUpdate(string veStatus, string veDescription)
        {
            bool exists = false;
            // The originals come first in each pair: original code with the new code, then
            // original description with the new description.
            ChangeState state = Function.GetChangeState(ReadProperty(OriginalCodeProperty), veStatus, ReadProperty(OriginalDescriptionProperty), veDescription);
            // With NoChange no query runs, so saving an object whose code and description are
            // unchanged skips the duplicate check.
            if (state.Equals(ChangeState.NoChange))
                return;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLVehicleEquivalencyClassGet"))
            {
                // Only the changed values are looked up: ParamOneOnly queries the code and
                // ParamTwoOnly queries the description. Any other state runs both lookups, the
                // same way CheckInsert does.
                if (state.Equals(ChangeState.ParamOneOnly))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VehicleEquivalencyClassCode", veStatus));
                    exists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
                else if (state.Equals(ChangeState.ParamTwoOnly))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VehicleEquivalencyClassDescription", veDescription));
                    exists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
                else
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VehicleEquivalencyClassCode", veStatus));
                    exists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    if (exists.Equals(false))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_VehicleEquivalencyClassDescription", veDescription));
                        // As in CheckInsert, the code parameter stays on the command with a null
                        // value while the description is looked up.
                        cmd.Parameters["@p_VehicleEquivalencyClassCode"].Value = null;
                        exists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                }
            }

            // Any lookup that returned a value throws EntityExist before DataPortal_Update runs
            // the update procedure.
            if (exists)
                throw new DataPortalException(StringResources.EntityExist, this);
        }
        #endregion
    }
}
