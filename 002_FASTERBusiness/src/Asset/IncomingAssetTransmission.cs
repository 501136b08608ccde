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
    /// Transmission of an incoming asset. It is kept in IncomingAssetTransmissionList and written
    /// to the database only by Insert.
    /// </summary>
    [Serializable()]
    public class IncomingAssetTransmission : BusinessBase<IncomingAssetTransmission>
    {
        #region Business Methods

        private static readonly PropertyInfo<int> AssetTransmissionIDProperty = RegisterProperty<int>(typeof(IncomingAssetTransmission), new PropertyInfo<int>("AssetTransmissionID", "Asset Transmission ID"));
        private static readonly PropertyInfo<string> TransmissionProperty = RegisterProperty<string>(typeof(IncomingAssetTransmission), new PropertyInfo<string>("Transmission", "Transmission"));
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(IncomingAssetTransmission), new PropertyInfo<int>("AssetID", "Asset ID"));
        private static readonly PropertyInfo<decimal> FluidCapacityProperty = RegisterProperty<decimal>(typeof(IncomingAssetTransmission), new PropertyInfo<decimal>("FluidCapacity", "Fluid Capacity"));
        private static readonly PropertyInfo<int?> FluidIDProperty = RegisterProperty<int?>(typeof(IncomingAssetTransmission), new PropertyInfo<int?>("FluidID", "Fluid ID"));
        private static readonly PropertyInfo<int?> FluidUnitIDProperty = RegisterProperty<int?>(typeof(IncomingAssetTransmission), new PropertyInfo<int?>("FluidUnitID", "Fluid Unit ID"));
        private static readonly PropertyInfo<string> TransmissionSerialNumberProperty = RegisterProperty<string>(typeof(IncomingAssetTransmission), new PropertyInfo<string>("TransmissionSerialNumber", "Transmission Serial Number"));
        private static readonly PropertyInfo<string> TransmissionDescProperty = RegisterProperty<string>(typeof(IncomingAssetTransmission), new PropertyInfo<string>("TransmissionDesc", "Transmission Description"));
        private static readonly PropertyInfo<string> FluidProperty = RegisterProperty<string>(typeof(IncomingAssetTransmission), new PropertyInfo<string>("Fluid", "Fluid"));
        private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(typeof(IncomingAssetTransmission), new PropertyInfo<string>("UnitMeasure", "Unit Measure"));

        /// <summary>
        /// Gets the Asset Transmission ID.
        /// </summary>
        public int AssetTransmissionID
        {
            // Read-only; the value is set only from the output parameter after a successful
            // insert.
            get { return GetProperty(AssetTransmissionIDProperty); }
        }

        /// <summary>
        /// Gets or sets the Transmission.
        /// </summary>
        public string Transmission
        {
            get
            {
                return GetProperty(TransmissionProperty);
            }

            set
            {
                SetProperty(TransmissionProperty, value);
            }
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
        /// Gets or sets the Fluid Capacity.
        /// </summary>
        public Decimal FluidCapacity
        {
            get
            {
                return GetProperty(FluidCapacityProperty);
            }

            set
            {
                SetProperty(FluidCapacityProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Fluid ID.
        /// </summary>
        public int? FluidID
        {
            get
            {
                return GetProperty(FluidIDProperty);
            }

            set
            {
                SetProperty(FluidIDProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Fluid Unit ID.
        /// </summary>
        public int? FluidUnitID
        {
            get
            {
                return GetProperty(FluidUnitIDProperty);
            }

            set
            {
                SetProperty(FluidUnitIDProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the Transmission Serial Number.
        /// </summary>
        public string TransmissionSerialNumber
        {
            get
            {
                return GetProperty(TransmissionSerialNumberProperty);
            }

            set
            {
                SetProperty(TransmissionSerialNumberProperty, value);
            }
        }

        public string TransmissionDesc
        {
            get
            {
                return GetProperty(TransmissionDescProperty);
            }

            set
            {
                SetProperty(TransmissionDescProperty, value);
            }
        }

        public string Fluid
        {
            get
            {
                return GetProperty(FluidProperty);
            }

            set
            {
                SetProperty(FluidProperty, value);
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

        #endregion

        #region Validation Rules

        /// <summary>
        /// These rules run when the object is created and again whenever the matching property is
        /// set.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Required fails on null or empty text, so a new transmission is invalid until a value
            // is entered.
            BusinessRules.AddRule(
                new Required(TransmissionProperty));

            // Holds at most 10 characters; longer text fails validation before any insert.
            BusinessRules.AddRule(
                new MaxLength(TransmissionProperty, 10));

            // Capacity runs from 0 to 999.99 inclusive; a negative value fails.
            BusinessRules.AddRule(
                new MinValue<Decimal>(FluidCapacityProperty, 0.0m));

            BusinessRules.AddRule(
                new MaxValue<Decimal>(FluidCapacityProperty, 999.99m));

            // The 25-character limit is checked here, before the insert, and not by the database.
            BusinessRules.AddRule(
                new MaxLength(TransmissionSerialNumberProperty, 25));
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Determines whether the specified business type can add object.
        /// </summary>
        /// <returns><c>true</c> if this user can add a IncomingAssetTransmission, <c>false</c> otherwise.</returns>
        public static bool CanAddObject()
        {
            // Always true, so the security checks in the factory methods never throw.
            return true;
        }

        /// <summary>
        /// Determines whether this user can get an object.
        /// </summary>
        /// <returns><c>true</c> if this user can get a IncomingAssetTransmission, <c>false</c> otherwise.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this user can delete an object.
        /// </summary>
        /// <returns><c>true</c> if this user can delete a IncomingAssetTransmission, <c>false</c> otherwise.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this user can edit an object.
        /// </summary>
        /// <returns><c>true</c> if this user can edit a IncomingAssetTransmission, <c>false</c> otherwise.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Creates the new incoming asset transmission.
        /// </summary>
        /// <returns>IncomingAssetTransmission.</returns>
        /// <exception cref="System.Security.SecurityException">
        /// The user cannot create a " + typeof(IncomingAssetTransmission).Name
        /// </exception>
        public static IncomingAssetTransmission NewAssetTransmission()
        {

            // Kept so that a stricter CanAddObject takes effect in the factory methods without
            // further edits.
            if (!CanAddObject())
                throw new System.Security.SecurityException(String.Format(
                    ExceptionResources.ObjectAddNotAllowed, "IncomingAssetTransmission"));

            // Creates a root object; use NewChildAssetTransmission when it goes into a list saved
            // with its parent.
            return Csla.DataPortal.Create<IncomingAssetTransmission>();
        }

        /// <summary>
        /// Creates the new child incoming asset transmission.
        /// </summary>
        /// <returns>IncomingAssetTransmission.</returns>
        /// <exception cref="System.Security.SecurityException">
        /// The user cannot create a " + typeof(IncomingAssetTransmission).Name
        /// </exception>
        public static IncomingAssetTransmission NewChildAssetTransmission()
        {

            if (!CanAddObject())
                throw new System.Security.SecurityException(String.Format(
                    ExceptionResources.ObjectAddNotAllowed, "IncomingAssetTransmission"));

            return Csla.DataPortal.CreateChild<IncomingAssetTransmission>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IncomingAssetTransmission"/> class.
        /// </summary>
        private IncomingAssetTransmission()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="IncomingAssetTransmission"/> class.
        /// </summary>
        /// <param name="rdr">The RDR.</param>
        internal IncomingAssetTransmission(NullableDataReader rdr)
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
            // The ID is 0 on every new object until it is inserted, so unsaved transmissions share
            // that ID.
            return this.ReadProperty(AssetTransmissionIDProperty);
        }

        /// <summary>
        /// Creates this instance.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Runs the rules straight away so a new object shows the Required error before any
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

            // Opens a connection for each call; inserting a list opens one connection per
            // transmission.
            using (var ctx = Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = ctx.CreateCommand(
                    System.Data.CommandType.StoredProcedure, "faster.AssetTransmissionInsert"))
                {
                    command.Parameters.Add(ctx.CreateOutParameter("@p_AssetTransmissionID", System.Data.DbType.Int32));
                    command.Parameters.Add(ctx.CreateParameter("@p_Transmission", this.ReadProperty(TransmissionProperty)));
                    command.Parameters.Add(ctx.CreateParameter("@p_AssetID", incomingAssetID));
                    command.Parameters.Add(ctx.CreateParameter("@p_FluidCapacity", this.ReadProperty(FluidCapacityProperty)));
                    // The nullable fluid and unit IDs go to the procedure as they are, null
                    // included.
                    command.Parameters.Add(ctx.CreateParameter("@p_FluidID", this.ReadProperty(FluidIDProperty)));
                    command.Parameters.Add(ctx.CreateParameter("@p_FluidUnitID", this.ReadProperty(FluidUnitIDProperty)));
                    command.Parameters.Add(ctx.CreateParameter("@p_TransmissionSerialNumber", this.ReadProperty(TransmissionSerialNumberProperty)));

                    // Throws when the procedure reports no affected rows, so no ID is read after a
                    // failed insert.
                    Function.CheckRowsAffected(
                      command.ExecuteNonQuery(true), true, ExceptionResources.AssetTransmissionNew, this);

                    // The output parameter holds the key the database gave the new row; the cast
                    // to int throws if the value came back null.
                    this.LoadProperty(AssetTransmissionIDProperty, (int)command.Parameters["@p_AssetTransmissionID"].Value);
                    MarkOld();
                }
            }
        }

        #endregion //Data Access        
    }
}
