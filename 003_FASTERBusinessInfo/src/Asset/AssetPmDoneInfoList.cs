using System;
using System.Collections.Generic;
using System.Data;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// List of AssetPmDoneInfo -- Read Only
    /// </summary>
    [Serializable]
    public class AssetPmDoneInfoList : ReadOnlyListBase<AssetPmDoneInfoList, AssetPmDoneInfo>
    {
        /// <summary>
        /// Private constructor
        /// </summary>
        private AssetPmDoneInfoList()
        { /* require use of factory methods */ }

        /// <summary>
        /// Check if user has permission to read data
        /// </summary>
        /// <returns>True if user has permission to read data</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Get latest PM date done for each PM no. for various reports
        /// </summary>
        public static AssetPmDoneInfoList GetInfoList(int assetID)
        {
            if (!AssetPmDoneInfoList.CanGetObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "AssetPmDoneInfoList"));
            }
            return DataPortal.Fetch<AssetPmDoneInfoList>(assetID);
        }

        /// <summary>
        /// Fetch object for various report
        /// </summary>
        protected void DataPortal_Fetch(int criteria)
        {
            // Keeps the first row seen for each Pm; with rows ordered latest first by the
            // procedure, that is the latest completion, as the summary above says.
            HashSet<string> pmNoList = new HashSet<string>();
            //Enable/Disable list changed events
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            //Connect to database to get returned result
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Asset.PmDoneGet"))                
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Pm is read before the object is built so duplicates are skipped without
                        // creating an AssetPmDoneInfo.
                        string pmNo = string.Empty;
                        while (dr.Read())
                        {
                            pmNo = dr.GetString("Pm");
                            // Later rows with a Pm already present are dropped: for rows A, B, A
                            // the list holds A and B, keeping the first A.
                            if (!pmNoList.Contains(pmNo))
                            {
                                AssetPmDoneInfo assetPmDoneInfo = new AssetPmDoneInfo(dr);
                                Add(assetPmDoneInfo);
                                pmNoList.Add(pmNo);
                            }
                        }
                    }
                }
            }

            //Enable/Disable list changed events
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
    }
}
