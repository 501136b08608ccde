using System;
using Csla;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// PartIssueSearchInfo (Read only object).
    /// </summary>
    /// <remarks>
    /// This is a generated base class of <see cref="PartIssueSearchInfo"/> business object.
    /// </remarks>
    [Serializable]
    public class PartIssueSearchInfo : ReadOnlyBase<PartIssueSearchInfo>
    {
        #region Properties

        /// <summary>
        /// Maintains metadata about <see cref="PartID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(typeof(PartIssueSearchInfo),
          new PropertyInfo<int>("PartID", "Part ID"));
        /// <summary>
        /// Get the Part ID Value.
        /// </summary>
        /// <value>The Part ID Value.</value>
        public int PartID
        {
            get { return GetProperty<int>(PartIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="PartIssueID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> PartIssueIDProperty = RegisterProperty<int>(typeof(PartIssueSearchInfo),
          new PropertyInfo<int>("PartIssueID", "Part Issue ID"));
        /// <summary>
        /// Get the Parts Issue ID Value.
        /// </summary>
        /// <value>The Parts Issue ID Value.</value>
        public int PartIssueID
        {
            get { return GetProperty<int>(PartIssueIDProperty); }
        }

        

        /// <summary>
        /// Maintains metadata about <see cref="PartNumber"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(typeof(PartIssueSearchInfo),
           new PropertyInfo<string>("PartNumber", "Part Number"));
        /// <summary>
        /// Get the PartNumber Value.
        /// </summary>
        /// <value>The PartNumber Value.</value>
        public string PartNumber
        {
            get { return GetProperty<string>(PartNumberProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Storeroom"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(typeof(PartIssueSearchInfo),
          new PropertyInfo<string>("Storeroom", "Storeroom"));
        /// <summary>
        /// Get the Storeroom Value.
        /// </summary>
        /// <value>The Storeroom Value.</value>
        public string Storeroom
        {
            get { return GetProperty<string>(StoreroomProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="PartName"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(typeof(PartIssueSearchInfo),
           new PropertyInfo<string>("PartName", "Part Name"));
        /// <summary>
        /// Get the Part Name Value.
        /// </summary>
        /// <value>The Part Name Value.</value>
        public string PartName
        {
            get { return GetProperty<string>(PartNameProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Year"/> property.
        /// </summary>
        private static readonly PropertyInfo<short?> YearProperty = RegisterProperty<short?>(typeof(PartIssueSearchInfo),
          new PropertyInfo<short?>("Year", "Year"));
        /// <summary>
        /// Get the Year Value.
        /// </summary>
        /// <value>The Year Value.</value>
        public short? Year
        {
            get { return GetProperty<short?>(YearProperty); }
        }
        
        /// <summary>
        /// Maintains metadata about <see cref="Make"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> MakeProperty = RegisterProperty<string>(typeof(PartIssueSearchInfo),
           new PropertyInfo<string>("Make", "Make"));
        /// <summary>
        /// Get the Make Value.
        /// </summary>
        /// <value>The Make Value.</value>
        public string Make
        {
            get { return GetProperty<string>(MakeProperty); }
        }
        
        /// <summary>
        /// Maintains metadata about <see cref="Model"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> ModelProperty = RegisterProperty<string>(typeof(PartIssueSearchInfo),
           new PropertyInfo<string>("Model", "Model"));
        /// <summary>
        /// Get the Model Value.
        /// </summary>
        /// <value>The Model Value.</value>
        public string Model
        {
            get { return GetProperty<string>(ModelProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Class"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> ClassProperty = RegisterProperty<string>(typeof(PartIssueSearchInfo),
           new PropertyInfo<string>("Class", "Class"));
        /// <summary>
        /// Get the Class Value.
        /// </summary>
        /// <value>The Class Value.</value>
        public string Class
        {
            get { return GetProperty<string>(ClassProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="TechnicianName"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> TechnicianNameProperty = RegisterProperty<string>(typeof(PartIssueSearchInfo),
           new PropertyInfo<string>("TechnicianName", "Technician Name"));
        /// <summary>
        /// Get the Technician Name Value.
        /// </summary>
        /// <value>The Technician Name Value.</value>
        public string TechnicianName
        {
            get { return GetProperty<string>(TechnicianNameProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AssetNumber"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(typeof(PartIssueSearchInfo),
           new PropertyInfo<string>("AssetNumber", "Asset Number"));
        /// <summary>
        /// Get the Asset Number Value.
        /// </summary>
        /// <value>The Asset Number Value.</value>
        public string AssetNumber
        {
            get { return GetProperty<string>(AssetNumberProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Organization"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(typeof(PartIssueSearchInfo),
           new PropertyInfo<string>("Organization", "Organization"));
        /// <summary>
        /// Get the Organization Value.
        /// </summary>
        /// <value>The Organization Value.</value>
        public string Organization
        {
            get { return GetProperty<string>(OrganizationProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="DocumentID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(typeof(PartIssueSearchInfo),
              new PropertyInfo<int>("DocumentID", "Document ID"));
        /// <summary>
        /// Get the Document ID Value.
        /// </summary>
        /// <value>The Document ID Value.</value>
        public int DocumentID
        {
            get { return GetProperty<int>(DocumentIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="TransactionDate"/> property.
        /// </summary>
        private static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty<DateTime>(typeof(PartIssueSearchInfo),
              new PropertyInfo<DateTime>("TransactionDate", "Transaction Date"));
        /// <summary>
        /// Get the Transaction Date Value.
        /// </summary>
        /// <value>The Transaction Date Value.</value>
        public DateTime TransactionDate
        {
            // The stored value is converted to local time on every read, so callers must not
            // convert it again.
            get { return Function.ToLocalTime(GetProperty<DateTime>(TransactionDateProperty)); }
        }
        /// <summary>
        /// Get the Quantity Value.
        /// </summary>
        /// <value>The Quantity Value.</value>
        public decimal Qty
        {
            get { return GetProperty<decimal>(QtyProperty); }
        }
        /// <summary>
        /// Maintains metadata about <see cref="Qty"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> QtyProperty = RegisterProperty<decimal>(typeof(PartIssueSearchInfo),
           new PropertyInfo<decimal>("Qty", "Quantity"));

        /// <summary>
        /// Get the IssuePrice Value.
        /// </summary>
        /// <value>The IssuePrice Value.</value>
        public decimal IssuePrice
        {
            get { return GetProperty<decimal>(IssuePriceProperty); }
        }
        /// <summary>
        /// Maintains metadata about <see cref="IssuePrice"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> IssuePriceProperty = RegisterProperty<decimal>(typeof(PartIssueSearchInfo),
              new PropertyInfo<decimal>("IssuePrice", "Issue Price"));

        /// <summary>
        /// Get the ExtendedCost Value.
        /// </summary>
        /// <value>The ExtendedCost Value.</value>
        public decimal ExtendedCost
        {
            get { return GetProperty<decimal>(ExtendedCostProperty); }
        }
        /// <summary>
        /// Maintains metadata about <see cref="ExtendedCost"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> ExtendedCostProperty = RegisterProperty<decimal>(typeof(PartIssueSearchInfo),
              new PropertyInfo<decimal>("ExtendedCost", "Extended Cost"));

        /// <summary>
        /// Get the PartStockTypeDesc Value.
        /// </summary>
        /// <value>The PartStockTypeDesc Value.</value>
        public string PartStockTypeDesc
        {
            get { return GetProperty<string>(PartStockTypeDescProperty); }
        }
        /// <summary>
        /// Maintains metadata about <see cref="PartStockTypeDesc"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> PartStockTypeDescProperty = RegisterProperty<string>(c => c.PartStockTypeDesc);
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PartIssueSearchInfo"/> class.
        /// </summary>
        /// <remarks>
        /// This constructor is private to force the use of the factory method.
        /// </remarks>
        private PartIssueSearchInfo()
        { /* Require use of factory method */ }
        
        /// <summary>
        /// Used by PartIssueSearchInfoList to build one row from the current reader position.
        /// </summary>
        internal PartIssueSearchInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Loads the data to this instance from
        /// the reader returned from the data source.
        /// </summary>
        /// <param name="dr">The data reader.</param>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
            // The column is PartsIssueID while the property is PartIssueID; renaming either side
            // breaks the load.
            LoadProperty(PartIssueIDProperty, dr.GetInt32("PartsIssueID"));
            LoadProperty(PartNumberProperty, dr.GetString("PartNumber"));
            // Storeroom is shown as description followed by the code in brackets, for example
            // "Main [01]". Both columns are read as non-null strings.
            LoadProperty(StoreroomProperty, string.Concat(dr.GetString("StoreroomDesc"), " [", dr.GetString("Storeroom"),"]"));
            LoadProperty(PartNameProperty, dr.GetString("PartName"));
            LoadProperty(YearProperty, dr.GetNullableInt16("Year"));
            LoadProperty(MakeProperty, dr.GetNullableString("Make"));
            LoadProperty(ModelProperty, dr.GetNullableString("Model"));
            // Class is left unset when the row has no class, so no stray " []" text is built; the
            // description in brackets may still be empty.
            string classValue = dr.GetNullableString("Class");
            if (!string.IsNullOrEmpty(classValue))
            {
                LoadProperty(ClassProperty, string.Concat(classValue, " [", dr.GetNullableString("ClassDesc"), "]"));
            }
            
            // The technician name is built only when a first name is present; a missing last name
            // leaves a trailing space.
            if (!string.IsNullOrEmpty(dr.GetNullableString("FirstName")))
            {
                LoadProperty(TechnicianNameProperty,
                            string.Concat(dr.GetNullableString("FirstName"), " ", dr.GetNullableString("LastName")));
            }
            LoadProperty(AssetNumberProperty, dr.GetNullableString("AssetNumber"));
            // Organization is shown as description then code in brackets, and only when the asset
            // has an organization code.
            string assetOrganization = dr.GetNullableString("AssetOrganization");
            if (!string.IsNullOrEmpty(assetOrganization))
            {
                LoadProperty(OrganizationProperty, string.Concat(dr.GetNullableString("OrganizationDesc"), " [", assetOrganization, "]"));
            }
            LoadProperty(DocumentIDProperty, dr.GetInt32("DocumentID"));
            LoadProperty(TransactionDateProperty, dr.GetDateTime("TransactionDate"));
            LoadProperty(QtyProperty, dr.GetDecimal("Qty"));
            // Issue price is the unit cost plus shipping and tax spread per unit, then marked up,
            // then the flat other charge is added, rounded to three places. Example: unit 10,
            // shipping 4, tax 2, qty 2, markup 0.25, other 1 gives (10 + 2 + 1) * 1.25 + 1 =
            // 17.250. A zero Qty throws DivideByZeroException, and the other charge is added once
            // per unit price, not spread over the quantity.
            decimal issuePrice = Math.Round(((dr.GetDecimal("UnitCost") +
                                           (dr.GetDecimal("ShippingCost") / dr.GetDecimal("Qty")) +
                                           (dr.GetDecimal("TaxCost") / dr.GetDecimal("Qty")))) *
                                           (1 + dr.GetDecimal("Markup")) + dr.GetDecimal("OtherChargeCost"), 3);

            LoadProperty(IssuePriceProperty, issuePrice);
            // Extended cost is derived from the quantity and the rounded issue price just loaded,
            // so it must stay after both loads. With Qty 2 and price 17.250 it is 34.500.
            LoadProperty(ExtendedCostProperty, ReadProperty(QtyProperty) * ReadProperty(IssuePriceProperty));

            LoadProperty(PartStockTypeDescProperty, dr.GetNullableString("PartStockTypeDesc"));
        }
        #endregion
    }
}
