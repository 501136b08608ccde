/*
 * Loads read-only lists of repair group records through the CSLA data portal. Each public factory
 * checks CanGetObject and hands one criteria value to DataPortal.Fetch, which calls the private
 * DataPortal_Fetch overload whose parameter type matches: none, a bool, a string, or one of the
 * two nested criteria classes. Each overload opens the multi-tenant connection, runs
 * faster.TLRepairGroupGet or faster.TLRepairGroupGetByCategory, and wraps every returned row in a
 * TLRepairGroupInfo. While rows are added the list is unlocked and change notifications are muted,
 * and both are restored once the reader is consumed.
 */
namespace FASTER.Application.TableLookup
{
    using System;

    using Csla;
    using FASTER.Application.Common;
    using System.Diagnostics.CodeAnalysis;
	using System.Data;


    [Serializable()]
	public class TLRepairGroupInfoList : ReadOnlyListBase<TLRepairGroupInfoList, TLRepairGroupInfo>
	{
	    #region Authorization

        private TLRepairGroupInfoList() { }

        /// <summary>
        /// Always returns true, so the SecurityException branches in the factories cannot fire; it
        /// is the one gate shared by every factory here.
        /// </summary>
        public static bool CanGetObject()
        {            
		    return true;
        }

		#endregion

	    #region Factory Methods

	    /// <summary>
	    /// With no criteria the portal runs DataPortal_Fetch(), which calls the group procedure
	    /// with no parameters.
	    /// </summary>
	    public static TLRepairGroupInfoList GetInfoList()
	    {
	        if (!CanGetObject())
	            throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairGroupInfoList"));

	        return DataPortal.Fetch<TLRepairGroupInfoList>();
	    }

        public static TLRepairGroupInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairGroupInfoList"));

            return DataPortal.Fetch<TLRepairGroupInfoList>(isObsolete);
        }

		public static TLRepairGroupInfoList GetInfoListByCategory(string repairCategoryIDs)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairGroupInfoList"));

			return DataPortal.Fetch<TLRepairGroupInfoList>(repairCategoryIDs);
		}

        /// <summary>
        /// Immutable search values passed as one object, since DataPortal.Fetch takes a single
        /// criteria argument.
        /// </summary>
        [Serializable]
        public class RepairGroupSearchCriteria
        {
            private readonly string _group;
            public string Group { get { return _group; } }

            private readonly string _groupDesc;
            public string GroupDesc { get { return _groupDesc; } }

            private readonly Int32? _repairCategoryID;
            public Int32? RepairCategoryID { get { return _repairCategoryID; } }

            private readonly bool _isExactMatch;
            public bool IsExactMatch { get { return _isExactMatch; } }

            public RepairGroupSearchCriteria(string group, string groupDesc, Int32? repairCategoryID, bool isExactMatch)
            {
                _group = group;
                _groupDesc = groupDesc;
                // A category ID of 0 is treated as no category: for example passing 0 leaves
                // RepairCategoryID null, while 5 is kept as 5, and a null argument stays null.
                if (repairCategoryID != 0)
                    _repairCategoryID = repairCategoryID;
                _isExactMatch = isExactMatch;
            }
        }

        public static TLRepairGroupInfoList GetInfoList(RepairGroupSearchCriteria criteria)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairGroupInfoList"));

            return DataPortal.Fetch<TLRepairGroupInfoList>(criteria);
        }

        /// <summary>
        /// Immutable carrier for the by-category fetch that also filters on obsolete status.
        /// </summary>
        [Serializable]
        public class RepairGroupGetByCategoryCriteria
        {
            private readonly string _repairCategoryIDs;
            public string RepairCategoryIDs { get { return _repairCategoryIDs; } }

            private readonly bool _isObsolete;
            public bool IsObsolete { get { return _isObsolete; } }

            public RepairGroupGetByCategoryCriteria(string repairCategoryIDs, bool isObsolete)
            {
                _repairCategoryIDs = repairCategoryIDs;
                _isObsolete = isObsolete;
            }
        }

        /// <summary>
        /// Both values are wrapped in one criteria object so the fetch reaches the two-parameter
        /// overload; passing the string alone would hit the string-only overload instead.
        /// </summary>
        public static TLRepairGroupInfoList GetInfoListByCategory(string repairCategoryIDs, bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairGroupInfoList"));

            return DataPortal.Fetch<TLRepairGroupInfoList>(new RepairGroupGetByCategoryCriteria(repairCategoryIDs, isObsolete));
        }
		#endregion
		#region Data Access

		private void DataPortal_Fetch()
		{
			// Muting list-changed events avoids one notification per added row, and clearing
			// IsReadOnly is needed because ReadOnlyListBase rejects Add while the list is locked.
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using ( var ctx = ZennotiaConnectionManager.GetMultiTennantManager() )
			using ( var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupGet") )
			using ( var rdr = new NullableDataReader(cmd.ExecuteReader()) )
			{
				while( rdr.Read() )
				    Add(new TLRepairGroupInfo(rdr));
			}

			// The list is locked again before events resume, so callers receive a read-only list;
			// if the query throws, these lines do not run and the exception leaves the data
			// portal.
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupGet"))
            {
                // Same procedure as the parameterless fetch, narrowed only by the @p_IsObsolete
                // flag.
                cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria));

                using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    while (rdr.Read())
                        Add(new TLRepairGroupInfo(rdr));
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

		private void DataPortal_Fetch(string criteria)
		{
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using ( var ctx = ZennotiaConnectionManager.GetMultiTennantManager() )
			using ( var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupGetByCategory") )
			{
				cmd.Parameters.Add( ctx.CreateParameter( "@p_RepairCategoryIds", criteria) );

				using ( var rdr = new NullableDataReader(cmd.ExecuteReader()) )
				    while( rdr.Read() )
				        Add(new TLRepairGroupInfo(rdr));
			}

			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

        /// <summary>
        /// Sends all four search values; RepairCategoryID is null when the caller passed 0.
        /// </summary>
        private void DataPortal_Fetch(RepairGroupSearchCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupGet"))
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_Group", criteria.Group));
                cmd.Parameters.Add(ctx.CreateParameter("@p_GroupDesc", criteria.GroupDesc));
                cmd.Parameters.Add(ctx.CreateParameter("@p_RepairCategoryID", criteria.RepairCategoryID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_IsExactMatch", criteria.IsExactMatch));
                using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    while (rdr.Read())
                        Add(new TLRepairGroupInfo(rdr));
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        
		private void DataPortal_Fetch(RepairGroupGetByCategoryCriteria criteria)
		{
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupGetByCategory"))
			{
				cmd.Parameters.Add(ctx.CreateParameter("@p_RepairCategoryIds", criteria.RepairCategoryIDs));
				cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria.IsObsolete));

				using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
					while (rdr.Read())
						Add(new TLRepairGroupInfo(rdr));
			}

			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		#endregion
	}
}
