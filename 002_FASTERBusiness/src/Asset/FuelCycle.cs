using System;
using System.Data;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using Csla;
using Csla.Core;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla.Security;
using Csla.Serialization;

using FASTER.Application;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    #region Base class

    /// <summary>
    /// FuelCycle (base class of the editable fuel cycle child objects).
    /// </summary>
    [Serializable]
    public abstract class FuelCycle<T> : DeadlockRetryBusinessBase<T> where T : FuelCycle<T>
    {
        #region Static Fields

        /// <summary>
        /// The static field is shared by every closed generic type; it is only written, never read
        /// here.
        /// </summary>
        private static int _forceInit;

        public static readonly PropertyInfo<int> FuelIDProperty =
            RegisterProperty<int>(new PropertyInfo<int>("FuelID", "Fuel ID"));

        public static readonly PropertyInfo<int> CycleLengthProperty = RegisterProperty<int>(
            new PropertyInfo<int>("CycleLength", "Cycle Length"));

        /// <summary>
        /// PreviousDue is nullable because a cycle can have no previous value yet, while NextDue is
        /// always set.
        /// </summary>
        public static readonly PropertyInfo<int?> PreviousDueProperty = RegisterProperty<int?>(
            new PropertyInfo<int?>("PreviousDue", "Previous Due"));

        public static readonly PropertyInfo<int> NextDueProperty = RegisterProperty<int>(
            new PropertyInfo<int>("NextDue", "Next Due"));

        /// <summary>
        /// This flag is both loaded from and written back to the database.
        /// </summary>
        public static readonly PropertyInfo<bool> IsPmFuelCycleDueProperty = RegisterProperty<bool>(
            new PropertyInfo<bool>("IsPmFuelCycleDue", "Is Pm Fuel Cycle Due"));

        #endregion

        #region Event

        #endregion

        #region Properties

        #region FuelID

        /// <summary>
        /// Gets or sets the Fuel ID.
        /// </summary>
        /// <value>The Fuel ID.</value>
        public int FuelID
        {
            get { return GetProperty(FuelIDProperty); }

            set { SetProperty(FuelIDProperty, value); }
        }

        #endregion // FuelID

        #region CycleLength

        /// <summary>
        /// Gets or sets the Cycle Length. 
        /// </summary>
        /// <value>The Cycle Length</value>
        public int CycleLength
        {
            get { return GetProperty(CycleLengthProperty); }

            set { SetProperty(CycleLengthProperty, value); }
        }

        #endregion // CycleLength

        #region PreviousDue

        /// <summary>
        /// Gets or sets the PreviousDue.
        /// </summary>
        /// <value>The PreviousDue</value>
        public int? PreviousDue
        {
            get { return GetProperty(PreviousDueProperty); }

            set { SetProperty(PreviousDueProperty, value); }
        }

        #endregion // PreviousDue

        #region NextDue

        /// <summary>
        /// Gets or sets the NextDue.
        /// </summary>
        /// <value>The NextDue.</value>
        public int NextDue
        {
            get { return GetProperty(NextDueProperty); }

            set { SetProperty(NextDueProperty, value); }
        }

        #endregion // NextDue

        #region IsPmFuelCycleDue

        /// <summary>
        /// Gets or sets the Pm Fuel Cycle Due value.
        /// </summary>
        /// <value>Determines if Pm Fuel Cycle is due</value>
        public bool IsPmFuelCycleDue
        {
            get { return GetProperty(IsPmFuelCycleDueProperty); }

            set { SetProperty(IsPmFuelCycleDueProperty, value); }
        }

        #endregion

        #endregion // Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FuelCycle{T}"/> class.
        /// </summary>
        /// <remarks> Do not use to create a Csla object. Use factory methods instead.</remarks>
        protected FuelCycle()
        {
            _forceInit = 0;
        }

        #endregion // Constructors

        #region Deserialized

        /// <summary>
        /// OnDeserialized handler (create one to override and complete necessary setup AFTER properties are deserialized).
        /// </summary>
        /// <param name="context">Serialization context.</param>
        protected override void OnDeserialized(StreamingContext context)
        {
            _forceInit = 0;
        }

        #endregion

        #region Factory Methods

        #endregion // Factory Methods
    }

    #endregion // Base class

    #region PmFuelCycle

    /// <summary>
    /// PmFuelCycle (editable child object).
    /// </summary>
    [Serializable]
    public class PmFuelCycle : FuelCycle<PmFuelCycle>
    {
        #region Static Fields

        private static int _forceInit;

        private static readonly PropertyInfo<int> AssetPmIDProperty = RegisterProperty<int>(
            new PropertyInfo<int>("AssetPmID", "AssetPm ID"));

        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(
            new PropertyInfo<int>("AssetID", "Asset ID"));

        #endregion

        #region Event

        #endregion

        #region Properties

        #region AssetPmID

        /// <summary>
        /// Gets or sets the AssetPm ID.
        /// </summary>
        /// <value>The AssetPm ID.</value>
        public int AssetPmID
        {
            get { return GetProperty(AssetPmIDProperty); }

            set { SetProperty(AssetPmIDProperty, value); }
        }

        #endregion // AssetPmID

        #region AssetID

        /// <summary>
        /// Gets or sets the Asset ID. 
        /// </summary>
        /// <value>The Asset ID</value>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }

            set { SetProperty(AssetIDProperty, value); }
        }

        #endregion // AssetId

        #endregion // Properties


        #region Id Value

        /// <summary>
        /// Returns a value that uniquely identifies this object.
        /// </summary>
        protected override object GetIdValue()
        {
            // The identity joins three keys, for example 5:42:7, while the delete and
            // PmFuelCycleList.Update use only some of them.
            return $"{AssetPmID}:{AssetID}:{FuelID}";
        }

        #endregion // Id Value

        #region Business Rules



        #endregion // Business Rules

        #region Deserialized

        /// <summary>
        /// OnDeserialized handler (create one to override and complete necessary setup AFTER properties are deserialized).
        /// </summary>
        /// <param name="context">Serialization context.</param>
        protected override void OnDeserialized(StreamingContext context)
        {
            _forceInit = 0;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PmFuelCycle"/> class.
        /// </summary>
        /// <remarks> Do not use to create a Csla object. Use factory methods instead.</remarks>
        private PmFuelCycle()
        {
            _forceInit = 0;
        }

        /// <summary>
        /// Fetch ends in MarkOld, so the object starts as an existing row and is saved through
        /// Child_Update.
        /// </summary>
        internal PmFuelCycle(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion // Constructors

        #region Authorization Rules

        /// <summary>
        /// Checks if the current user can create a new object
        /// </summary>
        public static bool CanAddObject()
        {
            return Application.Security.AssetPermission.Check(Application.Security.AssetPerm.AssetPMsEdit);
        }

        /// <summary>
        /// Checks if the current user can get an existing object.
        /// </summary>
        public static bool CanGetObject()
        {
            return Application.Security.AssetPermission.Check(Application.Security.AssetPerm.AssetPMsView);
        }

        /// <summary>
        /// Checks if the current user can delete an object.
        /// </summary>
        public static bool CanDeleteObject()
        {
            return Application.Security.AssetPermission.Check(Application.Security.AssetPerm.AssetPMsDelete);
        }

        /// <summary>
        /// Checks if the current user can edit an object.
        /// </summary>
        public static bool CanEditObject()
        {
            return Application.Security.AssetPermission.Check(Application.Security.AssetPerm.AssetPMsEdit);
        }

        #endregion // Authorization Rules

        #region Factory Methods

        public static PmFuelCycle NewPmFuelCycle(NullableDataReader rdr)
        {
            return DataPortal.CreateChild<PmFuelCycle>(rdr);
        }

        #endregion // Factory Methods

        #region Data Access

        /// <summary>
        /// The base create runs first so that the values Fetch loads are not overwritten by
        /// defaults.
        /// </summary>
        private void Child_Create(NullableDataReader rdr)
        {
            Child_Create();
            Fetch(rdr);
        }

        private void Fetch(NullableDataReader rdr)
        {
            // Load AssetPmID
            LoadProperty(AssetPmIDProperty, rdr.GetInt32("AssetPmID"));

            // Load AssetID
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));

            // Load FuelID
            LoadProperty(FuelIDProperty, rdr.GetInt32("FuelID"));

            // Load CycleLength
            LoadProperty(CycleLengthProperty, rdr.GetInt32("PmFuelLength"));

            // Load PreviousDue
            LoadProperty(PreviousDueProperty, rdr.GetNullableInt32("PmFuelPrevious"));

            // Load NextDue
            LoadProperty(NextDueProperty, rdr.GetInt32("PmFuelNext"));

            // Load IsPmFuelCycleDue
            LoadProperty(IsPmFuelCycleDueProperty, rdr.GetBoolean("IsPmFuelCycleDue"));

            // The loaded values already match the database, so the object must not look new or
            // dirty.
            MarkOld();
        }

        private void Child_Update(Pm parent)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmFuelCycleUpdate")) {
                    SetParameters(ctx, cmd);

                    // The retry flag is copied from the parent before the command runs.
                    using (BypassPropertyChecks) {

                        // Deadlock retry policy is controlled by parent
                        EnableDeadlockRetry = parent.EnableDeadlockRetry;

                        // Executes the actual SQL Statement
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.AssetPmDateCycleUpdate, this);
                    }
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", ReadProperty(AssetPmIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", ReadProperty(FuelIDProperty)));
            // These parameter names use the Pm prefix while the columns read in Fetch are named
            // PmFuel; they must match the stored procedure.
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmLength", ReadProperty(CycleLengthProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmPrevious", ReadProperty(PreviousDueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmNext", ReadProperty(NextDueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsPmFuelCycleDue", ReadProperty(IsPmFuelCycleDueProperty)));
            // The current user's name is sent so the change is stamped with who made it.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // The delete is keyed by AssetPmID alone.
            DataPortal.Delete<PmFuelCycle>(GetProperty(AssetPmIDProperty));
        }

        #endregion // Data Access

        #region Calculations

        /// <summary>
        /// The next due value is the previous value plus the cycle length; for example 12000 plus
        /// 3000 gives 15000.
        /// </summary>
        public int CalculateNextDue()
        {
            // A cycle with no previous value yet counts from zero.
            return PreviousDue.GetValueOrDefault() + CycleLength;
        }

        #endregion
    }

    #endregion
}
