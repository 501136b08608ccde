using System;
using System.Data;
using Csla;
using FASTER.Application.Common;
using Csla.Rules;
using Csla.Rules.CommonRules;
using System.Security;
using System.Linq;


namespace FASTER.Business.Asset
{
    /// <summary>
    /// A simple child with commands demonstrating the code expected for an
    /// all-Incoming class (one without children).
    /// </summary>
    [Serializable()]
     public class IncomingAssetWarrantyCycle : BusinessBase<IncomingAssetWarrantyCycle>
    {
        #region Attribute Properties


        #region AssetWarrantyID
        /// <summary>
        /// Gets or sets the AssetWarrantyID for this class.
        /// </summary>
        /// <value>The AssetWarrantyID.</value>
        public int AssetWarrantyID
        {
            get { return GetProperty(AssetWarrantyIDProperty); }
            set { SetProperty(AssetWarrantyIDProperty, value); }
        }

        /// <summary>
        /// Backing field for <see cref="AssetWarrantyID">AssetWarrantyID</see> property.
        /// </summary>
        /// <returns><c>PropertyInfo{System.Int32}</c>.</returns>
        private static readonly PropertyInfo<int> AssetWarrantyIDProperty = RegisterProperty<int>(typeof(IncomingAssetWarrantyCycle), new PropertyInfo<int>("AssetWarrantyID", "Asset Warranty ID"));
        #endregion  AssetWarrantyID

        #region AssetID
        /// <summary>
        /// Gets or sets the AssetID for this class.
        /// </summary>
        /// <value>The AssetID.</value>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        /// <summary>
        /// Backing field for <see cref="AssetID">AssetID</see> property.
        /// </summary>
        /// <returns><c>PropertyInfo{System.Int32}</c>.</returns>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(IncomingAssetWarrantyCycle), new PropertyInfo<int>("AssetID", "Asset ID"));
        #endregion  AssetID

        #region AssetWarrantyTypeID
        /// <summary>
        /// Gets or sets the AssetWarrantyTypeID for this class.
        /// </summary>
        /// <value>The AssetWarrantyTypeID.</value>
        public int AssetWarrantyTypeID
        {
            get { return GetProperty(AssetWarrantyTypeIDProperty); }
            set { SetProperty(AssetWarrantyTypeIDProperty, value); }
        }

        /// <summary>
        /// Backing field for <see cref="AssetWarrantyTypeID">AssetWarrantyTypeID</see> property.
        /// </summary>
        /// <returns><c>PropertyInfo{System.Int32}</c>.</returns>
        private static readonly PropertyInfo<int> AssetWarrantyTypeIDProperty = RegisterProperty<int>(typeof(IncomingAssetWarrantyCycle), new PropertyInfo<int>("AssetWarrantyTypeID", "Asset Warranty Type ID"));
        #endregion  AssetWarrantyTypeID

        #region AssetWarrantyCategoryID
        /// <summary>
        /// Gets or sets the AssetWarrantyCategoryID for this class.
        /// </summary>
        /// <value>The AssetWarrantyCategoryID.</value>
        public int AssetWarrantyCategoryID
        {
            get { return GetProperty(AssetWarrantyCategoryIDProperty); }
            set { SetProperty(AssetWarrantyCategoryIDProperty, value); }
        }

        /// <summary>
        /// Backing field for <see cref="AssetWarrantyCategoryID">AssetWarrantyCategoryID</see> property.
        /// </summary>
        /// <returns><c>PropertyInfo{System.Int32}</c>.</returns>
        private static readonly PropertyInfo<int> AssetWarrantyCategoryIDProperty = RegisterProperty<int>(typeof(IncomingAssetWarrantyCycle), new PropertyInfo<int>("AssetWarrantyCategoryID", "Asset Warranty Category ID"));
        #endregion  AssetWarrantyCategoryID

        #region AssetWarrantyCost
        /// <summary>
        /// Gets or sets the AssetWarrantyCost for this class.
        /// </summary>
        /// <value>The AssetWarrantyCost.</value>
        public decimal AssetWarrantyCost
        {
            get { return GetProperty(AssetWarrantyCostProperty); }
            set { SetProperty(AssetWarrantyCostProperty, value); }
        }

