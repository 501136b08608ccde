using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Permissions;
using System.Security;
using Csla;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.BusinessInfo.Accounting;
using FASTER.BusinessInfo.Asset;
using FASTER.BusinessInfo.Maintenance;
using FASTER.BusinessInfo.Vendor;
using FASTER.Business.Accounting;
using FASTER.Business.Asset;
using FASTER.Business.Helper;
using FASTER.Business.Vendor;
using FASTER.Application.TableLookup;

namespace FASTER.Business.Maintenance
{
    #region [BusinessClass Maintenance.Sublet]

    /// <summary>
    /// Represents a Sublet object.
    /// </summary>
    [Serializable]
    public class Sublet : BusinessBase<Sublet>
    {
        #region [Business Methods]

        /// <summary>
        /// Maintains metadata about <see cref="SubletID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> SubletIDProperty = RegisterProperty<int>(c => c.SubletID);
        /// <summary>
        /// Gets or sets the SubletID value.
        /// </summary>
        /// <value>The SubletID value.</value>
        public int SubletID
        {
            get { return GetProperty<int>(SubletIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="RepairID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> RepairIDProperty = RegisterProperty<int>(c => c.RepairID);
        /// <summary>
        /// Gets or sets the RepairID value.
        /// </summary>
        /// <value>The RepairID value.</value>
        public int RepairID
        {
            get { return GetProperty<int>(RepairIDProperty); }
            set { SetProperty<int>(RepairIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="VenderID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> VenderIDProperty = RegisterProperty<int>(c => c.VenderID);
        /// <summary>
        /// Gets or sets the VenderID value.
        /// </summary>
        /// <value>The VenderID value.</value>
        public int VenderID
        {
            get { return GetProperty<int>(VenderIDProperty); }
            set { SetProperty<int>(VenderIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="PaymentTypeID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> PaymentTypeIDProperty = RegisterProperty<int>(c => c.PaymentTypeID);
        /// <summary>
        /// Gets or sets the PaymentTypeID value.
        /// </summary>
        /// <value>The PaymentTypeID value.</value>
        public int PaymentTypeID
        {
            get { return GetProperty<int>(PaymentTypeIDProperty); }
            set { SetProperty<int>(PaymentTypeIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="PurchaseOrderID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int?> PurchaseOrderIDProperty = RegisterProperty<int?>(c => c.PurchaseOrderID);
        /// <summary>
        /// Gets or sets the PurchaseOrderID value.
        /// </summary>
        /// <value>The PurchaseOrderID value.</value>
        public int? PurchaseOrderID
        {
            get { return GetProperty<int?>(PurchaseOrderIDProperty); }
            set
            {
                SetProperty<int?>(PurchaseOrderIDProperty, value);
                // Setting a purchase order clears the credit card, and the credit card setter does
                // the reverse, so at most one payment source is set. Setting null clears nothing.
                if (value != null)
                    SetProperty<int?>(CreditCardIDProperty, null);
            }
        }

        /// <summary>
        /// Maintains metadata about <see cref="CreditCardID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int?> CreditCardIDProperty = RegisterProperty<int?>(c => c.CreditCardID);
        /// <summary>
        /// Gets or sets the CreditCardID value.
        /// </summary>
        /// <value>The CreditCardID value.</value>
        public int? CreditCardID
        {
            get { return GetProperty<int?>(CreditCardIDProperty); }
            set
            {
                SetProperty<int?>(CreditCardIDProperty, value);
                if (value != null)
                    SetProperty<int?>(PurchaseOrderIDProperty, null);
            }
        }

        /// <summary>
        /// Maintains metadata about <see cref="DeliveredDate"/> property.
        /// </summary>
        private static readonly PropertyInfo<DateTime> DeliveredDateProperty = RegisterProperty<DateTime>(c => c.DeliveredDate);
        /// <summary>
        /// Gets or sets the DeliveredDate value.
        /// </summary>
        /// <value>The DeliveredDate value.</value>
        public DateTime DeliveredDate
        {
            // Dates are stored in UTC and exposed in local time. ReadProperty in the data access
            // code therefore sees UTC values.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty<DateTime>(DeliveredDateProperty)); }
            set { SetProperty<DateTime>(DeliveredDateProperty, FASTER.Application.Common.Function.ToUtc(value)); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ReturnDate"/> property.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> ReturnDateProperty = RegisterProperty<DateTime?>(c => c.ReturnDate);
        /// <summary>
        /// Gets or sets the ReturnDate value.
        /// </summary>
        /// <value>The ReturnDate value.</value>
        public DateTime? ReturnDate
        {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty<DateTime?>(ReturnDateProperty)); }
            set { SetProperty<DateTime?>(ReturnDateProperty, FASTER.Application.Common.Function.ToUtc(value)); }
        }
        /// <summary>
        /// Maintains metadata about <see cref="OldReturnDate"/> property.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> OldReturnDateProperty = RegisterProperty<DateTime?>(c => c.OldReturnDate);
        public DateTime? OldReturnDate
        {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty<DateTime?>(OldReturnDateProperty)); }
        }
        /// <summary>
        /// Maintains metadata about <see cref="InvoiceNumber"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> InvoiceNumberProperty = RegisterProperty<string>(c => c.InvoiceNumber);
        /// <summary>
        /// Gets or sets the InvoiceNumber value.
        /// </summary>
        /// <value>The InvoiceNumber value.</value>
        public string InvoiceNumber
        {
            get { return GetProperty<string>(InvoiceNumberProperty); }
            set { SetProperty<string>(InvoiceNumberProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="IsMarkedForPayment"/> property.
        /// </summary>
        private static readonly PropertyInfo<bool> IsMarkedForPaymentProperty = RegisterProperty<bool>(c => c.IsMarkedForPayment);
        /// <summary>
        /// Gets or sets the IsMarkedForPayment value.
        /// </summary>
        /// <value>The IsMarkedForPayment value.</value>
        public bool IsMarkedForPayment
        {
            get { return GetProperty<bool>(IsMarkedForPaymentProperty); }
            set { SetProperty<bool>(IsMarkedForPaymentProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="LaborHours"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> LaborHoursProperty = RegisterProperty<decimal>(c => c.LaborHours);
        /// <summary>
        /// Gets or sets the LaborHours value.
        /// </summary>
        /// <value>The LaborHours value.</value>
        public decimal LaborHours
        {
            get { return GetProperty<decimal>(LaborHoursProperty); }
            set { SetProperty<decimal>(LaborHoursProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="LaborCost"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> LaborCostProperty = RegisterProperty<decimal>(c => c.LaborCost);
        /// <summary>
        /// Gets or sets the LaborCost value.
        /// </summary>
        /// <value>The LaborCost value.</value>
        public decimal LaborCost
        {
            get { return GetProperty<decimal>(LaborCostProperty); }
            set { SetProperty<decimal>(LaborCostProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="PartCost"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> PartCostProperty = RegisterProperty<decimal>(c => c.PartCost);
        /// <summary>
        /// Gets or sets the PartCost value.
        /// </summary>
        /// <value>The PartCost value.</value>
        public decimal PartCost
        {
            get { return GetProperty<decimal>(PartCostProperty); }
            set { SetProperty<decimal>(PartCostProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="OtherCost"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> OtherCostProperty = RegisterProperty<decimal>(c => c.OtherCost);
        /// <summary>
        /// Gets or sets the OtherCost value.
        /// </summary>
        /// <value>The OtherCost value.</value>
        public decimal OtherCost
        {
            get { return GetProperty<decimal>(OtherCostProperty); }
            set { SetProperty<decimal>(OtherCostProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="SubTotalCost"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> SubTotalCostProperty = RegisterProperty<decimal>(c => c.SubTotalCost);
        /// <summary>
        /// Gets or sets the SubTotalCost value.
        /// </summary>
        /// <value>The SubTotalCost value.</value>
        public decimal SubTotalCost
        {
            get { return GetProperty<decimal>(SubTotalCostProperty); }
            set { SetProperty<decimal>(SubTotalCostProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="OldTotalCost"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> OldTotalCostProperty = RegisterProperty<decimal>(c => c.OldTotalCost);
        public decimal OldTotalCost
        {
            get { return GetProperty<decimal>(OldTotalCostProperty); }
        }
        /// <summary>
        /// Maintains metadata about <see cref="TaxCost"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(c => c.TaxCost);
        /// <summary>
        /// Gets or sets the TaxCost value.
        /// </summary>
        /// <value>The TaxCost value.</value>
        public decimal TaxCost
        {
            get { return GetProperty<decimal>(TaxCostProperty); }
            set { SetProperty<decimal>(TaxCostProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Markup"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal> MarkupProperty = RegisterProperty<decimal>(c => c.Markup);
        /// <summary>
        /// Gets or sets the Markup value.
        /// </summary>
        /// <value>The Markup value.</value>
        public decimal Markup
        {
            get { return GetProperty<decimal>(MarkupProperty); }
            set { SetProperty<decimal>(MarkupProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="CreatedDate"/> property.
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        /// <summary>
        /// Gets the CreatedDate value.
        /// </summary>
        /// <value>The CreatedDate value.</value>
        public DateTime CreatedDate
        {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty)); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ModifiedDate"/> property.
        /// </summary>
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        /// <summary>
        /// Gets the ModifiedDate value.
        /// </summary>
        /// <value>The ModifiedDate value.</value>
        public DateTime ModifiedDate
        {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty<DateTime>(ModifiedDateProperty)); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="CreatedUserID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        /// <summary>
        /// Gets the CreatedUserID value.
        /// </summary>
        /// <value>The CreatedUserID value.</value>
        public int CreatedUserID
        {
            get { return GetProperty<int>(CreatedUserIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ModifiedUserID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        /// <summary>
        /// Gets the ModifiedUserID value.
        /// </summary>
        /// <value>The ModifiedUserID value.</value>
        public int ModifiedUserID
        {
            get { return GetProperty<int>(ModifiedUserIDProperty); }
        }
        /// <summary>
        /// Maintains metadata about <see cref="OriginalRepairID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalRepairIDProperty = RegisterProperty<int>(c => c.OriginalRepairID);
        public int OriginalRepairID
        {
            get { return GetProperty<int>(OriginalRepairIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="OriginalVenderID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalVenderIDProperty = RegisterProperty<int>(c => c.OriginalVenderID);
        public int OriginalVenderID
        {
            get { return GetProperty<int>(OriginalVenderIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="OriginalDeliveredDate"/> property.
        /// </summary>
        private static readonly PropertyInfo<DateTime> OriginalDeliveredDateProperty = RegisterProperty<DateTime>(c => c.OriginalDeliveredDate);
        public DateTime OriginalDeliveredDate
        {
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty<DateTime>(OriginalDeliveredDateProperty)); }
        }
        /// <summary>
        /// Maintains metadata about <see cref="IsObsolete"/> property.
        /// </summary>
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
        /// <summary>
        /// Gets or sets the IsObsolete value.
        /// </summary>
        /// <value>The IsObsolete value.</value>
        public bool IsObsolete
        {
            get { return GetProperty<bool>(IsObsoleteProperty); }
            set { SetProperty<bool>(IsObsoleteProperty, value); }
        }
        /// <summary>
        /// Maintains metadata about <see cref="Crc32"/> property.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        /// <summary>
        /// Gets the Crc32 value.
        /// </summary>
        /// <value>The Crc32 value.</value>
        public uint Crc32
        {
            get { return GetProperty<uint>(Crc32Property); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="PurchaseOrderAccountID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int?> PurchaseOrderAccountIDProperty = RegisterProperty<int?>(c => c.PurchaseOrderAccountID);
        /// <summary>
        /// Gets or sets the PurchaseOrderAccountID value.
        /// </summary>
        /// <value>The PurchaseOrderAccountID value.</value>
        public int? PurchaseOrderAccountID
        {
            get { return GetProperty<int?>(PurchaseOrderAccountIDProperty); }
            set
            {
                SetProperty<int?>(PurchaseOrderAccountIDProperty, value);
                // The account IDs follow the same rule: a purchase order account and a credit card
                // account are never both set through these setters.
                if (value != null)
                    SetProperty<int?>(CreditCardAccountIDProperty, null);
            }
        }

        /// <summary>
        /// Maintains metadata about <see cref="CreditCardAccountID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int?> CreditCardAccountIDProperty = RegisterProperty<int?>(c => c.CreditCardAccountID);
        /// <summary>
        /// Gets or sets the CreditCardAccountID value.
        /// </summary>
        /// <value>The CreditCardAccountID value.</value>
        public int? CreditCardAccountID
        {
            get { return GetProperty<int?>(CreditCardAccountIDProperty); }
            set
            {
                SetProperty<int?>(CreditCardAccountIDProperty, value);
                if (value != null)
                    SetProperty<int?>(PurchaseOrderAccountIDProperty, null);
            }
        }

        /// <summary>
        /// Maintains metadata about <see cref="OldPurchaseOrderAccountID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int?> OldPurchaseOrderAccountIDProperty = RegisterProperty<int?>(c => c.OldPurchaseOrderAccountID);
        public int? OldPurchaseOrderAccountID
        {
            get { return GetProperty<int?>(OldPurchaseOrderAccountIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="OldCreditCardAccountID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int?> OldCreditCardAccountIDProperty = RegisterProperty<int?>(c => c.OldCreditCardAccountID);
        public int? OldCreditCardAccountID
        {
            get { return GetProperty<int?>(OldCreditCardAccountIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="NewVendorPurchaseOrder"/> property.
        /// </summary>
        private static readonly PropertyInfo<VendorPurchaseOrder> NewVendorPurchaseOrderProperty = RegisterProperty<VendorPurchaseOrder>(c => c.NewVendorPurchaseOrder);
        /// <summary>
        /// Gets or sets the NewVendorPurchaseOrder value.
        /// </summary>
        /// <value>The NewVendorPurchaseOrder value.</value>
        public VendorPurchaseOrder NewVendorPurchaseOrder
        {
            get { return GetProperty<VendorPurchaseOrder>(NewVendorPurchaseOrderProperty); }
            set { SetProperty<VendorPurchaseOrder>(NewVendorPurchaseOrderProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="PayableID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int?> PayableIDProperty = RegisterProperty<int?>(c => c.PayableID);
        /// <summary>
        /// Gets or sets the PayableID value.
        /// </summary>
        /// <value>The PayableID value.</value>
        public int? PayableID
        {
            get { return GetProperty<int?>(PayableIDProperty); }
            set { SetProperty<int?>(PayableIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="RevertPm"/> property.
        /// </summary>
        private static readonly PropertyInfo<bool> RevertPmProperty = RegisterProperty<bool>(c => c.RevertPm);
        /// <summary>
        /// Store a value indicates that if database needs to revert the PM status to Deferred status
        /// </summary>
        public bool RevertPm
        {
            get { return GetProperty<bool>(RevertPmProperty); }
            set { SetProperty<bool>(RevertPmProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="WorkOrderNumber"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> WorkOrderNumberProperty = RegisterProperty<int>(c => c.WorkOrderNumber);
        /// <summary>
        /// Represents a reference to WorkOrder
        /// </summary>
        public int WorkOrderNumber
        {
            get { return GetProperty<int>(WorkOrderNumberProperty); }
            set { SetProperty<int>(WorkOrderNumberProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="RepairGroupCode"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> RepairGroupCodeProperty = RegisterProperty<string>(c => c.RepairGroupCode);
        /// <summary>
        /// RepairGroup Code
        /// </summary>
        public string RepairGroupCode
        {
            get { return GetProperty<string>(RepairGroupCodeProperty); }
            set { SetProperty<string>(RepairGroupCodeProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="RepairComponentCode"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> RepairComponentCodeProperty = RegisterProperty<string>(c => c.RepairComponentCode);
        /// <summary>
        /// RepairComponent Code
        /// </summary>
        public string RepairComponentCode
        {
            get { return GetProperty<string>(RepairComponentCodeProperty); }
            set { SetProperty<string>(RepairComponentCodeProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="RepairActionCode"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> RepairActionCodeProperty = RegisterProperty<string>(c => c.RepairActionCode);
        /// <summary>
        /// RepairAction Code
        /// </summary>
        public string RepairActionCode
        {
            get { return GetProperty<string>(RepairActionCodeProperty); }
            set { SetProperty<string>(RepairActionCodeProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="RepairReason"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> RepairReasonProperty = RegisterProperty<string>(c => c.RepairReason);
        /// <summary>
        /// RepairReason
        /// </summary>
        public string RepairReason
        {
            get { return GetProperty<string>(RepairReasonProperty); }
            set { SetProperty<string>(RepairReasonProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="VendorName"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(c => c.VendorName);
        /// <summary>
        /// The name of the vendor.
        /// </summary>
        public string VendorName
        {
            get { return GetProperty<string>(VendorNameProperty); }
            set { SetProperty<string>(VendorNameProperty, value); }
        }
        /// <summary>
        /// Maintains metadata about <see cref="VendorCode"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(c => c.VendorCode);
        /// <summary>
        /// The code of the vendor.
        /// </summary>
        public string VendorCode
        {
            get { return GetProperty<string>(VendorCodeProperty); }
            set { SetProperty<string>(VendorCodeProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="PaymentType"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> PaymentTypeProperty = RegisterProperty<string>(c => c.PaymentType);
        /// <summary>
        /// The payment type of this Sublet.
        /// </summary>
        public string PaymentType
        {
            get { return GetProperty<string>(PaymentTypeProperty); }
            set { SetProperty<string>(PaymentTypeProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="PurchaseOrderNumber"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> PurchaseOrderNumberProperty = RegisterProperty<string>(c => c.PurchaseOrderNumber);
        /// <summary>
        /// The purchase order number of this Sublet.
        /// </summary>
        public string PurchaseOrderNumber
        {
            get { return GetProperty<string>(PurchaseOrderNumberProperty); }
            set { SetProperty<string>(PurchaseOrderNumberProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="BudgetYear"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> BudgetYearProperty = RegisterProperty<int>(c => c.BudgetYear);
        /// <summary>
        /// The budget year of this Sublet.
        /// </summary>
        public int BudgetYear
        {
            get { return GetProperty<int>(BudgetYearProperty); }
            set { SetProperty<int>(BudgetYearProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="BudgetLineItemAccountNumber"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> BudgetLineItemAccountNumberProperty = RegisterProperty<string>(c => c.BudgetLineItemAccountNumber);
        /// <summary>
        /// The budget line item account number of this Sublet.
        /// </summary>
        public string BudgetLineItemAccountNumber
        {
            get { return GetProperty<string>(BudgetLineItemAccountNumberProperty); }
            set { SetProperty<string>(BudgetLineItemAccountNumberProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="CreditCardType"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> CreditCardTypeProperty = RegisterProperty<string>(c => c.CreditCardType);
        /// <summary>
        /// The credit card type of this Sublet.
        /// </summary>
        public string CreditCardType
        {
            get { return GetProperty<string>(CreditCardTypeProperty); }
            set { SetProperty<string>(CreditCardTypeProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="CreditCardLastFourDigits"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> CreditCardLastFourDigitsProperty = RegisterProperty<string>(c => c.CreditCardLastFourDigits);
        /// <summary>
        /// The last four digits of the credit card of this Sublet.
        /// </summary>
        public string CreditCardLastFourDigits
        {
            get { return GetProperty<string>(CreditCardLastFourDigitsProperty); }
            set { SetProperty<string>(CreditCardLastFourDigitsProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="CreditCardHolderName"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> CreditCardHolderNameProperty = RegisterProperty<string>(c => c.CreditCardHolderName);
        /// <summary>
        /// The credit card holder name of this Sublet.
        /// </summary>
        public string CreditCardHolderName
        {
            get { return GetProperty<string>(CreditCardHolderNameProperty); }
            set { SetProperty<string>(CreditCardHolderNameProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="OldReading"/> property.
        /// </summary>
        private static readonly PropertyInfo<int?> OldReadingProperty = RegisterProperty<int?>(c => c.OldReading);
        /// <summary>
        /// Represents the most recently recorded Meter Reading value for an Asset.
        /// </summary>
        public int? OldReading
        {
            get { return GetProperty<int?>(OldReadingProperty); }
            set { SetProperty<int?>(OldReadingProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="NewReading"/> property.
        /// </summary>
        private static readonly PropertyInfo<int?> NewReadingProperty = RegisterProperty<int?>(c => c.NewReading);
        /// <summary>
        /// Represents the new Meter Reading value for an Asset.
        /// </summary>
        public int? NewReading
        {
            get { return GetProperty<int?>(NewReadingProperty); }
            set { SetProperty<int?>(NewReadingProperty, value); }
        }

        /// <summary>
        /// Sets the rule set used when the business rules are checked.
        /// </summary>
        /// <param name="ruleSetValue">Rule set name</param>
        public void CheckBusinessRules(string ruleSetValue)
        {
            // This only selects the rule set; the rules are not run until CheckAllRules or a
            // property change.
            this.BusinessRules.RuleSet = ruleSetValue;
        }

        public void CheckAllRules()
        {
            this.BusinessRules.CheckRules();
        }
        
        #endregion

        #region [Validation rules]

        /// <summary>
        /// Adds the business rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            
            // These range rules belong to the default rule set. The web API set adds its own
            // messages and priorities.
            BusinessRules.AddRule(new MinValue<int>(RepairIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(VenderIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(PaymentTypeIDProperty, 1));
            BusinessRules.AddRule(new MaxLength(InvoiceNumberProperty, 20));
            BusinessRules.AddRule(new MinValue<decimal>(LaborHoursProperty, 0));
            BusinessRules.AddRule(new MaxValue<decimal>(LaborHoursProperty, 9999999.9999m));
            BusinessRules.AddRule(new MinValue<decimal>(LaborCostProperty, 0));
            BusinessRules.AddRule(new MaxValue<decimal>(LaborCostProperty, 999999999.999m));
            BusinessRules.AddRule(new MinValue<decimal>(PartCostProperty, 0));
            BusinessRules.AddRule(new MaxValue<decimal>(PartCostProperty, 999999999.999m));
            BusinessRules.AddRule(new MinValue<decimal>(OtherCostProperty, 0));
            BusinessRules.AddRule(new MaxValue<decimal>(OtherCostProperty, 999999999.999m));
            BusinessRules.AddRule(new MinValue<decimal>(SubTotalCostProperty, 0));
            BusinessRules.AddRule(new MaxValue<decimal>(SubTotalCostProperty, 999999999999.999m));
            BusinessRules.AddRule(new MinValue<decimal>(TaxCostProperty, 0));
            // This bound goes through double, unlike the neighbouring decimal literals.
            BusinessRules.AddRule(new MaxValue<decimal>(TaxCostProperty, (decimal)999999.999));
            BusinessRules.AddRule(new MinValue<decimal>(MarkupProperty, 0));
            BusinessRules.AddRule(new MaxValue<decimal>(MarkupProperty, 999.999m));

            // Rules added while RuleSet is "SubletAddWebApi" belong to that set only. The set is
            // switched back to "Default" so later callers start from the default rules.
            BusinessRules.RuleSet = "SubletAddWebApi";
            SubletAddWebApiRules();
            BusinessRules.RuleSet = "Default";
        }

        private void SubletAddWebApiRules()
        {
            BusinessRules.AddRule(new MinValue<int>(OldReadingProperty, 0));
            BusinessRules.AddRule(new MaxValue<int>(OldReadingProperty, Int32.MaxValue));
            BusinessRules.AddRule(new MinValue<int>(NewReadingProperty, 0));
            BusinessRules.AddRule(new MaxValue<int>(NewReadingProperty, Int32.MaxValue));

            //Priority 0
            BusinessRules.AddRule(new ValidateDecimalRangeRule(LaborHoursProperty, 9999999.999m, StringResources.LaborHoursDisplayText, 0));
            BusinessRules.AddRule(new ValidateDecimalRangeRule(LaborCostProperty, 999999999.999m, StringResources.LaborCostDisplayText, 0));
            BusinessRules.AddRule(new ValidateDecimalRangeRule(PartCostProperty, 999999999.999m, StringResources.PartCostDisplayText, 0));
            BusinessRules.AddRule(new ValidateDecimalRangeRule(OtherCostProperty, 999999999.999m, StringResources.OtherCostsDisplayText, 0));
            BusinessRules.AddRule(new ValidateDecimalRangeRule(TaxCostProperty, (decimal)999999.999, StringResources.TaxCostDisplayText, 0));
            BusinessRules.AddRule(new ValidateDecimalRangeRule(MarkupProperty, 999.999m, StringResources.MarkupDisplayText, 0));

            //Priority 0
            BusinessRules.AddRule(new SubletCostsValidationRule(SubTotalCostProperty, LaborCostProperty, PartCostProperty, OtherCostProperty, 0));



            //Priority 0, for checking required and the min value (0)
            BusinessRules.AddRule(new MinValue<int>(WorkOrderNumberProperty, 0, String.Format(StringResources.LessthanMessage, StringResources.WorkOrderNumberDisplayText, 0)) { Priority = 0 });

            //Priority 1
            BusinessRules.AddRule(new WorkOrderNumberIsValidRule(WorkOrderNumberProperty, true, 1));

            //Priority 2
            BusinessRules.AddRule(new AssetStatusIsValidRule(WorkOrderNumberProperty, 2));


            //Priority 0, 
            BusinessRules.AddRule(new Required(RepairGroupCodeProperty, String.Format(StringResources.IsRequiredMessage, StringResources.RepairGroupCodeDisplayText)) { Priority = 0 });

            //Priority 1
            BusinessRules.AddRule(new MaxLength(RepairGroupCodeProperty, 3, String.Format(StringResources.CannotExceedMessage, StringResources.RepairGroupCodeDisplayText, 3)) { Priority = 1 });

            //Priority 2
            BusinessRules.AddRule(new RepairGroupValidationRule(RepairGroupCodeProperty, 2));


            //Priority 0, 
            BusinessRules.AddRule(new Required(RepairComponentCodeProperty, String.Format(StringResources.IsRequiredMessage, StringResources.RepairComponentCodeDisplayText)) { Priority = 0 });

            //Priority 1
            BusinessRules.AddRule(new MaxLength(RepairComponentCodeProperty, 3, String.Format(StringResources.CannotExceedMessage, StringResources.RepairComponentCodeDisplayText, 3)) { Priority = 1 });

            //Priority 2
            BusinessRules.AddRule(new RepairComponentValidationRule(RepairComponentCodeProperty, 2));


            //Priority 0, 
            BusinessRules.AddRule(new Required(RepairActionCodeProperty, String.Format(StringResources.IsRequiredMessage, StringResources.RepairActionCodeDisplayText)) { Priority = 0 });

            //Priority 1
            BusinessRules.AddRule(new MaxLength(RepairActionCodeProperty, 3, String.Format(StringResources.CannotExceedMessage, StringResources.RepairActionCodeDisplayText, 3)) { Priority = 1 });

            //Priority 2
            BusinessRules.AddRule(new RepairActionValidationRule(RepairActionCodeProperty, 2));


            //Priority 0, 
            BusinessRules.AddRule(new Required(RepairReasonProperty, String.Format(StringResources.IsRequiredMessage, StringResources.RepairReasonDisplayText)) { Priority = 0 });

            //Priority 1
            BusinessRules.AddRule(new MaxLength(RepairReasonProperty, 40, String.Format(StringResources.CannotExceedMessage, StringResources.RepairReasonDisplayText, 40)) { Priority = 1 });

            //Priority 2
            BusinessRules.AddRule(new RepairReasonValidationRule(RepairReasonProperty, 2));


            //Priority 3
            BusinessRules.AddRule(new RepairGroupComponentActionValidationRule(RepairGroupCodeProperty, RepairComponentCodeProperty, RepairActionCodeProperty, WorkOrderNumberProperty, RepairIDProperty, 3));

            //Priority 4
            BusinessRules.AddRule(new MeterReplacementSubletRule(RepairIDProperty, OldReadingProperty, ReturnDateProperty, NewReadingProperty, 4));


            BusinessRules.AddRule(new Required(VendorNameProperty, String.Format(StringResources.IsRequiredMessage, StringResources.VendorNameDisplayName)) { Priority = 0 });
            BusinessRules.AddRule(new MaxLength(VendorNameProperty, 40, String.Format(StringResources.CannotExceedMessage, StringResources.VendorNameDisplayName, 40)) { Priority = 1 });
            BusinessRules.AddRule(new Required(VendorCodeProperty, String.Format(StringResources.IsRequiredMessage, StringResources.VendorCodeDisplayName)) { Priority = 0 });
            BusinessRules.AddRule(new MaxLength(VendorCodeProperty, 25, String.Format(StringResources.CannotExceedMessage, StringResources.VendorCodeDisplayName, 25)) { Priority = 1 });
            // The vendor rule resolves the name and code to VenderID. Later payment rules take
            // VenderIDProperty, so they depend on it.
            BusinessRules.AddRule(new VendorValidationRule(VendorNameProperty, VendorCodeProperty, VenderIDProperty, "sublet", 2));

            BusinessRules.AddRule(new Required(PaymentTypeProperty, String.Format(StringResources.IsRequiredMessage, StringResources.PaymentTypeDisplayText)) { Priority = 0 });
            BusinessRules.AddRule(new PaymentTypeValidationRule(PaymentTypeProperty, 1));
            BusinessRules.AddRule(new CreditCardTypeValidationRule(CreditCardTypeProperty, PaymentTypeProperty, 2));
            BusinessRules.AddRule(new CreditCardLastFourDigitsValidationRule(CreditCardLastFourDigitsProperty, PaymentTypeProperty, 2));
            BusinessRules.AddRule(new CreditCardHolderNameValidationRule(CreditCardHolderNameProperty, PaymentTypeProperty, 2));
            BusinessRules.AddRule(new CreditCardValidationRule(CreditCardTypeProperty, CreditCardLastFourDigitsProperty, CreditCardHolderNameProperty, VendorNameProperty, VendorCodeProperty, PaymentTypeProperty, VenderIDProperty, 3));
            BusinessRules.AddRule(new PurchaseOrderNumberValidationRule(PurchaseOrderNumberProperty, VendorNameProperty, VendorCodeProperty, PaymentTypeProperty, VenderIDProperty, 3));

            BusinessRules.AddRule(new BudgetYearValidationRule(BudgetYearProperty, 0));
            BusinessRules.AddRule(new Required(BudgetLineItemAccountNumberProperty, String.Format(StringResources.IsRequiredMessage, StringResources.BudgetLineItemAccountNumberDisplayText)) { Priority = 0 });
            BusinessRules.AddRule(new MaxLength(BudgetLineItemAccountNumberProperty, 60, String.Format(StringResources.CannotExceedMessage, StringResources.BudgetLineItemAccountNumberDisplayText, 60)) { Priority = 1 });
            BusinessRules.AddRule(new CreditCardBudgetLineItemAccountNumberValidationRule(BudgetLineItemAccountNumberProperty, BudgetYearProperty, CreditCardTypeProperty, CreditCardLastFourDigitsProperty, CreditCardHolderNameProperty, VendorNameProperty, VendorCodeProperty, PaymentTypeProperty, VenderIDProperty, 2));
            BusinessRules.AddRule(new ExistingPoBudgetLineItemAccountNumberValidationRule(BudgetLineItemAccountNumberProperty, BudgetYearProperty, PurchaseOrderNumberProperty, VendorNameProperty, VendorCodeProperty, PaymentTypeProperty, VenderIDProperty, 4));

            BusinessRules.AddRule(new ValidateDateTimeRule(DeliveredDateProperty, StringResources.DeliveredDateTimeDisplayText, false, 0));
            BusinessRules.AddRule(new DeliveredDatetimeValidationRule(DeliveredDateProperty, ReturnDateProperty, WorkOrderNumberProperty, 1));
            BusinessRules.AddRule(new ValidateDateTimeRule(ReturnDateProperty, StringResources.ReturnedDateTimeDisplayText, false, 0));
            BusinessRules.AddRule(new ReturnDatetimeValidationRule(ReturnDateProperty, WorkOrderNumberProperty, RepairGroupCodeProperty, RepairComponentCodeProperty, RepairActionCodeProperty, RepairReasonProperty, RepairIDProperty, 4));
            BusinessRules.AddRule(new InvoiceNumberValidationRule(InvoiceNumberProperty, WorkOrderNumberProperty, RepairGroupCodeProperty, RepairComponentCodeProperty, RepairActionCodeProperty, RepairReasonProperty, RepairIDProperty, 4));


        }

        #endregion
        #region [Factory Methods]

        /// <summary>
        /// Initializes a new instance of the <see cref="Sublet"/> class.
        /// </summary>
        protected Sublet() { /* Require use of factory methods */ }
        /// <summary>
        /// Initializes a new instance of the <see cref="Sublet"/> class from a NullableDataReader object.
        /// </summary>
        /// <param name="rdr">The reader.</param>
        internal Sublet(NullableDataReader rdr)
        {

            // MarkOld comes before Fetch so that a loaded row is treated as existing and saves as
            // an update.
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Sublet"/> class from a NullableDataReader object.
        /// </summary>
        /// <param name="dr">The dr.</param>
        /// <param name="isChild">if set to <c>true</c> [is child].</param>
        internal Sublet(NullableDataReader dr, Boolean isChild)
        {
            MarkOld();
            // A child object is saved through its parent and updates through Child_Update.
            if (isChild.Equals(true)) MarkAsChild();
            Fetch(dr);
        }

        #endregion
        #region [Factory Methods]

        /// <summary>
        /// Determines whether this instance can add object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can add object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
           return true;
        }

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can get object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can delete object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can delete object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can edit object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can edit object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            return true;
        }


        /// <summary>
        /// Factory method. Creates a new <see cref="Sublet"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="Sublet"/> object.</returns>
        public static Sublet NewSublet()
        {
            if (!CanAddObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "Sublet"));

            return DataPortal.Create<Sublet>();
        }


        /// <summary>
        /// Factory method. Loads a <see cref="Sublet"/> object, based on the given parameters.
        /// </summary>
        /// <param name="subletID">The SubletID parameter of the Sublet to fetch.</param>
        /// <returns>A reference to the fetched <see cref="Sublet"/> object.</returns>
        public static Sublet GetSublet(int subletID)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "Sublet"));

            return DataPortal.Fetch<Sublet>(subletID);
        }


        /// <summary>
        /// Factory method. Deletes a <see cref="Sublet"/> object, based on the given parameters.
        /// </summary>
        /// <param name="subletID">The SubletID of the Sublet to delete.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void DeleteSublet(int subletID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "Sublet"));
            DataPortal.Delete<Sublet>(new SingleCriteria<Sublet, int>(subletID));
        }



        /// <summary>
        /// Factory method. Saves a <see cref="Sublet"/> object.
        /// </summary>
        public new Sublet Save()
        {
            // Delete is checked first, then add, then edit, so a new deleted object only needs
            // delete permission.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "Sublet"));
            else if (IsNew && !CanAddObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "Sublet"));
            else if (!CanEditObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectUpdateNotAllowed, "Sublet"));

            return base.Save();
        }

        #endregion
        
        #region [Data Access]

        /// <summary>
        /// Create runs on the client. It records the current user as creator, then checks the
        /// object rules so a new object starts with its validation state.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {

            // This cast requires the current identity to be a ZENNOTIAIdentity.
            LoadProperty<int>(CreatedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);

            CheckObjectRules();
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.SubletGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_SubletID", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // A missing row throws, so GetSublet never returns an empty object.
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.SubletGet, this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {

            LoadProperty<int>(SubletIDProperty, rdr.GetInt32("SubletID"));
            LoadProperty<int>(RepairIDProperty, rdr.GetInt32("RepairID"));
            LoadProperty<int>(VenderIDProperty, rdr.GetInt32("VenderID"));
            LoadProperty<int>(PaymentTypeIDProperty, rdr.GetInt32("PaymentTypeID"));
            LoadProperty<int?>(PurchaseOrderIDProperty, rdr.GetNullableInt32("PurchaseOrderID"));
            LoadProperty<int?>(CreditCardIDProperty, rdr.GetNullableInt32("CreditCardID"));
            LoadProperty<DateTime>(DeliveredDateProperty, rdr.GetDateTime("DeliveredDate"));
            LoadProperty<DateTime?>(ReturnDateProperty, rdr.GetNullableDateTime("ReturnDate"));
            LoadProperty<string>(InvoiceNumberProperty, rdr.GetNullableString("InvoiceNumber"));
            LoadProperty<bool>(IsMarkedForPaymentProperty, rdr.GetBoolean("IsMarkedForPayment"));
            LoadProperty<decimal>(LaborHoursProperty, rdr.GetDecimal("LaborHours"));
            LoadProperty<decimal>(LaborCostProperty, rdr.GetDecimal("LaborCost"));
            LoadProperty<decimal>(PartCostProperty, rdr.GetDecimal("PartCost"));
            LoadProperty<decimal>(OtherCostProperty, rdr.GetDecimal("OtherCost"));
            LoadProperty<decimal>(SubTotalCostProperty, rdr.GetDecimal("SubTotalCost"));
            LoadProperty<decimal>(TaxCostProperty, rdr.GetDecimal("TaxCost"));
            LoadProperty<decimal>(MarkupProperty, rdr.GetDecimal("Markup"));
            LoadProperty<int>(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty<DateTime>(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty<DateTime>(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty<int>(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty<bool>(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            // The Old/Original snapshots copy the values just read from the row. CheckUpdate and
            // the account methods compare against them to tell what the user changed since the
            // fetch.
            LoadProperty<DateTime?>(OldReturnDateProperty, ReadProperty<DateTime?>(ReturnDateProperty));
            LoadProperty<int>(OriginalRepairIDProperty, ReadProperty<int>(RepairIDProperty));
            LoadProperty<int>(OriginalVenderIDProperty, ReadProperty<int>(VenderIDProperty));
            LoadProperty<DateTime>(OriginalDeliveredDateProperty, ReadProperty<DateTime>(DeliveredDateProperty));
            // OldTotalCost is a snapshot of SubTotalCost + TaxCost as loaded, for example 100.00 +
            // 8.00 = 108.00. The account updates use it as the amount already charged, so save
            // applies only the difference. It must be taken here, before any setter changes the
            // costs.
            LoadProperty<decimal>(OldTotalCostProperty, ReadProperty<decimal>(SubTotalCostProperty) + ReadProperty<decimal>(TaxCostProperty));
            // The checksum covers only the fields loaded so far. The account IDs and PayableID
            // below are loaded after it. CheckConcurrency compares this value with the checksum of
            // a second object built through this same Fetch, so changing the order of these loads
            // changes what the concurrency check compares.
            LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));


            LoadProperty<int?>(CreditCardAccountIDProperty, rdr.GetNullableInt32("CreditCardAccountID"));
            LoadProperty<int?>(PurchaseOrderAccountIDProperty, rdr.GetNullableInt32("PurchaseOrderAccountID"));
            // The Old account IDs record which purchase order or credit card account the stored
            // cost was charged to. An account switch is detected by comparing against these.
            LoadProperty<int?>(OldCreditCardAccountIDProperty, ReadProperty<int?>(CreditCardAccountIDProperty));
            LoadProperty<int?>(OldPurchaseOrderAccountIDProperty, ReadProperty<int?>(PurchaseOrderAccountIDProperty));
            LoadProperty<int?>(PayableIDProperty, rdr.GetNullableInt32("PayableID"));
        }

        /// <summary>
        /// Insert, update and delete each run in a TransactionScope, so the sublet row, account
        /// totals and history commit or roll back together.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Both checks run before the duplicate check and the insert, so insufficient funds
                // stop the save before anything is written. Each one does nothing when its account
                // ID is null.
                CheckCreditCardAccountAvailableAmount();

                CheckPurchaseOrderAccountAvailableAmount();

                CheckInsert(ReadProperty<int>(RepairIDProperty), ReadProperty<int>(VenderIDProperty), ReadProperty<DateTime>(DeliveredDateProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.SubletInsert"))
                {
                    //if New Purchase Order Is created
                    //insert new purchase order
                    if (ReadProperty<VendorPurchaseOrder>(NewVendorPurchaseOrderProperty) != null)
                    {
                        ReadProperty<VendorPurchaseOrder>(NewVendorPurchaseOrderProperty).Insert();
                        LoadProperty(PurchaseOrderIDProperty, NewVendorPurchaseOrder.PurchaseOrderID);
                        LoadProperty(PurchaseOrderAccountIDProperty, NewVendorPurchaseOrder.NewPurchaseOrderAccount.PurchaseOrderAccountID);
                        LoadProperty(CreditCardIDProperty, null);
                        LoadProperty(CreditCardAccountIDProperty, null);

                        //Check the new Purchase Order has sufficient available amount.
                        //Exception will be thrown if the new Purchase Order does not have sufficient amount.
                        //So it will skip update Sublet (and UpdatePurchaseOrderAccount).
                        CheckPurchaseOrderAccountAvailableAmount();
                    }

                    // These output parameters are read back after execution. The ModifiedDate
                    // output parameter is added inside SetParameters, so SetParameters must run
                    // before the reads below.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_SubletID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty<int>(CreatedUserIDProperty)));
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, Application.Common.ExceptionResources.SubletNew, this);

                    LoadProperty<int>(SubletIDProperty, (int)cmd.Parameters["@p_SubletID"].Value);
                    LoadProperty<DateTime>(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    // @p_ModifiedDate exists only because SetParameters added it as an output
                    // parameter.
                    LoadProperty<DateTime>(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // The checksum is recomputed after the database assigned the ID and dates, so
                    // it reflects the saved state for the next concurrency check.
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));

                    // History, account totals, capitalized cost and other cost run only after the
                    // row exists, because they read the new SubletID or the saved repair costs. An
                    // exception in any of them fails the whole transaction.
                    CreateHistoryTransaction();

                    //to Add Sublet cost to the selected Purchase Order Account Expended
                    UpdatePurchaseOrderAccount();

                    //to Add Sublet cost to the selected Credit Card Account Expended
                    UpdateCreditCardAccount();

                    UpdateAssetAcquireCapitalizedCost();

                    UpdateOtherCostAssociatedWithSublet();
                }
            }
        }

        /// <summary>
        /// To update Purchase Order Account.
        /// Whenever making new Sublet with Purchase Order selected, Expended in Purchase Order Account with selected Purchase Order Account ID will be added with Sublet TotalCost.
        /// Whenever updating Sublet with Purchase Order selected and Purchase Order changed, Expended in Old Purchase Order Account with Old Purchase Order Account ID will be subtracted with OldTotalCost,
        ///  and Expended in Purchase Order Account with selected Purchase Order Account ID will be added with Sublet TotalCost.
        /// </summary>
        private void UpdatePurchaseOrderAccount()
        {
            //Calculate totalCost
            decimal totalCost = ReadProperty<decimal>(SubTotalCostProperty) + ReadProperty<decimal>(TaxCostProperty);

            if (ReadProperty<int?>(PurchaseOrderAccountIDProperty).HasValue)
            {
                var purchaseOrderAccount = PurchaseOrderAccount.Get(Convert.ToInt32(ReadProperty<int?>(PurchaseOrderAccountIDProperty)), true);

                // There are three cases. A new sublet adds its full total. With the same account
                // as before, only the difference is added: old 108 and new 150 adds 42, and a drop
                // to 90 adds -18. With a different account, the full total goes to the new account
                // and the old total is taken off the old account.
                if (IsNew)
                { purchaseOrderAccount.Expended += totalCost; }
                else if (ReadProperty<int?>(PurchaseOrderAccountIDProperty).Equals(ReadProperty<int?>(OldPurchaseOrderAccountIDProperty)))
                    { purchaseOrderAccount.Expended += totalCost - ReadProperty<decimal>(OldTotalCostProperty); }
                else
                { 
                    purchaseOrderAccount.Expended += totalCost; 
                    
                    //when PO changed
                    if (ReadProperty<int?>(OldPurchaseOrderAccountIDProperty).HasValue)
                    {
                        //to Subtract Repair Cost in Old Purchase Order Account
                        var oldPurchaseOrderAccount = PurchaseOrderAccount.Get(ReadProperty<int?>(OldPurchaseOrderAccountIDProperty).Value, true);
                        oldPurchaseOrderAccount.Expended = oldPurchaseOrderAccount.Expended - ReadProperty<decimal>(OldTotalCostProperty);
                        oldPurchaseOrderAccount.Save();
                    }
                }
                purchaseOrderAccount.Save();
            }
        }

        /// <summary>
        /// To update Credit Card Account.
        /// Whenever making new Sublet with Credit Card selected, Expended in Credit Card Account with selected Credit Card Account ID will be added with Sublet TotalCost.
        /// Whenever updating Sublet with Credit Card selected and Credit Card changed, Expended in Old Credit Card Account with Old Credit Card Account ID will be subtracted with OldTotalCost,
        ///  and Expended in Credit Card Account with selected Credit Card Account ID will be added with Sublet TotalCost.
        /// </summary>
        private void UpdateCreditCardAccount()
        {
            //Calculate totalCost
            decimal totalCost = ReadProperty<decimal>(SubTotalCostProperty) + ReadProperty<decimal>(TaxCostProperty);

            if (ReadProperty<int?>(CreditCardAccountIDProperty).HasValue)
            {
                var creditCardAccount = CreditCardAccount.Get(Convert.ToInt32(ReadProperty<int?>(CreditCardAccountIDProperty)));

                // The credit card branch mirrors the purchase order branch. LineItemCost receives
                // the same amount that is added to Expended, so it can be negative when the cost
                // drops.
                if (IsNew)
                {
                    creditCardAccount.Expended += totalCost;
                    creditCardAccount.LineItemCost = totalCost;
                }
                else if (ReadProperty<int?>(CreditCardAccountIDProperty).Equals(ReadProperty<int?>(OldCreditCardAccountIDProperty)))
                {
                    creditCardAccount.Expended += totalCost - ReadProperty<decimal>(OldTotalCostProperty);
                    creditCardAccount.LineItemCost = totalCost - ReadProperty<decimal>(OldTotalCostProperty);
                }
                else
                {
                    creditCardAccount.Expended += totalCost;
                    creditCardAccount.LineItemCost = totalCost;

                    //when CC changed
                    if (ReadProperty<int?>(OldCreditCardAccountIDProperty).HasValue)
                    {
                        //to Subtract Repair Cost in Old Credit Card Account
                        var oldCreditCardAccount = CreditCardAccount.Get(Convert.ToInt32(ReadProperty<int?>(OldCreditCardAccountIDProperty)));
                        oldCreditCardAccount.Expended = oldCreditCardAccount.Expended - ReadProperty<decimal>(OldTotalCostProperty);
                        // The old card gets a negative line item equal to the amount removed,
                        // matching the amount subtracted from Expended on the line above.
                        oldCreditCardAccount.LineItemCost = -ReadProperty<decimal>(OldTotalCostProperty);
                        oldCreditCardAccount.Save();
                    }
                }
                creditCardAccount.Save();
            }
        }

        //Check credit card account = null
        //Check credit card has sufficient funds
        private void CheckCreditCardAccountAvailableAmount()
        {
            if (ReadProperty<int?>(CreditCardAccountIDProperty).HasValue)
            {
                //Get credit card account information available amount
                var creditCardAccountInfo = CreditCardAccountInfo.GetInfo(ReadProperty<int?>(CreditCardAccountIDProperty).Value);

                //Get credit card available amount as decimal
                decimal creditCardAvailableAmount = creditCardAccountInfo.AvailableAmount;

                //Calculate totalCost
                decimal totalCost = ReadProperty<decimal>(SubTotalCostProperty) + ReadProperty<decimal>(TaxCostProperty);

                decimal finalCreditCardAmount = default(decimal);
                // On insert the Old ID is null, so any selected account counts as changed and the
                // full total is checked. On an edit that keeps the same account, only the increase
                // over OldTotalCost is checked.
                if (!ReadProperty<int?>(OldCreditCardAccountIDProperty).Equals(ReadProperty<int?>(CreditCardAccountIDProperty)))
                    finalCreditCardAmount = totalCost;
                else
                    finalCreditCardAmount = totalCost - ReadProperty<decimal>(OldTotalCostProperty);

                // A zero or negative change never fails the funds check. The max-purchase-limit
                // check compares the whole total, not the difference. For example, with a limit of
                // 500, raising a 480 sublet to 520 fails even though only 40 is added.
                if (finalCreditCardAmount > 0)
                {
                    //if Credit Card Available Amount < TotalCost
                    if (finalCreditCardAmount > creditCardAvailableAmount)
                        throw new Exception(StringResources.SubletCreditCardInsufficientFunds);
                    else if (totalCost > creditCardAccountInfo.MaxPurchaseLimit)
                        throw new Exception(StringResources.SubletCreditCardAmountExceedsMaxPurchaseLimit);
                }
            }
        }

        //Check purchase order account = null
        //Check purchase order has sufficient funds
        private void CheckPurchaseOrderAccountAvailableAmount()
        {
            if (ReadProperty<int?>(PurchaseOrderAccountIDProperty).HasValue)
            {
                //Get purchase order account information available amount
                var purchaseOrderAccountInfo = PurchaseOrderAccountInfo.GetInfo(ReadProperty<int?>(PurchaseOrderAccountIDProperty).Value);

                //Get PO available amount as decimal
                decimal purchaseOrderAvailableAmount = purchaseOrderAccountInfo.AvailableAmount;

                //Calculate totalCost
                decimal totalCost = ReadProperty<decimal>(SubTotalCostProperty) + ReadProperty<decimal>(TaxCostProperty);

                decimal finalPurchaseOrderAmount = default(decimal);
                if (!ReadProperty<int?>(OldPurchaseOrderAccountIDProperty).Equals(ReadProperty<int?>(PurchaseOrderAccountIDProperty)))
                    finalPurchaseOrderAmount = totalCost;
                else
                    finalPurchaseOrderAmount = totalCost - ReadProperty<decimal>(OldTotalCostProperty);

                // This follows the same rule as the credit card check. Only an increase is tested
                // against the available amount, and the whole total is tested against
                // MaxPurchaseLimit. A failure throws before any row is written.
                if (finalPurchaseOrderAmount > 0)
                {                    
                    //if Purchase Order Available Amount < TotalCost
                    if (finalPurchaseOrderAmount > purchaseOrderAvailableAmount)
                        throw new DataPortalException(StringResources.SubletPurchaseOrderInsufficientFunds, this);
                    else if (totalCost > purchaseOrderAccountInfo.MaxPurchaseLimit)
                        throw new DataPortalException(StringResources.SubletPurchaseOrderAmountExceedsMaxPurchaseLimit, this);
                }
            }
        }
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // Each insert or update records the current user as the modifier, and ContextInfo
            // passes the user name.
            LoadProperty<int>(ModifiedUserIDProperty, ((ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity).UserId);

            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", ReadProperty<int>(RepairIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DeliveredDate", ReadProperty<DateTime>(DeliveredDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReturnDate", ReadProperty<DateTime?>(ReturnDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VenderID", ReadProperty<int>(VenderIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_InvoiceNumber", ReadProperty<string>(InvoiceNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsMarkedForPayment", ReadProperty<bool>(IsMarkedForPaymentProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PaymentTypeID", ReadProperty<int>(PaymentTypeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderID", ReadProperty<int?>(PurchaseOrderIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardID", ReadProperty<int?>(CreditCardIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LaborHours", ReadProperty<decimal>(LaborHoursProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LaborCost", ReadProperty<decimal>(LaborCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartCost", ReadProperty<decimal>(PartCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OtherCost", ReadProperty<decimal>(OtherCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SubTotalCost", ReadProperty<decimal>(SubTotalCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TaxCost", ReadProperty<decimal>(TaxCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Markup", ReadProperty<decimal>(MarkupProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty<int>(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

            //Account Assignments
            cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderAccountID", ReadProperty<int?>(PurchaseOrderAccountIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardAccountID", ReadProperty<int?>(CreditCardAccountIDProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("Sublet DataPortal_Update");
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // On update only one payment source is checked: the purchase order account if it
                // is set, otherwise the credit card account.
                if (ReadProperty<int?>(PurchaseOrderAccountIDProperty).HasValue)
                    CheckPurchaseOrderAccountAvailableAmount();
                else if (ReadProperty<int?>(CreditCardAccountIDProperty).HasValue)
                    CheckCreditCardAccountAvailableAmount();

                // Concurrency is checked before the duplicate check and the update. A row that is
                // missing, or that changed since the fetch, throws before anything is written.
                CheckConcurrency(ReadProperty<int>(SubletIDProperty));

                CheckUpdate(ReadProperty<int>(RepairIDProperty), ReadProperty<int>(VenderIDProperty), ReadProperty<DateTime>(DeliveredDateProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.SubletUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_SubletID", ReadProperty<int>(SubletIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty<bool>(IsObsoleteProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PayableID", ReadProperty<int?>(PayableIDProperty)));
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, Application.Common.ExceptionResources.SubletUpdate, this);
                    // ModifiedDate and the checksum are refreshed from this save so that a later
                    // save of the same object passes CheckConcurrency.
                    LoadProperty<DateTime>(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));

                    // Edit history is written with the edit flag set to true, where insert passes
                    // false.
                    EditHistoryTransaction();

                    //update Purchase Order Account with Sublet value
                    UpdatePurchaseOrderAccount();

                    //update Credit Card Account with Sublet value
                    UpdateCreditCardAccount();

                    UpdateAssetAcquireCapitalizedCost();

                    UpdateOtherCostAssociatedWithSublet();
                }

                // This clears the "conn" entry from the CSLA local context after the update.
                Csla.ApplicationContext.LocalContext.Remove("conn");
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("Sublet DataPortal_DeleteSelf");
            // Self-delete passes the loaded ID to the same path used by criteria delete.
            DataPortal_Delete(ReadProperty<int>(SubletIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.SubletDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_SubletID", criteria));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

                    #region Purchase Order Account

                    //update Purchase Order Account Expended, to remove Cost from the Purchase Order Account.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, Application.Common.ExceptionResources.SubletDelete, this);
                    // Delete removes OldTotalCost, the amount charged when the record was fetched,
                    // from whichever account is currently selected.
                    if (ReadProperty<int?>(PurchaseOrderAccountIDProperty).HasValue)
                    {
                        var purchaseOrderAccount = PurchaseOrderAccount.Get(Convert.ToInt32(ReadProperty<int?>(PurchaseOrderAccountIDProperty)), true);
                        purchaseOrderAccount.Expended = purchaseOrderAccount.Expended - ReadProperty<decimal>(OldTotalCostProperty);
                        purchaseOrderAccount.Save();
                    }

                    #endregion

                    #region Credit Card Account

                    if (ReadProperty<int?>(CreditCardAccountIDProperty).HasValue)
                    {
                        var creditCardAccount = CreditCardAccount.Get(Convert.ToInt32(ReadProperty<int?>(CreditCardAccountIDProperty)));
                        creditCardAccount.Expended = creditCardAccount.Expended - ReadProperty<decimal>(OldTotalCostProperty);
                        // The credit card line item records the removal as a negative amount.
                        creditCardAccount.LineItemCost = -ReadProperty<decimal>(OldTotalCostProperty);
                        creditCardAccount.Save();
                    }

                    #endregion

                    // This runs only when the caller set RevertPm. The repair status is set back
                    // to InProcess inside the same transaction.
                    if (ReadProperty<bool>(RevertPmProperty).Equals(true))
                    {
                        UpdateRepair(ReadProperty<int>(RepairIDProperty));
                    }

                    // History is removed, then capitalized cost and other cost are recalculated,
                    // after the row is deleted so the totals exclude this sublet.
                    DeleteHistoryTransaction();

                    UpdateAssetAcquireCapitalizedCost();

                    UpdateOtherCostAssociatedWithSublet();
                }
            }
        }


        private void UpdateRepair(int repairID)
        {
            var repair = Repair.GetRepair(repairID);
            repair.RepairStatusID = (int)RepairStatus.InProcess;
            repair.Save();
        }

        private void UpdateOtherCostAssociatedWithSublet()
        {
            // Property checks are bypassed while other cost is recalculated from the repair's
            // document.
            using (BypassPropertyChecks)
            {
                BusinessHelper.CalculateAndUpdateOtherCost(Repair.GetRepair(RepairID).DocumentID, OtherCostCategory.Sublet);
            }
        }

        /// <summary>
        /// Child saves reuse the root update path, including the concurrency, funds and account
        /// checks.
        /// </summary>
        private void Child_Update()
        {
            DataPortal_Update();
        }

        /// <summary>
        /// This loads the stored row through the reader constructor, which runs Fetch and so builds
        /// a checksum the same way. A missing row and a changed row raise different messages.
        /// </summary>
        private void CheckConcurrency(int subletID)
        {
            Sublet sublet = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.SubletGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_SubletID", subletID));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                        if (rdr.Read())
                            sublet = new Sublet(rdr);
                }
            }
            // If Crc32 differs from the stored row's checksum, the row was changed after this
            // object was loaded.
            if (object.Equals(sublet, null))
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "Sublet"), this);
            else if (ReadProperty<uint>(Crc32Property).Equals(sublet.Crc32).Equals(false))
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "Sublet"), this);
        }

        public static DateTime GetReturnDate(int subletID)
        {
            return DataPortal.Execute<GetReturnDateCommand>(new GetReturnDateCommand(subletID)).ReturnDate;
        }

        [Serializable]
        private class GetReturnDateCommand : CommandBase<GetReturnDateCommand>
        {
            private readonly int _subletID;
            private DateTime _returnDate;

            public DateTime ReturnDate
            {
                // The stored return date is converted to local time like the entity's date
                // properties.
                get { return FASTER.Application.Common.Function.ToLocalTime(_returnDate); }
            }

            public GetReturnDateCommand(int subletID)
            {
                // The return date defaults to the current local date, so that value is returned
                // when no row matches the ID.
                _returnDate = Function.GetCurrentLocalDate();
                _subletID = subletID;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.SubletGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SubletID", _subletID));
                        using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                        {
                            if (rdr.Read())
                            {
                                // The date is read as non-nullable, so a null ReturnDate in the
                                // row is not turned into null here.
                                _returnDate = rdr.GetDateTime("ReturnDate");
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// SubletGet is called here with the repair, vendor and delivered date instead of an ID.
        /// Any non-null scalar means a sublet with that combination already exists, and the save is
        /// rejected.
        /// </summary>
        private void CheckInsert(int repairID, int vendorID, DateTime deliveredDate)
        {
            Boolean isExist = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.SubletGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", repairID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", vendorID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DeliveredDate", deliveredDate));
                    isExist = (!object.Equals(cmd.ExecuteScalar(), null));
                }
            }
            if (isExist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        private void CheckUpdate(int repairID, int vendorID, DateTime deliveredDate)
        {
            // The first state compares the repair, the second compares vendor and delivered date.
            // When neither changed, the duplicate check is skipped, so an unchanged record is not
            // reported as a duplicate of itself.
            ChangeState state1 = Function.GetChangeState(ReadProperty<int>(OriginalRepairIDProperty), repairID);
            ChangeState state2 = Function.GetChangeState(ReadProperty<int>(OriginalVenderIDProperty), vendorID, ReadProperty<DateTime>(OriginalDeliveredDateProperty), deliveredDate);
            if (state1.Equals(ChangeState.NoChange) && state2.Equals(ChangeState.NoChange))
                return;
            else
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.SubletGet"))
                    {
                        // The duplicate check also runs when the old vendor or date value is
                        // missing.
                        if (!state1.Equals(ChangeState.NoChange) || !state2.Equals(ChangeState.NoChange))
                            CheckInsert(repairID, vendorID, deliveredDate);

                    }
                }
            }
        }

        private void CreateHistoryTransaction()
        {
            Repair repair = null;
            decimal totalCost = default(decimal);
            // The sublet is fetched again after the save, and the Markup written to history comes
            // from that copy.
            var sublet = GetSublet(SubletID);
            try
            {
                repair = GetRepair();
                totalCost = CalculateCost();
            }
            catch (SecurityException ex) { new ExceptionHandler().HandleException(ex); }
            catch (DataPortalException ex) { new ExceptionHandler().HandleException(ex); }
            catch (Exception ex) { new ExceptionHandler().HandleException(ex, ExceptionResources.RepairGet, RepairID.ToString()); }
            if (repair.AssetID != null)
            {
                AssetHistory.CreateWorkOrderHistory(repair.AssetID.Value,
                                                    ReadProperty<DateTime>(DeliveredDateProperty),
                                                    repair.RepairReasonID,
                                                    totalCost,
                                                    AssetHistoryCostType.Sublet,
                                                    ReadProperty<int>(SubletIDProperty),
                                                    false,
                                                    sublet.Markup,
                                                    true);
            }
        }

        private void EditHistoryTransaction()
        {
            Repair repair = null;
            Decimal totalCost = default(Decimal);
            var sublet = GetSublet(SubletID);
            try
            {
                repair = GetRepair();
                totalCost = CalculateCost();
            }
            catch (SecurityException ex) { new ExceptionHandler().HandleException(ex); }
            catch (DataPortalException ex) { new ExceptionHandler().HandleException(ex); }
            catch (Exception ex) { new ExceptionHandler().HandleException(ex, ExceptionResources.RepairGet, RepairID.ToString()); }
            if (repair.AssetID != null)
            {
                AssetHistory.CreateWorkOrderHistory(repair.AssetID.Value,
                                                    ReadProperty<DateTime>(DeliveredDateProperty),
                                                    repair.RepairReasonID,
                                                    totalCost,
                                                    AssetHistoryCostType.Sublet,
                                                    ReadProperty<int>(SubletIDProperty),
                                                    true,
                                                    sublet.Markup,
                                                    true);
            }
        }

        private void DeleteHistoryTransaction()
        {
            AssetHistory.DeleteWorkOrderHistory(AssetHistoryCostType.Sublet, ReadProperty<int>(SubletIDProperty), true);
        }

        /// <summary>
        /// Total cost is always SubTotalCost + TaxCost, the same sum used by the account updates
        /// and the funds checks.
        /// </summary>
        private decimal CalculateCost()
        {
            return ReadProperty<decimal>(SubTotalCostProperty) + ReadProperty<decimal>(TaxCostProperty);
        }

        private Repair GetRepair()
        {
            return Repair.GetRepair(ReadProperty<int>(RepairIDProperty));
        }

        private void UpdateAssetAcquireCapitalizedCost()
        {
            using (BypassPropertyChecks)
            {
                // Capitalized cost is recalculated from the repair after each save or delete.
                AssetAcquire.AssetAcquireCapitalizedCostUpdate(RepairID, false);
            }
        }

        #endregion

        /// <summary>
        /// This returns true when the sublet has no other labor or sublet entry on the repair.
        /// </summary>
        public static bool IsLastTransaction(int repairID, int subletID)
        {
            return DataPortal.Execute<IsLastTransactionCommand>(new IsLastTransactionCommand(repairID, subletID)).IsLastTransaction;
        }

        [Serializable]
        private class IsLastTransactionCommand : CommandBase<IsLastTransactionCommand>
        {
            private readonly int _repairID;
            private readonly int _subletID;
            private bool _isLastTransaction;

            public bool IsLastTransaction
            {
                get { return _isLastTransaction; }
            }

            public IsLastTransactionCommand(int repairID, int subletID)
            {
                _repairID = repairID;
                _subletID = subletID;
            }

            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.LaborSubletIsExists"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairID", _repairID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SubletID", _subletID));
                        // IsLastTransaction is true when LaborSubletIsExists returns no row for
                        // this repair and sublet.
                        _isLastTransaction = object.Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }
        }

        /// <summary>
        /// A work order already approved above the threshold always passes. Otherwise the work
        /// order total is rebuilt with this sublet's proposed subtotal. The result is passed back
        /// through woCurrentTotalCost, and the method fails when it exceeds the shop's
        /// ApprovalThresholdAmount.
        /// </summary>
        public static bool CheckDocumentAuthorization(int subletID, decimal subletTotalCost, ref decimal woCurrentTotalCost)
        {
            SubletInfo subletInfo = SubletInfo.GetInfo(subletID);
            int workOrderID = RepairInfo.GetInfo(subletInfo.RepairID).DocumentID;
            WorkOrderInfo workOrderInfo = null;

            if (workOrderID > 0)
            {
                workOrderInfo = WorkOrderInfo.GetInfo(workOrderID);
                if (workOrderInfo != null)
                {
                    if (workOrderInfo.IsApprovedAboveThreshold)
                        return true;
                    else
                    {
                        TLMaintShopInfo maintShopInfo = TLMaintShopInfo.GetInfo(workOrderInfo.MaintShopID);
                        RepairCostInfo repairCostInfo = RepairInfo.GetRepairCostInfo(workOrderID);
                        // This swaps the stored subtotal for the proposed one. With SubletCost
                        // 500, a stored subtotal of 200 and a proposed 300, the result is 500 -
                        // 200 + 300 = 600.
                        decimal fsmContractCost = repairCostInfo.SubletCost - subletInfo.SubTotalCost + subletTotalCost;
                        // Other cost for the sublet category is recalculated from the adjusted
                        // sublet amount, because it can depend on it.
                        decimal calculatedOtherCost = BusinessHelper.RecalculateOtherCostAmount(workOrderID, OtherCostCategory.Sublet, repairCostInfo, fsmContractCost);
                        decimal woTotalCost = fsmContractCost + calculatedOtherCost + repairCostInfo.LaborCost + repairCostInfo.PartsIssueCost + repairCostInfo.AdjustmentCost;
                        woCurrentTotalCost = woTotalCost;
                        // A total equal to the threshold is still allowed; only a strictly greater
                        // total fails.
                        if (woCurrentTotalCost > maintShopInfo.ApprovalThresholdAmount)
                            return false;
                        else
                            return true;
                    }
                }
            }

            // When the repair has no work order, or no work order info is found, the method
            // returns false and woCurrentTotalCost keeps the caller's value.
            return false;
        }

        public static decimal GetWOCurrentTotalCost(int subletID, decimal subletTotalCost)
        {
            SubletInfo subletInfo = SubletInfo.GetInfo(subletID);
            int workOrderID = RepairInfo.GetInfo(subletInfo.RepairID).DocumentID;
            decimal woCurrentTotalCost = 0;

            if (workOrderID > 0)
            {
                WorkOrderInfo workOrderInfo = WorkOrderInfo.GetInfo(workOrderID);
                if (workOrderInfo != null)
                {
                    RepairCostInfo repairCostInfo = RepairInfo.GetRepairCostInfo(workOrderID);
                    // This is the same swap as in CheckDocumentAuthorization. It adds RepairCost
                    // and does not recalculate other cost. It returns 0 when there is no work
                    // order.
                    woCurrentTotalCost = repairCostInfo.RepairCost + repairCostInfo.LaborCost
                        + repairCostInfo.PartsIssueCost + repairCostInfo.AdjustmentCost + repairCostInfo.SubletCost + subletTotalCost - subletInfo.SubTotalCost;
                }
            }

            return woCurrentTotalCost;
        }
    }
    #endregion
}
