namespace FASTER.Business.Part
{
    using System;
    using System.Data;
    using System.Security;

    using Csla;

    using FASTER.Application.Common;

    /// <summary>
    /// ReceiveLineItem Child Object
    /// </summary>
    [Serializable]
    public class PackingSlipReceiveLineItem : BusinessBase<PackingSlipReceiveLineItem>
    {
        #region Private Properties

        private static readonly PropertyInfo<int> PackingSlipIDProperty = RegisterProperty<int>(typeof(PackingSlipReceiveLineItem), new PropertyInfo<int>("PackingSlipID", "PackingSlipID"));
        private static readonly PropertyInfo<int> ReceiveLineItemIDProperty = RegisterProperty<int>(typeof(PackingSlipReceiveLineItem), new PropertyInfo<int>("ReceiveLineItemID", "ReceiveLineItemID"));
        /// <summary>
        /// The checksum is excluded from undo, so cancelling edits does not roll back the value
        /// used for the concurrency check.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(PackingSlipReceiveLineItem), new PropertyInfo<uint>("Crc32", "Checksum"));
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets object property PackingSlipID value.
        /// </summary>
        public int PackingSlipID
        {
            get { return GetProperty(PackingSlipIDProperty); }
            set { SetProperty(PackingSlipIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets object property ReceiveLineItemID value.
        /// </summary>
        public int ReceiveLineItemID
        {
            get { return GetProperty(ReceiveLineItemIDProperty); }
            set { SetProperty(ReceiveLineItemIDProperty, value); }
        }

        /// <summary>
        /// Gets property Crc32 value.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion
        #region Authorization Rules
        /// <summary>
        /// Add common object authorization rules.
        /// </summary>
        private static void AddObjectAuthorizationRules()
        {
        }

        /// <summary>
        /// Gets a value indicating whether the current user 
        /// is authorized to Add the <see cref="PackingSlipReceiveLineItem"/> 
        /// service characteristic.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Gets a value indicating whether the current user 
        /// is authorized to delete the <see cref="PackingSlipReceiveLineItem"/> 
        /// service characteristic.
        /// </summary>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Gets a value indicating whether the current user is 
        /// authorized to get the <see cref="PackingSlipReceiveLineItem"/> service characteristic.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Create a new instance of the <see cref="PackingSlipReceiveLineItem"/> class.
        /// </summary>
        /// <returns>A <see cref="PackingSlipReceiveLineItem"/> object.</returns>        
        public static PackingSlipReceiveLineItem NewPackingSlipReceiveLineItem()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PackingSlipReceiveLineItem"));
            }

            return DataPortal.Create<PackingSlipReceiveLineItem>();
        }

        /// <summary>
        /// Load a <see cref="PackingSlipReceiveLineItem"/> object by id.    
        /// </summary>
        /// <returns>A <see cref="PackingSlipReceiveLineItem"/> object.</returns>
        public static PackingSlipReceiveLineItem GetPackingSlipReceiveLineItem(int packingSlipID, int receiveLineItemID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PackingSlipReceiveLineItem"));
            }

            return DataPortal.Fetch<PackingSlipReceiveLineItem>(new Criteria(packingSlipID, receiveLineItemID));
        }

        /// <summary>
        /// Load a <see cref="PackingSlipReceiveLineItem"/> object by id.    
        /// </summary>
        /// <returns>A <see cref="PackingSlipReceiveLineItem"/> object.</returns>
        public static PackingSlipReceiveLineItem GetPackingSlipReceiveLineItem(int receiveLineItemID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PackingSlipReceiveLineItem"));
            }

            return DataPortal.Fetch<PackingSlipReceiveLineItem>(receiveLineItemID);
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="PackingSlipReceiveLineItem"/> class.
        /// </summary>
        private PackingSlipReceiveLineItem()
        { }

        /// <summary>
        /// Load a <see cref="PackingSlipReceiveLineItem"/> object from the database.
        /// </summary>        
        internal PackingSlipReceiveLineItem(NullableDataReader rdr)
        {
            // Mark as old because it was loaded from the database.
            MarkOld();
            // MarkOld runs before Fetch so the object counts as existing, and Fetch computes the
            // checksum from the loaded fields.
            Fetch(rdr);
        }
        #endregion

        #region Data Access
        /// <summary>
        /// Save the object to the database.
        /// </summary>
        public new PackingSlipReceiveLineItem Save()
        {
            if (IsNew && !CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PackingSlipReceiveLineItem"));
            }

            return base.Save();
        }

        /// <summary>
        /// Delete an existing <see cref="PackingSlipReceiveLineItem"/> object from the 
        /// database.
        /// </summary>
        public static void DeletePackingSlipReceiveLineItem(int packingSlipID, int receiveLineItemID)
        {
            if (!CanDeleteObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Invoice"));
            }

            // Deleting by criteria loads no object, so the checksum compared in CheckConcurrency
            // keeps its default value.
            DataPortal.Delete<PackingSlipReceiveLineItem>(new Criteria(packingSlipID, receiveLineItemID));
        }  