        /// <summary>
        /// Backing field for <see cref="AssetWarrantyCost">AssetWarrantyCost</see> property.
        /// </summary>
        /// <returns><c>PropertyInfo{System.Decimal}</c>.</returns>
        private static readonly PropertyInfo<decimal> AssetWarrantyCostProperty = RegisterProperty<decimal>(typeof(IncomingAssetWarrantyCycle), new PropertyInfo<decimal>("AssetWarrantyCost", "Asset Warranty Cost"));
        #endregion  AssetWarrantyCost

        #region AssetWarrantyDesc
        /// <summary>
        /// Gets or sets the AssetWarrantyDesc for this class.
        /// </summary>
        /// <value>The AssetWarrantyDesc.</value>
        public string AssetWarrantyDesc
        {
            get { return GetProperty(AssetWarrantyDescProperty); }
            set { SetProperty(AssetWarrantyDescProperty, value); }
        }

        /// <summary>
        /// Backing field for <see cref="AssetWarrantyDesc">AssetWarrantyDesc</see> property.
        /// </summary>
        /// <returns><c>PropertyInfo{System.String}</c>.</returns>
        private static readonly PropertyInfo<string> AssetWarrantyDescProperty = RegisterProperty<string>(typeof(IncomingAssetWarrantyCycle), new PropertyInfo<string>("AssetWarrantyDesc", "Asset Warranty Description"));
        #endregion  AssetWarrantyDesc

        #region DeductibleCost
        /// <summary>
        /// Gets or sets the DeductibleCost for this class.
        /// </summary>
        /// <value>The DeductibleCost.</value>
        public decimal DeductibleCost
        {
            get { return GetProperty(DeductibleCostProperty); }
            set { SetProperty(DeductibleCostProperty, value); }
        }

        /// <summary>
        /// Backing field for <see cref="DeductibleCost">DeductibleCost</see> property.
        /// </summary>
        /// <returns><c>PropertyInfo{System.Decimal}</c>.</returns>
        private static readonly PropertyInfo<decimal> DeductibleCostProperty = RegisterProperty<decimal>(typeof(IncomingAssetWarrantyCycle), new PropertyInfo<decimal>("DeductibleCost", "Deductible Cost"));
        #endregion  DeductibleCost

        #region AssetWarrantyVendorID
        /// <summary>
        /// Gets or sets the AssetWarrantyVendorID for this class.
        /// </summary>
        /// <value>The AssetWarrantyVendorID.</value>
        public int? AssetWarrantyVendorID
        {
            get { return GetProperty(AssetWarrantyVendorIDProperty); }
            set { SetProperty(AssetWarrantyVendorIDProperty, value); }
        }

        /// <summary>
        /// Backing field for <see cref="AssetWarrantyVendorID">AssetWarrantyVendorID</see> property.
        /// </summary>
        /// <returns><c>PropertyInfo{System.Nullable{System.Int32}}</c>.</returns>
        private static readonly PropertyInfo<int?> AssetWarrantyVendorIDProperty = RegisterProperty<int?>(typeof(IncomingAssetWarrantyCycle), new PropertyInfo<int?>("AssetWarrantyVendorID", "Asset Warranty Vendor ID"));
        #endregion  AssetWarrantyVendorID

        #region ReferenceNumber
        /// <summary>
        /// Gets or sets the ReferenceNumber for this class.
        /// </summary>
        /// <value>The ReferenceNumber.</value>
        public string ReferenceNumber
        {
            get { return GetProperty(ReferenceNumberProperty); }
            set { SetProperty(ReferenceNumberProperty, value); }
        }

        /// <summary>
        /// Backing field for <see cref="ReferenceNumber">ReferenceNumber</see> property.
        /// </summary>
        /// <returns><c>PropertyInfo{System.String}</c>.</returns>
        private static readonly PropertyInfo<string> ReferenceNumberProperty = RegisterProperty<string>(typeof(IncomingAssetWarrantyCycle), new PropertyInfo<string>("ReferenceNumber", "Reference Number"));
        #endregion  ReferenceNumber

