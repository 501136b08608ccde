/*
 * Read-only CSLA object holding one part's stock settings: storeroom, high and low levels, reorder
 * point, order lead time, MeanTimeFailure values, auto-order and barcode values. GetInfo hands the
 * part ID to the CSLA data portal, which calls the private DataPortal_Fetch. That method runs the
 * Inventory.PartStockSettingGet stored procedure and passes the first row to Fetch, which loads
 * every registered property. Two display strings are built during that load from values already
 * loaded rather than read from the row. Properties have only getters, so the object cannot be
 * changed after the fetch.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class PartStockSettingInfo : ReadOnlyBase<PartStockSettingInfo>
    {
        /// <summary>
        /// Each PropertyInfo registers a field with CSLA under a name and a friendly label.
        /// GetProperty, ReadProperty and LoadProperty use these keys in place of backing fields.
        /// </summary>
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(typeof(PartStockSettingInfo), new PropertyInfo<int>("PartID", "Part ID"));
        private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(typeof(PartStockSettingInfo), new PropertyInfo<string>("PartNumber", "Part Number"));
        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(typeof(PartStockSettingInfo), new PropertyInfo<string>("Storeroom", "Storeroom"));
        private static readonly PropertyInfo<string> StoreroomDescProperty = RegisterProperty<string>(typeof(PartStockSettingInfo), new PropertyInfo<string>("StoreroomDesc", "Storeroom Description"));
        /// <summary>
        /// HighLevel, LowLevel and ReorderPoint are decimals stored exactly as read. Nothing here
        /// checks that the low level is below the high level or that the reorder point lies between
        /// them.
        /// </summary>
        private static readonly PropertyInfo<decimal> HighLevelProperty = RegisterProperty<decimal>(typeof(PartStockSettingInfo), new PropertyInfo<decimal>("HighLevel", "High Level"));
        private static readonly PropertyInfo<decimal> LowLevelProperty = RegisterProperty<decimal>(typeof(PartStockSettingInfo), new PropertyInfo<decimal>("LowLevel", "Low Level"));
        private static readonly PropertyInfo<decimal> ReorderPointProperty = RegisterProperty<decimal>(typeof(PartStockSettingInfo), new PropertyInfo<decimal>("ReorderPoint", "Reorder Point"));
        private static readonly PropertyInfo<int?> OrderLeadTimeProperty = RegisterProperty<int?>(typeof(PartStockSettingInfo), new PropertyInfo<int?>("OrderLeadTime", "Order Lead Time"));
        private static readonly PropertyInfo<int?> OrderLeadTimeDateCycleIDProperty = RegisterProperty<int?>(typeof(PartStockSettingInfo), new PropertyInfo<int?>("OrderLeadTimeDateCycleID", "Order Lead Time Date Cycle ID"));
        private static readonly PropertyInfo<string> OrderLeadTimeDateCycleDescProperty = RegisterProperty<string>(typeof(PartStockSettingInfo), new PropertyInfo<string>("OrderLeadTimeDateCycleDesc", "Order Lead Time Date Cycle Description"));
        private static readonly PropertyInfo<string> OrderLeadTimeDateCycleDescExProperty = RegisterProperty<string>(typeof(PartStockSettingInfo), new PropertyInfo<string>("OrderLeadTimeDateCycleDescEx", "Order Lead Time Date Cycle Description Extended"));
        private static readonly PropertyInfo<int?> MeanTimeFailureProperty = RegisterProperty<int?>(typeof(PartStockSettingInfo), new PropertyInfo<int?>("MeanTimeFailure", "Mean Time Failure"));
        private static readonly PropertyInfo<int?> MeanTimeFailureDateCycleIDProperty = RegisterProperty<int?>(typeof(PartStockSettingInfo), new PropertyInfo<int?>("MeanTimeFailureDateCycleID", "Mean Time Failure"));
        private static readonly PropertyInfo<string> MeanTimeFailureDateCycleDescProperty = RegisterProperty<string>(typeof(PartStockSettingInfo), new PropertyInfo<string>("MeanTimeFailureDateCycleDesc", "Mean Time Failure Date Cycle Description"));
        private static readonly PropertyInfo<string> MeanTimeFailureDateCycleDescExProperty = RegisterProperty<string>(typeof(PartStockSettingInfo), new PropertyInfo<string>("MeanTimeFailureDateCycleDescEx", "Mean Time Failure Date Cycle Description Extended"));
        private static readonly PropertyInfo<bool> AutoOrderProperty = RegisterProperty<bool>(typeof(PartStockSettingInfo), new PropertyInfo<bool>("AutoOrder", "Auto Order"));
        /// <summary>
        /// Registered from a lambda over the property, so the property itself supplies the name
        /// instead of a string literal.
        /// </summary>
        private static readonly PropertyInfo<bool> PrintBarcodeProperty = RegisterProperty<bool>(c => c.PrintBarcode);
        private static readonly PropertyInfo<int> BarcodeDivisorProperty = RegisterProperty<int>(c => c.BarcodeDivisor);
        #region Properties

        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
        }

        public string PartNumber
        {
            get { return GetProperty(PartNumberProperty); }
        }

        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
        }

        public string StoreroomDesc
        {
            get { return GetProperty(StoreroomDescProperty); }
        }

        public decimal HighLevel
        {
            get { return GetProperty(HighLevelProperty); }
        }
        public decimal LowLevel
        {
            get { return GetProperty(LowLevelProperty); }
        }
        public decimal ReorderPoint
        {
            get { return GetProperty(ReorderPointProperty); }
        }
        public int? OrderLeadTime
        {
            get { return GetProperty(OrderLeadTimeProperty); }
        }
        public int? OrderLeadTimeDateCycleID
        {
            get { return GetProperty(OrderLeadTimeDateCycleIDProperty); }
        }
        public string OrderLeadTimeDateCycleDesc
        {
            get { return GetProperty(OrderLeadTimeDateCycleDescProperty); }
        }
        public string OrderLeadTimeDateCycleDescEx
        {
            get { return GetProperty(OrderLeadTimeDateCycleDescExProperty); }
        }
        public int? MeanTimeFailure
        {
            get { return GetProperty(MeanTimeFailureProperty); }
        }
        public int? MeanTimeFailureDateCycleID
        {
            get { return GetProperty(MeanTimeFailureDateCycleIDProperty); }
        }
        public string MeanTimeFailureDateCycleDesc
        {
            get { return GetProperty(MeanTimeFailureDateCycleDescProperty); }
        }
        public string MeanTimeFailureDateCycleDescEx
        {
            get { return GetProperty(MeanTimeFailureDateCycleDescExProperty); }
        }
        public bool AutoOrder
        {
            get { return GetProperty(AutoOrderProperty); }
        }
        public bool PrintBarcode
        {
            get { return GetProperty(PrintBarcodeProperty); }
        }
        public int BarcodeDivisor
        {
            get { return GetProperty(BarcodeDivisorProperty); }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Private, so instances come only through GetInfo and the data portal, which creates the
        /// object by reflection.
        /// </summary>
        private PartStockSettingInfo()
        {
        }

        #endregion
        #region Methods
        /// <summary>
        /// Returns PartID as the identity value CSLA uses for this object.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(PartIDProperty);
        }

        /// <summary>
        /// Permission check run before every fetch; as written it returns true for any caller.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Throws SecurityException when CanGetObject refuses. Otherwise the int argument makes the
        /// data portal choose the DataPortal_Fetch(int) overload.
        /// </summary>
        public static PartStockSettingInfo GetInfo(int partID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartStockSettingInfo"));
            }
            return DataPortal.Fetch<PartStockSettingInfo>(partID);
        }

        #endregion
        #region Data Access
        #region Fetch
        /// <summary>
        /// Opens a connection manager and a stored procedure command, each disposed by its using
        /// block even if the read throws.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager mngr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mngr.CreateCommand(CommandType.StoredProcedure, "Inventory.PartStockSettingGet"))
                {
                    cmd.Parameters.Add(mngr.CreateParameter("@p_PartID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used, and any further rows are ignored. No row at
                        // all raises DataPortalException, so this path never returns an object
                        // with empty settings.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.PartStockSettingInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies one reader row into the properties with LoadProperty, which sets values without
        /// the authorization checks that the public getters apply.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            // PartID, the three level values, AutoOrder, PrintBarcode and BarcodeDivisor use
            // non-nullable reader getters. The text, lead-time and failure columns use nullable
            // ones.
            LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
            LoadProperty(PartNumberProperty, dr.GetNullableString("PartNumber"));
            LoadProperty(StoreroomProperty, dr.GetNullableString("Storeroom"));
            LoadProperty(StoreroomDescProperty, dr.GetNullableString("StoreroomDesc"));
            LoadProperty(HighLevelProperty, dr.GetDecimal("HighLevel"));
            LoadProperty(LowLevelProperty, dr.GetDecimal("LowLevel"));
            LoadProperty(ReorderPointProperty, dr.GetDecimal("ReorderPoint"));
           
            LoadProperty(OrderLeadTimeProperty, dr.GetNullableInt32("OrderLeadTime"));
            LoadProperty(OrderLeadTimeDateCycleIDProperty, dr.GetNullableInt32("OrderLeadTimeDateCycleID"));
            LoadProperty(OrderLeadTimeDateCycleDescProperty, dr.GetNullableString("OrderLeadTimeDateCycleDesc"));
            // Built from the two values loaded just above, so it must stay after them; moved
            // earlier, it would read unset values. The format " {0}  {1}" with a lead time of 5
            // and description D gives " 5  D", and with both values null it gives three spaces.
            LoadProperty(OrderLeadTimeDateCycleDescExProperty, 
                         string.Format(" {0}  {1}", ReadProperty(OrderLeadTimeProperty), ReadProperty(OrderLeadTimeDateCycleDescProperty)));
            LoadProperty(MeanTimeFailureProperty, dr.GetNullableInt32("MeanTimeFailure"));
            LoadProperty(MeanTimeFailureDateCycleIDProperty, dr.GetNullableInt32("MeanTimeFailureDateCycleID"));
            LoadProperty(MeanTimeFailureDateCycleDescProperty, dr.GetNullableString("MeanTimeFailureDateCycleDesc"));
            // Same pattern as the lead-time text, so it relies on MeanTimeFailure and its
            // description already being loaded. A failure value of 12 with description D yields "
            // 12  D".
            LoadProperty(MeanTimeFailureDateCycleDescExProperty,
                         string.Format(" {0}  {1}", ReadProperty(MeanTimeFailureProperty), ReadProperty(MeanTimeFailureDateCycleDescProperty)));
            LoadProperty(AutoOrderProperty, dr.GetBoolean("AutoOrder"));
            LoadProperty(PrintBarcodeProperty, dr.GetBoolean("PrintBarcode"));
            LoadProperty(BarcodeDivisorProperty, dr.GetInt32("BarcodeDivisor"));
        }

        #endregion
        #endregion

    }
}
