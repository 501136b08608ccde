using Csla;
using Csla.Core;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Text;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Preventive-maintenance entry for an incoming asset, keyed by asset and the single-character
    /// Pm code, and owning its list of cycles.
    /// </summary>
    [Serializable]
    public class IncomingAssetPm : BusinessBase<IncomingAssetPm>
    {

        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="AssetPmID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> AssetPmIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AssetPmID", "Asset Pm ID"));

        /// <summary>
        /// Gets the Asset Pm ID.
        /// </summary>
        public int AssetPmID
        {
            get { return GetProperty<int>(AssetPmIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AssetID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AssetID", "Asset ID"));

        /// <summary>
        /// Gets or sets the Asset ID.
        /// </summary>
        public int AssetID
        {
            get { return GetProperty<int>(AssetIDProperty); }
            set { SetProperty<int>(AssetIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Pm"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> PmProperty = RegisterProperty<string>(new PropertyInfo<string>("Pm", "Pm"));

        /// <summary>
        /// Gets or sets the Pm.
        /// </summary>
        public string Pm
        {
            get { return GetProperty<string>(PmProperty); }
            set { SetProperty<string>(PmProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="DateCycleID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int?> DateCycleIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("DateCycleID", "Date Cycle ID"));

        /// <summary>
        /// Gets or sets the Date Cycle ID.
        /// </summary>
        public int? DateCycleID
        {
            get { return GetProperty<int?>(DateCycleIDProperty); }
            set { SetProperty<int?>(DateCycleIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="PmLength"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> PmLengthProperty = RegisterProperty<int>(new PropertyInfo<int>("PmLength", "Pm Length"));

        /// <summary>
        /// Gets or sets the Pm Length.
        /// </summary>
        public int PmLength
        {
            get { return GetProperty<int>(PmLengthProperty); }
            set { SetProperty<int>(PmLengthProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="PmDatePreviousDate"/> property.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> PmDatePreviousDateProperty = RegisterProperty<DateTime?>(new PropertyInfo<DateTime?>("PmDatePreviousDate", "PmDate Previous Date"));

        /// <summary>
        /// Gets or sets the PmDate Previous Date.
        /// </summary>
        public DateTime? PmDatePreviousDate
        {
            // The value is stored in UTC and shown in local time. The setter converts to UTC
            // before storing, so reading back the value you just set gives the original local
            // time.
            get { return Function.ToLocalTime(GetProperty<DateTime?>(PmDatePreviousDateProperty)); }
            set { SetProperty<DateTime?>(PmDatePreviousDateProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="PmPrevious"/> property.
        /// </summary>
        private static readonly PropertyInfo<int?> PmPreviousProperty = RegisterProperty<int?>(new PropertyInfo<int?>("PmPrevious", "Pm Previous"));

        /// <summary>
        /// Gets or sets the Pm Previous.
        /// </summary>
        public int? PmPrevious
        {
            get { return GetProperty<int?>(PmPreviousProperty); }
            set { SetProperty<int?>(PmPreviousProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AssetMeterID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int?> AssetMeterIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("AssetMeterID", "Asset Meter ID"));

        /// <summary>
        /// Gets or sets the Asset Meter ID.
        /// </summary>
        public int? AssetMeterID
        {
            get { return GetProperty<int?>(AssetMeterIDProperty); }
            set { SetProperty<int?>(AssetMeterIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="FuelID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> FuelIDProperty = RegisterProperty<int>(new PropertyInfo<int>("FuelID", "Fuel ID"));

        /// <summary>
        /// Gets or sets the Fuel ID.
        /// </summary>
        public int FuelID
        {
            get { return GetProperty<int>(FuelIDProperty); }
            set { SetProperty<int>(FuelIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AssetPmCycleList"/> property.
        /// </summary>
        private static readonly PropertyInfo<IncomingAssetPmCycleList> AssetPmCycleListProperty = RegisterProperty<IncomingAssetPmCycleList>(new PropertyInfo<IncomingAssetPmCycleList>("AssetPmCycleList", "Asset Pm Cycle List"));

        /// <summary>
        /// Gets the Asset Pm Cycle List.
        /// </summary>
        public IncomingAssetPmCycleList AssetPmCycleList
        {
            get { return GetProperty<IncomingAssetPmCycleList>(AssetPmCycleListProperty); }
        }


        #endregion // Business Properties

        #region Business Rules

        /// <summary>
        /// Add the business rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            // Call base class
            base.AddBusinessRules();

            // Add validation rules
            BusinessRules.AddRule(new Required(PmProperty));
            // Together with Required, this means Pm must be exactly one character.
            BusinessRules.AddRule(new MaxLength(PmProperty, 1));
        }

        #endregion // Business Rules

        /// <summary>
        /// Criteria for looking up an existing entry by asset and Pm code. It is serializable so it
        /// can be sent through the data portal.
        /// </summary>
        [Serializable]
        private class AssetPmTypeCriteria
        {
            private readonly int _assetID;
            private readonly string _pm;

            public int AssetID { get { return _assetID; } }
            public string Pm { get { return _pm; } }

            public AssetPmTypeCriteria(int assetID, string pm)
            {
                _assetID = assetID;
                _pm = pm;
            }
        }

        #region Factory Methods

        private IncomingAssetPm()
        { /* prevent direct creation */ }

        /// <summary>
        /// Fetch loads the entry's cycles too, so building from a reader also runs a database read
        /// for the cycle list.
        /// </summary>
        internal IncomingAssetPm(NullableDataReader dr)
        {
            MarkAsChild();
            Fetch(dr);
            MarkOld();
        }

        /// <summary>
        /// Returns the business object's identity value.
        /// </summary>
        /// <returns>Returns the business object's identity value.</returns>
        protected override object GetIdValue()
        {
            // The identity is 0 for an entry that has no matching database row yet.
            return ReadProperty<int>(AssetPmIDProperty);
        }

        /// <summary>
        /// Determines whether the current user can create a new <see cref="IncomingAssetPm"/> object.
        /// </summary>
        /// <returns><value>true</value> if the user can create a new object; otherwise, <value>false</value>.</returns>
        public static bool CanAddObject()
        {
            // These permission checks always return true, so the guards in the factory methods
            // never throw.
            return true;
        }

        /// <summary>
        /// Determines whether the current user can retrieve the requested <see cref="IncomingAssetPm"/> object.
        /// </summary>
        /// <returns><value>true</value> if the user can retrieve the object; otherwise, <value>false</value>.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can delete the specified <see cref="IncomingAssetPm"/> object.
        /// </summary>
        /// <returns><value>true</value> if the user can delete the object; otherwise, <value>false</value>.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can edit the specified <see cref="IncomingAssetPm"/> object.
        /// </summary>
        /// <returns><value>true</value> if the user can change the object; otherwise, <value>false</value>.</returns>
        public static bool CanEditObject()
        {
            return true;
        }


        /// <summary>
        /// Creates a new instance of the <see cref="IncomingAssetPm"/> class.
        /// </summary>
        /// <returns>An instance of the <see cref="IncomingAssetPm"/> class.</returns>
        public static IncomingAssetPm NewAssetPm()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAssetPm"));

            return DataPortal.Create<IncomingAssetPm>();
        }

        /// <summary>
        /// Creates a new instance of the <see cref="IncomingAssetPm"/> class.
        /// </summary>
        /// <returns>An instance of the <see cref="IncomingAssetPm"/> class.</returns>
        public static IncomingAssetPm NewChildAssetPm()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAssetPm"));

            return DataPortal.CreateChild<IncomingAssetPm>();
        }

        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Every new entry starts with an empty cycle list, so AssetPmCycleList is never null
            // after creation.
            LoadProperty<IncomingAssetPmCycleList>(AssetPmCycleListProperty, IncomingAssetPmCycleList.NewAssetPmCycleList());
            CheckObjectRules();
        }

        [RunLocal]
        protected override void Child_Create()
        {
            LoadProperty<IncomingAssetPmCycleList>(AssetPmCycleListProperty, IncomingAssetPmCycleList.NewAssetPmCycleList());
            CheckObjectRules();
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<int>(AssetPmIDProperty, rdr.GetInt32("AssetPmID"));
            LoadProperty<int>(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty<string>(PmProperty, rdr.GetString("Pm"));
            // An entry built from a reader skips the create methods, so the cycle list is created
            // here if it does not exist.
            if (ReadProperty<IncomingAssetPmCycleList>(AssetPmCycleListProperty) == null)
                LoadProperty<IncomingAssetPmCycleList>(AssetPmCycleListProperty, IncomingAssetPmCycleList.NewAssetPmCycleList());
            // The cycles are looked up by AssetPmID, which must be loaded first, as it is in the
            // line above.
            ReadProperty<IncomingAssetPmCycleList>(AssetPmCycleListProperty).Fetch(ReadProperty<int>(AssetPmIDProperty));
        }

        #endregion
        #region Data Access

        /// <summary>
        /// This insert is idempotent per asset and Pm code. It first looks for an existing row; if
        /// one is found, that row's ID is reused and only its cycles are inserted.
        /// </summary>
        internal void Insert(int incomingAssetID, IncomingAssetMeterList incomingAssetMeterList)
        {
            // This is a separate data-portal round trip before the insert. A miss makes
            // DataPortal_Fetch set the ID to 0.
            var assetPmCheck = DataPortal.Fetch<IncomingAssetPm>(new AssetPmTypeCriteria(incomingAssetID, ReadProperty<string>(PmProperty)));
            LoadProperty<int>(AssetPmIDProperty, assetPmCheck.AssetPmID);

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmInsert"))
            {
                cmd.Parameters.Add(connectionManager.CreateOutParameter("@p_AssetPmID", DbType.Int32));
                cmd.Parameters.Add(connectionManager.CreateParameter("@p_Pm", ReadProperty<string>(PmProperty)));
                cmd.Parameters.Add(connectionManager.CreateParameter("@p_AssetID", incomingAssetID));
                cmd.Parameters.Add(connectionManager.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

                // Only a missing match (ID 0) triggers the insert. The command and its parameters
                // are built in both cases but run only here.
                if (ReadProperty<int>(AssetPmIDProperty) <= 0)
                {
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetPmNew, this);
                    LoadProperty<int>(AssetPmIDProperty, (int)cmd.Parameters["@p_AssetPmID"].Value);
                }

                // The cycles are always inserted, under either the existing ID or the new one, and
                // they receive the meter list so they can be linked to meters.
                ReadProperty<IncomingAssetPmCycleList>(AssetPmCycleListProperty)
                    .Insert(incomingAssetID, ReadProperty<int>(AssetPmIDProperty), incomingAssetMeterList);
            }
        }

        /// <summary>
        /// Updates only the Pm code of a saved entry. If AssetPmID is 0, the rows-affected check
        /// reports a failure.
        /// </summary>
        internal void Update(int incomingAssetID)
        {
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmUpdate"))
            {
                cmd.Parameters.Add(connectionManager.CreateParameter("@p_AssetPmID", ReadProperty<int>(AssetPmIDProperty)));
                cmd.Parameters.Add(connectionManager.CreateParameter("@p_Pm", ReadProperty<string>(PmProperty)));
                cmd.Parameters.Add(connectionManager.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

                Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetPmUpdate, this);
                // The cycle updates run inside the connection's using block, after the parent row
                // has been confirmed as updated.
                ReadProperty<IncomingAssetPmCycleList>(AssetPmCycleListProperty)
                    .Update(incomingAssetID, ReadProperty<int>(AssetPmIDProperty));
            }
        }

        private void DataPortal_Fetch(AssetPmTypeCriteria assetPmTypeCriteria)
        {
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmGet"))
            {
                cmd.Parameters.Add(connectionManager.CreateParameter("@p_AssetID", assetPmTypeCriteria.AssetID));
                cmd.Parameters.Add(connectionManager.CreateParameter("@p_Pm", assetPmTypeCriteria.Pm));
                // The same Pm value is bound to two parameters because the procedure declares
                // both.
                cmd.Parameters.Add(connectionManager.CreateParameter("@p_Pm2", assetPmTypeCriteria.Pm));
                using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    // Only the first row is used; any other matching rows are ignored.
                    if (dr.Read())
                    {
                        Fetch(dr);
                    }
                    else
                    {
                        // An ID of 0 is the "not found" signal that Insert checks for.
                        LoadProperty<int>(AssetPmIDProperty, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes only the entry's own row. The cycles are not touched here, so any dependent rows
        /// must be handled by the procedure or by the caller.
        /// </summary>
        internal void Delete()
        {
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmDelete"))
            {
                cmd.Parameters.Add(connectionManager.CreateParameter("@p_AssetPmID", ReadProperty<int>(AssetPmIDProperty)));
                cmd.Parameters.Add(connectionManager.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

                Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetPmDelete, this);
            }
        }

        #endregion
    }
}