        #region DateCycleID
        /// <summary>
        /// Gets or sets the DateCycleID for this class.
        /// </summary>
        /// <value>The DateCycleID.</value>
        public int? DateCycleID
        {
            get { return GetProperty(DateCycleIDProperty); }
            set { SetProperty(DateCycleIDProperty, value); }
        }

        /// <summary>
        /// Backing field for <see cref="DateCycleID">DateCycleID</see> property.
        /// </summary>
        /// <returns><c>PropertyInfo{System.Nullable{System.Int32}}</c>.</returns>
        private static readonly PropertyInfo<int?> DateCycleIDProperty = RegisterProperty<int?>(typeof(IncomingAssetWarrantyCycle), new PropertyInfo<int?>("DateCycleID", "Date Cycle ID"));
        #endregion  DateCycleID

        #region WarrantyLength
        /// <summary>
        /// Gets or sets the WarrantyLength for this class.
        /// </summary>
        /// <value>The WarrantyLength.</value>
        public int WarrantyLength
        {
            get { return GetProperty(WarrantyLengthProperty); }
            set { SetProperty(WarrantyLengthProperty, value); }
        }

        /// <summary>
        /// Backing field for <see cref="WarrantyLength">WarrantyLength</see> property.
        /// </summary>
        /// <returns><c>PropertyInfo{System.Int32}</c>.</returns>
        private static readonly PropertyInfo<int> WarrantyLengthProperty = RegisterProperty<int>(typeof(IncomingAssetWarrantyCycle), new PropertyInfo<int>("WarrantyLength", "Warranty Length"));
        #endregion  WarrantyLength

