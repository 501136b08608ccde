/*
 * Represents one GPS position of an asset, read-only. An instance is built either by GetInfo(int),
 * going through the data portal to DataPortal_Fetch(int) and asset.GpsLocationGet with
 * @p_GpsLocationID, or by GpsLocationInfoList through the internal constructor for each row of its
 * reader. Both routes go through Fetch. Fetch converts the location date to local time once at
 * load and joins asset number and organisation into AssetNumberEx. Identity is tied to
 * GpsLocationID through GetIdValue.
 */
namespace FASTER.BusinessInfo.Telematics
{
    using System;
    using Csla;
    using FASTER.Application.Common;
    using Csla.Data;

    [Serializable]
    public class GpsLocationInfo : ReadOnlyBase<GpsLocationInfo>
    {
        #region get-set

        public static readonly PropertyInfo<int> GpsLocationIDProperty = RegisterProperty<int>(c => c.GpsLocationID);
        public int GpsLocationID
        {
            get { return GetProperty(GpsLocationIDProperty); }
            private set { LoadProperty(GpsLocationIDProperty, value); }
        }

        public static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            private set { LoadProperty(AssetIDProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> LocationDateProperty = RegisterProperty<DateTime>(c => c.LocationDate);
        public DateTime LocationDate
        {
            get { return GetProperty(LocationDateProperty); }
            private set { LoadProperty(LocationDateProperty, value); }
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

        public static readonly PropertyInfo<string> AssetNumberExProperty = RegisterProperty<string>(c => c.AssetNumberEx);
        public string AssetNumberEx
        {
            get { return GetProperty(AssetNumberExProperty); }
            private set { LoadProperty(AssetNumberExProperty, value); }
        }

        public static readonly PropertyInfo<int> IgnitionStatusIDProperty = RegisterProperty<int>(c => c.IgnitionStatusID);
        public int IgnitionStatusID
        {
            get { return GetProperty(IgnitionStatusIDProperty); }
            // Unlike the other properties this setter is public, and it writes through
            // LoadProperty, which skips authorization checks.
            set { LoadProperty(IgnitionStatusIDProperty, value); }
        }
        #endregion

        #region constructor

        private GpsLocationInfo()
        {
            /* require use of factory method */
        }

        /// <summary>
        /// Used by GpsLocationInfoList once per row, so the reader must already be positioned by
        /// the caller's Read.
        /// </summary>
        internal GpsLocationInfo(SafeDataReader reader)
        {
            Fetch(reader);
        }

        #endregion

        #region IIdentity implementation

        protected override object GetIdValue()
        {
            // CSLA uses this value as the object's identity, so two instances loaded for the same
            // GpsLocationID are treated as the same object.
            return ReadProperty(GpsLocationIDProperty);
        }
        
        #endregion

        #region factory methods

        /// <summary>
        /// Determines whether the user can retrieve a GpsLocationInfo.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static GpsLocationInfo GetInfo(int gpsLocationID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException("User is not allowed to view a GpsLocationInfo");
            // The int criteria selects DataPortal_Fetch(int); the same stored procedure is reused
            // by the list with other parameters.
            return DataPortal.Fetch<GpsLocationInfo>(gpsLocationID);       
        }

        #endregion

        #region private fetch methods
        
        private void DataPortal_Fetch(int criteria)
        {
            using (var connection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = connection.CreateCommand(System.Data.CommandType.StoredProcedure, "asset.GpsLocationGet"))
                {
                    command.Parameters.Add(connection.CreateParameter("@p_GpsLocationID", criteria));

                    // The CSLA SafeDataReader returns default values such as 0, an empty string or
                    // DateTime.MinValue for null columns instead of throwing.
                    using (var reader = new SafeDataReader(command.ExecuteReader(true)))
                    {
                        // Only the first row is loaded; no row raises DataPortalException with a
                        // fixed message.
                        if (reader.Read())
                        {
                            Fetch(reader);
                        }
                        else
                        {
                            throw new DataPortalException("GPS Location Info could not be retrieved.", this);
                        }
                    }
                }
            }
        }

        private void Fetch(SafeDataReader reader)
        {
            LoadProperty(GpsLocationIDProperty, reader.GetInt32("GpsLocationID"));
            LoadProperty(AssetIDProperty, reader.GetInt32("AssetID"));
            // The local-time conversion happens once here, so LocationDate already holds the
            // converted value when read.
            LoadProperty(LocationDateProperty, Function.ToLocalTime(reader.GetDateTime("LocationDate")));
            LoadProperty(LatitudeProperty, reader.GetDecimal("Latitude"));
            LoadProperty(LongitudeProperty, reader.GetDecimal("Longitude"));
            // Joins the two columns into one display value; for example AssetNumber "A100" and
            // AssetOrganization "North" give "A100 [North]", and null columns become empty
            // strings, giving " []".
            LoadProperty(AssetNumberExProperty, string.Format("{0} [{1}]", reader.GetString("AssetNumber"), reader.GetString("AssetOrganization")));
            LoadProperty(IgnitionStatusIDProperty, reader.GetInt32("IgnitionStatusID"));
        }
        
        #endregion
    }
}
