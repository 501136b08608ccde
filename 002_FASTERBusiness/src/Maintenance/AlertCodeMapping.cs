/*
 * Holds one link between an alert and an alert code, loaded and saved through CSLA data portal
 * methods that call maint stored procedures. A standalone object comes from NewAlertCodeMapping or
 * GetAlertCodeMapping, while child objects are built by the list from its open reader through the
 * internal constructor. Every load passes through Fetch, which also stores a checksum of the
 * loaded field values in Crc32. Deletion goes through DataPortal_Delete, which first refetches the
 * same alert and code and compares checksums, so a row changed since it was loaded raises an error
 * instead of being deleted.
 */
using System;
using System.Security;
using System.Data;

using Csla;
using Csla.Data;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Maintenance
{
	/// <summary>
	/// AlertCodeMapping Business Object
	/// </summary>
	[Serializable]
	public class AlertCodeMapping : BusinessBase<AlertCodeMapping>
	{
		#region Properties
		/// <summary>
		/// Database key, set by the insert from the procedure's output parameter and by Fetch from
		/// the row.
		/// </summary>
		private static readonly PropertyInfo<int> AlertCodeMappingIDProperty = RegisterProperty<int>(c => c.AlertCodeMappingID);
		public int AlertCodeMappingID
		{
			get { return GetProperty(AlertCodeMappingIDProperty); }
            set { SetProperty(AlertCodeMappingIDProperty, value); }
		}

        private static readonly PropertyInfo<int> AlertIDProperty = RegisterProperty<int>(c => c.AlertID);
        public int AlertID
        {
            get { return GetProperty(AlertIDProperty); }
            set { SetProperty(AlertIDProperty, value); }
        }

        private static readonly PropertyInfo<int> AlertCodeIDProperty = RegisterProperty<int>(c => c.AlertCodeID);
        public int AlertCodeID
        {
            get { return GetProperty(AlertCodeIDProperty); }
            set { SetProperty(AlertCodeIDProperty, value); }
        }

		/// <summary>
		/// Read-only checksum taken when the object was loaded, compared with a freshly fetched
		/// copy before a delete.
		/// </summary>
		[NotUndoable]
		private static readonly PropertyInfo<System.UInt32> Crc32Property = RegisterProperty<System.UInt32>(c => c.Crc32);
		public System.UInt32 Crc32
		{
			get { return GetProperty(Crc32Property); }
		}
		#endregion

		#region Factory
        /// <summary>
        /// Private so instances come only from the static factories or the data portal.
        /// </summary>
        private AlertCodeMapping()
        {/* Require use of factory method */ }

        /// <summary>
        /// Used while the list reads its result set, so the reader must already sit on a row;
        /// MarkOld makes a later save update or delete instead of insert, and MarkAsChild lets the
        /// parent list save it rather than a direct Save call.
        /// </summary>
        internal AlertCodeMapping(SafeDataReader rdr)
        {
            MarkOld();
            MarkAsChild();
            Fetch(rdr);
        }

        #endregion

		#region Factory

        public static AlertCodeMapping NewAlertCodeMapping()
        {
            return DataPortal.Create<AlertCodeMapping>();
        }

        /// <summary>
        /// Fetches the first row the procedure returns for the given criteria and throws a
        /// DataPortalException when there is none.
        /// </summary>
        public static AlertCodeMapping GetAlertCodeMapping(AlertMappingCriteria mappingCriteria)
        {
            return DataPortal.Fetch<AlertCodeMapping>(mappingCriteria);
        }

        /// <summary>
        /// Only adding is gated by a permission; Save calls this just for new objects.
        /// </summary>
        public static bool CanAddObject()
        {
            return MaintenancePermission.Check(MaintenancePerm.MaintenanceAlertWrite);
        }

        /// <summary>
        /// RunLocal keeps creation on the calling side with no database round trip; properties keep
        /// their defaults, so AlertCodeMappingID is 0 until the insert.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
		{
			base.DataPortal_Create();
		}

        public AlertCodeMapping Save()
		{
			// Permission is checked only for new objects; saves of existing ones pass straight to
			// the data portal.
			if (IsNew && (!CanAddObject()))
			{
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AlertCodeMapping"));
			}

			return base.Save();
		}

		/// <summary>
		/// The TransactionScope wraps the insert, so an exception from the row check rolls it back.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			// Insert the data - note: use CommandWrapper instead of SqlCommand to enable O/R tier-to-tier support.
			using (ZennotiaConnectionManager cnn = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = cnn.CreateCommand(CommandType.StoredProcedure, "maint.AlertCodeMappingInsert"))
				{
					cmd.Parameters.Add(cnn.CreateParameter("@p_AlertID", ReadProperty(AlertIDProperty)));
                    cmd.Parameters.Add(cnn.CreateParameter("@p_AlertCodeID", ReadProperty(AlertCodeIDProperty)));
                    // Output parameter receives the key the procedure generated; it is read only
                    // after execution.
                    cmd.Parameters.Add(cnn.CreateOutParameter("@p_AlertCodeMappingID", DbType.Int32));
					// Passes the current user's name along with the change.
					cmd.Parameters.Add(cnn.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

					// Throws with the given message when the affected-row count fails the check,
					// before the output value is read.
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AlertCodeMappingNew, this);
					// LoadProperty sets the new key without running rules or change tracking.
					this.LoadProperty(AlertCodeMappingIDProperty, (int)cmd.Parameters["@p_AlertCodeMappingID"].Value);
				} // disposes command
			} // disposes connection
		}

        private void DataPortal_Fetch(AlertMappingCriteria criteria)
        {
            using (ZennotiaConnectionManager cnn = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cnn.CreateCommand(CommandType.StoredProcedure, "maint.AlertCodeMappingGet"))
                {
                    // Set up your Input Parameters
                    if (criteria.AlertID > 0)
                        cmd.Parameters.Add(cnn.CreateParameter("@p_AlertID", criteria.AlertID));

                    // As with AlertID above, each filter is sent only when positive; with AlertID
                    // 5 and AlertCodeID 0, only @p_AlertID goes to the procedure and the code
                    // filter is left to the procedure's default.
                    if (criteria.AlertCodeID > 0)
                        cmd.Parameters.Add(cnn.CreateParameter("@p_AlertCodeID", criteria.AlertCodeID));

                    using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read; any further rows are ignored.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AlertCodeMappingInfoGet, this);
                        }
                    } // disposes reader
                } // disposes command
            }  // disposes connection
        }

        /// <summary>
        /// Looks up by AlertCodeID only, not by the mapping's own ID; the first matching row wins.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cnn = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cnn.CreateCommand(CommandType.StoredProcedure, "maint.AlertCodeMappingGet"))
                {
                    // Set up your Input Parameters
                    cmd.Parameters.Add(cnn.CreateParameter("@p_AlertCodeID", criteria));

                    using (SafeDataReader rdr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.AlertCodeMappingInfoGet, this);
                        }
                    } // disposes reader
                } // disposes command
            }  // disposes connection
        }
		#endregion

		#region DataAccess

		/// <summary>
		/// Called by the parent list's update for a child marked deleted; it reuses the delete
		/// path, including the concurrency check.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		private void Child_DeleteSelf()
		{
			Logger.Info("AlertCodeMappingDelete DataPortal_DeleteSelf");
			DataPortal_Delete();
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete()
		{
            using (ZennotiaConnectionManager cnn = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Runs before the delete command is built, so a row changed since load raises a
                // concurrency error instead of being removed.
                CheckConcurrency();
                using (CommandWrapper cmd = cnn.CreateCommand(CommandType.StoredProcedure, "maint.AlertCodeMappingDelete"))
                {
                    // Set up your Input Parameters
                    cmd.Parameters.Add(cnn.CreateParameter("@p_AlertCodeMappingID", ReadProperty(AlertCodeMappingIDProperty)));
                    cmd.Parameters.Add(cnn.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AlertLookupDelete, this);
                } // disposes command
            } // disposes connection
		}

        /// <summary>
        /// Handle the Fetch for the Csla framework
        /// </summary>
        /// <param name="rdr"></param>
        private void Fetch(SafeDataReader rdr)
        {
            // Map your data reader to the local variable or the property - use LoadProperty() if you have a data reader with static column names 
            LoadProperty(AlertCodeMappingIDProperty, rdr.GetInt32("AlertCodeMappingID"));
            LoadProperty(AlertIDProperty, rdr.GetInt32("AlertID"));
            LoadProperty(AlertCodeIDProperty, rdr.GetInt32("AlertCodeID"));
            // The checksum is taken after the three fields are loaded; CheckConcurrency compares
            // two values made this same way.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Handles the check the object concurrency.
        /// </summary>
        private void CheckConcurrency()
        {
            // Get the current instance from the database, by its alert and its code: other alerts'
            // mappings share the code.
            AlertCodeMapping currentInstance = DataPortal.Fetch<AlertCodeMapping>(new AlertMappingCriteria { AlertID = AlertID, AlertCodeID = AlertCodeID });

            if (object.Equals(currentInstance, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AlertCodeMapping"), this);
            }

            // Checking the concurrency.
            if (!ReadProperty(Crc32Property).Equals(currentInstance.Crc32))
            {
                // Differing checksums mean the stored row no longer matches what this object
                // loaded.
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AlertCodeMapping"), this);
            }
        }

        #endregion // Data Access
	}
}
