/*
 * Builds a read-only list of AssetHistoryInfo records for one asset, holding either every row from
 * the per-asset history procedure or the rows for a fiscal or calendar year with optional markup.
 * The two GetInfoList factories pass either a bare int or a Criteria object, and the data portal
 * picks the DataPortal_Fetch overload by that type. Each fetch unlocks the list, wraps every
 * reader row in an AssetHistoryInfo through its internal constructor, then locks the list again.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    ///  This class contains a collection of asset history reader objects.  This is for listing purposes only.  
    ///  It is read only and will not support either updates or inserts.
    /// </summary>
    [Serializable]
    public class AssetHistoryInfoList : ReadOnlyListBase<AssetHistoryInfoList, AssetHistoryInfo>
    {
        #region Constructor
        private AssetHistoryInfoList() { }
        #endregion

        #region Factory Methods

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Passes the asset ID itself as the criteria, so DataPortal_Fetch(int) handles the call;
        /// no period or markup value is sent.
        /// </summary>
        public static AssetHistoryInfoList GetInfoList(int assetID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetHistoryInfoList"));

            AssetHistoryInfoList returnObject = DataPortal.Fetch<AssetHistoryInfoList>(assetID);
            return returnObject;
        }

        public static AssetHistoryInfoList GetInfoList(int assetID, int year, int fiscalOrCalendarMonth, bool isIncludeMarkup)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetHistoryInfoList"));

            Criteria criteria = new Criteria(assetID, year, fiscalOrCalendarMonth, isIncludeMarkup);
            AssetHistoryInfoList returnObject = DataPortal.Fetch<AssetHistoryInfoList>(criteria);
            
            return returnObject;
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(Criteria criteria)
        {
            // Change notifications are switched off and the read-only lock lifted only while
            // loading. Both are restored at the end so callers receive a locked list.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false; // required for adding items to a ReadOnlyListBase business object

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure,
                    "faster.AssetHistoryForFiscalOrCalendarYear"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", criteria.AssetID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_Year", criteria.Year));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_Month", criteria.Month));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_IsIncludeMarkup", criteria.IsIncludeMarkup));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        while (dr.Read())
                        {
                            // Each item also reads its identity and period columns, because
                            // IsLifeToDate is false for items built through this constructor.
                            AssetHistoryInfo history = new AssetHistoryInfo(dr);
                            this.Add(history);
                        }
                }
            }
            
            
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        protected void DataPortal_Fetch(int criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false; // required for adding items to a ReadOnlyListBase business object

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                string sql = "faster.AssetHistoryGet";

                using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, sql))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        while (dr.Read())
                        {
                            AssetHistoryInfo history = new AssetHistoryInfo(dr);
                            this.Add(history);
                        }
                }
            }


            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion

        #region Criteria

        [Serializable]
        private class Criteria
        {
            readonly int _assetID;
            readonly int _month;
            readonly int _year;
            readonly bool _isIncludeMarkup;

            public int AssetID
            {
                get { return _assetID; }
            }

            public int Month
            {
                get { return _month; }
            }

            public int Year
            {
                get { return _year; }
            }

            public bool IsIncludeMarkup
            {
                get { return _isIncludeMarkup; }
            }

            /// <summary>
            /// Takes year before month, unlike the single-record Criteria, which takes month before
            /// year; swapped arguments would still compile.
            /// </summary>
            public Criteria(int assetID, int year, int month, bool IsIncludeMarkup)
            {
                _assetID = assetID;
                _year = year;
                _month = month;
                _isIncludeMarkup = IsIncludeMarkup;
            }
        }
        #endregion
    }
}
