/*
 * Loads a single warranty claim as a read-only CSLA object. GetInfo checks CanGetObject and then
 * asks Csla.DataPortal to fetch by claim ID. DataPortal_Fetch runs the Asset.WarrantyClaimGet
 * stored procedure for that ID and hands the first row to Fetch. The list class can also build an
 * instance straight from an open reader through the internal constructor, which also calls Fetch.
 * Fetch copies each column into a registered property; several display strings are built there
 * from two columns, and date properties are converted to local time only when they are read.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using System.Security.Principal;
using System.Web.UI;
using FASTER.Application.Common;
using Csla;

namespace FASTER.BusinessInfo.Asset
{
	#region WarrantyClaimInfo

	/// <summary>
	/// Represents a WarrantyClaim record stored in the database.
	/// </summary>
	[Serializable()]
	public class WarrantyClaimInfo : ReadOnlyBase<WarrantyClaimInfo>
	{
		#region Properties
		/// <summary>
		/// Each value is registered once per type with RegisterProperty and has a getter only.
		/// Fetch is the sole place that sets values, through LoadProperty, so an instance does not
		/// change after it is loaded.
		/// </summary>
		private static readonly PropertyInfo<int> WarrantyClaimIDProperty = RegisterProperty<int>(c => c.WarrantyClaimID);
		/// <summary>
		/// [Read Only] WarrantyClaim Properties
		/// </summary>
		public int WarrantyClaimID
		{
			get { return GetProperty(WarrantyClaimIDProperty); }
		}

		private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
		public int AssetID
		{
			get { return GetProperty(AssetIDProperty); }
		}

		private static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);
		public int DocumentID
		{
			get { return GetProperty(DocumentIDProperty); }
		}

		private static readonly PropertyInfo<int> AssetWarrantyCategoryIDProperty = RegisterProperty<int>(c => c.AssetWarrantyCategoryID);
		public int AssetWarrantyCategoryID
		{
			get { return GetProperty(AssetWarrantyCategoryIDProperty); }
		}

		private static readonly PropertyInfo<int> AssetWarrantyTypeIDProperty = RegisterProperty<int>(c => c.AssetWarrantyTypeID);
		public int AssetWarrantyTypeID
		{
			get { return GetProperty(AssetWarrantyTypeIDProperty); }
		}

		private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(c => c.VendorID);
		public int VendorID
		{
			get { return GetProperty(VendorIDProperty); }
		}

		private static readonly PropertyInfo<string> VendorWarrantyClaimNumberProperty = RegisterProperty<string>(c => c.VendorWarrantyClaimNumber);
		public string VendorWarrantyClaimNumber
		{
			get { return GetProperty(VendorWarrantyClaimNumberProperty); }
		}

		private static readonly PropertyInfo<decimal> ClaimCostProperty = RegisterProperty<decimal>(c => c.ClaimCost);
		public decimal ClaimCost
		{
			get { return GetProperty(ClaimCostProperty); }
		}

		private static readonly PropertyInfo<DateTime> SubmittedDateProperty = RegisterProperty<DateTime>(c => c.SubmittedDate);
		public DateTime SubmittedDate
		{
			// The stored value stays exactly as read from the row; Function.ToLocalTime is applied
			// on every get, so each read converts again rather than caching a converted value.
			get { return Function.ToLocalTime(GetProperty(SubmittedDateProperty)); }
		}

		/// <summary>
		/// Nullable because Fetch reads it with GetNullableDecimal. A claim with no recovery yet
		/// can therefore report null here instead of zero.
		/// </summary>
		private static readonly PropertyInfo<decimal?> RecoveredCostProperty = RegisterProperty<decimal?>(c => c.RecoveredCost);
		public decimal? RecoveredCost
		{
			get { return GetProperty(RecoveredCostProperty); }
		}

		private static readonly PropertyInfo<DateTime?> RecoveredDateProperty = RegisterProperty<DateTime?>(c => c.RecoveredDate);
		public DateTime? RecoveredDate
		{
			// Goes through the same Function.ToLocalTime call as the non-nullable dates, but with
			// the DateTime? value read by GetNullableDateTime.
			get { return Function.ToLocalTime(GetProperty(RecoveredDateProperty)); }
		}

		private static readonly PropertyInfo<int> ClaimStatusIDProperty = RegisterProperty<int>(c => c.ClaimStatusID);
		public int ClaimStatusID
		{
			get { return GetProperty(ClaimStatusIDProperty); }
		}

		private static readonly PropertyInfo<string> ClaimDescProperty = RegisterProperty<string>(c => c.ClaimDesc);
		public string ClaimDesc
		{
			get { return GetProperty(ClaimDescProperty); }
		}

		private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
		public int CreatedUserID
		{
			get { return GetProperty(CreatedUserIDProperty); }
		}

		private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
		public int ModifiedUserID
		{
			get { return GetProperty(ModifiedUserIDProperty); }
		}

		private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
		public DateTime CreatedDate
		{
			get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
		}

		private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
		public DateTime ModifiedDate
		{
			get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
		}

		private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
		public string AssetNumber
		{
			get { return GetProperty(AssetNumberProperty); }
		}

		private static readonly PropertyInfo<string> AssetOrganizationProperty = RegisterProperty<string>(c => c.AssetOrganization);
		public string AssetOrganization
		{
			get { return GetProperty(AssetOrganizationProperty); }
		}

		/// <summary>
		/// Not a column of its own: Fetch builds it as "OrganizationDesc [AssetOrganization]".
		/// </summary>
		private static readonly PropertyInfo<string> OrganizationExProperty = RegisterProperty<string>(c => c.OrganizationEx);
		public string OrganizationEx
		{
			get { return GetProperty(OrganizationExProperty); }
		}

		/// <summary>
		/// Built by Fetch from VendorName and VendorCode in the same "name [code]" form as
		/// OrganizationEx.
		/// </summary>
		private static readonly PropertyInfo<string> VendorExProperty = RegisterProperty<string>(c => c.VendorEx);
		public string VendorEx
		{
			get { return GetProperty(VendorExProperty); }
		}

		private static readonly PropertyInfo<string> ClaimStatusProperty = RegisterProperty<string>(c => c.ClaimStatus);
		public string ClaimStatus
		{
			get { return GetProperty(ClaimStatusProperty); }
		}

		private static readonly PropertyInfo<string> AssetWarrantyTypeProperty = RegisterProperty<string>(c => c.AssetWarrantyType);
		public string AssetWarrantyType
		{
			get { return GetProperty(AssetWarrantyTypeProperty); }
		}

		private static readonly PropertyInfo<string> AssetWarrantyCategoryProperty = RegisterProperty<string>(c => c.AssetWarrantyCategory);
		public string AssetWarrantyCategory
		{
			get { return GetProperty(AssetWarrantyCategoryProperty); }
		}

        private static readonly PropertyInfo<string> AssetStatusProperty = RegisterProperty<string>(c => c.AssetStatus);
        public string AssetStatus
        {
            get { return GetProperty(AssetStatusProperty); }
        }


        /// <summary>
        /// Gives the base class the claim ID as this object's identity value. This is read with
        /// ReadProperty, the raw loader accessor, rather than with GetProperty.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(WarrantyClaimIDProperty);
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Parameterless and private so that Csla.DataPortal can create the instance before it
        /// calls DataPortal_Fetch.
        /// </summary>
        private WarrantyClaimInfo() {}
        /// <summary>
        /// Used when a caller already has a reader positioned on a row, as WarrantyClaimInfoList
        /// does for each row it reads. This path skips the stored procedure call in
        /// DataPortal_Fetch.
        /// </summary>
        internal WarrantyClaimInfo(NullableDataReader dr) { Fetch(dr); }
		#endregion

		#region Security

		/// <summary>
		/// Determines whether this instance can get object.
		/// </summary>
		/// <returns><c>true</c> if this instance can get object; otherwise, <c>false</c>.</returns>
		public static bool CanGetObject()
		{
            // This is the gate that GetInfo checks before fetching. As written it returns true in
            // every case, so the SecurityException branch in GetInfo is not reached.
            return true;
		}

		#endregion

		#region Factory Methods

        /// <summary>
        /// Gets a WarrantyClaim info.
        /// </summary>
        /// <param name="warrantyClaimID">WarrantyClaim Identity value</param>
        /// <returns>a WarrantyClaim info object</returns>
        public static WarrantyClaimInfo GetInfo(int warrantyClaimID)
        {
            // ExceptionResources.ObjectViewNotAllowed is formatted with the type name to build the
            // message for a refused view.
            if (!CanGetObject()) throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "WarrantyClaimInfo"));
            // The data portal creates the object and passes warrantyClaimID to the matching
            // DataPortal_Fetch(int) overload as its criteria.
            return Csla.DataPortal.Fetch<WarrantyClaimInfo>(warrantyClaimID);
        }

        #endregion

        #region Data Access
        /// <summary>
        /// Called by the data portal with the ID given to GetInfo. The nested using blocks dispose
        /// the reader, then the command, then the connection manager, even if Fetch throws.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_WarrantyClaimID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read. If the procedure returns no row for the ID,
                        // a DataPortalException is thrown, so GetInfo never returns an empty
                        // object.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.WarrantyClaimInfoGet, this);
                    }
                }
            }

        }

        /// <summary>
        /// Shared by both creation paths. It expects the reader to be positioned on a row that has
        /// every column named below.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            // Load Info Object
            LoadProperty(WarrantyClaimIDProperty, dr.GetInt32("WarrantyClaimID"));
            LoadProperty(AssetIDProperty, dr.GetInt32("AssetID"));
            LoadProperty(DocumentIDProperty, dr.GetInt32("DocumentID"));
            LoadProperty(AssetWarrantyCategoryIDProperty, dr.GetInt32("AssetWarrantyCategoryID"));
            LoadProperty(AssetWarrantyTypeIDProperty, dr.GetInt32("AssetWarrantyTypeID"));
            LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            // VendorWarrantyClaimNumber, ClaimDesc, RecoveredCost and RecoveredDate go through the
            // GetNullable readers. Every other column uses the plain readers.
            LoadProperty(VendorWarrantyClaimNumberProperty, dr.GetNullableString("VendorWarrantyClaimNumber"));
            LoadProperty(ClaimCostProperty, dr.GetDecimal("ClaimCost"));
            LoadProperty(SubmittedDateProperty, dr.GetDateTime("SubmittedDate"));
            LoadProperty(RecoveredCostProperty, dr.GetNullableDecimal("RecoveredCost"));
            LoadProperty(RecoveredDateProperty, dr.GetNullableDateTime("RecoveredDate"));
            LoadProperty(ClaimStatusIDProperty, dr.GetInt32("ClaimStatusID"));
            LoadProperty(ClaimDescProperty, dr.GetNullableString("ClaimDesc"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(AssetNumberProperty, dr.GetString("AssetNumber"));
            LoadProperty(AssetOrganizationProperty, dr.GetString("AssetOrganization"));
            // For example, OrganizationDesc "North Yard" and AssetOrganization "NY" give "North
            // Yard [NY]".
            LoadProperty(OrganizationExProperty, String.Format("{0} [{1}]", dr.GetString("OrganizationDesc"), dr.GetString("AssetOrganization")));
            // For example, VendorName "Acme Parts" and VendorCode "AP1" give "Acme Parts [AP1]".
            LoadProperty(VendorExProperty, String.Format("{0} [{1}]", dr.GetString("VendorName"), dr.GetString("VendorCode")));
            LoadProperty(ClaimStatusProperty, dr.GetString("ClaimStatus"));
            LoadProperty(AssetWarrantyTypeProperty, dr.GetString("AssetWarrantyType"));
            LoadProperty(AssetWarrantyCategoryProperty, dr.GetString("AssetWarrantyCategory"));
            LoadProperty(AssetStatusProperty, dr.GetString("AssetStatus"));
        }

        #endregion
    }

    #endregion

}
