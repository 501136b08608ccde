/*
 * Holds one fuel entry copied from a template onto an asset, as a CSLA business object. Callers
 * get instances through the static factories, which check the authorization methods and then call
 * the data portal; the create handlers only run rule checks. AssetFuelListFromTemplate.Insert
 * later calls Insert with the asset's ID for each entry still marked new, which writes the fuel
 * fields through the faster.AssetFuelInsert stored procedure. Validation keeps FuelCapacity
 * between 0 and 9999.99, and the identity combines AssetID with FuelID.
 */
using System;
using System.Security;
using System.Data;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class AssetFuelFromTemplate : BusinessBase<AssetFuelFromTemplate>
    {
        #region Property Definitions

        /// <summary>
        /// Each property is registered once for the type; the second string is the friendly name
        /// CSLA uses in broken-rule messages, such as "Fuel Description".
        /// </summary>
        private static readonly PropertyInfo<string> FuelDescProperty =
            RegisterProperty<string>(typeof(AssetFuelFromTemplate), new PropertyInfo<string>( "FuelDesc", "Fuel Description"));

        public string FuelDesc
        {
            get { return GetProperty<string>(FuelDescProperty); }
            set { SetProperty<string>(FuelDescProperty, value); }
        }

        private static readonly PropertyInfo<string> UnitMeasureProperty =
            RegisterProperty<string>(typeof(AssetFuelFromTemplate), new PropertyInfo<string>( "UnitMeasure", "Unit Measure"));

        public string UnitMeasure
        {
            get { return GetProperty<string>(UnitMeasureProperty); }
            set { SetProperty<string>(UnitMeasureProperty, value); }
        }

        /// <summary>
        /// AssetID is read only in the identity string; Insert sends the ID its caller passes
        /// instead.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty =
            RegisterProperty<int>(typeof(AssetFuelFromTemplate), new PropertyInfo<int>( "AssetID", "Asset ID"));

        public int AssetID
        {
            get { return GetProperty<int>(AssetIDProperty); }
            set { SetProperty<int>(AssetIDProperty, value); }
        }

        private static readonly PropertyInfo<int> FuelIDProperty =
            RegisterProperty<int>(typeof(AssetFuelFromTemplate), new PropertyInfo<int>( "FuelID", "Fuel ID"));

        public int FuelID
        {
            get { return GetProperty<int>(FuelIDProperty); }
            set { SetProperty<int>(FuelIDProperty, value); }
        }

        private static readonly PropertyInfo<decimal> FuelCapacityProperty =
            RegisterProperty<decimal>(typeof(AssetFuelFromTemplate), new PropertyInfo<decimal>( "FuelCapacity", "Fuel Capacity"));

        public decimal FuelCapacity
        {
            get { return GetProperty<decimal>(FuelCapacityProperty); }
            set { SetProperty<decimal>(FuelCapacityProperty, value); }
        }

        private static readonly PropertyInfo<Nullable<Int32>> FuelUnitIDProperty =
            RegisterProperty<Nullable<Int32>>(typeof(AssetFuelFromTemplate), new PropertyInfo<Nullable<Int32>>( "FuelUnitID", "Fuel Unit ID"));

        public Nullable<Int32> FuelUnitID
        {
            get { return GetProperty<Nullable<Int32>>(FuelUnitIDProperty); }
            set { SetProperty<Nullable<Int32>>(FuelUnitIDProperty, value); }
        }

        private static readonly PropertyInfo<Nullable<Int16>> HistoryQtyReferenceProperty =
            RegisterProperty<Nullable<Int16>>(typeof(AssetFuelFromTemplate), new PropertyInfo<Nullable<Int16>>( "HistoryQtyReference", "History Quantity Reference"));

        public Nullable<Int16> HistoryQtyReference
        {
            get { return GetProperty<Nullable<Int16>>(HistoryQtyReferenceProperty); }
            set { SetProperty<Nullable<Int16>>(HistoryQtyReferenceProperty, value); }
        }

        #endregion

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Both bounds are inclusive: 0 and 9999.99 pass, while -0.01 or 10000 leave the object
            // invalid.
            BusinessRules.AddRule(new MinValue<decimal>(FuelCapacityProperty, 0.0M));
            BusinessRules.AddRule(new MaxValue<decimal>(FuelCapacityProperty, 9999.99M));
        }

        #region Root Factory Methods

        private AssetFuelFromTemplate()
        { /* require use of factory methods */ }

        /// <summary>
        /// Marking the entry as a child means its parent saves it, and marking it old sets IsNew to
        /// false, so the list's Insert skips it.
        /// </summary>
        internal AssetFuelFromTemplate(NullableDataReader rdr)
        {
            MarkAsChild();
            MarkOld();
        }

        #endregion

        /// <summary>
        /// Identity is "AssetID:FuelID", so asset 12 with fuel 3 gives "12:3", and a fresh entry
        /// with default values gives "0:0".
        /// </summary>
        protected override object GetIdValue()
        {
            return ( string.Format("{0}:{1}", 
                    ReadProperty<int>(AssetIDProperty).ToString(), 
                    ReadProperty<int>(FuelIDProperty).ToString()));
        }

        #region Authorization Rules

        /// <summary>
        /// Each of these four methods returns true, so the SecurityException checks in the
        /// factories below do not throw as written.
        /// </summary>
        public static bool CanAddObject()
        {
            return (true);
        }

        public static bool CanGetObject()
        {
            return (true);
        }

        public static bool CanDeleteObject()
        {
            return (true);
        }

        public static bool CanEditObject()
        {
            return (true);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// DataPortal.Create runs DataPortal_Create and does not mark the result as a child, while
        /// NewChildAssetFuel uses CreateChild and Child_Create.
        /// </summary>
        public static AssetFuelFromTemplate NewAssetFuel()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetFuelFromTemplate"));

            return DataPortal.Create<AssetFuelFromTemplate>();
        }

        public static AssetFuelFromTemplate NewChildAssetFuel()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetFuelFromTemplate"));

            return DataPortal.CreateChild<AssetFuelFromTemplate>();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// RunLocal keeps creation on the client, and no database is touched here.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        [RunLocal]
        protected override void Child_Create()
        {
            CheckObjectRules();
        }

        /// <summary>
        /// Writes this entry under the asset ID the caller passes; FuelDesc, UnitMeasure and
        /// AssetID are not sent. The using blocks dispose the command and the connection manager
        /// even if the call throws.
        /// </summary>
        internal void Insert(int assetFromTemplateID)
        {
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = 
                    connMgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetFuelInsert"))
            {
                cmd.Parameters.Add(connMgr.CreateParameter("@p_AssetID", assetFromTemplateID));
                cmd.Parameters.Add(connMgr.CreateParameter("@p_FuelID", ReadProperty<int>(FuelIDProperty)));
                cmd.Parameters.Add(connMgr.CreateParameter("@p_FuelCapacity", ReadProperty<decimal>(FuelCapacityProperty)));
                cmd.Parameters.Add(connMgr.CreateParameter("@p_FuelUnitID", ReadProperty<Nullable<Int32>>(FuelUnitIDProperty)));
                cmd.Parameters.Add(connMgr.CreateParameter("@p_HistoryQtyReference", ReadProperty<Nullable<Int16>>(HistoryQtyReferenceProperty)));

                // The affected-row count goes to Function.CheckRowsAffected, together with the
                // AssetFuelNew message and this object.
                Function.CheckRowsAffected(
                    cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetFuelNew, this);
            }
        }

        #endregion
    }
}
