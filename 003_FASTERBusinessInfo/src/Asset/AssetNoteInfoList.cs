/*
 * Builds a read-only list of every note for one asset by running the note stored procedure with an
 * asset ID. Each row becomes a note object through its reader constructor.
 */
namespace FASTER.BusinessInfo.Asset
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using Csla;
    using FASTER.Application.Common;

    [Serializable]
    public class AssetNoteInfoList : ReadOnlyListBase<AssetNoteInfoList, AssetNoteInfo>
    {
        private AssetNoteInfoList()
        { }

        public static bool CanGetObject()
        {
            return true;
        }

        public static AssetNoteInfoList GetInfoList(int assetID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetNoteInfoList"));
            }

            return DataPortal.Fetch<AssetNoteInfoList>(assetID);
        }

        /// <summary>
        /// Runs through the data portal once per fetch; an asset with no notes yields an empty
        /// list, not an error.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // List-changed events are switched off during the load so that no event fires for each
            // added item.
            RaiseListChangedEvents = false;
            // The list must be writable for Add to work; it is locked again once the reader loop
            // ends.
            IsReadOnly = false;
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetNoteGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new AssetNoteInfo(dr));
                        }
                    }
                }
            }
            // Both flags are restored only after every row is added, so listeners see the finished
            // list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
    }
}
