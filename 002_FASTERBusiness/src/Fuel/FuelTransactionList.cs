using System;
using System.Data;
using System.Linq;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Asset;
using CommandWrapper = FASTER.Application.Common.CommandWrapper;

namespace FASTER.Business.Fuel
{
    [Serializable()]
    public class FuelTransactionList : Csla.BusinessListBase<FuelTransactionList, FuelTransaction>
    {
        public FuelTransactionList()
        {
            // use this to turn on access to the
            // AddNew() method from your UI
            AllowNew = true;
        }

        internal static FuelTransactionList NewFuelTransactionList()
        {
            return Csla.DataPortal.Create<FuelTransactionList>();
        }

        internal static FuelTransactionList GetList(int assetID, DateTime transactionDate, int vendorFuelSitePumpID
            , int fuelID)
        {
            return Csla.DataPortal.Fetch<FuelTransactionList>(new Criteria(assetID, transactionDate, vendorFuelSitePumpID
                , fuelID));
        }

        /// <summary>
        /// RunLocal keeps creation on the client, so a new list never goes through the data portal
        /// server.
        /// </summary>
        [Csla.RunLocal]
        protected override void DataPortal_Create()
        {
            // Do nothing. Prevents the base method
            // from being executed.
        }

        // Use Child_Update if this is a child object
        protected override void DataPortal_Update()
        {
            // Saving the list delegates to Child_Update, which saves each child entry.
            Child_Update();
        }

        [Serializable()]
        private class Criteria
        {
            public Criteria(int assetID, DateTime transactionDate, int vendorFuelSitePumpID
                , int fuelID)
            {
                _assetID = assetID;
                _transactionDate = transactionDate;
                _vendorFuelSitePumpID = vendorFuelSitePumpID;
                _fuelID = fuelID;
            }

            public DateTime TransactionDate => _transactionDate;

            public int VendorFuelSitePumpID => _vendorFuelSitePumpID;


            public int FuelID => _fuelID;


            public int AssetID => _assetID;

            private readonly int _assetID;
            private readonly DateTime _transactionDate;
            private readonly int _vendorFuelSitePumpID;
            private readonly int _fuelID;
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            // List-changed events are off while rows are loaded so that bound UI is not notified
            // once per row. Events stay off if the fetch throws.
            RaiseListChangedEvents = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cm = ctx.CreateCommand(CommandType.StoredProcedure,
                    "Inventory.FuelTransactionGet"))
                {
                    cm.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria.AssetID));
                    // The date is converted to UTC before it is passed to the stored procedure.
                    cm.Parameters.Add(ctx.CreateParameter("@p_TransactionDate", Function.ToUtc(criteria.TransactionDate)));

                    cm.Parameters.Add(ctx.CreateParameter("@p_VendorFuelSitePumpID", criteria.VendorFuelSitePumpID));
                    cm.Parameters.Add(ctx.CreateParameter("@p_FuelID", criteria.FuelID));

                    using (var dr = new NullableDataReader(cm.ExecuteReader(true)))
                        while (dr.Read()) Add(new FuelTransaction(dr));
                }
            }

            RaiseListChangedEvents = true;
        }

        public bool AddFuelTransactionItem(FuelTransaction fuelTransaction)
        {
            // Entries that match on asset, date, pump and fuel are not added twice, and the caller
            // gets false. Exists does not compare meter readings.
            if (Exists(fuelTransaction).Equals(false))
            {
                Add(fuelTransaction);
                return true;
            }

            return false;
        }
        /// <summary>
        /// validate that the fuel meter valie is between the lastest fuel transaction and next available fuel transaction
        /// </summary>
        /// <param name="fuelTransaction"></param>
        /// <returns></returns>
        public bool IsValidFuelTransaction(FuelTransaction fuelTransaction)
        {
            // Neighbours are found only among entries already in this list for the same asset, so
            // a reading is checked only against what was loaded or added here. The previous entry
            // is the latest one strictly before the new date.
            FuelTransaction previousFuelTransaction = this.Where(tempfuelTransaction => tempfuelTransaction.AssetID == fuelTransaction.AssetID && tempfuelTransaction.TransactionDate < fuelTransaction.TransactionDate)
                .OrderBy(tempfuelTransaction => tempfuelTransaction.TransactionDate).LastOrDefault();

            // The next entry is the earliest one strictly after the new date. Equal dates are left
            // out of both neighbours and handled by the same-date check below.
            FuelTransaction nextFuelTransaction = this.Where(tempfuelTransaction => tempfuelTransaction.AssetID == fuelTransaction.AssetID && tempfuelTransaction.TransactionDate > fuelTransaction.TransactionDate)
                .OrderBy(tempfuelTransaction => tempfuelTransaction.TransactionDate).FirstOrDefault();

            // With no meter readings the entry is treated as valid, and none of the checks below
            // run.
            if (fuelTransaction.FuelMeterList != null && fuelTransaction.FuelMeterList.Count > 0)
            {
                //check if there is fuelTransaction with same date
                var sameDateFuelTransaction = this.FirstOrDefault(fuelTransactionItem =>
                fuelTransactionItem.TransactionDate == fuelTransaction.TransactionDate && fuelTransactionItem.AssetID == fuelTransaction.AssetID);

                // Any entry for the same asset at the exact same date rejects the new one.
                // This holds even if the list already holds two such entries.
                if (sameDateFuelTransaction != null)
                    return false;
                //check that the fuelmeter reading lies between the previous and next readings
                if (previousFuelTransaction != null && previousFuelTransaction.FuelMeterList?.Count > 0 && fuelTransaction.FuelMeterList[0].Reading < previousFuelTransaction.FuelMeterList[0].Reading)
                    return false;

                // A reading equal to a neighbour's passes both bounds, so the meter may stay
                // unchanged between fill-ups. Only the first meter of each entry is compared, and
                // a neighbour without readings is not compared.
                if (nextFuelTransaction != null && nextFuelTransaction.FuelMeterList?.Count > 0 && fuelTransaction.FuelMeterList[0].Reading > nextFuelTransaction.FuelMeterList[0].Reading)
                    return false;
                //valdate the max limit of the diferenet between the current reading value and last reading valude is not more than the Max limit
                AssetMeterInfo assetMeterInfo = AssetMeterInfo.GetInfo(fuelTransaction.FuelMeterList[0].MeterID);
                // The jump allowed from the previous reading is the meter's MaxLimit. For example,
                // with a previous reading of 1000 and a MaxLimit of 500, 1500 passes and 1501
                // fails. When there is no previous entry, no limit applies.
                if (previousFuelTransaction != null && previousFuelTransaction.FuelMeterList?.Count > 0 && fuelTransaction.FuelMeterList[0].Reading > (previousFuelTransaction.FuelMeterList[0].Reading + assetMeterInfo.MaxLimit))
                    return false;
            }

            return true;
        }

        public bool Exists(FuelTransaction item)
        {
            foreach (FuelTransaction transaction in this)
            {
                if (transaction.AssetID == item.AssetID &&
                    transaction.TransactionDate == item.TransactionDate &&
                    transaction.VendorFuelSitePumpID == item.VendorFuelSitePumpID &&
                    transaction.FuelID == item.FuelID)
                    return true;
            }

            return false;
        }
    } // class FuelTransactionList
}
