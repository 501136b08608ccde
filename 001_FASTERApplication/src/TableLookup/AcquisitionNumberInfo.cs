/*
 * Read-only record of one acquisition number row with its bid number, organization, status and
 * organization description. Values are stored in CSLA managed fields through LoadProperty and read
 * back through GetProperty. The internal reader constructor is how the list class builds each item
 * from a reader already positioned on a row.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;
using System.Security;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class AcquisitionNumberInfo :ReadOnlyBase<AcquisitionNumberInfo>
    {
        #region Properties

        public int AcquisitionID
        {
            get { return GetProperty(AcquisitionIDProperty); }
        }
        private static readonly PropertyInfo<int> AcquisitionIDProperty = RegisterProperty<int>(c => c.AcquisitionID);

        public string AcquisitionNumber
        {
            get { return GetProperty(AcquisitionNumberProperty); }
        }
        private static readonly PropertyInfo<string> AcquisitionNumberProperty = RegisterProperty<string>(c => c.AcquisitionNumber);

        public string BidNumber
        {
            get { return GetProperty(BidNumberProperty); }
        }
        private static readonly PropertyInfo<string> BidNumberProperty = RegisterProperty<string>(c => c.BidNumber);

        public string AcquisitionOrganization
        {
            get { return GetProperty(AcquisitionOrganizationProperty); }
        }
        private static readonly PropertyInfo<string> AcquisitionOrganizationProperty = RegisterProperty<string>(c => c.AcquisitionOrganization);

        public int AcquisitionStatusID
        {
            get { return GetProperty(AcquisitionStatusIDProperty); }
        }
        private static readonly PropertyInfo<int> AcquisitionStatusIDProperty = RegisterProperty<int>(c => c.AcquisitionStatusID);

        public string AcquisitionOrganizationDesc
        {
            get { return GetProperty(AcquisitionOrganizationDescProperty); }
        }
        private static readonly PropertyInfo<string> AcquisitionOrganizationDescProperty = RegisterProperty<string>(c => c.AcquisitionOrganizationDesc); 

        #endregion

        #region Constructor

        private AcquisitionNumberInfo() { }
        /// <summary>
        /// The reader must already be on a valid row, because Fetch reads the current row without
        /// calling Read.
        /// </summary>
        internal AcquisitionNumberInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion
        
        #region PK
        /// <summary>
        /// Uses ReadProperty, which skips the read authorization check that GetProperty applies, so
        /// the identity is available whatever the user's rights.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AcquisitionIDProperty);
        }
        #endregion 
       
        /// <summary>
        /// Maps result columns to properties. BidNumber and OrganizationDesc use the nullable
        /// string read, while the other columns use the plain getters. The OrganizationDesc column
        /// feeds the AcquisitionOrganizationDesc property.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AcquisitionIDProperty, rdr.GetInt32("AcquisitionID"));
            LoadProperty(AcquisitionNumberProperty, rdr.GetString("AcquisitionNumber"));
            LoadProperty(AcquisitionOrganizationProperty,rdr.GetString("AcquisitionOrganization"));
            LoadProperty(BidNumberProperty, rdr.GetNullableString("BidNumber"));
            LoadProperty(AcquisitionStatusIDProperty, rdr.GetInt32("AcquisitionStatusID"));
            LoadProperty(AcquisitionOrganizationDescProperty, rdr.GetNullableString("OrganizationDesc"));
        }
     }
}
