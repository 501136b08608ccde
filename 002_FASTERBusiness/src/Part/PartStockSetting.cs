using System;
using System.Data;
using Csla;
using Csla.Rules;
using CommonRules = Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Part
{
    #region PartStockSetting

    /// <summary>
    /// <see cref="PartStockSetting"/>
    /// </summary>
    [Serializable]
    public class PartStockSetting : BusinessBase<PartStockSetting>
    {
        #region Business Properties

        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(new PropertyInfo<int>("PartID", "Part ID"));
        /// <summary>
        /// Gets the part ID.
        /// </summary>
        /// <value>The part ID.</value>
        public int PartID
        {
            get { return GetProperty<int>(PartIDProperty); }
            set { SetProperty<int>(PartIDProperty, value); }
        }

        private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(new PropertyInfo<string>("PartNumber", "Part Number"));
        /// <summary>
        /// Gets the part number.
        /// </summary>
        /// <value>The part number.</value>
        public string PartNumber
        {
            get { return GetProperty<string>(PartNumberProperty); }
        }

        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(new PropertyInfo<string>("Storeroom", "Storeroom"));
        /// <summary>
        /// Gets the storeroom.
        /// </summary>
        /// <value>The storeroom.</value>
        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
        }

        private static readonly PropertyInfo<string> StoreroomDescProperty = RegisterProperty<string>(new PropertyInfo<string>("StoreroomDesc", "Storeroom Description"));
        /// <summary>
        /// Gets the storeroom description.
        /// </summary>
        /// <value>The storeroom description.</value>
        public string StoreroomDesc
        {
            get { return GetProperty(StoreroomDescProperty); }
        }

        private static readonly PropertyInfo<decimal> HighLevelProperty = RegisterProperty<decimal>(new PropertyInfo<decimal>("HighLevel", "High Level"));
        /// <summary>
        /// Gets or sets the high level.
        /// </summary>
        /// <value>The high level.</value>
        public decimal HighLevel
        {
            get { return GetProperty(HighLevelProperty); }
            set { SetProperty(HighLevelProperty, value); }
        }

        private static readonly PropertyInfo<decimal> LowLevelProperty = RegisterProperty<decimal>(new PropertyInfo<decimal>("LowLevel", "Low Level"));
        /// <summary>
        /// Gets or sets the low level.
        /// </summary>
        /// <value>The low level.</value>
        public decimal LowLevel
        {
            get { return GetProperty(LowLevelProperty); }
            set { SetProperty(LowLevelProperty, value); }
        }

        private static readonly PropertyInfo<decimal> ReorderPointProperty = RegisterProperty<decimal>(new PropertyInfo<decimal>("ReorderPoint", "Reorder Point"));
        /// <summary>
        /// Gets or sets the reorder point.
        /// </summary>
        /// <value>The reorder point.</value>
        public decimal ReorderPoint
        {
            get { return GetProperty(ReorderPointProperty); }
            set { SetProperty(ReorderPointProperty, value); }
        }

        private static readonly PropertyInfo<int?> OrderLeadTimeProperty = RegisterProperty<int?>(new PropertyInfo<int?>("OrderLeadTime", "Order Lead Time"));
        /// <summary>
        /// Gets or sets the order lead time.
        /// </summary>
        /// <value>
        /// The order lead time.
        /// </value>
        public int? OrderLeadTime
        {
            get { return GetProperty(OrderLeadTimeProperty); }
            set { SetProperty(OrderLeadTimeProperty, value); }
        }

        private static readonly PropertyInfo<int?> OrderLeadTimeDateCycleIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("OrderLeadTimeDateCycleID", "Order Lead Time Date Cycle ID"));
        /// <summary>
        /// Gets or sets the order lead time date cycle ID.
        /// </summary>
        /// <value>
        /// The order lead time date cycle ID.
        /// </value>
        public int? OrderLeadTimeDateCycleID
        {
            get { return GetProperty(OrderLeadTimeDateCycleIDProperty); }
            set { SetProperty(OrderLeadTimeDateCycleIDProperty, value); }
        }

        private static readonly PropertyInfo<string> OrderLeadTimeDateCycleDescProperty = RegisterProperty<string>(new PropertyInfo<string>("OrderLeadTimeDateCycleDesc", "Order Lead Time Date Cycle Description"));
        /// <summary>
        /// Gets the order lead time date cycle desc.
        /// </summary>
        /// <value>
        /// The order lead time date cycle desc.
        /// </value>
        public string OrderLeadTimeDateCycleDesc
        {
            get { return GetProperty(OrderLeadTimeDateCycleDescProperty); }
        }

        private static readonly PropertyInfo<int?> MeanTimeFailureProperty = RegisterProperty<int?>(new PropertyInfo<int?>("MeanTimeFailure", "Mean Time Failure"));
        /// <summary>
        /// Gets or sets the mean time failure.
        /// </summary>
        /// <value>
        /// The mean time failure.
        /// </value>
        public int? MeanTimeFailure
        {
            get { return GetProperty(MeanTimeFailureProperty); }
            set { SetProperty(MeanTimeFailureProperty, value); }
        }

        private static readonly PropertyInfo<int?> MeanTimeFailureDateCycleIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("MeanTimeFailureDateCycleID", "Mean Time Failure Date Cycle ID"));
        /// <summary>
        /// Gets or sets the mean time failure date cycle ID.
        /// </summary>
        /// <value>
        /// The mean time failure date cycle ID.
        /// </value>
        public int? MeanTimeFailureDateCycleID
        {
            get { return GetProperty(MeanTimeFailureDateCycleIDProperty); }
            set { SetProperty(MeanTimeFailureDateCycleIDProperty, value); }
        }

        private static readonly PropertyInfo<string> MeanTimeFailureDateCycleDescProperty = RegisterProperty<string>(new PropertyInfo<string>("MeanTimeFailureDateCycleDesc", "Mean Time Failure Date Cycle Description"));
        /// <summary>
        /// Gets the mean time failure date cycle desc.
        /// </summary>
        /// <value>
        /// The mean time failure date cycle desc.
        /// </value>
        public string MeanTimeFailureDateCycleDesc
        {
            get { return GetProperty(MeanTimeFailureDateCycleDescProperty); }
        }

        private static readonly PropertyInfo<bool> AutoOrderProperty = RegisterProperty<bool>(new PropertyInfo<bool>("AutoOrder", "Auto Order"));
        /// <summary>
        /// Gets or sets a value indicating whether this instance is auto order.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is auto order; otherwise, <c>false</c>.
        /// </value>
        public bool AutoOrder
        {
            get { return GetProperty(AutoOrderProperty); }
            set { SetProperty(AutoOrderProperty, value); }
        }

        private static readonly PropertyInfo<bool> PrintBarcodeProperty = RegisterProperty<bool>(c => c.PrintBarcode);
        public bool PrintBarcode { 
            get { return GetProperty(PrintBarcodeProperty); }
            set { SetProperty(PrintBarcodeProperty, value); }
        }

        private static readonly PropertyInfo<int> BarcodeDivisorProperty = RegisterProperty<int>(c => c.BarcodeDivisor);
        public int BarcodeDivisor { 
            get { return GetProperty(BarcodeDivisorProperty); }
            set { SetProperty(BarcodeDivisorProperty, value); }
        }

        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(new PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        /// Gets the checksum.
        /// </summary>
        /// <value>The checksum.</value>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        #endregion

        #region Business Rules
        /// <summary>
        /// Add additional business rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // Each rule is attached to one property, so it runs when that property changes or when
            // the whole object is checked. Changing LowLevel alone does not rerun this HighLevel
            // rule.
            BusinessRules.AddRule(new CommonRules.Lambda(HighLevelProperty,
                context =>
                {
                    PartStockSetting target = (PartStockSetting)context.Target;

                    // HighLevel must be at least LowLevel and at least ReorderPoint. For example,
                    // HighLevel 10 with LowLevel 4 and ReorderPoint 6 passes, but HighLevel 5 with
                    // ReorderPoint 6 fails. Equal values are allowed.
                    if (target.HighLevel < target.LowLevel || target.HighLevel < target.ReorderPoint)
                    {
                        context.AddErrorResult(StringResources.ItemStockHighLevelValidate);
                    }
                }));

            // Built but not registered: with no reorder point (0) it would refuse every low level.
            new CommonRules.Lambda(LowLevelProperty,
                context =>
                {
                    PartStockSetting target = (PartStockSetting)context.Target;

                    // LowLevel must not exceed HighLevel or ReorderPoint. Together with the
                    // HighLevel rule this keeps LowLevel <= ReorderPoint <= HighLevel, for example
                    // 4 <= 6 <= 10.
                    if (target.LowLevel > target.HighLevel || target.LowLevel > target.ReorderPoint)
                    {
                        context.AddErrorResult(StringResources.ItemStockLowLevelValidate);
                    }
                });

            BusinessRules.AddRule(new CommonRules.Lambda(AutoOrderProperty,
                context =>
                {
                    PartStockSetting target = (PartStockSetting)context.Target;

                    // Automatic reordering needs a positive HighLevel. A HighLevel of zero or
                    // below is rejected only while AutoOrder is true.
                    if (target.AutoOrder == true && target.HighLevel <= 0)
                    {
                        context.AddErrorResult("The Stock High Level must be > 0.Auto Order is set to True.");
                    }
                }));

            BusinessRules.AddRule(new CommonRules.Lambda(OrderLeadTimeProperty, context =>
            {
                PartStockSetting target = (PartStockSetting)context.Target;
                // A lead time of null or zero needs no unit. Any other value, including a negative
                // one, needs a date cycle ID other than null or zero. For example, OrderLeadTime 5
                // with cycle ID 0 fails, and OrderLeadTime 0 with cycle ID 0 passes.
                if (target.OrderLeadTime != null && target.OrderLeadTime != 0 && (target.OrderLeadTimeDateCycleID == null || target.OrderLeadTimeDateCycleID == 0))
                    context.AddErrorResult("Order lead time type is required.");
            }));


            BusinessRules.AddRule(new CommonRules.Lambda(MeanTimeFailureProperty, context =>
            {
                PartStockSetting target = (PartStockSetting)context.Target;
                // This follows the same pattern as the lead time rule. A non-zero MeanTimeFailure
                // needs a non-zero MeanTimeFailureDateCycleID to say which cycle the number counts
                // in.
                if (target.MeanTimeFailure != null && target.MeanTimeFailure != 0 && (target.MeanTimeFailureDateCycleID == null || target.MeanTimeFailureDateCycleID == 0))
                    context.AddErrorResult("Mean time failure type is required.");
            }));
        }
        #endregion

        #region Constructors
        private PartStockSetting() { /* Require use of factory methods */ }

        /// <summary>
        /// Rows read from the database start as existing objects. MarkOld comes before Fetch so
        /// that a later Save runs DataPortal_Update instead of an insert.
        /// </summary>
        internal PartStockSetting(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }
        #endregion

        #region Id Value
        /// <summary>
        /// Returns a value indicating the Id value used for uniquely identifying a class instance.
        /// </summary>
        /// <returns>
        /// A value indicating the ID value used for uniquely identifying a class instance.
        /// </returns>
        protected override object GetIdValue()
        {
            // return the property value used to uniquely identify an instance of the class such as the primary key or composite key value
            return ReadProperty(PartIDProperty);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Determines whether this instance can get the object.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can get the object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return PartPermission.Check(PartPerm.PartStockSettingsGet);
        }

        /// <summary>
        /// Determines whether this instance can edit the object.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can edit the object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            return PartPermission.Check(PartPerm.PartStockSettingsEdit);
        }

        /// <summary>
        /// Gets the specified part ID.
        /// </summary>
        /// <param name="partID">The part ID.</param>
        /// <returns>PartStockSetting of specified partID</returns>
        public static PartStockSetting Get(int partID, bool isLegacy = true)
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "PartStockSetting"));
            // Value2 (isLegacy) decides what happens when no row is found. When true, the fetch
            // throws. When false, the object comes back with default values and PartID 0.
            return DataPortal.Fetch<PartStockSetting>(new DoubleCriteria<int, bool>(partID, isLegacy));
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        /// <returns>PartStockSetting</returns>
        public new PartStockSetting Save()
        {
            // Permission is checked here, before CSLA's Save. Callers that reach base.Save by
            // another route skip this check.
            if (!CanEditObject()) throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectUpdateNotAllowed, "PartStockSetting"));
            return base.Save();
        }

        /// <summary>
        /// This takes the part ID as a string and passes it straight to the stored procedure. When
        /// no row matches, it returns an object with default values and does not throw.
        /// </summary>
        public static PartStockSetting GetPartStockSettings(string partID)
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "PartStockSetting"));
            return DataPortal.Fetch<PartStockSetting>(partID);
        }
        #endregion

        #region DataPortal Methods
        
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // This only runs the validation rules on a new object, so the errors for default
            // values show at once. It has no database work and runs locally.
            CheckObjectRules();
        }

        #region Fetch
        /// <summary>
        /// Fetch PartStockSetting by Part ID
        /// </summary>
        /// <param name="criteria">Part ID</param>
        private void DataPortal_Fetch(DoubleCriteria<int, bool> criteria)
        {
            using (ZennotiaConnectionManager connection = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = connection.CreateCommand(CommandType.StoredProcedure, "Inventory.PartStockSettingGet"))
            {
                cmd.Parameters.Add(connection.CreateParameter("@p_PartID", criteria.Value1));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    if (dr.Read())
                    {
                        Fetch(dr);
                    }
                    else
                    {
                        // A missing row is an error only for legacy callers. Otherwise the
                        // unloaded defaults are kept.
                        if (criteria.Value2)
                        {
                            throw new DataPortalException(ExceptionResources.PartStockSettingGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fetch PartStockSetting by Part ID
        /// </summary>
        /// <param name="criteria">Part ID string</param>
        private void DataPortal_Fetch(string criteria)
        {
            using (ZennotiaConnectionManager connection = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = connection.CreateCommand(CommandType.StoredProcedure, "Inventory.PartStockSettingGet"))
            {
                cmd.Parameters.Add(connection.CreateParameter("@p_PartID", criteria));
                // Only the first row is read. Any further rows the procedure returns are ignored.
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader())) if (dr.Read())
                    {
                        Fetch(dr);
                    }
            }
        }

        /// <summary>
        /// Loads a <see cref="PartStockSetting"/> object from the data source.
        /// </summary>
        /// <param name="dr">The open data reader.</param>
        private void Fetch(NullableDataReader dr)
        {
            // These column names must match what Inventory.PartStockSettingGet returns. A missing
            // column fails the whole load.
            LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
            LoadProperty(PartNumberProperty, dr.GetNullableString("PartNumber"));
            LoadProperty(StoreroomProperty, dr.GetNullableString("Storeroom"));
            LoadProperty(StoreroomDescProperty, dr.GetNullableString("StoreroomDesc"));
            LoadProperty(HighLevelProperty, dr.GetDecimal("HighLevel"));
            LoadProperty(LowLevelProperty, dr.GetDecimal("LowLevel"));
            LoadProperty(ReorderPointProperty, dr.GetDecimal("ReorderPoint"));
            LoadProperty(OrderLeadTimeProperty, dr.GetNullableInt32("OrderLeadTime"));
            LoadProperty(OrderLeadTimeDateCycleIDProperty, dr.GetNullableInt32("OrderLeadTimeDateCycleID"));
            LoadProperty(OrderLeadTimeDateCycleDescProperty, dr.GetNullableString("OrderLeadTimeDateCycleDesc"));
            LoadProperty(MeanTimeFailureProperty, dr.GetNullableInt32("MeanTimeFailure"));
            LoadProperty(MeanTimeFailureDateCycleIDProperty, dr.GetNullableInt32("MeanTimeFailureDateCycleID"));
            LoadProperty(MeanTimeFailureDateCycleDescProperty, dr.GetNullableString("MeanTimeFailureDateCycleDesc"));
            LoadProperty(AutoOrderProperty, dr.GetBoolean("AutoOrder"));
            LoadProperty(PrintBarcodeProperty, dr.GetBoolean("PrintBarcode"));
            LoadProperty(BarcodeDivisorProperty, dr.GetInt32("BarcodeDivisor"));
            // The checksum must be taken after every other property is loaded, because it is
            // computed over the FieldManager values. Moving a LoadProperty below this line would
            // leave that field out of the snapshot used by CheckConcurrency.
            LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
        }
        #endregion

        #region Update
        /// <summary>
        /// Updates the in database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("PartStockSetting DataPortal_Update");
            using (ZennotiaConnectionManager connection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check runs before the update, inside the same transaction scope.
                // If the stored row changed since this object was loaded, nothing is written.
                CheckConcurrency(ReadProperty(PartIDProperty));
                using (CommandWrapper cmd = connection.CreateCommand(CommandType.StoredProcedure, "Inventory.PartStockSettingUpdate"))
                {
                    SetParameters(connection, cmd);
                    int rowsAffected = cmd.ExecuteNonQuery();
                    // The update must touch at least one row. If it does not, CheckRowsAffected is
                    // asked to raise the PartStockSettingUpdate error.
                    FASTER.Application.Common.Function.CheckRowsAffected(rowsAffected, true, ExceptionResources.PartStockSettingUpdate, this);
                    // The checksum is taken again from the values just saved, so a second save of
                    // this instance compares against the row as it now stands.
                    LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Sets the parameters.
        /// </summary>
        /// <param name="ctx">The ctx.</param>
        /// <param name="cmd">The CMD.</param>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)    
        {
            // Only editable fields are sent. PartNumber, Storeroom and the description fields are
            // read-only here and never written back.
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", ReadProperty(PartIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_HighLevel", ReadProperty(HighLevelProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LowLevel", ReadProperty(LowLevelProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReorderPoint", ReadProperty(ReorderPointProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OrderLeadTime", ReadProperty(OrderLeadTimeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OrderLeadTimeDateCycleID", ReadProperty(OrderLeadTimeDateCycleIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MeanTimeFailure", ReadProperty(MeanTimeFailureProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MeanTimeFailureDateCycleID", ReadProperty(MeanTimeFailureDateCycleIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AutoOrder", ReadProperty(AutoOrderProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PrintBarcode", ReadProperty(PrintBarcodeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_BarcodeDivisor", ReadProperty(BarcodeDivisorProperty)));
        }
        #endregion

        #region Delete Self
        /// <summary>
        /// Deletes the self from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("PartStockSetting DataPortal_DeleteSelf");
            // Deleting by the loaded PartID reuses the same concurrency check and stored procedure
            // as a delete by criteria.
            DataPortal_Delete(ReadProperty(PartIDProperty));
        }

        /// <summary>
        /// Deletes the specified criteria.
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager connection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The checksum is compared against the current row, and a mismatch stops the
                // delete. When called through DataPortal_Delete directly, the object's own Crc32
                // is whatever it was loaded with.
                CheckConcurrency(criteria);
                using (CommandWrapper cmd = connection.CreateCommand(CommandType.StoredProcedure, "Inventory.PartStockSettingDelete"))
                {
                    cmd.Parameters.Add(connection.CreateParameter("@p_PartID", criteria));
                    // The current user name is passed as context info to the delete procedure.
                    cmd.Parameters.Add(connection.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    int rowsAffected = cmd.ExecuteNonQuery();
                    FASTER.Application.Common.Function.CheckRowsAffected(rowsAffected, true, ExceptionResources.PartStockSettingDelete, this);
                }
            }
        }
        #endregion

        #region Concurrency Check
        /// <summary>
        /// Check concurrency
        /// </summary>
        /// <param name="partID">The part ID.</param>
        private void CheckConcurrency(int partID)
        {

            // This reloads the row through the same procedure Fetch uses. The constructor
            // recomputes Crc32 the same way, so equal data gives an equal checksum.
            PartStockSetting data = null;
            using (ZennotiaConnectionManager connection = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = connection.CreateCommand(CommandType.StoredProcedure, "Inventory.PartStockSettingGet"))
            {
                cmd.Parameters.Add(connection.CreateParameter("@p_PartID", partID));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    if (dr.Read()) 
                    {
                        data = new PartStockSetting(dr);
                    }
                }
            }
            
            // A row that no longer exists is reported as EntityNotExist, not as a concurrency
            // conflict.
            if (object.Equals(data, null)) throw new DataPortalException(String.Format(StringResources.EntityNotExist, "PartStockSetting"), this);
            // A different checksum means the stored values no longer match what this instance was
            // loaded or last saved with. Another user's edit makes the save fail here.
            if (!ReadProperty(Crc32Property).Equals(data.Crc32)) throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "PartStockSetting"), this);
        }
        #endregion

        #endregion
    }

    #endregion
}
