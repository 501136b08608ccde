/*
 * Manages the oil lookup table through three CSLA types. TLOil is an editable object that loads,
 * inserts, updates and deletes one row. TLOilInfo is a read-only view of one row with a combined
 * display text, and TLOilInfoList is a read-only list of those views. Every stored procedure
 * called here is named faster.TLOil followed by Get, Insert, Update or Delete. TLOil keeps a
 * checksum of its loaded fields and, before an update or delete, rereads the row and rejects the
 * save if the checksums differ. Insert and a renaming update first look up the name so the same
 * oil is not stored twice, and delete is refused while ForeignKeyInfoList reports references to
 * the ID.
 */
using System;
using System.Data;
using System.Security;

using FASTER.Application.Common;
using FASTER.Application.Security;

using Csla;
using Csla.Core;
using Csla.Rules;
using Csla.Rules.CommonRules;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Справочник масел
    /// </summary>
    [Serializable]
    public class TLOil : BusinessBase<TLOil>
    {
        #region Propertiers

        /// <summary>
        /// ID масла
        /// </summary>
        private static readonly PropertyInfo<int> OilIDProperty = RegisterProperty(typeof(TLOil), new PropertyInfo<int>("OilID", "Oil ID"));
        /// <summary>
        /// Read-only to callers; it is set only through LoadProperty, from the reader in Fetch or
        /// from the output parameter after an insert.
        /// </summary>
        public int OilID
        {
            get { return GetProperty(OilIDProperty); }
        }

        /// <summary>
        /// Масло
        /// </summary>
        private static readonly PropertyInfo<string> OilProperty = RegisterProperty(typeof(TLOil), new PropertyInfo<string>("Oil", "Oil"));
        /// <summary>
        /// Bound by the Required and MaxLength(60) rules in AddBusinessRules, which SetProperty
        /// evaluates on each assignment.
        /// </summary>
        public string Oil
        {
            get
            {
                return GetProperty(OilProperty);
            }
            set
            {
                SetProperty(OilProperty, value);
            }
        }

        /// <summary>
        /// Не используется
        /// </summary>
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty(typeof(TLOil), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get
            {
                return GetProperty(IsObsoleteProperty);
            }
            set
            {
                SetProperty(IsObsoleteProperty, value);
            }
        }


        /// <summary>
        /// Holds the name as last loaded or saved, not the edited value; CheckUpdate compares
        /// against it to decide whether a name lookup is needed.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalOilProperty = RegisterProperty(typeof(TLOil), new PropertyInfo<string>("OriginalOil", "Original Oil"));
        public string OriginalOil
        {
            get
            {
                return GetProperty(OriginalOilProperty);
            }
        }

        /// <summary>
        /// NotUndoable keeps the checksum out of undo snapshots, so cancelling edits never reverts
        /// it to an older value than the database comparison expects.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty(typeof(TLOil), new PropertyInfo<UInt32>("Crc32", "Checksum"));
        public UInt32 Crc32
        {
            get
            {
                return GetProperty(Crc32Property);
            }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Private so instances come only from DataPortal.Create, DataPortal.Fetch or the reader
        /// constructor.
        /// </summary>
        private TLOil() { }

        /// <summary>
        /// Used only by CheckConcurrency to build a snapshot of the current database row; MarkOld
        /// flags it as existing before Fetch fills it.
        /// </summary>
        private TLOil(NullableDataReader dr)
        {
            MarkOld();
            Fetch(dr);
        }

        #region Business Rules

        /// <summary>
        /// The OilID serves as the object's identity for CSLA equality and lookups.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(OilIDProperty);

        }

        /// <summary>
        /// The base call keeps any rules registered by BusinessBase before adding this type's own
        /// rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // Enforce Required Rule
            BusinessRules.AddRule(new Required(OilProperty));

            // Set the maximum length at 60 characters
            BusinessRules.AddRule(new MaxLength(OilProperty, 60));
        }

        #endregion

        /// <summary>
        /// All four permission checks return true unconditionally, so the SecurityException
        /// branches in the factory methods and Save are not reached as the code stands.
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

        public static TLOil NewTLOil()
        {
            if (CanAddObject().Equals(false))
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLOil"));
            }
            // Routes to DataPortal_Create, which runs locally and evaluates the rules, so a new
            // empty object starts with the Required rule on Oil already broken.
            return DataPortal.Create<TLOil>();
        }

        public static TLOil Get(int oilID)
        {
            if (CanGetObject().Equals(false)) { throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLOil")); }
            // Routes to DataPortal_Fetch(int), which throws when no row matches the ID.
            return DataPortal.Fetch<TLOil>(oilID);
        }

        /// <summary>
        /// The Obsolete attribute with its error flag set to true turns every call to this method
        /// into a compile error.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int oilID)
        {
            if (!CanDeleteObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLOil"));
            }

            DataPortal.Delete<TLOil>(new SingleCriteria<TLOil, int>(oilID));
        }

        public TLOil Save()
        {
            // The checks run in this order: delete permission for a deleted object, add permission
            // for a new one, then edit permission for every save, including inserts and deletes.
            if (IsDeleted && !CanDeleteObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLOil"));
            }

            if (IsNew && !CanAddObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "TLOil"));
            }

            if (!CanEditObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLOil"));
            }

            // CSLA chooses DataPortal_Insert, DataPortal_Update or DataPortal_DeleteSelf from the
            // IsNew and IsDeleted state; callers must use the returned instance.
            return base.Save();
        }

        #endregion

        #region  DataAccess

        /// <summary>
        /// Создание масла
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // RunLocal keeps creation on the client with no database call; CheckObjectRules sets
            // the initial broken-rule state.
            CheckObjectRules();
        }

        /// <summary>
        /// Loads an object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Criteria.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLOilGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OilID", criteria));

                    // Only the first row is used; an unknown ID throws instead of returning an
                    // empty object.
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read() == true)
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLOilGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// LoadProperty writes values without running rules or marking the object dirty, so a
        /// freshly loaded oil is clean and valid as stored.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(OilIDProperty, dr.GetInt32("OilID"));
            LoadProperty(OilProperty, dr.GetString("Oil"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));

            // Copies the loaded name so that a later update can tell whether the name has changed.
            LoadProperty(OriginalOilProperty, ReadProperty(OilProperty));

            // Computed after every field is set, so the checksum covers the full loaded state that
            // CheckConcurrency later compares against.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
        /// <summary>
        /// Вставка масла
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The duplicate-name lookup runs before the insert command, so a name that already
                // exists throws before any row is written.
                CheckInsert(ReadProperty(OilProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLOilInsert"))
                {
                    SetParameters(ctx, cmd);

                    // The procedure returns the new key through this output parameter, which is
                    // read back once the command has executed.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_OilID", DbType.Int32));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLOilNew, this);

                    LoadProperty(OilIDProperty, (int)cmd.Parameters["@p_OilID"].Value);
                    // After an insert, the saved name becomes the baseline for later rename
                    // checks, and the checksum is recomputed from the in-memory values.
                    LoadProperty(OriginalOilProperty, ReadProperty(OilProperty));

                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Shared by insert and update; the ID is added by each caller, as an output parameter for
        /// insert and as an input parameter for update.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_Oil", ReadProperty(OilProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }

        /// <summary>
        /// Обновление масла
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            FASTER.Application.Common.Logger.Info("Oil DataPortal_Update");

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check comes before the rename check, so a stale object is
                // rejected as a concurrency conflict even if its new name is also taken.
                CheckConcurrency(ReadProperty(OilIDProperty));
                CheckUpdate(ReadProperty(OilProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLOilUpdate"))
                {
                    SetParameters(ctx, cmd);

                    cmd.Parameters.Add(ctx.CreateParameter("@p_OilID", ReadProperty(OilIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLOilUpdate, this);

                    // The saved name becomes the new baseline, and the checksum is recomputed from
                    // the values just written rather than by re-reading the row.
                    LoadProperty(OriginalOilProperty, ReadProperty(OilProperty));

                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }


        /// <summary>
        /// Физическое удаление масла
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            FASTER.Application.Common.Logger.Info("Oil DataPortal_Delete");

            // CSLA calls this when a deleted-marked object is saved; it delegates using the
            // object's own current ID.
            DataPortal_Delete(ReadProperty(OilIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                // A row that has been changed or removed by someone else throws here before the
                // reference check.
                CheckConcurrency(criteria);

                // Any positive count of references to this OilID blocks the delete; the check runs
                // before the delete procedure is called.
                if (ForeignKeyInfoList.GetForeignKeyCount("OilID", criteria) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLOilDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OilID", criteria));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLOilDelete, this);
                }
            }
        }

        #region Check

        /// <summary>
        /// Reuses the Get procedure with a name parameter instead of an ID; ExecuteScalar returns
        /// null when no row comes back, so any non-null result means the name exists.
        /// </summary>
        private void CheckInsert(string oil)
        {
            Boolean isExist = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLOilGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Oil", oil));
                    isExist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }

            if (isExist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Looks up the name only when it differs from OriginalOil. For example, saving with the
        /// name unchanged skips the query, while renaming runs it. The comparison is ordinal and
        /// case-sensitive, so changing only the letter case also triggers the lookup.
        /// </summary>
        private void CheckUpdate(string oil)
        {
            if (oil.Equals(ReadProperty(OriginalOilProperty)).Equals(false))
            {
                CheckInsert(oil);
            }
        }

        /// <summary>
        /// Loads a fresh snapshot through the private reader constructor, which computes its
        /// checksum exactly as Fetch does for this object.
        /// </summary>
        private void CheckConcurrency(int oilID)
        {
            TLOil selfInDataBase = null;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLOilGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OilID", oilID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read() == true)
                        {
                            selfInDataBase = new TLOil(dr);
                        }
                    }
                }
            }

            if (object.Equals(selfInDataBase, null))
            {
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "TLOil"), this);
            }

            // A different checksum means the row was changed after this object loaded or saved it,
            // so the save is refused.
            if (!ReadProperty(Crc32Property).Equals(selfInDataBase.Crc32))
            {
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "TLOil"), this);
            }
        }

        #endregion
        #endregion
    }

    /// <summary>
    /// Информация о масле
    /// </summary>
    [Serializable()]
    public class TLOilInfo : ReadOnlyBase<TLOilInfo>
    {
        #region Propertiers

        /// <summary>
        /// ID масла
        /// </summary>
        private static readonly PropertyInfo<int> OilIDProperty = RegisterProperty(typeof(TLOilInfo), new PropertyInfo<Int32>("OilID", "Oil ID"));
        /// <summary>
        /// Read-only view of a single row, with no rules or saving; it is loaded by GetInfo or by
        /// the list.
        /// </summary>
        public int OilID
        {
            get { return GetProperty(OilIDProperty); }
        }


        /// <summary>
        /// Масло
        /// </summary>
        private static readonly PropertyInfo<string> OilProperty = RegisterProperty(typeof(TLOilInfo), new PropertyInfo<string>("Oil", "Oil"));
        public string Oil
        {
            get
            {
                return GetProperty(OilProperty);
            }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty(typeof(TLOilInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get
            {
                return GetProperty(IsObsoleteProperty);
            }
        }

        /// <summary>
        /// Display text combining the name and the ID; Fetch builds it from the other two fields.
        /// </summary>
        private static readonly PropertyInfo<string> OilExProperty = RegisterProperty(typeof(TLOilInfo), new PropertyInfo<string>("OilEx", "Oil Extended"));
        public string OilEx
        {
            get
            {
                return GetProperty(OilExProperty);
            }
        }

        #endregion

        #region Factory Methods

        private TLOilInfo() { }

        /// <summary>
        /// Internal so the list can build one item per reader row without a separate database call.
        /// </summary>
        internal TLOilInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #region Business Rules

        protected override object GetIdValue()
        {
            return ReadProperty(OilIDProperty);
        }

        #endregion

        public static bool CanGetObject()
        {
            return true;
        }

        public static TLOilInfo GetInfo(int oilID)
        {
            if (CanGetObject().Equals(false))
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLOilInfo"));
            }
            // Routes to DataPortal_Fetch(int), which throws when the ID has no row.
            return DataPortal.Fetch<TLOilInfo>(oilID);
        }

        #endregion
        #region Data Access

        /// <summary>
        /// Loads an object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Criteria.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLOilGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OilID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read() == true)
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLOilInfoGet, this);
                        }
                    }
                }
            }
        }


        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(OilIDProperty, dr.GetInt32("OilID"));
            LoadProperty(OilProperty, dr.GetString("Oil"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));

            // The ID is added in brackets after the name; for example, a name "Oil A" with ID 7
            // becomes "Oil A [7]".
            LoadProperty(OilExProperty, string.Format("{0} [{1}]", ReadProperty(OilProperty), ReadProperty(OilIDProperty)));
        }


        #endregion
    }

    /// <summary>
    /// Список масел
    /// </summary>
    [Serializable()]
    public class TLOilInfoList : ReadOnlyListBase<TLOilInfoList, TLOilInfo>
    {
        #region Factory Methods

        private TLOilInfoList() { }

        public static bool CanGetObject()
        {
            return true;
        }

        public static TLOilInfoList GetInfoList()
        {
            if (CanGetObject().Equals(false))
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLOilInfoList"));
            }
            return DataPortal.Fetch<TLOilInfoList>();
        }

        public static TLOilInfoList GetInfoList(bool isObsolete)
        {
            if (CanGetObject().Equals(false))
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLOilInfoList"));
            }
            return DataPortal.Fetch<TLOilInfoList>(isObsolete);
        }
        #endregion
        #region Data Access
        /// <summary>
        /// Loads an object from the database, based on given criteria.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Change events are muted and the read-only flag is lifted during loading, so items
            // can be added without notifications; both are restored after the reader closes.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Called with no parameters, the procedure's rows are all added in the order the
                // reader returns them.
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLOilGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLOilInfo(dr));
                        }
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Sends the same unparameterised call as the full list and filters rows in memory. For
        /// example, GetInfoList(false) keeps only rows whose IsObsolete is false.
        /// </summary>
        private void DataPortal_Fetch(bool criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLOilGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // The IsObsolete column is read before the item is built, so rows that
                            // do not match are skipped without creating a TLOilInfo.
                            if (dr.GetBoolean("IsObsolete").Equals(criteria))
                            {
                                this.Add(new TLOilInfo(dr));
                            }
                        }
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion
    }

}
