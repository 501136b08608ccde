using System;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Security;

using FASTER.Application.Common;
using FASTER.Application.Security;

using Csla;
using Csla.Security;
using Csla.Rules;
using Csla.Rules.CommonRules;


namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLAssetUsage (editable root object).<br/>
    /// This is a generated base class of <see cref="TLAssetUsage"/> business object.
    /// </summary>
    [Serializable]
    public class TLAssetUsage : BusinessBase<TLAssetUsage>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TLAssetUsage"/> class.
        /// </summary>
        private TLAssetUsage()
        { /* require use of factory method */ }

        /// <summary>
        /// Initializes a new instance of the <see cref="TLAssetUsage"/> class from stored data.
        /// </summary>
        /// <param name="dr">NullableDataReader that wraps an open data base connection.</param>
        private TLAssetUsage(NullableDataReader dr)
        {
            // MarkOld flags the object as already stored, so a later Save goes to update or delete
            // rather than insert.
            MarkOld();
            Fetch(dr);
        }

        #endregion

        #region Business Properties and Methods

        #region Properties

        private static readonly PropertyInfo<int> AssetUsageIDProperty = 
            RegisterProperty<int>(typeof(TLAssetUsage), new PropertyInfo<int>("AssetUsageID", "Asset Usage ID"));
        /// <summary>
        /// Gets the Asset Usage ID.
        /// </summary>
        /// <value>The Asset Usage ID.</value>
        public int AssetUsageID
        {
            get { return GetProperty(AssetUsageIDProperty); }
        }


        private static readonly PropertyInfo<string> AssetUsageProperty = 
            RegisterProperty<string>(typeof(TLAssetUsage), new PropertyInfo<string>("AssetUsage", "Asset Usage"));
        /// <summary>
        /// Gets or sets the Asset Usage.
        /// </summary>
        /// <value>The Asset Usage.</value>
        public string AssetUsage
        {
            get { return GetProperty(AssetUsageProperty); }
            set { SetProperty(AssetUsageProperty, value); }
        }


        private static readonly PropertyInfo<string> AssetUsageDescProperty = 
            RegisterProperty<string>(typeof(TLAssetUsage), new PropertyInfo<string>("AssetUsageDesc", "Asset Usage Description"));
        /// <summary>
        /// Gets or sets the Asset Usage Description.
        /// </summary>
        /// <value>The Asset Usage Description.</value>
        public string AssetUsageDesc
        {
            get { return GetProperty(AssetUsageDescProperty); }
            set { SetProperty(AssetUsageDescProperty, value); }
        }


        private static readonly PropertyInfo<bool> IsObsoleteProperty = 
            RegisterProperty<bool>(typeof(TLAssetUsage), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Gets or sets the Is Obsolete.
        /// </summary>
        /// <value><c>true</c> if Is Obsolete; otherwise, <c>false</c>.</value>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }


        /// <summary>
        /// Snapshot of the code as loaded; CheckUpdate compares against it to decide which
        /// duplicate checks are needed.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalAssetUsageProperty = 
            RegisterProperty<string>(typeof(TLAssetUsage), new PropertyInfo<string>("OriginalAssetUsage", "Original Asset Usage"));
        /// <summary>
        /// Gets the Original Asset Usage.
        /// </summary>
        /// <value>The Original Asset Usage.</value>
        public string OriginalAssetUsage
        {
            get { return GetProperty(OriginalAssetUsageProperty); }
        }


        private static readonly PropertyInfo<string> OriginalAssetUsageDescProperty = 
            RegisterProperty<string>(typeof(TLAssetUsage), new PropertyInfo<string>("OriginalAssetUsageDesc", "Original Asset Usage Description"));
        /// <summary>
        /// Gets the Original Asset Usage Description.
        /// </summary>
        /// <value>The Original Asset Usage Description.</value>
        public string OriginalAssetUsageDesc
        {
            get { return GetProperty(OriginalAssetUsageDescProperty); }
        }


        /// <summary>
        /// The checksum is excluded from undo, so cancelling an edit does not roll it back and it
        /// keeps matching the stored row.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = 
            RegisterProperty<uint>(typeof(TLAssetUsage), new PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        /// Gets the Checksum.
        /// </summary>
        /// <value>The Checksum.</value>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        #endregion

        #region Rules

        /// <summary>
        /// The code, not the numeric ID, is the identity, so two objects with the same code compare
        /// as the same entity.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty<string>(AssetUsageProperty);
        }

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new Required(AssetUsageProperty));
            BusinessRules.AddRule(new Required(AssetUsageDescProperty));
            // The code is at most 3 characters and the description at most 60; both are required.
            BusinessRules.AddRule(new MaxLength(AssetUsageProperty, 3));
            BusinessRules.AddRule(new MaxLength(AssetUsageDescProperty, 60));
        }
        #endregion

        #endregion

        #region Factory Methods

        /// <summary>
        /// Determines whether this instance [can add object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can add object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can delete object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can delete object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can edit object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can edit object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Creates a new <see cref="TLAssetUsage"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="TLAssetUsage"/> object.</returns>
        public static TLAssetUsage NewTLAssetUsage()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAssetUsage"));

            return DataPortal.Create<TLAssetUsage>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLAssetUsage"/> object, based on given parameters.
        /// </summary>
        /// <param name="assetUsage">The AssetUsage parameter of the TLAssetUsage to fetch.</param>
        /// <returns>A reference to the fetched <see cref="TLAssetUsage"/> object.</returns>
        public static TLAssetUsage Get(string assetUsage)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAssetUsage"));

            return DataPortal.Fetch<TLAssetUsage>(assetUsage);
        }

        /// <summary>
        /// Factory method. Deletes a specific <see cref="TLAssetUsage"/> instance.
        /// </summary>
        /// <param name="assetUsage">The AssetUsage of the item to be deleted.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(string assetUsage)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLAssetUsage"));

            DataPortal.Delete<TLAssetUsage>(new SingleCriteria<TLAssetUsage, string>(assetUsage));
        }

        /// <summary>
        /// Factory method. Saves a specific <see cref="TLAssetUsage"/> instance.
        /// </summary>
        public new TLAssetUsage Save()
        {
            // Each check throws a SecurityException before anything is sent; the edit check also
            // applies to inserts and deletes.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLAssetUsage"));
            if (IsNew && !CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAssetUsage"));
            }
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLAssetUsage"));

            return base.Save();
        }
        #endregion

        #region CSLA Framework Data Access

        /// <summary>
        /// Create default value(s)
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Runs the rules at once, so a new object with empty code and description starts out
            // invalid.
            CheckObjectRules();
        }

        /// <summary>
        /// Loads a <see cref="TLAssetUsage"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The AssetUsage of the TLAssetUsage to fetch.</param>
        private void DataPortal_Fetch(string criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetUsageGet"))
                {
                    // Looks the row up by its code; if no row comes back, a DataPortalException is
                    // thrown instead of returning an empty object.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetUsage", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLAssetUsageGet, this);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Loads the data from the database.
        /// </summary>
        /// <param name="dr">NullableDataReader that wraps an open data base connection.</param>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(AssetUsageIDProperty, dr.GetInt32("AssetUsageID"));
            LoadProperty(AssetUsageProperty, dr.GetString("AssetUsage"));
            LoadProperty(AssetUsageDescProperty, dr.GetString("AssetUsageDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // The originals are copied from the values just loaded, so they must come after the
            // code and description are read.
            LoadProperty(OriginalAssetUsageProperty, ReadProperty(AssetUsageProperty));
            LoadProperty(OriginalAssetUsageDescProperty, ReadProperty(AssetUsageDescProperty));
            // The checksum is taken last, over the full field set, so it reflects every loaded
            // value; CheckConcurrency compares against it.
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }
        

        /// <summary>
        /// Inserts a new <see cref="TLAssetUsage"/> object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Duplicates are refused before the insert runs, inside the same transaction
                // scope.
                CheckInsert(
                    ReadProperty(AssetUsageProperty), 
                    ReadProperty(AssetUsageDescProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetUsageInsert"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetUsageID", DbType.Int32));

                    //Execute the Insert Command
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLAssetUsageNew, this);
                    // The new ID is only known from the output parameter after the call, and the
                    // checksum is refreshed so a later update passes the concurrency check.
                    LoadProperty(AssetUsageIDProperty, (int)cmd.Parameters["@p_AssetUsageID"].Value);
                    LoadProperty(OriginalAssetUsageProperty, ReadProperty(AssetUsageProperty));
                    LoadProperty(OriginalAssetUsageDescProperty, ReadProperty(AssetUsageDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }
        /// <summary>
        /// Sets the stored procedure parameters.
        /// </summary>
        /// <param name="ctx">The ZENNOTIA SQL client connection object.</param>
        /// <param name="cmd">The command.</param>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetUsage", ReadProperty(AssetUsageProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetUsageDesc", ReadProperty(AssetUsageDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }

        /// <summary>
        /// Updates in the database all changes made to the <see cref="TLAssetUsage"/> object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("AssetUsage DataPortal_Update");
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The stored row is compared with this copy first; if another user changed it
                // since loading, the update is refused.
                CheckConcurrency(
                    ReadProperty(AssetUsageIDProperty));
                CheckUpdate(
                    ReadProperty(AssetUsageProperty), 
                    ReadProperty(AssetUsageDescProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetUsageUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetUsageID", ReadProperty(AssetUsageIDProperty)));
                    //Execute the Update Command
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLAssetUsageUpdate, this);
                    LoadProperty(OriginalAssetUsageProperty, ReadProperty(AssetUsageProperty));
                    LoadProperty(OriginalAssetUsageDescProperty, ReadProperty(AssetUsageDescProperty));
                    // The checksum is refreshed after the write so that a second save of this same
                    // instance is not taken as a concurrent edit.
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Deletes the <see cref="TLAssetUsage"/> object from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("AssetUsage DataPortal_Delete");
            // Deletion goes by numeric ID, so a code that was changed but not yet saved still
            // finds its row.
            DataPortal_Delete(this.ReadProperty(AssetUsageIDProperty));
        }

        /// <summary>
        /// Deletes the <see cref="TLAssetUsage"/> object from database.
        /// </summary>
        /// <param name="criteria">The AssetUsageID of the item to be deleted.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Test for value changes
                CheckConcurrency(criteria);

                // Test for foreign key violation
                if (ForeignKeyInfoList.GetForeignKeyCount("AssetUsage", ReadProperty(OriginalAssetUsageProperty)) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }


                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetUsageDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetUsageID", criteria));
                    //Execute the Delete Command
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLAssetUsageDelete, this);
                }
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Checks the insert.
        /// </summary>
        /// <param name="assetUsage">The asset usage.</param>
        /// <param name="assetUsageDesc">The asset usage desc.</param>
        private void CheckInsert(string assetUsage, string assetUsageDesc)
        {
            bool found = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetUsageGet"))
                {
                    // Check if a record with the same Unique Key already exist
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetUsage", assetUsage));
                    // A code match is checked first; the description is only checked when the code
                    // is free.
                    found = (!object.Equals(cmd.ExecuteScalar(), null));
                    if (!found)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetUsageDesc", assetUsageDesc));
                        // The code parameter is cleared so the second call searches by description
                        // alone; a match on either counts as a duplicate.
                        cmd.Parameters["@p_AssetUsage"].Value = null;
                        found = (!object.Equals(cmd.ExecuteScalar(), null));
                    }
                }
            }
            //Check for duplicate
            if (found)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }
        /// <summary>
        /// Checks the concurrency.
        /// </summary>
        /// <param name="assetUsageID">The asset usage ID.</param>
        private void CheckConcurrency(int assetUsageID)
        {
            TLAssetUsage temp = null;

            // Get the current stored value
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetUsageGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetUsageID", assetUsageID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            temp = new TLAssetUsage(dr);
                        }
                    }
                }
            }
            // A row that no longer exists is reported separately from a concurrent edit.
            if (object.Equals(temp, null))
            { throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLAssetUsage"), this); }
            // The checksum of the stored row is recomputed by loading it into a temporary object,
            // then compared with the one taken when this copy was loaded.
            if (ReadProperty(Crc32Property).Equals(temp.Crc32).Equals(false))
            { throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLAssetUsage"), this); }
        }
        /// <summary>
        /// Checks the update.
        /// </summary>
        /// <param name="assetUsage">The asset usage.</param>
        /// <param name="assetUsageDesc">The asset usage desc.</param>
        private void CheckUpdate(string assetUsage, string assetUsageDesc)
        {
            bool found = false;
            ChangeState stat = Function.GetChangeState(
                ReadProperty(OriginalAssetUsageProperty), assetUsage,
                ReadProperty(OriginalAssetUsageDescProperty), assetUsageDesc);
            // When neither code nor description changed, no duplicate check runs, so toggling
            // IsObsolete alone never hits the database here.
            if (stat.Equals(ChangeState.NoChange)) { return; }

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAssetUsageGet"))
                {
                    // Verify key changed 
                    if (stat.Equals(ChangeState.ParamOneOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetUsage", assetUsage));
                        found = (!object.Equals(cmd.ExecuteScalar(), null));
                    }
                    else if (stat.Equals(ChangeState.ParamTwoOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetUsageDesc", assetUsageDesc));
                        found = (!object.Equals(cmd.ExecuteScalar(), null));
                    }
                    else
                    {
                        // Check if the record with the same Unique Key already exist
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetUsage", assetUsage));
                        found = (!object.Equals(cmd.ExecuteScalar(), null));
                        if (!found)
                        {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetUsageDesc", assetUsageDesc));
                            cmd.Parameters["@p_AssetUsage"].Value = null;
                            found = (!object.Equals(cmd.ExecuteScalar(), null));
                        }
                    }
                }
            }
            //Check for duplicate
            if (found)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }
        #endregion
    }
}