        #region WarrantyDateStartDate
        /// <summary>
        /// Gets or sets the WarrantyDateStartDate for this class.
        /// </summary>
        /// <value>The WarrantyDateStartDate.</value>
        public DateTime? WarrantyDateStartDate
        {
            // The getter converts the stored UTC value to local time and the setter converts back,
            // so the field always holds UTC and the insert and update calls read it with
            // ReadProperty, sending the UTC value rather than the local one callers see.
            get { return Function.ToLocalTime(GetProperty(WarrantyDateStartDateProperty)); }
            set { SetProperty(WarrantyDateStartDateProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// Backing field for <see cref="WarrantyDateStartDate">WarrantyDateStartDate</see> property.
        /// </summary>
        /// <returns><c>PropertyInfo{Nullable{System.DateTime}}</c>.</returns>
        private static readonly PropertyInfo<DateTime?> WarrantyDateStartDateProperty = RegisterProperty<DateTime?>(typeof(IncomingAssetWarrantyCycle), new PropertyInfo<DateTime?>("WarrantyDateStartDate", "Warranty Date Start Date"));
        #endregion  WarrantyDateStartDate

        #region WarrantyPrevious
        /// <summary>
        /// Gets or sets the WarrantyPrevious for this class.
        /// </summary>
        /// <value>The WarrantyPrevious.</value>
        public int? WarrantyPrevious
        {
            get { return GetProperty(WarrantyPreviousProperty); }
            set { SetProperty(WarrantyPreviousProperty, value); }
        }

        /// <summary>
        /// Backing field for <see cref="WarrantyPrevious">WarrantyPrevious</see> property.
        /// </summary>
        /// <returns><c>PropertyInfo{System.Nullable{System.Int32}}</c>.</returns>
        private static readonly PropertyInfo<int?> WarrantyPreviousProperty = RegisterProperty<int?>(typeof(IncomingAssetWarrantyCycle), new PropertyInfo<int?>("WarrantyPrevious", "Warranty Previous"));
        #endregion  WarrantyPrevious

        #region  AssetMeterID
        /// <summary>
        /// Gets or sets the  AssetMeterID for this class.
        /// </summary>
        /// <value>The  AssetMeterID.</value>
        public int? AssetMeterID
        {
            get { return GetProperty(AssetMeterIDProperty); }
            set { SetProperty(AssetMeterIDProperty, value); }
        }

        /// <summary>
        /// Backing field for <see cref="AssetMeterID">AssetMeterID</see> property.
        /// </summary>
        /// <returns><c>PropertyInfo{System.Nullable{System.Int32}}</c>.</returns>
        private static readonly PropertyInfo<int?> AssetMeterIDProperty = RegisterProperty<int?>(typeof(IncomingAssetWarrantyCycle), new PropertyInfo<int?>("AssetMeterID", "Asset Meter ID"));
        #endregion  AssetMeterID

        #region WarrantyStart
        /// <summary>
        /// Gets or sets the WarrantyStart for this class.
        /// </summary>
        /// <value>The WarrantyStart.</value>
        public int? WarrantyStart
        {
            get { return GetProperty(WarrantyStartProperty); }
            set { SetProperty(WarrantyStartProperty, value); }
        }

        /// <summary>
        /// Backing field for <see cref="WarrantyStart">WarrantyStart</see> property.
        /// </summary>
        /// <returns><c>PropertyInfo{System.Nullable{System.Int32}}</c>.</returns>
        private static readonly PropertyInfo<int?> WarrantyStartProperty = RegisterProperty<int?>(typeof(IncomingAssetWarrantyCycle), new PropertyInfo<int?>("WarrantyStart", "Warranty Start"));
        #endregion  WarrantyStart

        #region Warranty Meter Cycle Object Properties


        #region WarrantyCycleType
        /// <summary>
        /// Gets or sets the WarrantyCycleType for this class.
        /// </summary>
        /// <value>The WarrantyCycleType.</value>
        public int WarrantyCycleType
        {
            get { return GetProperty(WarrantyCycleTypeProperty); }
            set { SetProperty(WarrantyCycleTypeProperty, value); }
        }

        /// <summary>
        /// Backing field for <see cref="WarrantyCycleType">WarrantyCycleType</see> property.
        /// </summary>
        /// <returns><c>PropertyInfo{System.Int32}</c>.</returns>
        private static readonly PropertyInfo<int> WarrantyCycleTypeProperty = RegisterProperty<int>(typeof(IncomingAssetWarrantyCycle), new PropertyInfo<int>("WarrantyCycleType", "Warranty Cycle Type"));
        #endregion  WarrantyCycleType

        #region WarrantyCycleLength
        /// <summary>
        /// Gets or sets the WarrantyCycleLength for this class.
        /// </summary>
        /// <value>The WarrantyCycleLength.</value>
        public int WarrantyCycleLength
        {
            get { return GetProperty(WarrantyCycleLengthProperty); }
            set { SetProperty(WarrantyCycleLengthProperty, value); }
        }

        /// <summary>
        /// Backing field for <see cref="WarrantyCycleLength">WarrantyCycleLength</see> property.
        /// </summary>
        /// <returns><c>PropertyInfo{System.Int32}</c>.</returns>
        private static readonly PropertyInfo<int> WarrantyCycleLengthProperty = RegisterProperty<int>(typeof(IncomingAssetWarrantyCycle), new PropertyInfo<int>("WarrantyCycleLength", "Warranty Cycle Length"));
        #endregion  WarrantyCycleLength

        #region Begins
        /// <summary>
        /// Gets or sets the Begins for this class.
        /// </summary>
        /// <value>The Begins.</value>
        public string Begins
        {
            // Begins has no setter; it is only filled by Fetch from the reader, so for a new cycle
            // it stays null until the record is read back.
            get { return GetProperty(BeginsProperty); }

        }

        /// <summary>
        /// Backing field for <see cref="Begins">Begins</see> property.
        /// </summary>
        /// <returns><c>PropertyInfo{System.String}</c>.</returns>
        private static readonly PropertyInfo<string> BeginsProperty = RegisterProperty<string>(typeof(IncomingAssetWarrantyCycle), new PropertyInfo<string>("Begins", "Begins"));
        #endregion  Begins

        #region Expires
        /// <summary>
        /// Gets or sets the Expires for this class.
        /// </summary>
        /// <value>The Expires.</value>
        public string Expires
        {
            // Expires is read-only like Begins and is loaded only by Fetch, where a database null
            // comes through as a null string.
            get { return GetProperty(ExpiresProperty); }

        }

        /// <summary>
        /// Backing field for <see cref="Expires">Expires</see> property.
        /// </summary>
        /// <returns><c>PropertyInfo{System.String}</c>.</returns>
        private static readonly PropertyInfo<string> ExpiresProperty = RegisterProperty<string>(typeof(IncomingAssetWarrantyCycle), new PropertyInfo<string>("Expires", "Expires"));
        #endregion  Expires

        #region WarrantyCycleTypeDesc
        /// <summary>
        /// Gets or sets the WarrantyCycleTypeDesc for this class.
        /// </summary>
        /// <value>The WarrantyCycleTypeDesc.</value>
        public string WarrantyCycleTypeDesc
        {
            // Read-only, loaded from the reader with GetString rather than GetNullableString, so a
            // null in that column is not passed through as a null string the way Begins and
            // Expires are.
            get { return GetProperty(WarrantyCycleTypeDescProperty); }

        }

        /// <summary>
        /// Backing field for <see cref="WarrantyCycleTypeDesc">WarrantyCycleTypeDesc</see> property.
        /// </summary>
        /// <returns><c>PropertyInfo{System.String}</c>.</returns>
        private static readonly PropertyInfo<string> WarrantyCycleTypeDescProperty = RegisterProperty<string>(typeof(IncomingAssetWarrantyCycle), new PropertyInfo<string>("WarrantyCycleTypeDesc", "Warranty Cycle Type Description"));
        #endregion  WarrantyCycleTypeDesc

        #endregion

        #endregion  Attribute Properties


        #region Business Rules

        /// <summary>
        /// Adds the business rules for this class.
        /// </summary>
        protected override void AddBusinessRules()
        {
            // These rules stay silent on a new object until Insert or Update turns
            // SuppressRuleChecking back off, because both create paths switch checking off.
            base.AddBusinessRules();
            // A type or category ID of zero, the default for an unset int, breaks this rule, so a
            // new cycle cannot pass validation until both are chosen.
            BusinessRules.AddRule(new MinValue<int>(AssetWarrantyTypeIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(AssetWarrantyCategoryIDProperty, 1));
            // Costs must fall in the range 0 to 999999.99 inclusive; 1000000.00 is out of range
            // and 999999.99 is accepted.
            BusinessRules.AddRule(new MinValue<decimal>(AssetWarrantyCostProperty, 0m));
            BusinessRules.AddRule(new MaxValue<decimal>(AssetWarrantyCostProperty, 999999.99m));
            BusinessRules.AddRule(new MinValue<decimal>(DeductibleCostProperty, 0m));
            // The deductible has a cap ten times lower than the warranty cost, 99999.99.
            BusinessRules.AddRule(new MaxValue<decimal>(DeductibleCostProperty, 99999.99m));
            // Only the reference number has a length limit; the description is not length checked
            // here.
            BusinessRules.AddRule(new MaxLength(ReferenceNumberProperty, 20));
        } //AddBusinessRules

        #endregion


        #region Constructors


        /// <summary>
        /// Initialize a new instance of <see cref="IncomingAssetWarrantyCycle"/>.
        /// </summary>
        /// <remarks>Do not use to create a Csla object. Use factory methods instead.</remarks>
        private IncomingAssetWarrantyCycle() { /* Require use of factory methods */ }

        /// <summary>
        /// Initialize a new instance of <see cref="IncomingAssetWarrantyCycle"/>.
        /// </summary>
        /// <remarks>Do not use to create a Csla object. Use factory methods instead.</remarks>
        /// <param name="dr">Datareader to initialize instance from.</param>
        internal IncomingAssetWarrantyCycle(NullableDataReader dr)
        {
            // Objects built from a reader are children and are marked old after loading, so saving
            // them goes through Update instead of Insert.
            MarkAsChild();
            // Fetch reads only the cycle type, length, ID and the three display strings; the
            // meter, date cycle and start fields stay at their defaults for fetched rows.
            Fetch(dr);
            MarkOld();
        } //NewAssetWarrantyCycle

        #endregion

        #region Overrides

        /// <summary>
        /// The warranty ID alone is used as identity, so every cycle under the same warranty
        /// compares as the same object.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetWarrantyIDProperty);
        } //GetIdValue

        #endregion

        #region Factory Methods


        /// <summary>
        /// Determines whether this instance [can add object].
        /// </summary>
        /// <returns><c>true</c> if this instance [can add object]; otherwise, <c>false</c>.</returns>
        public static bool CanAddObject()
        {
            return true;
        } //CanAddObject


        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns><c>true</c> if this instance [can get object]; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            return true;
        } //CanGetObject


        /// <summary>
        /// Determines whether this instance [can delete object].
        /// </summary>
        /// <returns><c>true</c> if this instance [can delete object]; otherwise, <c>false</c>.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        } //CanDeleteObject


        /// <summary>
        /// Determines whether this instance [can edit object].
        /// </summary>
        /// <returns><c>true</c> if this instance [can edit object]; otherwise, <c>false</c>.</returns>
        public static bool CanEditObject()
        {
            return true;
        } //CanEditObject


        /// <summary>
        /// Factory method. Creates a new <see cref="IncomingAssetWarrantyCycle"/> Object.
        /// </summary>
        /// <returns>A reference to the created <see cref="IncomingAssetWarrantyCycle"/>.</returns>
        public static IncomingAssetWarrantyCycle NewAssetWarrantyCycle()
        {
            // CanAddObject always returns true, so this check never throws here.
            if (!CanAddObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAssetWarrantyCycle"));
            return DataPortal.Create<IncomingAssetWarrantyCycle>();
        } //NewAssetWarrantyCycle

        /// <summary>
        /// Factory method. Creates a new child <see cref="IncomingAssetWarrantyCycle"/> Object.
        /// </summary>
        /// <returns>A reference to the created <see cref="IncomingAssetWarrantyCycle"/>.</returns>
        public static IncomingAssetWarrantyCycle NewChildAssetWarrantyCycle()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAssetWarrantyCycle"));
            // Creates through the child data portal, which runs Child_Create rather than
            // DataPortal_Create.
            return DataPortal.CreateChild<IncomingAssetWarrantyCycle>();
        } //NewAssetWarrantyCycle

        #endregion

        #region Data Access

        /// <summary>
        /// Called when [create].
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Rules are suppressed so a blank new cycle does not show broken rules for its zero
            // type and category before the user fills it in.
            BusinessRules.SuppressRuleChecking = true;
        } //DataPortal_Create

        /// <summary>
        /// Same suppression for objects created as children.
        /// </summary>
        [RunLocal]
        protected override void Child_Create()
        {
           BusinessRules.SuppressRuleChecking = true;
        }

        /// <summary>
        /// Fetches the specified RDR.
        /// </summary>
        /// <param name="rdr">The RDR.</param>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(WarrantyCycleTypeProperty, rdr.GetInt32("WarrantyCycleType"));
            LoadProperty(WarrantyCycleLengthProperty, rdr.GetInt32("WarrantyCycleLength"));
            LoadProperty(AssetWarrantyIDProperty, rdr.GetInt32("AssetWarrantyID"));
            LoadProperty(BeginsProperty, rdr.GetNullableString("Begins"));
            LoadProperty(ExpiresProperty, rdr.GetNullableString("Expires"));
            LoadProperty(WarrantyCycleTypeDescProperty, rdr.GetString("WarrantyCycleTypeDesc"));
        } //Fetch


