/*
 * Holds one read-only repair line of a work order, with its asset, shop, technician, organization
 * and scheduling details. An instance is built in one of two ways: GetInfo checks CanGetObject and
 * has the data portal run DataPortal_Fetch with a repair ID, or WorkOrderRepairsInfoList calls the
 * internal reader constructor for each row of its own query. Both paths end in the private Fetch,
 * which copies reader columns into the registered CSLA properties with LoadProperty. The two date
 * getters pass the stored value through Function.ToLocalTime on every read, while the loaded value
 * itself stays as it came from the database.
 */
using System;
using Csla;
using System.Security;
using System.ComponentModel;
using System.Linq;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// WorkOrderRepairsInfo (read only object).<br />
    /// This is a generated base class of <see cref="WorkOrderRepairsInfo"/> business object.
    /// </summary>
    /// <remarks>You can obtain a list WorkOrderRepairs for the <see cref="WorkOrderRepairsInfo"/> business object.</remarks>
    [Serializable]
    public class WorkOrderRepairsInfo : ReadOnlyBase<WorkOrderRepairsInfo>
    {
        #region Properties

        /// <summary>
        /// Get AssetID.
        /// </summary>
        /// <value>The AssetID.</value>
        public static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        /// <summary>
        /// Each XProperty field registers a managed property named by its lambda, and each getter
        /// reads it back through GetProperty. Values are set only during Fetch, through
        /// LoadProperty or a private setter that calls it.
        /// </summary>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        public static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }

        public static readonly PropertyInfo<int> RepairIDProperty = RegisterProperty<int>(c => c.RepairID);
        public int RepairID
        {
            get { return GetProperty(RepairIDProperty); }
        }

        public static readonly PropertyInfo<int> RepairScheduleIDProperty = RegisterProperty<int>(c => c.RepairScheduleID);
        public int RepairScheduleID
        {
            get { return GetProperty(RepairScheduleIDProperty); }
        }

        public static readonly PropertyInfo<string> ActionDescProperty = RegisterProperty<string>(c => c.ActionDesc);
        public string ActionDesc
        {
            get { return GetProperty(ActionDescProperty); }
        }

        public static readonly PropertyInfo<string> GroupDescProperty = RegisterProperty<string>(c => c.GroupDesc);
        public string GroupDesc
        {
            get { return GetProperty(GroupDescProperty); }
        }

        public static readonly PropertyInfo<string> ComponentDescProperty = RegisterProperty<string>(c => c.ComponentDesc);
        public string ComponentDesc
        {
            get { return GetProperty(ComponentDescProperty); }
        }

        /// <summary>
        /// Nullable because Fetch reads this column with GetNullableInt32, so a NULL TechnicianID
        /// gives null here instead of zero.
        /// </summary>
        public static readonly PropertyInfo<int?> TechnicianIDProperty = RegisterProperty<int?>(c => c.TechnicianID);
        public int? TechnicianID
        {
            get { return GetProperty(TechnicianIDProperty); }
        }

        public static readonly PropertyInfo<string> TechnicianNameProperty = RegisterProperty<string>(c => c.TechnicianName);
        public string TechnicianName
        {
            get { return GetProperty(TechnicianNameProperty); }
        }

        /// <summary>
        /// Read with plain GetInt32, unlike the nullable technician and labor standard IDs, so the
        /// result set is expected to supply a value for every row.
        /// </summary>
        public static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);
        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
        }

        public static readonly PropertyInfo<int> MaintShopIDProperty = RegisterProperty<int>(c => c.MaintShopID);
        public int MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
        }

        public static readonly PropertyInfo<string> MaintShopDescProperty = RegisterProperty<string>(c => c.MaintShopDesc);
        public string MaintShopDesc
        {
            get { return GetProperty(MaintShopDescProperty); }
        }

        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            // The conversion runs on each get, so callers see the converted value while the stored
            // property keeps what Fetch loaded.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        public static readonly PropertyInfo<int?> LaborStandardIDProperty = RegisterProperty<int?>(c => c.LaborStandardID);
        public int? LaborStandardID
        {
            get { return GetProperty(LaborStandardIDProperty); }
        }

        /// <summary>
        /// Not a single column. Fetch builds it from two columns, so there is no matching
        /// Organization property to read them separately.
        /// </summary>
        public static readonly PropertyInfo<string> OrganizationExProperty = RegisterProperty<string>(c => c.OrganizationEx);
        public string OrganizationEx
        {
            get { return GetProperty(OrganizationExProperty); }
        }

        public static readonly PropertyInfo<DateTime?> PromiseDateProperty = RegisterProperty<DateTime?>(c => c.PromiseDate);
        public DateTime? PromiseDate
        {
            // Uses the DateTime? overload of Function.ToLocalTime, so a NULL PromiseDate reaches
            // that helper as null rather than as a default date.
            get { return Function.ToLocalTime(GetProperty(PromiseDateProperty)); }
        }

        public static readonly PropertyInfo<string> PriorityProperty = RegisterProperty<string>(c => c.Priority);
        public string Priority
        {
            get { return GetProperty(PriorityProperty); }
        }

        public static readonly PropertyInfo<string> AssetDepartmentProperty = RegisterProperty<string>(c => c.AssetDepartment);
        public string AssetDepartment
        {
            get { return GetProperty(AssetDepartmentProperty); }
        }

        public static readonly PropertyInfo<string> SerialNumberProperty = RegisterProperty<string>(c => c.SerialNumber);
        public string SerialNumber
        {
            get { return GetProperty(SerialNumberProperty); }
        }

        public static readonly PropertyInfo<string> LicenseProperty = RegisterProperty<string>(c => c.License);
        public string License
        {
            get { return GetProperty(LicenseProperty); }
        }

        public static readonly PropertyInfo<decimal?> EstimatedHoursProperty = RegisterProperty<decimal?>(c => c.EstimatedHours);
        public decimal? EstimatedHours
        {
            get { return GetProperty(EstimatedHoursProperty); }
            // The private setter just calls LoadProperty, the same route Fetch uses for the other
            // properties. It exists so Fetch can use assignment syntax, and callers outside the
            // class still cannot write it.
            private set { LoadProperty(EstimatedHoursProperty, value); }
        }

        public static readonly PropertyInfo<decimal?> TimeStandardHoursProperty = RegisterProperty<decimal?>(c => c.TimeStandardHours);
        public decimal? TimeStandardHours
        {
            get { return GetProperty(TimeStandardHoursProperty); }
            // Same pattern as EstimatedHours. Both hour values are nullable decimals read with
            // GetNullableDecimal.
            private set { LoadProperty(TimeStandardHoursProperty, value); }
        }

        #endregion
        #region Constructors

        /// <summary>
        /// Private so that an instance comes only from GetInfo through the data portal or from the
        /// reader constructor.
        /// </summary>
        private WorkOrderRepairsInfo()
        { /* require use of factory method */ }

        /// <summary>
        /// Used by WorkOrderRepairsInfoList to build one item from the row the reader is currently
        /// on. The caller owns the reader and advances it between items.
        /// </summary>
        internal WorkOrderRepairsInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Factory Methods

        public static bool CanGetObject()
        {
            // Always true, so GetInfo never throws the SecurityException.
            return true;
        }

        /// <summary>
        /// Factory method. Loads a <see cref="WorkOrderRepairsInfo" /> object, based on given parameters.
        /// </summary>
        /// <param name="repairID">The RepairID parameter of the WorkOrderRepairsInfo to fetch.</param>
        /// <returns>A reference to the fetched <see cref="WorkOrderRepairsInfo" /> object.</returns>
        public static WorkOrderRepairsInfo GetInfo(int repairID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "WorkOrderRepairsInfo"));
            // The int criteria selects DataPortal_Fetch(int) below.
            return DataPortal.Fetch<WorkOrderRepairsInfo>(repairID);
        }

        /// <summary>
        /// Load a <see cref="WorkOrderRepairsInfo" /> object from the database.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The list loader calls this same procedure with shop, date and status parameters.
                // Here only @p_RepairID is sent.
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderRepairsGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used. An empty result throws DataPortalException
                        // with this object attached, instead of returning an object full of
                        // default values.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.WorkOrderRepairInfoGet, this);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Looks up every column by name, so the procedure's result set must use these exact column
        /// names. The nullable getters are used for the columns that may be NULL.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(AssetNumberProperty, rdr.GetString("AssetNumber"));
            LoadProperty(RepairIDProperty, rdr.GetInt32("RepairID"));
            LoadProperty(RepairScheduleIDProperty, rdr.GetInt32("RepairScheduleID"));
            LoadProperty(ActionDescProperty, rdr.GetString("ActionDesc"));
            LoadProperty(GroupDescProperty, rdr.GetString("GroupDesc"));
            LoadProperty(ComponentDescProperty, rdr.GetString("ComponentDesc"));
            LoadProperty(TechnicianIDProperty, rdr.GetNullableInt32("TechnicianID"));
            LoadProperty(TechnicianNameProperty, rdr.GetNullableString("TechnicianName"));
            LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            LoadProperty(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            LoadProperty(LaborStandardIDProperty, rdr.GetNullableInt32("LaborStandardID"));
            LoadProperty(MaintShopDescProperty, rdr.GetString("MaintShopDesc"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            // Combines description and code as "description [code]". For example, OrganizationDesc
            // "Fleet" and Organization "FL" give "Fleet [FL]". When both are null, string.Format
            // writes them as empty text, giving " []".
            LoadProperty(OrganizationExProperty, string.Format("{0} [{1}]", rdr.GetNullableString("OrganizationDesc"), rdr.GetNullableString("Organization")));
            LoadProperty(PromiseDateProperty, rdr.GetNullableDateTime("PromiseDate"));
            LoadProperty(PriorityProperty, rdr.GetNullableString("PriorityDesc"));
            LoadProperty(AssetDepartmentProperty, rdr.GetNullableString("AssetDepartment"));
            LoadProperty(SerialNumberProperty, rdr.GetNullableString("SerialNumber"));
            LoadProperty(LicenseProperty, rdr.GetNullableString("License"));
            // Assigned through the private setters instead of LoadProperty directly. The effect is
            // the same managed load.
            EstimatedHours = rdr.GetNullableDecimal("EstimatedHours");
            TimeStandardHours = rdr.GetNullableDecimal("TimeStandardHours");
        }
    }
}
