using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;
using System.Security.Principal;

using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Accounting
{
	[Serializable]
    public class Active : BusinessBase<Active>
    {

		#region Business Properties and Methods
		#region Attributes

		private static PropertyInfo<int> ActiveIDProperty = RegisterProperty<int>(typeof(Active), new PropertyInfo<int>("ActiveID", "Active ID"));
		public int ActiveID
        {
            get { return this.GetProperty(ActiveIDProperty); }
        }

		private static PropertyInfo<int> AccountActivityIDProperty = RegisterProperty<int>(typeof(Active), new PropertyInfo<int>("AccountActivityID", "Account Activity ID"));
		public int AccountActivityID
		{
			get { return this.GetProperty(AccountActivityIDProperty); }
			set { this.SetProperty(AccountActivityIDProperty, value); }
		}

		private static PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(typeof(Active), new PropertyInfo<string>("Organization", "Organization"));
		public string Organization
		{
			get { return this.GetProperty(OrganizationProperty); }
			set { this.SetProperty(OrganizationProperty, value); }
		}

		private static PropertyInfo<int> AccountSeparatorIDProperty = RegisterProperty<int>(typeof(Active), new PropertyInfo<int>("AccountSeparatorID", "Account Separator ID"));
		public int AccountSeparatorID
		{
			get { return this.GetProperty(AccountSeparatorIDProperty); }
			set { this.SetProperty(AccountSeparatorIDProperty, value); }
		}

		private static PropertyInfo<int> NumberOfElementsProperty = RegisterProperty<int>(typeof(Active), new PropertyInfo<int>("NumberOfElements", "Number Of Elements"));
		public int NumberOfElements
		{
			get { return this.GetProperty(NumberOfElementsProperty); }
			set { this.SetProperty(NumberOfElementsProperty, value); }
		}

		private static PropertyInfo<int> OldNumberOfElementsProperty = RegisterProperty<int>(typeof(Active), new PropertyInfo<int>("OldNumberOfElements", "Old Number Of Elements"));
		public int OldNumberOfElements
		{
			get { return this.GetProperty(OldNumberOfElementsProperty); }
		}

		private static PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(Active), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		public bool IsObsolete
		{
			get { return this.GetProperty(IsObsoleteProperty); }
			set { this.SetProperty(IsObsoleteProperty, value); }
		}

		private static PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(Active), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
		public int CreatedUserID
		{
			get { return this.GetProperty(CreatedUserIDProperty); }
		}

		private static PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(Active), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
		public int ModifiedUserID
		{
			get { return this.GetProperty(ModifiedUserIDProperty); }
		}

		private static PropertyInfo<System.DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(Active), new PropertyInfo<System.DateTime>("CreatedDate", "Created Date"));
		public System.DateTime CreatedDate
		{
			get { return Function.ToLocalTime(this.GetProperty(CreatedDateProperty)); }
		}

		private static PropertyInfo<System.DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(Active), new PropertyInfo<System.DateTime>("ModifiedDate", "Modified Date"));
		public System.DateTime ModifiedDate
		{
			get { return Function.ToLocalTime(this.GetProperty(ModifiedDateProperty)); }
		}

		/// <summary>
		/// The checksum is left out of undo, so cancelling edits never restores an outdated value.
		/// </summary>
		[NotUndoable]
		private static PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(Active), new PropertyInfo<uint>("Crc32", "Checksum"));
		public uint Crc32
		{
			get { return this.GetProperty(Crc32Property); }
		}

		private static PropertyInfo<ActiveElementList> ActiveElementListProperty = RegisterProperty<ActiveElementList>(typeof(Active), new PropertyInfo<ActiveElementList>("ActiveElementList", "Active Element List"));
		public ActiveElementList ActiveElementList
		{
			get { return this.GetProperty(ActiveElementListProperty); }
			set { this.SetProperty(ActiveElementListProperty, value); }
		}

		#endregion
		#region Business Rules
		#region Rules

		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();
			// Both IDs must be at least 1, the organization one to three characters and the
			// element count from 1 to 50.
			BusinessRules.AddRule(new MinValue<int>(AccountActivityIDProperty, 1));
			BusinessRules.AddRule(new MinLength(OrganizationProperty, 1));
			BusinessRules.AddRule(new MaxLength(OrganizationProperty, 3));
			BusinessRules.AddRule(new MinValue<int>(AccountSeparatorIDProperty, 1));
			BusinessRules.AddRule(new MinValue<int>(NumberOfElementsProperty, 1));
			BusinessRules.AddRule(new MaxValue<int>(NumberOfElementsProperty, 50));
		}

		#endregion

		#endregion

		#endregion

		#region Factory Methods

		#region Accesory Methods
		private Active()
		{/* require use of factory method */ }
		/// <summary> 
		/// Called by CheckConcurrency to load an existing Active.
		/// </summary>
		/// <param name="dr">Name value pair of the BusinessBase properties to load.</param>
		internal Active(NullableDataReader dr)
		{
			// Marked old first, so this instance counts as an existing row.
			MarkOld();
			this.Fetch(dr);
		}
		/// <summary>
		/// Returns the ActiveID as the identity value of the BusinessBase.
		/// </summary>
		protected override object GetIdValue()
		{
			return this.ReadProperty(ActiveIDProperty);
		}

		#endregion

		#region Permission Methods

		public static bool CanAddObject()
		{
			return AccountingPermission.Check(AccountingPerm.BillPricebookActiveEdit);
		}

		public static bool CanGetObject()
		{
			return AccountingPermission.Check(AccountingPerm.BillPricebookActiveEdit);
		}

		public static bool CanEditObject()
		{
			return AccountingPermission.Check(AccountingPerm.BillPricebookActiveEdit);
		}

		#endregion

		#region Factory Methods

		/// <summary>
		/// Creates a new Active with default values.
		/// </summary>
		public static Active NewActive()
		{
			if (!Active.CanAddObject())
				throw new System.Security.SecurityException
					(string.Format(ExceptionResources.ObjectAddNotAllowed, "Active"));
			return DataPortal.Create<Active>();
		}
		/// <summary>
		/// Fetches an existing Active by its ID.
		/// </summary>
		/// <returns>The Active BusinessBase object.</returns>
		public static Active Get(int activeID)
		{
			if (!Active.CanGetObject())
				throw new System.Security.SecurityException
					(string.Format(ExceptionResources.ObjectViewNotAllowed, "Active"));
			return DataPortal.Fetch<Active>(activeID);
		}

		#endregion

		#endregion

		#region BusinessBase Overrides

		public Active Save()
		{
			// A new object needs add permission; any other save needs edit permission.
			if (this.IsNew && !Active.CanAddObject())
				throw new System.Security.SecurityException
					(string.Format(ExceptionResources.ObjectAddNotAllowed, "Active"));
			else if (!Active.CanEditObject())
				throw new System.Security.SecurityException
					(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Active"));
			return base.Save();
		}

		/// <summary>
		/// Called by NewActive Method to create a default instance of the Active BusinessBase.
		/// </summary>
		[RunLocal]
		protected override void DataPortal_Create()
		{
			// The creating user comes from the current identity, which must be a ZENNOTIAIdentity
			// or the cast throws.
			LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
			LoadProperty(ActiveElementListProperty, ActiveElementList.NewActiveElementList());
			// Rules are checked at once, so a new object starts invalid until the activity,
			// organization, separator and element count are set.
			CheckObjectRules();
		}
		/// <summary>
		/// Called by the Active.Get(activeID) method.  Reads the Active from the database and loads it into the BusinessBase.
		/// </summary>
		/// <param name="criteria">The ID of the Active BusinessBase.</param>
		private void DataPortal_Fetch(int criteria)
		{
			int activeID = criteria;
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ActiveGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_ActiveID", activeID));
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (dr.Read())
						{
							Fetch(dr);
							return;
						}
					}
				}
			}
			// Reached only when no row is read, so a missing ID throws instead of returning an
			// empty object.
			throw new DataPortalException(ExceptionResources.ActiveGet, this);
		}

		/// <summary>
		/// Loads the property values from the data reader into the Active BusinessBase.
		/// </summary>
		/// <param name="dr">Name value pair of the Active BusinessBase properties to load.</param>
		private void Fetch(NullableDataReader dr)
		{
			LoadProperty(ActiveIDProperty, dr.GetInt32("ActiveID"));
			LoadProperty(AccountActivityIDProperty, dr.GetInt32("AccountActivityID"));
			LoadProperty(OrganizationProperty, dr.GetString("Organization"));
			LoadProperty(AccountSeparatorIDProperty, dr.GetInt32("AccountSeparatorID"));
			LoadProperty(NumberOfElementsProperty, dr.GetInt32("NumberOfElements"));
			// The old count starts equal to the loaded count and has no setter; comparing the two
			// after edits tells UpdateChildren and AddOrUpdateChargeElement whether the element
			// count changed.
			LoadProperty(OldNumberOfElementsProperty, dr.GetInt32("NumberOfElements"));
			LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
			LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
			LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
			LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
			LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
			LoadProperty(ActiveElementListProperty, ActiveElementList.GetActiveElementList(this.ReadProperty(ActiveIDProperty)));
			// The checksum is computed over every loaded field, the element list included, as it is
			// in CheckConcurrency's fresh read and after a save.
			LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
		}

		/// <summary>
		/// Insert a new Active BusinessBase using the current properties.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				// Check to make sure there isn’t already an active with the same accountActivityID and organization
				CheckInsert(ReadProperty(OrganizationProperty), ReadProperty(AccountActivityIDProperty));
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ActiveInsert"))
				{
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_ActiveID", DbType.Int32));
					cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
					SetParameters(ctx, cmd);
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.ActiveNew, this);
					LoadProperty(ActiveIDProperty, (int)cmd.Parameters["@p_ActiveID"].Value);
					LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
					// The modified date output parameter is added by SetParameters, so that call
					// must come before this read.
					LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
					// Children are saved after the parent's ID is loaded and before the checksum
					// is taken, all inside the same transaction scope.
					UpdateChildren();
					LoadProperty(OldNumberOfElementsProperty, ReadProperty(NumberOfElementsProperty));
					LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
				}
			}
		}
		private void UpdateChildren()
		{
			//Active Element Processing
			ActiveElementList activeElementList = this.ReadProperty(ActiveElementListProperty);
			// If the number of elements is unchanged, add missing charge elements for the first changed active element.
			if (ReadProperty(OldNumberOfElementsProperty) == ReadProperty(NumberOfElementsProperty))
			{
				// Iterate through each collection item in the list, if we find one that is dirty save its charges and exit loop
				foreach (ActiveElement activeElementListItem in activeElementList)
				{
					// Only the first dirty, non-obsolete element is processed because of the break
					// below; other dirty elements in the same save get no missing charge elements
					// here.
					if (activeElementListItem.IsDirty && !activeElementListItem.IsObsolete)
					{
						ChargeList chargeList;

						chargeList = ChargeList.GetMissingElementChargeList(this.ReadProperty(ActiveIDProperty), activeElementListItem.Position, true);
						foreach (Charge c in chargeList)
							foreach (ChargePercent p in c.ChargePercentList)
							{
								p.AddMissingChargeElement(activeElementListItem.Position);
							}

						chargeList.Save();
						break;
					}
				}
			}
			// update existing active element
			ActiveElementList existingActiveElementList;
			// Elements are split by ID: a positive ID means the row already exists and is updated
			// on its own, while an ID of zero means an insert that needs this parent passed along.
			IEnumerable<ActiveElement> existingAEList = activeElementList.Where(activeElementListItem => activeElementListItem.ActiveElementID > 0);
			existingActiveElementList = ActiveElementList.NewActiveElementList();
			foreach (ActiveElement oneExistingAE in existingAEList)
				existingActiveElementList.Add(oneExistingAE);
			DataPortal.UpdateChild(existingActiveElementList);
			// add new active element
			ActiveElementList newActiveElementList;
			IEnumerable<ActiveElement> newAEList = activeElementList.Where(activeElementListInsertItem => activeElementListInsertItem.ActiveElementID == 0);
			newActiveElementList = ActiveElementList.NewActiveElementList();
			foreach (ActiveElement oneNewAE in newAEList)
				newActiveElementList.Add(oneNewAE);
			// This parent is passed so the new children can take the ActiveID, which on insert has
			// just been loaded from the output parameter.
			DataPortal.UpdateChild(newActiveElementList, this);
		}
		/// <summary>
		/// Update an Active BusinessBase using the current properties.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				// Check to see if there is a concurrency violation.
				CheckConcurrency(ReadProperty(ActiveIDProperty));
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ActiveUpdate"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_ActiveID", ReadProperty(ActiveIDProperty)));
					SetParameters(ctx, cmd);
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.ActiveUpdate, this);
					LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
					UpdateChildren();
					// Charge elements are adjusted only on update; a new Active has no charges to
					// adjust.
					AddOrUpdateChargeElement();
					LoadProperty(OldNumberOfElementsProperty, ReadProperty(NumberOfElementsProperty));
					LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
				}
			}
		}
		/// <summary>
		/// Code that updates the properties in the procedure.
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="cmd"></param>
		private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			// The modified user is set from the current identity on every insert and update,
			// whatever was loaded before.
			LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
			cmd.Parameters.Add(ctx.CreateParameter("@p_AccountActivityID", ReadProperty(AccountActivityIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_Organization", ReadProperty(OrganizationProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_AccountSeparatorID", ReadProperty(AccountSeparatorIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_NumberOfElements", ReadProperty(NumberOfElementsProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
			cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
		}
		/// <summary>
		/// Called by Insert to check to see if there is already an Active BusinessBase with the same Organization and AccountActivityID
		/// </summary>
		/// <remarks>Throws if an Active BusinessBase with the same Organization and AccountActivityId already exists.</remarks>
		private void CheckInsert(string organization, int accountActivityID)
		{
			bool exists = false;
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ActiveGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_Organization", organization));
					cmd.Parameters.Add(ctx.CreateParameter("@p_AccountActivityID", accountActivityID));
					Object retVal = cmd.ExecuteScalar();
					// Any non-null first column counts as an existing row for this organization
					// and activity.
					exists = !object.Equals(retVal, null);
				}
			}
			if (exists)
				throw new DataPortalException(StringResources.ActivityTypeAndOrganizationAlreadyExist, this);
		}
		/// <summary>
		/// Called by Update to compare the checksum of the Active in the database with
		/// the checksum of this Active BusinessBase.
		/// A concurrency violation occures if the checksum values are different.
		/// </summary>
		private void CheckConcurrency(int activeID)
		{
			Active currActive = null;
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ActiveGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_ActiveID", activeID));
					// Although we don’t need a NullableDataRead here I use it for consistency
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (dr.Read())
						{
							currActive = new Active(dr);
						}
					}
				}
			}
			if (object.Equals(currActive, null))
			{
				throw new DataPortalException(string.Format(StringResources.EntityNotExist, "Active"), this);
			}
			// The stored checksum is taken right after each fetch and save, so it matches the
			// database row only while nobody else has saved since; any difference from a fresh
			// read of the row rejects this update.
			if (this.ReadProperty(Crc32Property).Equals(currActive.Crc32).Equals(false))
			{
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "Active"), this);
			}
		}
		private void AddActiveElement(ActiveElementList activeElementList, int accountElementTypeID, int position)
		{
			activeElementList.Add(accountElementTypeID, position);
		}
		private void UpdateActiveElement(ActiveElementList activeElementList, int activeElementID, int accountElementTypeID, bool isObsolete)
		{
			activeElementList.Update(activeElementID, accountElementTypeID, isObsolete);
		}
		/// <summary>
		/// Add or updates an active element for an particular active element would form
		/// </summary>
		/// <param name="accountElementTypeID">The Account Element Type ID</param>
		/// <param name="position">The position coressponding to the Account Element Type ID</param>
		/// <param name="isObsolete">Indicates whether the particular Account Element Type ID is obsolete or not</param>
		/// <param name="isAccountElementTypeIDEdit">Whether editing the account element type id or not</param>
		public void AddOrUpdateActiveElement(int accountElementTypeID, int position, bool isObsolete, bool isAccountElementTypeIDEdit)
		{
			ActiveElementList activeElementList = this.ReadProperty(ActiveElementListProperty);
			// SingleOrDefault throws if two elements of this Active share a position.
			ActiveElement activeElement = activeElementList.Where(activeElementListItem => activeElementListItem.Position == position && activeElementListItem.ActiveID == this.ReadProperty(ActiveIDProperty)).SingleOrDefault();
			// A missing element is added with the given type; an existing element being edited
			// gets the new type; otherwise the existing type is kept and only the obsolete flag
			// changes.
			if (activeElement == null)
				AddActiveElement(activeElementList, accountElementTypeID, position);
			else if (activeElement != null && isAccountElementTypeIDEdit)
				UpdateActiveElement(activeElementList, activeElement.ActiveElementID, accountElementTypeID, isObsolete);
			else
				UpdateActiveElement(activeElementList, activeElement.ActiveElementID, activeElement.AccountElementTypeID, isObsolete);
		}

		private void AddOrUpdateChargeElement()
		{
			ChargeList chargeList = null;
			// When the count shrinks, for example from 5 to 3, the charge list is fetched with the
			// new count 3 and every charge element it returns is marked obsolete.
			if (ReadProperty(OldNumberOfElementsProperty) > ReadProperty(NumberOfElementsProperty))
			{
				chargeList = ChargeList.GetChargeList(this.ReadProperty(ActiveIDProperty), this.ReadProperty(NumberOfElementsProperty), true);
				foreach (Charge c in chargeList)
					foreach (ChargePercent p in c.ChargePercentList)
						foreach (ChargeElement e in p.ChargeElementList)
						{
							e.IsObsolete = true;
						}
			}
			else
			{
				// When the count stays equal or grows, for example from 3 to 5, charge elements
				// fetched with the old count are revived, and a new element is added after the
				// highest position found when the new count exceeds it.
				chargeList = ChargeList.GetChargeList(this.ReadProperty(ActiveIDProperty), this.ReadProperty(OldNumberOfElementsProperty), true);
				foreach (Charge c in chargeList)
					foreach (ChargePercent p in c.ChargePercentList)
					{
						// The highest position starts at the old count and grows to any higher
						// position already present, so with old count 3, an element at position 4
						// and new count 5, one element is added after position 4.
						int max = ReadProperty(OldNumberOfElementsProperty);
						foreach (ChargeElement e in p.ChargeElementList)
						{
							e.IsObsolete = false;
							if (e.Position > max)
								max = e.Position;
						}
						if (ReadProperty(NumberOfElementsProperty) > max)
							p.AddChargeElement(true, max);

					}
			}
			chargeList.Save();
		}

		#endregion

		#region Methods
		public static int GetActiveID(int accountActivityID, string organization)
		{
			return DataPortal.Execute(new GetActiveIDCommand(accountActivityID, organization)).ActiveID;
		}
		#endregion

		#region Command Objects

		#region --GetActiveIDCommand--
		[Serializable()]
		private class GetActiveIDCommand : CommandBase<GetActiveIDCommand>
		{
			#region Attributes

			private readonly int _accountActivityID;
			private readonly string _organization = string.Empty;
			private int _activeID;
			public int ActiveID { get { return _activeID; } }
			#endregion
			public GetActiveIDCommand(int accountActivityID, string organization)
			{
				_accountActivityID = accountActivityID;
				_organization = organization;
			}
			protected override void DataPortal_Execute()
			{
				using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
				{
					using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.ActiveGet"))
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_AccountActivityID", _accountActivityID));
						cmd.Parameters.Add(ctx.CreateParameter("@p_Organization", _organization));
						using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
						{
							if (dr.Read())
							{
								_activeID = dr.GetInt32("ActiveID");
								return;
							}
						}
					}
				}
				// No row for this activity and organization throws rather than returning an ID of
				// zero.
				throw new DataPortalException(StringResources.OrganizationActivatedBeforeCreateDepartmentOrAssetOverride, this);
			}
		}
		#endregion
		#endregion
	}
}
