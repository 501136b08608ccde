/*
 * Holds the replacement-cost settings for one asset as a CSLA editable object and persists them
 * through stored procedures. Factory methods check the static Can methods and then go through the
 * DataPortal. Create runs locally. Fetch loads one row. Save dispatches to Insert, Update or
 * DeleteSelf. Every load and write ends by recording OriginalAssetID and a Crc32 checksum of the
 * field values. Before an update or delete, CheckConcurrency refetches the row by that original ID
 * and compares checksums. Insert, and an update that changes AssetID, first run an existence query
 * for the target AssetID.
 */
using System;
using System.ComponentModel;
using Csla;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using System.Security;
using System.Data;

namespace FASTER.Business.Asset
{
	/// <summary>
	/// Read and write asset replacement details.
	/// </summary>
	[Serializable]
	public class AssetTemplateReplace : BusinessBase<AssetTemplateReplace>
	{
		#region Business Properties and Methods

		/// <summary>
		/// AssetID is both the object's identity, returned by GetIdValue, and the key sent to every
		/// stored procedure; editing it after a fetch changes which row an update writes, while
		/// OriginalAssetID still locates the old one.
		/// </summary>
		private static readonly PropertyInfo<int> AssetIDProperty =
			RegisterProperty<int>(typeof(AssetTemplateReplace), new PropertyInfo<int>("AssetID", "Asset ID"));

		/// <summary>
		/// Gets or sets the Asset ID.
		/// </summary>
		/// <value>The Asset ID.</value>
		public int AssetID
		{
			get { return GetProperty(AssetIDProperty); }
			set { SetProperty(AssetIDProperty, value); }
		}

		/// <summary>
		/// The 0.00M default is what a newly created object starts with, and it lies inside the -2
		/// to 2 range enforced in AddBusinessRules, so a fresh object does not break that rule.
		/// </summary>
		private static readonly PropertyInfo<decimal> ConditionFactorProperty =
			RegisterProperty<decimal>(c => c.ConditionFactor, "Condition Factor", 0.00M);

		/// <summary>
		/// Gets or sets the Condition Factor.
		/// </summary>
		/// <value>The Condition Factor.</value>
		public decimal ConditionFactor
		{
			get { return GetProperty(ConditionFactorProperty); }
			set { SetProperty(ConditionFactorProperty, value); }
		}

        private static readonly PropertyInfo<int?> DeprecLifeExpectProperty =
        RegisterProperty<int?>(typeof(AssetTemplateReplace), new PropertyInfo<int?>("DeprecLifeExpect", "Deprec Life Expect"));

        /// <summary>
        /// Gets or sets the Deprec Life Expect.
        /// </summary>
        /// <value>The Deprec Life Expect.</value>
        public int? DeprecLifeExpect
        {
            get { return GetProperty(DeprecLifeExpectProperty); }
            set { SetProperty(DeprecLifeExpectProperty, value); }
        }

        /// <summary>
        /// The backing field holds whatever the setter stored after Function.ToUtc, and that stored
        /// value is what SetValues sends to the database.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> ExpireDateProperty =
            RegisterProperty<DateTime?>(typeof(AssetTemplateReplace), new PropertyInfo<DateTime?>("ExpireDate", "Expire Date"));

        /// <summary>
        /// Gets or sets the Expire Date.
        /// </summary>
        /// <value>The Expire Date.</value>
        public DateTime? ExpireDate
        {
            // Fetch loads the database value straight into the field with LoadProperty, so only
            // this getter applies Function.ToLocalTime on the way out; ReadProperty elsewhere sees
            // the unconverted stored value.
            get { return Function.ToLocalTime(GetProperty(ExpireDateProperty)); }
            // Conversion happens before SetProperty, so rule checks and change tracking see the
            // converted value rather than the caller's original.
            set { SetProperty(ExpireDateProperty, Function.ToUtc(value)); }
        }

        private static readonly PropertyInfo<decimal> InflationRateProperty =
        RegisterProperty<decimal>(typeof(AssetTemplateReplace), new PropertyInfo<decimal>("InflationRate", "Inflation Rate"));

