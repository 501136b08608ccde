/*
 * Loads, validates and saves one fluid lookup record through the CSLA data portal, using stored
 * procedures on a multi-tenant connection. A fetch fills the fields from a reader row, then copies
 * the name into OriginalFluid and stores a checksum of the loaded fields in Crc32. On save, CSLA
 * routes to insert, update or delete-self, and each runs inside a TransactionScope. Update and
 * delete first reload the row and compare checksums to detect concurrent edits. Insert and update
 * first reject a name that already exists, and delete first rejects a fluid that is still
 * referenced.
 */
using System;
using System.Data;
using Csla;
using Csla.Core;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class TLFluid : BusinessBase<TLFluid>
    {
        #region " Attributes, Foreign Key & RuleSet "
        /// <summary>
        /// Only Fluid and IsObsolete have setters; FluidID, OriginalFluid and Crc32 are written
        /// only through LoadProperty during fetch, insert and update.
        /// </summary>
        private static readonly PropertyInfo<int> FluidIDProperty = RegisterProperty<int>(typeof(TLFluid), new PropertyInfo<int>("FluidID", "Fluid ID"));
        private static readonly PropertyInfo<string> FluidProperty = RegisterProperty<string>(typeof(TLFluid), new PropertyInfo<string>("Fluid", "Fluid"));
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLFluid), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Holds the name as last read from or written to the database, so CheckUpdate can skip the
        /// duplicate check when the name was not changed.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalFluidProperty = RegisterProperty<string>(typeof(TLFluid), new PropertyInfo<string>("OriginalFluid", "Original Fluid"));
        /// <summary>
        /// Checksum of the field values taken when the object was loaded or last saved;
        /// CheckConcurrency compares it with a checksum computed from the current row.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLFluid), new PropertyInfo<uint>("Crc32", "Checksum"));
        #endregion

        #region " Business Properties "
        public int FluidID
        {
            get { return GetProperty(FluidIDProperty); }
        }

        public string Fluid
        {
            get { return GetProperty(FluidProperty); }
            set { SetProperty(FluidProperty, value); }
        }

        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        public string OriginalFluid
        {
            get { return GetProperty(OriginalFluidProperty); }
        }

        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        #endregion

        #region " Constructors "
        private TLFluid()
        { /* Require use of factory methods */ }

        /// <summary>
        /// Builds an already-persisted instance from a reader row; MarkOld makes CSLA treat it as
        /// existing rather than new, and CheckConcurrency uses it to get a fresh checksum.
        /// </summary>
        private TLFluid(NullableDataReader dr)
        {
            MarkOld();
            Fetch(dr);
        }
        #endregion

        #region  " Common Property & Methods "
        protected override object GetIdValue()
        {
            return ReadProperty(FluidIDProperty);
        }

        /// <summary>
        /// Fluid must be non-empty and at most 60 characters; until both rules pass, the object is
        /// invalid.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new Required(FluidProperty));
            BusinessRules.AddRule(new MaxLength(FluidProperty, 60));
        }
        #endregion

        #region " Authorization Rules "
        /// <summary>
        /// Each Can* check returns true, so the SecurityException branches in the factories and
        /// Save are never taken as written.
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

        #region " Factory Methods "
        public static TLFluid NewTLFluid()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLFluid"));
            return DataPortal.Create<TLFluid>();
        }

        public static TLFluid Get(int fluidID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLFluid"));
            return DataPortal.Fetch<TLFluid>(fluidID);
        }

        /// <summary>
        /// Marked obsolete with error set to true, so any call to this method fails to compile.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int fluidID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLFluid"));
            DataPortal.Delete<TLFluid>(new SingleCriteria<TLFluid, int>(fluidID));
        }

        /// <summary>
        /// Checks delete, add and edit rights in that order; the edit check applies to every save,
        /// including new and deleted objects.
        /// </summary>
        public TLFluid Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLFluid"));
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLFluid"));
            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLFluid"));
            return base.Save();
        }
        #endregion

        #region " Data Portal Methods "
        /// <summary>
        /// RunLocal keeps creation on the client, and running the object rules marks the empty
        /// Fluid as broken, so a new object starts invalid.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFluidGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FluidID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // A missing row raises DataPortalException instead of returning an
                            // empty object.
                            throw new DataPortalException(ExceptionResources.TLFluidGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Order matters here: OriginalFluid is copied from the freshly loaded Fluid, and the
        /// checksum is taken last so it covers the loaded values.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(FluidIDProperty, dr.GetInt32("FluidID"));
            LoadProperty(FluidProperty, dr.GetString("Fluid"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(OriginalFluidProperty, ReadProperty(FluidProperty));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// The duplicate check and the insert run in one TransactionScope, so a failure rolls back
        /// both.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                CheckInsert(ReadProperty(FluidProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFluidInsert"))
                {
                    SetParameters(ctx, cmd);
                    // The procedure returns the new key in this output parameter; it is read back
                    // into FluidID once the command has run.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_FluidID", DbType.Int32));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLFluidNew, this);
                    LoadProperty(FluidIDProperty, (int)cmd.Parameters["@p_FluidID"].Value);
                    // After a successful insert, OriginalFluid and Crc32 are reset, so a later
                    // update compares against the saved state.
                    LoadProperty(OriginalFluidProperty, ReadProperty(FluidProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_Fluid", ReadProperty(FluidProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            FASTER.Application.Common.Logger.Info("Fluid DataPortal_Update");
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The concurrency check runs before the duplicate check, so an edit to a row that
                // has changed meanwhile fails before its name is looked up.
                CheckConcurrency(ReadProperty(FluidIDProperty));

                CheckUpdate(ReadProperty(FluidProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFluidUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FluidID", ReadProperty(FluidIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLFluidUpdate, this);
                    // OriginalFluid and Crc32 are refreshed after the write, so the next save
                    // compares against this saved state.
                    LoadProperty(OriginalFluidProperty, ReadProperty(FluidProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Deleting through Save routes here, and the object's own ID becomes the criteria for
        /// DataPortal_Delete.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            FASTER.Application.Common.Logger.Info("Fluid DataPortal_Delete");
            DataPortal_Delete(ReadProperty(FluidIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                CheckConcurrency(criteria);
                // A fluid that other rows still reference through FluidID is not deleted; a count
                // above zero aborts before the delete procedure runs.
                if (ForeignKeyInfoList.GetForeignKeyCount("FluidID", criteria) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFluidDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FluidID", criteria));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLFluidDelete, this);
                }
            }
        }
        #endregion

        #region " Private Methods "
        /// <summary>
        /// Looks the name up with TLFluidGet and treats any non-null scalar result as an existing
        /// row, raising EntityExist. For example, inserting "Water" when a "Water" row exists
        /// throws.
        /// </summary>
        private void CheckInsert(string fluid)
        {
            bool isExist = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFluidGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Fluid", fluid));
                    isExist = (!object.Equals(cmd.ExecuteScalar(), null));
                }
            }
            if (isExist) { throw new DataPortalException(StringResources.EntityExist, this); }
        }

        /// <summary>
        /// When the name is unchanged, the check is skipped, so the object's own row does not count
        /// as a duplicate. With OriginalFluid "Water", saving "Water" returns at once, while saving
        /// "Oil" checks for an existing "Oil".
        /// </summary>
        private void CheckUpdate(string fluid)
        {
            if (fluid.Equals(ReadProperty(OriginalFluidProperty))) { return; }
            CheckInsert(fluid);
        }

        /// <summary>
        /// Reloads the row by ID into a new TLFluid, whose Fetch computes a checksum the same way.
        /// It throws EntityNotExist if the row is gone and ConcurrencyException if the checksums
        /// differ.
        /// </summary>
        private void CheckConcurrency(int fluidID)
        {
            TLFluid item = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFluidGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FluidID", fluidID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read()) { item = new TLFluid(dr); }
                    }
                }
            }
            if (object.Equals(item, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLFluid"), this);
            }

            if (!ReadProperty(Crc32Property).Equals(item.Crc32)) { throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLFluid"), this); }
        }
        #endregion
    }

}
