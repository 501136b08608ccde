/*
 * Loads a single charge-percent record as a read-only object through the
 * Accounting.ChargePercentGet stored procedure. GetInfo sends the ID to the data portal,
 * DataPortal_Fetch(int) runs in the calling process and maps the first row with Fetch, and the
 * internal reader constructor lets other code map rows from its own reader. Getters either return
 * the loaded values directly or adjust them on read: the percent is scaled, and the dates are
 * converted.
 */
using System;
using System.Data;
using System.Security;
using FASTER.Application.Common;
using Csla;



namespace FASTER.BusinessInfo.Accounting
{
    /// <summary>
    /// Charge Percent Read Only Object.
    /// </summary>
    [Serializable]
    public class ChargePercentInfo : ReadOnlyBase<ChargePercentInfo>
    {
    #region "Attributes"

        /// <summary>
        /// Every property is registered from its expression; Fetch must load each field that its
        /// getter reads.
        /// </summary>
        private static PropertyInfo<int> ChargePercentIDProperty = RegisterProperty<int>(c => c.ChargePercentID);
		private static PropertyInfo<int> ChargeIDProperty = RegisterProperty<int>(c => c.ChargeID);
		private static PropertyInfo<string> CommentProperty = RegisterProperty<string>(c => c.Comment);
        private static PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
        private static PropertyInfo<decimal> PercentOfChargeProperty = RegisterProperty<decimal>(c => c.PercentOfCharge);
        private static PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        private static PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        private static PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        private static PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        private static PropertyInfo<string> ChargeTypeProperty = RegisterProperty<string>(c => c.ChargeType);
        private static PropertyInfo<string> ActivityTypeProperty = RegisterProperty<string>(c => c.ActivityType);
        private static PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);
        private static PropertyInfo<string> OrganizationDescProperty = RegisterProperty<string>(c => c.OrganizationDesc);
        private static PropertyInfo<string> OrganizationExProperty = RegisterProperty<string>(c => c.OrganizationEx);
        private static PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        private static PropertyInfo<string> DepartmentProperty = RegisterProperty<string>(c => c.Department);

    #endregion //Attributes

    #region "Properties"

        public int ChargePercentID
        {
            get { return GetProperty(ChargePercentIDProperty); }
        }
        public int ChargeID
        {
            get { return GetProperty(ChargeIDProperty); }
        }
        public string Comment
        {
            get { return GetProperty(CommentProperty); }
        }
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }
        public decimal PercentOfCharge
        {
            // The stored value is scaled on every read, so a stored 0.25 is returned as 25.
            get { return GetProperty(PercentOfChargeProperty) * 100; }
        }
        public DateTime CreatedDate
        {
            // The stored date is passed through Function.ToLocalTime on each read, and
            // ModifiedDate below works the same way.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }
        public string ChargeType
        {
            get { return GetProperty(ChargeTypeProperty); }
        }
        public string ActivityType
        {
            get { return GetProperty(ActivityTypeProperty); }
        }
        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
        }
        public string OrganizationDesc
        {
            get { return GetProperty(OrganizationDescProperty); }
        }
        public string OrganizationEx
        {
            get { return GetProperty(OrganizationExProperty); }
        }
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }
        public string Department
        {
            get { return GetProperty(DepartmentProperty); }
        }

    #endregion //Properties

    #region "Factory Methods"

        /// <summary>
        /// Private so that single objects come only from GetInfo through the data portal.
        /// </summary>
        private ChargePercentInfo() { /* Require use of factory methods */ }

        /// <summary>
        /// Maps one row from a reader that the caller has already opened and positioned.
        /// </summary>
        internal ChargePercentInfo(NullableDataReader dr)
		{ 
            Fetch(dr);
        }

        /// <summary>
        /// ChargePercentID serves as the identity of the object.
        /// </summary>
        protected override object GetIdValue() 
        { 
            return ReadProperty(ChargePercentIDProperty); 
        }

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// CanGetObject returns true, so the SecurityException branch is never taken as written.
        /// </summary>
        public static ChargePercentInfo GetInfo(int chargePercentID)
        {
            if (!ChargePercentInfo.CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "ChargePercentInfo"));

            return DataPortal.Fetch<ChargePercentInfo>(chargePercentID);
        }

    #endregion //Factory Methods

    #region "Data Access Methods"

        /// <summary>
        /// RunLocal makes the data portal run this fetch in the calling process instead of a remote
        /// portal server.
        /// </summary>
        [RunLocal]
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "Accounting.ChargePercentGet"))
            {
				cmd.Parameters.Add(connectionManager.CreateParameter("@p_ChargePercentID", criteria));

                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    // Only the first row is used, and no row raises DataPortalException with
                    // ExceptionResources.ChargePercentInfoGet.
                    if (dr.Read())
                        Fetch(dr);
                    else
                    {
                        // Throw exception if a single object is not found
                        throw new DataPortalException(ExceptionResources.ChargePercentInfoGet, this);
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
            // ID, percent, flag and audit columns use non-nullable getters, while the descriptive
            // text columns use the nullable ones.
            LoadProperty(ChargePercentIDProperty, dr.GetInt32("ChargePercentID"));
			LoadProperty(ChargeIDProperty, dr.GetInt32("ChargeID"));
			LoadProperty(PercentOfChargeProperty, dr.GetDecimal("PercentOfCharge"));
            LoadProperty(AssetNumberProperty, dr.GetNullableString("AssetNumber"));
            LoadProperty(CommentProperty, dr.GetNullableString("Comment"));
            // Column and property names differ here: DepartmentDesc feeds Department, and
            // ChargeTypeDesc and ActivityTypeDesc below feed ChargeType and ActivityType.
            LoadProperty(DepartmentProperty, dr.GetNullableString("DepartmentDesc"));
			LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));

            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(ChargeTypeProperty, dr.GetNullableString("ChargeTypeDesc"));
            LoadProperty(ActivityTypeProperty, dr.GetNullableString("ActivityTypeDesc"));
            LoadProperty(OrganizationProperty, dr.GetNullableString("Organization"));
            LoadProperty(OrganizationDescProperty, dr.GetNullableString("OrganizationDesc"));
            // Built from the two properties loaded just above, so it must stay after them. The
            // code comes first and the description second, so "F01" and "Finance" give
            // "F01[Finance]", the reverse of ChargeInfo. String.Format treats null arguments as
            // empty, so two null values give "[]".
            LoadProperty(OrganizationExProperty, String.Format("{0}[{1}]", ReadProperty(OrganizationProperty), ReadProperty(OrganizationDescProperty)));
		}

    #endregion //Data Access Methods
    }
}
