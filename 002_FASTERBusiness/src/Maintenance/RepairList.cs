using System;
using System.Data;

using FASTER.Business.Maintenance;
using FASTER.BusinessInfo.Maintenance;
using FASTER.Application.Common;

using Csla;
using Csla.Data;

namespace FASTER.Business.Maintenance
{
	/// <summary>
	///RepairList is a collection of Repair objects.
	/// </summary>
	[Serializable]
	public class RepairList : BusinessListBase<RepairList, Repair>
	{
		#region Constructors

		/// <summary>
		/// Instantiates a new instance of the <see cref="RepairList"/> class.		
        /// </summary>
        private RepairList()
		{
		}

		#endregion

		#region Factory Methods


        /// <summary>
        /// Gets a list of Repairs for all Repairs
        /// </summary>
        /// <returns>RepairList</returns>
        public static RepairList GetRepairList()
        {
            return DataPortal.Fetch<RepairList>();
        }


        /// <summary>
        /// Gets a list of Repairs related to a warranty claim
        /// </summary>
        /// <param name="warrantyClaimID"></param>
        /// <returns>RepairList</returns>
        public static RepairList GetRepairList(int warrantyClaimID)
        {
            return DataPortal.Fetch<RepairList>(new WarrantyClaimCriteria(warrantyClaimID));
        }

        /// <summary>
        /// Gets a list of Repairs related to the document generated from a repair status and work order generation
        /// </summary>
        /// <param name="documentID"></param>
        /// <param name="repairStatusID"></param>
        /// <returns>RepairList</returns>
        public static RepairList GetRepairList(int documentID, int repairStatusID)
        {
            return DataPortal.Fetch<RepairList>(new RepairStatusAndWorkOrderCriteria(documentID, repairStatusID));
        }

        #endregion

        #region Data Access

        #region DataPortal Methods

		/// <summary>
		/// RunLocal keeps the update on the calling side rather than sending it through a remote
		/// data portal.
		/// </summary>
		[RunLocal]
		[Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Keeps a tenancy connection manager open for the whole of Child_Update, which saves
            // every changed Repair inside the one TransactionScope.
            using (var tenancy = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                Child_Update();
            }
        }

        /// <summary>
        /// Load all repairs.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Turn off list-changed events while rows are added, so listeners get no event per
            // row; they are turned back on once loading ends.
            RaiseListChangedEvents = false;

            using (var tenancy = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // With no parameters, Maint.RepairGet is called unfiltered; this is the overload
                // behind GetRepairList() for all repairs.
                using (var cmd = tenancy.CreateCommand(CommandType.StoredProcedure, "Maint.RepairGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // Rows from the unfiltered call go through the single-argument Repair
                            // constructor. The two filtered fetches below pass true as a second
                            // argument instead.
                            Add(new Repair(dr));
                        }
                    }
                }                
            }

            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Populate the repair records based on the warranty claim ID
        /// </summary>
        /// <param name="warrantyClaimCriteria">Contains the warranty claim ID</param>
        private void DataPortal_Fetch(WarrantyClaimCriteria warrantyClaimCriteria)
        {
            RaiseListChangedEvents = false;

            // Same procedure as the unfiltered fetch, narrowed by the warranty claim id parameter.
            using (var tenancy = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = tenancy.CreateCommand(CommandType.StoredProcedure, "Maint.RepairGet"))
                {
                    // Only the warranty claim id is sent, so the procedure filters on that one
                    // value.
                    cmd.Parameters.Add(tenancy.CreateParameter("@p_WarrantyClaimID", warrantyClaimCriteria.WarrantyClaimID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new Repair(dr, true));
                        }
                    }
                }
            }

            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Populate the repair records based on a document id and repair status
        /// </summary>
        /// <param name="repairStatusAndWorkOrderCriteria">Contains the document ID and repair status ID</param>
        private void DataPortal_Fetch(RepairStatusAndWorkOrderCriteria repairStatusAndWorkOrderCriteria)
        {
            RaiseListChangedEvents = false;

            using (var tenancy = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Same procedure, narrowed by document and repair status. Both parameters are
                // always sent together.
                using (var cmd = tenancy.CreateCommand(CommandType.StoredProcedure, "Maint.RepairGet"))
                {
                    cmd.Parameters.Add(tenancy.CreateParameter("@p_DocumentID", repairStatusAndWorkOrderCriteria.DocumentID));
                    cmd.Parameters.Add(tenancy.CreateParameter("@p_RepairStatusID", repairStatusAndWorkOrderCriteria.RepairStatusID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // Rows here are built with the second argument true, the same as in
                            // the warranty claim fetch.
                            Add(new Repair(dr, true));
                        }
                    }
                }
            }

            RaiseListChangedEvents = true;
        }



        #endregion

        #region Private Classes

        /// <summary>
        /// Criteria for a child load
        /// </summary>
        [Serializable]
        private class WarrantyClaimCriteria
        {
            private readonly int _warrantyClaimID;

            /// <summary>
            /// Instantiates a new instance of the <see cref="WarrantyClaimCriteria"/> class.		
            /// </summary>
            /// <param name="warrantyClaimID">ID of the warranty claim</param>
            public WarrantyClaimCriteria(int warrantyClaimID)
            {
                _warrantyClaimID = warrantyClaimID;
            }

            public int WarrantyClaimID
            {
                get { return _warrantyClaimID; }
            }
        }

        /// <summary>
        /// Criteria for a child load
        /// </summary>
        [Serializable]
        private class RepairStatusAndWorkOrderCriteria
        {
            private readonly int _documentID;
            private readonly int _repairStatusID;

            /// <summary>
            /// Instantiates a new instance of the <see cref="RepairStatusAndWorkOrderCriteria"/> class.		
            /// </summary>
            /// <param name="documentID">ID of the document</param>
            /// <param name="repairStatusID">ID of the repair status</param>
            public RepairStatusAndWorkOrderCriteria(int documentID, int repairStatusID)
            {
                _documentID = documentID;
                _repairStatusID = repairStatusID;
            }

            public int DocumentID
            {
                get { return _documentID; }
            }

            public int RepairStatusID
            {
                get { return _repairStatusID; }
            }
        }

        #endregion

        #endregion
	}
}
