/*
 * Keeps a list of asset meter transactions that the data portal creates empty and saves as a
 * whole, with every child insert, update and delete run inside one TransactionScope.
 */
using System;
using System.Security;
using FASTER.Application.Common;
using Csla;
using FASTER.Application.Security;
using System.ComponentModel.DataAnnotations;

namespace FASTER.Business.Asset
{
    [Serializable()]
    public class AssetMeterTransactionList : BusinessListBase<AssetMeterTransactionList, AssetMeterTransaction>
    {
        public AssetMeterTransactionList()
        {
        }

        public static AssetMeterTransactionList NewAssetMeterTransactionList()
        {
            return DataPortal.Create<AssetMeterTransactionList>();
        }

        public void RemoveAssetMeterTransaction(int meterID)
        {
            // Only the first transaction with the given meter ID is removed; the break also stops
            // the foreach before it resumes over the changed collection, which would throw.
            foreach (AssetMeterTransaction assetMeterTransaction in this)
            {
                if (assetMeterTransaction.MeterID == meterID)
                {
                    Remove(assetMeterTransaction);
                    break;
                }
            }
        }

        [RunLocal]
        protected override void DataPortal_Create()
        {
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Child_Update();
        }
    }
}
