#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

namespace FASTER.Application.TableLookup
{

    using System;
    using System.Security;
    using System.Data;
    using Csla;
    using Csla.Core;
    using Csla.Serialization;
    using System.Data.SqlClient;
    using FASTER.Application.Common;

    [Serializable]
    public class TLDepartment : BusinessBase<TLDepartment>
    {
        #region Properties

        private static readonly PropertyInfo<int> DepartmentIDProperty = RegisterProperty<int>(typeof(TLDepartment), new PropertyInfo<int>("DepartmentID", "Department ID"));
        public int DepartmentID
        {
            get { return GetProperty<int>(DepartmentIDProperty); }
        }

        private static readonly PropertyInfo<string> DepartmentProperty = RegisterProperty<string>(typeof(TLDepartment), new PropertyInfo<string>("Department", "Department"));
        public string Department
        {
            get { return GetProperty<string>(DepartmentProperty); }
            set { SetProperty<string>(DepartmentProperty, value); }
        }

        private static readonly PropertyInfo<string> DepartmentDescProperty = RegisterProperty<string>(typeof(TLDepartment), new PropertyInfo<string>("DepartmentDesc", "Department Description"));
        public string DepartmentDesc
        {
            get { return GetProperty<string>(DepartmentDescProperty); }
            set { SetProperty<string>(DepartmentDescProperty, value); }
        }

        // Special Use 1
        public static readonly PropertyInfo<string> SpecialUse1Property = RegisterProperty<string>(typeof(TLDepartment), new PropertyInfo<string>("SpecialUse1", "Special Use 1"));
        public string SpecialUse1
        {
            get { return GetProperty<string>(SpecialUse1Property); }
            set { SetProperty<string>(SpecialUse1Property, value); }
        }

        // Special Use 2
        public static readonly PropertyInfo<string> SpecialUse2Property = RegisterProperty<string>(typeof(TLDepartment), new PropertyInfo<string>("SpecialUse2", "Special Use 2"));
        public string SpecialUse2
        {
            get { return GetProperty<string>(SpecialUse2Property); }
            set { SetProperty<string>(SpecialUse2Property, value); }
        }

        // Special Use 3
        public static readonly PropertyInfo<string> SpecialUse3Property = RegisterProperty<string>(typeof(TLDepartment), new PropertyInfo<string>("SpecialUse3", "Special Use 3"));
        public string SpecialUse3
        {
            get { return GetProperty<string>(SpecialUse3Property); }
            set { SetProperty<string>(SpecialUse3Property, value); }
        }

        // Special Use 4
        public static readonly PropertyInfo<string> SpecialUse4Property = RegisterProperty<string>(typeof(TLDepartment), new PropertyInfo<string>("SpecialUse4", "Special Use 4"));
        public string SpecialUse4
        {
            get { return GetProperty<string>(SpecialUse4Property); }
            set { SetProperty<string>(SpecialUse4Property, value); }
        }

        private static readonly PropertyInfo<string> DepartmentDescExProperty =
            RegisterProperty<string>(typeof(TLDepartment), 
            new PropertyInfo<string>("DepartmentDescEx", "Department Description Extended"));

        public string DepartmentDescEx
        {
            get { return GetProperty(DepartmentDescExProperty); }
            private set { SetProperty(DepartmentDescExProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLDepartment), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return GetProperty<bool>(IsObsoleteProperty); }
            set { SetProperty<bool>(IsObsoleteProperty, value); }
        }

        // original value of Department
        private static readonly PropertyInfo<string> OriginalDepartmentProperty
          = RegisterProperty<string>(typeof(TLDepartment), new PropertyInfo<string>("OriginalDepartment", "Original Department"));
        public string OriginalDepartment
        {
            get { return GetProperty<string>(OriginalDepartmentProperty); }
        }

        // original value of DepartmentDesc
        private static readonly PropertyInfo<string> OriginalDepartmentDescProperty
          = RegisterProperty<string>(typeof(TLDepartment), new PropertyInfo<string>("OriginalDepartmentDesc", "Original Department Description"));
        public string OriginalDepartmentDesc
        {
            get { return GetProperty<string>(OriginalDepartmentDescProperty); }
        }

        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLDepartment), new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region Generated Constructor

        private TLDepartment()
        {
            /* Require use of factory methods */
        }

        internal TLDepartment(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region Common Functions
        protected override object GetIdValue()
        {
            return (base.ReadProperty<string>(DepartmentProperty));
        }

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(DepartmentProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(DepartmentDescProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(DepartmentProperty, 10));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(DepartmentDescProperty, 60));
        }
        #endregion

        #region Factory Methods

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

