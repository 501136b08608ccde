/*
 * Records which reference record of an integration corresponds to one value in a given schema,
 * table and column, and persists that mapping through the integration.DataMap stored procedures.
 * Static factories check authorization and call the CSLA data portal, which routes to the private
 * DataPortal_ methods. Those methods load properties through Fetch and send them through
 * SetValues. Every load or save ends by storing a checksum of all fields in Crc32. Before an
 * update or delete, CheckConcurrency reloads the row and compares checksums, so a row changed
 * since this instance read it is not overwritten.
 */
namespace FASTER.Business.Integration
{
    using FASTER.Application;
    using System;
    using Csla;
    using Csla.Rules;
    using Csla.Rules.CommonRules;
    using System.Data;
    using Csla.Data;
    using System.Security;

    /// <summary>
    /// Maps a column value of a table to a reference record of an integration.
    /// </summary>
    [Serializable]
    public class DataMap : BusinessBase<DataMap>
	{
		#region Properties

		/// <summary>
		/// The key is read-only to callers; it is set when a row is loaded or from the insert
		/// procedure's output parameter.
		/// </summary>
		public static readonly PropertyInfo<int> DataMapIDProperty = RegisterProperty<int>(c => c.DataMapID);
		/// <summary>
		/// Gets the Id value
		/// </summary>
		public int DataMapID
        {
			get { return GetProperty(DataMapIDProperty); }
			private set { LoadProperty(DataMapIDProperty, value); }
		}

		public static readonly PropertyInfo<string> TableSchemaProperty = RegisterProperty<string>(c => c.TableSchema);
		/// <summary>
		/// Gets or sets the Table Schema value
		/// </summary>
		public string TableSchema
        {
			get { return GetProperty(TableSchemaProperty); }
			set { SetProperty(TableSchemaProperty, value); }
		}

		public static readonly PropertyInfo<string> TableNameProperty = RegisterProperty<string>(c => c.TableName);
		/// <summary>
		/// Gets or sets the Table Name value
		/// </summary>
		public string TableName
        {
			get { return GetProperty(TableNameProperty); }
			set { SetProperty(TableNameProperty, value); }
		}

		public static readonly PropertyInfo<string> ColumnNameProperty = RegisterProperty<string>(c => c.ColumnName);
		/// <summary>
		/// Gets or sets the Column Name value
		/// </summary>
		public string ColumnName
        {
			get { return GetProperty(ColumnNameProperty); }
			set { SetProperty(ColumnNameProperty, value); }
		}

		public static readonly PropertyInfo<string> ColumnValueProperty = RegisterProperty<string>(c => c.ColumnValue);
		/// <summary>
		/// Gets or sets the Column Value value
		/// </summary>
		public string ColumnValue
        {
			get { return GetProperty(ColumnValueProperty); }
			set { SetProperty(ColumnValueProperty, value); }
		}

		/// <summary>
		/// DataType is never sent to the database; after insert or update it is looked up from the
		/// information schema for the current schema, table and column.
		/// </summary>
		public static readonly PropertyInfo<string> DataTypeProperty = RegisterProperty<string>(c => c.DataType);
		/// <summary>
		/// Gets the Data Type value
		/// </summary>
		public string DataType
        {
			get { return GetProperty(DataTypeProperty); }
			private set { LoadProperty(DataTypeProperty, value); }
		}

		public static readonly PropertyInfo<int> IntegrationIDProperty = RegisterProperty<int>(c => c.IntegrationID);
		/// <summary>
		/// Gets or sets the Integration Id value
		/// </summary>
		public int IntegrationID
        {
			get { return GetProperty(IntegrationIDProperty); }
			set { SetProperty(IntegrationIDProperty, value); }
		}

		public static readonly PropertyInfo<string> ReferenceRecordProperty = RegisterProperty<string>(c => c.ReferenceRecord);
		/// <summary>
		/// Gets or sets the Reference Record value
		/// </summary>
		public string ReferenceRecord
        {
			get { return GetProperty(ReferenceRecordProperty); }
			set { SetProperty(ReferenceRecordProperty, value); }
		}

		public static readonly PropertyInfo<string> StatusProperty = RegisterProperty<string>(c => c.Status);
		/// <summary>
		/// Gets or sets the Status value
		/// </summary>
		public string Status
        {
			get { return GetProperty(StatusProperty); }
			set { SetProperty(StatusProperty, value); }
		}

		public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
		/// <summary>
		/// Gets the Created Date value
		/// </summary>
		public DateTime CreatedDate
        {
			get { return GetProperty(CreatedDateProperty); }
			private set { LoadProperty(CreatedDateProperty, value); }
		}