        /// <summary>
        /// Gets or sets the Inflation Rate.
        /// </summary>
        /// <value>The Inflation Rate.</value>
        public decimal InflationRate
        {
            get { return GetProperty(InflationRateProperty); }
            set { SetProperty(InflationRateProperty, value); }
        }

        private static readonly PropertyInfo<decimal> ReplaceCollectedProperty =
        RegisterProperty<decimal>(typeof(AssetTemplateReplace), new PropertyInfo<decimal>("ReplaceCollected", "Replace Collected"));

        /// <summary>
        /// Gets or sets the Replace Collected.
        /// </summary>
        /// <value>The Replace Collected.</value>
        public decimal ReplaceCollected
        {
            get { return GetProperty(ReplaceCollectedProperty); }
            set { SetProperty(ReplaceCollectedProperty, value); }
        }

        private static readonly PropertyInfo<int?> ReplaceFundIDProperty =
        RegisterProperty<int?>(typeof(AssetTemplateReplace), new PropertyInfo<int?>("ReplaceFundID", "Replace Fund ID"));

        /// <summary>
        /// Gets or sets the Replace Fund ID.
        /// </summary>
        /// <value>The Replace Fund ID.</value>
        public int? ReplaceFundID
        {
            get { return GetProperty(ReplaceFundIDProperty); }
            set { SetProperty(ReplaceFundIDProperty, value); }
        }

        private static readonly PropertyInfo<int?> MeterIDProperty =
        RegisterProperty<int?>(typeof(AssetTemplateReplace), new PropertyInfo<int?>("MeterID", "Meter ID"));

        /// <summary>
        /// Gets or sets the Meter ID.
        /// </summary>
        /// <value>The Meter ID.</value>
        public int? MeterID
        {
            get { return GetProperty(MeterIDProperty); }
            set { SetProperty(MeterIDProperty, value); }
        }

        private static readonly PropertyInfo<string> MeterDescProperty =
        RegisterProperty<string>(typeof(AssetTemplateReplace), new PropertyInfo<string>("MeterDesc", "Meter Description"));

        /// <summary>
        /// Gets or sets the Meter Description.
        /// </summary>
        /// <value>The Meter Description.</value>
        public string MeterDesc
        {
            get { return GetProperty(MeterDescProperty); }
            set { SetProperty(MeterDescProperty, value); }
        }

        private static readonly PropertyInfo<int?> ReplaceGroupIDProperty =
        RegisterProperty<int?>(typeof(AssetTemplateReplace), new PropertyInfo<int?>("ReplaceGroupID", "Replace Group ID"));

        /// <summary>
        /// Gets or sets the Replace Group ID.
        /// </summary>
        /// <value>The Replace Group ID.</value>
        public int? ReplaceGroupID
        {
            get { return GetProperty(ReplaceGroupIDProperty); }
            set { SetProperty(ReplaceGroupIDProperty, value); }
        }

        private static readonly PropertyInfo<decimal> ResidualValueProperty =
        RegisterProperty<decimal>(typeof(AssetTemplateReplace), new PropertyInfo<decimal>("ResidualValue", "Residual Value"));

        /// <summary>
        /// Gets or sets the Residual Value.
        /// </summary>
        /// <value>The Residual Value.</value>
        public decimal ResidualValue
        {
            get { return GetProperty(ResidualValueProperty); }
            set { SetProperty(ResidualValueProperty, value); }
        }

        private static readonly PropertyInfo<decimal> SalvageRateProperty =
        RegisterProperty<decimal>(typeof(AssetTemplateReplace), new PropertyInfo<decimal>("SalvageRate", "Salvage Rate"));

        /// <summary>
        /// Gets or sets the Salvage Rate.
        /// </summary>
        /// <value>The Salvage Rate.</value>
        public decimal SalvageRate
        {
            get { return GetProperty(SalvageRateProperty); }
            set { SetProperty(SalvageRateProperty, value); }
        }

        private static readonly PropertyInfo<int?> UsefulLifeProperty =
        RegisterProperty<int?>(typeof(AssetTemplateReplace), new PropertyInfo<int?>("UsefulLife", "Useful Life"));

        /// <summary>
        /// Gets or sets the Useful Life.
        /// </summary>
        /// <value>The Useful Life.</value>
        public int? UsefulLife
        {
            get { return GetProperty(UsefulLifeProperty); }
            set { SetProperty(UsefulLifeProperty, value); }
        }

