/*
 * Holds one link between a part and a substitute part as a Csla business object, keyed by the pair
 * PartID and PartSubstituteID. Rows from Inventory.PartSubstituteGet reach the properties only
 * through Fetch, whether loaded by Get, by the reader constructor, or as a list child through
 * NewPartSubstitute(rdr). Insert, update and delete each run a stored procedure. Insert first
 * resolves the substitute's id from its part number and storeroom, and refuses a link that is
 * already stored. Delete compares the Crc32 held here with that of the stored row, which is why
 * Insert and Update reload Crc32 from the stored row when they finish.
 */
#region

using System;
using System.Data;
using System.Security;
using System.Security.Principal;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

#endregion

namespace FASTER.Business.Part
{
    /// <summary>
    /// PartSubstitute: PartSubstitute BusinessObject
    /// </summary>
    [Serializable]
    public class PartSubstitute : BusinessBase<PartSubstitute>
    {
        #region Business Methods

        #region Properties

        /// <summary>
        /// PartID and PartSubstituteID together are the identity used by GetIdValue, Criteria and
        /// every stored procedure call in this class.
        /// </summary>
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(typeof(PartSubstitute),
            new PropertyInfo<int>("PartID", "Part ID"));
        /// <summary>
        /// Part ID
        /// </summary>
        public int PartID
        {
            // The public setters go through SetProperty, which marks the object dirty; Fetch and
            // the insert lookup use LoadProperty, which does not.
            get { return GetProperty(PartIDProperty); }
            set { SetProperty(PartIDProperty, value); }
        }

        private static readonly PropertyInfo<int> PartSubstituteIDProperty =
            RegisterProperty<int>(typeof(PartSubstitute),
                new PropertyInfo<int>("PartSubstituteID", "Part Substitute ID"));
        /// <summary>
        /// Part Substitute ID
        /// </summary>
        public int PartSubstituteID
        {
            get { return GetProperty(PartSubstituteIDProperty); }
            set { SetProperty(PartSubstituteIDProperty, value); }
        }

        /// <summary>
        /// DataPortal_Insert looks up PartNumber together with Storeroom to find the substitute
        /// part, and the id it finds replaces any PartSubstituteID assigned before the save.
        /// </summary>
        private static readonly PropertyInfo<string> PartNumberProperty =
            RegisterProperty<string>(typeof(PartSubstitute), new PropertyInfo<string>("PartNumber", "Part Number"));
        /// <summary>
        /// Part Number
        /// </summary>
        public string PartNumber
        {
            get { return GetProperty(PartNumberProperty); }
            set { SetProperty(PartNumberProperty, value); }
        }

        private static readonly PropertyInfo<string> StoreroomProperty =
            RegisterProperty<string>(typeof(PartSubstitute), new PropertyInfo<string>("Storeroom", "Storeroom"));
        /// <summary>
        /// Storeroom
        /// </summary>
        public string Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
            set { SetProperty(StoreroomProperty, value); }
        }

        /// <summary>
        /// StoreroomDesc, PartName and PartDesc have only getters, so their values come solely from
        /// the columns that Fetch reads.
        /// </summary>
        private static readonly PropertyInfo<string> StoreroomDescProperty =
            RegisterProperty<string>(typeof(PartSubstitute),
                new PropertyInfo<string>("StoreroomDesc", "Storeroom Description"));
        /// <summary>
        /// StoreroomDesc
        /// </summary>
        public string StoreroomDesc
        {
            get { return GetProperty(StoreroomDescProperty); }
        }

        private static readonly PropertyInfo<string> PartNameProperty =
            RegisterProperty<string>(typeof(PartSubstitute), new PropertyInfo<string>("PartName", "Part Name"));
        /// <summary>
        /// PartName
        /// </summary>
        public string PartName
        {
            get { return GetProperty(PartNameProperty); }
        }

