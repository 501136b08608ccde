using Csla;
using Csla.Rules.CommonRules;
using System;
using System.Data;
using FASTER.Application.Common;
using System.Security;
using FASTER.Application.Security;
using System.Linq.Expressions;
namespace FASTER.Business.Asset
{
    /// <summary>
    /// Child business object for one meter copied from an asset template. Insert writes the meter
    /// row and then logs its first reading as a meter transaction.
    /// </summary>
    [Serializable]
    public class AssetMeterFromTemplate : BusinessBase<AssetMeterFromTemplate>
    {
        #region Properties & Methods
        #region Properties

        private static readonly PropertyInfo<int> AssetMeterFromTemplateIDProperty = RegisterProperty<int>(typeof(AssetMeterFromTemplate), new PropertyInfo<int>("AssetMeterFromTemplateID", "Asset Meter From Template ID"));
        /// <summary>
        /// Gets the Asset Meter ID.
        /// </summary>
        /// <value>The Asset Meter ID.</value>
        public int AssetMeterFromTemplateID
        {
            get { return GetProperty(AssetMeterFromTemplateIDProperty); }
        }

        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetMeterFromTemplate), new PropertyInfo<int>("AssetID", "Asset ID"));
        /// <summary>
        /// Gets and sets the Asset ID.
        /// </summary>
        /// <value>The Asset ID.</value>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        private static readonly PropertyInfo<int> MeterTypeIDProperty = RegisterProperty<int>(typeof(AssetMeterFromTemplate), new PropertyInfo<int>("MeterTypeID", "Meter Type ID"));
        /// <summary>
        /// Gets the Meter Type ID.
        /// </summary>
        /// <value>The Meter Type ID.</value>
        public int MeterTypeID
        {
            get { return GetProperty(MeterTypeIDProperty); }
            set { SetProperty(MeterTypeIDProperty, value); }
        }

        private static readonly PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(typeof(AssetMeterFromTemplate), new PropertyInfo<string>("MeterDesc", "Meter Description"));
        /// <summary>
        /// Gets the Meter Description.
        /// </summary>
        /// <value>The Meter Description.</value>
        public string MeterDesc
        {
            get { return GetProperty(MeterDescProperty); }
            set { SetProperty(MeterDescProperty, value); }
        }

        private static readonly PropertyInfo<int?> MaxLimitProperty = RegisterProperty<int?>(typeof(AssetMeterFromTemplate), new PropertyInfo<int?>("MaxLimit", "Max Limit"));
        /// <summary>
        /// Gets the Maximum Limit.
        /// </summary>
        /// <value>The Maximum Limit.</value>
        public int? MaxLimit
        {
            get { return GetProperty(MaxLimitProperty); }
            set { SetProperty(MaxLimitProperty, value); }
        }

        private static readonly PropertyInfo<int> ActualReadingProperty = RegisterProperty<int>(typeof(AssetMeterFromTemplate), new PropertyInfo<int>("ActualReading", "Actual Reading"));
        /// <summary>
        /// Gets the Meter Actual Reading.
        /// </summary>
        /// <value>The Meter Actual Reading.</value>
        public int ActualReading
        {
            get { return GetProperty(ActualReadingProperty); }
        }

        private static readonly PropertyInfo<int> AcquireReadingProperty = RegisterProperty<int>(typeof(AssetMeterFromTemplate), new PropertyInfo<int>("AcquireReading", "Acquire Reading"));
        /// <summary>
        /// Gets the Meter Acquire Reading.
        /// </summary>
        /// <value>The Meter Acquire Reading.</value>
        public int AcquireReading
        {
            get { return GetProperty(AcquireReadingProperty); }
            set { SetProperty(AcquireReadingProperty, value); }
        }

        private static readonly PropertyInfo<int> BeginFYReadingProperty = RegisterProperty<int>(typeof(AssetMeterFromTemplate), new PropertyInfo<int>("BeginFYReading", "Begin F Y Reading"));
        /// <summary>
        /// Gets the Meter Begin Fiscal Year Reading.
        /// </summary>
        /// <value>The Meter Begin Fiscal Year Reading.</value>
        public int BeginFYReading
        {
            get { return GetProperty(BeginFYReadingProperty); }
            set { SetProperty(BeginFYReadingProperty, value); }
        }

        private static readonly PropertyInfo<int> DigitProperty = RegisterProperty<int>(typeof(AssetMeterFromTemplate), new PropertyInfo<int>("Digit", "Digit"));
        /// <summary>
        /// Gets the Meter Digit.
        /// </summary>
        /// <value>The Meter Digit.</value>
        public int Digit
        {
            get { return GetProperty(DigitProperty); }
            set { SetProperty(DigitProperty, value); }
        }

        private static readonly PropertyInfo<int> MeterLifeExpectancyProperty = RegisterProperty<int>(typeof(AssetMeterFromTemplate), new PropertyInfo<int>("MeterLifeExpectancy", "Meter Life Expectancy"));
        /// <summary>
        /// Gets the Meter Life Expectancy.
        /// </summary>
        /// <value>The Meter Life Expectancy.</value>
        public int MeterLifeExpectancy
        {
            get { return GetProperty(MeterLifeExpectancyProperty); }
            set { SetProperty(MeterLifeExpectancyProperty, value); }
        }

        private static readonly PropertyInfo<int> MeterOffsetProperty = RegisterProperty<int>(typeof(AssetMeterFromTemplate), new PropertyInfo<int>("MeterOffset", "Meter Offset"));
        /// <summary>
        /// Gets the Meter Offset.
        /// </summary>
        /// <value>The Meter Offset.</value>
        public int MeterOffset
        {
            get { return GetProperty(MeterOffsetProperty); }
            set { SetProperty(MeterOffsetProperty, value); }
        }

        private static readonly PropertyInfo<int?> MeterLifeToDateProperty = RegisterProperty<int?>(typeof(AssetMeterFromTemplate), new PropertyInfo<int?>("MeterLifeToDate", "Meter Life To Date"));
        /// <summary>
        /// Gets the Meter Life To Date.
        /// </summary>
        /// <value>The Meter Life To Date.</value>
        public int? MeterLifeToDate
        {
            get { return GetProperty(MeterLifeToDateProperty); }
            set { SetProperty(MeterLifeToDateProperty, value); }
        }

        private static readonly PropertyInfo<int?> MeterYearToDateProperty = RegisterProperty<int?>(typeof(AssetMeterFromTemplate), new PropertyInfo<int?>("MeterYearToDate", "Meter Year To Date"));
        /// <summary>
        /// Gets the Meter Year To Date.
        /// </summary>
        /// <value>The Meter Year To Date.</value>
        public int? MeterYearToDate
        {
            get { return GetProperty(MeterYearToDateProperty); }
            set { SetProperty(MeterYearToDateProperty, value); }
        }

        private static readonly PropertyInfo<int?> MeterFleetToDateProperty = RegisterProperty<int?>(typeof(AssetMeterFromTemplate), new PropertyInfo<int?>("MeterFleetToDate", "Meter Fleet To Date"));
        /// <summary>
        /// Gets the Meter Fleet To Date.
        /// </summary>
        /// <value>The Meter Fleet To Date.</value>
        public int? MeterFleetToDate
        {
            get { return GetProperty(MeterFleetToDateProperty); }
            set { SetProperty(MeterFleetToDateProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsActiveProperty = RegisterProperty<bool>(c => c.IsActive, "Is Active", true);
        /// <summary>
        /// Gets and sets the Is Active value
        /// </summary>
        /// <value><c>true</c> if Is Active; otherwise, <c>false</c>.</value>
        public bool IsActive
        {
            get { return GetProperty(IsActiveProperty); }
            set { SetProperty(IsActiveProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty<DateTime>(typeof(AssetMeterFromTemplate), new PropertyInfo<DateTime>("TransactionDate", "Transaction Date"));
        /// <summary>
        /// Gets and sets the Transaction Date.
        /// </summary>
        /// <value>The Transaction Date.</value>
        public DateTime TransactionDate
        {
            // The value is stored in UTC and converted to local time on each read. A round trip
            // through this property therefore gives back the local value.
            get { return Function.ToLocalTime(GetProperty(TransactionDateProperty)); }
            // Converted to UTC before storing. MeterTransactionInsert later reads this back
            // through the getter, so the transaction gets the local-time value.
            set { SetProperty(TransactionDateProperty, Function.ToUtc(value)); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(AssetMeterFromTemplate), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        /// <summary>
        /// Gets the Created Date.
        /// </summary>
        /// <value>The Created Date.</value>
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(AssetMeterFromTemplate), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        /// <summary>
        /// Gets the Modified Date.
        /// </summary>
        /// <value>The Modified Date.</value>
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(AssetMeterFromTemplate), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        /// <summary>
        /// Gets the Created User ID.
        /// </summary>
        /// <value>The Created User ID.</value>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(AssetMeterFromTemplate), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        /// <summary>
        /// Gets the Modified User ID.
        /// </summary>
        /// <value>The Modified User ID.</value>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        private static readonly PropertyInfo<bool> IsRequiredWorkOrderProperty = RegisterProperty<bool>(c => c.IsRequiredWorkOrder);
        /// <summary>
        /// Gets and sets the IsRequiredWorkOrder value
        /// </summary>
        /// <value><c>true</c> if Is Required Work Order; otherwise, <c>false</c>.</value>
        public bool IsRequiredWorkOrder
        {
            get { return GetProperty(IsRequiredWorkOrderProperty); }
            set { SetProperty(IsRequiredWorkOrderProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsRequiredFuelProperty = RegisterProperty<bool>(c => c.IsRequiredFuel);
        /// <summary>
        /// Gets and sets the IsRequiredFuel value
        /// </summary>
        /// <value><c>true</c> if Is Required Fuel; otherwise, <c>false</c>.</value>
        public bool IsRequiredFuel
        {
            get { return GetProperty(IsRequiredFuelProperty); }
            set { SetProperty(IsRequiredFuelProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsRequiredTelematicsProperty = RegisterProperty<bool>(c => c.IsRequiredTelematics);
        /// <summary>
        /// Gets and sets the IsRequiredTelematics value
        /// </summary>
        /// <value><c>true</c> if Is Required Telematics; otherwise, <c>false</c>.</value>
        public bool IsRequiredTelematics
        {
            get { return GetProperty(IsRequiredTelematicsProperty); }
            set { SetProperty(IsRequiredTelematicsProperty, value); }
        }
        
        private static readonly PropertyInfo<bool> ValidateOnImportProperty = RegisterProperty<bool>(c => c.ValidateOnImport);
        /// <summary>
        /// Gets and sets the ValidateOnImport value
        /// </summary>
        /// <value><c>true</c> if ValidateOnImport; otherwise, <c>false</c>.</value>
        public bool ValidateOnImport
        {
            get { return GetProperty(ValidateOnImportProperty); }
            set { SetProperty(ValidateOnImportProperty, value); }
        }

        #endregion
        #endregion Properties & Methods

        #region Business Rules
        /// <see cref="Csla.BusinessBase{T}.AddBusinessRules()"/>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // A meter type ID below 1 breaks the rule, so a freshly created meter stays invalid
            // until a real meter type is assigned.
            BusinessRules.AddRule(new MinValue<int>(MeterTypeIDProperty, 1)); 
        }

        #endregion
        #region Factory Methods

        /// <summary>
        /// Prevents a default instance of the <see cref=" AssetMeterFromTemplate"/> class from being created.
        /// </summary>
        private AssetMeterFromTemplate() { /* Prevent direct creation */ }

        /// <summary>
        /// Creates an instance of AssetMeter.
        /// </summary>
        /// <param name="dr">The dr.</param>
        internal AssetMeterFromTemplate(NullableDataReader dr)
        {
            // The object must be marked as a child before loading, so that it saves through its
            // parent list and not on its own.
            MarkAsChild();
            Fetch(dr);
            // MarkOld clears the new and dirty flags set while loading. The list's Insert skips
            // meters that are not new, so a fetched meter is never inserted again.
            MarkOld();
        }

        /// <summary>
        /// Implements ToString for this instance.
        /// </summary>
        protected override object GetIdValue()
        {
            // The identity is the pair AssetID:MeterTypeID, for example "42:3". Two meters of the
            // same type on the same asset therefore share one identity value.
            return string.Format("{0}:{1}", this.ReadProperty(AssetIDProperty), this.ReadProperty(MeterTypeIDProperty));
        }

        /// <summary>
        /// Returns true if the current user is allowed to run the AssetMeter.
        /// </summary>
        /// <returns>Returns true if the current user is allowed to add the object.</returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Returns true if the current user is allowed to retrieve the AssetMeter.
        /// </summary>
        /// <returns>Returns true if the current user is allowed to get the object.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Returns true if the current user is allowed to delete the AssetMeter.
        /// </summary>
        /// <returns>Returns true if the current user is allowed to remove the object.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Returns true if the current user is allowed to update the AssetMeter.
        /// </summary>
        /// <returns>Returns true if the current user is allowed to change the object.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Creates a new object.
        /// </summary>
        public static AssetMeterFromTemplate NewAssetMeterFromTemplate()
        {
            if (!AssetMeterFromTemplate.CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetMeterFromTemplate"));
            return DataPortal.Create<AssetMeterFromTemplate>();
        }

        /// <summary>
        /// Creates the new child asset meter from template.
        /// </summary>
        public static AssetMeterFromTemplate NewChildAssetMeterFromTemplate()
        {
            if (!AssetMeterFromTemplate.CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetMeterFromTemplate"));
            return DataPortal.CreateChild<AssetMeterFromTemplate>();
        }

        /// <summary>
        /// Gets asset meter object.
        /// </summary>
        /// <param name="assetMeterID">Asset Meter ID</param>
        public static AssetMeterFromTemplate Get(int assetMeterID)
        {
            if (!AssetMeterFromTemplate.CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetMeterFromTemplate"));
            return DataPortal.Fetch<AssetMeterFromTemplate>(assetMeterID);
        }

        /// <summary>
        /// Called when the object is created.
        /// This initializes the object, and assigns the CreatedUserID.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // The cast assumes the current principal carries a ZENNOTIAIdentity. Any other identity
            // type throws InvalidCastException here.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            // Runs the rules at once, so the MeterTypeID minimum is flagged as broken on a new
            // object before anything is set.
            CheckObjectRules();
        }

        /// <summary>
        /// Called when the child object is created.
        /// This initializes the object, and assigns the CreatedUserID.
        /// </summary>
        [RunLocal]
        protected override void Child_Create()
        {
            // Same as DataPortal_Create, but for creation inside a parent through the child data
            // portal.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            CheckObjectRules();
        }

        /// <summary>
        /// Fetches the specified criteria.
        /// </summary>
        /// <param name="criteria">The AssetMeterID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var mngr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mngr.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterGet"))
                {
                    cmd.Parameters.Add(mngr.CreateParameter("@p_MeterID", criteria));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read. If no row comes back, a DataPortalException
                        // is thrown instead of returning an empty meter.
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.AssetMeterGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Handles creation of the object from a data reader.
        /// </summary>
        /// <param name="rdr">The Data Reader.</param>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetMeterFromTemplateIDProperty, rdr.GetInt32("MeterID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(MeterTypeIDProperty, rdr.GetInt32("MeterTypeID"));
            LoadProperty(MeterDescProperty, rdr.GetNullableString("MeterDesc"));
            LoadProperty(MaxLimitProperty, rdr.GetNullableInt32("MaxLimit"));
            LoadProperty(ActualReadingProperty, rdr.GetInt32("ActualReading"));
            LoadProperty(AcquireReadingProperty, rdr.GetInt32("AcquireReading"));
            LoadProperty(BeginFYReadingProperty, rdr.GetInt32("BeginFYReading"));
            LoadProperty(DigitProperty, rdr.GetInt32("Digit"));
            // The column names differ from the property names here (LifeExpectancy, Offset,
            // LifeToDate and the others). Keep them in line with the stored procedure's result
            // set.
            LoadProperty(MeterLifeExpectancyProperty, rdr.GetInt32("LifeExpectancy"));
            LoadProperty(MeterOffsetProperty, rdr.GetInt32("Offset"));
            LoadProperty(MeterLifeToDateProperty, rdr.GetNullableInt32("LifeToDate"));
            LoadProperty(MeterYearToDateProperty, rdr.GetNullableInt32("YearToDate"));
            LoadProperty(MeterFleetToDateProperty, rdr.GetNullableInt32("FleetToDate"));
            LoadProperty(IsRequiredWorkOrderProperty, rdr.GetBoolean("IsRequiredWorkOrder"));
            LoadProperty(IsRequiredFuelProperty, rdr.GetBoolean("IsRequiredFuel"));
            LoadProperty(IsRequiredTelematicsProperty, rdr.GetBoolean("IsRequiredTelematics"));
            LoadProperty(ValidateOnImportProperty, rdr.GetBoolean("ValidateOnImport"));
        }

        /// <summary>
        /// Called when the object is to be inserted into the database.
        /// </summary>
        internal void Insert(int assetTemplateID)
        {
            using (var mngr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mngr.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterInsert"))
                {
                    cmd.Parameters.Add(mngr.CreateOutParameter("@p_MeterID", DbType.Int32));
                    cmd.Parameters.Add(mngr.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    cmd.Parameters.Add(mngr.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));

                    // ModifiedUserID is set to the current user just before its parameter is read.
                    // CreatedUserID comes from creation time.
                    LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

                    // The assetTemplateID argument is sent as the asset ID, and the object's own
                    // AssetID property is not used.
                    cmd.Parameters.Add(mngr.CreateParameter("@p_AssetID", assetTemplateID));
                    cmd.Parameters.Add(mngr.CreateParameter("@p_MeterTypeID", ReadProperty(MeterTypeIDProperty)));
                    // AcquireReading is sent as both the actual and the acquire reading, so a new
                    // meter starts with the two equal. The ActualReading property is not sent.
                    cmd.Parameters.Add(mngr.CreateParameter("@p_ActualReading", ReadProperty(AcquireReadingProperty)));
                    cmd.Parameters.Add(mngr.CreateParameter("@p_AcquireReading", ReadProperty(AcquireReadingProperty)));
                    cmd.Parameters.Add(mngr.CreateParameter("@p_BeginFYReading", ReadProperty(BeginFYReadingProperty)));
                    cmd.Parameters.Add(mngr.CreateParameter("@p_Digit", ReadProperty(DigitProperty)));
                    cmd.Parameters.Add(mngr.CreateParameter("@p_LifeExpectancy", ReadProperty(MeterLifeExpectancyProperty)));
                    cmd.Parameters.Add(mngr.CreateParameter("@p_Offset", ReadProperty(MeterOffsetProperty)));
                    cmd.Parameters.Add(mngr.CreateParameter("@p_IsActive", ReadProperty(IsActiveProperty)));
                    cmd.Parameters.Add(mngr.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(mngr.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
                    cmd.Parameters.Add(mngr.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    cmd.Parameters.Add(mngr.CreateParameter("@p_IsRequiredWorkOrder", ReadProperty(IsRequiredWorkOrderProperty)));
                    cmd.Parameters.Add(mngr.CreateParameter("@p_IsRequiredFuel", ReadProperty(IsRequiredFuelProperty)));
                    cmd.Parameters.Add(mngr.CreateParameter("@p_IsRequiredTelematics", ReadProperty(IsRequiredTelematicsProperty)));
                    cmd.Parameters.Add(mngr.CreateParameter("@p_ValidateOnImport", ReadProperty(ValidateOnImportProperty)));

                    // Checks the affected row count from ExecuteNonQuery before the out parameters
                    // are read, so a failed insert stops here and not at the casts below.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetMeterNew, this);
                    // These casts assume the procedure always fills its out parameters. A DBNull
                    // value would throw InvalidCastException.
                    LoadProperty(AssetMeterFromTemplateIDProperty, (int)cmd.Parameters["@p_MeterID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    
                    // The transaction is saved on its own through its own Save. It is not covered
                    // by this command, so a failure there leaves the meter row already written.
                    MeterTransactionInsert(assetTemplateID);
                    return;
                }
            }
        }

        /// <summary>
        /// Inserts the transaction.
        /// </summary>
        /// <param name="assetTemplateID">The asset ID.</param>
        private void MeterTransactionInsert(int assetTemplateID)
        {
            AssetMeterTransaction meter = AssetMeterTransaction.NewAssetMeterTransaction();
            meter.MeterID = ReadProperty(AssetMeterFromTemplateIDProperty);
            // The meter source ID is looked up from a resource description string, so that string
            // must match an existing meter source.
            meter.MeterSourceID = FASTER.Application.TableLookup.IXLATOMeterSourceInfo.GetMeterSourceID(StringResources.MeterReadingAssetMeterSourceDesc);
            meter.Reading = ReadProperty(AcquireReadingProperty);
            meter.IsValidMeterTransaction = true;
            meter.IsOverride = false;
            meter.DepartmentID = FASTER.Application.TableLookup.TLDepartmentInfo.GetAssetDepartmentID(assetTemplateID);
            meter.Offset = 0;
            // Goes through the getter, so the transaction receives the local-time form of the
            // stored UTC value.
            meter.TransactionDate = this.TransactionDate;
            meter.Save();
        }
    }
    #endregion Factory Methods
}
