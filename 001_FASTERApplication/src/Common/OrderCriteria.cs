/*
 * Collects optional filters for an order query into a serializable CSLA criteria object: a receive
 * status, a begin and end date, and order, vendor and purchase order IDs. Every value is a
 * nullable managed property, so a new instance has all six set to null. Callers set only the ones
 * they need.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Security.Principal;
using Csla;

using Csla.Core;
using Csla.Rules;

namespace FASTER.Application.Common
{
	[Serializable]
	public class OrderCriteria : CriteriaBase<OrderCriteria>
    {
		/// <summary>
		/// The setters use LoadProperty, which stores the value directly in the field manager
		/// without running any rules.
		/// </summary>
		public static readonly PropertyInfo<int?> OrderReceiveStatusIDProperty = RegisterProperty<int?>(c => c.OrderReceiveStatusID);
        public int? OrderReceiveStatusID
		{
		    get { return ReadProperty(OrderReceiveStatusIDProperty); }
		    set { LoadProperty(OrderReceiveStatusIDProperty, value); }
        }

        /// <summary>
        /// BeginDate and EndDate are stored independently, and no code here ties one to the other
        /// or removes the time part.
        /// </summary>
        public static readonly PropertyInfo<DateTime?> BeginDateProperty = RegisterProperty<DateTime?>(c => c.BeginDate);
        public DateTime? BeginDate
        {
            get { return ReadProperty(BeginDateProperty); }
            set { LoadProperty(BeginDateProperty, value); }
        }

        public static readonly PropertyInfo<DateTime?> EndDateProperty = RegisterProperty<DateTime?>(c => c.EndDate);
        public DateTime? EndDate
        {
            get { return ReadProperty(EndDateProperty); }
            set { LoadProperty(EndDateProperty, value); }
        }

        public static readonly PropertyInfo<int?> OrderIDProperty = RegisterProperty<int?>(c => c.OrderID);
        public int? OrderID
        {
            get { return ReadProperty(OrderIDProperty); }
            set { LoadProperty(OrderIDProperty, value); }
        }

        public static readonly PropertyInfo<int?> VendorIDProperty = RegisterProperty<int?>(c => c.VendorID);
        public int? VendorID
        {
            get { return ReadProperty(VendorIDProperty); }
            set { LoadProperty(VendorIDProperty, value); }
        }

		public static readonly PropertyInfo<int?> PurchaseOrderIDProperty = RegisterProperty<int?>(c => c.PurchaseOrderID);
		public int? PurchaseOrderID
		{
			get { return ReadProperty(PurchaseOrderIDProperty); }
			set { LoadProperty(PurchaseOrderIDProperty, value); }
		}

		public OrderCriteria()
        {
        }
	}
}
