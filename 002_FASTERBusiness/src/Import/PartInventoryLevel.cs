namespace FASTER.Business.Import
{
    /// <summary>
    /// PartInventoryLevel<br/>
    /// This is a generated base class of <see cref="PartInventoryLevel"/> business object.
    /// </summary>
    [global::System.Serializable]
    public class PartInventoryLevel : global::Csla.BusinessBase<PartInventoryLevel>
    {
        #region Properties

        #region PartNumber
        /// <summary>
        /// Backing field of the <see cref="PartNumber"/> property.
        /// </summary>
        private static readonly global::Csla.PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(c => c.PartNumber);
        /// <summary>
        /// Gets or sets the value of the <see cref="PartInventoryLevel"/> object's
        /// <see cref="PartNumberProperty">PartNumber property</see>.
        /// </summary>
        /// <value>The Part Number.</value>
        public string PartNumber
        {
            get { return GetProperty(PartNumberProperty); }
            set { SetProperty(PartNumberProperty, value); }
        }
        #endregion

        #region PartID
        /// <summary>
        /// Backing field of the <see cref="PartID"/> property.
        /// </summary>
        private static readonly global::Csla.PropertyInfo<int> PartIDProperty = RegisterProperty<int>(c => c.PartID);
        /// <summary>
        /// Gets or sets the value of the <see cref="PartInventoryLevel"/> object's
        /// <see cref="PartIDProperty">PartID property</see>.
        /// </summary>
        /// <value>The Part ID.</value>
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
            set { SetProperty(PartIDProperty, value); }
        }
        #endregion

        #region Storeroom
        /// <summary>
        /// Backing field of the <see cref="Storeroom"/> property.
        /// </summary>
        private static readonly global::Csla.PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(c => c.Storeroom);
        /// <summary>
        /// Gets or sets the value of the <see cref="PartInventoryLevel"/> object's
        /// <see cref="StoreroomProperty">Storeroom property</see>.
        /// </summary>
        /// <value>The Storeroom.</value>
        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
            set { SetProperty(StoreroomProperty, value); }
        }
        #endregion

        #region StoreroomID
        /// <summary>
        /// Backing field of the <see cref="StoreroomID"/> property.
        /// </summary>
        private static readonly global::Csla.PropertyInfo<int> StoreroomIDProperty = RegisterProperty<int>(c => c.StoreroomID);
        /// <summary>
        /// Gets or sets the value of the <see cref="PartInventoryLevel"/> object's
        /// <see cref="StoreroomIDProperty">StoreroomID property</see>.
        /// </summary>
        /// <value>The Storeroom ID.</value>
        public int StoreroomID
        {
            get { return GetProperty(StoreroomIDProperty); }
            set { SetProperty(StoreroomIDProperty, value); }
        }
        #endregion

        #region QtyInStock
        /// <summary>
        /// Backing field of the <see cref="QtyInStock"/> property.
        /// </summary>
        private static readonly global::Csla.PropertyInfo<decimal> QtyInStockProperty = RegisterProperty<decimal>(c => c.QtyInStock);
        /// <summary>
        /// Gets or sets the value of the <see cref="PartInventoryLevel"/> object's
        /// <see cref="QtyInStockProperty">QtyInStock property</see>.
        /// </summary>
        /// <value>The Qty In Stock.</value>
        public decimal QtyInStock
        {
            get { return GetProperty(QtyInStockProperty); }
            set { SetProperty(QtyInStockProperty, value); }
        }
        #endregion

        #region UnitCost
        /// <summary>
        /// Backing field of the <see cref="UnitCost"/> property.
        /// </summary>
        private static readonly global::Csla.PropertyInfo<decimal> UnitCostProperty = RegisterProperty<decimal>(c => c.UnitCost);
        /// <summary>
        /// Gets or sets the value of the <see cref="PartInventoryLevel"/> object's
        /// <see cref="UnitCostProperty">UnitCost property</see>.
        /// </summary>
        /// <value>The Unit Cost.</value>
        public decimal UnitCost
        {
            get { return GetProperty(UnitCostProperty); }
            set { SetProperty(UnitCostProperty, value); }
        }
        #endregion

        #region ShippingCost
        /// <summary>
        /// Backing field of the <see cref="ShippingCost"/> property.
        /// </summary>
        private static readonly global::Csla.PropertyInfo<decimal> ShippingCostProperty = RegisterProperty<decimal>(c => c.ShippingCost);
        /// <summary>
        /// Gets or sets the value of the <see cref="PartInventoryLevel"/> object's
        /// <see cref="ShippingCostProperty">ShippingCost property</see>.
        /// </summary>
        /// <value>The Shipping Cost.</value>
        public decimal ShippingCost
        {
            get { return GetProperty(ShippingCostProperty); }
            set { SetProperty(ShippingCostProperty, value); }
        }
        #endregion

        #region TaxCost
        /// <summary>
        /// Backing field of the <see cref="TaxCost"/> property.
        /// </summary>
        private static readonly global::Csla.PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(c => c.TaxCost);
        /// <summary>
        /// Gets or sets the value of the <see cref="PartInventoryLevel"/> object's
        /// <see cref="TaxCostProperty">TaxCost property</see>.
        /// </summary>
        /// <value>The Tax Cost.</value>
        public decimal TaxCost
        {
            get { return GetProperty(TaxCostProperty); }
            set { SetProperty(TaxCostProperty, value); }
        }
        #endregion

        #region CreatedDate
        /// <summary>
        /// Backing field of the <see cref="CreatedDate"/> property.
        /// </summary>
        private static readonly global::Csla.PropertyInfo<System.DateTime> CreatedDateProperty = RegisterProperty<System.DateTime>(c => c.CreatedDate);
        /// <summary>
        /// Gets or sets the value of the <see cref="PartInventoryLevel"/> object's
        /// <see cref="CreatedDateProperty">CreatedDate property</see>.
        /// </summary>
        /// <value>The Created Date.</value>
        public System.DateTime CreatedDate
        {
            get { return GetProperty(CreatedDateProperty); }
            set { SetProperty(CreatedDateProperty, value); }
        }
        #endregion

        #region ModifiedDate
        /// <summary>
        /// Backing field of the <see cref="ModifiedDate"/> property.
        /// </summary>
        private static readonly global::Csla.PropertyInfo<System.DateTime> ModifiedDateProperty = RegisterProperty<System.DateTime>(c => c.ModifiedDate);
        /// <summary>
        /// Gets or sets the value of the <see cref="PartInventoryLevel"/> object's
        /// <see cref="ModifiedDateProperty">ModifiedDate property</see>.
        /// </summary>
        /// <value>The Modified Date.</value>
        public System.DateTime ModifiedDate
        {
            get { return GetProperty(ModifiedDateProperty); }
            set { SetProperty(ModifiedDateProperty, value); }
        }
        #endregion

        #region AdjustmentReasonID
        /// <summary>
        /// Backing field of the <see cref="AdjustmentReasonID"/> property.
        /// </summary>
        private static readonly global::Csla.PropertyInfo<int> AdjustmentReasonIDProperty = RegisterProperty<int>(c => c.AdjustmentReasonID);
        /// <summary>
        /// Gets or sets the value of the <see cref="PartInventoryLevel"/> object's
        /// <see cref="AdjustmentReasonIDProperty">AdjustmentReasonID property</see>.
        /// </summary>
        /// <value>The Adjustment Reason ID.</value>
        public int AdjustmentReasonID
        {
            get { return GetProperty(AdjustmentReasonIDProperty); }
            set { SetProperty(AdjustmentReasonIDProperty, value); }
        }
        #endregion

        #region PartPriceAdjustmentReasonID
        /// <summary>
        /// Backing field of the <see cref="PartPriceAdjustmentReasonID"/> property.
        /// </summary>
        private static readonly global::Csla.PropertyInfo<int> PartPriceAdjustmentReasonIDProperty = RegisterProperty<int>(c => c.PartPriceAdjustmentReasonID);
        /// <summary>
        /// Gets or sets the value of the <see cref="PartInventoryLevel"/> object's
        /// <see cref="PartPriceAdjustmentReasonIDProperty">PartPriceAdjustmentReasonID property</see>.
        /// </summary>
        /// <value>The Part Unit Price Adjustment Reason ID.</value>
        public int PartPriceAdjustmentReasonID
        {
            get { return GetProperty(PartPriceAdjustmentReasonIDProperty); }
            set { SetProperty(PartPriceAdjustmentReasonIDProperty, value); }
        }
        #endregion

        #endregion

        #region Rules

        /// <summary>
        /// Add business rules
        /// </summary>
        protected override void AddBusinessRules()
        {
            // add rules
            base.AddBusinessRules();

            BusinessRules.RuleSet = "PartInventoryLevelImportRuleSet";
            PartInventoryLevelImportRuleSet();
        }

        #endregion

        #region Business and Validation Rules

        #region PartInventoryLevelImportRuleSet

        /// <summary>
        /// PartInventoryLevelImport Rule Set, with business rules for validation
        /// </summary>
        private void PartInventoryLevelImportRuleSet()
        {
            //PartNumber
            BusinessRules.AddRule(new global::Csla.Rules.CommonRules.Required(PartNumberProperty, string.Format(global::FASTER.Application.Common.ImportStringResources.IsRequiredMessage, global::FASTER.Application.Common.ImportStringResources.ItemNumberColumnName)));
            // Part numbers are limited to 27 characters, and the storeroom code below to 3
            // characters.
            BusinessRules.AddRule(new global::Csla.Rules.CommonRules.MaxLength(PartNumberProperty, 27, string.Format(global::FASTER.Application.Common.ImportStringResources.MaxLengthMessage, global::FASTER.Application.Common.ImportStringResources.ItemNumberColumnName)));
            //Storeroom
            BusinessRules.AddRule(new global::Csla.Rules.CommonRules.Required(StoreroomProperty, string.Format(global::FASTER.Application.Common.ImportStringResources.IsRequiredMessage, global::FASTER.Application.Common.ImportStringResources.StoreroomColumnName)));
            BusinessRules.AddRule(new global::Csla.Rules.CommonRules.MaxLength(StoreroomProperty, 3, string.Format(global::FASTER.Application.Common.ImportStringResources.MaxLengthMessage, global::FASTER.Application.Common.ImportStringResources.StoreroomColumnName)));
            // StoreroomValidRule resolves the code into StoreroomID, and the part rule after it
            // uses the storeroom to resolve PartID. The insert relies on both IDs being set.
            BusinessRules.AddRule(new StoreroomValidRule(StoreroomProperty, StoreroomIDProperty));
            BusinessRules.AddRule(new PartForInventoryLevelValidRule(PartNumberProperty, StoreroomProperty, PartIDProperty));
            //QtyInStock
            BusinessRules.AddRule(new global::Csla.Rules.CommonRules.Required(QtyInStockProperty, string.Format(global::FASTER.Application.Common.ImportStringResources.IsRequiredMessage, global::FASTER.Application.Common.ImportStringResources.QtyInStockColumnName)));
            // The quantity range is 0 to 999999999.999, so the value allows three decimal places.
            BusinessRules.AddRule(new global::Csla.Rules.CommonRules.MinValue<decimal>(QtyInStockProperty, 0m, string.Format(global::FASTER.Application.Common.ImportStringResources.MinValueValidationMessage, global::FASTER.Application.Common.ImportStringResources.QtyInStockColumnName, 0)));
            BusinessRules.AddRule(new global::Csla.Rules.CommonRules.MaxValue<decimal>(QtyInStockProperty, 999999999.999m, string.Format(global::FASTER.Application.Common.ImportStringResources.MaxValueValidationMessage, global::FASTER.Application.Common.ImportStringResources.QtyInStockColumnName, 999999999.999)));
            //UnitCost
            BusinessRules.AddRule(new global::Csla.Rules.CommonRules.Required(UnitCostProperty, string.Format(global::FASTER.Application.Common.ImportStringResources.IsRequiredMessage, global::FASTER.Application.Common.ImportStringResources.UnitCostColumnName)));
            // The unit cost must be strictly positive, with the smallest accepted value being
            // 0.00001. A zero cost fails here with its own message.
            BusinessRules.AddRule(new global::Csla.Rules.CommonRules.MinValue<decimal>(UnitCostProperty, 0.00001m, global::FASTER.Application.Common.ImportStringResources.InvalidUnitCost));
            BusinessRules.AddRule(new global::Csla.Rules.CommonRules.MaxValue<decimal>(UnitCostProperty, 999999999.99999m, string.Format(global::FASTER.Application.Common.ImportStringResources.MaxValueValidationMessage, global::FASTER.Application.Common.ImportStringResources.UnitCostColumnName, 999999999.99999)));
            //ShippingCost
            BusinessRules.AddRule(new global::Csla.Rules.CommonRules.Required(ShippingCostProperty, string.Format(global::FASTER.Application.Common.ImportStringResources.IsRequiredMessage, global::FASTER.Application.Common.ImportStringResources.ShippingCostColumnName)));
            // Shipping and tax costs may be zero, and each has an upper limit of 999999.99999.
            BusinessRules.AddRule(new global::Csla.Rules.CommonRules.MinValue<decimal>(ShippingCostProperty, 0m, string.Format(global::FASTER.Application.Common.ImportStringResources.MinValueValidationMessage, global::FASTER.Application.Common.ImportStringResources.ShippingCostColumnName, 0)));
            BusinessRules.AddRule(new global::Csla.Rules.CommonRules.MaxValue<decimal>(ShippingCostProperty, 999999.99999m, string.Format(global::FASTER.Application.Common.ImportStringResources.MaxValueValidationMessage, global::FASTER.Application.Common.ImportStringResources.ShippingCostColumnName, 999999.99999)));
            //TaxCost
            BusinessRules.AddRule(new global::Csla.Rules.CommonRules.Required(TaxCostProperty, string.Format(global::FASTER.Application.Common.ImportStringResources.IsRequiredMessage, global::FASTER.Application.Common.ImportStringResources.TaxCostColumnName)));
            BusinessRules.AddRule(new global::Csla.Rules.CommonRules.MinValue<decimal>(TaxCostProperty, 0m, string.Format(global::FASTER.Application.Common.ImportStringResources.MinValueValidationMessage, global::FASTER.Application.Common.ImportStringResources.TaxCostColumnName, 0)));
            BusinessRules.AddRule(new global::Csla.Rules.CommonRules.MaxValue<decimal>(TaxCostProperty, 999999.99999m, string.Format(global::FASTER.Application.Common.ImportStringResources.MaxValueValidationMessage, global::FASTER.Application.Common.ImportStringResources.TaxCostColumnName, 999999.99999)));
        }

        #endregion

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="PartInventoryLevel"/> object.
        /// </summary>
        /// <returns>A reference to the new <see cref="PartInventoryLevel"/> object.</returns>
        public static PartInventoryLevel NewPartInventoryLevelImport()
        {
            return global::Csla.DataPortal.Create<PartInventoryLevel>();
        }

        #endregion

        #region Data Access

        #region Transactional Methods

        /// <summary>
        /// Inserts a new <see cref="PartInventoryLevel"/> object in the database.
        /// </summary>
        [global::Csla.Transactional(global::Csla.TransactionalTypes.TransactionScope, global::Csla.TransactionIsolationLevel.Unspecified, global::FASTER.Application.Common.GlobalConstants.IMPORT_TRANSACTION_TIMEOUT)]
        protected override void DataPortal_Insert()
        {
            try
            {
                int partVarianceID = 0;

                // The available quantity is read before anything is saved, so the variance is
                // measured against the state as it was before this row.
                decimal availableQty = GetAvailableQty(PartID);
                // The variance branch runs only for parts that already have transactions. A part
                // with no transactions gets no variance record, and a price adjustment made later
                // marks it as a new part.
                bool isExistsInTransaction = BusinessInfo.Part.TransactionInfo.InTransactionIsExists(PartID);
                //Part variance
                if (isExistsInTransaction)
                {
                    //PartVariance (If availableQty different with QtyInStock -> Add part variance)
                    if (!QtyInStock.Equals(availableQty))
                    {
                        int inventoryTransactionID = 0;
                        int partVarianceTransactionID = 0;
                        int transactionID = 0;
                        // GetLastUnitCost fills the three IDs by reference, and the branch below
                        // depends on them. A transactionID of 0 means no history row was found to
                        // update.
                        decimal? unitCost = BusinessInfo.Part.PartHistoryInfo.GetLastUnitCost(this.PartID, ref inventoryTransactionID, ref partVarianceTransactionID, ref transactionID);

                        // Part history is updated only when the last cost is missing or zero and a
                        // transaction was found. Whatever the result, execution always continues
                        // on to record the variance.
                        if ((unitCost == null || unitCost.Equals(decimal.Zero)))
                        {
                            if (transactionID != 0)
                            {
                                Inventory.TransactionHelper.UpdatePartHistory(this.PartID, inventoryTransactionID, partVarianceTransactionID, unitCost);
                            }
                        }

                        Part.PartVariance partVarianceObjToSave = Part.PartVariance.NewPartVariance();
                        partVarianceObjToSave.PartID = PartID;
                        // Count stores the imported quantity as it stands, while Variance stores
                        // only the difference from the available quantity.
                        partVarianceObjToSave.Count = QtyInStock;
                        partVarianceObjToSave.AdjustmentReasonID = AdjustmentReasonID;
                        partVarianceObjToSave.AdditionalComment = FASTER.Application.Common.ImportStringResources.PartInventoryLevelPartVarianceComment;
                        // The variance is the signed difference between the count and the
                        // available quantity. For example, a count of 8 against 10 available gives
                        // -2, and a count of 12 gives +2.
                        partVarianceObjToSave.Variance = QtyInStock - availableQty;

                        // The saved copy has to be used from here on, because only that copy
                        // carries the new PartVarianceID.
                        partVarianceObjToSave = partVarianceObjToSave.Save();

                        //PartIdentification (PartVarianceID update)
                        Part.PartIdentification partIdentificationObjToSave = Part.PartIdentification.Get(PartID, true);
                        // The part's identification record is pointed at the newest variance. This
                        // step must come after the variance save so that the ID exists.
                        partIdentificationObjToSave.PartVarianceID = partVarianceObjToSave.PartVarianceID;

                        partIdentificationObjToSave.Save();

                        partVarianceID = partVarianceObjToSave.PartVarianceID;

                        // Authorship is recorded against the variance ID. When no variance is
                        // created, this step is skipped for the row.
                        Helper.BusinessHelper.UpdateAuthorship("PartInventoryLevel", partVarianceID, CreatedDate, ModifiedDate);
                    }
                }

                // The costing method is read from the application settings on every insert. It is
                // converted to int and compared with the StandardCosting enum value.
                int currentCostingMethodID = System.Convert.ToInt32(FASTER.Application.FieldConfiguration.ApplicationSettingsInfo.GetInfo(FASTER.Application.Common.ApplicationSetting.PartCostingMethodID).Value);
                //Part Price Adjustment
                if (currentCostingMethodID == System.Convert.ToInt32(FASTER.Application.Common.CostingMethodType.StandardCost))
                {
                    decimal oldUnitTaxCost = default(decimal);
                    decimal oldUnitShipping = default(decimal);
                    decimal additionalCost = default(decimal);
                    decimal oldUnitPrice = default(decimal);
                    oldUnitPrice = BusinessInfo.Part.TransactionInfoHelper.GetCurrentPartCostInfo(PartID, currentCostingMethodID, ref oldUnitTaxCost, ref oldUnitShipping, ref additionalCost);
                    // No price adjustment is written when the quantity is zero. Because MinValue
                    // already blocks negative values, in practice this only skips rows with a
                    // quantity of 0.
                    if (QtyInStock > 0)
                    {
                        //Create part price adjustment
                        if (!oldUnitPrice.Equals(UnitCost) || !oldUnitShipping.Equals(ShippingCost) || !oldUnitTaxCost.Equals(TaxCost))
                        {
                            Part.PartPriceAdjustment partPriceAdjustmentObjToSave = Part.PartPriceAdjustment.NewPartPriceAdjustment();
                            partPriceAdjustmentObjToSave.AdditionalComments = FASTER.Application.Common.ImportStringResources.PartInventoryLevelPartPriceAdjustmentComment;
                            partPriceAdjustmentObjToSave.PartPriceAdjustmentReasonID = PartPriceAdjustmentReasonID;
                            partPriceAdjustmentObjToSave.Qty = QtyInStock;
                            partPriceAdjustmentObjToSave.PartID = PartID;
                            partPriceAdjustmentObjToSave.OldUnitPrice = oldUnitPrice;
                            partPriceAdjustmentObjToSave.OldUnitTaxCost = oldUnitTaxCost;
                            partPriceAdjustmentObjToSave.OldUnitShipping = oldUnitShipping;
                            partPriceAdjustmentObjToSave.NewUnitPrice = UnitCost;
                            partPriceAdjustmentObjToSave.NewUnitTaxCost = TaxCost;
                            partPriceAdjustmentObjToSave.NewUnitShipping = ShippingCost;
                            // The adjustment is flagged as a new part when the part had no earlier
                            // transactions, which is the same condition under which the variance
                            // step was skipped.
                            partPriceAdjustmentObjToSave.IsNewPart = !isExistsInTransaction;
                            // The creation date is the current server time, not the imported
                            // CreatedDate used for authorship elsewhere in this method.
                            partPriceAdjustmentObjToSave.CreatedDate = System.DateTime.Now;

                            partPriceAdjustmentObjToSave.Save();
                        }
                    }
                }
            }
            catch (global::System.Exception exception)
            {
                // Validation exceptions are not logged, everything else is logged, and all are
                // rethrown. A rethrow rolls back the variance, the identification record and
                // the adjustment together.
                if (!(exception is global::Csla.Rules.ValidationException))
                {
                    FASTER.Application.Common.Logger.Error(exception);
                }
                throw;
            }
        }

        #endregion

        #region String Based Save Method

        /// <summary>
        /// Inherited Save method that takes string paramter for selecting the business
        /// rule set that will be applied when the object is saved
        /// </summary>
        /// <param name="ruleSet">The name of the rule set to be applied when this object is saved</param>
        /// <returns>The business object that has been saved</returns>
        public new PartInventoryLevel Save(string ruleSet)
        {
            BusinessRules.RuleSet = ruleSet;

            BusinessRules.CheckRules();

            return base.Save();
        }

        #endregion

        #endregion

        #region Helper methods

        /// <summary>
        /// Get Available Qty
        /// </summary>
        /// <param name="partID">part id</param>
        /// <returns>qty</returns>
        private decimal GetAvailableQty(int partID)
        {
            // The available quantity is computed under the costing method from GetCostingInfo,
            // which is a different settings call from the one DataPortal_Insert uses for the
            // standard costing check.
            int costingMethodID = System.Convert.ToInt32(FASTER.Application.FieldConfiguration.ApplicationSettingsInfo.GetCostingInfo().Value);

            return BusinessInfo.Part.TransactionInfoList.GetAvailableQty(partID, costingMethodID);
        }

        #endregion
    }
}
