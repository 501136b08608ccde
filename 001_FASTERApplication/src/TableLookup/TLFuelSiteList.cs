/*
 * Editable list of TLFuelSite objects, loaded from faster.TLFuelSiteGet with no parameters. The
 * factory passes an empty Criteria object so the data portal has an argument to route to
 * DataPortal_Fetch(Criteria). Fetch turns each reader row into a TLFuelSite through its internal
 * constructor, which marks the item as already stored.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using Csla.Core;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class TLFuelSiteList : BusinessListBase<TLFuelSiteList, TLFuelSite>
    {
        #region Criteria

        /// <summary>
        /// Carries no data. It is serializable because the data portal may pass it across a process
        /// boundary.
        /// </summary>
        [Serializable]
        protected class Criteria
        {
            public Criteria()
            { }
        }

        private TLFuelSiteList() { }

        #endregion

        #region Data Access

        public static TLFuelSiteList GetTLFuelSiteList()
        {
            return DataPortal.Fetch<TLFuelSiteList>(new Criteria());
        }

        protected void DataPortal_Fetch(Criteria criteria)
        {
            // Change events stay off while rows are added and are switched on again after the
            // reader is disposed.
            this.RaiseListChangedEvents = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFuelSiteGet"))
                {
                    using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        Fetch(rdr);
                    }
                }
            }
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Reads from the reader's current position to its end. A reader that has already been
        /// advanced would skip rows.
        /// </summary>
        protected void Fetch(SafeDataReader rdr)
        {
            while (rdr.Read())
            {
                TLFuelSite tLFuelSite = new TLFuelSite(rdr);
                this.Add(tLFuelSite);
            }
        }

        #endregion
    }
}
