/*
 * Assembles a read-only service view of one asset from several separately loaded parts. GetInfo
 * wraps the asset ID and eight include flags in a private Criteria and sends it through the
 * DataPortal to DataPortal_Fetch. That method first loads the acquire info unconditionally, then
 * loads each child list only when its flag is set. The PM and SA flags each bring in two lists:
 * the items and their cycles. Every part comes from its own static GetInfoList or Get call keyed
 * by the same asset ID, and a list whose flag was false is never loaded.
 */
using System;
using System.Security;
using System.Data.SqlClient;
using FASTER.Application.Common;
using Csla;
using Csla.Data;

namespace FASTER.BusinessInfo.Asset
{
    [Serializable()]
    public class ServiceAssetInfo : ReadOnlyBase<ServiceAssetInfo>
    {
        #region Business Methods
        #region Property Definitions
        //Named values for readable code
        private static PropertyInfo<AssetAcquireInfo> AssetAcquireInfoProperty = RegisterProperty<AssetAcquireInfo>(c => c.AssetAcquireInfo);
        /// <summary>
        /// Each property is registered from a lambda, so its registered name follows the public
        /// property it backs.
        /// </summary>
        private static PropertyInfo<AssetEngineInfoList> AssetEngineInfoListProperty = RegisterProperty<AssetEngineInfoList>(c => c.AssetEngineInfoList);
        private static PropertyInfo<AssetFuelInfoList> AssetFuelInfoListProperty = RegisterProperty<AssetFuelInfoList>(c => c.AssetFuelInfoList);
        private static PropertyInfo<AssetTransmissionInfoList> AssetTransmissionInfoListProperty = RegisterProperty<AssetTransmissionInfoList>(c => c.AssetTransmissionInfoList);
        private static PropertyInfo<AssetTireInfoList> AssetTireInfoListProperty = RegisterProperty<AssetTireInfoList>(c => c.AssetTireInfoList);
        private static PropertyInfo<AssetMeterInfoList> AssetMeterInfoListProperty = RegisterProperty<AssetMeterInfoList>(c => c.AssetMeterInfoList);
        private static PropertyInfo<AssetWarrantyInfoList> AssetWarrantyInfoListProperty = RegisterProperty<AssetWarrantyInfoList>(c => c.AssetWarrantyInfoList);
        private static PropertyInfo<AssetPmInfoList> AssetPmInfoListProperty = RegisterProperty<AssetPmInfoList>(c => c.AssetPmInfoList);
        private static PropertyInfo<AssetPmCyclesInfoList> AssetPmCyclesInfoListProperty = RegisterProperty<AssetPmCyclesInfoList>(c => c.AssetPmCyclesInfoList);
        private static PropertyInfo<AssetSaInfoList> AssetSaInfoListProperty = RegisterProperty<AssetSaInfoList>(c => c.AssetSaInfoList);
        private static PropertyInfo<AssetSaCyclesInfoList> AssetSaCyclesInfoListProperty = RegisterProperty<AssetSaCyclesInfoList>(c => c.AssetSaCyclesInfoList);

        #endregion  //Property Definitions
        /// <summary>
        /// May be null when loading the acquire record threw, because GetAssetAcquireInfo turns any
        /// failure into null.
        /// </summary>
        public AssetAcquireInfo AssetAcquireInfo
        {
            get { return GetProperty(AssetAcquireInfoProperty); }
        }
        /// <summary>
        /// Like the other list getters, returns only what DataPortal_Fetch loaded; if the matching
        /// flag was false, LoadProperty was never called for it.
        /// </summary>
        public AssetEngineInfoList AssetEngineInfoList
        {
            get { return GetProperty(AssetEngineInfoListProperty); }
        }
        public AssetFuelInfoList AssetFuelInfoList
        {
            get { return GetProperty(AssetFuelInfoListProperty); }
        }
        public AssetTransmissionInfoList AssetTransmissionInfoList
        {
            get { return GetProperty(AssetTransmissionInfoListProperty); }
        }
        public AssetTireInfoList AssetTireInfoList
        {
            get { return GetProperty(AssetTireInfoListProperty); }
        }
        public AssetMeterInfoList AssetMeterInfoList
        {
            get { return GetProperty(AssetMeterInfoListProperty); }
        }
        public AssetWarrantyInfoList AssetWarrantyInfoList
        {
            get { return GetProperty(AssetWarrantyInfoListProperty); }
        }
        public AssetPmInfoList AssetPmInfoList
        {
            get { return GetProperty(AssetPmInfoListProperty); }
        }
        public AssetPmCyclesInfoList AssetPmCyclesInfoList
        {
            get { return GetProperty(AssetPmCyclesInfoListProperty); }
        }
        public AssetSaInfoList AssetSaInfoList
        {
            get { return GetProperty(AssetSaInfoListProperty); }
        }
        public AssetSaCyclesInfoList AssetSaCyclesInfoList
        {
            get { return GetProperty(AssetSaCyclesInfoListProperty); }
        }
        #endregion  //Business Methods

        #region Authorization Rules
        /// <summary>
        /// Always returns true, so the SecurityException in GetInfo is not reached as the code
        /// stands.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion  //Authorization Rules

        #region Factory Methods
        #region Constructor

        /// <summary>
        /// Private so that callers obtain instances through GetInfo rather than by direct
        /// construction.
        /// </summary>
        private ServiceAssetInfo()
        {
            //Use factory methods and do not use direct creation.
        }
        internal ServiceAssetInfo(NullableDataReader dr)
        { Fetch(dr); }

        #endregion  //Constructor

        #region Data Access



