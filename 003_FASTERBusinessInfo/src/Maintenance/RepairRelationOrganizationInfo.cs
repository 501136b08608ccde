/*
 * Holds one organization linked to a repair relation as a read-only CSLA object, built from the
 * current row of a NullableDataReader. RepairRelationOrganizationInfoList creates one per row it
 * reads. The object's identity combines the relation ID with the organization code.
 */
using System;
using Csla;
using FASTER.Application.Common;
using System.Data;


namespace FASTER.BusinessInfo.Maintenance
{
    /// <summary>
    /// RepairRelationOrganization  (Read Only object, created from RepairRelationOrganizationInfoList).
    /// </summary>
    [Serializable()]
    public class RepairRelationOrganizationInfo : ReadOnlyBase<RepairRelationOrganizationInfo>
    {
        #region Business Methods

        /// <summary>
        /// Every getter in this class uses ReadProperty, which in CSLA returns the stored value
        /// without the per-property authorization check that GetProperty performs.
        /// </summary>
        private static readonly PropertyInfo<int> RepairRelationIDProperty = RegisterProperty<int>(c => c.RepairRelationID);
        public int RepairRelationID
        {
            get { return ReadProperty(RepairRelationIDProperty); }
        }

        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);
        public string Organization
        {
            get { return ReadProperty(OrganizationProperty); }
        }

        private static readonly PropertyInfo<string> OrganizationDescProperty = RegisterProperty<string>(c => c.OrganizationDesc);
        public string OrganizationDesc
        {
            get { return ReadProperty(OrganizationDescProperty); }
        }

        #endregion Business Methods

        #region Constructor

        /// <summary>
        /// Kept private so that callers go through the list's factory method instead of creating
        /// empty instances.
        /// </summary>
        private RepairRelationOrganizationInfo() { /* Prevent direct creation */ }

        /// <summary>
        /// Reads the reader's current row, so the caller must have already advanced it with Read.
        /// Being internal, it can only be called from within this assembly, such as by the list's
        /// fetch loop.
        /// </summary>
        internal RepairRelationOrganizationInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Overrides

        protected override object GetIdValue()
        {
            // The relation ID and organization code are joined with a colon, so relation 12 with
            // organization "ND01" gives "12:ND01".
            return string.Format("{0}:{1}", ReadProperty(RepairRelationIDProperty), ReadProperty(OrganizationProperty));
        }

        #endregion

        #region Data Access

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(RepairRelationIDProperty, dr.GetInt32("RepairRelationID"));
            LoadProperty(OrganizationProperty, dr.GetString("Organization"));
            LoadProperty(OrganizationDescProperty, dr.GetString("OrganizationDesc"));
        }

        #endregion Data Access
    }
}
