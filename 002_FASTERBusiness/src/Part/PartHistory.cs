/*
 * Represents one monthly inventory history row for a part as a CSLA editable business object,
 * loaded and saved through stored procedures in the Inventory schema. Fetch fills each field from
 * a data reader and derives EndOfPeriodQty from the eight movement quantities. It then copies the
 * part, year and month key into the Original fields and takes a checksum of the loaded fields.
 * Insert and update send one shared parameter set and reject a key that already has a row. After
 * writing, they refresh the derived quantity, the key copy and the checksum. Update and delete
 * first re-read the stored row and refuse to proceed when its checksum differs from the one held
 * here.
 */
using System;
using System.Data;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;

namespace FASTER.Business.Part
{
    /// <summary>
    /// The database row is identified by PartHistoryID. PartID, Year and Month together form a
    /// second key, and CheckInsert throws rather than create a second row for the same combination.
    /// </summary>
    [Serializable]
    public class PartHistory : BusinessBase<PartHistory>
    {
        #region Business Properties

        /// <summary>Maintains metadata about <see cref="PartHistoryID"/> property.</summary>
        private static readonly PropertyInfo<int> PartHistoryIDProperty = RegisterProperty<int>(c => c.PartHistoryID);
        /// <summary>Maintains metadata about <see cref="PartID"/> property.</summary>
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(c => c.PartID);
        /// <summary>Maintains metadata about <see cref="Year"/> property.</summary>
        private static readonly PropertyInfo<int> YearProperty = RegisterProperty<int>(c => c.Year);
        /// <summary>Maintains metadata about <see cref="Month"/> property.</summary>
        private static readonly PropertyInfo<int> MonthProperty = RegisterProperty<int>(c => c.Month);

        /// <summary>
        /// Has no setter. Only Fetch and DataPortal_Insert load it; the insert takes it from the
        /// stored procedure's output parameter.
        /// </summary>
        public int PartHistoryID
        {
            get { return GetProperty(PartHistoryIDProperty); }
        }

        /// <summary>
        /// PartID, Year and Month make up the key that CheckUpdate compares against the Original
        /// copies. A change to any of them makes the next update run the duplicate check.
        /// </summary>
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
            set { SetProperty(PartIDProperty, value); }
        }

        public int Year
        {
            get { return GetProperty(YearProperty); }
            set { SetProperty(YearProperty, value); }
        }

        /// <summary>
        /// Month is stored as a plain int; no range check on it appears here.
        /// </summary>
        public int Month
        {
            get { return GetProperty(MonthProperty); }
            set { SetProperty(MonthProperty, value); }
        }

