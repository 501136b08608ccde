/*
 * Serializable CSLA criteria object that carries the arguments of a fuel road tax info lookup: a
 * pump ID, a fuel ID, a flag for obsolete rows, and an effective date range. The constructor sets
 * every value once through LoadProperty, and the setters are private, so the object cannot change
 * after it is built. Because it is serializable, it can pass through the CSLA data portal to the
 * code that does the fetch.
 */
using System;
using Csla;


namespace FASTER.Application.Common
{
    [Serializable()]
    public class FuelRoadTaxInfoCriteria : CriteriaBase<FuelRoadTaxInfoCriteria>
    {
        public static readonly PropertyInfo<int> VendorFuelSitePumpIDProperty = RegisterProperty<int>(c => c.VendorFuelSitePumpID);
        public int VendorFuelSitePumpID
        {
            get { return ReadProperty(VendorFuelSitePumpIDProperty); }
            private set { LoadProperty(VendorFuelSitePumpIDProperty, value); }
        }
        
        public static readonly PropertyInfo<int> FuelIDProperty = RegisterProperty<int>(c => c.FuelID);
        public int FuelID
        {
            get { return ReadProperty(FuelIDProperty); }
            private set { LoadProperty(FuelIDProperty, value); }
        }

        public static readonly PropertyInfo<bool> IncludeObsoleteProperty = RegisterProperty<bool>(c => c.IncludeObsolete);
        public bool IncludeObsolete
        {
            get { return ReadProperty(IncludeObsoleteProperty); }
            private set { LoadProperty(IncludeObsoleteProperty, value); }
        }

        /// <summary>
        /// This is nullable, so a caller can leave either end of the date range unset.
        /// </summary>
        public static readonly PropertyInfo<DateTime?> EffectiveStartDateTimeProperty = RegisterProperty<DateTime?>(c => c.EffectiveStartDateTime);
        public DateTime? EffectiveStartDateTime
        {
            get { return ReadProperty(EffectiveStartDateTimeProperty); }
            private set { LoadProperty(EffectiveStartDateTimeProperty, value); }
        }

        public static readonly PropertyInfo<DateTime?> EffectiveEndDateTimeProperty = RegisterProperty<DateTime?>(c => c.EffectiveEndDateTime);
        public DateTime? EffectiveEndDateTime
        {
            get { return ReadProperty(EffectiveEndDateTimeProperty); }
            private set { LoadProperty(EffectiveEndDateTimeProperty, value); }
        }

        /// <summary>
        /// The argument order differs from the property order: the two dates come last, with start
        /// before end. The order of the assignments below has no effect.
        /// </summary>
        public FuelRoadTaxInfoCriteria(int vendorFuelSitePumpID, int fuelID, bool includeObsolete , DateTime? effectiveStartDateTime, DateTime? effectiveEndDateTime)
        {
            VendorFuelSitePumpID = vendorFuelSitePumpID;
            FuelID = fuelID;
            EffectiveEndDateTime = effectiveEndDateTime;
            EffectiveStartDateTime = effectiveStartDateTime;
            IncludeObsolete = includeObsolete;
        }
    }
}
