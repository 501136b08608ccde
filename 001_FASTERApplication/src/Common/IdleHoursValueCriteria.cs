/*
 * Carries an asset ID plus an optional month, year and year-only flag as a serializable CSLA
 * criteria object, all set at once by the constructor.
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
    public class IdleHoursValueCriteria : CriteriaBase<IdleHoursValueCriteria>
    {
        #region Business Methods
        /// <summary>
        /// These PropertyInfo fields are public and readonly; AssetID alone is non-nullable, so it
        /// always holds a number, 0 if never given.
        /// </summary>
        public static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        public static readonly PropertyInfo<int?> YearProperty = RegisterProperty<int?>(c => c.Year);
        public static readonly PropertyInfo<int?> MonthProperty = RegisterProperty<int?>(c => c.Month);
        public static readonly PropertyInfo<bool?> OnlyYearProperty = RegisterProperty<bool?>(c => c.OnlyYear);
        #endregion Business Methods

        #region Properties
        public int AssetID
        {
            get { return ReadProperty(AssetIDProperty); }
            set { LoadProperty(AssetIDProperty, value); }
        }

        public int? Year
        {
            get { return ReadProperty(YearProperty); }
            set { LoadProperty(YearProperty, value); }
        }

        public int? Month
        {
            get { return ReadProperty(MonthProperty); }
            set { LoadProperty(MonthProperty, value); }
        }

        public bool? OnlyYear
        {
            get { return ReadProperty(OnlyYearProperty); }
            set { LoadProperty(OnlyYearProperty, value); }
        }
        #endregion
        #region Factory Methods

        /// <summary>
        /// 
        /// </summary>
        public IdleHoursValueCriteria(int assetID, int? month, int? year, bool? onlyYear)
        {
            // The constructor takes month before year, the reverse of the property order, so a
            // call (id, 3, 7, null) sets Month to 3 and Year to 7; it assigns through the public
            // setters, which load the managed fields directly.
            AssetID = assetID;
            Month = month;
            Year = year;
            OnlyYear = onlyYear;
        }

        #endregion Factory Methods
    }
}
