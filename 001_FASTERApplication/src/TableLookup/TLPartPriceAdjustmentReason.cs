/*
 * Editable lookup record for one part price adjustment reason: a reason text, an obsolete flag and
 * a default flag, keyed by an integer ID. The factory methods go through the CSLA data portal,
 * which calls the matching DataPortal_ method, and Save hands off to base.Save, which runs insert,
 * update or delete-self depending on the object's state. Each load or write refreshes two
 * baselines, a copy of the reason text and a checksum of the field values. The update and delete
 * paths compare these baselines with a fresh read of the row before they write, so one of them has
 * to be set first.
 */
namespace FASTER.Application.TableLookup
{
    using System;
    using System.Data;
    using System.Security;
    using Csla;
    using Csla.Core;
    using Csla.Serialization;
    using Csla.Rules;
    using Csla.Rules.CommonRules;
    using Csla.Data;
    using FASTER.Application.Common;
    using FASTER.Application.Security;

    [Serializable()]
    public class TLPartPriceAdjustmentReason : BusinessBase<TLPartPriceAdjustmentReason>
    {
        private TLPartPriceAdjustmentReason() { /* Require use of factory method */ }

        /// <summary>
        /// Builds an object straight from the current row of an open reader, and CheckConcurrency
        /// uses it this way to read the stored row. MarkOld runs first so the object counts as
        /// existing rather than new, then Fetch loads the values and the checksum.
        /// </summary>
        internal TLPartPriceAdjustmentReason(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        #region Business & Validation Rules

        /// <summary>
        /// The reason text must be present and at most 40 characters. A broken rule leaves the
        /// object invalid, and CSLA's Save throws on an invalid object.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new Required(PartPriceAdjustmentReasonProperty));
            BusinessRules.AddRule(new MaxLength(PartPriceAdjustmentReasonProperty, 40));           
        }

        #endregion // Business & Validation Rules

        #region Factory Methods

        /// <summary>
        /// All four Can... methods return true, so the SecurityException branches in the factory
        /// methods and in Save cannot fire as written.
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

        public static TLPartPriceAdjustmentReason NewTLPartPriceAdjustmentReason()
        {
            if (!CanAddObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "TLPartPriceAdjustmentReason"));

            return DataPortal.Create<TLPartPriceAdjustmentReason>();
        }

        /// <summary>
        /// Routes the int to DataPortal_Fetch(int), which throws when no row has this ID.
        /// </summary>
        public static TLPartPriceAdjustmentReason Get(int PartPriceAdjustmentReasonID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartPriceAdjustmentReason"));

            return DataPortal.Fetch<TLPartPriceAdjustmentReason>(PartPriceAdjustmentReasonID);
        }

        /// <summary>
        /// Obsolete with error set to true, so any call to it fails to compile. Deletion happens by
        /// marking the object deleted and saving it, which reaches DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int PartPriceAdjustmentReasonID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLPartPriceAdjustmentReason"));

