/*
 * Holds one maintenance shop's turnaround summary: shop code, description and three work-order
 * percentages, one for each time frame. ShopTurnAroundInfoList creates one per row of
 * Dashboard.ShopTurnAround. The shop text is passed through
 * Function.RemoveSpecialCharacterFromString as it loads, while the percentages are stored as read.
 */
using System;
using System.Text;
using Csla;
using Csla.Security;
using System.Data;
using System.Security.Principal;
using System.Data.Common;
using System.Web.Security;
using System.Reflection;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.BusinessInfo.Dashboard
{
    [Serializable()]
    public class ShopTurnAroundInfo : ReadOnlyBase<ShopTurnAroundInfo>
    {
        #region Business Methods
        /// <summary>
        /// Registered property metadata; Fetch stores values with LoadProperty and each getter
        /// reads them back with GetProperty.
        /// </summary>
        private static readonly PropertyInfo<string> MaintShopProperty = RegisterProperty<string>(c => c.MaintShop);
        public string MaintShop
        {
            get { return GetProperty<string>(MaintShopProperty); }
        }

        private static readonly PropertyInfo<string> MaintShopDescProperty = RegisterProperty<string>(c => c.MaintShopDesc);
        public string MaintShopDesc
        {
            get { return GetProperty<string>(MaintShopDescProperty); }
        }

        /// <summary>
        /// The percentages are numbered 1 to 3, the same numbering as the three
        /// ThresholdForTimeFrame values in ShopTurnAroundInfoList's criteria.
        /// </summary>
        private static readonly PropertyInfo<decimal> PercentageWorkOrdersInTimeFrame1Property = RegisterProperty<decimal>(c => c.PercentageWorkOrdersInTimeFrame1);
        public decimal PercentageWorkOrdersInTimeFrame1
        {
            get { return GetProperty<decimal>(PercentageWorkOrdersInTimeFrame1Property); }
        }

        private static readonly PropertyInfo<decimal> PercentageWorkOrdersInTimeFrame2Property = RegisterProperty<decimal>(c => c.PercentageWorkOrdersInTimeFrame2);
        public decimal PercentageWorkOrdersInTimeFrame2
        {
            get { return GetProperty<decimal>(PercentageWorkOrdersInTimeFrame2Property); }
        }

        private static readonly PropertyInfo<decimal> PercentageWorkOrdersInTimeFrame3Property = RegisterProperty<decimal>(c => c.PercentageWorkOrdersInTimeFrame3);
        public decimal PercentageWorkOrdersInTimeFrame3
        {
            get { return GetProperty<decimal>(PercentageWorkOrdersInTimeFrame3Property); }
        }
        #endregion

        #region "Constructor"
        /// <summary>
        /// Private, so code outside the class can create instances only through the reader
        /// constructor.
        /// </summary>
        private ShopTurnAroundInfo() { }
        #endregion

        #region Data Access

        /// <summary>
        /// Called once per row by ShopTurnAroundInfoList; the reader must already be positioned on
        /// a row.
        /// </summary>
        internal ShopTurnAroundInfo(NullableDataReader rdr)
        {
            Fetch(rdr);        
        }

        private void Fetch(NullableDataReader rdr)
        {
            // Only the two text columns go through RemoveSpecialCharacterFromString, so these
            // values can differ from the raw database text.
            LoadProperty<string>(MaintShopProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("MaintShop")));
            LoadProperty<string>(MaintShopDescProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("MaintShopDesc")));
            // Decimal columns are copied unchanged; the reader must return them under these exact
            // names.
            LoadProperty<decimal>(PercentageWorkOrdersInTimeFrame1Property, rdr.GetDecimal("PercentageWorkOrdersInTimeFrame1"));
            LoadProperty<decimal>(PercentageWorkOrdersInTimeFrame2Property, rdr.GetDecimal("PercentageWorkOrdersInTimeFrame2"));
            LoadProperty<decimal>(PercentageWorkOrdersInTimeFrame3Property, rdr.GetDecimal("PercentageWorkOrdersInTimeFrame3"));
        }

        #endregion
    }
}
