/*
 * Represents one received line of a packing slip as a read-only CSLA object whose properties have
 * only getters and are filled through LoadProperty. Instances come by two routes. The public
 * GetPackingSlipReceiveLineItem factories go through DataPortal.Fetch to a DataPortal_Fetch
 * overload that reads one row with a NullableDataReader. The internal SafeDataReader constructor
 * is used by PackingSlipReceiveLineItemInfoList to build one object per result row. The two routes
 * call different Fetch overloads, and the NullableDataReader overload loads only PackingSlipID and
 * ReceiveLineItemID, so objects from the factories leave every other property unloaded.
 */
using FASTER.Application.Common;
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;

using Csla;
using Csla.Data;

namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class PackingSlipReceiveLineItemInfo : ReadOnlyBase<PackingSlipReceiveLineItemInfo>
    {
        #region Business Methods

        /// <summary>
        /// The property registrations are private, so only this class can load values; other code
        /// reads them through the getters.
        /// </summary>
        private static readonly PropertyInfo<int> PackingSlipIDProperty = RegisterProperty<int>(c => c.PackingSlipID);
        public int PackingSlipID
        {
            get { return GetProperty(PackingSlipIDProperty); }
        }

        private static readonly PropertyInfo<int> ReceiveLineItemIDProperty = RegisterProperty<int>(c => c.ReceiveLineItemID);
        public int ReceiveLineItemID
        {
            get { return GetProperty(ReceiveLineItemIDProperty); }
        }

        private static readonly PropertyInfo<int> OrderIDProperty = RegisterProperty<int>(c => c.OrderID);
        public int OrderID
        {
            get { return GetProperty(OrderIDProperty); }
        }

        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(c => c.PartID);
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
        }

        private static readonly PropertyInfo<string> ReferenceNumberProperty = RegisterProperty<string>(c => c.ReferenceNumber);
        public string ReferenceNumber
        {
            get { return GetProperty(ReferenceNumberProperty); }
        }

        private static readonly PropertyInfo<string> PackingSlipNumberProperty = RegisterProperty<string>(c => c.PackingSlipNumber);
        public string PackingSlipNumber
        {
            get { return GetProperty(PackingSlipNumberProperty); }
        }

        private static readonly PropertyInfo<string> InvoiceNumberProperty = RegisterProperty<string>(c => c.InvoiceNumber);
        public string InvoiceNumber
        {
            get { return GetProperty(InvoiceNumberProperty); }
        }

        private static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(c => c.PartName);
        public string PartName
        {
            get { return GetProperty(PartNameProperty); }
        }

        private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(c => c.PartNumber);
        public string PartNumber
        {
            get { return GetProperty(PartNumberProperty); }
        }

        private static readonly PropertyInfo<string> VendorPartNumberProperty = RegisterProperty<string>(c => c.VendorPartNumber);
        public string VendorPartNumber
        {
            get { return GetProperty(VendorPartNumberProperty); }
        }

        private static readonly PropertyInfo<int> UnitIDProperty = RegisterProperty<int>(c => c.UnitID);
        public int UnitID
        {
            get { return GetProperty(UnitIDProperty); }
        }

        private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(c => c.UnitMeasure);
        public string UnitMeasure
        {
            get { return GetProperty(UnitMeasureProperty); }
        }

        private static readonly PropertyInfo<int> VendorPartIDProperty = RegisterProperty<int>(c => c.VendorPartID);
        public int VendorPartID
        {
            get { return GetProperty(VendorPartIDProperty); }
        }

        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(c => c.Storeroom);
        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
        }

        private static readonly PropertyInfo<string> BinLocationProperty = RegisterProperty<string>(c => c.BinLocation);
        public string BinLocation
        {
            get { return GetProperty(BinLocationProperty); }
        }

        /// <summary>
        /// The raw reader value is stored, and the getter applies Function.ToLocalTime on every
        /// read rather than once at load time. A null column arrives from SafeDataReader as
        /// DateTime.MinValue and is still passed through that conversion.
        /// </summary>
        private static readonly PropertyInfo<DateTime> ReceiveDateProperty = RegisterProperty<DateTime>(c => c.ReceiveDate);
        public DateTime ReceiveDate
        {
            get { return Function.ToLocalTime(GetProperty(ReceiveDateProperty)); }
        }

        private static readonly PropertyInfo<int> OrderLineItemIDProperty = RegisterProperty<int>(c => c.OrderLineItemID);
        public int OrderLineItemID
        {
            get { return GetProperty(OrderLineItemIDProperty); }
        }

        private static readonly PropertyInfo<decimal> ReceiveQtyProperty = RegisterProperty<decimal>(c => c.ReceiveQty);
        public decimal ReceiveQty
        {
            get { return GetProperty(ReceiveQtyProperty); }
        }

        private static void AddObjectAuthorizationRules()
        {
        }

        #endregion

        #region Factory Methods

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Fetches without criteria, which runs the parameterless DataPortal_Fetch and therefore
        /// calls the procedure with no IDs bound.
        /// </summary>
        public static PackingSlipReceiveLineItemInfo GetPackingSlipReceiveLineItem()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    String.Format(ExceptionResources.ObjectViewNotAllowed, "PackingSlipReceiveLineItemInfo"));

            return DataPortal.Fetch<PackingSlipReceiveLineItemInfo>();
        }

        /// <summary>
        /// Wraps both IDs in a Criteria object so that DataPortal.Fetch routes the call to the
        /// DataPortal_Fetch(Criteria) overload.
        /// </summary>
        public static PackingSlipReceiveLineItemInfo GetPackingSlipReceiveLineItem(
            int receiveLineItemID, int packingSlipID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    String.Format(ExceptionResources.ObjectViewNotAllowed, "PackingSlipReceiveLineItemInfo"));

            return DataPortal.Fetch<PackingSlipReceiveLineItemInfo>(new Criteria(receiveLineItemID, packingSlipID));
        }

        /// <summary>
        /// The data portal needs this constructor to create the instance before a DataPortal_Fetch
        /// overload fills it. It is private so that other code must use the factories or the reader
        /// constructors.
        /// </summary>
        private PackingSlipReceiveLineItemInfo()
        { /* require use of factory method */
        }

        /// <summary>
        /// The reader must already be positioned on a row; only the two ID properties are loaded.
        /// </summary>
        internal PackingSlipReceiveLineItemInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        /// <summary>
        /// Used to build one object per row while a list walks a result set. The reader must
        /// already be on a row, and every mapped column is loaded from it.
        /// </summary>
        internal PackingSlipReceiveLineItemInfo(SafeDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Marked serializable because it travels through the data portal; it carries the two IDs
        /// that select a single line.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _receiveLineItemID;
            private readonly int _packingSlipID;

            public Criteria(int receiveLineItemID, int packingSlipID)
            {
                _receiveLineItemID = receiveLineItemID;
                _packingSlipID = packingSlipID;
            }

            public int ReceiveLineItemID
            {
                get { return _receiveLineItemID; }
            }

            public int PackingSlipID
            {
                get { return _packingSlipID; }
            }
        }

        /// <summary>
        /// Only the first returned row is used. An empty result raises a DataPortalException
        /// carrying the PackingSlipReceiveLineItemGet message and this partly built object.
        /// </summary>
        private void DataPortal_Fetch()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var ctm = ctx.CreateCommand(CommandType.StoredProcedure,
                    "Inventory.PackingSlipReceiveLineItemGet"))
                {
                    using (var rdr = new NullableDataReader(ctm.ExecuteReader()))
                    {
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.PackingSlipReceiveLineItemGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Calls the same procedure as the parameterless overload but binds both IDs. If no row
        /// matches, a DataPortalException is thrown instead of an empty object being returned.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var ctm = ctx.CreateCommand(CommandType.StoredProcedure,
                    "Inventory.PackingSlipReceiveLineItemGet"))
                {
                    ctm.Parameters.Add(ctx.CreateParameter("@p_ReceiveLineItemID", criteria.ReceiveLineItemID));
                    ctm.Parameters.Add(ctx.CreateParameter("@p_PackingSlipID", criteria.PackingSlipID));
                    using (var rdr = new NullableDataReader(ctm.ExecuteReader()))
                    {
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.PackingSlipReceiveLineItemGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads just the two IDs, so objects fetched through the factories report defaults for the
        /// part, order, quantity and date properties.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(PackingSlipIDProperty, rdr.GetInt32("PackingSlipID"));
            LoadProperty(ReceiveLineItemIDProperty, rdr.GetInt32("ReceiveLineItemID"));
        }

        /// <summary>
        /// The column names must match the procedure's result set. In the columns that are not
        /// checked for null, SafeDataReader turns a null into 0, an empty string or
        /// DateTime.MinValue.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            LoadProperty(PackingSlipIDProperty, rdr.GetInt32("PackingSlipID"));
            LoadProperty(ReceiveLineItemIDProperty, rdr.GetInt32("ReceiveLineItemID"));
            LoadProperty(OrderIDProperty, rdr.GetInt32("OrderID"));
            LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));
            LoadProperty(OrderLineItemIDProperty, rdr.GetInt32("OrderLineItemID"));
            LoadProperty(VendorPartIDProperty, rdr.GetInt32("VendorPartID"));
            LoadProperty(PackingSlipNumberProperty, rdr.GetString("PackingSlipNumber"));
            // ReferenceNumber, InvoiceNumber and BinLocation are loaded only when their column is
            // non-null. A null column leaves the property at its registered default instead of
            // loading SafeDataReader's substitute.
            if (!rdr.IsDBNull("ReferenceNumber"))
            {
                LoadProperty(ReferenceNumberProperty, rdr.GetString("ReferenceNumber"));
            }
            if (!rdr.IsDBNull("InvoiceNumber"))
            {
                LoadProperty(InvoiceNumberProperty, rdr.GetString("InvoiceNumber"));
            }
            LoadProperty(PartNameProperty, rdr.GetString("PartName"));
            LoadProperty(PartNumberProperty, rdr.GetString("PartNumber"));
            LoadProperty(StoreroomProperty, rdr.GetString("Storeroom"));
            if (!rdr.IsDBNull("BinLocation"))
            {
                LoadProperty(BinLocationProperty, rdr.GetString("BinLocation"));
            }
            LoadProperty(UnitMeasureProperty, rdr.GetString("UnitMeasure"));
            LoadProperty(VendorPartNumberProperty, rdr.GetString("VendorPartNumber"));
            // The quantity is read as a decimal, so fractional received amounts are kept without
            // rounding.
            LoadProperty(ReceiveQtyProperty, rdr.GetDecimal("ReceiveQty"));
            LoadProperty(ReceiveDateProperty, rdr.GetDateTime("ReceiveDate"));
        }

        #endregion
    }
}
