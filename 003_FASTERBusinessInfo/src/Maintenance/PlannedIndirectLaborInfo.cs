using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;
using System;
using System.Data;
using System.Security;

namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// Retrieves the data required to display a planned indirect labor record.
    /// </summary>
    /// <seealso cref="Csla.ReadOnlyBase{FASTER.BusinessInfo.Maintenance.PlannedIndirectLaborInfo}" />
    [Serializable]
    public class PlannedIndirectLaborInfo : ReadOnlyBase<PlannedIndirectLaborInfo>
    {
        #region -Public Properties-

        /// <summary>
        /// Key of the planned labor entry; always read from the row in Fetch, whether or not detail
        /// is included.
        /// </summary>
        public int PlannedIndirectLaborID
        {
            get { return GetProperty(PlannedIndirectLaborIDProperty); }
            private set { LoadProperty(PlannedIndirectLaborIDProperty, value); }
        }
        
        /// <summary>
        /// Gets the indirect repair identifier.
        /// </summary>
        /// <value>The indirect repair identifier.</value>
        public int IndirectRepairID
        {
            get { return GetProperty(IndirectRepairIDProperty); }
            private set { LoadProperty(IndirectRepairIDProperty, value); }
        }

        /// <summary>
        /// Gets the technician identifier.
        /// </summary>
        /// <value>The technician identifier.</value>
        public int TechnicianID
        {
            get { return GetProperty(TechnicianIDProperty); }
            private set { LoadProperty(TechnicianIDProperty, value); }
        }

        /// <summary>
        /// Filled only when Fetch runs with detail; otherwise left at its default.
        /// </summary>
        public string LaborShiftDesc
        {
            get { return GetProperty(LaborShiftDescProperty); }
            private set { LoadProperty(LaborShiftDescProperty, value); }
        }

        /// <summary>
        /// Gets the person first name.
        /// </summary>
        /// <value>The person first name.</value>
        public string PersonFirstName
        {
            get { return GetProperty(PersonFirstNameProperty); }
            private set { LoadProperty(PersonFirstNameProperty, value); }
        }

        /// <summary>
        /// Gets the person last name.
        /// </summary>
        /// <value>The person last name.</value>
        public string PersonLastName 
        {
            get { return GetProperty(PersonLastNameProperty); }
            private set { LoadProperty(PersonLastNameProperty, value); }
        }

        /// <summary>
        /// Gets the person middle initial.
        /// </summary>
        /// <value>The person middle initial.</value>
        public string PersonMiddleInitial 
        {
            get { return GetProperty(PersonMiddleInitialProperty); }
            private set { LoadProperty(PersonMiddleInitialProperty, value); }
        }

        /// <summary>
        /// Gets the full name of the person.
        /// </summary>
        /// <value>The full name of the person.</value>
        public string PersonFullName
        {
            get { return GetProperty(PersonFullNameProperty); }
            private set { LoadProperty(PersonFullNameProperty, value); }
        }

        /// <summary>
        /// Gets the maint shop.
        /// </summary>
        /// <value>The maint shop.</value>
        public string MaintShop 
        {
            get { return GetProperty(MaintShopProperty); }
            private set { LoadProperty(MaintShopProperty, value); }
        }

        /// <summary>
        /// Gets the maint shop desc.
        /// </summary>
        /// <value>The maint shop desc.</value>
        public string MaintShopDesc
        {
            get { return GetProperty(MaintShopDescProperty); }
            private set { LoadProperty(MaintShopDescProperty, value); }
        }

        /// <summary>
        /// Gets the indirect repair desc.
        /// </summary>
        /// <value>The indirect repair desc.</value>
        public string IndirectRepairDesc
        {
            get { return GetProperty(IndirectRepairDescProperty); }
            private set { LoadProperty(IndirectRepairDescProperty, value); }
        }

        /// <summary>
        /// Gets the transaction start date.
        /// </summary>
        /// <value>The transaction start date.</value>
        public DateTime TransactionStartDate
        {
            get { return GetProperty(TransactionStartDateProperty); }
            private set { LoadProperty(TransactionStartDateProperty, value); }
        }

        /// <summary>
        /// Gets the transaction end date.
        /// </summary>
        /// <value>The transaction end date.</value>
        public DateTime TransactionEndDate
        {
            get { return GetProperty(TransactionEndDateProperty); }
            private set { LoadProperty(TransactionEndDateProperty, value); }
        }

        /// <summary>
        /// Gets the hours.
        /// </summary>
        /// <value>The hours.</value>
        public decimal Hours
        {
            get { return GetProperty(HoursProperty); }
            private set { LoadProperty(HoursProperty, value); }
        }

        /// <summary>
        /// Text form of IsRecurring: the name of Occurrence.ReOccurring when true, of
        /// Occurrence.OneTime when false.
        /// </summary>
        public string OccurenceType
        {
            get { return GetProperty(OccurenceTypeProperty); }
            private set { LoadProperty(OccurenceTypeProperty, value); }
        }

        public bool IsRecurring
        {
            get { return GetProperty(IsRecurringProperty); }
            private set { LoadProperty(IsRecurringProperty, value); }
        }

        /// <summary>
        /// Shift, shop and audit fields below are read from every row, unlike the descriptions and
        /// names, which need detail.
        /// </summary>
        public int LaborShiftID
        {
            get { return GetProperty(LaborShiftIDProperty); }
            private set { LoadProperty(LaborShiftIDProperty, value); }
        }

        public int MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
            private set { LoadProperty(MaintShopIDProperty, value); }
        }

        public string ComponentDesc
        {
            get { return GetProperty(ComponentDescProperty); }
            private set { LoadProperty(ComponentDescProperty, value); }
        }

        public string GroupDesc
        {
            get { return GetProperty(GroupDescProperty); }
            private set { LoadProperty(GroupDescProperty, value); }
        }

        public string ActionDesc
        {
            get { return GetProperty(ActionDescProperty); }
            private set { LoadProperty(ActionDescProperty, value); }
        }

        public DateTime CreatedDate
        {
            get { return GetProperty(CreatedDateProperty); }
            private set { LoadProperty(CreatedDateProperty, value); }
        }

        public DateTime ModifiedDate
        {
            get { return GetProperty(ModifiedDateProperty); }
            private set { LoadProperty(ModifiedDateProperty, value); }
        }

        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
            private set { LoadProperty(CreatedUserIDProperty, value); }
        }

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
            private set { LoadProperty(ModifiedUserIDProperty, value); }
        }
        #endregion

        #region -Properties-

        /// <summary>
        /// The <see cref="PlannedIndirectLaborID" /> property.
        /// </summary>
        public static readonly PropertyInfo<int> PlannedIndirectLaborIDProperty = RegisterProperty<int>(c => c.PlannedIndirectLaborID);

        /// <summary>
        /// The <see cref="IndirectRepairID" /> property.
        /// </summary>
        public static readonly PropertyInfo<int> IndirectRepairIDProperty = RegisterProperty<int>(c => c.IndirectRepairID);

        /// <summary>
        /// The <see cref="TechnicianID" /> property.
        /// </summary>
        public static readonly PropertyInfo<int> TechnicianIDProperty = RegisterProperty<int>(c => c.TechnicianID);

        /// <summary>
        /// The <see cref="LaborShiftDesc" /> property.
        /// </summary>
        private static readonly PropertyInfo<string> LaborShiftDescProperty = RegisterProperty<string>(c => c.LaborShiftDesc);

        /// <summary>
        /// The <see cref="PersonFirstName"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> PersonFirstNameProperty = RegisterProperty<string>(c => c.PersonFirstName);

        /// <summary>
        /// The <see cref="PersonLastName"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> PersonLastNameProperty = RegisterProperty<string>(c => c.PersonLastName);

        /// <summary>
        /// The <see cref="PersonMiddleInitial"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> PersonMiddleInitialProperty = RegisterProperty<string>(c => c.PersonMiddleInitial);

        /// <summary>
        /// The <see cref="PersonFullName"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> PersonFullNameProperty = RegisterProperty<string>(c => c.PersonFullName);

        /// <summary>
        /// The <see cref="MaintShop"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> MaintShopProperty = RegisterProperty<string>(c => c.MaintShop);

        /// <summary>
        /// The <see cref="MaintShopDesc"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> MaintShopDescProperty = RegisterProperty<string>(c => c.MaintShopDesc);

        /// <summary>
        /// The <see cref="IndirectRepairDesc"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> IndirectRepairDescProperty = RegisterProperty<string>(c => c.IndirectRepairDesc);

        /// <summary>
        /// The <see cref="TransactionStartDate"/> property.
        /// </summary>
        public static readonly PropertyInfo<DateTime> TransactionStartDateProperty = RegisterProperty<DateTime>(c => c.TransactionStartDate);

        /// <summary>
        /// The <see cref="TransactionEndDate"/> property.
        /// </summary>
        public static readonly PropertyInfo<DateTime> TransactionEndDateProperty = RegisterProperty<DateTime>(c => c.TransactionEndDate);

        /// <summary>
        /// The <see cref="Hours"/> property.
        /// </summary>
        public static readonly PropertyInfo<decimal> HoursProperty = RegisterProperty<decimal>(c => c.Hours);

        /// <summary>
        /// The <see cref="OccurenceType" /> property.
        /// </summary>
        public static readonly PropertyInfo<string> OccurenceTypeProperty = RegisterProperty<string>(c => c.OccurenceType);
        
        /// <summary>
        /// The <see cref="IsRecurring" /> property.
        /// </summary>
        public static readonly PropertyInfo<bool> IsRecurringProperty = RegisterProperty<bool>(c => c.IsRecurring);

        /// <summary>
        /// The <see cref="LaborShiftID" /> property.
        /// </summary>
        public static readonly PropertyInfo<int> LaborShiftIDProperty = RegisterProperty<int>(c => c.LaborShiftID);

        /// <summary>
        /// The <see cref="MaintShopID" /> property.
        /// </summary>
        public static readonly PropertyInfo<int> MaintShopIDProperty = RegisterProperty<int>(c => c.MaintShopID);

        /// <summary>
        /// The <see cref="ComponentDesc" /> property.
        /// </summary>
        public static readonly PropertyInfo<string> ComponentDescProperty = RegisterProperty<string>(c => c.ComponentDesc);

        /// <summary>
        /// The <see cref="GroupDesc" /> property.
        /// </summary>
        public static readonly PropertyInfo<string> GroupDescProperty = RegisterProperty<string>(c => c.GroupDesc);

        /// <summary>
        /// The <see cref="ActionDesc" /> property.
        /// </summary>
        public static readonly PropertyInfo<string> ActionDescProperty = RegisterProperty<string>(c => c.ActionDesc);

        /// <summary>
        /// The <see cref="CreatedDate" /> property.
        /// </summary>
        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);

        /// <summary>
        /// The <see cref="ModifiedDate" /> property.
        /// </summary>
        public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);

        /// <summary>
        /// The <see cref="CreatedUserID" /> property.
        /// </summary>
        public static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);

        /// <summary>
        /// The <see cref="ModifiedUserID" /> property.
        /// </summary>
        public static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);

        #endregion

        #region -Private Constructors-

        /// <summary>
        /// Private so callers must go through GetInfo, which enforces the permission check, or the
        /// internal reader constructors.
        /// </summary>
        private PlannedIndirectLaborInfo() { /* Require use of factory methods */ }

        #endregion

        #region -Internal Constructors-

        /// <summary>
        /// Initializes a new instance of the <see cref="PlannedIndirectLaborInfo"/> class.
        /// </summary>
        /// <param name="rdr">The RDR.</param>
        internal PlannedIndirectLaborInfo(SafeDataReader rdr)
        {
            // Always loads the name and description columns, so the reader's row must include them
            // or the read fails.
            Fetch(rdr, true);
        }

        /// <summary>
        /// Lets a caller that already holds an open reader skip the name and description columns by
        /// passing false; those properties then keep their defaults.
        /// </summary>
        internal PlannedIndirectLaborInfo(SafeDataReader rdr, bool includeDetail)
        {
            Fetch(rdr, includeDetail);
        }

        #endregion

        #region -Public Methods-

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns><c>true</c> if this instance [can get object]; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            // Unlike the detail grid list, this check consults the maintenance permission for
            // planned indirect labor inquiry.
            return MaintenancePermission.Check(MaintenancePerm.PlannedIndirectLaborInquire);
        }

        /// <summary>
        /// Gets the information.
        /// </summary>
        /// <param name="plannedIndirectLaborID">The planned indirect labor identifier.</param>
        /// <param name="includeObsoleteTechnician">Whether obsolete technicians are included.</param>
        /// <returns>PlannedIndirectLaborInfo.</returns>
        /// <exception cref="SecurityException">ExceptionResources.ObjectViewNotAllowed</exception>
        public static PlannedIndirectLaborInfo GetInfo(int plannedIndirectLaborID, bool includeObsoleteTechnician = true)
        {
            // The check runs before the data portal call, so an unauthorized caller never reaches
            // the database.
            if (!CanGetObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "PlannedIndirectLaborInfo"));
            }
            // The flag defaults to true, so callers that omit it ask for the entry even when its
            // technician is obsolete.
            return DataPortal.Fetch<PlannedIndirectLaborInfo>(new DoubleCriteria<int, bool>(plannedIndirectLaborID, includeObsoleteTechnician));
        }

        #endregion

        #region -Data Access-

        #region DataPortal

        private void DataPortal_Fetch(DoubleCriteria<int, bool> criteria)
        {
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "Maint.PlannedIndirectLaborGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_PlannedIndirectLaborID", criteria.Value1));
                    // The include flag is sent under the parameter name for the technician being
                    // obsolete; the procedure decides what a true value filters.
                    cmd.Parameters.Add(cm.CreateParameter("@p_TechnicianIsObsolete", criteria.Value2));
                    using (var dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read; with no row, the returned object keeps
                        // default values, such as a zero ID and empty descriptions, instead of
                        // failing.
                        if (dr.Read())
                        {
                            // The portal fetch always loads detail, so GetInfo results always
                            // carry names and descriptions.
                            Fetch(dr, true);
                        }
                    }
                }
            }
        }

        private void Fetch(SafeDataReader rdr, bool includeDetail)
        {
            PlannedIndirectLaborID = rdr.GetInt32("PlannedIndirectLaborID");
            IndirectRepairID = rdr.GetInt32("IndirectRepairID");
            // Stored dates are converted to local time as they load, the reverse of the UTC
            // conversion applied to the list filters.
            TransactionStartDate = Function.ToLocalTime(rdr.GetDateTime("TransactionStartDate"));
            TransactionEndDate = Function.ToLocalTime(rdr.GetDateTime("TransactionEndDate"));
            TechnicianID = rdr.GetInt32("TechnicianID");
            LaborShiftID = rdr.GetInt32("LaborShiftID");
            MaintShopID = rdr.GetInt32("MaintShopID");
            Hours = rdr.GetDecimal("Hours");
            CreatedUserID = rdr.GetInt32("CreatedUserID");
            ModifiedUserID = rdr.GetInt32("ModifiedUserID");
            CreatedDate = Function.ToLocalTime(rdr.GetDateTime("CreatedDate"));
            ModifiedDate = Function.ToLocalTime(rdr.GetDateTime("ModifiedDate"));
            IsRecurring = rdr.GetBoolean("IsRecurring");
            // Reads the same IsRecurring column again, so OccurenceType and IsRecurring always
            // agree.
            OccurenceType = rdr.GetBoolean("IsRecurring") ? Occurrence.ReOccurring.ToString() : Occurrence.OneTime.ToString();
            if (includeDetail)
            {
                PersonFirstName = rdr.GetString("FirstName");
                PersonLastName = rdr.GetString("LastName");
                PersonMiddleInitial = rdr.GetString("MiddleInitial");
                LaborShiftDesc = rdr.GetString("LaborShiftDesc");
                MaintShop = rdr.GetString("MaintShop");
                GroupDesc = rdr.GetString("GroupDesc");
                ComponentDesc = rdr.GetString("ComponentDesc");
                ActionDesc = rdr.GetString("ActionDesc");
                // Built only from the three parts just read, joined by slashes; for example
                // "Brakes", "Pads" and "Replace" give "Brakes/Pads/Replace". It must follow those
                // three assignments.
                IndirectRepairDesc = GroupDesc + "/" + ComponentDesc + "/" + ActionDesc;
                MaintShopDesc = rdr.GetString("MaintShopDesc");

                // A null or empty middle initial would leave a double space in the name, so it is
                // dropped: "Ann" and "Lee" give "Ann Lee", with "M" they give "Ann M Lee".
                if (String.IsNullOrEmpty(PersonMiddleInitial))
                {
                    PersonFullName = PersonFirstName + " " + PersonLastName;
                }
                else
                {
                    PersonFullName = PersonFirstName + " " + PersonMiddleInitial + " " + PersonLastName;
                }
            }
        }
        #endregion

        #endregion
    }
}
