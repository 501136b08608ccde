using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Security.Permissions;
using System.Security;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.BusinessInfo.Helper;

namespace FASTER.Business.Maintenance.ShopFloorManager
{
    /// <summary>
    /// OutstandingSearchInfo (read only object).<br/>
    /// </summary>
    [Serializable]
    public class OutstandingSearchInfo : ReadOnlyBase<OutstandingSearchInfo>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="AssetNumber"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        /// <summary>
        /// Get the Asset number.
        /// </summary>
        /// <value>the Asset number.</value>
        public string AssetNumber
        {
            get { return GetProperty<string>(AssetNumberProperty); }
            private set { LoadProperty<string>(AssetNumberProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="WorkOrderNumber"/> property.
        /// </summary>
        public static readonly PropertyInfo<int?> WorkOrderNumberProperty = RegisterProperty<int?>(c => c.WorkOrderNumber);
        /// <summary>
        /// Get the Work order.
        /// </summary>
        /// <value>the Work order.</value>
        public int? WorkOrderNumber
        {
            get { return GetProperty<int?>(WorkOrderNumberProperty); }
            private set { LoadProperty<int?>(WorkOrderNumberProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="RepairID"/> property.
        /// </summary>
        public static readonly PropertyInfo<int> RepairIDProperty = RegisterProperty<int>(c => c.RepairID);
        /// <summary>
        /// Get the Repair Id.
        /// </summary>
        /// <value>the Repair Id.</value>
        public int RepairID
        {
            get { return GetProperty<int>(RepairIDProperty); }
            private set { LoadProperty<int>(RepairIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="TechnicianID"/> property.
        /// </summary>
        public static readonly PropertyInfo<int?> TechnicianIDProperty = RegisterProperty<int?>(c => c.TechnicianID);
        /// <summary>
        /// Get the Technician Id.
        /// </summary>
        /// <value>the Technician Id.</value>
        public int? TechnicianID
        {
            get { return GetProperty<int?>(TechnicianIDProperty); }
            private set { LoadProperty<int?>(TechnicianIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="MaintenanceShop"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> MaintenanceShopProperty = RegisterProperty<string>(c => c.MaintenanceShop);
        /// <summary>
        /// Get the Maintenance shop.
        /// </summary>
        /// <value>the Maintenance shop.</value>
        public string MaintenanceShop
        {
            get { return GetProperty<string>(MaintenanceShopProperty); }
            private set { LoadProperty<string>(MaintenanceShopProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="RepairPriority"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> RepairPriorityProperty = RegisterProperty<string>(c => c.RepairPriority);
        /// <summary>
        /// Get the Repair priority.
        /// </summary>
        /// <value>the Repair priority.</value>
        public string RepairPriority
        {
            get { return GetProperty<string>(RepairPriorityProperty); }
            private set { LoadProperty<string>(RepairPriorityProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="WorkOrderStatus"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> WorkOrderStatusProperty = RegisterProperty<string>(c => c.WorkOrderStatus);
        /// <summary>
        /// Get the Work order status.
        /// </summary>
        /// <value>the Work order status.</value>
        public string WorkOrderStatus
        {
            get { return GetProperty<string>(WorkOrderStatusProperty); }
            private set { LoadProperty<string>(WorkOrderStatusProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Technician"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> TechnicianProperty = RegisterProperty<string>(c => c.Technician);
        /// <summary>
        /// Get the Technician.
        /// </summary>
        /// <value>the Technician.</value>
        public string Technician
        {
            get { return GetProperty<string>(TechnicianProperty); }
            private set { LoadProperty<string>(TechnicianProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="RepairCreatedDate"/> property.
        /// </summary>
        public static readonly PropertyInfo<DateTime?> RepairCreatedDateProperty = RegisterProperty<DateTime?>(c => c.RepairCreatedDate);
        /// <summary>
        /// Get the Repair Created Date.
        /// </summary>
        /// <value>the RepairCreatedDate.</value>
        public DateTime? RepairCreatedDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime?>(RepairCreatedDateProperty)); }
            private set { LoadProperty<DateTime?>(RepairCreatedDateProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="RepairDescription"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> RepairDescriptionProperty = RegisterProperty<string>(c => c.RepairDescription);
        /// <summary>
        /// Get the Repair Description.
        /// </summary>
        /// <value>the RepairDescription.</value>
        public string RepairDescription
        {
            get { return GetProperty<string>(RepairDescriptionProperty); }
            private set { LoadProperty<string>(RepairDescriptionProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="RepairStatus"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> RepairStatusProperty = RegisterProperty<string>(c => c.RepairStatus);
        /// <summary>
        /// Get the Repair Status.
        /// </summary>
        /// <value>the RepairStatus.</value>
        public string RepairStatus
        {
            get { return GetProperty<string>(RepairStatusProperty); }
            private set { LoadProperty<string>(RepairStatusProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ConvertedToPendingCount"/> property.
        /// </summary>
        public static readonly PropertyInfo<int> ConvertedToPendingCountProperty = RegisterProperty<int>(c => c.ConvertedToPendingCount);
        /// <summary>
        /// Get the ConvertedToPendingCount.
        /// </summary>
        /// <value>the ConvertedToPendingCount.</value>
        public int ConvertedToPendingCount
        {
            get { return GetProperty<int>(ConvertedToPendingCountProperty); }
            private set { LoadProperty<int>(ConvertedToPendingCountProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="LaborHours"/> property.
        /// </summary>
        public static readonly PropertyInfo<decimal?> LaborHoursProperty = RegisterProperty<decimal?>(c => c.LaborHours);
        /// <summary>
        /// Get the Hours.
        /// </summary>
        /// <value>the Hours.</value>
        public decimal? LaborHours
        {
            get { return GetProperty<decimal?>(LaborHoursProperty); }
            private set { LoadProperty<decimal?>(LaborHoursProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="LaborStandardHours"/> property.
        /// </summary>
        public static readonly PropertyInfo<decimal?> LaborStandardHoursProperty = RegisterProperty<decimal?>(c => c.LaborStandardHours);
        /// <summary>
        /// Get the Hours.
        /// </summary>
        /// <value>the Hours.</value>
        public decimal? LaborStandardHours
        {
            get { return GetProperty<decimal?>(LaborStandardHoursProperty); }
            private set { LoadProperty<decimal?>(LaborStandardHoursProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AssetID"/> property.
        /// </summary>
        public static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        /// <summary>
        /// Get the AssetID.
        /// </summary>
        /// <value>the AssetID.</value>
        public int AssetID
        {
            get { return GetProperty<int>(AssetIDProperty); }
            private set { LoadProperty<int>(AssetIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="PromiseDate"/> property.
        /// </summary>
        public static readonly PropertyInfo<DateTime?> PromiseDateProperty = RegisterProperty<DateTime?>(c => c.PromiseDate);
        /// <summary>
        /// Get the Promise date.
        /// </summary>
        /// <value>the Promise date.</value>
        public DateTime? PromiseDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime?>(PromiseDateProperty)); }
            private set { LoadProperty<DateTime?>(PromiseDateProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="LaborStandardDesc"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> LaborStandardDescProperty = RegisterProperty<string>(c => c.LaborStandardDesc);
        /// <summary>
        /// Get the Labor Desc.
        /// </summary>
        /// <value>the Labor Description.</value>
        public string LaborStandardDesc
        {
            get { return GetProperty<string>(LaborStandardDescProperty); }
            private set { LoadProperty<string>(LaborStandardDescProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AlertCode"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> AlertCodeProperty = RegisterProperty<string>(c => c.AlertCode);
        /// <summary>
        /// Get the Alert code.
        /// </summary>
        /// <value>the Alert code.</value>
        public string AlertCode
        {
            get { return GetProperty<string>(AlertCodeProperty); }
            private set { LoadProperty<string>(AlertCodeProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AlertDescription"/>.
        /// </summary>
        public static readonly PropertyInfo<string> AlertDescriptionProperty = RegisterProperty<string>(c => c.AlertDescription);
        /// <summary>
        /// Get the Alert Description.
        /// </summary>
        /// <value>the Alert Description.</value>
        public string AlertDescription
        {
            get { return GetProperty<string>(AlertDescriptionProperty); }
            private set { LoadProperty<string>(AlertDescriptionProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AlertDescriptionExt"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> AlertDescriptionExtProperty = RegisterProperty<string>(c => c.AlertDescriptionExt);
        /// <summary>
        /// Get the Alert code and description tooltip text.
        /// </summary>
        /// <value>the Alert code and description tooltip text.</value>
        public string AlertDescriptionExt
        {
            get { return GetProperty<string>(AlertDescriptionExtProperty); }
            private set { LoadProperty<string>(AlertDescriptionExtProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="EstimatedHours"/> property.
        /// </summary>
        public static readonly PropertyInfo<decimal?> EstimatedHoursProperty = RegisterProperty<decimal?>(c => c.EstimatedHours);
        /// <summary>
        /// Get the EstimatedHours.
        /// </summary>
        /// <value>the EstimatedHours.</value>
        public decimal? EstimatedHours
        {
            get { return GetProperty<decimal?>(EstimatedHoursProperty); }
            private set { LoadProperty<decimal?>(EstimatedHoursProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="EstimatedStartDate"/> property.
        /// </summary>
        public static readonly PropertyInfo<DateTime?> EstimatedStartDateProperty = RegisterProperty<DateTime?>(c => c.EstimatedStartDate);
        /// <summary>
        /// Get the EstimatedStartDate.
        /// </summary>
        /// <value>the EstimatedStartDate.</value>
        public DateTime? EstimatedStartDate
        {
            get { return GetProperty<DateTime?>(EstimatedStartDateProperty); }
            private set { LoadProperty<DateTime?>(EstimatedStartDateProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="LaborShiftDesc"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> LaborShiftDescProperty = RegisterProperty<string>(c => c.LaborShiftDesc);
        /// <summary>
        /// Get the Labor Shift Desc.
        /// </summary>
        /// <value>the Labor Shift Description.</value>
        public string LaborShiftDesc
        {
            get { return GetProperty<string>(LaborShiftDescProperty); }
            private set { LoadProperty<string>(LaborShiftDescProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="OldWorkOrderNumber"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> OldWorkOrderNumberProperty = RegisterProperty<string>(c => c.OldWorkOrderNumber);
        /// <summary>
        /// Get the Old Work order.
        /// </summary>
        /// <value>the Old Work order.</value>
        public string OldWorkOrderNumber
        {
            get { return GetProperty<string>(OldWorkOrderNumberProperty); }
            private set { LoadProperty<string>(OldWorkOrderNumberProperty, value); }
        }



        #endregion

        #region Factory Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="OutstandingSearchInfo"/> class.
        /// </summary>
        /// <remarks> Do not use to create a Csla object. Use factory methods instead.</remarks>
        private OutstandingSearchInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// Initializes a new instance of the <see cref="OutstandingSearchInfo"/> class.
        /// </summary>
        /// <remarks>Used by the list to fetch the data. </remarks>
        internal OutstandingSearchInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Permission

        /// <summary>
        /// Determines whether the current user can get a <see cref="OutstandingSearchInfo"/>.
        /// </summary>
        /// <returns><c>true</c> if the user can get an object; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            // Always true, so any user who can reach this class can load its rows; access is
            // decided only by whatever the list's factory enforces.
            return true;
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="OutstandingSearchInfo"/> object from the database.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            // Value properties
            LoadProperty<string>(AssetNumberProperty, dr.GetNullableString("AssetNumber"));
            // WorkOrderNumber is read from the DocumentID column and stays null for repairs that
            // have no work order.
            LoadProperty<int?>(WorkOrderNumberProperty, dr.GetNullableInt32("DocumentID"));
            // MaintShopDesc and RepairStatus are read with non-nullable getters, which assumes the
            // procedure never returns NULL in these two columns.
            LoadProperty<string>(MaintenanceShopProperty, dr.GetString("MaintShopDesc"));
            // The name is built by concatenation, so a technician with no first or last name still
            // gives a single space, not an empty string; with both parts present it reads "First
            // Last".
            LoadProperty<string>(TechnicianProperty, dr.GetNullableString("FirstName") + " " + dr.GetNullableString("LastName"));
            LoadProperty<string>(RepairPriorityProperty, dr.GetNullableString("PriorityDesc"));
            LoadProperty<string>(WorkOrderStatusProperty, dr.GetNullableString("WorkOrderStatus"));
            // Stored as read and converted to local time in the getter, unlike EstimatedStartDate,
            // which is converted here at load time and returned as is.
            LoadProperty<DateTime?>(RepairCreatedDateProperty, dr.GetNullableDateTime("RepairCreatedDate"));
            LoadProperty<string>(RepairDescriptionProperty, dr.GetNullableString("RepairDesc"));
            LoadProperty<string>(RepairStatusProperty, dr.GetString("RepairStatus"));
            LoadProperty<decimal?>(LaborHoursProperty, dr.GetNullableDecimal("Hours"));
            LoadProperty<decimal?>(LaborStandardHoursProperty, dr.GetNullableDecimal("LaborStandardHours"));
            LoadProperty<int>(RepairIDProperty, dr.GetInt32("RepairID"));
            LoadProperty<int?>(TechnicianIDProperty, dr.GetNullableInt32("TechnicianID"));
            // Read as non-nullable, so the procedure has to return a number in this column for
            // every row.
            LoadProperty<int>(ConvertedToPendingCountProperty, dr.GetInt32("ConvertedToPendingCount"));
            LoadProperty<int>(AssetIDProperty, dr.GetInt32("AssetID"));
            LoadProperty<string>(LaborStandardDescProperty, dr.GetNullableString("LaborStandardDesc"));
            LoadProperty<DateTime?>(PromiseDateProperty, dr.GetNullableDateTime("PromiseDate"));
            LoadProperty<string>(AlertCodeProperty, dr.GetNullableString("AlertCode"));
            LoadProperty<string>(AlertDescriptionProperty, dr.GetNullableString("AlertDescription"));
            // The tooltip is formatted from the raw reader columns rather than the loaded
            // properties; the format string takes the code as {0} and the description as {1}.
            LoadProperty<string>(AlertDescriptionExtProperty, string.Format(StringResources.AlertCodeAlertDescriptionToolTip, dr.GetNullableString("AlertCode"), dr.GetNullableString("AlertDescription")));
            // These three go through the private setters, which call LoadProperty, so the result
            // matches the LoadProperty calls above.
            this.EstimatedHours = dr.GetNullableDecimal("EstimatedHours");
            // Converted here, once; the EstimatedStartDate getter does not convert again, so
            // adding a conversion there would shift the value twice.
            this.EstimatedStartDate = Function.ToLocalTime(dr.GetNullableDateTime("EstimatedStartDate"));
            this.LaborShiftDesc = dr.GetNullableString("LaborShiftDesc");
            // Must come after RepairID is loaded, since it reads RepairID; this makes one extra
            // lookup per row, so a large result set means that many more calls.
            OldWorkOrderNumber = BussinessInfoHelper.GetLastWorkOrderWithSameRepair(0, 0, RepairID);
        }

        #endregion

    }
}
