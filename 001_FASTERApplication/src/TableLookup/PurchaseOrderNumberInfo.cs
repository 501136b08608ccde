/*
 * Holds one read-only purchase order row: its ID, number, description, a combined
 * description-and-number label, an optional available amount, and start and expiration dates.
 * GetInfo fetches a single order by ID through the CSLA data portal, which runs
 * Vendor.VendorPurchaseOrderGet and loads the first row. The internal constructor instead builds
 * an instance from a reader that a caller has already positioned on a row. Both paths share Fetch,
 * and only the internal constructor can ask for the available amount to be loaded.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;

using FASTER.Application.Common;
using System.Security.Principal;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// PurchaseOrderNumberInfo (read only object).
    /// </summary>
    [Serializable]
    public class PurchaseOrderNumberInfo : ReadOnlyBase<PurchaseOrderNumberInfo>
    {
        #region Properties

        private static readonly PropertyInfo<int> PurchaseOrderIDProperty = RegisterProperty<int>(c => c.PurchaseOrderID);
        public int PurchaseOrderID
        {
            get
            {
                return GetProperty(PurchaseOrderIDProperty);
            }
        }

        private static readonly PropertyInfo<string> PurchaseOrderNumberProperty = RegisterProperty<string>(c => c.PurchaseOrderNumber);
        public string PurchaseOrderNumber
        {
            get
            {
                return GetProperty(PurchaseOrderNumberProperty);
            }
        }

        private static readonly PropertyInfo<string> PurchaseOrderDescProperty = RegisterProperty<string>(c => c.PurchaseOrderDesc);
        public string PurchaseOrderDesc
        {
            get
            {
                return GetProperty(PurchaseOrderDescProperty);
            }
        }

        /// <summary>
        /// The value is derived in Fetch rather than read from a column. For example, description
        /// "Tires" and number "PO-17" give "Tires[PO-17]".
        /// </summary>
        private static readonly PropertyInfo<string> PurchaseOrderDescExProperty = RegisterProperty<string>(c => c.PurchaseOrderDescEx);
        public string PurchaseOrderDescEx
        {
            get
            {
                return GetProperty(PurchaseOrderDescExProperty);
            }
        }
        
        /// <summary>
        /// This stays at the decimal default of 0 unless Fetch ran with isAvailableAmount true.
        /// GetInfo always passes false, so objects it returns report 0 here.
        /// </summary>
        private static readonly PropertyInfo<decimal> AvailableAmountProperty = RegisterProperty<decimal>(c => c.AvailableAmount);
        public decimal AvailableAmount
        {
            get
            {
                return GetProperty(AvailableAmountProperty);
            }
        }

        private static readonly PropertyInfo<DateTime> StartDateProperty = RegisterProperty<DateTime>(c => c.StartDate);
        public DateTime StartDate
        {
            get
            {
                // Each read converts the stored value with Function.ToLocalTime; the loaded value
                // itself is left unchanged.
                return Function.ToLocalTime(GetProperty(StartDateProperty));
            }
        }
        
        private static readonly PropertyInfo<DateTime> ExpirationDateProperty = RegisterProperty<DateTime>(c => c.ExpirationDate);
        public DateTime ExpirationDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(ExpirationDateProperty));
            }
        }

        #endregion

        #region Constructors
        
        private PurchaseOrderNumberInfo() { /* Prevent direct creation */ }

        /// <summary>
        /// The caller must already have called Read on the reader, since this loads the current row
        /// as is.
        /// </summary>
        internal PurchaseOrderNumberInfo(NullableDataReader dr, bool isAvailableAmount)
        {
            Fetch(dr, isAvailableAmount);
        }

        /// <summary>
        /// Supplies the purchase order ID as the identity value CSLA uses for this object.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(PurchaseOrderIDProperty);
        }

        #endregion

        #region Factory Methods
         
         /// <summary>
         /// Factory method. Fetches the purchase order with the given ID.
         /// </summary>
         /// <returns>A reference to the fetched object.</returns>
        public static PurchaseOrderNumberInfo GetInfo(int purchaseOrderID)
        {
            // CanGetObject returns true, so this check does not throw as the code stands.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PurchaseOrderNumberInfo"));

            return DataPortal.Fetch<PurchaseOrderNumberInfo>(purchaseOrderID);
        }

        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorPurchaseOrderGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderID", criteria));
                    
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is loaded and any further rows are ignored; an empty
                        // result throws a DataPortalException instead of returning an empty
                        // object.
                        if (dr.Read())
                        {
                            Fetch(dr, false);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.PartOrderGet, this);
                        }
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr, bool isAvailableAmount)
        {
            LoadProperty(PurchaseOrderIDProperty, rdr.GetInt32("PurchaseOrderID"));
            LoadProperty(PurchaseOrderNumberProperty, rdr.GetString("PurchaseOrderNumber"));
            LoadProperty(PurchaseOrderDescProperty, rdr.GetNullableString("PurchaseOrderDesc"));
            // This must come after the two loads above, because it reads their values back with
            // ReadProperty. A null description formats as empty, giving "[PO-17]".
            LoadProperty(PurchaseOrderDescExProperty, string.Format("{0}[{1}]", ReadProperty(PurchaseOrderDescProperty), ReadProperty(PurchaseOrderNumberProperty)));
            // The Available column is read only on request, so result sets that lack it can still
            // be loaded with false.
            if (isAvailableAmount)
                LoadProperty(AvailableAmountProperty, rdr.GetDecimal("Available"));
            LoadProperty(StartDateProperty, rdr.GetDateTime("StartDate"));
            LoadProperty(ExpirationDateProperty, rdr.GetDateTime("ExpirationDate"));
        }
        #endregion
    }
}
