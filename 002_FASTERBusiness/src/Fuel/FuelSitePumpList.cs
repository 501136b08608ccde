/*
 * Collects fuel site pump links and inserts the new ones. AddFuelSitePump builds an item and adds
 * it only if the list does not already contain it. Update walks the list and calls Insert on every
 * item whose IsNew flag is set.
 */
using System;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Fuel
{
    [Serializable]
    public class FuelSitePumpList : BusinessListBase<FuelSitePumpList, FuelSitePump>
    {
        /// <summary>
        /// The Contains check decides duplicates by the list's item equality, so an equal item is
        /// silently skipped.
        /// </summary>
        public void AddFuelSitePump(string fuelSite, string pump, int fuelCostID)
        {
            var fuelSitePump = FuelSitePump.NewFuelSitePump(fuelSite, pump, fuelCostID);
            if (!Contains(fuelSitePump))
            {
                Add(fuelSitePump);
            }
        }
        
        #region  Business Methods

        private FuelSitePumpList()
        { /* empty constructor */ }

        #endregion
       
        #region  Factory Methods

        /// <summary>
        /// Built with a plain constructor rather than the data portal.
        /// </summary>
        public static FuelSitePumpList NewFuelSitePumpList()
        {
            return new FuelSitePumpList();
        }

        #endregion

        #region  Data Access

        /// <summary>
        /// Only new items are written. Changed or removed items produce no database call. List
        /// change events are suppressed during the loop, and an exception from Insert skips the
        /// line that re-enables them.
        /// </summary>
        public void Update()
        {
            RaiseListChangedEvents = false;
            
            foreach (var fuelSitePump in this)
            {
                if (fuelSitePump.IsNew)
                {
                    fuelSitePump.Insert();
                }
            }

            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
