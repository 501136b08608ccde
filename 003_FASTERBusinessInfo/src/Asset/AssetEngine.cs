/*
 * Reads asset engine data through the CSLA data portal: a single engine record by ID, all engines
 * of one asset, and an idle-hours figure for an asset over a period. Static factories call
 * DataPortal.Fetch, which dispatches to the private DataPortal_Fetch overload matching the
 * criteria type. Each overload runs a stored procedure and copies reader columns into managed
 * properties with LoadProperty. AssetEngineInfoList builds its items from the same reader through
 * AssetEngineInfo's internal constructor, one item per row. The idle-hours path returns a bare
 * decimal taken from the fetched object rather than the object itself.
 */
using System;
using System.Text;
using FASTER.Application.Common;
using System.Security;
using System.Security.Permissions;
using Csla;
using System.Linq.Expressions;

namespace FASTER.BusinessInfo.Asset

{
    [Serializable]
    public class AssetEngineIdleHoursInfo : ReadOnlyBase<AssetEngineIdleHoursInfo>
    {
        #region Attribute

        /// <summary>
        /// These properties are registered from lambda expressions, so each registered name follows
        /// the property the lambda points to; the expression form needs System.Linq.Expressions.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        private static readonly PropertyInfo<DateTime> IdleHoursDateProperty = RegisterProperty<DateTime>(c => c.IdleHoursDate);
        private static readonly PropertyInfo<decimal> IdleHoursProperty = RegisterProperty<decimal>(c => c.IdleHours);

        #endregion

        #region Property

        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        public DateTime IdleHoursDate
        {
            get { return GetProperty(IdleHoursDateProperty); }
        }

