/*
 * Holds one editable rate override row and saves it through stored procedures under a transaction
 * scope. The row has a code of at most three characters, a description, two rates, an overtime
 * multiplier and an obsolete flag. Every fetch, insert and update ends the same way: it copies the
 * code and description into the Original fields and then recomputes Crc32 from the field manager,
 * and later saves depend on both. Update and delete first rebuild the stored row by ID and compare
 * checksums to catch changes made elsewhere. Insert and update refuse a code or description
 * another row already uses, and delete refuses a code that is still referenced.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using Csla;
using Csla.Data;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLRateOverride : BusinessBase<TLRateOverride>
    {
        #region Business Methods

        /// <summary>
        /// Database identity of the row. It has no setter and is loaded only from the fetch reader
        /// or the insert's output parameter, so SetParameters never sends it.
        /// </summary>
        private static readonly PropertyInfo<int> RateOverrideIDProperty = RegisterProperty<int>(typeof(TLRateOverride), new PropertyInfo<int>("RateOverrideID", "Rate Override ID"));

        private static readonly PropertyInfo<string> RateOverrideProperty =
            RegisterProperty<string>(typeof(TLRateOverride), new PropertyInfo<string>("RateOverride", "Rate Override"));

        private static readonly PropertyInfo<decimal> RateOverrideRateProperty =
            RegisterProperty<decimal>(typeof(TLRateOverride), new PropertyInfo<decimal>("RateOverrideRate", "Rate Override Rate"));

        private static readonly PropertyInfo<decimal> RateOverrideIndirectRateProperty =
            RegisterProperty<decimal>(typeof(TLRateOverride), new PropertyInfo<decimal>("RateOverrideIndirectRate", "Rate Override Indirect Rate"));

        private static readonly PropertyInfo<string> RateOverrideDescProperty =
            RegisterProperty<string>(typeof(TLRateOverride), new PropertyInfo<string>("RateOverrideDesc", "Rate Override Description"));

        private static readonly PropertyInfo<bool> IsObsoleteProperty =
            RegisterProperty<bool>(typeof(TLRateOverride), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

        /// <summary>
        /// Code as it stood at the last fetch, insert or update. CheckUpdate compares it with the
        /// current code to decide which uniqueness queries to run.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalRateOverrideProperty = RegisterProperty<string>(typeof(TLRateOverride), new PropertyInfo<string>("OriginalRateOverride", "Original RateOverride"));

        /// <summary>
        /// Registered from the property expression, so its name comes from the OvertimeMultiplier
        /// property rather than from a string like the other fields.
        /// </summary>
        private static readonly PropertyInfo<decimal> OvertimeMultiplierProperty = RegisterProperty<decimal>(c => c.OvertimeMultiplier);

        public int RateOverrideID
        {
            get { return GetProperty(RateOverrideIDProperty); }
        }

        public string RateOverride
        {
            get { return GetProperty(RateOverrideProperty); }
            set { SetProperty(RateOverrideProperty, value); }
        }

        public decimal RateOverrideRate
        {
            get { return GetProperty(RateOverrideRateProperty); }
            set { SetProperty(RateOverrideRateProperty, value); }
        }

        public decimal RateOverrideIndirectRate
        {
            get { return GetProperty(RateOverrideIndirectRateProperty); }
            set { SetProperty(RateOverrideIndirectRateProperty, value); }
        }

        public string RateOverrideDesc
        {
            get { return GetProperty(RateOverrideDescProperty); }
            set { SetProperty(RateOverrideDescProperty, value); }
        }

        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        public string OriginalRateOverride
        {
            get
            {
                return GetProperty(OriginalRateOverrideProperty);
            }
        }

        public decimal OvertimeMultiplier
        {
            get { return GetProperty(OvertimeMultiplierProperty); }
            set { SetProperty(OvertimeMultiplierProperty, value); }
        }

        /// <summary>
        /// Description as of the last fetch, insert or update, paired with OriginalRateOverride in
        /// CheckUpdate's change test.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalRateOverrideDescProperty = RegisterProperty<string>(typeof(TLRateOverride), new PropertyInfo<string>("OriginalRateOverrideDesc", "Original Rate Override Description"));

        public string OriginalRateOverrideDesc
        {
            get
            {
                return GetProperty(OriginalRateOverrideDescProperty);
            }
        }

        /// <summary>
        /// Checksum of the loaded fields, recomputed after each fetch, insert and update.
        /// CheckConcurrency compares it with the checksum of a freshly read copy of the same row.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property =
            RegisterProperty<uint>(typeof(TLRateOverride), new PropertyInfo<uint>("Crc32", "Checksum"));

        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// Reports the code, not the numeric ID, as this object's identity value.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(RateOverrideProperty);
        }
        #endregion

        #region Validation Rules

        /// <summary>
        /// An empty code or description breaks a rule, and so does a code longer than three
        /// characters (for example "ABCD") or a description over 60 characters. Any broken rule
        /// leaves the object invalid, and CSLA will not save an invalid object.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new Required(RateOverrideProperty));
            BusinessRules.AddRule(new Required(RateOverrideDescProperty));
            BusinessRules.AddRule(new MaxLength(RateOverrideProperty, 3));
            BusinessRules.AddRule(new MaxLength(RateOverrideDescProperty, 60));
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// All four Can methods return true unconditionally, so the permission checks in the
        /// factory methods and in Save never throw as written.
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

        private TLRateOverride()
        {
        }

        /// <summary>
        /// Used only by CheckConcurrency to rebuild the stored row. MarkOld flags it as an existing
        /// row before Fetch fills it, and Fetch also computes its checksum.
        /// </summary>
        private TLRateOverride(NullableDataReader dr)
        {
            MarkOld();
            Fetch(dr);
        }

        /// <summary>
        /// Goes through DataPortal_Create, which runs locally and evaluates all rules at once.
        /// </summary>
        public static TLRateOverride NewTLRateOverride()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLRateOverride"));
            return DataPortal.Create<TLRateOverride>();
        }

        /// <summary>
        /// Looks the row up by its code, not its ID. DataPortal_Fetch throws if no row matches.
        /// </summary>
        public static TLRateOverride Get(string rateOverride)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRateOverride"));
            return DataPortal.Fetch<TLRateOverride>(rateOverride);
        }

        /// <summary>
        /// Marked obsolete with the error flag, so any call to it fails to compile. Deletion goes
        /// through marking the object deleted and saving it, which reaches DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(string rateOverride)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLRateOverride"));
            DataPortal.Delete<TLRateOverride>(new SingleCriteria<TLRateOverride, string>(rateOverride));
        }

        public TLRateOverride Save()
        {
            // The tests are chained with else-if on compound conditions, so an object that passes
            // the delete test still meets the add test and then the edit test. As a result,
            // CanEditObject is consulted on every save, including inserts and deletes.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLRateOverride"));
            else if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLRateOverride"));
            else if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLRateOverride"));
            // base.Save chooses insert, update or delete from IsNew and IsDeleted, and returns the
            // saved object, which callers should use in place of this one.
            return base.Save();
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Runs on the client with no database call. CheckObjectRules leaves the new object invalid
        /// until its code and description are set, because both are Required.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        /// <summary>
        /// Reads the first row returned for the given code. A missing row raises a
        /// DataPortalException instead of returning an empty object.
        /// </summary>
        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRateOverrideGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RateOverride", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLRateOverrideGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The Original fields are copied only after the code and description are loaded, and the
        /// checksum comes last so it is computed from the fully loaded field manager.
        /// CheckConcurrency relies on this instance and its rebuilt copy being filled the same way.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(RateOverrideIDProperty, dr.GetInt32("RateOverrideID"));
            LoadProperty(RateOverrideProperty, dr.GetString("RateOverride"));
            LoadProperty(RateOverrideRateProperty, dr.GetDecimal("RateOverrideRate"));
            LoadProperty(RateOverrideIndirectRateProperty, dr.GetDecimal("RateOverrideIndirectRate"));
            LoadProperty(RateOverrideDescProperty, dr.GetString("RateOverrideDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(OvertimeMultiplierProperty, dr.GetDecimal("OvertimeMultiplier"));
            LoadProperty(OriginalRateOverrideProperty, ReadProperty(RateOverrideProperty));
            LoadProperty(OriginalRateOverrideDescProperty, ReadProperty(RateOverrideDescProperty));
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Opens its own connection to check that neither the code nor the description is
                // already taken, and throws before the insert command is built if either is.
                CheckInsert(ReadProperty(RateOverrideProperty),
                    ReadProperty(RateOverrideDescProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRateOverrideInsert"))
                {
                    SetParameters(ctx, cmd);
                    // The new ID comes back through this output parameter and is read only after
                    // the row count has been checked.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_RateOverrideID", DbType.Int32));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLRateOverrideNew, this);
                    LoadProperty(RateOverrideIDProperty, (int)cmd.Parameters["@p_RateOverrideID"].Value);
                    // Refreshing the Original fields and checksum here means a later update of
                    // this same instance is checked against the values just inserted.
                    LoadProperty(OriginalRateOverrideProperty, ReadProperty(RateOverrideProperty));
                    LoadProperty(OriginalRateOverrideDescProperty, ReadProperty(RateOverrideDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Adds the six value parameters shared by insert and update. Each caller then adds its own
        /// ID parameter: an output parameter for insert and an input parameter for update.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_RateOverride", ReadProperty(RateOverrideProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RateOverrideRate", ReadProperty(RateOverrideRateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RateOverrideIndirectRate", ReadProperty(RateOverrideIndirectRateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RateOverrideDesc", ReadProperty(RateOverrideDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OvertimeMultiplier", ReadProperty(OvertimeMultiplierProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("RateOverride DataPortal_Update");
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Concurrency is checked before uniqueness, so a row that was changed or removed
                // elsewhere is reported as such before any duplicate test runs.
                CheckConcurrency(ReadProperty(RateOverrideIDProperty));
                CheckUpdate(ReadProperty(RateOverrideProperty),
                    ReadProperty(RateOverrideDescProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRateOverrideUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RateOverrideID", ReadProperty(RateOverrideIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLRateOverrideUpdate, this);
                    // Refreshes the checksum so later saves of this instance match the row now
                    // stored. The original code and description are refreshed first.
                    LoadProperty(OriginalRateOverrideProperty, ReadProperty(RateOverrideProperty));
                    LoadProperty(OriginalRateOverrideDescProperty, ReadProperty(RateOverrideDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("RateOverride DataPortal_Delete");
            // Deletes by the numeric ID of this instance, not by its code.
            DataPortal_Delete(ReadProperty(RateOverrideIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Checks the checksum first, then refuses with a foreign key error if any
                // reference to this code is counted. The delete procedure therefore runs only for
                // an unchanged, unreferenced row, and the reference count is keyed on the code,
                // not the ID.
                CheckConcurrency(criteria);
                if (ForeignKeyInfoList.GetForeignKeyCount("RateOverride", this.ReadProperty(RateOverrideProperty)) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRateOverrideDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RateOverrideID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLRateOverrideDelete, this);
                }
            }
        }

        /// <summary>
        /// Checks for unique rate override before add.
        /// </summary>
        private void CheckInsert(string rateOverride,
            string rateOverrideDesc)
        {
            bool exists = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRateOverrideGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RateOverride", rateOverride));
                    // ExecuteScalar returns the first column of the first row, so a non-null
                    // result is taken to mean a row already uses this code.
                    exists = !object.Equals(cmd.ExecuteScalar(), null);

                    if (exists == false)
                    {
                        // If the code is free, the same command runs again with the description
                        // added and the code parameter set to null, so the second lookup is made
                        // by description. For example, a new code "NT" whose description "Night"
                        // is already on another row passes the first query, matches here, and
                        // EntityExist is thrown.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RateOverrideDesc", rateOverrideDesc));
                        cmd.Parameters["@p_RateOverride"].Value = null;
                        exists = !object.Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }
            if (exists)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Checks whether the current object is edited by
        /// other user.
        /// </summary>
        private void CheckConcurrency(int rateOverrideID)
        {
            TLRateOverride rateOverrideTemp = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRateOverrideGet"))
                {
                    // Looks the row up by ID rather than by code, so a row whose code was changed
                    // elsewhere is still found and then caught by the checksum test.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RateOverrideID", rateOverrideID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            // Building a full instance runs Fetch, which computes the stored row's
                            // checksum the same way this instance computed its own.
                            rateOverrideTemp = new TLRateOverride(dr);
                        }
                    }
                }
            }
            if (object.Equals(rateOverrideTemp, null))
            {
                throw new DataPortalException(
                    string.Format(StringResources.EntityNotExist, "TLRateOverride"), this);
            }
            // This instance's checksum dates from its last fetch, insert or update, not from its
            // current edits. A mismatch therefore means the stored row changed since then, and the
            // save is refused with a concurrency error.
            if (ReadProperty(Crc32Property).Equals(rateOverrideTemp.Crc32).Equals(false))
            {
                throw new DataPortalException(
                    string.Format(StringResources.ConcurrencyException, "TLRateOverride"), this);
            }
        }

        /// <summary>
        /// Checks for unique rate override before update.
        /// </summary>
        private void CheckUpdate(string rateOverride,
            string rateOverrideDesc)
        {
            bool exists = false;

            // Compares the original and current code and description. Judged by the order the
            // pairs are passed, the code is the first pair and the description the second.
            ChangeState fieldState = Function.GetChangeState(ReadProperty(OriginalRateOverrideProperty),
                rateOverride, ReadProperty(OriginalRateOverrideDescProperty), rateOverrideDesc);

            // With neither field changed, the row could only match itself, so no query is run.
            if (fieldState.Equals(ChangeState.NoChange))
            {
                return;
            }

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRateOverrideGet"))
                {
                    // Only changed fields are queried, so the row's own unchanged value is not
                    // reported as a duplicate. For example, changing the description from
                    // "Standard" to "Night" while keeping code "ST" checks only "Night", since a
                    // lookup of "ST" would find this same row.
                    if (fieldState.Equals(ChangeState.ParamOneOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RateOverride", rateOverride));
                        exists = !object.Equals(cmd.ExecuteScalar(), null);
                    }
                    else if (fieldState.Equals(ChangeState.ParamTwoOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RateOverrideDesc", rateOverrideDesc));
                        exists = !object.Equals(cmd.ExecuteScalar(), null);
                    }
                    else
                    {
                        // When both fields changed, the code is checked first and then the
                        // description, as in CheckInsert.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RateOverride", rateOverride));
                        exists = !object.Equals(cmd.ExecuteScalar(), null);
                        if (exists == false)
                        {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_RateOverrideDesc", rateOverrideDesc));
                            cmd.Parameters["@p_RateOverride"].Value = null;
                            exists = !object.Equals(cmd.ExecuteScalar(), null);
                        }
                    }
                }
            }
            if (exists)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }
        #endregion
    }
}
