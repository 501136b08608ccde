/*
 * Read-only record of one meter reading and its audit fields, loaded through the CSLA data portal
 * from stored procedures. Each static factory checks CanGetObject, wraps its arguments in a
 * criteria object, and calls DataPortal.Fetch, which runs the private DataPortal_Fetch overload
 * whose parameter type matches that criteria. Every overload runs one stored procedure and reads
 * only its first row: it fills every property through Fetch, or only Reading, Offset and
 * TransactionDate through FetchRepairMeterTransaction, and throws DataPortalException when no row
 * comes back. Dates are stored as the reader returns them and pass through Function.ToLocalTime in
 * the getters. GetMeterDrivenValue and GetMostRecentValidMeterReading return a bare int rather
 * than an instance.
 */
using System;
using System.Security;
using System.Data;
using System.Data.SqlClient;

using Csla;

using FASTER.Application;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Serializable so the data portal can move the loaded object between its client and server
    /// sides; all property values are set only by LoadProperty during a fetch, so callers see a
    /// fixed snapshot.
    /// </summary>
    [Serializable()]
    public class AssetMeterTransactionInfo : ReadOnlyBase<AssetMeterTransactionInfo>
    {
        #region Business Methods

        private static readonly PropertyInfo<int> MeterIDProperty = RegisterProperty<int>(typeof(AssetMeterTransactionInfo), new PropertyInfo<int>("MeterID", "Meter ID"));
        public int MeterID
        {
            get
            {
                return GetProperty(MeterIDProperty);
            }
        }

        /// <summary>
        /// The registered name here is "Meter Transaction ID" with spaces, unlike the property's
        /// own name, so any lookup of this field by name has to use that exact string.
        /// </summary>
        private static readonly PropertyInfo<int> MeterTransactionIDProperty = RegisterProperty<int>(typeof(AssetMeterTransactionInfo), new PropertyInfo<int>("Meter Transaction ID", "Meter Transaction ID"));
        public int MeterTransactionID
        {
            get
            {
                return GetProperty(MeterTransactionIDProperty);
            }
        }

        private static readonly PropertyInfo<int> MeterSourceIDProperty = RegisterProperty<int>(typeof(AssetMeterTransactionInfo), new PropertyInfo<int>("MeterSourceID", "MeterSource ID"));
        public int MeterSourceID
        {
            get
            {
                return GetProperty(MeterSourceIDProperty);
            }
        }

        private static readonly PropertyInfo<int> ReadingProperty = RegisterProperty<int>(typeof(AssetMeterTransactionInfo), new PropertyInfo<int>("Reading", "Reading"));
        public int Reading
        {
            get
            {
                return GetProperty(ReadingProperty);
            }
        }

        /// <summary>
        /// Holds the raw value from the TransactionDate column; the getter below converts it on
        /// every read instead of converting once at load.
        /// </summary>
        private static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty<DateTime>(typeof(AssetMeterTransactionInfo), new PropertyInfo<DateTime>("TransactionDate", "Transaction Date"));
        public DateTime TransactionDate
        {
            get
            {
                // Callers get the Function.ToLocalTime form, and
                // DataPortal_Fetch(PrevOrNextCriteria) passes a date back through Function.ToUtc,
                // so a value read here can be fed straight back into
                // GetPrevOrNextMeterTransaction.
                return Function.ToLocalTime(GetProperty(TransactionDateProperty));
            }
        }

        private static readonly PropertyInfo<bool> IsValidProperty = RegisterProperty<bool>(typeof(AssetMeterTransactionInfo), new PropertyInfo<bool>("IsValid", "Is Valid"));
        public bool IsValid
        {
            get
            {
                return GetProperty(IsValidProperty);
            }
        }

        private static readonly PropertyInfo<bool> IsOverrideProperty = RegisterProperty<bool>(typeof(AssetMeterTransactionInfo), new PropertyInfo<bool>("IsOverride", "Is Override"));
        public bool IsOverride
        {
            get
            {
                return GetProperty(IsOverrideProperty);
            }
        }

        /// <summary>
        /// Loaded together with Reading and TransactionDate in FetchRepairMeterTransaction, so it
        /// is also filled by the repair-based fetch, which leaves every other property at its
        /// default.
        /// </summary>
        private static readonly PropertyInfo<int> OffsetProperty = RegisterProperty<int>(typeof(AssetMeterTransactionInfo), new PropertyInfo<int>("Offset", "Offset"));
        public int Offset
        {
            get
            {
                return GetProperty(OffsetProperty);
            }
        }

        private static readonly PropertyInfo<string> SourceDescProperty = RegisterProperty<string>(typeof(AssetMeterTransactionInfo), new PropertyInfo<string>("SourceDesc", "SourceDesc"));
        public string SourceDesc
        {
            get
            {
                return GetProperty(SourceDescProperty);
            }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(AssetMeterTransactionInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        public DateTime CreatedDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(CreatedDateProperty));
            }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(AssetMeterTransactionInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        public DateTime ModifiedDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(ModifiedDateProperty));
            }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(AssetMeterTransactionInfo), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        public int CreatedUserID
        {
            get
            {
                return GetProperty(CreatedUserIDProperty);
            }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(AssetMeterTransactionInfo), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        public int ModifiedUserID
        {
            get
            {
                return GetProperty(ModifiedUserIDProperty);
            }
        }

        private static readonly PropertyInfo<int> DepartmentIDProperty = RegisterProperty<int>(typeof(AssetMeterTransactionInfo),new PropertyInfo<int>("DepartmentID","DepartmentID"));
        public int DepartmentID
        {
            get
            {
                return GetProperty(DepartmentIDProperty);
            }
        }

        /// <summary>
        /// Registered through a lambda, so the property name comes from CreatedFullName itself
        /// rather than from a string literal as in the fields above.
        /// </summary>
        private static readonly PropertyInfo<string> CreatedFullNameProperty = RegisterProperty<string>(c => c.CreatedFullName);
        public string CreatedFullName
        {
            get
            {
                return GetProperty(CreatedFullNameProperty);
            }
        }

        private static readonly PropertyInfo<string> ModifiedFullNameProperty = RegisterProperty<string>(c => c.ModifiedFullName);
        public string ModifiedFullName
        {
            get
            {
                return GetProperty(ModifiedFullNameProperty);
            }
        }

        #endregion

        #region Object Authorization

        /// <summary>
        /// Returns true unconditionally, so each factory below always goes on to the data portal.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Find Methods

        /// <summary>
        /// Gets the current or last odometer reading based on if the current AssetMeterTransactionID is that value. Also can pull the last odometer reading 
        /// if the AssetMeterTransactionID is null based on the passed in MeterID.
        /// </summary>
        /// <param name="assetMeterTransactionID">The AssetMeterTransaction.ID</param>
        /// <param name="meterID">The Meter.ID</param>
        public static AssetMeterTransactionInfo GetInfo(int? assetMeterTransactionID, int? meterID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,"AssetMeterTransactionInfo"));
            // Both values may be null and are passed to the procedure unchanged; the fetch fails
            // with DataPortalException if the procedure returns no row for the combination given.
            return DataPortal.Fetch<AssetMeterTransactionInfo>(new CurrentOrLastCriteria(assetMeterTransactionID, meterID));
        }

        /// <summary>
        /// Gets the previous or next odometer reading.
        /// </summary>
        /// <param name="meterTransactionID">0 or the Asset.Meter.ID(for first transaction)</param>
        /// <param name="meterID">The Meter.ID</param>
        /// <param name="transactionDate">DateTime.MinValue or the current transaction date.</param>
        /// <param name="isPrev">True to get the previous odometer reading.</param>
        /// <param name="isNext">True to get the next odometer reading.</param>
        /// <returns>The Asset Meter Transaction Info Object </returns>
        public static AssetMeterTransactionInfo GetPrevOrNextMeterTransaction(int meterTransactionID, int meterID, DateTime transactionDate, bool isPrev, bool isNext)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Asset Meter Transaction"));
            // isPrev is checked before isNext in GetStoredProcedure, so passing both as true
            // fetches the previous reading.
            return DataPortal.Fetch<AssetMeterTransactionInfo>(new PrevOrNextCriteria(meterTransactionID, meterID, transactionDate, isPrev, isNext));
        }

        /// <summary>
        /// Gets the first odometer reading.
        /// </summary>
        /// <param name="meterID">The Meter.ID</param>
        public static AssetMeterTransactionInfo GetFirstMeterTransaction(int meterID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Asset Meter Transaction"));
            // A bare int is passed, so the portal routes it to DataPortal_Fetch(int), the
            // first-reading overload; the list class relies on the same int routing for its own
            // meter-wide fetch.
            return DataPortal.Fetch<AssetMeterTransactionInfo>(meterID);
        }

        /// <summary>
        /// Gets the odometer reading that is associated with the passed in RepairID.
        /// </summary>
        /// <param name="repairID">The Repair.ID</param>
        /// <returns></returns>
        public static AssetMeterTransactionInfo GetInfoByRepair(int repairID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetMeterTransactionInfo"));
            
            // The result carries only Reading, Offset and TransactionDate; MeterID, the audit
            // fields and the rest keep their defaults because this path skips the full Fetch.
            return DataPortal.Fetch<AssetMeterTransactionInfo>(new Criteria(repairID));
        }

        /// <summary>
        /// Gets the meter driven value for the AssetID, Month, and Year
        /// </summary>
        /// <param name="assetID">The Asset.ID</param>
        /// <param name="month">The transaction month</param>
        /// <param name="year">The transaction year</param>
        /// <param name="meterTypeID">The meter type id</param>
        /// <param name="onlyYear">True to get the value for the whole year</param>
        /// <param name="timeZonID">The selected timezone id </param>
        /// <returns>The cumulative miles driven value for the month and year with the Asset in question</returns>
        public static int GetMeterDrivenValue(int assetID, int month, int year, int meterTypeID, bool onlyYear, int timeZonID)
        {
            // Runs directly against the connection manager in the calling process instead of going
            // through the data portal, and does not call CanGetObject.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterDrivenGet"))
                {
                    // Clears a freshly created command's collection before the six parameters are
                    // added in the order the procedure is called with here.
                    cmd.Parameters.Clear();
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Year", year));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Month", month));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTypeID", meterTypeID));
                    // With onlyYear true the month is still sent; the procedure decides whether to
                    // use it.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OnlyYear", onlyYear));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TimeZoneID", timeZonID));
                    using (var reader = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row's MeterDriven column is read; an empty result yields
                        // 0, so a caller cannot tell "no data" from "zero driven".
                        if (reader.Read())
                            return reader.GetInt32("MeterDriven");
                        else
                            return 0;
                    }
                }
            }
        }

        #endregion
        
        #region Constructor

        /// <summary>
        /// Private so instances come only from the data portal or the internal reader constructor.
        /// </summary>
        private AssetMeterTransactionInfo() { }

        /// <summary>
        /// Used by AssetMeterTransactionInfoList to build one item from the row the reader is
        /// already positioned on; it does not advance the reader, so the caller's Read loop
        /// controls iteration.
        /// </summary>
        internal AssetMeterTransactionInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion
        
        #region Data Access

        #region Nested classes
        /// <summary>
        /// Carries the five values of GetPrevOrNextMeterTransaction across the data portal; the
        /// fetch uses IsPrev and IsNext only to choose the procedure name.
        /// </summary>
        [Serializable()]
        private class PrevOrNextCriteria
        {
            private readonly int _meterTransactionID;
            private readonly int _meterID;
            private readonly DateTime _transactionDate;
            private readonly bool _isPrev;
            private readonly bool _isNext;

            public int MeterTransactionID
            {
                get { return _meterTransactionID; }
            }

            public int MeterID
            {
                get { return _meterID; }
            }

            public DateTime TransactionDate
            {
                get { return _transactionDate; }
            }

            public bool IsPrev
            {
                get { return _isPrev; }
            }

            public bool IsNext
            {
                get { return _isNext; }
            }

            public PrevOrNextCriteria(int meterTransactionID, int meterID, DateTime transactionDate, bool isPrev, bool isNext)
            {
                _meterTransactionID = meterTransactionID;
                _meterID = meterID;
                _transactionDate = transactionDate;
                _isPrev = isPrev;
                _isNext = isNext;
            }
        }

        /// <summary>
        /// Keeps both IDs nullable so that either may be omitted; the nulls are handed to the
        /// procedure parameters as they are.
        /// </summary>
        [Serializable()]
        private class CurrentOrLastCriteria
        {
            private readonly int? _meterTransactionID;
            private readonly int? _meterID;

            public int? MeterTransactionID
            {
                get { return _meterTransactionID; }
            }

            public int? MeterID
            {
                get { return _meterID; }
            }

            public CurrentOrLastCriteria(int? meterTransactionID, int? meterID)
            {
                _meterTransactionID = meterTransactionID;
                _meterID = meterID;
            }
        }

        /// <summary>
        /// Its type, not its content, selects DataPortal_Fetch(Criteria), the repair lookup, so it
        /// must stay distinct from the list class's Criteria and the other criteria here.
        /// </summary>
        private class Criteria
        {
            private readonly int _repairID;

            /// <summary>
            /// Gets the Repair.ID
            /// </summary>
            public int RepairID
            {
                get { return _repairID; }
            }

            public Criteria(int repairID)
            {
                _repairID = repairID;
            }
        }

        #endregion

        /// <summary>
        /// Loads the current or lastest odometer reading based on the the AssetMeterTransactionID being null or the 
        /// meterID being populatd with its primary key.
        /// </summary>
        /// <param name="criteria">The odometerID of the current odometer reading or null, and the meterID that the the odometer reading was taken on or null</param>
        private void DataPortal_Fetch(CurrentOrLastCriteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Both parameters are always added, even when null, unlike the previous/next
                // fetch, which drops a zero transaction ID.
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterTransactionLastGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTransactionID", criteria.MeterTransactionID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MeterID", criteria.MeterID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is used; any further rows are ignored.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // No row means the requested reading does not exist, and the portal
                            // surfaces this exception to the factory's caller instead of returning
                            // an empty object.
                            throw new DataPortalException(ExceptionResources.AssetMeterTransactionInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shared by every full fetch and by the internal constructor; the result set must contain
        /// all thirteen columns named here plus the three read by FetchRepairMeterTransaction.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            // Loads the three reading columns first, so the repair lookup and the full load share
            // one definition of how those columns are read.
            FetchRepairMeterTransaction(rdr);

            LoadProperty(MeterTransactionIDProperty, rdr.GetInt32("MeterTransactionID"));
            LoadProperty(MeterIDProperty, rdr.GetInt32("MeterID"));
            LoadProperty(MeterSourceIDProperty, rdr.GetInt32("MeterSourceID"));
            LoadProperty(IsValidProperty, rdr.GetBoolean("IsValid"));
            LoadProperty(IsOverrideProperty, rdr.GetBoolean("IsOverride"));
            LoadProperty(SourceDescProperty, rdr.GetString("SourceDesc"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(DepartmentIDProperty, rdr.GetInt32("DepartmentID"));
            LoadProperty(CreatedFullNameProperty, rdr.GetString("CreatedFullName"));
            LoadProperty(ModifiedFullNameProperty, rdr.GetString("ModifiedFullName"));
        }

        /// <summary>
        /// The only loader used by the repair lookup, whose procedure is read just for Reading,
        /// Offset and TransactionDate.
        /// </summary>
        private void FetchRepairMeterTransaction(NullableDataReader dr)
        {
            LoadProperty(ReadingProperty, dr.GetInt32("Reading"));
            LoadProperty(OffsetProperty, dr.GetInt32("Offset"));
            LoadProperty(TransactionDateProperty, dr.GetDateTime("TransactionDate"));
        }

        /// <summary>
        /// Loads the prev or next latest odometer reading based on the criteria.
        /// </summary>
        /// <param name="criteria">The meter transaction id (0 for the initial transaction), the Meter.ID and the transaction date to look from.</param>
        private void DataPortal_Fetch(PrevOrNextCriteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // GetStoredProcedure picks previous or next from the flags; with both false it
                // returns an empty name, so a caller must set at least one flag.
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, GetStoredProcedure(criteria.IsPrev, criteria.IsNext)))
                {
                    // A transaction ID of 0, as documented for the first transaction, means the
                    // parameter is not added to the command at all, rather than being sent as 0.
                    if (!criteria.MeterTransactionID.Equals(0))
                        cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTransactionID", criteria.MeterTransactionID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MeterID", criteria.MeterID));
                    // The date is converted through Function.ToUtc before sending, the reverse of
                    // what the getters apply, so passing TransactionDate from a loaded instance
                    // sends its stored value back.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionDate", Function.ToUtc(criteria.TransactionDate)));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AssetMeterTransactionInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the first odometer reading from the database based on the passed in meter Id.
        /// </summary>
        /// <param name="criteria">The meter id of the odometer reading.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // Here the int criteria is the meter ID, as passed by GetFirstMeterTransaction.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterTransactionFirstGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MeterID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // Uses the AssetMeterTransactionGet message rather than the
                            // AssetMeterTransactionInfoGet message used by the other fetches.
                            throw new DataPortalException(ExceptionResources.AssetMeterTransactionGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the odometer reading that is associate with the passed in RepairID.
        /// </summary>
        /// <param name="criteria">The Repair.RepairID</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterTransactionByRepairIDGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", criteria.RepairID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            // Only the three reading columns are loaded, so the procedure for
                            // repairs need not return the audit columns that Fetch would require.
                            FetchRepairMeterTransaction(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AssetMeterTransactionInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Example: (true, true) gives the previous-reading procedure because isPrev is tested
        /// first; (false, true) gives the next-reading procedure; (false, false) gives
        /// string.Empty.
        /// </summary>
        private string GetStoredProcedure(bool isPrev, bool isNext)
        {
            if (isPrev)
                return "faster.AssetMeterTransactionPreviousGet";
            else if (isNext)
                return "faster.AssetMeterTransactionNextGet";
            else
                return string.Empty;
        }

        #endregion

        /// <summary>
        /// Runs a command object through DataPortal.Execute and returns its Reading; it does not
        /// call CanGetObject, and it yields 0 when the procedure returns no row, because _reading
        /// is then never assigned.
        /// </summary>
        public static int GetMostRecentValidMeterReading(int MeterID)
        {
            return DataPortal.Execute(new GetMostRecentValidMeterReadingCommand(MeterID)).Reading;
        }

        /// <summary>
        /// A CSLA command: the portal serializes it to the server side, runs DataPortal_Execute,
        /// and returns the instance with _reading filled for Reading to expose.
        /// </summary>
        [Serializable()]
        class GetMostRecentValidMeterReadingCommand : CommandBase<GetMostRecentValidMeterReadingCommand>
        {
            readonly int _meterID;
            /// <summary>
            /// Not readonly because DataPortal_Execute assigns it after construction; it stays 0
            /// unless a row is read.
            /// </summary>
            int _reading;

            public int Reading
            {
                get { return _reading; }
            }

            public GetMostRecentValidMeterReadingCommand(int meterID)
            {
                this._meterID = meterID;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterMostRecentValidReadingGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_MeterID", _meterID));

                        using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                        {
                            if (dr.Read())
                            {
                                // Only the first row's Reading is taken, and only when the reader
                                // returns a row.
                                _reading = dr.GetInt32("Reading");
                            }
                        }
                    }
                }
            }
        }

    }
}
