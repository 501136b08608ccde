/*
 * Holds one record that ties an asset to a one-character type string and to three child lists of
 * date, fuel and meter cycles, as a CSLA editable object. Loading goes through Fetch, which reads
 * a row, fetches each child list by PmID and finally stores a checksum of the loaded fields in
 * Crc32. Save runs the permission checks, then the data portal calls the insert, update or delete
 * method. Update and delete first call CheckConcurrency, which re-reads the stored row into a
 * temporary Pm and compares checksums. After the parent row is written, UpdateChildren saves the
 * three lists with this object as their parent.
 */
#pragma warning disable 1591
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Transactions;
using System.Data;

using Csla;
using Csla.Core;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Asset
{
    [Serializable()]
    public class Pm : DeadlockRetryBusinessBase<Pm>
    {
        private static int _forceInit;

        private static readonly PropertyInfo<int> AssetPmIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AssetPmID", "Asset Pm ID"));
        public int AssetPmID
        {
            get
            {
                return (GetProperty<int>(AssetPmIDProperty));
            }
        }

        /// <summary>
        /// Filled from the AssetPmID column in Fetch and from the insert's output parameter. It is
        /// the key for child-list fetches, updates, deletes, concurrency reads and GetIdValue.
        /// </summary>
        private static readonly PropertyInfo<int> PmIDProperty = RegisterProperty<int>(new PropertyInfo<int>("PmID", "Pm ID"));
        public int PmID
        {
            get
            {
                return (GetProperty<int>(PmIDProperty));
            }
        }

        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AssetID", "Asset ID"));
        public int AssetID
        {
            get
            {
                return (GetProperty<int>(AssetIDProperty));
            }
            set { SetProperty<int>(AssetIDProperty, value); }
        }

        /// <summary>
        /// AddBusinessRules requires this value and caps it at one character. It is also the second
        /// half of the fetch key held in Criteria.
        /// </summary>
        private static readonly PropertyInfo<string> PmTypeProperty = RegisterProperty<string>(new PropertyInfo<string>("PmType", "Pm Type"));
        public string PmType
        {
            get
            {
                return (GetProperty<string>(PmTypeProperty));
            }
            set { SetProperty<string>(PmTypeProperty, value); }
        }

        /// <summary>
        /// Loaded in Fetch by PmID. It is saved with this Pm as parent in UpdateChildren, and its
        /// count feeds the expected row count in DataPortal_Delete.
        /// </summary>
        private static readonly PropertyInfo<PmDateCycleList> PmDateCycleListProperty = RegisterProperty<PmDateCycleList>(new PropertyInfo<PmDateCycleList>("PmDateCycleList", "PmDateCycle List"));
        public PmDateCycleList PmDateCycleList
        {
            get
            {
                return (GetProperty<PmDateCycleList>(PmDateCycleListProperty));
            }
            set { SetProperty<PmDateCycleList>(PmDateCycleListProperty, value); }
        }

        private static readonly PropertyInfo<PmFuelCycleList> PmFuelCycleListProperty = RegisterProperty<PmFuelCycleList>(new PropertyInfo<PmFuelCycleList>("PmFuelCycleList", "PmFuelCycle List"));
        public PmFuelCycleList PmFuelCycleList
        {
            get
            {
                return (GetProperty<PmFuelCycleList>(PmFuelCycleListProperty));
            }
            set { SetProperty<PmFuelCycleList>(PmFuelCycleListProperty, value); }
        }

        private static readonly PropertyInfo<PmMeterCycleList> PmMeterCycleListProperty = RegisterProperty<PmMeterCycleList>(new PropertyInfo<PmMeterCycleList>("PmMeterCycleList", "PmMeterCycle List"));
        public PmMeterCycleList PmMeterCycleList
        {
            get
            {
                return (GetProperty<PmMeterCycleList>(PmMeterCycleListProperty));
            }
            set { SetProperty<PmMeterCycleList>(PmMeterCycleListProperty, value); }
        }

        /// <summary>
        /// Checksum kept from fetch or save time. CheckConcurrency compares it with the checksum of
        /// a fresh snapshot of the stored row.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32
        {
            get
            {
                return (GetProperty<uint>(Crc32Property));
            }
        }

        #region Business Rules
        /// <summary>
        /// Keeps the base rules, then adds two rules on the type: it must be present and at most
        /// one character long. For example, "AB" breaks the length rule and leaves the object
        /// invalid.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new Required(PmTypeProperty));
            BusinessRules.AddRule(new MaxLength(PmTypeProperty, 1));
        }
        /// BusinessBase Methods
        /// OnDeserialized Method
        protected override void OnDeserialized(StreamingContext context)
        {
            _forceInit = 0;
        }

        /// <summary>
        /// Business object properly initialized through create or fetch
        /// </summary>
        private Pm() 
        {
            _forceInit = 0;
        }

        /// <summary>
        /// Builds an already-stored instance straight from the reader's current row.
        /// CheckConcurrency and GetStoredChecksum use it for a throwaway snapshot of the database
        /// state.
        /// </summary>
        internal Pm(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        //In case you dont have Int type Identity column as a primary key define it on you
        //class by overriding base class implementation and returning propert primary key
        protected override object GetIdValue()
        {
            // Returns the database key, so object identity follows the stored row.
            return (PmID);
        }
        #endregion

        #region Standard Object Factory Methods - Must be customized

        #region Authorization Rules
        /// <summary>
        /// Each check maps to one AssetPerm flag. CanEditObject asks for the same PmAdd flag as
        /// CanAddObject, so adding and editing are granted together.
        /// </summary>
        public static bool CanAddObject()
        {
            return AssetPermission.Check(AssetPerm.PmAdd);
        }

        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.AssetPMsView);
        }

        public static bool CanDeleteObject()
        {
            return AssetPermission.Check(AssetPerm.AssetPMsDelete);
        }

        public static bool CanEditObject()
        {
            return AssetPermission.Check(AssetPerm.PmAdd);
        }
        #endregion
        #region Factory Methods
        /// <summary>
        /// Create a new object that is empty.
        /// </summary>
        public static Pm NewPm(NullableDataReader rdr)
        {
            // Creates through the data portal, and DataPortal_Create(rdr) fills the object from
            // the reader. The reader must already be positioned on a row.
            return DataPortal.Create<Pm>(rdr);
        }

        public static Pm NewChildPm(NullableDataReader rdr)
        {
            // Child variant that goes through Child_Create(rdr), for a Pm held inside a parent
            // object.
            return DataPortal.CreateChild<Pm>(rdr);
        }

        /// <summary>
        /// Create a new object that is empty.
        /// </summary>
        public static Pm NewPm()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Pm"));

            return DataPortal.Create<Pm>();
        }

        /// <summary>
        /// Checks view permission, then fetches by asset ID and type. If the procedure returns no
        /// row, the returned object keeps default values instead of throwing.
        /// </summary>
        public static Pm Get(int assetID, string pmType)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Pm"));

            return DataPortal.Fetch<Pm>(new Criteria(assetID, pmType));
        }

        /// <summary>
        /// The checks run in order delete, add, edit, and the edit check runs on every save. A
        /// deletion therefore needs both AssetPMsDelete and PmAdd. For example, a user holding only
        /// AssetPMsDelete gets the update-not-allowed exception.
        /// </summary>
        public Pm Save() 
        { 
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Pm"));
            
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Pm"));

            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Pm"));
        
            return base.Save();
        }

        #endregion

        #region Criteria
        /// <summary>
        /// Immutable fetch key for Get, made of the asset ID plus the type string. It is marked
        /// Serializable so it can cross the data portal.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _assetID;
            public int AssetID
            {
                get { return _assetID; }
            }

            private readonly string _pmType;
            public string PmType
            {
                get { return _pmType; }
            }
            
            public Criteria(int assetID, string pmType)
            {
                _assetID = assetID;
                _pmType = pmType;
            }
        }
        #endregion
        #endregion

        #region Data Access
        /// <summary>
        /// Called when the object is created in the presentation layer for add/edit
        /// </summary>
        [RunLocal()]
        protected void DataPortal_Create(NullableDataReader rdr)
        {
            // The base create runs first to set up defaults, then Fetch overwrites the fields from
            // the row and calls MarkOld. An object created this way therefore saves as an update,
            // not an insert.
            DataPortal_Create();
            Fetch(rdr);
        }
        [RunLocal()]
        protected void Child_Create(NullableDataReader rdr)
        {
            Child_Create();
            Fetch(rdr);
        }
        /// <summary>
        /// Reads the key from the AssetPmID column, the asset ID, and the type from the Pm column.
        /// It then fetches the three child lists with that key, each by its own query. The checksum
        /// is taken last, over the fields as loaded. CheckConcurrency's snapshot is built through
        /// this same method, so both checksums come from the same steps.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<int>(PmIDProperty, rdr.GetInt32("AssetPmID"));
            LoadProperty<int>(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty<string>(PmTypeProperty, rdr.GetString("Pm"));
            LoadProperty<PmDateCycleList>(PmDateCycleListProperty, PmDateCycleList.GetPmDateCycleList(ReadProperty<int>(PmIDProperty)));
            LoadProperty<PmFuelCycleList>(PmFuelCycleListProperty, PmFuelCycleList.GetPmFuelCycleList(ReadProperty<int>(PmIDProperty)));
            LoadProperty<PmMeterCycleList>(PmMeterCycleListProperty, PmMeterCycleList.GetPmMeterCycleList(ReadProperty<int>(PmIDProperty)));
            LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));

            // Clears the new and dirty state, so the loaded values are not treated as pending
            // changes.
            MarkOld();
        }

        private void DataPortal_Fetch(Criteria criteria)
        {
            // Sends the type string twice, as @p_Pm and @p_Pm2. Only the first returned row is
            // read, and any further rows are ignored.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", criteria.AssetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Pm", criteria.PmType));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Pm2", criteria.PmType));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                            Fetch(rdr);
                    }
                }
            }
        }

        private void Child_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetPmID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty<int>(AssetIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Pm", ReadProperty<string>(PmTypeProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetPmNew, this);

                    LoadProperty<int>(PmIDProperty, (int)cmd.Parameters["@p_AssetPmID"].Value);

                    UpdateChildren();
                    MarkOld();
                }
            }
        }

        /// <summary>
        /// Root-save insert that performs the same write as Child_Insert. It then refreshes Crc32
        /// from the stored row after the children are saved.
        /// </summary>
        private void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetPmID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty<int>(AssetIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Pm", ReadProperty<string>(PmTypeProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetPmNew, this);

                    LoadProperty<int>(PmIDProperty, (int)cmd.Parameters["@p_AssetPmID"].Value);

                    UpdateChildren();

                    // The checksum is taken from the stored row, as CheckConcurrency reads it.
                    LoadProperty<uint>(Crc32Property, GetStoredChecksum(ReadProperty<int>(PmIDProperty)));
                }
            }
        }

        /// <summary>
        /// Child-save update. It sends the key and type, saves the children and marks the object
        /// old. It makes no concurrency check and does not refresh the checksum.
        /// </summary>
        private void Child_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", ReadProperty<int>(PmIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Pm", ReadProperty<string>(PmTypeProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetPmUpdate, this);

                    UpdateChildren();
                    MarkOld();
                }
            }
        }

        /// <summary>
        /// Runs inside a TransactionScope, so the concurrency check, the row update and the three
        /// child saves commit or roll back together. CheckConcurrency throws before anything is
        /// written if the row is gone or its checksum differs. Only the type is sent as a changed
        /// value; the asset ID is not.
        /// </summary>
        [TransactionalAttribute(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(ReadProperty<int>(PmIDProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", ReadProperty<int>(PmIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Pm", ReadProperty<string>(PmTypeProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

                    using (BypassPropertyChecks)
                    {
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.AssetPmUpdate, this);
                    }

                    UpdateChildren();

                    // Recomputed from the in-memory fields after the children are saved. The next
                    // save's CheckConcurrency then compares against the values just written.
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Saves each child list through the data portal with this Pm as parent, in the order date,
        /// fuel, meter. Every caller runs it after the parent row is written, so a new PmID is
        /// already loaded.
        /// </summary>
        private void UpdateChildren() 
        {
            Logger.Info("Pm UpdateChildren");
            DataPortal.UpdateChild(ReadProperty<PmDateCycleList>(PmDateCycleListProperty), this);
            DataPortal.UpdateChild(ReadProperty<PmFuelCycleList>(PmFuelCycleListProperty), this);
            DataPortal.UpdateChild(ReadProperty<PmMeterCycleList>(PmMeterCycleListProperty), this);
        }

        /// DataPortalDelete Override
        [TransactionalAttribute(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Passes the current PmID to DataPortal_Delete, so a self-delete goes through the same
            // concurrency check and row-count test.
            DataPortal_Delete(ReadProperty<int>(PmIDProperty));
        }

        /// <summary>
        /// Checks concurrency first, then expects the procedure to report one affected row for the
        /// Pm plus one for each child cycle held in memory. For example, 2 date cycles, 1 fuel
        /// cycle and 0 meter cycles give an expected count of 2 + 1 + 0 + 1 = 4.
        /// </summary>
        [TransactionalAttribute(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", criteria));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

                    using (BypassPropertyChecks)
                    {
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), (this.PmDateCycleList.Count +
                            this.PmFuelCycleList.Count + this.PmMeterCycleList.Count + 1), ExceptionResources.AssetPmDelete, this);
                    }
                }
            }

        }

        /// <summary>
        /// Reads the stored row by key into a temporary Pm and returns the checksum its Fetch
        /// computed. If no row comes back, it falls back to the checksum of this object's own
        /// fields.
        /// </summary>
        private uint GetStoredChecksum(int assetPmID)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", assetPmID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                            return new Pm(rdr).Crc32;
                    }
                }
            }
            return Function.GetChecksum(FieldManager);
        }

        /// <summary>
        /// Builds a fresh Pm from the stored row and compares its checksum with the one this object
        /// kept. It throws a DataPortalException with the entity-does-not-exist message when no row
        /// is found. It throws one with the concurrency message when the checksums differ, for
        /// example when another save changed the row after this object was loaded.
        /// </summary>
        private void CheckConcurrency(int assetPmID)
        {
            // if not deleted check for update concurrency
            Pm tmp = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", assetPmID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                            tmp = new Pm(rdr);
                    }
                }
            }

            if (System.Object.Equals(tmp, null))
                throw new Csla.DataPortalException(string.Format(StringResources.EntityNotExist, "Pm"), this);

            if (ReadProperty<uint>(Crc32Property).Equals(tmp.Crc32).Equals(false))
                throw new Csla.DataPortalException(string.Format(StringResources.ConcurrencyException, "Pm"), this);
        }
        #endregion
    
        #region Update Methods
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
    }
}
