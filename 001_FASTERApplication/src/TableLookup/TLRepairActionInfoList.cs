/*
 * Loads a read-only list of repair action items through the CSLA data portal. Each public static
 * factory method packages its arguments as a criteria value: nothing, a bool, an int, a search
 * object or a RepairActionCriteria. It passes that value to DataPortal.Fetch, which calls the
 * private DataPortal_Fetch overload whose parameter type matches. Every fetch unlocks the list,
 * runs a stored procedure, adds one TLRepairActionInfo per returned row and then locks the list
 * again. Two nested serializable criteria classes carry the arguments across the portal.
 */
using System;
using System.Security;
using System.Data;

using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{   
	#region TLRepairActionInfoList

	/// <summary>
	/// TLRepairActionInfoList (read only list).
	/// </summary>
	[Serializable]
    public class TLRepairActionInfoList : ReadOnlyListBase<TLRepairActionInfoList, TLRepairActionInfo>
    {
		#region Authorization Rules

		/// <summary>
		/// Being private, the constructor leaves the factory methods, via the data portal, as the
		/// only way to get an instance.
		/// </summary>
		private TLRepairActionInfoList () { /* Require use of factory methods */ }

        /// <summary>
        /// Most factory methods call this authorization check first. As written it returns true for
        /// every caller, so their SecurityException branches are not reached.
        /// </summary>
        public static bool CanGetObject()
		{   
			
			bool result = true;
			return result;
           

        }

		#endregion
        
		#region Factory Methods

		/// <summary>
		/// Factory method. Loads a <see cref="TLRepairActionInfoList"/> collection.
		/// </summary>
		/// <returns>A reference to the fetched <see cref="TLRepairActionInfoList"/> collection.</returns>
		public static TLRepairActionInfoList GetInfoList()
		{
            if (! CanGetObject())
                throw new SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "TLRepairActionInfoList"));

            // With no criteria argument the portal routes to the parameterless DataPortal_Fetch,
            // which calls the general procedure with no filters.
            return Csla.DataPortal.Fetch<TLRepairActionInfoList>();
		}

		/// <summary>
		/// Factory method. Loads a <see cref="TLRepairActionInfoList"/> collection.
		/// </summary>
        public static TLRepairActionInfoList GetInfoList(bool isObsolete)
		{
            if (!CanGetObject())
                throw new SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "TLRepairActionInfoList"));

            // The bool itself is the criteria object, so the portal routes to
            // DataPortal_Fetch(bool), which sends it as @p_IsObsolete.
            return Csla.DataPortal.Fetch<TLRepairActionInfoList>(isObsolete);
		}

		/// <summary>
		/// Factory method. Loads a <see cref="TLRepairActionInfoList"/> collection.
		/// </summary>
		public static TLRepairActionInfoList GetInfoListByRepairGroupComponent(int repairGroupComponentID)
		{
            if (!CanGetObject())
                throw new SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "TLRepairActionInfoList"));

			// A plain int routes to DataPortal_Fetch(int), which always sends the ID. The
			// overloads below wrap the ID in RepairActionCriteria and go through the conditional
			// parameter logic instead.
			return DataPortal.Fetch<TLRepairActionInfoList>(repairGroupComponentID);
		}

        /// <summary>
        /// Factory method. Loads a <see cref="TLRepairActionInfoList"/> collection.
        /// </summary>
        public static TLRepairActionInfoList GetInfoList(RepairActionSearchCriteria criteria)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "TLRepairActionInfoList"));

            // The search object routes to DataPortal_Fetch(RepairActionSearchCriteria), which
            // sends all three of its values.
            return Csla.DataPortal.Fetch<TLRepairActionInfoList>(criteria);
        }

		/// <summary>
		/// Factory method. Loads a <see cref="TLRepairActionInfoList"/> collection.
		/// </summary>
		public static TLRepairActionInfoList GetInfoListByRepairGroupComponent(int repairGroupComponentID, bool repairActionIsObsolete, bool repairGroupComponentActionIsObsolete)
		{
            if (!CanGetObject())
                throw new SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "TLRepairActionInfoList"));

			// For example, (7, true, false) becomes @p_RepairGroupComponentID = 7, @p_IsObsolete =
			// true and @p_RepairGroupComponentActionIsObsolete = false. An ID of 0 is dropped, so
			// only the two flags are sent.
			return DataPortal.Fetch<TLRepairActionInfoList>(new RepairActionCriteria(repairGroupComponentID, repairActionIsObsolete, repairGroupComponentActionIsObsolete));
		}

		/// <summary>
		/// Factory method. Loads a <see cref="TLRepairActionInfoList"/> collection.
		/// </summary>
		public static TLRepairActionInfoList GetInfoListByRepairGroupComponent(int repairGroupID, int repairComponentID)
		{
			// No security but it is the calling code's responsibility to call this correctly.
			return DataPortal.Fetch<TLRepairActionInfoList>(new RepairActionCriteria(repairGroupID, repairComponentID));
		}

        /// <summary>
		/// Factory method. Loads a <see cref="TLRepairActionInfoList"/> collection.
		/// </summary>
		public static TLRepairActionInfoList GetInfoListByRepairGroupComponent(int repairGroupID, int repairComponentID, bool repairActionIsObsolete, bool repairGroupComponentActionIsObsolete)
		{
			// No security but it is the calling code's responsibility to call this correctly.
			return DataPortal.Fetch<TLRepairActionInfoList>(new RepairActionCriteria(repairGroupID, repairComponentID, repairActionIsObsolete, repairGroupComponentActionIsObsolete));
		}

		#endregion

		#region Server-side Code

		/// <summary>
		/// Loads a <see cref="TLRepairActionInfoList"/> collection from the database.
		/// </summary>
		private void DataPortal_Fetch()
		{  
			// Turning off ListChanged events avoids one notification per added row. IsReadOnly
			// must be cleared first because Add is rejected while the list is read-only.
			this.RaiseListChangedEvents = false;
			IsReadOnly = false;
                    
            // The context, the command and the reader each sit in a using block, so each is
            // disposed even when reading throws.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairActionGet"))
				{  
					using (var data = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (data.Read())
                        {
                            // Each row builds one item from the reader's current position. A
                            // procedure that returns no rows leaves an empty list, not null.
                            Add(new TLRepairActionInfo(data));
                        }
                    }
                }
			}
					
			// The list is locked again before events are switched back on, so consumers only ever
			// see the finished, read-only list.
			IsReadOnly = true;
			this.RaiseListChangedEvents = true;
		}

        private void DataPortal_Fetch(bool criteria)
        {
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairActionGet"))
                {
                    // The single bool becomes the only parameter of the general get procedure.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria));

                    using (var data = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (data.Read())
                        {
                            Add(new TLRepairActionInfo(data));
                        }
                    }
                }
            }

            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
		
		private void DataPortal_Fetch(int criteria)
		{  
			this.RaiseListChangedEvents = false;
			IsReadOnly = false;
                    
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairActionGetByRepairGroupComponent"))
                {
                    // The ID is sent as given, including zero or negative values. The
                    // RepairActionCriteria overload only sends positive IDs.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentID", criteria));
                    
                    using (var data = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (data.Read())
                        {
                            Add(new TLRepairActionInfo(data));
                        }
                    }
                }
            }
					
			IsReadOnly = true;
			this.RaiseListChangedEvents = true;
		}

        private void DataPortal_Fetch(RepairActionSearchCriteria criteria)
        {
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairActionGet"))
                {
                    // All three search values are sent unchanged. IsExactMatch is not applied
                    // here; it is only passed to the procedure as a flag.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Action", criteria.Action));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ActionDesc", criteria.ActionDesc));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsExactMatch", criteria.IsExactMatch));
                    
                    using (var data = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (data.Read())
                        {
                            Add(new TLRepairActionInfo(data));
                        }
                    }
                }
            }

            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        
        /// <summary>
        /// Builds the parameter list conditionally, so one procedure serves both the
        /// group-component lookup and the group-plus-component lookup. Each parameter is added only
        /// when its criteria value is set and valid.
        /// </summary>
        private void DataPortal_Fetch(RepairActionCriteria criteria)
        {
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairActionGetByRepairGroupComponent"))
                {
                    if (criteria.RepairGroupComponentID.HasValue)
                    {
                        // Only a positive ID is sent. A null, zero or negative ID adds no
                        // group-component filter.
                        if (criteria.RepairGroupComponentID.Value > 0)
                        {
	                        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentID", criteria.RepairGroupComponentID.Value));
                        }
                    }

                    // Group and component are added only as a pair, and only when both are
                    // positive. For example, (5, 0) adds neither, so the procedure runs with no
                    // group filters at all.
                    if (criteria.RepairGroupID.HasValue)
                    {
                        if (criteria.RepairGroupID.Value > 0)
                        {
                            if (criteria.RepairComponentID.HasValue)
                            {
                                if (criteria.RepairComponentID.Value > 0)
                                {
                                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupID", criteria.RepairGroupID.Value));
                                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairComponentID", criteria.RepairComponentID.Value));
                                }
                            }
                        }
                    }

                    // Each obsolete flag is added whenever it has a value, so false is sent
                    // explicitly. Only null leaves it out.
                    if (criteria.RepairActionIsObsolete.HasValue)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria.RepairActionIsObsolete.Value));
                    }

                    if (criteria.RepairGroupComponentActionIsObsolete.HasValue)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentActionIsObsolete", criteria.RepairGroupComponentActionIsObsolete.Value));
                    }

                    using (var data = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (data.Read())
                        {
                            Add(new TLRepairActionInfo(data));
                        }
                    }
                }
            }

            IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        
		#endregion

        #region RepairActionSearchCriteria

        /// <summary>
        /// Immutable carrier for a text search. It is serializable so the data portal can move it
        /// to wherever the fetch runs.
        /// </summary>
        [Serializable()]
        public class RepairActionSearchCriteria
        {
            private readonly string _action;
            private readonly string _actionDesc;
            private readonly bool _isExactMatch;

            public string Action { get { return _action; } }
            public string ActionDesc { get { return _actionDesc; } }
            public bool IsExactMatch { get { return _isExactMatch; } }

            public RepairActionSearchCriteria(string action, string actionDesc, bool isExactMatch)
            {
                _action = action;
                _actionDesc = actionDesc;
                _isExactMatch = isExactMatch;
            }
        }

        #endregion

        #region RepairActionCriteria

        /// <summary>
        /// Every field is nullable so that an unset value means no parameter in the matching fetch.
        /// Each constructor fills a different subset.
        /// </summary>
        [Serializable()]
        public class RepairActionCriteria
        {
            private readonly int? _repairGroupComponentID;
            private readonly int? _repairGroupID;
            private readonly int? _repairComponentID;
            private readonly bool? _repairActionIsObsolete;
            private bool? _repairGroupComponentActionIsObsolete;
            
            public int? RepairGroupComponentID { get { return _repairGroupComponentID; } }
            public int? RepairGroupID { get { return _repairGroupID; } }
            public int? RepairComponentID { get { return _repairComponentID; } }
            public bool? RepairActionIsObsolete { get { return _repairActionIsObsolete; } }
            public bool? RepairGroupComponentActionIsObsolete { get { return _repairGroupComponentActionIsObsolete; } }
            
            /// <summary>
            /// Fills the ID and both flags. Group and component stay null, so only the
            /// group-component branch of the fetch applies.
            /// </summary>
            public RepairActionCriteria(int repairGroupComponentID, bool repairActionIsObsolete, bool repairGroupComponentActionIsObsolete)
            {
                _repairGroupComponentID = repairGroupComponentID;
                _repairActionIsObsolete = repairActionIsObsolete;
                _repairGroupComponentActionIsObsolete = repairGroupComponentActionIsObsolete;
            }

            /// <summary>
            /// The flags stay null here, so the fetch sends no obsolete parameters at all.
            /// </summary>
            public RepairActionCriteria(int repairGroupID, int repairComponentID)
            {
                _repairGroupID = repairGroupID;
                _repairComponentID = repairComponentID;
            }

            /// <summary>
            /// Fills the group-plus-component path together with both flags. The group-component ID
            /// stays null and is never sent.
            /// </summary>
            public RepairActionCriteria(int repairGroupID, int repairComponentID, bool repairActionIsObsolete, bool repairGroupComponentActionIsObsolete)
            {
                _repairGroupID = repairGroupID;
                _repairComponentID = repairComponentID;
                _repairActionIsObsolete = repairActionIsObsolete;
                _repairGroupComponentActionIsObsolete = repairGroupComponentActionIsObsolete;
            }
        }

        #endregion

	}

	#endregion
}
