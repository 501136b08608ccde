/*
 * Holds the read-only result of a geocode request, carrying either an address or a coordinate
 * pair. GetInfo(string) sends the address to DataPortal_Fetch(string), and GetInfo(decimal,
 * decimal) wraps the coordinates in Criteria for DataPortal_Fetch(Criteria). Each fetch only
 * copies its input into properties and runs no query or lookup. Status and the fields from the
 * other overload therefore keep their defaults: null for strings and zero for decimals.
 */
namespace FASTER.BusinessInfo.Telematics
{
    using System;
    using Csla;
    using FASTER.Application.Common;
    using Csla.Data;

    [Serializable]
    public class GeocodeInfo : ReadOnlyBase<GeocodeInfo>
    {
        /// <summary>
        /// Callers can compare Status with this constant, but nothing in this class assigns Status,
        /// so it stays null here.
        /// </summary>
        public const string StatusOK = "OK";

        public static readonly PropertyInfo<string> StatusProperty = RegisterProperty<string>(c => c.Status);
        public string Status
        {
            get { return GetProperty(StatusProperty); }
            // The private setters use LoadProperty, which writes the field directly without the
            // authorization checks that SetProperty would apply.
            private set { LoadProperty(StatusProperty, value); }
        }

        public static readonly PropertyInfo<string> AddressProperty = RegisterProperty<string>(c => c.Address);
        public string Address
        {
            get { return GetProperty(AddressProperty); }
            private set { LoadProperty(AddressProperty, value); }
        }

        public static readonly PropertyInfo<decimal> LatitudeProperty = RegisterProperty<decimal>(c => c.Latitude);
        public decimal Latitude
        {
            get { return GetProperty(LatitudeProperty); }
            private set { LoadProperty(LatitudeProperty, value); }
        }

        public static readonly PropertyInfo<decimal> LongitudeProperty = RegisterProperty<decimal>(c => c.Longitude);
        public decimal Longitude
        {
            get { return GetProperty(LongitudeProperty); }
            private set { LoadProperty(LongitudeProperty, value); }
        }

        #region constructor
        private GeocodeInfo()
        {
            /* require use of factory method */
        }

        #endregion

        #region factory methods

        public static GeocodeInfo GetInfo(string address)
        {
            // A string argument selects DataPortal_Fetch(string).
            return DataPortal.Fetch<GeocodeInfo>(address);
        }

        public static GeocodeInfo  GetInfo(decimal latitude, decimal longitude)
        {
            // The private Criteria type selects DataPortal_Fetch(Criteria) instead of the string
            // overload.
            return DataPortal.Fetch<GeocodeInfo>(new Criteria(latitude, longitude));
        }

        #endregion

        #region private fetch methods

        [Serializable]
        private class Criteria
        {
            decimal latitude;
            public decimal Latitude { get { return latitude; } }
            decimal longitude;
            public decimal Longitude { get { return longitude; } }

            public Criteria(decimal latitude, decimal longitude)
            {
                this.latitude = latitude;
                this.longitude = longitude;
            }
        }
        private void DataPortal_Fetch(string address)
        {
            // Only Address is set here, so Latitude and Longitude remain 0.
            Address = address;
         }
        private void DataPortal_Fetch(Criteria criteria)
        {
            // Only the coordinates are set here, so Address and Status remain null.
            Latitude = criteria.Latitude;
            Longitude = criteria.Longitude;

        }

        #endregion

        
    }
}
