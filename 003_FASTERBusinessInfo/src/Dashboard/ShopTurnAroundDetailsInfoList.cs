/*
 * Loads shop turnaround detail rows for one maintenance shop and hour window as a read-only list
 * of ShopTurnAroundDetailsInfo. GetInfoList packs its six filters into a private Criteria and
 * passes it to the CSLA DataPortal, which creates the list and calls DataPortal_Fetch. That method
 * always sends the shop, the hour window, the timeframe and the user, and adds organization and
 * asset status only when they are non-empty. It then runs Dashboard.ShopTurnAroundDetails and adds
 * one item per row, with the list writable and silent only during that load.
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
    public class ShopTurnAroundDetailsInfoList : ReadOnlyListBase<ShopTurnAroundDetailsInfoList, ShopTurnAroundDetailsInfo>
    {

        #region Constructor
        private ShopTurnAroundDetailsInfoList()
        { /* require use of factory methods */ }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Returns true for every caller, so the SecurityException branch in GetInfoList is not
        /// reached as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
       

        /// <summary>
        /// Arguments go to Criteria in the same order; orgnizations and assetStatus are both
        /// strings, so swapping them compiles but filters on the wrong values.
        /// </summary>
        public static ShopTurnAroundDetailsInfoList GetInfoList(int timeFrameStartHours, int? timeFrameEndHours, string maintShop, string orgnizations, string assetStatus,int timeFrame)
        {
            if (!ShopTurnAroundDetailsInfoList.CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ShopTurnAroundDetailsInfoList"));
            }

            // The data portal creates the list and calls DataPortal_Fetch, chosen because its
            // parameter type matches this Criteria.
            return DataPortal.Fetch<ShopTurnAroundDetailsInfoList>(new Criteria(timeFrameStartHours, timeFrameEndHours, maintShop, orgnizations, assetStatus, timeFrame));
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
                using (CommandWrapper cmd = zennotia.CreateCommand(CommandType.StoredProcedure, "Dashboard.ShopTurnAroundDetails"))
                {
                    cmd.Parameters.Add(zennotia.CreateParameter("@p_MaintShop", criteria.MaintShop));
                    cmd.Parameters.Add(zennotia.CreateParameter("@p_TimeFrameStartHours", criteria.TimeFrameStartHours));
                    // The nullable end hour is added whether or not it has a value, unlike the
                    // string filters below.
                    cmd.Parameters.Add(zennotia.CreateParameter("@p_TimeFrameEndHours", criteria.TimeFrameEndHours));
                    cmd.Parameters.Add(zennotia.CreateParameter("@p_TimeFrame", criteria.TimeFrame));
                    // Organization and asset status are left out when empty; a null string is not
                    // equal to string.Empty, so it is still added.
                    if (criteria.Orgnizations != string.Empty)
                    {
                        cmd.Parameters.Add(zennotia.CreateParameter("@p_AssetOrganization", criteria.Orgnizations));
                    }
                    if (criteria.AssetStatus != string.Empty)
                    {
                        cmd.Parameters.Add(zennotia.CreateParameter("@p_AssetStatus", criteria.AssetStatus));
                    }
                    cmd.Parameters.Add(zennotia.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                    // Dashboard timeout rather than the command default.
                    cmd.CommandTimeout = Function.DashboardKpiTimeout();
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // One item per row, in the returned order; no rows leaves the list empty.
                        while (rdr.Read())
                        {
                            this.Add(new ShopTurnAroundDetailsInfo(rdr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }


        #endregion

        #region Criteria
        [Serializable()]
        private class Criteria
        {
            private int _timeFrameStartHours;            
            private int? _timeFrameEndHours;
            private int _timeFrame;
            private string _maintShop;
            private string _orgnizations;
            private string _assetStatus;
            
            public Criteria(int timeFrameStartHours, int? timeFrameEndHours, string maintShop, string orgnizations,string assetStatus,int timeFrame)
            {
                _timeFrameStartHours = timeFrameStartHours;
                _timeFrameEndHours = timeFrameEndHours;
                _maintShop = maintShop;
                _orgnizations = orgnizations;
                _assetStatus = assetStatus;
                _timeFrame = timeFrame;
            }

            public int TimeFrameStartHours
            {
                get { return _timeFrameStartHours; }
            }

            public int? TimeFrameEndHours
            {
                get { return _timeFrameEndHours; }
            }

            public int TimeFrame
            {
                get { return _timeFrame; }
            }

            public string MaintShop
            {
                get { return _maintShop; }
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
