using System;
using System.Text;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using System.Data.SqlTypes;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Provides the methods for manipulating the AssetPm Csla Business Object.  This is the AssetPm object that is a
    /// part of an Asset from a Template.
    /// The AssetPm that is part of an AssetFromAsset (the existing Asset) can be found in the AssetPm.cs file.
    /// </summary>
    [Serializable()]
    public class AssetPmFromTemplate : BusinessBase<AssetPmFromTemplate>
    {
        #region Business Methods
        /// <summary>
        /// Key used by GetIdValue, so CSLA equality and list Contains checks compare on this value.
        /// It has no public setter; it is filled only by Fetch, by DataPortal_Fetch (0 when no row
        /// exists) or by the output parameter of the insert.
        /// </summary>
        private static readonly PropertyInfo<int> AssetPmIDProperty = RegisterProperty<int>(c => c.AssetPmID);
        public int AssetPmID
        {
            get { return GetProperty(AssetPmIDProperty); }
        }

        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        /// <summary>
        /// The PM code is limited to one character and is required by the rules in
        /// AddBusinessRules. Together with AssetID it is the lookup key that Insert uses to find an
        /// existing PM.
        /// </summary>
        private static readonly PropertyInfo<string> PmProperty = RegisterProperty<string>(c => c.Pm);
        public string Pm
        {
            get { return GetProperty(PmProperty); }
            set { SetProperty(PmProperty, value); }
        }

        private static readonly PropertyInfo<int?> DateCycleIDProperty = RegisterProperty<int?>(c => c.DateCycleID);
        public int? DateCycleID
        {
            get { return GetProperty(DateCycleIDProperty); }
            set { SetProperty(DateCycleIDProperty, value); }
        }

        private static readonly PropertyInfo<int> PmLengthProperty = RegisterProperty<int>(c => c.PmLength);
        public int PmLength
        {
            get { return GetProperty(PmLengthProperty); }
            set { SetProperty(PmLengthProperty, value); }
        }

        /// <summary>
        /// The value is stored in UTC and converted to local time on read, so the backing field and
        /// anything that reads it through ReadProperty see UTC. A round trip through the setter and
        /// getter gives back local time.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> PmDatePreviousDateProperty = RegisterProperty<DateTime?>(c => c.PmDatePreviousDate);
        public DateTime? PmDatePreviousDate
        {
            get { return Function.ToLocalTime(GetProperty(PmDatePreviousDateProperty)); }
            set { SetProperty(PmDatePreviousDateProperty, Function.ToUtc(value)); }
        }

        private static readonly PropertyInfo<int?> PmPreviousProperty = RegisterProperty<int?>(c => c.PmPrevious);
        public int? PmPrevious
        {
            get { return GetProperty(PmPreviousProperty); }
            // PmPrevious is not loaded in Fetch and is not sent by Insert. It only holds what a
            // caller sets on this instance.
            set { SetProperty(PmPreviousProperty, value); ; }
        }

        private static readonly PropertyInfo<int?> AssetMeterIDProperty = RegisterProperty<int?>(c => c.AssetMeterID);
        public int? AssetMeterID
        {
            get { return GetProperty(AssetMeterIDProperty); }
            set { SetProperty(AssetMeterIDProperty, value); }
        }

        private static readonly PropertyInfo<int> FuelIDProperty = RegisterProperty<int>(c => c.FuelID);
        public int FuelID
        {
            get { return GetProperty(FuelIDProperty); }
            set { SetProperty(FuelIDProperty, value); }
        }

        /// <summary>
        /// The list is created in DataPortal_Create, Child_Create and the data-reader constructor.
        /// Insert and FetchWithPmCycle read it without a null check.
        /// </summary>
        private static readonly PropertyInfo<AssetPmCycleListFromTemplate> AssetPmCycleListProperty = RegisterProperty<AssetPmCycleListFromTemplate>(c => c.AssetPmCycleList);
        public AssetPmCycleListFromTemplate AssetPmCycleList
        {
            get { return GetProperty(AssetPmCycleListProperty); }
        }

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // Value Properties
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(PmProperty));
            // A value longer than one character makes the object invalid but does not block
            // ReadProperty. Insert would still send it to the database.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(PmProperty, 1));
        }

        #endregion // Business Methods

        #region Default Constructor

        /// <summary>
        /// This constructor should NOT be used.
        /// Please use the method: NewAssetPm.
        /// </summary>
        private AssetPmFromTemplate()
        { /* Require use of factory methods */ }

        /// <summary>
        /// This constructor should NOT be used.
        /// Please use the method: NewChildAssetPm.
        /// </summary>
        internal AssetPmFromTemplate(NullableDataReader dr)
        {
            // The steps must run in this order. MarkAsChild comes before loading, so the object
            // belongs to its parent list, and MarkOld comes last, so rows read from the database
            // are not treated as new. Because of that, the parent list's Insert skips them.
            MarkAsChild();
            // The empty cycle list is created here so that FetchWithPmCycle can load it.
            LoadProperty(AssetPmCycleListProperty, AssetPmCycleListFromTemplate.NewAssetPmCycleList());
            FetchWithPmCycle(dr);
            MarkOld();
        }

        #endregion // Default Constructor

        #region Overridden Base Methods

        /// <summary>
        /// Returns the AssetPmID.
        /// </summary>
        protected override object GetIdValue()
        {
            // The ID is 0 on every new object. Two unsaved PMs therefore share the same ID value,
            // which matters for the Contains check in the parent list's AddPm.
            return ReadProperty(AssetPmIDProperty);
        }

        #endregion // Overridden Base Methods

        #region Constructor Methods

        #region Static Methods

        /// <summary>
        /// Determines whether [can add object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is can add object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            // This always returns true. The security checks in the factory methods below therefore
            // never throw as the code stands.
            return true;
        }

        /// <summary>
        /// Determines whether [can get object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is can get object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether [can delete object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is can delete object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether [can edit object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance is can edit object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion // Static Methods 

        /// <summary>
        /// Creates new instance of the AssetPmFromTemplate Object.
        /// Check CanAddObject security before create a new instance.
        /// Called from web UI.
        /// </summary>
        public static AssetPmFromTemplate NewAssetPm()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetPmFromTemplate"));

            // This goes through the data portal and runs DataPortal_Create, not Child_Create. The
            // object is not marked as a child, even though AddPm adds it to a child list.
            return DataPortal.Create<AssetPmFromTemplate>();
        }

        /// <summary>
        /// Creates new instance of the child object.
        /// Check CanAddObject security before create a new instance.
        /// Called from the parent.
        /// </summary>
        public static AssetPmFromTemplate NewChildAssetPm()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetPmFromTemplate"));

            return DataPortal.CreateChild<AssetPmFromTemplate>();
        }

        /// <summary>
        /// Creates a new instance of AssetPmFromTemplate.
        /// New objects are initialized with default values.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // The empty cycle list has to exist before CheckObjectRules runs and before Insert,
            // which reads it without a null check.
            LoadProperty(AssetPmCycleListProperty, AssetPmCycleListFromTemplate.NewAssetPmCycleList());

            CheckObjectRules();
        }

        /// <summary>
        /// Creates a new instance of Child AssetPmFromTemplate.
        /// New objects are initialized with default values.
        /// </summary>
        [RunLocal]
        protected override void Child_Create()
        {
            LoadProperty(AssetPmCycleListProperty, AssetPmCycleListFromTemplate.NewAssetPmCycleList());

            CheckObjectRules();
        }

        #endregion // Constructor Methods

        #region Data Access


        /// <summary>
        /// Loads the AssetPmFromTemplate properties from the datareader
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            // Only the ID, the asset and the PM code are read. The meter, the cycle, the fuel and
            // the previous-date fields keep their defaults on fetched objects.
            LoadProperty(AssetPmIDProperty, rdr.GetInt32("AssetPmID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(PmProperty, rdr.GetString("Pm"));
        }

        /// <summary>
        /// Loads an AssetPmFromTemplate Object and AssetPmCycleListFromTemplate Object from the database
        /// </summary>
        /// <param name="rdr"></param>
        private void FetchWithPmCycle(NullableDataReader rdr)
        {
            Fetch(rdr);

            // Update Pm Cycle List
            var pmCycleList = ReadProperty(AssetPmCycleListProperty);
            // The cycle list is loaded after Fetch so that it is keyed by the AssetPmID that Fetch
            // has just read.
            pmCycleList.Fetch(ReadProperty(AssetPmIDProperty));
        }

        #region Factory Methods

        #region Insert (private)

        /// <summary>
        /// Insert Pm into the database.
        /// 1) Check for existing pm and determine whether to skip the insert.
        /// 2) Insert the pm if it doesn't exist yet.
        /// 3) Insert cycle pm.
        /// </summary>
        internal void Insert(Int32 assetID, AssetMeterListFromTemplate meterList)
        {

            // Fetch existing pm if available
            AssetPmFromTemplate pm = DataPortal.Fetch<AssetPmFromTemplate>(new AssetPmTypeCriteria(assetID, ReadProperty(PmProperty)));
            // Adopting the stored ID here decides the branch below: a positive ID means the PM
            // already exists for this asset, so only its cycles are inserted. For example, a
            // stored PM with ID 42 skips the insert but still gets new cycles under ID 42.
            LoadProperty(AssetPmIDProperty, pm.AssetPmID);

            // The connection is opened inside the using block, and the fetch above has already
            // finished on its own connection. The lookup and the insert are therefore not one
            // atomic step, and two concurrent inserts for the same asset and PM code could both
            // see 0.
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmInsert"))
                {
                    // Output parameter that receives the new key. It is read back only when the
                    // procedure was actually run.
                    cmd.Parameters.Add(mgr.CreateOutParameter("@p_AssetPmID", DbType.Int32));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_Pm", ReadProperty(PmProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", assetID));
                    // The name of the current user is passed so the database can record who made
                    // the change.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

                    // If Pm didn't already exist, insert it to the database
                    if (ReadProperty(AssetPmIDProperty) <= 0)
                    {
                        // The command is built every time but is executed only when no PM row
                        // exists yet.
                        var affected = cmd.ExecuteNonQuery(true);
                        // An unexpected row count raises an exception here, so the new ID is not
                        // read and no cycles are written.
                        Function.CheckRowsAffected(affected, true, ExceptionResources.AssetPmNew, this);
                        //get the parameter that was output from the database insertion procedure
                        LoadProperty(AssetPmIDProperty, (int)cmd.Parameters["@p_AssetPmID"].Value);
                    }

                    // Update the AssetPmCycle
                    ReadProperty(AssetPmCycleListProperty).Insert(assetID, ReadProperty(AssetPmIDProperty), meterList);
                }
            }
        }

        #endregion // Insert (private)

        #region Fetch (private)

        /// <summary>
        /// Loads an AssetPmFromTemplate object from the database, based on given criteria.
        /// When no pm is found, the AssetPmID is set to 0.
        /// </summary>
        private void DataPortal_Fetch(AssetPmTypeCriteria assetPmTypeCriteria)
        {
            // A row for this asset and PM code is looked up. A missing row is not treated as an
            // error.
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_AssetID", assetPmTypeCriteria.AssetID));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_Pm", assetPmTypeCriteria.Pm));

                    // Pass a second parameter because old client app expects "Pm" and new client app expects "p_Pm"
                    cmd.Parameters.Add(mgr.CreateParameter("@p_Pm2", assetPmTypeCriteria.Pm));

                    // Only the first row is used. If several rows match, the others are ignored.
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // pm was Retrieved if a row was returned.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        // pm wasn't Retrieved if a row wasn't returned.
                        else
                        {
                            // The value 0 is the sentinel that tells Insert to create the PM.
                            LoadProperty(AssetPmIDProperty, 0);
                        }
                    }
                }
            }

        }

        #endregion // Fetch (private)

        #endregion  // Factory Methods

        #endregion // Data Access

        #region Private stuff

        /// <summary>
        /// This criteria object must stay serializable because the data portal may pass it across a
        /// process boundary to reach DataPortal_Fetch.
        /// </summary>
        [Serializable]
        private class AssetPmTypeCriteria
        {
            private readonly int _assetID;
            private readonly string _pm;

            /// <summary>
            /// Gets the asset ID.
            /// </summary>
            /// <value>The asset ID.</value>
            public Int32 AssetID
            {
                get { return _assetID; }
            }

            /// <summary>
            /// Gets the Pm.
            /// </summary>
            /// <value>The Pm.</value>
            public String Pm
            {
                get { return _pm; }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="AssetPmTypeCriteria"/> class.
            /// </summary>
            /// <param name="assetID">The asset ID.</param>
            /// <param name="pm">The Pm.</param>
            public AssetPmTypeCriteria(int assetID, string pm)
            {
                _assetID = assetID;
                _pm = pm;
            }
        }

        #endregion
    }
}
