/*
 * Holds one email recipient of an acquisition, given by a person ID or an external address, as a
 * CSLA child object that writes itself to the database through stored procedures in the Asset
 * schema. There are two factories: one builds an unsaved recipient from values, and the other
 * reads a data reader row and marks the result as an existing record. The owning list calls Insert
 * for unsaved items and DeleteSelf for removed ones. Delete first confirms that the row exists on
 * a separate connection and then runs the delete procedure.
 */
using System;
using Csla;
using FASTER.Application.Common;
using System.Data;

namespace FASTER.Business.Asset
{
    [Serializable()]
    public class AcquisitionEmailNotificaition : BusinessBase<AcquisitionEmailNotificaition>
    {
        /// <summary>
        /// Each public property reads and writes through its registered PropertyInfo via
        /// GetProperty/SetProperty, so every assignment goes through CSLA change tracking.
        /// </summary>
        private static readonly PropertyInfo<int> AcquisitionEmailNotificationIDProperty = RegisterProperty<int>(c => c.AcquisitionEmailNotificationID);
        /// <summary>
        /// Nullable because a recipient can be given only by ExternalEmail, with no person
        /// attached.
        /// </summary>
        private static readonly PropertyInfo<int?> PersonIDProperty = RegisterProperty<int?>(c => c.PersonID);
        private static readonly PropertyInfo<int> AcquisitionIDProperty = RegisterProperty<int>(c => c.AcquisitionID);
        private static readonly PropertyInfo<string> ExternalEmailProperty = RegisterProperty<string>(c => c.ExternalEmail);
        /// <summary>
        /// Only Fetch fills FullName from the reader; neither the value constructor nor Insert sets
        /// it or sends it.
        /// </summary>
        private static readonly PropertyInfo<string> FullNameProperty = RegisterProperty<string>(c => c.FullName);

        public int AcquisitionEmailNotificationID
        {
            get { return GetProperty(AcquisitionEmailNotificationIDProperty); }
            set { SetProperty(AcquisitionEmailNotificationIDProperty, value); }
        }

        public int? PersonID
        {
            get { return GetProperty(PersonIDProperty); }
            set { SetProperty(PersonIDProperty, value); }
        }

        public int AcquisitionID
        {
            get { return GetProperty(AcquisitionIDProperty); }
            set { SetProperty(AcquisitionIDProperty, value); }
        }

        public string ExternalEmail
        {
            get { return GetProperty(ExternalEmailProperty); }
            set { SetProperty(ExternalEmailProperty, value); }
        }

        public string FullName
        {
            get { return GetProperty(FullNameProperty); }
            set { SetProperty(FullNameProperty, value); }
        }

        #region Business Methods

        /// <summary>
        /// Marks the object as a child, so it is saved through its parent list rather than on its
        /// own.
        /// </summary>
        private AcquisitionEmailNotificaition()
        {
            MarkAsChild();
        }

        /// <summary>
        /// The object keeps its initial new state, and that state is what makes the list's Update
        /// insert it. AcquisitionEmailNotificationID stays 0 because it is only ever assigned from
        /// a fetched row.
        /// </summary>
        private AcquisitionEmailNotificaition(int acquisitionID, int? personID, string externalEmail)
        {
            MarkAsChild();
            AcquisitionID = acquisitionID;
            PersonID = personID;
            ExternalEmail = externalEmail;

        }

        /// <summary>
        /// The setters called by Fetch mark the object dirty; MarkOld then flags it as an existing
        /// row, so the list's Update does not insert it again.
        /// </summary>
        private AcquisitionEmailNotificaition(NullableDataReader dr)
        {
            MarkAsChild();
            Fetch(dr);
            MarkDirty(true);
            MarkOld();
        }

        internal static AcquisitionEmailNotificaition NewAcquisitionEmailNotification(int acquisitionID, int? personID, string externalEmail)
        {
            return new AcquisitionEmailNotificaition(acquisitionID, personID, externalEmail);
        }

        internal static AcquisitionEmailNotificaition GetAcquisitionEmailNotification(NullableDataReader dr)
        {
            return new AcquisitionEmailNotificaition(dr);
        }

        /// <summary>
        /// Reads the row the reader is currently on by column name, so the caller must have
        /// advanced the reader first. Nullable columns are read through the GetNullable methods, so
        /// PersonID may come back null.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            AcquisitionEmailNotificationID = rdr.GetInt32("AcquisitionEmailNotificationID");
            AcquisitionID = rdr.GetInt32("AcquisitionID");
            FullName = rdr.GetNullableString("FullName");
            PersonID = rdr.GetNullableInt32("PersonID");
            ExternalEmail = rdr.GetNullableString("ExternalEmail");
        }

        /// <summary>
        /// Sends the arguments to the procedure, not this object's own properties; Update passes
        /// the item's PersonID and ExternalEmail together with the parent's acquisition ID.
        /// </summary>
        internal void Insert(int acquisitionID, int? personID, string externalEmail)
        {
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "Asset.AcquisitionEmailNotificationListInsert"))
                {
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_PersonID", personID));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_AcquisitionID", acquisitionID));
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_ExternalEmail", externalEmail));

                    // The affected-row count goes to Function.CheckRowsAffected together with the
                    // insert resource message and this object.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AcquisitionEmailNotificationNew, this);
                }
            }
        }
        /// <summary>
        /// Simply forwards to Delete with the ID the caller passes.
        /// </summary>
        internal void DeleteSelf(int acquisitionEmailNotificationID)
        {
            Delete(acquisitionEmailNotificationID);
        }

        internal void Delete(int acquisitionEmailNotificationID)
        {
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs before the delete command and opens its own connection, so an unknown ID
                // raises DataPortalException before any delete is sent.
                checkExists(acquisitionEmailNotificationID);

                using (var cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "Asset.AcquisitionEmailNotificationListDelete"))
                {
                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_AcquisitionEmailNotificationID", acquisitionEmailNotificationID));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AcquisitionEmailNotificationDelete, this); 
                }
            }
        }
        private void checkExists(int acquisitionEmailNotificationID)
        {
            bool exists = false;

	            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
	            {
	                using (var cmd = connectionManager.CreateCommand(CommandType.StoredProcedure, "Asset.AcquisitionEmailNotificationListGet"))
	                {
	                    cmd.Parameters.Add(connectionManager.CreateParameter("@p_AcquisitionEmailNotificationID", acquisitionEmailNotificationID));
	                    // ExecuteScalar gives null when the procedure returns no row, which makes
	                    // exists false; a DBNull first column still counts as existing.
	                    exists = !object.Equals(cmd.ExecuteScalar(), null);
	                }
	            }
	
	            if (!exists)
	            {
	                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AcquisitionEmailNotification"), this);
	            }
        }
    }
    #endregion
}
