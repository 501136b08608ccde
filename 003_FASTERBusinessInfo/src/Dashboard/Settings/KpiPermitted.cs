/*
 * Holds one KPI that may be placed on the dashboard, with its description, size limits and rank.
 * It is a plain serializable object that its caller creates and fills through the public setters.
 */
using System;
using Csla;

namespace FASTER.BusinessInfo.Dashboard.Settings
{
    [Serializable()]
    public class KpiPermitted : ReadOnlyBase<KpiPermitted>
    {
        #region Properties

        /// <summary>
        /// Every setter here calls LoadProperty, which stores the value directly, without the
        /// authorization and rule checks that CSLA ties to setting a property.
        /// </summary>
        private static readonly PropertyInfo<Int32> KpiIDProperty = RegisterProperty<Int32>(c => c.KpiID);
        public Int32 KpiID
        {
            get { return GetProperty(KpiIDProperty); }
            set { LoadProperty(KpiIDProperty, value); }
        }

        private static readonly PropertyInfo<String> KpiDescProperty = RegisterProperty<String>(c => c.KpiDesc);
        public String KpiDesc
        {
            get { return GetProperty(KpiDescProperty); }
            set { LoadProperty(KpiDescProperty, value); }
        }

        /// <summary>
        /// The four size properties are independent values; nothing here enforces that a minimum
        /// stays at or below its maximum.
        /// </summary>
        private static readonly PropertyInfo<Int32> MinHeightProperty = RegisterProperty<Int32>(c => c.MinHeight);
        public Int32 MinHeight
        {
            get { return GetProperty(MinHeightProperty); }
            set { LoadProperty(MinHeightProperty, value); }
        }

        private static readonly PropertyInfo<Int32> MinWidthProperty = RegisterProperty<Int32>(c => c.MinWidth);
        public Int32 MinWidth
        {
            get { return GetProperty(MinWidthProperty); }
            set { LoadProperty(MinWidthProperty, value); }
        }

        private static readonly PropertyInfo<Int32> MaxHeightProperty = RegisterProperty<Int32>(c => c.MaxHeight);
        public Int32 MaxHeight
        {
            get { return GetProperty(MaxHeightProperty); }
            set { LoadProperty(MaxHeightProperty, value); }
        }

        private static readonly PropertyInfo<Int32> MaxWidthProperty = RegisterProperty<Int32>(c => c.MaxWidth);
        public Int32 MaxWidth
        {
            get { return GetProperty(MaxWidthProperty); }
            set { LoadProperty(MaxWidthProperty, value); }
        }

        /// <summary>
        /// Rank is stored as given; no ordering or uniqueness is checked across instances.
        /// </summary>
        private static readonly PropertyInfo<Int32> RankProperty = RegisterProperty<Int32>(c => c.Rank);
        public Int32 Rank
        {
            get { return GetProperty(RankProperty); }
            set { LoadProperty(RankProperty, value); }
        }
        #endregion

        /// <summary>
        /// Public, unlike the factory-only info classes, so callers can create an empty instance
        /// and assign each property themselves.
        /// </summary>
        public KpiPermitted() { }
    }
}
