using System;
using System.Data;

using Csla;
using Csla.Data;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
	#region ActiveInfo

	/// <summary>
	/// ActiveInfo (read only object).<br/>
	/// This is a generated <see cref="ActiveInfo"/> business object.
	/// This class is a root object.
	/// </summary>
	/// <remarks>
	/// This class contains one or more child collections.
	/// </remarks>
	[Serializable]
	public class ActiveInfo : ReadOnlyBase<ActiveInfo>
	{
		#region Static Fields

		private static readonly PropertyInfo<int> ActiveIDProperty = RegisterProperty<int>(typeof(ActiveInfo), new PropertyInfo<int>("ActiveID", "Active ID"));

		private static readonly PropertyInfo<int> AccountActivityIDProperty = RegisterProperty<int>(typeof(ActiveInfo), new PropertyInfo<int>("AccountActivityID", "Account Activity ID"));

		private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(typeof(ActiveInfo), new PropertyInfo<string>("Organization", "Organization"));

		private static readonly PropertyInfo<int> AccountSeparatorIDProperty = RegisterProperty<int>(typeof(ActiveInfo), new PropertyInfo<int>("AccountSeparatorID", "Account Separator ID"));

		private static readonly PropertyInfo<int> NumberOfElementsProperty = RegisterProperty<int>(typeof(ActiveInfo), new PropertyInfo<int>("NumberOfElements", "Number Of Elements"));

		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(ActiveInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

		private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(ActiveInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));

		private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(ActiveInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));

		private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(ActiveInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));

		private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(ActiveInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));

		private static readonly PropertyInfo<string> OrganizationExProperty = RegisterProperty<string>(typeof(ActiveInfo), new PropertyInfo<string>("OrganizationEx", "Organization Extended"));

		private static readonly PropertyInfo<string> ActivityTypeDescProperty = RegisterProperty<string>(typeof(ActiveInfo), new PropertyInfo<string>("ActivityTypeDesc", "Activity Type Description"));

		/// <summary>
		/// The element list is lazily loaded: it is not read in Fetch, only on first access of its
		/// property.
		/// </summary>
		private static readonly PropertyInfo<ActiveElementInfoList> ActiveElementInfoListProperty = RegisterProperty<ActiveElementInfoList>(c => c.ActiveElementInfoList, RelationshipTypes.LazyLoad);

        #endregion

		#region Properties

		/// <summary>
        /// Gets the Active ID
		/// </summary>
		/// <value>The Active ID</value>
		public int ActiveID
		{
			get { return GetProperty<int>(ActiveIDProperty); }
		}

        /// <summary>
        /// Gets the Account Activity ID
        /// </summary>
        /// <value>The Account Activity ID</value>
        public int AccountActivityID
        {
            get { return GetProperty<int>(AccountActivityIDProperty); }
        }

        /// <summary>
        /// Gets the Organization
        /// </summary>
        /// <value>The Organization</value>
        public string Organization
        {
            get { return GetProperty<string>(OrganizationProperty); }
        }

        /// <summary>
        /// Gets the Account Separator ID
        /// </summary>
        /// <value>The Account Separator ID</value>
        public int AccountSeparatorID
        {
            get { return GetProperty<int>(AccountSeparatorIDProperty); }
        }

        /// <summary>
        /// Gets the Number Of Elements
        /// </summary>
        /// <value>The Number Of Elements</value>
        public int NumberOfElements
        {
            get { return GetProperty<int>(NumberOfElementsProperty); }
        }

        /// <summary>
        /// Gets the Is Obsolete
        /// </summary>
        /// <value><c>true</c> if Is Obsolete; otherwise, <c>false</c>.</value>
        public bool IsObsolete
        {
            get { return GetProperty<bool>(IsObsoleteProperty); }
        }

        /// <summary>
        /// Gets the Created User ID
        /// </summary>
        /// <value>The Created User ID</value>
        public int CreatedUserID
        {
            get { return GetProperty<int>(CreatedUserIDProperty); }
        }

        /// <summary>
        /// Gets the Modified User ID
        /// </summary>
        /// <value>The Modified User ID</value>
        public int ModifiedUserID
        {
            get { return GetProperty<int>(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// Gets the Created Date
        /// </summary>
        /// <value>The Created Date</value>
        public DateTime CreatedDate
        {
            // Dates are kept as read from the database and converted to local time on every read,
            // so the stored value stays unchanged.
            get { return Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty)); }
        }

        /// <summary>
        /// Gets the Modified Date
        /// </summary>
        /// <value>The Modified Date</value>
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime>(ModifiedDateProperty)); }
        }

        /// <summary>
        /// Gets the extended organizationn
        /// </summary>
        /// <value>The extended organizationn</value>
        public string OrganizationEx
        {
            get { return GetProperty<string>(OrganizationExProperty); }
        }

        /// <summary>
        /// Gets the Activity Type Description
        /// </summary>
        /// <value>The Activity Type Description</value>
        public string ActivityTypeDesc
        {
            get { return GetProperty<string>(ActivityTypeDescProperty); }
        }

        /// <summary>
        /// Gets the Active Element Info List
        /// </summary>
        /// <value>The Active Element Info List</value>
        public ActiveElementInfoList ActiveElementInfoList
        {
            get
            {
                // The first access loads the element list with its own data portal call, keyed on
                // ActiveID, and later accesses reuse it.
                if (!FieldManager.FieldExists(ActiveElementInfoListProperty))
                {
                    Logger.Info($"{nameof(ActiveElementInfoListProperty)} Child Loaded");
                    // ReadProperty is used here so the load does not go through authorization
                    // checks.
                    LoadProperty(ActiveElementInfoListProperty, ActiveElementInfoList.GetInfoList(ReadProperty(ActiveIDProperty), null));
                }
                return GetProperty<ActiveElementInfoList>(ActiveElementInfoListProperty);
            }
        }
        #endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ActiveInfo"/> class.
		/// </summary>
		/// <remarks>Do not use to create a Csla object.  Use factory methods instead.</remarks>
		private ActiveInfo() 
        { 
            // Empty 
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="ActiveInfo"/> class.
		/// </summary>
		/// <param name="dr">The dr.</param>
		internal ActiveInfo(NullableDataReader dr)
		{
			Fetch(dr);
		}

		#endregion // Constructors

		#region Factory Methods

		/// <summary>
        /// Gets the id value.
        /// </summary>
        /// <returns>The id value</returns>
		protected override object GetIdValue()
		{
			return ReadProperty(ActiveIDProperty);
		}

        /// <summary>
        /// Returns True if the User Role can view object
        /// </summary>
        /// <returns>True if the User Role can view object</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Fetches the specified active ID.
        /// </summary>
        /// <param name="activeID">The active ID.</param>
        /// <returns>An <see cref="ActiveInfo"/> object.</returns>
        public static ActiveInfo GetInfo(int activeID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AciveInfo"));
            }
            return DataPortal.Fetch<ActiveInfo>(activeID);
        }

		/// <summary>
		/// Loads a <see cref="ActiveInfo"/> object from the database.
		/// </summary>
		/// <param name="criteria">The ID of the <see cref="ActiveInfo"/> to fetch.</param>
		private void DataPortal_Fetch(int criteria)
		{
			using (ZennotiaConnectionManager zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "Accounting.ActiveGet"))
				{
					cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_ActiveID", criteria));

					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						// Only the first row is read; a missing row throws instead of returning an
						// empty object.
						if (dr.Read())
						{
							Fetch(dr);
						}
						else
						{
							throw new DataPortalException(ExceptionResources.ActiveInfoGet, this);
						}
					}
				}
			}
		} 
        #endregion

        /// <summary>
        /// Fetches the specified dr.
        /// </summary>
        /// <param name="dr">The dr.</param>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(ActiveIDProperty, dr.GetInt32("ActiveID"));
            LoadProperty(AccountActivityIDProperty, dr.GetInt32("AccountActivityID"));
            LoadProperty(OrganizationProperty, dr.GetString("Organization"));
            LoadProperty(AccountSeparatorIDProperty, dr.GetInt32("AccountSeparatorID"));
            LoadProperty(NumberOfElementsProperty, dr.GetInt32("NumberOfElements"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            // Combines description and code as description[code]; with description Fleet and code
            // 100 this gives Fleet[100].
            LoadProperty(OrganizationExProperty, $"{dr.GetString("OrganizationDesc")}[{dr.GetString("Organization")}]");
            LoadProperty(ActivityTypeDescProperty, dr.GetString("ActivityTypeDesc"));
        }
    }

    #endregion

}