        /// <summary>
        /// Serializable so the DataPortal can carry it to where the fetch runs. Its type is what
        /// selects DataPortal_Fetch(Criteria), and being private and nested, only this class can
        /// build it.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private int _assetID;
            private bool _engine;
            private bool _fuel;
            private bool _transmission;
            private bool _tire;
            private bool _meter;
            private bool _warranty;
            private bool _pm;
            private bool _sa;

            /// <summary>
            /// Takes the flags in the same order as GetInfo: engine, fuel, transmission, tire,
            /// meter, warranty, pm, sa. Swapping two arguments would silently load the wrong lists.
            /// </summary>
            public Criteria(int assetID, bool engine, bool fuel, bool transmission, bool tire, bool meter, bool warranty, bool pm, bool sa)
            {
                _assetID = assetID;
                _engine = engine;
                _fuel = fuel;
                _transmission = transmission;
                _tire = tire;
                _meter = meter;
                _warranty = warranty;
                _pm = pm;
                _sa = sa;
            }
            public int AssetID { get { return _assetID; } set { _assetID = value; } }
            public bool Engine { get { return _engine; } set { _engine = value; } }
            public bool Fuel { get { return _fuel; } set { _fuel = value; } }
            public bool Transmission { get { return _transmission; } set { _transmission = value; } }
            public bool Tire { get { return _tire; } set { _tire = value; } }
            public bool Meter { get { return _meter; } set { _meter = value; } }
            public bool Warranty { get { return _warranty; } set { _warranty = value; } }
            public bool Pm { get { return _pm; } set { _pm = value; } }
            public bool Sa { get { return _sa; } set { _sa = value; } }

        }

        /// <summary>
        /// Returns a Info Object, based on given parameters.
        /// </summary>
        /// <param name="assetID">The Code of the Object to Retrieve.</param>
        /// <returns>A Info Object, filled with data.</returns>
        public static ServiceAssetInfo GetInfo(int assetID, bool engine, bool fuel, bool transmission, bool tire, bool meter, bool warranty, bool pm, bool sa)
        {
            if (!ServiceAssetInfo.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "ServicesAssetInfo"));

            // Passing every flag as false still returns an object, which then holds only the
            // acquire info.
            return DataPortal.Fetch<ServiceAssetInfo>(new Criteria(assetID, engine, fuel, transmission, tire, meter, warranty, pm, sa));
        }

        /// <summary>
        /// Called by the server-side DataPortal to create a business object.
        /// </summary>
        /// <param name="criteria">An object containing the criteria values to retrieve the object.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager connection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                //Load the Acquire Information
                AssetAcquireInfo info = this.GetAssetAcquireInfo(criteria.AssetID);
                // The result is loaded even when it is null. Failures in the child list fetches
                // below are not caught here, so any one of them ends the whole fetch.
                LoadProperty(AssetAcquireInfoProperty, info);

                //Engine Information
                if (criteria.Engine)
                    LoadProperty(AssetEngineInfoListProperty, AssetEngineInfoList.GetInfoList(criteria.AssetID));

                //Fuel Information
                if (criteria.Fuel)
                    LoadProperty(AssetFuelInfoListProperty, AssetFuelInfoList.GetInfoList(criteria.AssetID));

                //Transmission Information
                if (criteria.Transmission)
                    LoadProperty(AssetTransmissionInfoListProperty, AssetTransmissionInfoList.GetInfoList(criteria.AssetID));

                //Tire Information
                if (criteria.Tire)
                    LoadProperty(AssetTireInfoListProperty, AssetTireInfoList.GetInfoList(criteria.AssetID));

                //Meter Information
                if (criteria.Meter)
                    LoadProperty(AssetMeterInfoListProperty, AssetMeterInfoList.GetInfoList(criteria.AssetID));

                //Warranty Information
                if (criteria.Warranty)
                    LoadProperty(AssetWarrantyInfoListProperty, AssetWarrantyInfoList.GetInfoList(criteria.AssetID));

                //PM Information
                if (criteria.Pm)
                {
                    // The PM flag loads two lists for the same asset: the PM items, then their
                    // cycles.
                    LoadProperty(AssetPmInfoListProperty, AssetPmInfoList.GetInfoList(criteria.AssetID));
                    LoadProperty(AssetPmCyclesInfoListProperty, AssetPmCyclesInfoList.GetInfoList(criteria.AssetID));
                }

                //SA Information
                if (criteria.Sa)
                {
                    // The SA flag mirrors PM, loading the SA items and then their cycles.
                    LoadProperty(AssetSaInfoListProperty, AssetSaInfoList.GetInfoList(criteria.AssetID));
                    LoadProperty(AssetSaCyclesInfoListProperty, AssetSaCyclesInfoList.GetInfoList(criteria.AssetID));
                }
            }
        }


        private void Fetch(NullableDataReader dr)
        {
        }

        /// <summary>
        /// Call to retrieve the Asset Acquire Information from the Database.
        /// </summary>
        /// <param name="assetID">The Asset ID for the Asset Acquire record.</param>
        /// <returns>A populated Asset Acquire Info Object; null if it could not be retrieved.</returns>
        private AssetAcquireInfo GetAssetAcquireInfo(int assetID)
        {
            AssetAcquireInfo acquire = null;

            // Any exception from AssetAcquireInfo.Get is discarded and null is returned, so a
            // failing acquire record does not stop the optional lists from loading.
            try
            {
                acquire = AssetAcquireInfo.Get(assetID);
            }
            catch (Exception)
            {
                return null;
            }

            return acquire;
        }

        #endregion //Data Access


        #endregion //Factory Methods

    }


}
