/*
 * Holds one editable account-table lookup row (schema name, table name, obsolete flag) and moves
 * it to and from the database through the faster.TLAccountTable stored procedures. The factory
 * methods pass work to the CSLA DataPortal, which calls the matching DataPortal_ method: Create
 * for a new object, Fetch by ID, and Insert or Update on Save depending on IsNew. Each load or
 * save records the current names as the Original values and stores a checksum of the loaded
 * fields. Update first re-reads the row and compares checksums to detect a change made elsewhere,
 * then checks for a duplicate schema/table pair only when a name changed, while Insert checks for
 * a duplicate on every call.
 */
using System;
using System.Data;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;


namespace FASTER.Application.TableLookup
{
	[Serializable]
	public class TLAccountTable : BusinessBase<TLAccountTable>
	{

		#region Business Properties
 
		/// <summary>
		/// The database assigns this key, so there is no setter; it is set only through
		/// LoadProperty, in Fetch or after Insert reads the output parameter back.
		/// </summary>
		private static readonly PropertyInfo<int> AccountTableIDProperty =
			RegisterProperty<int>(typeof(TLAccountTable), new PropertyInfo<int>("AccountTableID", "Account Table ID"));

		[System.ComponentModel.DataObjectField(true, false)]
		public int AccountTableID
		{
			get
			{
				return GetProperty<int>(AccountTableIDProperty);
			}
		}

		private static readonly PropertyInfo<string> SchemaNameProperty =
			RegisterProperty<string>(typeof(TLAccountTable), new PropertyInfo<string>("SchemaName", "Schema Name"));

		public string SchemaName
		{
			get
			{
				return GetProperty<string>(SchemaNameProperty);
			}
			set
			{
				SetProperty<string>(SchemaNameProperty, value);
			}
		}

		private static readonly PropertyInfo<string> TableNameProperty =
			RegisterProperty<string>(typeof(TLAccountTable), new PropertyInfo<string>("TableName", "Table Name"));

		public string TableName
		{
			get
			{
				return GetProperty<string>(TableNameProperty);
			}
			set
			{
				SetProperty<string>(TableNameProperty, value);
			}
		}

		private static readonly PropertyInfo<bool> IsObsoleteProperty =
			RegisterProperty<bool>(typeof(TLAccountTable), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

		public bool IsObsolete
		{
			get
			{
				return GetProperty<bool>(IsObsoleteProperty);
			}
			set
			{
				SetProperty<bool>(IsObsoleteProperty, value);
			}
		}


		/// <summary>
		/// Checksum of the field values as last loaded or saved; CheckConcurrency compares it with
		/// the checksum of a fresh read of the same row.
		/// </summary>
		[NotUndoable]
		private static readonly PropertyInfo<uint> Crc32Property =
		RegisterProperty<uint>(typeof(TLAccountTable), new PropertyInfo<uint>("Crc32", "Checksum"));

		public uint Crc32
		{
			get
			{
				return GetProperty<uint>(Crc32Property);
			}
		}
		/// <summary>
		/// Schema name as last read from or written to the database, so CheckUpdate can tell
		/// whether the user changed the name pair.
		/// </summary>
		private static readonly PropertyInfo<string> OriginalSchemaNameProperty =
			RegisterProperty<string>(typeof(TLAccountTable), new PropertyInfo<string>("OriginalSchemaName", "Original Schema Name"));

		public string OriginalSchemaName
		{
			get { return GetProperty(OriginalSchemaNameProperty); }
		}


		private static readonly PropertyInfo<string> OriginalTableNameProperty =
			RegisterProperty<string>(typeof(TLAccountTable), new PropertyInfo<string>("OriginalTableName", "Original Table Name"));

		public string OriginalTableName
		{
			get { return GetProperty(OriginalTableNameProperty); }
		}

		/// <summary>
		/// Identifies the object by its database key rather than by reference.
		/// </summary>
		protected override object GetIdValue()
		{
			return ReadProperty<int>(AccountTableIDProperty);
		}
		
		#endregion
		#region Constructor

		// Constructor class
		private TLAccountTable()
		{
			/* require use of factory methods */
		}
		
		//construct object from data reader
		internal TLAccountTable(NullableDataReader dr)
		{

			// The object is marked as an existing row, so a later Save would go to
			// DataPortal_Update; CheckConcurrency uses this constructor to build its fresh copy.
			MarkOld();
			Fetch(dr);
		}
		
		
		#endregion

		#region Business Rules

		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();
			// Both names are required and capped at 60 characters; for example, a 61-character
			// TableName leaves the object invalid, and CSLA refuses to save an invalid object.
			BusinessRules.AddRule(new Required(SchemaNameProperty));
			BusinessRules.AddRule(new MaxLength(SchemaNameProperty, 60));
			BusinessRules.AddRule(new Required(TableNameProperty));
			BusinessRules.AddRule(new MaxLength(TableNameProperty, 60));
		}