        /// <summary>Maintains metadata about <see cref="Issued"/> property.</summary>
        private static readonly PropertyInfo<decimal?> IssuedProperty = RegisterProperty<decimal?>(c => c.Issued);
        /// <summary>Maintains metadata about <see cref="IssuedReturn"/> property.</summary>
        private static readonly PropertyInfo<decimal?> IssuedReturnProperty = RegisterProperty<decimal?>(c => c.IssuedReturn);
        /// <summary>Maintains metadata about <see cref="Received"/> property.</summary>
        private static readonly PropertyInfo<decimal?> ReceivedProperty = RegisterProperty<decimal?>(c => c.Received);
        /// <summary>Maintains metadata about <see cref="ReceivedReturn"/> property.</summary>
        private static readonly PropertyInfo<decimal?> ReceivedReturnProperty = RegisterProperty<decimal?>(c => c.ReceivedReturn);
        /// <summary>Maintains metadata about <see cref="TransferIn"/> property.</summary>
        private static readonly PropertyInfo<decimal?> TransferInProperty = RegisterProperty<decimal?>(c => c.TransferIn);
        /// <summary>Maintains metadata about <see cref="TransferOut"/> property.</summary>
        private static readonly PropertyInfo<decimal?> TransferOutProperty = RegisterProperty<decimal?>(c => c.TransferOut);
        /// <summary>Maintains metadata about <see cref="AdjustUp"/> property.</summary>
        private static readonly PropertyInfo<decimal?> AdjustUpProperty = RegisterProperty<decimal?>(c => c.AdjustUp);
        /// <summary>Maintains metadata about <see cref="AdjustDown"/> property.</summary>
        private static readonly PropertyInfo<decimal?> AdjustDownProperty = RegisterProperty<decimal?>(c => c.AdjustDown);
        /// <summary>Maintains metadata about <see cref="EndOfPeriodQty"/> property.</summary>
        private static readonly PropertyInfo<decimal?> EndOfPeriodQtyProperty = RegisterProperty<decimal?>(c => c.EndOfPeriodQty);
        /// <summary>Maintains metadata about <see cref="UnitCost"/> property.</summary>
        private static readonly PropertyInfo<decimal?> UnitCostProperty = RegisterProperty<decimal?>(c => c.UnitCost);
        /// <summary>Maintains metadata about <see cref="TaxCost"/> property.</summary>
        private static readonly PropertyInfo<decimal?> TaxCostProperty = RegisterProperty<decimal?>(c => c.TaxCost);
        /// <summary>Maintains metadata about <see cref="ShippingCost"/> property.</summary>
        private static readonly PropertyInfo<decimal?> ShippingCostProperty = RegisterProperty<decimal?>(c => c.ShippingCost);
        /// <summary>Maintains metadata about <see cref="ExtendedCost"/> property.</summary>
        private static readonly PropertyInfo<decimal?> ExtendedCostProperty = RegisterProperty<decimal?>(c => c.ExtendedCost);

        public decimal? Issued
        {
            get { return GetProperty(IssuedProperty); }
            set { SetProperty(IssuedProperty, value); }
        }

        public decimal? IssuedReturn
        {
            get { return GetProperty(IssuedReturnProperty); }
            set { SetProperty(IssuedReturnProperty, value); }
        }

        public decimal? Received
        {
            get { return GetProperty(ReceivedProperty); }
            set { SetProperty(ReceivedProperty, value); }
        }

        public decimal? ReceivedReturn
        {
            get { return GetProperty(ReceivedReturnProperty); }
            set { SetProperty(ReceivedReturnProperty, value); }
        }

        public decimal? TransferIn
        {
            get { return GetProperty(TransferInProperty); }
            set { SetProperty(TransferInProperty, value); }
        }

        public decimal? TransferOut
        {
            get { return GetProperty(TransferOutProperty); }
            set { SetProperty(TransferOutProperty, value); }
        }

        public decimal? AdjustUp
        {
            get { return GetProperty(AdjustUpProperty); }
            set { SetProperty(AdjustUpProperty, value); }
        }

        public decimal? AdjustDown
        {
            get { return GetProperty(AdjustDownProperty); }
            set { SetProperty(AdjustDownProperty, value); }
        }

        /// <summary>
        /// Fetch, DataPortal_Insert and DataPortal_Update all overwrite this with
        /// GetEndOfPeriodQty, and SetParameters does not send it. A value assigned through this
        /// setter is therefore never saved and is replaced on the next save.
        /// </summary>
        public decimal? EndOfPeriodQty
        {
            get { return GetProperty(EndOfPeriodQtyProperty); }
            set { SetProperty(EndOfPeriodQtyProperty, value); }
        }

        public decimal? UnitCost
        {
            get { return GetProperty(UnitCostProperty); }
            set { SetProperty(UnitCostProperty, value); }
        }

        public decimal? TaxCost
        {
            get { return GetProperty(TaxCostProperty); }
            set { SetProperty(TaxCostProperty, value); }
        }

        public decimal? ShippingCost
        {
            get { return GetProperty(ShippingCostProperty); }
            set { SetProperty(ShippingCostProperty, value); }
        }

