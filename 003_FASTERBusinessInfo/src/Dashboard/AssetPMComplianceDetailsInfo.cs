using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Dashboard
{
    /// <summary>
    /// This object contains the AssetPMComplianceDetailsInfo of all Assets matching  parameters.
    /// </summary>
    [Serializable()]
    public class AssetPMComplianceDetailsInfo : ReadOnlyBase<AssetPMComplianceDetailsInfo>
    {
        #region Data Access

        #region Constructor
        /// <summary>
        /// Private so instances come only from the reader constructor.
        /// </summary>
        private AssetPMComplianceDetailsInfo() { }

        /// <summary>
        /// The reader must already be positioned on a row. It is intended to be called once per row
        /// by the owning list.
        /// </summary>
        internal AssetPMComplianceDetailsInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }
        #endregion



        #endregion // Data Access

        #region Properties & Methods
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        /// <summary>
        /// Gets the AssetID value.
        /// </summary>
        /// <value>The AssetID value</value>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }
        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        /// <summary>
        /// Gets the AssetNumber value.
        /// </summary>
        /// <value>The AssetNumber value</value>
        public string AssetNumber
        {
            get { return GetProperty(AssetNumberProperty); }
        }
        private static readonly PropertyInfo<string> OrganizationDescProperty = RegisterProperty<string>(c => c.OrganizationDesc);
        /// <summary>
        /// Gets the OrganizationDesc value.
        /// </summary>
        /// <value>The OrganizationDesc value</value>
        public string OrganizationDesc
        {
            get { return GetProperty(OrganizationDescProperty); }
        }
        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);
        /// <summary>
        /// Gets the Organization value.
        /// </summary>
        /// <value>The Organization value</value>
        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
        }
        /// <summary>
        /// Read as a non-nullable decimal, so the column is expected to be non-NULL in every row.
        /// </summary>
        private static readonly PropertyInfo<decimal> PmCompliancePercentageProperty = RegisterProperty<decimal>(c => c.PmCompliancePercentage);
        /// <summary>
        /// Gets the PmCompliancePercentage value.
        /// </summary>
        /// <value>The PmCompliancePercentage value</value>
        public decimal PmCompliancePercentage
        {
            get { return GetProperty(PmCompliancePercentageProperty); }
        }

        /// <summary>
        /// Column names must match the stored-procedure result. All five are read with non-nullable
        /// getters, so every row must supply each of them.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(AssetNumberProperty, rdr.GetString("AssetNumber"));
            LoadProperty(OrganizationDescProperty, rdr.GetString("OrganizationDesc"));
            LoadProperty(OrganizationProperty, rdr.GetString("Organization"));
            LoadProperty(PmCompliancePercentageProperty, rdr.GetDecimal("PmCompliancePercentage"));
        }
        #endregion // Business Methods

    }
}