		#endregion
		
		#region Object Authorization
		/// <summary>
		/// All three checks return true, so the SecurityException branches in the factory methods
		/// and Save are not reached as written.
		/// </summary>
		public static bool CanAddObject()
		{
			return true;
		}

		public static bool CanGetObject()
		{
			return true;
		}

		public static bool CanEditObject()
		{
			return true;
		}

		#endregion
		
		#region Factory Methods

		// retrieve new object
		public static TLAccountTable NewTLAccountTable()
		{
			if (!CanAddObject()) 
			{
				throw new System.Security.SecurityException(
					string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAccountTable"));
			}
			return DataPortal.Create<TLAccountTable>();
		}

		//given primary key, retrieve corresponding object 
		public static TLAccountTable Get( int accountTableID )
		{

			if (!CanGetObject()) 
			{
				throw new System.Security.SecurityException(
					string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAccountTable"));
			}
			return DataPortal.Fetch<TLAccountTable>(accountTableID);

		}

		// saves object
		public TLAccountTable Save()
		{
			
			// A new object needs add permission, and new and existing objects alike then also need
			// edit permission.
			if (IsNew && !CanAddObject()) 
			{
				throw new System.Security.SecurityException(
					string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAccountTable"));
			}
			if (!CanEditObject())
			{
				throw new System.Security.SecurityException(
					string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLAccountTable"));
            }
			// For an object not marked deleted, the base Save routes to DataPortal_Insert when
			// IsNew and to DataPortal_Update otherwise, and returns the object the portal sends
			// back.
			return base.Save();
		}
		
		#endregion
		
		#region Data Access

		/// <summary>
		/// RunLocal keeps creation on the client, and running the rules at once marks a fresh
		/// object with empty names as broken under the Required rules.
		/// </summary>
		[RunLocal]
		protected override void DataPortal_Create()
		{
			CheckObjectRules();
		}

		// loads object from database
		private void DataPortal_Fetch(int criteria)
		{
			using (FASTER.Application.Common.ZennotiaConnectionManager ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAccountTableGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AccountTableID", criteria));
					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						// An ID with no matching row raises a DataPortalException rather than
						// returning an empty object.
						if (dr.Read())
							Fetch(dr);
						else
							throw new Csla.DataPortalException(ExceptionResources.TLAccountTableGet, this);
					}
				}
			}

		}

		//populate business object from data reader
		private void Fetch(NullableDataReader dr)
		{

			LoadProperty<int>(AccountTableIDProperty, dr.GetInt32("AccountTableID"));
			LoadProperty<string>(SchemaNameProperty, dr.GetString("SchemaName"));
			LoadProperty<string>(TableNameProperty, dr.GetString("TableName"));
			LoadProperty<bool>(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
			// The Original values come from the same columns as the current ones, so right after a
			// load GetChangeState sees no change.
			LoadProperty<string>(OriginalTableNameProperty, dr.GetString("TableName"));
			LoadProperty<string>(OriginalSchemaNameProperty, dr.GetString("SchemaName"));
			// The checksum is taken after every other field is loaded, so it reflects the row as
			// read; CheckConcurrency relies on the fresh copy computing it the same way.
			LoadProperty<uint>(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));

		}


		/// <summary>
		/// The TransactionScope attribute runs the duplicate check and the insert inside one
		/// System.Transactions scope.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
			{

				CheckInsert(ReadProperty<string>(SchemaNameProperty), ReadProperty<string>(TableNameProperty));

				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccountTableInsert"))
				{
					// The output parameter is added before the value parameters and is read back
					// after execution to fill in the new key.
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_AccountTableID", DbType.Int32));
					SetParameters(ctx, cmd);

					// The affected-row count is handed to Function.CheckRowsAffected together with
					// the insert error message.
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLAccountTableNew, this);

					LoadProperty<int>(AccountTableIDProperty, (int)cmd.Parameters["@p_AccountTableID"].Value);
					// After a successful insert the originals and the checksum are reset to the
					// saved values, so a later Update compares against this state.
					LoadProperty<string>(OriginalTableNameProperty, ReadProperty<string>(TableNameProperty));
					LoadProperty<string>(OriginalSchemaNameProperty, ReadProperty<string>(SchemaNameProperty));
					LoadProperty<uint>(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
					
				}
			}
		}


		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
			using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
			{

				// Concurrency is checked before the duplicate check, so a row that was changed or
				// deleted elsewhere fails before any name check or write.
				CheckConcurrency(ReadProperty<int>(AccountTableIDProperty));

				CheckUpdate(ReadProperty<string>(SchemaNameProperty), ReadProperty<string>(TableNameProperty));
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAccountTableUpdate"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AccountTableID", ReadProperty<int>(AccountTableIDProperty)));
					SetParameters(ctx, cmd);

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLAccountTableUpdate, this);

