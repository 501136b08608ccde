/*
 * Editable business object for one row of the priority lookup table, loaded, inserted, updated and
 * deleted through the CSLA data portal and the faster.TLPriority* stored procedures. Static
 * factory methods check the Can* permissions and hand off to DataPortal, which calls the private
 * DataPortal_* method that matches the criteria type. Every fetch, insert and update copies
 * Priority and PriorityDesc into the Original* properties and stores a checksum of the fields in
 * Crc32. Updates and deletes first reload the row and compare checksums to reject stale edits.
 * Inserts and updates also look for an existing row with the same code or description before
 * writing.
 */
using System;
using System.Security;
using System.Data;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Security;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class TLPriority : BusinessBase<TLPriority>
    {
        #region Business Methods
        /// <summary>
        /// Database key, read-only to callers. Only Fetch or the output parameter after an insert
        /// sets it, so it stays 0 on a new object until the insert succeeds.
        /// </summary>
        private static readonly PropertyInfo<int> PriorityIDProperty = RegisterProperty<int>(typeof(TLPriority), new PropertyInfo<int>("PriorityID", "Priority ID"));
        public int PriorityID
        {
            get { return GetProperty(PriorityIDProperty); }
        }

        /// <summary>
        /// Short priority code. The rules below require it and cap it at 4 characters, and it is
        /// one of the two values checked for duplicates.
        /// </summary>
        private static readonly PropertyInfo<string> PriorityProperty = RegisterProperty<string>(typeof(TLPriority), new PropertyInfo<string>("Priority", "Priority"));
        public string Priority
        {
            get { return GetProperty(PriorityProperty); }
            set { SetProperty(PriorityProperty, value); }
        }

        /// <summary>
        /// Description, required and capped at 60 characters; also checked for duplicates on insert
        /// and update.
        /// </summary>
        private static readonly PropertyInfo<string> PriorityDescProperty = RegisterProperty<string>(typeof(TLPriority), new PropertyInfo<string>("PriorityDesc", "Priority Description"));
        public string PriorityDesc
        {
            get { return GetProperty(PriorityDescProperty); }
            set { SetProperty(PriorityDescProperty, value); }
        }

        /// <summary>
        /// Written with the other columns by SetParameters but not part of either duplicate check.
        /// </summary>
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLPriority), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        #region Optimistic Concurrency

        /// <summary>
        /// Checksum of the field values, taken at the end of each fetch, insert and update.
        /// CheckConcurrency compares it with a checksum of the freshly reloaded row before an
        /// update or delete.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLPriority), new PropertyInfo<uint>("Crc32", "Checksum"));

        /// <summary>
        /// Priority code as last read from or written to the database. CheckUpdate compares it with
        /// the current value to decide which duplicate lookups to run.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalPriorityProperty = RegisterProperty<string>(typeof(TLPriority), new PropertyInfo<string>("OriginalPriority", "Original Priority"));
        public string OriginalPriority
        {
            get { return GetProperty(OriginalPriorityProperty); }
        }

        /// <summary>
        /// Description as last read or written; the counterpart of OriginalPriority for the
        /// PriorityDesc column.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalPriorityDescProperty = RegisterProperty<string>(typeof(TLPriority), new PropertyInfo<string>("OriginalPrirityDesc", "Original Priority Description"));
        public string OriginalPriorityDesc
        {
            get { return GetProperty(OriginalPriorityDescProperty); }
        }


        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        /// <summary>
        /// Returns the identifier of the TLPriority.
        /// </summary>
        protected override object GetIdValue()
        {
            return PriorityID;
        }

        /// <summary>
        /// Adds the object validation rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Both text properties are required and length-limited. For example, a code of
            // "URGENT" (6 characters) breaks the 4-character limit and leaves the object invalid.
            BusinessRules.AddRule(new Required(PriorityProperty));
            BusinessRules.AddRule(new Required(PriorityDescProperty));
            BusinessRules.AddRule(new MaxLength(PriorityProperty, 4));
            BusinessRules.AddRule(new MaxLength(PriorityDescProperty, 60));
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Determines whether this instance [can add object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can add object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            // Every Can* method returns true unconditionally, so the SecurityException branches in
            // the factory methods and in Save are not reached as the code stands.
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can delete object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can delete object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can edit object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can edit object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Creates a new TLPriority.
        /// </summary>
        /// <returns></returns>
        public static TLPriority NewTLPriority()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, typeof(TLPriority).Name));
            // DataPortal.Create ends in DataPortal_Create below.
            return DataPortal.Create<TLPriority>();
        }

        /// <summary>
        /// Gets the specified TLPriority.
        /// </summary>
        /// <param name="priorityID">The TLPriority.</param>
        /// <returns></returns>
        public static TLPriority Get(int priorityID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(TLPriority).Name));

            // DataPortal picks the DataPortal_Fetch overload by criteria type, so an int reaches
            // the lookup by PriorityID and a string reaches the lookup by priority code.
            return DataPortal.Fetch<TLPriority>(priorityID);
        }

        /// <summary>
        /// Gets the specified TLPriority.
        /// </summary>
        /// <param name="priority">The TLPriority.</param>
        /// <returns></returns>
        public static TLPriority Get(string priority)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(TLPriority).Name));

            return DataPortal.Fetch<TLPriority>(priority);
        }

        /// <summary>
        /// Deletes the specified TLPriority.
        /// </summary>
        /// <param name="priorityID">The TLPriority.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int priorityID)
        {
            // The Obsolete attribute is marked as an error, so any call to this method fails to
            // compile. Deletion instead goes through marking the object deleted and saving it,
            // which reaches DataPortal_DeleteSelf.
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, typeof(TLPriority).Name));
            DataPortal.Delete<TLPriority>(new SingleCriteria<TLPriority, int>(priorityID));
        }

        /// <summary>
        /// Saves the changes.
        /// </summary>
        /// <returns></returns>
        public TLPriority Save()
        {
            // The checks run in order: a deleted object needs CanDeleteObject and a new one needs
            // CanAddObject. Any object reaching the last branch also needs CanEditObject before
            // base.Save sends it through the data portal. base.Save returns the saved instance,
            // which callers should keep.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, GetType().Name));
            else if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, GetType().Name));
            else if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, GetType().Name));
            else
                return base.Save();
        }

        #endregion

        #region DataPortal Methods

        private TLPriority()
        { }

        /// <summary>
        /// Builds an existing-row instance straight from a reader. MarkOld comes first so the
        /// object counts as not new and not dirty. CheckConcurrency uses this constructor to make a
        /// comparison copy of the stored row.
        /// </summary>
        internal TLPriority(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Creates this instance.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // RunLocal keeps creation on the calling side. Nothing is read from the database, so
            // all properties start at their defaults.
            CheckObjectRules();
        }

        /// <summary>
        /// Looks up one row by ID and uses only the first row read. When the procedure returns no
        /// row, it throws a DataPortalException with TLPriorityGet instead of returning an empty
        /// object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPriorityGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PriorityID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLPriorityGet, this);
                    }
                }
            }
        }

        private void DataPortal_Fetch(string criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPriorityGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Priority", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLPriorityGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// LoadProperty sets values without running rules or marking the object dirty. The
        /// Original* values are copied from what was just loaded. The checksum is taken last so it
        /// covers the loaded fields, and CheckConcurrency builds its comparison copy through this
        /// same method.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(PriorityIDProperty, rdr.GetInt32("PriorityID"));
            LoadProperty(PriorityProperty, rdr.GetString("Priority"));
            LoadProperty(PriorityDescProperty, rdr.GetString("PriorityDesc"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(OriginalPriorityProperty, ReadProperty(PriorityProperty));
            LoadProperty(OriginalPriorityDescProperty, ReadProperty(PriorityDescProperty));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Inserts the object into database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The duplicate check runs before the insert command. A matching code or
                // description throws EntityExist, and nothing is written.
                CheckInsert(Priority, PriorityDesc);
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPriorityInsert"))
                {
                    SetParameters(ctx, cmd);
                    // PriorityID is not sent as input on insert. The procedure returns the new key
                    // through this output parameter, which is read back after execution.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_PriorityID", DbType.Int32));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLPriorityNew, this);
                    LoadProperty(PriorityIDProperty, (int)cmd.Parameters["@p_PriorityID"].Value);
                    // After a successful insert, the Original* values and checksum are reset to
                    // the written values, so a later update of this instance compares against
                    // them.
                    LoadProperty(OriginalPriorityProperty, ReadProperty(PriorityProperty));
                    LoadProperty(OriginalPriorityDescProperty, ReadProperty(PriorityDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Updates the object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Concurrency is checked before the duplicate check. An edit based on a stale copy
                // fails with ConcurrencyException, or with EntityNotExist if the row is gone,
                // before anything else is queried.
                CheckConcurrency(ReadProperty(PriorityIDProperty));
                CheckUpdate(Priority, PriorityDesc);
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPriorityUpdate"))
                {
                    SetParameters(ctx, cmd);
                    // Unlike on insert, the key is an input parameter that identifies the row to
                    // change.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PriorityID", ReadProperty(PriorityIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLPriorityUpdate, this);
                    // Refreshing these keeps CheckUpdate and CheckConcurrency consistent if the
                    // same instance is edited and saved again.
                    LoadProperty(OriginalPriorityProperty, ReadProperty(PriorityProperty));
                    LoadProperty(OriginalPriorityDescProperty, ReadProperty(PriorityDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_Priority", ReadProperty(PriorityProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PriorityDesc", ReadProperty(PriorityDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }

        /// <summary>
        /// Self deletes the TLPriority object from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Forwards to DataPortal_Delete with this object's ID, so self-deletion gets the same
            // concurrency and foreign key checks.
            DataPortal_Delete(ReadProperty(PriorityIDProperty));
        }

        /// <summary>
        /// Deletes the TLPriority object from database based on its priority ID.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Uses this instance's Crc32, so the delete fails if the stored row has changed
                // since this object was loaded or saved.
                CheckConcurrency(criteria);
                // Deletion is refused with DatabaseForeignKeyError when GetForeignKeyCount reports
                // more than zero for PriorityID with this key.
                if (ForeignKeyInfoList.GetForeignKeyCount("PriorityID", criteria) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPriorityDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PriorityID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLPriorityDelete, this);
                }
            }
        }

        private void CheckInsert(string priority, string priorityDesc)
        {
            bool valueExist = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPriorityGet"))
                {

                    cmd.Parameters.Add(ctx.CreateParameter("@p_Priority", priority));
                    valueExist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);

                    if (valueExist.Equals(false))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PriorityDesc", priorityDesc));
                        cmd.Parameters["@p_Priority"].Value = null;
                        valueExist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                }
            }

            if (valueExist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        private void CheckUpdate(string priority, string priorityDesc)
        {
            bool valueExist = false;

            ChangeState changeState = Function.GetChangeState(
                ReadProperty(OriginalPriorityProperty), priority,
                ReadProperty(OriginalPriorityDescProperty), priorityDesc);

            if (changeState.Equals(ChangeState.NoChange))
                return;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPriorityGet"))
                {
                    if (changeState.Equals(ChangeState.ParamOneOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Priority", priority));
                        valueExist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                    else if (changeState.Equals(ChangeState.ParamTwoOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PriorityDesc", priorityDesc));
                        valueExist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                    else
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Priority", priority));
                        valueExist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);

                        if (valueExist.Equals(false))
                        {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_PriorityDesc", priorityDesc));
                            cmd.Parameters["@p_Priority"].Value = null;
                            valueExist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                        }
                    }
                }
            }

            if (valueExist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Reloads the row by ID into a separate instance through the reader constructor, whose
        /// Fetch computes a fresh checksum. No row throws EntityNotExist, and a checksum that
        /// differs from this object's Crc32 throws ConcurrencyException. For example, two users
        /// load the same priority and the first saves a new description. The second user's Crc32
        /// still reflects the old values, so when the reloaded checksum differs, the second save or
        /// delete is rejected.
        /// </summary>
        private void CheckConcurrency(int priorityID)
        {
            TLPriority compare = null;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLPriorityGet"))
                {

                    cmd.Parameters.Add(ctx.CreateParameter("@p_PriorityID", priorityID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                        if (dr.Read())
                            compare = new TLPriority(dr);
                }
            }

            if (object.Equals(compare, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, this.GetType().Name),  this);
            else if (ReadProperty(Crc32Property).Equals(compare.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, this.GetType().Name),  this);
        }
        #endregion
    }
}
