/*
 * One read-only row that links a part list ID to an organization code and its description. It is
 * built from a data reader row through the internal constructor, which calls Fetch to copy three
 * columns into CSLA-registered properties.
 */
using System;

using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class PartListOrganizationInfo : ReadOnlyBase<PartListOrganizationInfo>
    {
        private static readonly PropertyInfo<int> PartListIDProperty = RegisterProperty<int>(c => c.PartListID);

        public int PartListID
        {
            get { return GetProperty(PartListIDProperty); }
        }

        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);

        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
        }

        private static readonly PropertyInfo<string> OrganizationDescProperty = RegisterProperty<string>(c => c.OrganizationDesc);

        public string OrganizationDesc
        {
            get { return GetProperty(OrganizationDescProperty); }
        }


        private PartListOrganizationInfo()
        { }

        /// <summary>
        /// The reader must already be on a row; PartListOrganizationInfoList calls this once for
        /// each row it reads.
        /// </summary>
        internal PartListOrganizationInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(PartListIDProperty, rdr.GetInt32("PartListID"));
            LoadProperty(OrganizationProperty, rdr.GetString("Organization"));
            // Both strings are read with GetString, not the nullable variant that other Info
            // classes use for optional columns.
            LoadProperty(OrganizationDescProperty, rdr.GetString("OrganizationDesc"));
        }
    } 

}