        private static readonly PropertyInfo<string> ReplaceFundDescProperty =
        RegisterProperty<string>(typeof(AssetTemplateReplace), new PropertyInfo<string>("ReplaceFundDesc", "Replace Fund Description"));

        /// <summary>
        /// Gets or sets the Replace Fund Description.
        /// </summary>
        /// <value>The Replace Fund Description.</value>
        public string ReplaceFundDesc
        {
            get { return GetProperty(ReplaceFundDescProperty); }
            set { SetProperty(ReplaceFundDescProperty, value); }
        }

        private static readonly PropertyInfo<string> ReplaceGroupDescProperty =
        RegisterProperty<string>(typeof(AssetTemplateReplace), new PropertyInfo<string>("ReplaceGroupDesc", "Replace Group Description"));

        /// <summary>
        /// Gets or sets the Replace Group Description.
        /// </summary>
        /// <value>The Replace Group Description.</value>
        public string ReplaceGroupDesc
        {
            get { return GetProperty(ReplaceGroupDescProperty); }
            set { SetProperty(ReplaceGroupDescProperty, value); }
        }


        /// <summary>
        /// OriginalAssetID has no setter; it is only written by LoadProperty after a fetch, insert
        /// or update, and it always copies the AssetID current at that moment.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalAssetIDProperty =
            RegisterProperty<int>(typeof(AssetTemplateReplace), new PropertyInfo<int>("OriginalAssetID", "Original Asset ID"));

        /// <summary>
        /// Gets or sets the AssetID before any change was made on the server so the managed object graph can be updated.
        /// </summary>
        /// <value>The Asset ID.</value>
        public int OriginalAssetID
        {
            // Update and DeleteSelf use this value, not AssetID, to find the stored row, so a
            // pending AssetID edit does not lose track of the record.
            get { return GetProperty(OriginalAssetIDProperty); }
        }


        /// <summary>
        /// Crc32 is the checksum snapshot that CheckConcurrency compares against a freshly fetched
        /// copy; it is recomputed from the FieldManager after each fetch, insert and update, never
        /// through a public setter.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property =
            RegisterProperty<uint>(typeof(AssetTemplateReplace), new PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        /// Gets the Checksum.
        /// </summary>
        /// <value>The Check.</value>
        public uint Crc32
        {
            get { return this.GetProperty(Crc32Property); }
        }

        /// <summary>
        /// Asset replacement object contains the settings that will be used in calculating asset replacement cost based on the assumptions
        /// defined in the object.
        /// </summary>
        protected override void AddBusinessRules()
        {
            // Calling the base first keeps any rules registered by BusinessBase before the
            // property limits below are added.
            base.AddBusinessRules();

            // ConditionFactor accepts -2.0 through 2.0 inclusive; for example 2.0 passes, while
            // 2.01 or -2.5 leave the object invalid until corrected.
            this.BusinessRules.AddRule(new MinValue<decimal>(ConditionFactorProperty, -2.0M));
            this.BusinessRules.AddRule(new MaxValue<decimal>(ConditionFactorProperty, 2.0M));

            // DeprecLifeExpect and UsefulLife are capped at 9999.
            this.BusinessRules.AddRule(new MaxValue<int>(DeprecLifeExpectProperty, 9999));

            // ReplaceCollected has only an upper limit, 9999999.99, so negative amounts are not
            // rejected by these rules.
            this.BusinessRules.AddRule(new MaxValue<decimal>(ReplaceCollectedProperty, 9999999.99M));
            // ResidualValue, SalvageRate and InflationRate share the 9.99999 cap and have no
            // minimum, so values such as -1.5 still pass.
            this.BusinessRules.AddRule(new MaxValue<decimal>(ResidualValueProperty, 9.99999M));
            this.BusinessRules.AddRule(new MaxValue<decimal>(SalvageRateProperty, 9.99999M));
            this.BusinessRules.AddRule(new MaxValue<decimal>(InflationRateProperty, 9.99999M));
            this.BusinessRules.AddRule(new MaxValue<int>(UsefulLifeProperty, 9999));
        }
        #region Factory Methods

        /// <summary>
        /// DataPortal.Create and Fetch build instances through this non-public constructor, so
        /// callers have to use NewAssetReplace or Get.
        /// </summary>
        private AssetTemplateReplace()
        {
            /* Require use of factory methods */
        }

        /// <summary>
        /// Builds an object directly from a reader row that is already positioned, without going
        /// through the DataPortal; CheckConcurrency uses it to materialise the current database
        /// row.
        /// </summary>
        internal AssetTemplateReplace(NullableDataReader rdr)
        {
            // MarkOld flags the instance as existing, so it is not new, before Fetch loads values;
            // a save of such an object would therefore route to update rather than insert.
            MarkOld();
            this.Fetch(rdr);
        }


        #endregion

        #region Id Value

        /// <summary>
        /// The identity CSLA uses for equality and lists is the current AssetID, so it changes if
        /// AssetID is edited.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetIDProperty);
        }

