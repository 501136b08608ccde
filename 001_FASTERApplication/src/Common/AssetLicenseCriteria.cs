/*
 * Wraps a single license string as a serializable CSLA criteria object whose value is fixed at
 * construction.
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
    public class AssetLicenseCriteria : CriteriaBase<AssetLicenseCriteria>
    {
        #region Business Methods

        private static PropertyInfo<string> LicenseProperty = RegisterProperty<string>(c => c.License);
        /// <summary>
        /// 
        /// </summary>
        public string License
        {
            // There is no setter, so the value loaded in the constructor is the only one the
            // object ever holds.
            get { return ReadProperty(LicenseProperty); }
        }

        #endregion Business Methods

        #region Factory Methods

        /// <summary>
        /// 
        /// </summary>
        public AssetLicenseCriteria(string license)
        { 
            LoadProperty(LicenseProperty, license);
        }

        #endregion Factory Methods
    }
}
