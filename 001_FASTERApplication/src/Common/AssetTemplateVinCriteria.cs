/*
 * Carries make, model, year and drive train values as a serializable CSLA criteria object. Each is
 * stored in a managed field registered through a private static PropertyInfo and reached through
 * ReadProperty and LoadProperty. The class sets no rules, so any subset of the four may be filled.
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
    public class AssetTemplateVinCriteria : CriteriaBase<AssetTemplateVinCriteria>
    {
        #region Business Methods

        private static PropertyInfo<string> MakeProperty = RegisterProperty<string>(c => c.Make);
        /// <summary>
        /// 
        /// </summary>
        public string Make
        {
            get { return ReadProperty(MakeProperty); }
            set { LoadProperty(MakeProperty, value); }
        }

        private static PropertyInfo<string> ModelProperty = RegisterProperty<string>(c => c.Model);
        /// <summary>
        /// 
        /// </summary>
        public string Model
        {
            get { return ReadProperty(ModelProperty); }
            set { LoadProperty(ModelProperty, value); }
        }

        /// <summary>
        /// Year is the only nullable value type here, so null, not 0, marks a year the caller did
        /// not supply.
        /// </summary>
        private static PropertyInfo<int?> YearProperty = RegisterProperty<int?>(c => c.Year);
        /// <summary>
        /// 
        /// </summary>
        public int? Year
        {
            get { return ReadProperty(YearProperty); }
            set { LoadProperty(YearProperty, value); }
        }

        private static PropertyInfo<string> DriveTrainProperty = RegisterProperty<string>(c => c.DriveTrain);
        /// <summary>
        /// 
        /// </summary>
        public string DriveTrain
        {
            get { return ReadProperty(DriveTrainProperty); }
            // Strings are kept exactly as given, with no trimming or case change.
            set { LoadProperty(DriveTrainProperty, value); }
        }

        #endregion Business Methods

        #region Factory Methods

        /// <summary>
        /// 
        /// </summary>
        public AssetTemplateVinCriteria()
        { }

        #endregion Factory Methods
    }
}