            DataPortal.Delete<TLPartPriceAdjustmentReason>(new SingleCriteria<TLPartPriceAdjustmentReason, int>(PartPriceAdjustmentReasonID));
        }

        /// <summary>
        /// Checks the permission for the pending operation, then the edit permission on every save,
        /// before base.Save picks insert, update or delete-self. Callers should keep the returned
        /// object, because the data portal can hand back a different instance.
        /// </summary>
        public TLPartPriceAdjustmentReason Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLPartPriceAdjustmentReason"));

            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "TLPartPriceAdjustmentReason"));

            if (!CanEditObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLPartPriceAdjustmentReason"));

            return base.Save();
        }

        /// <summary>
        /// RunLocal keeps creation on the client with no database call. CheckObjectRules runs the
        /// rules at once, so a new object with an empty reason starts out invalid.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager contextManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = contextManager.CreateCommand(CommandType.StoredProcedure, "faster.TLPartPriceAdjustmentReasonGet"))
                {
                    cmd.Parameters.Add(contextManager.CreateParameter("@p_PartPriceAdjustmentReasonID", criteria));

                    using (NullableDataReader result = new NullableDataReader(cmd.ExecuteReader(true)))
                    {

                        if (result.Read())
                            Fetch(result);
                        else
                            throw new DataPortalException(ExceptionResources.TLPartPriceAdjustmentReasonGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// The column names must match what the Get procedure returns. After the four values are
        /// loaded, the reason text is copied into the original-value snapshot and a checksum of the
        /// fields is stored; CheckUpdate and CheckConcurrency compare against these.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(PartPriceAdjustmentReasonIDProperty, rdr.GetInt32("PartPriceAdjustmentReasonID"));
            LoadProperty(PartPriceAdjustmentReasonProperty, rdr.GetString("PartPriceAdjustmentReason"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(IsDefaultProperty, rdr.GetBoolean("IsDefault"));

            LoadProperty<string>(OriginaPartPriceAdjustmentReasonProperty, ReadProperty(PartPriceAdjustmentReasonProperty));
            LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Runs inside a TransactionScope. The duplicate check comes before any write. The new ID
        /// then comes back through the output parameter, and the baselines are refreshed so that a
        /// later update starts from the saved values.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager contextManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                CheckInsert(PartPriceAdjustmentReason);

                using (CommandWrapper cmd = contextManager.CreateCommand(CommandType.StoredProcedure, "faster.TLPartPriceAdjustmentReasonInsert"))
                {
                    SetParameters(contextManager, cmd);
                    cmd.Parameters.Add(contextManager.CreateOutParameter("@p_PartPriceAdjustmentReasonID", DbType.Int32));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLPartPriceAdjustmentReasonNew, this);
                    
                    // The ID generated by the database is read from the output parameter. Until
                    // this line, a new object holds the default ID of zero.
                    LoadProperty(PartPriceAdjustmentReasonIDProperty, (int)cmd.Parameters["@p_PartPriceAdjustmentReasonID"].Value);

                    LoadProperty<string>(OriginaPartPriceAdjustmentReasonProperty, ReadProperty(PartPriceAdjustmentReasonProperty));

                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));

                }
            }
        }

        /// <summary>
        /// Order matters here. CheckConcurrency stops the save if the stored row changed since this
        /// object loaded. CheckUpdate then looks for a duplicate text only if the text changed.
        /// Both run before the update command, inside the same TransactionScope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager contextManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                CheckConcurrency(ReadProperty(PartPriceAdjustmentReasonIDProperty));
                CheckUpdate(PartPriceAdjustmentReason);

                using (CommandWrapper cmd = contextManager.CreateCommand(CommandType.StoredProcedure, "faster.TLPartPriceAdjustmentReasonUpdate"))
                {
                    SetParameters(contextManager, cmd);
                    cmd.Parameters.Add(contextManager.CreateParameter("@p_PartPriceAdjustmentReasonID", ReadProperty(PartPriceAdjustmentReasonIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLPartPriceAdjustmentReasonUpdate, this);

                    LoadProperty<string>(OriginaPartPriceAdjustmentReasonProperty, ReadProperty(PartPriceAdjustmentReasonProperty));

                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));

                }
            }
        }

        /// <summary>
        /// Shared by insert and update. Only the reason text and the obsolete flag are sent, so
        /// IsDefault is never written by this class.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartPriceAdjustmentReason", ReadProperty(PartPriceAdjustmentReasonProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(PartPriceAdjustmentReasonIDProperty));
        }

        /// <summary>
        /// Runs the checksum comparison first, then refuses the delete when ForeignKeyInfoList
        /// reports any row that refers to this ID. Only after both checks pass does the delete
        /// procedure run.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager contextManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                CheckConcurrency(criteria);

                if (ForeignKeyInfoList.GetForeignKeyCount("PartPriceAdjustmentReasonID", PartPriceAdjustmentReasonID) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                using (CommandWrapper cmd = contextManager.CreateCommand(CommandType.StoredProcedure, "faster.TLPartPriceAdjustmentReasonDelete"))
                {
                    cmd.Parameters.Add(contextManager.CreateParameter("@p_PartPriceAdjustmentReasonID", criteria));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLPartPriceAdjustmentReasonDelete, this);
                }
            }
        }

        #endregion
        #region Concurrency Check

        /// <summary>
        /// Queries the Get procedure by reason text alone. ExecuteScalar yields null when no row
        /// comes back, so any non-null result means the text is taken and EntityExist is thrown.
        /// </summary>
        private void CheckInsert(string PartPriceAdjustmentReason)
        {
            bool recordExist = false;
            using (ZennotiaConnectionManager contextManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                using (CommandWrapper cmd = contextManager.CreateCommand(CommandType.StoredProcedure, "faster.TLPartPriceAdjustmentReasonGet"))
                {
                    cmd.Parameters.Add(contextManager.CreateParameter("@p_PartPriceAdjustmentReason", PartPriceAdjustmentReason));
                    recordExist = (object.Equals(cmd.ExecuteScalar(), null)).Equals(false);

                } //using (CommandWrapper cmd
            } //using (ZennotiaConnectionManager contextManager

            if (recordExist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// When GetChangeState finds the text unchanged from its snapshot, no lookup is made. Only
        /// the ParamOneOnly state queries by the new text; any other state leaves recordExist false
        /// and lets the update through.
        /// </summary>
        private void CheckUpdate(string PartPriceAdjustmentReason)
        {
            bool recordExist = false;

            ChangeState state = Function.GetChangeState(ReadProperty(OriginaPartPriceAdjustmentReasonProperty), PartPriceAdjustmentReason);

            if (state.Equals(ChangeState.NoChange))
            {
                return;
            }

            using (ZennotiaConnectionManager contextManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = contextManager.CreateCommand(CommandType.StoredProcedure, "faster.TLPartPriceAdjustmentReasonGet"))
                {
                    if (state.Equals(ChangeState.ParamOneOnly))
                    {
                        cmd.Parameters.Add(contextManager.CreateParameter("@p_PartPriceAdjustmentReason", PartPriceAdjustmentReason));
                        recordExist = (object.Equals(cmd.ExecuteScalar(), null)).Equals(false);
                    }
                } //using (CommandWrapper cmd
            }//using (ZennotiaConnectionManager contextManager       

            if (recordExist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Reads the row by ID into a fresh object, whose constructor computes a checksum of the
        /// stored values. If no row exists, it throws EntityNotExist. If that checksum differs from
        /// the one kept since this object's last load or save, it throws ConcurrencyException. For
        /// example, if another user renamed the reason after this object was fetched, the two
        /// checksums differ and the save stops.
        /// </summary>
        private void CheckConcurrency(int PartPriceAdjustmentReasonID)
        {
            TLPartPriceAdjustmentReason current = null;

            using (ZennotiaConnectionManager contextManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                using (CommandWrapper cmd = contextManager.CreateCommand(CommandType.StoredProcedure, "faster.TLPartPriceAdjustmentReasonGet"))
                {
                    cmd.Parameters.Add(contextManager.CreateParameter("@p_PartPriceAdjustmentReasonID", PartPriceAdjustmentReasonID));

                    using (NullableDataReader result = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (result.Read())
                            current = new TLPartPriceAdjustmentReason(result);
                    }
                } //using (CommandWrapper cmd
            }//using (ZennotiaConnectionManager contextManager  

            if (object.Equals(current, null))
            {
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "TLPartPriceAdjustmentReason"), this);
            }

            if (ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
            {
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "TLPartPriceAdjustmentReason"), this);
            }
        }



        #endregion

        #region Properties

        private static readonly PropertyInfo<int> PartPriceAdjustmentReasonIDProperty = RegisterProperty<int>(c => c.PartPriceAdjustmentReasonID);
        public int PartPriceAdjustmentReasonID
        {
            get { return GetProperty(PartPriceAdjustmentReasonIDProperty); }
        }

        private static readonly PropertyInfo<string> PartPriceAdjustmentReasonProperty = RegisterProperty<string>(c => c.PartPriceAdjustmentReason);
        public string PartPriceAdjustmentReason
        {
            get { return GetProperty(PartPriceAdjustmentReasonProperty); }
            set { SetProperty(PartPriceAdjustmentReasonProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }
        /// <summary>
        /// The value is loaded from the database but never sent back. The private setter uses
        /// LoadProperty, which skips rules and dirty tracking.
        /// </summary>
        private static readonly PropertyInfo<bool> IsDefaultProperty = RegisterProperty<bool>(c => c.IsDefault);
        public bool IsDefault
        {
            get { return GetProperty(IsDefaultProperty); }
            private set { LoadProperty<bool>(IsDefaultProperty, value); }
        }

        /// <summary>
        /// Holds the reason text as it was last loaded or saved, and CheckUpdate compares it with
        /// the current text.
        /// </summary>
        private static readonly PropertyInfo<string> OriginaPartPriceAdjustmentReasonProperty = RegisterProperty<string>(c => c.OriginaPartPriceAdjustmentReason);
        public string OriginaPartPriceAdjustmentReason
        {
            get { return GetProperty(OriginaPartPriceAdjustmentReasonProperty); }
        }

        /// <summary>
        /// Checksum of the field values taken at load or save time. CheckConcurrency compares it
        /// with the checksum of a fresh read of the row.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(c => c.Crc32);
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion
    }
}
