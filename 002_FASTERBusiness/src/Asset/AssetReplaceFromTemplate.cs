using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;  
using System.Data.SqlTypes;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Provides the methods for manipulating the AssetReplace Csla Business Object.  This is the Asset Replace
    /// object that is a part of the Asset from Template object.
    /// The Asset Replace that is a part of AssetFromAsset (the existing Asset) can be found in the AssetReplace.cs file.
    /// </summary>
    [Serializable()]
    public class AssetReplaceFromTemplate : BusinessBase<AssetReplaceFromTemplate>
    {
        #region Business Methods

        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AssetID", "Asset ID"));
        /// <summary>
        /// Gets or sets the AssetID
        /// </summary>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        /// <summary>
        /// The condition factor is kept between -2.0 and 2.0 inclusive by the rules in
        /// AddBusinessRules.
        /// </summary>
        private static readonly PropertyInfo<decimal> ConditionFactorProperty = RegisterProperty<decimal>(new PropertyInfo<decimal>("ConditionFactor", "Condition Factor"));
        /// <summary>
        /// Gets and sets the ConditionFactor
        /// </summary>
        public decimal ConditionFactor
        {
            get { return GetProperty(ConditionFactorProperty); }
            set { SetProperty(ConditionFactorProperty, value); }
        }

        private static readonly PropertyInfo<int?> DeprecLifeExpectProperty = RegisterProperty<int?>(new PropertyInfo<int?>("DeprecLifeExpect", "Deprec Life Expect"));
        /// <summary>
        /// Gets and sets the DeprecLifeExpect
        /// </summary>
        public int? DeprecLifeExpect
        {
            get { return GetProperty(DeprecLifeExpectProperty); }
            set { SetProperty(DeprecLifeExpectProperty, value); }
        }

        /// <summary>
        /// The value is stored in UTC. Insert sends the raw UTC value read through ReadProperty,
        /// not the local-time getter.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> ExpireDateProperty = RegisterProperty<DateTime?>(new PropertyInfo<DateTime?>("ExpireDate", "Expire Date"));
        /// <summary>
        /// Gets and sets the ExpireDate
        /// </summary>
        public DateTime? ExpireDate
        {
            get { return Function.ToLocalTime(GetProperty(ExpireDateProperty)); }
            set { SetProperty(ExpireDateProperty, Function.ToUtc(value)); }
        }

        private static readonly PropertyInfo<decimal> InflationRateProperty = RegisterProperty<decimal>(new PropertyInfo<decimal>("InflationRate", "Inflation Rate"));
        /// <summary>
        /// Gets and sets the InflationRate
        /// </summary>
        public decimal InflationRate
        {
            get { return GetProperty(InflationRateProperty); }
            set { SetProperty(InflationRateProperty, value); }
        }

        private static readonly PropertyInfo<decimal> ReplaceCollectedProperty = RegisterProperty<decimal>(new PropertyInfo<decimal>("ReplaceCollected", "Replace Collected"));
        /// <summary>
        /// Gets and sets the ReplaceCollected
        /// </summary>
        public decimal ReplaceCollected
        {
            get { return GetProperty(ReplaceCollectedProperty); }
            set { SetProperty(ReplaceCollectedProperty, value); }
        }

        private static readonly PropertyInfo<int?> ReplaceFundIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("ReplaceFundID", "Replace Fund ID"));
        /// <summary>
        /// Gets or sets the ReplaceFundID
        /// </summary>
        public int? ReplaceFundID
        {
            get { return GetProperty(ReplaceFundIDProperty); }
            set { SetProperty(ReplaceFundIDProperty, value); }
        }

        private static readonly PropertyInfo<int?> ReplaceGroupIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("ReplaceGroupID", "Replace Group ID"));
        /// <summary>
        /// Gets or sets the ReplaceGroupID
        /// </summary>
        public int? ReplaceGroupID
        {
            get { return GetProperty(ReplaceGroupIDProperty); }
            set { SetProperty(ReplaceGroupIDProperty, value); }
        }

        private static readonly PropertyInfo<decimal> ResidualValueProperty = RegisterProperty<decimal>(new PropertyInfo<decimal>("ResidualValue", "Residual Value"));
        /// <summary>
        /// Gets and sets the ResidualValue
        /// </summary>
        public decimal ResidualValue
        {
            get { return GetProperty(ResidualValueProperty); }
            set { SetProperty(ResidualValueProperty, value); }
        }

        private static readonly PropertyInfo<decimal> SalvageRateProperty = RegisterProperty<decimal>(new PropertyInfo<decimal>("SalvageRate", "Salvage Rate"));
        /// <summary>
        /// Gets and sets the SalvageRate
        /// </summary>
        public decimal SalvageRate
        {
            get { return GetProperty(SalvageRateProperty); }
            set { SetProperty(SalvageRateProperty, value); }
        }

        private static readonly PropertyInfo<int?> UsefulLifeProperty = RegisterProperty<int?>(new PropertyInfo<int?>("UsefulLife", "Useful Life"));
        /// <summary>
        /// Gets and sets the UsefulLife
        /// </summary>
        public int? UsefulLife
        {
            get { return GetProperty(UsefulLifeProperty); }
            set { SetProperty(UsefulLifeProperty, value); }
        }
        private static readonly PropertyInfo<string> ReplaceFundDescProperty = RegisterProperty<string>(new PropertyInfo<string>("ReplaceFundDesc", "Replace Fund Description"));
        /// <summary>
        /// Gets and sets the ReplaceFundDesc
        /// </summary>
        public string ReplaceFundDesc
        {
            get { return GetProperty(ReplaceFundDescProperty); }
            set { SetProperty(ReplaceFundDescProperty, value); }
        }

        private static readonly PropertyInfo<string> ReplaceGroupDescProperty = RegisterProperty<string>(new PropertyInfo<string>("ReplaceGroupDesc", "Replace Group Description"));
        /// <summary>
        /// Gets and sets the ReplaceGroupDesc
        /// </summary>
        public string ReplaceGroupDesc
        {
            get { return GetProperty(ReplaceGroupDescProperty); }
            set { SetProperty(ReplaceGroupDescProperty, value); }
        }

        /// <summary>
        /// MeterID is sent by Insert. MeterDesc, MeterTypeID and the two description fields are
        /// never saved by this class.
        /// </summary>
        private static readonly PropertyInfo<int?> MeterIDProperty = RegisterProperty<int?>(c => c.MeterID);
        /// <summary>
        /// Gets and sets the MeterID
        /// </summary>
        public int? MeterID
        {
            get { return GetProperty(MeterIDProperty); }
            set { SetProperty(MeterIDProperty, value); }
        }

        private static readonly PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(c => c.MeterDesc);
        /// <summary>
        /// Gets and sets the Meter Description
        /// </summary>
        public string MeterDesc
        {
            get { return GetProperty(MeterDescProperty); }
            set { SetProperty(MeterDescProperty, value); }
        }

        /// <summary>
        /// Unlike the other property infos, this one is public, so code outside the class can use
        /// it for rule and property access.
        /// </summary>
        public static readonly PropertyInfo<int?> MeterTypeIDProperty = RegisterProperty<int?>(c => c.MeterTypeID);
        public int? MeterTypeID
        {
            get { return GetProperty(MeterTypeIDProperty); }
            set { SetProperty(MeterTypeIDProperty, value); }
        }

        protected override void AddBusinessRules()
        {
            // Call Base Class
            base.AddBusinessRules();

            // Value properties

            // ConditionFactor
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<decimal>(ConditionFactorProperty, (decimal)-2.0));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(ConditionFactorProperty, (decimal)2.0));

            // DeprecLifedExpect
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<int>(DeprecLifeExpectProperty, 9999));

            // ReplaceCollected
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(ReplaceCollectedProperty, (decimal)9999999.99));

            // ResidualValue
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(ResidualValueProperty, (decimal)9.99999));

            // SalvageRate
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(SalvageRateProperty, (decimal)9.99999));

            // InflationRate
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(InflationRateProperty, 999999.99999m));

            // UsefulLife
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<int>(UsefulLifeProperty, 9999));
        }

        #endregion  // Business Methods

        #region Default Constructor

        /// <summary>
        /// This constructor shold NOT be used.
        /// Please use the method: NewAssetReplace.
        /// </summary>
        private AssetReplaceFromTemplate()
        { /* Require use of factory methods */ }

        /// <summary>
        /// This constructor should NOT be used.
        /// Please use the method NewChildAssetReplace.
        /// </summary>
        internal AssetReplaceFromTemplate(NullableDataReader rdr)
        { 
            // Nothing is read from the reader. The object is only marked as an existing child, and
            // all of its values stay at their defaults.
            MarkAsChild();
            MarkOld();
        }

        #endregion // Default Constructor

        #region Overridden Base Methods

        /// <summary>
        /// Returns the AssetID
        /// </summary>
        protected override object GetIdValue()
        {
            // The identity is the asset ID, which suggests one replacement record per asset.
            return ReadProperty(AssetIDProperty);
        }

        #endregion // Overridden Base Methods

        #region Constructor Methods

        #region Static Methods

        /// <summary>
        /// Determines whether [can add object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is can add object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether [can get object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is can get object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether [can delete object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is can delete object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether [can edit object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is can edit object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion // Static Methods       

        /// <summary>
        /// Creates new instance of the AssetReplaceFromTemplate object.
        /// Check CanAddObject security before create a new instance.
        /// Called from Web UI.
        /// </summary>
        public static AssetReplaceFromTemplate NewAssetReplace()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetReplaceFromTemplate"));

            return DataPortal.Create<AssetReplaceFromTemplate>();
        }

        #region Factory Methods

        /// <summary>
        /// Creates a new instance of AssetReplaceFromTemplate.
        /// New objects are initialized with default values.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {       
            // Rules run on the default values. A ConditionFactor of 0 is inside the -2 to 2 range,
            // so a new object starts out valid.
            CheckObjectRules();
        }

        #endregion  // Factory Methods

        #endregion // Constructor Methods

        #region Data Access
        /// <summary>
        /// Insert replace into the database.
        /// </summary>
        internal void Insert(Int32 assetFromTemplateID)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetReplaceInsert"))
                {
                    // The ID of the newly created asset is used, not the AssetID property. A
                    // caller can therefore insert before AssetID has been set.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", assetFromTemplateID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ConditionFactor", ReadProperty(ConditionFactorProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_DeprecLifeExpect", ReadProperty(DeprecLifeExpectProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ExpireDate", ReadProperty(ExpireDateProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_InflationRate", ReadProperty(InflationRateProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ReplaceCollected", ReadProperty(ReplaceCollectedProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ReplaceFundID", ReadProperty(ReplaceFundIDProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ReplaceGroupID", ReadProperty(ReplaceGroupIDProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ResidualValue", ReadProperty(ResidualValueProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_SalvageRate", ReadProperty(SalvageRateProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_UsefulLife", ReadProperty(UsefulLifeProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_MeterID", ReadProperty(AssetReplaceFromTemplate.MeterIDProperty)));

                    // Validation is not checked here. A row-count mismatch throws, using
                    // AssetReplaceNew as the message.
                    var affected = cmd.ExecuteNonQuery(true);
                    Function.CheckRowsAffected(affected, true, ExceptionResources.AssetReplaceNew, this);
                }
            }
        }
        #endregion // Data Access
    }
}
