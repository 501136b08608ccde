/*
 * Holds the editable list of alert lookup rows, loaded either in full or filtered by alert code
 * through the same maint.AlertLookupGet procedure the single object uses. Each row becomes an
 * AlertLookup through its reader constructor, so items start as existing children. Saving the list
 * runs locally and hands each item to its Child_ methods.
 */
using System;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.Business.Maintenance
{
    using Csla;
    using Csla.Data;

    [Serializable]
    public class AlertLookupList : BusinessListBase<AlertLookupList, AlertLookup>
    {

        #region Constructor & Life Cycle

        // Prevent direct creation
        private AlertLookupList() { /* require use of factory method */ }

        /// <summary>
        /// Loads a new instance of <see cref="AlertLookupList"/> object.
        /// </summary>
        public static AlertLookupList GetAlertLookup()
        {
            return DataPortal.Fetch<AlertLookupList>();
        }

        public static AlertLookupList GetAlertLookup(string alertCode)

        {
            return DataPortal.Fetch<AlertLookupList>(alertCode);
        }

        #endregion

        #region Data Access Portal

        [RunLocal]
        [Transactional(TransactionalTypes.Manual)]
        protected override void DataPortal_Update()
        {
            // The CSLA list base saves deleted, new and changed children through their Child_
            // methods.
            Child_Update();
        }

        private void DataPortal_Fetch()
        {

            // List change events are turned off while rows are added and turned back on at the
            // end, so bound consumers get no event per row.
            this.RaiseListChangedEvents = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "maint.AlertLookupGet"))
                {
                    using (var rdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        while (rdr.Read())
                            Add(new AlertLookup(rdr));
                    }
                }
            }

            this.RaiseListChangedEvents = true;
        }
        private void DataPortal_Fetch(string criteria)
        {

            this.RaiseListChangedEvents = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "maint.AlertLookupGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AlertCode", criteria));

                    using (var rdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        while (rdr.Read())
                            Add(new AlertLookup(rdr));
                    }
                }
            }

            this.RaiseListChangedEvents = true;
        }

        #endregion
    }
}
