/*
 * Builds a read-only list of AssetTemplateNoteInfo items for one asset. It calls
 * faster.AssetNoteGet with @p_AssetID and builds each item from the current row through the item's
 * internal reader constructor. The item's Fetch runs once per row, including its PersonInfo cache
 * lookup for the creator's name.
 */
using Csla;
using System;
using System.Data;
using System.Security;
using Csla.Security;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    [Serializable]
    public class AssetTemplateNoteInfoList : ReadOnlyListBase<AssetTemplateNoteInfoList, AssetTemplateNoteInfo>
    {
        #region Factory Methods

        private AssetTemplateNoteInfoList() { }

        #endregion

        #region Data Access

        /// <summary>
        /// Determines whether the list can be retrieved.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Returns a Asset Note Info list.
        /// </summary>
        /// <param name="assetID">The asset ID.</param>
        public static AssetTemplateNoteInfoList GetInfoList(int assetID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(
                    ExceptionResources.ObjectViewNotAllowed,
                    "AssetTemplateNoteInfoList"));
            return DataPortal.Fetch<AssetTemplateNoteInfoList>(assetID);
        }

        private void DataPortal_Fetch(int criteria)
        {
            // Change events are turned off and the read-only lock is lifted only while rows are
            // added, then both are restored. An asset with no notes gives an empty list, with no
            // exception.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var connection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = connection.CreateCommand(CommandType.StoredProcedure, "faster.AssetNoteGet"))
                {
                    command.Parameters.Add(connection.CreateParameter("@p_AssetID", criteria));

                    using (var dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            Add(new AssetTemplateNoteInfo(dr));
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
