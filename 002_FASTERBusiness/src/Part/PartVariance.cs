using Csla;
using System;
using System.Linq;

namespace FASTER.Business.Part
{
    [Serializable()]
    public class PartVariance : BusinessBase<PartVariance>
    {
        #region Private Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PartVariance"/> class. 
        /// </summary>
        private PartVariance() { /* require use of factory methods */ }

        /// <summary>
        /// Initializes a new instance of the <see cref="PartVariance"/> class. 
        /// </summary>
        /// <param name="rdr"> The reader from which to load the business object.</param>
        internal PartVariance(FASTER.Application.Common.NullableDataReader rdr)
        {
            // The object is marked as existing before it is loaded, so a later save runs an update
            // or delete rather than an insert. Fetch uses LoadProperty, which runs no rules and
            // does not mark the object dirty.
            MarkOld();
            // Fetch must run last because it also sets the checksum from the values it loads.
            Fetch(rdr);
        }

        #endregion Private Constructor

        #region Factory method

        /// <summary>
        /// Determines whether the current user can create this object. 
        /// </summary>
        /// <returns>true if the user can create this object; otherwise false.</returns>
        public static bool CanAddObject()
        {
            // Add is always allowed, so the security check in NewPartVariance and Save never
            // throws while this returns true.
            return true;
        }

        /// <summary>
        /// Determines whether the current user can get this object. 
        /// </summary>
        /// <returns>true if the user can get this object; otherwise false.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can edit this object. 
        /// </summary>
        /// <returns>true if the user can edit this object; otherwise false.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Creates a new <see cref="PartVariance"/> object. 
        /// </summary>
        /// <returns> The requested <see cref="PartVariance"/> object. </returns>
        public static PartVariance NewPartVariance()
        {
            if (!CanAddObject())
            {
                throw new System.Security.SecurityException(
                    string.Format(FASTER.Application.Common.ExceptionResources.ObjectAddNotAllowed, "PartVariance"));
            }

            return Csla.DataPortal.Create<PartVariance>();
        }

        /// <summary>
        /// Saves the <see cref="PartVariance"/> object. 
        /// </summary>
        /// <returns> The saved <see cref="PartVariance"/> object. </returns>
        public new PartVariance Save()
        {
            // The permission check applies only to new objects. Saving an edit or a delete goes
            // straight to the base Save.
            if (IsNew && !CanAddObject())
            {
                throw new System.Security.SecurityException(
                    string.Format(FASTER.Application.Common.ExceptionResources.ObjectAddNotAllowed, "PartVariance"));
            }

            // Callers must use the returned instance. The data portal may hand back a different
            // object holding the server-assigned ID and checksum.
            return base.Save();
        }

        #endregion Factory Method

        #region Public Properties

        /// <summary>
        /// See <see cref="PartVarianceIDProperty"/>
        /// </summary>
        public int PartVarianceID
        {
            get
            {
                return GetProperty(PartVarianceIDProperty);
            }
        }

        /// <summary>
        /// See <see cref="PartIDProperty"/>
        /// </summary>
        public int PartID
        {
            get
            {
                return GetProperty(PartIDProperty);
            }
            set
            {
                SetProperty(PartIDProperty, value);
            }
        }

        /// <summary>
        /// See <see cref="CountProperty"/>
        /// </summary>
        public decimal Count
        {
            get
            {
                return GetProperty(CountProperty);
            }
            set
            {
                SetProperty(CountProperty, value);
            }
        }

        /// <summary>
        /// See <see cref="VarianceProperty"/>
        /// </summary>
        public decimal Variance
        {
            get
            {
                return GetProperty(VarianceProperty);
            }
            set
            {
                SetProperty(VarianceProperty, value);
            }
        }

        /// <summary>
        /// See <see cref="OriginalVarianceProperty"/>
        /// </summary>
        public decimal OriginalVariance
        {
            get
            {
                return GetProperty(OriginalVarianceProperty);
            }
            set
            {
                SetProperty(OriginalVarianceProperty, value);
            }
        }

        /// <summary>
        /// See <see cref="AdjustmentReasonIDProperty"/>
        /// </summary>
        public Nullable<int> AdjustmentReasonID
        {
            get
            {
                return GetProperty(AdjustmentReasonIDProperty);
            }
            set
            {
                SetProperty(AdjustmentReasonIDProperty, value);
            }
        }

        /// <summary>
        /// See <see cref="AdditionalCommentProperty"/>
        /// </summary>
        public string AdditionalComment
        {
            get
            {
                return GetProperty(AdditionalCommentProperty);
            }
            set
            {
                SetProperty(AdditionalCommentProperty, value);
            }
        }

