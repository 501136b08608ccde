/*
 * Checks the vendor code and name on an AssetAcquire target and resolves them to exactly one
 * active vendor, whose ID is written back onto the target. It then checks the target's purchase
 * order number against that vendor. Execute reads and writes the target object directly instead of
 * going through the context's input and output values, and adds each problem it finds as an error
 * result. Vendor resolution runs first because the purchase-order checks need the VendorID it
 * sets; without that ID the purchase-order lookup is skipped.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Csla.Core;
using Csla.Properties;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using FASTER.Business.Asset;
using FASTER.BusinessInfo;
using FASTER.BusinessInfo.Vendor;

namespace FASTER.Business
{
  [Serializable]
  public class AcquireVendorIsExistsRule : BusinessRule
  {
    private const int _codeMaxLength = 25;
    private const int _nameMaxLength = 40;
    private AssetAcquire _assetAcquire;
    /// <summary>
    /// _assetAcquire is an instance field that every Execute call overwrites, so this lock stops
    /// one call from swapping the target while another call is still using it.
    /// </summary>
    private readonly object _executeLock = new object();

    public AcquireVendorIsExistsRule(IPropertyInfo vendorCodeProperty, IPropertyInfo vendorNameProperty, int priority)
      : base(vendorNameProperty)
    {
      this.InputProperties = new List<IPropertyInfo>()
      {
        vendorNameProperty
      };
      this.InputProperties = new List<IPropertyInfo>()
      {
        vendorCodeProperty
      };
      this.Priority = priority;
      this.RuleUri.AddQueryParameter("DisplayMessage", ExceptionResources.VendorInfoGet);
    }

    protected override void Execute(IRuleContext context)
    {
      lock (_executeLock)
      {
      this._assetAcquire = context.Target as AssetAcquire;
      string vendorCode = string.Empty;
      string name = string.Empty;
      vendorCode = this._assetAcquire.VendorCode;
      name = this._assetAcquire.VendorName;
      // When both fields are empty, VendorID is cleared. Whitespace-only input, such as a code of
      // "  " with no name, matches neither branch and leaves VendorID as it was.
      if (string.IsNullOrEmpty(vendorCode) && string.IsNullOrEmpty(name))
        this._assetAcquire.VendorID = new int?();
      else if (!string.IsNullOrWhiteSpace(vendorCode) || !string.IsNullOrWhiteSpace(name))
      {
        bool codeLength = Function.CheckLength(vendorCode, _codeMaxLength);
        bool nameLength = Function.CheckLength(name, _nameMaxLength);
        // A false result from Function.CheckLength is reported as exceeding the limit. When both
        // fields are too long, both errors are added and Execute returns before any vendor or
        // purchase-order check runs.
        if (!codeLength && !nameLength)
        {
          context.AddErrorResult(string.Format(StringResources.MaxLengthValidationMessage, "VendorName", _nameMaxLength));
          context.AddErrorResult(string.Format(StringResources.MaxLengthValidationMessage, "VendorCode", _codeMaxLength));
          return;
        }
        if (!codeLength)
          context.AddErrorResult(string.Format(StringResources.MaxLengthValidationMessage, "VendorCode", _codeMaxLength));
        else if (!nameLength)
          context.AddErrorResult(string.Format(StringResources.MaxLengthValidationMessage, "VendorName", _nameMaxLength));
        // When only one field is too long, that field is blanked so the lookup below searches by
        // the other field alone.
        if (!codeLength)
          vendorCode = string.Empty;
        else if (!nameLength)
          name = string.Empty;
        // Only active vendors are searched. Exactly one match sets VendorID; two or more give a
        // duplicate error, and no match gives VendorInfoGet. In both error cases VendorID is left
        // unchanged.
        VendorInfoList list = VendorInfoList.GetInfoList(vendorCode, name, (int)VendorStatus.Active);
        if (list != null && list.Count != 0)
        {
          if (list.Count > 1)
          {
            context.AddErrorResult(string.Format(StringResources.DuplicateVendorRecords));
          }
          else
          {
            VendorInfo firstItemFromDB = list.Select<VendorInfo, VendorInfo>(item => item).FirstOrDefault<VendorInfo>();
            this._assetAcquire.VendorID = new int?(firstItemFromDB.VendorID);
          }
        }
        else
          context.AddErrorResult(ExceptionResources.VendorInfoGet);
      }
      // The 15-character limit on the purchase order number is checked whether or not a vendor was
      // resolved above.
      if (this._assetAcquire.PurchaseOrderNumber.Length > 15)
      {
        context.AddErrorResult(string.Format(StringResources.MaxLengthValidationMessage, "VendorPO", 15));
      }
      else
      {
        // Without both a vendor ID and a purchase order number, no further check is made and
        // PurchaseOrderID keeps its current value.
        if (!this._assetAcquire.VendorID.HasValue || string.IsNullOrEmpty(this._assetAcquire.PurchaseOrderNumber))
          return;
        VendorPurchaseOrderInfo purchaseOrderNumber;
        try
        {
          purchaseOrderNumber = VendorPurchaseOrderInfo.GetInfo(this._assetAcquire.PurchaseOrderNumber, this._assetAcquire.VendorID.Value);
          // Expiry compares the expiration date, at midnight, against the current time converted
          // with Function.ToUtc.
          if (purchaseOrderNumber.ExpirationDate.Date < Function.ToUtc(DateTime.Now))
          {
            context.AddErrorResult(StringResources.PurchaseOrderAquireIsExpired);
          }
          else
          {
            if (string.IsNullOrEmpty(this._assetAcquire.PurchaseOrderNumber))
            {
              this._assetAcquire.PurchaseOrderID = new int?();
              return;
            }
            if (string.IsNullOrEmpty(vendorCode) && string.IsNullOrEmpty(name))
            {
              context.AddErrorResult(StringResources.VendorRequiredForPO);
            }
            else
            {
              if (!this._assetAcquire.VendorID.HasValue)
                return;
              // The vendor's current purchase orders are loaded before the start-date test, even
              // though the list is only used once the start date has passed.
              PurchaseOrderNumberInfoList list = PurchaseOrderNumberInfoList.GetCurrentInfoList(this._assetAcquire.VendorID.Value, new DateTime?(DateTime.Now), true, new decimal?(), new bool?(false));
              if (purchaseOrderNumber.StartDate > Function.ToUtc(DateTime.Now))
                context.AddErrorResult(StringResources.PurchaseOrderStartDateLessThanCurrentDate);
              else if (list == null || list.Count == 0)
              {
                context.AddErrorResult(StringResources.PurchaseOrderInfoNotForAcquire);
              }
              else
              {
                bool poMatches = false;
                foreach (PurchaseOrderNumberInfo drvPO in (Collection<PurchaseOrderNumberInfo>) list)
                {
                  // Matching uses case-sensitive string equality; the first match supplies
                  // PurchaseOrderID and ends the search.
                  if (drvPO.PurchaseOrderNumber.Equals(this._assetAcquire.PurchaseOrderNumber))
                  {
                    this._assetAcquire.PurchaseOrderID = new int?(drvPO.PurchaseOrderID);
                    poMatches = true;
                    break;
                  }
                }
                if (poMatches)
                  return;
                context.AddErrorResult(StringResources.PurchaseOrderInfoNotForAcquire);
              }
            }
          }
        }
        catch (Exception ex)
        {
          // Any exception from the lookups becomes an error result: the innermost exception's
          // message with the " [{0}]" placeholder removed.
          context.AddErrorResult(ex.GetBaseException().Message.Replace(" [{0}]", ""));
        }
      }
      }
    }
  }
}
