/*
 * Reads maintenance work-in-progress labor entries from Maint.SFMWorkInProgressGet. The procedure
 * returns either one entry by its indirect labor ID or a list, which can be filtered by
 * maintenance shop ID. WorkInProgressInfo.GetInfo and the two WorkInProgressInfoList.GetInfoList
 * overloads go through the CSLA data portal to the matching DataPortal_Fetch, which adds one
 * stored procedure parameter or none. Each row becomes a WorkInProgressInfo through the shared
 * Fetch, which copies columns and also builds three display strings from them. The list lifts its
 * read-only lock only while it is being filled and sets it again afterwards.
 */
using System;
using System.Data;
using System.Linq.Expressions;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable]
    public class WorkInProgressInfo : ReadOnlyBase<WorkInProgressInfo>
    {
        #region Public Properties
        #region Optimized Properties
        /// <summary>
        /// Key of the entry; GetIdValue returns it as the object's identity value for the CSLA base
        /// class.
        /// </summary>
        private static readonly PropertyInfo<int> IndirectIDProperty = RegisterProperty<int>(typeof(WorkInProgressInfo), new PropertyInfo<int>("IndirectID", "Indirect ID"));
        public int IndirectID
        {
            get
            {
                return GetProperty(IndirectIDProperty);
            }
        }
        private static readonly PropertyInfo<string> TechnicianFirstNameProperty = RegisterProperty<string>(typeof(WorkInProgressInfo), new PropertyInfo<string>("TechnicianFirstName", "Technician First Name"));
        public string TechnicianFirstName
        {
            get
            {
                return GetProperty(TechnicianFirstNameProperty);
            }
        }
        private static readonly PropertyInfo<string> TechnicianLastNameProperty = RegisterProperty<string>(typeof(WorkInProgressInfo), new PropertyInfo<string>("TechnicianLastName", "Technician Last Name"));
        public string TechnicianLastName
        {
            get
            {
                return GetProperty(TechnicianLastNameProperty);
            }
        }
        private static readonly PropertyInfo<int> TechnicianIDProperty = RegisterProperty<int>(typeof(WorkInProgressInfo), new PropertyInfo<int>("TechnicianID", "Technician ID"));
        public int TechnicianID
        {
            get
            {
                return GetProperty(TechnicianIDProperty);
            }
        }
        /// <summary>
        /// Derived display name rather than a column: Fetch joins the first and last name with a
        /// single space.
        /// </summary>
        private static readonly PropertyInfo<string> TechnicianProperty = RegisterProperty<string>(typeof(WorkInProgressInfo), new PropertyInfo<string>("Technician", "Technician"));
        public string Technician
        {
            get
            {
                return GetProperty(TechnicianProperty);
            }
        }
        private static readonly PropertyInfo<string> GroupDescProperty = RegisterProperty<string>(typeof(WorkInProgressInfo), new PropertyInfo<string>("GroupDesc", "Group Description"));
        public string GroupDesc
        {
            get
            {
                return GetProperty(GroupDescProperty);
            }
        }
        private static readonly PropertyInfo<string> ComponentDescProperty = RegisterProperty<string>(typeof(WorkInProgressInfo), new PropertyInfo<string>("ComponentDesc", "Component Description"));
        public string ComponentDesc
        {
            get
            {
                return GetProperty(ComponentDescProperty);
            }
        }
        private static readonly PropertyInfo<string> ActionDescProperty = RegisterProperty<string>(typeof(WorkInProgressInfo), new PropertyInfo<string>("ActionDesc", "Action Description"));
        public string ActionDesc
        {
            get
            {
                return GetProperty(ActionDescProperty);
            }
        }
        /// <summary>
        /// Derived path-style text that Fetch builds from the group, component and action
        /// descriptions.
        /// </summary>
        private static readonly PropertyInfo<string> RepairDescProperty = RegisterProperty<string>(typeof(WorkInProgressInfo), new PropertyInfo<string>("RepairDesc", "Repair Description"));
        public string RepairDesc
        {
            get
            {
                return GetProperty(RepairDescProperty);
            }
        }
        private static readonly PropertyInfo<DateTime> StartDateTimeProperty = RegisterProperty<DateTime>(typeof(WorkInProgressInfo), new PropertyInfo<DateTime>("StartDateTime", "Start Date Time"));
        public DateTime StartDateTime
        {
            get
            {
                // Converted through Function.ToLocalTime on each read; the field itself holds the
                // TransactionDate column as read.
                return Function.ToLocalTime(GetProperty(StartDateTimeProperty));
            }
        }
        /// <summary>
        /// Nullable because Fetch reads LaborStandardHours with GetNullableDecimal, so a missing
        /// value stays null here.
        /// </summary>
        private static readonly PropertyInfo<decimal?> LaborStandardsProperty = RegisterProperty<decimal?>(typeof(WorkInProgressInfo), new PropertyInfo<decimal?>("LaborStandards", "Labor Standards"));
        public decimal? LaborStandards
        {
            get
            {
                return GetProperty(LaborStandardsProperty);
            }
        }
        /// <summary>
        /// Holds a combined description and code, e.g. description "Body" and code "B1" give "Body
        /// [B1]".
        /// </summary>
        private static readonly PropertyInfo<string> MaintShopProperty = RegisterProperty<string>(typeof(WorkInProgressInfo), new PropertyInfo<string>("MaintShop", "Maintenance Shop"));
        public string MaintShop
        {
            get
            {
                return GetProperty(MaintShopProperty);
            }
        }
        private static readonly PropertyInfo<string> ShiftProperty = RegisterProperty<string>(typeof(WorkInProgressInfo), new PropertyInfo<string>("Shift", "Shift"));
        public string Shift
        {
            get
            {
                return GetProperty(ShiftProperty);
            }
        }
        /// <summary>
        /// Registered through a lambda, so the property name is taken from the expression instead
        /// of a string literal.
        /// </summary>
        private static readonly PropertyInfo<int> LaborShiftIDProperty =
                        RegisterProperty<int>(c => c.LaborShiftID);
        public int LaborShiftID
        {
            get { return GetProperty(LaborShiftIDProperty); }
        }
        #endregion
        #endregion
        #region Class Constructor
        private WorkInProgressInfo()
        { }
        /// <summary>
        /// Used by WorkInProgressInfoList to turn the reader's current row into an item; the reader
        /// must already be positioned on a row.
        /// </summary>
        internal WorkInProgressInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }
        #endregion
        /// <summary>
        /// Supplies IndirectID to the CSLA base class as this object's identity value.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(IndirectIDProperty);
        }
        #region Security Methods
        /// <summary>
        /// Checks if the user can get an object.
        /// </summary>
        /// <returns>Constant true.</returns>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion
        #region Static Data Portal Interface Methods
        /// <summary>
        /// Returns Work In Progress Object
        /// </summary>
        /// <param name="indirectID">Indirect ID</param>
        public static WorkInProgressInfo GetInfo(int indirectID)
        {
            // CanGetObject returns true, so the SecurityException path is not taken as written.
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "WorkInProgressInfo"));
            return DataPortal.Fetch<WorkInProgressInfo>(indirectID);
        }
        #endregion
        #region Data Access
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager myCmd = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = myCmd.CreateCommand(CommandType.StoredProcedure, "Maint.SFMWorkInProgressGet"))
                {
                    //Parameters
                    cmd.Parameters.Add(myCmd.CreateParameter("@p_IndirectLaborID", criteria));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.WorkInProgressInfoGet, this);
                    }
                }
            }
        }
        /// <summary>
        /// Shared by DataPortal_Fetch and the reader constructor; the order of loads matters
        /// because the derived strings read properties set earlier in this method.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            #region Optimized Properties
            LoadProperty(IndirectIDProperty, rdr.GetInt32("IndirectID"));
            LoadProperty(GroupDescProperty, rdr.GetString("GroupDesc"));
            LoadProperty(ComponentDescProperty, rdr.GetString("ComponentDesc"));
            LoadProperty(ActionDescProperty, rdr.GetString("ActionDesc"));
            // Needs GroupDesc, ComponentDesc and ActionDesc loaded first; the escaped backslash
            // yields a single one, so "A", "B" and "C" become "A \ B \ C".
            LoadProperty(RepairDescProperty, string.Format("{0} \\ {1} \\ {2}",ReadProperty(GroupDescProperty), ReadProperty(ComponentDescProperty), ReadProperty(ActionDescProperty)));
            // Names come through the nullable reader call, so either one can be null.
            LoadProperty(TechnicianFirstNameProperty, rdr.GetNullableString("FirstName"));
            LoadProperty(TechnicianLastNameProperty, rdr.GetNullableString("LastName"));
            LoadProperty(TechnicianIDProperty, rdr.GetInt32("TechnicianID"));
            // string.Format writes a null argument as empty text, so a null first name with last
            // name "X" gives " X" with a leading space.
            LoadProperty(TechnicianProperty, string.Format("{0} {1}",ReadProperty(TechnicianFirstNameProperty), ReadProperty(TechnicianLastNameProperty) ));
            LoadProperty(StartDateTimeProperty, rdr.GetDateTime("TransactionDate"));
            LoadProperty(LaborStandardsProperty, rdr.GetNullableDecimal("LaborStandardHours"));
            // Both columns are read with GetString and combined as the description followed by the
            // bracketed code.
            LoadProperty(MaintShopProperty, string.Format("{0} [{1}]", rdr.GetString("MaintShopDesc"), rdr.GetString("MaintShop")));
            LoadProperty(ShiftProperty, rdr.GetString("LaborShift"));
            LoadProperty(LaborShiftIDProperty, rdr.GetInt32("LaborShiftID"));
            #endregion
        }
        #endregion
    }

    [Serializable]
    public class WorkInProgressInfoList : ReadOnlyListBase<WorkInProgressInfoList, WorkInProgressInfo>
    {
        /// <summary>
        /// Private so lists come only from GetInfoList through the data portal.
        /// </summary>
        private WorkInProgressInfoList()
        {
        }
        #region Security Methods
        /// <summary>
        /// Checks if the user can get an object.
        /// </summary>
        /// <returns>Constant true.</returns>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion
        #region Factory Methods
        /// <summary>
        /// Returns all Work In Progress Object
        /// </summary>
        public static WorkInProgressInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "WorkInProgressInfoList"));
            return DataPortal.Fetch<WorkInProgressInfoList>();
        }
        /// <summary>
        /// Gets a list of maintenance work in progress by maintenance shop ID
        /// </summary>
        /// <param name="maintShopID">The maintenance shop ID</param>
        public static WorkInProgressInfoList GetInfoList(int maintShopID)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "WorkInProgressInfoList"));

            // An int criteria routes to DataPortal_Fetch(int), while the parameterless overload
            // routes to DataPortal_Fetch().
            return DataPortal.Fetch<WorkInProgressInfoList>(maintShopID);
        }
        #endregion
        #region Data Access
        /// <summary>
        /// Calls the procedure with no parameter at all, and each row is added through the reader
        /// constructor.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Suppresses a list-changed notification for each Add and lifts the read-only lock so
            // Add is allowed; both settings are restored after the reader is done.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager myCmd = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = myCmd.CreateCommand(CommandType.StoredProcedure, "Maint.SFMWorkInProgressGet"))
                {
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (rdr.Read())
                        {
                            Add(new WorkInProgressInfo(rdr));
                        }
                    }
                }
            }
            // Sets the lock again before re-enabling notifications, so listeners see only the
            // finished read-only list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager myCmd = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = myCmd.CreateCommand(CommandType.StoredProcedure, "Maint.SFMWorkInProgressGet"))
                {
                    // The shop ID goes in as @p_MaintShopID; the rest of this method is the same
                    // loop as the parameterless fetch.
                    cmd.Parameters.Add(myCmd.CreateParameter("@p_MaintShopID", criteria));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (rdr.Read())
                        {
                            Add(new WorkInProgressInfo(rdr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
