/*
 * Holds one read-only billing transaction line. It carries invoice and purchase order numbers,
 * vendor and item details, quantity and cost figures, order and transaction dates, invoice type,
 * status and origin, and the account, budget year and department the line is charged to. It has no
 * factory or fetch of its own: a caller with a SafeDataReader positioned on a row passes it to the
 * internal constructor, which runs Fetch. Fetch assigns each value through a private setter, and
 * each setter stores the value with LoadProperty, so the public surface is get-only.
 */
using Csla.Data;
using System;
using FASTER.Application.Common;
using Csla;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable]
    public class BillingTransactionInfo : ReadOnlyBase<BillingTransactionInfo>
    {
        #region  Private Members

        /// <summary>
        /// Every registration uses the lambda form, so each registered name equals its property
        /// name. Each field here needs a matching property below and a line in Fetch.
        /// </summary>
        private static readonly PropertyInfo<string> InvoiceNumberProperty = RegisterProperty<string>(c => c.InvoiceNumber);
        private static readonly PropertyInfo<string> PurchaseOrderNumberProperty = RegisterProperty<string>(c => c.PurchaseOrderNumber);
        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(c => c.VendorID);
        private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(c => c.VendorCode);
        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(c => c.VendorName);
        private static readonly PropertyInfo<string> ItemNumberProperty = RegisterProperty<string>(c => c.ItemNumber);
        private static readonly PropertyInfo<string> ItemNameProperty = RegisterProperty<string>(c => c.ItemName);
        private static readonly PropertyInfo<string> ItemDescProperty = RegisterProperty<string>(c => c.ItemDesc);
        private static readonly PropertyInfo<decimal> QuantityProperty = RegisterProperty<decimal>(c => c.Quantity);
        private static readonly PropertyInfo<decimal> PriceProperty = RegisterProperty<decimal>(c => c.Price);
        private static readonly PropertyInfo<decimal> ShippingCostProperty = RegisterProperty<decimal>(c => c.ShippingCost);
        private static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(c => c.TaxCost);
        private static readonly PropertyInfo<decimal> ExtendedPriceProperty = RegisterProperty<decimal>(c => c.ExtendedPrice);
        private static readonly PropertyInfo<DateTime> OrderDateProperty = RegisterProperty<DateTime>(c => c.OrderDate);
        private static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty<DateTime>(c => c.TransactionDate);
        private static readonly PropertyInfo<string> InvoiceTypeProperty = RegisterProperty<string>(c => c.InvoiceType);
        private static readonly PropertyInfo<string> InvoiceStatusProperty = RegisterProperty<string>(c => c.InvoiceStatus);
        private static readonly PropertyInfo<string> OriginProperty = RegisterProperty<string>(c => c.Origin);
        private static readonly PropertyInfo<string> CreatedByProperty = RegisterProperty<string>(c => c.CreatedBy);
        private static readonly PropertyInfo<string> AccountNumberProperty = RegisterProperty<string>(c => c.AccountNumber);
        private static readonly PropertyInfo<Int16> BudgetYearProperty = RegisterProperty<Int16>(c => c.BudgetYear);
        private static readonly PropertyInfo<string> DepartmentProperty = RegisterProperty<string>(c => c.Department);

        #endregion

        #region  Private Methods

        /// <summary>
        /// This is the only constructor. The reader must already be on a row, and the constructor
        /// neither reads ahead nor checks whether a row exists.
        /// </summary>
        internal BillingTransactionInfo(SafeDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// SafeDataReader turns database nulls into type defaults instead of throwing. A null text
        /// column loads as an empty string, a null number as 0 and a null date as
        /// DateTime.MinValue.
        /// </summary>
        private void Fetch(SafeDataReader dr)
        {
            //Load properties with values.
            InvoiceNumber = dr.GetString("InvoiceNumber");
            PurchaseOrderNumber = dr.GetString("PurchaseOrderNumber");
            VendorID = dr.GetInt32("VendorID");
            VendorCode = dr.GetString("VendorCode");
            VendorName = dr.GetString("VendorName");
            ItemNumber = dr.GetString("ItemNumber");
            ItemName = dr.GetString("ItemName");
            ItemDesc = dr.GetString("ItemDesc");
            Quantity = dr.GetDecimal("Quantity");
            Price = dr.GetDecimal("Price");
            ShippingCost = dr.GetDecimal("ShippingCost");
            TaxCost = dr.GetDecimal("TaxCost");
            // ExtendedPrice is read from its own column and is not computed here from Quantity and
            // Price, so it holds whatever the query returns.
            ExtendedPrice = dr.GetDecimal("ExtendedPrice");
            // Both dates pass through Function.ToLocalTime before they are stored; every other
            // column is stored exactly as read.
            OrderDate = Function.ToLocalTime(dr.GetDateTime("OrderDate"));
            TransactionDate = Function.ToLocalTime(dr.GetDateTime("TransactionDate"));
            InvoiceType = dr.GetString("InvoiceType");
            InvoiceStatus = dr.GetString("InvoiceStatus");
            Origin = dr.GetString("Origin");
            CreatedBy = dr.GetString("CreatedBy");
            AccountNumber = dr.GetString("AccountNumber");
            // Read as Int16 to match the short type of the BudgetYear property.
            BudgetYear = dr.GetInt16("BudgetYear");
            Department = dr.GetString("Department");
        }

        #endregion

        #region  Public Properties

        /// <summary>
        /// The getter goes through GetProperty, which applies CSLA's read authorization for the
        /// property. The setter uses LoadProperty, which stores the value without authorization or
        /// rule checks. The same pattern repeats for every property below.
        /// </summary>
        public string InvoiceNumber
        {
            get
            {
                return GetProperty<string>(InvoiceNumberProperty);
            }
            // The setter is private, so only Fetch in this class can assign a value; callers
            // cannot change the object after it is loaded.
            private set
            {
                LoadProperty(InvoiceNumberProperty, value);
            }
        }

        public string PurchaseOrderNumber
        {
            get
            {
                return GetProperty<string>(PurchaseOrderNumberProperty);
            }
            private set
            {
                LoadProperty(PurchaseOrderNumberProperty, value);
            }
        }

        /// <summary>
        /// VendorID is numeric while VendorCode and VendorName are text from the same row, so a
        /// null VendorID column reads as 0.
        /// </summary>
        public int VendorID
        {
            get
            {
                return GetProperty<int>(VendorIDProperty);
            }
            private set
            {
                LoadProperty(VendorIDProperty, value);
            }
        }

        public string VendorCode
        {
            get
            {
                return GetProperty<string>(VendorCodeProperty);
            }
            private set
            {
                LoadProperty(VendorCodeProperty, value);
            }
        }

        public string VendorName
        {
            get
            {
                return GetProperty<string>(VendorNameProperty);
            }
            private set
            {
                LoadProperty(VendorNameProperty, value);
            }
        }

        public string ItemNumber
        {
            get
            {
                return GetProperty<string>(ItemNumberProperty);
            }
            private set
            {
                LoadProperty(ItemNumberProperty, value);
            }
        }

        public string ItemName
        {
            get
            {
                return GetProperty<string>(ItemNameProperty);
            }
            private set
            {
                LoadProperty(ItemNameProperty, value);
            }
        }

        public string ItemDesc
        {
            get
            {
                return GetProperty<string>(ItemDescProperty);
            }
            private set
            {
                LoadProperty(ItemDescProperty, value);
            }
        }


        /// <summary>
        /// Quantity, Price, ShippingCost, TaxCost and ExtendedPrice are decimals, so the amounts
        /// keep exact base-10 values and avoid binary floating-point rounding.
        /// </summary>
        public decimal Quantity
        {
            get
            {
                return GetProperty<decimal>(QuantityProperty);
            }
            private set
            {
                LoadProperty(QuantityProperty, value);
            }
        }

        public decimal Price
        {
            get
            {
                return GetProperty<decimal>(PriceProperty);
            }
            private set
            {
                LoadProperty(PriceProperty, value);
            }
        }

        public decimal ShippingCost
        {
            get
            {
                return GetProperty<decimal>(ShippingCostProperty);
            }
            private set
            {
                LoadProperty(ShippingCostProperty, value);
            }
        }

        public decimal TaxCost
        {
            get
            {
                return GetProperty<decimal>(TaxCostProperty);
            }
            private set
            {
                LoadProperty(TaxCostProperty, value);
            }
        }

        public decimal ExtendedPrice
        {
            get
            {
                return GetProperty<decimal>(ExtendedPriceProperty);
            }
            private set
            {
                LoadProperty(ExtendedPriceProperty, value);
            }
        }

        /// <summary>
        /// OrderDate and TransactionDate return the values produced by Function.ToLocalTime in
        /// Fetch, not the raw column values.
        /// </summary>
        public DateTime OrderDate
        {
            get
            {
                return GetProperty<DateTime>(OrderDateProperty);
            }
            private set
            {
                LoadProperty(OrderDateProperty, value);
            }
        }

        public DateTime TransactionDate
        {
            get
            {
                return GetProperty<DateTime>(TransactionDateProperty);
            }
            private set
            {
                LoadProperty(TransactionDateProperty, value);
            }
        }

        /// <summary>
        /// InvoiceType, InvoiceStatus and Origin are plain strings copied from the row, with no
        /// mapping to codes or enumerations here.
        /// </summary>
        public string InvoiceType
        {
            get
            {
                return GetProperty<string>(InvoiceTypeProperty);
            }
            private set
            {
                LoadProperty(InvoiceTypeProperty, value);
            }
        }

        public string InvoiceStatus
        {
            get
            {
                return GetProperty<string>(InvoiceStatusProperty);
            }
            private set
            {
                LoadProperty(InvoiceStatusProperty, value);
            }
        }

        public string Origin
        {
            get
            {
                return GetProperty<string>(OriginProperty);
            }
            private set
            {
                LoadProperty(OriginProperty, value);
            }
        }

        public string CreatedBy
        {
            get
            {
                return GetProperty<string>(CreatedByProperty);
            }
            private set
            {
                LoadProperty(CreatedByProperty, value);
            }
        }

        /// <summary>
        /// AccountNumber, BudgetYear and Department record where the line is charged. They are
        /// copied as read, with no lookup against other objects.
        /// </summary>
        public string AccountNumber
        {
            get
            {
                return GetProperty<string>(AccountNumberProperty);
            }
            private set
            {
                LoadProperty(AccountNumberProperty, value);
            }
        }

        /// <summary>
        /// The property is declared short and read through GetProperty&lt;Int16&gt;, which is the
        /// same type, so no conversion happens.
        /// </summary>
        public short BudgetYear
        {
            get
            {
                return GetProperty<Int16>(BudgetYearProperty);
            }
            private set
            {
                LoadProperty(BudgetYearProperty, value);
            }
        }

        /// <summary>
        /// Department is the last field that Fetch loads.
        /// </summary>
        public string Department
        {
            get
            {
                return GetProperty<string>(DepartmentProperty);
            }
            private set
            {
                LoadProperty(DepartmentProperty, value);
            }
        }
        #endregion
    }
}
