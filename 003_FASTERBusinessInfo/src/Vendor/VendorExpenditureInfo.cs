/*
 * Holds one read-only row of vendor spending figures: the name, code and combined name-code
 * strings plus the encumbered and expended amounts. Another component passes in a reader
 * positioned on a row, and the private Fetch copies the columns into CSLA-managed properties. The
 * text columns are passed through Function.RemoveSpecialCharacterFromString before they are
 * stored. The getters then return the loaded values unchanged.
 */
using Csla;
using FASTER.Application.Common;
using System;

namespace FASTER.BusinessInfo.Vendor
{
    [Serializable()]
    public class VendorExpenditureInfo : ReadOnlyBase<VendorExpenditureInfo>
    {
        private VendorExpenditureInfo()
        { /* require use of factory method */ }

        /// <summary>
        /// The reader must already be on a row. This constructor reads only that current row.
        /// </summary>
        internal VendorExpenditureInfo(NullableDataReader drVendorExpenditureInfo)
        {
            Fetch(drVendorExpenditureInfo);
        }

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Only the three text columns are passed through RemoveSpecialCharacterFromString. The two
        /// decimal amounts are stored exactly as read.
        /// </summary>
        private void Fetch(NullableDataReader drVendorExpenditureInfo)
        {
            LoadProperty(VendorNameProperty, Function.RemoveSpecialCharacterFromString(drVendorExpenditureInfo.GetString("VendorName")));
            LoadProperty(VendorCodeProperty, Function.RemoveSpecialCharacterFromString(drVendorExpenditureInfo.GetString("VendorCode")));
            LoadProperty(VendorNameCodeProperty, Function.RemoveSpecialCharacterFromString(drVendorExpenditureInfo.GetString("VendorNameCode")));
            LoadProperty(EncumberedProperty, drVendorExpenditureInfo.GetDecimal("Encumbered"));
            LoadProperty(ExpendedProperty, drVendorExpenditureInfo.GetDecimal("Expended"));
        }

        public string VendorName
        {
            get { return GetProperty(VendorNameProperty); }
        }

        public string VendorCode
        {
            get { return GetProperty(VendorCodeProperty); }
        }

        public string VendorNameCode
        {
            get { return GetProperty(VendorNameCodeProperty); }
        }

        public decimal Encumbered
        {
            get { return GetProperty(EncumberedProperty); }
        }

        public decimal Expended
        {
            get { return GetProperty(ExpendedProperty); }
        }

        public decimal TotalAvailableAmount
        {
            get { return GetProperty(TotalAvailableAmountProperty); }
        }

        /// <summary>
        /// The lambda overload of RegisterProperty takes each property's name from the expression.
        /// Renaming a public property therefore renames its registration with it.
        /// </summary>
        private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(c => c.VendorName);
        private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(c => c.VendorCode);
        private static readonly PropertyInfo<string> VendorNameCodeProperty = RegisterProperty<string>(c => c.VendorNameCode);
        private static readonly PropertyInfo<decimal> EncumberedProperty = RegisterProperty<decimal>(c => c.Encumbered);
        private static readonly PropertyInfo<decimal> ExpendedProperty = RegisterProperty<decimal>(c => c.Expended);
        private static readonly PropertyInfo<decimal> TotalAvailableAmountProperty = RegisterProperty<decimal>(c => c.TotalAvailableAmount);
    }
}
