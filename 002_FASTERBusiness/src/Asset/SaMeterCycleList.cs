/*
 * Collects SaMeterCycle items, the meter-cycle records of SA items, for editing and saving. There
 * are two fetch paths: one by SA item ID, and one by asset and meter through a private Criteria
 * object. Both call the same stored procedure and turn each row into an item. Update changes
 * previous-due readings in memory, and DataPortal_Update saves the children when the list is saved
 * as a root.
 */
using System;
using Csla;
using FASTER.Application.Common;
using System.Data;
using System.Security.Principal;

///<summary>
/// Record of the most recent SA item completion for the given meter cycle on an asset.
///</summary>
namespace FASTER.Business.Asset
{
	[Serializable]
    public class SaMeterCycleList : BusinessListBase<SaMeterCycleList, SaMeterCycle>
	{
		#region Authorization
		
		public static bool CanGetObject()
		{
			return true;
		}
		#endregion

        #region Factory Methods
        internal static SaMeterCycleList NewSaMeterCycleList()
		{
			return DataPortal.CreateChild<SaMeterCycleList>();
		}

        internal static SaMeterCycleList GetSaMeterCycleList(int assetSaID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,
                    "SaMeterCycleList"));

            return DataPortal.Fetch<SaMeterCycleList>(assetSaID);
        }

        /// <summary>
        /// Unlike GetSaMeterCycleList this is public and wraps its two IDs in Criteria, which
        /// selects the second DataPortal_Fetch overload.
        /// </summary>
        public static SaMeterCycleList GetList(int assetID, int assetMeterID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed,
                    "SaMeterCycleList"));

            return DataPortal.Fetch<SaMeterCycleList>(new Criteria(assetID, assetMeterID));
        }

        private void DataPortal_Fetch(int criteria)
        {
            // Events stay off while rows are added and are restored afterwards; zero rows gives an
            // empty list.
            RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaWithMeterCycleGet"))
                {
					cmd.Parameters.Add(ctx.CreateParameter("@p_AssetSaID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            SaMeterCycle obj = SaMeterCycle.NewSaMeterCycle(rdr);
                            Add(obj);
                        }
                    }
                }
            }

            RaiseListChangedEvents = true;
            // Only this fetch path marks the list as a child, and only after loading; a list from
            // GetList is not marked and stays a root that can be saved on its own.
            MarkAsChild();
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaWithMeterCycleGet"))
                {
                    // This is the same procedure as the other fetch, here given the asset and
                    // meter IDs instead of an SA item ID.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria.AssetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", criteria.AssetMeterID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            SaMeterCycle obj = SaMeterCycle.NewSaMeterCycle(rdr);
                            Add(obj);
                        }
                    }
                }
            }

            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// All child updates run inside one transaction scope, so an exception from any of them
        /// rolls back the others.
        /// </summary>
        [Csla.Transactional(Csla.TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Child_Update();
        }
        #endregion

        #region Data Access Methods

        /// <summary>
        /// Serializable so it can pass through the data portal; both values are fixed when it is
        /// built.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _assetID;
            private readonly int _assetMeterID;
            public int AssetID { get { return _assetID; } }
            public int AssetMeterID { get { return _assetMeterID; } }

            public Criteria(
                int assetID, int assetMeterID)
            {
                _assetID = assetID;
                _assetMeterID = assetMeterID;
            }
        }
        #endregion

        #region Util Methods
        /// <summary>
        /// Sets PreviousDue on every item whose SA item and meter IDs both match; nothing changes
        /// when none match, and items are saved only when the list or its parent is saved.
        /// </summary>
        public void Update(int assetSaID, int assetMeterID, int previousDue)
        {
            foreach (var item in this)
            {
                if (assetSaID.Equals(item.AssetSaID) &&
                    assetMeterID.Equals(item.AssetMeterID))
                {
                    item.PreviousDue = previousDue;
                }
            }
        }
        #endregion
    }
}
