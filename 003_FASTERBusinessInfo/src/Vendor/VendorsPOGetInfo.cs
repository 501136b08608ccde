using System;
using System.Text;
using Csla;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Vendor
{
	/// <summary>
	/// Read-only information about a vendor's purchase order
	/// </summary>
	[Serializable]
	public class VendorsPOGetInfo : ReadOnlyBase<VendorsPOGetInfo>
	{
		#region Properties

		private static readonly PropertyInfo<int> PurchaseOrderIDProperty = RegisterProperty<int>(c => c.PurchaseOrderID);
		/// <summary>
		/// Gets the Purchase Order ID.
		/// </summary>
		/// <value>The Purchase Order ID.</value>
		public int PurchaseOrderID
		{
			get { return GetProperty(PurchaseOrderIDProperty); }
		}

		private static readonly PropertyInfo<string> PurchaseOrderNumberProperty = RegisterProperty<string>(c => c.PurchaseOrderNumber);
		/// <summary>
		/// Gets the PurchaseOrderNumber.
		/// </summary>
		/// <value>The PurchaseOrderNumber.</value>
		public string PurchaseOrderNumber
		{
			get { return GetProperty(PurchaseOrderNumberProperty); }
		}

		private static readonly PropertyInfo<decimal> EncumberedProperty = RegisterProperty<decimal>(c => c.Encumbered);
		/// <summary>
		/// Gets the Encumbered.
		/// </summary>
		/// <value>The Encumbered.</value>
		public decimal Encumbered
		{
			get { return GetProperty(EncumberedProperty); }
		}

		private static readonly PropertyInfo<decimal> ExpendedProperty = RegisterProperty<decimal>(c => c.Expended);
		/// <summary>
		/// Gets the Expended.
		/// </summary>
		/// <value>The Expended.</value>
		public decimal Expended
		{
			get { return GetProperty(ExpendedProperty); }
		}

		private static readonly PropertyInfo<decimal> FundedAmountProperty = RegisterProperty<decimal>(c => c.FundedAmount);
		/// <summary>
		/// Gets the Funded Amount
		/// </summary>
		/// <value>The Funded Amount.</value>
		public decimal FundedAmount
		{
			get { return GetProperty(FundedAmountProperty); }
		}

		private static readonly PropertyInfo<decimal> AvailableAmountProperty = RegisterProperty<decimal>(c => c.AvailableAmount);
		/// <summary>
		/// Gets the AvailableAmount
		/// </summary>
		/// <value>The Available Amount.</value>
		public decimal AvailableAmount
		{
			get { return GetProperty(AvailableAmountProperty); }
		}

		#endregion

		#region Constructors
		private VendorsPOGetInfo()
		{ }

		/// <summary>
		/// Used by the list fetch, once per row of Vendor.VendorsPOGet.
		/// </summary>
		internal VendorsPOGetInfo(NullableDataReader drVendorExpenditureInfo)
		{
			this.Fetch(drVendorExpenditureInfo);
		}

		#endregion

		#region Exists
		/// <summary>
		/// Determines whether this object may be retrieved.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this object may be retrieved; otherwise, <c>false</c>.
		/// </returns>
		public static bool CanGetObject()
		{
			// Always true, so the guard in the list factory never throws.
			return true;
		}
		#endregion

		#region Data Access

		/// <summary>
		/// Reads the row's current position without advancing it. The caller owns the reader and
		/// the loop.
		/// </summary>
		private void Fetch(NullableDataReader drVendorExpenditureInfo)
		{
			LoadProperty(PurchaseOrderIDProperty, drVendorExpenditureInfo.GetInt32("PurchaseOrderID"));
			LoadProperty(PurchaseOrderNumberProperty, drVendorExpenditureInfo.GetString("PurchaseOrderNumber"));
			LoadProperty(EncumberedProperty, drVendorExpenditureInfo.GetDecimal("Encumbered"));
			LoadProperty(ExpendedProperty, drVendorExpenditureInfo.GetDecimal("Expended"));
			LoadProperty(FundedAmountProperty, drVendorExpenditureInfo.GetDecimal("FundedAmount"));
			// Available is taken from the row as given, unlike PurchaseOrderAccountInfo, which
			// works it out from the other amounts.
			LoadProperty(AvailableAmountProperty, drVendorExpenditureInfo.GetDecimal("AvailableAmount"));
		}

		#endregion
	}
}