        /// <summary>
        /// See <see cref="CycleNumberProperty"/>
        /// </summary>
        public Nullable<int> CycleNumber
        {
            get
            {
                return GetProperty(CycleNumberProperty);
            }
            set
            {
                SetProperty(CycleNumberProperty, value);
            }
        }

        /// <summary>
        /// See <see cref="CreatedDateProperty"/>
        /// </summary>
        public DateTime CreatedDate
        {
            get
            {
                // The value is stored in UTC and converted to local time on every read.
                return FASTER.Application.Common.Function.ToLocalTime(GetProperty(CreatedDateProperty));
            }
        }

        /// <summary>
        /// See <see cref="CreatedUserIDProperty"/>
        /// </summary>
        public int CreatedUserID
        {
            get
            {
                return GetProperty(CreatedUserIDProperty);
            }
        }

        public decimal UnitCost
        {
            get
            {
                return GetProperty(UnitCostProperty);
            }
            set
            {
                SetProperty(UnitCostProperty, value);
            }
        }

        public decimal ShippingCost
        {
            get
            {
                return GetProperty(ShippingCostProperty);
            }
            set
            {
                SetProperty(ShippingCostProperty, value);
            }
        }

        public decimal TaxCost
        {
            get
            {
                return GetProperty(TaxCostProperty);
            }
            set
            {
                SetProperty(TaxCostProperty, value);
            }
        }

        public bool IsCallFromWebService
        {
            get
            {
                return GetProperty(IsCallFromWebServiceProperty);
            }
            set
            {
                SetProperty(IsCallFromWebServiceProperty, value);
            }
        }

        public DateTime TransactionDate
        {
            get
            {
                return FASTER.Application.Common.Function.ToLocalTime(GetProperty(TransactionDateProperty));
            }
            set
            {
                // The setter converts to UTC before storing and the getter converts back. A value
                // set and then read comes back as local time, not as the raw stored value.
                SetProperty(TransactionDateProperty, FASTER.Application.Common.Function.ToUtc(value));
            }
        }

        /// <summary>
        /// See <see cref="Crc32Property"/>
        /// </summary>
        public uint Crc32
        {
            get
            {
                return GetProperty(Crc32Property);
            }
        }

        #endregion Public Properties

        #region Private Constants

        #region Property Definition

        /// <summary>
        /// Field metadata - Part Variance ID
        /// </summary>
        private static readonly PropertyInfo<int> PartVarianceIDProperty =
            RegisterProperty<int>(typeof(PartVariance), new PropertyInfo<int>("PartVarianceID",
                                                                              "Part Variance ID"));

        /// <summary>
        /// Field metadata - Part ID
        /// </summary>
        private static readonly PropertyInfo<int> PartIDProperty =
            RegisterProperty<int>(typeof(PartVariance), new PropertyInfo<int>("PartID", "Part ID"));

        /// <summary>
        /// Field metadata - Count
        /// </summary>
        private static readonly PropertyInfo<decimal> CountProperty =
            RegisterProperty<decimal>(typeof(PartVariance), new PropertyInfo<decimal>("Count", "Count"));

        /// <summary>
        /// Field metadata - Variance
        /// </summary>
        private static readonly PropertyInfo<decimal> VarianceProperty =
            RegisterProperty<decimal>(typeof(PartVariance), new PropertyInfo<decimal>("Variance", "Variance"));

        /// <summary>
        /// Field metadata - Original Variance
        /// </summary>
        private static readonly PropertyInfo<decimal> OriginalVarianceProperty =
            RegisterProperty<decimal>(typeof(PartVariance), new PropertyInfo<decimal>("OriginalVariance", "Original Variance"));

        /// <summary>
        /// Field metadata - Adjustment Reason ID
        /// </summary>
        private static readonly PropertyInfo<Nullable<int>> AdjustmentReasonIDProperty =
            RegisterProperty<Nullable<int>>(typeof(PartVariance), new PropertyInfo<Nullable<int>>("AdjustmentReasonID",
                                                                                                  "Adjustment Reason ID"));

        /// <summary>
        /// Field metadata - Additional Comment
        /// </summary>
        private static readonly PropertyInfo<string> AdditionalCommentProperty =
            RegisterProperty<string>(typeof(PartVariance), new PropertyInfo<string>("AdditionalComment",
                                                                                    "Additional Comment"));

        /// <summary>
        /// Field metadata - Cycle Number
        /// </summary>
        private static readonly PropertyInfo<Nullable<int>> CycleNumberProperty =
            RegisterProperty<Nullable<int>>(typeof(PartVariance),
                                            new PropertyInfo<Nullable<int>>("CycleNumber", "Cycle Number"));

