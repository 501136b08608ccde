/*
 * Holds one editable drive train lookup row and moves it to and from the database through the data
 * portal and the faster.TLDriveTrain stored procedures. The row has a short code, a description
 * and an obsolete flag. A fetch loads the row, keeps copies of the code and description as they
 * were read, and stores a checksum of the loaded fields. Before an update or delete,
 * CheckConcurrency reads the row again by ID and compares checksums, so a save is refused when the
 * stored row no longer matches what this object loaded. Inserts and updates also look for another
 * row that already uses the code or description. After each successful insert or update, the
 * original values and the checksum are refreshed, so the next save compares against what is now
 * stored.
 */
using System;
using System.Text;
using Csla;
using Csla.Rules.CommonRules;
using System.IO;
using System.Data;
using System.Data.Common;
using System.Security.Permissions;
using System.Security.Principal;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLDriveTrain : BusinessBase<TLDriveTrain>
    {
        #region "Business Properties and Methods"

        /// <summary>
        /// Callers can only read this value. It is set from the database on fetch and from the
        /// output parameter on insert, and it is the key used for update, delete and the
        /// concurrency check.
        /// </summary>
        public int DriveTrainID
        {
            get { return GetProperty(DriveTrainIDProperty); }
        }
        public string DriveTrain
        {
            get { return GetProperty(DriveTrainProperty); }
            set { SetProperty(DriveTrainProperty, value); }
        }
        public string DriveTrainDesc
        {
            get { return GetProperty(DriveTrainDescProperty); }
            set { SetProperty(DriveTrainDescProperty, value); }
        }
        public Boolean IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Holds the code as last read from or written to the database. It is kept beside the
        /// editable DriveTrain so CheckUpdate can compare old and new values.
        /// </summary>
        public string OriginalDriveTrain
        {
            get { return GetProperty(OriginalDriveTrainProperty); }
        }
        public string OriginalDriveTrainDesc
        {
            get { return GetProperty(OriginalDriveTrainDescProperty); }
        }

        /// <summary>
        /// Holds a checksum of the field values, taken after each fetch, insert and update.
        /// CheckConcurrency compares it with a checksum of the row freshly read from the database.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        #endregion

        #region "Registered Property Info"

        private static readonly PropertyInfo<int> DriveTrainIDProperty =
            RegisterProperty<int>(typeof(TLDriveTrain), new PropertyInfo<int>("DriveTrainID", "Drive Train ID"));
        private static readonly PropertyInfo<string> DriveTrainProperty =
            RegisterProperty<string>(typeof(TLDriveTrain), new PropertyInfo<string>("DriveTrain", "Drive Train"));
        private static readonly PropertyInfo<string> DriveTrainDescProperty =
            RegisterProperty<string>(typeof(TLDriveTrain), new PropertyInfo<string>("DriveTrainDesc", "Drive Train Description"));
        private static readonly PropertyInfo<bool> IsObsoleteProperty =
            RegisterProperty<bool>(typeof(TLDriveTrain), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        private static readonly PropertyInfo<string> OriginalDriveTrainProperty =
            RegisterProperty<string>(typeof(TLDriveTrain), new PropertyInfo<string>("OriginalDriveTrain", "Original Drive Train"));
        private static readonly PropertyInfo<string> OriginalDriveTrainDescProperty =
            RegisterProperty<string>(typeof(TLDriveTrain), new PropertyInfo<string>("OriginalDriveTrainDesc", "Original Drive Train Description"));
        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property =
            RegisterProperty<uint>(typeof(TLDriveTrain), new PropertyInfo<uint>("Crc32", "Checksum"));
        #endregion

        #region "Private & Protected Items"

        /// <summary>
        /// The constructor is private, so instances come only from the factory methods or the data
        /// portal.
        /// </summary>
        private TLDriveTrain() { }

        /// <summary>
        /// Builds a copy of a stored row for CheckConcurrency. MarkOld flags the copy as existing
        /// rather than new before its fields are loaded.
        /// </summary>
        private TLDriveTrain(NullableDataReader dr)
        {
            this.MarkOld();
            Fetch(dr);
        }

        /// <summary>
        /// Returns the value that identifies the current object.
        /// </summary>
        /// <returns>The drive train code of the current object.</returns>
        protected override object GetIdValue()
        {
            return ReadProperty(DriveTrainProperty);
        }

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // The code and the description are both required. The code is limited to 4 characters
            // and the description to 60, so a five-character code fails validation before any
            // save.
            BusinessRules.AddRule(new Required(DriveTrainProperty));
            BusinessRules.AddRule(new Required(DriveTrainDescProperty));
            BusinessRules.AddRule(new MaxLength(DriveTrainProperty, 4));
            BusinessRules.AddRule(new MaxLength(DriveTrainDescProperty, 60));
        }
        #endregion

        #region "Factory Methods"

        #region "Authorization"

        /// <summary>
        /// All four checks return true, so the SecurityException branches in the factory methods
        /// and in Save are not reached as written.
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

        public static TLDriveTrain NewTLDriveTrain()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLDriveTrain"));
            return DataPortal.Create<TLDriveTrain>();
        }

        public static TLDriveTrain Get(string driveTrain)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLDriveTrain"));
            // The code is the criteria. DataPortal_Fetch(string) throws a DataPortalException when
            // no row has that code.
            return DataPortal.Fetch<TLDriveTrain>(driveTrain);
        }

        /// <summary>
        /// Marked obsolete as an error, so any call to it fails to compile. Deletes instead go
        /// through the object itself, which the data portal routes to DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(string driveTrain)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLDriveTrain"));
            DataPortal.Delete<TLDriveTrain>(new SingleCriteria<TLDriveTrain, string>(driveTrain));
        }

        /// <summary>
        /// Besides performing the standard Save function, this also
        /// performs validation for user authorization on the Save action.
        /// </summary>
        public new TLDriveTrain Save()
        {
            // The chain stops at the first failing check. Once the delete or add check for the
            // case passes, CanEditObject is still tested, so it applies to every save, deletes and
            // inserts included.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLDriveTrain"));
            else if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLDriveTrain"));
            else if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLDriveTrain"));
            return base.Save();
        }

        /// <summary>
        /// RunLocal makes the create run in the calling process with no database work. Only the
        /// rule check runs.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }
        #endregion

        #region "Data Access"

        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDriveTrainGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DriveTrain", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // A code that matches no row is an error; the method never returns an
                        // empty object.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLDriveTrainGet, this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(DriveTrainIDProperty, dr.GetInt32("DriveTrainID"));
            LoadProperty(DriveTrainProperty, dr.GetString("DriveTrain"));
            LoadProperty(DriveTrainDescProperty, dr.GetString("DriveTrainDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // The original code and description are copied from the values just loaded. The
            // checksum is taken last, so it is computed after the other fields are in place.
            LoadProperty(OriginalDriveTrainProperty, ReadProperty(DriveTrainProperty));
            LoadProperty(OriginalDriveTrainDescProperty, ReadProperty(DriveTrainDescProperty));
            LoadProperty(Crc32Property, (Function.GetChecksum(FieldManager)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The duplicate check runs before the insert and throws EntityExist if the code or
                // the description is already stored.
                CheckInsert(ReadProperty(DriveTrainProperty), ReadProperty(DriveTrainDescProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDriveTrainInsert"))
                {
                    SetParameters(ctx, cmd);
                    // The procedure returns the new row's ID through this output parameter, and
                    // the ID is read back after execution.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_DriveTrainID", DbType.Int32));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLDriveTrainNew, this);
                    LoadProperty(DriveTrainIDProperty, (int)cmd.Parameters["@p_DriveTrainID"].Value);
                    // Refreshing the originals and the checksum here lets a later update of this
                    // same object pass CheckConcurrency and compare changes against the inserted
                    // values.
                    LoadProperty(OriginalDriveTrainProperty, ReadProperty(DriveTrainProperty));
                    LoadProperty(OriginalDriveTrainDescProperty, ReadProperty(DriveTrainDescProperty));
                    LoadProperty(Crc32Property, (Function.GetChecksum(FieldManager)));
                }
            }
        }

        /// <summary>
        /// Adds the three editable values. Insert and update share this method, and each adds its
        /// own ID parameter: output for insert, input for update.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_DriveTrain", ReadProperty(DriveTrainProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DriveTrainDesc", ReadProperty(DriveTrainDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("DriveTrain DataPortal_Update");
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check runs first, so a stale object is refused before the
                // uniqueness lookup and the write.
                CheckConcurrency(ReadProperty(DriveTrainIDProperty));
                CheckUpdate(ReadProperty(DriveTrainProperty), ReadProperty(DriveTrainDescProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDriveTrainUpdate"))
                {
                    SetParameters(ctx, cmd);
                    // The ID selects the row to update, since the code itself may be among the
                    // changed values.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DriveTrainID", ReadProperty(DriveTrainIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLDriveTrainUpdate, this);
                    LoadProperty(OriginalDriveTrainProperty, ReadProperty(DriveTrainProperty));
                    LoadProperty(OriginalDriveTrainDescProperty, ReadProperty(DriveTrainDescProperty));
                    LoadProperty(Crc32Property, (Function.GetChecksum(FieldManager)));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("DriveTrain DataPortal_Delete");
            // Deletes by this object's own ID.
            DataPortal_Delete(ReadProperty(DriveTrainIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check also confirms that the row still exists. The foreign key
                // count is then taken for this object's code, and any reference to it blocks the
                // delete.
                CheckConcurrency(criteria);
                if (ForeignKeyInfoList.GetForeignKeyCount("DriveTrain", ReadProperty(DriveTrainProperty)) > 0)
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDriveTrainDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DriveTrainID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLDriveTrainDelete, this);
                }
            }
        }

        /// <summary>
        /// Runs faster.TLDriveTrainGet as a scalar query, where a null result means no match. The
        /// first call passes only the code. When that finds nothing, the description is added, the
        /// code parameter is set to null, and the same command runs again. For example, inserting
        /// code 4WD when 4WD is stored throws at once, while a new code with an already stored
        /// description throws after the second call.
        /// </summary>
        private void CheckInsert(string driveTrain, string driveTrainDesc)
        {
            //See if the drive train exists
            Boolean exist = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDriveTrainGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DriveTrain", driveTrain));
                    exist = !(object.Equals(cmd.ExecuteScalar(), null));
                    if (!exist)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DriveTrainDesc", driveTrainDesc));
                        cmd.Parameters["@p_DriveTrain"].Value = null;
                        exist = !(object.Equals(cmd.ExecuteScalar(), null));
                    }
                }
            }
            if (exist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Reads the stored row by ID into a second TLDriveTrain, whose constructor computes a
        /// fresh checksum. That checksum is compared with the one this object took when it was
        /// loaded or last saved. A missing row throws EntityNotExist, and a differing checksum
        /// throws ConcurrencyException, for example when the stored description was changed after
        /// this object was fetched.
        /// </summary>
        private void CheckConcurrency(int driveTrainID)
        {
            //Get the original data
            TLDriveTrain data = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDriveTrainGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DriveTrainID", driveTrainID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            data = new TLDriveTrain(dr);
                    }
                }
            }
            if (object.Equals(data, null))
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "TLDriveTrain"), this);

            if (!ReadProperty(Crc32Property).Equals(data.Crc32))
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "TLDriveTrain"), this);
        }

        private void CheckUpdate(string driveTrain, string driveTrainDesc)
        {
            Boolean exist = false;
            ChangeState changeState;
            // GetChangeState receives the original and new code and description. A NoChange result
            // returns early, so no lookup is made.
            changeState = Function.GetChangeState(ReadProperty(OriginalDriveTrainProperty), driveTrain, ReadProperty(OriginalDriveTrainDescProperty), driveTrainDesc);
            if (changeState.Equals(ChangeState.NoChange))
                return;

            //See if the drive train exists
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDriveTrainGet"))
                {
                    // The ParamOneOnly branch looks up by code alone, and the ParamTwoOnly branch
                    // by description alone. Any other state checks the code, then the description
                    // with the code set to null, as CheckInsert does. A match in any lookup throws
                    // EntityExist.
                    if (changeState.Equals(ChangeState.ParamOneOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DriveTrain", driveTrain));
                        exist = !(object.Equals(cmd.ExecuteScalar(), null));
                    }
                    else if (changeState.Equals(ChangeState.ParamTwoOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DriveTrainDesc", driveTrainDesc));
                        exist = !(object.Equals(cmd.ExecuteScalar(), null));
                    }
                    else
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DriveTrain", driveTrain));
                        exist = !(object.Equals(cmd.ExecuteScalar(), null));
                        if (!exist)
                        {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_DriveTrainDesc", driveTrainDesc));
                            cmd.Parameters["@p_DriveTrain"].Value = null;
                            exist = !(object.Equals(cmd.ExecuteScalar(), null));
                        }
                    }
                }
            }
            if (exist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }
        #endregion
    }
}
