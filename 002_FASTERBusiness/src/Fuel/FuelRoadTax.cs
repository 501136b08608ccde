/*
 * Represents one fuel road tax rate row for a vendor fuel site pump and effective date range, and
 * saves it through stored procedures. It also computes a road tax cost for a fuel transaction.
 * Insert and update each run a duplicate check, and update first runs a concurrency check. Both
 * send the shared parameters built by SetValues, read the output dates back, then reload the row
 * through DataPortal_Fetch. Fetch is the single place that maps a reader row onto the properties
 * and recomputes the Crc32 checksum. CheckConcurrency compares that checksum with the one from a
 * fresh read.
 */
using System;
using System.Data;
using System.Transactions;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla;
using Csla.Data;

namespace FASTER.Business.Fuel
{
    [Serializable]
    public class FuelRoadTax : BusinessBase<FuelRoadTax>
    {
        /// <summary>
        /// Database key. It has a private setter, so it is only loaded from a reader row in Fetch
        /// or from the insert procedure's output parameter.
        /// </summary>
        public static readonly PropertyInfo<int> FuelRoadTaxIDProperty = RegisterProperty<int>(c => c.FuelRoadTaxID);
        
        public int FuelRoadTaxID
        {
            get { return GetProperty(FuelRoadTaxIDProperty); }
            private set { LoadProperty(FuelRoadTaxIDProperty, value); }
        }

        public static readonly PropertyInfo<int> VendorFuelSitePumpIDProperty = RegisterProperty<int>(c => c.VendorFuelSitePumpID);

        public int VendorFuelSitePumpID
        {
            get { return GetProperty(VendorFuelSitePumpIDProperty); }
            set { SetProperty(VendorFuelSitePumpIDProperty, value); }
        }

        public static readonly PropertyInfo<int> UnitIDProperty = RegisterProperty<int>(c => c.UnitID);

        public int UnitID
        {
            get { return GetProperty(UnitIDProperty); }
            set { SetProperty(UnitIDProperty, value); }
        }

        public static readonly PropertyInfo<int> FuelRoadTaxTypeIDProperty = RegisterProperty<int>(c => c.FuelRoadTaxTypeID);

        public int FuelRoadTaxTypeID
        {
            get { return GetProperty(FuelRoadTaxTypeIDProperty); }
            set { SetProperty(FuelRoadTaxTypeIDProperty, value); }
        }

        /// <summary>
        /// Held in local time on the object. SetValues and the exists checks convert it with ToUtc
        /// before sending, and Fetch converts the stored value back with ToLocalTime.
        /// </summary>
        public static readonly PropertyInfo<DateTime> EffectiveStartDateTimeProperty = RegisterProperty<DateTime>(c => c.EffectiveStartDateTime);

        public DateTime EffectiveStartDateTime
        {
            get { return GetProperty(EffectiveStartDateTimeProperty); }
            set { SetProperty(EffectiveStartDateTimeProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> EffectiveEndDateTimeProperty = RegisterProperty<DateTime>(c => c.EffectiveEndDateTime);

        public DateTime EffectiveEndDateTime
        {
            get { return GetProperty(EffectiveEndDateTimeProperty); }
            set { SetProperty(EffectiveEndDateTimeProperty, value); }
        }

        public static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);

        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        public static readonly PropertyInfo<decimal> FuelRoadTaxValueProperty = RegisterProperty<decimal>(c => c.FuelRoadTaxValue);

        public decimal FuelRoadTaxValue
        {
            get { return GetProperty(FuelRoadTaxValueProperty); }
            set { SetProperty(FuelRoadTaxValueProperty, value); }
        }

        /// <summary>
        /// Unlike the effective dates, the audit dates are loaded as the database returns them,
        /// with no ToLocalTime conversion.
        /// </summary>
        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);

        public DateTime CreatedDate
        {
            get { return GetProperty(CreatedDateProperty); }
            private set { LoadProperty(CreatedDateProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);

        public DateTime ModifiedDate
        {
            get { return GetProperty(ModifiedDateProperty); }
            private set { LoadProperty(ModifiedDateProperty, value); }
        }

        /// <summary>
        /// Set from the current identity when the object is created, and sent only by the insert
        /// procedure.
        /// </summary>
        public static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
            private set { LoadProperty(CreatedUserIDProperty, value); }
        }

        /// <summary>
        /// SetValues overwrites this with the current user on every insert and update, before the
        /// parameter is added.
        /// </summary>
        public static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
            private set { LoadProperty(ModifiedUserIDProperty, value); }
        }

        /// <summary>
        /// Computed by Fetch from the field manager after all other fields are loaded.
        /// CheckConcurrency compares it against the value from a fresh read of the same row.
        /// </summary>
        [NotUndoable]
        public static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);

        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
            private set { LoadProperty(Crc32Property, value); }
        }