		/// <summary>
		/// 32-bit CRC check value used for concurrency checking.
		/// </summary>
		[NotUndoable()]
		public static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(c => c.Crc32);
		/// <summary>
		/// Holds the checksum taken at the last load or save and is not recomputed when properties
		/// are edited, so it keeps describing the database state this instance started from.
		/// </summary>
		public UInt32 Crc32
        {
			get { return GetProperty(Crc32Property); }
			private set { LoadProperty(Crc32Property, value); }
		}

		#endregion

		#region Business Rules

		/// <summary>
		/// Integration, schema, table, column, value, reference record and status are all required.
		/// The integer ID also needs MinValue 1, so an unset IntegrationID of 0 fails. The last two
		/// rules take several properties together so the combination of schema, table, column and
		/// value can be checked as a unit.
		/// </summary>
		protected override void AddBusinessRules()
        {
			base.AddBusinessRules();
			BusinessRules.AddRule(new IntegrationIDExistsRule(IntegrationIDProperty));
			BusinessRules.AddRule(new Required(TableSchemaProperty));
			BusinessRules.AddRule(new Required(TableNameProperty));
			BusinessRules.AddRule(new Required(ColumnNameProperty));
			BusinessRules.AddRule(new Required(ColumnValueProperty));
			BusinessRules.AddRule(new Required(IntegrationIDProperty));
			BusinessRules.AddRule(new Required(ReferenceRecordProperty));
			BusinessRules.AddRule(new Required(StatusProperty));
			BusinessRules.AddRule(new MaxLength(TableSchemaProperty, 128));
			BusinessRules.AddRule(new MaxLength(TableNameProperty, 128));
			BusinessRules.AddRule(new MaxLength(ColumnNameProperty, 128));
			BusinessRules.AddRule(new MaxLength(ColumnValueProperty, 50));
			BusinessRules.AddRule(new MaxLength(StatusProperty, 50));
			BusinessRules.AddRule(new MinValue<int>(IntegrationIDProperty, 1));
			BusinessRules.AddRule(new InformationSchemaExistsRule(TableSchemaProperty, TableNameProperty, ColumnNameProperty));
			BusinessRules.AddRule(new ColumnValueExistsRule(IntegrationIDProperty, TableSchemaProperty, TableNameProperty, ColumnNameProperty, ColumnValueProperty));
		}

		#endregion

		#region Factory Methods

		/// <summary>
		/// Assigns the rule to the named rule set. BusinessRules.RuleSet stays switched to that set
		/// after the call.
		/// </summary>
		public void AddCustomBusinessRule(string ruleSet, IBusinessRule businessRule)
        {
			BusinessRules.RuleSet = ruleSet;
			BusinessRules.AddRule(businessRule);
		}

		private DataMap()
        {
		}

		/// <summary>
		/// Builds an instance straight from an open reader positioned on a row. MarkOld flags it as
		/// existing, so a later Save would update rather than insert.
		/// </summary>
		internal DataMap(SafeDataReader reader)
		{
			MarkOld();
			Fetch(reader);
		}

		/// <summary>
		/// Identity is built from schema, table and column only, for example "dbo", "Orders",
		/// "Status" gives "[dbo].[Orders].[Status]". Two maps on the same column with different
		/// values therefore share an id.
		/// </summary>
		protected override object GetIdValue()
		{
			return $"[{ReadProperty(TableSchemaProperty)}].[{ReadProperty(TableNameProperty)}].[{ReadProperty(ColumnNameProperty)}]"; 
		}

		#endregion

		#region Authorization Rules

		/// <summary>
		/// These four checks return true unconditionally, so the SecurityException branches in the
		/// factory and Save methods are never taken as written.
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

		#region Factory Methods

		/// <summary>
		/// A non-empty ruleSet is passed through to DataPortal_Create, which then skips the initial
		/// rule check.
		/// </summary>
		public static DataMap NewDataMap(string ruleSet = null)
		{
			if (!CanAddObject())
            {
				throw new SecurityException("User is not authorized to add a DataMap");
			}
			return DataPortal.Create<DataMap>(ruleSet);
		}

		public static DataMap Get(int dataMapID)
		{
			if (!CanGetObject())
            {
				throw new SecurityException("User not authorized to view a DataMap");
			}
			return DataPortal.Fetch<DataMap>(dataMapID);
		}

		/// <summary>
		/// Passing integrationID 0 leaves the integration out of the lookup, because the criteria
		/// fetch adds that parameter only when it is non-zero.
		/// </summary>
		public static DataMap Get(int integrationID, string schemaName, string tableName, string columnName, string columnValue, string referenceRecord = null)
		{
			if (!CanGetObject())
            {
				throw new SecurityException("User not authorized to view a DataMap");
			}
			var criteria = new Application.Common.DataMapCriteria() { IntegrationID = integrationID, TableSchema = schemaName, TableName = tableName, ColumnName = columnName, ColumnValue = columnValue, ReferenceRecord = referenceRecord };
			return DataPortal.Fetch<DataMap>(criteria);
		}

