/*
 * Read-only list of vendor purchase-order summaries selected by vendor name and code.
 * GetVendorsPOInfoList calls CanGetObject, then passes a PurchaseOrderCriteria to
 * DataPortal.Fetch. That call runs the Vendor.VendorsPOGet stored procedure and turns each result
 * row into one VendorsPOGetInfo.
 */
using System;
using Csla;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.BusinessInfo.Vendor
{
	/// <summary>
	/// Collection of read-only VendorsPOGetInfo definition objects
	/// </summary>
	[Serializable]
	public class VendorsPOGetInfoList : ReadOnlyListBase<VendorsPOGetInfoList, VendorsPOGetInfo>
	{
		#region Constructors

		/// <summary>
		/// Private, so lists come only from the factory through the data portal.
		/// </summary>
		private VendorsPOGetInfoList()
		{
		}
		#endregion

		#region Exists

		public static bool CanGetObject()
		{
			return true;
		}
		#endregion

		#region Data Access

		public static VendorsPOGetInfoList GetVendorsPOInfoList(string vendorName, string vendorCode)
		{
			if (!VendorsPOGetInfoList.CanGetObject())
				throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "VendorsPOGetInfoList"));

			return DataPortal.Fetch<VendorsPOGetInfoList>(new PurchaseOrderCriteria(vendorName, vendorCode));
		}

		[Serializable]
		public class PurchaseOrderCriteria
		{
			private readonly string _vendorName = string.Empty;
			private readonly string _vendorCode = string.Empty;

			/// <summary>
			/// The arguments replace the field initializers, so a null name or code is handed to
			/// CreateParameter as null.
			/// </summary>
			public PurchaseOrderCriteria(string vendorName, string vendorCode)
			{
				this._vendorName = vendorName;
				this._vendorCode = vendorCode;
			}

			public string VendorName
			{
				get { return _vendorName; }
			}

			public string VendorCode
			{
				get { return _vendorCode; }
			}
		}

		protected void DataPortal_Fetch(PurchaseOrderCriteria purchaseOrderCriteria)
		{
			// List-change events are silenced and the read-only lock lifted so that Add can run
			// while loading; both are restored after the reader closes, in reverse order.
			base.RaiseListChangedEvents = false;
			base.IsReadOnly = false;
			using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
			using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorsPOGet"))
			{
				command.Parameters.Add(connectionManager.CreateParameter("@p_VendorName", purchaseOrderCriteria.VendorName));
				command.Parameters.Add(connectionManager.CreateParameter("@p_VendorCode", purchaseOrderCriteria.VendorCode));

				using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader()))
				{
					// Each row becomes one child through its internal reader constructor; an empty
					// result leaves the list empty.
					while (dr.Read())
						this.Add(new VendorsPOGetInfo(dr));
				}
			}
			base.IsReadOnly = true;
			base.RaiseListChangedEvents = true;
		}
		#endregion
	}
}
