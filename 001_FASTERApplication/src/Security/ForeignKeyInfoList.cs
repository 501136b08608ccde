/*
 * Answers whether a key value is still referenced by rows in other tables, so callers can tell if
 * deleting a record would leave dependents behind. The list itself holds the foreign key metadata
 * (table name and column name) that the faster.ForeignKeyGet procedure returns for a given column.
 * Each nested command gets that list from the static factory, builds a count query per referencing
 * table, and stops at the first non-zero count. Public static wrappers run each command through
 * the CSLA data portal and read its result.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.Security
{
    /// <summary>
    /// ForeignKeyInfoList (read only list).
    /// </summary>
    [Serializable]
    public class ForeignKeyInfoList : Csla.ReadOnlyListBase<ForeignKeyInfoList, ForeignKeyInfo>
    {
        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="ForeignKeyInfoList" /> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="ForeignKeyInfoList" /> collection.</returns>
        public static ForeignKeyInfoList GetForeignKeyInfoList(string foreignKeyName)
        {
            // The column name is the fetch criteria, so the data portal routes this call to
            // DataPortal_Fetch(string).
            return Csla.DataPortal.Fetch<ForeignKeyInfoList>(foreignKeyName);
        }

        #endregion

        #region 5. User Code

        private ForeignKeyInfoList() { /* Require use of factory method */ }

        #region Authorization Rules

        private static void AddObjectAuthorizationRules()
        {
        }

        #endregion

        /// <summary>
        /// Runs faster.ForeignKeyGet for the column named in criteria and loads one ForeignKeyInfo
        /// per returned row.
        /// </summary>
        protected void DataPortal_Fetch(string criteria)
        {
            // Change events are off and the read-only flag is lifted only while loading, because
            // Add needs a writable list; both are restored at the end.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.ForeignKeyGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_ForeignKey", criteria));

                using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    Fetch(dr);
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Reads rows until the reader is exhausted; a result with no rows leaves the list empty.
        /// </summary>
        protected void Fetch(SafeDataReader rdr)
        {
            while (rdr.Read())
            {
                var item = new ForeignKeyInfo(rdr);
                Add(item);
            }
        }

        private static string CheckIdentifier(string identifier)
        {
            // Table and column names cannot be query parameters, so they are spliced into the SQL
            // text and must first pass this check. Only letters, digits, underscore, dot, square
            // brackets and spaces are allowed: "[Asset].[MeterTransaction]" passes, while
            // "Orders;x" fails on the semicolon. A null or empty value is returned unchanged.
            if (!String.IsNullOrEmpty(identifier) && !Regex.IsMatch(identifier, @"^[\w\.\[\] ]+$"))
                throw new ArgumentException("Invalid identifier.", "identifier");
            return identifier;
        }

        /// <summary>
        /// Counts rows that hold _KeyValue, either across every table that references _ColumnName
        /// or in one given table.
        /// </summary>
        [Serializable]
        private class GetForeignKeyCountCommand : Csla.CommandBase<GetForeignKeyCountCommand>
        {
            private readonly String _ColumnName;
            private readonly String _TableName;
            private readonly Object _KeyValue;
            /// <summary>
            /// Starts at 0 and is overwritten by each count query that returns a value, so it ends
            /// as the first non-zero count found, or 0.
            /// </summary>
            private int _GetForeignKeyCount;

            public int GetForeignKeyCount
            {
                get { return _GetForeignKeyCount; }
            }

            /// <summary>
            /// Leaves the table name empty, which makes DataPortal_Execute choose the search across
            /// all referencing tables.
            /// </summary>
            public GetForeignKeyCountCommand(String columnName, Object keyValue)
            {
                _ColumnName = columnName;
                _TableName = String.Empty;
                _KeyValue = keyValue;
                _GetForeignKeyCount = 0;
            }

            public GetForeignKeyCountCommand(String columnName, String tablename, Object keyValue)
            {
                _ColumnName = columnName;
                _TableName = tablename;
                _KeyValue = keyValue;
                _GetForeignKeyCount = 0;
            }


            protected override void DataPortal_Execute()
            {
                // Any null or empty table name, including one passed to the three-argument
                // constructor, takes the two-parameter path.
                if (String.IsNullOrEmpty(_TableName))
                    CountMethod2Params();
                else
                    CountMethod3Params();
            }

            private void CountMethod2Params()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // The referencing tables come from a nested data portal fetch of the metadata
                    // list for this column name.
                    var foreignKeys = GetForeignKeyInfoList(_ColumnName);

                    foreach (var key in foreignKeys)
                    {
                        String selectStatement;

                        // Column and table fill the same query shape, e.g. MeterID and
                        // [Asset].[Meter] give "select count(MeterID) from [Asset].[Meter] where
                        // MeterID=@p_KeyValue"; the key itself stays a parameter.
                        selectStatement = String.Format("select count({0}) from {1} where {0}=@p_KeyValue",
                                                        CheckIdentifier(key.ColumnName),
                                                        CheckIdentifier(key.TableName));

                        Logger.Bug(selectStatement);

                        using (var cmd = ctx.CreateCommand(CommandType.Text, selectStatement))
                        {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_KeyValue", _KeyValue));

                            var execResult = cmd.ExecuteScalar();

                            if (execResult != null)
                            {
                                // The cast expects the database to return count() as a 32-bit
                                // integer.
                                _GetForeignKeyCount = (int)execResult;

                                // The first table with a reference ends the search; later tables
                                // are not queried.
                                if (_GetForeignKeyCount != 0)
                                    return;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Counts matching rows in the single named table only, without consulting the metadata
            /// list.
            /// </summary>
            private void CountMethod3Params()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    String selectStatement;

                    selectStatement = String.Format("select count({0}) from {1} where {0}=@p_KeyValue", CheckIdentifier(_ColumnName), CheckIdentifier(_TableName));

                    using (var cmd = ctx.CreateCommand(CommandType.Text, selectStatement))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_KeyValue", _KeyValue));

                        var execResult = cmd.ExecuteScalar();

                        if (execResult != null)
                            _GetForeignKeyCount = (int)execResult;
                    }
                }
            }
        }

        public static int GetForeignKeyCount(String columnName, String tablename, Object keyValue)
        {
            var command = Csla.DataPortal.Execute(new GetForeignKeyCountCommand(columnName, tablename, keyValue));
            // A null command result is reported as zero references.
            return command != null ? command.GetForeignKeyCount : 0;
        }

        public static int GetForeignKeyCount(String columnName, Object keyValue)
        {
            var command = Csla.DataPortal.Execute(new GetForeignKeyCountCommand(columnName, keyValue));
            return command != null ? command.GetForeignKeyCount : 0;
        }

        /// <summary>
        /// Counts references to a meter, treating its meter transactions as references only when
        /// those transactions are themselves referenced elsewhere.
        /// </summary>
        [Serializable]
        private class GetMeterForeignKeyCountCommand : Csla.CommandBase<GetMeterForeignKeyCountCommand>
        {
            private readonly Object _KeyValue;
            private int _GetForeignKeyCount;

            public int GetForeignKeyCount
            {
                get { return _GetForeignKeyCount; }
            }

            public GetMeterForeignKeyCountCommand(int keyValue)
            {
                _KeyValue = keyValue;
                _GetForeignKeyCount = 0;
            }

            protected override void DataPortal_Execute()
            {
                // Every table with a MeterID foreign key is checked in turn, in the order the list
                // returns them.
                var foreignKeys = GetForeignKeyInfoList("MeterID");


                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    foreach (var key in foreignKeys)
                    {
                        // The name comparison ignores case but must otherwise match this bracketed
                        // form exactly.
                        if (key.TableName.Equals("[Asset].[MeterTransaction]", StringComparison.OrdinalIgnoreCase))
                        {
                            // MeterTransactionExists sets _GetForeignKeyCount to the non-zero
                            // count before returning true, so breaking here keeps that count as
                            // the result.
                            if (MeterTransactionExists())
                                break;
                            // Meter transactions that nothing else references do not block the
                            // meter, so that table is skipped.
                            continue;
                        }

                        String selectStatement;

                        selectStatement = String.Format("select count({0}) from {1} where {0}=@p_KeyValue",
                                                        CheckIdentifier(key.ColumnName),
                                                        CheckIdentifier(key.TableName));

                        Logger.Info(selectStatement);

                        using (var cmd = ctx.CreateCommand(CommandType.Text, selectStatement))
                        {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_KeyValue", _KeyValue));

                            var execResult = cmd.ExecuteScalar();

                            if (execResult != null)
                            {
                                _GetForeignKeyCount = (int)execResult;

                                if (_GetForeignKeyCount != 0)
                                    return;
                            }
                        }
                    }
                }
            }


            /// <summary>
            /// Checks each table that references MeterTransactionID for rows tied, through
            /// Asset.MeterTransaction, to transactions of this meter.
            /// </summary>
            private bool MeterTransactionExists()
            {
                var foreignKeysForMeterTransaction = GetForeignKeyInfoList("MeterTransactionID");

                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    foreach (var key in foreignKeysForMeterTransaction)
                    {
                        String selectStatement;

                        // The join maps each referencing row to its transaction so the filter can
                        // use that transaction's MeterID rather than a column of the referencing
                        // table.
                        selectStatement = String.Format("select count({0}.{1}) from {0} INNER JOIN Asset.MeterTransaction ON {0}.{1}=MeterTransaction.MeterTransactionID where MeterID=@p_KeyValue",
                                                       CheckIdentifier(key.TableName),
                                                       CheckIdentifier(key.ColumnName));

                        Logger.Info(selectStatement);

                        using (var cmd = ctx.CreateCommand(CommandType.Text, selectStatement))
                        {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_KeyValue", _KeyValue));

                            var execResult = cmd.ExecuteScalar();

                            if (execResult != null)
                            {
                                // This writes the shared count field, so a zero here also resets
                                // the count seen by DataPortal_Execute.
                                _GetForeignKeyCount = (int)execResult;

                                if (_GetForeignKeyCount != 0)
                                    return true;
                            }
                        }
                    }
                }

                return false;
            }
        }

        public static int GetMeterForeignKeyCount(int keyValue)
        {
            var command = Csla.DataPortal.Execute(new GetMeterForeignKeyCountCommand(keyValue));
            // A null command result is reported as zero references.
            return command != null ? command.GetForeignKeyCount : 0;
        }


        /// <summary>
        /// Reports whether any repair group component action belonging to a group component is
        /// referenced by another table.
        /// </summary>
        [Serializable]
        private class CheckTLRepairGroupComponentActionIDForeignKeyCountCommand : Csla.CommandBase<CheckTLRepairGroupComponentActionIDForeignKeyCountCommand>
        {
            private readonly int _GroupComponentID;
            private bool _ForeignKeyCount;

            public bool ForeignKeyCount
            {
                get { return _ForeignKeyCount; }
            }

            public CheckTLRepairGroupComponentActionIDForeignKeyCountCommand(int groupComponentID)
            {
                _GroupComponentID = groupComponentID;
                _ForeignKeyCount = false;
            }

            protected override void DataPortal_Execute()
            {
                // The referencing tables for action IDs are loaded once and reused for every
                // action row.
                var foreignKeys = GetForeignKeyInfoList("RepairGroupComponentActionID");

                int repairGroupComponentActionID;

                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // The group component ID is an int, so it is formatted straight into the query
                    // text rather than bound as a parameter.
                    var selectStatement = String.Format("SELECT RepairGroupComponentActionID FROM faster.TLRepairGroupComponentAction WHERE TLRepairGroupComponentAction.RepairGroupComponentID={0}",
                                                        _GroupComponentID);

                    using (var cmd = ctx.CreateCommand(CommandType.Text, selectStatement))
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each action ID found for the component is tested against every
                            // referencing table.
                            repairGroupComponentActionID = dr.GetInt32("RepairGroupComponentActionID");

                            foreach (var key in foreignKeys)
                            {
                                Logger.Info(String.Format("TableName:{0},ColumnName:{1},RepairGroupComponentActionID:{2}", key.TableName, key.ColumnName, repairGroupComponentActionID));

                                // Each check runs a separate GetForeignKeyCountCommand through the
                                // data portal while this reader is still open; the first hit
                                // returns true.
                                if (GetForeignKeyCount(key.ColumnName, key.TableName, repairGroupComponentActionID) > 0)
                                {
                                    _ForeignKeyCount = true;
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }

        public static bool CheckTLRepairGroupComponentActionIDForeignKeyCount(int groupComponentID)
        {
            var command = Csla.DataPortal.Execute(new CheckTLRepairGroupComponentActionIDForeignKeyCountCommand(groupComponentID));
            // A null command result is treated as no references.
            return command != null && command.ForeignKeyCount;
        }


        /// <summary>
        /// Hands the whole reference check for a repair group to the faster.ForeignKeyCheck
        /// procedure, which reports the answer through a boolean output parameter.
        /// </summary>
        [Serializable]
        private class CheckFKCountTLRepairGroupComponentActionIDScriptCommand : Csla.CommandBase<CheckFKCountTLRepairGroupComponentActionIDScriptCommand>
        {
            private readonly int _groupID;
            private bool _foreignKeyCount;

            public bool ForeignKeyCount
            {
                get { return _foreignKeyCount; }
            }

            public CheckFKCountTLRepairGroupComponentActionIDScriptCommand(int groupID)
            {
                _groupID = groupID;
                _foreignKeyCount = false;
            }

            protected override void DataPortal_Execute()
            {
                try
                {
                    using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())


                        using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                            "faster.ForeignKeyCheck"))
                        {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupID", _groupID));
                            // The output parameter carries the answer; the cast after execution
                            // needs it to come back as a non-null boolean.
                            cmd.Parameters.Add(ctx.CreateOutParameter("@p_IsExistParameter", DbType.Boolean));
                            Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), false,
                                ExceptionResources.TLRepairGroupComponentDelete, this);
                            _foreignKeyCount = (Boolean)cmd.Parameters["@p_IsExistParameter"].Value;

                        }
                }
                catch (Exception e)
                {

                    // The rethrown exception carries only the message of the original, not its
                    // type or inner exception.
                    throw new Exception(e.Message);
                }

            }
        }

        public static bool CheckFKCountTLRepairGroupComponentActionIDScript(int groupID)
        {
            var command = Csla.DataPortal.Execute(new CheckFKCountTLRepairGroupComponentActionIDScriptCommand(groupID));
            // A null command result is treated as no references.
            return command != null && command.ForeignKeyCount;
        }


        #endregion
    }
}
