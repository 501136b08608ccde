/*
 * Holds one transmission entry for an asset built from a template and writes it to the database.
 * Callers get instances from NewAssetTransmission or NewChildAssetTransmission, set the
 * transmission code, fluid, capacity and serial number, and the owning list later calls Insert
 * with the new asset's ID. Insert runs the faster.AssetTransmissionInsert stored procedure and
 * loads the generated key into AssetTransmissionID, the value GetIdValue returns. AddBusinessRules
 * limits the transmission code, fluid capacity and serial number.
 */
using System;
using System.Security;
using Csla;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using System.Data.SqlClient;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Serializable lets the CSLA data portal copy the object between client and server.
    /// </summary>
    [Serializable]
    public class AssetTransmissionFromTemplate : BusinessBase<AssetTransmissionFromTemplate>
    {
        #region Business Properties

        //Registered Properties
        private static readonly PropertyInfo<int> AssetTransmissionIDProperty = RegisterProperty<int>(typeof(AssetTransmissionFromTemplate), new PropertyInfo<int>("AssetTransmissionID", "Asset Transmission ID"));
        /// <summary>
        /// Gets the Asset Transmission ID value.
        /// </summary>
        public int AssetTransmissionID
        {
            // Read-only; stays 0 until Insert loads the key produced by the stored procedure.
            get { return GetProperty<int>(AssetTransmissionIDProperty); }
        }

        /// <summary>
        /// Required and at most 10 characters, so an empty or 11-character code breaks a rule.
        /// </summary>
        private static readonly PropertyInfo<string> TransmissionProperty = RegisterProperty<string>(typeof(AssetTransmissionFromTemplate), new PropertyInfo<string>("Transmission", "Transmission"));
        /// <summary>
        /// Gets and sets the Transmission value.
        /// </summary>
        public string Transmission
        {
            get { return GetProperty<string>(TransmissionProperty); }
            set { SetProperty<string>(TransmissionProperty, value); }
        }

        /// <summary>
        /// Insert does not read AssetID; the asset ID it sends is the argument passed to Insert.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetTransmissionFromTemplate), new PropertyInfo<int>("AssetID", "Asset ID"));
        /// <summary>
        /// Gets and sets the Asset ID value.
        /// </summary>
        public int AssetID
        {
            get { return GetProperty<int>(AssetIDProperty); }
            set { SetProperty<int>(AssetIDProperty, value); }
        }

        /// <summary>
        /// Must lie between 0 and 999.99: 12.5 passes, while -1 and 1000 each break one rule.
        /// </summary>
        private static readonly PropertyInfo<decimal> FluidCapacityProperty = RegisterProperty<decimal>(typeof(AssetTransmissionFromTemplate), new PropertyInfo<decimal>("FluidCapacity", "Fluid Capacity"));
        /// <summary>
        /// Gets the Fluid Capacity value.
        /// </summary>
        public decimal FluidCapacity
        {
            get { return GetProperty<decimal>(FluidCapacityProperty); }
            set { SetProperty<decimal>(FluidCapacityProperty, value); }
        }

        private static readonly PropertyInfo<int?> FluidIDProperty = RegisterProperty<int?>(typeof(AssetTransmissionFromTemplate), new PropertyInfo<int?>("FluidID", "Fluid ID"));
        /// <summary>
        /// Gets the Fluid ID value.
        /// </summary>
        public int? FluidID
        {
            get { return GetProperty<int?>(FluidIDProperty); }
            set { SetProperty<int?>(FluidIDProperty, value); }
        }

        private static readonly PropertyInfo<int?> FluidUnitIDProperty = RegisterProperty<int?>(typeof(AssetTransmissionFromTemplate), new PropertyInfo<int?>("FluidUnitID", "Fluid Unit ID"));
        /// <summary>
        /// Gets the Fluid Unit ID value.
        /// </summary>
        public int? FluidUnitID
        {
            get { return GetProperty<int?>(FluidUnitIDProperty); }
            set { SetProperty<int?>(FluidUnitIDProperty, value); }
        }

        /// <summary>
        /// Limited to 25 characters by the MaxLength rule.
        /// </summary>
        private static readonly PropertyInfo<string> TransmissionSerialNumberProperty = RegisterProperty<string>(typeof(AssetTransmissionFromTemplate), new PropertyInfo<string>("TransmissionSerialNumber", "Transmission Serial Number"));
        /// <summary>
        /// Gets the Transmission Serial Number value.
        /// </summary>
        public string TransmissionSerialNumber
        {
            get { return GetProperty<string>(TransmissionSerialNumberProperty); }
            set { SetProperty<string>(TransmissionSerialNumberProperty, value); }
        }

        /// <summary>
        /// TransmissionDesc, Fluid and UnitMeasure are held on the object only; Insert sends none
        /// of them to the database.
        /// </summary>
        private static readonly PropertyInfo<string> TransmissionDescProperty = RegisterProperty<string>(typeof(AssetTransmissionFromTemplate), new PropertyInfo<string>("TransmissionDesc", "Transmission Description"));
        /// <summary>
        /// Gets and sets the Transmission Description value.
        /// </summary>
        public string TransmissionDesc
        {
            get { return GetProperty<string>(TransmissionDescProperty); }
            set { SetProperty<string>(TransmissionDescProperty, value); }
        }

        private static readonly PropertyInfo<string> FluidProperty = RegisterProperty<string>(typeof(AssetTransmissionFromTemplate), new PropertyInfo<string>("Fluid", "Fluid"));
        /// <summary>
        /// Gets and sets the Fluid value.
        /// </summary>
        public string Fluid
        {
            get { return GetProperty<string>(FluidProperty); }
            set { SetProperty<string>(FluidProperty, value); }
        }

        private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(typeof(AssetTransmissionFromTemplate), new PropertyInfo<string>("UnitMeasure", "Unit Measure"));
        /// <summary>
        /// Gets and sets the Unit Measure value.
        /// </summary>
        public string UnitMeasure
        {
            get { return GetProperty<string>(UnitMeasureProperty); }
            set { SetProperty<string>(UnitMeasureProperty, value); }
        }


        #endregion

        #region Validation Rules

        /// <summary>
        /// Manipulate the BusinessRules collection here
        /// </summary>
        protected override void AddBusinessRules()
        {
            // Calling the base first keeps whatever rules it registers before this class adds its
            // own.
            base.AddBusinessRules();

            // Two rules sit on Transmission; both are checked each time that property is set
            // through SetProperty.
            BusinessRules.AddRule(new Required(TransmissionProperty));
            BusinessRules.AddRule(new MaxLength(TransmissionProperty, 10));
            // MinValue and MaxValue together bound FluidCapacity from both sides.
            BusinessRules.AddRule(new MinValue<decimal>(FluidCapacityProperty, 0));
            BusinessRules.AddRule(new MaxValue<decimal>(FluidCapacityProperty, 999.99M));
            BusinessRules.AddRule(new MaxLength(TransmissionSerialNumberProperty, 25));
        }

        #endregion

        #region Object Authorization

        /// <summary>
        /// Determine if the user can create a new object.
        /// </summary>
        public static bool CanAddObject()
        {
            // All four checks return true, so every factory call passes the permission test.
            return true;
        }

        /// <summary>
        /// Determine if the user can retrieve the object.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determine if the user can delete the object.
        /// </summary>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determine if the user can edit the object.
        /// </summary>
        public static bool CanEditObject()
        {
            return true;
        }


        #endregion

        #region Web Service Factory
        /// <summary>
        /// Creates a new AssetTransmission object.
        /// </summary>
        public static AssetTransmissionFromTemplate NewAssetTransmission()
        {
            // Refusal would throw a SecurityException built from the ObjectAddNotAllowed message
            // and the class name.
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTransmissionFromTemplate"));
            }
            // DataPortal.Create runs DataPortal_Create and returns a root object; list items come
            // from NewChildAssetTransmission.
            AssetTransmissionFromTemplate returnValue = DataPortal.Create<AssetTransmissionFromTemplate>();
            return returnValue;
        }
        public static AssetTransmissionFromTemplate NewChildAssetTransmission()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTransmissionFromTemplate"));
            }
            // CreateChild runs Child_Create and marks the result as a child, the path
            // AssetTransmissionListFromTemplate.AddTransmission uses.
            AssetTransmissionFromTemplate returnValue = DataPortal.CreateChild<AssetTransmissionFromTemplate>();
            return returnValue;
        }
        #endregion

        #region Data Access

        /// <summary>
        /// RunLocal keeps creation on the calling machine, since nothing is read from the database
        /// for a blank transmission.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // create new object

            // check all object rules and property rules
            CheckObjectRules();
        }

        [RunLocal]
        protected override void Child_Create()
        {
            // CheckObjectRules is the only rule call made when a child is created.
            CheckObjectRules();
        }

        /// <summary>
        /// Inserts a new AssetTransmission record
        /// </summary>
        internal void Insert(int assetFromTemplateID)
        {
            // The using blocks dispose the command and the connection even when the insert throws.
            using (ZennotiaConnectionManager lConnection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = lConnection.CreateCommand(
                    System.Data.CommandType.StoredProcedure, "faster.AssetTransmissionInsert"))
                {
                    // Output parameter that receives the key generated by the procedure.
                    cmd.Parameters.Add(lConnection.CreateOutParameter("@p_AssetTransmissionID", System.Data.DbType.Int32));
                    // ReadProperty reads each field without the authorization check that
                    // GetProperty applies.
                    cmd.Parameters.Add(lConnection.CreateParameter("@p_Transmission", ReadProperty<string>(TransmissionProperty)));
                    // The owning list passes the same assetFromTemplateID to every transmission it
                    // inserts.
                    cmd.Parameters.Add(lConnection.CreateParameter("@p_AssetID", assetFromTemplateID));
                    cmd.Parameters.Add(lConnection.CreateParameter("@p_FluidCapacity", ReadProperty<decimal>(FluidCapacityProperty)));
                    cmd.Parameters.Add(lConnection.CreateParameter("@p_FluidID", ReadProperty<int?>(FluidIDProperty)));
                    cmd.Parameters.Add(lConnection.CreateParameter("@p_FluidUnitID", ReadProperty<int?>(FluidUnitIDProperty)));
                    cmd.Parameters.Add(lConnection.CreateParameter("@p_TransmissionSerialNumber", ReadProperty<string>(TransmissionSerialNumberProperty)));

                    // The affected-row count goes to Function.CheckRowsAffected with the
                    // AssetTransmissionNew message and this object before the output key is read.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true
                        , ExceptionResources.AssetTransmissionNew, this);
                    // The cast unboxes the output value, so a NULL key raises InvalidCastException
                    // and the ID stays 0; LoadProperty stores it without running rules.
                    LoadProperty<int>(AssetTransmissionIDProperty, (int)cmd.Parameters["@p_AssetTransmissionID"].Value);
            }
        }
        }
        #endregion

        #region Private Constructors
        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        private AssetTransmissionFromTemplate()
        { /* Require use of factory methods */ }

        /// <summary>
        /// Marks the object as an existing child, so IsNew is false and the list's Insert passes
        /// over it; the reader's columns are not loaded.
        /// </summary>
        internal AssetTransmissionFromTemplate(NullableDataReader rdr)
        {
            MarkAsChild();
            this.MarkOld();
        }
        #endregion

        #region Business Methods

        protected override object GetIdValue()
        {
            // Identity is the database key, which is 0 for every transmission not yet inserted.
            return (ReadProperty<int>(AssetTransmissionIDProperty));
        }

        #endregion
    }
}
