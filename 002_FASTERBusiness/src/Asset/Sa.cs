/// <summary>
/// This is an editable root type.
/// </summary>
using System;
using System.Collections.Generic;
using System.Data;
using Csla;
using Csla.Data;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Editable root for one assignment of a service schedule to an asset, holding its date, fuel
    /// and meter cycle lists as child collections and a checksum used for optimistic concurrency on
    /// update.
    /// </summary>
    [Serializable()]
    public class Sa : DeadlockRetryBusinessBase<Sa>
    {
        #region Business Methods

        #region Field Declaration
        private static int _forceInit = 0;

        #region Property Declaration
        /// <summary>
        /// AssetSaID is the key of the asset/schedule row; Fetch uses it to load all three child
        /// lists and CheckConcurrency uses it to reread the row.
        /// </summary>
        private static readonly PropertyInfo<int> AssetSaIDProperty = RegisterProperty<int>(typeof(Sa), new PropertyInfo<int>("AssetSaID", "AssetSa ID"));
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(Sa), new PropertyInfo<int>("AssetID", "Asset ID"));
        private static readonly PropertyInfo<int> SaIDProperty = RegisterProperty<int>(typeof(Sa), new PropertyInfo<int>("SaID", "Sa ID"));
        private static readonly PropertyInfo<SaDateCycleList> SaDateCycleListProperty = RegisterProperty<SaDateCycleList>(typeof(Sa), new PropertyInfo<SaDateCycleList>("SaDateCycleList", "SaDateCycle List"));
        private static readonly PropertyInfo<SaFuelCycleList> SaFuelCycleListProperty = RegisterProperty<SaFuelCycleList>(typeof(Sa), new PropertyInfo<SaFuelCycleList>("SaFuelCycleList", "SaFuelCycle List"));
        private static readonly PropertyInfo<SaMeterCycleList> SaMeterCycleListProperty = RegisterProperty<SaMeterCycleList>(typeof(Sa), new PropertyInfo<SaMeterCycleList>("SaMeterCycleList", "SaMeterCycle List"));

        /// <summary>
        /// Checksum of the loaded field values, set at the end of Fetch and again after each
        /// update; it is excluded from undo so rolling back edits cannot change it.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(Sa), new PropertyInfo<uint>("Crc32", "Checksum"));
        #endregion
        #endregion

        #region Protected Methods

        /// <summary>
        /// In selfload situation, triggers reinitialization of static fields to new server state. 
        /// </summary>
        /// <param name="context"></param>
        protected override void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            _forceInit = 0;
        }

        #endregion

        #region Constructors

        private Sa()
        { 
            //// prevent direct creation
            _forceInit = 0;
        }

        /// <summary>
        /// Builds an already-persisted instance straight from a reader row; CheckConcurrency uses
        /// it to get a fresh copy without going through the data portal.
        /// </summary>
        internal Sa(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region Property

        /// <summary>
        /// Read-only because it identifies the stored row; it is set only through LoadProperty in
        /// Fetch.
        /// </summary>
        public int AssetSaID
        {
            get { return GetProperty(AssetSaIDProperty); }
        }

        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        public int SaID
        {
            get { return GetProperty(SaIDProperty); }
            set { SetProperty(SaIDProperty, value); }
        }

        public SaDateCycleList SaDateCycleList
        {
            get { return GetProperty(SaDateCycleListProperty); }
            set { SetProperty(SaDateCycleListProperty, value); }
        }

        public SaFuelCycleList SaFuelCycleList
        {
            get { return GetProperty(SaFuelCycleListProperty); }
            set { SetProperty(SaFuelCycleListProperty, value); }
        }
        public SaMeterCycleList SaMeterCycleList
        {
            get { return GetProperty(SaMeterCycleListProperty); }
            set { SetProperty(SaMeterCycleListProperty, value); }
        }

        /// <summary>
        /// No setter: the value is only ever computed from the field manager, so callers cannot
        /// make a stale copy pass the concurrency check.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// SaID, not AssetSaID, is given to the framework as this object's identity value.
        /// </summary>
        protected override Object GetIdValue()
        {
            return SaID;
        }

        #region Authorization Rules
        /// <summary>
        /// Adding and editing both require the asset Edit permission.
        /// </summary>
        public static bool CanAddObject()
        {
            return AssetPermission.Check(AssetPerm.Edit);
        }

        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.View);
        }

        public static bool CanDeleteObject()
        {
            return AssetPermission.Check(AssetPerm.Delete);
        }

        public static bool CanEditObject()
        {
            return AssetPermission.Check(AssetPerm.Edit);
        }
        #endregion
        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory.New to create a new object
        /// </summary>
        public static Sa NewSa(NullableDataReader rdr)
        {
            Sa result;
            // The reader is handed to the DataPortal_Create overload taking a reader; unlike the
            // parameterless NewSa, no add permission is checked here.
            result = DataPortal.Create<Sa>(new object[] { rdr });
            return result;
        }
   
        public static Sa NewSa()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Sa"));

            var info = DataPortal.Create<Sa>();
            return info;
        }

		/// <summary>
        /// Factory.Get to a load of the object
        /// </summary>
        public static Sa Get(int assetID, string saIDString)
        {
            // View permission is checked before any database access.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Sa"));

            // The schedule ID travels as a string and is only converted to an int inside
            // DataPortal_Fetch.
            Criteria criteria = new Criteria(assetID, saIDString);
            var info = DataPortal.Fetch<Sa>(criteria);
            return info;
        }

        #endregion

        #region Create Commands
        /// <summary>
        /// Checks permissions before saving. A deleted object needs Delete, and then the
        /// IsNew/else-if chain runs too: a new object needs Edit (via CanAddObject) and any object
        /// not new needs Edit (via CanEditObject), so deleting an existing row needs both Delete
        /// and Edit.
        /// </summary>
        public Sa Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Sa"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Sa"));
            else if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Sa"));

            // The base save routes to the data portal, which for an existing object runs
            // DataPortal_Update below.
            return base.Save();
        }

        /// <summary>
        /// Factory.Create to create a new object
        /// </summary>
        [RunLocal()]
        protected void DataPortal_Create(NullableDataReader rdr)
        {
            // Runs on the client because of RunLocal; after default creation, Fetch loads the row
            // and calls MarkOld, so the result is treated as existing rather than new.
            DataPortal_Create();
            Fetch(rdr);
		}
        #endregion

        #region Common

        /// <summary>
        /// Loads a Sa objects from the database.
        /// </summary>
        /// <param name="rdr">The SafeDataReader to use.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // AssetSaID must be loaded first: the three child lists below read it back to select
            // their rows.
            LoadProperty<int>(AssetSaIDProperty, rdr.GetInt32("AssetSaID"));
            LoadProperty<int>(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty<int>(SaIDProperty, rdr.GetInt32("SaID"));
            LoadProperty<SaDateCycleList>(SaDateCycleListProperty, SaDateCycleList.GetSaDateCycleList(ReadProperty<int>(AssetSaIDProperty)));
            LoadProperty<SaFuelCycleList>(SaFuelCycleListProperty, SaFuelCycleList.GetSaFuelCycleList(ReadProperty<int>(AssetSaIDProperty)));
            LoadProperty<SaMeterCycleList>(SaMeterCycleListProperty, SaMeterCycleList.GetSaMeterCycleList(ReadProperty<int>(AssetSaIDProperty)));
            // Computed after the child lists are loaded, so the checksum covers whatever those
            // lists put into the field manager.
            LoadProperty<uint>(Crc32Property, FASTER.Application.Common.Function.GetChecksum(this.FieldManager));

            // LoadProperty does not mark the object dirty; MarkOld makes it count as existing and
            // unchanged, so a later Save performs an update.
            MarkOld();
        }

        // used to uniquely identify an object in cache
        [Serializable]
        private class Criteria
        {
            private readonly int _assetID;
            public int AssetID
            {
                get { return _assetID; }
            }

            private readonly string _saIDString;
            public string SaIDString
            {
                get { return _saIDString; }
            }

            /// <summary>
            /// Criteria only carries the asset and schedule IDs across the data portal to
            /// DataPortal_Fetch.
            /// </summary>
            public Criteria(int assetID, string saIDString)
            {
                _assetID = assetID;
                _saIDString = saIDString;
            }

        }

        #endregion

        #region Factory Fetch Actions
        /// <summary>
        /// Calls the faster.AssetSaGet procedure with asset ID and schedule ID and loads the first
        /// row returned; if no row comes back, Fetch is not called and every property keeps its
        /// default.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = manager.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetSaGet"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_AssetID", criteria.AssetID));
                    // Convert.ToInt32 turns "12" into 12, returns 0 for a null string and throws
                    // FormatException for non-numeric text.
                    cmd.Parameters.Add(manager.CreateParameter("@p_SaID", Convert.ToInt32(criteria.SaIDString)));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                            Fetch(rdr);
                    }
                }
            }
        }

        #endregion

        #region Factory Update Actions

        /// <summary>
        /// The whole update, concurrency check plus child saves, runs inside one TransactionScope,
        /// so a failure in any child list rolls back the others.
        /// </summary>
        [TransactionalAttribute(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using(ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Throws before any child is written if the stored row is gone or has changed
                // since this object was loaded.
                this.CheckConcurrency(this.ReadProperty(AssetSaIDProperty));

                // update child objects
                this.UpdateChildren();

                // Update crc
                LoadProperty<uint>(Crc32Property, FASTER.Application.Common.Function.GetChecksum(this.FieldManager));
            }
        }

        /// <summary>
        /// Only the child lists are written; this object's own fields are not sent to the database
        /// here. Each list gets this object as its parent.
        /// </summary>
        private void UpdateChildren()
        {
            FASTER.Application.Common.Logger.Info("Sa UpdateChildren");

            DataPortal.UpdateChild(this.ReadProperty(SaDateCycleListProperty), this);
            DataPortal.UpdateChild(this.ReadProperty(SaFuelCycleListProperty), this);
            DataPortal.UpdateChild(this.ReadProperty(SaMeterCycleListProperty), this);
        }

        /// <summary>
        /// Rereads the row by AssetSaID into a fresh Sa, whose Fetch computes a checksum over the
        /// current database state, and compares it with the checksum kept on this object.
        /// </summary>
        private void CheckConcurrency(int assetSaID)
        {
            // verify if the object has been updated since last load
            Sa current = null;

            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = manager.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetSaGet"))
                {
                    cmd.Parameters.Add(manager.CreateParameter("@p_AssetSaID", assetSaID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            current = new Sa(rdr);
                        }
                    }
                }
            }

            // No row for this AssetSaID means the entity was removed after loading; the update is
            // stopped with an EntityNotExist error.
            if (object.Equals(current, null))
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "Sa"), this);

            // Any difference between the stored and fresh checksums, for example another user
            // changing a cycle after this object was loaded, raises a concurrency error.
            if (this.ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "Sa"), this);
        }

        #endregion

        #region Update Details

        public void UpdateDateCycle(int dateCycleID, DateTime previousDue, DateTime nextDue, int cycleLength)
        {
        }

        public void UpdateFuelCycle(string fuel, int previousDue, int nextDue, int cycleLength)
        { 
        
        }

        public void UpdateMeterCycle(int assetMeterID, int previousDue, int nextDue, int cycleLength)
        {
        }

        #endregion

        #endregion
    }
    
}
