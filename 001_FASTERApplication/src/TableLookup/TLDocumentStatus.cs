/*
 * Loads, validates, saves and deletes one document status row through the faster.TLDocumentStatus*
 * stored procedures, using CSLA's data portal. Fetch, insert and update each snapshot the status
 * and description into the Original* fields and then store a checksum of the field values in
 * Crc32. Update and delete first call CheckConcurrency, which rereads the row and compares
 * checksums. Insert and update then call CheckInsert or CheckUpdate, which query by status and by
 * description and throw if a matching row already exists. The Can* methods gate the factories and
 * Save.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Security.Principal;

using Csla;
using Csla.Serialization;
using Csla.Data;
using Csla.Rules.CommonRules;
using FASTER.Application;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLDocumentStatus (editable root object).<br />
    /// This is a generated <see cref="TLDocumentStatus"/> business object.
    /// </summary>
    [Serializable]
    public class TLDocumentStatus : BusinessBase<TLDocumentStatus>
    {
        #region Private Constructor

        /// <summary>
        /// Initialize a new instance of the TLDocumentStatus class.
        /// </summary>
        /// <remarks> Do not use to create a Csla object toolkit you should PUBLIC constructor </remarks> 
        private TLDocumentStatus() 
        { 
            /* Require use of factory method */ 
        }
        #endregion

        #region Constructor.

        /// <summary>
        /// Initialize a new instance of the TLDocumentStatus class
        /// </summary>
        /// <param name="rdr">NullableDataReader</param>
        internal TLDocumentStatus(NullableDataReader rdr)         
        {              
            // Marks the object as existing before Fetch loads it, so an instance built from a
            // reader is treated as a saved row rather than a new one; CheckConcurrency builds its
            // comparison copy this way.
            MarkOld();
            Fetch(rdr); 
       }
        #endregion

        #region BusinessRules

        /// <summary>
        ///  Called by Csla's Framework to add the validation rules of the object.
        /// </summary>
        protected override void AddBusinessRules()         
        {            
            base.AddBusinessRules();

            // Both text fields must be filled and are length-limited; a new object starts with
            // them empty, so it is invalid until both are set.
            BusinessRules.AddRule(new Required(DocumentStatusProperty));
            BusinessRules.AddRule(new Required(StatusDescProperty));
            // The status is capped at one character, so a value such as "AB" breaks the rule while
            // "A" passes; the description is capped at 60 characters.
            BusinessRules.AddRule(new MaxLength(DocumentStatusProperty, 1));
            BusinessRules.AddRule(new MaxLength(StatusDescProperty, 60));

        }
        #endregion

        #region Authorization Rules
        /// <summary>
        /// Determine if security allowed for NEW.
        /// </summary>
        /// <returns></returns>
        public static bool CanAddObject()
        {
            // Each of the four Can* checks returns true unconditionally, so the security guards in
            // the factories and in Save cannot throw as written.
            return true;
        }

        /// <summary>
        /// Determine if security allowed for GET.
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determine if security allowed for DELETE.
        /// </summary>
        /// <returns></returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determine if security allowed for UPDATE.
        /// </summary>
        /// <returns></returns>
        public static bool CanEditObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="TLDocumentStatus"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="TLDocumentStatus"/> object.</returns>
        public static TLDocumentStatus NewTLDocumentStatus()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLDocumentStatus"));

            // Routes to DataPortal_Create below, which only runs the rules; no database call is
            // made for a new object.
            return DataPortal.Create<TLDocumentStatus>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLDocumentStatus"/> object, based on given parameters.
        /// </summary>
        /// <param name="documentStatusID">The Document Status ID parameter of the TLDocumentStatus to fetch.</param>
        /// <returns>A reference to the fetched <see cref="TLDocumentStatus"/> object.</returns>
        public static TLDocumentStatus Get(int documentStatusID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLDocumentStatus"));
           // The int criteria selects the DataPortal_Fetch(int) overload, which throws if no row
           // has this ID.
           return DataPortal.Fetch<TLDocumentStatus>(documentStatusID);
        }

        /// <summary>
        /// Factory method. Deletes a <see cref="TLDocumentStatus"/> object, based on given parameters.
        /// </summary>
        /// <param name="documentStatusID">The Document Status ID of the TLDocumentStatus to delete.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int documentStatusID)
        {
            // The Obsolete attribute is set to error, so any call to this method fails to compile;
            // deletion goes through marking the object deleted and calling Save, which reaches
            // DataPortal_DeleteSelf.
            if (!CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLDocumentStatus"));
            DataPortal.Delete<TLDocumentStatus>(new SingleCriteria<TLDocumentStatus, int>(documentStatusID));
        }
        #endregion

        #region Save Override

        /// <summary>
        /// Saves the <see cref="TLDocumentStatus"/> object to the database.
        /// </summary>
        /// <returns>A reference to the saved <see cref="TLDocumentStatus"/> object.</returns>
        public new TLDocumentStatus Save()
        {
            // Checks run in order: deleted, then new, then edit. A new object that passes the add
            // check still reaches the edit check, because the final branch tests only
            // CanEditObject.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLDocumentStatus"));
            else if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLDocumentStatus"));
            else if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLDocumentStatus"));
            // The base Save picks insert, update or delete-self from the object's IsNew and
            // IsDeleted state.
            return base.Save();
        }
        #endregion
        
        #region Data Access

        /// <summary>
        /// Create a new object.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Runs every business rule at once, so the broken Required rules show as soon as the
            // object is created instead of waiting for the first edit.
            CheckObjectRules();
        }

        /// <summary>
        /// Fetches the specified Document Status
        /// </summary>
        /// <param name="criteria">Document Status ID of the record to fetch.</param>
        private void DataPortal_Fetch(int criteria)
        { 
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
	    
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDocumentStatusGet"))
                {
		            // Only the ID is passed here; the same procedure is called elsewhere with
		            // status, description or obsolete flags instead.
		            cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentStatusID", criteria));

	                using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
	                    // Only the first row is read; an empty result throws rather than returning
	                    // a blank object.
	                    if(rdr.Read())
		                {
				            Fetch(rdr);
		                }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLDocumentStatusGet,
                                this);
                        }
                    }
               }
            }
        }

        /// <summary>
        /// Helper method to create the object.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
             // Columns are read by name, so the procedure's result set must contain these five
             // column names.
             LoadProperty(DocumentStatusIDProperty, rdr.GetInt32("DocumentStatusID"));
             LoadProperty(DocumentStatusProperty, rdr.GetString("DocumentStatus"));
             LoadProperty(StatusDescProperty, rdr.GetString("StatusDesc"));
             LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
             LoadProperty(IsDownTimeProperty, rdr.GetBoolean("IsDownTime"));
 
             // When we refresh from database, we should also update original values
             LoadProperty(OriginalDocumentStatusProperty, ReadProperty(DocumentStatusProperty));
             LoadProperty(OriginalStatusDescProperty, ReadProperty(StatusDescProperty));
             // The checksum is taken last, after both the current and Original* values are loaded;
             // insert and update repeat the same three steps so that the stored checksum always
             // reflects the latest database state.
             LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Called by the CSLA Framework.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using(ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
               // The duplicate check runs before the command is built, so a clash throws before
               // any insert is attempted.
               CheckInsert(DocumentStatus, StatusDesc);
            
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDocumentStatusInsert"))
                {
		            SetParameters(ctx, cmd);
		            // The new key comes back through this output parameter, not the result set.
		            cmd.Parameters.Add(ctx.CreateOutParameter("@p_DocumentStatusID", DbType.Int32));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLDocumentStatusNew, 
                        this);

                    // The output value is unboxed directly to Int32, replacing the default 0 that
                    // a new object's ID holds until now.
                    LoadProperty 	( DocumentStatusIDProperty, (System.Int32)cmd.Parameters["@p_DocumentStatusID"].Value);
                    // Refreshing the originals and checksum here means a later update compares
                    // against what was just saved, not what was first loaded.
                    LoadProperty(OriginalDocumentStatusProperty, ReadProperty(DocumentStatusProperty));
                    LoadProperty(OriginalStatusDescProperty, ReadProperty(StatusDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));                   
		        }
            }
        }

        /// <summary>
        /// Called by the CSLA Framework.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using(ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Concurrency is checked before uniqueness, so a row changed or removed by someone
                // else fails before any duplicate lookup.
                CheckConcurrency(ReadProperty<int>(DocumentStatusIDProperty));
                // Passes the edited values; CheckUpdate compares them with the Original* snapshot
                // to decide which lookups to run.
                CheckUpdate(DocumentStatus, StatusDesc);

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDocumentStatusUpdate"))
                {
		            SetParameters(ctx, cmd);
		            // Unlike insert, the ID goes in as an input parameter to select the row to
		            // update.
		            cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentStatusID", ReadProperty<int>(DocumentStatusIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLDocumentStatusUpdate, 
                        this);

                    LoadProperty(OriginalDocumentStatusProperty, ReadProperty(DocumentStatusProperty));
                    LoadProperty(OriginalStatusDescProperty, ReadProperty(StatusDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));                   
		        }
            }
        }

        /// <summary>
        /// Shared by insert and update so both send the same four value parameters; the caller adds
        /// the ID parameter in the direction it needs.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentStatus", ReadProperty<string>(DocumentStatusProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_StatusDesc", ReadProperty<string>(StatusDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty<bool>(IsObsoleteProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsDownTime", ReadProperty<bool>(IsDownTimeProperty)));
        }

        /// <summary>
		/// Called by the CSLA Framewwork.
		/// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
			// Deletes by the object's own loaded ID.
			DataPortal_Delete(ReadProperty<int>(DocumentStatusIDProperty));
		}

        /// <summary>
		/// Called by DataPortal_DeleteSelf, deletes the data in the database.
		/// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The object must still match the database row by checksum before it can be
                // deleted.
                CheckConcurrency(criteria);

                // A non-zero count of rows referencing this ID blocks the delete with a
                // foreign-key error; the lookup uses the DocumentStatusID property rather than the
                // criteria argument.
                if (ForeignKeyInfoList.GetForeignKeyCount("DocumentStatusID", DocumentStatusID) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }

                using (CommandWrapper cmd = ctx.CreateCommand(
                    CommandType.StoredProcedure, "faster.TLDocumentStatusDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentStatusID", criteria));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLDocumentStatusDelete, 
                        this);
                }
            }
        }
        
        /// <summary>
        /// Runs up to two lookups through the Get procedure, first by status, then by description,
        /// and throws StringResources.EntityExist if either returns a value.
        /// </summary>
        private void CheckInsert(string doucmentStatus, string statusDesc)
        {
            bool EntityExist = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(
                    CommandType.StoredProcedure, "faster.TLDocumentStatusGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentStatus", doucmentStatus));
                    // ExecuteScalar yields null when the query returns no rows, so any non-null
                    // first value counts as an existing match.
                    EntityExist = Equals(cmd.ExecuteScalar(), null).Equals(false);

                    if (EntityExist.Equals(false))
                    {
                        // Runs only when the status lookup found nothing; the description is added
                        // and the status parameter's value is set to null for the second query.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_StatusDesc", statusDesc));
                        cmd.Parameters["@p_DocumentStatus"].Value = null;
                        EntityExist = Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                }
            }
            // The throw happens after the connection and command are disposed, so it carries no
            // open resources with it.
            if (EntityExist)
            {
                throw new DataPortalException(
                    StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Unlike CheckInsert, it only looks up values that differ from the Original* snapshot, so
        /// saving a row without renaming it does not match against itself.
        /// </summary>
        private void CheckUpdate(string doucmentStatus, string statusDesc)
        {
            bool EntityExist = false;
            // Function.GetChangeState receives the original and new value of each field as pairs,
            // status first and description second.
            ChangeState state = Function.GetChangeState(
                ReadProperty<string>(OriginalDocumentStatusProperty), doucmentStatus,
                ReadProperty<string>(OriginalStatusDescProperty), statusDesc);

            // When nothing reported a change, no lookup runs and the update proceeds.
            if (state.Equals(ChangeState.NoChange))
            {
                return;
            }

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(
                    CommandType.StoredProcedure, "faster.TLDocumentStatusGet"))
                {
                    // ParamOneOnly looks up only the status, ParamTwoOnly only the description,
                    // and any other state looks up both in the same order as CheckInsert.
                    if (state == ChangeState.ParamOneOnly)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentStatus", doucmentStatus));
                        EntityExist = Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                    else if (state == ChangeState.ParamTwoOnly)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_StatusDesc", statusDesc));
                        EntityExist = Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                    else
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentStatus", doucmentStatus));
                        EntityExist = Equals(cmd.ExecuteScalar(), null).Equals(false);

                        if (EntityExist.Equals(false))
                        {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_StatusDesc", statusDesc));
                            // As in CheckInsert, the status parameter is cleared so the second
                            // lookup uses the description.
                            cmd.Parameters["@p_DocumentStatus"].Value = null;
                            EntityExist = Equals(cmd.ExecuteScalar(), null).Equals(false);                            
                        }
                    }
                }
            }
            if (EntityExist)
            {
                throw new DataPortalException(
                    StringResources.EntityExist, this);
            }
        }
   

        /// <summary>
        /// Checks for concurrency conflicts.
        /// </summary>
        /// <param name="documentStatusID">Document Status ID</param>
        private void CheckConcurrency(int documentStatusID)
        {
            // This method will compare the current information
            // against the data in the database
            TLDocumentStatus info = null;

            // Rereads the row by ID into a separate instance so its checksum is computed by the
            // same Fetch path as this object's.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(
                    CommandType.StoredProcedure, "faster.TLDocumentStatusGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentStatusID", documentStatusID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            // The reader constructor runs MarkOld and Fetch, so the copy's Crc32
                            // is computed from the current database values.
                            info = new TLDocumentStatus(rdr);
                        }
                    }
                }
            }
            // A missing row means it was deleted elsewhere, reported as EntityNotExist rather than
            // a concurrency error.
            if (Equals(info, null))
            {
                throw new DataPortalException(
                    String.Format(StringResources.EntityNotExist, "TLDocumentStatus"), this);
            }

            // This object's Crc32 is only recalculated on load and save, not on edits, so it still
            // describes the row as last read; if another user has since changed, say, the
            // description, the fresh copy's checksum differs and the save is rejected.
            if (ReadProperty<uint>(Crc32Property).Equals(info.Crc32).Equals(false))
            {
                throw new DataPortalException(
                    String.Format(StringResources.ConcurrencyException, "TLDocumentStatus"), this);
            }
        }
        #endregion

        #region Static Fields

        /// <summary>
        /// Registered property metadata; the fields are read and written through these keys with
        /// GetProperty, SetProperty, ReadProperty and LoadProperty.
        /// </summary>
        private static readonly PropertyInfo<int> DocumentStatusIDProperty =
            RegisterProperty<int>(typeof(TLDocumentStatus), new PropertyInfo<int>("DocumentStatusID", "Document Status ID"));

        private static readonly PropertyInfo<string> DocumentStatusProperty =
            RegisterProperty<string>(typeof(TLDocumentStatus), new PropertyInfo<string>("DocumentStatus", "Document Status"));

        private static readonly PropertyInfo<string> StatusDescProperty =
            RegisterProperty<string>(typeof(TLDocumentStatus), new PropertyInfo<string>("StatusDesc", "Status Description"));

        private static readonly PropertyInfo<bool> IsObsoleteProperty =
            RegisterProperty<bool>(typeof(TLDocumentStatus), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

        private static readonly PropertyInfo<bool> IsDownTimeProperty =
            RegisterProperty<bool>(typeof(TLDocumentStatus), new PropertyInfo<bool>("IsDownTime", "Is Down Time"));

        /// <summary>
        /// The Original* fields hold the status and description as last loaded or saved, and have
        /// no public setter; CheckUpdate compares against them.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalDocumentStatusProperty =
           RegisterProperty<string>(typeof(TLDocumentStatus), new PropertyInfo<string>("OriginalDocumentStatus", "Original Document Status"));

        private static readonly PropertyInfo<string> OriginalStatusDescProperty =
            RegisterProperty<string>(typeof(TLDocumentStatus), new PropertyInfo<string>("OriginalStatusDesc", "Original Status Description"));

        #region  Checksum Property support also identified as CRC32 
        /// <summary>
        /// Checksum property.
        /// </summary>
        [NotUndoableAttribute] private static readonly PropertyInfo<UInt32> Crc32Property =
            RegisterProperty<UInt32>(typeof(TLDocumentStatus), new PropertyInfo<UInt32>("Crc32", "Checksum"));

        #endregion

  
        #endregion

        #region Properties to support Template
        /// <summary>
        /// Gets document status ID.
        /// </summary>
        /// <value>Value of document status ID.</value>                
        public int DocumentStatusID
        {
            // The ID is read-only; it is set only by Fetch and by the insert output parameter.
            get
            {
                return GetProperty(DocumentStatusIDProperty);
            }
        }

        /// <summary>
        /// Gets and sets document status.
        /// </summary>
        /// <value>Value of document status.</value>                
        public string DocumentStatus
        {
            get
            {
                return GetProperty(DocumentStatusProperty);
            }
            // SetProperty marks the object dirty and reruns the rules for this property, including
            // the Required and one-character limits.
            set
            {
                SetProperty(DocumentStatusProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets status desc.
        /// </summary>
        /// <value>Value of status desc.</value>                
        public string StatusDesc
        {
            get
            {
                return GetProperty(StatusDescProperty);
            }
            set
            {
                SetProperty(StatusDescProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets is obsolete.
        /// </summary>
        /// <value>Value of is obsolete.</value>                
        public bool IsObsolete
        {
            get
            {
                return GetProperty(IsObsoleteProperty);
            }
            set
            {
                SetProperty(IsObsoleteProperty, value);
            }
        }

        /// <summary>
        /// Gets and sets is down time.
        /// </summary>
        /// <value>Value of is down time.</value>                
        public bool IsDownTime
        {
            get
            {
                return GetProperty(IsDownTimeProperty);
            }
            set
            {
                SetProperty(IsDownTimeProperty, value);
            }
        }

        /// <summary>
        /// Gets original document status .
        /// </summary>
        /// <value>Value of original document status </value>                
        public string OriginalDocumentStatus
        {
            // Exposes the snapshot used by CheckUpdate; it changes only after a fetch, insert or
            // update.
            get
            {
                return GetProperty(OriginalDocumentStatusProperty);
            }
        }

        /// <summary>
        /// Gets original status desc .
        /// </summary>
        /// <value>Value of original status desc </value>                
        public string OriginalStatusDesc
        {
            get
            {
                return GetProperty(OriginalStatusDescProperty);
            }
        }

        /// <summary>
        /// Gets cRC 32.
        /// </summary>
        /// <value>Value of cRC 32.</value>                
        public UInt32 Crc32
        {
            get
            {
                // Public read of the checksum, which CheckConcurrency reads from the freshly
                // fetched copy.
                return GetProperty(Crc32Property);
            }
        }
        #endregion

        #region Get Id value

        /// <summary>
        /// Returns the identifier value of the object.
        /// </summary>
        /// <returns></returns>
        protected override object GetIdValue()
        {
            // The identity is the database key, so every unsaved new object reports 0 until insert
            // loads the generated ID.
            return DocumentStatusID;
        }

        #endregion
    }
}
