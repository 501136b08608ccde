/*
 * Loads, validates and saves one repair group row as an editable CSLA root object. The static
 * factories and Save hand off to the data portal, which calls the DataPortal_ methods; these run
 * stored procedures through the connection manager. Fetch copies a row into the fields, keeps the
 * loaded Group and GroupDesc as originals, and stores a checksum of the loaded fields. Insert and
 * update first reject a duplicate Group or GroupDesc. Update and delete first compare the stored
 * checksum with the row as it is now, to detect edits made elsewhere. Insert and update end by
 * fetching the row again, so the originals and checksum match what was stored.
 */
namespace FASTER.Application.TableLookup
{
    using System;
    using System.Data;
    using System.Security;
    using Csla;
    using Csla.Rules;
    using Csla.Rules.CommonRules;
    using FASTER.Application.Common;

    /// <summary>
    /// TLRepairGroup (editable root business object).
    /// </summary>
    [Serializable]
    public class TLRepairGroup : BusinessBase<TLRepairGroup>
    {
        #region Business Properties and Methods

        /// <summary>
        /// Key read back from the database. It has no setter, so it changes only through
        /// LoadProperty in Fetch and after an insert. A new object holds 0 until then.
        /// </summary>
        private static readonly PropertyInfo<int> RepairGroupIDProperty = RegisterProperty<int>(typeof(TLRepairGroup), new PropertyInfo<int>("RepairGroupID", "ID"));
        /// <summary>
        /// Gets the Repair Group ID.
        /// </summary>
        public int RepairGroupID
        {
            get
            {
                return this.GetProperty(TLRepairGroup.RepairGroupIDProperty);
            }
        }

        /// <summary>
        /// Code of the group, limited by the rules below to 3 characters and compared with
        /// OriginalGroup before an update.
        /// </summary>
        public static readonly PropertyInfo<string> GroupProperty = RegisterProperty<string>(typeof(TLRepairGroup), new PropertyInfo<string>("Group", "Group"));
        /// <summary>
        /// Gets or sets the Group.
        /// </summary>
        public string Group
        {
            get
            {
                return this.GetProperty(TLRepairGroup.GroupProperty);
            }
            set
            {
                this.SetProperty(TLRepairGroup.GroupProperty, value);
            }
        }

        /// <summary>
        /// Description of the group. It is required, at most 40 characters, and checked for
        /// duplicates the same way as Group.
        /// </summary>
        public static readonly PropertyInfo<string> GroupDescProperty = RegisterProperty<string>(typeof(TLRepairGroup), new PropertyInfo<string>("GroupDesc", "Group Description"));
        /// <summary>
        /// Gets or sets the Group Description.
        /// </summary>
        public string GroupDesc
        {
            get
            {
                return this.GetProperty(TLRepairGroup.GroupDescProperty);
            }
            set
            {
                this.SetProperty(TLRepairGroup.GroupDescProperty, value);
            }
        }

        public static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLRepairGroup), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Gets or sets the Is Obsolete.
        /// </summary>
        public bool IsObsolete
        {
            get
            {
                return this.GetProperty(TLRepairGroup.IsObsoleteProperty);
            }
            set
            {
                this.SetProperty(TLRepairGroup.IsObsoleteProperty, value);
            }
        }
        
        public static readonly PropertyInfo<bool> IsBillableProperty = RegisterProperty<bool>(typeof(TLRepairGroup), new PropertyInfo<bool>("IsBillable", "Is Billable"));
        /// <summary>
        /// Gets or sets the Is Billable.
        /// </summary>
        public bool IsBillable
        {
            get
            {
                return this.GetProperty(TLRepairGroup.IsBillableProperty);
            }
            set
            {
                this.SetProperty(TLRepairGroup.IsBillableProperty, value);
            }
        }

        /// <summary>
        /// Category key that is saved. The Category name below is only read from the row and is
        /// never sent back.
        /// </summary>
        public static readonly PropertyInfo<int> RepairCategoryIDProperty = RegisterProperty<int>(typeof(TLRepairGroup), new PropertyInfo<int>("RepairCategoryID", "Category ID"));
        /// <summary>
        /// Gets or sets the Repair Category ID.
        /// </summary>
        public int RepairCategoryID
        {
            get
            {
                return this.GetProperty(TLRepairGroup.RepairCategoryIDProperty);
            }
            set
            {
                this.SetProperty(TLRepairGroup.RepairCategoryIDProperty, value);
            }
        }

