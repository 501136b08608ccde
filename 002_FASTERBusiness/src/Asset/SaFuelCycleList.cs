/*
 * Loads the fuel cycles of one AssetSaID record as a child list, one SaFuelCycle per row of the
 * get procedure, each marked old as it comes from the reader. Update then lets a caller set the
 * previous due reading on the items matching an AssetSaID and fuel key.
 */
using System;
using System.Data;
using FASTER.Application;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class SaFuelCycleList : BusinessListBase<SaFuelCycleList, SaFuelCycle>
    {
        #region Authorization Methods

        public static bool CanGetObject()
        {
            // Returns true unconditionally, so the guard in GetSaFuelCycleList never throws.
            return true;
        }
        #endregion

        #region Factory Methods

        private SaFuelCycleList()
        {
            MarkAsChild();
        }

        internal static SaFuelCycleList GetSaFuelCycleList(int assetSaID)
        {
            if (!SaFuelCycleList.CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "SaFuelCycleList"));
            }
            return (DataPortal.Fetch<SaFuelCycleList>(assetSaID));
        }
        #endregion

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            // Change events stay off while rows are added and are turned back on after the reader
            // and connection are disposed.
            this.RaiseListChangedEvents = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaWithFuelCycleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetSaID", criteria));

                    using (var reader = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (reader.Read())
                        {
                            SaFuelCycle item = SaFuelCycle.NewSaFuelCycle(reader);
                            this.Add(item);
                        }
                    }
                }
            }

            this.RaiseListChangedEvents = true;
        }
        /// <summary>
        /// Sets PreviousDue on every child whose AssetSaID and FuelID both match, through the
        /// setter so the change is tracked. The value may be null, and with no match nothing
        /// changes.
        /// </summary>
        public void Update(int assetSaID, int fuelID, Nullable<int> previousDue)
        {
            foreach (var child in this)
            {
                if (assetSaID.Equals(child.AssetSaID) && fuelID.Equals(child.FuelID))
                {
                    child.PreviousDue = previousDue;
                }
            }
        }
        #endregion
    }
}
