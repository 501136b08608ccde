/*
 * Represents one direct charge status row as an editable business object with a one-character
 * code, a description of up to 60 characters and an obsolete flag. Factories check the Can*
 * methods and go through the data portal, which calls the DataPortal_ methods to read, insert,
 * update or delete through stored procedures. Reads keep the loaded Status and StatusDesc as
 * originals, plus a checksum of the field state. Updates and loaded deletes re-read the row by ID
 * and compare checksums, and inserts and updates first look for another row with the same code or
 * description. After each save the originals and checksum are reloaded.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;


namespace FASTER.Application.TableLookup  
{
    [Serializable()]
    public class TLDirectChargeStatus : BusinessBase<TLDirectChargeStatus>
    {
        #region Business Properties

        /// <summary>
        /// Has no setter: the value comes from the DirectChargeStatusID column on fetch or from the
        /// insert's output parameter. It is the key for update, delete and the concurrency lookup.
        /// </summary>
        private static readonly PropertyInfo<int> DirectChargeStatusIDProperty = RegisterProperty<int>(typeof(TLDirectChargeStatus), new PropertyInfo<int>("DirectChargeStatusID", "ID"));
        public int DirectChargeStatusID
        {
            get { return GetProperty(DirectChargeStatusIDProperty); }
        }

      
        internal static PropertyInfo<string> StatusProperty = RegisterProperty<string>(typeof(TLDirectChargeStatus), new PropertyInfo<string>("Status", "Status"));
        public string Status
        {
            get { return GetProperty(StatusProperty); }
            set { SetProperty(StatusProperty, value); }
        }


        internal static PropertyInfo<string> StatusDescProperty = RegisterProperty<string>(typeof(TLDirectChargeStatus), new PropertyInfo<string>("StatusDesc", "Status Description"));
        public string StatusDesc
        {
            get { return GetProperty(StatusDescProperty); }
            set { SetProperty(StatusDescProperty, value); }
        }
    

        internal static PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLDirectChargeStatus), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }
   

        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLDirectChargeStatus), new PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        /// Checksum of the field state, taken when the row was read or last saved. CheckConcurrency
        /// compares it with the checksum of a freshly read copy.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        
      
        /// <summary>
        /// Status as last read or saved; CheckUpdate compares it with the current Status to choose
        /// which duplicate checks to run.
        /// </summary>
        internal static PropertyInfo<string> OriginalStatusProperty = RegisterProperty<string>(typeof(TLDirectChargeStatus), new PropertyInfo<string>("OriginalStatus", "Original Status"));
        public string OriginalStatus
        {
            get { return GetProperty(OriginalStatusProperty); }
        }

        /// <summary>
        /// Description counterpart of OriginalStatus, used the same way by CheckUpdate.
        /// </summary>
        internal static PropertyInfo<string> OriginalStatusDescProperty = RegisterProperty<string>(typeof(TLDirectChargeStatus), new PropertyInfo<string>("OriginalStatusDesc", "Original Status Desc"));
        public string OriginalStatusDesc
        {
            get { return GetProperty(OriginalStatusDescProperty); }
        }
        #endregion
          
        #region Validation Rules

        /// <summary>
        /// Both fields must be present; Status is capped at one character and StatusDesc at 60. A
        /// Status of "AB" or a 61-character description therefore leaves the object invalid.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new Required(StatusProperty));
            BusinessRules.AddRule(new Required(StatusDescProperty));
            BusinessRules.AddRule(new MaxLength(StatusProperty, 1));
            BusinessRules.AddRule(new MaxLength(StatusDescProperty, 60));
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// All four permission checks return true, so Save and the factories never throw
        /// SecurityException as the code stands.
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

        #region Constructor

        private TLDirectChargeStatus()	{}
        /// <summary>
        /// Builds an object from a reader already positioned on a row, as CheckConcurrency does.
        /// MarkOld flags it as existing so that a save takes the update path, not insert.
        /// </summary>
        internal TLDirectChargeStatus(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region Factory Methods

        public static TLDirectChargeStatus NewTLDirectChargeStatus()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLDirectChargeStatus"));

            return DataPortal.Create<TLDirectChargeStatus>();
        }


        /// <summary>
        /// Looks the row up by its status code, not its ID; DataPortal_Fetch throws when no row
        /// matches.
        /// </summary>
        public static TLDirectChargeStatus Get(string status)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLDirectChargeStatus"));
                
            return DataPortal.Fetch<TLDirectChargeStatus>(status);
        }
        

        /// <summary>
        /// Deletes by ID without loading the row first; DataPortal_Delete decides whether the
        /// concurrency check runs.
        /// </summary>
        public static void Delete(int directChargeStatusID)
        {
             if (!CanDeleteObject())
                 throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLDirectChargeStatus"));   
                
             DataPortal.Delete<TLDirectChargeStatus>(directChargeStatusID);
        }

        /// <summary>
        /// Hides BusinessBase.Save to add permission checks before saving. The delete and add
        /// checks apply only to deleted or new objects, but the edit check runs on every save, new
        /// and deleted ones included.
        /// </summary>
        public new TLDirectChargeStatus Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLDirectChargeStatus"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLDirectChargeStatus"));
            if(!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLDirectChargeStatus"));
            
            return base.Save();
        }


        /// <summary>
        /// RunLocal keeps creation on the calling side with no database access. CheckObjectRules
        /// runs so the new object's rule state is set before it is returned.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        #endregion
     
        #region Data Access

        private void DataPortal_Fetch(string criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDirectChargeStatusGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Status", criteria));
                    
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read; an empty result becomes a
                        // DataPortalException with the TLDirectChargeStatusGet message.
                        if(dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLDirectChargeStatusGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the four stored columns, then copies Status and StatusDesc into the originals. The
        /// checksum is taken last, after every other field is loaded, so it covers the row as read,
        /// originals included.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<int>(DirectChargeStatusIDProperty, rdr.GetInt32("DirectChargeStatusID"));
            LoadProperty<string>(StatusProperty, rdr.GetString("Status"));
            LoadProperty<string>(StatusDescProperty, rdr.GetString("StatusDesc"));
            LoadProperty<bool>(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty<string>(OriginalStatusProperty, Status);
            LoadProperty<string>(OriginalStatusDescProperty, StatusDesc);
            LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));

        }

                       
        /// <summary>
        /// The TransactionScope attribute makes the data portal run the duplicate check and the
        /// insert in one transaction.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using(ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Checking For Existing
                CheckInsert(this.Status, this.StatusDesc);
                
                // CheckInsert has already thrown if the code or description is in use, so reaching
                // this point means neither lookup found a row.
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDirectChargeStatusInsert"))
                {
                    SetValues(ctx, cmd);
                    // The procedure returns the new key through this output parameter, which is
                    // read back after execution.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_DirectChargeStatusID", DbType.Int32));

                    // The row count from the insert goes to Function.CheckRowsAffected together
                    // with the insert failure message.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLDirectChargeStatusNew, this);
                    
                    LoadProperty<int>(DirectChargeStatusIDProperty, (int)cmd.Parameters["@p_DirectChargeStatusID"].Value);
                    // Refreshing the originals and checksum after the insert lets a later Save of
                    // the same instance pass CheckUpdate and CheckConcurrency against the values
                    // just written.
                    LoadProperty<string>(OriginalStatusProperty, Status);
                    LoadProperty<string>(OriginalStatusDescProperty, StatusDesc);
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }


        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs before the duplicate check and the update. If someone else changed or
                // removed the row since it was read, this raises a concurrency or not-exist error
                // instead of overwriting it.
                CheckConcurrency(ReadProperty<int>(DirectChargeStatusIDProperty));
                
                // Relies on the originals from the last read or save; they are replaced only after
                // the update command succeeds.
                CheckUpdate(this.Status, this.StatusDesc);
                
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDirectChargeStatusUpdate"))
                {
                    SetValues(ctx, cmd);
                    // SetValues adds the three shared parameters, and the update also needs the ID
                    // to pick its row.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DirectChargeStatusID", ReadProperty<int>(DirectChargeStatusIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLDirectChargeStatusUpdate, this);

                    // The originals are reloaded here, so a second update from this same
                    // instance compares against the values just saved.
                    LoadProperty<string>(OriginalStatusProperty, Status);
                    LoadProperty<string>(OriginalStatusDescProperty, StatusDesc);
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }


        /// <summary>
        /// Shared by insert and update, so both send the same three values under the same parameter
        /// names.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_Status", ReadProperty<string>(StatusProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_StatusDesc", ReadProperty<string>(StatusDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty<bool>(IsObsoleteProperty)));
        }


        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deletes through the same path as the static Delete, using this object's own ID.
            DataPortal_Delete(ReadProperty<int>(DirectChargeStatusIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // For the static Delete the object is freshly constructed with a default checksum,
                // so the comparison runs only for objects loaded from the database.
                if (!IsNew)
                    CheckConcurrency(criteria);
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDirectChargeStatusDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DirectChargeStatusID", criteria));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLDirectChargeStatusDelete, this);
                }
            }
        }

        private void CheckInsert(string status, string statusDesc)
        {
            bool exist = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                //Check status exist
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDirectChargeStatusGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Status", status));
                    exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);

                    //if status does not exist, check the description.
                    if (exist.Equals(false))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_StatusDesc", statusDesc));
                        cmd.Parameters["@p_Status"].Value = null;
                        exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                }
            }

            if (exist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Checks for clashes only in the fields that changed since the last read or save, so the
        /// row's own unchanged values never count against it. GetChangeState takes Status as its
        /// first pair and StatusDesc as its second. NoChange returns with no query, ParamOneOnly
        /// checks the code alone and ParamTwoOnly the description alone. Any other state checks the
        /// code and then, if that is free, the description, as CheckInsert does.
        /// </summary>
        private void CheckUpdate(string status, string statusDesc)
        {
            bool exist = false;
            
            ChangeState cs = Function.GetChangeState(ReadProperty<string>(OriginalStatusProperty), status, ReadProperty<string>(OriginalStatusDescProperty), statusDesc);
            if (cs.Equals(ChangeState.NoChange))
                return;
            
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                //Check status code exist
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDirectChargeStatusGet"))
                {
                    if (cs.Equals(ChangeState.ParamOneOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Status", status));
                        exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                    else if (cs.Equals(ChangeState.ParamTwoOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_StatusDesc", statusDesc));
                        exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                    else
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Status", status));
                        exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);

                        //if status does not exist, check the description.
                        if (exist.Equals(false))
                        {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_StatusDesc", statusDesc));
                            cmd.Parameters["@p_Status"].Value = null;
                            exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                        }
                    }
                }
            }

            if (exist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Reads the current row by ID into a second instance, whose constructor computes its
        /// checksum the same way Fetch does, then compares that with this object's stored checksum.
        /// A missing row throws EntityNotExist; a different checksum throws ConcurrencyException.
        /// </summary>
        private void CheckConcurrency(int directChargeStatusID)
        {
            TLDirectChargeStatus existing = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDirectChargeStatusGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DirectChargeStatusID", directChargeStatusID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            existing = new TLDirectChargeStatus(dr);
                    }
                }
            }

            if (object.Equals(existing, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLDirectChargeStatus"), this);

            if (ReadProperty<uint>(Crc32Property).Equals(existing.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLDirectChargeStatus"), this);
        }

        #endregion

        #region System.Object Overrides

        /// <summary>
        /// Uses the status code, not the numeric ID, as the object's identity value.
        /// </summary>
        protected override object GetIdValue()
        {
            return Status;
        }
        
        #endregion
    }
}
