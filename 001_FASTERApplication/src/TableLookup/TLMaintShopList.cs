using System;
using System.Data;
using System.Linq;

using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup {
    /// <summary>
    /// TLMaintShopList (editable list).<br/>
    /// </summary>
    /// <remarks>
    /// This class contains <see cref="TLMaintShop"/> objects.
    /// </remarks>
    [Serializable]
    public class TLMaintShopList : BusinessListBase<TLMaintShopList, TLMaintShop>
    {
        #region Constructor

        /// <summary>
        /// Forces creation through GetTLMaintShopList so the data portal performs the load.
        /// </summary>
        private TLMaintShopList()
        { /* require use of factory method */ }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="TLMaintShopList"/> collection.
        /// </summary>
        public static TLMaintShopList GetTLMaintShopList()
        {
            // The empty Criteria exists only to select the DataPortal_Fetch(Criteria) overload; no
            // filter reaches the procedure.
            return DataPortal.Fetch<TLMaintShopList>(new Criteria());
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="TLMaintShopList"/> collection from the database.
        /// </summary>
        /// <param name="criteria">The fetch criteria.</param>
        protected void DataPortal_Fetch(Criteria criteria)
        {
            // Notifications are off while rows are added and turned back on afterwards; an
            // exception leaves them off.
            this.RaiseListChangedEvents = false;
            
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLMaintShopGet")) {
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true))) {
                    Fetch(dr);
                }
            }

            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a <see cref="TLMaintShop"/> collection from the database.
        /// </summary>
        /// <param name="rdr">The data reader.</param>
        protected void Fetch(NullableDataReader rdr)
        {
            while (rdr.Read()) {
                // The true argument is passed to each child as it is built from the row; its
                // meaning lives in TLMaintShop.
                TLMaintShop tLMaintShop = new TLMaintShop(rdr, true);
                base.Add(tLMaintShop);
            }
        }

        #endregion

        #region Criteria

        /// <summary>
        /// Criteria.
        /// </summary>
        [Serializable]
        protected class Criteria {
        }

        #endregion
    }
}
