using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;
using System.Text;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    ///  PartListInfo class.
    /// </summary>
    [Serializable]
    public class PartListInfo : ReadOnlyBase<PartListInfo>
    {
        #region Properties

        private static readonly PropertyInfo<int?> PartListIDProperty = RegisterProperty<int?>(c => c.PartListID);
        /// <summary>
        ///  Gets the PartListID.
        /// </summary>
        /// <value>The PartListID.</value>
        public int? PartListID
        {
            get { return GetProperty(PartListIDProperty); }
        }

        private static readonly PropertyInfo<int?> RelationByIDProperty = RegisterProperty<int?>(c => c.RelationByID);
        /// <summary>
        ///  Gets the RelationByID.
        /// </summary>
        /// <value>The RelationByID.</value>
        public int? RelationByID
        {
            get { return GetProperty(RelationByIDProperty); }
        }

        private static readonly PropertyInfo<int?> RepairGroupComponentIDProperty = RegisterProperty<int?>(c => c.RepairGroupComponentID);
        /// <summary>
        ///  Gets the RepairGroupComponentID.
        /// </summary>
        /// <value>The RepairGroupComponentID.</value>
        public int? RepairGroupComponentID
        {
            get { return GetProperty(RepairGroupComponentIDProperty); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
        /// <summary>
        ///  Gets the IsObsolete.
        /// </summary>
        /// <value>The IsObsolete.</value>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        private static readonly PropertyInfo<string> RepairDescriptionProperty = RegisterProperty<string>(c => c.RepairDescription);
        /// <summary>
        ///  Gets the RepairDescription.
        /// </summary>
        /// <value>The RepairDescription.</value>
        public string RepairDescription
        {
            get { return GetProperty(RepairDescriptionProperty); }
        }

        private static readonly PropertyInfo<string> RelationNameProperty = RegisterProperty<string>(c => c.RelationName);
        /// <summary>
        ///  Gets the RelationName.
        /// </summary>
        /// <value>The RelationName.</value>
        public string RelationName
        {
            get { return GetProperty(RelationNameProperty); }
        }

        private static readonly PropertyInfo<string> AllOrganizationProperty = RegisterProperty<string>(c => c.AllOrganization);
        /// <summary>
        ///  Gets the organizations.
        /// </summary>
        /// <value>The organization</value>
        public string AllOrganization
        {
            get { return GetProperty(AllOrganizationProperty); }
        }

        private static readonly PropertyInfo<int?> MaintShopIDProperty = RegisterProperty<int?>(c => c.MaintShopID);
        /// <summary>
        ///  Gets the MaintShopID.
        /// </summary>
        /// <value>The MaintShopID.</value>
        public int? MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
        }

        private static readonly PropertyInfo<int?> TechnicianIDProperty = RegisterProperty<int?>(c => c.TechnicianID);
        /// <summary>
        ///  Gets the TechnicianID.
        /// </summary>
        /// <value>The TechnicianID.</value>
        public int? TechnicianID
        {
            get { return GetProperty(TechnicianIDProperty); }
        }

        private static readonly PropertyInfo<int> RepairIDProperty = RegisterProperty<int>(c => c.RepairID);
        /// <summary>
        ///  Gets the RepairID.
        /// </summary>
        /// <value>The RepairID.</value>
        public int RepairID
        {
            get { return GetProperty(RepairIDProperty); }
        }

        private static readonly PropertyInfo<int> RepairReasonIDProperty = RegisterProperty<int>(c => c.RepairReasonID);
        /// <summary>
        ///  Gets the RepairReasonID.
        /// </summary>
        /// <value>The RepairReasonID.</value>
        public int RepairReasonID
        {
            get { return GetProperty(RepairReasonIDProperty); }
        }

        private static readonly PropertyInfo<PartListOrganizationInfoList> PartListOrganizationInfoListProperty = RegisterProperty<PartListOrganizationInfoList>(c => c.PartListOrganizationInfoList);
        /// <summary>
        /// Gets the PartListOrganizationInfoList.
        /// </summary>
        /// <value>The PartListOrganizationInfoList.</value>
        public PartListOrganizationInfoList PartListOrganizationInfoList
        {
            get
            {
                // Every read of this property writes an info log entry.
                Logger.Info("property {0} PartListInfo {1}", "PartListOrganizationInfoList", "PartListInfo");
                return GetProperty(PartListOrganizationInfoListProperty);
            }
        }

        private static readonly PropertyInfo<PartListPartInfoList> PartListPartInfoListProperty = RegisterProperty<PartListPartInfoList>(c => c.PartListPartInfoList);
        /// <summary>
        /// Gets the PartListPartInfoList.
        /// </summary>
        /// <value>The PartListPartInfoList.</value>
        public PartListPartInfoList PartListPartInfoList
        {
            get
            {
                // Every read of this property writes an info log entry.
                Logger.Info("property {0} Of {1}", "PartListPartInfoList", "PartListInfo");
                return GetProperty(PartListPartInfoListProperty);
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        private PartListInfo() { } // Prevent direct creation

        /// <summary>
        /// Initializes a new instance of the <see cref="PartListInfo"/> class.
        /// </summary>
        /// <param name="dr">NullableDataReader instance</param>
        /// <param name="userIDForSelectingOrganization">UserID used for fetching associated organizations based on user's role</param>
        internal PartListInfo(NullableDataReader dr, int userIDForSelectingOrganization)
        {
            Fetch(dr, userIDForSelectingOrganization);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PartListInfo"/> class.
        /// </summary>
        /// <param name="dr">NullableDataReader instance</param>
        /// <param name="userIDForSelectingOrganization">UserID used for fetching associated organizations based on user's role</param>
        /// <param name="isFromWOPartList">If open from wo parts, IsFromWOPartList is true</param>
        internal PartListInfo(NullableDataReader dr, int userIDForSelectingOrganization,bool isFromWOPartList)
        {
            // This overload also loads the repair fields and the part lines. GetInfo never reaches
            // it; it is used only by callers that construct the object from their own reader.
            Fetch(dr, userIDForSelectingOrganization,isFromWOPartList);
        }
        #endregion

        #region Factory Methods

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Loads the PartListInfo by partListID
        /// </summary>
        /// <param name="partListID">The partListID</param>
        /// <param name="userIDForSelectingOrganization">UserID used for fetching associated organizations based on user's role</param>
        /// <returns>A reference to the fetched <see cref="PartListInfo"/> object.</returns>
        public static PartListInfo GetInfo(int partListID, int userIDForSelectingOrganization)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartListInfo"));

            // The Criteria constructor takes the user id first and the part list id second, the
            // reverse of this method's parameters.
            return DataPortal.Fetch<PartListInfo>(new Criteria(userIDForSelectingOrganization, partListID));
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="PartListInfo"/> object from the given <see cref="NullableDataReader"/>.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to read from.</param>
        /// <param name="userIDForSelectingOrganization">UserID used for fetching associated organizations based on user's role</param>
        /// <param name="isFromWOPartList">If open from wo parts, IsFromWOPartList is true</param>
        private void Fetch(NullableDataReader rdr, int userIDForSelectingOrganization, bool isFromWOPartList)
        {
            // The base fields are loaded first, so RepairDescription is already set to
            // "Group/Component" when it is overwritten below.
            Fetch(rdr, userIDForSelectingOrganization);

            if (isFromWOPartList)
            {
                LoadProperty(RepairIDProperty, rdr.GetInt32("RepairID"));
                LoadProperty(RepairReasonIDProperty, rdr.GetInt32("RepairReasonID"));
                // Null parts become empty segments in the description: Reason "Leak" with no
                // ActionDesc gives "Leak/Hydraulic/Pump/".
                LoadProperty(RepairDescriptionProperty, string.Format("{0}/{1}/{2}/{3}", rdr.GetNullableString("Reason"), rdr.GetNullableString("GroupDesc"), rdr.GetNullableString("ComponentDesc"), rdr.GetNullableString("ActionDesc")));
                LoadProperty(MaintShopIDProperty, rdr.GetNullableInt32("MaintShopID"));
                LoadProperty(TechnicianIDProperty, rdr.GetNullableInt32("TechnicianID"));
            }

            // Part lines are loaded only on this path, so an object from GetInfo has a null
            // PartListPartInfoList.
            if (ReadProperty(PartListIDProperty) != null)
            {
                LoadProperty(PartListPartInfoListProperty, PartListPartInfoList.GetInfoList((int)ReadProperty(PartListIDProperty)));
            }
        }

        /// <summary>
        /// Loads a <see cref="PartListInfo"/> object from the given <see cref="NullableDataReader"/>.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to read from.</param>
        /// <param name="userIDForSelectingOrganization">UserID used for fetching associated organizations based on user's role</param>
        private void Fetch(NullableDataReader rdr, int userIDForSelectingOrganization)
        {
            LoadProperty(PartListIDProperty, rdr.GetNullableInt32("PartListID"));
            LoadProperty(RelationByIDProperty, rdr.GetNullableInt32("RelationByID"));
            LoadProperty(RepairGroupComponentIDProperty, rdr.GetNullableInt32("RepairGroupComponentID"));
            // Convert.ToInt32 turns a null PartListID into 0. That 0 is still used below to fetch
            // organizations.
            int partListID = Convert.ToInt32(ReadProperty(PartListIDProperty));
            // IsObsolete is read only for a row that has a part list; otherwise it stays false.
            if (ReadProperty(PartListIDProperty) != null)
            {
                LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            }
            // On a newly built object RepairDescription is always empty here, so the
            // group/component form is always loaded. With no descriptions it is just "/".
            if (string.IsNullOrEmpty(ReadProperty(RepairDescriptionProperty)))
            {
                LoadProperty(RepairDescriptionProperty, string.Format("{0}/{1}", rdr.GetNullableString("GroupDesc"), rdr.GetNullableString("ComponentDesc")));
            }

            LoadProperty(RelationNameProperty, rdr.GetNullableString("RelationName"));

            // Fetching the organizations runs another data portal call for each PartListInfo that
            // gets built.
            LoadProperty(PartListOrganizationInfoListProperty, PartListOrganizationInfoList.GetInfoList(partListID, userIDForSelectingOrganization));
            StringBuilder allOrganizationStringBuilder = new StringBuilder();
            foreach (var orgnizationInfo in ReadProperty(PartListOrganizationInfoListProperty))
            {
                allOrganizationStringBuilder.Append(string.Format("{0} [{1}], ", orgnizationInfo.OrganizationDesc, orgnizationInfo.Organization));
            }
            // This strips the trailing ", ". For two organizations it gives "North [N1], South
            // [S1]"; with none the string is empty.
            if (allOrganizationStringBuilder.Length > 2)
            {
                allOrganizationStringBuilder.Remove(allOrganizationStringBuilder.Length - 2, 2);
            }
            LoadProperty(AllOrganizationProperty, allOrganizationStringBuilder.ToString());
        }

        /// <summary>
        /// Loads a <see cref="PartListInfo"/> object from the data source.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager cmg = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cmg.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListGet"))
                {
                    cmd.Parameters.Add(cmg.CreateParameter("@p_partListID", criteria.PartListID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used. An empty result throws instead of returning
                        // an empty object.
                        if (dr.Read())
                        {
                            Fetch(dr, criteria.UserID);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.PartListInfoGet, this);
                        }
                    }
                }
            }
        }

        #endregion

        #region Private Class

        [Serializable()]
        private class Criteria
        {
            public int UserID
            {
                get { return _userID; }
            }

            public int PartListID
            {
                get { return _partListID; }
            }

            private readonly int _userID;
            private readonly int _partListID;

            public Criteria(int userID, int partListID)
            {
                _userID = userID;
                _partListID = partListID;
            }
        }

        #endregion
    }
}