        /// <summary>
        /// FuelSite and the description fields after it are display values filled only from the get
        /// procedure's row. They are never sent on insert or update, so they only change when the
        /// row is reloaded.
        /// </summary>
        public static readonly PropertyInfo<string> FuelSiteProperty = RegisterProperty<string>(c => c.FuelSite);

        public string FuelSite
        {
            get { return GetProperty(FuelSiteProperty); }
            private set { LoadProperty(FuelSiteProperty, value); }
        }

        public static readonly PropertyInfo<string> FuelSiteDescProperty = RegisterProperty<string>(c => c.FuelSiteDesc);

        public string FuelSiteDesc
        {
            get { return GetProperty(FuelSiteDescProperty); }
            private set { LoadProperty(FuelSiteDescProperty, value); }
        }
        public static readonly PropertyInfo<string> FuelPumpDescProperty = RegisterProperty<string>(c => c.FuelPumpDesc);

        public string FuelPumpDesc
        {
            get { return GetProperty(FuelPumpDescProperty); }
            private set { LoadProperty(FuelPumpDescProperty, value); }
        }

        public static readonly PropertyInfo<string> FuelPumpProperty = RegisterProperty<string>(c => c.FuelPump);

        public string FuelPump
        {
            get { return GetProperty(FuelPumpProperty); }
            private set { LoadProperty(FuelPumpProperty, value); }
        }

        public static readonly PropertyInfo<string> FuelDescProperty = RegisterProperty<string>(c => c.FuelDesc);

        public string FuelDesc
        {
            get { return GetProperty(FuelDescProperty); }
            private set { LoadProperty(FuelDescProperty, value); }
        }

        public static readonly PropertyInfo<string> FuelProperty = RegisterProperty<string>(c => c.Fuel);

        public string Fuel
        {
            get { return GetProperty(FuelProperty); }
            private set { LoadProperty(FuelProperty, value); }
        }

        public static readonly PropertyInfo<string> RoadTaxTypeDescProperty = RegisterProperty<string>(c => c.RoadTaxTypeDesc);

        public string RoadTaxTypeDesc
        {
            get { return GetProperty(RoadTaxTypeDescProperty); }
            private set { LoadProperty(RoadTaxTypeDescProperty, value); }
        }

        public static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(c => c.UnitMeasure);

        public string UnitMeasure
        {
            get { return GetProperty(UnitMeasureProperty); }
            private set { LoadProperty(UnitMeasureProperty, value); }
        }


        /// <summary>
        /// Private so that instances come from the factory methods and the data portal.
        /// </summary>
        private FuelRoadTax()
        { }

        /// <summary>
        /// Used by CheckConcurrency to build a second, independent copy of the stored row for
        /// comparison.
        /// </summary>
        internal FuelRoadTax(SafeDataReader dr)
        {
            Fetch(dr);
        }

        #region Factory Methods

        public static FuelRoadTax NewFuelRoadTax()
        {
            return DataPortal.Create<FuelRoadTax>();
        }

