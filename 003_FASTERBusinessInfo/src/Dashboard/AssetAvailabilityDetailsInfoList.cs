/*
 * Loads per-asset productivity rows for the availability detail dashboard by running one stored
 * procedure. GetInfoList packs its five filter arguments into a private Criteria object and hands
 * it to the CSLA data portal, which calls DataPortal_Fetch with it. That method turns the criteria
 * into procedure parameters and leaves out optional ones whose values mean no filter. It adds the
 * current user's ID and wraps each returned row in an AssetAvailabilityDetailsInfo. The list is
 * unlocked only while it is being filled.
 */
using System;
using Csla;
using System.Collections.Generic;
using System.Data;
using FASTER.Application.Common;
using FASTER.Application;
using FASTER.Application.Security;
using FASTER.Data.Caching;


namespace FASTER.BusinessInfo.Dashboard
{
    /// <summary>
    /// This object contains  AssetAvailabilityDetailsInfo   List for a AssetNumber.to get downtime equipment list
    /// </summary>
    [Serializable()]
    public class AssetAvailabilityDetailsInfoList : ReadOnlyListBase<AssetAvailabilityDetailsInfoList, AssetAvailabilityDetailsInfo>
    {


        #region Data Access
        #region Constructor
        public AssetAvailabilityDetailsInfoList() { }
        #endregion

        #region Filter Critrea
        /// <summary>
        /// Serializable because the data portal may carry the criteria to the server side. The
        /// fields are readonly and set once in the constructor, so a criteria object cannot change
        /// after GetInfoList builds it.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _timeFrame;
            private readonly int _groupByComponent = 1;
            private readonly string _groupByComponentCode;
            private readonly string _organizations;
            private readonly string _assetStatus;
            public int TimeFrame { get { return _timeFrame; } }
            public int GroupByComponent { get { return _groupByComponent; } }
            public string GroupByComponentCode { get { return _groupByComponentCode; } }
            public string Organizations { get { return _organizations; } }
            public string AssetStatus { get { return _assetStatus; } }

            public Criteria(int timeFrame, int groupByComponent, string groupByComponentCode, string organizations,
                            string assetStatus)
            {
                _timeFrame = timeFrame;
                _groupByComponentCode = groupByComponentCode;
                _groupByComponent = groupByComponent;
                _organizations = organizations;
                _assetStatus = assetStatus;
            }
        }
        #endregion



        public static bool CanGetObject()
        {
            return true;
        }

        #endregion // Data Access


        #region Business Methods


        /// <summary>
        /// Gets the AssetAvailabilityDetailsInfoList .
        /// </summary>
        public static AssetAvailabilityDetailsInfoList GetInfoList(int timeFrame, int groupByComponent,
                                                                       string groupByComponentCode,
                                                                       string organizations,
                                                                       string assetStatus)
        {
            // Throws only when CanGetObject returns false, and as written it returns true.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetAvailabilityDetailsInfoList"));

            return DataPortal.Fetch<AssetAvailabilityDetailsInfoList>(new Criteria(timeFrame, groupByComponent, groupByComponentCode, organizations, assetStatus));
        }


        private void DataPortal_Fetch(Criteria criteria)
        {
            // Adding to a CSLA read-only list throws unless IsReadOnly is false. Switching off
            // ListChanged events avoids one notification per added row. Both flags are set back
            // after the reader is drained.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            // The connection, command and reader are each disposed by their using blocks,
            // innermost first.
            using (ZennotiaConnectionManager connection = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = connection.CreateCommand(CommandType.StoredProcedure, "Dashboard.AssetAvailabilityDetails"))
                {
                    command.Parameters.Add(connection.CreateParameter("@p_TimeFrame", criteria.TimeFrame));
                    // A zero value leaves @p_GroupByComponent off the command entirely. The code
                    // parameter on the next line is added regardless, so GroupByComponent 0 with
                    // code "X" still sends @p_GroupByComponentCode = "X".
                    if (criteria.GroupByComponent != 0)
                    {
                        command.Parameters.Add(connection.CreateParameter("@p_GroupByComponent", criteria.GroupByComponent));
                    }
                    command.Parameters.Add(connection.CreateParameter("@p_GroupByComponentCode", criteria.GroupByComponentCode));
                    // Only an exactly empty string omits this filter. A null string is not equal
                    // to string.Empty, so it is still added as a parameter, and the same holds for
                    // AssetStatus below.
                    if (criteria.Organizations != string.Empty)
                    {
                        command.Parameters.Add(connection.CreateParameter("@p_Organizations", criteria.Organizations));
                    }
                    if (criteria.AssetStatus != string.Empty)
                    {
                        command.Parameters.Add(connection.CreateParameter("@p_AssetStatus", criteria.AssetStatus));
                    }

                    // The cast throws InvalidCastException if the current principal's identity is
                    // not a ZENNOTIAIdentity. The user ID is sent with every request.
                    ZENNOTIAIdentity identity = (ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity;
                    command.Parameters.Add(connection.CreateParameter("@p_UserID", identity.UserId));

                    // Set the Database Command TimeOut
                    command.CommandTimeout = Function.DashboardKpiTimeout();

                    // Each Read() moves to the next row before a new AssetAvailabilityDetailsInfo
                    // copies it, so rows enter the list in the order the procedure returns them. A
                    // result with no rows leaves the list empty rather than failing.
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dr.Read())
                            Add(new AssetAvailabilityDetailsInfo(dr));
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }


        #endregion
    }
}
