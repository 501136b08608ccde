/*
 * Loads read-only warranty expiry records for one issued warranty. One class holds a date cycle,
 * which carries an expiry date, and the other holds a meter cycle, which carries an expiry
 * reading. Each internal GetInfo passes the warranty ID to the CSLA data portal, which runs that
 * class's DataPortal_Fetch. That method opens a multi-tenant connection, calls a stored procedure
 * with @p_IssueWarrantyID and copies the first returned row into properties through Fetch. An
 * empty result raises DataPortalException, and the reader constructors reuse the same Fetch for a
 * row a caller has already positioned.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable]
    public class WarrantyDateCycleInfo : ReadOnlyBase<WarrantyDateCycleInfo>
    {
        #region Public Properties

        #region Optimized Properties

        /// <summary>
        /// Registered CSLA property metadata; values are set only through LoadProperty in Fetch,
        /// which is why the public property has a getter and no setter.
        /// </summary>
        private static readonly PropertyInfo<int> DateCycleIDProperty = RegisterProperty<int>(typeof(WarrantyDateCycleInfo), new PropertyInfo<int>("DateCycleID", "Date Cycle ID"));
        public int DateCycleID
        {
            get
            {
                return GetProperty(DateCycleIDProperty);
            }
        }

        private static readonly PropertyInfo<int> IssueWarrantyIDProperty = RegisterProperty<int>(typeof(WarrantyDateCycleInfo), new PropertyInfo<int>("IssueWarrantyID", "Issue Warranty ID"));
        public int IssueWarrantyID
        {
            get
            {
                return GetProperty(IssueWarrantyIDProperty);
            }
        }

        private static readonly PropertyInfo<DateTime> ExpireDateProperty = RegisterProperty<DateTime>(typeof(WarrantyDateCycleInfo), new PropertyInfo<DateTime>("ExpireDate", "Expire Date"));
        public DateTime ExpireDate
        {
            // The loaded value passes through Function.ToLocalTime on every read, so callers see
            // the converted time while the stored field keeps what the reader returned.
            get { return Function.ToLocalTime(GetProperty(ExpireDateProperty)); }
        }

        #endregion

        #endregion


        #region Class Constructor

        /// <summary>
        /// Private so instances come only from the data portal or the reader constructor.
        /// </summary>
        private WarrantyDateCycleInfo()
        {
        }
        /// <summary>
        /// Builds from the row the reader is already on; the caller must have called Read and got
        /// true, since Fetch reads columns without advancing.
        /// </summary>
        internal WarrantyDateCycleInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }
        #endregion

        #region Security Methods

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Static Data Portal Interface Methods

        internal static WarrantyDateCycleInfo GetInfo(int issueWarrantyID)
        {
            // CanGetObject returns true, so this check passes for every caller as written; the
            // class name fills the resource message if it ever fails.
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "WarrantyDateCycleInfo"));

            return DataPortal.Fetch<WarrantyDateCycleInfo>(issueWarrantyID);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Invoked by the data portal with the int given to GetInfo; the using blocks dispose
        /// reader, command and connection even when the exception below is thrown.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager myCmd = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = myCmd.CreateCommand(CommandType.StoredProcedure, "Maint.WarrantyDateCycleGet"))
                {
                    cmd.Parameters.Add(myCmd.CreateParameter("@p_IssueWarrantyID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read; an empty result raises DataPortalException
                        // with this object attached, and any later rows are left unread.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.WarrantyDateCycleInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Column names must match the result of Maint.WarrantyDateCycleGet; the same method serves
        /// both the data portal path and the reader constructor.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(IssueWarrantyIDProperty, rdr.GetInt32("IssueWarrantyID"));
            LoadProperty(DateCycleIDProperty, rdr.GetInt32("DateCycleID"));
            LoadProperty(ExpireDateProperty, rdr.GetDateTime("ExpireDate"));
        }

        #endregion
    }

    [Serializable]
    public class WarrantyMeterCycleInfo : ReadOnlyBase<WarrantyMeterCycleInfo>
    {
        #region Public Properties

        #region Optimized Properties

        private static readonly PropertyInfo<int> MeterTypeIDProperty = RegisterProperty<int>(typeof(WarrantyMeterCycleInfo), new PropertyInfo<int>("MeterTypeID", "MeterTypeID"));
        public int MeterTypeID
        {
            get
            {
                return GetProperty(MeterTypeIDProperty);
            }
        }

        private static readonly PropertyInfo<int> IssueWarrantyIDProperty = RegisterProperty<int>(typeof(WarrantyMeterCycleInfo), new PropertyInfo<int>("IssueWarrantyID", "Issue Warranty ID"));
        public int IssueWarrantyID
        {
            get
            {
                return GetProperty(IssueWarrantyIDProperty);
            }
        }

        /// <summary>
        /// Meter counterpart of ExpireDate: an integer reading rather than a date, returned with no
        /// conversion.
        /// </summary>
        private static readonly PropertyInfo<int> ExpireReadingProperty = RegisterProperty<int>(typeof(WarrantyMeterCycleInfo), new PropertyInfo<int>("ExpireReading", "Expire Reading"));
        public int ExpireReading
        {
            get { return GetProperty(ExpireReadingProperty); }
        }

        #endregion

        #endregion


        #region Class Constructor

        private WarrantyMeterCycleInfo()
        {
        }
        internal WarrantyMeterCycleInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }
        #endregion

        #region Security Methods

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Static Data Portal Interface Methods

        internal static WarrantyMeterCycleInfo GetInfo(int issueWarrantyID)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "WarrantyMeterCycleInfo"));

            // Same path as the date cycle but through Maint.WarrantyMeterCycleGet; both classes
            // take the same issue warranty ID, so either cycle can be loaded for one warranty.
            return DataPortal.Fetch<WarrantyMeterCycleInfo>(issueWarrantyID);
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager myCmd = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = myCmd.CreateCommand(CommandType.StoredProcedure, "Maint.WarrantyMeterCycleGet"))
                {
                    cmd.Parameters.Add(myCmd.CreateParameter("@p_IssueWarrantyID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // As with the date cycle, a missing row throws and rows past the first are
                        // ignored.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.WarrantyMeterCycleInfoGet, this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(IssueWarrantyIDProperty, rdr.GetInt32("IssueWarrantyID"));
            LoadProperty(MeterTypeIDProperty, rdr.GetInt32("MeterTypeID"));
            LoadProperty(ExpireReadingProperty, rdr.GetInt32("ExpireReading"));
            
        }


        #endregion
    }

}