        /// <summary>
        /// Registered from the property expression, so its name comes from IsDefault itself. It is
        /// read from the row and sent on insert and update like the other flags.
        /// </summary>
        public static readonly PropertyInfo<bool> IsDefaultProperty = RegisterProperty<bool>(c => c.IsDefault);
        public bool IsDefault
        {
            get { return GetProperty(IsDefaultProperty); }
            set { SetProperty(IsDefaultProperty, value); }
        }

        /// <summary>
        /// Gets the checksum.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLRepairGroup), new PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        /// Checksum of the field values, taken at the end of each fetch. CheckConcurrency compares
        /// it with a fresh checksum of the stored row, so it must not be reloaded between the fetch
        /// and the save.
        /// </summary>
        public uint Crc32
        {
            get
            {
                return this.GetProperty(TLRepairGroup.Crc32Property);
            }
        }


        #endregion Business Properties and Methods

        #region Read Only Properties

        /// <summary>
        /// Gets the original Group.
        /// </summary>
        public static readonly PropertyInfo<string> OriginalGroupProperty = RegisterProperty<string>(typeof(TLRepairGroup), new PropertyInfo<string>("OriginalGroup", "Original Group"));
        /// <summary>
        /// Group as last read from the database. CheckUpdate compares it with the current Group to
        /// decide which duplicate lookups to run.
        /// </summary>
        public string OriginalGroup
        {
            get
            {
                return this.GetProperty(OriginalGroupProperty);
            }
        }

        /// <summary>
        /// Gets the original Group Desc.
        /// </summary>
        public static readonly PropertyInfo<string> OriginalGroupDescProperty = RegisterProperty<string>(typeof(TLRepairGroup), new PropertyInfo<string>("OriginalGroupDesc", "Original Group Description"));
        /// <summary>
        /// GroupDesc as last read from the database, the second value CheckUpdate compares against.
        /// </summary>
        public string OriginalGroupDesc
        {
            get
            {
                return this.GetProperty(OriginalGroupDescProperty);
            }
        }

        /// <summary>
        /// Display name of the category, filled only from the row. SetValues does not send it, so
        /// any change here never reaches the database.
        /// </summary>
        public static readonly PropertyInfo<string> CategoryProperty = RegisterProperty<string>(typeof(TLRepairGroup), new PropertyInfo<string>("Category", "Category"));
        public string Category
        {
            get
            {
                return this.GetProperty(CategoryProperty);
            }
        }


        #endregion Read Only Properties

        #region Validation Rules

        /// <summary>
        /// Adds the business rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            #region GroupProperty
            // Group
            BusinessRules.AddRule(new Required(GroupProperty));
            // Group is required and may hold at most 3 characters. For example, "ABCD" breaks the
            // rule and leaves the object invalid until it is shortened.
            BusinessRules.AddRule(new MaxLength(GroupProperty, 3));
            #endregion GroupProperty

