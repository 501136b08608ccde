using System;
using Csla;
using FASTER.Application.Security;
using FASTER.Application.Common;
using System.Security;
using System.Linq;
using System.Text;
using System.Data;
using Csla.Data;
using System.Data.SqlClient;
namespace FASTER.BusinessInfo.Maintenance
{
	/// <summary>
	/// Read-only lookup row for one alert code. Values are set only through Fetch, so every public
	/// property reflects one row of maint.AlertLookupGet. It is serializable so the data portal can
	/// move it between tiers.
	/// </summary>
	[System.Serializable]
	public class AlertLookupInfo: ReadOnlyBase<AlertLookupInfo>
	{
        #region Business Methods
		
		private static readonly PropertyInfo<int> AlertCodeIDProperty = RegisterProperty<int>(c => c.AlertCodeID);
        /// <summary>
		/// Gets the Alert Code id.
		/// </summary>
		/// <value>The Alert Code id.</value>		
		public int AlertCodeID
		{
            get { return GetProperty<int>(AlertCodeIDProperty); }
		}
		
		private static readonly PropertyInfo<string> AlertCodeProperty = RegisterProperty<string>(c => c.AlertCode);

        /// <summary>
        /// Gets the Alert Code.
        /// </summary>
        /// <value>Thwe Alert Code</value>
        public string AlertCode
        {
            get { return GetProperty<string>(AlertCodeProperty); }
        }
        private static readonly PropertyInfo<string> AlertDescriptionProperty = RegisterProperty<string>(c => c.AlertDescription);
        /// <summary>
        /// Gets the Alert Coode description.
        /// </summary>
        /// <value>The Alert code description.</value>
        public string AlertDescription
        {
            get { return GetProperty<string>(AlertDescriptionProperty); }
        }

        private static readonly PropertyInfo<int> MakeIDProperty = RegisterProperty<int>(c => c.MakeID);

        /// <summary>
        /// Gets the make ID for the Alert Code.
        /// </summary>
        /// <value>Make ID for the Alert Code.</value>
        public int MakeID
        {
            get { return GetProperty<int>(MakeIDProperty); }
        }

        private static readonly PropertyInfo<string> MakeProperty = RegisterProperty<string>(c => c.Make);
        /// <summary>
        /// Gets the Make description for the Alert Code.
        /// </summary>
        /// <value>The Make description for the Alert Code.</value>
        public string Make
        {
            get { return GetProperty<string>(MakeProperty); }
        }

        private static readonly PropertyInfo<int> RequestUrgencyIDProperty = RegisterProperty<int>(c => c.RequestUrgencyID);

        /// <summary>
        /// Gets the Request Urgency ID for the Alert Code.
        /// </summary>
        /// <value>Request Urgency ID ID for the Alert Code.</value>
        public int RequestUrgencyID
        {
            get { return GetProperty<int>(RequestUrgencyIDProperty); }
        }

        private static readonly PropertyInfo<string> RequestUrgencyDescProperty = RegisterProperty<string>(c => c.RequestUrgencyDesc);
        /// <summary>
        /// Gets the Request Urgency description for the Alert Code.
        /// </summary>
        /// <value>The Request Urgency description for the Alert Code.</value>
        public string RequestUrgencyDesc
        {
            get { return GetProperty<string>(RequestUrgencyDescProperty); }
        }

        private static readonly PropertyInfo<bool> IsAutoCreateRepairProperty = RegisterProperty<bool>(c => c.IsAutoCreateRepair);

        /// <summary>
        /// Gets the Alert Code Auto Create Repair.
        /// </summary>
        /// <value>Alert Code Auto Create Repair.</value>
        public bool IsAutoCreateRepair
        {
            get { return GetProperty<bool>(IsAutoCreateRepairProperty); }
        }
        private static readonly PropertyInfo<bool> IsServiceItemProperty = RegisterProperty<bool>(c => c.IsServiceItem);

