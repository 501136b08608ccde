/*
 * Read-only business object holding one asset meter's settings and running readings, loaded
 * through the CSLA DataPortal from stored procedures. Each static factory method first calls
 * CanGetObject, then wraps its arguments in a criteria object (or passes a bare meter ID), and
 * DataPortal.Fetch sends the call to the DataPortal_Fetch overload whose parameter type matches
 * that criteria. Most overloads hand the first returned row to Fetch, which loads four core fields
 * through FetchWebService and then the rest of the row. The count overload is different: it fills
 * only AssetMeterCount. A nested command reports whether a meter is in use by checking whether its
 * stored procedure returns any row at all.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Security;
using System.Web.Security;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Reflection;

using Csla;
using Csla.Data;
using System.Security.Principal;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Marked Serializable so the DataPortal can move instances between client and server. Every
    /// property has only a getter, so values arrive only through LoadProperty during construction
    /// or a fetch.
    /// </summary>
    [Serializable()]
    public class AssetMeterInfo : ReadOnlyBase<AssetMeterInfo>
    {
        #region Public Properties
        public int MeterID
        {
            get { return GetProperty(MeterIDProperty); }
        }  
    
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }  

        /// <summary>
        /// Registered with the lambda form and declared next to its property, unlike most
        /// registrations, which sit in the region below; it is filled by FetchWebService, so both
        /// the full and the web-service load paths set it.
        /// </summary>
        private static readonly PropertyInfo<int> DepartmentIDProperty = RegisterProperty<int>(c => c.DepartmentID);
        public int DepartmentID
        {
            get { return GetProperty(DepartmentIDProperty); }
        }

        /// <summary>
        /// Filled from the reader column AssetDepartment, not a column named Department, so a
        /// result set must expose that alias for Fetch to succeed.
        /// </summary>
        public string Department
        {
            get { return GetProperty(DepartmentProperty); }
        }

        public int MeterTypeID
        {
            get { return GetProperty(MeterTypeIDProperty); }
        }  

        public string MeterDesc
        {
            get { return GetProperty(MeterDescProperty); }
        }  

        public decimal RateOverride
        {
            get { return GetProperty(RateOverrideProperty); }
        }  

        public int ActualReading
        {
            get { return GetProperty(ActualReadingProperty); }
        }

        /// <summary>
        /// Set only by the CriteriaNumber fetch; objects from every other load path leave it at 0.
        /// For example, GetNumberOfAssetMeters(42) runs the count procedure, and if its row holds
        /// AssetMeterCount 3 then the result has AssetMeterCount 3 and MeterID 0.
        /// </summary>
        public int AssetMeterCount
        {
            get { return GetProperty(AssetMeterCountProperty); }
        }

        public int AcquireReading
        {
            get { return GetProperty(AcquireReadingProperty); }
        } 
    
        public int Digit
        {
            get { return GetProperty(DigitProperty); }
        }
    
        public int MaxLimit
        {
            get { return GetProperty(MaxLimitProperty); }
        }  

        public int LifeExpectancy
        {
            get { return GetProperty(LifeExpectancyProperty); }
        }  

        public int Offset
        {
            get { return GetProperty(OffsetProperty); }
        }  

        public int BeginFYReading
        {
            get { return GetProperty(BeginFYReadingProperty); }
        }  

        public int LifeToDate
        {
            get { return GetProperty(LifeToDateProperty); }
        }  

        public int YearToDate
        {
            get { return GetProperty(YearToDateProperty); }
        }

        public int FleetToDate
        {
            get { return GetProperty(FleetToDateProperty); }
        }
    
        public bool IsActive
        {
            get { return GetProperty(IsActiveProperty); }
        }  

        /// <summary>
        /// The stored value is passed through Function.ToLocalTime on every read, so the backing
        /// field keeps the value as loaded and only the returned copy is converted.
        /// </summary>
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }  

        /// <summary>
        /// Converted on read in the same way as CreatedDate.
        /// </summary>
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }
       
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }  

        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }


        public int RepairGroupComponentActionID
        {
            get { return GetProperty(RepairGroupComponentActionIDProperty); }
        }

        /// <summary>
        /// This flag and the two below are filled only by Fetch, so an instance built through the
        /// web-service constructor leaves them false. IsRequiredFuel is the exception among the
        /// lambda-registered flags, because FetchWebService loads it.
        /// </summary>
        private static readonly PropertyInfo<bool> IsRequiredWorkOrderProperty = RegisterProperty<bool>(c => c.IsRequiredWorkOrder);
        public bool IsRequiredWorkOrder
        {
            get { return GetProperty(IsRequiredWorkOrderProperty); }
        }

        private static readonly PropertyInfo<bool> IsRequiredFuelProperty = RegisterProperty<bool>(c => c.IsRequiredFuel);
        public bool IsRequiredFuel
        {
            get { return GetProperty(IsRequiredFuelProperty); }
        }

        private static readonly PropertyInfo<bool> IsRequiredTelematicsProperty = RegisterProperty<bool>(c => c.IsRequiredTelematics);
        public bool IsRequiredTelematics
        {
            get { return GetProperty(IsRequiredTelematicsProperty); }
        }

        private static readonly PropertyInfo<bool> ValidateOnImportProperty = RegisterProperty<bool>(c => c.ValidateOnImport);
        public bool ValidateOnImport
        {
            get { return GetProperty(ValidateOnImportProperty); }
        }

        #endregion

        #region Property and Method
        /// <summary>
        /// Each registration pairs the property name with a display name. The first string must
        /// match the public property's name, because GetProperty and LoadProperty resolve values
        /// through these PropertyInfo instances.
        /// </summary>
        private static readonly PropertyInfo<int> MeterIDProperty = RegisterProperty<int>(typeof(AssetMeterInfo), new PropertyInfo<int>("MeterID", "Meter ID"));
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetMeterInfo), new PropertyInfo<int>("AssetID", "Asset ID"));
        private static readonly PropertyInfo<string> DepartmentProperty = RegisterProperty<string>(typeof(AssetMeterInfo), new PropertyInfo<string>("Department", "Department"));
        private static readonly PropertyInfo<int> MeterTypeIDProperty = RegisterProperty<int>(typeof(AssetMeterInfo), new PropertyInfo<int>("MeterTypeID", "Meter Type ID"));
        private static readonly PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(typeof(AssetMeterInfo), new PropertyInfo<string>("MeterDesc", "Meter Desc"));
        private static readonly PropertyInfo<decimal> RateOverrideProperty = RegisterProperty<decimal>(typeof(AssetMeterInfo), new PropertyInfo<decimal>("RateOverride", "Rate Override"));
        private static readonly PropertyInfo<int> ActualReadingProperty = RegisterProperty<int>(typeof(AssetMeterInfo), new PropertyInfo<int>("ActualReading", "Actual Reading"));
        private static readonly PropertyInfo<int> AssetMeterCountProperty = RegisterProperty<int>(typeof(AssetMeterInfo), new PropertyInfo<int>("AssetMeterCount", "Asset Meter Count"));
        private static readonly PropertyInfo<int> AcquireReadingProperty = RegisterProperty<int>(typeof(AssetMeterInfo), new PropertyInfo<int>("AcquireReading", "Acquire Reading"));
        private static readonly PropertyInfo<int> DigitProperty = RegisterProperty<int>(typeof(AssetMeterInfo), new PropertyInfo<int>("Digit", "Digit"));
        private static readonly PropertyInfo<int> MaxLimitProperty = RegisterProperty<int>(typeof(AssetMeterInfo), new PropertyInfo<int>("MaxLimit", "Max Limit"));
        private static readonly PropertyInfo<int> LifeExpectancyProperty = RegisterProperty<int>(typeof(AssetMeterInfo), new PropertyInfo<int>("LifeExpectancy", "Life Expectancy"));
        private static readonly PropertyInfo<int> OffsetProperty = RegisterProperty<int>(typeof(AssetMeterInfo), new PropertyInfo<int>("Offset", "Offset"));
        private static readonly PropertyInfo<int> BeginFYReadingProperty = RegisterProperty<int>(typeof(AssetMeterInfo), new PropertyInfo<int>("BeginFYReading", "Begin Fiscal Year"));
        private static readonly PropertyInfo<int> LifeToDateProperty = RegisterProperty<int>(typeof(AssetMeterInfo), new PropertyInfo<int>("LifeToDate", "Life To Date"));
        private static readonly PropertyInfo<int> YearToDateProperty = RegisterProperty<int>(typeof(AssetMeterInfo), new PropertyInfo<int>("YearToDate", "Year To Date"));
        private static readonly PropertyInfo<int> FleetToDateProperty = RegisterProperty<int>(typeof(AssetMeterInfo), new PropertyInfo<int>("FleetToDate", "Fleet To Date"));
        private static readonly PropertyInfo<bool> IsActiveProperty = RegisterProperty<bool>(typeof(AssetMeterInfo), new PropertyInfo<bool>("IsActive", "Is Active"));
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(AssetMeterInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(AssetMeterInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(AssetMeterInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(AssetMeterInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        private static readonly PropertyInfo<int> RepairGroupComponentActionIDProperty = RegisterProperty<int>(typeof(AssetMeterInfo), new PropertyInfo<int>("RepairGroupComponentActionID", "Repair Group Component Action ID"));
        #endregion

        #region Constructor
        /// <summary>
        /// Private parameterless constructor so the DataPortal can create the instance before
        /// calling the matching DataPortal_Fetch overload, while outside code must go through the
        /// factory methods.
        /// </summary>
        private AssetMeterInfo()
        { }
        /// <summary>
        /// Builds an instance from a reader the caller has already advanced to a row with Read; it
        /// loads the full column set through Fetch, so every column Fetch names must be present.
        /// </summary>
        internal AssetMeterInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }
        /// <summary>
        /// The isWebService argument is never read; picking this overload is what matters. It loads
        /// only MeterID, MeterDesc, DepartmentID and IsRequiredFuel, and every other property keeps
        /// its default value.
        /// </summary>
        internal AssetMeterInfo(NullableDataReader rdr, bool isWebService)
        {
            this.FetchWebService(rdr);
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Returns true for every caller, so the SecurityException branches in the factory methods
        /// below are not reached as the code stands.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Builds criteria with a meter type and a null repair-group action ID and goes to the
        /// CriteriaMeterAssetID overload; GetInfo(int, int) further down builds exactly the same
        /// criteria.
        /// </summary>
        public static AssetMeterInfo Get(int assetID, int meterTypeID)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "AssetMeterInfo"));
            return DataPortal.Fetch<AssetMeterInfo>(new CriteriaMeterAssetID(assetID, meterTypeID, null));
        }
        /// <summary>
        /// The mirror of Get: the meter type is null and the repair-group component action ID is
        /// supplied, and the same AssetMeterGet procedure receives both parameters.
        /// </summary>
        public static AssetMeterInfo GetAssetMeterInfo(int assetID, int repairGroupComponentActionID)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "AssetMeterInfo"));
            return DataPortal.Fetch<AssetMeterInfo>(new CriteriaMeterAssetID(assetID, null, repairGroupComponentActionID));
        }
        /// <summary>
        /// The result carries only AssetMeterCount. All other properties, including MeterID and
        /// AssetID, are left at their defaults.
        /// </summary>
        public static AssetMeterInfo GetNumberOfAssetMeters(int assetID)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "AssetMeterInfo"));
            return DataPortal.Fetch<AssetMeterInfo>(new CriteriaNumber(assetID));
        }

        /// <summary>
        /// Its type alone sends the fetch to the overload that calls AssetMeterCountByAssetID
        /// instead of AssetMeterGet.
        /// </summary>
        [Serializable()]
        private class CriteriaNumber
        {
            private readonly int _assetID;
            public int AssetID
            { get { return _assetID; } }

            public CriteriaNumber(int assetID)
            {
                _assetID = assetID;
            }
        }
        /// <summary>
        /// Meter type and action ID are nullable so that each factory can leave one unset. Both
        /// values are always sent as parameters, and the choice between them is made by the stored
        /// procedure, not by this class.
        /// </summary>
        private class CriteriaMeterAssetID
        {
            private readonly int _assetID;
            private readonly int? _meterTypeID;
            private readonly int? _repairGroupComponentActionID;
            public int AssetID
            { get { return _assetID; } }
            public int? MeterTypeID
            { get { return _meterTypeID; } }
            public int? RepairGroupComponentActionID
            { get { return _repairGroupComponentActionID; } }

            public CriteriaMeterAssetID(int assetID, int? meterTypeID, int? repairGroupComponentActionID)
            {
                _assetID = assetID;
                _meterTypeID = meterTypeID;
                _repairGroupComponentActionID = repairGroupComponentActionID;
            }
            /// <summary>
            /// Sets only the asset ID and leaves both nullable values null.
            /// </summary>
            public CriteriaMeterAssetID(int assetID)
            {
                _assetID = assetID;
            }
        }

        public static AssetMeterInfo GetInfo(int meterID)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "AssetMeterInfo"));
            return DataPortal.Fetch<AssetMeterInfo>(meterID);
        }

        /// <summary>
        /// Looks a meter up by asset number, organization and meter description. The strings are
        /// passed on unchanged, with no trimming or empty check.
        /// </summary>
        public static AssetMeterInfo GetInfo(string assetNumber, string organization, string meterDesc)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "AssetMeterInfo"));
            return DataPortal.Fetch<AssetMeterInfo>(new AssetNumberOrganizationMeterDescCriteria(assetNumber, organization, meterDesc));
        }
        private class AssetNumberOrganizationMeterDescCriteria
        {
            /// <summary>
            /// The string.Empty initializers are always overwritten by the constructor, so a null
            /// argument stays null in the criteria.
            /// </summary>
            private readonly string _assetNumber = string.Empty;
            public string AssetNumber
            { get { return _assetNumber; } }

            private readonly string _organization = string.Empty;
            public string Organization
            { get { return _organization; } }

            private readonly string _meterDesc = string.Empty;
            public string MeterDesc
            { get { return _meterDesc; } }

            public AssetNumberOrganizationMeterDescCriteria(string assetNumber, string organization, string meterDesc)
            {
                _assetNumber = assetNumber;
                _organization = organization;
                _meterDesc = meterDesc;
            }
        }

        /// <summary>
        /// Same criteria and result as Get(assetID, meterTypeID).
        /// </summary>
        public static AssetMeterInfo GetInfo(int assetID, int meterTypeID)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "AssetMeterInfo"));
            return DataPortal.Fetch<AssetMeterInfo>(new CriteriaMeterAssetID(assetID, meterTypeID, null));
        }

        #endregion

        #region Data Access


        /// <summary>
        /// Runs its query on the data-portal side through DataPortal_Execute. The caller reads
        /// InUse from the instance that Execute returns, not from the one it passed in.
        /// </summary>
        [Serializable()]
        private class IsMeterInUseCommand : CommandBase<IsMeterInUseCommand>
        {
            private int _meterID;
            private bool _inUse;
            public bool InUse
            {
                get { return _inUse; }
            }

            public IsMeterInUseCommand(int meterID)
            {
                // Starts at false so that an empty result set reports the meter as not in use.
                _inUse = false;
                _meterID = meterID;

            }

            /// <summary>
            /// InUse becomes true as soon as the first Read succeeds, so any returned row counts as
            /// in use whatever its columns contain. No row is read beyond the first, and no column
            /// values are examined.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager zennotiaConnectionMgr = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper command = zennotiaConnectionMgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterIsInUse"))
                    {
                        command.Parameters.Add(zennotiaConnectionMgr.CreateParameter("@p_MeterID", _meterID));

                        using (NullableDataReader rdr = new NullableDataReader(command.ExecuteReader()))
                        {
                            if (rdr.Read())
                            {
                                _inUse = true;
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called for GetInfo(int). Only the first row is used; if the procedure returns none, a
        /// DataPortalException with the AssetMeterInfoGet message is thrown instead of handing back
        /// an empty object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager zennotiaConnectionMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = zennotiaConnectionMgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterGet"))
                {
                    command.Parameters.Add(zennotiaConnectionMgr.CreateParameter("@p_MeterID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(command.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.AssetMeterInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// All three parameters are added on every call, even when the factory left the meter type
        /// or action ID null. Only the first matching row is loaded; any further rows are ignored,
        /// and no row raises a DataPortalException.
        /// </summary>
        private void DataPortal_Fetch(CriteriaMeterAssetID criteria)
        {
            using (ZennotiaConnectionManager zennotiaConnectionMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = zennotiaConnectionMgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterGet"))
                {

                    command.Parameters.Add(zennotiaConnectionMgr.CreateParameter("@p_AssetID", criteria.AssetID));
                    command.Parameters.Add(zennotiaConnectionMgr.CreateParameter("@p_MeterTypeId", criteria.MeterTypeID));
                    command.Parameters.Add(zennotiaConnectionMgr.CreateParameter("@p_RepairGroupComponentActionID", criteria.RepairGroupComponentActionID));
                    using (NullableDataReader rdr = new NullableDataReader(command.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.AssetMeterInfoGet, this);
                    }
                }
            }
        }
        /// <summary>
        /// Uses a separate count procedure and reads only its AssetMeterCount column. Reaching no
        /// row throws with the CriteriaDidNotMatch message, not AssetMeterInfoGet as the other
        /// overloads do.
        /// </summary>
        private void DataPortal_Fetch(CriteriaNumber criteria)
        {
            using (ZennotiaConnectionManager zennotiaConnectionMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = zennotiaConnectionMgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterCountByAssetID"))
                {
                    command.Parameters.Add(zennotiaConnectionMgr.CreateParameter("@p_AssetID", criteria.AssetID));
                    using (NullableDataReader rdr = new NullableDataReader(command.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            LoadProperty(AssetMeterCountProperty, rdr.GetInt32("AssetMeterCount"));
                        }
                        else
                            throw new DataPortalException(ExceptionResources.CriteriaDidNotMatch, this);
                    }
                }
            }
        }

        /// <summary>
        /// Sends the three lookup strings to AssetMeterGet and loads the first row through Fetch.
        /// The no-row case throws in the same way as the ID-based lookups.
        /// </summary>
        private void DataPortal_Fetch(AssetNumberOrganizationMeterDescCriteria criteria)
        {
            using (ZennotiaConnectionManager zennotiaConnectionMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = zennotiaConnectionMgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterGet"))
                {
                    command.Parameters.Add(zennotiaConnectionMgr.CreateParameter("@p_AssetNumber", criteria.AssetNumber));
                    command.Parameters.Add(zennotiaConnectionMgr.CreateParameter("@p_Organization", criteria.Organization));
                    command.Parameters.Add(zennotiaConnectionMgr.CreateParameter("@p_MeterDesc", criteria.MeterDesc));

                    using (NullableDataReader rdr = new NullableDataReader(command.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.AssetMeterInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the minimal field set shared by both load paths. The reader must expose MeterID,
        /// MeterDesc, DepartmentID and IsRequiredFuel, and Fetch depends on this method for those
        /// fields, since it does not load them again itself.
        /// </summary>
        private void FetchWebService(NullableDataReader rdr)
        {
            LoadProperty(MeterIDProperty, rdr.GetInt32("MeterID"));
            LoadProperty(MeterDescProperty, rdr.GetString("MeterDesc"));
            LoadProperty(DepartmentIDProperty, rdr.GetInt32("DepartmentID"));
            LoadProperty(IsRequiredFuelProperty, rdr.GetBoolean("IsRequiredFuel"));
        }

        /// <summary>
        /// Calls FetchWebService first and then loads the rest of the columns, so the two methods
        /// together fill every property except AssetMeterCount. Any column renamed in the stored
        /// procedures must be renamed here as well, including AssetDepartment, which feeds
        /// Department.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            FetchWebService(rdr);
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(MeterTypeIDProperty, rdr.GetInt32("MeterTypeID"));
            LoadProperty(ActualReadingProperty, rdr.GetInt32("ActualReading"));
            LoadProperty(AcquireReadingProperty, rdr.GetInt32("AcquireReading"));
            LoadProperty(DigitProperty, rdr.GetInt32("Digit"));
            LoadProperty(MaxLimitProperty, rdr.GetInt32("MaxLimit"));
            LoadProperty(LifeExpectancyProperty, rdr.GetInt32("LifeExpectancy"));
            LoadProperty(OffsetProperty, rdr.GetInt32("Offset"));
            LoadProperty(BeginFYReadingProperty, rdr.GetInt32("BeginFYReading"));
            LoadProperty(LifeToDateProperty, rdr.GetInt32("LifeToDate"));
            LoadProperty(FleetToDateProperty, rdr.GetInt32("FleetToDate"));
            LoadProperty(YearToDateProperty, rdr.GetInt32("YearToDate"));
            LoadProperty(IsActiveProperty, rdr.GetBoolean("IsActive"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(DepartmentProperty, rdr.GetString("AssetDepartment"));
            LoadProperty(RepairGroupComponentActionIDProperty, rdr.GetInt32("RepairGroupComponentActionID"));
            LoadProperty(IsRequiredWorkOrderProperty, rdr.GetBoolean("IsRequiredWorkOrder"));
            LoadProperty(IsRequiredTelematicsProperty, rdr.GetBoolean("IsRequiredTelematics"));
            LoadProperty(ValidateOnImportProperty, rdr.GetBoolean("ValidateOnImport"));            
        }

        #endregion

        #region Methods

        /// <summary>
        /// Executes the command through the DataPortal and returns its InUse flag. Unlike the fetch
        /// factories, it does not call CanGetObject first.
        /// </summary>
        public static bool IsMeterInUse(int meterID)
        {
            return DataPortal.Execute<IsMeterInUseCommand>(new IsMeterInUseCommand(meterID)).InUse;
        }
        #endregion
    }
}
