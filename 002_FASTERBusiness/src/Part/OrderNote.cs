/*
 * Represents one note attached to an order as a CSLA editable root object, with subject, text,
 * audit fields and a checksum used for optimistic concurrency. Factory methods consult the Can
 * methods and then go through the data portal, which calls the matching DataPortal_ method. Fetch
 * loads every column from a reader and then computes Crc32 over the loaded fields. Before an
 * update, CheckConcurrency reloads the stored row with GetStored and compares checksums, so a
 * change made elsewhere since this copy was read stops the save. Inserts and deletes then call
 * InvalidateCache, which clears the OrderNoteInfo cache for the note's order.
 */
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Part;
using System;
using System.Data;
using System.Security;

namespace FASTER.Business.Part
{
    /// <summary>
    /// Serializable so the object can be copied across the data portal.
    /// </summary>
    [Serializable()]
    public class OrderNote : BusinessBase<OrderNote>
    {
        #region " Properties "

        /// <summary>
        /// Set only from the database, by Fetch or by the insert's output parameter, so it has no
        /// public setter.
        /// </summary>
        private static readonly PropertyInfo<int> OrderNoteIDProperty = RegisterProperty(typeof(OrderNote), new PropertyInfo<int>("OrderNoteID", "OrderNoteID"));
        public int OrderNoteID
        {
            get { return GetProperty(OrderNoteIDProperty); }
        }

        private static readonly PropertyInfo<int> OrderIDProperty = RegisterProperty(typeof(OrderNote), new PropertyInfo<int>("OrderID", "OrderID"));
        public int OrderID
        {
            get { return GetProperty(OrderIDProperty); }
            set { SetProperty(OrderIDProperty, value); }
        }

        private static readonly PropertyInfo<string> NoteTextProperty = RegisterProperty(typeof(OrderNote), new PropertyInfo<string>("NoteText", "NoteText"));
        public string NoteText
        {
            get { return GetProperty(NoteTextProperty); }
            set { SetProperty(NoteTextProperty, value); }
        }

        private static readonly PropertyInfo<string> NoteSubjectProperty = RegisterProperty(typeof(OrderNote), new PropertyInfo<string>("NoteSubject", "NoteSubject"));
        public string NoteSubject
        {
            get { return GetProperty(NoteSubjectProperty); }
            set { SetProperty(NoteSubjectProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty(typeof(OrderNote), new PropertyInfo<DateTime>("CreatedDate", "CreatedDate"));
        public DateTime CreatedDate
        {
            // The field keeps the value as loaded; Function.ToLocalTime is applied on each read,
            // so callers never see the raw stored value.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty(typeof(OrderNote), new PropertyInfo<DateTime>("ModifiedDate", "ModifiedDate"));
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty(typeof(OrderNote), new PropertyInfo<int>("CreatedUserID", "CreatedUserID"));
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty(typeof(OrderNote), new PropertyInfo<int>("ModifiedUserID", "ModifiedUserID"));
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// Holds Function.GetChecksum over the field manager, recomputed after each fetch, insert
        /// and update; CheckConcurrency compares it with the checksum of a freshly read copy. Its
        /// friendly name is Checksum.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty(typeof(OrderNote), new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region " Validation Rules "

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // NoteSubject is capped at 60 characters; a longer value makes the object invalid, and
            // CSLA will not save an invalid object.
            BusinessRules.AddRule(new MaxLength(NoteSubjectProperty, 60));
        }

        #endregion

        #region " Authorization Rules "

        /// <summary>
        /// Each Can method returns true as written, so the SecurityException branches in the
        /// factories and in Save do not fire.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanDeleteObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }
 
        #endregion

        #region " Factory Methods "

        public static OrderNote NewOrderNote()
        {
            if (!CanAddObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "OrderNote"));
            // DataPortal.Create runs DataPortal_Create, which runs locally and checks the rules,
            // so the new note starts with its validation state known.
            return DataPortal.Create<OrderNote>();
        }

        /// <summary>
        /// Used by GetStored for rows it reads; MarkOld flags the object as existing, so a later
        /// Save updates rather than inserts.
        /// </summary>
        internal OrderNote(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        private OrderNote() { }

        /// <summary>
        /// Goes through DataPortal_Fetch(int), which throws a DataPortalException when no row has
        /// that ID.
        /// </summary>
        public static OrderNote Get(int orderNoteID)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "OrderNote"));
            return DataPortal.Fetch<OrderNote>(orderNoteID);
        }

