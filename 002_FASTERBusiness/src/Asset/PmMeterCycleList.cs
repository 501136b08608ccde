/*
 * Holds the meter-cycle records of one PM as a child collection of PmMeterCycle items.
 * GetPmMeterCycleList loads them through the data portal, whose fetch runs the cycle-get stored
 * procedure and turns each result row into an item. Update lets a caller change the previous-due
 * reading of matching items in memory before the parent saves them.
 */
using System;
using Csla;
using FASTER.Application.Common;
using System.Data;
using System.Security.Principal;

///<summary>
/// Record of the most recent PM service(s) for a given asset on a per-meter basis.
///</summary>
namespace FASTER.Business.Asset
{
	[Serializable]
    public class PmMeterCycleList : BusinessListBase<PmMeterCycleList, PmMeterCycle>
	{
		#region Authorization
		
        ///<summary>
        /// Returns true if the current user is allowed to retrieve an
        /// existing <see cref="PmMeterCycleList" />.
        ///</summary>
		public static bool CanGetObject()
		{
			return true;
		}
		
		#endregion
		
		#region Factory Methods
		
        /// <summary>
        /// Every instance is marked as a child, including one the data portal builds for
        /// NewPmMeterCycleList or a fetch, so it is saved through its parent rather than on its
        /// own.
        /// </summary>
        PmMeterCycleList()
        {
            MarkAsChild();
        }
		
		internal static PmMeterCycleList NewPmMeterCycleList()
		{
			return DataPortal.CreateChild<PmMeterCycleList>();
		}
		
		internal static PmMeterCycleList GetPmMeterCycleList(int pmID)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,
					"PmMeterCycleList"));

			return DataPortal.Fetch<PmMeterCycleList>(pmID);
		}

        private void DataPortal_Fetch(int criteria)
        {
            // List-changed events are off while rows are added, so bound listeners do not react to
            // each row; a result with no rows leaves the list empty.
            RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmMeterCycleGet"))
                {
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            PmMeterCycle obj = PmMeterCycle.NewPmMeterCycle(rdr);
                            Add(obj);
                        }
                    }
                }
            }

            RaiseListChangedEvents = true;
        }
		
		#endregion

        #region Util Methods
        public void Update(int assetPmID, int assetMeterID, int previousDue)
        {
            foreach (var item in this)
            {
                // Every item whose PM and meter IDs both match gets the new value; no match
                // changes nothing.
                if (assetPmID.Equals(item.AssetPmID) &&
                    assetMeterID.Equals(item.AssetMeterID))
                {
                    item.PreviousDue = previousDue;
                }
            }
        }
        #endregion
    }
}
