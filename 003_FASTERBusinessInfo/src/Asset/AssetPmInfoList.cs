/*
 * Builds a read-only list of asset PMs in two ways. An asset ID loads all PMs of that asset
 * together with their descriptions. A due-date window loads the PMs due for an automatic e-mail,
 * and these items carry the asset number instead of the description. GetInfoList runs the
 * CanGetObject gate first, which always passes; GetInfoListByPmDue goes straight to the data
 * portal. The due-date criteria turns its three dates into UTC when it is built, before any fetch
 * sees them.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// List of AssetPmInfo
    /// </summary>
    [Serializable]
    public class AssetPmInfoList :
        ReadOnlyListBase<AssetPmInfoList, AssetPmInfo>
    {
        /// <summary>
        /// Private constructor
        /// </summary>
        private AssetPmInfoList()
        { /* require use of factory methods */ }

        /// <summary>
        /// Check if user has permission to read data
        /// </summary>
        /// <returns>True if user has permission to read data</returns>
        public static bool CanGetObject()
        {
            // Always true, so the guard in GetInfoList never throws as written.
            return true;
        }

        /// <summary>
        /// Get asset PM info list
        /// </summary>
        public static AssetPmInfoList GetInfoList(int assetID)
        {
            if (!AssetPmInfoList.CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetPmInfoList"));
            }
            return DataPortal.Fetch<AssetPmInfoList>(assetID);
        }

        /// <summary>
        /// Get asset PM info list for sending auto email
        /// </summary>
        public static AssetPmInfoList GetInfoListByPmDue(bool isPendingEmails, int autoEmailTemplateID, DateTime? previousOccurenceDate, DateTime currentOccurenceDate, DateTime? nextOccurenceDate)
        {
            // No CanGetObject call here; the criteria constructor converts the dates to UTC before
            // the data portal sees them.
            return DataPortal.Fetch<AssetPmInfoList>(new AssetPmDueDateCriteria(isPendingEmails, autoEmailTemplateID, previousOccurenceDate, currentOccurenceDate, nextOccurenceDate));
        }

        /// <summary>
        /// Fetch object for various report
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            //Enable/Disable list changed events
            RaiseListChangedEvents = false;
            // Unlocked so Add is accepted; it is locked again after the loop.
            IsReadOnly = false;

            //Connect to database to get returned result
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The same procedure that AssetPmInfo uses for its hierarchical lookup, called
                // here without @p_HierarchyHighestPm, and every row is kept.
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmGetAllByAssetID"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // false selects the description variant, so AssetNumber stays unset on
                            // these items.
                            Add(new AssetPmInfo(dr, false));
                        }
                    }
                }
            }

            //Enable/Disable list changed events
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Fetch object for various report
        /// </summary>
        private void DataPortal_Fetch(AssetPmDueDateCriteria assetPmDueDateCriteria)
        {
            //Enable/Disable list changed events
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            //Connect to database to get returned result
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmWithDueGet"))
                {
                    // A timeout of 0 makes ADO.NET wait with no limit, so a slow due-date query is
                    // never stopped by a timeout.
                    cmd.CommandTimeout = 0;
                    // The flag is sent only when false; when true, the parameter is left out and
                    // its value is left to the procedure.
                    if (!assetPmDueDateCriteria.IsPendingEmails)
                    {
                        cmd.Parameters.Add(mgr.CreateParameter("@p_IsPendingEmails", assetPmDueDateCriteria.IsPendingEmails));
                    }
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AutoEmailTemplateID", assetPmDueDateCriteria.AutoEmailTemplateID));
                    // Previous and next dates may be null, while the current date is always
                    // present; all three are already in UTC.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_PreviousOccurrenceDate", assetPmDueDateCriteria.PreviousOccurenceDate));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_CurrentOccurrenceDate", assetPmDueDateCriteria.CurrentOccurenceDate));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_NextOccurrenceDate", assetPmDueDateCriteria.NextOccurenceDate));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // true selects the e-mail variant, so each row must carry AssetNumber
                            // and PmDesc stays unset.
                            Add(new AssetPmInfo(dr, true));
                        }
                    }
                }
            }

            //Enable/Disable list changed events
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Asset PM due date criteria
        /// </summary>
        [Serializable]
        private class AssetPmDueDateCriteria
        {
            private readonly bool _isPendingEmails;
            private readonly int _autoEmailTemplateID;
            /// <summary>
            /// Nullable because a window may have no previous or no next occurrence, while the
            /// current occurrence is required.
            /// </summary>
            private readonly DateTime? _previousOccurenceDate;
            private readonly DateTime _currentOccurenceDate;
            private readonly DateTime? _nextOccurenceDate;

            /// <summary>
            /// IsPendingEmails
            /// </summary>
            public bool IsPendingEmails
            {
                get { return _isPendingEmails; }
            }

            /// <summary>
            /// AutoEmailTemplateID
            /// </summary>
            public int AutoEmailTemplateID
            {
                get { return _autoEmailTemplateID; }
            }

            /// <summary>
            /// PreviousOccurenceDate
            /// </summary>
            public DateTime? PreviousOccurenceDate
            {
                get { return _previousOccurenceDate; }
            }

            /// <summary>
            /// CurrentOccurenceDate
            /// </summary>
            public DateTime CurrentOccurenceDate
            {
                get { return _currentOccurenceDate; }
            }

            /// <summary>
            /// NextOccurenceDate
            /// </summary>
            public DateTime? NextOccurenceDate
            {
                get { return _nextOccurenceDate; }
            }

            /// <summary>
            /// Asset PM due date criteria constructor
            /// </summary>
            public AssetPmDueDateCriteria(bool isPendingEmails, int autoEmailTemplateID, DateTime? previousOccurenceDate, DateTime currentOccurenceDate, DateTime? nextOccurenceDate)
            {
                _isPendingEmails = isPendingEmails;
                _autoEmailTemplateID = autoEmailTemplateID;
                // Each date is converted with Function.ToUtc when the criteria is built, so
                // callers pass local times and the procedure gets UTC values.
                _previousOccurenceDate = Function.ToUtc(previousOccurenceDate);
                _currentOccurenceDate = Function.ToUtc(currentOccurenceDate);
                _nextOccurenceDate = Function.ToUtc(nextOccurenceDate);
            }
        }
    }
}