        private static readonly PropertyInfo<string> PartDescProperty =
            RegisterProperty<string>(typeof(PartSubstitute),
                new PropertyInfo<string>("PartDesc", "Part Description"));
        /// <summary>
        /// PartDesc
        /// </summary>
        public string PartDesc
        {
            get { return GetProperty(PartDescProperty); }
        }

        /// <summary>
        /// The merged-into pair is sent only by DataPortal_Update. Fetch never loads it, so on a
        /// fetched object it stays null until a setter assigns it.
        /// </summary>
        private static readonly PropertyInfo<int?> MergedIntoPartIDProperty =
            RegisterProperty<int?>(c => c.MergedIntoPartID);
        /// <summary>
        /// MergedIntoPartID
        /// </summary>
        public int? MergedIntoPartID
        {
            get { return GetProperty(MergedIntoPartIDProperty); }
            set { SetProperty(MergedIntoPartIDProperty, value); }
        }

        private static readonly PropertyInfo<int?> MergedIntoPartSubstituteIDProperty =
            BusinessBase<PartSubstitute>.RegisterProperty<int?>(p => p.MergedIntoPartSubstituteID);
        /// <summary>
        /// MergedIntoPartSubstituteID
        /// </summary>
        public int? MergedIntoPartSubstituteID
        {
            get { return GetProperty(MergedIntoPartSubstituteIDProperty);}
            set { SetProperty(MergedIntoPartSubstituteIDProperty, value); }
            }

