/*
 * Holds one warranty record for an incoming asset as a CSLA business object, with its property
 * values, validation limits and a child list of warranty cycles. A warranty is created empty, as a
 * root or as a child, or loaded from a data reader row, which also fetches its cycle list by
 * warranty ID. It is saved through stored procedures on the multi-tenant connection. Insert must
 * run before the cycle list is inserted, because the cycle rows need the warranty ID that the
 * insert procedure returns.
 */
using System;
using Csla;
using FASTER.Application.Common;
using Csla.Rules.CommonRules;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class IncomingAssetWarranty : BusinessBase<IncomingAssetWarranty>
    {
        #region Properties      

        /// <summary>
        /// Has no public setter. It is filled only by LoadProperty in Fetch and in Insert, which
        /// takes the value from the procedure's output parameter, so a new object reports 0 until
        /// it is inserted.
        /// </summary>
        private static PropertyInfo<int> AssetWarrantyIDProperty = RegisterProperty<int>(typeof(IncomingAssetWarranty), new PropertyInfo<int>("AssetWarrantyID", "Asset Warranty ID"));
        public int AssetWarrantyID
        {
            get { return GetProperty<int>(AssetWarrantyIDProperty); }
        }

        private static PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(IncomingAssetWarranty), new PropertyInfo<int>("AssetID", "Asset ID"));
        public int AssetID
        {
            get { return GetProperty<int>(AssetIDProperty); }
            set { SetProperty<int>(AssetIDProperty, value); }
        }

        private static PropertyInfo<int> AssetWarrantyTypeIDProperty = RegisterProperty<int>(typeof(IncomingAssetWarranty), new PropertyInfo<int>("AssetWarrantyTypeID", "Asset Warranty Type ID"));
        public int AssetWarrantyTypeID
        {
            get { return GetProperty<int>(AssetWarrantyTypeIDProperty); }
            set { SetProperty<int>(AssetWarrantyTypeIDProperty, value); }
        }

        private static PropertyInfo<int> AssetWarrantyCategoryIDProperty = RegisterProperty<int>(typeof(IncomingAssetWarranty), new PropertyInfo<int>("AssetWarrantyCategoryID", "Asset Warranty Category ID"));
        public int AssetWarrantyCategoryID
        {
            get { return GetProperty<int>(AssetWarrantyCategoryIDProperty); }
            set { SetProperty<int>(AssetWarrantyCategoryIDProperty, value); }
        }

        private static PropertyInfo<decimal> AssetWarrantyCostProperty = RegisterProperty<decimal>(typeof(IncomingAssetWarranty), new PropertyInfo<decimal>("AssetWarrantyCost", "Asset Warranty Cost"));
        public decimal AssetWarrantyCost
        {
            get { return GetProperty<decimal>(AssetWarrantyCostProperty); }
            set { SetProperty<decimal>(AssetWarrantyCostProperty, value); }
        }

        private static PropertyInfo<string> AssetWarrantyDescProperty = RegisterProperty<string>(typeof(IncomingAssetWarranty), new PropertyInfo<string>("AssetWarrantyDesc", "Asset Warranty Description"));
        public string AssetWarrantyDesc
        {
            get { return GetProperty<string>(AssetWarrantyDescProperty); }
            set { SetProperty<string>(AssetWarrantyDescProperty, value); }
        }

        private static PropertyInfo<decimal> DeductibleCostProperty = RegisterProperty<decimal>(typeof(IncomingAssetWarranty), new PropertyInfo<decimal>("DeductibleCost", "Deductible Cost"));
        public decimal DeductibleCost
        {
            get { return GetProperty<decimal>(DeductibleCostProperty); }
            set { SetProperty<decimal>(DeductibleCostProperty, value); }
        }

        private static PropertyInfo<int?> AssetWarrantyVendorIDProperty = RegisterProperty<int?>(typeof(IncomingAssetWarranty), new PropertyInfo<int?>("AssetWarrantyVendorID", "Asset Warranty Vendor ID"));
        public int? AssetWarrantyVendorID
        {
            get { return GetProperty<int?>(AssetWarrantyVendorIDProperty); }
            set { SetProperty<int?>(AssetWarrantyVendorIDProperty, value); }
        }

        private static PropertyInfo<string> ReferenceNumberProperty = RegisterProperty<string>(typeof(IncomingAssetWarranty), new PropertyInfo<string>("ReferenceNumber", "Reference Number"));
        public string ReferenceNumber
        {
            get { return GetProperty<string>(ReferenceNumberProperty); }
            set { SetProperty<string>(ReferenceNumberProperty, value); }
        }

        private static PropertyInfo<int?> DateCycleIDProperty = RegisterProperty<int?>(typeof(IncomingAssetWarranty), new PropertyInfo<int?>("DateCycleID", "Date Cycle ID"));
        public int? DateCycleID
        {
            get { return GetProperty<int?>(DateCycleIDProperty); }
            set { SetProperty<int?>(DateCycleIDProperty, value); }
        }

        private static PropertyInfo<int> WarrantyLengthProperty = RegisterProperty<int>(typeof(IncomingAssetWarranty), new PropertyInfo<int>("WarrantyLength", "Warranty Length"));
        public int WarrantyLength
        {
            get { return GetProperty<int>(WarrantyLengthProperty); }
            set { SetProperty<int>(WarrantyLengthProperty, value); }
        }

        private static PropertyInfo<DateTime?> WarrantyDateStartDateProperty = RegisterProperty<DateTime?>(typeof(IncomingAssetWarranty), new PropertyInfo<DateTime?>("WarrantyDateStartDate", "Warranty Date Start Date"));
        public DateTime? WarrantyDateStartDate
        {
            // The setter passes the value through ToUtc and the getter passes it through
            // ToLocalTime before returning, so callers read and write through those two
            // conversions rather than the raw stored value.
            get { return GetProperty<DateTime?>(WarrantyDateStartDateProperty).ToLocalTime(); }
            set { SetProperty<DateTime?>(WarrantyDateStartDateProperty, value.ToUtc()); }
        }

        private static PropertyInfo<int?> WarrantyPreviousProperty = RegisterProperty<int?>(typeof(IncomingAssetWarranty), new PropertyInfo<int?>("WarrantyPrevious", "Warranty Previous"));
        public int? WarrantyPrevious
        {
            get { return GetProperty<int?>(WarrantyPreviousProperty); }
            set { SetProperty<int?>(WarrantyPreviousProperty, value); }
        }

        private static PropertyInfo<int?> AssetMeterIDProperty = RegisterProperty<int?>(typeof(IncomingAssetWarranty), new PropertyInfo<int?>("AssetMeterID", "Asset Meter ID"));
        public int? AssetMeterID
        {
            get { return GetProperty<int?>(AssetMeterIDProperty); }
            set { SetProperty<int?>(AssetMeterIDProperty, value); }
        }
        /// <summary>
        /// Read-only to callers. The list is put in place by LoadProperty in DataPortal_Create,
        /// Child_Create or Fetch, and Insert, Update and Fetch call it directly, so every creation
        /// path must load it first.
        /// </summary>
        private static PropertyInfo<IncomingAssetWarrantyCycleList> AssetWarrantyCycleListProperty = RegisterProperty<IncomingAssetWarrantyCycleList>(typeof(IncomingAssetWarranty), new PropertyInfo<IncomingAssetWarrantyCycleList>("AssetWarrantyCycleList", "Asset Warranty Cycle List"));
        public IncomingAssetWarrantyCycleList AssetWarrantyCycleList
        {
            get
            {
                return GetProperty(AssetWarrantyCycleListProperty);
            }
        }

        #endregion

        #region Validation Rules

        /// <summary>
        /// Type and category IDs must be at least 1, so the int default of 0 breaks the rule until
        /// both are chosen. Warranty cost may range from 0 to 999999.99, deductible cost from 0 to
        /// 99999.99, and the reference number may hold at most 20 characters.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Type and category are required
            BusinessRules.AddRule(new MinValue<int>(AssetWarrantyTypeIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(AssetWarrantyCategoryIDProperty, 1));
            BusinessRules.AddRule(new MinValue<decimal>(AssetWarrantyCostProperty, 0M));
            BusinessRules.AddRule(new MaxValue<decimal>(AssetWarrantyCostProperty, 999999.99M));
            BusinessRules.AddRule(new MinValue<decimal>(DeductibleCostProperty, 0M));
            BusinessRules.AddRule(new MaxValue<decimal>(DeductibleCostProperty, 99999.99M));
            BusinessRules.AddRule(new MaxLength(ReferenceNumberProperty, 20));

        }
        #endregion

        #region Authorization Rules  

        /// <summary>
        /// Each of the four authorization checks returns true, so the SecurityException branches in
        /// the factory methods are never taken while this holds.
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

        #region Saveable Overrides
        /// <summary>
        /// Uses the warranty ID as the object's identity, so all unsaved warranties share the value
        /// 0 until Insert loads the generated ID.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty<int>(AssetWarrantyIDProperty);
        }
        #endregion
        #region Factory Methods
        /// <summary>
        /// Creates a root object through DataPortal.Create, which runs DataPortal_Create below.
        /// </summary>
        public static IncomingAssetWarranty NewAssetWarranty()
        {
            if (!IncomingAssetWarranty.CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAssetWarranty"));
            return DataPortal.Create<IncomingAssetWarranty>();
        }

        /// <summary>
        /// Creates a new asset warranty as a child object
        /// </summary>
        public static IncomingAssetWarranty NewChildAssetWarranty()
        {
            // Uses CreateChild so the data portal runs Child_Create and the object starts out as a
            // child of its parent's graph.
            if (!IncomingAssetWarranty.CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAssetWarranty"));
            return DataPortal.CreateChild<IncomingAssetWarranty>();
        }
        /// <summary>
        /// RunLocal keeps creation on the calling side. Both create paths load an empty cycle list
        /// so that AssetWarrantyCycleList is never null on a new object.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            LoadProperty(AssetWarrantyCycleListProperty, IncomingAssetWarrantyCycleList.NewAssetWarrantyList());
            CheckObjectRules();
        }

        [RunLocal]
        protected override void Child_Create()
        {
            LoadProperty(AssetWarrantyCycleListProperty, IncomingAssetWarrantyCycleList.NewAssetWarrantyList());
            CheckObjectRules();
        }

        /// <summary>
        /// Private, so callers must go through the factory methods or the reader constructor.
        /// </summary>
        private IncomingAssetWarranty()
        {
            // Prevent direct creation
        }
        /// <summary>
        /// Marks the object as a child before loading the row. Fetch assigns some values through
        /// the public setters, which can flag the object as changed, so MarkOld runs last to leave
        /// a freshly read object neither new nor dirty.
        /// </summary>
        internal IncomingAssetWarranty(NullableDataReader rdr)
        {
            MarkAsChild();
            Fetch(rdr);
            MarkOld();
        }

        #endregion
        #region Data Access  

        private void Fetch(NullableDataReader rdr)
        {
            // Bypass property checks since we have to load all values
            LoadProperty(AssetWarrantyIDProperty, rdr.GetInt32("AssetWarrantyID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(AssetWarrantyTypeIDProperty, rdr.GetInt32("AssetWarrantyTypeID"));
            LoadProperty(AssetWarrantyCategoryIDProperty, rdr.GetInt32("AssetWarrantyCategoryID"));
            LoadProperty(AssetWarrantyCostProperty, rdr.GetDecimal("AssetWarrantyCost"));
            LoadProperty(DeductibleCostProperty, rdr.GetDecimal("DeductibleCost"));
            // A reader-built object has no list yet, so this creates one before fetching into it.
            if (ReadProperty(AssetWarrantyCycleListProperty) == null)
            {
                LoadProperty(AssetWarrantyCycleListProperty, IncomingAssetWarrantyCycleList.NewAssetWarrantyList());
            }
            // Runs after the warranty ID has been loaded from the row, because the cycle list is
            // fetched by that ID. Moving this line above the ID load would fetch with 0.
            ReadProperty(AssetWarrantyCycleListProperty).Fetch(ReadProperty(AssetWarrantyIDProperty));
            // These three columns may be null and are read with the nullable getters. The reader
            // column "VendorID" supplies AssetWarrantyVendorID.
            using (BypassPropertyChecks)
            {
                AssetWarrantyDesc = rdr.GetNullableString("AssetWarrantyDesc");
                AssetWarrantyVendorID = rdr.GetNullableInt32("VendorID");
                ReferenceNumber = rdr.GetNullableString("ReferenceNumber");
            }
        }

        /// <summary>
        /// Adds the shared field parameters, an output parameter for the new warranty ID and the
        /// owning asset ID, then checks the affected row count. It reads the generated ID back,
        /// inserts the cycle list with that ID and the asset's meter list, and calls MarkOld so
        /// that later saves go through Update instead.
        /// </summary>
        internal void Insert(int incomingAssetID, IncomingAssetMeterList incomingAssetMeterList)
        {
            using (var ctx =
              ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetWarrantyInsert"))
                {
                    SetValues(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetWarrantyID", System.Data.DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", incomingAssetID));
                    // Check row affected
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetWarrantyNew, this);
                    // Must run before the cycle list insert on the next line, which links cycle
                    // rows to this ID.
                    LoadProperty(AssetWarrantyIDProperty, (int)cmd.Parameters["@p_AssetWarrantyID"].Value);
                    ReadProperty(AssetWarrantyCycleListProperty).Insert(ReadProperty(AssetWarrantyIDProperty), incomingAssetMeterList);
                    MarkOld();
                }
            }
        }

        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyTypeID", ReadProperty(AssetWarrantyTypeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyCategoryID", ReadProperty(AssetWarrantyCategoryIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyCost", ReadProperty(AssetWarrantyCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyDesc", ReadProperty(AssetWarrantyDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DeductibleCost", ReadProperty(DeductibleCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyVendorID", ReadProperty(AssetWarrantyVendorIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReferenceNumber", ReadProperty(ReferenceNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
        }

        /// <summary>
        /// Sends the shared field values keyed by the current warranty ID and checks the affected
        /// row count. It then saves pending changes in the cycle list against the same warranty ID.
        /// </summary>
        internal void Update(int incomingAssetID)
        {
            using (var ctx =
              ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetWarrantyUpdate"))
                {
                    SetValues(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", ReadProperty(AssetWarrantyIDProperty)));
                    // Check row affected
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetWarrantyUpdate, this);
                    ReadProperty(AssetWarrantyCycleListProperty).Update(ReadProperty(AssetWarrantyIDProperty));
                }
            }
        }

        /// <summary>
        /// Removes the warranty row by its ID and passes the current user's name as context.
        /// CheckRowsAffected runs on the result, as in Insert and Update.
        /// </summary>
        internal void Delete()
        {
            using (var ctx =
              ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetWarrantyDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", ReadProperty(AssetWarrantyIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetWarrantyUpdate, this);
                }
            }
        }
        #endregion
    }
}
