using System;
using System.Data;
using System.Data.SqlTypes;
using Csla;
using System.Security;
using System.Security.Principal;
using FASTER.Application.Common;
using FASTER.Application;
using FASTER.Application.Security;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Serving as the Business Class For AssetSa Object.
    /// </summary>
    [Serializable()]
    public class AssetSa : BusinessBase<AssetSa>
    {
        #region properties

        /// <summary>
        /// Contain the Property Relation to AssetSaID Database Column.
        /// </summary>
        private static readonly PropertyInfo<int> AssetSaIDProperty = RegisterProperty<int>(c => c.AssetSaID);

        /// <summary>
        /// Get the Value of AssetSaID.
        /// </summary>
        public int AssetSaID
        {
            get { return GetProperty(AssetSaIDProperty); }
        }

        /// <summary>
        /// Contain the Property Relation to AssetID Database Column.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);

        /// <summary>
        /// Get and Set the Value of AssetID.
        /// </summary>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        /// <summary>
        /// Contain the Property Relation to SaID Database Column.
        /// </summary>
        private static readonly PropertyInfo<int> SaIDProperty = RegisterProperty<int>(c => c.SaID);

        /// <summary>
        /// Get and Set the Value of SaID.
        /// </summary>
        public int SaID
        {
            get { return GetProperty(SaIDProperty); }
            set { SetProperty(SaIDProperty, value); }
        }

        /// <summary>
        /// Contain the Property Relation to DateCycleID Database Column.
        /// </summary>
        private static readonly PropertyInfo<int?> DateCycleIDProperty = RegisterProperty<int?>(c => c.DateCycleID);

        /// <summary>
        /// Get and Set the Value of DateCycleID.
        /// </summary>
        public int? DateCycleID
        {
            get { return GetProperty(DateCycleIDProperty); }
            set { SetProperty(DateCycleIDProperty, value); }
        }

        /// <summary>
        /// Contain the Property Relation to SaLength Database Column.
        /// </summary>
        private static readonly PropertyInfo<int> SaLengthProperty = RegisterProperty<int>(c => c.SaLength);

        /// <summary>
        /// Get and Set the Value of SaLength.
        /// </summary>
        public int SaLength
        {
            get { return GetProperty(SaLengthProperty); }
            set { SetProperty(SaLengthProperty, value); }
        }

        /// <summary>
        /// Contain the Property Relation to SaDatePreviousDate Database Column.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> SaDatePreviousDateProperty = RegisterProperty<DateTime?>(c => c.SaDatePreviousDate);

        /// <summary>
        /// Get and Set the Value of SaDatePreviousDate.
        /// </summary>
        public DateTime? SaDatePreviousDate
        {
            // Dates are stored in UTC and shown in local time; the setter converts on the way in,
            // so values loaded straight from the database stay in UTC.
            get { return (Function.ToLocalTime(GetProperty(SaDatePreviousDateProperty)));  }
            set { SetProperty(SaDatePreviousDateProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// Contain the Property Relation to SaPrevious Database Column.
        /// </summary>
        private static readonly PropertyInfo<int> SaPreviousProperty = RegisterProperty<int>(c => c.SaPrevious);

        /// <summary>
        /// Get and Set the Value of SaPrevious.
        /// </summary>
        public int SaPrevious
        {
            get { return GetProperty(SaPreviousProperty); }
            set { SetProperty(SaPreviousProperty, value); }
        }

        /// <summary>
        /// Contain the Property Relation to AssetMeterID Database Column.
        /// </summary>
        private static readonly PropertyInfo<int?> AssetMeterIDProperty = RegisterProperty<int?>(c => c.AssetMeterID);

        /// <summary>
        /// Get and Set the Value of AssetMeterID.
        /// </summary>
        public int? AssetMeterID
        {
            get { return GetProperty(AssetMeterIDProperty); }
            set { SetProperty(AssetMeterIDProperty, value); }
        }

        /// <summary>
        /// Contain the Property Relation to MeterTypeID Database Column.
        /// </summary>
        private static readonly PropertyInfo<int> MeterTypeIDProperty = RegisterProperty<int>(c => c.MeterTypeID);  //for accessing asset meter data

        /// <summary>
        /// Get and Set the Value of MeterTypeID.
        /// </summary>
        public int MeterTypeID
        {
            get { return GetProperty(MeterTypeIDProperty);  }
            set { SetProperty(MeterTypeIDProperty, value); }
        }

        /// <summary>
        /// Contain the Property Relation to FuelID Database Column.
        /// </summary>
        private static readonly PropertyInfo<int?> FuelIDProperty = RegisterProperty<int?>(c => c.FuelID);

        /// <summary>
        /// Get and Set the Value of FuelID.
        /// </summary>
        public int? FuelID
        {
            get { return GetProperty(FuelIDProperty);  }
            set { SetProperty(FuelIDProperty, value); }
        }

        /// <summary>
        /// Contain the Property Relation to SaDateNextDate Database Column.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> SaDateNextDateProperty = RegisterProperty<DateTime?>(c => c.SaDateNextDate);

        /// <summary>
        /// Get and Set the Value of SaDateNextDate.
        /// </summary>
        public DateTime? SaDateNextDate
        {
            // Same UTC storage and local display as the previous date.
            get { return Function.ToLocalTime(GetProperty(SaDateNextDateProperty));  }
            set { SetProperty(SaDateNextDateProperty, Function.ToUtc(value)); }        
        }

        /// <summary>
        /// Contain the Property Relation to SaNext Database Column.
        /// </summary>
        private static readonly PropertyInfo<int?> SaNextProperty = RegisterProperty<int?>(c => c.SaNext);

        /// <summary>
        /// Get and Set the Value of SaNext.
        /// </summary>
        public int? SaNext
        {
            get { return GetProperty(SaNextProperty); }
            set { SetProperty(SaNextProperty, value); }
        }

        /// <summary>
        /// Contain the Property Relation to DateCycleDesc Database Column.
        /// </summary>
        private static readonly PropertyInfo<string> DateCycleDescProperty = RegisterProperty<string>(c => c.DateCycleDesc);

        /// <summary>
        /// Get and Set the Value of DateCycleDesc.
        /// </summary>
        public string DateCycleDesc
        {
            get { return GetProperty(DateCycleDescProperty); }
            set { SetProperty(DateCycleDescProperty, value); }
        }

        /// <summary>
        /// Contain the Property Relation to FuelDesc Database Column.
        /// </summary>
        private static readonly PropertyInfo<string> FuelDescProperty = RegisterProperty<string>(c => c.FuelDesc);

        /// <summary>
        /// Get and Set the Value of FuelDesc.
        /// </summary>
        public string FuelDesc
        {
            get { return GetProperty(FuelDescProperty);  }
            set { SetProperty(FuelDescProperty, value); }
        }

        /// <summary>
        /// Contain the Property Relation to MeterDesc Database Column.
        /// </summary>
        private static readonly PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(c => c.MeterDesc);

        /// <summary>
        /// Get and Set the Value of MeterDesc.
        /// </summary>
        public string MeterDesc
        {
            get { return GetProperty(MeterDescProperty); }
            set { SetProperty(MeterDescProperty, value); }
        }

        /// <summary>
        /// Contain the Property Relation to OriginalAssetID Database Column.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalAssetIDProperty = RegisterProperty<int>(c => c.OriginalAssetID);

        /// <summary>
        /// Get the Value of OriginalAssetID.
        /// </summary>
        public int OriginalAssetID
        {
            get { return GetProperty(OriginalAssetIDProperty); }
        }

        /// <summary>
        /// Contain the Property Relation to OriginalSaID Database Column.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalSaIDProperty = RegisterProperty<int>(c => c.OriginalSaID);

        /// <summary>
        /// Get the Value of OriginalSaID.
        /// </summary>
        public int OriginalSaID
        {
            get { return GetProperty(OriginalSaIDProperty); }
        }

        /// <summary>
        /// Contain the Property Relation to Crc32 Database Column.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<UInt32> Crc32Property =
            RegisterProperty<UInt32>(c => c.Crc32);

        /// <summary>
        /// Obtain the calculated checksum value of AssetSa object.
        /// </summary>
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        #endregion

        #region "Constructor"

        /// <summary>
        /// Serving as the Constructor For AssetSa Object.
        /// </summary>
        private AssetSa()
        { /* required by MobileFormatter */
        }

        /// <summary>
        /// Builds an instance from a reader that is already on a row; the caller must have called
        /// Read first.
        /// </summary>
        public AssetSa(NullableDataReader rdr, AssetSaCycleType assetSaCycle)
        {
            // MarkOld makes an instance built straight from a reader count as an existing row
            // rather than a new one; CheckConcurrency builds its database copy this way.
            MarkOld();

            // An enum value outside the three cycles loads nothing, leaving every field at its
            // default.
            if (assetSaCycle == AssetSaCycleType.DateCycle)
            {
                FetchWithDateCycle(rdr);
            }
            else if (assetSaCycle == AssetSaCycleType.FuelCycle)
            {
                FetchWithFuelCycle(rdr);
            }
            else if (assetSaCycle == AssetSaCycleType.MeterCycle)
            {
                FetchWithMeterCycle(rdr);
            }
        }
        #endregion

        #region Cycle type
        /// <summary>
        /// Chooses which column set the reader constructor loads, since each cycle has its own
        /// length, previous and next columns.
        /// </summary>
        public enum AssetSaCycleType
        {
            DateCycle = 0,
            FuelCycle = 1,
            MeterCycle = 2
        }

        #endregion

        #region "Factory Methods"
        protected override object GetIdValue()
        {
            return ReadProperty<int>(AssetSaIDProperty);
        }

        /// <summary>
        /// Checks if the current user has permission to add AssetSa object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> the user is allowed, otherwise <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            return AssetPermission.Check(AssetPerm.Maintenance);
        }

        /// <summary>
        /// Checks if the current user has permission to get AssetSa object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> the user is allowed, otherwise <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.Get);
        }

        /// <summary>
        /// Checks if the current user has permission to delete AssetSa object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> the user is allowed, otherwise <c>false</c>.
        /// </returns>
        public static bool CanDeleteObject()
        {
            return AssetPermission.Check(AssetPerm.Delete);
        }

        /// <summary>
        /// Checks if the current user has permission to edit AssetSa object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> the user is allowed, otherwise <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            return AssetPermission.Check(AssetPerm.Maintenance);
        }

        /// <summary>
        /// Create new AssetSa object.
        /// </summary>
        /// <returns>Newly inserted item of AssetSa object.</returns>
        public static AssetSa NewAssetSa()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetSa"));
            return DataPortal.Create<AssetSa>();
        }

        /// <summary>
        /// Create new AssetSa child object.
        /// </summary>
        /// <returns>Newly inserted item of AssetSa object.</returns>
        public static AssetSa NewChildAssetSa()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetSa"));
            return DataPortal.CreateChild<AssetSa>();
        }

        /// <summary>
        /// Retreive an AssetSa item by date interval.
        /// </summary>
        /// <param name="assetSaID">System generated identification of AssetSa.</param>
        /// <returns>Instance of AssetSa object.</returns>
        public static AssetSa GetSaWithDateInterval(Int32 assetSaID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetSa"));

            return DataPortal.Fetch<AssetSa>(new CriteriaDate(assetSaID));
        }

        /// <summary>
        /// Retreive an AssetSa item by fuel interval.
        /// </summary>
        /// <param name="assetSaID">System generated identification of AssetSa.</param>
        /// <returns>Instance of AssetSa object.</returns>
        public static AssetSa GetSaWithFuelInterval(Int32 assetSaID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetSa"));

            return DataPortal.Fetch<AssetSa>(new CriteriaFuel(assetSaID));
        }

        /// <summary>
        /// Retreive an AssetSa item by meter interval.
        /// </summary>
        /// <param name="assetSaID">System generated identification of AssetSa.</param>
        /// <returns>Instance of AssetSa object.</returns>
        public static AssetSa GetSaWithMeterInterval(Int32 assetSaID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetSa"));

            return DataPortal.Fetch<AssetSa>(new CriteriaMeter(assetSaID));
        }

        /// <summary>
        /// Delete specified item of AssetSa
        /// </summary>
        /// <param name="assetSaID">System generated identification of AssetSa.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(Int32 assetSaID)
        {
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetSa"));

            DataPortal.Delete<AssetSa>(new Criteria(assetSaID));
        }

        /// <summary>
        /// Save the instance of AssetSa.
        /// </summary>
        /// <returns></returns>
        public new AssetSa Save()
        {
            // Delete permission is checked for deleted objects and add permission for new ones;
            // every other save needs edit permission.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetSa"));
            else if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetSa"));
            else if (!IsDeleted && !CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetSa"));

            return base.Save();
        }
        #endregion

        #region "Factory Methods Implementation"

        /// <summary>
        /// Create a new instance of AssetSa (DataPortal).
        /// </summary>        
        /// <returns>Create a default value of AssetSa instance.</returns>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            // Only object rules are run here, and no database access takes place when an object is
            // created.
            CheckObjectRules();
        }

        /// <summary>
        /// Create a new instance of AssetSa (DataPortalChild).
        /// </summary>        
        /// <returns>Create a default value of AssetSa instance.</returns>
        [RunLocal()]
        protected override void Child_Create()
        {
            CheckObjectRules();
        }

        /// <summary>
        /// Private method used to retreive a single item of AssetSa object with date cycle.
        /// </summary>
        /// <param name="criteria">Consists of list of criteria parameters used to determine record for retrieval.</param>
        private void DataPortal_Fetch(CriteriaDate criteriaDate)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaWithDateCycleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetSaID", criteriaDate.AssetSaID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // A missing row throws rather than returning an empty object.
                        if (rdr.Read())
                        {
                            FetchWithDateCycle(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.AssetSaDateCycleGet, this);
                    }
                }
            }
        }

        private void FetchWithDateCycle(NullableDataReader rdr)
        {
            LoadProperty(AssetSaIDProperty, rdr.GetInt32("AssetSaID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(SaIDProperty, rdr.GetInt32("SaID"));
            LoadProperty(DateCycleIDProperty, rdr.GetInt32("DateCycleID"));
            // Each cycle stores its length in its own column, and all three are mapped to the
            // shared SaLength.
            LoadProperty(SaLengthProperty, rdr.GetInt32("SaDateLength"));
            LoadProperty(SaDatePreviousDateProperty, rdr.GetNullableDateTime("SaDatePreviousDate"));
            LoadProperty(SaDateNextDateProperty, rdr.GetNullableDateTime("SaDateNextDate"));
            LoadProperty(DateCycleDescProperty, rdr.GetNullableString("DateCycleDesc"));

            // Used to check data update for concurrency handling
            LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
            LoadProperty(OriginalSaIDProperty, ReadProperty(SaIDProperty));
            // The checksum is taken over every field loaded so far, including the original IDs, so
            // it must stay the last step; loading a field after it would make later concurrency
            // checks fail.
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));   // Calculate the checksum and storing
        }

        /// <summary>
        /// Private method used to retreive a single item of AssetSa object with fuel cycle.
        /// </summary>
        /// <param name="criteria">Consists of list of criteria parameters used to determine record for retrieval.</param>
        private void DataPortal_Fetch(CriteriaFuel criteriaFuel)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaWithFuelCycleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetSaID", criteriaFuel.AssetSaID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            FetchWithFuelCycle(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.AssetSaFuelCycleGet, this);
                    }
                }
            }
        }

        private void FetchWithFuelCycle(NullableDataReader rdr)
        {
            LoadProperty(AssetSaIDProperty, rdr.GetInt32("AssetSaID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(SaIDProperty, rdr.GetInt32("SaID"));
            LoadProperty(FuelIDProperty, rdr.GetInt32("FuelID"));
            LoadProperty(SaLengthProperty, rdr.GetInt32("SaFuelLength"));
            LoadProperty(SaPreviousProperty, rdr.GetInt32("SaFuelPrevious"));
            LoadProperty(SaNextProperty, rdr.GetInt32("SaFuelNext"));
            LoadProperty(FuelDescProperty, rdr.GetNullableString("FuelDesc"));

            // Used to check data update for concurrency handling
            LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
            LoadProperty(OriginalSaIDProperty, ReadProperty(SaIDProperty));
            // The checksum must be computed after all other fields are loaded, for the same reason
            // as in the date-cycle fetch.
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));   // Calculate the checksum and storing
        }

        /// <summary>
        /// Private method used to retreive a single item of AssetSa object with meter cycle.
        /// </summary>
        /// <param name="criteria">Consists of list of criteria parameters used to determine record for retrieval.</param>
        private void DataPortal_Fetch(CriteriaMeter criteriaMeter)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaWithMeterCycleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetSaID", criteriaMeter.AssetSaID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            FetchWithMeterCycle(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.AssetSaMeterCycleGet, this);
                    }
                }
            }
        }

        private void FetchWithMeterCycle(NullableDataReader rdr)
        {
            LoadProperty(AssetSaIDProperty, rdr.GetInt32("AssetSaID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(SaIDProperty, rdr.GetInt32("SaID"));
            LoadProperty(AssetMeterIDProperty, rdr.GetInt32("AssetMeterID"));
            LoadProperty(SaLengthProperty, rdr.GetInt32("SaMeterLength"));
            LoadProperty(SaPreviousProperty, rdr.GetInt32("SaMeterPrevious"));
            LoadProperty(SaNextProperty, rdr.GetInt32("SaMeterNext"));
            LoadProperty(MeterDescProperty, rdr.GetNullableString("MeterDesc"));

            // Used to check data update for concurrency handling
            LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
            LoadProperty(OriginalSaIDProperty, ReadProperty(SaIDProperty));
            // Computed last so it covers every loaded field; CheckConcurrency compares against
            // this value.
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));   // Calculate the checksum and storing

        }

        /// <summary>
        /// Private method used to insert a new item in the AssetSa.
        //// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The duplicate check runs before any insert command, so an existing
                // asset-and-service pair throws and nothing is written.
                CheckInsert(ReadProperty(AssetIDProperty), ReadProperty(SaIDProperty));       // Checking this row data to be inserted if already exist

                // The cycle type is chosen by which key is set: meter first, then fuel, then date.
                // When none is set, no row is inserted, yet the checksum is still computed.
                if (ReadProperty(AssetMeterIDProperty) != null)
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaWithMeterCycleInsert"))
                    {
                        SetValues(ctx, cmd);

                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetSaID", DbType.Int32));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", ReadProperty(AssetMeterIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SaPrevious", ReadProperty(SaPreviousProperty)));
                        // The next due reading is the previous reading plus the interval length,
                        // for example previous 12000 and length 5000 give a next reading of 17000.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SaNext", ReadProperty(SaPreviousProperty) + ReadProperty(SaLengthProperty)));
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), false, ExceptionResources.AssetSaNew, this);
                        // The new identity comes back through the output parameter once the
                        // command has run.
                        LoadProperty(AssetSaIDProperty, cmd.Parameters["@p_AssetSaID"].Value);
                    }

                }
                else if (ReadProperty(FuelIDProperty) != null)
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaWithFuelCycleInsert"))
                    {
                        SetValues(ctx, cmd);

                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetSaID", DbType.Int32));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", ReadProperty(FuelIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SaPrevious", ReadProperty(SaPreviousProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SaNext", ReadProperty(SaPreviousProperty) + ReadProperty(SaLengthProperty)));
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), false, ExceptionResources.AssetSaNew, this);
                        LoadProperty(AssetSaIDProperty, cmd.Parameters["@p_AssetSaID"].Value);
                    }
                }
                else if (ReadProperty(DateCycleIDProperty) != null)
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaWithDateCycleInsert"))
                    {
                        SetValues(ctx, cmd);

                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetSaID", DbType.Int32));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", ReadProperty(DateCycleIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SaDatePreviousDate", ReadProperty(SaDatePreviousDateProperty)));
                        // Next due date is worked out in local time from the previous date and
                        // cycle, then stored as UTC, so a cycle counted in whole days or months is
                        // not shifted by the UTC offset.
                        if (ReadProperty(SaDatePreviousDateProperty) != null)
                            cmd.Parameters.Add(ctx.CreateParameter("@p_SaDateNextDate", Function.ToUtc((Convert.ToDateTime(Function.CalculateNextDate(ReadProperty(DateCycleIDProperty),Function.ToLocalTime(ReadProperty(SaDatePreviousDateProperty)), ReadProperty(SaLengthProperty)))))));
                        else
                            cmd.Parameters.Add(ctx.CreateParameter("@p_SaDateNextDate", Function.CalculateNextDate(ReadProperty(DateCycleIDProperty), ReadProperty(SaDatePreviousDateProperty), ReadProperty(SaLengthProperty))));
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), false, ExceptionResources.AssetSaNew, this);
                        LoadProperty(AssetSaIDProperty, cmd.Parameters["@p_AssetSaID"].Value);
                    }
                }
                LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
                LoadProperty(OriginalSaIDProperty, ReadProperty(SaIDProperty));
                // Calculate the checksum and storing
                LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                ReloadSaved();
            }
        }

        /// <summary>
        /// Used when assets are created from a template: the schedule's meter type is matched to
        /// the new asset's meter to get AssetMeterID; the first match wins, and with no match the
        /// meter ID stays as it was.
        /// </summary>
        internal void Insert(int assetID, AssetMeterListFromTemplate meterList)
        {
            int meterTypeID = ReadProperty(MeterTypeIDProperty);
            foreach (AssetMeterFromTemplate assetMeter in meterList)
            {
                if (meterTypeID.Equals(assetMeter.MeterTypeID))
                {
                    LoadProperty(AssetMeterIDProperty, assetMeter.AssetMeterFromTemplateID);
                    break;
                }
            }
            DoInsert(assetID);
        }

        /// <summary>
        /// Unlike DataPortal_Insert, this path does no duplicate check and does not refresh the
        /// checksum.
        /// </summary>
        private void DoInsert(int assetFromTemplateID)
        {
            LoadProperty(AssetIDProperty, assetFromTemplateID);

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                if (ReadProperty(AssetMeterIDProperty) != null)
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaWithMeterCycleInsert"))
                    {
                        SetValues(ctx, cmd);

                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetSaID", DbType.Int32));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", ReadProperty(AssetMeterIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SaPrevious", ReadProperty(SaPreviousProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SaNext", ReadProperty(SaPreviousProperty) + ReadProperty(SaLengthProperty)));
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), false, ExceptionResources.AssetSaMeterCycleNew, this);
                        LoadProperty(AssetSaIDProperty, cmd.Parameters["@p_AssetSaID"].Value);
                    }

                }
                else if (ReadProperty(FuelIDProperty) != null)
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaWithFuelCycleInsert"))
                    {
                        SetValues(ctx, cmd);

                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetSaID", DbType.Int32));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", ReadProperty(FuelIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SaPrevious", ReadProperty(SaPreviousProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SaNext", ReadProperty(SaPreviousProperty) + ReadProperty(SaLengthProperty)));
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), false, ExceptionResources.AssetSaFuelCycleNew, this);
                        LoadProperty(AssetSaIDProperty, cmd.Parameters["@p_AssetSaID"].Value);
                    }
                }
                else if (ReadProperty(DateCycleIDProperty) != null)
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaWithDateCycleInsert"))
                    {
                        SetValues(ctx, cmd);

                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetSaID", DbType.Int32));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", ReadProperty(DateCycleIDProperty)));
                        // Here the previous date is always converted to local time and the result
                        // converted to UTC, with no check for a null previous date.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SaDateNextDate", Function.ToUtc(Convert.ToDateTime(Function.CalculateNextDate(ReadProperty(DateCycleIDProperty),Function.ToLocalTime(ReadProperty(SaDatePreviousDateProperty)), ReadProperty(SaLengthProperty))))));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SaDatePreviousDate", ReadProperty(SaDatePreviousDateProperty)));
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), false, ExceptionResources.AssetSaDateCycleNew, this);
                        LoadProperty(AssetSaIDProperty, cmd.Parameters["@p_AssetSaID"].Value);
                    }
                }
            }
        }

        /// <summary>
        /// Private method used to update an item in the AssetSa.
        //// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                // Concurrency runs before the duplicate check, so a row that was changed or
                // removed by someone else is reported before any duplicate error.
                CheckConcurrency(this.ReadProperty(AssetSaIDProperty));
                // The pair is checked for duplicates only when the asset or service ID differs
                // from the values originally loaded; otherwise the row would match itself.
                CheckUpdate(ReadProperty(AssetIDProperty), ReadProperty(SaIDProperty));       // Checking this row data to be updateed if already exist

                if (ReadProperty(AssetMeterIDProperty) != null)
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaWithMeterCycleUpdate"))
                    {
                        SetValues(ctx, cmd);

                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetSaID", ReadProperty(AssetSaIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", ReadProperty(AssetMeterIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SaPrevious", ReadProperty(SaPreviousProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SaNext", ReadProperty(SaPreviousProperty) + ReadProperty(SaLengthProperty)));
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), false, ExceptionResources.AssetSaUpdate, this);
                    }
                }
                else if (ReadProperty(FuelIDProperty) != null)
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaWithFuelCycleUpdate"))
                    {
                        SetValues(ctx, cmd);

                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetSaID", ReadProperty(AssetSaIDProperty)));
                        // The fuel update sends AssetID, while the meter and date updates do not.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SaPrevious", ReadProperty(SaPreviousProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", ReadProperty(FuelIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SaNext", ReadProperty(SaPreviousProperty) + ReadProperty(SaLengthProperty)));
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), false, ExceptionResources.AssetSaUpdate, this);
                    }
                }
                else if (ReadProperty(DateCycleIDProperty) != null)
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaWithDateCycleUpdate"))
                    {
                        SetValues(ctx, cmd);

                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetSaID", ReadProperty(AssetSaIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", ReadProperty(DateCycleIDProperty)));
                        if(ReadProperty(SaDatePreviousDateProperty) != null)
                            cmd.Parameters.Add(ctx.CreateParameter("@p_SaDateNextDate", Function.ToUtc((Convert.ToDateTime(Function.CalculateNextDate(ReadProperty(DateCycleIDProperty), Function.ToLocalTime(ReadProperty(SaDatePreviousDateProperty)), ReadProperty(SaLengthProperty)))))));
                        else
                            cmd.Parameters.Add(ctx.CreateParameter("@p_SaDateNextDate", Function.CalculateNextDate(ReadProperty(DateCycleIDProperty), ReadProperty(SaDatePreviousDateProperty), ReadProperty(SaLengthProperty))));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SaDatePreviousDate", ReadProperty(SaDatePreviousDateProperty)));
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), false, ExceptionResources.AssetSaUpdate, this);
                    }
                }

                LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
                LoadProperty(OriginalSaIDProperty, ReadProperty(SaIDProperty));
                // Calculate the checksum and storing
                LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                ReloadSaved();
            }
        }

        /// <summary>
        /// Reads the row just written back the way CheckConcurrency reads it, so the next value,
        /// the description, the original IDs and the checksum match a fresh read.
        /// </summary>
        private void ReloadSaved()
        {
            if (ReadProperty(DateCycleIDProperty) != null)
                DataPortal_Fetch(new CriteriaDate(ReadProperty(AssetSaIDProperty)));
            else if (ReadProperty(FuelIDProperty) != null)
                DataPortal_Fetch(new CriteriaFuel(ReadProperty(AssetSaIDProperty)));
            else if (ReadProperty(AssetMeterIDProperty) != null)
                DataPortal_Fetch(new CriteriaMeter(ReadProperty(AssetSaIDProperty)));
        }

        /// <summary>
        /// Adds the service ID and interval length, which all insert and update procedures take; it
        /// is called before the cycle-specific parameters are added.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_SaID", ReadProperty(SaIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SaLength", ReadProperty(SaLengthProperty)));
        }

        /// <summary>
        /// Private method used to delete an item in the AssetSa.
        /// </summary>        
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
           
            DataPortal_Delete(new Criteria(ReadProperty(AssetSaIDProperty)));
        }

        /// <summary>
        /// Private method used to delete given item of AssetSa object.
        /// </summary>
        /// <param name="criteria">Consists of list of criteria parameters used to determine record for retrieval.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(Criteria criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Concurrency is checked before the history is removed, so a stale object deletes
                // nothing.
                CheckConcurrency(criteria.AssetSaID);
                // History rows are removed before the schedule row, within the same transaction
                // scope, so a failed delete rolls both back.
                DeleteSaHistTransaction();

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetSaID", criteria.AssetSaID));
                    // Unlike insert and update, the delete passes true to the rows-affected check.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetSaDelete, this);
                }
            }
        }

        private void DeleteSaHistTransaction()
        {
            //Delete the history service transactions
            Sa_HistList saHistList = Sa_HistList.GetList(ReadProperty(AssetSaIDProperty));
            // Saving is skipped when there is no history, which avoids a round trip.
            if (saHistList.Count > 0)
            {
                saHistList.Clear();
                saHistList.Save();
            }
        }

        private void CheckInsert(int assetID, int saID)       // Checking on existing inserted data
        {
            bool isExisting = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaIsExists"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_SaID", saID));

                    // Any non-null scalar counts as an existing row; the value itself is not
                    // inspected.
                    isExisting = !(cmd.ExecuteScalar() == null);
                }
            }
            if (isExisting)
                throw new DataPortalException(Application.Common.StringResources.EntityExist, this);
        }

        private void CheckUpdate(int assetID, int saID)   // Checking on existing updated data
        {
            ChangeState checkState = Function.GetChangeState(ReadProperty(OriginalAssetIDProperty), assetID, ReadProperty(OriginalSaIDProperty), saID);
            // When the asset and service IDs are both as originally loaded, the duplicate check is
            // skipped.
            if(checkState.Equals(ChangeState.Unchanged))
                return;
            
            CheckInsert(assetID, saID);            
        }

        private void CheckConcurrency(int assetSaID)
        {
            AssetSa databaseInstance = null;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                if (ReadProperty(DateCycleIDProperty) != null)
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaWithDateCycleGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetSaID", assetSaID));

                        using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            if (rdr.Read())
                            {
                                databaseInstance = new AssetSa(rdr, AssetSaCycleType.DateCycle);
                            }
                        }
                    }
                }
                else if (ReadProperty(FuelIDProperty) != null)
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaWithFuelCycleGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetSaID", assetSaID));

                        using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            if (rdr.Read())
                            {
                                databaseInstance = new AssetSa(rdr, AssetSaCycleType.FuelCycle);
                            }
                        }
                    }
                }
                else if (ReadProperty(AssetMeterIDProperty) != null)
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaWithMeterCycleGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetSaID", assetSaID));

                        using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            if (rdr.Read())
                            {
                                databaseInstance = new AssetSa(rdr, AssetSaCycleType.MeterCycle);
                            }
                        }
                    }
                }
            }

            // No instance is built when no cycle key is set or the row no longer exists, and both
            // cases end here with the not-exist error.
            if (object.Equals(databaseInstance, null))
                throw new DataPortalException(string.Format(Application.Common.StringResources.EntityNotExist, "AssetSa"), this);

            // The stored checksum is compared with one computed over a fresh copy read from the
            // database, so any change to the row since this object was loaded or saved makes the
            // checksums differ and the save or delete is refused.
            if (!ReadProperty(Crc32Property).Equals(databaseInstance.Crc32))
                throw new DataPortalException(string.Format(Application.Common.StringResources.ConcurrencyException, "AssetSa"), this);
        }
        #endregion

        #region "Criteria Definition"

        /// <summary>
        /// Each fetch criteria class has its own type so that the DataPortal picks the matching
        /// fetch overload for that cycle.
        /// </summary>
        [Serializable()]
        private class CriteriaDate
        {
            private readonly int _assetSaID;

            /// <summary>
            /// Contain the Property Relation to AssetSaID Database Column.
            /// </summary>
            public int AssetSaID
            {
                get { return _assetSaID; }
            }

            public CriteriaDate(int assetSaID)
            {
                this._assetSaID = assetSaID;
            }
        }

        [Serializable()]
        private class CriteriaFuel
        {
            private readonly int _assetSaID;

            /// <summary>
            /// Contain the Property Relation to AssetSaID Database Column.
            /// </summary>
            public int AssetSaID
            {
                get { return _assetSaID; }
            }

            public CriteriaFuel(int assetSaID)
            {
                this._assetSaID = assetSaID;
            }
        }

        [Serializable()]
        private class CriteriaMeter
        {
            private readonly int _assetSaID;

            /// <summary>
            /// Contain the Property Relation to AssetSaID Database Column.
            /// </summary>
            public int AssetSaID
            {
                get { return _assetSaID; }
            }

            public CriteriaMeter(int assetSaID)
            {
                this._assetSaID = assetSaID;
            }
        }

        /// <summary>
        /// Used only for deletes.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _assetSaID;

            /// <summary>
            /// Contain the Property Relation to AssetSaID Database Column.
            /// </summary>
            public int AssetSaID
            {
                get { return _assetSaID; }
            }

            public Criteria(int assetSaID)
            {
                this._assetSaID = assetSaID;
            }
        }

        #endregion
    }
}