        /// <summary>
        /// Inserts the specified incoming asset meter list.
        /// </summary>
        /// <param name="assetWarrantyID">The parent asset warranty identifier.</param>
        /// <param name="incomingAssetMeterList">The incoming asset meter list.</param>
        /// <exception cref="ObjectDisposedException">An ObjectDisposedException inherits from InvalidOperationException and is thrown when an attempt is made to use an object that has been disposed.</exception>
        internal void Insert(int assetWarrantyID, IncomingAssetMeterList incomingAssetMeterList)
        {
            // Rule checking is switched back on inside the connection scope; a broken rule does
            // not stop the insert here, since CheckObjectRules only re-evaluates the rules.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Clear out any unsatisfied Business Rules where rule checking has been suppressed.
                BusinessRules.SuppressRuleChecking = false;

                // Make sure all Business Rules have been satisfied.
                CheckObjectRules();

                // Determine what type of cycle this is.
                if (ReadProperty(AssetMeterIDProperty).HasValue)
                {
                    // Update the AssetMeterID with the correct incoming asset meter by meter type to handle duplicate key
                   
                        int warrantyCycleType = ReadProperty(WarrantyCycleTypeProperty);
                        // The meter ID set on the cycle is replaced with the ID of the incoming
                        // meter whose MeterTypeID equals WarrantyCycleType; the first match wins
                        // and, with no match, the original AssetMeterID is kept.
                        foreach (IncomingAssetMeter cycle in incomingAssetMeterList)
                        {
                            if (warrantyCycleType.Equals(cycle.MeterTypeID))
                            {
                                LoadProperty(AssetMeterIDProperty, cycle.IncomingAssetMeterID);
                                break;
                            }
                        }


                    // Meter cycle
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyMeterCycleInsert"))
                    {
                        // The shared warranty ID and length parameters are added first, then the
                        // parameters that belong to the cycle kind.
                        SetValues(ctx, cmd, assetWarrantyID);
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", ReadProperty(AssetMeterIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyStart", ReadProperty(WarrantyStartProperty)));

                        // CheckRowsAffected is given the insert result so a call that changes no
                        // rows is reported with the meter cycle message.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetWarrantyMeterCycleNew, this);

                    } //using
                }
                else if (ReadProperty(DateCycleIDProperty).HasValue)
                {
                    // Date cycle
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyDateCycleInsert"))
                    {
                        // A date cycle is taken only when no meter ID is set; with neither ID set,
                        // nothing is written and no error is raised.
                        SetValues(ctx, cmd, assetWarrantyID);
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", ReadProperty(DateCycleIDProperty)));
                        // The stored UTC start date is passed, not the local value the property
                        // getter returns.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyDateStartDate", ReadProperty(WarrantyDateStartDateProperty)));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetWarrantyDateCycleNew, this);

                    } //using
                } //if

            } //using
        } //Insert


        /// <summary>
        /// Sets the values.
        /// </summary>
        /// <param name="ctx">The connection manager.</param>
        /// <param name="cmd">The command.</param>
        /// <param name="assetWarrantyID">The parent asset warranty identifier.</param>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd, int assetWarrantyID)
        {
            // Only these two parameters are common to both cycle kinds; each caller adds its own
            // kind-specific ones.
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", assetWarrantyID));
            cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyLength", ReadProperty(WarrantyLengthProperty)));
 
            
        }

        /// <summary>
        /// Updates the specified parent asset warranty identifier.
        /// </summary>
        /// <param name="assetWarrantyID">The parent asset warranty identifier.</param>
        /// <exception cref="ObjectDisposedException">An ObjectDisposedException inherits from InvalidOperationException and is thrown when an attempt is made to use an object that has been disposed.</exception>
        internal void Update(int assetWarrantyID)
        {
            // Clear out any unsatisfied Business Rules where rule checking has been suppressed.
            BusinessRules.SuppressRuleChecking = false;

            // Make sure all Business Rules have been satisfied.
            CheckObjectRules();

            // Unlike Insert, the meter ID is sent as it stands, without being matched to the
            // incoming meter list.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Determine what type of cycle this is.
                if (ReadProperty(AssetMeterIDProperty).HasValue)
                {
                    // Meter cycle
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyMeterCycleUpdate"))
                    {
                        SetValues(ctx, cmd, assetWarrantyID);
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", ReadProperty(AssetMeterIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyStart", ReadProperty(WarrantyStartProperty)));

                        // The update reuses the new-cycle error message when no row is affected.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetWarrantyMeterCycleNew, this);

                    } //using
                }
                else if (ReadProperty(DateCycleIDProperty).HasValue)
                {
                    // Date cycle
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyDateCycleUpdate"))
                    {
                        SetValues(ctx, cmd, assetWarrantyID);
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", ReadProperty(DateCycleIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyDateStartDate", ReadProperty(WarrantyDateStartDateProperty)));

                        // The date update likewise reuses the new date cycle message.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetWarrantyDateCycleNew, this);

                    } //using
                } //if

            } //using
        } //Update

        #endregion
    } //IncomingAssetWarrantyCycle
} //Asset
