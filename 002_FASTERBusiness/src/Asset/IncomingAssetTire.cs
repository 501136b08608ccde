using System;

using Csla;
using Csla.Data;
using Csla.Rules;
using Csla.Security;
using Csla.Rules.CommonRules;

using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Tire fitted to an incoming asset. It is kept in IncomingAssetTireList and written to the
    /// database only by Insert.
    /// </summary>
    [Serializable()]
    public class IncomingAssetTire : BusinessBase<IncomingAssetTire>
    {
        #region Business Methods

        private static readonly PropertyInfo<int> AssetTireIDProperty = RegisterProperty<int>(typeof(IncomingAssetTire), new PropertyInfo<int>("AssetTireID", "Asset Tire ID"));
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(IncomingAssetTire), new PropertyInfo<int>("AssetID", "Asset ID"));
        private static readonly PropertyInfo<int> TireIDProperty = RegisterProperty<int>(typeof(IncomingAssetTire), new PropertyInfo<int>("TireID", "Tire ID"));
        private static readonly PropertyInfo<int?> TirePositionIDProperty = RegisterProperty<int?>(typeof(IncomingAssetTire), new PropertyInfo<int?>("TirePositionID", "Tire Position ID"));
        private static readonly PropertyInfo<int> AirPressureProperty = RegisterProperty<int>(typeof(IncomingAssetTire), new PropertyInfo<int>("AirPressure", "Air Pressure"));
        private static readonly PropertyInfo<int?> AirPressureUnitIDProperty = RegisterProperty<int?>(typeof(IncomingAssetTire), new PropertyInfo<int?>("AirPressureUnitID", "Air Pressure Unit ID"));
        private static readonly PropertyInfo<string> TireSerialNumberProperty = RegisterProperty<string>(typeof(IncomingAssetTire), new PropertyInfo<string>("TireSerialNumber", "Tire Serial Number"));
        private static readonly PropertyInfo<decimal> TreadDepthProperty = RegisterProperty<decimal>(typeof(IncomingAssetTire), new PropertyInfo<decimal>("TreadDepth", "Tread Depth"));
        private static readonly PropertyInfo<string> TirePositionProperty = RegisterProperty<string>(typeof(IncomingAssetTire), new PropertyInfo<string>("TirePosition", "Tire Position"));
        private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(typeof(IncomingAssetTire), new PropertyInfo<string>("UnitMeasure", "Unit Measure"));
        private static readonly PropertyInfo<string> TireProperty = RegisterProperty<string>(typeof(IncomingAssetTire), new PropertyInfo<string>("Tire", "Tire"));

        /// <summary>
        /// Gets the Asset Tire ID.
        /// </summary>
        public int AssetTireID
        {
            // Read-only; the value is set only from the output parameter after a successful
            // insert.
            get { return GetProperty(AssetTireIDProperty); }
        }

        /// <summary>
        /// Gets or sets the Asset ID.
        /// </summary>
        public int AssetID
        {
            get
            {
                return GetProperty(AssetIDProperty);
            }

            set
            {
                SetProperty(AssetIDProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Tire ID.
        /// </summary>
        public int TireID
        {
            get
            {
                return GetProperty(TireIDProperty);
            }

            set
            {
                SetProperty(TireIDProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Tire Position ID.
        /// </summary>
        public int? TirePositionID
        {
            get
            {
                return GetProperty(TirePositionIDProperty);
            }

            set
            {
                SetProperty(TirePositionIDProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Air Pressure.
        /// </summary>
        public int AirPressure
        {
            get
            {
                return GetProperty(AirPressureProperty);
            }

            set
            {
                SetProperty(AirPressureProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Air Pressure Unit ID.
        /// </summary>
        public int? AirPressureUnitID
        {
            get
            {
                return GetProperty(AirPressureUnitIDProperty);
            }

            set
            {
                SetProperty(AirPressureUnitIDProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Tire Serial Number.
        /// </summary>
        public string TireSerialNumber
        {
            get
            {
                return GetProperty(TireSerialNumberProperty);
            }

            set
            {
                SetProperty(TireSerialNumberProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Tread Depth.
        /// </summary>
        public Decimal TreadDepth
        {
            get
            {
                return GetProperty(TreadDepthProperty);
            }

            set
            {
                SetProperty(TreadDepthProperty, value);
            }
        }

        public string TirePosition
        {
            get
            {
                return GetProperty(TirePositionProperty);
            }

            set
            {
                SetProperty(TirePositionProperty, value);
            }
        }

        public string UnitMeasure
        {
            get
            {
                return GetProperty(UnitMeasureProperty);
            }

            set
            {
                SetProperty(UnitMeasureProperty, value);
            }
        }

        public string Tire
        {
            get
            {
                return GetProperty(TireProperty);
            }

            set
            {
                SetProperty(TireProperty, value);
            }
        }

        #endregion

        #region Validation Rules

        /// <summary>
        /// These rules run when the object is created and again whenever the matching property is
        /// set.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // A tire ID of 0 is the default for a new object, so a tire has to be picked before
            // the object is valid.
            BusinessRules.AddRule(
                new MinValue<Int32>(TireIDProperty, 1));

            // Only the upper bound is checked, so a negative pressure passes.
            BusinessRules.AddRule(
                new MaxValue<Int32>(AirPressureProperty, 999));

            // The 25-character limit is checked here, before the insert, and not by the database.
            BusinessRules.AddRule(
                new MaxLength(TireSerialNumberProperty, 25));

            // Limits depth to three decimals below 1000; 999.999 passes and 1000.000 fails.
            BusinessRules.AddRule(
                new MaxValue<Decimal>(TreadDepthProperty, 999.999m));
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Determines whether the specified business type can add object.
        /// </summary>
        /// <returns><c>true</c> if this user can add a IncomingAssetTire, <c>false</c> otherwise.</returns>
        public static bool CanAddObject()
        {
            // Always true, so the security checks in the factory methods never throw.
            return true;
        }

        /// <summary>
        /// Determines whether this user can get an object.
        /// </summary>
        /// <returns><c>true</c> if this user can get a IncomingAssetTire, <c>false</c> otherwise.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this user can delete an object.
        /// </summary>
        /// <returns><c>true</c> if this user can delete a IncomingAssetTire, <c>false</c> otherwise.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this user can edit an object.
        /// </summary>
        /// <returns><c>true</c> if this user can edit a IncomingAssetTire, <c>false</c> otherwise.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Creates the new asset tire.
        /// </summary>
        /// <returns>IncomingAssetTire.</returns>
        /// <exception cref="System.Security.SecurityException">
        /// The user cannot create a " + typeof(IncomingAssetTire).Name
        /// </exception>
        public static IncomingAssetTire NewAssetTire()
        {

            // Kept so that a stricter CanAddObject takes effect in the factory methods without
            // further edits.
            if (!CanAddObject())
                throw new System.Security.SecurityException(String.Format(
                    ExceptionResources.ObjectAddNotAllowed, "IncomingAssetTire"));

            // Creates a root object; use NewChildAssetTire when the tire goes into a list saved
            // with its parent.
            return Csla.DataPortal.Create<IncomingAssetTire>();
        }

        /// <summary>
        /// Creates the new child asset tire.
        /// </summary>
        /// <returns>IncomingAssetTire.</returns>
        /// <exception cref="System.Security.SecurityException">
        /// The user cannot create a " + typeof(IncomingAssetTire).Name
        /// </exception>
        public static IncomingAssetTire NewChildAssetTire()
        {

            if (!CanAddObject())
                throw new System.Security.SecurityException(String.Format(
                    ExceptionResources.ObjectAddNotAllowed, "IncomingAssetTire"));

            return Csla.DataPortal.CreateChild<IncomingAssetTire>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IncomingAssetTire"/> class.
        /// </summary>
        private IncomingAssetTire()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="IncomingAssetTire"/> class.
        /// </summary>
        /// <param name="rdr">The RDR.</param>
        internal IncomingAssetTire(NullableDataReader rdr)
        {
            // No fields are read from the reader; the object is only marked as a stored child.
            MarkAsChild();
            MarkOld();
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Gets the id value.
        /// </summary>
        /// <returns>System.Object.</returns>
        protected override object GetIdValue()
        {
            // The ID is 0 on every new object until it is inserted, so unsaved tires all share
            // that ID.
            return this.ReadProperty(AssetTireIDProperty);
        }

        /// <summary>
        /// Creates this instance.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Runs the rules straight away so a new object shows as invalid (TireID 0) before any
            // edit.
            CheckObjectRules();
        }

        /// <summary>
        /// Children the create.
        /// </summary>
        [RunLocal]
        protected override void Child_Create()
        {
            CheckObjectRules();
        }

        /// <summary>
        /// Inserts the specified incoming asset ID.
        /// </summary>
        /// <param name="incomingAssetID">The incoming asset ID.</param>
        internal void Insert(int incomingAssetID)
        {
            // Opens a connection for each call; inserting a list of tires opens one connection per
            // tire.
            using (var ctx = Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = ctx.CreateCommand(
                    System.Data.CommandType.StoredProcedure, "faster.AssetTireInsert"))
                {
                    command.Parameters.Add(ctx.CreateOutParameter("@p_AssetTireID", System.Data.DbType.Int32));
                    // The nullable position and unit IDs go to the procedure as they are, null
                    // included.
                    command.Parameters.Add(ctx.CreateParameter("@p_TirePositionID", this.ReadProperty(TirePositionIDProperty)));
                    command.Parameters.Add(ctx.CreateParameter("@p_AssetID", incomingAssetID));
                    command.Parameters.Add(ctx.CreateParameter("@p_AirPressure", this.ReadProperty(AirPressureProperty)));
                    command.Parameters.Add(ctx.CreateParameter("@p_AirPressureUnitID", this.ReadProperty(AirPressureUnitIDProperty)));
                    command.Parameters.Add(ctx.CreateParameter("@p_TireID", this.ReadProperty(TireIDProperty)));
                    command.Parameters.Add(ctx.CreateParameter("@p_TireSerialNumber", this.ReadProperty(TireSerialNumberProperty)));
                    command.Parameters.Add(ctx.CreateParameter("@p_TreadDepth", this.ReadProperty(TreadDepthProperty)));

                    // Throws when the procedure reports no affected rows, so no ID is read after a
                    // failed insert.
                    Function.CheckRowsAffected(
                       command.ExecuteNonQuery(true), true, ExceptionResources.AssetTireNew, this);

                    // The output parameter holds the key the database gave the new row; the cast
                    // to int throws if the value came back null.
                    this.LoadProperty(AssetTireIDProperty, (int)command.Parameters["@p_AssetTireID"].Value);
                    MarkOld();
                }
            }
        }

        #endregion //Data Access        
    }
}
