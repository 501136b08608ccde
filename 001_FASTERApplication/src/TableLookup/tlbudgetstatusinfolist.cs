/*
 * Read-only list of TLBudgetStatusInfo items built from the rows that faster.TLBudgetStatusGet
 * returns when called with no parameters. GetInfoList() keeps every row. GetInfoList(bool) reads
 * the same rows but keeps only those whose IsObsolete matches the argument, filtering in memory
 * rather than in the procedure.
 */
using System;
using System.Security;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLBudgetStatusInfoList : ReadOnlyListBase<TLBudgetStatusInfoList, TLBudgetStatusInfo>
    {
        #region Authorization Rules

        /// <summary>
        /// Always returns true, so neither factory's SecurityException can fire while this stays
        /// unchanged.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        private TLBudgetStatusInfoList()
        {
            // prevent direct creation
        }

        /// <summary>
        /// Goes to the parameterless DataPortal_Fetch.
        /// </summary>
        public static TLBudgetStatusInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLBudgetStatusInfoList"));
            return DataPortal.Fetch<TLBudgetStatusInfoList>();
        }

        /// <summary>
        /// For example, GetInfoList(false) keeps only rows whose IsObsolete is false.
        /// </summary>
        public static TLBudgetStatusInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLBudgetStatusInfoList"));
            return DataPortal.Fetch<TLBudgetStatusInfoList>(isObsolete);
        }

        #endregion

        #region Data Access Methods

        private void DataPortal_Fetch()
        {
            // The list is read-only to callers, so IsReadOnly is lifted while items are added and
            // change events are held back during the load. Both are restored after the reader and
            // connection are disposed.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLBudgetStatusGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            TLBudgetStatusInfo budgetStatusInfo = new TLBudgetStatusInfo(dr);
                            this.Add(budgetStatusInfo);
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Same load as above, but each row's IsObsolete is compared with the criteria before an
        /// item is built, so rows that don't match never become objects.
        /// </summary>
        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLBudgetStatusGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            if (dr.GetBoolean("IsObsolete")
                                .Equals(criteria))
                                this.Add(new TLBudgetStatusInfo(dr));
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
