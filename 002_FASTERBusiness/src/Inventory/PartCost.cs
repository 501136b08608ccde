/*
 * Plain data holder for one set of part cost figures: unit, shipping and tax costs plus three
 * other-charge amounts, all decimal, with no logic or validation.
 */
using System;
using Csla;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using FASTER.Application.Common;

namespace FASTER.Business.Inventory
{
    [Serializable()]
    public class PartCost
    {
        #region Constructor
        public PartCost()
        {
        }
        #endregion

        #region Attributes
        public decimal UnitCost { get; set; }

        public decimal ShippingCost { get; set; }

        public decimal TaxCost { get; set; }

        public decimal OtherChargeCostWithoutTax { get; set; }

        public decimal OtherChargeCost { get; set; }

        public decimal OtherChargeTaxCost { get; set; }
        #endregion
    }
}
