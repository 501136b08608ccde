using System;
using System.Text;
using Csla;
using Csla.Data;
using System.Data;
using System.Data.SqlClient;

using FASTER.Data;
using Application = FASTER.Application;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// WorkOrderSearchInfo (read only object).<br/>
    /// This is a generated <see cref="WorkOrderSearchInfo"/> business object.
    /// </summary>
    [Serializable()]
    public class WorkOrderSearchInfo : ReadOnlyBase<WorkOrderSearchInfo>
    {

        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="AssetNumber"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(typeof(WorkOrderSearchInfo), new PropertyInfo<string>("AssetNumber", "Asset Number"));
        /// <summary>
        /// Gets the AssetNumber.
        /// </summary>
        /// <value>The Asset Number.</value>
        public string AssetNumber
        {
            get { return GetProperty<string>(AssetNumberProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="DocumentID"/> property.
        /// </summary>
        private static readonly PropertyInfo<System.Int32> DocumentIDProperty = RegisterProperty<System.Int32>(typeof(WorkOrderSearchInfo), new PropertyInfo<System.Int32>("DocumentID", "Document ID"));
        /// <summary>
        /// Gets the DocumentID.
        /// </summary>
        /// <value>The Document ID.</value>
        public int DocumentID
        {
            get { return GetProperty<System.Int32>(DocumentIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AssetOrganization"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> AssetOrganizationProperty = RegisterProperty<string>(typeof(WorkOrderSearchInfo), new PropertyInfo<string>("AssetOrganization", "Asset Organization"));
        /// <summary>
        /// Gets the AssetOrganization.
        /// </summary>
        /// <value>The Asset Organization.</value>
        public string AssetOrganization
        {
            get { return GetProperty<string>(AssetOrganizationProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="OrganizationDesc"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> OrganizationDescProperty = RegisterProperty<string>(typeof(WorkOrderSearchInfo), new PropertyInfo<string>("OrganizationDesc", "Organization Desc"));
        /// <summary>
        /// Gets the OrganizationDesc.
        /// </summary>
        /// <value>The Organization Desc.</value>
        public string OrganizationDesc
        {
            get { return GetProperty<string>(OrganizationDescProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Status"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> StatusProperty = RegisterProperty<string>(typeof(WorkOrderSearchInfo), new PropertyInfo<string>("Status", "Status"));
        /// <summary>
        /// Gets the Status.
        /// </summary>
        /// <value>The Status.</value>
        public string Status
        {
            get { return GetProperty<string>(StatusProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="StatusDesc"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> StatusDescProperty = RegisterProperty<string>(typeof(WorkOrderSearchInfo), new PropertyInfo<string>("StatusDesc", "Status Desc"));
        /// <summary>
        /// Gets the StatusDesc.
        /// </summary>
        /// <value>The Status Desc.</value>
        public string StatusDesc
        {
            get { return GetProperty<string>(StatusDescProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="MaintShop"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> MaintShopProperty = RegisterProperty<string>(typeof(WorkOrderSearchInfo), new PropertyInfo<string>("MaintShop", "MaintShop"));
        /// <summary>
        /// Gets the MaintShop.
        /// </summary>
        /// <value>The MaintShop.</value>
        public string MaintShop
        {
            get { return GetProperty<string>(MaintShopProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="MaintShopDesc"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> MaintShopDescProperty = RegisterProperty<string>(typeof(WorkOrderSearchInfo), new PropertyInfo<string>("MaintShopDesc", "MaintShop Desc"));
        /// <summary>
        /// Gets the MaintShopDesc.
        /// </summary>
        /// <value>The MaintShop Desc.</value>
        public string MaintShopDesc
        {
            get { return GetProperty<string>(MaintShopDescProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="MeterDesc"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(typeof(WorkOrderSearchInfo), new PropertyInfo<string>("MeterDesc", "MeterDesc"));
        /// <summary>
        /// Gets the MeterDesc.
        /// </summary>
        /// <value>The MeterDesc.</value>
        public string MeterDesc
        {
            get { return GetProperty<string>(MeterDescProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="DocumentDescription"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> DocumentDescriptionProperty = RegisterProperty<string>(typeof(WorkOrderSearchInfo), new PropertyInfo<string>("DocumentDescription", "Document Description"));
        /// <summary>
        /// Gets the DocumentDescription.
        /// </summary>
        /// <value>The Document Description.</value>
        public string DocumentDescription
        {
            get 
            {  
                return GetProperty<string>(DocumentDescriptionProperty); 
            }
        }

        /// <summary>
        /// Maintains metadata about <see cref="InDate"/> property.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> InDateProperty = RegisterProperty<DateTime?>(typeof(WorkOrderSearchInfo), new PropertyInfo<DateTime?>("InDate", "Date/Time In"));
        /// <summary>
        /// Gets the InDate.
        /// </summary>
        /// <value>The Date/Time In.</value>
        public DateTime? InDate
        {
            get
            {
                // The stored value is passed through ToLocalTime on every read, so the backing
                // field keeps the value exactly as fetched and conversion happens at display time.
                // Code that needs the raw database value must use ReadProperty on InDateProperty
                // instead of this getter, or it will convert twice.
                return Application.Common.Function.ToLocalTime(GetProperty<DateTime?>(InDateProperty));
            }
        }

        /// <summary>
        /// Maintains metadata about <see cref="OutDate"/> property.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> OutDateProperty = RegisterProperty<DateTime?>(typeof(WorkOrderSearchInfo), new PropertyInfo<DateTime?>("OutDate", "Date/Time Out"));
        /// <summary>
        /// Gets the OutDate.
        /// </summary>
        /// <value>The Date/Time Out.</value>
        public DateTime? OutDate
        {
            get
            {
                // Same read-time conversion as InDate; a null OutDate is passed to ToLocalTime as
                // null.
                return Application.Common.Function.ToLocalTime(GetProperty<DateTime?>(OutDateProperty));
            }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AssetOrganizationEx"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> AssetOrganizationExProperty = RegisterProperty<string>(typeof(WorkOrderSearchInfo), new PropertyInfo<string>("AssetOrganizationEx", "Asset OrganizationEx"));
        /// <summary>
        /// Gets the AssetOrganizationEx.
        /// </summary>
        /// <value>The Asset OrganizationEx.</value>
        public string AssetOrganizationEx
        {
            get { return GetProperty<string>(AssetOrganizationExProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="StatusDescEx"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> StatusDescExProperty = RegisterProperty<string>(typeof(WorkOrderSearchInfo), new PropertyInfo<string>("StatusDescEx", "Status DescEx"));
        /// <summary>
        /// Gets the StatusDescEx.
        /// </summary>
        /// <value>The Status DescEx.</value>
        public string StatusDescEx
        {
            get { return GetProperty<string>(StatusDescExProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="MaintShopDescEx"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> MaintShopDescExProperty = RegisterProperty<string>(typeof(WorkOrderSearchInfo), new PropertyInfo<string>("MaintShopDescEx", "MaintShop DescEx"));
        /// <summary>
        /// Gets the MaintShopDescEx.
        /// </summary>
        /// <value>The MaintShop DescEx.</value>
        public string MaintShopDescEx
        {
            get { return GetProperty<string>(MaintShopDescExProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="TotalCost"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal?> TotalCostProperty = RegisterProperty<decimal?>(typeof(WorkOrderSearchInfo), new PropertyInfo<decimal?>("TotalCost", "TotalCost"));
        /// <summary>
        /// Gets the TotalCost.
        /// </summary>
        /// <value>The TotalCost.</value>
        public decimal? TotalCost
        {
            get { return GetProperty<decimal?>(TotalCostProperty); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Keeps construction within CSLA and the internal reader constructor so an instance is
        /// never created without data.
        /// </summary>
        private WorkOrderSearchInfo() { }
        /// <summary>
        /// Factory method. Loads a <see cref="WorkOrderSearchInfo"/> object from the given DataReader.
        /// </summary>
        /// <param name="dr">The NullableDataReader to use.</param>
        internal WorkOrderSearchInfo(Application.Common.NullableDataReader dr)
        {
            // All values are loaded once here; the object exposes getters only and is not changed
            // after fetch.
            Fetch(dr);
        }

        /// <summary>
        /// Returns unique id.
        /// </summary>
        protected override object GetIdValue()
        {
            // DocumentID is the identity CSLA uses for equality and hashing of this read-only
            // object, so two rows with the same DocumentID compare as equal even if other columns
            // differ.
            return DocumentID;
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="WorkOrderSearchInfo"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="dr">The NullableDataReader to use.</param>
        private void Fetch(Application.Common.NullableDataReader dr)
        {
            // Value properties    
            LoadProperty<string>(AssetNumberProperty, dr.GetString("AssetNumber"));
            // DocumentID is read with the non-nullable getter because it is the identity value;
            // the column must always be present and non-null in the result set.
            LoadProperty<int>(DocumentIDProperty, dr.GetInt32("DocumentID"));
            LoadProperty<string>(AssetOrganizationProperty, dr.GetNullableString("AssetOrganization"));
            LoadProperty<string>(OrganizationDescProperty, dr.GetNullableString("OrganizationDesc"));
            LoadProperty<string>(StatusProperty, dr.GetNullableString("Status"));
            LoadProperty<string>(StatusDescProperty, dr.GetNullableString("StatusDesc"));
            LoadProperty<string>(MaintShopProperty, dr.GetNullableString("MaintShop"));
            LoadProperty<string>(MaintShopDescProperty, dr.GetNullableString("MaintShopDesc"));
            LoadProperty<string>(MeterDescProperty, dr.GetNullableString("MeterDesc"));
            // The property is named DocumentDescription but the column read is "Description";
            // renaming either side breaks the mapping.
            LoadProperty<string>(DocumentDescriptionProperty, dr.GetNullableString("Description"));
            LoadProperty<DateTime?>(InDateProperty, dr.GetNullableDateTime("InDate"));
            LoadProperty<DateTime?>(OutDateProperty, dr.GetNullableDateTime("OutDate"));
            // TotalCost stays nullable so a work order with no cost rows is distinguishable from
            // one costing zero.
            LoadProperty<decimal?>(TotalCostProperty, dr.GetNullableDecimal("TotalCost"));
            // The composite labels are built here, once, from values already loaded above, so
            // these three lines must stay after the loads they read. A null description or code is
            // formatted as an empty string by String.Format, so a row with no organization yields
            // " []" rather than null; callers checking for null on the Ex properties will never
            // see it.
            LoadProperty<string>(AssetOrganizationExProperty, String.Format("{0} [{1}]", ReadProperty<string>(OrganizationDescProperty), ReadProperty<string>(AssetOrganizationProperty)));
            // Same "description [code]" pattern as the organization label, for example StatusDesc
            // "Open" and Status "O" give "Open [O]". Because the label is stored at fetch time, it
            // does not follow any later change to StatusDesc or Status.
            LoadProperty<string>(StatusDescExProperty, String.Format("{0} [{1}]", ReadProperty<string>(StatusDescProperty), ReadProperty<string>(StatusProperty)));
            // Shop label in the same form; if both MaintShopDesc and MaintShop are null the stored
            // value is " []".
            LoadProperty<string>(MaintShopDescExProperty, String.Format("{0} [{1}]", ReadProperty<string>(MaintShopDescProperty), ReadProperty<string>(MaintShopProperty)));
        }

        #endregion
    }
}
