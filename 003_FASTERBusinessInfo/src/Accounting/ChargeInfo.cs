/*
 * Loads a single charge as a read-only business object, identified by its ChargeID, together with
 * the list of its elements. A caller goes through GetInfo, which asks the CSLA data portal for the
 * object. The portal then runs DataPortal_Fetch(int), which calls the Accounting.ChargeGet stored
 * procedure and passes the first row to Fetch. ChargeInfoList uses the same Fetch through the
 * internal reader constructor, so one row-mapping routine serves both single and list loads. Once
 * loaded, every value is exposed only through getters, and nothing in the class changes it again.
 */
using System;
using System.Data;
using System.Security;
using System.Collections.Generic;
using FASTER.Application.Common;
using Csla;



namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
    /// Charge Read Only Object.
    /// </summary>
    [Serializable]
    public class ChargeInfo : ReadOnlyBase<ChargeInfo>
    {
    #region "Attributes"

        /// <summary>
        /// Each registration ties a field to the value store that LoadProperty fills and
        /// GetProperty reads. A getter works only if it uses the same static field that Fetch
        /// loaded.
        /// </summary>
        private static PropertyInfo<int> ChargeIDProperty = RegisterProperty<int>(typeof(ChargeInfo), new PropertyInfo<int>("ChargeID", "Charge ID"));
        private static PropertyInfo<int> ActiveIDProperty = RegisterProperty<int>(typeof(ChargeInfo), new PropertyInfo<int>("ActiveID", "Active ID"));
		/// <summary>
		/// Registered from the property expression rather than an explicit name and label, but it
		/// is read and loaded the same way as the others.
		/// </summary>
		private static PropertyInfo<int?> AccountChargeTypeIDProperty = RegisterProperty<int?>(c => c.AccountChargeTypeID);
		private static PropertyInfo<int> LevelIDProperty = RegisterProperty<int>(typeof(ChargeInfo), new PropertyInfo<int>("LevelID", "Level ID"));
		private static PropertyInfo<int?> AssetIDProperty = RegisterProperty<int?>(typeof(ChargeInfo), new PropertyInfo<int?>("AssetID", "Asset ID"));
		private static PropertyInfo<int?> DepartmentIDProperty = RegisterProperty<int?>(typeof(ChargeInfo), new PropertyInfo<int?>("DepartmentID", "Department ID"));
		private static PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(ChargeInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        private static PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(ChargeInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        private static PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(ChargeInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        private static PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(ChargeInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        private static PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(ChargeInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        private static PropertyInfo<string> ChargeTypeDescProperty = RegisterProperty<string>(typeof(ChargeInfo), new PropertyInfo<string>("ChargeTypeDesc", "Charge Type Description"));
        private static PropertyInfo<int> AccountActivityIDProperty = RegisterProperty<int>(typeof(ChargeInfo), new PropertyInfo<int>("AccountActivityID", "Account Activity ID"));
        private static PropertyInfo<string> ActivityTypeDescProperty = RegisterProperty<string>(typeof(ChargeInfo), new PropertyInfo<string>("ActivityTypeDesc", "Activity Type Description"));
        private static PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(typeof(ChargeInfo), new PropertyInfo<string>("Organization", "Organization"));
        private static PropertyInfo<string> OrganizationDescProperty = RegisterProperty<string>(typeof(ChargeInfo), new PropertyInfo<string>("OrganizationDesc", "Organization Description"));
        private static PropertyInfo<string> OrganizationExProperty = RegisterProperty<string>(typeof(ChargeInfo), new PropertyInfo<string>("OrganizationEx", "Organization Extended"));
        private static PropertyInfo<int> NumberOfElementsProperty = RegisterProperty<int>(typeof(ChargeInfo), new PropertyInfo<int>("NumberOfElements", "Number Of Elements"));
        private static PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(typeof(ChargeInfo), new PropertyInfo<string>("AssetNumber", "Asset Number"));
        private static PropertyInfo<string> DepartmentDescProperty = RegisterProperty<string>(typeof(ChargeInfo), new PropertyInfo<string>("DepartmentDesc", "Department Description"));
        private static PropertyInfo<string> LevelProperty = RegisterProperty<string>(typeof(ChargeInfo), new PropertyInfo<string>("Level", "Level"));
        /// <summary>
        /// The child list is held like any other property and is filled eagerly in Fetch, not on
        /// first access.
        /// </summary>
        private static PropertyInfo<ChargeElementInfoList> ChargeElementInfoListProperty = RegisterProperty<ChargeElementInfoList>(typeof(ChargeInfo), new PropertyInfo<ChargeElementInfoList>("ChargeElementInfoList", "Charge Element Info List"));

    #endregion //Attributes

    #region "Properties"

        public int ChargeID
        {
            get { return GetProperty(ChargeIDProperty); }
        }
        public int ActiveID
        {
            get { return GetProperty(ActiveIDProperty); }
        }
        public int? AccountChargeTypeID
        {
            get { return GetProperty(AccountChargeTypeIDProperty); }
        }
        public int LevelID
        {
            get { return GetProperty(LevelIDProperty); }
        }
        public int? AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }
        public int? DepartmentID
        {
            get { return GetProperty(DepartmentIDProperty); }
        }
		public bool IsObsolete
        {
			get { return GetProperty(IsObsoleteProperty); }
        }
        public int CreatedUserID
        { 
            get { return GetProperty(CreatedUserIDProperty); }
        }
        public DateTime CreatedDate
        {
            // The stored date is whatever the reader returned; Function.ToLocalTime is applied on
            // every read, and ModifiedDate below works the same way.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }
        public int ModifiedUserID
        { 
            get { return GetProperty(ModifiedUserIDProperty); }
        }
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }
        public string ChargeTypeDesc
        {
            get { return GetProperty(ChargeTypeDescProperty); }
        }
        public int AccountActivityID
        {
            get { return GetProperty(AccountActivityIDProperty); }
        }
        public string ActivityTypeDesc
        {
            get { return GetProperty(ActivityTypeDescProperty); }
        }
        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
        }
        public string OrganizationDesc
        {
            get { return GetProperty(OrganizationDescProperty); }
        }
        /// <summary>
        /// Built in Fetch as description followed by code in brackets, so "Finance" and "F01" give
        /// "Finance[F01]".
        /// </summary>
        public string OrganizationEx
        {
            get { return GetProperty(OrganizationExProperty); }
        }
        /// <summary>
        /// Taken as-is from the NumberOfElements column; nothing here checks it against the count
        /// of ChargeElementInfoList.
        /// </summary>
        public int NumberOfElements
        {
            get { return GetProperty(NumberOfElementsProperty); }
        }
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }
        public string DepartmentDesc
        {
            get { return GetProperty(DepartmentDescProperty); }
        }
        public string Level
        {
            get { return GetProperty(LevelProperty); }
        }
        public ChargeElementInfoList ChargeElementInfoList
        {
            get { return GetProperty(ChargeElementInfoListProperty); }
        }

    #endregion //Properties

    #region "Factory Methods"

        /// <summary>
        /// Kept private so callers must use GetInfo; the data portal still creates the instance for
        /// DataPortal_Fetch.
        /// </summary>
        private ChargeInfo() { /* Require use of factory methods */ }

        /// <summary>
        /// Used by ChargeInfoList to build one item per reader row, without a separate database
        /// call for the row itself.
        /// </summary>
        internal ChargeInfo(NullableDataReader dr)
		{ 
            Fetch(dr);
        }

        /// <summary>
        /// Returns ChargeID, which the base class uses as the identity of this object.
        /// </summary>
        protected override object GetIdValue() 
        { 
            return ReadProperty(ChargeIDProperty); 
        }

        /// <summary>
        /// Returns true, so the permission check in GetInfo currently always passes.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static ChargeInfo GetInfo(int chargeID)
        {
            if (!ChargeInfo.CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "ChargeInfo"));

            // The int argument makes the data portal dispatch to DataPortal_Fetch(int) below.
            return DataPortal.Fetch<ChargeInfo>(chargeID);
        }

    #endregion //Factory Methods

    #region "Data Access Methods"

        private void DataPortal_Fetch(int criteria)
        { 
            // The same stored procedure serves the list fetches, which pass filter parameters
            // instead of @p_ChargeID.
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargeGet"))
            {
				cmd.Parameters.Add(connectionManager.CreateParameter("@p_ChargeID", criteria));

                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    // Only the first row is mapped, and any further rows are ignored. An empty
                    // result raises DataPortalException instead of returning an empty object.
                    if (dr.Read())
                        Fetch(dr);
                    else
                    {
                        // Throw exception if a single object is not found
                        throw new DataPortalException(ExceptionResources.ChargeInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Load a data record into this object.
        /// </summary>
        /// <param name="dr">NullableDataReader object with field values</param>
        private void Fetch(NullableDataReader dr)
        {
            // Columns read with GetInt32, GetBoolean, GetDateTime or GetString are expected to be
            // present in every row. The nullable getters are used only for AssetID, DepartmentID,
            // AccountChargeTypeID and the optional descriptions.
            LoadProperty(ChargeIDProperty, dr.GetInt32("ChargeID"));
			LoadProperty(ActiveIDProperty, dr.GetInt32("ActiveID"));
			LoadProperty(AccountChargeTypeIDProperty, dr.GetNullableInt32("AccountChargeTypeID"));
			LoadProperty(LevelIDProperty, dr.GetInt32("LevelID"));
			LoadProperty(AssetIDProperty, dr.GetNullableInt32("AssetID"));
			LoadProperty(DepartmentIDProperty, dr.GetNullableInt32("DepartmentID"));
			LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));

            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));

            LoadProperty(ChargeTypeDescProperty, dr.GetNullableString("ChargeTypeDesc"));
            LoadProperty(AccountActivityIDProperty, dr.GetInt32("AccountActivityID"));
            LoadProperty(ActivityTypeDescProperty, dr.GetString("ActivityTypeDesc"));
            LoadProperty(OrganizationProperty, dr.GetString("Organization"));
            LoadProperty(OrganizationDescProperty, dr.GetString("OrganizationDesc"));
            LoadProperty(OrganizationExProperty, String.Format("{0}[{1}]", dr.GetString("OrganizationDesc"), dr.GetString("Organization")));
            LoadProperty(NumberOfElementsProperty, dr.GetInt32("NumberOfElements"));
            LoadProperty(AssetNumberProperty, dr.GetNullableString("AssetNumber"));
            LoadProperty(DepartmentDescProperty, dr.GetNullableString("DepartmentDesc"));
            LoadProperty(LevelProperty, dr.GetString("Level"));
            // Runs after ChargeID is loaded, because it reads ChargeID back as the key. Every
            // charge mapped here, including each row of a ChargeInfoList, makes its own
            // ChargeElementInfoList.GetInfoList call.
            LoadProperty(ChargeElementInfoListProperty, ChargeElementInfoList.GetInfoList(ReadProperty(ChargeIDProperty)));
		}

    #endregion //Data Access Methods
    }
}
