namespace FASTER.BusinessInfo.Vendor
{
    using System;

    /// <summary>
    /// Payment category of a vendor's invoices, by its PaymentCategoryID; a purchase order pays
    /// for parts (category 1).
    /// </summary>
    [Serializable]
    public enum InvoiceCategory
    {
        PurchaseOrder = 1
    }
}