        public decimal? ExtendedCost
        {
            get { return GetProperty(ExtendedCostProperty); }
            set { SetProperty(ExtendedCostProperty, value); }
        }
        /// <summary>Maintains metadata about <see cref="OriginalPartID"/> property.</summary>
        private static readonly PropertyInfo<int> OriginalPartIDProperty = RegisterProperty<int>(c => c.OriginalPartID);
        /// <summary>Maintains metadata about <see cref="OriginalYear"/> property.</summary>
        private static readonly PropertyInfo<int> OriginalYearProperty = RegisterProperty<int>(c => c.OriginalYear);
        /// <summary>Maintains metadata about <see cref="OriginalMonth"/> property.</summary>
        private static readonly PropertyInfo<int> OriginalMonthProperty = RegisterProperty<int>(c => c.OriginalMonth);
        /// <summary>Maintains metadata about <see cref="IsBeingMerged"/> property.</summary>
        public static readonly PropertyInfo<bool> IsBeingMergedProperty = RegisterProperty<bool>(c => c.IsBeingMerged);
        /// <summary>Maintains metadata about <see cref="Crc32"/> property.</summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        /// <summary>Maintains metadata about <see cref="PartPriceAdjustmentQty"/> property.</summary>
        public static readonly PropertyInfo<decimal?> PartPriceAdjustmentQtyProperty = RegisterProperty<decimal?>(c => c.PartPriceAdjustmentQty);
        
        /// <summary>
        /// OriginalPartID, OriginalYear and OriginalMonth copy the key as it stood at the last
        /// fetch or save, so CheckUpdate can tell whether the key was edited since. They are
        /// read-only, and on an object from NewPartHistory they stay at 0.
        /// </summary>
        public int OriginalPartID
        {
            get { return GetProperty(OriginalPartIDProperty); }
        }

        public int OriginalYear
        {
            get { return GetProperty(OriginalYearProperty); }
        }

        public int OriginalMonth
        {
            get { return GetProperty(OriginalMonthProperty); }
        }

        /// <summary>
        /// The data access methods below neither load nor send this flag; it lives only on the
        /// object.
        /// </summary>
        public bool IsBeingMerged
        {
            get { return GetProperty(IsBeingMergedProperty); }
            set { SetProperty(IsBeingMergedProperty, value); }
        }

        /// <summary>
        /// Holds the checksum of the field manager, taken as the last step of Fetch,
        /// DataPortal_Insert and DataPortal_Update. CheckConcurrency compares it with the checksum
        /// of a freshly fetched copy of the same row.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// Both Fetch and SetParameters reach this value through the property inside
        /// BypassPropertyChecks, not through LoadProperty and ReadProperty.
        /// </summary>
        public decimal? PartPriceAdjustmentQty
        {
            get { return GetProperty(PartPriceAdjustmentQtyProperty); }
            set { SetProperty(PartPriceAdjustmentQtyProperty, value); }
        }
        #endregion

        #region Business Methods

        /// <summary>
        /// Creation goes through the static factories and the data portal, which can call this
        /// private constructor.
        /// </summary>
        private PartHistory() { /* Require use of factory methods */ }

        /// <summary>
        /// Builds a child copy straight from an open reader. CheckConcurrency uses it that way.
        /// MarkOld flags the object as already stored, so a later save runs the update path rather
        /// than the insert path.
        /// </summary>
        internal PartHistory(NullableDataReader dr)
        {
            MarkOld();
            Fetch(dr);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Always returns true. The SecurityException branches in both Get overloads are therefore
        /// never taken with this code.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// The data portal runs DataPortal_Create, so the new object has default field values:
        /// zeros for the ints and null for the quantities and costs.
        /// </summary>
        public static PartHistory NewPartHistory()
        {
            return DataPortal.Create<PartHistory>();
        }

        /// <summary>
        /// Routes to DataPortal_Fetch(int). It throws a DataPortalException when no row has this
        /// ID.
        /// </summary>
        public static PartHistory Get(int partHistoryID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartHistory"));

            return DataPortal.Fetch<PartHistory>(partHistoryID);
        }

        /// <summary>
        /// Wraps the key in a Criteria so the data portal picks the DataPortal_Fetch(Criteria)
        /// overload. It throws when no row matches the key.
        /// </summary>
        public static PartHistory Get(int partID, int year, int month)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartHistory"));

            return DataPortal.Fetch<PartHistory>(new Criteria(partID, year, month));
        }       
        