					// The saved names become the new originals and the checksum is recomputed, so
					// the next Update's concurrency check matches the row just written.
					LoadProperty<string>(OriginalTableNameProperty, ReadProperty<string>(TableNameProperty));
					LoadProperty<string>(OriginalSchemaNameProperty, ReadProperty<string>(SchemaNameProperty));
					LoadProperty<uint>(Crc32Property, FASTER.Application.Common.Function.GetChecksum(FieldManager));
					
				}
			}
		}

		/// <summary>
		/// Insert and Update both use this, and each caller adds its key parameter before calling
		/// it.
		/// </summary>
		private void SetParameters(FASTER.Application.Common.ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			cmd.Parameters.Add(ctx.CreateParameter("@p_SchemaName", ReadProperty<string>(SchemaNameProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_TableName", ReadProperty<string>(TableNameProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty<bool>(IsObsoleteProperty)));
		}

		/// <summary>
		/// Asks the Get procedure for a row with the same schema and table names; any non-null
		/// scalar means one exists, and the save stops with EntityExist.
		/// </summary>
		private void CheckInsert(string schemaName, string tableName)
		{

			bool isExist = false;
			using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccountTableGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_SchemaName", schemaName));
					cmd.Parameters.Add(ctx.CreateParameter("@p_TableName", tableName));

					isExist = !(object.Equals(cmd.ExecuteScalar(), null));

				}
			}

			if (isExist)
				throw new Csla.DataPortalException(Application.Common.StringResources.EntityExist, this);

		}

		/// <summary>
		/// Re-reads the row by key and builds a separate TLAccountTable from it, whose constructor
		/// computes its own checksum from the current database values.
		/// </summary>
		private void CheckConcurrency(int accountTableID)
		{
			TLAccountTable result = null;
			using (var ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccountTableGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AccountTableID", accountTableID));

					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (dr.Read())
							result = new TLAccountTable(dr);
					}
				}
			}

			// A row that no longer exists yields EntityNotExist before any checksum is compared.
			if (object.Equals(result, null))
				throw new Csla.DataPortalException(string.Format(Application.Common.StringResources.EntityNotExist, "TLAccountTable"),
					this);

			// Any difference between the stored checksum and the fresh copy's checksum refuses the
			// update with ConcurrencyException.
			if (ReadProperty<uint>(Crc32Property).Equals(result.Crc32).Equals(false))
				throw new Csla.DataPortalException(string.Format(Application.Common.StringResources.ConcurrencyException, "TLAccountTable"), this);
		}

		private void CheckUpdate(string schemaName, string tableName)
		{
			// Compares the original names with the current ones; when neither changed, for example
			// when only IsObsolete was edited, no duplicate check runs, because the unchanged pair
			// already belongs to this row.
			var changeState = FASTER.Application.Common.Function.GetChangeState(
			ReadProperty<string>(OriginalSchemaNameProperty), schemaName,
				ReadProperty<string>(OriginalTableNameProperty), tableName);

			if (changeState.Equals(ChangeState.NoChange))
				return;

			// A changed name pair goes through the same existence check as an insert.
			CheckInsert(schemaName, tableName);


		}
		#endregion
	}
}