        /// <summary>
        /// Field metadata - Created Date
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty<DateTime>(typeof(PartVariance), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));

        /// <summary>
        /// Field metadata - Created User ID
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty =
            RegisterProperty<int>(typeof(PartVariance),
                                  new PropertyInfo<int>("CreatedUserID", "Created User ID"));

        /// <summary>
        /// These cost fields and the web service flag are never read from the database in Fetch.
        /// They only feed the transaction that Insert posts, so on a fetched object they keep their
        /// defaults.
        /// </summary>
        private static readonly PropertyInfo<decimal> UnitCostProperty = RegisterProperty<decimal>(c => c.UnitCost);
        private static readonly PropertyInfo<decimal> ShippingCostProperty = RegisterProperty<decimal>(c => c.ShippingCost);
        private static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(c => c.TaxCost);
        private static readonly PropertyInfo<bool> IsCallFromWebServiceProperty = RegisterProperty<bool>(c => c.IsCallFromWebService);

        private static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty<DateTime>(c => c.TransactionDate);

        /// <summary>
        /// Field metadata - Crc32
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);

        #endregion Property Definition

        #endregion Private Constants

        #region Business Methods

        /// <summary>
        /// <see cref="PartVariance"/> object's primary key. 
        /// </summary>
        protected override object GetIdValue()
        {
            // The base class uses this value as the object's identity.
            return PartID;
        }

        /// <summary>
        /// Adds the business rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // Count must lie between 0 and 999,999,999.999, which is up to nine integer digits and
            // three decimals.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<decimal>(CountProperty, 0.000M));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(CountProperty, 999999999.999M));
            // Variance has only an upper limit. It may be negative, and a negative variance is
            // posted as a stock-out transaction.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(VarianceProperty, 999999999.999M));
        }
        #endregion Business Methods

        #region Data Access

        /// <summary>
        /// Carries out object data prepration.
        /// </summary>
        [Csla.RunLocal]
        protected override void DataPortal_Create()
        {
            // This cast throws InvalidCastException unless the current identity is a
            // ZENNOTIAIdentity.
            LoadProperty(CreatedUserIDProperty, ((FASTER.Application.Security.ZENNOTIAIdentity)(Csla.ApplicationContext.User.Identity)).UserId);
            // Rules are checked at creation so a new object reports broken rules before any
            // property is set.
            CheckObjectRules();
        }


        /// <summary>
        /// Loads a <see cref="PartVariance" /> object from the database.
        /// </summary>
        /// <param name="rdr"><see cref="FASTER.Application.Common.NullableDataReader"/> for accessing the <see cref="PartVariance" /> object. </param>
        private void Fetch(FASTER.Application.Common.NullableDataReader rdr)
        {
            LoadProperty(PartVarianceIDProperty, rdr.GetInt32("PartVarianceID"));
            LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));
            LoadProperty(CountProperty, rdr.GetDecimal("Count"));
            LoadProperty(VarianceProperty, rdr.GetDecimal("Variance"));
            // OriginalVariance is loaded from the same Variance column, so it starts equal to
            // Variance. Comparing the two shows whether the variance was changed after loading.
            LoadProperty(OriginalVarianceProperty, rdr.GetDecimal("Variance"));
            LoadProperty(AdjustmentReasonIDProperty, rdr.GetNullableInt32("AdjustmentReasonID"));
            LoadProperty(AdditionalCommentProperty, rdr.GetNullableString("AdditionalComment"));
            LoadProperty(CycleNumberProperty, rdr.GetNullableInt32("CycleNumber"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            // The checksum is taken over the whole field manager after every field is loaded.
            // Loading any field after this line would leave it out of the checksum.
            LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Inserts a new <see cref="PartVariance" /> object in the database. 
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (FASTER.Application.Common.ZennotiaConnectionManager cmp = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (FASTER.Application.Common.CommandWrapper cmd = cmp.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PartVarianceInsert"))
            {
                // SetParameters also overwrites CreatedUserID with the current user, so the
                // creator saved is always whoever performs the insert.
                SetParameters(cmp, cmd);
                cmd.Parameters.Add(cmp.CreateOutParameter("@p_PartVarianceID", System.Data.DbType.Int32));
                cmd.Parameters.Add(cmp.CreateOutParameter("@p_CreatedDate", System.Data.DbType.DateTime));
                // CheckRowsAffected turns an unexpected row count into an error before the output
                // parameters are read.
                FASTER.Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
                    FASTER.Application.Common.ExceptionResources.PartVarianceNew, this);

                // These casts throw if the procedure returns DBNull for either output.
                LoadProperty(PartVarianceIDProperty, (int)cmd.Parameters["@p_PartVarianceID"].Value);
                LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);

                // Web service callers post a NonConsumable transaction using the supplied date and
                // costs. All other callers post an inventory transaction dated at the current UTC
                // time.
                if (ReadProperty(IsCallFromWebServiceProperty).Equals(true))
                {
                    // This runs inside the insert's transaction scope, so if posting the
                    // transaction fails, the variance insert is rolled back too.
                    CreatePerpetualLayerForShadowInventory();
                }
                else
                {
                    CreatePerpetualLayer();
                }
                LoadProperty(OriginalVarianceProperty, ReadProperty(VarianceProperty));
                // The checksum is taken from the stored row as a fresh fetch computes it, so a
                // delete on this same instance compares against matching values.
                PartVariance stored = GetStored(ReadProperty(PartVarianceIDProperty));
                LoadProperty(Crc32Property, stored != null ? stored.Crc32 : FASTER.Application.Common.Function.GetChecksum(FieldManager));
            }
        }

        /// <summary>
        /// Sets the parameters.
        /// </summary>
        /// <param name="ctx">The CTX.</param>
        /// <param name="cmd">The command.</param>
        private void SetParameters(FASTER.Application.Common.ZennotiaConnectionManager ctx, FASTER.Application.Common.CommandWrapper cmd)
        {
            // The creator is reset from the current identity every time parameters are built, so
            // any value set earlier is ignored.
            LoadProperty(CreatedUserIDProperty, ((FASTER.Application.Security.ZENNOTIAIdentity)(Csla.ApplicationContext.User.Identity)).UserId);
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", ReadProperty(PartIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Count", ReadProperty(CountProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Variance", ReadProperty(VarianceProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AdjustmentReasonID", ReadProperty(AdjustmentReasonIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AdditionalComment", ReadProperty(AdditionalCommentProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CycleNumber", ReadProperty(CycleNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
        }

        /// <summary>
        /// Deletes the self.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            FASTER.Application.Common.Logger.Info("PartVariance DataPortal_DeleteSelf");
            // The delete is keyed on PartVarianceID, not on the PartID returned by GetIdValue.
            DataPortal_Delete(ReadProperty(PartVarianceIDProperty));
        }

        /// <summary>
        /// Deletes <see cref="PartVariance"/> object from database.
        /// </summary>
        /// <param name="partVarianceID">Primary Key for the <see cref="PartVariance"/> object.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int partVarianceID)
        {
            using (FASTER.Application.Common.ZennotiaConnectionManager cmp = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The stored row is re-read and compared before deleting, inside the same
                // transaction, so a row changed by someone else since loading is not deleted.
                CheckConcurrency(partVarianceID);

                using (FASTER.Application.Common.CommandWrapper cmd = cmp.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PartVarianceDelete"))
                {
                    cmd.Parameters.Add(cmp.CreateParameter("@p_PartVarianceID", partVarianceID));
                    // The user name is sent to the procedure as context information.
                    cmd.Parameters.Add(cmp.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
                    FASTER.Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
                        FASTER.Application.Common.ExceptionResources.PartVarianceDelete, this);
                }
            }
        }

        /// <summary>
        /// Creates the perpetual layer.
        /// </summary>
        private void CreatePerpetualLayer()
        {
            // Only a strictly positive variance posts a stock-in. A zero variance falls to the
            // stock-out branch with a quantity of 0.
            if (ReadProperty(VarianceProperty) > 0)
            {
                FASTER.Business.Inventory.TransactionHelper.CreateInventoryInTransaction(ReadProperty(PartIDProperty), ReadProperty(PartVarianceIDProperty), ReadProperty(VarianceProperty), FASTER.Application.Common.Function.GetCurrentUtcDate());
            }
            else
            {
                // The out transaction takes a positive quantity. For example, a variance of -4
                // posts a stock-out of 4.
                decimal variance = -1 * ReadProperty(VarianceProperty);
                // The worksheet enum is cast to the transaction type enum, which relies on both
                // enums sharing the same underlying value for Inventory.
                FASTER.Business.Inventory.TransactionHelper.CreateInventoryOutTransaction((FASTER.Application.Common.InventoryTransactionType)FASTER.Application.Common.InventoryWorksheetType.Inventory, ReadProperty(PartIDProperty), ReadProperty(PartVarianceIDProperty), variance,
               FASTER.Application.Common.Function.GetCurrentUtcDate());
            }
        }

        /// <summary>
        /// Creates the perpetual layer for shadow inventory.
        /// </summary>
        private void CreatePerpetualLayerForShadowInventory()
        {
            // Property checks are bypassed so the public getters can be read inside the data
            // portal without authorization checks.
            using (BypassPropertyChecks)
            {
                if (Variance > 0)
                {
                    // This path uses TransactionDate as loaded, not the current time, and passes
                    // the caller-supplied unit, shipping and tax costs.
                    FASTER.Business.Inventory.TransactionHelper.CreateInventoryInTransaction(PartID, PartVarianceID, Variance, ReadProperty(TransactionDateProperty), FASTER.Application.Common.InventoryTransactionType.NonConsumable, UnitCost, ShippingCost, TaxCost);
                }
                else
                {
                    // The sign is flipped here as in CreatePerpetualLayer. For example, a variance
                    // of -2.5 posts an out quantity of 2.5.
                    decimal variance = -1 * Variance;
                    FASTER.Business.Inventory.TransactionHelper.CreateInventoryOutTransaction(FASTER.Application.Common.InventoryTransactionType.NonConsumable, PartID, PartVarianceID, variance,
                        ReadProperty(TransactionDateProperty), UnitCost, ShippingCost, TaxCost);
                }
            }
        }

        /// <summary>
        /// Checks the concurrency.
        /// </summary>
        /// <param name="partVarianceID">The part variance ID.</param>
        private void CheckConcurrency(int partVarianceID)
        {
            PartVariance checkObj = GetStored(partVarianceID);

            // A missing row means the variance was already deleted, so this reports that the
            // entity does not exist rather than a concurrency error.
            if (object.Equals(checkObj, null))
            {
                throw new DataPortalException(string.Format(FASTER.Application.Common.StringResources.EntityNotExist, "PartVariance"), this);
            }

            // Any difference between the loaded checksum and the current row's checksum aborts the
            // delete before the delete procedure runs.
            if (!(ReadProperty(Crc32Property).Equals(checkObj.Crc32)))
            {
                throw new DataPortalException(
                    string.Format(FASTER.Application.Common.StringResources.ConcurrencyException, "PartVariance"), this);
            }
        }

        /// <summary>
        /// Reads the stored row of a part variance.
        /// </summary>
        /// <param name="partVarianceID">The part variance ID.</param>
        /// <returns>The stored <see cref="PartVariance"/>, or null when no row is found.</returns>
        private static PartVariance GetStored(int partVarianceID)
        {
            using (FASTER.Application.Common.ZennotiaConnectionManager cmp = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (FASTER.Application.Common.CommandWrapper cmd = cmp.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PartVarianceGet"))
            {
                cmd.Parameters.Add(cmp.CreateParameter("@p_PartVarianceID", partVarianceID));
                using (FASTER.Application.Common.NullableDataReader rdr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
                {
                    // The fresh copy goes through Fetch, so its checksum is computed the same
                    // way as the one loaded into an instance.
                    return rdr.Read() ? new PartVariance(rdr) : null;
                }
            }
        }

        /// <summary>
        /// This returns false only when the lookup throws a DataPortalException. Every other
        /// outcome counts as a receipt existing.
        /// </summary>
        public static bool ReceiveTransactionExist(int PartID)
        {
            return Csla.DataPortal.Execute<ReceiveTransactionExistCommand>(new ReceiveTransactionExistCommand(PartID)).Exist;
        }
        #endregion Data Access

        #region SubClasses

        [Serializable]
        class ReceiveTransactionExistCommand : Csla.CommandBase<ReceiveTransactionExistCommand>
        {
            private readonly int _partID;
            private bool _exist;

            public bool Exist
            {
                get { return _exist; }
            }

            public ReceiveTransactionExistCommand(int PartID)
            {
                // The result defaults to true and is cleared only by the exception handler in
                // DataPortal_Execute.
                _exist = true;
                _partID = PartID;
            }

            protected override void DataPortal_Execute()
            {
                try
                {
                    // The return value is discarded. Only whether the call throws decides the
                    // result, using average costing and the CreditMemo worksheet type.
                    FASTER.BusinessInfo.Part.TransactionInfo.GetReceiveInTransactionInfo(_partID, FASTER.Application.Common.CostingMethodType.Average, (int)FASTER.Application.Common.InventoryWorksheetType.CreditMemo);
                }
                catch (Csla.DataPortalException)
                {
                    // Only a DataPortalException is caught. Any other exception propagates to the
                    // caller of ReceiveTransactionExist.
                    _exist = false;
                }
            }
        }
        #endregion
    }
}