        /// <summary>
        /// Gets the Alert Code Is Service Item Required.
        /// </summary>
        /// <value>The Alert Code Is Service Item Required.</value>
        public bool IsServiceItem
        {
            get { return GetProperty<bool>(IsServiceItemProperty); }
        }

        private static readonly PropertyInfo<bool> IsHistoryItemProperty = RegisterProperty<bool>(c => c.IsHistoryItem);

        /// <summary>
        /// Gets the Alert Code Is History Item Required.
        /// </summary>
        /// <value>The Alert Code Is History Item Required.</value>
        public bool IsHistoryItem
        {
            get { return GetProperty<bool>(IsHistoryItemProperty); }
        }

        private static readonly PropertyInfo<int> AlertSourceIDProperty = RegisterProperty<int>(c => c.AlertSourceID);

        /// <summary>
        /// Gets the Alert Source ID for the Alert Code.
        /// </summary>
        /// <value>Alert Source ID for the Alert Code.</value>
        public int AlertSourceID
        {
            get { return GetProperty<int>(AlertSourceIDProperty); }
        }

        private static readonly PropertyInfo<string> AlertSourceProperty = RegisterProperty<string>(c => c.AlertSource);

        /// <summary>
        /// Gets the Alert Source for the Alert Code.
        /// </summary>
        /// <value>Alert Source for the Alert Code.</value>
        public string AlertSource
        {
            get { return GetProperty<string>(AlertSourceProperty); }
        }
        private static readonly PropertyInfo<string> GroupDescProperty = RegisterProperty<string>(c => c.GroupDesc);
        /// <summary>
        /// Gets the Group Code for the Alert Code.
        /// </summary>
        /// <value>The Group Code for the Alert Code.</value>
        public string GroupDesc
        {
            get { return GetProperty<string>(GroupDescProperty); }
        }

        private static readonly PropertyInfo<string> ComponentDescProperty = RegisterProperty<string>(c => c.ComponentDesc);
        /// <summary>
        /// Gets the Component Code for the Alert Code.
        /// </summary>
        /// <value>The Component Code for the Alert Code.</value>
        public string ComponentDesc
        {
            get { return GetProperty<string>(ComponentDescProperty); }
        }

        private static readonly PropertyInfo<string> ActionDescProperty = RegisterProperty<string>(c => c.ActionDesc);
        /// <summary>
        /// Gets the Action Code for the Alert Code.
        /// </summary>
        /// <value>The Action Code for the Alert Code.</value>
        public string ActionDesc
        {
            get { return GetProperty<string>(ActionDescProperty); }
        }

        /// <summary>
        /// This value is never read from the reader. Fetch builds it from the group, component and
        /// action descriptions. If all three are empty, it is never loaded and keeps its registered
        /// default.
        /// </summary>
        private static readonly PropertyInfo<string> GroupComponentActionDescProperty = RegisterProperty<string>(c => c.GroupComponentActionDesc);
        /// <summary>
        /// Gets the formatted Group/Component/Action for the Alert Code.
        /// </summary>
        /// <value>The formatted Group/Component/Action for the Alert Code.</value>
        public string GroupComponentActionDesc
        {
            get { return GetProperty<string>(GroupComponentActionDescProperty); }
        }
        private static readonly PropertyInfo<int> AlertNotificationMessageIDProperty = RegisterProperty<int>(c => c.AlertNotificationMessageID);

        /// <summary>
        /// Gets the Alert Notification Message ID for the Alert Code.
        /// </summary>
        /// <value>Alert Notification Message ID for the Alert Code.</value>
        public int AlertNotificationMessageID
        {
            get { return GetProperty<int>(AlertNotificationMessageIDProperty); }
        }

        private static readonly PropertyInfo<int> PriorityIDProperty = RegisterProperty<int>(c => c.PriorityID);

