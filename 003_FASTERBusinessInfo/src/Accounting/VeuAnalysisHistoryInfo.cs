/*
 * Loads the list of Veu analysis history runs as read-only objects. GetInfoList checks
 * CanGetObject and asks the CSLA data portal for the list, whose DataPortal_Fetch runs
 * accounting.VeuAnalysisHistoryGet with no parameters. That method creates one
 * VeuAnalysisHistoryInfo per row from the shared SafeDataReader. Each item copies its columns in
 * Fetch through private setters that call LoadProperty, and the execution time passes through
 * Function.ToLocalTime once while loading instead of on each read.
 */
using System;
using System.Data;
using Csla;
using CSLA = Csla;
using FASTER.Application.Common;
using System.Linq.Expressions;
using System.Security;
using Csla.Data;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable]
    public class VeuAnalysisHistoryInfo : ReadOnlyBase<VeuAnalysisHistoryInfo>
    {	

		#region Constructors

		private VeuAnalysisHistoryInfo()
		{ /* Require use of factory method */ }

		/// <summary>
		/// Called once per row by the list's DataPortal_Fetch; the reader must already be on the
		/// row to copy.
		/// </summary>
		internal VeuAnalysisHistoryInfo(SafeDataReader rdr)
		{ 
			Fetch(rdr); 
		}

        #endregion

        #region Properties

        public static readonly PropertyInfo<System.Int32> VeuAnalysisHistoryIDProperty = RegisterProperty<System.Int32>(c => c.VeuAnalysisHistoryID);
        public System.Int32 VeuAnalysisHistoryID
        {
            get { return GetProperty(VeuAnalysisHistoryIDProperty); }
            // The private setter loads through LoadProperty, so only Fetch writes this value and
            // no rule or authorization checks run during loading.
            private set { LoadProperty(VeuAnalysisHistoryIDProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> VeuExecutionDateTimeProperty = RegisterProperty<DateTime>(c => c.VeuExecutionDateTime);
        /// <summary>
        /// Holds the value already passed through Function.ToLocalTime in Fetch, so the getter
        /// returns it unchanged.
        /// </summary>
        public DateTime VeuExecutionDateTime
        {
            get { return GetProperty(VeuExecutionDateTimeProperty); }
            private set { LoadProperty(VeuExecutionDateTimeProperty, value); }
        }

        public static readonly PropertyInfo<System.String> VeuBasedOnProperty = RegisterProperty<System.String>(c => c.VeuBasedOn);
        public System.String VeuBasedOn
        {
            get { return GetProperty(VeuBasedOnProperty); }
            private set { LoadProperty(VeuBasedOnProperty, value); }
        }

        public static readonly PropertyInfo<bool> IncludeClosedDisposedAssetsProperty = RegisterProperty<bool>(c => c.IncludeClosedDisposedAssets);
        public bool IncludeClosedDisposedAssets
        {
            get { return GetProperty(IncludeClosedDisposedAssetsProperty); }
            private set { LoadProperty(IncludeClosedDisposedAssetsProperty, value); }
        }

        public static readonly PropertyInfo<System.Int32> TotalNumberOfAssetsProperty = RegisterProperty<System.Int32>(c => c.TotalNumberOfAssets);
        public System.Int32 TotalNumberOfAssets
        {
            get { return GetProperty(TotalNumberOfAssetsProperty); }
            private set { LoadProperty(TotalNumberOfAssetsProperty, value); }
        }

        public static readonly PropertyInfo<System.Decimal> AverageLaborHoursProperty = RegisterProperty<System.Decimal>(c => c.AverageLaborHours);
        public decimal AverageLaborHours
        {
            get { return GetProperty(AverageLaborHoursProperty); }
            private set { LoadProperty(AverageLaborHoursProperty, value); }
        }

        public static readonly PropertyInfo<System.Decimal> AverageAgeOfAssetsProperty = RegisterProperty<System.Decimal>(c => c.AverageAgeOfAssets);
        public decimal AverageAgeOfAssets
        {
            get { return GetProperty(AverageAgeOfAssetsProperty); }
            private set { LoadProperty(AverageAgeOfAssetsProperty, value); }
        }

        public static readonly PropertyInfo<System.String> VeuAnalysisScheduledByProperty = RegisterProperty<System.String>(c => c.VeuAnalysisScheduledBy);
        public System.String VeuAnalysisScheduledBy
        {
            get { return GetProperty(VeuAnalysisScheduledByProperty); }
            private set { LoadProperty(VeuAnalysisScheduledByProperty, value); }
        }
        #endregion

        #region Data Access

        private void Fetch(SafeDataReader rdr)
		{
            VeuAnalysisHistoryID = rdr.GetInt32("VeuAnalysisHistoryID");
            // The conversion runs once here at load time; PartCloseoutInfo instead converts its
            // dates inside the getters on every read.
            VeuExecutionDateTime = Function.ToLocalTime(rdr.GetDateTime("VeuExecutionDateTime"));
            VeuBasedOn = rdr.GetString("VeuBasedOn");
            IncludeClosedDisposedAssets = rdr.GetBoolean("IncludeClosedDisposedAssets");
            VeuAnalysisScheduledBy = rdr.GetString("VeuAnalysisScheduledBy");
            TotalNumberOfAssets = rdr.GetInt32("TotalNumberOfAssets");
            AverageLaborHours = rdr.GetDecimal("AverageLaborHours");
            // AverageAgeOfAssets comes from the AverageAgeOfAllAssets column; the names differ, so
            // renaming either side means changing this line.
            AverageAgeOfAssets = rdr.GetDecimal("AverageAgeOfAllAssets");
        }
        #endregion
    }

    [Serializable]
	public class VeuAnalysisHistoryInfoList : ReadOnlyListBase<VeuAnalysisHistoryInfoList, VeuAnalysisHistoryInfo>
	{
        #region Constructors

        private VeuAnalysisHistoryInfoList()
        { /* Require use of factory method */ }

        #endregion

        #region Factory Methods

        /// <summary>
        /// GetInfoList throws a SecurityException whenever this returns false; as written it
        /// returns true for every caller.
        /// </summary>
        public static bool CanGetObject()
		{
			return true;
		}

        public static VeuAnalysisHistoryInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(VeuAnalysisHistoryInfoList).Name));
            // With no criteria the data portal calls the parameterless DataPortal_Fetch, so every
            // run the procedure returns is loaded.
            return DataPortal.Fetch<VeuAnalysisHistoryInfoList>();
        }
        #endregion

        #region Data Access

        protected void DataPortal_Fetch()
		{
			// Events are suppressed and the list is unlocked for loading because Add is refused on
			// a read-only list; both are restored after the reader is closed.
			this.RaiseListChangedEvents = false;
			IsReadOnly = false;
            using (ZennotiaConnectionManager _zennotiaConMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cm = _zennotiaConMgr.CreateCommand(CommandType.StoredProcedure, "accounting.VeuAnalysisHistoryGet"))
            using (SafeDataReader dr = new SafeDataReader(cm.ExecuteReader(true)))
            {
                // Each row becomes one item in reader order; an empty result gives an empty,
                // read-only list rather than an error.
                while (dr.Read())
                {
                    this.Add(new VeuAnalysisHistoryInfo(dr));
                }
            }
            // Locking happens only after the using blocks have disposed the reader, command and
            // connection manager.
            IsReadOnly = true;
			this.RaiseListChangedEvents = true;
		}

		#endregion
	}
}
