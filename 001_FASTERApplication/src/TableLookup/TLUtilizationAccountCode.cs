using System;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLUtilizationAccountCode (editable root object).
    /// </summary>
    [Serializable]
#if WINFORMS
	public class TLUtilizationAccountCode : BusinessBase<TLUtilizationAccountCode>
#else
    public class TLUtilizationAccountCode : BusinessBase<TLUtilizationAccountCode>
#endif

    {
        #region Business Properties and Methods

        /// <summary>
        /// Maintains metadata about <see cref="UtilizationAccountCodeID"/> property.
        /// </summary>
        public static readonly PropertyInfo<int> UtilizationAccountCodeIDProperty = RegisterProperty<int>(c => c.UtilizationAccountCodeID);

        /// <summary>
        /// Gets the Utilization Account Code ID.
        /// </summary>
        /// <value>The Utilization Account Code ID.</value>
        public int UtilizationAccountCodeID
        {
            get { return GetProperty(UtilizationAccountCodeIDProperty); }
            private set { LoadProperty(UtilizationAccountCodeIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="UtilizationAccountCode"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> UtilizationAccountCodeProperty = RegisterProperty<string>(c => c.UtilizationAccountCode);

        /// <summary>
        /// Gets or sets the Utilization Account Code.
        /// </summary>
        /// <value>The Utilization Account Code.</value>
        public string UtilizationAccountCode
        {
            get { return GetProperty(UtilizationAccountCodeProperty); }
            set { SetProperty(UtilizationAccountCodeProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="SpecialUse1"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse1Property = RegisterProperty<string>(c => c.SpecialUse1);

        /// <summary>
        /// Gets or sets the Special Use 1.
        /// </summary>
        /// <value>The Special Use 1.</value>
        public string SpecialUse1
        {
            get { return GetProperty(SpecialUse1Property); }
            set { SetProperty(SpecialUse1Property, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="SpecialUse2"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse2Property = RegisterProperty<string>(c => c.SpecialUse2);

        /// <summary>
        /// Gets or sets the Special Use 2.
        /// </summary>
        /// <value>The Special Use 2.</value>
        public string SpecialUse2
        {
            get { return GetProperty(SpecialUse2Property); }
            set { SetProperty(SpecialUse2Property, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="SpecialUse3"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse3Property = RegisterProperty<string>(c => c.SpecialUse3);

        /// <summary>
        /// Gets or sets the Special Use 3.
        /// </summary>
        /// <value>The Special Use 3.</value>
        public string SpecialUse3
        {
            get { return GetProperty(SpecialUse3Property); }
            set { SetProperty(SpecialUse3Property, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="SpecialUse4"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse4Property = RegisterProperty<string>(c => c.SpecialUse4);

        /// <summary>
        /// Gets or sets the Special Use 4.
        /// </summary>
        /// <value>The Special Use 4.</value>
        public string SpecialUse4
        {
            get { return GetProperty(SpecialUse4Property); }
            set { SetProperty(SpecialUse4Property, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="IsObsolete"/> property.
        /// </summary>
        public static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);

        /// <summary>
        /// Gets or sets the Is Obsolete.
        /// </summary>
        /// <value><c>true</c> if Is Obsolete; otherwise, <c>false</c>.</value>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Crc32"/> property.
        /// </summary>
        [NotUndoable]
        public static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);

        /// <summary>
        /// Gets the CRC 32.
        /// </summary>
        /// <value>The CRC 32.</value>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
            private set { LoadProperty(Crc32Property, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="OriginalUtilizationAccountCode"/> property.
        /// </summary>
        public static readonly PropertyInfo<string> OriginalUtilizationAccountCodeProperty = RegisterProperty<string>(c => c.OriginalUtilizationAccountCode);
        /// <summary>
        /// Gets the OriginalUtilizationAccountCode.
        /// </summary>
        public string OriginalUtilizationAccountCode
        {
            get { return GetProperty(OriginalUtilizationAccountCodeProperty); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="TLUtilizationAccountCode"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="TLUtilizationAccountCode"/> object.</returns>
        public static TLUtilizationAccountCode NewTLUtilizationAccountCode()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLUtilizationAccountCode"));

            return DataPortal.Create<TLUtilizationAccountCode>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLUtilizationAccountCode"/> business object, based on given parameters.
        /// </summary>
        /// <param name="utilizationAccountCodeID">The Utilization Account Code ID.</param>
        /// <returns>A reference to the fetched <see cref="TLUtilizationAccountCode"/> business object.</returns>
        public static TLUtilizationAccountCode Get(int utilizationAccountCodeID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLUtilizationAccountCode"));

            return DataPortal.Fetch<TLUtilizationAccountCode>(utilizationAccountCodeID);
        }

        /// <summary>
        /// Factory method. Deletes a <see cref="TLUtilizationAccountCode"/> object, based on given parameters.
        /// </summary>
        /// <param name="utilizationAccountCodeID">The UtilizationAccountCodeID of the Utilization Account Code to delete.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int utilizationAccountCodeID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLUtilizationAccountCode"));

            DataPortal.Delete<TLUtilizationAccountCode>(new SingleCriteria<TLUtilizationAccountCode, int>(utilizationAccountCodeID));
        }

        /// <summary>
        /// Factory method. Saves a <see cref="TLUtilizationAccountCode"/> business object.
        /// </summary>
        /// <returns>A reference to the saved copy of the business object</returns>
        /// <exception cref="SecurityException">Thrown when the user doesn't have permission
        /// to update the data.</exception>
        public new TLUtilizationAccountCode Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLUtilizationAccountCode"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLUtilizationAccountCode"));
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLUtilizationAccountCode"));

            return base.Save();
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Prevent use of new TLUtilizationAccountCode() by non derived classes
        /// </summary>
        private TLUtilizationAccountCode()
        {
        }

	    internal TLUtilizationAccountCode(SafeDataReader rdr)
	    {
            MarkOld();
            Fetch(rdr);
        }
		#endregion

        #region Permissions

        /// <summary>
        /// Checks if the current user can create a new TLUtilizationAccountCode object.
        /// </summary>
        /// <returns><c>true</c> if the user can add a new Utilization Account Code; otherwise, <c>false</c>.</returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Checks if the current user can retrieve Utilization Account Code's properties.
        /// </summary>
        /// <returns><c>true</c> if the user can get a Utilization Account Code; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Checks if the current user can delete a TLUtilizationAccountCode object.
        /// </summary>
        /// <returns><c>true</c> if the user can delete a Utilization Account Code; otherwise, <c>false</c>.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Checks if the current user can change Utilization Account Code's properties.
        /// </summary>
        /// <returns><c>true</c> if the user can edit a Utilization Account Code; otherwise, <c>false</c>.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Object Authorization

        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLUtilizationAccountCodeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UtilizationAccountCodeID", criteria));
                    using (var rdr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                            Fetch(rdr);
                    }
                }
            }
        }

        private void Fetch(SafeDataReader rdr)
        {
            using (BypassPropertyChecks)
            {
                UtilizationAccountCodeID = rdr.GetInt32("UtilizationAccountCodeID");
                UtilizationAccountCode = rdr.GetString("UtilizationAccountCode");
                SpecialUse1 = rdr.GetString("SpecialUse1");
                SpecialUse2 = rdr.GetString("SpecialUse2");
                SpecialUse3 = rdr.GetString("SpecialUse3");
                SpecialUse4 = rdr.GetString("SpecialUse4");
                IsObsolete = rdr.GetBoolean("IsObsolete");
            }
            LoadProperty(OriginalUtilizationAccountCodeProperty, ReadProperty(UtilizationAccountCodeProperty));
            Crc32 = Function.GetChecksum(FieldManager);
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckInsert(ReadProperty(UtilizationAccountCodeProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLUtilizationAccountCodeInsert"))
                {
                    SetValues(ctx, cmd);

                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_UtilizationAccountCodeID", DbType.Int32));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLUtilizationAccountCodeNew, this);

                    // load the new id
                    LoadProperty(UtilizationAccountCodeIDProperty, (int)cmd.Parameters["@p_UtilizationAccountCodeID"].Value);
                    LoadProperty(OriginalUtilizationAccountCodeProperty, ReadProperty(UtilizationAccountCodeProperty));
                    // update (load) the timestamp value
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(ReadProperty(UtilizationAccountCodeIDProperty));
                CheckUpdate(ReadProperty(UtilizationAccountCodeProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLUtilizationAccountCodeUpdate"))
                {
                    SetValues(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UtilizationAccountCodeID", ReadProperty(UtilizationAccountCodeIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLUtilizationAccountCodeUpdate, this);

                    LoadProperty(OriginalUtilizationAccountCodeProperty, ReadProperty(UtilizationAccountCodeProperty));
                    // update (load) the timestamp value
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_UtilizationAccountCode", ReadProperty(UtilizationAccountCodeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse1", ReadProperty(SpecialUse1Property)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse2", ReadProperty(SpecialUse2Property)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse3", ReadProperty(SpecialUse3Property)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse4", ReadProperty(SpecialUse4Property)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(UtilizationAccountCodeIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int utilizationAccountCodeID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(utilizationAccountCodeID);

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLUtilizationAccountCodeDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UtilizationAccountCodeID", utilizationAccountCodeID));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLUtilizationAccountCodeDelete, this);
                }
            }
        }

        private void CheckInsert(string utilizationAccountCode)
        {
            var exist = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLUtilizationAccountCodeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UtilizationAccountCode", utilizationAccountCode));
                    exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }

            if (exist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        private void CheckUpdate(string utilizationAccountCode)
        {
            var exist = false;

            if (Function.GetChangeState(ReadProperty(OriginalUtilizationAccountCodeProperty), utilizationAccountCode).Equals(ChangeState.NoChange))
                return;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLUtilizationAccountCodeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UtilizationAccountCode", utilizationAccountCode));

                    exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }

            if (exist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        private void CheckConcurrency(int utilizationAccountCodeID)
        {
            var currentObject = default(TLUtilizationAccountCode);

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLUtilizationAccountCodeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UtilizationAccountCodeID", utilizationAccountCodeID));
                    using (var rdr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                            currentObject = new TLUtilizationAccountCode(rdr);
                    }
                }
            }

            if (object.Equals(currentObject, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLUtilizationAccountCode"), this);


            if (ReadProperty(Crc32Property).Equals(currentObject.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLUtilizationAccountCode"), this);
        }

        #endregion
    }
}
