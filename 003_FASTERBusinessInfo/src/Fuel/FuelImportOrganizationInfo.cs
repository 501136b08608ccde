/*
 * Represents one organization code attached to a fuel import configuration as a read-only CSLA
 * object. It has no factory of its own: FuelImportOrganizationInfoList creates one instance per
 * reader row through the internal constructor. The constructor's Fetch copies the configuration id
 * and the organization string from that row.
 */
using System;
using System.Data;
using System.Linq.Expressions;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Fuel
{
    [Serializable]
    public class FuelImportOrganizationInfo : ReadOnlyBase<FuelImportOrganizationInfo>
    {
        #region Properties

        /// <summary>
        /// Registered the same way as the other properties and set only by Fetch.
        /// </summary>
        private static PropertyInfo<int> FuelImportConfigurationIDProperty =
            RegisterProperty<int>((Expression<Func<FuelImportOrganizationInfo, object>>)(c => c.FuelImportConfigurationID));
        public int FuelImportConfigurationID
        {
            get { return GetProperty(FuelImportConfigurationIDProperty); }
        }

        private static readonly PropertyInfo<string> OrganizationProperty =
            RegisterProperty<string>((Expression<Func<FuelImportOrganizationInfo, object>>)(c => c.Organization));
        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
        }

        #endregion Properties

        #region Business Rules

        /// <summary>
        /// Registers a Required rule and a three-character MaxLength rule on Organization. The base
        /// call runs first so that any rules the base class adds are kept.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(OrganizationProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(OrganizationProperty, 3));
        }

        #endregion Business Rules

        #region Constructors

        private FuelImportOrganizationInfo()
        { }

        internal FuelImportOrganizationInfo(SafeDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion Constructors

        #region Object Authorization

        /// <summary>
        /// Returns whether the current user holds FuelManage. Building an instance from a reader
        /// does not consult it.
        /// </summary>
        public static bool CanGetObject()
        {
            return FuelPermission.Check(FuelPerm.FuelManage);
        }

        #endregion Object Authorization

        #region Data Access

        private void Fetch(SafeDataReader rdr)
        {
            // SafeDataReader turns a null Organization column into an empty string and a null id
            // into 0.
            LoadProperty(FuelImportConfigurationIDProperty, rdr.GetInt32("FuelImportConfigurationID"));
            LoadProperty(OrganizationProperty, rdr.GetString("Organization"));
        }

        #endregion Data Access
    }
}
