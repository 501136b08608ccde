/*
 * Loads a read-only list of pending repairs from the Maint.PendingRepairGet stored procedure,
 * filtered in one of several ways. Each public GetInfoList overload wraps its arguments in a
 * private criteria object, or passes a plain string, and hands it to the CSLA data portal. The
 * data portal calls the private DataPortal_Fetch overload whose parameter type matches that
 * argument. Every fetch opens a connection through the multi-tenant manager, adds only the
 * parameters for its filter, and turns each result row into a PendingRepairInfo. The list is
 * unlocked while rows are added and locked again afterwards.
 */
using Csla;
using System;
using System.Collections.Generic;
using System.Data;
using System.Security;
using System.Security.Permissions;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
	/// <summary>
	/// The Child List Business Object used to load a list. 
	/// </summary>
	[Serializable]
	public class PendingRepairInfoList : ReadOnlyListBase<PendingRepairInfoList, PendingRepairInfo>
	{

		#region Critera helper property
		/// <summary>
		/// Filter by asset and completion state. Both values are nullable and are handed to
		/// CreateParameter as they stand, null included.
		/// </summary>
		[Serializable]
		private class Criteria
		{
            private readonly int? _assetID;
            private readonly bool? _isCompleted;

            public int? AssetID
            {
                get { return _assetID; }
            }
            public bool? IsCompleted
            {
                get { return _isCompleted; }
            }

            public Criteria(int? assetID, bool? isCompleted)
            {
                _assetID = assetID;
                _isCompleted = isCompleted;
            }
		}
        /// <summary>
        /// Filter by maintenance shop, a date window and three flags. The constructor sets all six
        /// values, replacing the MinValue and MaxValue field defaults.
        /// </summary>
        [Serializable]
        private class MaintShopIDStartDateAndEndDateCriteria
        {
            private readonly string _maintShopID;
            private readonly bool _isCompleted;
            private readonly bool _isEstimatedStartDate;
            private readonly bool _isAssetID;
            private readonly DateTime _startDate = DateTime.MinValue;
            private readonly DateTime _endDate = DateTime.MaxValue;

            public MaintShopIDStartDateAndEndDateCriteria(string maintShopID, DateTime startDate, DateTime endDate, bool isCompleted, bool isEstimatedStartDate, bool isAssetID)
            {
                _maintShopID = maintShopID;
                _startDate = startDate;
                _endDate = endDate;
                _isCompleted = isCompleted;
                _isEstimatedStartDate = isEstimatedStartDate;
                _isAssetID = isAssetID;
            }

            public string MaintShopID
            {
                get { return _maintShopID; }
            }
            public DateTime StartDate
            {
                get { return _startDate; }
            }
            public DateTime EndDate
            {
                get { return _endDate; }
            }
            public bool IsCompleted
            {
                get { return _isCompleted; }
            }
            public bool IsEstimatedStartDate
            {
                get { return _isEstimatedStartDate; }
            }
            public bool IsAssetID
            {
                get { return _isAssetID; }
            }
		}

        /// <summary>
        /// Filter on reason, schedule, billable flag, group component action and shop. The fetch
        /// for this criteria sends all five as parameters. The property names start in lower case,
        /// except MaintShopID, and the fetch reads them by those names.
        /// </summary>
        [Serializable]
        private class PendingRepairUniqueCriteria
        {
            private readonly int _repairReasonID;
            private readonly int _repairScheduleID;
            private readonly bool _isBillable;
            private readonly int _repairGroupComponentActionID;
            private readonly string _maintShopID;

            public PendingRepairUniqueCriteria(int repairReasonID, int repairScheduleID, bool isBillable, int repairGroupComponentActionID, string maintShopID)
            {
                _repairReasonID = repairReasonID;
                _repairScheduleID = repairScheduleID;
                _isBillable = isBillable;
                _repairGroupComponentActionID = repairGroupComponentActionID;
                _maintShopID = maintShopID;
            }

            public int repairReasonID
            {
                get { return _repairReasonID; }
            }
            public int repairScheduleID
            {
                get { return _repairScheduleID; }
            }
            public bool isBillable
            {
                get { return _isBillable; }
            }
            public int repairGroupComponentActionID
            {
                get { return _repairGroupComponentActionID; }
            }
            public string MaintShopID
            {
                get { return _maintShopID; }
            }
        }

		#endregion // Criteria

		#region Constructors

		/// <summary>
		/// Private so that instances come only from the factory methods. The CSLA data portal still
		/// creates the object through this constructor before it calls a DataPortal_Fetch overload.
		/// </summary>
		private PendingRepairInfoList()
		{ /* require use of factory method */ }

		#endregion

		#region Factory Methods

        /// <summary>
        /// The permission hook that the guarded factory methods check before fetching. It returns
        /// true with no condition, so those guards let every call through.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

		/// <summary>
		/// With no criteria, the data portal calls the parameterless DataPortal_Fetch, which runs
		/// the procedure with no parameters at all.
		/// </summary>
		public static PendingRepairInfoList GetInfoList()
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PendingRepairInfoList"));

			return DataPortal.Fetch<PendingRepairInfoList>();
		}

        public static PendingRepairInfoList GetInfoList(int? assetID, bool? isCompleted)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PendingRepairInfoList"));

            return DataPortal.Fetch<PendingRepairInfoList>(new Criteria(assetID, isCompleted));
        }

        public static PendingRepairInfoList GetInfoList(string maintShopID, DateTime startDate, DateTime endDate, bool isCompleted, bool isEstimatedStartDate, bool isAssetID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PendingRepairInfoList"));

            // The data portal routes on the criteria's type, so this reaches the DataPortal_Fetch
            // overload that sends the shop, the dates and the three flags.
            return DataPortal.Fetch<PendingRepairInfoList>(new MaintShopIDStartDateAndEndDateCriteria(maintShopID, startDate, endDate, isCompleted, isEstimatedStartDate, isAssetID));
        }

        public static PendingRepairInfoList GetInfoList(string maintShopIDList)
        {
            return DataPortal.Fetch<PendingRepairInfoList>(maintShopIDList);
        }

        public static PendingRepairInfoList GetInfoList(int repairReasonID, int repairScheduleID, bool isBillable, int repairGroupComponentActionID, string maintShopID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PendingRepairInfoList"));

            // Routed to DataPortal_Fetch(PendingRepairUniqueCriteria), which sends all five values
            // as separate procedure parameters.
            return DataPortal.Fetch<PendingRepairInfoList>(new PendingRepairUniqueCriteria(repairReasonID, repairScheduleID, isBillable, repairGroupComponentActionID, maintShopID));
        }

		#endregion

		#region Data Access

		private void DataPortal_Fetch()
		{
			// Events are switched off so that each Add raises no list-changed notification.
			// IsReadOnly is lifted because a CSLA read-only list rejects Add while it is set.
			RaiseListChangedEvents = false;
		    IsReadOnly = false;

            // The manager, the command and the reader are disposed by their using blocks,
            // innermost first, once the loop ends.
            using (var manager = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
		    {
                using (var cmd = manager.CreateCommand(CommandType.StoredProcedure, "Maint.PendingRepairGet"))
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        while (dr.Read())
                            Add(new PendingRepairInfo(dr));
		    }

            // The list is locked again and events turned back on only after every row has been
            // added, so consumers see one finished list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
		}


        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var manager = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = manager.CreateCommand(CommandType.StoredProcedure, "Maint.PendingRepairGet"))
                {
                    // Null values are passed through as they are. How a null becomes a database
                    // value is left to the manager's CreateParameter.
                    cmd.Parameters.Add(manager.CreateParameter("@p_AssetID", criteria.AssetID));
                    cmd.Parameters.Add(manager.CreateParameter("@p_IsCompleted", criteria.IsCompleted));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        while (dr.Read())
                            Add(new PendingRepairInfo(dr));
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(MaintShopIDStartDateAndEndDateCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var manager = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = manager.CreateCommand(CommandType.StoredProcedure, "Maint.PendingRepairGet"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_MaintShopID", criteria.MaintShopID));
                    // Both dates pass through Function.ToUtc before they become parameters. The
                    // shop ID and the three flags are sent unchanged.
                    cmd.Parameters.Add(manager.CreateParameter("@p_StartDate", Function.ToUtc(criteria.StartDate)));
                    cmd.Parameters.Add(manager.CreateParameter("@p_EndDate", Function.ToUtc(criteria.EndDate)));
                    cmd.Parameters.Add(manager.CreateParameter("@p_IsCompleted", criteria.IsCompleted));
                    cmd.Parameters.Add(manager.CreateParameter("@p_IsEstimatedStartDate", criteria.IsEstimatedStartDate));
                    cmd.Parameters.Add(manager.CreateParameter("@p_IsAssetID", criteria.IsAssetID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        while (dr.Read())
                            Add(new PendingRepairInfo(dr));
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(PendingRepairUniqueCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var manager = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = manager.CreateCommand(CommandType.StoredProcedure, "Maint.PendingRepairGet"))
                {
                    // Each lower-case criteria property maps to the procedure parameter with the
                    // matching name. The shop ID goes to @p_MaintShopID, the same parameter name
                    // that the shop-and-date and string fetches use.
                    cmd.Parameters.Add(manager.CreateParameter("@p_RepairReasonID", criteria.repairReasonID));
                    cmd.Parameters.Add(manager.CreateParameter("@p_RepairScheduleID", criteria.repairScheduleID));
                    cmd.Parameters.Add(manager.CreateParameter("@p_IsBillable", criteria.isBillable));
                    cmd.Parameters.Add(manager.CreateParameter("@p_RepairGroupComponentActionID", criteria.repairGroupComponentActionID));
                    cmd.Parameters.Add(manager.CreateParameter("@p_MaintShopID", criteria.MaintShopID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        while (dr.Read())
                            Add(new PendingRepairInfo(dr));
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(string maintShopIDList)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var manager = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = manager.CreateCommand(CommandType.StoredProcedure, "Maint.PendingRepairGet"))
                {
                    // Only @p_MaintShopID is set here. The procedure receives none of the asset,
                    // date or flag parameters from this path.
                    cmd.Parameters.Add(manager.CreateParameter("@p_MaintShopID", maintShopIDList));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        while (dr.Read())
                            Add(new PendingRepairInfo(dr));
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
		#endregion
    }
}
