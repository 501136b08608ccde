/*
 * Holds one editable Sa lookup record as a CSLA business object and saves it through stored
 * procedures. Static factories and Save check the Can* methods and then go through the CSLA data
 * portal, which calls the private DataPortal_* methods; these open a connection from the
 * connection manager and read or write the row. After each fetch, insert or update, the current Sa
 * is copied to OriginalSa and a checksum of the field values is stored in Crc32. Update and delete
 * re-read the row and compare checksums before writing. Insert and changed-Sa updates reject an Sa
 * that already exists, and a nested command saves the object and adds a repair component in one
 * transaction.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;
using System.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Sa Maintenance.
    /// </summary>
    [Serializable]
    public class TLSa : BusinessBase<TLSa>
    {
        #region " Properties "
        private static readonly PropertyInfo<int> SaIDProperty =
            RegisterProperty<int>(typeof(TLSa),
                                  new PropertyInfo<int>("SaID", "Sa ID"));
        private static readonly PropertyInfo<string> SaProperty =
            RegisterProperty<string>(typeof(TLSa),
                                     new PropertyInfo<string>("Sa", "Sa"));
        private static readonly PropertyInfo<bool> IsObsoleteProperty =
            RegisterProperty<bool>(typeof(TLSa),
                                   new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Registered by lambda instead of by type and name, but used like the other fields: Fetch
        /// loads it and SetParameters sends it on insert and update.
        /// </summary>
        private static readonly PropertyInfo<bool> IsUseCurrentProperty =
            RegisterProperty<bool>(C => C.IsUseCurrent);
        /// <summary>
        /// Snapshot of Sa as last loaded or saved. CheckUpdate compares against it to decide
        /// whether the duplicate check is needed.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalSaProperty =
            RegisterProperty<string>(typeof(TLSa),
                                     new PropertyInfo<string>("OriginalSa", "Original Sa"));
        /// <summary>
        /// Checksum computed from the field manager by Fetch, DataPortal_Insert and
        /// DataPortal_Update. CheckConcurrency compares it with the checksum of a freshly read copy
        /// of the row to detect changes made since this object was loaded or saved.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property =
            RegisterProperty<uint>(typeof(TLSa),
                                   new PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        /// Gets the Sa ID.
        /// </summary>
        /// <value>The Sa ID.</value>
        public int SaID
        {
            get { return GetProperty<int>(SaIDProperty); }
        }
        /// <summary>
        /// Gets or sets the Sa.
        /// </summary>
        /// <value>The Sa.</value>
        public string Sa
        {
            get { return GetProperty<string>(SaProperty); }
            // SetProperty runs the Required and MaxLength rules on Sa and marks the object dirty,
            // unlike the LoadProperty calls used during data access.
            set { SetProperty<string>(SaProperty, value); }
        }
        /// <summary>
        /// Gets or sets the Is Obsolete.
        /// </summary>
        /// <value>The Is Obsolete.</value>
        public bool IsObsolete
        {
            get { return GetProperty<bool>(IsObsoleteProperty); }
            set { SetProperty<bool>(IsObsoleteProperty, value); }
        }
        /// <summary>
        /// Gets or sets the Is Use Current.
        /// </summary>
        /// <value>The Is Use Current.</value>
        public bool IsUseCurrent
        {
            get { return GetProperty<bool>(IsUseCurrentProperty); }
            set { SetProperty<bool>(IsUseCurrentProperty, value); }
        }
        /// <summary>
        /// Gets the Original Sa.
        /// </summary>
        /// <value>The Original Sa.</value>
        public string OriginalSa
        {
            get { return GetProperty<string>(OriginalSaProperty); }
        }
        /// <summary>
        /// Gets the Crc32.
        /// </summary>
        /// <value>The Crc32.</value>
        public uint Crc32
        {
            get { return GetProperty<uint>(Crc32Property); }
        }
        #endregion
        #region " Constructors "
        /// <summary>
        /// Kept private so instances come from the factory methods or the data portal, which can
        /// create the object without a public constructor.
        /// </summary>
        private TLSa()
        {
            //require use of factory methods
        }
        /// <summary>
        /// Builds a copy of an existing row straight from a reader; CheckConcurrency uses it to get
        /// a current checksum. MarkOld makes it count as not new, so saving it would update rather
        /// than insert.
        /// </summary>
        private TLSa(NullableDataReader dr)
        {
            MarkOld();
            Fetch(dr);
        }
        #endregion
        #region " IEditableBusinessObject "
        /// <summary>
        /// Returns the Id value.
        /// </summary>
        protected override object GetIdValue()
        {
            // Identity is the key SaID; every unsaved object returns 0 here until
            // DataPortal_Insert loads the generated key.
            return ReadProperty<int>(SaIDProperty);
        }
        #endregion
        #region " Validation Rules "
        /// <summary>
        /// Add custom rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Required makes a null or empty Sa invalid and MaxLength caps it at 60 characters, so
            // a 61-character Sa fails. Because DataPortal_Create runs CheckObjectRules, a
            // brand-new object starts out invalid until Sa is set.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(SaProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(SaProperty, 60));
        }
        #endregion
        #region " Authorization Rules "
        /// <summary>
        /// Determines whether this instance [can add object].
        /// </summary>
        /// <returns><c>true</c> if this instance [can add object]; otherwise, <c>false</c>.</returns>
        public static bool CanAddObject()
        {
            // Each Can* method in this class returns true as written, so the permission checks in
            // the factories and Save pass.
            return true;
        }
        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns><c>true</c> if this instance [can get object]; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            return true;
        }
        /// <summary>
        /// Determines whether this instance [can delete object].
        /// </summary>
        /// <returns><c>true</c> if this instance [can delete object]; otherwise, <c>false</c>.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }
        /// <summary>
        /// Determines whether this instance [can edit object].
        /// </summary>
        /// <returns><c>true</c> if this instance [can edit object]; otherwise, <c>false</c>.</returns>
        public static bool CanEditObject()
        {
            return true;
        }
        #endregion
        #region " Factory Methods "
        /// <summary>
        /// Creates a new object.
        /// </summary>
        public static TLSa NewTLSa()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLSa"));
            // Runs DataPortal_Create, which is RunLocal, so nothing touches the database until
            // Save.
            return DataPortal.Create<TLSa>();
        }
        public static TLSa Get(int saID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLSa"));
            
            // The single int criterion reaches DataPortal_Fetch(int), which throws a
            // DataPortalException when no row has this key.
            return DataPortal.Fetch<TLSa>(new object[] { saID });
        }
        /// <summary>
        /// The true flag on Obsolete makes any call a compile error. Deletion of a saved object
        /// runs through DataPortal_DeleteSelf when the object is marked deleted and saved.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int saID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLSa"));
            DataPortal.Delete<TLSa>(new object[] { new SingleCriteria<TLSa, int>(saID) });
        }
        public TLSa Save()
        {
            // Checks run in order: deleted needs delete permission, new needs add permission, and
            // anything reaching the last branch needs edit permission. So a new object with
            // CanAddObject true skips the second branch and is still tested against CanEditObject.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLSa"));
            else if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLSa"));
            else if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLSa"));
            // base.Save returns the object handed back by the data portal; callers must keep using
            // the returned instance, as the command below does.
            return base.Save();
        }
        public static void AddSaAndRepairComponent(TLSa tLSa, string componentCode, string componentDesc, int componentID)
        {
            // Saving and adding the repair component both happen in the command's
            // DataPortal_Execute inside one transaction scope, so an exception in either rolls
            // back both.
            DataPortal.Execute(new AddSaAndRepairComponentCommand(tLSa, componentCode, componentDesc, componentID));
        }
        #endregion
        #region " Data Access "
        /// <summary>
        /// RunLocal keeps creation on the client. CheckObjectRules evaluates the rules at once, so
        /// a missing Sa already shows as a broken rule on the new object.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }
        private void DataPortal_Fetch(int criteria)
        {
            // Each data method here opens its own connection manager the same way, passing null.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLSaGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_SaID", criteria));
                    // Only the first row is read; when there is no row, the fetch throws instead
                    // of returning an empty object.
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLSaGet, this);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Shared by DataPortal_Fetch and the reader constructor. OriginalSa and Crc32 are loaded
        /// last, so the snapshot uses the Sa just read and the checksum is taken after the other
        /// fields hold database values.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty<int>(SaIDProperty, dr.GetInt32("SaID"));
            LoadProperty<string>(SaProperty, dr.GetString("Sa"));
            LoadProperty<bool>(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty<bool>(IsUseCurrentProperty, dr.GetBoolean("IsUseCurrent"));
            LoadProperty<string>(OriginalSaProperty, ReadProperty<string>(SaProperty));
            LoadProperty<uint>(Crc32Property, Function.GetChecksum(this.FieldManager));
        }
        /// <summary>
        /// CSLA runs this method inside a System.Transactions scope that commits only if it
        /// finishes without an exception.
        /// </summary>
        [Transactional(Csla.TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Duplicate check runs before the insert. An Sa already present throws
                // EntityExist, and nothing is written.
                CheckInsert(ReadProperty<string>(SaProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLSaInsert"))
                {
                    SetParameters(ctx, cmd);
                    // Output parameter receives the new key, which is read back after the command
                    // runs and loaded into SaID.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_SaID", DbType.Int32));
                    // The affected-row count goes through Function.CheckRowsAffected with the
                    // TLSaNew message before the key is read; update and delete use the same
                    // pattern.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLSaNew, this);
                    LoadProperty<int>(SaIDProperty, (int)cmd.Parameters["@p_SaID"].Value);
                    // Sets the baseline that CheckUpdate and CheckConcurrency compare against on
                    // the next update or delete of this object.
                    LoadProperty<string>(OriginalSaProperty, ReadProperty<string>(SaProperty));
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_Sa", ReadProperty<string>(SaProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty<bool>(IsObsoleteProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsUseCurrent", ReadProperty<bool>(IsUseCurrentProperty)));
        }
        [Transactional(Csla.TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            //Logging
            Logger.Info("Sa DataPortal_Update");
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Concurrency check comes first. A missing row throws EntityNotExist and a changed
                // row throws ConcurrencyException before the duplicate check or the update runs.
                CheckConcurrency(ReadProperty<int>(SaIDProperty));
                // The duplicate check runs only when Sa differs from OriginalSa, so saving other
                // changes under the same Sa does not find the row itself as a duplicate.
                CheckUpdate(ReadProperty<string>(SaProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLSaUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_SaID", ReadProperty<int>(SaIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLSaUpdate, this);
                    LoadProperty<string>(OriginalSaProperty, ReadProperty<string>(SaProperty));
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }
        [Transactional(Csla.TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            //Logging
            Logger.Info("Sa DataPortal_Delete");
            // Passes the current key to DataPortal_Delete, so self-delete runs the same
            // concurrency and reference checks.
            DataPortal_Delete(ReadProperty<int>(SaIDProperty));
        }
        [Transactional(Csla.TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                CheckConcurrency(criteria);
                // Rows referencing this SaID in Asset.Sa or Asset.Sa_Hist block the delete with
                // DatabaseForeignKeyError. Rows in TLRepairComponent do not block it; they are
                // removed first by TLRepairComponent.DeleteSATLRepair inside the same transaction.
                if (ForeignKeyInfoList.GetForeignKeyCount("SaID", "Asset.Sa", criteria) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                if (ForeignKeyInfoList.GetForeignKeyCount("SaID", "Asset.Sa_Hist", criteria) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                if (ForeignKeyInfoList.GetForeignKeyCount("SaID", "[faster].[TLRepairComponent]", criteria) > 0)
                    TLRepairComponent.DeleteSATLRepair(ReadProperty<int>(SaIDProperty));
                // The row itself is deleted only after the concurrency and reference checks have
                // passed.
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLSaDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_SaID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLSaDelete, this);
                }
            }
        }
        private void CheckInsert(string sa)
        {
            bool exist = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLSaGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Sa", sa));
                    exist = !Equals(cmd.ExecuteScalar(), null);
                }
            }
            if (exist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }
        private void CheckUpdate(string sa)
        {
            // Example: with OriginalSa "A" and Sa "A", the method returns at once; with Sa changed
            // to "B", it checks whether "B" exists. string.Equals is case-sensitive, so "a"
            // against "A" also runs the check.
            if (sa.Equals(ReadProperty<string>(OriginalSaProperty)))
                return;
            CheckInsert(sa);
        }
        /// <summary>
        /// Reloads the row by key into a separate TLSa through the reader constructor, so its Crc32
        /// comes from the same Fetch code that set this object's value.
        /// </summary>
        private void CheckConcurrency(int saID)
        {
            TLSa CheckObj = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLSaGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_SaID", saID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            CheckObj = new TLSa(dr);
                    }
                }
            }
            if (Equals(CheckObj, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLSa"), this);
            // Different checksums mean the stored row no longer matches what this object loaded or
            // last saved, and the write is refused.
            if (!ReadProperty<uint>(Crc32Property).Equals(CheckObj.Crc32))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLSa"), this);
        }
        #endregion
        #region AddSaAndRepairComponentCommand
        /// <summary>
        /// Carries the object and the component arguments through the data portal, so the save and
        /// the component creation run together in DataPortal_Execute.
        /// </summary>
        [Serializable]
        private class AddSaAndRepairComponentCommand : Csla.CommandBase<AddSaAndRepairComponentCommand>
        {
            public static readonly PropertyInfo<TLSa> TLSaProperty = RegisterProperty<TLSa>(c => c.TLSa);
            public TLSa TLSa
            {
                get { return ReadProperty(TLSaProperty); }
                private set { LoadProperty(TLSaProperty, value); }
            }
            public static readonly PropertyInfo<string> ComponentCodeProperty = RegisterProperty<string>(c => c.ComponentCode);
            public string ComponentCode
            {
                get { return ReadProperty(ComponentCodeProperty); }
                private set { LoadProperty(ComponentCodeProperty, value); }
            }
            public static readonly PropertyInfo<string> ComponentDescProperty = RegisterProperty<string>(c => c.ComponentDesc);
            public string ComponentDesc
            {
                get { return ReadProperty(ComponentDescProperty); }
                private set { LoadProperty(ComponentDescProperty, value); }
            }
            public static readonly PropertyInfo<int> ComponentIDProperty = RegisterProperty<int>(c => c.ComponentID);
            public int ComponentID
            {
                get { return ReadProperty(ComponentIDProperty); }
                private set { LoadProperty(ComponentIDProperty, value); }
            }

            public AddSaAndRepairComponentCommand(TLSa tLSa, string componentCode, string componentDesc, int componentID)
            {
                this.TLSa = tLSa;
                ComponentCode = componentCode;
                ComponentDesc = componentDesc;
                ComponentID = componentID;
            }
            
            [Transactional(Csla.TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                // Reassigned because Save returns the saved instance; after an insert, that
                // instance holds the generated SaID the repair-component call needs.
                TLSa = this.TLSa.Save();
                // With ComponentID 0, the overload taking code and description is called; any
                // other value is passed to the overload that takes the component ID.
                if (ComponentID == 0)
                    TLRepairComponent.CreateSATLRepair(this.TLSa.SaID, ComponentCode, ComponentDesc);
                else
                    TLRepairComponent.CreateSATLRepair(this.TLSa.SaID, ComponentID);
            }
        }
        #endregion
    }
}
