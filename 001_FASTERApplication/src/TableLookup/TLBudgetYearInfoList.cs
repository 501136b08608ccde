/*
 * Read-only list of budget-year info items, loaded either in full or filtered by the obsolete
 * flag. Both factory methods check CanGetObject and call the data portal, which selects the
 * parameterless or the bool DataPortal_Fetch. Each fetch runs faster.TLBudgetYearGet with no
 * parameters and builds one TLBudgetYearInfo per row through its internal reader constructor.
 */
using System;
using FASTER.Application.Common;
using Csla;
using System.Data;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class TLBudgetYearInfoList : ReadOnlyListBase<TLBudgetYearInfoList, TLBudgetYearInfo>
    {
        #region Constructors

        private TLBudgetYearInfoList() { }

        #endregion

        #region Security

        /// <summary>
        /// Returns true unconditionally, so neither factory method throws.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        public static TLBudgetYearInfoList GetInfoList()
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLBudgetYearInfoList"));
            }

            return DataPortal.Fetch<TLBudgetYearInfoList>();
        }


        public static TLBudgetYearInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLBudgetYearInfoList"));
            }

            return DataPortal.Fetch<TLBudgetYearInfoList>(isObsolete);
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch()
        {
            // Change notifications are paused and the read-only flag is lifted only while rows are
            // added, because Add is refused on a read-only list. Both are restored after the
            // reader closes.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLBudgetYearGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLBudgetYearInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }


        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLBudgetYearGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Filtering happens here, not in the database: every row is read, and
                            // only those whose IsObsolete equals the argument are added. For
                            // example, GetInfoList(false) returns the rows not marked obsolete.
                            if (dr.GetBoolean("IsObsolete").Equals(criteria))
                            {
                                this.Add(new TLBudgetYearInfo(dr));
                            }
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
