/*
 * Holds one meter reading taken from a work order import as a CSLA editable object: the meter's
 * code and description, the whole-number reading, and two flags marking the reading as valid or as
 * an override. The class declares no business rules or data portal methods of its own, so values
 * set here go unchecked, and the code that fills or reads the object decides what the two flags
 * mean.
 */
using System;
using Csla;
using Csla.Rules.CommonRules;
using Csla.Rules;
using Csla.Core;
using FASTER.Application.Common;
using FASTER.Business.Maintenance;
using FASTER.Business.Asset;
using FASTER.Business.Helper;
using FASTER.Application.Common.Import;

namespace FASTER.Business.Import
{
    [Serializable]
    public class WorkOrderMasterMeterReading : BusinessBase<WorkOrderMasterMeterReading> 
    {
        #region Business Properties and Methods
        public static readonly PropertyInfo<string> MeterCodeProperty = RegisterProperty<string>(c => c.MeterCode);
        public string MeterCode
        {
            get { return GetProperty(MeterCodeProperty); }
            set { SetProperty(MeterCodeProperty, value); }
        }

        public static readonly PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(c => c.MeterDesc);
        public string MeterDesc
        {
            get { return GetProperty(MeterDescProperty); }
            set { SetProperty(MeterDescProperty, value); }
        }

        /// <summary>
        /// Reading is an int, so a fractional meter value cannot be held; its property info is
        /// private, unlike the two string ones above, so other code reaches it only through
        /// Reading.
        /// </summary>
        private static readonly PropertyInfo<int> ReadingProperty = RegisterProperty<int>(c => c.Reading);
        public int Reading
        {
            get { return GetProperty(ReadingProperty); }
            set { SetProperty(ReadingProperty, value); }
        }

        private static readonly PropertyInfo<Boolean> IsValidReadingProperty = RegisterProperty<Boolean>(c => c.IsValidReading);
        public Boolean IsValidReading
        {
            get { return GetProperty(IsValidReadingProperty); }
            set { SetProperty(IsValidReadingProperty, value); }
        }

        private static readonly PropertyInfo<Boolean> IsOverrideReadingProperty = RegisterProperty<Boolean>(c => c.IsOverrideReading);
        public Boolean IsOverrideReading
        {
            get { return GetProperty(IsOverrideReadingProperty); }
            set { SetProperty(IsOverrideReadingProperty, value); }
        }
        #endregion
    }
}
