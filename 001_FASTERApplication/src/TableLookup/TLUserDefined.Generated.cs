/*
 * Represents one editable row of the user-defined lookup table as a CSLA business object, covering
 * create, fetch by ID, insert, update and delete through stored procedures. Fetch, insert and
 * update each end by copying UserCode, UserType and UserIndex into the Original* properties and
 * storing a checksum of the field values in Crc32. Update and delete first re-read the row by ID
 * and compare checksums, so they reject a row that changed after this object was loaded. Insert
 * and update also reject a UserCode/UserType/UserIndex combination that already exists. Save runs
 * the static permission checks before the base Save routes to the DataPortal_* methods.
 */
using System;
using System.Security;
using Csla;
using Csla.Data;
using System.Data;
using FASTER.Application.Common;



namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLUserDefined (置标表).
    /// </summary>
    [Serializable()]
    public class TLUserDefined : BusinessBase<TLUserDefined>
    {
        #region 类的属性

        /// <summary>
        /// 获取/设置 UserDefinedID (置标表ID)
        /// </summary>
        public int UserDefinedID
        {
            get { return GetProperty<int>(UserDefinedIDProperty); }
			// The private setter uses LoadProperty, so assigning the ID runs no rules and does not
			// mark the object dirty. Only the data access code assigns it.
			private set  { LoadProperty<int>(UserDefinedIDProperty, value); }
        }
        
        /// <summary>
        /// 获取/设置 UserCode (置标字符串)
        /// </summary>
        public string UserCode
        {
            get { return GetProperty<string>(UserCodeProperty); }
            // Unlike the ID, the editable properties go through SetProperty, which runs business
            // rules and marks the object dirty.
            set { SetProperty<string>(UserCodeProperty, value); }
        }
        
        /// <summary>
        /// 获取/设置 UserType (置标类型)
        /// </summary>
        public string UserType
        {
            get { return GetProperty<string>(UserTypeProperty); }
            set { SetProperty<string>(UserTypeProperty, value); }
        }
        
        /// <summary>
        /// 获取/设置 UserIndex (置标索引值)
        /// </summary>
        public string UserIndex
        {
            get { return GetProperty<string>(UserIndexProperty); }
            set { SetProperty<string>(UserIndexProperty, value); }
        }
        
        /// <summary>
        /// 获取/设置 Description1 ()
        /// </summary>
        public string Description1
        {
            get { return GetProperty<string>(Description1Property); }
            set { SetProperty<string>(Description1Property, value); }
        }
        
        /// <summary>
        /// 获取/设置 Description2 ()
        /// </summary>
        public string Description2
        {
            get { return GetProperty<string>(Description2Property); }
            set { SetProperty<string>(Description2Property, value); }
        }
        
        /// <summary>
        /// 获取/设置 Numeric1 ()
        /// </summary>
        public decimal? Numeric1
        {
            // Stays null when the database column is null, because Fetch only assigns it for
            // non-null values.
            get { return GetProperty<decimal?>(Numeric1Property); }
            set { SetProperty<decimal?>(Numeric1Property, value); }
        }
        
        /// <summary>
        /// 获取/设置 Numeric2 ()
        /// </summary>
        public decimal? Numeric2
        {
            get { return GetProperty<decimal?>(Numeric2Property); }
            set { SetProperty<decimal?>(Numeric2Property, value); }
        }
        
        /// <summary>
        /// 获取/设置 IsObsolete (是否过期)
        /// 默认值:false
        /// </summary>
        public bool IsObsolete
        {
            get { return GetProperty<bool>(IsObsoleteProperty); }
            set { SetProperty<bool>(IsObsoleteProperty, value); }
        }
        
        #endregion

		#region System Properties

		/// <summary>
		/// 获取 Checksum
		/// </summary>
		public UInt32 Crc32
		{
			get { return GetProperty<UInt32>(Crc32Property); }
			// Written only by Fetch, DataPortal_Insert and DataPortal_Update. CheckConcurrency
			// compares it with a fresh checksum read from the database.
			private set { LoadProperty<UInt32>(Crc32Property, value); }
		}
		/// <summary>
		/// 获取 原始UserCode
		/// </summary>
		public string OriginalUserCode
		{
			// These Original* properties have getters only. They hold the key as last read or
			// saved, and CheckUpdate compares the current key against them.
			get { return GetProperty<string>(OriginalUserCodeProperty); }
		}
		/// <summary>
		/// 获取 原始UserType
		/// </summary>
		public string OriginalUserType
		{
			get { return GetProperty<string>(OriginalUserTypeProperty); }
		}
		/// <summary>
		/// 获取 原始UserIndex
		/// </summary>
		public string OriginalUserIndex
		{
			get { return GetProperty<string>(OriginalUserIndexProperty); }
		}

		/// <summary>
		/// Supplies the UserDefinedID as the identity value the base class uses for this object.
		/// ReadProperty reads it without an authorization check.
		/// </summary>
		protected override object GetIdValue()
		{
			return ReadProperty<int>(UserDefinedIDProperty);
		}

		#endregion

		#region Property Infos

		/// <summary>
		/// Each RegisterProperty call names its property through the lambda. These static fields
		/// are the keys that GetProperty, SetProperty, ReadProperty and LoadProperty use for
		/// storage.
		/// </summary>
		public static readonly PropertyInfo<int> UserDefinedIDProperty = RegisterProperty<int>(c => c.UserDefinedID);
		public static readonly PropertyInfo<string> UserCodeProperty = RegisterProperty<string>(c => c.UserCode);
		public static readonly PropertyInfo<string> UserTypeProperty = RegisterProperty<string>(c => c.UserType);
		public static readonly PropertyInfo<string> UserIndexProperty = RegisterProperty<string>(c => c.UserIndex);
		public static readonly PropertyInfo<string> Description1Property = RegisterProperty<string>(c => c.Description1);
		public static readonly PropertyInfo<string> Description2Property = RegisterProperty<string>(c => c.Description2);
		public static readonly PropertyInfo<decimal?> Numeric1Property = RegisterProperty<decimal?>(c => c.Numeric1);
		public static readonly PropertyInfo<decimal?> Numeric2Property = RegisterProperty<decimal?>(c => c.Numeric2);
		public static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
		/// <summary>
		/// Excluded from n-level undo, so cancelling an edit does not roll the checksum back to an
		/// older snapshot.
		/// </summary>
		[NotUndoable()]
		public static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(c => c.Crc32);
		public static readonly PropertyInfo<string> OriginalUserCodeProperty = RegisterProperty<string>(c => c.OriginalUserCode);
		public static readonly PropertyInfo<string> OriginalUserTypeProperty = RegisterProperty<string>(c => c.OriginalUserType);
		public static readonly PropertyInfo<string> OriginalUserIndexProperty = RegisterProperty<string>(c => c.OriginalUserIndex);

		#endregion

		/// <summary>
		/// 元素类型构造函数
		/// </summary>
		/// <remarks> 以防止使用new关键字，必须使用工厂方法</remarks>
		private TLUserDefined() { }

		/// <summary>
		/// 加载既定义实体（只用由数据查询时）
		/// </summary>
		/// <param name="rdr"></param>
		internal TLUserDefined(SafeDataReader rdr)
		{
            // Marks the instance as an existing record before loading it. CheckConcurrency uses
            // this constructor to build a snapshot of the stored row.
            MarkOld();
			Fetch(rdr);
		}

		#region Authorization Rules

		/// <summary>
		/// 添加对象权限
		/// </summary>
		/// <returns></returns>
		public static bool CanAddObject()
		{
			// All four permission checks return true, so the guards in the factories and in Save
			// pass as the code stands.
			return true;
		}

		/// <summary>
		/// 读取对象权限
		/// </summary>
		/// <returns></returns>
		public static bool CanGetObject()
		{
			return true;
		}

		/// <summary>
		/// 删除对象权限
		/// </summary>
		/// <returns></returns>
		public static bool CanDeleteObject()
		{
			return true;
		}

		/// <summary>
		/// 编辑对象权限
		/// </summary>
		/// <returns></returns>
		public static bool CanEditObject()
		{
			return true;
		}
		#endregion

		#region Factory Methods

		/// <summary>
		/// 返回一新的置标实体
		/// </summary>
		/// <returns></returns>
		public static TLUserDefined NewTLUserDefined()
		{
			if (!TLUserDefined.CanAddObject())
                throw new System.Security.SecurityException(string.Format(Common.ExceptionResources.ObjectAddNotAllowed, "TLUserDefined"));

			// Runs DataPortal_Create, which only checks object rules and touches no database.
			return DataPortal.Create<TLUserDefined>();
		}
		/// <summary>
		/// 根据置标ID读取置标实体
		/// </summary>
		/// <param name="userDefinedID"></param>
		/// <returns></returns>
		public static TLUserDefined Get(int userDefinedID)
		{
			if (!TLUserDefined.CanGetObject())
                throw new System.Security.SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed,"TLUserDefined"));

			// If no row matches the ID, Fetch is never called. The caller then gets an object with
			// default values, for example UserDefinedID 0.
			return DataPortal.Fetch<TLUserDefined>(userDefinedID);
		}

		/// <summary>
		/// 根据置标ID删除记录
		/// </summary>
		/// <param name="userDefinedStatus">userDefinedStatus.</param>
		[Obsolete("Invoke Delete_Self() instead", true)]
		public static void Delete(string userDefinedStatus)  
		{
			if (!TLUserDefined.CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(Common.ExceptionResources.ObjectDeleteNotAllowed,"TLUserDefined"));

			DataPortal.Delete<TLUserDefined>(new SingleCriteria<TLUserDefined, string>(userDefinedStatus));
		}

		/// <summary>
		/// 保存置标实体
		/// </summary>
		/// <returns></returns>
		public TLUserDefined Save()
		{
			// The edit permission check below runs on every save, including saves of new and
			// deleted objects. The delete and add checks apply only in those states.
			if (IsDeleted && !CanDeleteObject())
				throw new System.Security.SecurityException(string.Format(Common.ExceptionResources.ObjectDeleteNotAllowed, "TLUserDefined"));

			if (IsNew && !CanAddObject())
				throw new System.Security.SecurityException(string.Format(Common.ExceptionResources.ObjectAddNotAllowed, "TLUserDefined"));

			if (!CanEditObject())
				throw new System.Security.SecurityException(string.Format(Common.ExceptionResources.ObjectUpdateNotAllowed, "TLUserDefined"));

			// The base Save calls DataPortal_DeleteSelf, DataPortal_Insert or DataPortal_Update
			// according to IsDeleted and IsNew.
			return base.Save();
		}

		#endregion
		#region DataPortal methods
		/// <summary>
		/// 数据门户方法：新建既定义实体时
		/// </summary>
		[RunLocal()]
		protected override void DataPortal_Create()
		{
			// RunLocal makes creation happen without a trip to the data portal server. Checking
			// object rules here means broken rules show up on a brand-new object straight away.
			CheckObjectRules();
		}
		/// <summary>
		/// 数据门户方法：加载置标实体
		/// </summary>
		/// <param name="criteria"></param>
		private void DataPortal_Fetch(int criteria)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLUserDefinedGetAll"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_UserDefinedID", criteria));
					using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
					{
						// When there is no matching row, the object keeps its default values.
						if (dr.Read())
						{
							Fetch(dr);
						}
					}
				}
			}
		}
		/// <summary>
		/// 加载置标实体
		/// </summary>
		/// <param name="rdr"></param>
		private void Fetch(SafeDataReader rdr)
		{
			// The property setters are used here, but BypassPropertyChecks makes them load values
			// without rule or authorization checks.
			using (BypassPropertyChecks)
			{
				UserDefinedID=rdr.GetInt32("UserDefinedID");
				// SafeDataReader.GetString returns an empty string for a null column, so these
				// string properties are never null after a fetch.
				UserCode=rdr.GetString("UserCode");
				UserType=rdr.GetString("UserType");
				UserIndex=rdr.GetString("UserIndex");
				Description1=rdr.GetString("Description1");
				Description2=rdr.GetString("Description2");
				// The explicit IsDBNull test keeps a null column as null.
				// SafeDataReader.GetDecimal would return 0 for a null column.
				if (!rdr.IsDBNull("Numeric1")) Numeric1 = rdr.GetDecimal("Numeric1");
				if (!rdr.IsDBNull("Numeric2")) Numeric2 = rdr.GetDecimal("Numeric2");
				IsObsolete=rdr.GetBoolean("IsObsolete");
			}

			// The key as loaded is recorded so that CheckUpdate can tell whether a later edit
			// changed it.
			LoadProperty(OriginalUserCodeProperty, ReadProperty(UserCodeProperty));
			LoadProperty(OriginalUserTypeProperty, ReadProperty(UserTypeProperty));
			LoadProperty(OriginalUserIndexProperty, ReadProperty(UserIndexProperty));

			// The checksum is taken after every field and the Original* properties are set, as
			// after insert and update, so both cover the same values.
			Crc32 = Function.GetChecksum(FieldManager);
		}

		/// <summary>
		/// 数据门户方法：加入置标实体
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// The duplicate-key check runs before the insert procedure, inside the same
				// TransactionScope as the insert.
				CheckInsert(ReadProperty(UserCodeProperty),
							ReadProperty(UserTypeProperty),
							ReadProperty(UserIndexProperty));
				
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLUserDefinedInsert"))
				{
					SetValues(ctx, cmd);
					// The procedure returns the new record's ID through this output parameter. The
					// cast below assumes it comes back as an Int32.
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_UserDefinedID", DbType.Int32));
					// Function.CheckRowsAffected is given the row count from ExecuteNonQuery, the
					// TLUserDefinedNew resource and this object.
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLUserDefinedNew, this);
					LoadProperty(UserDefinedIDProperty, (Int32)cmd.Parameters["@p_UserDefinedID"].Value);
					// The Original* key and Crc32 are refreshed from the values just written, so a
					// later update or delete is checked against this saved state.
					LoadProperty(OriginalUserCodeProperty, ReadProperty(UserCodeProperty));
					LoadProperty(OriginalUserTypeProperty, ReadProperty(UserTypeProperty));
					LoadProperty(OriginalUserIndexProperty, ReadProperty(UserIndexProperty));
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}

		}
		/// <summary>
		/// 数据门户方法：保存修改置标实体信息
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{

			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// The concurrency check runs first, so a stale object fails before any
				// duplicate-key query.
				CheckConcurrency(ReadProperty(UserDefinedIDProperty));
				CheckUpdate(ReadProperty(UserCodeProperty),
							ReadProperty(UserTypeProperty),
							ReadProperty(UserIndexProperty));
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLUserDefinedUpdate"))
				{
					SetValues(ctx, cmd);
					// The ID is added after the shared parameters. Parameters are matched by name,
					// so their order does not matter.
					cmd.Parameters.Add(ctx.CreateParameter("@p_UserDefinedID", ReadProperty(UserDefinedIDProperty)));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLUserDefinedUpdate, this);
					LoadProperty(OriginalUserCodeProperty, ReadProperty(UserCodeProperty));
					LoadProperty(OriginalUserTypeProperty, ReadProperty(UserTypeProperty));
					LoadProperty(OriginalUserIndexProperty, ReadProperty(UserIndexProperty));
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}

		/// <summary>
		/// Shared by insert and update to send every editable field. ReadProperty reads the values
		/// without authorization checks.
		/// </summary>
		private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			cmd.Parameters.Add(ctx.CreateParameter("@p_UserCode", ReadProperty(UserCodeProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_UserType", ReadProperty(UserTypeProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_UserIndex", ReadProperty(UserIndexProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_Description1", ReadProperty(Description1Property)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_Description2", ReadProperty(Description2Property)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_Numeric1", ReadProperty(Numeric1Property)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_Numeric2", ReadProperty(Numeric2Property)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
		}

        /// <summary>
		/// 数据门户方法：删除置标信息
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
			// Deletes by this object's own ID, so the concurrency check compares against this
			// instance's Crc32.
			DataPortal_Delete(ReadProperty(UserDefinedIDProperty));
		}

		/// <summary>
		/// 数据门户方法：删除置标信息
		/// </summary>
		/// <param name="userDefinedID"></param>
		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(int userDefinedID)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// The delete runs only if the row still exists and its checksum matches this
				// object's Crc32.
				CheckConcurrency(userDefinedID);
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLUserDefinedDelete"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_UserDefinedID", userDefinedID));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLUserDefinedDelete, this);
				}
			}
		}

		#region checking method

		/// <summary>
		/// 检查新建是键值是否重复
		/// </summary>
		/// <param name="userCode"></param>
		/// <param name="usertype"></param>
		/// <param name="userIndex"></param>
		private void CheckInsert(string userCode, string usertype, string userIndex)
		{
			// Any non-null scalar from a lookup on the three key values counts as an existing
			// record. The insert is then refused with EntityExist.
			var assigned = false;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLUserDefinedGetAll"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_UserCode", userCode));
					cmd.Parameters.Add(ctx.CreateParameter("@p_UserType", usertype));
					cmd.Parameters.Add(ctx.CreateParameter("@p_UserIndex", userIndex));
					assigned = Object.Equals(cmd.ExecuteScalar(), null).Equals(false);
				}
			}
			if (assigned) throw new DataPortalException(StringResources.EntityExist, this);
		}
		/// <summary>
		/// 更新时检查键值不要重复
		/// </summary>
		/// <param name="userCode"></param>
		/// <param name="userType"></param>
		/// <param name="userIndex"></param>
		private void CheckUpdate(string userCode, string userType, string userIndex)
		{
			var assigned = false;
            // If the key is unchanged, the lookup below would find this very row and reject it.
            // For example, editing only Description1 on key ("A","T","1") returns here without
            // querying.
            if (Function.GetChangeState(ReadProperty(OriginalUserCodeProperty), userCode, ReadProperty(OriginalUserTypeProperty), userType, ReadProperty(OriginalUserIndexProperty), userIndex).Equals(ChangeState.NoChange))
				return;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLUserDefinedGetAll"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_UserCode", userCode));
					cmd.Parameters.Add(ctx.CreateParameter("@p_UserType", userType));
					cmd.Parameters.Add(ctx.CreateParameter("@p_UserIndex", userIndex));
					assigned = Object.Equals(cmd.ExecuteScalar(), null).Equals(false);
				}
			}
			if (assigned) throw new DataPortalException(StringResources.EntityExist, this);
		}

		/// <summary>
		/// 检查是否存在对象
		/// </summary>
		/// <param name="userDefinedID"></param>
		private void CheckConcurrency(int userDefinedID)
		{
			// A snapshot built through the internal constructor gets its Crc32 from the current
			// database values through Fetch.
			TLUserDefined rule = null;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLUserDefinedGetAll"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_UserDefinedID", userDefinedID));
					using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
					{
						if (dr.Read())
						{
							rule = new TLUserDefined(dr);
						}
					}
				}
			}
			// A missing row means it was deleted after this object was loaded, so EntityNotExist
			// is raised.
			if (Object.Equals(rule, null))
				throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLUserDefined"), this);

			// This object's Crc32 dates from its last load or save. If another user changed, for
			// example, Description2 since then, the stored checksum differs and
			// ConcurrencyException is raised.
			if (ReadProperty(Crc32Property).Equals(rule.Crc32).Equals(false))
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLUserDefined"), this);
		}

		/// <summary>
		/// 判断置标是否存在
		/// </summary>
		/// <param name="userCode"></param>
		/// <param name="userType"></param>
		/// <param name="userIndex"></param>
		/// <returns></returns>
		public static int UserCodeExists(string userCode, string userType, string userIndex)
		{
			// Returns the matching UserDefinedID, or 0 when the procedure finds no match.
			return DataPortal.Execute<UserCodeIsExistsCommand>(new UserCodeIsExistsCommand(userCode, userType, userIndex)).UserDefinedID;
		}
		#endregion //checking method

		/// <summary>
		/// Command object to find existence of UserCode given UserType and UserIndex
		/// </summary>
		/// 
		[Serializable()]
		private class UserCodeIsExistsCommand : CommandBase<UserCodeIsExistsCommand>
		{
			/// <summary>
			/// The command is serializable so that these inputs travel through the data portal.
			/// _userDefinedID is filled in during DataPortal_Execute and read back from the
			/// returned command.
			/// </summary>
			readonly string _userCode;
			readonly string _userType;
			readonly string _userIndex;
			int _userDefinedID;

			public int UserDefinedID
			{
				get { return _userDefinedID; }
			}
			public UserCodeIsExistsCommand(string userCode, string userType, string userIndex)
			{
				_userCode = userCode;
				_userType = userType;
				_userIndex = userIndex;
			}

			protected override void DataPortal_Execute()
			{
				using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
				{
					using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.UserCodeIsExists"))
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_UserCode", _userCode));
						cmd.Parameters.Add(ctx.CreateParameter("@p_UserType", _userType));
						cmd.Parameters.Add(ctx.CreateParameter("@p_userIndex", _userIndex));

						var pk = cmd.ExecuteScalar();
						// A null result leaves the ID at its default of 0. The cast assumes the
						// procedure returns an Int32.
						if (pk != null) _userDefinedID = (Int32)pk;
					}
				}
			}
		}
		#endregion
    }
}
