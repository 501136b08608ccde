namespace FASTER.Application.TableLookup
{
    using System;
    using System.Security;
    using System.Data;
    using System.Data.SqlClient;
    using System.IO;
    using Csla;
    using Csla.Data;
    using FASTER.Application.Common;
    using FASTER.Application.Security;

    /// <summary>
    /// TLLaborRate (editable root object).
    /// </summary>
    [Serializable]
    public class TLLaborRate : BusinessBase<TLLaborRate>
    {
        #region Variables and Properties

        #region Properties

        #region LaborRateID

        /// <summary>
        /// Maintains metadata about <see cref="LaborRateID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> LaborRateIDProperty = RegisterProperty<int>(typeof(TLLaborRate), new PropertyInfo<int>("LaborRateID", "Labor Rate ID"));

        /// <summary>
        /// Gets the Labor Rate ID.
        /// </summary>
        /// <value>The LaborRateID.</value>
        public int LaborRateID
        {
            get { return GetProperty(LaborRateIDProperty); }
        }

        #endregion

        #region LaborRateDesc

        /// <summary>
        /// Maintains metadata about <see cref="LaborRateDesc"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> LaborRateDescProperty = RegisterProperty<string>(typeof(TLLaborRate), new PropertyInfo<string>("LaborRateDesc", "Labor Rate Description"));

        /// <summary>
        /// Gets or sets the Labor Rate Desc.
        /// </summary>
        /// <value>The LaborRateDesc.</value>
        public string LaborRateDesc
        {
            get { return GetProperty(LaborRateDescProperty); }
            set { SetProperty(LaborRateDescProperty, value); }
        }

        #endregion

        #region StandardRate

        /// <summary>
        /// Maintains metadata about <see cref="StandardRate"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> StandardRateProperty = RegisterProperty<decimal>(typeof(TLLaborRate), new PropertyInfo<decimal>("StandardRate", "Standard Rate"));

        /// <summary>
        /// Gets or sets the Standard Rate.
        /// </summary>
        /// <value>The StandardRate.</value>
        public decimal StandardRate
        {
            get { return GetProperty(StandardRateProperty); }
            set { SetProperty(StandardRateProperty, value); }
        }

        #endregion

        #region IndirectRate

        /// <summary>
        /// Maintains metadata about <see cref="IndirectRate"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> IndirectRateProperty = RegisterProperty<decimal>(typeof(TLLaborRate), new PropertyInfo<decimal>("IndirectRate", "Indirect Rate"));

        /// <summary>
        /// Gets or sets the Indirect Rate.
        /// </summary>
        /// <value>The IndirectRate.</value>
        public decimal IndirectRate
        {
            get { return GetProperty(IndirectRateProperty); }
            set { SetProperty(IndirectRateProperty, value); }
        }

        #endregion

        #region OvertimeMultiplier

        /// <summary>
        /// Maintains metadata about <see cref="OvertimeMultiplier"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> OvertimeMultiplierProperty = RegisterProperty<decimal>(typeof(TLLaborRate), new PropertyInfo<decimal>("OvertimeMultiplier", "Overtime Multiplier"));

        /// <summary>
        /// Gets or sets the Overtime Multiplier.
        /// </summary>
        /// <value>The OvertimeMultiplier.</value>
        public decimal OvertimeMultiplier
        {
            get { return GetProperty(OvertimeMultiplierProperty); }
            set { SetProperty(OvertimeMultiplierProperty, value); }
        }

        #endregion

        #region IsObsolete

        /// <summary>
        /// Maintains metadata about <see cref="IsObsolete"/> property.
        /// </summary>
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLLaborRate), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

        /// <summary>
        /// Gets or sets the Is Obsolete.
        /// </summary>
        /// <value>The IsObsolete.</value>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        #endregion

        #region Crc32

        /// <summary>
        /// Maintains metadata about <see cref="Crc32"/> property.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLLaborRate), new PropertyInfo<uint>("Crc32", "Checksum"));

        /// <summary>
        /// Gets the Checksum.
        /// </summary>
        /// <value>The Crc32 value.</value>
        public uint Crc32
        {
            // The checksum is excluded from undo so that cancelling edits does not restore a stale
            // value that would then fail the concurrency check.
            get { return GetProperty(Crc32Property); }
        }
        #endregion

        #region OriginalLaborRateDesc
        /// <summary>
        /// Maintains metadata about <see cref="OriginalLaborRateDesc"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalLaborRateDescProperty = RegisterProperty<string>(typeof(TLLaborRate), new PropertyInfo<string>("OriginalLaborRateDesc", "Original Labor Rate Description"));

        /// <summary>
        /// Gets the Original Labor Rate Description.
        /// </summary>
        /// <value>The Original Labor Rate Description.</value>
        public string OriginalLaborRateDesc
        {
            // Snapshot of the description as last loaded from the database; it is never changed by
            // the setter, so it marks what the stored row held.
            get { return GetProperty(OriginalLaborRateDescProperty); }
        }
        #endregion
        #region OriginalStandardRate
        /// <summary>
        /// Maintains metadata about <see cref="OriginalStandardRate"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> OriginalStandardRateProperty = RegisterProperty<decimal>(typeof(TLLaborRate), new PropertyInfo<decimal>("OriginalStandardRate", "Original Standard Rate"));

        /// <summary>
        /// Gets the Original Standard Rate.
        /// </summary>
        /// <value>The Original Standard Rate.</value>
        public decimal OriginalStandardRate
        {
            // Snapshot of the standard rate as last loaded; together with the original description
            // it tells which of the two values an edit changed.
            get { return GetProperty(OriginalStandardRateProperty); }
        }
        #endregion

        #endregion
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TLLaborRate"/> class.
        /// </summary>
        /// <remarks> Do not use to create a Csla object. Use factory methods instead.</remarks>
        private TLLaborRate()
        {
            // Prevent direct creation
        }

        /// <summary>
        /// Builds an instance straight from a reader row, used to load the current stored copy for
        /// the concurrency comparison.
        /// </summary>
        internal TLLaborRate(NullableDataReader rdr)
        {
            // Marked old before loading so the instance counts as an existing record, not a new
            // one.
            MarkOld();
            // get its data
            Fetch(rdr);
        }
        #endregion

        #region Methods
       
        #region Validation Rules

        /// <summary>
        /// Adds the object validation rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // The description is required and limited to 60 characters; the decimal limits below
            // keep every rate at zero or more.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(LaborRateDescProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(LaborRateDescProperty, 60));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<Decimal>(StandardRateProperty, 0));
            // Standard and indirect rates are capped at 9999999.9999 and the overtime multiplier
            // at 99.9999, so each value keeps at most four decimal places within its range.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<Decimal>(StandardRateProperty, 9999999.9999M));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<Decimal>(OvertimeMultiplierProperty, 0));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<Decimal>(OvertimeMultiplierProperty, 99.9999M));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<Decimal>(IndirectRateProperty, 0));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<Decimal>(IndirectRateProperty, 9999999.9999M));
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// The permission checks always return true, so the security exceptions in the factory
        /// methods are never thrown.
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

        /// <summary>
        /// Determines whether this instance can edit the object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can edit object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="TLLaborRate"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="TLLaborRate"/> object.</returns>
        public static TLLaborRate NewTLLaborRate()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLLaborRate"));
            return DataPortal.Create<TLLaborRate>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLLaborRate"/> object, based on given parameters.
        /// </summary>
        /// <param name="laborRateID">The _LaborRateID parameter of the TLLaborRate to fetch.</param>
        /// <returns>A reference to the fetched <see cref="TLLaborRate"/> object.</returns>
        /// <exception cref="System.Security.SecurityException">Thrown if the user does not have permission to perform this operation.</exception>
        public static TLLaborRate Get(Int32 laborRateID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLLaborRate"));
            return DataPortal.Fetch<TLLaborRate>(laborRateID);
        }
        
        
        /// <summary>
        /// Factory method. Deletes a <see cref="TLLaborRate"/> object, based on given parameters.
        /// </summary>
        /// <param name="laborRateID">The _LaborRateID parameter of the TLLaborRate to delete.</param>
        /// <exception cref="System.Security.SecurityException">Thrown when the user does not have permission to perform this operation.</exception>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int laborRateID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLLaborRate"));
            DataPortal.Delete<TLLaborRate>(new SingleCriteria<TLLaborRate, int>(laborRateID));
        }

        /// <summary>
        /// Factory method. Saves a copy of the <see cref="TLLaborRate"/> object.
        /// </summary>
        /// <returns>A reference to the saved <see cref="TLLaborRate"/> object.</returns>
        public TLLaborRate Save()
        {
            // Deleted objects are checked first, then new ones, and every save also needs edit
            // permission.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLLaborRate"));
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLLaborRate"));
            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLLaborRate"));
            return base.Save();
        }
        #endregion

        #region Server-Side Code - DataPortal Methods

        #region DataPortal_Create

        /// <summary>
        /// Called when [create].
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Runs locally with no database call, so a new object starts with its rules evaluated
            // and a missing description already reported as broken.
            CheckObjectRules();
        }
        #endregion

        #region DataPortal_Fetch

        /// <summary>
        /// Loads a <see cref="TLLaborRate"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The LaborRateID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // Fetching by ID throws when no row comes back instead of returning an empty object.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborRateGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_LaborRateID", criteria));

                using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    if (rdr.Read())
                    {
                        Fetch(rdr);
                    }
                    else
                    {
                        throw new DataPortalException(ExceptionResources.TLLaborRateGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="TLLaborRate"/> object from the database.
        /// </summary>
        /// <param name="rdr"></param>
        private void Fetch(NullableDataReader rdr)
        {
            
            LoadProperty(LaborRateIDProperty, rdr.GetInt32("LaborRateID"));
            LoadProperty(LaborRateDescProperty, rdr.GetString("LaborRateDesc"));
            LoadProperty(StandardRateProperty, rdr.GetDecimal("StandardRate"));
            LoadProperty(IndirectRateProperty, rdr.GetDecimal("IndirectRate"));
            LoadProperty(OvertimeMultiplierProperty, rdr.GetDecimal("OvertimeMultiplier"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            // The original description and standard rate are copied from the fresh values so that
            // later comparisons measure changes made since this load.
            LoadProperty(OriginalLaborRateDescProperty, ReadProperty(LaborRateDescProperty));
            LoadProperty(OriginalStandardRateProperty, ReadProperty(StandardRateProperty));
            // The checksum is taken after every field is loaded; computing it earlier would cover
            // incomplete data and never match the stored row.
            LoadProperty(Crc32Property, Function.GetChecksum(base.FieldManager));

        }
        #endregion

        #region DataPortal_Insert

        /// <summary>
        /// Inserts a new <see cref="TLLaborRate"/> object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // The duplicate description check runs before the insert, inside the same transaction
            // scope.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckInsert(LaborRateDesc);

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborRateInsert"))
                {
                    SetParameters(ctx, cmd);
                    // The new ID comes back through an output parameter and is loaded only after
                    // the row count check passes.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_LaborRateID", DbType.Int32));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLLaborRateNew, this);
                    
                    LoadProperty(LaborRateIDProperty, (int)cmd.Parameters["@p_LaborRateID"].Value);
                    LoadProperty(OriginalLaborRateDescProperty, ReadProperty(LaborRateDescProperty));
                    LoadProperty(OriginalStandardRateProperty, ReadProperty(StandardRateProperty));
                    // The checksum is recalculated from the saved fields so that a later update or
                    // delete compares against what was just written.
                    LoadProperty(Crc32Property, Function.GetChecksum(base.FieldManager));
                }
            }
        }
        #endregion

        #region DataPortal_Update

        /// <summary>
        /// Updates in the database all changes made to the <see cref="TLLaborRate"/> object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // A missing row or a checksum that differs from the stored row's stops the update
            // before anything is written.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // check concurrency, then, as on insert, that a changed description is not used by
                // another row
                CheckConcurrency(this.ReadProperty(LaborRateIDProperty));
                if (Function.GetChangeState(ReadProperty(OriginalLaborRateDescProperty), ReadProperty(LaborRateDescProperty)).Equals(ChangeState.Change))
                    CheckInsert(ReadProperty(LaborRateDescProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborRateUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_LaborRateID", ReadProperty(LaborRateIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLLaborRateUpdate, this);
                    LoadProperty(OriginalLaborRateDescProperty, ReadProperty(LaborRateDescProperty));
                    LoadProperty(OriginalStandardRateProperty, ReadProperty(StandardRateProperty));
                    
                    // The checksum is refreshed after a successful update so that a second save
                    // from this same instance still passes the concurrency check.
                    LoadProperty(Crc32Property, Function.GetChecksum(base.FieldManager));
                }
            }
        }

        /// <summary>
        /// Sets the parameters for Inserts and Updates.
        /// </summary>
        /// <param name="ctx">The Connection Manager.</param>
        /// <param name="cmd">The Command to execute.</param>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // Insert and update send the same five value parameters; update adds only the ID.
            cmd.Parameters.Add(ctx.CreateParameter("@p_LaborRateDesc", ReadProperty(LaborRateDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_StandardRate", ReadProperty(StandardRateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IndirectRate", ReadProperty(IndirectRateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OvertimeMultiplier", ReadProperty(OvertimeMultiplierProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }
        #endregion

        #region DataPortal_DeleteSelf
        /// <summary>
        /// Called when [delete self].
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deleting self uses the ID of this instance, so it takes the same concurrency and
            // usage checks as deleting by ID.
            DataPortal_Delete(ReadProperty(LaborRateIDProperty));
        }

        /// <summary>
        /// Called when [delete].
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Concurrency is checked first, so deleting a row someone else changed fails
                // before usage is counted.
                CheckConcurrency(criteria);

                // Deletion is refused while any record still refers to this labor rate ID.
                if (ForeignKeyInfoList.GetForeignKeyCount("LaborRateID", LaborRateID) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborRateDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_LaborRateID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLLaborRateDelete, this);
                }
            }
        }
        #endregion

        #region Check methods that are defined for this class
        /// <summary>
        /// Checks the TLLaborRate record that will be inserted.
        /// </summary>
        /// <param name="laborRateDesc">The criteria.</param>
        private void CheckInsert(string laborRateDesc)
        {
            // Any result at all from a lookup by description counts as a duplicate.
            bool entityExists = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborRateGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_LaborRateDesc", laborRateDesc));

                entityExists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
            }

            if (entityExists)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Checks the TLLaborRate record that will be updated.
        /// </summary>
        /// <param name="laborRateDesc">The criteria.</param>
        /// <param name="standardRate">The criteria.</param>
        private void CheckUpdate(string laborRateDesc, decimal standardRate)
        {
            // Only a changed description or standard rate triggers a duplicate lookup; with no
            // change the method returns without querying.
            bool entityExists = false;
            ChangeState state = Function.GetChangeState(
                ReadProperty(OriginalLaborRateDescProperty), laborRateDesc,
                ReadProperty(OriginalStandardRateProperty), standardRate);

            if (state.Equals(ChangeState.NoChange)) return;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborRateGet"))
            {
                // Exactly one of the two values changed, so only that one is looked up.
                if (state.Equals(ChangeState.ParamOneOnly))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_LaborRateDesc", laborRateDesc));

                    entityExists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    
                }
                else if (state.Equals(ChangeState.ParamTwoOnly))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_StandardRate", standardRate));

                    entityExists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
                else // All params.Equals(true)
                {
                    // When both changed the description is looked up first, and the standard rate
                    // only if no match turned up.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_LaborRateDesc", laborRateDesc));

                    entityExists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);

                    if (entityExists.Equals(false))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_StandardRate", standardRate));
                        // The description parameter is cleared so the second lookup searches by
                        // standard rate alone.
                        cmd.Parameters["@p_LaborRateDesc"].Value = null;

                        entityExists = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                }
            }

            if (entityExists)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Checks the TLLaborRate record's concurrency.
        /// </summary>
        /// <param name="laborRateID">The criteria.</param>
        private void CheckConcurrency(int laborRateID)
        {
            // Loads the stored row as a separate instance and compares its checksum to the one
            // held here; any change by another user since this load produces a different checksum.
            TLLaborRate tlLaborRate = null;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLLaborRateGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_LaborRateID", laborRateID));

                using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    if (rdr.Read())
                    {
                        tlLaborRate = new TLLaborRate(rdr);
                    }
                }
            }

            // A row that no longer exists is reported separately from one that was changed.
            if (object.Equals(tlLaborRate, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLLaborRate"), this);
            }
            else if (ReadProperty(Crc32Property).Equals(tlLaborRate.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLLaborRate"), this);
            }
        }
        #endregion

        #endregion

        #region IIdentity Implementation
        /// <summary>
        /// Equality and identity are based on the database ID; new unsaved objects all share the
        /// default ID of zero.
        /// </summary>
        protected override object GetIdValue()
        {
            return LaborRateID;
        }
        #endregion

        #endregion
        
    }
}
