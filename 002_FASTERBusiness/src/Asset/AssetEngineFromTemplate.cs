/*
 * Holds one engine record of an asset being created from a template as an editable CSLA child
 * object, with validation rules on its engine ID, serial number and oil capacity. New instances
 * come from the two factory methods, which check object rules as soon as the object is created.
 * The reader constructor instead marks the object as an existing child. A parent list later calls
 * Insert with the new asset's ID; Insert sends the field values to a stored procedure and loads
 * the generated engine ID back into the read-only AssetEngineID.
 */
using System;
using Csla;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Serializable lets the CSLA data portal copy the object between client and server.
    /// </summary>
    [Serializable]
    public class AssetEngineFromTemplate : BusinessBase<AssetEngineFromTemplate>
    {
        #region Business Properties & Methods

        //declare members
        private static readonly PropertyInfo<int>     AssetEngineIDProperty        = RegisterProperty<Int32>(typeof(AssetEngineFromTemplate), new PropertyInfo<Int32>("AssetEngineID", "Asset Engine ID"));
        private static readonly PropertyInfo<int>     AssetIDProperty              = RegisterProperty<Int32>(typeof(AssetEngineFromTemplate), new PropertyInfo<Int32>("AssetID", "Asset ID"));
        /// <summary>
        /// EngineLocationID, OilID and OilUnitID are nullable so they can be left unset, unlike
        /// EngineID and OilCapacity, which default to 0.
        /// </summary>
        private static readonly PropertyInfo<int?>    EngineLocationIDProperty     = RegisterProperty<Int32?>(typeof(AssetEngineFromTemplate), new PropertyInfo<Int32?>("EngineLocationID", "Engine Location ID"));
        private static readonly PropertyInfo<int>     EngineIDProperty             = RegisterProperty<Int32>(typeof(AssetEngineFromTemplate), new PropertyInfo<Int32>("EngineID", "Engine ID"));
        private static readonly PropertyInfo<string>  EngineSerialNumberProperty   = RegisterProperty<string>(typeof(AssetEngineFromTemplate), new PropertyInfo<string>("EngineSerialNumber", "Engine Serial Number"));
        private static readonly PropertyInfo<decimal> OilCapacityProperty          = RegisterProperty<Decimal>(typeof(AssetEngineFromTemplate), new PropertyInfo<Decimal>("OilCapacity", "Oil Capacity"));
        private static readonly PropertyInfo<int?>    OilIDProperty                = RegisterProperty<Int32?>(typeof(AssetEngineFromTemplate), new PropertyInfo<Int32?>("OilID", "Oil ID"));
        private static readonly PropertyInfo<int?>    OilUnitIDProperty            = RegisterProperty<Int32?>(typeof(AssetEngineFromTemplate), new PropertyInfo<Int32?>("OilUnitID", "Oil Unit ID"));

        /// <summary>
        /// There is no public setter: the value is 0 until Insert loads the database-generated ID
        /// through LoadProperty, and GetIdValue reports it as the object's identity.
        /// </summary>
        public int AssetEngineID {
            get { return GetProperty(AssetEngineIDProperty); }
        }

        public int AssetID {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        public int? EngineLocationID {
            get { return GetProperty(EngineLocationIDProperty); }
            set { SetProperty(EngineLocationIDProperty, value); }
        }

        public int EngineID {
            get { return GetProperty(EngineIDProperty); }
            set { SetProperty(EngineIDProperty, value); }
        }

        public string EngineSerialNumber {
            get { return GetProperty(EngineSerialNumberProperty); }
            set { SetProperty(EngineSerialNumberProperty, value); }
        }

        public decimal OilCapacity {
            get { return GetProperty(OilCapacityProperty); }
            set { SetProperty(OilCapacityProperty, value); }
        }

        public int? OilID {
            get { return GetProperty(OilIDProperty); }
            set { SetProperty(OilIDProperty, value); }
        }

        public int? OilUnitID {
            get { return GetProperty(OilUnitIDProperty); }
            set { SetProperty(OilUnitIDProperty, value); }
        }
        
        /// <summary>
        /// Engine, EngineLocation, Oil and UnitMeasure are plain text values; Insert does not send
        /// them, only the ID fields and the serial number and capacity.
        /// </summary>
        private static readonly PropertyInfo<string> EngineProperty = RegisterProperty<string>(typeof(AssetEngineFromTemplate), new PropertyInfo<string>("Engine", "Engine"));

        public string Engine {
            get { return GetProperty(EngineProperty); }
            set { SetProperty(EngineProperty, value); }
        }

        private static readonly PropertyInfo<string> EngineLocationProperty = RegisterProperty<string>(typeof(AssetEngineFromTemplate), new PropertyInfo<string>("EngineLocation", "Engine Location"));

        public string EngineLocation {
            get { return GetProperty(EngineLocationProperty); }
            set { SetProperty(EngineLocationProperty, value); }
        }

        private static readonly PropertyInfo<string> OilProperty = RegisterProperty<string>(typeof(AssetEngineFromTemplate), new PropertyInfo<string>("Oil", "Oil"));

        public string Oil {
            get { return GetProperty(OilProperty); }
            set { SetProperty(OilProperty, value); }
        }
        
        private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(typeof(AssetEngineFromTemplate), new PropertyInfo<string>("UnitMeasure", "Unit Measure"));

        public string UnitMeasure {
            get { return GetProperty(UnitMeasureProperty); }
            set { SetProperty(UnitMeasureProperty, value); }
        }

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // A new engine starts with EngineID 0, which breaks this rule, so the object stays
            // invalid until an engine ID of 1 or more is set.
            BusinessRules.AddRule(new MinValue<int>(EngineIDProperty, 1));
            // A serial number of 25 characters passes; one of 26 characters breaks the rule.
            BusinessRules.AddRule(new MaxLength(EngineSerialNumberProperty, 25));
            // A capacity of 999.99 passes and 1000.00 breaks the rule; no minimum rule is added.
            BusinessRules.AddRule(new MaxValue<decimal>(OilCapacityProperty, 999.99M));
        }

        #endregion //Business Properties & Methods

        #region Factory Methods

        private AssetEngineFromTemplate() { } //require use of factory methods

        /// <summary>
        /// MarkAsChild ties saving to the parent, and MarkOld clears IsNew, so the list's Insert
        /// skips objects built this way.
        /// </summary>
        internal AssetEngineFromTemplate(NullableDataReader rdr)
        {
            MarkAsChild();
            MarkOld();
        }

        protected override object GetIdValue()
        {
            // CSLA uses this for identity; every engine reports 0 until Insert has run for it.
            return ReadProperty(AssetEngineIDProperty);
        }

        /// <summary>
        /// All four permission checks return true, so the guards in the two factory methods never
        /// throw.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanDeleteObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// DataPortal.Create runs DataPortal_Create, while NewChildAssetEngine goes through the
        /// child data portal with CreateChild and runs Child_Create instead.
        /// </summary>
        public static AssetEngineFromTemplate NewAssetEngine()
        {
            if(!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetEngineFromTemplate"));
            return DataPortal.Create<AssetEngineFromTemplate>();
        }

        public static AssetEngineFromTemplate NewChildAssetEngine()
        {
            if(!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetEngineFromTemplate"));
            return DataPortal.CreateChild<AssetEngineFromTemplate>();
        }
        #endregion //Factory Methods

        #region Data Access

        /// <summary>
        /// RunLocal keeps creation on the client; nothing is loaded, and checking rules here makes
        /// the EngineID rule show as broken straight away.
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


        #region Server-Side Methods
        /// <summary>
        /// The asset ID is taken from the parameter, not from the AssetID property, so any value
        /// set on AssetID is not sent to the stored procedure.
        /// </summary>
        internal void Insert(int assetFromTemplateID)
        {
            using(ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using(var cmd = cm.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetEngineInsert"))
                {
                    // The database fills this output parameter with the generated engine ID, which
                    // is read after the command runs.
                    cmd.Parameters.Add(cm.CreateOutParameter("@p_AssetEngineID", System.Data.DbType.Int32));
                    cmd.Parameters.Add(cm.CreateParameter("@p_AssetID", assetFromTemplateID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_EngineLocationID", ReadProperty(EngineLocationIDProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_EngineID", ReadProperty(EngineIDProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_EngineSerialNumber", ReadProperty(EngineSerialNumberProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_OilCapacity", ReadProperty(OilCapacityProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_OilID", ReadProperty(OilIDProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_OilUnitID", ReadProperty(OilUnitIDProperty)));
                    // The affected-row count is handed to CheckRowsAffected together with the
                    // AssetEngineNew message and this object before the output value is read.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetEngineNew, this);
                    // Output parameter values exist only after execution, so this step comes last;
                    // LoadProperty sets the ID without a public setter and without running rules.
                    LoadProperty(AssetEngineIDProperty, (int)cmd.Parameters["@p_AssetEngineID"].Value);
                }
            }
        }
        #endregion //Server-Side Methods
        #endregion //Data Access
    }
}
