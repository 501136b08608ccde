/*
 * Loads one read-only asset/fuel record through the CSLA data portal, and answers whether such a
 * record exists. GetInfo wraps both IDs in a Criteria object. The portal passes it to
 * DataPortal_Fetch, which runs the faster.AssetFuelGet stored procedure and hands the first row to
 * Fetch. AssetFuelInfoList reuses Fetch through the internal constructor for every row it reads.
 * IsExists runs the same procedure through a nested command object and reports only whether a
 * scalar value came back.
 */
namespace FASTER.BusinessInfo.Asset
{
    using System;
    using System.Text;
    using System.Data;
    using System.Security;
    using Csla;
    using Csla.Data;
    using FASTER.Application.Common;
    using System.Linq.Expressions;
    using System.Reflection;

    [Serializable]
    public class AssetFuelInfo : ReadOnlyBase<AssetFuelInfo>
    {
        #region Business Properties and Methods

        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }
        public int FuelID
        {
            get { return GetProperty(FuelIDProperty); }
        }
        public decimal FuelCapacity
        {
            get { return GetProperty(FuelCapacityProperty); }
        }
        public int? FuelUnitID
        {
            get { return GetProperty(FuelUnitIDProperty); }
        }
        public short? HistoryQtyReference
        {
            get { return GetProperty(HistoryQtyReferenceProperty); }
        }

        public string FuelDesc
        {
            get { return GetProperty(FuelDescProperty); }
        }
        public string UnitMeasure
        {
            get { return GetProperty(UnitMeasureProperty); }
        }

        /// <summary>
        /// Stays unloaded when HistoryQtyReference is null, because Fetch fills it only for a
        /// non-null code.
        /// </summary>
        public string HistoryQtyReferenceDesc
        {
            get { return GetProperty(HistoryQtyReferenceDescProperty); }
        }
        #endregion

        #region Business Rules

        #endregion

        #region Factory Methods

        /// <summary>
        /// The identity joins the asset ID and the fuel description rather than FuelID. For asset
        /// 12 with FuelDesc "Diesel" it is "12:Diesel".
        /// </summary>
        protected override object GetIdValue()
        {
            return string.Format("{0}:{1}",
                ReadProperty(AssetIDProperty),
                ReadProperty(FuelDescProperty));
        }

        private AssetFuelInfo()
        { /* Require use of factory methods */ }

        /// <summary>
        /// AssetFuelInfoList calls this for each row. The caller must already have advanced the
        /// reader with Read, and no database call happens here.
        /// </summary>
        internal AssetFuelInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Returns true unconditionally, so the SecurityException branches in GetInfo and in the
        /// list factories do not fire as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static AssetFuelInfo GetInfo(int assetID, int fuelID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetFuelInfo"));