        /// <summary>
        /// Gets the Alert Priority ID for the Alert Code.
        /// </summary>
        /// <value>Alert Priority ID for the Alert Code.</value>
        public int PriorityID
        {
            get { return GetProperty<int>(PriorityIDProperty); }
        }

        private static readonly PropertyInfo<string> PriorityDescProperty = RegisterProperty<string>(c => c.PriorityDesc);
        /// <summary>
        /// Gets the Exception Prority description for the Alert Code.
        /// </summary>
        /// <value>The Exception Prority description for the Alert Code.</value>
        public string PriorityDesc
        {
            get { return GetProperty<string>(PriorityDescProperty); }
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// The data portal needs this parameterless constructor to create the instance before it
        /// calls the matching DataPortal_Fetch. Making it private forces callers to use Get.
        /// </summary>
        private AlertLookupInfo()
		{
			/* Require use of factory methods */
		}

        /// <summary>
        /// Used by AlertLookupInfoList for each row. The caller must already have called Read,
        /// because this constructor only copies the current row.
        /// </summary>
        internal AlertLookupInfo(SafeDataReader dr)
		{
			Fetch(dr);
		}
        /// <summary>
		/// Factory method. Loads a <see cref="AlertLookupInfo"/> object, based on given parameters.
		/// </summary>
		/// <param name="alertCode">The AlertCode code of the AlertCodeInfo to fetch.</param>
		/// <returns>A reference to the fetched <see cref="AlertLookupInfo"/> object.</returns>
		public static AlertLookupInfo Get(string alertCode)
		{
            // The permission check runs before any database call. A caller without
            // GetAlertLookupInfo gets a SecurityException, not an empty object.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(Application.Common.ExceptionResources.ObjectViewNotAllowed, "AlertLookupInfo"));
			// A string criteria routes to DataPortal_Fetch(String), which filters by @p_AlertCode.
			// Get("5") and Get(5) therefore query different parameters.
			return  DataPortal.Fetch<AlertLookupInfo>(alertCode);
		}

        /// <summary>
        /// Factory method. Loads a <see cref="AlertLookupInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="alertCodeID">The AlertCodeID of the AlertCodeInfo to fetch.</param>
        /// <returns>A reference to the fetched <see cref="AlertLookupInfo"/> object.</returns>
        public static AlertLookupInfo Get(int alertCodeID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(Application.Common.ExceptionResources.ObjectViewNotAllowed, "AlertLookupInfo"));
            // An int criteria routes to DataPortal_Fetch(int), which filters by @p_AlertCodeID.
            return DataPortal.Fetch<AlertLookupInfo>(alertCodeID);
        }
        #endregion


