/*
 * Child collection of cycle rows for an asset, filled from a stored procedure called with the
 * asset ID and the current user ID. Each result row becomes one IncomingAssetSaCycle.
 * IncomingAssetSa creates it empty and then calls Fetch.
 */
using System;
using System.Data;
using System.Net;
using System.Security;

using Csla;
using Csla.Data;

using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    [Serializable()]
    public class IncomingAssetSaCycleList : BusinessListBase<IncomingAssetSaCycleList, IncomingAssetSaCycle>
    {
        #region Constructors

        /// <summary>
        /// Private so instances come only from NewAssetSaCycleList; MarkAsChild makes CSLA treat
        /// the list as part of its parent.
        /// </summary>
        private IncomingAssetSaCycleList()
        {
            MarkAsChild();
        }



        /// <summary>
        /// The assetID is not used. Contains compares by "AssetSaID:SaCycleType", the same for every
        /// unsaved item, so a new item is added without the Contains check.
        /// </summary>
        public void AddSaCyle(int assetID)
        {
            IncomingAssetSaCycle newIncomingAssetSaCycle = IncomingAssetSaCycle.NewAssetSaCycle();
            if (newIncomingAssetSaCycle.IsNew || ! Contains(newIncomingAssetSaCycle)) this.Add(newIncomingAssetSaCycle);
        }
        #endregion

        #region Factory Methods

        internal static IncomingAssetSaCycleList NewAssetSaCycleList()
        {
            return new IncomingAssetSaCycleList();
        }

        #region Authorization Rules

        #region CanGetObject

        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #endregion
        #region Data Access
        #region DataPortal Methods

        #region Fetch

        /// <summary>
        /// Appends to the current contents without clearing; the reader is disposed before the
        /// command and then the context.
        /// </summary>
        internal void Fetch(int assetID)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaCyclesGetAllByAssetID"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", Function.GetCurrentUserID()));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (rdr.Read())
                        {
                            this.Add(new IncomingAssetSaCycle(rdr));
                        }


                    }
                }
            }

        }

        #endregion

        #endregion

        #endregion
        #endregion

    }
}
