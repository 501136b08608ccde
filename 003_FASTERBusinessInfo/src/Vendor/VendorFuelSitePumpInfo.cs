/*
 * Loads one read-only record for a vendor's fuel site pump from stored procedures: IDs, audit
 * fields, the current fuel cost, fuel, site, pump and product descriptions, vendor name, part
 * details and four special-use strings. Each of the five GetInfo overloads checks CanGetObject and
 * then passes a criteria object or a bare ID to the CSLA data portal. The portal runs the
 * DataPortal_Fetch overload whose parameter type matches. Every fetch path reads only the first
 * returned row through the shared Fetch mapper and raises DataPortalException when no row comes
 * back. A nested command separately asks whether an available fuel cost record exists for a pump.
 */
using System;
using System.Text;
using System.Data;

using Csla;
using Csla.Serialization;
using FASTER.Application.Common;


namespace FASTER.BusinessInfo.Vendor
{
    /// <summary>
    /// Business requirement to get Vendor information for the given FuelSitePump code in the selected vendors
    /// </summary>
    [Serializable]
    public class VendorFuelSitePumpInfo : ReadOnlyBase<VendorFuelSitePumpInfo>
    {
        /// <summary>
        /// Registered in the explicit style: the owning type, the property name and a friendly
        /// display name. The name string must match the public property below, because CSLA ties
        /// the managed field to it by that name.
        /// </summary>
        static PropertyInfo<int> VendorFuelSitePumpIDProperty = RegisterProperty<int>(typeof(VendorFuelSitePumpInfo), new PropertyInfo<int>("VendorFuelSitePumpID", "Vendor Fuel Site Pump ID"));
        static PropertyInfo<int> VendorFuelSiteIDProperty = RegisterProperty<int>(typeof(VendorFuelSitePumpInfo), new PropertyInfo<int>("VendorFuelSiteID", "Vendor Fuel Site ID"));
        static PropertyInfo<int> VendorFuelPumpIDProperty = RegisterProperty<int>(typeof(VendorFuelSitePumpInfo), new PropertyInfo<int>("VendorFuelPumpID", "Vendor Fuel Pump ID"));
        static PropertyInfo<int> VendorFuelIDProperty = RegisterProperty<int>(typeof(VendorFuelSitePumpInfo), new PropertyInfo<int>("VendorFuelID", "Vendor Fuel ID"));
        static PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof(VendorFuelSitePumpInfo), new PropertyInfo<int>("VendorID", "Vendor ID"));
        static PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(VendorFuelSitePumpInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        static PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(VendorFuelSitePumpInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        static PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(VendorFuelSitePumpInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        static PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(VendorFuelSitePumpInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        static PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(VendorFuelSitePumpInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));

        /// <summary>
        /// The three cost fields are nullable because Fetch reads them with the nullable reader
        /// methods. A pump with no matching cost row can still load, with these left null.
        /// </summary>
        static PropertyInfo<int?> VendorFuelCostIDProperty = RegisterProperty<int?>(typeof(VendorFuelSitePumpInfo), new PropertyInfo<int?>("VendorFuelCostID", "Vendor Fuel Cost ID"));
        static PropertyInfo<decimal?> FuelCostProperty = RegisterProperty<decimal?>(typeof(VendorFuelSitePumpInfo), new PropertyInfo<decimal?>("FuelCost", "Fuel Cost"));
        static PropertyInfo<DateTime?> FuelCostDateProperty = RegisterProperty<DateTime?>(typeof(VendorFuelSitePumpInfo), new PropertyInfo<DateTime?>("FuelCostDate", "Fuel Cost Date"));

        /// <summary>
        /// Descriptive columns joined in by the stored procedures. They are loaded with the
        /// non-nullable reader methods, so every fetch procedure must return all of these columns.
        /// </summary>
        static PropertyInfo<int> FuelIDProperty = RegisterProperty<int>(typeof(VendorFuelSitePumpInfo), new PropertyInfo<int>("FuelID", "Fuel ID"));
        static PropertyInfo<string> FuelProperty = RegisterProperty<string>(typeof(VendorFuelSitePumpInfo), new PropertyInfo<string>("Fuel", "Fuel Code"));
        static PropertyInfo<string> FuelDescProperty = RegisterProperty<string>(typeof(VendorFuelSitePumpInfo), new PropertyInfo<string>("FuelDesc", "Fuel Desc"));
        static PropertyInfo<string> FuelSiteProperty = RegisterProperty<string>(typeof(VendorFuelSitePumpInfo), new PropertyInfo<string>("FuelSite", "Fuel Site"));
        static PropertyInfo<string> FuelSiteDescProperty = RegisterProperty<string>(typeof(VendorFuelSitePumpInfo), new PropertyInfo<string>("FuelSiteDesc", "Fuel Site Desc"));
        static PropertyInfo<string> FuelPumpProperty = RegisterProperty<string>(typeof(VendorFuelSitePumpInfo), new PropertyInfo<string>("FuelPump", "Fuel Pump"));
        static PropertyInfo<string> FuelPumpDescProperty = RegisterProperty<string>(typeof(VendorFuelSitePumpInfo), new PropertyInfo<string>("FuelPumpDesc", "Fuel Pump Desc"));
        static PropertyInfo<string> ProductCodeProperty = RegisterProperty<string>(typeof(VendorFuelSitePumpInfo), new PropertyInfo<string>("ProductCode", "Product Code"));
        static PropertyInfo<int> ProductTypeIDProperty = RegisterProperty<int>(typeof(VendorFuelSitePumpInfo), new PropertyInfo<int>("ProductTypeID", "Product Type ID"));
        static PropertyInfo<string> ProductTypeProperty = RegisterProperty<string>(typeof(VendorFuelSitePumpInfo), new PropertyInfo<string>("ProductType", "Product Type"));

        /// <summary>
        /// Vendor identity text, loaded alongside the numeric VendorID so callers can show it
        /// without a second lookup.
        /// </summary>
        static PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(typeof(VendorFuelSitePumpInfo), new PropertyInfo<string>("VendorName", "Vendor Name"));
        static PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(typeof(VendorFuelSitePumpInfo), new PropertyInfo<string>("VendorCode", "Vendor Code"));

        /// <summary>
        /// Registered in the lambda style, which takes the property name from the expression.
        /// Renaming the property keeps the registration in step.
        /// </summary>
        private static readonly PropertyInfo<bool> IsFuelCostObsoleteProperty = RegisterProperty<bool>(c => c.IsFuelCostObsolete);
        private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(c => c.PartNumber);
        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(c => c.Storeroom);
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(c => c.PartID);

        /// <summary>
        /// Name of the first special use field.
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse1Property = RegisterProperty<string>(c => c.SpecialUse1);

        /// <summary>
        /// Name of the second special use field.
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse2Property = RegisterProperty<string>(c => c.SpecialUse2);

        /// <summary>
        /// Name of the third special use field.
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse3Property = RegisterProperty<string>(c => c.SpecialUse3);

        /// <summary>
        /// Name of the fourth special use field.
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse4Property = RegisterProperty<string>(c => c.SpecialUse4);

        #region Constructor
        /// <summary>
        /// Private, so callers must go through GetInfo. The CSLA data portal can still create the
        /// instance through this non-public constructor before it calls DataPortal_Fetch.
        /// </summary>
        private VendorFuelSitePumpInfo()
        { /* Require use of factory methods */ }

        /// <summary>
        /// Lets code in the same assembly build an instance straight from a reader, without the
        /// data portal. The reader must already be on a row, because Fetch reads columns at once.
        /// </summary>
        internal VendorFuelSitePumpInfo(NullableDataReader dr)
        {
            this.Fetch(dr);
        }
        #endregion

        #region Authorization Rules

        /// <summary>
        /// Returns true unconditionally. Every factory method calls it first and throws
        /// SecurityException only when it returns false, so all authorization changes belong here.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Passes null for the obsolete-cost flag. The Criteria fetch forwards that null to the
        /// stored procedure, which then decides its own default.
        /// </summary>
        public static VendorFuelSitePumpInfo GetInfo(int vendorFuelSiteID, int vendorFuelPumpID, int vendorID)
        {
            if (!CanGetObject())
            {
                // The message is built from the ObjectViewNotAllowed resource, with the class name
                // filled into its placeholder.
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorFuelSitePumpInfo"));
            }
            // The data portal sends a Criteria argument to DataPortal_Fetch(Criteria). That
            // overload runs VendorFuelSitePumpInfoGetRecent with site, pump, vendor and the flag.
            return DataPortal.Fetch<VendorFuelSitePumpInfo>(new Criteria(vendorFuelSiteID, vendorFuelPumpID, vendorID, null));
        }

        /// <summary>
        /// Gets the Vendor information for the requested FuelSitePump item for the selected vendors
        /// </summary>
        /// <param name="includeObsoleteFuelCost">Flag to indicate whether to include the obsolete fuel cost or not</param>
        /// <returns>Vendor information for the requested FuelSitePump item</returns>
        public static VendorFuelSitePumpInfo GetInfo(bool? includeObsoleteFuelCost, int vendorFuelSiteID, int vendorFuelPumpID, int vendorID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorFuelSitePumpInfo"));
            }
            // Same path as the three-ID overload, but the caller's nullable flag reaches the
            // @p_IncludeFuelCostObsolete parameter as given.
            return DataPortal.Fetch<VendorFuelSitePumpInfo>(new Criteria(vendorFuelSiteID, vendorFuelPumpID, vendorID, includeObsoleteFuelCost));

        }

        /// <summary>
        /// Gets the Vendor information for the requested FuelSitePump item for the selected vendors
        /// </summary>
        /// <param name="excludeFuelCostInfo">Flag to indicate whether to include the fuel cost record or not</param>
        /// <returns>Vendor information for the requested FuelSitePump item</returns>
        public static VendorFuelSitePumpInfo GetInfo(int vendorFuelSiteID, int vendorFuelPumpID, int vendorID, bool excludeFuelCostInfo)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorFuelSitePumpInfo"));
            }
            // Uses CriteriaExcludeFuelCost, so the portal runs
            // DataPortal_Fetch(CriteriaExcludeFuelCost). That overload calls
            // VendorFuelSitePumpInfoGet instead of the GetRecent procedure.
            return DataPortal.Fetch<VendorFuelSitePumpInfo>(new CriteriaExcludeFuelCost(vendorFuelSiteID, vendorFuelPumpID, vendorID, excludeFuelCostInfo));

        }