		/// <summary>
		/// The true argument makes any call to this method a compile error; deletion goes through
		/// marking the object deleted and saving.
		/// </summary>
		[Obsolete("Invoke Delete_Self() instead", true)]
		public static void Delete(int dataMapID)
		{
			if (!CanDeleteObject())
            {
				throw new SecurityException("User not authorized to delete a DataMap");
			}
			DataPortal.Delete<DataMap>(new SingleCriteria<DataMap, int>(dataMapID));
		}

		/// <summary>
		/// The three authorization checks run in order: delete, add, then edit. The edit check is
		/// applied to every save, including inserts and deletes. base.Save then dispatches to
		/// insert, update or delete according to IsNew and IsDeleted.
		/// </summary>
		public DataMap Save()
		{
			if (IsDeleted && !CanDeleteObject())
            {
				throw new SecurityException("User not authorized to delete a DataMap");
			}
			if (IsNew && !CanAddObject())
            {
				throw new SecurityException("User not authorized to add a DataMap");
			}
			if (!CanEditObject())
            {
				throw new SecurityException("User not authorized to edit a DataMap");
			}
			return base.Save();
		}

		/// <summary>
		/// Switches to the named rule set and re-runs its rules before saving, so rules registered
		/// under that set through AddCustomBusinessRule take part in validation.
		/// </summary>
		public DataMap Save(string ruleSet)
		{
			BusinessRules.RuleSet = ruleSet;
			BusinessRules.CheckRules();
			return Save();
		}

		#endregion

		#region Data Access

		/// <summary>
		/// RunLocal keeps creation on the calling side. With no rule set, rules are checked at
		/// once, so a new object reports its required fields as broken immediately.
		/// </summary>
		[RunLocal]
		private void DataPortal_Create(string ruleSet)
        {
			if (string.IsNullOrEmpty(ruleSet))
            {
				BusinessRules.CheckRules();
			}
		}