        /// <summary>
        /// Crc32 has no setter. It changes only through LoadProperty in Fetch and
        /// LoadStoredChecksum, and CheckConcurrency compares it with the stored row's value before
        /// a delete.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property =
            RegisterProperty<uint>(typeof(PartSubstitute), new PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        /// Crc32
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Private, so instances come only from the factory methods, the data portal or the reader
        /// constructor.
        /// </summary>
        private PartSubstitute()
        {
        }

        /// <summary>
        /// GetStored uses this constructor to build a comparison copy of the stored row; marking it
        /// old keeps the copy from counting as new.
        /// </summary>
        internal PartSubstitute(NullableDataReader rdr)
        {
            /* 'mark as old' before set and load property. 
            * Because 'BindingApplyNew' does *not* set the state properly */
            MarkOld();

            Fetch(rdr);
        }

        #endregion

        /// <summary>
        /// Identity is the link, PartID plus PartSubstituteID, so the list finds and removes the
        /// link asked for among the substitutes of one part.
        /// </summary>
        protected override object GetIdValue()
        {
            return String.Format("{0}:{1}", ReadProperty(PartIDProperty), ReadProperty(PartSubstituteIDProperty));
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Determines whether user have permission to add new PartSubstitute object
        /// </summary>
        /// <returns>true/false</returns>
        public static bool CanAddObject()
        {
            // Each Can method asks PartPermission about one PartPerm value; the factories and Save
            // call them before any data portal work starts.
            return PartPermission.Check(PartPerm.AddPartSubstitute);
        }

        /// <summary>
        /// Determines whether user have permission to view PartSubstitute object
        /// </summary>
        /// <returns>true/false</returns>
        public static bool CanGetObject()
        {
            return PartPermission.Check(PartPerm.ViewPartSubstitute);
        }

        /// <summary>
        /// Determines whether user have permission to delete PartSubstitute object
        /// </summary>
        /// <returns>true/false</returns>
        public static bool CanDeleteObject()
        {
            return PartPermission.Check(PartPerm.DeletePartSubstitute);
        }

        /// <summary>
        /// add new PartSubstitute object
        /// </summary>
        /// <returns>PartSubstitute object</returns>
        public static PartSubstitute NewPartSubstitute()
        {
            // The permission check runs before DataPortal.Create, which then runs
            // DataPortal_Create on the caller's side because of RunLocal.
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartSubstitute"));
            return DataPortal.Create<PartSubstitute>();
        }

        /// <summary>
        /// add new child PartSubstitute object
        /// </summary>
        /// <returns> PartSubstitute object</returns>
        public static PartSubstitute NewPartSubstitute(NullableDataReader rdr)
        {
            // PartSubstituteList calls this while reading rows, so even loading an existing link
            // needs the add permission. CreateChild passes the reader on to Child_Create(rdr).
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartSubstitute"));
            return DataPortal.CreateChild<PartSubstitute>(rdr);
        }

        /// <summary>
        /// get existing PartSubstitute object
        /// </summary>
        /// <returns> PartSubstitute object</returns>
        public static PartSubstitute Get(int partID, int partSubstituteID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartSubstitute"));
            // Criteria carries the pair to DataPortal_Fetch(Criteria), which throws
            // DataPortalException when no row matches.
            return DataPortal.Fetch<PartSubstitute>(new Criteria(partID, partSubstituteID));
        }

        /// <summary>
        /// delete existing PartSubstitute object
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int partID, int partSubstituteID)
        {
            // The method is marked Obsolete with error set to true, so any call to it fails to
            // compile.
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "PartSubstitute"));
            DataPortal.Delete<PartSubstitute>(new Criteria(partID, partSubstituteID));
        }

        /// <summary>
        /// Save existing PartSubstitute
        /// </summary>
        public new PartSubstitute Save()
        {
            // An object that is both new and deleted needs both permissions, and the delete
            // permission is checked first.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "PartSubstitute"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartSubstitute"));
            // Both checks are done here, before base.Save, so a refused save never reaches the
            // data portal.
            return base.Save();
        }

        #endregion

        #region Data Access

        #region RegionCode

        /// <summary>
        /// Called by the server-side DataPortal to create a new object.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // No database work happens here; CheckObjectRules is the only call.
            CheckObjectRules();
        }

        private void Child_Create(NullableDataReader rdr)
        {
            // The base Child_Create runs first. MarkOld follows because the row already exists in
            // the database, so a later save does not treat the item as new. Fetch then loads the
            // columns.
            Child_Create();
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region Get Part Substitute

        /// <summary>
        /// Retrieve existing PartSubstitute
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            // Every database call in this class opens its own manager through
            // GetMultiTennantManager(null). Here PartSubstituteGet receives both ids to select the
            // single link.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartSubstituteGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", criteria.PartID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartSubstituteID", criteria.PartSubstituteID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        /* fetch, otherwise throw dataportalexception */
                        if (dr.Read())
                        {
                            // Only the first row is read. A missing row throws with the
                            // PartSubstituteGet message, so the caller never receives an empty
                            // object.
                            Fetch(dr);
                        }
                        else
                        {
                            var msg = ExceptionResources.PartSubstituteGet;
                            throw new DataPortalException(msg, this);
                        }

                    }
                }
            }
        }

        #region support

        /// <summary>
        /// Columns are read by name. The two ids use GetInt32, and the five text columns use
        /// GetNullableString.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
            LoadProperty(PartSubstituteIDProperty, dr.GetInt32("PartSubstituteID"));
            LoadProperty(PartNumberProperty, dr.GetNullableString("PartNumber"));
            LoadProperty(StoreroomProperty, dr.GetNullableString("Storeroom"));
            LoadProperty(StoreroomDescProperty, dr.GetNullableString("StoreroomDesc"));
            LoadProperty(PartNameProperty, dr.GetNullableString("PartName"));
            LoadProperty(PartDescProperty, dr.GetNullableString("PartDesc"));
            // Crc32 is loaded after the other fields, from FieldManager.GetChecksum. GetStored
            // builds its copy through this same method, so CheckConcurrency compares two values
            // produced the same way.
            LoadProperty(Crc32Property, FieldManager.GetChecksum());
        }

        #endregion

        #endregion

        #region Create PartSubstitute

        /// <summary>
        /// Insert new PartSubstitute
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // The order of steps is: resolve the substitute id, reject a duplicate link, insert
            // the link, then reload the stored checksum.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The substitute part must already exist under this PartNumber and Storeroom.
                // CheckInsert loads its id into PartSubstituteID, or throws EntityNotExist.
                CheckInsert(ReadProperty(PartNumberProperty), ReadProperty(StoreroomProperty));

                // With the id resolved, the second CheckInsert throws EntityExist when
                // PartSubstituteGet already returns the pair, so a stored link is not inserted
                // again. A resolved id of 0 skips this check.
                if (ReadProperty(PartSubstituteIDProperty) != 0)
                    CheckInsert(ReadProperty(PartIDProperty), ReadProperty(PartSubstituteIDProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartSubstituteInsert"))
                {
                    // Only the key pair is sent to the insert procedure; none of the text
                    // properties are written.
                    SetParameters(ctx, cmd);

                    cmd.ExecuteNonQuery(true).CheckRowsAffected(true,
                        ExceptionResources.PartSubstituteNew, this);

                    // Reload Crc32 from the stored row so that a later delete of this object
                    // passes CheckConcurrency. Without this step, a new object's Crc32 would still
                    // be 0.
                    LoadStoredChecksum(ReadProperty(PartIDProperty), ReadProperty(PartSubstituteIDProperty));
                }
            }
        }

        /// <summary>
        /// Insert and update share this method. DataPortal_Update adds its merged-into and user
        /// parameters after these two.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", ReadProperty(PartIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartSubstituteID", ReadProperty(PartSubstituteIDProperty)));
        }

        #endregion

        #region Delete PartSubstitute

        /// <summary>
        /// Delete existing PartSubstitute
        /// </summary>
        private void Child_DeleteSelf()
        {
            // Builds Criteria from the object's own ids, so the child path shares
            // DataPortal_Delete, including its concurrency check.
            DataPortal_Delete(new Criteria(ReadProperty(PartIDProperty), ReadProperty(PartSubstituteIDProperty)));
        }

        #endregion

        #region Update PartSubstitute

        /// <summary>
        /// Update existing PartSubstitute
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("PartSubstitute DataPortal_Update");
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartSubstituteUpdate"))
                {
                    SetParameters(ctx, cmd);
                    // The merged-into ids may be null. They go to the procedure together with the
                    // key pair and the current user's name taken from ApplicationContext.User.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MergedIntoPartID", ReadProperty(MergedIntoPartIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MergedIntoPartSubstituteID", ReadProperty(MergedIntoPartSubstituteIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

                    cmd.ExecuteNonQuery(true).CheckRowsAffected(true,
                        ExceptionResources.PartSubstituteUpdate, this);

                    // As in the insert, Crc32 is reloaded from the stored row so that the next
                    // delete compares against what the update left in the database.
                    LoadStoredChecksum(ReadProperty(PartIDProperty), ReadProperty(PartSubstituteIDProperty));
                }
            }
        }

        /// <summary>
        /// Csla calls this when a parent saves the object as a child; it runs the same update as a
        /// root save.
        /// </summary>
        private void Child_Update()
        {
            DataPortal_Update();
        }

        #endregion

        #region Delete PartSubstitute

        /// <summary>
        /// Delete existing PartSubstitute
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("PartSubstitute DataPortal_Delete");
            // The root delete and the child delete both end in DataPortal_Delete, keyed by the
            // object's current ids.
            DataPortal_Delete(new Criteria(ReadProperty(PartIDProperty), ReadProperty(PartSubstituteIDProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Runs before the delete procedure. It throws EntityNotExist if the row is gone,
                // and ConcurrencyException if the row's Crc32 now differs from the value held
                // here; either way nothing is deleted.
                CheckConcurrency(criteria.PartID, criteria.PartSubstituteID);

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartSubstituteDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", criteria.PartID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartSubstituteID", criteria.PartSubstituteID));
                    // The current user's name goes with the delete just as it does with the
                    // update.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

                    cmd.ExecuteNonQuery(true).CheckRowsAffected(true,
                        ExceptionResources.PartSubsituteDelete, this);
                }
            }
        }

        /// <summary>
        /// PartSubstituteList.Update calls this and DeleteSelf directly, bypassing the data portal
        /// and its Transactional attributes.
        /// </summary>
        internal void Update()
        {
            DataPortal_Update();
        }

        internal void DeleteSelf()
        {
            DataPortal_DeleteSelf();
        }
        #endregion

        #region support

        #region check

        /// <param name="partNumber"></param>
        /// <param name="storeroom"></param>
        private void CheckInsert(string partNumber, string storeroom)
        {
            // Throws EntityNotExist unless the scalar is non-null. A non-null value is cast to int
            // and loaded as PartSubstituteID with LoadProperty, so the lookup does not mark the
            // object dirty.
            var isExist = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartNumberIsExists"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartNumber", partNumber));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", storeroom));

                    var result = cmd.ExecuteScalar();
                    if (result != null)
                    {
                        // This is the side effect DataPortal_Insert relies on: the id found here
                        // is the one that is inserted and checked for duplicates next.
                        this.LoadProperty(PartSubstituteIDProperty, (int)result);
                        isExist = true;
                    }
                }
            }

            /* entity bulunamadý */
            if (!isExist)
                throw new DataPortalException(StringResources.EntityNotExist, this);
        }

        /// <param name="partID"></param>
        /// <param name="partSubstituteID"></param>
        private void CheckInsert(int partID, int partSubstituteID)
        {
            // A different question from the overload above: it asks whether the pair is already
            // linked, not whether a part exists.
            var result = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartSubstituteGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", partID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartSubstituteID", partSubstituteID));

                    // Any non-null first value returned by PartSubstituteGet counts as an existing
                    // link.
                    result = !object.Equals(cmd.ExecuteScalar(), null);
                }
            }

            // Throws EntityExist when the link is found; when nothing is found, the method returns
            // silently.
            if (result)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <param name="partID"></param>
        /// <param name="partSubstituteID"></param>
        private void CheckConcurrency(int partID, int partSubstituteID)
        {
            /* existing data; without a row it is null and the next check throws EntityNotExist */
            var data = GetStored(partID, partSubstituteID);

            /* data bulunamadý */
            if (object.Equals(data, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, typeof(PartSubstitute).Name),
                    this);

            /* concurrency check */
            if (!ReadProperty(Crc32Property).Equals(data.Crc32))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException,
                    typeof(PartSubstitute).Name), this);
        }

        /// <summary>
        /// Loads the checksum of the stored row, read as the concurrency check reads it.
        /// </summary>
        private void LoadStoredChecksum(int partID, int partSubstituteID)
        {
            // When the row cannot be read back, Crc32 keeps its previous value.
            var data = GetStored(partID, partSubstituteID);
            if (!object.Equals(data, null))
                LoadProperty(Crc32Property, data.Crc32);
        }

        /// <summary>
        /// The stored row for the pair, or null when there is none. Only the first row is used.
        /// </summary>
        private PartSubstitute GetStored(int partID, int partSubstituteID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartSubstituteGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", partID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartSubstituteID", partSubstituteID));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // A full PartSubstitute is built through the reader constructor even
                        // though callers use only its Crc32.
                        if (rdr.Read())
                            return new PartSubstitute(rdr);
                    }
                }
            }
            return null;
        }

        #endregion


        #region nested type: Criteria

        /// <summary>
        /// Marked Serializable so the pair can travel through the data portal; both ids are fixed
        /// at construction.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _partID;
            private readonly int _partSubstituteID;


            public int PartID
            {
                get { return _partID; }
            }

            public int PartSubstituteID
            {
                get { return _partSubstituteID; }
            }

            public Criteria(int partID, int partSubstituteID)
            {
                _partID = partID;
                _partSubstituteID = partSubstituteID;
            }
        }

        #endregion

        #endregion

        #endregion
    }
}