        /// <summary>
        /// Get Vendor Fuel site pump info.
        /// </summary>
        /// <param name="vendorFuelSitePumpID">Vendor fuel site pump id.</param>
        /// <returns>Vendor Fuel Site Pump information.</returns>
        public static VendorFuelSitePumpInfo GetInfo(int vendorFuelSitePumpID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorFuelSitePumpInfo"));
            }

            // Passes the bare int, so the data portal picks DataPortal_Fetch(int) on parameter
            // type. Wrapping the ID in an object of another type would stop it from matching that
            // overload.
            return DataPortal.Fetch<VendorFuelSitePumpInfo>(vendorFuelSitePumpID);
        }

        /// <summary>Get Vendor Fuel site pump info.</summary>
        /// <param name="vendorFuelSitePumpID">Vendor fuel site pump id.</param>
        /// <param name="includeObsoleteFuelCost">Flag to include fuel cost obsolete or not.</param>
        /// <returns>Vendor Fuel Site Pump information.</returns>
        public static VendorFuelSitePumpInfo GetInfo(int vendorFuelSitePumpID, bool includeObsoleteFuelCost)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorFuelSitePumpInfo"));
            }

            // Routes to DataPortal_Fetch(CriteriaIncludeObsoleteFuelCost), which sends the pump ID
            // and a non-nullable flag.
            return DataPortal.Fetch<VendorFuelSitePumpInfo>(new CriteriaIncludeObsoleteFuelCost(vendorFuelSitePumpID, includeObsoleteFuelCost));
        }
        #endregion

        #region Data Access
        /// <summary>
        /// Handles GetInfo(int). It looks up by the pump record ID alone and sends no obsolete-cost
        /// flag.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // The tenant-aware connection manager is disposed at the end of the using block. The
            // command and reader are nested inside it, so they close first.
            using (ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelSitePumpInfoGetRecent"))
                {
                    // The parameter name must match the stored procedure's declaration, because it
                    // is bound by name.
                    cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_VendorFuelSitePumpID",
                          criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read, and any further rows are ignored. An empty
                        // result is treated as a failed lookup, not as an empty object.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // Passes this so the exception carries the partly built business
                            // object.
                            throw new DataPortalException(ExceptionResources.VendorFuelSitePumpInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles Criteria from the two GetInfo overloads that take site, pump and vendor IDs. It
        /// calls the same GetRecent procedure as the ID-only path but keys it by the three IDs.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelSitePumpInfoGetRecent"))
                {
                    cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_VendorFuelSiteID",
                         criteria.VendorFuelSiteID));
                    cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_VendorFuelPumpID",
                         criteria.VendorFuelPumpID));
                    cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_VendorID",
                         criteria.VendorID));
                    // Forwards the nullable flag. For GetInfo(int, int, int) this is null.
                    cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_IncludeFuelCostObsolete",
                        criteria.IncludeObsoleteFuelCost));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.VendorFuelSitePumpInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles GetInfo(int, bool). The flag here is a plain bool, so the procedure always
        /// receives an explicit true or false.
        /// </summary>
        private void DataPortal_Fetch(CriteriaIncludeObsoleteFuelCost criteria)
        {
            using (ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelSitePumpInfoGetRecent"))
                {
                    cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_VendorFuelSitePumpID",
                         criteria.VendorFuelSitePumpID));
                    cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_IncludeFuelCostObsolete",
                        criteria.IncludeObsoleteFuelCost));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.VendorFuelSitePumpInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The only fetch path that calls VendorFuelSitePumpInfoGet rather than the GetRecent
        /// procedure. It binds just the three IDs.
        /// </summary>
        private void DataPortal_Fetch(CriteriaExcludeFuelCost criteria)
        {
            using (ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorFuelSitePumpInfoGet"))
                {
                    cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_VendorFuelSiteID",
                         criteria.VendorFuelSiteID));
                    cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_VendorFuelPumpID",
                         criteria.VendorFuelPumpID));
                    cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_VendorID",
                         criteria.VendorID));

                    // Fetch reads the cost columns too, so this procedure's result set must still
                    // include VendorFuelCostID, FuelCost, FuelCostDate and IsFuelCostObsolete, or
                    // loading fails.
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.VendorFuelSitePumpInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shared mapper for all four fetch paths and the internal constructor. It assumes the
        /// reader is on a row and looks up each column by name.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {

            // LoadProperty sets the managed fields without running rules or raising change events,
            // which suits a read-only object.
            this.LoadProperty(VendorFuelSitePumpIDProperty, dr.GetInt32("VendorFuelSitePumpID"));
            this.LoadProperty(VendorFuelSiteIDProperty, dr.GetInt32("VendorFuelSiteID"));
            this.LoadProperty(VendorFuelPumpIDProperty, dr.GetInt32("VendorFuelPumpID"));
            this.LoadProperty(VendorFuelIDProperty, dr.GetInt32("VendorFuelID"));
            this.LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            this.LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            this.LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            this.LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            this.LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            this.LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            // Nullable reads keep a missing cost as null instead of failing on DBNull.
            this.LoadProperty(VendorFuelCostIDProperty, dr.GetNullableInt32("VendorFuelCostID"));
            this.LoadProperty(FuelCostProperty, dr.GetNullableDecimal("FuelCost"));
            this.LoadProperty(FuelCostDateProperty, dr.GetNullableDateTime("FuelCostDate"));
            // Read as a non-nullable boolean, unlike the other cost columns, so the procedures
            // must supply a value even when no cost row matched.
            this.LoadProperty(IsFuelCostObsoleteProperty, dr.GetBoolean("IsFuelCostObsolete"));
            this.LoadProperty(FuelIDProperty, dr.GetInt32("FuelID"));
            this.LoadProperty(FuelProperty, dr.GetString("Fuel"));
            this.LoadProperty(FuelDescProperty, dr.GetString("FuelDesc"));
            this.LoadProperty(FuelSiteProperty, dr.GetString("FuelSite"));
            this.LoadProperty(FuelSiteDescProperty, dr.GetString("FuelSiteDesc"));
            this.LoadProperty(FuelPumpProperty, dr.GetString("FuelPump"));
            this.LoadProperty(FuelPumpDescProperty, dr.GetString("FuelPumpDesc"));
            this.LoadProperty(ProductCodeProperty, dr.GetString("ProductCode"));
            this.LoadProperty(ProductTypeIDProperty, dr.GetInt32("ProductTypeID"));
            this.LoadProperty(ProductTypeProperty, dr.GetString("ProductType"));
            this.LoadProperty(VendorNameProperty, dr.GetString("VendorName"));
            this.LoadProperty(VendorCodeProperty, dr.GetString("VendorCode"));

            // PartNumber and Storeroom use the plain string reader, while PartID below is guarded
            // against DBNull.
            this.LoadProperty(PartNumberProperty, dr.GetString("PartNumber"));
            this.LoadProperty(StoreroomProperty, dr.GetString("Storeroom"));
            // When PartID is DBNull the property is never loaded. PartID then returns its default
            // of 0, so a row with no part reads as PartID 0.
            if (!dr.IsDBNull("PartID"))
            {
                this.LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
            }
            // The special-use values go through the private setters, which call LoadProperty. The
            // nullable reads let a NULL column leave the property null.
            this.SpecialUse1 = dr.GetNullableString("SpecialUse1");
            this.SpecialUse2 = dr.GetNullableString("SpecialUse2");
            this.SpecialUse3 = dr.GetNullableString("SpecialUse3");
            this.SpecialUse4 = dr.GetNullableString("SpecialUse4");
        }
        #endregion

        #region Properties

        public int VendorFuelSitePumpID { get { return GetProperty(VendorFuelSitePumpIDProperty); } }
        public int VendorFuelSiteID { get { return GetProperty(VendorFuelSiteIDProperty); } }
        public int VendorFuelPumpID { get { return GetProperty(VendorFuelPumpIDProperty); } }
        public int VendorFuelID { get { return GetProperty(VendorFuelIDProperty); } }
        public int VendorID { get { return GetProperty(VendorIDProperty); } }
        public bool IsObsolete { get { return GetProperty(IsObsoleteProperty); } }
        /// <summary>
        /// The stored value is passed through Function.ToLocalTime on every read. The field keeps
        /// the value as the reader returned it, and callers get the converted value.
        /// </summary>
        public DateTime CreatedDate { get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); } }
        public DateTime ModifiedDate { get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); } }
        public int CreatedUserID { get { return GetProperty(CreatedUserIDProperty); } }
        public int ModifiedUserID { get { return GetProperty(ModifiedUserIDProperty); } }

        public int? VendorFuelCostID { get { return GetProperty(VendorFuelCostIDProperty); } }
        public decimal? FuelCost { get { return GetProperty(FuelCostProperty); } }
        /// <summary>
        /// Nullable version of the same conversion, applied to the fuel cost date.
        /// </summary>
        public DateTime? FuelCostDate { get { return Function.ToLocalTime(GetProperty(FuelCostDateProperty)); } }

        public int FuelID { get { return GetProperty(FuelIDProperty); } }
        public string Fuel { get { return GetProperty(FuelProperty); } }
        public string FuelDesc { get { return GetProperty(FuelDescProperty); } }
        public string FuelSite { get { return GetProperty(FuelSiteProperty); } }
        public string FuelSiteDesc { get { return GetProperty(FuelSiteDescProperty); } }
        public string FuelPump { get { return GetProperty(FuelPumpProperty); } }
        public string FuelPumpDesc { get { return GetProperty(FuelPumpDescProperty); } }
        public string ProductCode { get { return GetProperty(ProductCodeProperty); } }
        public int ProductTypeID { get { return GetProperty(ProductTypeIDProperty); } }
        public string ProductType { get { return GetProperty(ProductTypeProperty); } }

        public string VendorName { get { return GetProperty(VendorNameProperty); } }
        public string VendorCode { get { return GetProperty(VendorCodeProperty); } }

        /// <summary>
        /// Comes from the IsFuelCostObsolete column. The include-obsolete flag on the fetch decides
        /// which cost row the procedure may return.
        /// </summary>
        public bool IsFuelCostObsolete
        {
            get { return GetProperty(IsFuelCostObsoleteProperty); }
        }

        public string PartNumber
        {
            get { return GetProperty(PartNumberProperty); }
        }

        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
        }

        /// <summary>
        /// Returns 0 when the row carried no PartID. Check PartNumber or PartID before treating 0
        /// as a real part.
        /// </summary>
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
        }


        /// <summary>
        /// The only properties with setters. The setters are private and used only by Fetch, so the
        /// object stays read-only to callers.
        /// </summary>
        public string SpecialUse1
        {
            get { return GetProperty(SpecialUse1Property); }
            private set { LoadProperty(SpecialUse1Property, value); }
        }

        public string SpecialUse2
        {
            get { return GetProperty(SpecialUse2Property); }
            private set { LoadProperty(SpecialUse2Property, value); }
        }

        public string SpecialUse3
        {
            get { return GetProperty(SpecialUse3Property); }
            private set { LoadProperty(SpecialUse3Property, value); }

        }

        public string SpecialUse4
        {
            get { return GetProperty(SpecialUse4Property); }
            private set { LoadProperty(SpecialUse4Property, value); }
        }

        #endregion

        #region Private Classes
        /// <summary>
        /// Serializable because the data portal may send the criteria across a process boundary.
        /// Its type is what selects DataPortal_Fetch(Criteria).
        /// </summary>
        [Serializable]
        class Criteria
        {
            private int _vendorFuelSiteID;
            private int _vendorFuelPumpID;
            private int _vendorID;
            /// <summary>
            /// Nullable, so a caller can leave the choice to the stored procedure.
            /// </summary>
            private bool? _includeObsoleteFuelCost;

            public int VendorFuelSiteID { get { return _vendorFuelSiteID; } }
            public int VendorFuelPumpID { get { return _vendorFuelPumpID; } }
            public int VendorID { get { return _vendorID; } }
            public bool? IncludeObsoleteFuelCost { get { return _includeObsoleteFuelCost; } }

            public Criteria(int vendorFuelSiteID, int vendorFuelPumpID, int vendorID, bool? includeObsoleteFuelCost)
            {
                _vendorFuelSiteID = vendorFuelSiteID;
                _vendorFuelPumpID = vendorFuelPumpID;
                _vendorID = vendorID;
                _includeObsoleteFuelCost = includeObsoleteFuelCost;
            }
        }

        /// <summary>
        /// Key for the lookup by pump record ID plus an explicit obsolete-cost flag. It exists as a
        /// separate type so the portal can route to its own fetch overload.
        /// </summary>
        [Serializable]
        class CriteriaIncludeObsoleteFuelCost
        {
            private int _vendorFuelSitePumpID;
            private bool _includeObsoleteFuelCost;

            public int VendorFuelSitePumpID { get { return _vendorFuelSitePumpID; } }
            public bool IncludeObsoleteFuelCost { get { return _includeObsoleteFuelCost; } }

            public CriteriaIncludeObsoleteFuelCost(int vendorFuelSitePumpID, bool includeObsoleteFuelCost)
            {
                _vendorFuelSitePumpID = vendorFuelSitePumpID;
                _includeObsoleteFuelCost = includeObsoleteFuelCost;
            }
        }

        /// <summary>
        /// Its distinct type is what sends the fetch to the VendorFuelSitePumpInfoGet path.
        /// </summary>
        [Serializable]
        class CriteriaExcludeFuelCost
        {
            private int _vendorFuelSiteID;
            private int _vendorFuelPumpID;
            private int _vendorID;
            private bool _excludeFuelCost;

            public int VendorFuelSiteID { get { return _vendorFuelSiteID; } }
            public int VendorFuelPumpID { get { return _vendorFuelPumpID; } }
            public int VendorID { get { return _vendorID; } }
            /// <summary>
            /// Returns the flag passed to the constructor as excludeFuelCost.
            /// </summary>
            public bool ExcludeObsoleteFuelCost
            {
                get { return _excludeFuelCost; }
            }

            public CriteriaExcludeFuelCost(int vendorFuelSiteID, int vendorFuelPumpID, int vendorID, bool excludeFuelCost)
            {
                _vendorFuelSiteID = vendorFuelSiteID;
                _vendorFuelPumpID = vendorFuelPumpID;
                _vendorID = vendorID;
                _excludeFuelCost = excludeFuelCost;
            }
        }

        #endregion

        //Does available fuel cost record exist.
        public static bool IsAvailableFuelCostRecordExists(int vendorFuelSitePumpID)
        {
            // DataPortal.Execute runs the command's DataPortal_Execute, possibly on the server,
            // and returns the command object with _isExists filled in. The result is read from
            // that returned instance, not from the one built here.
            IsAvailableFuelCostRecordExistsCommand cmd = DataPortal.Execute<IsAvailableFuelCostRecordExistsCommand>(
                new IsAvailableFuelCostRecordExistsCommand(vendorFuelSitePumpID));

            return cmd.IsExists;
        }

        /// <summary>
        /// Serializable so its state, including the result field, can be carried back through the
        /// data portal.
        /// </summary>
        [Serializable]
        class IsAvailableFuelCostRecordExistsCommand : CommandBase<IsAvailableFuelCostRecordExistsCommand>
        {
            /// <summary>
            /// Written only in DataPortal_Execute. It stays false until Execute has run.
            /// </summary>
            private bool _isExists;

            readonly int _vendorFuelSitePumpID;

            public int VendorFuelSitePumpID { get { return this._vendorFuelSitePumpID; } }
            public bool IsExists { get { return _isExists; } }

            public IsAvailableFuelCostRecordExistsCommand(int vendorFuelSitePumpID)
            {
                this._vendorFuelSitePumpID = vendorFuelSitePumpID;
            }

            /// <summary>
            /// Both usings share one block. The command is disposed before the connection manager.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
                using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "faster.IsAvailableFuelCostRecordExists"))
                {
                    cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_VendorFuelSitePumpID",
                          this._vendorFuelSitePumpID));

                    // Any non-null scalar, for example a row containing 1, gives true. A null
                    // return, as when the procedure yields no row, gives false.
                    this._isExists = !Equals(cmd.ExecuteScalar(), null);
                }
            }
        }

    }
}
