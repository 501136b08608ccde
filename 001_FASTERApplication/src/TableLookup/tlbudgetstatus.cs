/*
 * Editable business object for one budget status lookup row: a short code, a description and an
 * obsolete flag, stored through the faster.TLBudgetStatus* stored procedures via the CSLA data
 * portal. The factories and Save first check the static Can* methods, then the data portal routes
 * to DataPortal_Create, DataPortal_Fetch, DataPortal_Insert, DataPortal_Update or
 * DataPortal_DeleteSelf. Reads load the row, copy the code and description into the Original*
 * snapshots and take a Crc32 checksum from the field manager. Updates and deletes first reload the
 * row and compare checksums for optimistic concurrency. Inserts and updates check that the new
 * code or description is not already in the table before they write, then refresh the snapshots
 * and checksum.
 */
using System;
using System.Security;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Serializable so the data portal can move instances between client and server; the private
    /// constructor leaves the factories and the internal reader constructor as the only ways to
    /// build one.
    /// </summary>
    [Serializable()]
    public class TLBudgetStatus : BusinessBase<TLBudgetStatus>
    {
        private TLBudgetStatus()
        {
            // prevent direct creation
        }

        /// <summary>
        /// Builds an existing-row instance from a reader already positioned on a row. MarkOld runs
        /// before Fetch so the object counts as neither new nor dirty. CheckConcurrency uses this
        /// constructor to make a separate, freshly loaded copy for checksum comparison.
        /// </summary>
        internal TLBudgetStatus(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        #region Business Properties and Methods

        /// <summary>
        /// Database key with a getter only; it is set only by Fetch or by the insert's output
        /// parameter.
        /// </summary>
        private static PropertyInfo<int> BudgetStatusIDProperty = RegisterProperty<int>(typeof(TLBudgetStatus), new PropertyInfo<int>("BudgetStatusID", "Budget Status ID"));
        public int BudgetStatusID
        {
            get
            {
                return GetProperty(BudgetStatusIDProperty);
            }
        }

        /// <summary>
        /// Short status code; AddBusinessRules makes it required with at most 4 characters, and
        /// CheckInsert and CheckUpdate check it for uniqueness before writing.
        /// </summary>
        private static PropertyInfo<string> BudgetStatusProperty = RegisterProperty<string>(typeof(TLBudgetStatus), new PropertyInfo<string>("BudgetStatus", "Budget Status"));
        public string BudgetStatus
        {
            get
            {
                return GetProperty(BudgetStatusProperty);
            }
            set
            {
                SetProperty(BudgetStatusProperty, value);
            }
        }

        /// <summary>
        /// Description; required with at most 60 characters, and also checked for uniqueness before
        /// insert and update.
        /// </summary>
        private static PropertyInfo<string> BudgetStatusDescProperty = RegisterProperty<string>(typeof(TLBudgetStatus), new PropertyInfo<string>("BudgetStatusDesc", "Budget Status Description"));
        public string BudgetStatusDesc
        {
            get
            {
                return GetProperty(BudgetStatusDescProperty);
            }
            set
            {
                SetProperty(BudgetStatusDescProperty, value);
            }
        }

        private static PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLBudgetStatus), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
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
        /// Checksum taken from the field manager after every load and every successful insert or
        /// update; CheckConcurrency compares it with the checksum of a freshly reloaded copy of the
        /// row.
        /// </summary>
        [NotUndoable()]
        private static PropertyInfo<UInt32> _Crc32Property = RegisterProperty<UInt32>(typeof(TLBudgetStatus), new PropertyInfo<UInt32>("Crc32", "Checksum"));
        public UInt32 Crc32
        {
            get
            {
                return GetProperty(_Crc32Property);
            }
        }

        /// <summary>
        /// Code as last read from or written to the database; CheckUpdate compares it with the
        /// current code to decide which uniqueness lookups to run.
        /// </summary>
        private static PropertyInfo<string> OriginalBudgetStatusProperty = RegisterProperty<string>(typeof(TLBudgetStatus), new PropertyInfo<string>("OriginalBudgetStatus", "Original Budget Status"));
        public string OriginalBudgetStatus
        {
            get
            {
                return GetProperty(OriginalBudgetStatusProperty);
            }
        }

        /// <summary>
        /// Description as last read or written, the counterpart of OriginalBudgetStatus for
        /// CheckUpdate.
        /// </summary>
        private static PropertyInfo<string> OriginalBudgetStatusDescProperty = RegisterProperty<string>(typeof(TLBudgetStatus), new PropertyInfo<string>("OriginalBudgetStatusDesc", "Original Budget Status Description"));
        public string OriginalBudgetStatusDesc
        {
            get
            {
                return GetProperty(OriginalBudgetStatusDescProperty);
            }
        }

        #endregion

        #region Framework Overrides

        /// <summary>
        /// Returns the value of the IdProperty
        /// </summary>
        /// <returns>The Id value of the object.</returns>
        protected override object GetIdValue()
        {
            return BudgetStatusID;
        }

        /// <summary>
        /// Adds the object's business rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            // Required and MaxLength apply to both text fields; for example, a code of "ABCDE" (5
            // characters) breaks the 4-character limit, and an empty description breaks Required.
            base.AddBusinessRules();

            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(BudgetStatusProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(BudgetStatusProperty, 4));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(BudgetStatusDescProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(BudgetStatusDescProperty, 60));
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Each Can* method returns true, so the SecurityException branches in the factories and
        /// Save cannot fire while these stay unchanged.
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

        #region Factory Methods

        /// <summary>
        /// Goes to DataPortal_Create, which touches no database.
        /// </summary>
        public static TLBudgetStatus NewTLBudgetStatus()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLBudgetStatus"));
            return DataPortal.Create<TLBudgetStatus>();
        }

        /// <summary>
        /// Goes to DataPortal_Fetch(int), which throws through the data portal when no row has this
        /// ID.
        /// </summary>
        public static TLBudgetStatus Get(int budgetStatusID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLBudgetStatus"));
            return DataPortal.Fetch<TLBudgetStatus>(budgetStatusID);
        }

        /// <summary>
        /// Obsolete with error set to true, so any call to this method fails to compile; deletion
        /// instead reaches DataPortal_DeleteSelf when a deleted object is saved.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int budgetStatusID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLBudgetStatus"));
            DataPortal.Delete<TLBudgetStatus>(new SingleCriteria<TLBudgetStatus, int>(budgetStatusID));
        }

        /// <summary>
        /// Saves the DataPortal_XYZ (Insert, Update, or DeleteSelf).
        /// </summary>
        /// <returns>A new object containing the saved values.</returns>
        public new TLBudgetStatus Save()
        {
            // The checks run in this order, and the edit check applies to every save, so new and
            // deleted objects must also pass CanEditObject.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLBudgetStatus"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLBudgetStatus"));
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLBudgetStatus"));
            // Callers must keep the instance this returns and not the one they called Save on.
            return base.Save();
        }

        [RunLocal()]
        protected override void DataPortal_Create()
        {
            // Marked RunLocal, so it runs on the calling side; it only runs the object rules and
            // reads no data.
            CheckObjectRules();
        }

        private void DataPortal_Fetch(int criteria)
        {
            // Runs the Get procedure with only the ID parameter and reads just the first row; a
            // missing row throws DataPortalException rather than returning an empty object.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLBudgetStatusGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetStatusID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLBudgetStatusGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Shared by DataPortal_Fetch and the reader constructor. The Original* snapshots are
        /// copied from the values just loaded, and the checksum is taken last so that it is
        /// computed after every field is loaded.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(BudgetStatusIDProperty, dr.GetInt32("BudgetStatusID"));
            LoadProperty(BudgetStatusProperty, dr.GetString("BudgetStatus"));
            LoadProperty(BudgetStatusDescProperty, dr.GetString("BudgetStatusDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(OriginalBudgetStatusProperty, ReadProperty(BudgetStatusProperty));
            LoadProperty(OriginalBudgetStatusDescProperty, ReadProperty(BudgetStatusDescProperty));
            LoadProperty(_Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// The TransactionScope puts the duplicate lookups and the insert in one transaction, so an
        /// exception from either leaves nothing committed.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // attempt insert if not already exist
                this.CheckInsert(BudgetStatus, BudgetStatusDesc);

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLBudgetStatusInsert"))
                {
                    SetParameters(ctx, cmd);
                    // The new ID comes back through this output parameter and is loaded into the
                    // getter-only ID property after the procedure runs.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_BudgetStatusID", DbType.Int32));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLBudgetStatusNew, this);
                    LoadProperty(BudgetStatusIDProperty, (int)cmd.Parameters["@p_BudgetStatusID"].Value);
                    // Refreshing the snapshots and checksum makes the object match the row just
                    // written, as Fetch would after a read.
                    LoadProperty(OriginalBudgetStatusProperty, ReadProperty(BudgetStatusProperty));
                    LoadProperty(OriginalBudgetStatusDescProperty, ReadProperty(BudgetStatusDescProperty));
                    LoadProperty(_Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Adds the three editable values used by both insert and update. Callers add the ID
        /// themselves, as an output for insert and as an input for update, which is why it is left
        /// out here.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // do not pass ID as a param
            cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetStatus", ReadProperty(BudgetStatusProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetStatusDesc", ReadProperty(BudgetStatusDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The order matters: CheckConcurrency throws if the row is gone or its checksum
                // differs, CheckUpdate then rejects a code or description already in use, and only
                // after both does the update run, all inside one TransactionScope.
                CheckConcurrency(ReadProperty(BudgetStatusIDProperty));
                CheckUpdate(ReadProperty(BudgetStatusProperty),
                            ReadProperty(BudgetStatusDescProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLBudgetStatusUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetStatusID", ReadProperty(BudgetStatusIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLBudgetStatusUpdate, this);
                    // The snapshots and checksum are refreshed after the write, so a later save's
                    // CheckConcurrency and CheckUpdate start from the values just stored.
                    LoadProperty(OriginalBudgetStatusProperty, ReadProperty(BudgetStatusProperty));
                    LoadProperty(OriginalBudgetStatusDescProperty, ReadProperty(BudgetStatusDescProperty));
                    LoadProperty(_Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deletes by the object's own current ID through the same path as the criteria-based
            // delete.
            DataPortal_Delete(ReadProperty(BudgetStatusIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check runs first, so deleting a row that was changed or removed
                // after it was loaded throws instead of deleting.
                CheckConcurrency(criteria);

                // Refuses the delete while ForeignKeyInfoList reports any reference to this
                // BudgetStatusID, so the delete procedure runs only for rows with a count of zero.
                if (ForeignKeyInfoList.GetForeignKeyCount("BudgetStatusID", BudgetStatusID) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLBudgetStatusDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetStatusID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLBudgetStatusDelete, this);
                }
            }
        }

        #endregion

        #region Data Access Methods

        /// <summary>
        /// Runs the Get procedure at most twice: first with only the code, then, if that returned
        /// nothing, with the description added and the code parameter's value set to null. A
        /// non-null ExecuteScalar result from either call counts as a match and throws EntityExist.
        /// If the first call returns a value, the second call is skipped.
        /// </summary>
        private void CheckInsert(string budgetStatus, string budgetStatusDesc)
        {
            bool entityExist = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLBudgetStatusGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetStatus", budgetStatus));
                    entityExist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    if (entityExist.Equals(false))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetStatusDesc", budgetStatusDesc));
                        cmd.Parameters["@p_BudgetStatus"].Value = null;
                        entityExist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                }
            }

            if (entityExist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Loads the stored row into a separate instance through the reader constructor, which
        /// computes that row's checksum the same way Fetch did for this object. No row throws
        /// EntityNotExist, and a Crc32 that differs from this object's stored one throws
        /// ConcurrencyException, for example when another save changed the row after this object
        /// was loaded.
        /// </summary>
        private void CheckConcurrency(int budgetStatusID)
        {
            TLBudgetStatus budgetStatus = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLBudgetStatusGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetStatusID", budgetStatusID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            budgetStatus = new TLBudgetStatus(dr);
                    }
                }
            }
            if (object.Equals(budgetStatus, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLBudgetStatus"), this);

            if (ReadProperty(_Crc32Property).Equals(budgetStatus.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLBudgetStatus"), this);
        }

        /// <summary>
        /// Compares the Original* snapshots with the new values through Function.GetChangeState. It
        /// returns early on NoChange, so saving with an unchanged code and description runs no
        /// lookups. ParamOneOnly looks up the code alone, ParamTwoOnly the description alone, and
        /// any other state runs both lookups in the same order as CheckInsert; a match on any
        /// lookup throws EntityExist.
        /// </summary>
        private void CheckUpdate(string budgetStatus, string budgetStatusDesc)
        {
            bool entityExist = false;

            ChangeState changeState = Function.GetChangeState(this.ReadProperty(OriginalBudgetStatusProperty),
                                                               budgetStatus,
                                                               this.ReadProperty(OriginalBudgetStatusDescProperty),
                                                               budgetStatusDesc);

            if (changeState.Equals(ChangeState.NoChange))
                return;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLBudgetStatusGet"))
                {
                    if (changeState.Equals(ChangeState.ParamOneOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetStatus", budgetStatus));
                        entityExist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                    else if (changeState.Equals(ChangeState.ParamTwoOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetStatusDesc", budgetStatusDesc));
                        entityExist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                    else
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetStatus", budgetStatus));
                        entityExist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                        if (entityExist.Equals(false))
                        {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetStatusDesc", budgetStatusDesc));
                            // Clearing the code's value lets the second run of the same command
                            // use the description parameter alone.
                            cmd.Parameters["@p_BudgetStatus"].Value = null;
                            entityExist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                        }
                    }
                }
            }

            if (entityExist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        #endregion
    }
}
