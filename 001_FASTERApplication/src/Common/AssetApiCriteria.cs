/*
 * Bundles the lookup values for an asset API request into a serializable CSLA criteria object:
 * text identifiers, a user ID, a status list string, three usage flags, a usage code and a
 * validation mode. Each value sits in a managed field registered through a private static
 * PropertyInfo, so only this class can refer to those fields, and every accessor uses ReadProperty
 * and LoadProperty. Only the validation mode registers an explicit default value.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Csla;
using Csla.Core;
using Csla.Rules;

namespace FASTER.Application.Common
{
    /// <summary>
    /// 
    /// </summary>
    [Serializable()]
    public class AssetApiCriteria : CriteriaBase<AssetApiCriteria>
    {
        #region Business Methods

        /// <summary>
        /// Because the PropertyInfo fields are private, code outside the class reaches the values
        /// only through the public properties.
        /// </summary>
        private static PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);
        /// <summary>
        /// 
        /// </summary>
        public string AssetNumber
        {
            get { return ReadProperty(AssetNumberProperty); }
            set { LoadProperty(AssetNumberProperty, value); }
        }

        private static PropertyInfo<string> AssetOrganizationProperty = RegisterProperty<string>(c => c.AssetOrganization);
        /// <summary>
        /// 
        /// </summary>
        public string AssetOrganization
        {
            get { return ReadProperty(AssetOrganizationProperty); }
            set { LoadProperty(AssetOrganizationProperty, value); }
        }

        private static PropertyInfo<string> LicenseProperty = RegisterProperty<string>(c => c.License);
        /// <summary>
        /// 
        /// </summary>
        public string License
        {
            get { return ReadProperty(LicenseProperty); }
            set { LoadProperty(LicenseProperty, value); }
        }

        private static PropertyInfo<string> SerialNumberProperty = RegisterProperty<string>(c => c.SerialNumber);
        /// <summary>
        /// 
        /// </summary>
        public string SerialNumber
        {
            get { return ReadProperty(SerialNumberProperty); }
            set { LoadProperty(SerialNumberProperty, value); }
        }

        /// <summary>
        /// UserID is a non-nullable int, so an unset value reads as 0 and cannot be told apart from
        /// a caller passing 0.
        /// </summary>
        private static PropertyInfo<int> UserIDProperty = RegisterProperty<int>(c => c.UserID);
        /// <summary>
        /// 
        /// </summary>
        public int UserID
        {
            get { return ReadProperty(UserIDProperty); }
            set { LoadProperty(UserIDProperty, value); }
        }

        /// <summary>
        /// AssetStatusList holds all statuses in one string rather than a collection; its format is
        /// set by whoever builds and reads it.
        /// </summary>
        private static PropertyInfo<string> AssetStatusListProperty = RegisterProperty<string>(c => c.AssetStatusList);
        /// <summary>
        /// 
        /// </summary>
        public string AssetStatusList
        {
            get { return ReadProperty(AssetStatusListProperty); }
            set { LoadProperty(AssetStatusListProperty, value); }
        }

        /// <summary>
        /// The three CUUsage flags are independent bools that read as false until set; nothing in
        /// this class makes one depend on another.
        /// </summary>
        private static PropertyInfo<bool> ReturnCUUsageProperty = RegisterProperty<bool>(c => c.ReturnCUUsage);
        /// <summary>
        /// 
        /// </summary>
        public bool ReturnCUUsage
        {
            get { return ReadProperty(ReturnCUUsageProperty); }
            set { LoadProperty(ReturnCUUsageProperty, value); }
        }

        private static PropertyInfo<bool> IncludeCUUsageAssetProperty = RegisterProperty<bool>(c => c.IncludeCUUsageAsset);
        /// <summary>
        /// 
        /// </summary>
        public bool IncludeCUUsageAsset
        {
            get { return ReadProperty(IncludeCUUsageAssetProperty); }
            set { LoadProperty(IncludeCUUsageAssetProperty, value); }
        }

        private static PropertyInfo<bool> HasCUUsagePermissionProperty = RegisterProperty<bool>(c => c.HasCUUsagePermission);
        /// <summary>
        /// 
        /// </summary>
        public bool HasCUUsagePermission
        {
            get { return ReadProperty(HasCUUsagePermissionProperty); }
            set { LoadProperty(HasCUUsagePermissionProperty, value); }
        }

        private static PropertyInfo<string> UsageCodeProperty = RegisterProperty<string>(c => c.UsageCode);
        /// <summary>
        /// 
        /// </summary>
        public string UsageCode
        {
            get { return ReadProperty(UsageCodeProperty); }
            set { LoadProperty(UsageCodeProperty, value); }
        }

        /// <summary>
        /// This registration passes an empty friendly name and NoValidations as the default, so a
        /// criteria object whose ApiValidation is never set reads NoValidations.
        /// </summary>
        private static PropertyInfo<AssetAPIValidations> ApiValidationProperty = RegisterProperty<AssetAPIValidations>(c => c.ApiValidation, string.Empty, AssetAPIValidations.NoValidations);
        /// <summary>
        /// 
        /// </summary>
        public AssetAPIValidations ApiValidation
        {
            get { return ReadProperty(ApiValidationProperty); }
            // Assigning ApiValidation replaces the default outright; LoadProperty stores whatever
            // enum value is given.
            set { LoadProperty(ApiValidationProperty, value); }
        }

        #endregion Business Methods

        #region Factory Methods

        /// <summary>
        /// 
        /// </summary>
        public AssetApiCriteria()
        { }

        #endregion Factory Methods
    }
}
