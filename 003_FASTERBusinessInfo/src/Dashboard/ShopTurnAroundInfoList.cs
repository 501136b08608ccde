/*
 * Loads the shop turnaround dashboard as a read-only list of ShopTurnAroundInfo, one item per
 * maintenance shop row. GetInfoList packs organization, asset status, time frame, three per-frame
 * thresholds and the below-threshold flag into a Criteria and hands it to the CSLA DataPortal. The
 * portal creates the list and calls DataPortal_Fetch. That method builds the parameter set for
 * Dashboard.ShopTurnAround from those values and the current user, runs it, and adds an item per
 * row. The list accepts additions only during that load.
 */
using System;
using System.Linq;
using Csla;
using System.Data;
using System.Security.Principal;
using System.Data.Common;
using System.Web.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Dashboard
{
    #region Data Access

    [Serializable()]
    public class ShopTurnAroundInfoList : ReadOnlyListBase<ShopTurnAroundInfoList, ShopTurnAroundInfo>
    {

        #region Constructor
        private ShopTurnAroundInfoList()
        { /* require use of factory methods */ }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Returns true for every caller, so GetInfoList's SecurityException branch is not reached
        /// as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
       

        /// <summary>
        /// The three thresholds reach the database only when showOnlyBelowThreshold is true;
        /// otherwise they are carried in Criteria but never sent.
        /// </summary>
        public static ShopTurnAroundInfoList GetInfoList(string orgnizations, string assetStatus, int timeFrame, decimal thresholdForTimeFrame1, decimal thresholdForTimeFrame2, decimal thresholdForTimeFrame3, bool showOnlyBelowThreshold)
        {
            if (!ShopTurnAroundInfoList.CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ShopTurnAroundInfoList"));
            }

            // The data portal constructs the list and calls DataPortal_Fetch, chosen because its
            // parameter type matches this Criteria.
            return DataPortal.Fetch<ShopTurnAroundInfoList>(new Criteria(orgnizations, assetStatus, timeFrame, thresholdForTimeFrame1, thresholdForTimeFrame2, thresholdForTimeFrame3, showOnlyBelowThreshold));
        }

        #endregion

        #region Data Access

        // called to load data from the database
        private void DataPortal_Fetch(Criteria criteria)
        {

            // Lifts the read-only lock and mutes change events so rows can be added in bulk; both
            // are restored after the reader loop.
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager zennotia = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = zennotia.CreateCommand(CommandType.StoredProcedure, "Dashboard.ShopTurnAround"))
                {
                    cmd.Parameters.Add(zennotia.CreateParameter("@p_TimeFrame", criteria.TimeFrame));
                    // All three thresholds are sent together or not at all: with the flag false,
                    // thresholds of 80, 90 and 95 add no parameter; with it true, each is sent
                    // under its own name.
                    if (criteria.ShowOnlyBelowThreshold)
                    {
                        cmd.Parameters.Add(zennotia.CreateParameter("@p_ThresholdForTimeFrame1", criteria.ThresholdForTimeFrame1));
                        cmd.Parameters.Add(zennotia.CreateParameter("@p_ThresholdForTimeFrame2", criteria.ThresholdForTimeFrame2));
                        cmd.Parameters.Add(zennotia.CreateParameter("@p_ThresholdForTimeFrame3", criteria.ThresholdForTimeFrame3));
                    }
                    // Unlike the thresholds and the string filters, the current user's ID is
                    // always sent.
                    cmd.Parameters.Add(zennotia.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    // Empty organization or status strings leave out their parameter; a null
                    // string is not equal to string.Empty, so it is still added.
                    if (criteria.Orgnizations != string.Empty)
                    {
                        
                        cmd.Parameters.Add(zennotia.CreateParameter("@p_AssetOrganization", criteria.Orgnizations));
                    }
                    if (criteria.AssetStatus != string.Empty)
                    {
                        cmd.Parameters.Add(zennotia.CreateParameter("@p_AssetStatus", criteria.AssetStatus));
                    }
                    // Dashboard timeout rather than the command default.
                    cmd.CommandTimeout = Function.DashboardKpiTimeout();
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // One item per row, in the returned order; no rows leaves the list empty.
                        while (rdr.Read())
                        {
                            this.Add(new ShopTurnAroundInfo(rdr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }


        #endregion

        #region Criteria
        /// <summary>
        /// Public, but it has no parameterless constructor and its fields are written only in the
        /// constructor, so each instance keeps the values it was built with.
        /// </summary>
        [Serializable()]
        public class Criteria
        {
            private string _orgnizations;
            
            private int _timeFrame;
            private string _assetStatus;
            private decimal _thresholdForTimeFrame1;
            private decimal _thresholdForTimeFrame2;
            private decimal _thresholdForTimeFrame3;
            private bool _showOnlyBelowThreshold;
            public Criteria(string orgnizations, string assetStatus,int timeFrame,decimal thresholdForTimeFrame1,decimal thresholdForTimeFrame2,decimal thresholdForTimeFrame3,bool showOnlyBelowThreshold)
            {
                _orgnizations = orgnizations;
                _assetStatus = assetStatus;
                _timeFrame = timeFrame;
                _showOnlyBelowThreshold = showOnlyBelowThreshold;
                _thresholdForTimeFrame1 = thresholdForTimeFrame1;
                _thresholdForTimeFrame2 = thresholdForTimeFrame2;
                _thresholdForTimeFrame3 = thresholdForTimeFrame3;
            }
            public int TimeFrame
            {
                get { return _timeFrame; }
            }
            
            public decimal ThresholdForTimeFrame1
            {
                get { return _thresholdForTimeFrame1; }
            }

            public decimal ThresholdForTimeFrame2
            {
                get { return _thresholdForTimeFrame2; }
            }

            public decimal ThresholdForTimeFrame3
            {
                get { return _thresholdForTimeFrame3; }
            }

            public bool ShowOnlyBelowThreshold
            {
                get { return _showOnlyBelowThreshold; }
            }

            public string AssetStatus
            {
                get { return _assetStatus; }
            }

            public string Orgnizations
            {
                get { return _orgnizations; }
            }
        }
        #endregion

    }
    #endregion


}
