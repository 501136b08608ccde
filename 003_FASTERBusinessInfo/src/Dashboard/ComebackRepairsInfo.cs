/*
 * Holds one row of the comeback-repairs dashboard summary: a shop code, its description and a
 * repair count. Values are read from a NullableDataReader positioned on the current row.
 * ComebackRepairsInfoList creates one instance per row. Values are set once through LoadProperty
 * and are exposed only through getters.
 */
using System;
using System.Data.SqlClient;

using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Dashboard
{

    [Serializable()]
    public class ComebackRepairsInfo : ReadOnlyBase<ComebackRepairsInfo>
    {
        #region Business Methods

        private static readonly PropertyInfo<string> MaintShopProperty = RegisterProperty(c => c.MaintShop);
        public string MaintShop
        {
            get { return GetProperty(MaintShopProperty); }
        }

        private static readonly PropertyInfo<string> MaintShopDescProperty = RegisterProperty(c => c.MaintShopDesc);
        public string MaintShopDesc
        {
            get { return GetProperty(MaintShopDescProperty); }
        }

        private static readonly PropertyInfo<int> NoOfRepairsProperty = RegisterProperty(c => c.NoOfRepairs);
        public int NoOfRepairs
        {
            get { return GetProperty(NoOfRepairsProperty); }
        }
        #endregion

        #region Constructor
        public ComebackRepairsInfo()
        {
            /* Do not use this constructor. This is required by the CSLA framework. */
        }

        /// <summary>
        /// The reader must already be positioned on a row. This constructor reads that row
        /// immediately and never advances the reader.
        /// </summary>
        public ComebackRepairsInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Data Access

        public void Fetch(NullableDataReader rdr)
        {
            // Both text columns pass through Function.RemoveSpecialCharacterFromString before they
            // are stored, while NoOfRepairs is stored exactly as read. The column names must match
            // the result set of Dashboard.ComeBackRepairs.
            LoadProperty(MaintShopProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("MaintShop")));
            LoadProperty(MaintShopDescProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("MaintShopDesc")));
            LoadProperty(NoOfRepairsProperty, rdr.GetInt32("NoOfRepairs"));
        }
        #endregion
    }
}
