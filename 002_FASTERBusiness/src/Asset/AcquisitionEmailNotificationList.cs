/*
 * Keeps the email recipients of one acquisition as a CSLA child list and saves them when the
 * parent calls Update. The list is either created empty or loaded from a data reader. Removing an
 * existing item moves it into DeletedList. Update deletes those rows first, clears DeletedList,
 * and then inserts every item still marked new under the given acquisition ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    [Serializable()]
    public class AcquisitionEmailNotificationList : BusinessListBase<AcquisitionEmailNotificationList, AcquisitionEmailNotificaition>
    {

        public void AddAcquisitionEmailNotification(int acquisitionID, int? personID, string externalEmail)
        {
            var newAcquisitionEmailNotification = AcquisitionEmailNotificaition.NewAcquisitionEmailNotification(acquisitionID, personID, externalEmail);

            // The new item is added only if the list holds no item equal to it under the item
            // type's equality.
            if (!this.Contains(newAcquisitionEmailNotification))
            {
                this.Add(newAcquisitionEmailNotification);
            }
        }

        /// <summary>
        /// Only the first item whose two IDs both match is removed. The break also stops the
        /// foreach over a list that Remove has just changed, since continuing would throw.
        /// </summary>
        public void RemoveAcquisitionEmailNotification(int acquisitionID, int acquisitionEmailNotificationID)
        {
            foreach (AcquisitionEmailNotificaition acquisitionEmailNotification in this)
            {
                if (acquisitionEmailNotification.AcquisitionID == acquisitionID && acquisitionEmailNotification.AcquisitionEmailNotificationID == acquisitionEmailNotificationID)
                {
                    // On a BusinessListBase, removing a child that is not new places it in
                    // DeletedList, where Update later deletes it from the database.
                    this.Remove(acquisitionEmailNotification);
                    break;
                }
            }
        }

        #region Business Methods

        internal static AcquisitionEmailNotificationList NewAcquisitionEmaiNotificationList()
        {
            return new AcquisitionEmailNotificationList();
        }

        internal static AcquisitionEmailNotificationList GetAcquisitionEmailNotificationList(NullableDataReader dr)
        {
            return new AcquisitionEmailNotificationList(dr);
        }

        private AcquisitionEmailNotificationList()
        {
            MarkAsChild();
        }

        private AcquisitionEmailNotificationList(NullableDataReader dr)
        {
            MarkAsChild();
            Fetch(dr);
        }

        private void Fetch(NullableDataReader dr)
        {
            // Notifications stay off while rows are added and are restored afterward, so listeners
            // see no event for each loaded row.
            RaiseListChangedEvents = false;
            // Reads until the reader has no more rows, and each row becomes an item marked as
            // existing.
            while (dr.Read())
                Add(AcquisitionEmailNotificaition.GetAcquisitionEmailNotification(dr)); 
            RaiseListChangedEvents = true;

        }

        internal void Update(int acquisitionID)
        {
            RaiseListChangedEvents = false;

            // Deletions run before inserts, and DeletedList is cleared afterward so the same rows
            // are not deleted again on a later save.
            foreach (AcquisitionEmailNotificaition acquisitionEmailNotification in this.DeletedList)
            {
                acquisitionEmailNotification.DeleteSelf(Convert.ToInt32(acquisitionEmailNotification.AcquisitionEmailNotificationID));
            }
            this.DeletedList.Clear();

            foreach (AcquisitionEmailNotificaition acquisitionEmailNotification in this)
            {
                // Fetched items are not new, so only items added through
                // AddAcquisitionEmailNotification reach Insert.
                if (acquisitionEmailNotification.IsNew)
                {
                    acquisitionEmailNotification.Insert(acquisitionID, acquisitionEmailNotification.PersonID, acquisitionEmailNotification.ExternalEmail);
                }
            }
            RaiseListChangedEvents = true;
        }

        #endregion

    }
}