        public decimal IdleHours
        {
            get { return GetProperty(IdleHoursProperty); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The public parameterless constructor lets the data portal create the instance that
        /// DataPortal_Fetch(IdleHoursValueCriteria) fills.
        /// </summary>
        public AssetEngineIdleHoursInfo() { }

        /// <summary>
        /// Loads all three properties from a reader already positioned on a row, unlike
        /// DataPortal_Fetch below, which loads only IdleHours.
        /// </summary>
        internal AssetEngineIdleHoursInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Example: for criteria with AssetID 5, the portal runs
        /// DataPortal_Fetch(IdleHoursValueCriteria) and this method returns that object's
        /// IdleHours. If the procedure returns no row, IdleHours is never loaded and the caller
        /// gets the property's default, which is 0 for decimal.
        /// </summary>
        public static decimal GetEngineIdleHoursValue(IdleHoursValueCriteria criteria)
        {
            return DataPortal.Fetch<AssetEngineIdleHoursInfo>(criteria).IdleHours;
        }

        #endregion

        #region Data Access

        /// <summary>
        /// IdleHoursDate holds the value Function.ToLocalTime returns for the column, not the
        /// column as read.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(IdleHoursDateProperty, Function.ToLocalTime(rdr.GetDateTime("IdleHoursDate")));
            LoadProperty(IdleHoursProperty, rdr.GetDecimal("IdleHours"));
        }

        /// <summary>
        /// Only IdleHours is loaded here; AssetID and IdleHoursDate keep their defaults on this
        /// path. Only the first row is read, and unlike the other single-record fetches in this
        /// file, an empty result is not treated as an error.
        /// </summary>
        private void DataPortal_Fetch(IdleHoursValueCriteria criteria)
        {
            using (ZennotiaConnectionManager sqlm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cm = sqlm.CreateCommand(System.Data.CommandType.StoredProcedure,
                    "faster.AssetEngineIdleHoursGet"))
                {
                    // Clearing first makes the command carry exactly the four parameters added
                    // below.
                    cm.Parameters.Clear();
                    cm.Parameters.Add(sqlm.CreateParameter("@p_AssetID", criteria.AssetID));
                    cm.Parameters.Add(sqlm.CreateParameter("@p_Year", criteria.Year));
                    cm.Parameters.Add(sqlm.CreateParameter("@p_Month", criteria.Month));
                    // All four criteria values are sent on every call, whatever OnlyYear holds.
                    cm.Parameters.Add(sqlm.CreateParameter("@p_OnlyYear", criteria.OnlyYear));

                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            LoadProperty(IdleHoursProperty, dr.GetDecimal("IdleHours"));
                        }
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Collection type for AssetEngineIdleHoursInfo items; it declares only a public constructor,
    /// with no factory or fetch methods of its own.
    /// </summary>
    public class AssetEngineIdleHoursInfoList : ReadOnlyListBase<AssetEngineIdleHoursInfoList, AssetEngineIdleHoursInfo>
    {
        #region Constructor

        public AssetEngineIdleHoursInfoList()
        {
        }

        #endregion
    }

    /// <summary>
    /// Read-only record of one asset engine row, loaded either alone by AssetEngineID through
    /// GetInfo or as a row of AssetEngineInfoList.
    /// </summary>
    [Serializable]
    public class AssetEngineInfo : ReadOnlyBase<AssetEngineInfo>
    {
        #region Attribute

        private static readonly PropertyInfo<int> AssetEngineIDProperty =
            RegisterProperty(typeof(AssetEngineInfo), new PropertyInfo<int>("AssetEngineID", "Asset Engine ID"));

        private static readonly PropertyInfo<int> AssetIDProperty =
            RegisterProperty(typeof(AssetEngineInfo), new PropertyInfo<int>("AssetID", "Asset ID"));

        /// <summary>
        /// EngineLocationID, OilID and OilUnitID are nullable ints read with GetNullableInt32,
        /// while AssetEngineID, AssetID and EngineID are plain ints.
        /// </summary>
        private static readonly PropertyInfo<int?> EngineLocationIDProperty =
            RegisterProperty(typeof(AssetEngineInfo), new PropertyInfo<int?>("EngineLocationID", "Engine Location ID"));

        private static readonly PropertyInfo<int> EngineIDProperty =
            RegisterProperty(typeof(AssetEngineInfo), new PropertyInfo<int>("EngineID", "Engine ID"));

        private static readonly PropertyInfo<string> EngineSerialNumberProperty =
            RegisterProperty(typeof(AssetEngineInfo), new PropertyInfo<string>("EngineSerialNumber", "Engine Serial Number"));

        /// <summary>
        /// OilCapacity is a non-nullable decimal read with GetDecimal, unlike the nullable oil IDs
        /// around it.
        /// </summary>
        private static readonly PropertyInfo<decimal> OilCapacityProperty =
            RegisterProperty(typeof(AssetEngineInfo), new PropertyInfo<decimal>("OilCapacity", "Oil Capacity"));

        private static readonly PropertyInfo<int?> OilIDProperty =
            RegisterProperty(typeof(AssetEngineInfo), new PropertyInfo<int?>("OilID", "Oil ID"));

        private static readonly PropertyInfo<int?> OilUnitIDProperty =
            RegisterProperty(typeof(AssetEngineInfo), new PropertyInfo<int?>("OilUnitID", "Oil Unit ID"));

        private static readonly PropertyInfo<string> EngineProperty =
            RegisterProperty(typeof(AssetEngineInfo), new PropertyInfo<string>("Engine", "Engine"));

        private static readonly PropertyInfo<string> EngineLocationProperty =
            RegisterProperty(typeof(AssetEngineInfo), new PropertyInfo<string>("EngineLocation", "Engine Location"));

        private static readonly PropertyInfo<string> OilProperty =
            RegisterProperty(typeof(AssetEngineInfo), new PropertyInfo<string>("Oil", "Oil"));

        private static readonly PropertyInfo<string> UnitMeasureProperty =
            RegisterProperty(typeof(AssetEngineInfo), new PropertyInfo<string>("UnitMeasure", "Unit Measure"));
        #endregion

        #region Property

        public int AssetEngineID
        {
            get { return GetProperty(AssetEngineIDProperty); }
        }

        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        public int? EngineLocationID
        {
            get { return GetProperty(EngineLocationIDProperty); }
        }

        public int EngineID
        {
            get { return GetProperty(EngineIDProperty); }
        }

        public string EngineSerialNumber
        {
            get { return GetProperty(EngineSerialNumberProperty); }
        }

        public decimal OilCapacity
        {
            get { return GetProperty(OilCapacityProperty); }
        }

        public int? OilID
        {
            get { return GetProperty(OilIDProperty); }
        }

        public int? OilUnitID
        {
            get { return GetProperty(OilUnitIDProperty); }
        }

        public string Engine
        {
            get { return GetProperty(EngineProperty); }
        }

        public string EngineLocation
        {
            get { return GetProperty(EngineLocationProperty); }
        }

        public string Oil
        {
            get { return GetProperty(OilProperty); }
        }

        public string UnitMeasure
        {
            get { return GetProperty(UnitMeasureProperty); }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The private constructor is for creation by the data portal; callers use GetInfo, and the
        /// list uses the internal reader constructor.
        /// </summary>
        private AssetEngineInfo() { }

        internal AssetEngineInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Returns true unconditionally, so GetInfo does not throw SecurityException as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        public static AssetEngineInfo GetInfo(int assetEngineID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "AssetEngineInfo"));
            return DataPortal.Fetch<AssetEngineInfo>(assetEngineID);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Supplies AssetEngineID as the identity value requested by the CSLA base class.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetEngineIDProperty);
        }

        /// <summary>
        /// A missing row throws DataPortalException with the AssetEngineInfoGet message, so GetInfo
        /// never returns an unloaded engine.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager sqlm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cm = sqlm.CreateCommand(System.Data.CommandType.StoredProcedure
                    , "faster.AssetEngineGet"))
                {
                    cm.Parameters.Add(sqlm.CreateParameter("@p_AssetEngineID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.AssetEngineInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Reads columns by name. EngineLocation, Oil and UnitMeasure use GetNullableString, while
        /// EngineSerialNumber and Engine use GetString.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetEngineIDProperty, rdr.GetInt32("AssetEngineID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(EngineLocationIDProperty, rdr.GetNullableInt32("EngineLocationID"));
            LoadProperty(EngineIDProperty, rdr.GetInt32("EngineID"));
            LoadProperty(EngineSerialNumberProperty, rdr.GetString("EngineSerialNumber"));
            LoadProperty(OilCapacityProperty, rdr.GetDecimal("OilCapacity"));
            LoadProperty(OilIDProperty, rdr.GetNullableInt32("OilID"));
            LoadProperty(OilUnitIDProperty, rdr.GetNullableInt32("OilUnitID"));
            LoadProperty(EngineProperty, rdr.GetString("Engine"));
            LoadProperty(EngineLocationProperty, rdr.GetNullableString("EngineLocation"));
            LoadProperty(OilProperty, rdr.GetNullableString("Oil"));
            LoadProperty(UnitMeasureProperty, rdr.GetNullableString("UnitMeasure"));
        }

        #endregion
    }

    [Serializable()]
    public class AssetEngineInfoList : ReadOnlyListBase<AssetEngineInfoList, AssetEngineInfo>
    {
        #region Constructor

        private AssetEngineInfoList() { }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Returns true unconditionally, so the SecurityException branch in GetInfoList is not
        /// reached as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// The asset ID travels as a plain int, which makes the portal call DataPortal_Fetch(int)
        /// below.
        /// </summary>
        public static AssetEngineInfoList GetInfoList(int assetID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "AssetEngineInfoList"));
            return DataPortal.Fetch<AssetEngineInfoList>(assetID);
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            // Unlocks the list and silences change notifications while rows are added; the last
            // two lines of this method lock the list and re-enable notifications in reverse order.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager sqlm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cm = sqlm.CreateCommand(System.Data.CommandType.StoredProcedure,
                    "faster.AssetEngineGetAllByAssetID"))
                {
                    cm.Parameters.Add(sqlm.CreateParameter("@p_AssetID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Builds one AssetEngineInfo per row from the positioned reader, with
                            // no extra query; an asset without engines yields an empty list.
                            AssetEngineInfo dpInfo = new AssetEngineInfo(dr);
                            Add(dpInfo);
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
