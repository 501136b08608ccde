/*
 * Editable adjustment document record with a description, four free-text fields and a checksum
 * used for optimistic concurrency. Fetch loads a row and computes Crc32 over the loaded field
 * values. Save sends the object through the data portal to DataPortal_Update, which first re-reads
 * the stored row through CheckConcurrency and refuses the update if that row's checksum differs.
 * After a successful update the checksum is refreshed by fetching the row again, so the same
 * object can be saved again without a false conflict.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using System.Security;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class IXLATOAdjustmentDocument : BusinessBase<IXLATOAdjustmentDocument>
    {
        public static readonly PropertyInfo<int> AdjustmentDocumentIDProperty = RegisterProperty<int>(c => c.AdjustmentDocumentID);
        public int AdjustmentDocumentID
        {
            get
            {
                return GetProperty(AdjustmentDocumentIDProperty);
            }
            // The setter is private, so the ID is set only while loading from the database.
            private set
            {
                SetProperty(AdjustmentDocumentIDProperty, value);
            }
        }
        public static readonly PropertyInfo<string> AdjustmentDocumentDescProperty = RegisterProperty<string>(c => c.AdjustmentDocumentDesc);
        public string AdjustmentDocumentDesc
        {
            get
            {
                return GetProperty(AdjustmentDocumentDescProperty);
            }
            set
            {
                SetProperty(AdjustmentDocumentDescProperty, value);
            }
        }
        public static readonly PropertyInfo<string> SpecialUse1Property = RegisterProperty<string>(c => c.SpecialUse1);
        public string SpecialUse1
        {
            get
            {
                return GetProperty(SpecialUse1Property);
            }
            set
            {
                SetProperty(SpecialUse1Property, value);
            }
        }
        public static readonly PropertyInfo<string> SpecialUse2Property = RegisterProperty<string>(c => c.SpecialUse2);
        public string SpecialUse2
        {
            get
            {
                return GetProperty(SpecialUse2Property);
            }
            set
            {
                SetProperty(SpecialUse2Property, value);
            }
        }
        public static readonly PropertyInfo<string> SpecialUse3Property = RegisterProperty<string>(c => c.SpecialUse3);
        public string SpecialUse3
        {
            get
            {
                return GetProperty(SpecialUse3Property);
            }
            set
            {
                SetProperty(SpecialUse3Property, value);
            }
        }
        public static readonly PropertyInfo<string> SpecialUse4Property = RegisterProperty<string>(c => c.SpecialUse4);
        public string SpecialUse4
        {
            get
            {
                return GetProperty(SpecialUse4Property);
            }
            set
            {
                SetProperty(SpecialUse4Property, value);
            }
        }

        [NotUndoable]
        public static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(c => c.Crc32);
        /// <summary>
        /// Holds the checksum of the field values as last loaded from the database. The private
        /// setter uses LoadProperty, so setting it does not mark the object dirty.
        /// </summary>
        public UInt32 Crc32
        {
            get
            {
                return GetProperty(Crc32Property);
            }
            private set
            {
                LoadProperty(Crc32Property, value);
            }
        }

        #region Constructor

        private IXLATOAdjustmentDocument()
        { }
        /// <summary>
        /// MarkOld flags the object as existing before loading, so a later Save goes to
        /// DataPortal_Update. CheckConcurrency also uses this constructor to build its copy of the
        /// stored row.
        /// </summary>
        internal IXLATOAdjustmentDocument(SafeDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region Authorization Rules

        public static bool CanEditObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        public static IXLATOAdjustmentDocument Get(int adjustmentDocumentID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOAdjustmentDocument"));
            }
            return DataPortal.Fetch<IXLATOAdjustmentDocument>(adjustmentDocumentID);
        }

        /// <summary>
        /// Checks CanEditObject before delegating to CSLA's Save. Callers should keep the instance
        /// it returns.
        /// </summary>
        public IXLATOAdjustmentDocument Save()
        {
            if (!CanEditObject())
            {
                throw new System.Security.SecurityException("User not authorized to edit a IXLATOAdjustmentDocument");
            }
            return base.Save();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// RunLocal keeps creation on the client. The method only runs the object-level rules, so a
        /// new instance starts with its validity known.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        /// <summary>
        /// If no row matches the ID, Fetch is skipped and the returned object keeps default values,
        /// with ID 0 and Crc32 0.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOAdjustmentDocumentGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AdjustmentDocumentID", criteria));
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                    }
                }
            }
        }

        private void Fetch(SafeDataReader rdr)
        {
            // BypassPropertyChecks lets the setters, including the private ones, write without
            // authorization and rule checks while loading.
            using (BypassPropertyChecks)
            {
                AdjustmentDocumentID = rdr.GetInt32("AdjustmentDocumentID");
                AdjustmentDocumentDesc = rdr.GetString("AdjustmentDocumentDesc");
                SpecialUse1 = rdr.GetString("SpecialUse1");
                SpecialUse2 = rdr.GetString("SpecialUse2");
                SpecialUse3 = rdr.GetString("SpecialUse3");
                SpecialUse4 = rdr.GetString("SpecialUse4");
                // Computed after all fields are loaded so the checksum reflects the values just
                // read.
                Crc32 = Function.GetChecksum(FieldManager);
            }
        }

        /// <summary>
        /// The whole update runs inside one TransactionScope, including the concurrency read, the
        /// write and the reload of the checksum.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (BypassPropertyChecks)
                {
                    // Compares the checksum held since load with a fresh read of the stored row,
                    // and throws before any write if the row is gone or changed. Example: this
                    // object was loaded with Crc32 123. Another user saves, and the stored row now
                    // yields 456, so this call throws the concurrency exception.
                    CheckConcurrency(AdjustmentDocumentID);
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOAdjustmentDocumentUpdate"))
                    {
                        // Only the four SpecialUse values are added here, followed by the ID.
                        // AdjustmentDocumentDesc is not among the update parameters.
                        SetValues(ctx, cmd);
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AdjustmentDocumentID", AdjustmentDocumentID));
                        // The affected-row count from ExecuteNonQuery goes to CheckRowsAffected
                        // together with the error text for this update.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.IXLATOAdjustmentDocumentUpdate, this);
                        // Re-fetches through the public factory to pick up the checksum of what
                        // was just stored, so a following Save compares against the new row.
                        LoadProperty(Crc32Property, Get(AdjustmentDocumentID).Crc32);
                    }
                }
            }
        }

        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse1", SpecialUse1));
                cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse2", SpecialUse2));
                cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse3", SpecialUse3));
                cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse4", SpecialUse4));
            }
        }
        /// <summary>
        /// Builds a separate instance from the current database row through the reader constructor,
        /// then compares its checksum with this object's loaded one. A missing row throws the
        /// not-exist error, and a differing checksum throws the concurrency error.
        /// </summary>
        private void CheckConcurrency(int adjustmentDocumentID)
        {
            IXLATOAdjustmentDocument adjustmentDocumentDb = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOAdjustmentDocumentGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AdjustmentDocumentID", adjustmentDocumentID));
                    using (var dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            adjustmentDocumentDb = new IXLATOAdjustmentDocument(dr);
                        }
                    }
                }
            }
            if (object.Equals(adjustmentDocumentDb, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "IXLATOAdjustmentDocument"), this);
            }
            // ReadProperty reads Crc32 without an authorization check. The condition is true when
            // the stored row's checksum no longer matches the one loaded into this object.
            if (ReadProperty(Crc32Property).Equals(adjustmentDocumentDb.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "IXLATOAdjustmentDocument"), this);
            }
        }
        #endregion
    }
}
