/*
 * Loads vendor compliance rows for a time frame, optionally limited to a vendor list, from
 * Dashboard.VendorCompliance into a read-only list of VendorComplianceInfo. Separately, it answers
 * whether a time frame is compliant. GetInfoList wraps its two arguments in a DoubleCriteria for
 * the CSLA data portal, which calls the private DataPortal_Fetch. IsCompliant runs the nested
 * IsCompliantCommand through DataPortal.Execute and returns the flag that
 * Dashboard.VendorComplianceCheck writes to its output parameter.
 */
using System;
using Csla;
using System.Data;
using System.Security.Permissions;
using System.Security;
using FASTER.Application.Common;
using FASTER.Business.DashBoard;

namespace FASTER.BusinessInfo.Dashboard
{
	[Serializable]
	public class VendorComplianceInfoList : ReadOnlyListBase<VendorComplianceInfoList, VendorComplianceInfo>
	{
		#region Business Properties
		#endregion

		#region Constructor

		private VendorComplianceInfoList()
		{ /* Require use of factory method */ }

		#endregion

		#region Factory Methods

		public static bool CanGetObject()
		{
			return true; 
		}

		/// <summary>
		/// Value1 of the criteria carries the time frame and Value2 carries the vendors string, in
		/// that order.
		/// </summary>
		public static VendorComplianceInfoList GetInfoList(int timeframe,string vendors)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorComplianceInfoList"));

			return DataPortal.Fetch<VendorComplianceInfoList>(new DoubleCriteria<int,string>(timeframe,vendors));
		}

		#endregion

		#region Data Access

		private void DataPortal_Fetch(DoubleCriteria<int,string> criteria)
		{
			this.RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Dashboard.VendorCompliance"))
				{
					cmd.Parameters.Add(cm.CreateParameter("@p_timeframe", criteria.Value1));
					// An empty vendors string leaves @p_Vendors off the command entirely; only
					// string.Empty is skipped, so a null string still adds the parameter.
					if (criteria.Value2 != string.Empty)
					{
						cmd.Parameters.Add(cm.CreateParameter("@p_Vendors", criteria.Value2));
					}
					cmd.CommandTimeout = Function.DashboardKpiTimeout();
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						while (dr.Read())
							Add(new VendorComplianceInfo(dr));
					}
				}
			}

			IsReadOnly = true;
			this.RaiseListChangedEvents = true;
		}
        #endregion

        /// <summary>
        /// The flag is read from the command instance that DataPortal.Execute returns, so it
        /// reflects what DataPortal_Execute set.
        /// </summary>
        public static bool IsCompliant(int timeFrame)
	    {
	        return DataPortal.Execute<IsCompliantCommand>(new IsCompliantCommand(timeFrame)).IsCompliant;
	    }

        #region Nested Commands

        [Serializable]
        private class IsCompliantCommand : CommandBase<IsCompliantCommand>
        {
            private readonly int _timeFrame;
            private bool _isCompliant;
            public bool IsCompliant { get { return _isCompliant; } }

            public IsCompliantCommand(int timeFrame)
            {
                _timeFrame = timeFrame;
                // Starts as false until DataPortal_Execute overwrites it from the output
                // parameter.
                _isCompliant = false;
            }

            protected override void DataPortal_Execute()
            {
                using (var cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "Dashboard.VendorComplianceCheck"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_timeframe", _timeFrame));
                        // The output parameter is declared as Boolean, and its value is read back
                        // only after ExecuteNonQuery has completed.
                        cmd.Parameters.Add(cm.CreateOutParameter("@p_IsCompliant", DbType.Boolean));
                        cmd.ExecuteNonQuery(true);

                        // Convert.ToBoolean turns the returned parameter object into the bool that
                        // IsCompliant exposes.
                        _isCompliant = Convert.ToBoolean(cmd.Parameters["@p_IsCompliant"].Value);
                    }
                }
            }
        }

        #endregion
    }
}
