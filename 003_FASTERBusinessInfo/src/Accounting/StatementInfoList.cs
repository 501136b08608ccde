/*
 * Lists accounting statements, either all of them or those of one statement type, as a read-only
 * CSLA list. Unlike the other info classes here, CanGetObject asks the accounting permission check
 * for the statement view right. Both GetInfoList overloads throw SecurityException when that right
 * is not granted. Each overload routes through the data portal to the DataPortal_Fetch whose
 * parameters match, and every returned row becomes a StatementInfo.
 */
using System;
using System.Security;
using Csla;
using System.Linq.Expressions;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable]
    public class StatementInfoList : ReadOnlyListBase<StatementInfoList, StatementInfo>
    {
        private StatementInfoList() {}

        public static bool CanGetObject()
        {
            return Application.Security.AccountingPermission.Check(FASTER.Application.Security.AccountingPerm.StatementView);
        }

        public static StatementInfoList GetInfoList(string statementType)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "StatementInfoList"));
            return DataPortal.Fetch<StatementInfoList>(statementType);
        }
        public static StatementInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "StatementInfoList"));
            return DataPortal.Fetch<StatementInfoList>();
        }

        /// <summary>
        /// With no access modifier this is private; the data portal still reaches it by reflection
        /// when GetInfoList passes no criteria.
        /// </summary>
        void DataPortal_Fetch()
        {
            // Events are muted and the read-only flag lifted so Add works without a ListChanged
            // per row; both are restored after the reader closes.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmdWrapper = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.StatementGet"))
                {
                    using (var dr = new NullableDataReader(cmdWrapper.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new StatementInfo(dr));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
            IsReadOnly = true;
        }

        void DataPortal_Fetch(string criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmdWrapper = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.StatementGet"))
                {
                    // The string given to GetInfoList(string) is passed as @p_StatementType,
                    // narrowing the same procedure the parameterless fetch runs.
                    cmdWrapper.Parameters.Add(ctx.CreateParameter("@p_StatementType", criteria));
                    using (var dr = new NullableDataReader(cmdWrapper.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new StatementInfo(dr));
                        }
                    }
                }
            }
            RaiseListChangedEvents = true;
            IsReadOnly = true;
        }
    }
}
