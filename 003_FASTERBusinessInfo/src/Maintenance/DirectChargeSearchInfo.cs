/*
 * Holds one read-only search result row for a direct charge document: asset, organization, status,
 * maintenance shop, document description, in-date and total cost. It is built only from a
 * NullableDataReader row through the internal constructor, because it has no factory method or
 * data portal fetch of its own. Fetch loads the raw columns first and then derives three display
 * strings that join a description with its code in brackets. DocumentID serves as the object's
 * identity.
 */
using System;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable()]
    public class DirectChargeSearchInfo : ReadOnlyBase<DirectChargeSearchInfo>
    {
        #region Properties
        /// <summary>
        /// RegisterProperty is given the owning type and a PropertyInfo that pairs the property
        /// name with a display name such as "Asset Number". GetProperty, LoadProperty and
        /// ReadProperty all use these fields as keys.
        /// </summary>
        private static PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(typeof(DirectChargeSearchInfo), new PropertyInfo<string>("AssetNumber", "Asset Number"));
        private static PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(typeof(DirectChargeSearchInfo), new PropertyInfo<int>("DocumentID", "Document ID"));
        private static PropertyInfo<string> AssetOrganizationProperty = RegisterProperty<string>(typeof(DirectChargeSearchInfo), new PropertyInfo<string>("AssetOrganization", "Asset Organization"));
        private static PropertyInfo<string> OrganizationDescProperty = RegisterProperty<string>(typeof(DirectChargeSearchInfo), new PropertyInfo<string>("OrganizationDesc", "Organization Desc"));
        private static PropertyInfo<string> StatusProperty = RegisterProperty<string>(typeof(DirectChargeSearchInfo), new PropertyInfo<string>("Status", "Status"));
        private static PropertyInfo<string> StatusDescProperty = RegisterProperty<string>(typeof(DirectChargeSearchInfo), new PropertyInfo<string>("StatusDesc", "Status Desc"));
        private static PropertyInfo<string> MaintShopProperty = RegisterProperty<string>(typeof(DirectChargeSearchInfo), new PropertyInfo<string>("MaintShop", "MaintShop"));
        private static PropertyInfo<string> MaintShopDescProperty = RegisterProperty<string>(typeof(DirectChargeSearchInfo), new PropertyInfo<string>("MaintShopDesc", "MaintShop Desc"));
        private static PropertyInfo<string> DocumentDescriptionProperty = RegisterProperty<string>(typeof(DirectChargeSearchInfo), new PropertyInfo<string>("DocumentDescription", "Document Description"));
        private static PropertyInfo<DateTime?> InDateProperty = RegisterProperty<DateTime?>(typeof(DirectChargeSearchInfo), new PropertyInfo<DateTime?>("InDate", "Date/Time In"));
        /// <summary>
        /// The three "Ex" properties have no column of their own. Fetch builds them after the raw
        /// columns are loaded.
        /// </summary>
        private static PropertyInfo<string> AssetOrganizationExProperty = RegisterProperty<string>(typeof(DirectChargeSearchInfo), new PropertyInfo<string>("AssetOrganizationEx", "Asset OrganizationEx"));
        private static PropertyInfo<string> StatusDescExProperty = RegisterProperty<string>(typeof(DirectChargeSearchInfo), new PropertyInfo<string>("StatusDescEx", "Status DescEx"));
        private static PropertyInfo<string> MaintShopDescExProperty = RegisterProperty<string>(typeof(DirectChargeSearchInfo), new PropertyInfo<string>("MaintShopDescEx", "MaintShop DescEx"));
        /// <summary>
        /// Declared nullable, but Fetch loads it from Convert.ToDecimal, which returns a plain
        /// decimal, so after Fetch it always holds a number.
        /// </summary>
        private static PropertyInfo<decimal?> TotalCostProperty = RegisterProperty<decimal?>(typeof(DirectChargeSearchInfo), new PropertyInfo<decimal?>("TotalCost", "TotalCost"));
        #endregion
        #region Properties
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }
        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
        }
        public string AssetOrganization
        {
            get { return GetProperty(AssetOrganizationProperty); }
        }
        public string OrganizationDesc
        {
            get { return GetProperty(OrganizationDescProperty); }
        }
        public string Status
        {
            get { return GetProperty(StatusProperty); }
        }
        public string StatusDesc
        {
            get { return GetProperty(StatusDescProperty); }
        }
        public string MaintShop
        {
            get { return GetProperty(MaintShopProperty); }
        }
        public string MaintShopDesc
        {
            get { return GetProperty(MaintShopDescProperty); }
        }
        public string DocumentDescription
        {
            get { return GetProperty(DocumentDescriptionProperty); }
        }
        public DateTime? InDate
        {
            // Each read converts the stored value with Function.ToLocalTime. The value may be null
            // when the InDate column is null.
            get { return Function.ToLocalTime(GetProperty(InDateProperty)); }
        }
        public string AssetOrganizationEx
        {
            get { return GetProperty(AssetOrganizationExProperty); }
        }
        public string StatusDescEx
        {
            get { return GetProperty(StatusDescExProperty); }
        }
        public string MaintShopDescEx
        {
            get { return GetProperty(MaintShopDescExProperty); }
        }
        public decimal? TotalCost
        {
            get { return GetProperty(TotalCostProperty); }
        }
        #endregion

        #region Factory methods
        private DirectChargeSearchInfo() { }

        /// <summary>
        /// Called by list-building code to turn the reader's current row into an item. It does not
        /// advance the reader.
        /// </summary>
        internal DirectChargeSearchInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Supplies DocumentID as the identity value that CSLA uses for this object, so two rows
        /// with the same DocumentID count as the same object.
        /// </summary>
        protected override object GetIdValue()
        {
            return DocumentID;
        }
        #endregion

        /// <summary>
        /// Every column except DocumentID is read through a GetNullable call. The derived
        /// properties at the end depend on the earlier loads, so this order has to stay.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty<string>(AssetNumberProperty, dr.GetNullableString("AssetNumber"));
            LoadProperty<int>(DocumentIDProperty, dr.GetInt32("DocumentID"));
            LoadProperty<string>(AssetOrganizationProperty, dr.GetNullableString("AssetOrganization"));
            LoadProperty<string>(OrganizationDescProperty, dr.GetNullableString("OrganizationDesc"));
            LoadProperty<string>(StatusProperty, dr.GetNullableString("Status"));
            LoadProperty<string>(StatusDescProperty, dr.GetNullableString("StatusDesc"));
            LoadProperty<string>(MaintShopProperty, dr.GetNullableString("MaintShop"));
            LoadProperty<string>(MaintShopDescProperty, dr.GetNullableString("MaintShopDesc"));
            // The column is named Description, but it is stored in DocumentDescription.
            LoadProperty<string>(DocumentDescriptionProperty, dr.GetNullableString("Description"));
            LoadProperty<DateTime?>(InDateProperty, dr.GetNullableDateTime("InDate"));
            // Convert.ToDecimal(object) returns 0 for a null argument, so a missing total can
            // appear as 0 rather than null.
            LoadProperty<decimal?>(TotalCostProperty, Convert.ToDecimal(dr.GetNullableDecimal("TotalCost")));
            //if the organization is set, concat description and organization together in one property "..Ex"
            if (!string.IsNullOrEmpty(ReadProperty(AssetOrganizationProperty)))
            {
                // Example: OrganizationDesc "Fleet" with AssetOrganization "FL" gives "Fleet
                // [FL]".
                LoadProperty<string>(AssetOrganizationExProperty, string.Format("{0} [{1}]", ReadProperty(OrganizationDescProperty), ReadProperty(AssetOrganizationProperty)));
            }
            else
            {
                // With no organization code the brackets are left out, so "Fleet" stays "Fleet",
                // and a null description gives an empty string.
                LoadProperty<string>(AssetOrganizationExProperty, string.Format("{0}", ReadProperty(OrganizationDescProperty)));
            }
            // Unlike the organization string, these two are always bracketed. A null code gives
            // "Open []", and a null description gives " [C]".
            LoadProperty<string>(StatusDescExProperty, string.Format("{0} [{1}]", ReadProperty(StatusDescProperty), ReadProperty(StatusProperty)));
            LoadProperty<string>(MaintShopDescExProperty, string.Format("{0} [{1}]", ReadProperty(MaintShopDescProperty), ReadProperty(MaintShopProperty)));
        }
    }
}
