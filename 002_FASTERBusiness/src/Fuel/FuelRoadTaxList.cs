/*
 * Holds FuelRoadTax children and saves them as one unit. Its update delegates to the CSLA child
 * update, which reaches each child's Child_Insert or Child_Update inside a single transaction
 * scope.
 */
using System;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Fuel
{
    [Serializable]
    public class FuelRoadTaxList : BusinessListBase<FuelRoadTaxList, FuelRoadTax>
    {
        #region Factory Methods

        public FuelRoadTaxList()
        {
            /* empty constructor */
        }

        public static FuelRoadTaxList NewFuelRoadTaxList()
        {
            return DataPortal.Create<FuelRoadTaxList>();
        }

        #endregion

        #region  Data Access

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // The base child update visits each changed child, so every saved FuelRoadTax runs its
            // own duplicate and concurrency checks within this transaction.
            Child_Update();
        }

        #endregion
    }
}