		/// <summary>
		/// If the procedure returns no row, Fetch is not called and the object keeps default
		/// values, with DataMapID 0.
		/// </summary>
		private void DataPortal_Fetch(int dataMapID)
        {
			using (var ctx = Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "integration.DataMapGet"))
                {
					cmd.Parameters.Add(ctx.CreateParameter("@p_DataMapID", dataMapID));
					using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
						if (dr.Read())
                        {
							Fetch(dr);
						}
					}
				}
			}
		}

		/// <summary>
		/// Looks the row up by its natural key instead of its id. ReferenceRecord is added even
		/// when null, which is the Get overload's default.
		/// </summary>
		private void DataPortal_Fetch(Application.Common.DataMapCriteria dataMapCriteria)
		{
			using (var ctx = Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "integration.DataMapGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_TableSchema", dataMapCriteria.TableSchema));
					cmd.Parameters.Add(ctx.CreateParameter("@p_TableName", dataMapCriteria.TableName));
					cmd.Parameters.Add(ctx.CreateParameter("@p_ColumnName", dataMapCriteria.ColumnName));
					cmd.Parameters.Add(ctx.CreateParameter("@p_ColumnValue", dataMapCriteria.ColumnValue));
					if (dataMapCriteria.IntegrationID != 0) cmd.Parameters.Add(ctx.CreateParameter("@p_IntegrationID", dataMapCriteria.IntegrationID));
					cmd.Parameters.Add(ctx.CreateParameter("@p_ReferenceRecord", dataMapCriteria.ReferenceRecord));
					using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
					{
						if (dr.Read())
						{
							Fetch(dr);
						}
					}
				}
			}
		}

		/// <summary>
		/// BypassPropertyChecks lets the loaded values skip authorization and rule checks. Crc32 is
		/// computed last so the checksum covers every field just loaded.
		/// </summary>
		private void Fetch(SafeDataReader reader)
        {
			using (BypassPropertyChecks)
            {
				DataMapID = reader.GetInt32("DataMapID");
				TableSchema = reader.GetString("TableSchema");
				TableName = reader.GetString("TableName");
				ColumnName = reader.GetString("ColumnName");
				ColumnValue = reader.GetString("ColumnValue");
				DataType = reader.GetString("DataType");
				IntegrationID = reader.GetInt32("IntegrationID");
				ReferenceRecord = reader.GetString("ReferenceRecord");
				Status = reader.GetString("Status");
                CreatedDate = Application.Common.Function.ToLocalTime(reader.GetDateTime("CreatedDate"));
                Crc32 = Application.Common.Function.GetChecksum(FieldManager);
			}
		}

		/// <summary>
		/// The row is written first; the procedure's output parameters then supply the generated id
		/// and creation date. CheckRowsAffected raises the given message when the write is not
		/// confirmed. The checksum is taken after DataType is filled, so it matches what a later
		/// reload would compute.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
        {
			using (var ctx = Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
				using (BypassPropertyChecks)
                {
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "integration.DataMapInsert"))
                {
					SetValues(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_DataMapID", DbType.Int32));
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
					Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, "DataMap could not be created.", this);
					DataMapID = (int)cmd.Parameters["@p_DataMapID"].Value;
                        CreatedDate = Application.Common.Function.ToLocalTime((DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                        DataType = BusinessInfo.InformationSchemaInfo.GetInfo(TableSchema, TableName, ColumnName).DataType;
					Crc32 = Application.Common.Function.GetChecksum(FieldManager);
				}
				}
			}
		}

		/// <summary>
		/// CheckConcurrency runs before the update command, inside the same transaction scope, so a
		/// stale instance fails before anything is written.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
        {
			using (var ctx = Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
				using (BypassPropertyChecks)
                {
					CheckConcurrency(DataMapID);
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "integration.DataMapUpdate"))
                {
					SetValues(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateParameter("@p_DataMapID", DataMapID));
					Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, "DataMap could not be updated.", this);
					DataType = BusinessInfo.InformationSchemaInfo.GetInfo(TableSchema, TableName, ColumnName).DataType;
					Crc32 = Application.Common.Function.GetChecksum(FieldManager);
				}
				}
			}
		}

		/// <summary>
		/// Sends the seven editable columns shared by insert and update. The id, creation date,
		/// DataType and checksum are not included.
		/// </summary>
		private void SetValues(Application.Common.ZennotiaConnectionManager ctx, Application.Common.CommandWrapper cmd)
        {
			using (BypassPropertyChecks)
            {
				cmd.Parameters.Add(ctx.CreateParameter("@p_TableSchema", TableSchema));
				cmd.Parameters.Add(ctx.CreateParameter("@p_TableName", TableName));
				cmd.Parameters.Add(ctx.CreateParameter("@p_ColumnName", ColumnName));
				cmd.Parameters.Add(ctx.CreateParameter("@p_ColumnValue", ColumnValue));
				cmd.Parameters.Add(ctx.CreateParameter("@p_IntegrationID", IntegrationID));
				cmd.Parameters.Add(ctx.CreateParameter("@p_ReferenceRecord", ReferenceRecord));
				cmd.Parameters.Add(ctx.CreateParameter("@p_Status", Status));
			}
		}

		/// <summary>
		/// Deletes by this instance's own id, so the concurrency check inside DataPortal_Delete
		/// compares against this object's checksum.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
        {
			using (BypassPropertyChecks)
            {
				DataPortal_Delete(DataMapID);
			}
		}

		/// <summary>
		/// The order is fixed: the row must still match this instance's checksum, and the foreign
		/// key count must be zero, before the delete procedure runs. Any rows that reference this
		/// DataMapID stop the delete with a foreign key error.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(int dataMapID)
        {
			using (var ctx = Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
				CheckConcurrency(dataMapID);
				if (Application.Security.ForeignKeyInfoList.GetForeignKeyCount("DataMapID", dataMapID) > 0)
                {
					throw new DataPortalException(Application.Common.ExceptionResources.DatabaseForeignKeyError, this);
				}
			using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "integration.DataMapDelete"))
            {
				cmd.Parameters.Add(ctx.CreateParameter("@p_DataMapID", dataMapID));
				Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, "DataMap could not be deleted.", this);
			}
			}
		}

		/// <summary>
		/// Reloads the row into a fresh DataMap, whose Fetch computes the checksum from current
		/// database values, and compares that checksum with this instance's Crc32. A missing row
		/// raises the not-exist message. A different checksum means the row changed since this
		/// instance loaded it, so the concurrency exception is raised.
		/// </summary>
		private void CheckConcurrency(int dataMapID)
        {
			DataMap _obj = null;
			using (var ctx = Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "integration.DataMapGet"))
                {
					cmd.Parameters.Add(ctx.CreateParameter("@p_DataMapID", dataMapID));
					using (var dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
						if (dr.Read())
                        {
							_obj =  new DataMap(dr);
						}
					}
				}
			}
			if (object.Equals(_obj, null))
            {
				throw new DataPortalException(string.Format(Application.Common.StringResources.EntityNotExist, "DataMap"), this);
			}
			using (BypassPropertyChecks)
            {
				if (Crc32.Equals(_obj.Crc32).Equals(false))
                {
					throw new DataPortalException(string.Format(Application.Common.StringResources.ConcurrencyException, "DataMap"), this);
				}
			}
		}

		#endregion

	}
}
