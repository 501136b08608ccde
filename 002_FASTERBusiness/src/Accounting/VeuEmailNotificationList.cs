/*
 * Holds the email recipients of the Veu analysis settings as a CSLA child list. The parent builds
 * it empty at create time, or from a reader positioned on the recipient result set when fetching.
 * Callers add recipients by person id and remove them by notification id, and the parent's insert
 * and update call Update to write removals and additions. GetEmailList separately fetches every
 * recipient through the data portal.
 */
using System;
using System.Data;
using System.Linq;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Business.Accounting
{
    [Serializable]
    public class VeuEmailNotificationList : BusinessListBase<VeuEmailNotificationList, VeuEmailNotification>
    {
        public void AddVeuEmailNotification(int personID)
        {
            // The new item is built first but only added when no existing item has the same
            // PersonID; for example, with person 7 already listed, a second call for 7 leaves the
            // list unchanged.
            var newVeuEmailNotification = VeuEmailNotification.NewVeuEmailNotification(personID);

            // The duplicate check compares the person of each recipient already in the list.
            if (!this.Any(veuEmailNotification => veuEmailNotification.PersonID == personID))
                Add(newVeuEmailNotification);
        }

        public void RemoveVeuEmailNotification(int veuEmailNotificationID)
        {
            // Removes only the first item whose notification id matches and does nothing if none
            // does. The break right after Remove stops enumeration of the changed list, which
            // would otherwise throw. BusinessListBase moves a removed item that is not new into
            // DeletedList, where Update finds it.
            foreach (var vencobj in this)
            {
                if (vencobj.VeuEmailNotificationID == veuEmailNotificationID)
                {
                    Remove(vencobj);
                    break;
                }
            }
        }

        //Static Factory Methods
        internal static VeuEmailNotificationList NewVeuEmaiNotificationList()
        {
            return new VeuEmailNotificationList();
        }

        /// <summary>
        /// Expects the reader already advanced to the recipient result set; it consumes every
        /// remaining row of that set.
        /// </summary>
        internal static VeuEmailNotificationList GetVeuEmailNotificationList(SafeDataReader dr)
        {
            return new VeuEmailNotificationList(dr);
        }

        public static VeuEmailNotificationList GetEmailList()
        {
            return Csla.DataPortal.Fetch<VeuEmailNotificationList>();
        }

        //Data Access
        private VeuEmailNotificationList()
        {
            MarkAsChild();
        }

        private VeuEmailNotificationList(SafeDataReader dr)
        {
            MarkAsChild();
            Fetch(dr);
        }

        private void Fetch(SafeDataReader dr)
        {
            // Suppresses ListChanged notifications while rows are added in bulk and restores them
            // afterwards.
            RaiseListChangedEvents = false;
            while (dr.Read())
                Add(VeuEmailNotification.GetVeuEmailNotification(dr));
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Deletions run first and DeletedList is cleared so a repeated Update does not delete the
        /// same rows again. Then only items still marked new are inserted; existing items with
        /// changed values are not written.
        /// </summary>
        internal void Update()
        {
            RaiseListChangedEvents = false;

            //remove deleted items
            foreach (VeuEmailNotification veuEmailNotification in DeletedList)
                //delete child item
                veuEmailNotification.DeleteSelf(Convert.ToInt32(veuEmailNotification.VeuEmailNotificationID));

            DeletedList.Clear();

            //call insert
            foreach (VeuEmailNotification veuEmailNotification in this)
            {
                if (veuEmailNotification.IsNew)
                {
                    veuEmailNotification.Insert(veuEmailNotification.PersonID);
                }
            }

            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Reads every recipient through the GetAll procedure and builds each item with the reader
        /// constructor, so all loaded items count as existing.
        /// </summary>
        private void DataPortal_Fetch()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "accounting.VeuEmailNotificationListGetAll"))
                {
                    using (var dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                            Add(new VeuEmailNotification(dr));
                    }
                }
            }
        }
    }
}