        public static TLDepartment NewTLDepartment()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLDepartment"));
            return DataPortal.Create<TLDepartment>();
        }


        public static TLDepartment Get(string department)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLDepartment"));
                
            return DataPortal.Fetch<TLDepartment>(new object[] {department});
        }

        public static TLDepartment Get(int departmentID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLDepartment"));
                
            return DataPortal.Fetch<TLDepartment>(new object[] {departmentID});
        }

        [Obsolete("Invoke Delete_Self() instead")]
        public static void Delete(string department)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLDepartment"));
                
            DataPortal.Delete<TLDepartment>(new SingleCriteria<TLDepartment, string>(department));
        }

        public TLDepartment Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLDepartment"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLDepartment"));
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLDepartment"));
            return base.Save();
        }
        #endregion

        #region Create

        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        #endregion

        #region Fetch

        private void DataPortal_Fetch(int departmentID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDepartmentGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DepartmentID", departmentID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLDepartmentGet, this);
                    }
                }
            }
        }

        private void DataPortal_Fetch(string department)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDepartmentGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Department", department));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLDepartmentGet, this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<int>(DepartmentIDProperty, rdr.GetInt32("DepartmentID"));
            LoadProperty<string>(DepartmentProperty, rdr.GetString("Department"));
            LoadProperty<string>(DepartmentDescProperty, rdr.GetString("DepartmentDesc"));
            LoadProperty<bool>(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));

            LoadProperty<string>(OriginalDepartmentProperty, ReadProperty(DepartmentProperty));
            LoadProperty<string>(OriginalDepartmentDescProperty, ReadProperty(DepartmentDescProperty));

            using (BypassPropertyChecks)
            {
                DepartmentDescEx = Department +
                  " [" + DepartmentDesc + "]";
                SpecialUse1 = rdr.GetNullableString("SpecialUse1");
                SpecialUse2 = rdr.GetNullableString("SpecialUse2");
                SpecialUse3 = rdr.GetNullableString("SpecialUse3");
                SpecialUse4 = rdr.GetNullableString("SpecialUse4");
            }
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }
        #endregion

        #region Insert

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckInsert(ReadProperty(DepartmentProperty), ReadProperty(DepartmentDescProperty));


                using (var cmd = mgr.CreateCommand(CommandType.StoredProcedure,
                      "faster.TLDepartmentInsert"))
                {
                    SetValues(mgr, cmd);
                    cmd.Parameters.Add(mgr.CreateOutParameter(
                        "@p_DepartmentID", System.Data.DbType.Int32));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true,
                        ExceptionResources.TLDepartmentNew, this);
                    LoadProperty(DepartmentIDProperty, (int)cmd.Parameters["@p_DepartmentID"].Value);
                    LoadProperty<string>(OriginalDepartmentProperty, ReadProperty(DepartmentProperty));
                    LoadProperty<string>(OriginalDepartmentDescProperty, ReadProperty(DepartmentDescProperty));
                    LoadProperty<string>(DepartmentDescExProperty, ReadProperty(DepartmentProperty) + " [" + ReadProperty(DepartmentDescProperty) + "]");
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        #endregion

        #region Update

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(ReadProperty(DepartmentIDProperty));
                CheckUpdate(ReadProperty(DepartmentProperty), ReadProperty(DepartmentDescProperty));

                using (var cmd = mgr.CreateCommand(CommandType.StoredProcedure,
                     "faster.TLDepartmentUpdate"))
                {
                    SetValues(mgr, cmd);
                    cmd.Parameters.Add(mgr.CreateParameter(
                        "@p_DepartmentID",
                        ReadProperty(DepartmentIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true,
                        ExceptionResources.TLDepartmentUpdate, this);
                    LoadProperty<string>(OriginalDepartmentProperty, ReadProperty(DepartmentProperty));
                    LoadProperty<string>(OriginalDepartmentDescProperty, ReadProperty(DepartmentDescProperty));
                    LoadProperty<string>(DepartmentDescExProperty, ReadProperty(DepartmentProperty) + " [" + ReadProperty(DepartmentDescProperty) + "]");
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Set commands parameter values
        /// </summary>
        /// <param name="ctx">The ADO.NET connection manager instance.</param>
        /// <param name="cmd">The command wrapper instance.</param>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_Department", ReadProperty(DepartmentProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DepartmentDesc", ReadProperty(DepartmentDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_DepartmentSpecialUse1", SpecialUse1));
                cmd.Parameters.Add(ctx.CreateParameter("@p_DepartmentSpecialUse2", SpecialUse2));
                cmd.Parameters.Add(ctx.CreateParameter("@p_DepartmentSpecialUse3", SpecialUse3));
                cmd.Parameters.Add(ctx.CreateParameter("@p_DepartmentSpecialUse4", SpecialUse4));
            }
        }

        #endregion

        #region Delete

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(DepartmentIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int departmentID)
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(departmentID);

                using (var cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLDepartmentDelete"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_DepartmentID", departmentID));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true,
                        ExceptionResources.TLDepartmentDelete, this);
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(string department)
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLDepartmentDelete"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_Department", department));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true,
                        ExceptionResources.TLDepartmentDelete, this);
                }
            }
        }


        #endregion

        #region Check functions

        private void CheckInsert(string department, string departmentDesc)
        {
            bool bNotunique = false;

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mgr.CreateCommand(CommandType.StoredProcedure,
                     "faster.TLDepartmentGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_Department", department));
                    bNotunique = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    if (bNotunique.Equals(false))
                    {
                        cmd.Parameters.Add(mgr.CreateParameter("@p_DepartmentDesc", departmentDesc));
                        cmd.Parameters["@p_Department"].Value = null;
                        bNotunique = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                }
            }
            if (bNotunique)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        private void CheckConcurrency(int departmentID)
        {
            TLDepartment originalVersion = null;
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mgr.CreateCommand(CommandType.StoredProcedure,
                      "faster.TLDepartmentGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter(
                        "@p_DepartmentID", departmentID));
                    using (var reader = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (reader.Read())
                        {
                            originalVersion = new TLDepartment(reader);
                        }
                    }
                }
            }
            if (object.Equals(originalVersion, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist,
                    "TLDepartment"), this);
            }
            if (ReadProperty(Crc32Property).Equals(originalVersion.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException,
                    "TLDepartment"), this);
            }
        }

        private void CheckUpdate(string department, string departmentDesc)
        {
            bool bNotunique = false;

            ChangeState changeState = Function.GetChangeState(ReadProperty(OriginalDepartmentProperty),
                department, ReadProperty(OriginalDepartmentDescProperty),
                departmentDesc);

            if (changeState.Equals(ChangeState.NoChange))
                return;
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = mgr.CreateCommand(
                    CommandType.StoredProcedure, "faster.TLDepartmentGet"))
                {
                    if (changeState.Equals(ChangeState.ParamOneOnly))
                    {
                        cmd.Parameters.Add(mgr.CreateParameter("@p_Department", department));
                        bNotunique = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                    else if (changeState.Equals(ChangeState.ParamTwoOnly))
                    {
                        cmd.Parameters.Add(mgr.CreateParameter("@p_DepartmentDesc", departmentDesc));
                        bNotunique = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                    else
                    {
                        cmd.Parameters.Add(mgr.CreateParameter("@p_Department", department));
                        bNotunique = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                        if (bNotunique.Equals(false))
                        {
                            cmd.Parameters.Add(mgr.CreateParameter("@p_DepartmentDesc", departmentDesc));
                            cmd.Parameters["@p_Department"].Value = null;
                            bNotunique = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                        }
                    }
                }
            }
            if (bNotunique)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        #endregion
    }

    #region TLDepartmentInfo

    [Serializable()]
    public class TLDepartmentInfo : ReadOnlyBase<TLDepartmentInfo>
    {
        #region Properties

        private static readonly PropertyInfo<int> DepartmentIDProperty = RegisterProperty<int>(typeof(TLDepartmentInfo), new PropertyInfo<int>("DepartmentID", "Department ID"));
        public int DepartmentID
        {
            get { return GetProperty(DepartmentIDProperty); }
        }

        private static readonly PropertyInfo<string> DepartmentProperty = RegisterProperty<string>(typeof(TLDepartmentInfo), new PropertyInfo<string>("Department", "Department"));
        public string Department
        {
            get { return GetProperty(DepartmentProperty); }
        }

        private static readonly PropertyInfo<string> DepartmentDescProperty = RegisterProperty<string>(typeof(TLDepartmentInfo), new PropertyInfo<string>("DepartmentDesc", "Department Description"));
        public string DepartmentDesc
        {
            get { return GetProperty(DepartmentDescProperty); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLDepartmentInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        private static readonly PropertyInfo<string> DepartmentDescExProperty =
            RegisterProperty<string>(typeof(TLDepartmentInfo), new PropertyInfo<string>("DepartmentDescEx", "Department Description Extended"));
        public string DepartmentDescEx
        {
            get { return GetProperty(DepartmentDescExProperty); }
        }

        private static readonly PropertyInfo<string> SpecialUse1Property = RegisterProperty<string>(typeof(TLDepartmentInfo), new PropertyInfo<string>("SpecialUse1", "Special Use 1"));
        public string SpecialUse1
        {
            get { return GetProperty(SpecialUse1Property); }
        }

        private static readonly PropertyInfo<string> SpecialUse2Property = RegisterProperty<string>(typeof(TLDepartmentInfo), new PropertyInfo<string>("SpecialUse2", "Special Use 2"));
        public string SpecialUse2
        {
            get { return GetProperty(SpecialUse2Property); }
        }

        private static readonly PropertyInfo<string> SpecialUse3Property = RegisterProperty<string>(typeof(TLDepartmentInfo), new PropertyInfo<string>("SpecialUse3", "Special Use 3"));
        public string SpecialUse3
        {
            get { return GetProperty(SpecialUse3Property); }
        }

        private static readonly PropertyInfo<string> SpecialUse4Property = RegisterProperty<string>(typeof(TLDepartmentInfo), new PropertyInfo<string>("SpecialUse4", "Special Use 4"));
        public string SpecialUse4
        {
            get { return GetProperty(SpecialUse4Property); }
        }

        #endregion

        #region Generated Constructor

        private TLDepartmentInfo()
        { /* Require use of factory methods */
        }

        internal TLDepartmentInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Common Functions
         /// <summary>
        /// The unique identifier.
        /// </summary>
        protected override object GetIdValue()
        {
            return (base.ReadProperty<string>(DepartmentProperty));
        }
        #endregion
        #region Factory Methods

        public static bool CanGetObject()
        {
            return true;
        }

        public static TLDepartmentInfo GetInfo(string department)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLDepartmentInfo"));
            return DataPortal.Fetch<TLDepartmentInfo>(new object[] {department});
        }

        public static TLDepartmentInfo GetInfo(int departmentID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLDepartmentInfo"));
            return DataPortal.Fetch<TLDepartmentInfo>(new object[] {departmentID});
        }


        #endregion

        #region Fetch

        private void DataPortal_Fetch(string department)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                     "faster.TLDepartmentGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Department", department));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLDepartmentInfoGet, this);
                    }
                }
            }
        }

        private void DataPortal_Fetch(int departmentID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                     "faster.TLDepartmentGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DepartmentID", departmentID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLDepartmentInfoGet, this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(DepartmentIDProperty, rdr.GetInt32("DepartmentID"));
            LoadProperty(DepartmentProperty, rdr.GetString("Department"));
            LoadProperty(DepartmentDescProperty, rdr.GetString("DepartmentDesc"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(DepartmentDescExProperty, string.Format("{0} [{1}]",
                ReadProperty(DepartmentProperty), ReadProperty(DepartmentDescProperty)));
            LoadProperty<string>(SpecialUse1Property, rdr.GetNullableString("SpecialUse1"));
            LoadProperty<string>(SpecialUse2Property, rdr.GetNullableString("SpecialUse2"));
            LoadProperty<string>(SpecialUse3Property, rdr.GetNullableString("SpecialUse3"));
            LoadProperty<string>(SpecialUse4Property, rdr.GetNullableString("SpecialUse4"));

        }
        #endregion

        #region Commands

        [Serializable()]
        private class GetAssetDepartmentIDCommand : CommandBase<GetAssetDepartmentIDCommand>
        {
            private readonly int _assetID;

            private int _departmentID;

            public int DepartmentID
            {
                get { return _departmentID; }
            }

            public GetAssetDepartmentIDCommand(int assetID)
            {
                _departmentID = 0;
                _assetID = assetID;
            }

            /// <summary>
            /// Executes the command.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                        "faster.AssetGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", _assetID));
                        using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                        {
                            if (dr.Read())
                                _departmentID = dr.GetInt32("DepartmentID");
                        }
                    }
                }
            }
        }

        [Serializable()]
        private class IsDepartmentObsoleteCommand : CommandBase<IsDepartmentObsoleteCommand>
        {
            private readonly int _departmentID;

            private bool _isObsolete;

            public bool IsObsolete
            {
                get { return _isObsolete; }
            }

            public IsDepartmentObsoleteCommand(int departmentID)
            {
                _departmentID = departmentID;
            }

            /// <summary>
            /// Executes the command.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                        "faster.TLDepartmentGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DepartmentID", _departmentID));
                        using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                        {
                            if (dr.Read())
                                _isObsolete = dr.GetBoolean("IsObsolete");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get Department ID for a specified Asset
        /// </summary>
        /// <param name="assetID">The Asset identifier.</param>
        /// <returns>Department ID</returns>
        public static int GetAssetDepartmentID(int assetID)
        {
            GetAssetDepartmentIDCommand command = DataPortal.Execute<GetAssetDepartmentIDCommand>(
                new GetAssetDepartmentIDCommand(assetID));
            return command.DepartmentID;
        }

        /// <summary>
        /// Check if a particular department is obsolete.
        /// </summary>
        /// <param name="departmentID">The Department identifier.</param>
        /// <returns>True if obsolete</returns>
        public static bool IsDepartmentObsolete(int departmentID)
        {
            IsDepartmentObsoleteCommand command = DataPortal.Execute<IsDepartmentObsoleteCommand>(
                new IsDepartmentObsoleteCommand(departmentID));
            return command.IsObsolete;
        }

        #endregion
    }
    #endregion

}
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
