/*
 * Defines the Credit business object on CSLA, with typed properties, validation ranges, permission
 * checks and data-portal methods that call the Accounting.Credit* stored procedures. NewCredit,
 * Get and Save check permissions first and then go through DataPortal, which runs
 * DataPortal_Create, DataPortal_Fetch, DataPortal_Insert, DataPortal_Update or
 * DataPortal_DeleteSelf. Fetch, Insert and Update each finish by recomputing Crc32 from the loaded
 * fields. Update and Delete first call CheckConcurrency, which re-reads the row into a fresh
 * Credit and compares its checksum with the one held here, so a row changed since it was loaded is
 * refused.
 */
using System;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Accounting
{
	/// <summary>
	/// Credit is the business object for the Credit table.
	/// </summary>
	[Serializable]
	public class Credit : BusinessBase<Credit>
	{
		#region Business Properties
		/// <summary>
		/// CreditID is read-only to callers and is set only through LoadProperty, from the reader
		/// in Fetch or from the insert procedure's output parameter; until the first insert it
		/// stays at the int default of 0.
		/// </summary>
		private static readonly PropertyInfo<int> CreditIDProperty = RegisterProperty<int>(typeof(Credit), new PropertyInfo<int>("CreditID", "Credit ID"));
		/// <summary>
		/// Returns the CreditID.
		/// </summary>
		public int CreditID
		{ get { return GetProperty(CreditIDProperty); } }

		/// <summary>
		/// InvoiceID must be at least 1 under the rule in AddBusinessRules, so a freshly created
		/// object is invalid until a caller sets it.
		/// </summary>
		private static readonly PropertyInfo<int> InvoiceIDProperty = RegisterProperty<int>(typeof(Credit), new PropertyInfo<int>("InvoiceID", "Invoice ID"));
		/// <summary>
		/// Gets or sets the InvoiceID.
		/// </summary>
		/// <value>The InvoiceID.</value>
		public int InvoiceID
		{
			get { return GetProperty(InvoiceIDProperty); }
			set { SetProperty(InvoiceIDProperty, value); }
		}

		/// <summary>
		/// This and the other Nullable&lt;int&gt; links may be null, and Fetch reads them with
		/// GetNullableInt32 so a database NULL arrives as null rather than failing.
		/// </summary>
		private static readonly PropertyInfo<Nullable<int>> PurchaseOrderAccountIDProperty = RegisterProperty<Nullable<int>>(typeof(Credit), new PropertyInfo<Nullable<int>>("PurchaseOrderAccountID", "Purchase Order Account ID"));
		/// <summary>
		/// Gets or sets the PurchaseOrderAccountID.
		/// </summary>
		/// <value>The PurchaseOrderAccountID.</value>
		public Nullable<int> PurchaseOrderAccountID
		{
			get { return GetProperty(PurchaseOrderAccountIDProperty); }
			set { SetProperty(PurchaseOrderAccountIDProperty, value); }
		}

		private static readonly PropertyInfo<Nullable<int>> CreditCardAccountIDProperty = RegisterProperty<Nullable<int>>(typeof(Credit), new PropertyInfo<Nullable<int>>("CreditCardAccountID", "Credit Card Account ID"));
		/// <summary>
		/// Gets or sets the CreditCardAccountID.
		/// </summary>
		/// <value>The CreditCardAccountID.</value>
		public Nullable<int> CreditCardAccountID
		{
			get { return GetProperty(CreditCardAccountIDProperty); }
			set { SetProperty(CreditCardAccountIDProperty, value); }
		}

		private static readonly PropertyInfo<Nullable<int>> AllowanceBudgetIDProperty = RegisterProperty<Nullable<int>>(typeof(Credit), new PropertyInfo<Nullable<int>>("AllowanceBudgetID", "Allowance Budget ID"));
		/// <summary>
		/// Gets or sets the AllowanceBudgetID.
		/// </summary>
		/// <value>The AllowanceBudgetID.</value>
		public Nullable<int> AllowanceBudgetID
		{
			get { return GetProperty(AllowanceBudgetIDProperty); }
			set { SetProperty(AllowanceBudgetIDProperty, value); }
		}

		/// <summary>
		/// EstimatedCredit, like ActualCredit, Part, Core, Tax, Other and Shipping, is limited by
		/// AddBusinessRules to the range -9999999999.99 through 0, so credit amounts are held as
		/// zero or negative values.
		/// </summary>
		private static readonly PropertyInfo<decimal> EstimatedCreditProperty = RegisterProperty<decimal>(typeof(Credit), new PropertyInfo<decimal>("EstimatedCredit", "Estimated Credit"));
		/// <summary>
		/// Gets or sets the EstimatedCredit.
		/// </summary>
		/// <value>The EstimatedCredit.</value>
		public decimal EstimatedCredit
		{
			get { return GetProperty(EstimatedCreditProperty); }
			set { SetProperty(EstimatedCreditProperty, value); }
		}

		private static readonly PropertyInfo<decimal> ActualCreditProperty = RegisterProperty<decimal>(typeof(Credit), new PropertyInfo<decimal>("ActualCredit", "Actual Credit"));
		/// <summary>
		/// Gets or sets the ActualCredit.
		/// </summary>
		/// <value>The ActualCredit.</value>
		public decimal ActualCredit
		{
			get { return GetProperty(ActualCreditProperty); }
			set { SetProperty(ActualCreditProperty, value); }
		}

		/// <summary>
		/// InventoryAllowance is the only amount whose rules also allow positive values, up to
		/// 9999999999.99.
		/// </summary>
		private static readonly PropertyInfo<decimal> InventoryAllowanceProperty = RegisterProperty<decimal>(typeof(Credit), new PropertyInfo<decimal>("InventoryAllowance", "Inventory Allowance"));
		/// <summary>
		/// Gets or sets the InventoryAllowance.
		/// </summary>
		/// <value>The InventoryAllowance.</value>
		public decimal InventoryAllowance
		{
			get { return GetProperty(InventoryAllowanceProperty); }
			set { SetProperty(InventoryAllowanceProperty, value); }
		}

		private static readonly PropertyInfo<decimal> PartProperty = RegisterProperty<decimal>(typeof(Credit), new PropertyInfo<decimal>("Part", "Part"));
		/// <summary>
		/// Gets or sets the Part.
		/// </summary>
		/// <value>The Part.</value>
		public decimal Part
		{
			get { return GetProperty(PartProperty); }
			set { SetProperty(PartProperty, value); }
		}

		private static readonly PropertyInfo<decimal> CoreProperty = RegisterProperty<decimal>(typeof(Credit), new PropertyInfo<decimal>("Core", "Core"));
		/// <summary>
		/// Gets or sets the Core.
		/// </summary>
		/// <value>The Core.</value>
		public decimal Core
		{
			get { return GetProperty(CoreProperty); }
			set { SetProperty(CoreProperty, value); }
		}

		private static readonly PropertyInfo<decimal> TaxProperty = RegisterProperty<decimal>(typeof(Credit), new PropertyInfo<decimal>("Tax", "Tax"));
		/// <summary>
		/// Gets or sets the Tax.
		/// </summary>
		/// <value>The Tax.</value>
		public decimal Tax
		{
			get { return GetProperty(TaxProperty); }
			set { SetProperty(TaxProperty, value); }
		}

		private static readonly PropertyInfo<decimal> OtherProperty = RegisterProperty<decimal>(typeof(Credit), new PropertyInfo<decimal>("Other", "Other"));
		/// <summary>
		/// Gets or sets the Other.
		/// </summary>
		/// <value>The Other.</value>
		public decimal Other
		{
			get { return GetProperty(OtherProperty); }
			set { SetProperty(OtherProperty, value); }
		}

		private static readonly PropertyInfo<decimal> ShippingProperty = RegisterProperty<decimal>(typeof(Credit), new PropertyInfo<decimal>("Shipping", "Shipping"));
		/// <summary>
		/// Gets or sets the Shipping.
		/// </summary>
		/// <value>The Shipping.</value>
		public decimal Shipping
		{
			get { return GetProperty(ShippingProperty); }
			set { SetProperty(ShippingProperty, value); }
		}

		/// <summary>
		/// Comment is read with GetNullableString, so it can be null, and it is capped at 256
		/// characters by a MaxLength rule.
		/// </summary>
		private static readonly PropertyInfo<string> CommentProperty = RegisterProperty<string>(typeof(Credit), new PropertyInfo<string>("Comment", "Comment"));
		/// <summary>
		/// Gets or sets the Comment.
		/// </summary>
		/// <value>The Comment.</value>
		public string Comment
		{
			get { return GetProperty(CommentProperty); }
			set { SetProperty(CommentProperty, value); }
		}

		private static readonly PropertyInfo<Nullable<int>> StatementIDProperty = RegisterProperty<Nullable<int>>(typeof(Credit), new PropertyInfo<Nullable<int>>("StatementID", "Statement ID"));
		/// <summary>
		/// Gets or sets the StatementID.
		/// </summary>
		/// <value>The StatementID.</value>
		public Nullable<int> StatementID
		{
			get { return GetProperty(StatementIDProperty); }
			set { SetProperty(StatementIDProperty, value);}
		}

		/// <summary>
		/// CreatedUserID has no setter: DataPortal_Create loads it from the current identity, and
		/// Fetch loads it from the row.
		/// </summary>
		private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(Credit), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
		/// <summary>
		/// Returns the CreatedUserID.
		/// </summary>
		public int CreatedUserID
		{ get { return GetProperty(CreatedUserIDProperty); } }

		/// <summary>
		/// ModifiedUserID is reloaded from the current identity in SetParameters on every insert
		/// and update, so it always reflects the last user who saved.
		/// </summary>
		private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(Credit), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
		/// <summary>
		/// Returns the ModifiedUserID.
		/// </summary>
		public int ModifiedUserID
		{ get { return GetProperty(ModifiedUserIDProperty); } }

		/// <summary>
		/// The stored value is returned through Function.ToLocalTime rather than directly;
		/// LoadProperty writes the raw database or output-parameter value.
		/// </summary>
		private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(Credit), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
		/// <summary>
		/// Returns the CreatedDate.
		/// </summary>
		public DateTime CreatedDate
		{ get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); } }

		private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(Credit), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
		/// <summary>
		/// Returns the ModifiedDate.
		/// </summary>
		public DateTime ModifiedDate
		{ get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); } }

		/// <summary>
		/// Crc32 holds the checksum taken when the object was last fetched, inserted or updated.
		/// Edits to other properties do not change it, which is what lets CheckConcurrency compare
		/// the loaded state with the row now in the database.
		/// </summary>
		[NotUndoable()]
		private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(Credit), new PropertyInfo<uint>("Crc32", "Checksum"));
		/// <summary>
		/// Returns the checksum used for concurrency checking.
		/// </summary>
		public uint Crc32
		{ get { return GetProperty(Crc32Property); } }

		#endregion

		#region Validation

		/// <summary>
		/// Registers range and length rules that CSLA evaluates when properties change and when
		/// CheckObjectRules runs.
		/// </summary>
		protected override void AddBusinessRules()
		{
			// Keeps any rules the base class registers before the Credit-specific ones are added.
			base.AddBusinessRules();

			BusinessRules.AddRule(new MinValue<int>(InvoiceIDProperty, 1));
			// Each amount has a MinValue and a MaxValue pair; with a maximum of decimal.Zero, a
			// Tax of 5.00 breaks the rule while -5.00 passes.
			BusinessRules.AddRule(new MinValue<decimal>(EstimatedCreditProperty, -9999999999.99M));
			BusinessRules.AddRule(new MaxValue<decimal>(EstimatedCreditProperty, decimal.Zero));
			BusinessRules.AddRule(new MinValue<decimal>(ActualCreditProperty, -9999999999.99M));
			BusinessRules.AddRule(new MaxValue<decimal>(ActualCreditProperty, decimal.Zero));
			BusinessRules.AddRule(new MinValue<decimal>(InventoryAllowanceProperty, -9999999999.99M));
			BusinessRules.AddRule(new MaxValue<decimal>(InventoryAllowanceProperty, 9999999999.99M));
			BusinessRules.AddRule(new MinValue<decimal>(PartProperty, -9999999999.99M));
			BusinessRules.AddRule(new MaxValue<decimal>(PartProperty, decimal.Zero));
			BusinessRules.AddRule(new MinValue<decimal>(CoreProperty, -9999999999.99M));
			BusinessRules.AddRule(new MaxValue<decimal>(CoreProperty, decimal.Zero));
			BusinessRules.AddRule(new MinValue<decimal>(TaxProperty, -9999999999.99M));
			BusinessRules.AddRule(new MaxValue<decimal>(TaxProperty, decimal.Zero));
			BusinessRules.AddRule(new MinValue<decimal>(OtherProperty, -9999999999.99M));
			BusinessRules.AddRule(new MaxValue<decimal>(OtherProperty, decimal.Zero));
			BusinessRules.AddRule(new MinValue<decimal>(ShippingProperty, -9999999999.99M));
			BusinessRules.AddRule(new MaxValue<decimal>(ShippingProperty, decimal.Zero));
			BusinessRules.AddRule(new MaxLength(CommentProperty, 256));
		}

		#endregion

		#region State Fields

		#endregion

		#region Factory Methods
		/// <summary>
		/// The private constructor keeps callers on NewCredit and Get, while DataPortal can still
		/// instantiate the type.
		/// </summary>
		private Credit()
		{
			/* require use of factory methods */
		}

		/// <summary>
		/// Builds a Credit straight from a positioned reader, without a permission check;
		/// CheckConcurrency uses it to make the comparison copy whose Crc32 is computed in Fetch.
		/// </summary>
		internal Credit(NullableDataReader dr)
		{
			Fetch(dr);
		}
		#endregion

		#region CSLA Framework Overrides
		/// <summary>
		/// Gives CSLA the CreditID as this object's identity value, so two new unsaved objects both
		/// report 0.
		/// </summary>
		protected override object GetIdValue()
		{
			return ReadProperty(CreditIDProperty);
		}
		#endregion

		#region Authorization Rules
		/// <summary>
		/// Gets a value indicating whether this instance can add object.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance can add object; otherwise, <c>false</c>.
		/// </returns>
		public static bool CanAddObject()
		{
			// Adding and editing share the CreditWrite permission, while reading and deleting each
			// have their own.
			return AccountingPermission.Check(AccountingPerm.CreditWrite);
		}
		/// <summary>
		/// Gets a value indicating whether this instance can edit object.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance can edit object; otherwise, <c>false</c>.
		/// </returns>
		public static bool CanEditObject()
		{
			return AccountingPermission.Check(AccountingPerm.CreditWrite);
		}
		/// <summary>
		/// Gets a value indicating whether this instance can get object.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance can get object; otherwise, <c>false</c>.
		/// </returns>
		public static bool CanGetObject()
		{
			return AccountingPermission.Check(AccountingPerm.CreditRead);
		}

		/// <summary>
		/// Gets a value indicating whether this instance can delete object.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance can delete object; otherwise, <c>false</c>.
		/// </returns>
		public static bool CanDeleteObject()
		{
			return AccountingPermission.Check(AccountingPerm.CreditDelete);
		}
		#endregion

		#region Factory Methods
		/// <summary>
		/// Create a new Credit.
		/// </summary>
		public static Credit NewCredit()
		{
			// Permission is checked on the calling side before DataPortal is reached, and a denial
			// surfaces as a SecurityException naming "Credit".
			if (!CanAddObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Credit"));

			return DataPortal.Create<Credit>();
		}
		/// <summary>
		/// Get the requested Credit.
		/// </summary>
		/// <param name="creditID">The CreditID.<param>
		/// <returns>A Credit object.</returns>
		public static Credit Get(int creditID)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Credit"));

			// DataPortal passes the int to DataPortal_Fetch, whose parameter type matches this
			// criteria.
			return DataPortal.Fetch<Credit>(creditID);
		}
		/// <summary>
		/// Saves this instance.
		/// </summary>
		/// <returns></returns>
		new public Credit Save()
		{
			// The checks run in order: delete permission for deleted objects, add permission for
			// new ones, and then edit permission for every save. A new credit therefore needs both
			// CreditWrite checks to pass, and a deleted one needs CreditDelete and CreditWrite.
			if (IsDeleted && !CanDeleteObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Credit"));
			if (IsNew && !CanAddObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Credit"));
			if (!CanEditObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Credit"));

			// After the checks, the base Save selects insert, update or delete from IsNew and
			// IsDeleted and returns the object that comes back from the data portal.
			return base.Save();
		}
		#endregion

		#region Data Access
		#region DataPortal_Create
		/// <summary>
		/// RunLocal keeps creation on the caller's side, so no database work happens here; only the
		/// user ID and the rule check are set up.
		/// </summary>
		[RunLocal()]
		protected override void DataPortal_Create()
		{
			// The current principal's identity must be a ZENNOTIAIdentity, or this cast throws.
			LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

			// Running every rule now marks the new object's broken rules straight away, for
			// example InvoiceID at 0 failing its minimum of 1.
			CheckObjectRules();
		}
		#endregion

		#region DataPortal_Fetch

		/// <summary>
		/// DataPortal calls this for Get; a missing row raises DataPortalException instead of
		/// returning an empty object.
		/// </summary>
		private void DataPortal_Fetch(int criteria)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.CreditGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_CreditID", criteria));
					using (var dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						// Only the first row is read, because the procedure is queried by a single
						// CreditID.
						if (dr.Read())
							Fetch(dr);
						else
							throw new DataPortalException(ExceptionResources.CreditGet, this);
					}
				}
			}
		}

		/// <summary>
		/// Loads every column with LoadProperty, which bypasses rules and change tracking, so a
		/// fetched object starts clean even if stored values fall outside the validation ranges.
		/// </summary>
		private void Fetch(NullableDataReader rdr)
		{
			LoadProperty(CreditIDProperty, rdr.GetInt32("CreditID"));
			LoadProperty(InvoiceIDProperty, rdr.GetInt32("InvoiceID"));
			LoadProperty(PurchaseOrderAccountIDProperty, rdr.GetNullableInt32("PurchaseOrderAccountID"));
			LoadProperty(CreditCardAccountIDProperty, rdr.GetNullableInt32("CreditCardAccountID"));
			LoadProperty(AllowanceBudgetIDProperty, rdr.GetNullableInt32("AllowanceBudgetID"));
			LoadProperty(EstimatedCreditProperty, rdr.GetDecimal("EstimatedCredit"));
			LoadProperty(ActualCreditProperty, rdr.GetDecimal("ActualCredit"));
			LoadProperty(InventoryAllowanceProperty, rdr.GetDecimal("InventoryAllowance"));
			LoadProperty(PartProperty, rdr.GetDecimal("Part"));
			LoadProperty(CoreProperty, rdr.GetDecimal("Core"));
			LoadProperty(TaxProperty, rdr.GetDecimal("Tax"));
			LoadProperty(OtherProperty, rdr.GetDecimal("Other"));
			LoadProperty(ShippingProperty, rdr.GetDecimal("Shipping"));
			LoadProperty(CommentProperty, rdr.GetNullableString("Comment"));
			LoadProperty(StatementIDProperty, rdr.GetNullableInt32("StatementID"));
			LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
			LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
			LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
			LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
			// The checksum is taken last so it covers every field loaded above; moving it earlier
			// would leave later fields out of the concurrency comparison.
			LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
		}
		#endregion

		#region DataPortal_Insert
		/// <summary>
		/// The insert runs inside a TransactionScope, so a failure in CheckRowsAffected or a later
		/// step rolls back the new row.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.CreditInsert"))
				{
					// SetParameters adds the shared column parameters and the @p_ModifiedDate
					// output parameter, which is read back after execution.
					SetParameters(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreditID", System.Data.DbType.Int32));
					// CreatedUserID comes from the value DataPortal_Create loaded, and it is sent
					// only on insert.
					cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", System.Data.DbType.DateTime));
					// CheckRowsAffected receives the affected-row count and raises with the
					// CreditNew resource text when the count check fails.
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.CreditNew, this);
					// The database assigns the key and the timestamps, so they are copied from the
					// output parameters before the checksum is recomputed.
					LoadProperty(CreditIDProperty, Convert.ToInt32(cmd.Parameters["@p_CreditID"].Value));
					LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
					LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}

		private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

			cmd.Parameters.Add(ctx.CreateParameter("@p_InvoiceID", ReadProperty(InvoiceIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_PurchaseOrderAccountID", ReadProperty(PurchaseOrderAccountIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_CreditCardAccountID", ReadProperty(CreditCardAccountIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_AllowanceBudgetID", ReadProperty(AllowanceBudgetIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_EstimatedCredit", ReadProperty(EstimatedCreditProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_ActualCredit", ReadProperty(ActualCreditProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_InventoryAllowance", ReadProperty(InventoryAllowanceProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_Part", ReadProperty(PartProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_Core", ReadProperty(CoreProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_Tax", ReadProperty(TaxProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_Other", ReadProperty(OtherProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_Shipping", ReadProperty(ShippingProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_Comment", ReadProperty(CommentProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_StatementID", ReadProperty(StatementIDProperty)));
			// Declared as an output parameter, because insert and update both read the
			// server-assigned modified date back from it.
			cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", System.Data.DbType.DateTime));
			cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
			// Passes the identity name as @p_ContextInfo, and delete sends the same value.
			cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
		}
		#endregion

		#region DataPortal_Update
		/// <summary>
		/// Runs in a TransactionScope together with the concurrency check that precedes the update
		/// command.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// The stored row is compared before writing, so a row changed or deleted since
				// this object loaded it raises instead of being overwritten.
				CheckConcurrency(ReadProperty(CreditIDProperty));
				using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.CreditUpdate"))
				{
					// The key parameter is added first and the shared parameters after it, so the
					// update procedure receives the same column set as the insert plus CreditID.
					cmd.Parameters.Add(ctx.CreateParameter("@p_CreditID", ReadProperty(CreditIDProperty)));
					SetParameters(ctx, cmd);
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.CreditUpdate, this);
					LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
					// After a successful update, refreshing Crc32 lets a later save of this same
					// instance pass the concurrency check.
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
				}
			}
		}
		#endregion

		#region DataPortal_DeleteSelf
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
			// CSLA calls DeleteSelf when Save runs on an object marked deleted, and this delegates
			// to the shared delete routine.
			DataPortal_Delete();
		}
		#endregion

		#region DataPortal_Delete
		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete()
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// The steps run in order: concurrency first, then a refusal if any foreign-key
				// reference to this CreditID exists, and only then the delete procedure.
				CheckConcurrency(ReadProperty(CreditIDProperty));
				// ForeignKeyInfoList counts rows elsewhere that refer to this CreditID by name;
				// any count above zero blocks the delete with DatabaseForeignKeyError.
				if (ForeignKeyInfoList.GetForeignKeyCount("CreditID", ReadProperty(CreditIDProperty)) > 0)
					throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

				using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.CreditDelete"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_CreditID", ReadProperty(CreditIDProperty)));
					cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.CreditDelete, this);
				}
			}
		}
		#endregion

		#region Check Concurrency

		/// <summary>
		/// Re-reads the row through the same procedure Get uses and builds a comparison Credit,
		/// whose Fetch computes a checksum from the current database values.
		/// </summary>
		private void CheckConcurrency(int creditID)
		{
			Credit check = null;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.CreditGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_CreditID", creditID));
					using (var dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						if (dr.Read())
							check = new Credit(dr);
					}
				}
			}
			// No row means the credit was deleted after this object was loaded, so the
			// EntityNotExist message is raised.
			if (object.Equals(check, null))
				throw new DataPortalException(string.Format(StringResources.EntityNotExist, "Credit"), this);
			// Compares the checksum held since load with the re-read one. If another user changed
			// Tax from -5.00 to -7.00, the re-read fields hash differently and the save is refused
			// with a concurrency error.
			if (ReadProperty(Crc32Property).Equals(check.Crc32).Equals(false))
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "Credit"), this);
		}
		#endregion
		#endregion
	}
}
