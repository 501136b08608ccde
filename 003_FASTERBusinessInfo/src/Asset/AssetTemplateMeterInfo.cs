/*
 * Holds a read-only snapshot of one meter row attached to an asset, loaded through the CSLA data
 * portal from the faster.AssetMeterGet and faster.AssetMeterCountByAssetID stored procedures.
 * Three static factories each pass a different criteria value to DataPortal.Fetch, and the data
 * portal runs the DataPortal_Fetch overload whose parameter type matches. A meter ID loads every
 * column through the shared Fetch helper, an asset ID plus meter type ID loads four columns, and
 * an asset ID wrapped in CriteriaNumber loads only the meter count. The internal reader
 * constructor lets AssetTemplateMeterInfoList build one instance per row from a reader it has
 * already advanced. Public members are getters only, so values change only inside the fetch code.
 */
using System;
using System.Security;
using Csla;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Serializable so the data portal can move instances between client and server. ReadOnlyBase
    /// supplies GetProperty, ReadProperty and LoadProperty, and nothing outside this class can set
    /// a property.
    /// </summary>
    [Serializable]
    public class AssetTemplateMeterInfo : ReadOnlyBase<AssetTemplateMeterInfo>
    {
        #region Business Properties and Methods

        /// <summary>
        /// Each PropertyInfo is registered once, statically, against this type. The first string is
        /// the property name the public getter must match, and the second is its friendly display
        /// name. The same pattern repeats for the properties below until the lambda form starts.
        /// </summary>
        private static readonly PropertyInfo<int> AssetMeterIDProperty = RegisterProperty<int>(typeof(AssetTemplateMeterInfo), new PropertyInfo<int>("AssetMeterID", "Asset Meter ID"));

        /// <summary>
        /// Gets the Asset meter ID.
        /// </summary>
        /// <value>The Asset meter ID.</value>
        public int AssetMeterID
        {
            // GetProperty returns whatever the chosen fetch path loaded. A property that the path
            // never loaded keeps its unloaded default.
            get { return GetProperty(AssetMeterIDProperty); }
        }

        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetTemplateMeterInfo), new PropertyInfo<int>("AssetID", "Asset ID"));

        /// <summary>
        /// Gets the asset ID.
        /// </summary>
        /// <value>The asset ID.</value>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        private static readonly PropertyInfo<int> MeterTypeIDProperty = RegisterProperty<int>(typeof(AssetTemplateMeterInfo), new PropertyInfo<int>("MeterTypeID", "MeterTypeID"));

        /// <summary>
        /// Gets the meter type ID.
        /// </summary>
        /// <value>The meter type ID.</value>
        public int MeterTypeID
        {
            get { return GetProperty(MeterTypeIDProperty); }
        }

        /// <summary>
        /// Only the CriteriaNumber fetch behind GetNumberOfAssetMeters loads this value, and that
        /// path loads nothing else.
        /// </summary>
        private static readonly PropertyInfo<int> AssetMeterCountProperty = RegisterProperty<int>(typeof(AssetTemplateMeterInfo), new PropertyInfo<int>("AssetMeterCount", "Asset Meter Count"));

        /// <summary>
        /// Get the total asset meter count.
        /// </summary>
        /// <value>The asset meter count.</value>
        public int AssetMeterCount
        {
            get { return GetProperty(AssetMeterCountProperty); }
        }

        private static readonly PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(typeof(AssetTemplateMeterInfo), new PropertyInfo<string>("MeterDesc", "Meter Description"));

        /// <summary>
        /// Gets the meter description.
        /// </summary>
        /// <value>The meter description.</value>
        public string MeterDesc
        {
            get { return GetProperty(MeterDescProperty); }
        }

        private static readonly PropertyInfo<string> MeterDescExProperty = RegisterProperty<string>(typeof(AssetTemplateMeterInfo), new PropertyInfo<string>("MeterDescEx", "Meter Desc Extended"));

        /// <summary>
        /// Gets the meter desc extended.
        /// </summary>
        /// <value>The meter desc extended.</value>
        public string MeterDescEx
        {
            get { return GetProperty(MeterDescExProperty); }
        }

        /// <summary>
        /// Typed int? and loaded with GetNullableInt32, unlike the plain int readings, so a limit
        /// with no value can be held as null instead of a number.
        /// </summary>
        private static readonly PropertyInfo<int?> MaxLimitProperty = RegisterProperty<int?>(typeof(AssetTemplateMeterInfo), new PropertyInfo<int?>("MaxLimit", "Max Limit"));

        /// <summary>
        /// Gets the max limit.
        /// </summary>
        /// <value>The max limit.</value>
        public int? MaxLimit
        {
            get { return GetProperty(MaxLimitProperty); }
        }

        private static readonly PropertyInfo<int> ActualReadingProperty = RegisterProperty<int>(typeof(AssetTemplateMeterInfo), new PropertyInfo<int>("ActualReading", "Actual Reading"));

        /// <summary>
        /// Gets the Actual Reading.
        /// </summary>
        /// <value>The actual reading.</value>
        public int ActualReading
        {
            get { return GetProperty(ActualReadingProperty); }
        }

        private static readonly PropertyInfo<int> AcquireReadingProperty = RegisterProperty<int>(typeof(AssetTemplateMeterInfo), new PropertyInfo<int>("AcquireReading", "Acquire Reading"));

        /// <summary>
        /// Gets the acquire readings.
        /// </summary>
        /// <value>The acquire reading.</value>
        public int AcquireReading
        {
            get { return GetProperty(AcquireReadingProperty); }
        }

        private static readonly PropertyInfo<int> BeginFYReadingProperty = RegisterProperty<int>(typeof(AssetTemplateMeterInfo), new PropertyInfo<int>("BeginFYReading", "Begin FY Reading"));

        /// <summary>
        /// Gets the meter begin fy reading.
        /// </summary>
        /// <value>The begin fy reading.</value>
        public int BeginFYReading
        {
            get { return GetProperty(BeginFYReadingProperty); }
        }

        private static readonly PropertyInfo<int> DigitProperty = RegisterProperty<int>(typeof(AssetTemplateMeterInfo), new PropertyInfo<int>("Digit", "Digit"));

        /// <summary>
        /// Gets the digit.
        /// </summary>
        /// <value>The digit.</value>
        public int Digit
        {
            get { return GetProperty(DigitProperty); }
        }

        private static readonly PropertyInfo<int> MeterLifeExpectancyProperty = RegisterProperty<int>(typeof(AssetTemplateMeterInfo), new PropertyInfo<int>("MeterLifeExpectancy", "Meter Life Expectancy"));

        /// <summary>
        /// Gets the meter life expectancy.
        /// </summary>
        /// <value>The meter life expectancy.</value>
        public int MeterLifeExpectancy
        {
            get { return GetProperty(MeterLifeExpectancyProperty); }
        }

        private static readonly PropertyInfo<int> MeterOffsetProperty = RegisterProperty<int>(typeof(AssetTemplateMeterInfo), new PropertyInfo<int>("MeterOffset", "Meter Offset"));

        /// <summary>
        /// Gets the meter offset.
        /// </summary>
        /// <value>The meter offset.</value>
        public int MeterOffset
        {
            get { return GetProperty(MeterOffsetProperty); }
        }

        /// <summary>
        /// The three to-date totals are int? and are read with GetNullableInt32 in Fetch, so each
        /// one can be null independently of the others.
        /// </summary>
        private static readonly PropertyInfo<int?> MeterLifeToDateProperty = RegisterProperty<int?>(typeof(AssetTemplateMeterInfo), new PropertyInfo<int?>("MeterLifeToDate", "Meter Life To Date"));

        /// <summary>
        /// Gets the meter life to date.
        /// </summary>
        /// <value>The meter life to date.</value>
        public int? MeterLifeToDate
        {
            get { return GetProperty(MeterLifeToDateProperty); }
        }

        private static readonly PropertyInfo<int?> MeterYearToDateProperty = RegisterProperty<int?>(typeof(AssetTemplateMeterInfo), new PropertyInfo<int?>("MeterYearToDate", "Meter Year To Date"));

        /// <summary>
        /// Gets the meter year to date.
        /// </summary>
        /// <value>The meter year to date.</value>
        public int? MeterYearToDate
        {
            get { return GetProperty(MeterYearToDateProperty); }
        }

        private static readonly PropertyInfo<int?> MeterFleetToDateProperty = RegisterProperty<int?>(typeof(AssetTemplateMeterInfo), new PropertyInfo<int?>("MeterFleetToDate", "Meter Fleet To Date"));

        /// <summary>
        /// Gets the meter fleet to date.
        /// </summary>
        /// <value>The meter fleet to date.</value>
        public int? MeterFleetToDate
        {
            get { return GetProperty(MeterFleetToDateProperty); }
        }

        /// <summary>
        /// From here on, properties are registered with the lambda form, which takes the name from
        /// the referenced property itself and gives no friendly name. A rename of the property
        /// therefore keeps the registration in step.
        /// </summary>
        private static readonly PropertyInfo<bool> IsRequiredWorkOrderProperty = RegisterProperty<bool>(c => c.IsRequiredWorkOrder);
        /// <summary>
        /// Gets the IsRequiredWorkOrder.
        /// </summary>
        /// <value>The IsRequiredWorkOrder.</value>
        public bool IsRequiredWorkOrder
        {
            get { return GetProperty(IsRequiredWorkOrderProperty); }
        }

        private static readonly PropertyInfo<bool> IsRequiredFuelProperty = RegisterProperty<bool>(c => c.IsRequiredFuel);
        /// <summary>
        /// Gets the IsRequiredFuel.
        /// </summary>
        /// <value>The IsRequiredFuel.</value>
        public bool IsRequiredFuel
        {
            get { return GetProperty(IsRequiredFuelProperty); }
        }

        private static readonly PropertyInfo<bool> IsRequiredTelematicsProperty = RegisterProperty<bool>(c => c.IsRequiredTelematics);
        /// <summary>
        /// Gets the IsRequiredTelematics.
        /// </summary>
        /// <value>The IsRequiredTelematics.</value>
        public bool IsRequiredTelematics
        {
            get { return GetProperty(IsRequiredTelematicsProperty); }
        }

        private static readonly PropertyInfo<bool> ValidateOnImportProperty = RegisterProperty<bool>(c => c.ValidateOnImport);
        /// <summary>
        /// Gets the ValidateOnImport.
        /// </summary>
        /// <value>The ValidateOnImport.</value>
        public bool ValidateOnImport
        {
            get { return GetProperty(ValidateOnImportProperty); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Private and parameterless so that callers must go through the static factories. The data
        /// portal uses it to create an empty instance before calling the matching DataPortal_Fetch
        /// overload.
        /// </summary>
        private AssetTemplateMeterInfo()
        { }

        /// <summary>
        /// Initialize Asset Meter values to Read-Only Object
        /// </summary>
        internal AssetTemplateMeterInfo(NullableDataReader dr)
        {
            // The caller must already have called Read on the reader and got true. Fetch reads the
            // current row only and never advances the reader.
            Fetch(dr);
        }
        #endregion

        /// <summary>
        /// The object's identity is the meter ID. Only the GetInfo path and the reader constructor
        /// load it, so objects from Get or GetNumberOfAssetMeters return the unloaded default here.
        /// </summary>
        protected override object GetIdValue()
        { return ReadProperty(AssetMeterIDProperty); }

        #region Data Access

        /// <summary>
        /// Determines whether the object can be retrieved.
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            // Returns true unconditionally, so the SecurityException branch in each factory is not
            // taken. All three factories consult this method first, which makes it the one place
            // that gates them.
            return true;
        }
        /// <summary>
        /// Loads one meter by its meter ID. The plain int criteria routes to DataPortal_Fetch(int),
        /// which fills every column and throws DataPortalException when no row comes back.
        /// </summary>
        public static AssetTemplateMeterInfo GetInfo(int assetMeterID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(
                  ExceptionResources.ObjectViewNotAllowed,
                  "AssetTemplateMeterInfo"));
            return DataPortal.Fetch<AssetTemplateMeterInfo>(assetMeterID);
        }

        /// <summary>
        /// Returns a Asset Meter Info object.
        /// </summary>
        /// <param name="assetID">The asset ID.</param>
        /// <param name="meterTypeID">The meter type ID.</param>
        /// <returns></returns>
        public static AssetTemplateMeterInfo Get(int assetID, int meterTypeID)
        {
            // Looks up a meter by asset and meter type. The result carries only AssetID,
            // MeterTypeID, MaxLimit and ActualReading, and every other property keeps its unloaded
            // default.
            if (!CanGetObject())
                throw new SecurityException(string.Format(
                  ExceptionResources.ObjectViewNotAllowed,
                  "AssetTemplateMeterInfo"));
            // Wrapping both IDs in CriteriaMeterAssetID is what selects the four-column overload.
            // Passing a bare int here would run the meter-ID overload instead.
            return DataPortal.Fetch<AssetTemplateMeterInfo>(new CriteriaMeterAssetID(assetID, meterTypeID));
        }

        /// <summary>
        /// Returns a Asset Meter Info object.
        /// </summary>
        /// <param name="assetID">The asset ID.</param>
        /// <returns></returns>
        public static AssetTemplateMeterInfo GetNumberOfAssetMeters(int assetID)
        {
            // Although this returns an AssetTemplateMeterInfo, only AssetMeterCount is loaded on
            // the result. It holds whatever the first row's AssetMeterCount column contains.
            if (!CanGetObject())
                throw new SecurityException(string.Format(
                    ExceptionResources.ObjectViewNotAllowed,
                    "AssetTemplateMeterInfo"));
            return DataPortal.Fetch<AssetTemplateMeterInfo>(new CriteriaNumber(assetID));
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (var connection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = connection.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterGet"))
                {
                    command.Parameters.Add(connection.CreateParameter("@p_MeterID", criteria));

                    // The nested using blocks dispose the reader, then the command, then the
                    // connection. This happens even when Fetch fails or the exception below is
                    // thrown.
                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Only the first row is read. When the procedure returns no row,
                        // DataPortalException is raised with this object attached, rather than
                        // handing back an empty instance.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.AssetMeterInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Serializable because the data portal may carry criteria across a process boundary. The
        /// type of this class, not its contents, is what picks the matching DataPortal_Fetch
        /// overload.
        /// </summary>
        [Serializable]
        private class CriteriaMeterAssetID
        {
            private readonly int _assetID;
            public int AssetID { get { return _assetID; } }
            private readonly int _meterTypeID;
            public int MeterTypeID { get { return _meterTypeID; } }
            public CriteriaMeterAssetID(int assetID, int meterTypeID)
            {
                _assetID = assetID;
                _meterTypeID = meterTypeID;
            }
        }

        /// <summary>
        /// Sets just four properties from the first row and does not call Fetch. Columns such as
        /// MeterID or Digit are therefore neither read nor needed on this path.
        /// </summary>
        private void DataPortal_Fetch(CriteriaMeterAssetID criteriaMeterAssetID)
        {
            using (var connection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = connection.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterGet"))
                {
                    // Both parameters go to the same procedure that the meter-ID path calls with
                    // @p_MeterID alone.
                    command.Parameters.Add(connection.CreateParameter("@p_AssetID", criteriaMeterAssetID.AssetID));
                    command.Parameters.Add(connection.CreateParameter("@p_MeterTypeID", criteriaMeterAssetID.MeterTypeID));

                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            // Only these four LoadProperty calls run on this path. Adding a
                            // property to the Get result means adding its column read here, not in
                            // Fetch.
                            LoadProperty(AssetIDProperty, dr.GetInt32("AssetID"));
                            LoadProperty(MeterTypeIDProperty, dr.GetInt32("MeterTypeID"));
                            LoadProperty(MaxLimitProperty, dr.GetNullableInt32("MaxLimit"));
                            LoadProperty(ActualReadingProperty, dr.GetInt32("ActualReading"));
                        }
                        else
                            throw new DataPortalException(ExceptionResources.AssetMeterInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// A separate class from the int criteria so the data portal can tell a count request from
        /// a meter-ID request, since both carry a single int.
        /// </summary>
        [Serializable]
        private class CriteriaNumber
        {
            private readonly int _assetID;
            public int AssetID { get { return _assetID; } }
            public CriteriaNumber(int assetID)
            {
                _assetID = assetID;
            }
        }

        /// <summary>
        /// Calls a separate counting procedure and loads only AssetMeterCount from its first row.
        /// As in the other paths, a result with no row at all throws instead of giving a zero
        /// count.
        /// </summary>
        private void DataPortal_Fetch(CriteriaNumber criteriaNumber)
        {
            using (var connection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = connection.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterCountByAssetID"))
                {
                    command.Parameters.Add(connection.CreateParameter("@p_AssetID", criteriaNumber.AssetID));

                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            // This path does not call Fetch, so the count is the only column this
                            // procedure's result must contain.
                            LoadProperty(AssetMeterCountProperty, dr.GetInt32("AssetMeterCount"));
                        }
                        else
                            throw new DataPortalException(ExceptionResources.AssetMeterInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads an Asset Meter Info object's fields from the given
        /// NullableDataReader.
        /// </summary>
        /// <param name="rdr">A NullableDataReader to read data from.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Shared by DataPortal_Fetch(int) and the internal reader constructor, so every column
            // listed here must be present in both callers' results. Column names do not always
            // match property names: MeterID feeds AssetMeterID, and LifeExpectancy, Offset,
            // LifeToDate, YearToDate and FleetToDate feed the properties that start with Meter.
            LoadProperty(AssetMeterIDProperty, rdr.GetInt32("MeterID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(MeterTypeIDProperty, rdr.GetInt32("MeterTypeID"));
            // MeterDesc uses the nullable string getter. The int columns use GetInt32 or
            // GetNullableInt32 to match the property types, and the four flags use GetBoolean.
            LoadProperty(MeterDescProperty, rdr.GetNullableString("MeterDesc"));
            LoadProperty(MaxLimitProperty, rdr.GetNullableInt32("MaxLimit"));
            LoadProperty(ActualReadingProperty, rdr.GetInt32("ActualReading"));
            LoadProperty(AcquireReadingProperty, rdr.GetInt32("AcquireReading"));
            LoadProperty(BeginFYReadingProperty, rdr.GetInt32("BeginFYReading"));
            LoadProperty(DigitProperty, rdr.GetInt32("Digit"));
            LoadProperty(MeterLifeExpectancyProperty, rdr.GetInt32("LifeExpectancy"));
            LoadProperty(MeterOffsetProperty, rdr.GetInt32("Offset"));
            LoadProperty(MeterLifeToDateProperty, rdr.GetNullableInt32("LifeToDate"));
            LoadProperty(MeterYearToDateProperty, rdr.GetNullableInt32("YearToDate"));
            LoadProperty(MeterFleetToDateProperty, rdr.GetNullableInt32("FleetToDate"));
            // The four flags are read last and map one-to-one onto columns of the same names.
            LoadProperty(IsRequiredWorkOrderProperty, rdr.GetBoolean("IsRequiredWorkOrder"));
            LoadProperty(IsRequiredFuelProperty, rdr.GetBoolean("IsRequiredFuel"));
            LoadProperty(IsRequiredTelematicsProperty, rdr.GetBoolean("IsRequiredTelematics"));
            LoadProperty(ValidateOnImportProperty, rdr.GetBoolean("ValidateOnImport"));
        }
        #endregion
    }
}
