using System;
using Csla;
using Csla.Serialization;
using Csla.Serialization.Mobile;
using Csla.DataPortalClient;
using Csla.Data;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Fuel
{
    /// <summary>
    /// FuelRoadTax (read only object).
    /// </summary>
    /// <remarks>
    /// This is a generated <see cref="FuelRoadTaxInfo"/> business object.
    /// This class is a root object.
    /// </remarks>
    [Serializable]
    public class FuelRoadTaxInfo : ReadOnlyBase<FuelRoadTaxInfo>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="FuelRoadTaxID"/> property.
        /// </summary>
        public static readonly PropertyInfo<Int32> FuelRoadTaxIDProperty = RegisterProperty<Int32>(c => c.FuelRoadTaxID);

        /// <summary>
        /// Gets the Fuel Road Tax ID.
        /// </summary>
        /// <value>The Fuel Road Tax ID.</value>
        public Int32 FuelRoadTaxID
        {
            get { return GetProperty(FuelRoadTaxIDProperty); }
            private set { LoadProperty(FuelRoadTaxIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="VendorFuelSitePumpID"/> property.
        /// </summary>
        public static readonly PropertyInfo<Int32> VendorFuelSitePumpIDProperty = RegisterProperty<Int32>(c => c.VendorFuelSitePumpID);

        /// <summary>
        /// Gets the Vendor Fuel Site Pump ID.
        /// </summary>
        /// <value>The Vendor Fuel Site Pump ID.</value>
        public Int32 VendorFuelSitePumpID
        {
            get { return GetProperty(VendorFuelSitePumpIDProperty); }
            private set { LoadProperty(VendorFuelSitePumpIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="UnitID"/> property.
        /// </summary>
        public static readonly PropertyInfo<Int32> UnitIDProperty = RegisterProperty<Int32>(c => c.UnitID);

        /// <summary>
        /// Gets the Unit ID.
        /// </summary>
        /// <value>The Unit ID.</value>
        public Int32 UnitID
        {
            get { return GetProperty(UnitIDProperty); }
            private set { LoadProperty(UnitIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="FuelRoadTaxTypeID"/> property.
        /// </summary>
        public static readonly PropertyInfo<Int32> FuelRoadTaxTypeIDProperty = RegisterProperty<Int32>(c => c.FuelRoadTaxTypeID);

        /// <summary>
        /// Gets the Fuel Road Tax Type ID.
        /// </summary>
        /// <value>The Fuel Road Tax Type ID.</value>
        public Int32 FuelRoadTaxTypeID
        {
            get { return GetProperty(FuelRoadTaxTypeIDProperty); }
            private set { LoadProperty(FuelRoadTaxTypeIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="EffectiveStartDateTime"/> property.
        /// </summary>
        public static readonly PropertyInfo<DateTime> EffectiveStartDateTimeProperty = RegisterProperty<DateTime>(c => c.EffectiveStartDateTime);

        /// <summary>
        /// Gets the Effective Start Date.
        /// </summary>
        /// <value>The Effective Start Date.</value>
        public DateTime EffectiveStartDateTime
        {
            get { return GetProperty(EffectiveStartDateTimeProperty); }
            private set { LoadProperty(EffectiveStartDateTimeProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="EffectiveEndDateTime"/> property.
        /// </summary>
        public static readonly PropertyInfo<DateTime> EffectiveEndDateTimeProperty = RegisterProperty<DateTime>(c => c.EffectiveEndDateTime);

        /// <summary>
        /// Gets the Effective End Date.
        /// </summary>
        /// <value>The Effective End Date.</value>
        public DateTime EffectiveEndDateTime
        {
            get { return GetProperty(EffectiveEndDateTimeProperty); }
            private set { LoadProperty(EffectiveEndDateTimeProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="IsObsolete"/> property.
        /// </summary>
        public static readonly PropertyInfo<Boolean> IsObsoleteProperty = RegisterProperty<Boolean>(c => c.IsObsolete);

        /// <summary>
        /// Gets a value indicating whether this <see cref="FuelRoadTaxInfo"/> is IsObsolete.
        /// </summary>
        /// <value><c>true</c> if IsObsolete; otherwise, <c>false</c>.</value>
        public Boolean IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            private set { LoadProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="FuelRoadTaxValue"/> property.
        /// </summary>
        public static readonly PropertyInfo<Decimal> FuelRoadTaxValueProperty = RegisterProperty<Decimal>(c => c.FuelRoadTaxValue);

        /// <summary>
        /// Gets the Fuel Road Tax Value.
        /// </summary>
        /// <value>The Fuel Road Tax Value.</value>
        public Decimal FuelRoadTaxValue
        {
            get { return GetProperty(FuelRoadTaxValueProperty); }
            private set { LoadProperty(FuelRoadTaxValueProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="CreatedDate"/> property.
        /// </summary>
        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);

        /// <summary>
        /// Gets the Date Created.
        /// </summary>
        /// <value>The Date Created.</value>
        public DateTime CreatedDate
        {
            get { return GetProperty(CreatedDateProperty); }
            // Every assignment is normalised to UTC, so CreatedDate always holds UTC even though
            // Fetch passes in a local time.
            private set { LoadProperty(CreatedDateProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ModifiedDate"/> property.
        /// </summary>
        public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);

        /// <summary>
        /// Gets the Date Modified.
        /// </summary>
        /// <value>The Date Modified.</value>
        public DateTime ModifiedDate
        {
            get { return GetProperty(ModifiedDateProperty); }
            // Stored as UTC regardless of the kind of the incoming value, the same as CreatedDate.
            private set { LoadProperty(ModifiedDateProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="CreatedUserID"/> property.
        /// </summary>
        public static readonly PropertyInfo<Int32> CreatedUserIDProperty = RegisterProperty<Int32>(c => c.CreatedUserID);

        /// <summary>
        /// Gets the Created User ID.
        /// </summary>
        /// <value>The Created User ID.</value>
        public Int32 CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
            private set { LoadProperty(CreatedUserIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ModifiedUserID"/> property.
        /// </summary>
        public static readonly PropertyInfo<Int32> ModifiedUserIDProperty = RegisterProperty<Int32>(c => c.ModifiedUserID);

        /// <summary>
        /// Gets the Modified User ID.
        /// </summary>
        /// <value>The Modified User ID.</value>
        public Int32 ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
            private set { LoadProperty(ModifiedUserIDProperty, value); }
        }
        /// <summary>
        /// Maintains metadata about <see cref="FuelSiteDesc"/> property.
        /// </summary>
        public static readonly PropertyInfo<String> FuelSiteDescProperty = RegisterProperty<String>(c => c.FuelSiteDesc);

        /// <summary>
        /// Gets the Fuel Site Desc.
        /// </summary>
        /// <value>The Fuel Site Desc.</value>
        public String FuelSiteDesc
        {
            get { return GetProperty(FuelSiteDescProperty); }
            private set { LoadProperty(FuelSiteDescProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="FuelPumpDesc"/> property.
        /// </summary>
        public static readonly PropertyInfo<String> FuelPumpDescProperty = RegisterProperty<String>(c => c.FuelPumpDesc);

        /// <summary>
        /// Gets the Fuel Pump Desc.
        /// </summary>
        /// <value>The Fuel Pump Desc.</value>
        public String FuelPumpDesc
        {
            get { return GetProperty(FuelPumpDescProperty); }
            private set { LoadProperty(FuelPumpDescProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="FuelSite"/> property.
        /// </summary>
        public static readonly PropertyInfo<String> FuelSiteProperty = RegisterProperty<String>(c => c.FuelSite);

        /// <summary>
        /// Gets the Fuel Site.
        /// </summary>
        /// <value>The Fuel Site.</value>
        public String FuelSite
        {
            get { return GetProperty(FuelSiteProperty); }
            private set { LoadProperty(FuelSiteProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="FuelPump"/> property.
        /// </summary>
        public static readonly PropertyInfo<String> FuelPumpProperty = RegisterProperty<String>(c => c.FuelPump);

        /// <summary>
        /// Gets the Fuel Pump.
        /// </summary>
        /// <value>The Fuel Pump.</value>
        public String FuelPump
        {
            get { return GetProperty(FuelPumpProperty); }
            private set { LoadProperty(FuelPumpProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="FuelDesc"/> property.
        /// </summary>
        public static readonly PropertyInfo<String> FuelDescProperty = RegisterProperty<String>(c => c.FuelDesc);

        /// <summary>
        /// Gets the Fuel Desc.
        /// </summary>
        /// <value>The Fuel Desc.</value>
        public String FuelDesc
        {
            get { return GetProperty(FuelDescProperty); }
            private set { LoadProperty(FuelDescProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Fuel"/> property.
        /// </summary>
        public static readonly PropertyInfo<String> FuelProperty = RegisterProperty<String>(c => c.Fuel);

        /// <summary>
        /// Gets the Fuel.
        /// </summary>
        /// <value>The Fuel.</value>
        public String Fuel
        {
            get { return GetProperty(FuelProperty); }
            private set { LoadProperty(FuelProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="RoadTaxTypeDesc"/> property.
        /// </summary>
        public static readonly PropertyInfo<String> RoadTaxTypeDescProperty = RegisterProperty<String>(c => c.RoadTaxTypeDesc);

        /// <summary>
        /// Gets the Road Tax Type Desc.
        /// </summary>
        /// <value>The Road Tax Type Desc.</value>
        public String RoadTaxTypeDesc
        {
            get { return GetProperty(RoadTaxTypeDescProperty); }
            private set { LoadProperty(RoadTaxTypeDescProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="UnitMeasure"/> property.
        /// </summary>
        public static readonly PropertyInfo<String> UnitMeasureProperty = RegisterProperty<String>(c => c.UnitMeasure);

        /// <summary>
        /// Gets the Unit Measure.
        /// </summary>
        /// <value>The Unit Measure.</value>
        public String UnitMeasure
        {
            get { return GetProperty(UnitMeasureProperty); }
            private set { LoadProperty(UnitMeasureProperty, value); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Private so that instances come only from the static factory methods or from a list
        /// fetch; the data portal creates the object through this constructor before it calls
        /// DataPortal_Fetch.
        /// </summary>
        private FuelRoadTaxInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// Used by FuelRoadTaxInfoList to build one item per row of a reader that is already
        /// positioned. It does not call Read, so the caller must have advanced the reader.
        /// </summary>
        internal FuelRoadTaxInfo(SafeDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Loads a single rate by its id. The id is wrapped in an object array, and the data portal
        /// passes it through to the DataPortal_Fetch overload that takes an int.
        /// </summary>
        public static FuelRoadTaxInfo GetFuelRoadTax(int fuelRoadTaxID)
        {
            return DataPortal.Fetch<FuelRoadTaxInfo>(new object[] { fuelRoadTaxID });
        }

        /// <summary>
        /// Loads a single rate by pump, fuel and effective period. Unlike the list, fuelID is a
        /// plain int here and the dates are passed on unchanged. They are not converted to UTC as
        /// SearchCriteria does.
        /// </summary>
        public static FuelRoadTaxInfo GetFuelRoadTax(int vendorFuelSitePumpID, int fuelID, Boolean includeObsolete, DateTime? effectiveStartDateTime, DateTime? effectiveEndDateTime)
        {
            FuelRoadTaxInfoCriteria criteria = new FuelRoadTaxInfoCriteria(vendorFuelSitePumpID, fuelID, includeObsolete, effectiveStartDateTime, effectiveEndDateTime);

            return DataPortal.Fetch<FuelRoadTaxInfo>(criteria);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="FuelRoadTaxInfo"/> object from the database.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // Loads one rate by id. If the procedure returns no row, Read is false and Fetch is
            // skipped. The caller then gets an object with every property at its default (0,
            // false, DateTime.MinValue, null strings), not a null reference.
            using (ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper commandWrapper = zennotiaConnectionManager.CreateCommand(System.Data.CommandType.StoredProcedure, "inventory.FuelRoadTaxGet"))
                {
                    // Only the id parameter is sent, so the procedure's other filters are left at
                    // whatever defaults it declares.
                    commandWrapper.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_FuelRoadTaxID", criteria));

                    using (SafeDataReader dr = new SafeDataReader(commandWrapper.ExecuteReader(true)))
                    {
                        // Only the first row is read. Any further rows returned by the procedure
                        // are ignored.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads one rate by pump, fuel and period through the same procedure as the id lookup,
        /// with only the parameter set differing.
        /// </summary>
        private void DataPortal_Fetch(FuelRoadTaxInfoCriteria criteria)
        {
            using (ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper commandWrapper = zennotiaConnectionManager.CreateCommand(System.Data.CommandType.StoredProcedure, "inventory.FuelRoadTaxGet"))
                {
                    // Pump and fuel are always sent, even when zero. The list fetch omits them
                    // when zero, so a zero here filters on zero rather than meaning "any".
                    commandWrapper.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_VendorFuelSitePumpID", criteria.VendorFuelSitePumpID));
                    commandWrapper.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_FuelID", criteria.FuelID));
                    // Null dates are passed to CreateParameter as they are. Whether a null becomes
                    // "no filter" depends on how the connection manager and the procedure handle
                    // it.
                    commandWrapper.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_EffectiveStartDateTime", criteria.EffectiveStartDateTime));
                    commandWrapper.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_EffectiveEndDateTime", criteria.EffectiveEndDateTime));

                    // The obsolete filter is sent only when obsolete rows are excluded, and then
                    // its value is always false. When includeObsolete is true the parameter is
                    // left out so the procedure applies no obsolete filter.
                    if (!criteria.IncludeObsolete)
                        commandWrapper.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_IsObsolete", criteria.IncludeObsolete));

                    using (SafeDataReader dr = new SafeDataReader(commandWrapper.ExecuteReader(true)))
                    {
                        // If several rates match the criteria, only the first row returned is
                        // kept. Which row that is depends on the procedure's ordering.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="FuelRoadTaxInfo"/> object from the given SafeDataReader.
        /// </summary>
        /// <param name="dr">The SafeDataReader to use.</param>
        private void Fetch(SafeDataReader dr)
        {
            // Every column read here must be present in every result set of
            // inventory.FuelRoadTaxGet. The same reader layout serves the single fetches and the
            // list fetch.
            FuelRoadTaxID = dr.GetInt32("FuelRoadTaxID");
            VendorFuelSitePumpID = dr.GetInt32("VendorFuelSitePumpID");
            UnitID = dr.GetInt32("UnitID");
            FuelRoadTaxTypeID = dr.GetInt32("FuelRoadTaxTypeID");
            FuelRoadTaxValue = dr.GetDecimal("FuelRoadTaxValue");
            // The effective dates are converted to local time for display, while CreatedDate and
            // ModifiedDate go back to UTC in their setters. This means Effective* properties hold
            // local time and the audit dates hold UTC.
            EffectiveStartDateTime = Function.ToLocalTime(dr.GetDateTime("EffectiveStartDateTime"));
            EffectiveEndDateTime = Function.ToLocalTime(dr.GetDateTime("EffectiveEndDateTime"));
            IsObsolete = dr.GetBoolean("IsObsolete");
            // The value is converted to local time and then back to UTC by the CreatedDate setter.
            // The stored value is therefore UTC, not the local time this line produces.
            CreatedDate = Function.ToLocalTime(dr.GetDateTime("CreatedDate"));
            ModifiedDate = Function.ToLocalTime(dr.GetDateTime("ModifiedDate"));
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
        }

        #endregion
    }
}