            #region GroupDescProperty
            // GroupDesc
            BusinessRules.AddRule(new Required(GroupDescProperty));
            // GroupDesc is required and may hold at most 40 characters, so a 41-character
            // description makes the object invalid.
            BusinessRules.AddRule(new MaxLength(GroupDescProperty, 40));
            #endregion GroupDescProperty
        }

        #endregion Validation Rules

        #region Factory Methods

        /// <summary>
        /// Determines whether this instance can add object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can add object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            // As shown, all four permission checks return true, so the SecurityException guards in
            // the factory methods and Save never throw. Returning false from one of them is what
            // turns its guard on.
            return true;
        }

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can get object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can delete object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can delete object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can edit object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can edit object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="TLRepairGroup"/> class.
        /// </summary>
        /// <returns>A reference to the created <see cref="TLRepairGroup"/>.</returns>
        public static TLRepairGroup NewTLRepairGroup()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLRepairGroup"));

            // The data portal builds the object through the private constructor. The result is
            // new, so its first Save goes to DataPortal_Insert.
            return DataPortal.Create<TLRepairGroup>();
        }

        /// <summary>
        /// Gets the specified TL Repair Group.
        /// </summary>
        public static TLRepairGroup Get(int repairGroupID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairGroup"));

            // The ID becomes the criteria of DataPortal_Fetch, which throws if no row matches.
            return DataPortal.Fetch<TLRepairGroup>(repairGroupID);
        }

        /// <summary>
        /// Factory method. Saves the specified TL Repair Group to the database.
        /// </summary>
        public TLRepairGroup Save()
        {
            // The guards run in the order delete, add, edit, and the edit check applies to every
            // save, including deletes and inserts.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLRepairGroup"));

            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLRepairGroup"));

            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLRepairGroup"));

            // The base Save picks DataPortal_Insert, DataPortal_Update or DataPortal_DeleteSelf
            // from IsNew and IsDeleted. It returns the object that comes back from the data
            // portal, which callers should use in place of this one.
            return base.Save();
        }

        /// <summary>
        /// Private, so instances come only from the data portal or from the reader constructor
        /// below.
        /// </summary>
        private TLRepairGroup()
        { }

        #endregion Factory Methods

		#region Data Access Portal

		// called when retrieving an existing object
		private void DataPortal_Fetch(int criteria)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure,
				"faster.TLRepairGroupGet"))
			{
				// parameters
				cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupID", criteria));

				// Execute and manually handle the results
				using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
				{
					// Only the first row returned for the ID is loaded. An empty result raises a
					// DataPortalException instead of leaving a blank object.
					if (rdr.Read())
					{
						// load data
						this.Fetch(rdr);
					}
					else
					{
						throw new DataPortalException(ExceptionResources.TLRepairGroupGet, this);
					}
				}
			}
		}

		/// <summary>
		/// Copies one reader row into the fields with LoadProperty, which does not run rules or
		/// mark the object changed. Order matters here: Group and GroupDesc must be loaded before
		/// they are copied into the originals, and the checksum is taken last so that it covers the
		/// values loaded above it.
		/// </summary>
		private void Fetch(NullableDataReader rdr)
		{
			this.LoadProperty(RepairGroupIDProperty, rdr.GetInt32("RepairGroupID"));
			this.LoadProperty(GroupProperty, rdr.GetString("Group"));
			this.LoadProperty(GroupDescProperty, rdr.GetString("GroupDesc"));
			this.LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
			this.LoadProperty(RepairCategoryIDProperty, rdr.GetInt32("RepairCategoryID"));
			this.LoadProperty(IsDefaultProperty, rdr.GetBoolean("IsDefault"));
			this.LoadProperty(IsBillableProperty, rdr.GetBoolean("IsBillable"));
			this.LoadProperty(OriginalGroupProperty, this.Group);
			this.LoadProperty(OriginalGroupDescProperty, this.GroupDesc);
			this.LoadProperty(CategoryProperty, rdr.GetString("Category"));
			this.LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
		}

		/// <summary>
		/// The data portal wraps the call in a TransactionScope, so the duplicate check, the insert
		/// and the reload commit or roll back together.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				// Check for duplicate first
				this.CheckInsert(this.Group, this.GroupDesc);
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure,
					"faster.TLRepairGroupInsert"))
				{
					// parameters
					SetValues(ctx, cmd);
					// The procedure returns the new key through this output parameter. The key is
					// then loaded, and the row is fetched again by that key to refresh the
					// originals and checksum.
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_RepairGroupID", DbType.Int32));

					// execute and fetch returned values
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLRepairGroupNew, this);
					// load object ID
					this.LoadProperty(RepairGroupIDProperty, (int)cmd.Parameters["@p_RepairGroupID"].Value);

					// reload stored values and crc32
					this.DataPortal_Fetch(this.ReadProperty(RepairGroupIDProperty));
				}
			}
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
			// The concurrency check runs before the duplicate check. A row that was changed or
			// removed elsewhere is therefore reported as such before any duplicate lookup runs.
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				// check and handle concurrency
				this.CheckConcurrency(this.ReadProperty(TLRepairGroup.RepairGroupIDProperty));
				// Check for duplicate first
				this.CheckUpdate(this.Group, this.GroupDesc);
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure,
					"faster.TLRepairGroupUpdate"))
				{
					// parameters
					SetValues(ctx, cmd);
					// Here the key is sent as an input, whereas insert gets it back as an output.
					// After the update the object is fetched again, so the originals and checksum
					// follow the saved row.
					cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupID", this.ReadProperty(TLRepairGroup.RepairGroupIDProperty)));

					// execute and fetch returned values
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLRepairGroupUpdate, this);

					// reload stored values and crc32
					this.DataPortal_Fetch(this.ReadProperty(TLRepairGroup.RepairGroupIDProperty));
				}

			}
		}

		/// <summary>
		/// Adds the six editable columns used by both insert and update. The ID, Category,
		/// originals and checksum are not sent.
		/// </summary>
		private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			cmd.Parameters.Add(ctx.CreateParameter("@p_Group", this.ReadProperty(GroupProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_GroupDesc", this.ReadProperty(GroupDescProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", this.ReadProperty(IsObsoleteProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsDefault", this.ReadProperty(IsDefaultProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillable", this.ReadProperty(IsBillableProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_RepairCategoryID", this.ReadProperty(RepairCategoryIDProperty)));
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
			// Deletes by this object's own key, so the concurrency check inside compares against
			// this instance's checksum.
			this.DataPortal_Delete(this.ReadProperty(TLRepairGroup.RepairGroupIDProperty));
		}

		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(int criteria)
		{
			// A delete also fails when the row is missing or its checksum differs from the loaded
			// one, so a row changed since this object was fetched is not removed.
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				// check and handle concurrency
				this.CheckConcurrency(criteria);
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure,
					"faster.TLRepairGroupDelete"))
				{
					// parameters
					cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupID", criteria));
					// delete
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLRepairGroupDelete, this);
				}
			}
		}

		/// <summary>
		/// Checks the insert constraint.
		/// </summary>
		/// <param name="group">The group.</param>
		/// <param name="groupDesc">The group description.</param>
		private void CheckInsert(string group, string groupDesc)
		{
			// Counts a clash when either the code or the description already matches a stored row.
			// Any non-null scalar from the Get procedure is read as a match.
			bool resutl = false;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure,
				"faster.TLRepairGroupGet"))
			{
				cmd.Parameters.Add(ctx.CreateParameter("@p_Group", group));
				cmd.Parameters.Add(ctx.CreateParameter("@p_IsExactMatch", true));
				// The first lookup sends only the group, with exact matching turned on. A null
				// result means no clash.
				resutl = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
				if (resutl.Equals(false))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_GroupDesc", groupDesc));
					// The same command is reused for the second lookup: the description is added
					// and the group parameter is set to null before executing again.
					cmd.Parameters["@p_Group"].Value = null;
					resutl = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
				}
			}

			if (resutl)
			{
				// A clash in either lookup stops the save before any write.
				throw new DataPortalException(StringResources.EntityExist, this);
			}
		}

		/// <summary>
		/// Checks the update constraint.
		/// </summary>
		/// <param name="group">The group.</param>
		/// <param name="groupDesc">The group description.</param>
		private void CheckUpdate(string group, string groupDesc)
		{
			bool resutl = false;
			// Compares the original and current values of both fields. With no change, the lookups
			// are skipped, so an unchanged record is not flagged against its own row.
			ChangeState change = Function.GetChangeState(this.ReadProperty(TLRepairGroup.OriginalGroupProperty), group, this.ReadProperty(TLRepairGroup.OriginalGroupDescProperty), groupDesc);
			if (change.Equals(ChangeState.NoChange))
			{
				return;
			}

			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure,
				"faster.TLRepairGroupGet"))
			{
				cmd.Parameters.Add(ctx.CreateParameter("@p_IsExactMatch", true));
				// ParamOneOnly looks up only the group and ParamTwoOnly only the description. Any
				// other state runs both lookups in the same order as CheckInsert.
				if (change.Equals(ChangeState.ParamOneOnly))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_Group", group));
					resutl = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
				}
				else if (change.Equals(ChangeState.ParamTwoOnly))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_GroupDesc", groupDesc));
					resutl = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
				}
				else
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_Group", group));
					resutl = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
					if (resutl.Equals(false))
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_GroupDesc", groupDesc));
						cmd.Parameters["@p_Group"].Value = null;
						resutl = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
					}
				}
			}

			if (resutl)
			{
				throw new DataPortalException(StringResources.EntityExist, this);
			}
		}

		/// <summary>
		/// Checks the concurrency.
		/// </summary>
		/// <param name="repairGroupID">The repair group ID.</param>
		private void CheckConcurrency(int repairGroupID)
		{
			// Reads the row as stored now through the reader constructor, which computes a fresh
			// checksum, and compares that checksum with the one this object kept from its last
			// fetch.
			TLRepairGroup current = null;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure,
				"faster.TLRepairGroupGet"))
			{
				// parameters
				cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupID", repairGroupID));
				using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
				{
					if (rdr.Read())
					{
						current = new TLRepairGroup(rdr);
					}
				}
			}

			if (object.Equals(current, null))
			{
				// A missing row is reported as not existing instead of as a concurrency clash.
				throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLRepairGroup"), this);
			}

			// A different checksum, as after an edit of GroupDesc made elsewhere since this object
			// was loaded, raises a concurrency exception and stops the write.
			if (this.ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
			{
				throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLRepairGroup"), this);
			}
		}

		#endregion Data Access Portal

		#region Exists

		/// <summary>
		/// Builds an already stored instance straight from a reader row. MarkOld runs first so the
		/// object is not treated as new, and Fetch then fills it, checksum included.
		/// </summary>
		internal TLRepairGroup(NullableDataReader rdr)
		{
			MarkOld();
			Fetch(rdr);
		}

		#endregion Exists

        /// <summary>
        /// Identity reported to the framework. An object that has not yet been inserted reports 0.
        /// </summary>
        protected override object GetIdValue()
        {
            return RepairGroupID;
        }

	}
}
