/*
 * Loads read-only lists of TLTechnicianRepairCategoryInfo items through the
 * faster.TLTechnicianRepairCategoryGet procedure with different filters. Each GetInfoList overload
 * passes a different criteria type to the data portal, which picks the DataPortal_Fetch overload
 * with the matching parameter: none, Criteria, bool or TechnicianCriteria. Every fetch unlocks the
 * list for adding, builds one item per returned row and then locks the list again. A result with
 * no rows gives an empty list rather than an exception.
 */
namespace FASTER.Application.TableLookup
{
	using System;
	using System.Data;
	using Csla;
	using FASTER.Application.Common;

	[Serializable()]
	public class TLTechnicianRepairCategoryInfoList : ReadOnlyListBase<TLTechnicianRepairCategoryInfoList, TLTechnicianRepairCategoryInfo>
	{
		#region Constructors
		private TLTechnicianRepairCategoryInfoList() { /* Require use of factory methods */ }
		#endregion

		#region Object Authorization

		public static bool CanGetObject()
		{
			return true;
		}

		#endregion

		#region Factory Methods

		/// <summary>
		/// Has no criteria, so it reaches the parameterless DataPortal_Fetch, which sends no
		/// filter.
		/// </summary>
		public static TLTechnicianRepairCategoryInfoList GetInfoList()
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLTechnicianRepairCategoryInfoList"));

			return DataPortal.Fetch<TLTechnicianRepairCategoryInfoList>();
		}


        /// <summary>
        /// Filters by repair category and the obsolete flag, packed into Criteria because the data
        /// portal takes a single criteria object.
        /// </summary>
        public static TLTechnicianRepairCategoryInfoList GetInfoList(int repairCategoryID, bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLTechnicianRepairCategoryInfoList"));

            return DataPortal.Fetch<TLTechnicianRepairCategoryInfoList>(new Criteria(repairCategoryID, isObsolete));
        }

        public static TLTechnicianRepairCategoryInfoList GetInfoList(bool isAssigned)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLTechnicianRepairCategoryInfoList"));

            return DataPortal.Fetch<TLTechnicianRepairCategoryInfoList>(isAssigned);
        }

        /// <summary>
        /// Filters by technician and assignment flag. The separate TechnicianCriteria type keeps
        /// this call apart from the category filter, which also holds an int and a bool.
        /// </summary>
        public static TLTechnicianRepairCategoryInfoList GetInfoList(bool isAssigned, int technicianID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLTechnicianRepairCategoryInfoList"));

            return DataPortal.Fetch<TLTechnicianRepairCategoryInfoList>(new TechnicianCriteria(isAssigned, technicianID));
        }
		#endregion

		#region Data Access
        /// <summary>
        /// List-changed events are turned off and the read-only lock is lifted while rows are
        /// added, since Add is refused on a read-only list; both are restored after the reader
        /// finishes. With no parameters, the procedure is called unfiltered.
        /// </summary>
        private void DataPortal_Fetch()
		{
			this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTechnicianRepairCategoryGet"))
				{
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						while (dr.Read())
						{
							this.Add(new TLTechnicianRepairCategoryInfo(dr));
						}
					}
				}
			}
            this.IsReadOnly = true;
			this.RaiseListChangedEvents = true;
		}

        /// <summary>
        /// Serializable so it can travel through the data portal with the fetch request.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _repairCategoryID;
            public int RepairCategoryID
            {
                get { return _repairCategoryID; }
            }

            private readonly bool _isObsolete;
            public bool IsObsolete
            {
                get { return _isObsolete; }
            }

            public Criteria(int repairCategoryID,bool isObsolete)
            {
                _isObsolete = isObsolete;
                _repairCategoryID = repairCategoryID;
            }
        }

        [Serializable()]
        private class TechnicianCriteria
        {
            private readonly int _technicianID;
            public int TechnicianID
            {
                get { return _technicianID; }
            }

            private readonly bool _isAssigned;
            public bool IsAssigned
            {
                get { return _isAssigned; }
            }

            /// <summary>
            /// The argument order is the flag first and then the ID, which is the reverse of
            /// Criteria.
            /// </summary>
            public TechnicianCriteria(bool isAssigned, int technicianID)
            {
                _technicianID = technicianID;
                _isAssigned = isAssigned;
            }
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTechnicianRepairCategoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairCategoryID", criteria.RepairCategoryID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria.IsObsolete));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLTechnicianRepairCategoryInfo(dr));
                        }
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }


        private void DataPortal_Fetch(bool criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTechnicianRepairCategoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsAssigned", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLTechnicianRepairCategoryInfo(dr));
                        }
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(TechnicianCriteria criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTechnicianRepairCategoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", criteria.TechnicianID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsAssigned", criteria.IsAssigned));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLTechnicianRepairCategoryInfo(dr));
                        }
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
		#endregion
	}
}
