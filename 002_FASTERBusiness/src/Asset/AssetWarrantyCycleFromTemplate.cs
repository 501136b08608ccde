using System;
using System.IO;
using System.Data;
using System.Xml.Serialization;
using System.Security;
using Csla;
using Csla.Validation;
using Csla.Data;
using System.Net.Http;
using FASTER.Application.Resources;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// AssetWarrantyCycle (editable child object).<br/>
    /// This is a generated <see cref="AssetWarrantyCycleFromTemplate"/> business object.
    /// </summary>
    /// <remarks>
    /// This class is an item of <see cref="AssetWarrantyCycleListFromTemplate"/> collection.
    /// </remarks>
    [Serializable]
    public class AssetWarrantyCycleFromTemplate : BusinessBase<AssetWarrantyCycleFromTemplate>
    {
        #region Properties

        /// <summary>
        /// Maintains metadata about <see cref="AssetWarrantyID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> AssetWarrantyIDProperty = RegisterProperty<int>(c => c.AssetWarrantyID);
        /// <summary>
        /// Gets or sets the value of the <see cref="AssetWarrantyID"/> property.
        /// </summary>
        public int AssetWarrantyID
        {
            get { return GetProperty(AssetWarrantyIDProperty); }
            set { SetProperty(AssetWarrantyIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AssetID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        /// <summary>
        /// Gets or sets the value of the <see cref="AssetID"/> property.
        /// </summary>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AssetWarrantyTypeID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> AssetWarrantyTypeIDProperty = RegisterProperty<int>(c => c.AssetWarrantyTypeID);
        /// <summary>
        /// Gets or sets the Type of the <see cref="AssetWarrantyTypeID"/> property.
        /// </summary>
        public int AssetWarrantyTypeID
        {
            get { return GetProperty(AssetWarrantyTypeIDProperty); }
            set { SetProperty(AssetWarrantyTypeIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AssetWarrantyCategoryID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> AssetWarrantyCategoryIDProperty = RegisterProperty<int>(c => c.AssetWarrantyCategoryID);
        /// <summary>
        /// Gets or sets the Category of the <see cref="AssetWarrantyCategoryID"/> property.
        /// </summary>
        public int AssetWarrantyCategoryID
        {
            get { return GetProperty(AssetWarrantyCategoryIDProperty); }
            set { SetProperty(AssetWarrantyCategoryIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AssetWarrantyCost"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> AssetWarrantyCostProperty = RegisterProperty<decimal>(c => c.AssetWarrantyCost);
        /// <summary>
        /// Gets or sets the value of the <see cref="AssetWarrantyCost"/> property.
        /// </summary>
        public decimal AssetWarrantyCost
        {
            get { return GetProperty(AssetWarrantyCostProperty); }
            set { SetProperty(AssetWarrantyCostProperty, value); }
        }
        /// <summary>
        /// Maintains metadata about <see cref="AssetWarrantyDesc"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> AssetWarrantyDescProperty = RegisterProperty<string>(c => c.AssetWarrantyDesc);
        /// <summary>
        /// Gets or sets the value of the <see cref="AssetWarrantyDesc"/> property.
        /// </summary>
        public string AssetWarrantyDesc
        {
            get { return GetProperty(AssetWarrantyDescProperty); }
            set { SetProperty(AssetWarrantyDescProperty, value); }
        }


        /// <summary>
        /// Maintains metadata about <see cref="DeductibleCost"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> DeductibleCostProperty = RegisterProperty<decimal>(c => c.DeductibleCost);
        /// <summary>
        /// Gets or sets the value of the <see cref="DeductibleCost"/> property.
        /// </summary>
        public decimal DeductibleCost
        {
            get { return GetProperty(DeductibleCostProperty); }
            set { SetProperty(DeductibleCostProperty, value); }
        }
        /// <summary>
        /// Maintains metadata about <see cref="AssetWarrantyVendorID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int?> AssetWarrantyVendorIDProperty = RegisterProperty<int?>(c => c.AssetWarrantyVendorID);
        /// <summary>
        /// Gets or sets the value of the <see cref="AssetWarrantyVendorID"/> property.
        /// </summary>
        public int? AssetWarrantyVendorID
        {
            get { return GetProperty(AssetWarrantyVendorIDProperty); }
            set { SetProperty(AssetWarrantyVendorIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ReferenceNumber"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> ReferenceNumberProperty = RegisterProperty<string>(c => c.ReferenceNumber);
        /// <summary>
        /// Gets or sets the value of the <see cref="ReferenceNumber"/> property.
        /// </summary>
        public string ReferenceNumber
        {
            get { return GetProperty(ReferenceNumberProperty); }
            set { SetProperty(ReferenceNumberProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="DateCycleID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int?> DateCycleIDProperty = RegisterProperty<int?>(c => c.DateCycleID);
        /// <summary>
        /// Gets or sets the value of the <see cref="DateCycleID"/> property.
        /// </summary>
        public int? DateCycleID
        {
            get { return GetProperty(DateCycleIDProperty); }
            set { SetProperty(DateCycleIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="WarrantyLength"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> WarrantyLengthProperty = RegisterProperty<int>(c => c.WarrantyLength);
        /// <summary>
        /// Gets or sets the value of the <see cref="WarrantyLength"/> property.
        /// </summary>
        public int WarrantyLength
        {
            get { return GetProperty(WarrantyLengthProperty); }
            set { SetProperty(WarrantyLengthProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="WarrantyDateStartDate"/> property.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> WarrantyDateStartDateProperty = RegisterProperty<DateTime?>(c => c.WarrantyDateStartDate);
        /// <summary>
        /// Gets or sets the value of the <see cref="WarrantyDateStartDate"/> property.
        /// </summary>
        public DateTime? WarrantyDateStartDate
        {
            get { return Function.ToLocalTime(GetProperty(WarrantyDateStartDateProperty)); }
            set { SetProperty(WarrantyDateStartDateProperty, Function.ToUtc(value)); }
        }


        /// <summary>
        /// Maintains metadata about <see cref="IsWarrantyDateStartDateInput"/> property.
        /// </summary>
        private static readonly PropertyInfo<Boolean> IsWarrantyDateStartDateInputProperty = RegisterProperty<Boolean>(c => c.IsWarrantyDateStartDateInput);
        /// <summary>
        /// Gets or sets the value of the <see cref="IsWarrantyDateStartDateInput"/> property.
        /// </summary>
        public Boolean IsWarrantyDateStartDateInput
        {
            get { return GetProperty(IsWarrantyDateStartDateInputProperty); }
            set { SetProperty(IsWarrantyDateStartDateInputProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="WarrantyPrevious"/> property.
        /// </summary>
        private static readonly PropertyInfo<int?> WarrantyPreviousProperty = RegisterProperty<int?>(c => c.WarrantyPrevious);
        /// <summary>
        /// Gets or sets the value of the <see cref="WarrantyPrevious"/> property.
        /// </summary>
        public int? WarrantyPrevious
        {
            get { return GetProperty(WarrantyPreviousProperty); }
            set { SetProperty(WarrantyPreviousProperty, value); }
        }
      
        /// <summary>
        /// Maintains metadata about <see cref="AssetMeterID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int?> AssetMeterIDProperty = RegisterProperty<int?>(c => c.AssetMeterID);         
        /// <summary>
        /// Gets or sets the value of the <see cref="AssetMeterID"/> property.
        /// </summary>
        public int? AssetMeterID
        {
            get { return GetProperty(AssetMeterIDProperty); }
            set { SetProperty(AssetMeterIDProperty, value); }
        }
       
        /// <summary>
        /// Maintains metadata about <see cref="MeterTypeID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> MeterTypeIDProperty = RegisterProperty<int>(c => c.MeterTypeID);
        /// <summary>
        /// Gets or sets the value of the <see cref="MeterTypeID"/> property.
        /// </summary>
        public int MeterTypeID
        {
            get { return GetProperty(MeterTypeIDProperty); }
            set { SetProperty(MeterTypeIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="WarrantyCycleType"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> WarrantyCycleTypeProperty = RegisterProperty<int>(c => c.WarrantyCycleType);
        /// <summary>
        /// Gets the <see cref="WarrantyCycleType"/>
        /// </summary>
        public int WarrantyCycleType
        {
            get { return GetProperty(WarrantyCycleTypeProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="WarrantyCycleLength"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> WarrantyCycleLengthProperty = RegisterProperty<int>(c => c.WarrantyCycleLength);
        /// <summary>
        /// Gets the <see cref="WarrantyCycleLength"/>
        /// </summary>
        public int WarrantyCycleLength
        {
            get { return GetProperty(WarrantyCycleLengthProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Begins"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> BeginsProperty = RegisterProperty<string>(c => c.Begins);
        /// <summary>
        /// Gets the <see cref="Begins"/>
        /// </summary>
        public string Begins
        {
            get { return GetProperty(BeginsProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Expires"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> ExpiresProperty = RegisterProperty<string>(c => c.Expires);
        /// <summary>
        /// Gets the <see cref="Expires"/>
        /// </summary>
        public string Expires
        {
            get { return GetProperty(ExpiresProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="WarrantyCycleTypeDesc"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> WarrantyCycleTypeDescProperty = RegisterProperty<string>(c => c.WarrantyCycleTypeDesc);
        /// <summary>
        /// Gets the <see cref="WarrantyCycleTypeDesc"/>
        /// </summary>
        public string WarrantyCycleTypeDesc
        {
            get { return GetProperty(WarrantyCycleTypeDescProperty); }
        }

        #endregion
        #region Business Rules
        /// <summary>
        /// Add my custom and CSLA class/property rules to the broken rules collection.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            
            // Both type and category must be at least 1, so a default value of 0 marks the object
            // as broken.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(AssetWarrantyTypeIDProperty, 1));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(AssetWarrantyCategoryIDProperty, 1));

            // Cost must lie between 0.00 and 999999.99; the deductible below allows at most
            // 99999.99.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<decimal>(AssetWarrantyCostProperty, 0.00M));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(AssetWarrantyCostProperty, 999999.99M));

            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<decimal>(DeductibleCostProperty, 0.00M));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(DeductibleCostProperty, 99999.99M));
         
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(ReferenceNumberProperty, 20));
        }
        #endregion

        #region Factory Methods
        private AssetWarrantyCycleFromTemplate() { /* require use of factory method */ }

        /// <summary>
        /// Each row becomes an existing child: MarkOld keeps fetched cycles from being inserted
        /// again by the list's Insert.
        /// </summary>
        internal AssetWarrantyCycleFromTemplate(NullableDataReader dr)
        {
            MarkAsChild();
            Fetch(dr);
            MarkOld();
        }

        /// <summary>
        /// The identity is the warranty ID, so new cycles that still have the default ID of 0 all
        /// compare equal.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetWarrantyIDProperty);
        }

        /// <summary>
        /// Determines whether the current user can create a new AssetWarrantyCycle
        /// </summary>
        /// <returns>true if the user can create a new object; otherwise, false.</returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can get an existing AssetWarrantyCycle
        /// </summary>
        /// <returns>true if the user can get an object; otherwise, false.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can delete an existing AssetWarrantyCycle
        /// </summary>
        /// <returns>true if the user can delete an object; otherwise, false.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can edit the AssetWarrantyCycle
        /// </summary>
        /// <returns>true if the user can change the object; otherwise, false.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Creates a new <see cref="AssetWarrantyCycleFromTemplate"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="AssetWarrantyCycleFromTemplate"/> object.</returns>
        public static AssetWarrantyCycleFromTemplate NewAssetWarrantyCycle()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetWarrantyCycleFromTemplate"));

            return DataPortal.Create<AssetWarrantyCycleFromTemplate>();
        }

        /// <summary>
        /// Factory method. Creates a new child <see cref="AssetWarrantyCycleFromTemplate"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="AssetWarrantyCycleFromTemplate"/> object.</returns>
        public static AssetWarrantyCycleFromTemplate NewChildAssetWarrantyCycle()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetWarrantyCycleFromTemplate"));

            return DataPortal.CreateChild<AssetWarrantyCycleFromTemplate>();
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Rule checking stays off for a new object so a blank cycle is not shown as broken until
        /// it is saved.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            BusinessRules.SuppressRuleChecking = true;
        }

        [RunLocal]
        protected override void Child_Create()
        {
            BusinessRules.SuppressRuleChecking = true;
        }

        private void Fetch(NullableDataReader rdr)
        {
            //sets up the actual business object's properties & methods
            LoadProperty(WarrantyCycleTypeProperty, rdr.GetInt32("WarrantyCycleType"));
            LoadProperty(WarrantyCycleLengthProperty, rdr.GetInt32("WarrantyCycleLength"));

            LoadProperty(AssetWarrantyIDProperty, rdr.GetInt32("AssetWarrantyID"));
            LoadProperty(BeginsProperty, rdr.GetNullableString("Begins"));
            LoadProperty(ExpiresProperty, rdr.GetNullableString("Expires"));
            LoadProperty(WarrantyCycleTypeDescProperty, rdr.GetString("WarrantyCycleTypeDesc"));

        }

        /// <summary>
        /// Rules are switched back on and checked before the insert, and the meter branch takes
        /// precedence over the date branch when both IDs are set.
        /// </summary>
        internal void Insert(int assetWarrantyID, AssetMeterListFromTemplate meterList)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                BusinessRules.SuppressRuleChecking = false;
                this.CheckObjectRules();

                // The stored meter ID is replaced by the ID of the meter in meterList with the
                // same meter type, linking the cycle to this asset's meter; if no type matches,
                // the original value is kept.
                if (ReadProperty(AssetMeterIDProperty).HasValue)
                {
                    int currentMeterTypeID = ReadProperty(MeterTypeIDProperty);
                    foreach (AssetMeterFromTemplate meter in meterList)
                    {
                        if (currentMeterTypeID.Equals(meter.MeterTypeID))
                        {
                            LoadProperty(AssetMeterIDProperty, meter.AssetMeterFromTemplateID);
                            break;
                        }
                    }

                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyMeterCycleInsert"))
                    {
                        SetValues(ctx, cmd, assetWarrantyID);
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", ReadProperty(AssetMeterIDProperty)));
                        // WarrantyPrevious is sent as the meter start value.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyStart", ReadProperty(WarrantyPreviousProperty)));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetWarrantyMeterCycleNew, this);
                    }
                }
                else if (ReadProperty(DateCycleIDProperty).HasValue)
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyDateCycleInsert"))
                    {
                        SetValues(ctx, cmd, assetWarrantyID);

                        cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", ReadProperty(DateCycleIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyDateStartDate", ReadProperty(WarrantyDateStartDateProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IsWarrantyDateStartDateInput", ReadProperty(IsWarrantyDateStartDateInputProperty)));
           

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetWarrantyDateCycleNew, this);
                    }
                }
                else
                {
                    // A cycle that has neither a meter nor a date cycle cannot be stored and is
                    // rejected.
                    throw new DataPortalException(ExceptionResources.WarrantyCycleInsert, this);
                }
            }
        }


        /// <summary>
        /// These parameters are shared by both insert procedures and must be added before the
        /// procedure-specific ones.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd, int assetWarrantyID)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", assetWarrantyID));
            cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyLength", ReadProperty(WarrantyLengthProperty)));
        }


        #endregion

    }
}
