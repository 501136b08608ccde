/*
 * Loads every contact-and-role row for one asset into a read-only list through the data portal.
 * GetInfoList checks CanGetObject, which here always returns true, and then DataPortal_Fetch runs
 * the stored procedure. The fetch unlocks the list, adds one item per reader row, and locks it
 * again.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
	/// <summary>
	/// AssetTemplateContactAndRoleInfoList (read only list).
	/// </summary>
	[Serializable]
    public class AssetTemplateContactAndRoleInfoList : ReadOnlyListBase<AssetTemplateContactAndRoleInfoList, AssetTemplateContactAndRoleInfo>
    {

        #region  Factory Methods


        private AssetTemplateContactAndRoleInfoList()
        {
            //Prevent Direct Creation
        }


        /// <summary>
        /// Whether the object can be retrieved
        /// </summary>
        /// <returns>True, if the object can be retrieved</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method for returning a AssetTemplateContactAndRoleInfoList object from
        /// an asset ID.
        /// </summary>
        public static AssetTemplateContactAndRoleInfoList GetInfoList(int assetID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateContactAndRoleInfoList"));
            }
            return DataPortal.Fetch<AssetTemplateContactAndRoleInfoList>(assetID);
        }
        
        #endregion

        #region  Data Access


        private void DataPortal_Fetch(int criteria)
        {
            // List-change events are turned off and the list is unlocked while rows are added, so
            // Add is allowed on the read-only list and no notification fires per row.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                using (CommandWrapper cwrapper = 
                    cm.CreateCommand(CommandType.StoredProcedure, "faster.AssetContactGetAllByAssetID"))
                {
                    cwrapper.Parameters.Add(cm.CreateParameter("@p_AssetID", criteria));

                    using (var dr = new NullableDataReader(cwrapper.ExecuteReader(true)))
                        while (dr.Read())
                        {
                            // Each row becomes one item through the reader constructor. No rows
                            // leaves the list empty, unlike the single-item fetch, which throws.
                            Add(new AssetTemplateContactAndRoleInfo(dr));
                        }
                }

            // The list is locked again before events are turned back on, so callers only ever see
            // the finished, read-only list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion

    }

}
