/*
 * Loads and edits the receive line items for one order line item, as a child list. FetchChild runs
 * Child_Fetch, which calls the stored procedure and passes the open reader to Fetch to fill the
 * list. The charge methods find an item by its ID, throw if there is none, and hand the work to
 * that item.
 */
using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Part
{
	[Serializable()]
	public class ReceiveLineItemList : BusinessListBase<ReceiveLineItemList, ReceiveLineItem>
	{
		
		private ReceiveLineItemList() { }
		internal static ReceiveLineItemList NewReceiveLineItemList()
		{
			return DataPortal.CreateChild<ReceiveLineItemList>();
		}

		internal static ReceiveLineItemList GetReceiveLineItemList(int orderLineItemID)
		{
			return DataPortal.FetchChild<ReceiveLineItemList>(orderLineItemID);
		}

		protected void Child_Fetch(int criteria)
		{
			// Row-by-row adds would otherwise raise a list-changed event for each item. Events are
			// switched back on once the reader is done.
			this.RaiseListChangedEvents = false;

			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper dc = cm.CreateCommand(System.Data.CommandType.StoredProcedure, @"Inventory.ReceiveLineItemGet"))
				{
					dc.Parameters.Add(cm.CreateParameter("@p_OrderLineItemID", criteria));
					using (NullableDataReader rdr = new NullableDataReader(dc.ExecuteReader(true)))
					{
						this.Fetch(rdr);
					}
				}
			}

			this.RaiseListChangedEvents = true;
		}

		protected void Fetch(NullableDataReader rdr)
		{
			// Each row becomes one item, in reader order. An empty result leaves the list empty.
			while (rdr.Read())
				this.Add(ReceiveLineItem.NewReceiveLineItem(rdr));
		}


		
		public bool Exists(ReceiveLineItem item)
		{
			return false;
		}

		public void AddReceiveOtherCharge(int receiveLineItemID, int otherChargeTypeID, decimal unitPrice, decimal effectiveTaxRate, decimal appliedTaxRate)
		{
			ReceiveLineItem receiveLineItem = this.GetReceiveLineItem(receiveLineItemID);
			if (object.Equals(receiveLineItem, null))
				throw new Exception(string.Format(StringResources.EntityNotExist, "Receive LineItem"));

			receiveLineItem.AddReceiveOtherCharge(otherChargeTypeID, unitPrice, effectiveTaxRate, appliedTaxRate);

		}

		public void RemoveReceiveOtherCharge(int receiveLineItemID, int receiveOtherChargeID)
		{
			ReceiveLineItem receiveLineItem = this.GetReceiveLineItem(receiveLineItemID);
			if (object.Equals(receiveLineItem, null))
				throw new Exception(string.Format(StringResources.EntityNotExist, "Receive LineItem"));

			receiveLineItem.RemoveReceiveOtherCharge(receiveOtherChargeID);
		}


		private ReceiveLineItem GetReceiveLineItem(int receiveLineItemID)
		{
			// This is a linear scan that returns the first item whose ID matches. Both charge
			// methods depend on the null result to raise their not-found exception.
			foreach (ReceiveLineItem item in this)
			{
				if (item.ReceiveLineItemID.Equals(receiveLineItemID))
					return item;
			}

			return null; // not found
		}


	}
}
