/*
 * Checks the vendor code and name on an AssetDispose target and resolves them to exactly one
 * active vendor, writing its ID to DisposeVendorID. It then checks the disposal purchase order
 * against that vendor's purchase orders, sets PurchaseOrderID on a match, and flags an expired
 * order. Like the acquire rule, Execute reads and writes the target directly and adds each problem
 * as an error result. An empty purchase order clears PurchaseOrderID instead.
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
using FASTER.BusinessInfo.Vendor;

namespace FASTER.Business
{
  [Serializable]
  public class DisposeVendorIsExistsRule : BusinessRule
  {
    private const int _codeMaxLength = 25;
    private const int _nameMaxLength = 40;
    private AssetDispose _assetDispose;
    /// <summary>
    /// _assetDispose is an instance field that every Execute call overwrites, so the lock keeps
    /// concurrent calls from sharing a half-used target.
    /// </summary>
    private readonly object _executeLock = new object();

    public DisposeVendorIsExistsRule(IPropertyInfo vendorNameProperty, int priority)
      : base(vendorNameProperty)
    {
      this.InputProperties = new List<IPropertyInfo>()
      {
        vendorNameProperty
      };
      this.Priority = priority;
      this.RuleUri.AddQueryParameter("DisplayMessage", ExceptionResources.VendorInfoGet);
    }

    protected override void Execute(IRuleContext context)
    {
      lock (_executeLock)
      {
      this._assetDispose = context.Target as AssetDispose;
      string vendorCode = string.Empty;
      string name = string.Empty;
      vendorCode = this._assetDispose.VendorCode;
      name = this._assetDispose.VendorName;
      // When both fields are empty, DisposeVendorID is cleared. Whitespace-only values match
      // neither branch and leave it unchanged.
      if (string.IsNullOrEmpty(vendorCode) && string.IsNullOrEmpty(name))
      {
        this._assetDispose.DisposeVendorID = new int?();
      }
      else if (!string.IsNullOrWhiteSpace(vendorCode) || !string.IsNullOrWhiteSpace(name))
      {
        bool codeLength = Function.CheckLength(vendorCode, _codeMaxLength);
        bool nameLength = Function.CheckLength(name, _nameMaxLength);
        // A false result from Function.CheckLength is reported as too long. With both fields too
        // long, both errors are added and Execute returns before the purchase-order section, so
        // PurchaseOrderID is not touched.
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
        // The over-long field is blanked so the vendor lookup searches by the other field only.
        if (!codeLength)
          vendorCode = string.Empty;
        else if (!nameLength)
          name = string.Empty;
        // Only active vendors are searched. A single match sets DisposeVendorID; duplicates or no
        // match add an error and leave DisposeVendorID as it was.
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
            this._assetDispose.DisposeVendorID = new int?(firstItemFromDB.VendorID);
          }
        }
        else
          context.AddErrorResult(ExceptionResources.VendorInfoGet);
      }
      if (!string.IsNullOrEmpty(this._assetDispose.DisposePurchaseOrder))
      {
        // This uses the local copies, which reflect any blanking above. For example, an over-long
        // code with an empty name leaves both empty and reports that a vendor is required.
        if (string.IsNullOrEmpty(vendorCode) && string.IsNullOrEmpty(name))
        {
          context.AddErrorResult(StringResources.VendorRequiredForPO);
        }
        else
        {
          // Without a resolved vendor ID, the purchase order check ends here with no error of its
          // own.
          if (!this._assetDispose.DisposeVendorID.HasValue)
            return;
          if (this._assetDispose.DisposePurchaseOrder.Length > 15)
          {
            context.AddErrorResult(string.Format(StringResources.MaxLengthValidationMessage, "VendorPO", 15));
          }
          else
          {
            PurchaseOrderNumberInfoList tlPurchaseOrderNumberList = null;
            try
            {
              // The vendor is fetched again from the target's own code and name, not the blanked
              // locals. If this fails, an error is added and the list stays null.
              tlPurchaseOrderNumberList = PurchaseOrderNumberInfoList.GetInfoList(VendorInfo.GetInfo(this._assetDispose.VendorCode, this._assetDispose.VendorName).VendorID);
            }
            catch (Exception)
            {
                context.AddErrorResult(StringResources.PurchaseOrderInfoNotForDispose);
            }
            if (tlPurchaseOrderNumberList == null || tlPurchaseOrderNumberList.Count == 0)
            {
              context.AddErrorResult(StringResources.PurchaseOrderInfoNotForDispose);
            }
            else
            {
              bool poMatches = false;
              foreach (PurchaseOrderNumberInfo poNumber in (Collection<PurchaseOrderNumberInfo>)tlPurchaseOrderNumberList)
              {
                // Matching uses case-sensitive string equality; the first match sets
                // PurchaseOrderID and ends the loop.
                if (poNumber.PurchaseOrderNumber.Equals(this._assetDispose.DisposePurchaseOrder))
                {
                  this._assetDispose.PurchaseOrderID = new int?(poNumber.PurchaseOrderID);
                  poMatches = true;
                  break;
                }
              }
              if (this._assetDispose.PurchaseOrderID.HasValue)
              {
                // This runs outside the try block, so an exception from this lookup leaves
                // Execute. The expiration date, at midnight, is compared with the current time
                // converted by Function.ToUtc.
                if (VendorPurchaseOrderInfo.GetInfo(this._assetDispose.PurchaseOrderID.Value).ExpirationDate.Date < Function.ToUtc(DateTime.Now))
                {
                  context.AddErrorResult(StringResources.PurchaseOrderDisposedIsExpired);
                }
              }
              else if (!poMatches)
              {
                context.AddErrorResult(StringResources.PurchaseOrderInfoNotForDispose);
              }
            }
          }
        }
      }
      else
        this._assetDispose.PurchaseOrderID = new int?();
      }
    }
  }
}
