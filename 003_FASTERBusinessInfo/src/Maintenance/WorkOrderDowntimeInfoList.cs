#region Using Declarations
using System;
using System.Data;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using Csla;
using Csla.Data;
#endregion

namespace FASTER.BusinessInfo.Maintenance
{
	[Serializable()]
#if (!CSLA_NO_BINARY_SERIALIZATION)
	public class WorkOrderDowntimeInfoList : ReadOnlyListBase<WorkOrderDowntimeInfoList, WorkOrderDowntimeInfo>
#else
	public class WorkOrderDowntimeInfoList : ReadOnlyListBase<WorkOrderDowntimeInfoList, WorkOrderDowntimeInfo>
#endif
	{
		#region Infrastructure
		#endregion

		#region Business Methods
		#region Property Definitions
		#endregion

		#region Authorization Rules
		#endregion

		#region Static Methods
		public static bool CanGetObject()
		{
			return true;
		}
		public static WorkOrderDowntimeInfoList GetInfoList(int documentID)
		{
			if (!CanGetObject())
			{
				throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "WorkOrderDowntimeInfoList"));
			}
			return DataPortal.Fetch<WorkOrderDowntimeInfoList>(documentID);
		}
		public static WorkOrderDowntimeInfoList GetInfoList(int documentID, bool isDowntime)
		{
			if (!CanGetObject())
			{
				throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "WorkOrderDowntimeInfoList"));
			}
			return DataPortal.Fetch<WorkOrderDowntimeInfoList>(new Criteria(documentID, isDowntime));
		}
		public static WorkOrderDowntimeInfoList GetInfoList(int documentID, bool isDowntime, bool isDisableDowntime)
		{
			if (!CanGetObject())
			{
				throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "WorkOrderDowntimeInfoList"));
			}
			return DataPortal.Fetch<WorkOrderDowntimeInfoList>(new Criteria(documentID, isDowntime, isDisableDowntime));
		}
		#endregion

		#region Constructors
		private WorkOrderDowntimeInfoList()
		{
		}
		#endregion

		#region Display Methods
		#endregion

		#region Overloaded Methods
		#endregion

		#region Authorization Methods
		#endregion

		#region Business Method Services
		#endregion
		#endregion

		#region Obsolete Constructors
		#endregion

		#region Obsolete Methods
		#endregion

		#region Miscellaneous
		#endregion

		#region Data Access
		#region Data Access Methods

        [Serializable]
        private class Criteria
        {
            #region Constructors
            public Criteria(int documentID, bool isDowntime)
            {
                _documentID = documentID;
                _isDowntime = isDowntime;
            }

            public Criteria(int documentID, bool isDowntime, bool isDisableDowntime)
            {
                _documentID = documentID;
                _isDowntime = isDowntime;
                _isDisableDowntime = isDisableDowntime;
            }
            #endregion

            #region Property Definitions
            private readonly int _documentID;
            public int DocumentID
            {
                get { return _documentID; }
            }

            private readonly bool _isDowntime;
            public bool IsDowntime
            {
                get { return _isDowntime; }
            }

            private readonly bool _isDisableDowntime;
            public bool IsDisableDowntime
            {
                get { return _isDisableDowntime; }
            }
            #endregion
        }

		private void DataPortal_Fetch(int criteria)
		{
			RaiseListChangedEvents = false;
			IsReadOnly = false;
			using (ZennotiaConnectionManager zennotiaConnMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper objCmd = zennotiaConnMgr.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderDowntimeGet"))
				{
					objCmd.Parameters.Add(zennotiaConnMgr.CreateParameter("@p_DocumentID", criteria));
					using (NullableDataReader rdr = new NullableDataReader(objCmd.ExecuteReader(true)))
					{
						while (rdr.Read())
						{
							Add(new WorkOrderDowntimeInfo(rdr));
						}
					}
				}
			}
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		private void DataPortal_Fetch(Criteria criteria)
		{
			RaiseListChangedEvents = false;
			IsReadOnly = false;
			using (ZennotiaConnectionManager zennotiaConnMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper objCmd = zennotiaConnMgr.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderDowntimeGet"))
				{
					objCmd.Parameters.Add(zennotiaConnMgr.CreateParameter("@p_DocumentID", criteria.DocumentID));
					objCmd.Parameters.Add(zennotiaConnMgr.CreateParameter("@p_IsDowntime", criteria.IsDowntime));
					objCmd.Parameters.Add(zennotiaConnMgr.CreateParameter("@p_IsDisableDowntime", criteria.IsDisableDowntime));
					using (NullableDataReader rdr = new NullableDataReader(objCmd.ExecuteReader(true)))
					{
						while (rdr.Read())
						{
							Add(new WorkOrderDowntimeInfo(rdr));
						}
					}
				}
			}
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}
        #endregion
		#endregion
    }
}