        /// <summary>
        /// Child creation runs Child_Create instead of DataPortal_Create, for objects that will be
        /// saved through a parent list.
        /// </summary>
        public static FuelRoadTax NewChildFuelRoadTax()
        {
            return DataPortal.CreateChild<FuelRoadTax>();
        }

        /// <summary>
        /// Runs DataPortal_Fetch. If no row matches the ID, Fetch is skipped and the returned
        /// object keeps default values, including an ID of 0.
        /// </summary>
        public static FuelRoadTax GetFuelRoadTax(int fuelRoadTaxID)
        {
            return DataPortal.Fetch<FuelRoadTax>(fuelRoadTaxID);
        }

        /// <summary>
        /// Records the creating user. The cast throws InvalidCastException if the current identity
        /// is not a ZENNOTIAIdentity.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            using (this.BypassPropertyChecks)
                CreatedUserID = ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId;

            base.DataPortal_Create();
        }

        [RunLocal]
        protected override void Child_Create()
        {
            using (this.BypassPropertyChecks)
                CreatedUserID = ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId;

            base.Child_Create();
        }

        /// <summary>
        /// A parent list's child update reaches this, so child saves go through the same insert
        /// path as root saves, including the duplicate check and the reload.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_Insert()
        {
            DataPortal_Insert();
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_Update()
        {
            DataPortal_Update();
        }     
        #endregion


        #region Data Access Portal Methods

        /// <summary>
        /// Order is: duplicate check, insert with outputs, copy outputs onto the object, reload the
        /// row. A failure at any step propagates and leaves the transaction scope uncommitted.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs before the insert command is built, so a duplicate throws EntityExist
                // before any row is written.
                CheckInsert();
                
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "inventory.FuelRoadTaxInsert"))
                {
                    SetValues(ctx, cmd);
                    // The new ID and created date are output parameters filled by the procedure.
                    // SetValues has already added the ModifiedDate output that is read below.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_FuelRoadTaxID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", CreatedUserID));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.FuelImportValidationNew, this);

                    // Private setters are used through BypassPropertyChecks, so loading the
                    // generated values does not run rules or mark the object dirty.
                    using (this.BypassPropertyChecks)
                    {
                        FuelRoadTaxID = (int)cmd.Parameters["@p_FuelRoadTaxID"].Value;
                        CreatedDate = (DateTime)cmd.Parameters["@p_CreatedDate"].Value;
                        ModifiedDate = (DateTime)cmd.Parameters["@p_ModifiedDate"].Value;
                    }

                    // Reload the stored row so display fields and the checksum match a fresh read.
                    DataPortal_Fetch(FuelRoadTaxID);
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Order is: concurrency check, duplicate check, update, reload. The concurrency check
            // must compare against the Crc32 from the last Fetch, before the reload replaces it.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (this.BypassPropertyChecks)
                {
                    CheckConcurrency(FuelRoadTaxID);
                }
                
                CheckUpdate();

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "inventory.FuelRoadTaxUpdate"))
                {
                    // Update sends the same shared parameters as insert, plus the existing ID
                    // instead of the insert's output ID.
                    SetValues(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelRoadTaxID", FuelRoadTaxID));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.FuelImportValidationUpdate, this);

                    // Only the modified date comes back from the update procedure; the created
                    // fields keep their loaded values.
                    using (this.BypassPropertyChecks)
                    {
                        ModifiedDate = (DateTime) cmd.Parameters["@p_ModifiedDate"].Value;
                    }

                    // Reload the stored row so display fields and the checksum match a fresh read.
                    DataPortal_Fetch(FuelRoadTaxID);
                }
            }
        }

        /// <summary>
        /// Called by GetFuelRoadTax and after every insert and update. Only the first row is read,
        /// and an empty result leaves all properties unchanged without an error.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "inventory.FuelRoadTaxGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelRoadTaxID", criteria));

                    using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr);
                    }
                }
            }
        }
        #endregion

        #region -- Data Access Support Methods --

        /// <summary>
        /// Asks the exists procedure whether another row clashes on pump and effective range. When
        /// IsObsolete is true the query is not executed at all. For example, saving an obsolete
        /// rate never throws EntityExist.
        /// </summary>
        private void CheckInsert()
        {
            var isExist = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "inventory.FuelRoadTaxIsExist"))
                {
                    using (this.BypassPropertyChecks)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelSitePumpID", VendorFuelSitePumpID));

                        cmd.Parameters.Add(ctx.CreateParameter("@p_EffectiveStartDateTime", Function.ToUtc(EffectiveStartDateTime)));

                        cmd.Parameters.Add(ctx.CreateParameter("@p_EffectiveEndDateTime", Function.ToUtc(EffectiveEndDateTime)));

                        cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", IsObsolete));

                        // Any non-null scalar result counts as an existing match; a null result
                        // means no clash.
                        if (!IsObsolete)
                            isExist = Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                }
            }

            if (isExist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Same check as CheckInsert, with this row's own ID also passed to the procedure. The
        /// obsolete rule is the same: obsolete rows skip the query.
        /// </summary>
        private void CheckUpdate()
        {
            var isExist = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "inventory.FuelRoadTaxIsExist"))
                {
                    using (this.BypassPropertyChecks)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_FuelRoadTaxID", FuelRoadTaxID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelSitePumpID", VendorFuelSitePumpID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_EffectiveStartDateTime", Function.ToUtc(EffectiveStartDateTime)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_EffectiveEndDateTime", Function.ToUtc(EffectiveEndDateTime)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", IsObsolete));

                        if (!IsObsolete)
                            isExist = Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                }
            }

            if (isExist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Maps every column of a get-procedure row onto the properties without running rules. Both
        /// DataPortal_Fetch and the internal reader constructor use it, so their checksums are
        /// computed the same way.
        /// </summary>
        private void Fetch(SafeDataReader dr)
        {
            using (this.BypassPropertyChecks)
            {
                FuelRoadTaxID = dr.GetInt32("FuelRoadTaxID");
                VendorFuelSitePumpID = dr.GetInt32("VendorFuelSitePumpID");
                UnitID = dr.GetInt32("UnitID");
                FuelRoadTaxTypeID = dr.GetInt32("FuelRoadTaxTypeID");
                FuelRoadTaxValue = dr.GetDecimal("FuelRoadTaxValue");
                // Effective dates are converted to local time on read, mirroring the ToUtc
                // conversion applied when they are written.
                EffectiveStartDateTime = Function.ToLocalTime(dr.GetDateTime("EffectiveStartDateTime"));
                EffectiveEndDateTime = Function.ToLocalTime(dr.GetDateTime("EffectiveEndDateTime"));
                IsObsolete = dr.GetBoolean("IsObsolete");
                CreatedDate = dr.GetDateTime("CreatedDate");
                ModifiedDate = dr.GetDateTime("ModifiedDate");
                CreatedUserID = dr.GetInt32("CreatedUserID");
                ModifiedUserID = dr.GetInt32("ModifiedUserID");
                FuelDesc = dr.GetString("FuelDesc");
                FuelPump = dr.GetString("FuelPump");
                FuelSite = dr.GetString("FuelSite");
                Fuel = dr.GetString("Fuel");
                FuelPumpDesc = dr.GetString("FuelPumpDesc");
                FuelSiteDesc = dr.GetString("FuelSiteDesc");
                RoadTaxTypeDesc = dr.GetString("RoadTaxTypeDesc");
                UnitMeasure = dr.GetString("UnitMeasure");
                // Computed last so that the checksum covers the values just loaded rather than any
                // earlier state.
                Crc32 = Function.GetChecksum(this.FieldManager);
            }
        }
        #endregion

        #region --Data Access Support Methods--

        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            using (this.BypassPropertyChecks)
            {
                ModifiedUserID = ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId;
                cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelSitePumpID", VendorFuelSitePumpID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_UnitID", UnitID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_FuelRoadTaxTypeID", FuelRoadTaxTypeID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_FuelRoadTaxValue", FuelRoadTaxValue));
                cmd.Parameters.Add(ctx.CreateParameter("@p_EffectiveStartDateTime", Function.ToUtc(EffectiveStartDateTime)));
                cmd.Parameters.Add(ctx.CreateParameter("@p_EffectiveEndDateTime", Function.ToUtc(EffectiveEndDateTime)));
                cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", IsObsolete));
                cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ModifiedUserID));
            }
        }

        /// <summary>
        /// Optimistic concurrency check. It reads the stored row into a separate object, whose
        /// Fetch computes its own Crc32, and throws if the row is gone or the checksums differ.
        /// Because this object's Crc32 only changes in Fetch, unsaved edits do not affect the
        /// comparison; a change saved by someone else after this object's last load does.
        /// </summary>
        private void CheckConcurrency(int fuelRoadTaxID)
        {
            FuelRoadTax fuelRoadTax = null;
            
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "inventory.FuelRoadTaxGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelRoadTaxID", fuelRoadTaxID));

                    using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            fuelRoadTax = new FuelRoadTax(dr);
                    }
                }
            }

            // A missing row throws EntityNotExist rather than being treated as a concurrency
            // conflict.
            if (Equals(fuelRoadTax, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "FuelRoadTax"), this);

            if (ReadProperty(Crc32Property).Equals(fuelRoadTax.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "FuelRoadTax"), this);
        }
        #endregion

        /// <summary>
        /// Command that runs the road tax cost function on the data portal and carries the result
        /// back.
        /// </summary>
        [Serializable]
        private class GetRoadTaxCostCommand : CommandBase<GetRoadTaxCostCommand>
        {
            #region -- Business Methods --

            /// <summary>
            /// Stays 0 when the function returns no value.
            /// </summary>
            private decimal _roadTaxCost = 0;
            public decimal RoadTaxCost => _roadTaxCost;

            private readonly decimal _fuelQuantity;
            private readonly decimal _unitCost;
            private readonly DateTime _transactionDateTime;
            private readonly int _vendorFuelSitePumpID;

            public GetRoadTaxCostCommand(decimal fuelQuantity, decimal unitCost, DateTime transactionDateTime, int vendorFuelSitePumpID)
            {
                _fuelQuantity = fuelQuantity;
                _unitCost = unitCost;
                _transactionDateTime = transactionDateTime;
                _vendorFuelSitePumpID = vendorFuelSitePumpID;
            }

            #endregion

            #region  -- Command Execution Method --

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // Takes RoadTaxCost from the first row of the table-valued function's result
                    // for the given quantity, unit cost, date and pump.
                    using (var cmd = ctx.CreateCommand(CommandType.Text, "select RoadTaxCost from faster.fx_FuelRoadTax(@p_Qty, @p_CalculatedUnitCost, @p_TransactionDate, @p_VendorFuelSitePumpID)"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Qty", _fuelQuantity));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_CalculatedUnitCost", _unitCost));
                        // Unlike the effective dates, the transaction date is sent without ToUtc
                        // conversion, so the function receives the caller's DateTime as given.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionDate", _transactionDateTime));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelSitePumpID", _vendorFuelSitePumpID));
                        var roadTaxCost = cmd.ExecuteScalar();
                        // A null scalar, meaning no result row, leaves the cost at 0.
                        if (roadTaxCost != null)
                            _roadTaxCost = Convert.ToDecimal(roadTaxCost);
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Public entry to the private command. The result is read from the command returned by
        /// DataPortal.Execute, because that returned instance is the one that ran
        /// DataPortal_Execute.
        /// </summary>
        public static decimal GetRoadTaxCost(decimal fuelQuantity, decimal unitCost, DateTime transactionDateTime, int vendorFuelSitePumpID)
        {
            var command = DataPortal.Execute(new GetRoadTaxCostCommand(fuelQuantity, unitCost, transactionDateTime, vendorFuelSitePumpID));

            return command.RoadTaxCost;
        }

    }
}