        /// <summary>
        /// Runs on the calling side without touching the database. It loads no defaults and only
        /// evaluates the object's rules.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        /// <summary>
        /// Passes only the ID to Inventory.PartHistoryGet and loads the first row returned. An
        /// empty result throws with the PartHistoryGet message.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = connManager.CreateCommand(CommandType.StoredProcedure, "Inventory.PartHistoryGet"))
            {
                cmd.Parameters.Add(connManager.CreateParameter("@p_PartHistoryID", criteria));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    if (dr.Read())
                        Fetch(dr);
                    else
                        throw new DataPortalException(ExceptionResources.PartHistoryGet, this);
            }
        }

        /// <summary>
        /// Calls the same stored procedure as the ID overload, but passes part, year and month. It
        /// runs inside a transaction scope with the shared timeout constant.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.TRANSACTION_TIMEOUT)]
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = connManager.CreateCommand(CommandType.StoredProcedure, "Inventory.PartHistoryGet"))
            {
                cmd.Parameters.Add(connManager.CreateParameter("@p_PartID", criteria.PartID));
                cmd.Parameters.Add(connManager.CreateParameter("@p_Year", criteria.Year));
                cmd.Parameters.Add(connManager.CreateParameter("@p_Month", criteria.Month));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    if (dr.Read())
                        Fetch(dr);
                    else
                        throw new DataPortalException(ExceptionResources.PartHistoryGet, this);
            }
        }

        /// <summary>
        /// Load order matters. The eight quantities must be in place before EndOfPeriodQty is
        /// derived, and the checksum must come last.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(PartHistoryIDProperty, dr.GetInt32("PartHistoryID"));
            LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
            LoadProperty(YearProperty, dr.GetInt32("Year"));
            LoadProperty(MonthProperty, dr.GetInt32("Month"));
            LoadProperty(IssuedProperty, dr.GetNullableDecimal("Issued"));
            LoadProperty(IssuedReturnProperty, dr.GetNullableDecimal("IssuedReturn"));
            LoadProperty(ReceivedProperty, dr.GetNullableDecimal("Received"));
            LoadProperty(ReceivedReturnProperty, dr.GetNullableDecimal("ReceivedReturn"));
            LoadProperty(TransferInProperty, dr.GetNullableDecimal("TransferIn"));
            LoadProperty(TransferOutProperty, dr.GetNullableDecimal("TransferOut"));
            LoadProperty(AdjustUpProperty, dr.GetNullableDecimal("AdjustUp"));
            LoadProperty(AdjustDownProperty, dr.GetNullableDecimal("AdjustDown"));
            // GetEndOfPeriodQty reads the movement fields through ReadProperty. Moving this line
            // above any of the loads before it would compute the total from default or stale
            // values.
            LoadProperty(EndOfPeriodQtyProperty, GetEndOfPeriodQty());    
            LoadProperty(UnitCostProperty, dr.GetNullableDecimal("UnitCost"));
            LoadProperty(TaxCostProperty, dr.GetNullableDecimal("TaxCost"));
            LoadProperty(ShippingCostProperty, dr.GetNullableDecimal("ShippingCost"));
            LoadProperty(ExtendedCostProperty, dr.GetNullableDecimal("ExtendedCost"));
            // These snapshot the key just loaded, so a later CheckUpdate sees no change unless the
            // caller edits PartID, Year or Month.
            LoadProperty(OriginalPartIDProperty, ReadProperty(PartIDProperty));
            LoadProperty(OriginalYearProperty, ReadProperty(YearProperty));
            LoadProperty(OriginalMonthProperty, ReadProperty(MonthProperty));
            using (BypassPropertyChecks)
            {
                // Set through the property inside BypassPropertyChecks rather than LoadProperty.
                PartPriceAdjustmentQty = dr.GetNullableDecimal("PartPriceAdjustmentQty");
            }           
            // Checksum of the field values as loaded. CheckConcurrency compares it against a fresh
            // read of the same row, so it must be taken after every other field is loaded.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
        #endregion

        #region Data Portal

        #region Insert

        /// <summary>
        /// Runs in a transaction scope. The steps are: duplicate check, insert, then read back the
        /// new ID and refresh the derived fields and the checksum.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs before the insert command is built, so a duplicate part, year and month
                // throws before anything is written.
                CheckInsert(ReadProperty(PartIDProperty), ReadProperty(YearProperty), ReadProperty(MonthProperty));
                using (CommandWrapper cmd = connManager.CreateCommand(CommandType.StoredProcedure, "Inventory.PartHistoryInsert"))
                {
                    SetParameters(connManager, cmd);
                    // The stored procedure returns the new key through this output parameter. It
                    // is added after SetParameters because SetParameters does not include the ID.
                    cmd.Parameters.Add(connManager.CreateOutParameter("@p_PartHistoryID", DbType.Int32));
                    // CheckRowsAffected is given the row count from the insert along with the
                    // PartHistoryNew message.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.PartHistoryNew, this);
                    LoadProperty(PartHistoryIDProperty, (int)cmd.Parameters["@p_PartHistoryID"].Value);
                    // After a successful insert, the derived quantity, the key snapshot and the
                    // checksum are reset from the values just sent. A following update then starts
                    // its concurrency and key checks from this saved state.
                    LoadProperty(EndOfPeriodQtyProperty, GetEndOfPeriodQty());
                    LoadProperty(OriginalPartIDProperty, ReadProperty(PartIDProperty));
                    LoadProperty(OriginalYearProperty, ReadProperty(YearProperty));
                    LoadProperty(OriginalMonthProperty, ReadProperty(MonthProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Supplies the parameters shared by insert and update. Each caller adds the ID itself: as
        /// an output for insert and as an input for update. EndOfPeriodQty is not sent.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", ReadProperty(PartIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Year", ReadProperty(YearProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Month", ReadProperty(MonthProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Issued", ReadProperty(IssuedProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IssuedReturn", ReadProperty(IssuedReturnProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Received", ReadProperty(ReceivedProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReceivedReturn", ReadProperty(ReceivedReturnProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransferIn", ReadProperty(TransferInProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransferOut", ReadProperty(TransferOutProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AdjustUp", ReadProperty(AdjustUpProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AdjustDown", ReadProperty(AdjustDownProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_UnitCost", ReadProperty(UnitCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TaxCost", ReadProperty(TaxCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ShippingCost", ReadProperty(ShippingCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ExtendedCost", ReadProperty(ExtendedCostProperty)));
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_PartPriceAdjustmentQty", PartPriceAdjustmentQty));
            } 
        }
        #endregion

        #region Update

        /// <summary>
        /// Runs in a transaction scope. It checks concurrency first, then the key, then updates and
        /// refreshes the derived fields. If either check throws, the update command never runs.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Re-reads the stored row by ID. It throws if the row is gone or if its checksum
                // no longer equals the Crc32 taken when this object was loaded or last saved.
                CheckConcurrency(ReadProperty(PartHistoryIDProperty));
                // Runs the duplicate-key check only when PartID, Year or Month differs from its
                // Original copy.
                CheckUpdate(ReadProperty(PartIDProperty), ReadProperty(YearProperty), ReadProperty(MonthProperty));
                using (CommandWrapper cmd = connManager.CreateCommand(CommandType.StoredProcedure, "Inventory.PartHistoryUpdate"))
                {
                    SetParameters(connManager, cmd);   
                    cmd.Parameters.Add(connManager.CreateParameter("@p_PartHistoryID", ReadProperty(PartHistoryIDProperty)));       
                    // Update and delete pass the current user's identity name as @p_ContextInfo;
                    // insert does not.
                    cmd.Parameters.Add(connManager.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.PartHistoryUpdate, this);
                    // The same refresh as after an insert. It makes the next save compare against
                    // the values just written rather than those first loaded.
                    LoadProperty(EndOfPeriodQtyProperty, GetEndOfPeriodQty());
                    LoadProperty(OriginalPartIDProperty, ReadProperty(PartIDProperty));
                    LoadProperty(OriginalYearProperty, ReadProperty(YearProperty));
                    LoadProperty(OriginalMonthProperty, ReadProperty(MonthProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Lets code in the same assembly run the update body directly on this object, without a
        /// DataPortal call.
        /// </summary>
        internal void Update()
        {
            DataPortal_Update();
        }
        #endregion

        #region Self Delete

        /// <summary>
        /// Logs the call, then deletes by this object's own PartHistoryID. The concurrency check
        /// inside therefore uses the Crc32 this object holds.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("PartHistory DataPortal_Delete", new string[0]);
            DataPortal_Delete(ReadProperty(PartHistoryIDProperty));
        }
        #endregion

        #region Delete

        /// <summary>
        /// Checks concurrency before deleting, so a row changed or removed since load throws
        /// instead of being deleted. The same transaction scope covers the check and the delete.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);
                using (CommandWrapper cmd = connManager.CreateCommand(CommandType.StoredProcedure, "Inventory.PartHistoryDelete"))
                {
                    cmd.Parameters.Add(connManager.CreateParameter("@p_PartHistoryID", criteria));
                    cmd.Parameters.Add(connManager.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.PartHistoryDelete, this);
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// ExecuteScalar gives the first column of the first row, or null when the procedure
        /// returns no rows. So this returns true when at least one row comes back for the key.
        /// </summary>
        internal static bool IsExist(int partID, int year, int month)
        {
            using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = connManager.CreateCommand(CommandType.StoredProcedure, "Inventory.PartHistoryGet"))
            {
                cmd.Parameters.Add(connManager.CreateParameter("@p_PartID", partID));
                cmd.Parameters.Add(connManager.CreateParameter("@p_Year", year));
                cmd.Parameters.Add(connManager.CreateParameter("@p_month", month));
                return !object.Equals(cmd.ExecuteScalar(), null);
            }
        }

        /// <summary>
        /// Throws EntityExist when Inventory.PartHistoryGet returns any row for the key. The
        /// connection and command are disposed before the throw.
        /// </summary>
        private void CheckInsert(int partID, int year, int month)
        {
            bool found = false;
            using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = connManager.CreateCommand(CommandType.StoredProcedure, "Inventory.PartHistoryGet"))
            {
                cmd.Parameters.Add(connManager.CreateParameter("@p_partID", partID));
                cmd.Parameters.Add(connManager.CreateParameter("@p_Year", year));
                cmd.Parameters.Add(connManager.CreateParameter("@p_Month", month));
                found = cmd.ExecuteScalar() != null ? true : false;
            }
            if (found)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// GetChangeState is called once with the original and current PartID and Year, and once
        /// with the original and current Month. Only when both calls return Unchanged is the
        /// duplicate check skipped.
        /// </summary>
        private void CheckUpdate(int partID, int year, int month)
        {
            ChangeState changePartID = Function.GetChangeState(ReadProperty(OriginalPartIDProperty), ReadProperty(PartIDProperty),
                                                                  ReadProperty(OriginalYearProperty), ReadProperty(YearProperty));


            ChangeState changeMonth = Function.GetChangeState(ReadProperty(OriginalMonthProperty), ReadProperty(MonthProperty));

            if (changePartID == ChangeState.Unchanged && changeMonth == ChangeState.Unchanged)
                return;

            // The key was edited, so moving this row onto a key that another row already holds
            // must be refused, just as a new insert would be.
            CheckInsert(partID, year, month);
        }

        /// <summary>
        /// Builds a fresh PartHistory from the stored row through the internal constructor. Its
        /// Fetch computes the checksum of the current database values, which is then compared with
        /// the one held here.
        /// </summary>
        private void CheckConcurrency(int partHistoryID)
        {
            PartHistory currentPartHistory = null;
            using (ZennotiaConnectionManager connManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = connManager.CreateCommand(CommandType.StoredProcedure, "Inventory.PartHistoryGet"))
            {
                cmd.Parameters.Add(connManager.CreateParameter("@p_partHistoryID", partHistoryID));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    if (dr.Read())
                        currentPartHistory = new PartHistory(dr);
            }
            // No row came back for this ID, meaning the record was deleted after it was loaded.
            if (object.Equals(currentPartHistory, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "PartHistory"), this);

            // Any difference in the checksum of loaded fields means the stored row differs from
            // the state this object was loaded or saved with.
            if (!(this.ReadProperty(Crc32Property).Equals(currentPartHistory.Crc32)))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "PartHistory"), this);
        }

        /// <summary>
        /// An immutable key carrying part, year and month through the data portal. It is marked
        /// Serializable so it can cross to the server side.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _partID;
            private readonly int _year;
            private readonly int _month;
            public int PartID
            {
                get { return _partID; }
            }
            public int Year
            {
                get { return _year; }
            }
            public int Month
            {
                get { return _month; }
            }

            public Criteria(int partID, int year, int month)
            {
                _partID = partID;
                _year = year;
                _month = month;
            }
        }

        /// <summary>
        /// A null movement counts as 0. Inflows are Received, IssuedReturn, TransferIn and
        /// AdjustUp; outflows are ReceivedReturn, Issued, TransferOut and AdjustDown. With no nulls
        /// left, the result is never null.
        /// </summary>
        private decimal? GetEndOfPeriodQty()
        {
            //The following formula is needed to get the correct EndOfPeriodQuantity. 

            decimal? rcv = this.ReadProperty(ReceivedProperty) != null ? this.ReadProperty(ReceivedProperty) : 0;
            decimal? iss = this.ReadProperty(IssuedProperty) != null ? this.ReadProperty(IssuedProperty) : 0;
            decimal? trI = this.ReadProperty(TransferInProperty) != null ? this.ReadProperty(TransferInProperty) : 0;
            decimal? adU = this.ReadProperty(AdjustUpProperty) != null ? this.ReadProperty(AdjustUpProperty) : 0;
            decimal? trO = this.ReadProperty(TransferOutProperty) != null ? this.ReadProperty(TransferOutProperty) : 0;
            decimal? rcvR = this.ReadProperty(ReceivedReturnProperty) != null ? this.ReadProperty(ReceivedReturnProperty) : 0;
            decimal? issR = this.ReadProperty(IssuedReturnProperty) != null ? this.ReadProperty(IssuedReturnProperty) : 0;
            decimal? adD = this.ReadProperty(AdjustDownProperty) != null ? this.ReadProperty(AdjustDownProperty) : 0;

            // Example: Received 10, IssuedReturn 2, TransferIn 3 and AdjustUp 1 give up = 16.
            decimal? up = rcv + issR + trI + adU;
            // Continuing the example, ReceivedReturn 1, Issued 4, TransferOut 2 and a null
            // AdjustDown (read as 0) give dn = 7, so the result is 16 − 7 = 9. A negative result
            // is possible when outflows exceed inflows.
            decimal? dn = rcvR + iss + trO + adD;

            return up - dn; 
        }


        #endregion


        #endregion
    }
}