        #region Security Methods
        /// <summary>
        /// Check if the logged-in user has permission to view
        /// an AlertLookupInfo.
        /// </summary>
        public static bool CanGetObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.GetAlertLookupInfo);
        }
        #endregion

        #region DataPortal Methods
        /// <summary>
		/// Loads a <see cref="AlertLookupInfo"/> object, based on the given criteria.
		/// </summary>
		/// <param name="criteria">The alert code</param>
		private void DataPortal_Fetch(String criteria)
		{			
			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
			{
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure,
                                                      "maint.AlertLookupGet"))
                {
                    
                    // Only the code parameter is sent. The same procedure is also called with
                    // @p_AlertCodeID alone and, from the list, with no parameters at all.
                    cmd.Parameters.Add(cm.CreateParameter("@p_AlertCode", criteria));
                    
                    using (SafeDataReader reader = new SafeDataReader(
                        cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used and any further rows are ignored. If no row
                        // comes back, no exception is thrown: the object is returned with every
                        // property at its default, so callers cannot tell "not found" from a row
                        // of defaults.
                        if (reader.Read())
                        {
                            Fetch(reader);
                        }
                    }
                }
			}
		}

        /// <summary>
		/// Loads a <see cref="AlertLookupInfo"/> object, based on the given criteria.
		/// </summary>
		/// <param name="criteria">The alert code ID</param>
		private void DataPortal_Fetch(int criteria)
		{			
			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
			{
                using (CommandWrapper cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure,
                                                      "maint.AlertLookupGet"))
                {
                    
                    cmd.Parameters.Add(cm.CreateParameter("@p_AlertCodeID", criteria));
                    
                    using (SafeDataReader reader = new SafeDataReader(
                        cmd.ExecuteReader(true)))
                    {
                        // As in the string overload, a missing row yields a default-valued object,
                        // not an error.
                        if (reader.Read())
                        {
                            Fetch(reader);
                        }
                    }
                }
			}
		}

        /// <summary>
		/// Loads the <see cref="AlertLookupInfo"/> values from a data reader.
		/// </summary>
		/// <param name="rdr">DataReader</param>
		private void Fetch(SafeDataReader rdr)
		{
            // SafeDataReader turns database nulls into empty strings, zero and false. A null
            // MakeID or PriorityID therefore arrives as 0. Every column name here must exist in
            // the procedure's result set, or the lookup by name throws.
            LoadProperty(AlertCodeIDProperty, rdr.GetInt32("AlertCodeID"));
            LoadProperty(AlertCodeProperty, rdr.GetString("AlertCode"));
            LoadProperty(AlertDescriptionProperty, rdr.GetString("AlertDescription"));
            LoadProperty(MakeIDProperty, rdr.GetInt32("MakeID"));
            LoadProperty(MakeProperty, rdr.GetString("Make"));
            LoadProperty(RequestUrgencyIDProperty, rdr.GetInt32("RequestUrgencyID"));
            LoadProperty(RequestUrgencyDescProperty, rdr.GetString("RequestUrgencyDesc"));
            LoadProperty(IsAutoCreateRepairProperty, rdr.GetBoolean("IsAutoCreateRepair"));
            LoadProperty(IsServiceItemProperty, rdr.GetBoolean("IsServiceItem"));
            LoadProperty(IsHistoryItemProperty, rdr.GetBoolean("IsHistoryItem"));
            LoadProperty(AlertSourceIDProperty, rdr.GetInt32("AlertSourceID"));
            LoadProperty(AlertSourceProperty, rdr.GetString("AlertSource"));
            LoadProperty(GroupDescProperty, rdr.GetString("GroupDesc"));
            LoadProperty(ComponentDescProperty, rdr.GetString("ComponentDesc"));
            LoadProperty(ActionDescProperty, rdr.GetString("ActionDesc"));
            LoadProperty(AlertNotificationMessageIDProperty, rdr.GetInt32("AlertNotificationMessageID"));
            LoadProperty(PriorityIDProperty, rdr.GetInt32("PriorityID"));
            LoadProperty(PriorityDescProperty, rdr.GetString("PriorityDesc"));
            // ReadProperty reads the values just loaded without going through the authorization
            // checks that the public getters apply.
            string actionDesc = ReadProperty(ActionDescProperty);
            string componentDesc = ReadProperty(ComponentDescProperty);
            string groupDesc = ReadProperty(GroupDescProperty);
            // The format is chosen by the deepest non-empty level, and the levels above it are
            // included even when empty. For example, "Engine","Pump","Replace" gives
            // "Engine/Pump/Replace"; "Engine","Pump","" gives "Engine/Pump"; "","Pump","" gives
            // "/Pump".
            if (!string.IsNullOrEmpty(actionDesc))
                LoadProperty(GroupComponentActionDescProperty, string.Format("{0}/{1}/{2}", groupDesc, componentDesc, actionDesc));
            else if (!string.IsNullOrEmpty(componentDesc))
                LoadProperty(GroupComponentActionDescProperty, string.Format("{0}/{1}", groupDesc, componentDesc));
            else if (!string.IsNullOrEmpty(groupDesc))
                LoadProperty(GroupComponentActionDescProperty, groupDesc);
		}
		#endregion
	}
}
