/*
 * Holds the notes of one asset as a CSLA list of child AssetTemplateNote objects, filled from a
 * stored procedure result and saved as a whole through the list's own update.
 */
using System;
using Csla;
using System.Data;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class AssetTemplateNoteList : BusinessListBase<AssetTemplateNoteList, AssetTemplateNote>
    {
        #region Factory Methods

        private AssetTemplateNoteList() { }

        public static AssetTemplateNoteList GetAssetTemplateNoteList(int assetID)
        {
            return DataPortal.Fetch<AssetTemplateNoteList>(assetID);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Load a  business list child objects
        /// </summary>
        protected void DataPortal_Fetch(int assetID)
        {
            // List change events stay off while loading so each Add raises no notification, and
            // are switched back on afterwards.
            RaiseListChangedEvents = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetNoteGet"))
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
        /// Load data from reader
        /// </summary>
        protected void Fetch(NullableDataReader rdr)
        {
            // Each row becomes a child note that is already marked old, so loaded notes are not
            // inserted again on save.
            while (rdr.Read())
            {
                Add(new AssetTemplateNote(rdr, true));
            }
        }
        /// <summary>
        /// Save the business list child objects
        /// </summary>
        protected override void DataPortal_Update()
        {
            RaiseListChangedEvents = false;
            // Child_Update saves each changed or deleted child note while list change events are
            // suppressed.
            Child_Update();
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
