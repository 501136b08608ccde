/*
 * Holds the storeroom, part and vendor identifiers and nine quantity figures of one usage result
 * row as a read-only CSLA object. PartUsageDetailsInfoList builds each instance from its open
 * reader through the internal constructor. That constructor fills the properties through
 * FetchWebService only when isWebService is true. The getters return the loaded values unchanged.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Part
{
    [Serializable()]
    public class PartUsageDetailsInfo : ReadOnlyBase<PartUsageDetailsInfo>
    {
        #region Property

        /// <summary>
        /// Registered by lambda against the Storeroom property, while the column that
        /// FetchWebService reads for it is StoreRoom.
        /// </summary>
        private static readonly PropertyInfo<string> StoreRoomProperty = RegisterProperty<string>(c => c.Storeroom);
        private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(c => c.PartNumber);
        private static readonly PropertyInfo<string> VendorPartNumberProperty = RegisterProperty<string>(c => c.VendorPartNumber);
        private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(c => c.VendorCode);

        /// <summary>
        /// Backs the NetChangeInQty property but is loaded from the NetChangeQty column.
        /// </summary>
        private static readonly PropertyInfo<decimal> NetChangeQtyProperty = RegisterProperty<decimal>(c => c.NetChangeInQty);
        private static readonly PropertyInfo<decimal> IssueQtyProperty = RegisterProperty<decimal>(c => c.IssueQty);
        private static readonly PropertyInfo<decimal> ReturnToInventoryQtyProperty = RegisterProperty<decimal>(c => c.ReturnToInventoryQty);
        private static readonly PropertyInfo<decimal> TransferInQtyProperty = RegisterProperty<decimal>(c => c.TransferInQty);
        private static readonly PropertyInfo<decimal> TransferOutQtyProperty = RegisterProperty<decimal>(c => c.TransferOutQty);
        private static readonly PropertyInfo<decimal> ReturnToVendorQtyProperty = RegisterProperty<decimal>(c => c.ReturnToVendorQty);
        private static readonly PropertyInfo<decimal> PartFillQtyProperty = RegisterProperty<decimal>(c => c.PartFillQty);
        private static readonly PropertyInfo<decimal> AdjustUpQtyProperty = RegisterProperty<decimal>(c => c.AdjustUpQty);
        private static readonly PropertyInfo<decimal> AdjustDownQtyProperty = RegisterProperty<decimal>(c => c.AdjustDownQty);

        #endregion

        #region Security Helper

        /// <summary>
        /// Returns true unconditionally, and no method in this class calls it.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Private and empty so that the data portal can create the type; nothing here loads data
        /// into an instance made this way.
        /// </summary>
        private PartUsageDetailsInfo()
        { }

        /// <summary>
        /// When isWebService is false nothing is loaded, so every property keeps its registered
        /// default.
        /// </summary>
        internal PartUsageDetailsInfo(NullableDataReader dr, bool isWebService)
        {
            if (isWebService)
            {
                FetchWebService(dr);
            }
        }
        #endregion


        /// <summary>
        /// The four identifier columns are read with GetNullableString and the nine quantities with
        /// GetDecimal. The column names must match what the usage procedure returns.
        /// </summary>
        private void FetchWebService(NullableDataReader dr)
        {
            LoadProperty(StoreRoomProperty, dr.GetNullableString("StoreRoom"));
            LoadProperty(PartNumberProperty, dr.GetNullableString("PartNumber"));
            LoadProperty(VendorPartNumberProperty, dr.GetNullableString("VendorPartNumber"));
            LoadProperty(VendorCodeProperty, dr.GetNullableString("VendorCode"));
            LoadProperty(NetChangeQtyProperty, dr.GetDecimal("NetChangeQty"));
            LoadProperty(IssueQtyProperty, dr.GetDecimal("IssueQty"));
            LoadProperty(ReturnToInventoryQtyProperty, dr.GetDecimal("ReturnToInventoryQty"));
            LoadProperty(TransferInQtyProperty, dr.GetDecimal("TransferInQty"));
            LoadProperty(TransferOutQtyProperty, dr.GetDecimal("TransferOutQty"));
            LoadProperty(ReturnToVendorQtyProperty, dr.GetDecimal("ReturnToVendorQty"));
            LoadProperty(PartFillQtyProperty, dr.GetDecimal("PartFillQty"));
            LoadProperty(AdjustUpQtyProperty, dr.GetDecimal("AdjustUpQty"));
            LoadProperty(AdjustDownQtyProperty, dr.GetDecimal("AdjustDownQty"));
        }

        public string Storeroom
        {
            get { return GetProperty(StoreRoomProperty); }
        }
        public string PartNumber
        {
            get { return GetProperty(PartNumberProperty); }
        }
        public string VendorPartNumber
        {
            get { return GetProperty(VendorPartNumberProperty); }
        }
        public string VendorCode
        {
            get { return GetProperty(VendorCodeProperty); }
        }
        public decimal NetChangeInQty
        {
            get { return GetProperty(NetChangeQtyProperty); }
        }
        public decimal IssueQty
        {
            get { return GetProperty(IssueQtyProperty); }
        }
        public decimal ReturnToInventoryQty
        {
            get { return this.GetProperty(ReturnToInventoryQtyProperty); }
        }
        public decimal TransferInQty
        {
            get { return GetProperty(TransferInQtyProperty); }
        }
        public decimal TransferOutQty
        {
            get { return GetProperty(TransferOutQtyProperty); }
        }
        public decimal ReturnToVendorQty
        {
            get { return GetProperty(ReturnToVendorQtyProperty); }
        }
        public decimal PartFillQty
        {
            get { return GetProperty(PartFillQtyProperty); }
        }
        public decimal AdjustUpQty
        {
            get { return GetProperty(AdjustUpQtyProperty); }
        }
        public decimal AdjustDownQty
        {
            get { return GetProperty(AdjustDownQtyProperty); }
        }
    }
}
