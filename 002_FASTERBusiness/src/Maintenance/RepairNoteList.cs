using System;
using System.Data;

using Csla;

using FASTER.Application.Common;

namespace FASTER.Business.Maintenance
{
	/// <summary>
	/// RepairNoteList is BusinessListBase based class.
	/// </summary>
	[Serializable]
    public class RepairNoteList : BusinessListBase<RepairNoteList, RepairNote>
    {
        //-----------------------DO NOT MODIFY-----------------------//

		#region Factory Methods

        private RepairNoteList()
		{
		}

		/// <summary>
		/// Factory method. Creates a new <see cref="RepairNoteList"/> object.
		/// </summary>
		/// <returns>A reference to the created <see cref="RepairNoteList"/> collection.</returns>
		internal static RepairNoteList NewRepairNoteList()
		{
			// Creates an empty list; DataPortal_Create loads nothing.
			return DataPortal.Create<RepairNoteList>();
		}

		/// <summary>
		/// Factory method. Retrieves the <see cref="RepairNoteList"/> of a repair.
		/// </summary>
		/// <param name="repairID">the repair id.</param>
		/// <returns>A reference to the retrieved <see cref="RepairNoteList"/> collection.</returns>
		internal static RepairNoteList GetRepairNoteList(int repairID)
		{
			// false goes to the procedure as @p_IsPending.
			return DataPortal.Fetch<RepairNoteList>(new Criteria(repairID, false));
		}

		/// <summary>
		/// Factory method. Retrieves the pending <see cref="RepairNoteList"/> of a repair.
		/// </summary>
		/// <param name="repairID">the repair id.</param>
		/// <returns>A reference to the retrieved <see cref="RepairNoteList"/> collection.</returns>
		internal static RepairNoteList GetPendingRepairNoteList(int repairID)
		{
			return DataPortal.Fetch<RepairNoteList>(new Criteria(repairID, true));
		}

		#endregion

        //-----------------------DO NOT MODIFY-----------------------//

	#region Data Access
		[RunLocal]
		protected override void DataPortal_Create()
		{

		}

        protected override void DataPortal_Update()
        {
            // Saves each changed, new or deleted note through its own Child_Insert, Child_Update
            // or Child_DeleteSelf.
            Child_Update();
        }

		private void DataPortal_Fetch(Criteria criteria)
		{
			// Suppresses list-changed events while rows are added; they are turned back on after
			// the reader is done.
			RaiseListChangedEvents = false;

            using (var tenancy = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = tenancy.CreateCommand(CommandType.StoredProcedure, "Maint.RepairNoteGet"))
                {
                    cmd.Parameters.Add(tenancy.CreateParameter("@p_RepairID", criteria.RepairID));
                    // The pending flag is always sent: false for GetRepairNoteList, true for
                    // GetPendingRepairNoteList.
                    cmd.Parameters.Add(tenancy.CreateParameter("@p_IsPending", criteria.IsPending));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {

                        while (dr.Read())
                            this.Add(RepairNote.NewRepairNote(dr));

                    }
                }
            }

			RaiseListChangedEvents = true;
		}

	#endregion

		#region Criteria

		[Serializable]
		private class Criteria
		{
			private readonly int _repairID;
			private readonly bool _isPending;

			public int RepairID
			{
				get {return _repairID;}
			}

			public bool IsPending
			{
				get {return _isPending;}
			}

			/// <summary>
			/// Instantiate a new <see cref="Criteria"/> object
			/// </summary>
			/// <param name="repairID">the repair id</param>
			/// <param name="isPending">whether only pending notes are wanted</param>
			public Criteria(int repairID, bool isPending)
			{
				_repairID = repairID;
				_isPending = isPending;
			}
		}

		#endregion
    }
}
