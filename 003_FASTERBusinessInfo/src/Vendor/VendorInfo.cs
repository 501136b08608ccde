/*
 * Loads one vendor's details as a read-only object from a stored procedure and exposes them as
 * CSLA-managed properties. A caller uses GetInfo, which hands either an int ID or a code-and-name
 * Criteria to the data portal. The portal then runs the DataPortal_Fetch overload whose parameter
 * type matches; that overload executes the procedure and passes the first row to Fetch.
 * VendorInfoList reuses the same Fetch through the internal constructor, once for each row it
 * reads. Fetch is the one place where columns are mapped, so every path that reaches it needs the
 * same column set, including the address and sublet markup columns.
 */
using System;
using System.Text;
using System.Data;

using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Vendor
{
    /// <summary>
    /// Read-only business object. Values are set only through LoadProperty during Fetch or the
    /// private setters, and no property has a public setter, so a fetched instance keeps what was
    /// read. It is Serializable so the data portal can carry it from the side that fetches it back
    /// to the caller.
    /// </summary>
    [Serializable]
    public class VendorInfo : ReadOnlyBase<VendorInfo>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="VendorID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof(VendorInfo), new PropertyInfo<int>("VendorID", "Vendor ID"));
        /// <summary>
        /// Gets the Vendor ID.
        /// </summary>
        public int VendorID
        {
            // Returns the value loaded from the VendorID column; GetIdValue reads the same field
            // as the object's identity.
            get { return GetProperty(VendorIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="VendorCode"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(typeof(VendorInfo), new PropertyInfo<string>("VendorCode", "Vendor Code"));
        /// <summary>
        /// Gets the Vendor Code.
        /// </summary>
        public string VendorCode
        {
            get { return GetProperty(VendorCodeProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="VendorName"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(typeof(VendorInfo), new PropertyInfo<string>("VendorName", "Vendor Name"));
        /// <summary>
        /// Gets the Vendor Name.
        /// </summary>
        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
        }

        /// <summary>
        /// The property name is passed as a string here, so the compiler does not check it. It must
        /// be edited by hand if the property is ever renamed.
        /// </summary>
        private static readonly PropertyInfo<string> VendorBusinessNameProperty = RegisterProperty<string>(typeof(VendorInfo), new PropertyInfo<string>("VendorBusinessName", "Vendor Business Name"));
        /// <summary>
        /// Gets the Vendor Business Name.
        /// </summary>
        public string VendorBusinessName
        {
            get { return GetProperty(VendorBusinessNameProperty); }
        }

        /// <summary>
        /// Fetch loads this with GetNullableString, unlike the code, name and business name, which
        /// use GetString.
        /// </summary>
        private static readonly PropertyInfo<string> FederalTaxIDProperty = RegisterProperty<string>(typeof(VendorInfo), new PropertyInfo<string>("FederalTaxID", "Federal Tax ID"));
        /// <summary>
        /// Gets the Federal Tax ID.
        /// </summary>
        public string FederalTaxID
        {
            get { return GetProperty(FederalTaxIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="VendorFax"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> VendorFaxProperty = RegisterProperty<string>(typeof(VendorInfo), new PropertyInfo<string>("VendorFax", "Vendor Fax"));
        /// <summary>
        /// Gets the Vendor Fax.
        /// </summary>
        public string VendorFax
        {
            get { return GetProperty(VendorFaxProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="VendorPhone"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> VendorPhoneProperty = RegisterProperty<string>(typeof(VendorInfo), new PropertyInfo<string>("VendorPhone", "Vendor Phone"));
        /// <summary>
        /// Gets the Vendor Phone.
        /// </summary>
        public string VendorPhone
        {
            get { return GetProperty(VendorPhoneProperty); }
        }

        /// <summary>
        /// Loaded with GetNullableString in Fetch, like the fax and phone values above.
        /// </summary>
        private static readonly PropertyInfo<string> VendorWebsiteProperty = RegisterProperty<string>(typeof(VendorInfo), new PropertyInfo<string>("VendorWebsite", "Vendor Website"));
        /// <summary>
        /// Gets the Vendor Website.
        /// </summary>
        public string VendorWebsite
        {
            get { return GetProperty(VendorWebsiteProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="VendorStatusID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> VendorStatusIDProperty = RegisterProperty<int>(typeof(VendorInfo), new PropertyInfo<int>("VendorStatusID", "Vendor Status ID"));
        /// <summary>
        /// Gets the Vendor Status ID.
        /// </summary>
        public int VendorStatusID
        {
            get { return GetProperty(VendorStatusIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="VendorStatus"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> VendorStatusProperty = RegisterProperty<string>(typeof(VendorInfo), new PropertyInfo<string>("VendorStatus", "Vendor Status"));
        /// <summary>
        /// Gets the Vendor Status.
        /// </summary>
        public string VendorStatus
        {
            get { return GetProperty(VendorStatusProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ServiceRatingID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int?> ServiceRatingIDProperty = RegisterProperty<int?>(typeof(VendorInfo), new PropertyInfo<int?>("ServiceRatingID", "Service Rating ID"));
        /// <summary>
        /// Gets the Service Rating ID.
        /// </summary>
        public int? ServiceRatingID
        {
            // Declared as int? so Fetch can store a missing rating ID as null instead of a number;
            // check HasValue before using Value.
            get { return GetProperty(ServiceRatingIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ServiceRating"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> ServiceRatingProperty = RegisterProperty<string>(typeof(VendorInfo), new PropertyInfo<string>("ServiceRating", "Service Rating"));
        /// <summary>
        /// Gets the Service Rating.
        /// </summary>
        public string ServiceRating
        {
            get { return GetProperty(ServiceRatingProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="PaymentTermID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int?> PaymentTermIDProperty = RegisterProperty<int?>(typeof(VendorInfo), new PropertyInfo<int?>("PaymentTermID", "Payment Term ID"));
        /// <summary>
        /// Gets the Payment Term ID.
        /// </summary>
        public int? PaymentTermID
        {
            // Nullable like ServiceRatingID; Fetch fills it with GetNullableInt32.
            get { return GetProperty(PaymentTermIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="PaymentTerm"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> PaymentTermProperty = RegisterProperty<string>(typeof(VendorInfo), new PropertyInfo<string>("PaymentTerm", "Payment Term"));
        /// <summary>
        /// Gets the Payment Term.
        /// </summary>
        public string PaymentTerm
        {
            get { return GetProperty(PaymentTermProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="TaxCodeID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int?> TaxCodeIDProperty = RegisterProperty<int?>(typeof(VendorInfo), new PropertyInfo<int?>("TaxCodeID", "Tax Code ID"));
        /// <summary>
        /// Gets the Tax Code ID.
        /// </summary>
        public int? TaxCodeID
        {
            get { return GetProperty(TaxCodeIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="TaxCode"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> TaxCodeProperty = RegisterProperty<string>(typeof(VendorInfo), new PropertyInfo<string>("TaxCode", "Tax Code"));
        /// <summary>
        /// Gets the Tax Code.
        /// </summary>
        public string TaxCode
        {
            get { return GetProperty(TaxCodeProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="TaxCodeDesc"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> TaxCodeDescProperty = RegisterProperty<string>(typeof(VendorInfo), new PropertyInfo<string>("TaxCodeDesc", "Tax Code Description"));
        /// <summary>
        /// Gets the Tax Code Desc.
        /// </summary>
        public string TaxCodeDesc
        {
            get { return GetProperty(TaxCodeDescProperty); }
        }

        /// <summary>
        /// Registered from a lambda, so the property name comes from the expression and follows a
        /// rename; no display label is given, unlike the string-registered fields above.
        /// </summary>
        private static readonly PropertyInfo<string> VendorCategoryProperty = RegisterProperty<string>(c => c.VendorCategory);
        /// <summary>
        /// Gets the Vendor Category.
        /// </summary>
        public string VendorCategory
        {
            get { return GetProperty(VendorCategoryProperty); }
        }

        /// <summary>
        /// Not read from a column: Fetch builds it from the already loaded VendorName and
        /// VendorCode, so it only ever reflects those two values as fetched.
        /// </summary>
        private static readonly PropertyInfo<string> VendorNameWithCodeProperty = RegisterProperty<string>(c=> c.VendorNameWithCode);
        /// <summary>
        /// Gets the Vendor Name with Code.
        /// </summary>
        public string VendorNameWithCode
        {
            get { return GetProperty(VendorNameWithCodeProperty); }
        }

        #region Additional VendorProperties

        /// <summary>
        /// These six properties have private setters that call LoadProperty. Fetch assigns them
        /// through those setters rather than calling LoadProperty itself, with the same effect.
        /// </summary>
        private static readonly PropertyInfo<string> VendorAddressProperty = RegisterProperty<string>(c => c.VendorAddress);
        public string VendorAddress
        {
            get { return GetProperty(VendorAddressProperty); }
            private set { LoadProperty(VendorAddressProperty, value); }
        }

        private static readonly PropertyInfo<string> VendorCityProperty = RegisterProperty<string>(c => c.VendorCity);
        public string VendorCity
        {
            get { return GetProperty(VendorCityProperty); }
            private set { LoadProperty(VendorCityProperty, value); }
        }

        private static readonly PropertyInfo<string> VendorStateProperty = RegisterProperty<string>(c => c.VendorState);
        public string VendorState
        {
            get { return GetProperty(VendorStateProperty); }
            private set { LoadProperty(VendorStateProperty, value); }
        }

        private static readonly PropertyInfo<string> VendorZipProperty = RegisterProperty<string>(c => c.VendorZip);
        public string VendorZip
        {
            get { return GetProperty(VendorZipProperty); }
            private set { LoadProperty(VendorZipProperty, value); }
        }

        private static readonly PropertyInfo<string> VendorCountryProperty = RegisterProperty<string>(c => c.VendorCountry);
        public string VendorCountry
        {
            get { return GetProperty(VendorCountryProperty); }
            private set { LoadProperty(VendorCountryProperty, value); }
        }

        /// <summary>
        /// Declared as a non-nullable decimal and read with GetDecimal, so every result set that
        /// reaches Fetch needs a VendorDefaultSubletMarkup column.
        /// </summary>
        private static readonly PropertyInfo<decimal> VendorDefaultSubletMarkupProperty = RegisterProperty<decimal>(c => c.VendorDefaultSubletMarkup);
        public decimal VendorDefaultSubletMarkup
        {
            get { return GetProperty(VendorDefaultSubletMarkupProperty); }
            private set { LoadProperty(VendorDefaultSubletMarkupProperty, value); }
        }

        #endregion


        #endregion
        #region Business Methods

        /// <summary>
        /// Returns a value to use as the Id for the business object.
        /// </summary>
        /// <returns>Value to use as the Id.</returns>
        protected override object GetIdValue()
        {
            // The vendor ID is the identity the base class uses. It is read with ReadProperty,
            // which, unlike GetProperty, skips CSLA's property authorization check.
            return ReadProperty(VendorIDProperty);
        }

        #endregion
        #region Constructors

        /// <summary>
        /// Private, so instances come only from the data portal, which creates the object before
        /// calling the matching DataPortal_Fetch, or from the internal reader constructor.
        /// </summary>
        private VendorInfo()
        {
            /* require use of factory methods */
        }

        /// <summary>
        /// Builds an item from the reader's current row. The caller must already have called Read
        /// and received true, as VendorInfoList's fetch loops do. This constructor neither advances
        /// nor disposes the reader.
        /// </summary>
        internal VendorInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion
        #region Factory Methods

        /// <summary>
        /// Always returns true, so the guard in GetInfo passes and no SecurityException is raised
        /// while the code reads this way.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static VendorInfo GetInfo(int vendorID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                  string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorInfo"));

            // Because the criteria is an int, the data portal picks DataPortal_Fetch(int).
            return DataPortal.Fetch<VendorInfo>(vendorID);
        }

        //web api get
        public static VendorInfo GetInfo(string vendorCode, string vendorName)
        {
            // Wraps both strings in the nested Criteria type, which routes the portal to
            // DataPortal_Fetch(Criteria) instead of the int overload.
            return DataPortal.Fetch<VendorInfo>(new Criteria {VendorCode=vendorCode,VendorName=vendorName });
        }
        #endregion

        #region Data Access     

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_VendorID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read; any further rows the procedure returns are
                        // ignored.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.VendorInfoGet, this);
                        }
                    }
                }
            }
        }

        //webapi fetch
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "vendor.VendorGet")) 
                {
                    // Code and name go as two separate parameters. As in the ID overload, only the
                    // first row is used, and an empty result throws DataPortalException.
                    cmd.Parameters.Add(cm.CreateParameter("@p_VendorCode", criteria.VendorCode));
                    cmd.Parameters.Add(cm.CreateParameter("@p_VendorName", criteria.VendorName));                

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.VendorInfoGet, this);
                    }
                }
            }
        }
        
        /// <summary>
        /// Copies the reader's current row into every property. Order matters at one point: the
        /// VendorNameWithCode line reads VendorName and VendorCode back with ReadProperty, so both
        /// must be loaded above it. Moving that line earlier would format unset values. Every
        /// column named here must be returned by each procedure whose rows reach this method.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty(VendorCodeProperty, dr.GetString("VendorCode")); ;
            LoadProperty(VendorNameProperty, dr.GetString("VendorName")); ;
            LoadProperty(VendorBusinessNameProperty, dr.GetString("VendorBusinessName")); ;
            // From here the optional text and ID columns use the nullable reader methods, matching
            // the string and int? property types.
            LoadProperty(FederalTaxIDProperty, dr.GetNullableString("FederalTaxID")); ;
            LoadProperty(VendorFaxProperty, dr.GetNullableString("VendorFax")); ;
            LoadProperty(VendorPhoneProperty, dr.GetNullableString("VendorPhone")); ;
            LoadProperty(VendorWebsiteProperty, dr.GetNullableString("VendorWebsite")); ;
            LoadProperty(VendorStatusIDProperty, dr.GetInt32("VendorStatusID")); ;
            LoadProperty(VendorStatusProperty, dr.GetNullableString("VendorStatus")); ;
            LoadProperty(ServiceRatingIDProperty, dr.GetNullableInt32("ServiceRatingID")); ;
            LoadProperty(ServiceRatingProperty, dr.GetNullableString("ServiceRating")); ;
            LoadProperty(PaymentTermIDProperty, dr.GetNullableInt32("PaymentTermID")); ;
            LoadProperty(PaymentTermProperty, dr.GetNullableString("PaymentTerm")); ;
            LoadProperty(TaxCodeIDProperty, dr.GetNullableInt32("TaxCodeID")); ;
            LoadProperty(TaxCodeProperty, dr.GetNullableString("TaxCode")); ;
            LoadProperty(TaxCodeDescProperty, dr.GetNullableString("TaxCodeDesc")); ;
            LoadProperty(VendorCategoryProperty, dr.GetNullableString("VendorCategory"));
            // DisplayNameCodeFormat receives the name as argument 0 and the code as argument 1.
            // For example, a format such as "{0} ({1})" with name Acme and code A01 gives "Acme
            // (A01)".
            LoadProperty(VendorNameWithCodeProperty, string.Format(StringResources.DisplayNameCodeFormat, ReadProperty(VendorNameProperty), ReadProperty(VendorCodeProperty)));
            // The remaining values go through the private setters and are read with GetDecimal or
            // GetString, not the nullable variants.
            VendorDefaultSubletMarkup = dr.GetDecimal("VendorDefaultSubletMarkup");
            VendorAddress = dr.GetString("VendorAddress");
            VendorState = dr.GetString("VendorState");
            VendorCity = dr.GetString("VendorCity");
            VendorZip = dr.GetString("VendorZip");
            // VendorCountry is filled from the CountryName column; there is no VendorCountry
            // column.
            VendorCountry = dr.GetString("CountryName");
        }
       

        #endregion

        #region " Criteria "

        /// <summary>
        /// Criteria for the web API lookup. It derives from CriteriaBase with registered properties
        /// so it can serialize through the data portal, and its type is what routes the fetch to
        /// DataPortal_Fetch(Criteria).
        /// </summary>
        [Serializable()]
        private class Criteria : CriteriaBase<Criteria>
        {
            #region " Properties "

            /// <summary>
            /// The setters use LoadProperty, so the object initializer in GetInfo fills values
            /// directly without running business rules.
            /// </summary>
            public static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(c => c.VendorCode);
            public string VendorCode
            {
                get { return ReadProperty(VendorCodeProperty); }
                set { LoadProperty(VendorCodeProperty, value); }
            }

            public static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(c => c.VendorName);
            public string VendorName
            {
                get { return ReadProperty(VendorNameProperty); }
                set { LoadProperty(VendorNameProperty, value); }
            }

            public static readonly PropertyInfo<int> VendorStatusIDProperty = RegisterProperty<int>(c => c.VendorStatusID);
            public int VendorStatusID
            {
                get { return ReadProperty(VendorStatusIDProperty); }
                set { LoadProperty(VendorStatusIDProperty, value); }
            }
            #endregion
        }

        #endregion
    }
}
