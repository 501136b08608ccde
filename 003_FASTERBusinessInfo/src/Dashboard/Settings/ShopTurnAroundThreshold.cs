/*
 * Carries three decimal threshold values, one per numbered time frame, which a caller sets
 * directly through the public setters.
 */
using System;
using Csla;

namespace FASTER.BusinessInfo.Dashboard.Settings
{
    public class ShopTurnAroundThreshold : ReadOnlyBase<ShopTurnAroundThreshold>
    {
        #region Properties

        /// <summary>
        /// Each setter uses LoadProperty, so values are stored as given without validation, and a
        /// threshold never assigned reads as 0.
        /// </summary>
        private static readonly PropertyInfo<Decimal> ThresholdForTimeFrame1Property = RegisterProperty<Decimal>(c => c.ThresholdForTimeFrame1);
        public Decimal ThresholdForTimeFrame1
        {
            get { return GetProperty(ThresholdForTimeFrame1Property); }
            set { LoadProperty(ThresholdForTimeFrame1Property, value); }
        }

        private static readonly PropertyInfo<Decimal> ThresholdForTimeFrame2Property = RegisterProperty<Decimal>(c => c.ThresholdForTimeFrame2);
        public Decimal ThresholdForTimeFrame2
        {
            get { return GetProperty(ThresholdForTimeFrame2Property); }
            set { LoadProperty(ThresholdForTimeFrame2Property, value); }
        }

        private static readonly PropertyInfo<Decimal> ThresholdForTimeFrame3Property = RegisterProperty<Decimal>(c => c.ThresholdForTimeFrame3);
        public Decimal ThresholdForTimeFrame3
        {
            get { return GetProperty(ThresholdForTimeFrame3Property); }
            set { LoadProperty(ThresholdForTimeFrame3Property, value); }
        }
        #endregion

        /// <summary>
        /// Public, so callers can build an instance and fill the three thresholds themselves.
        /// </summary>
        public ShopTurnAroundThreshold() { }
    }
}
