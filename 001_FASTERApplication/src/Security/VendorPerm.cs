namespace FASTER.Application.Security
{
    public enum VendorPerm
    {

        /// <summary>
        /// Vendor codes number in order from 90001; add new ones at the end to keep existing
        /// values.
        /// </summary>
        VendorCreate = 90001,
        VendorIdentificationView,
        VendorIdentificationEdit,

        VendorNotesView,
        VendorNotesEdit,
        VendorNotesDelete,

        VendorNotesOthersEdit,
        VendorNotesOthersDelete,

        VendorContactsView,
        VendorContactsEdit,
        VendorContactsDelete,

        VendorPurchaseOrdersView,
        VendorPurchaseOrdersEdit,
        VendorPurchaseOrdersDelete,

        VendorAddressesView,
        VendorAddressesEdit,
        VendorAddressesDelete,

        VendorAttachmentsView,
        VendorAttachmentsEdit,
        VendorAttachmentsDelete,

        /// <summary>
        /// Codes the business objects of parts 002 and 003 check; each has its own value, on from 90021.
        /// </summary>
        AllowPurchaseOrderAccountDelete = 90021
    }
}
