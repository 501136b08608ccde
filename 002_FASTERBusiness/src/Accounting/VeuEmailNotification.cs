/*
 * Represents one email recipient of the Veu analysis settings as a CSLA child object, saved only
 * through its parent VeuEmailNotificationList. An item is created either from a person id, which
 * makes it new, or from a reader row, which marks it existing. The list's Update calls Insert for
 * new items, which stores the person and reads the generated key back. It calls DeleteSelf for
 * removed items, which goes to Delete; Delete first confirms the row still exists with a separate
 * query and then runs the delete procedure.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Business.Accounting
{
    [Serializable]
    public class VeuEmailNotification : BusinessBase<VeuEmailNotification>
    {
        public static readonly PropertyInfo<int> VeuEmailNotificationIDProperty = RegisterProperty<int>(c => c.VeuEmailNotificationID);

        public int VeuEmailNotificationID
        {
            get { return GetProperty(VeuEmailNotificationIDProperty); }
            private set { LoadProperty(VeuEmailNotificationIDProperty, value); }
        }

        public static readonly PropertyInfo<int> PersonIDProperty = RegisterProperty<int>(c => c.PersonID);

        public int PersonID
        {
            get { return GetProperty(PersonIDProperty); }
            // PersonID, FullName and Email use LoadProperty in their setters, so assigning them
            // from outside does not mark the item dirty or run rules.
            set { LoadProperty(PersonIDProperty, value); }
        }

        public static readonly PropertyInfo<string> FullNameProperty = RegisterProperty<string>(c => c.FullName);

        public string FullName
        {
            get { return GetProperty(FullNameProperty); }
            set { LoadProperty(FullNameProperty, value); }
        }

        public static readonly PropertyInfo<string> EmailProperty = RegisterProperty<string>(c => c.Email);

        public string Email
        {
            get { return GetProperty(EmailProperty); }
            set { LoadProperty(EmailProperty, value); }
        }

        private VeuEmailNotification()
        {
            // MarkAsChild is called in every constructor, so CSLA rejects a direct Save on the
            // item and it can only be written through its parent list.
            MarkAsChild();
        }

        private VeuEmailNotification(int personID)
        {
            // A new item carries only the person id; FullName and Email stay empty and the item
            // stays IsNew, so the list's Update inserts it.
            MarkAsChild();
            PersonID = personID;
        }

        //fetch
        internal VeuEmailNotification(SafeDataReader dr)
        {
            MarkAsChild();
            Fetch(dr);
            MarkDirty(true);
            // MarkOld comes last so the fetched item counts as existing and the list's Update will
            // not insert it again.
            MarkOld();
        }

        //Static Factory Methods
        internal static VeuEmailNotification NewVeuEmailNotification(int personID)
        {
            return new VeuEmailNotification(personID);
        }

        internal static VeuEmailNotification GetVeuEmailNotification(SafeDataReader dr)
        {
            return new VeuEmailNotification(dr);
        }

        //Data Access
        private void Fetch(SafeDataReader rdr)
        {
            VeuEmailNotificationID = rdr.GetInt32("VeuEmailNotificationID");
            FullName = rdr.GetString("FullName");
            PersonID = rdr.GetInt32("PersonID");
            Email = rdr.GetString("Email");
        }

        /// <summary>
        /// Takes the person as an argument and sends only that; the new row's identifier is read
        /// back into this item, which is then saved, so a later update does not insert it again.
        /// </summary>
        internal void Insert(int personID)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.VeuEmailNotificationListInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PersonID", personID));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_VeuEmailNotificationID", DbType.Int32));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.VEUEmailNotificationNew, this);
                    VeuEmailNotificationID = (int)cmd.Parameters["@p_VeuEmailNotificationID"].Value;
                    MarkOld();
                }
            }
        }

        /// <summary>
        /// Forwards to Delete with the id the caller supplies; the list passes the item's own
        /// VeuEmailNotificationID.
        /// </summary>
        internal void DeleteSelf(int veuEmailNotificationID)
        {
            Delete(veuEmailNotificationID);
        }

        // Deletes object from database
        internal void Delete(int veuEmailNotificationID)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                //check for concurrency
                CheckExists(veuEmailNotificationID);

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "accounting.VeuEmailNotificationListDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VeuEmailNotificationID", veuEmailNotificationID));
                    // Runs on the connection opened above, after CheckExists has used its own
                    // separate connection.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.VEUEmailNotificationDelete, this);
                }
            }
        }

        /// <summary>
        /// Runs the get procedure for the id and treats any non-null first value as existing. No
        /// row gives null and throws a DataPortalException naming the entity, while a DBNull value
        /// still counts as existing because it is not null.
        /// </summary>
        private void CheckExists(int veuEmailNotificationID)
        {
            bool exists = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "accounting.VeuEmailNotificationListGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VeuEmailNotificationID", veuEmailNotificationID));
                    exists = !Equals(cmd.ExecuteScalar(), null);
                }
            }

            if (!exists)
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "VEUEmailNotification"), this);
        }
    }
}