        /// <summary>
        /// Deletes by ID without loading the object first; DataPortal_Delete reads the row only to
        /// learn its OrderID for cache invalidation.
        /// </summary>
        public static void Delete(int orderNoteID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "OrderNote"));
            DataPortal.Delete<OrderNote>(orderNoteID);
        }

        /// <summary>
        /// Hides BusinessBase.Save and checks permission by state before the base save picks
        /// insert, update or delete: delete permission for a deleted object, add permission for a
        /// new one, and edit permission in every case.
        /// </summary>
        public new OrderNote Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "OrderNote"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "OrderNote"));
            if (!CanEditObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectUpdateNotAllowed, "OrderNote"));
            return base.Save();
        }

        #endregion

        #region " Data Access "

        /// <summary>
        /// RunLocal keeps creation on the calling side rather than sending it to a server;
        /// CheckObjectRules evaluates the object-level rules for the empty note.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }
            
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderNoteGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OrderNoteID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // A missing row is an error here, unlike GetStored, which returns null for
                        // the same case.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.OrderNoteGet, this);
                    }
                }
            }
        }
        
        /// <summary>
        /// The checksum is taken last, after all other fields are loaded, so it covers the values
        /// just read.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(OrderNoteIDProperty, dr.GetInt32("OrderNoteID"));
            LoadProperty(OrderIDProperty, dr.GetInt32("OrderID"));
            LoadProperty(NoteTextProperty, dr.GetString("NoteText"));
            LoadProperty(NoteSubjectProperty, dr.GetString("NoteSubject"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

            Logger.Bug("Fetch Crc32: {0}", ReadProperty(Crc32Property));
        }
            
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // Both user IDs are set to the current user before the parameters are built, because
            // SetValues and the insert parameters read them from the fields.
            LoadProperty(CreatedUserIDProperty, Function.GetCurrentUserID());
            LoadProperty(ModifiedUserIDProperty, Function.GetCurrentUserID());

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderNoteInsert"))
                {
                    SetValues(ctx, cmd);
                    // SetValues adds the shared parameters, including the @p_ModifiedDate output;
                    // the insert adds the order, the creator, and outputs for the new ID and
                    // creation date.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OrderID", ReadProperty(OrderIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_OrderNoteID", DbType.Int32));
                    cmd.ExecuteNonQuery();
                    // After execution the output parameters hold the database-assigned ID and
                    // dates; they are loaded before the checksum, so Crc32 covers them.
                    LoadProperty(OrderNoteIDProperty, (int)cmd.Parameters["@p_OrderNoteID"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

                    Logger.Bug("Update Crc32: {0}", ReadProperty(Crc32Property));
                }
            }
            // Runs only after the command completes, so the cache is cleared only when the insert
            // did not throw.
            InvalidateCache();
        }
            
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Set before SetValues, so @p_ModifiedUserID carries the user making this change.
            LoadProperty(ModifiedUserIDProperty, Function.GetCurrentUserID());

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs before the update command, so a note deleted or changed since this copy was
                // read raises a DataPortalException and nothing is written.
                CheckConcurrency(ReadProperty(OrderNoteIDProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderNoteUpdate"))
                {
                    SetValues(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OrderNoteID", ReadProperty(OrderNoteIDProperty)));
                    // The affected-row count goes to Function.CheckRowsAffected together with the
                    // OrderNoteUpdate message and this object.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.OrderNoteUpdate, this);
                    // Only the modified date comes back from an update; the checksum is then
                    // recomputed so the next save compares against the fields as they are after
                    // this write.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

                    Logger.Bug("Update Crc32: {0}", ReadProperty(Crc32Property));
                }
            }
        }

        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_NoteText", ReadProperty(NoteTextProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_NoteSubject", ReadProperty(NoteSubjectProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
        }
            
        [Transactional(TransactionalTypes.TransactionScope)] 
        protected override void DataPortal_DeleteSelf()
        {
            // Delegates to DataPortal_Delete with this note's own ID, so both delete paths share
            // one implementation.
            DataPortal_Delete(ReadProperty(OrderNoteIDProperty));
        }
            
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // When reached through the static Delete this object holds no data, so the stored
                // row supplies the OrderID that InvalidateCache needs; if the row is already gone,
                // OrderID keeps its current value.
                OrderNote stored = GetStored(criteria);
                if (!Equals(stored, null))
                    LoadProperty(OrderIDProperty, stored.ReadProperty(OrderIDProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderNoteDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OrderNoteID", criteria));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
                    // As in the update, the row count is passed to Function.CheckRowsAffected,
                    // here with the delete message.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.OrderNoteDelete, this);
                }
            }
            InvalidateCache();
        }

        private void InvalidateCache()
        {
            // BypassPropertyChecks lets the OrderID getter run without property authorization
            // checks.
            using (BypassPropertyChecks)
            {
                OrderNoteInfo.InvalidateCache(OrderID);
            }
        }

        private void CheckConcurrency(int orderNoteID)
        {
            // A fresh copy is read and its Crc32 computed the same way as this object's, so
            // differing checksums mean the stored row changed since this copy was loaded. For
            // example, this note was read with checksum A; another user then saves a new subject,
            // the stored row now yields checksum B, and the comparison below throws a
            // DataPortalException with the concurrency message.
            OrderNote temp = GetStored(orderNoteID);
            // check if the object has been deleted
            if (Equals(temp, null))
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "OrderNote"), this);

            Logger.Bug("temp: {0} {1} {2}", temp, temp.OrderNoteID, temp.Crc32);
            Logger.Bug("this: {0} {1} {2}", this, OrderNoteID, Crc32);
            if (ReadProperty(Crc32Property).Equals(temp.Crc32).Equals(false))
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "OrderNote"), this);
        }

        /// <summary>
        /// Reads the row by ID into a new OrderNote marked old, or returns null when no row comes
        /// back; used both for the concurrency check and to recover the OrderID before a delete.
        /// </summary>
        private OrderNote GetStored(int orderNoteID)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderNoteGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OrderNoteID", orderNoteID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            return new OrderNote(dr);
                    }
                }
            }
            return null;
        }

        #endregion
    }
}
