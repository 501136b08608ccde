/*
 * Looks up meter type records through stored procedures and exposes each one as a read-only object
 * whose values are loaded once from a data reader row. Static factory methods pass an ID, a
 * description or a Criteria to the CSLA data portal, which calls the matching DataPortal_Fetch
 * overload. Each overload runs the same get procedure with different parameters and hands the
 * first row to Fetch. Static existence and ID checks go through nested command objects that the
 * data portal executes. Each command opens its own connection and keeps its result in fields that
 * the caller reads after Execute returns. The internal reader constructor lets a list build items
 * from rows it is already reading.
 */
using Csla;
using System;
using System.Data;
using System.Security;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{

    /// <summary>
    /// Values are set only through LoadProperty in Fetch, and every public property is get-only, so
    /// an instance doesn't change after it is loaded.
    /// </summary>
    [Serializable]
    public class TLMeterTypeInfo : ReadOnlyBase<TLMeterTypeInfo>
    {
        #region Business Methods

        public static readonly PropertyInfo<int> MeterTypeIDProperty = RegisterProperty<int>(typeof(TLMeterTypeInfo), new PropertyInfo<int>("MeterTypeID", "Meter Type ID"));
        public int MeterTypeID
        {
            get { return GetProperty(MeterTypeIDProperty); }
        }

        public static readonly PropertyInfo<int> MaxLimitProperty = RegisterProperty<int>(typeof(TLMeterTypeInfo), new PropertyInfo<int>("MaxLimit", "Max Limit"));
        public int MaxLimit
        {
            get { return GetProperty(MaxLimitProperty); }
        }

        public static readonly PropertyInfo<int> RepairGroupComponentActionIDProperty = RegisterProperty<int>(typeof(TLMeterTypeInfo), new PropertyInfo<int>("RepairGroupComponentActionID", "Repair Group Component Action ID"));
        public int RepairGroupComponentActionID
        {
            get { return GetProperty(RepairGroupComponentActionIDProperty); }
        }

        /// <summary>
        /// This is not a single column: Fetch joins the action, group and component descriptions
        /// with slashes, so A, B and C become "A/B/C".
        /// </summary>
        public static readonly PropertyInfo<string> RepairGroupComponentActionDescProperty = RegisterProperty<string>(typeof(TLMeterTypeInfo), new PropertyInfo<string>("RepairGroupComponentActionDesc", "Repair Group Component Action Description"));
        public string RepairGroupComponentActionDesc
        {
            get { return GetProperty(RepairGroupComponentActionDescProperty); }
        }

        public static readonly PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(typeof(TLMeterTypeInfo), new PropertyInfo<string>("MeterDesc", "Meter Desc"));
        public string MeterDesc
        {
            get { return GetProperty(MeterDescProperty); }
        }

        public static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLMeterTypeInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        /// <summary>
        /// Nullable, so a missing default reading stays null instead of becoming 0; Fetch reads it
        /// with GetNullableInt32.
        /// </summary>
        public static readonly PropertyInfo<int?> DefaultAcquireReadingProperty = RegisterProperty<int?>(p => p.DefaultAcquireReading);
        public int? DefaultAcquireReading
        {
            get { return GetProperty(DefaultAcquireReadingProperty); }
        }

        /// <summary>
        /// Returns 0 when the procedure gives no value, because the command's ID field keeps its
        /// default unless ExecuteScalar returns something non-null.
        /// </summary>
        public static int GetMeterTypeID(string meterDesc)
        {
            return DataPortal.Execute(new GetMeterTypeIDCommand(meterDesc)).MeterTypeID;
        }

        /// <summary>
        /// Both ref arguments are also outputs: a found action ID is replaced by -1 and a found
        /// description by an empty string, while values not found are left as passed. For example,
        /// description X found and ID 5 not found leaves meterDesc empty and the ID at 5, and
        /// returns true.
        /// </summary>
        public static bool MeterTypeExists(ref string meterDesc, ref int repairGroupComponentActionID)
        {
            MeterTypeExistsCommand command = DataPortal.Execute(new MeterTypeExistsCommand(meterDesc, repairGroupComponentActionID));
            if (command.IsGroupComponentActionExists)
            {
                repairGroupComponentActionID = -1;
            }
            if (command.IsMeterDescExists)
            {
                meterDesc = string.Empty;
            }
            return command.IsExists;
        }

        /// <summary>
        /// Passing a null ID leaves only the description branch of the command active.
        /// </summary>
        public static bool MeterDescExists(string meterDesc)
        {
            return DataPortal.Execute(new MeterTypeExistsCommand(meterDesc, null)).IsExists;
        }
        
        /// <summary>
        /// A null description with an int ID selects the string and int? constructor, so only the
        /// action ID query runs and any non-null scalar counts as found.
        /// </summary>
        public static bool MeterRepairCodeExists(int repairGroupComponentActionID)
        {
            return DataPortal.Execute(new MeterTypeExistsCommand(null, repairGroupComponentActionID)).IsExists;
        }

        /// <summary>
        /// The two-int constructor sets a repair status, which sends the command to the repair
        /// lookup procedure instead of the meter type one.
        /// </summary>
        public static bool OpenRepairsWithMeterRepairReplaceCodeExists(int repairGroupComponentActionID, int repairStatusID)
        {
            return DataPortal.Execute(new MeterTypeExistsCommand(repairGroupComponentActionID, repairStatusID)).IsExists;
        }

        /// <summary>
        /// True only when the check procedure's scalar is boolean false; the command below shows
        /// how this is decided.
        /// </summary>
        public static bool CheckBeforeEditMeterRepairCodeExists(int repairGroupComponentActionID, int meterTypeID)
        {
            return DataPortal.Execute(new CheckBeforeEditMeterTypeExistsCommand(repairGroupComponentActionID, meterTypeID)).IsExists;
        }

        #endregion

        #region Criteria

        /// <summary>
        /// Carries an optional description and obsolete flag for the third fetch overload, which
        /// adds only the parameters that are set.
        /// </summary>
        [Serializable]
        class Criteria : CriteriaBase<Criteria>
        {
            public static readonly PropertyInfo<string> MeterTypeDescProperty = RegisterProperty<string>(c => c.MeterTypeDesc);
            public string MeterTypeDesc
            {
                get { return ReadProperty(MeterTypeDescProperty); }
                set { LoadProperty(MeterTypeDescProperty, value); }
            }

            public static readonly PropertyInfo<bool?> IsObsoleteProperty = RegisterProperty<bool?>(c => c.IsObsolete);
            public bool? IsObsolete
            {
                get { return ReadProperty(IsObsoleteProperty); }
                set { LoadProperty(IsObsoleteProperty, value); }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Kept private so callers go through the factory methods; the data portal creates the
        /// instance itself before it calls a DataPortal_Fetch overload.
        /// </summary>
        private TLMeterTypeInfo() { /* Require use of factory method */ }

        /// <summary>
        /// Used by a list fetch whose reader is already on a row, so the row is loaded with no
        /// database call of its own.
        /// </summary>
        internal TLMeterTypeInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Always returns true, so the guards in GetInfo don't throw as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static TLMeterTypeInfo GetInfo(int meterTypeID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLMeterTypeInfo"));
            }

            return DataPortal.Fetch<TLMeterTypeInfo>(meterTypeID);
        }

        public static TLMeterTypeInfo GetInfo(string meterTypeDesc)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLMeterTypeInfo"));
            }

            return DataPortal.Fetch<TLMeterTypeInfo>(meterTypeDesc);
        }

        /// <summary>
        /// Goes straight to the portal with no CanGetObject guard.
        /// </summary>
        public static TLMeterTypeInfo GetInfo(string meterTypeDesc, bool? isObsolete)
        {
            return DataPortal.Fetch<TLMeterTypeInfo>(new Criteria { MeterTypeDesc = meterTypeDesc, IsObsolete = isObsolete });
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Only the first row is read, and an empty result throws a DataPortalException, so callers
        /// get either a loaded object or an exception.
        /// </summary>
        void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMeterTypeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTypeID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLMeterTypeInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same as the ID fetch, but the procedure is given a description instead.
        /// </summary>
        void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMeterTypeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTypeDesc", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLMeterTypeInfoGet, this);
                        }
                    }
                }
            }
        }

        void DataPortal_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMeterTypeGet"))
                {
                    // An empty description or a null flag is left out of the call rather than
                    // sent, so with both absent the procedure runs with no parameters.
                    if (!string.IsNullOrEmpty(criteria.MeterTypeDesc)) cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTypeDesc", criteria.MeterTypeDesc));
                    if (criteria.IsObsolete.HasValue) cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria.IsObsolete));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLMeterTypeInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps one reader row onto the properties; the reader must already be on a row, which
        /// callers ensure by checking Read first or by reading in a loop.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(MeterTypeIDProperty, rdr.GetInt32("MeterTypeID"));
            LoadProperty(MaxLimitProperty, rdr.GetInt32("MaxLimit"));
            LoadProperty(MeterDescProperty, rdr.GetString("MeterDesc"));
            LoadProperty(DefaultAcquireReadingProperty, rdr.GetNullableInt32("DefaultAcquireReading"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(RepairGroupComponentActionIDProperty, rdr.GetInt32("RepairGroupComponentActionID"));
            LoadProperty(RepairGroupComponentActionDescProperty, string.Format("{0}/{1}/{2}", rdr.GetString("ActionDesc"), rdr.GetString("GroupDesc"), rdr.GetString("ComponentDesc")));
        }

        [Serializable]
        class MeterTypeExistsCommand : CommandBase<MeterTypeExistsCommand>
        {
            private readonly int? _repairGroupComponentActionID;
            private readonly int? _repairStatusID;
            private readonly string _meterDesc;
            /// <summary>
            /// Written by DataPortal_Execute and read by the caller after Execute returns; a flag
            /// stays false when its query isn't run.
            /// </summary>
            private bool _isMeterDescExists;
            private bool _isGroupComponentActionExists;

            /// <summary>
            /// Indicates whether any entity correpsonding to the
            /// criteria properties exists in the database.
            /// </summary>
            public bool IsExists
            {
                get { return _isMeterDescExists || _isGroupComponentActionExists; }
            }

            public bool IsMeterDescExists
            {
                get { return _isMeterDescExists; }
            }

            public bool IsGroupComponentActionExists
            {
                get { return _isGroupComponentActionExists; }
            }

            /// <summary>
            /// Either argument may be null: a null ID skips the ID query, and a null or empty
            /// description skips the description query, so both absent makes IsExists false.
            /// </summary>
            public MeterTypeExistsCommand(string meterDesc, int? repairGroupComponentActionID)
            {
                _repairGroupComponentActionID = repairGroupComponentActionID;
                _meterDesc = meterDesc;
            }

            /// <summary>
            /// Setting a repair status switches DataPortal_Execute to the repair lookup; this
            /// constructor takes no description.
            /// </summary>
            public MeterTypeExistsCommand(int repairGroupComponentActionID, int repairStatusID)
            {
                _repairGroupComponentActionID = repairGroupComponentActionID;
                _repairStatusID = repairStatusID;
            }

            /// <summary>
            /// Override this method to load properties in the
            /// command object for execution.
            /// </summary>
            /// <remarks>
            /// This method is called when a new instance of this class
            /// is passed as an argument to DataPortal.Execute, and is
            /// executed after the DataPortal has made all appropriate
            /// authorization checks for both the object and its properties.
            /// </remarks>
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // A status value takes priority, so only the repair lookup runs and only the
                    // action flag is written.
                    if (_repairStatusID.HasValue)
                    {
                        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.RepairGet"))
                        {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentActionID", _repairGroupComponentActionID));
                            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairStatusID", _repairStatusID));
                            // Any non-null scalar counts as found.
                            _isGroupComponentActionExists = (cmd.ExecuteScalar() != null);
                        }
                    }
                    else
                    {
                        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMeterTypeGet"))
                        {
                            // When both values are given, the same command runs twice: first with
                            // the ID alone, then again for the description.
                            if (_repairGroupComponentActionID != null)
                            {
                                cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentActionID", _repairGroupComponentActionID));
                                _isGroupComponentActionExists = (cmd.ExecuteScalar() != null);
                            }
                            if (!string.IsNullOrEmpty(_meterDesc))
                            {
                                // Clears the ID left from the first run. For example, ID 5 and
                                // description X give one query with 5, then one with a null ID
                                // plus X.
                                if (cmd.Parameters.Contains("@p_RepairGroupComponentActionID"))
                                    cmd.Parameters["@p_RepairGroupComponentActionID"].Value = null;

                                cmd.Parameters.Add(ctx.CreateParameter("@p_MeterDesc", _meterDesc));
                                _isMeterDescExists = (cmd.ExecuteScalar() != null);
                            }
                        }
                    }
                }
            }
        }

        [Serializable]
        class CheckBeforeEditMeterTypeExistsCommand : CommandBase<CheckBeforeEditMeterTypeExistsCommand>
        {
            private readonly int _repairGroupComponentActionID;
            private readonly int _meterTypeID;
            private bool _isExists;

            public CheckBeforeEditMeterTypeExistsCommand(int repairGroupComponentActionID, int meterTypeID)
            {
                _repairGroupComponentActionID = repairGroupComponentActionID;
                _meterTypeID = meterTypeID;
            }

            public bool IsExists
            {
                get { return _isExists; }
            }

            /// <summary>
            /// Override this method to load properties in the
            /// command object for execution.
            /// </summary>
            /// <remarks>
            /// This method is called when a new instance of this class
            /// is passed as an argument to DataPortal.Execute, and is
            /// executed after the DataPortal has made all appropriate
            /// authorization checks for both the object and its properties.
            /// </remarks>
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMeterTypeCheckRepairGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentActionID", _repairGroupComponentActionID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_MeterTypeID", _meterTypeID));
                        // Equals is true only for a boxed boolean false, and null, true or any
                        // other value gives false, so this flag reports that the procedure
                        // returned false.
                        _isExists = Equals(cmd.ExecuteScalar(), false);
                    }
                }
            }
        }

        [Serializable]
        class GetMeterTypeIDCommand : CommandBase<GetMeterTypeIDCommand>
        {
            /// <summary>
            /// Stays 0 unless ExecuteScalar returns a non-null value.
            /// </summary>
            private int _meterTypeID;
            private readonly string _meterDesc;

            public int MeterTypeID
            {
                get { return _meterTypeID; }
            }

            public GetMeterTypeIDCommand(string meterDesc)
            {
                _meterDesc = meterDesc;
            }

            /// <summary>
            /// Override this method to load properties in the
            /// command object for execution.
            /// </summary>
            /// <remarks>
            /// This method is called when a new instance of this class
            /// is passed as an argument to DataPortal.Execute, and is
            /// executed after the DataPortal has made all appropriate
            /// authorization checks for both the object and its properties.
            /// </remarks>
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMeterTypeIDGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_MeterDesc", _meterDesc));
                        object result = cmd.ExecuteScalar();
                        if (result != null)
                        {
                            // Convert.ToInt32 turns the scalar into an int whatever numeric type
                            // the procedure returns it as.
                            _meterTypeID = Convert.ToInt32(result);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
