/*
 * Holds one tire entry for an asset built from a template and writes it to the database. Callers
 * get instances from NewAssetTire or NewChildAssetTire, fill in tire, position, pressure, serial
 * number and tread depth through the setters, and the owning list later calls Insert with the ID
 * of the new asset. Insert runs the faster.AssetTireInsert stored procedure and loads the
 * generated key into AssetTireID, which is also the value GetIdValue returns. Length and range
 * limits on the fields come from the CSLA rules registered in AddBusinessRules.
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
    public class AssetTireFromTemplate : BusinessBase<AssetTireFromTemplate>
    {
        #region Business Properties

        //Registered Properties
        private static readonly PropertyInfo<int> AssetTireIDProperty = RegisterProperty<int>(typeof(AssetTireFromTemplate), new PropertyInfo<int>("AssetTireID", "Asset Tire ID"));
        /// <summary>
        /// Gets the Asset Tyre ID value.
        /// </summary>
        public int AssetTireID
        {
            // There is no setter, so this stays 0 for a new tire until Insert loads the key
            // returned by the stored procedure.
            get { return GetProperty<int>(AssetTireIDProperty); }
        }

        /// <summary>
        /// Insert does not read AssetID; the asset ID sent to the database is the argument passed
        /// to Insert.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetTireFromTemplate), new PropertyInfo<int>("AssetID", "Asset ID"));
        /// <summary>
        /// Gets and sets the Asset ID value.
        /// </summary>
        public int AssetID
        {
            get { return GetProperty<int>(AssetIDProperty); }
            set { SetProperty<int>(AssetIDProperty, value); }
        }

        /// <summary>
        /// The MinValue rule in AddBusinessRules requires at least 1, so the default 0 breaks that
        /// rule once it is checked.
        /// </summary>
        private static readonly PropertyInfo<int> TireIDProperty = RegisterProperty<int>(typeof(AssetTireFromTemplate), new PropertyInfo<int>("TireID", "Tire ID"));
        /// <summary>
        /// Gets and sets the Tire id value.
        /// </summary>
        public int TireID
        {
            get { return GetProperty<int>(TireIDProperty); }
            set { SetProperty<int>(TireIDProperty, value); }
        }


        private static readonly PropertyInfo<int?> TirePositionIDProperty = RegisterProperty<int?>(typeof(AssetTireFromTemplate), new PropertyInfo<int?>("TirePositionID", "Tire Position ID"));
        /// <summary>
        /// Gets the Tire Position ID value.
        /// </summary>
        public int? TirePositionID
        {
            get { return GetProperty<int?>(TirePositionIDProperty); }
            set { SetProperty<int?>(TirePositionIDProperty, value); }
        }

        /// <summary>
        /// Only an upper limit of 999 is registered for AirPressure.
        /// </summary>
        private static readonly PropertyInfo<int> AirPressureProperty = RegisterProperty<int>(typeof(AssetTireFromTemplate), new PropertyInfo<int>("AirPressure", "Air Pressure"));
        /// <summary>
        /// Gets the Air Pressure value.
        /// </summary>
        public int AirPressure
        {
            get { return GetProperty<int>(AirPressureProperty); }
            set { SetProperty<int>(AirPressureProperty, value); }
        }

        private static readonly PropertyInfo<int?> AirPressureUnitIDProperty = RegisterProperty<int?>(typeof(AssetTireFromTemplate), new PropertyInfo<int?>("AirPressureUnitID", "Air Pressure Unit ID"));
        /// <summary>
        /// Gets the Air Pressure Unit ID value.
        /// </summary>
        public int? AirPressureUnitID
        {
            get { return GetProperty<int?>(AirPressureUnitIDProperty); }
            set { SetProperty<int?>(AirPressureUnitIDProperty, value); }
        }

        /// <summary>
        /// Limited to 25 characters by the MaxLength rule.
        /// </summary>
        private static readonly PropertyInfo<string> TireSerialNumberProperty = RegisterProperty<string>(typeof(AssetTireFromTemplate), new PropertyInfo<string>("TireSerialNumber", "Tire Serial Number"));
        /// <summary>
        /// Gets the Tire Serial Number value.
        /// </summary>
        public string TireSerialNumber
        {
            get { return GetProperty<string>(TireSerialNumberProperty); }
            set { SetProperty<string>(TireSerialNumberProperty, value); }
        }

        /// <summary>
        /// Limited to 999.999 by the MaxValue rule: 12.5 passes, 1000 breaks it.
        /// </summary>
        private static readonly PropertyInfo<decimal> TreadDepthProperty = RegisterProperty<decimal>(typeof(AssetTireFromTemplate), new PropertyInfo<decimal>("TreadDepth", "Tread Depth"));
        /// <summary>
        /// Gets the Tread Depth value.
        /// </summary>
        public decimal TreadDepth
        {
            get { return GetProperty<decimal>(TreadDepthProperty); }
            set { SetProperty<decimal>(TreadDepthProperty, value); }
        }

        /// <summary>
        /// TirePosition, UnitMeasure and Tire are held on the object only; Insert sends none of
        /// them to the database.
        /// </summary>
        private static readonly PropertyInfo<string> TirePositionProperty = RegisterProperty<string>(typeof(AssetTireFromTemplate), new PropertyInfo<string>("TirePosition", "Tire Position"));
        /// <summary>
        /// Gets and sets the Tire Position value.
        /// </summary>
        public string TirePosition
        {
            get { return GetProperty<string>(TirePositionProperty); }
            set { SetProperty<string>(TirePositionProperty, value); }
        }

        private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(typeof(AssetTireFromTemplate), new PropertyInfo<string>("UnitMeasure", "Unit Measure"));
        /// <summary>
        /// Gets and sets the Unit Measure value.
        /// </summary>
        public string UnitMeasure
        {
            get { return GetProperty<string>(UnitMeasureProperty); }
            set { SetProperty<string>(UnitMeasureProperty, value); }
        }

        private static readonly PropertyInfo<string> TireProperty = RegisterProperty<string>(typeof(AssetTireFromTemplate), new PropertyInfo<string>("Tire", "Tire"));
        /// <summary>
        /// Gets and sets the Tire value.
        /// </summary>
        public string Tire
        {
            get { return GetProperty<string>(TireProperty); }
            set { SetProperty<string>(TireProperty, value); }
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
            
            // Each rule is tied to one property, so it is checked when that property is set
            // through SetProperty.
            BusinessRules.AddRule(new MinValue<int>(TireIDProperty, 1));
            BusinessRules.AddRule(new MaxValue<int>(AirPressureProperty, 999));
            BusinessRules.AddRule(new MaxLength(TireSerialNumberProperty, 25));
            BusinessRules.AddRule(new MaxValue<decimal>(TreadDepthProperty, 999.999M));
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
        /// Creates a new AssetTire object.
        /// </summary>
        public static AssetTireFromTemplate NewAssetTire()
        {
            // Refusal would throw a SecurityException built from the ObjectAddNotAllowed message
            // and the class name.
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTireFromTemplate"));
            }
            // DataPortal.Create runs DataPortal_Create and returns a root object; items meant for
            // a list come from NewChildAssetTire instead.
            AssetTireFromTemplate returnValue = DataPortal.Create<AssetTireFromTemplate>();
            return returnValue;
        }
        public static AssetTireFromTemplate NewChildAssetTire()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTireFromTemplate"));
            }
            // CreateChild runs Child_Create and marks the result as a child, which is the path
            // AssetTireListFromTemplate.AddTire uses.
            AssetTireFromTemplate returnValue = DataPortal.CreateChild<AssetTireFromTemplate>();
            return returnValue;
        }
        #endregion

        #region Data Access

        /// <summary>
        /// RunLocal keeps creation on the calling machine, since nothing is read from the database
        /// when a blank tire is made.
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
        /// Inserts a new AssetTire record
        /// </summary>
        internal void Insert(int assetFromTemplateID)
        {
            // The two using blocks dispose the command and the connection even when the insert
            // throws.
            using (ZennotiaConnectionManager lConnection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = lConnection.CreateCommand(
                    System.Data.CommandType.StoredProcedure, "faster.AssetTireInsert"))
                {
                    // Output parameter that receives the key generated by the procedure.
                    cmd.Parameters.Add(lConnection.CreateOutParameter("@p_AssetTireID", System.Data.DbType.Int32));
                    // ReadProperty reads the field without the authorization check that
                    // GetProperty applies.
                    cmd.Parameters.Add(lConnection.CreateParameter("@p_TirePositionID", ReadProperty<int?>(TirePositionIDProperty)));
                    // The owning list passes the same assetFromTemplateID to every tire it
                    // inserts.
                    cmd.Parameters.Add(lConnection.CreateParameter("@p_AssetID", assetFromTemplateID));
                    cmd.Parameters.Add(lConnection.CreateParameter("@p_AirPressure", ReadProperty<int>(AirPressureProperty)));
                    cmd.Parameters.Add(lConnection.CreateParameter("@p_AirPressureUnitID", ReadProperty<int?>(AirPressureUnitIDProperty)));
                    cmd.Parameters.Add(lConnection.CreateParameter("@p_TireID", ReadProperty<int>(TireIDProperty)));
                    cmd.Parameters.Add(lConnection.CreateParameter("@p_TireSerialNumber", ReadProperty<string>(TireSerialNumberProperty)));
                    cmd.Parameters.Add(lConnection.CreateParameter("@p_TreadDepth", ReadProperty<decimal>(TreadDepthProperty)));

                    // The affected-row count goes to Function.CheckRowsAffected together with the
                    // AssetTireNew message and this object before the output key is read.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true
                        , ExceptionResources.AssetTireNew, this);
                    // The cast unboxes the output value, so a NULL key raises InvalidCastException
                    // and AssetTireID keeps 0; LoadProperty stores the key without running rules.
                    LoadProperty<int>(AssetTireIDProperty, (int)cmd.Parameters["@p_AssetTireID"].Value);
                }
            }
        }
        #endregion

        #region Private Constructors
        /// <summary>
        /// Creates a new instance of the class.
        /// </summary>
        private AssetTireFromTemplate()
        { /* Require use of factory methods */ }

        /// <summary>
        /// Marks the object as an existing child, so IsNew is false and the list's Insert passes
        /// over it; no column of the reader is loaded.
        /// </summary>
        internal AssetTireFromTemplate(NullableDataReader rdr)
        {
            MarkAsChild();
            this.MarkOld();
        }
        #endregion

        #region Business Methods

        protected override object GetIdValue()
        {
            // Identity is the database key, which is 0 for every tire not yet inserted.
            return (ReadProperty<int>(AssetTireIDProperty));
        }

       #endregion
    }
}