        /// <summary>
        /// Each Can method returns true as written, so the SecurityException branches in the
        /// factory methods and Save are not taken.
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

        /// <summary>
        /// Instantiates the NewAssetReplace object
        /// </summary>
        public static AssetTemplateReplace NewAssetReplace()
        {
            // The permission check runs before DataPortal.Create, so a refusal throws without
            // creating or validating anything.
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateReplace"));

            return DataPortal.Create<AssetTemplateReplace>();
        }

        /// <summary>
        /// Instantiates the ExistingAssetReplace object
        /// </summary>
        public static AssetTemplateReplace Get(int assetID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateReplace"));

            // The int asset ID is passed as the fetch criteria and arrives as the argument of
            // DataPortal_Fetch.
            return DataPortal.Fetch<AssetTemplateReplace>(assetID);
        }

        /// <summary>
        /// Deletes the AssetReplace object
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetID)
        {
            // The Obsolete attribute has its error flag set, so any call to this method fails to
            // compile; deletion goes through marking the object deleted and calling Save, which
            // reaches DataPortal_DeleteSelf.
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed,
                  "AssetTemplateReplace"));

            DataPortal.Delete<AssetTemplateReplace>(new SingleCriteria<AssetTemplateReplace, int>(assetID));
        }


        /// <summary>
        /// This method try to save the object.
        /// </summary>
        public AssetTemplateReplace Save()
        {
            // Checks run in order delete, add, edit, and the edit check applies to every save,
            // including new and deleted objects, so a deleted object must pass both the delete and
            // edit permissions.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateReplace"));


            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateReplace"));

            // After the permission checks, base.Save routes by state: deleted objects go to
            // DataPortal_DeleteSelf, new ones to DataPortal_Insert, and the rest to
            // DataPortal_Update.
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetTemplateReplace"));

            return base.Save();
        }
        #endregion

        #region Data Access - Create



        /// <summary>
        /// Create a new AssetReplace object
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // RunLocal keeps creation on the calling side with no database call; running the
            // object rules here means broken rules on the default values show up straight away.
            this.CheckObjectRules();
        }
        #endregion

        #region Data Access - Fetch Existing AssetReplace object

        /// <summary>
        /// Loads an existing AssetReplace object
        /// </summary>
        /// <param name="criteria">The Asset ID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // Fetches by the supplied asset ID; only the first row returned is read, and an empty
            // result throws the AssetReplaceGet error instead of leaving a blank object.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetReplaceGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria));

                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    // A missing row is an error rather than a new object, so Get on an unknown ID
                    // throws a DataPortalException.
                    if (dr.Read())
                    {
                        this.Fetch(dr);
                    }
                    else
                        throw new DataPortalException(ExceptionResources.AssetReplaceGet, this);
                }
            }
        }

        /// <summary>
        /// Shared by DataPortal_Fetch and the reader constructor, so both produce the same field
        /// values and the same checksum for the same row, which is what makes CheckConcurrency's
        /// comparison meaningful.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(ConditionFactorProperty, rdr.GetDecimal("ConditionFactor"));
            LoadProperty(DeprecLifeExpectProperty, rdr.GetNullableInt32("DeprecLifeExpect"));
            // Nullable columns such as ExpireDate, DeprecLifeExpect and the IDs stay null when the
            // column is null, instead of being coerced to zero or a default.
            LoadProperty(ExpireDateProperty, rdr.GetNullableDateTime("ExpireDate"));
            LoadProperty(InflationRateProperty, rdr.GetDecimal("InflationRate"));
            LoadProperty(ReplaceCollectedProperty, rdr.GetDecimal("ReplaceCollected"));
            LoadProperty(ReplaceFundIDProperty, rdr.GetNullableInt32("ReplaceFundID"));
            LoadProperty(ReplaceGroupIDProperty, rdr.GetNullableInt32("ReplaceGroupID"));
            LoadProperty(ResidualValueProperty, rdr.GetDecimal("ResidualValue"));
            LoadProperty(SalvageRateProperty, rdr.GetDecimal("SalvageRate"));
            LoadProperty(UsefulLifeProperty, rdr.GetNullableInt32("UsefulLife"));
            LoadProperty(ReplaceFundDescProperty, rdr.GetNullableString("ReplaceFundDesc"));
            LoadProperty(ReplaceGroupDescProperty, rdr.GetNullableString("ReplaceGroupDesc"));
            LoadProperty(MeterIDProperty, rdr.GetNullableInt32("MeterID"));
            LoadProperty(MeterDescProperty, rdr.GetNullableString("MeterDesc"));

            // OriginalAssetID is set from the just-loaded AssetID before the checksum is taken;
            // Insert and Update follow the same order, so the stored Crc32 and a refetched copy's
            // Crc32 are produced the same way.
            LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
            // LoadProperty avoids marking the object dirty or running rules, so a freshly fetched
            // object is clean and keeps its checksum as the concurrency baseline.
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));

        }

        #endregion

        #region Data Access - Insert

        /// <summary>
        /// Insert a new AssetReplace object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // Runs inside a TransactionScope because of the Transactional attribute, so a failure
            // in the row-count check rolls the insert back.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Insert is allowed only when the existence query for this AssetID returns a
                // non-null value; otherwise CheckInsert throws before the insert command is built.
                this.CheckInsert(ReadProperty(AssetIDProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetReplaceInsert"))
                {
                    // SetValues adds the AssetID key, the editable fields and the user name;
                    // MeterID is not among them, so inserts do not send it.
                    SetValues(ctx, cmd);

                    // The command must report affected rows; otherwise CheckRowsAffected raises
                    // AssetReplaceNew with this object.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetReplaceNew, this);

                    // After a successful insert the current AssetID becomes the original, and the
                    // checksum is refreshed so the next update's concurrency check compares
                    // against what was just written.
                    LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));

                    /* There is no auto generated fields so nothing to do here */
                }
            }
        }
        #endregion

        #region Data Access - Update

        /// <summary>
        /// Updates the AssetReplace object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Order matters here: concurrency and key checks both run before any write, so a stale
            // object or an invalid new AssetID never reaches the update command.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {                
                // Concurrency is checked against the stored row, found by the AssetID as loaded,
                // before any write; if it throws, the update command is never run.
                this.CheckConcurrency(ReadProperty(OriginalAssetIDProperty));
                // CheckUpdate does nothing when AssetID is unchanged; if it was edited, the new
                // value must pass the same existence query as an insert.
                this.CheckUpdate(ReadProperty(AssetIDProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetReplaceUpdate"))
                {

                    // The update reuses the insert parameters and adds MeterID and
                    // OriginalAssetID, so the update procedure receives two more parameters than
                    // the insert procedure.
                    SetValues(ctx, cmd);
                    // MeterID is sent only on update, so a value set before the first save is not
                    // written until a later update.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MeterID", ReadProperty(MeterIDProperty)));
                    // The AssetID as loaded finds the row when AssetID has been edited.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OriginalAssetID", ReadProperty(OriginalAssetIDProperty)));

                    // Zero affected rows, for example when the row vanished after the concurrency
                    // check, make CheckRowsAffected raise AssetReplaceUpdate and roll back the
                    // transaction.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetReplaceUpdate, this);
                    // Resetting the original ID and checksum after the write makes the saved
                    // values the new baseline; for example, an AssetID edited from 10 to 12 then
                    // becomes OriginalAssetID 12 for later saves.
                    LoadProperty(OriginalAssetIDProperty, ReadProperty(AssetIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));

                }


            }
        }

        /// <summary>
        /// Adds the parameters common to insert and update, taken with ReadProperty so no rules or
        /// conversions run, and tags the call with the current CSLA user's identity name as
        /// ContextInfo.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ConditionFactor", ReadProperty(ConditionFactorProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DeprecLifeExpect", ReadProperty(DeprecLifeExpectProperty)));
            // The stored, already UTC-converted ExpireDate is sent as is, which may be null.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ExpireDate", ReadProperty(ExpireDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_InflationRate", ReadProperty(InflationRateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceCollected", ReadProperty(ReplaceCollectedProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceFundID", ReadProperty(ReplaceFundIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceGroupID", ReadProperty(ReplaceGroupIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ResidualValue", ReadProperty(ResidualValueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SalvageRate", ReadProperty(SalvageRateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_UsefulLife", ReadProperty(UsefulLifeProperty)));
            // The identity name comes from the CSLA application context, so it reflects whichever
            // user that context holds on the side running the DataPortal call.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

        }

        #endregion

        #region Data Access - Delete

        /// <summary>
        /// Self deletes the AssetReplace object from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deletes by the AssetID as loaded, which goes through the same concurrency check as a
            // keyed delete.
            this.DataPortal_Delete(ReadProperty(OriginalAssetIDProperty));
        }

        /// <summary>
        /// Deletes the AssetReplace object from database.
        /// </summary>
        /// <param name="criteria">The Asset ID.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            // The concurrency check runs before the delete command, so a row changed or removed
            // since loading throws and nothing is deleted.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Do the concurrency checking
                this.CheckConcurrency(criteria);

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetReplaceDelete"))
                {
                    // The criteria, which DeleteSelf supplies as OriginalAssetID, selects the row
                    // to delete, with the user name passed alongside as ContextInfo.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

                    // A delete that affects no rows raises AssetReplaceDelete and rolls back the
                    // transaction.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetReplaceDelete, this);

                }


            }

        }
        #endregion

        #region Check



        /// <summary>
        /// Check if the object has been updated since it was loaded
        /// </summary>
        private void CheckConcurrency(int assetID)
        {
            // Stays null unless the query returns a row, which is how the missing-row case is
            // detected below.
            AssetTemplateReplace current = null;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetReplaceGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));

                    // Only the first returned row is used, and it is turned into a full object so
                    // its checksum is computed exactly as this object's was.
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            // The reader constructor marks the copy as old and runs Fetch, giving
                            // it its own Crc32 from the current database values.
                            current = new AssetTemplateReplace(dr);
                        }
                    }
                }
            }

            // No row throws EntityNotExist; a row whose checksum differs from the one recorded at
            // load or last save throws ConcurrencyException, so any column change by another user
            // since then blocks this write.
            if (object.Equals(current, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AssetTemplateReplace"), this);
            else if (!ReadProperty(Crc32Property).Equals(current.Crc32))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetTemplateReplace"), this);

        }

        /// <summary>
        /// Throws when the existence query yields null for the given AssetID; a non-null scalar of
        /// any value lets the insert or key change go ahead.
        /// </summary>
        private void CheckInsert(int assetID)
        {
            bool result = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetIsExists"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    // Only the null test on the scalar decides the outcome; the returned value
                    // itself is not inspected, so DBNull and zero count as existing here.
                    result = object.Equals(cmd.ExecuteScalar(), null);
                }
            }

            // The thrown message uses EntityNotExist without formatting, unlike CheckConcurrency,
            // which formats it with the type name.
            if (result)
            {
                throw new DataPortalException(StringResources.EntityNotExist, this); //relation problem
            }
        }

        /// <summary>
        /// Keeps an unchanged key cheap: updates that do not move the record to another AssetID
        /// skip the database lookup.
        /// </summary>
        private void CheckUpdate(int assetID)
        {
            // Example: loaded with AssetID 10 and unchanged, 10 equals OriginalAssetID 10 and the
            // method returns; if edited to 12, the check on 12 follows.
            if (assetID.Equals(ReadProperty(OriginalAssetIDProperty)))
                return;

            // A changed AssetID is validated with the insert existence check, so the new key must
            // pass the same query an insert would.
            CheckInsert(assetID);
        }
        #endregion
        #endregion
    }
}