        /// <summary>
        /// Loads a <see cref="PackingSlipReceiveLineItem"/> by using the specified criteria.
        /// </summary>
        /// <param name="criteria">The single purchasing criteria.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager innerCon = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper innerCmd = innerCon.CreateCommand(CommandType.StoredProcedure, "Inventory.PackingSlipReceiveLineItemGet"))
                {
                    innerCmd.Parameters.Add(innerCon.CreateParameter("@p_PackingSlipID", criteria.PackingSlipID));
                    innerCmd.Parameters.Add(innerCon.CreateParameter("@p_ReceiveLineItemID", criteria.ReceiveLineItemID));
                    using (NullableDataReader rdr = new NullableDataReader(innerCmd.ExecuteReader()))
                    {
                        // Only the first row is read. Having no row throws rather than returning
                        // an empty item.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.PackingSlipReceiveLineItemGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="PackingSlipReceiveLineItem"/> by its receive line item ID.
        /// </summary>
        /// <param name="receiveLineItemID">The receive line item ID.</param>
        private void DataPortal_Fetch(int receiveLineItemID)
        {
            using (ZennotiaConnectionManager innerCon = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper innerCmd = innerCon.CreateCommand(CommandType.StoredProcedure, "Inventory.PackingSlipReceiveLineItemGet"))
                {
                    // Only the line item ID is bound here, so the first row returned for that ID
                    // is used.
                    innerCmd.Parameters.Add(innerCon.CreateParameter("@p_ReceiveLineItemID", receiveLineItemID));
                    using (NullableDataReader rdr = new NullableDataReader(innerCmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.PackingSlipReceiveLineItemGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Insert a new <see cref="PackingSlipReceiveLineItem"/> into the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager innerCon = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper innerCmd = innerCon.CreateCommand(CommandType.StoredProcedure, "Inventory.PackingSlipReceiveLineItemInsert"))
                {
                    innerCmd.Parameters.Add(innerCon.CreateParameter("@p_PackingSlipID", ReadProperty(PackingSlipIDProperty)));
                    innerCmd.Parameters.Add(innerCon.CreateParameter("@p_ReceiveLineItemID", ReadProperty(ReceiveLineItemIDProperty)));

                    // The error resource passed here belongs to Invoice insertion.
                    Function.CheckRowsAffected(innerCmd.ExecuteNonQuery(), true, ExceptionResources.InvoiceNew, this);

                    // The checksum is recomputed from the fields just written, so a later delete
                    // can compare it with a fresh read.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                    Logger.Bug("Fetch Crc32: {0}", ReadProperty(Crc32Property));
                }
            }
        }

        /// <summary>
        /// Delete packing slip receive line item from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // The delete reuses the criteria path with this object's own IDs, so CheckConcurrency
            // compares this instance's checksum.
            DataPortal_Delete(new Criteria(GetProperty(PackingSlipIDProperty), GetProperty(ReceiveLineItemIDProperty)));
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(PackingSlipIDProperty, rdr.GetInt32("PackingSlipID"));
            LoadProperty(ReceiveLineItemIDProperty, rdr.GetInt32("ReceiveLineItemID"));
            // The checksum must be computed after both IDs are loaded, because it is derived from
            // the field manager's current values.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager)); 
        }

        /// <summary>
        /// Delete packing slip receive line item from database by criteria.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(Criteria criteria)
        {
            using (ZennotiaConnectionManager innerCon = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check runs before the delete. A row that is missing or has a
                // different checksum throws, and nothing is deleted.
                CheckConcurrency(criteria.PackingSlipID, criteria.ReceiveLineItemID);  

                // Deletes the packing slip receive line item data.
                using (CommandWrapper innerCmd = innerCon.CreateCommand(CommandType.StoredProcedure, "Inventory.PackingSlipReceiveLineItemDelete"))
                {
                    innerCmd.Parameters.Add(innerCon.CreateParameter("@p_PackingSlipID", criteria.PackingSlipID));
                    innerCmd.Parameters.Add(innerCon.CreateParameter("@p_ReceiveLineItemID", criteria.ReceiveLineItemID));

                    Function.CheckRowsAffected(innerCmd.ExecuteNonQuery(), true, ExceptionResources.PackingSlipReceiveLineItemDelete, this);
                }
            }
        }

        private void CheckConcurrency(int packingSlipID, int receiveLineItemID)
        {
            PackingSlipReceiveLineItem current = null;
            using (ZennotiaConnectionManager innerCon = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper innerCmd = innerCon.CreateCommand(CommandType.StoredProcedure, "Inventory.PackingSlipReceiveLineItemGet"))
                {
                    innerCmd.Parameters.Add(innerCon.CreateParameter("@p_PackingSlipID", packingSlipID));
                    innerCmd.Parameters.Add(innerCon.CreateParameter("@p_ReceiveLineItemID", receiveLineItemID));

                    using (NullableDataReader rdr = new NullableDataReader(innerCmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            // The stored row is rebuilt as a new object so that its checksum is
                            // computed the same way as this instance's.
                            current = new PackingSlipReceiveLineItem(rdr);
                        }
                    }
                }
            }
            if (object.Equals(current, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "PackingSlip ReceiveLineItem"), this);
            }
            Logger.Bug("temp: {0} {1} {2}", current, current.PackingSlipID, current.Crc32);
            Logger.Bug("this: {0} {1} {2}", this, ReceiveLineItemID, Crc32);
            // A checksum mismatch means the stored row no longer matches the values this object
            // loaded, so the delete is refused with a ConcurrencyException.
            if (!IsNew && ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "PackingSlip ReceiveLineItem"), this);
            }
        }

        #endregion

        #region Private class
        /// <summary>
        /// The two IDs together identify one link between a packing slip and a receive line item;
        /// the class is serializable so it can cross the data portal.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _packingSlipID;
            private readonly int _receiveLineItemID;

            /// <summary>
            /// Gets the packing slip's ID as criteria.
            /// </summary>
            public int PackingSlipID
            {
                get
                {
                    return _packingSlipID;
                }
            }

            /// <summary>
            /// Gets the receive line item's id as criteria.
            /// </summary>
            public int ReceiveLineItemID
            {
                get
                {
                    return _receiveLineItemID;
                }
            }
            public Criteria(int packingSlipID, int receiveLineItemID)
            {
                _packingSlipID = packingSlipID;
                _receiveLineItemID = receiveLineItemID;
            }
        }
        #endregion
    }
}