            // The data portal picks DataPortal_Fetch(Criteria) by the argument's type and returns
            // the populated instance.
            return DataPortal.Fetch<AssetFuelInfo>(new Criteria(assetID, fuelID));
        }

        #region DBHelper
        /// <summary>
        /// Marked serializable so the criteria can be carried through the data portal to wherever
        /// DataPortal_Fetch runs.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            public int AssetID
            {
                get { return _assetID; }
            }
            public int FuelID
            {
                get { return _fuelID; }
            }

            private readonly int _assetID;
            private readonly int _fuelID;
            
            public Criteria(int assetID, int fuelID)
            {
                _assetID = assetID;
                _fuelID = fuelID;
            }
        }

        /// <summary>
        /// Only the first returned row is read. When the procedure returns no row, a
        /// DataPortalException is thrown, so GetInfo never hands back an unfilled object.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetFuelGet"))
                {
                    command.Parameters.Add(connMgr.CreateParameter("@p_AssetID", criteria.AssetID));
                    command.Parameters.Add(connMgr.CreateParameter("@p_FuelID", criteria.FuelID));
                   
                    using (NullableDataReader data = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        if (data.Read())
                        {
                            this.Fetch(data);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AssetFuelInfoGet, this);
                        }
                    }
                }
            }
        }
        #endregion 

        #region Data Access

        /// <summary>
        /// Each PropertyInfo is registered once per type with a display name. GetProperty,
        /// ReadProperty and LoadProperty use it as the key to the stored value.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty =
            RegisterProperty<int>(typeof(AssetFuelInfo), new PropertyInfo<int>("AssetID", "Asset ID"));
        private static readonly PropertyInfo<int> FuelIDProperty =
            RegisterProperty<int>(typeof(AssetFuelInfo), new PropertyInfo<int>("FuelID", "Fuel ID"));
        private static readonly PropertyInfo<decimal> FuelCapacityProperty =
            RegisterProperty<decimal>(typeof(AssetFuelInfo), new PropertyInfo<decimal>("FuelCapacity", "Fuel Capacity"));
        private static readonly PropertyInfo<int?> FuelUnitIDProperty =
            RegisterProperty<int?>(typeof(AssetFuelInfo), new PropertyInfo<int?>("FuelUnitID", "Fuel Unit ID"));
        private static readonly PropertyInfo<short?> HistoryQtyReferenceProperty =
            RegisterProperty<short?>(typeof(AssetFuelInfo), new PropertyInfo<short?>("HistoryQtyReference", "History Quantity Reference"));

        private static readonly PropertyInfo<string> FuelDescProperty =
            RegisterProperty<string>(typeof(AssetFuelInfo), new PropertyInfo<string>("FuelDesc", "Fuel Description"));
        private static readonly PropertyInfo<string> UnitMeasureProperty =
            RegisterProperty<string>(typeof(AssetFuelInfo), new PropertyInfo<string>("UnitMeasure", "Unit of Measure"));
        /// <summary>
        /// The lambda form takes the property name from the expression and supplies no separate
        /// display name.
        /// </summary>
        private static readonly PropertyInfo<string> HistoryQtyReferenceDescProperty =
            RegisterProperty<string>(c => c.HistoryQtyReferenceDesc);


        /// <summary>
        /// The reader must be positioned on a row whose column names match these strings. The
        /// nullable getters feed the int?, short? and string properties that may hold null.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<int>(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty<int>(FuelIDProperty, rdr.GetInt32("FuelID"));
            LoadProperty<decimal>(FuelCapacityProperty, rdr.GetDecimal("FuelCapacity"));
            LoadProperty<int?>(FuelUnitIDProperty, rdr.GetNullableInt32("FuelUnitID"));
            LoadProperty<short?>(HistoryQtyReferenceProperty, rdr.GetNullableInt16("HistoryQtyReference"));
            LoadProperty<string>(FuelDescProperty, rdr.GetString("FuelDesc"));
            LoadProperty<string>(UnitMeasureProperty, rdr.GetNullableString("UnitMeasure"));
            // The description is derived only from a non-null code, which avoids calling .Value on
            // an empty short?.
            if (ReadProperty(HistoryQtyReferenceProperty).HasValue)
            {
                // The short code becomes a string, Enum.Parse maps it to the HistoryQtyReference
                // member with that value, and that member's name is looked up with
                // GetEnumMemberAttrValue. For example, code 3 becomes "3", then the member valued
                // 3, then that member's name.
                string strHistoryQtyReference = Function.GetEnumMemberAttrValue(typeof(HistoryQtyReference), Enum.Parse(typeof(HistoryQtyReference), ReadProperty(HistoryQtyReferenceProperty).Value.ToString()).ToString());
                LoadProperty<string>(HistoryQtyReferenceDescProperty, strHistoryQtyReference);
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Check whether the data exists
        /// </summary>
        /// <param name="assetID"></param>
        /// <param name="fuelID"></param>
        /// <returns></returns>
        public static bool IsExists(int assetID, int fuelID)
        {
            // The portal runs DataPortal_Execute, and IsExist is read from the command object that
            // DataPortal.Execute returns.
            return DataPortal.Execute<AssetFuelIsExistsCommand>(new AssetFuelIsExistsCommand(assetID, fuelID)).IsExist;
        }


        [Serializable()]
        private class AssetFuelIsExistsCommand : CommandBase<AssetFuelIsExistsCommand>
        {
            private readonly int _assetID;
            private readonly int _fuelID;
            private bool _isExist;

            public bool IsExist
            {
                get { return _isExist; }
            }

            public AssetFuelIsExistsCommand(int assetID, int fuelID)
            {
                _assetID = assetID;
                _fuelID = fuelID;
                _isExist = false;
            }

            /// <summary>
            /// Calls the same stored procedure as DataPortal_Fetch with both IDs, but reads only a
            /// scalar instead of loading fields.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper command = connMgr.CreateCommand(CommandType.StoredProcedure, "Faster.AssetFuelGet"))
                    {
                        command.Parameters.Add(connMgr.CreateParameter("@p_AssetID", this._assetID));
                        command.Parameters.Add(connMgr.CreateParameter("@p_FuelID", this._fuelID));

                        // IsExist becomes true whenever ExecuteScalar returns anything other than
                        // null.
                        this._isExist = !object.Equals(command.ExecuteScalar(), null);
                    }
                }
            }
        }
    }
}
