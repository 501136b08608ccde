/*
 * Loads every template PM row for one asset through a single stored procedure and adds each row as
 * an AssetTemplatePm child. Saving the list hands the work to Child_Update, which saves the
 * children. List-changed notifications are turned off during both operations and turned back on
 * afterwards.
 */
using System;
using Csla;
using Csla.Core;
using Csla.Data;
using System.Data;
using System.Data.SqlClient;
using FASTER.Application.Common;
using Csla.DataPortalClient;
using System.Transactions;

namespace FASTER.Business.Asset
{

    [Serializable]
    public class AssetTemplatePmList : BusinessListBase<AssetTemplatePmList, AssetTemplatePm>
    {

        #region Factory Methods

        private AssetTemplatePmList()
        { /* require use of factory methods */
        }

        public static AssetTemplatePmList GetAssetTemplatePmList(int assetID)
        {
            // The asset ID itself is the fetch criteria, matched by the int parameter of
            // DataPortal_Fetch.
            return DataPortal.Fetch<AssetTemplatePmList>(assetID);
        }

        #endregion

        #region Data Access

        protected void DataPortal_Fetch(int assetID)
        {
            // Notifications stay off while rows are added, so listeners are not signalled once per
            // item.
            RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmGetAllByAssetID"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        Fetch(rdr);
                    }
                }    
            }

            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Reads until the reader is exhausted; an asset with no rows leaves the list empty.
        /// </summary>
        protected void Fetch(NullableDataReader rdr)
        {
            while (rdr.Read())
                Add(new AssetTemplatePm(rdr, true));
        }

        protected override void DataPortal_Update()
        {
            RaiseListChangedEvents = false;

            Child_Update();

            RaiseListChangedEvents = true;
        }

        #endregion

    }
}
