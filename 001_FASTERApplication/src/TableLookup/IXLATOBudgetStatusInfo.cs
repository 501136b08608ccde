using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Read-only budget status, keyed by a status string; it has no factory of its own and is only
    /// built from list rows.
    /// </summary>
    [Serializable()]
    public class IXLATOBudgetStatusInfo : ReadOnlyBase<IXLATOBudgetStatusInfo>
    {
        #region Business Methods

        private static readonly PropertyInfo<string> BudgetStatusProperty = RegisterProperty<string>(typeof(IXLATOBudgetStatusInfo), new PropertyInfo<string>("BudgetStatus", "Budget Status"));
        public string BudgetStatus
        {
            get { return GetProperty(BudgetStatusProperty); }
        }

        private static readonly PropertyInfo<string> BudgetStatusDescProperty = RegisterProperty<string>(typeof(IXLATOBudgetStatusInfo), new PropertyInfo<string>("BudgetStatusDesc", "Budget Status Description"));
        public string BudgetStatusDesc
        {
            get { return GetProperty(BudgetStatusDescProperty); }
        }

        #endregion

        #region Constructor & Factory Methods

        /// <summary>
        /// Hidden constructor to prevent inappropriate instantiation
        /// </summary>
        IXLATOBudgetStatusInfo() { }

        /// <summary>
        /// Only the list creates these, from the reader's current row.
        /// </summary>
        internal IXLATOBudgetStatusInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// When overridden in a derived class, is called by the server-side DataPortal to retrieve information from the data source using the default data access stream.
        /// </summary>
        /// <param name="dr"></param>
        private void Fetch(NullableDataReader dr)
        {
            // Both columns are read as required strings; there is no GetIdValue override here,
            // unlike the other items.
            LoadProperty(BudgetStatusProperty, dr.GetString("BudgetStatus"));
            LoadProperty(BudgetStatusDescProperty, dr.GetString("BudgetStatusDesc"));
        }
        #endregion
    }
}
