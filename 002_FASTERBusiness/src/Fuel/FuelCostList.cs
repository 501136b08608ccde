/*
 * Keeps a list of FuelCost items built by a static factory and skips adding any item that Contains
 * already finds. Update saves only the items still marked new, calling Insert on each while
 * list-change events are off.
 */
using System;

namespace FASTER.Business.Fuel
{
    [Serializable()]
    public class FuelCostList : Csla.BusinessListBase<FuelCostList, FuelCost>
    {
        #region Factory Methods
        public static FuelCostList NewFuelCostList()
        {
            return new FuelCostList();
        }

        private FuelCostList() { /* Require use of factory method */ }
        #endregion

        #region Methods

        public void Update()
        {
            RaiseListChangedEvents = false;

            foreach (FuelCost fuelCost in this)
            {
                if (fuelCost.IsNew)
                {
                    fuelCost.Insert();
                }
            }
            RaiseListChangedEvents = true;
        }

        public void AddFuelCost(int vendorFuelID, decimal cost, DateTime costDate, int unitID, int vendorFuelSitePumpID)
        {
            FuelCost item = FuelCost.NewFuelCost(vendorFuelID, cost, costDate, unitID, vendorFuelSitePumpID);

            // Duplicates are judged by Contains, which uses FuelCost's own equality.
            if (!Contains(item))
            {
                Add(item);
            }
        }

        #endregion
    }
}
