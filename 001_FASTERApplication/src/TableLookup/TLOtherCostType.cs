using System;
using System.Linq;
using System.Security;
using Csla;
using System.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// Represents TLOtherCostType business object.
	/// </summary>
	[Serializable()]
	public class TLOtherCostType : BusinessBase<TLOtherCostType>
	{
		#region Business Methods
		/// <summary>
		/// Maintains metadata about <see cref="OtherCostTypeID">OtherCostTypeID</see> property.
		/// </summary>
		public static readonly PropertyInfo<int> OtherCostTypeIDProperty = RegisterProperty<int>(c => c.OtherCostTypeID);
		/// <summary>
		/// Gets the Other Cost Type ID for this TLOtherCostType.
		/// </summary>
		/// <value>The Other Cost Type ID.</value>
		public int OtherCostTypeID
		{
			get { return GetProperty(OtherCostTypeIDProperty); }
            private set { SetProperty(OtherCostTypeIDProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="OtherCost">OtherCost</see> property.
		/// </summary>
		public static readonly PropertyInfo<string> OtherCostProperty = RegisterProperty<string>(c => c.OtherCost);
		/// <summary>
		/// Gets or sets the Other Cost for this TLOtherCostType.
		/// </summary>
		/// <value>The Other Cost.</value>
		public string OtherCost
		{
			get { return GetProperty(OtherCostProperty); }
			set { SetProperty(OtherCostProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="OtherCostCategoryID">OtherCostCategoryID</see> property.
		/// </summary>
		public static readonly PropertyInfo<int> OtherCostCategoryIDProperty = RegisterProperty<int>(c => c.OtherCostCategoryID);
		/// <summary>
		/// Gets or sets the Other Cost Category ID for this TLOtherCostType.
		/// </summary>
		/// <value>The Other Cost Category ID.</value>
		public int OtherCostCategoryID
		{
			get { return GetProperty(OtherCostCategoryIDProperty); }
			set { SetProperty(OtherCostCategoryIDProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="CostAmount">CostAmount</see> property.
		/// </summary>
		public static readonly PropertyInfo<string> CostAmountProperty = RegisterProperty<string>(c => c.CostAmount);
		/// <summary>
		/// Gets or sets the Cost Amount for this TLOtherCostType.
		/// </summary>
		/// <value>The Cost Amount.</value>
		public string CostAmount
		{
			get { return GetProperty(CostAmountProperty); }
			set { SetProperty(CostAmountProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="IsChargeAutomatically">IsChargeAutomatically</see> property.
		/// </summary>
		public static readonly PropertyInfo<bool> IsChargeAutomaticallyProperty = RegisterProperty<bool>(c => c.IsChargeAutomatically);
		/// <summary>
		/// Gets or sets the Charge Automatically flag for this TLOtherCostType.
		/// </summary>
		/// <value><c>true</c> if Charge Automatically; otherwise, <c>false</c>.</value>
		public bool IsChargeAutomatically
		{
			get { return GetProperty(IsChargeAutomaticallyProperty); }
			set { SetProperty(IsChargeAutomaticallyProperty, value); }
		}

        /// <summary>
        /// Maintains metadata about <see cref="IsObsolete">IsObsolete</see> property.
        /// </summary>
        public static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
        /// <summary>
        /// Gets or sets the Obsolete flag for this TLOtherCostType.
        /// </summary>
        /// <value><c>true</c> if Obsolete; otherwise, <c>false</c>.</value>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

		/// <summary>
		/// Maintains metadata about <see cref="Crc32">Crc32</see> property.
		/// </summary>
		[NotUndoable]
		public static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
		/// <summary>
		/// Gets the CRC-32 value for the <see cref="FieldManager" /> for this TLOtherCostType.
		/// </summary>
		/// <value>The Field Manager CRC-32 value.</value>
		public uint Crc32
		{
			get { return GetProperty(Crc32Property); }
		    private set { SetProperty(Crc32Property, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="OriginalOtherCost">OriginalOtherCost</see> property.
		/// </summary>
		public static readonly PropertyInfo<string> OriginalOtherCostProperty = RegisterProperty<string>(c => c.OriginalOtherCost);
		/// <summary>
		/// Gets the Original Other Cost for this TLOtherCostType.
		/// </summary>
		/// <value>The Original Other Cost.</value>
		public string OriginalOtherCost
		{
			get { return GetProperty(OriginalOtherCostProperty); }
            private set { SetProperty(OriginalOtherCostProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="OriginalOtherCostCategoryID">OriginalOtherCostCategoryID</see> property.
		/// </summary>
		public static readonly PropertyInfo<int> OriginalOtherCostCategoryIDProperty = RegisterProperty<int>(c => c.OriginalOtherCostCategoryID);
		/// <summary>
		/// Gets the Original Other Cost Category ID for this TLOtherCostType.
		/// </summary>
		/// <value>The Original Other Cost Category ID.</value>
		public int OriginalOtherCostCategoryID
		{
			get { return GetProperty(OriginalOtherCostCategoryIDProperty); }
            private set { SetProperty(OriginalOtherCostCategoryIDProperty, value); }
		}

		/// <summary>
		/// Returns the primary key of the business object.
		/// </summary>
		/// <returns>The primary key.</returns>
		protected override object GetIdValue()
		{
			return OtherCostTypeID;
		}

        /// <summary>
        /// Maintains metadata about <see cref="CostType">CostType</see> property.
        /// </summary>
        public static readonly PropertyInfo<short> CostTypeProperty = RegisterProperty<short>(c => c.CostType);
        /// <summary>
        /// Gets or sets the Cost Type for this TLOtherCostType.
        /// </summary>
        /// <value>The Cost Type.</value>
        public short CostType
        {
            get { return GetProperty(CostTypeProperty); }
            set { SetProperty(CostTypeProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="MinCharge">MinCharge</see> property.
        /// </summary>
        public static readonly PropertyInfo<decimal?> MinChargeProperty = RegisterProperty<decimal?>(c => c.MinCharge);
        /// <summary>
        /// Gets or sets the MinCharge for this TLOtherCostType.
        /// </summary>
        /// <value>The MinCharge.</value>
        public decimal? MinCharge
        {
            get { return GetProperty(MinChargeProperty); }
            set { SetProperty(MinChargeProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="MaxCharge">MaxCharge</see> property.
        /// </summary>
        public static readonly PropertyInfo<decimal?> MaxChargeProperty = RegisterProperty<decimal?>(c => c.MaxCharge);
        /// <summary>
        /// Gets or sets the MaxCharge for this TLOtherCostType.
        /// </summary>
        /// <value>The MaxCharge.</value>
        public decimal? MaxCharge
        {
            get { return GetProperty(MaxChargeProperty); }
            set { SetProperty(MaxChargeProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="IsIncludePart">IsIncludePart</see> property.
        /// </summary>
        public static readonly PropertyInfo<bool> IsIncludePartProperty = RegisterProperty<bool>(c => c.IsIncludePart);
        /// <summary>
        /// Gets or sets the IncludePart flag for this TLOtherCostType.
        /// </summary>
        /// <value><c>true</c> if IncludePart; otherwise, <c>false</c>.</value>
        public bool IsIncludePart
        {
            get { return GetProperty(IsIncludePartProperty); }
            set { SetProperty(IsIncludePartProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="IsIncludeLabor">IsIncludeLabor</see> property.
        /// </summary>
        public static readonly PropertyInfo<bool> IsIncludeLaborProperty = RegisterProperty<bool>(c => c.IsIncludeLabor);
        /// <summary>
        /// Gets or sets the IsIncludeLabor flag for this TLOtherCostType.
        /// </summary>
        /// <value><c>true</c> if IsIncludeLabor; otherwise, <c>false</c>.</value>
        public bool IsIncludeLabor
        {
            get { return GetProperty(IsIncludeLaborProperty); }
            set { SetProperty(IsIncludeLaborProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="IsIncludeSublet">IsIncludeSublet</see> property.
        /// </summary>
        public static readonly PropertyInfo<bool> IsIncludeSubletProperty = RegisterProperty<bool>(c => c.IsIncludeSublet);
        /// <summary>
        /// Gets or sets the IsIncludeSublet flag for this TLOtherCostType.
        /// </summary>
        /// <value><c>true</c> if IsIncludeSublet; otherwise, <c>false</c>.</value>
        public bool IsIncludeSublet
        {
            get { return GetProperty(IsIncludeSubletProperty); }
            set { SetProperty(IsIncludeSubletProperty, value); }
        }

        #endregion

        #region Factory Methods
        /// <summary>
        /// Factory method. Creates a new <see cref="TLOtherCostType" /> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="TLOtherCostType"/> object.</returns>
        public static TLOtherCostType NewTLOtherCostType()
		{
			// The permission check runs before the data portal call, so a refused user gets a
			// SecurityException and no object is created.
			if (!CanAddObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLOtherCostType"));

			// DataPortal_Create is marked RunLocal, so creation runs on the client without a
			// database round trip.
			return DataPortal.Create<TLOtherCostType>();
		}

		/// <summary>
		/// Factory method. Loads a <see cref="TLOtherCostType" /> object, based on given parameters.
		/// </summary>
		/// <param name="otherCostTypeID">The OtherCostTypeID parameter of the TLOtherCostType to fetch.</param>
		/// <returns>A reference to the fetched <see cref="TLOtherCostType"/> object.</returns>
		public static TLOtherCostType Get(int otherCostTypeID)
		{
			// The permission check runs before any database access, so a refused user never
			// reaches the fetch.
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLOtherCostType"));

			return DataPortal.Fetch<TLOtherCostType>(otherCostTypeID);
		}

	    private TLOtherCostType()
	    {
	    }

	    /// <summary>
	    /// This constructor is used for an object built straight from a reader row, such as the
	    /// fresh copy in CheckConcurrency. MarkOld comes first so the object counts as an existing
	    /// record and a later save becomes an update, not an insert.
	    /// </summary>
	    internal TLOtherCostType(NullableDataReader rdr)
	    {
            MarkOld();
            // Fetch also computes Crc32, which CheckConcurrency compares against the copy being
            // saved.
            Fetch(rdr);
	    }

	    /// <summary>
		/// Factory method. Deletes a <see cref="TLOtherCostType" /> object, based on given parameters.
		/// </summary>
		/// <param name="otherCostTypeID">The OtherCostTypeID of the TLOtherCostType to delete.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
		public static void Delete(int otherCostTypeID)
		{
			if (!CanDeleteObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLOtherCostType"));

			// Passing a SingleCriteria object here routes to the data portal's delete by criteria,
			// not to DataPortal_DeleteSelf.
			DataPortal.Delete<TLOtherCostType>(new SingleCriteria<TLOtherCostType, int>(otherCostTypeID));
		}
		#endregion

		#region Authorization Rules

		/// <summary>
		/// Determines whether the current user can create a new TLOtherCostType object.
		/// </summary>
		/// <returns><c>true</c> if the current user can create a new TLOtherCostType object; otherwise, <c>false</c>.</returns>
		public static bool CanAddObject()
		{
			return true;
		}

		/// <summary>
		/// Determines whether this instance can get the object.
		/// </summary>
		/// <returns><c>true</c> if this instance can get the object; otherwise, <c>false</c>.</returns>
		public static bool CanGetObject()
		{
			return true;
		}

		/// <summary>
		/// Determines whether this instance can delete the object.
		/// </summary>
		/// <returns><c>true</c> if this instance can delete the object; otherwise, <c>false</c>.</returns>
		public static bool CanDeleteObject()
		{
			return true;
		}

        /// <summary>
        /// Determines whether this instance can edit the object.
        /// </summary>
        /// <returns><c>true</c> if this instance can edit the object; otherwise, <c>false</c>.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

		#region Save Override

		/// <summary>
		/// Saves a TLOtherCostType to the database.
		/// </summary>
		/// <returns>
		/// A TLOtherCostType.
		/// </returns>
		public new TLOtherCostType Save()
		{
			// Each save is checked against the permission for its own kind of change. Delete and
			// add have their own checks.
			if (IsDeleted && !CanDeleteObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLOtherCostType"));

			if (IsNew && !CanAddObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLOtherCostType"));

			// The edit permission is required for every save, including a new or deleted object,
			// so a user allowed to add but not edit cannot save anything.
			if (!CanEditObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLOtherCostType"));

			return base.Save();
		}

		#endregion

		#region Data Access

		/// <summary>
		/// Called when a new TLOtherCostType object is being created.
		/// </summary>
		[RunLocal]
		protected override void DataPortal_Create()
		{
			// Rules are checked at once so a blank new object shows its broken rules before any
			// user input.
			CheckObjectRules();
		}

		/// <summary>
		/// Called when a TLOtherCostType object is being loaded from the database.
		/// </summary>
		/// <param name="criteria">The TLOtherCostType Id.</param>
		private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLOtherCostTypeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OtherCostTypeID", criteria));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // An id with no matching row throws instead of returning an empty object.
                        if (rdr.Read())
                        {
                            this.Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLOtherCostTypeGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a TLOtherCostType object from the database.
        /// </summary>
        /// <param name="rdr">The <see cref="NullableDataReader"/>.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // BypassPropertyChecks lets Fetch set properties with private setters without running
            // rules or authorization on each field.
            using (BypassPropertyChecks)
            {
                this.OtherCostTypeID = rdr.GetInt32("OtherCostTypeID");
                this.OtherCost = rdr.GetString("OtherCost");
                this.OtherCostCategoryID = rdr.GetInt32("OtherCostCategoryID");
                this.CostAmount = rdr.GetString("CostAmount");
                this.IsChargeAutomatically = rdr.GetBoolean("IsChargeAutomatically");
                this.IsObsolete = rdr.GetBoolean("IsObsolete");
                // These copies record the loaded name and category. CheckUpdate compares against
                // the name to decide whether the duplicate-name lookup is needed.
                this.OriginalOtherCost = this.OtherCost;
                this.OriginalOtherCostCategoryID = this.OtherCostCategoryID;

                this.CostType = rdr.GetInt16("CostType");
                this.MinCharge = rdr.GetNullableDecimal("MinCharge");
                this.MaxCharge = rdr.GetNullableDecimal("MaxCharge");
                this.IsIncludePart = rdr.GetBoolean("IsIncludePart");
                this.IsIncludeLabor = rdr.GetBoolean("IsIncludeLabor");
                this.IsIncludeSublet = rdr.GetBoolean("IsIncludeSublet");

                // The checksum must come last, after every field is loaded, so it covers the full
                // loaded state. CheckConcurrency compares it with a fresh load, so it reflects the
                // database row, not later local edits.
                this.Crc32 = Function.GetChecksum(FieldManager);
            }
        }

		/// <summary>
		/// Called when a new TLOtherCostType object is being saved.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
		    // The TransactionScope attribute places the duplicate check and the insert in one
		    // transaction.
		    using (ZennotiaConnectionManager ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
		    {
                // The duplicate-name check runs before the insert command is built. On a clash it
                // throws, and nothing is written.
                this.CheckInsert(ReadProperty(OtherCostProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLOtherCostTypeInsert"))
                {
                    this.SetParameters(ctx, cmd);
                    // The new key comes back in this output parameter. It is read only after
                    // ExecuteNonQuery has run.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_OtherCostTypeID", DbType.Int32));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true,
                        ExceptionResources.TLOtherCostTypeNew, this);
                    LoadProperty(OtherCostTypeIDProperty, (int)cmd.Parameters["@p_OtherCostTypeID"].Value);
                    LoadProperty(OriginalOtherCostProperty, ReadProperty(OtherCostProperty));
                    LoadProperty(OriginalOtherCostCategoryIDProperty, ReadProperty(OtherCostCategoryIDProperty));
                    // The checksum is recomputed after the new id is loaded, so a later update's
                    // concurrency check compares against the saved state.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
		}

        /// <summary>
        /// Called when an existing TLOtherCostType object is being saved.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
            using (ZennotiaConnectionManager ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check comes first. If another user has changed or deleted the
                // row since it was loaded, the update stops before the name check or any write.
                CheckConcurrency(ReadProperty(OtherCostTypeIDProperty));
                // The name is checked only when it differs from the loaded name, so saving a
                // record under its own name does not clash with itself.
                CheckUpdate(ReadProperty(OtherCostProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLOtherCostTypeUpdate"))
                {
                    this.SetParameters(ctx, cmd);

                    // The key is added here and not in SetParameters, because insert uses the same
                    // parameter name as an output instead.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OtherCostTypeID", ReadProperty(OtherCostTypeIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true,
                        ExceptionResources.TLOtherCostTypeUpdate, this);
                    // The stored checksum is refreshed after a successful update, so the next save
                    // from this instance passes CheckConcurrency.
                    LoadProperty(OriginalOtherCostProperty, ReadProperty(OtherCostProperty));
                    LoadProperty(OriginalOtherCostCategoryIDProperty, ReadProperty(OtherCostCategoryIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
		}

        /// <summary>
        /// This method is shared by insert and update, so both stored procedures must take these
        /// same parameter names.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_OtherCost", OtherCost));
                cmd.Parameters.Add(ctx.CreateParameter("@p_OtherCostCategoryID", OtherCostCategoryID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_CostAmount", CostAmount));
                cmd.Parameters.Add(ctx.CreateParameter("@p_IsChargeAutomatically", IsChargeAutomatically));
                cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", IsObsolete));

                // MinCharge and MaxCharge are nullable, so a missing limit reaches the stored
                // procedure as null, not zero.
                cmd.Parameters.Add(ctx.CreateParameter("@p_MinCharge", MinCharge));
                cmd.Parameters.Add(ctx.CreateParameter("@p_MaxCharge", MaxCharge));
                cmd.Parameters.Add(ctx.CreateParameter("@p_CostType", CostType));
                cmd.Parameters.Add(ctx.CreateParameter("@p_IsIncludePart", IsIncludePart));
                cmd.Parameters.Add(ctx.CreateParameter("@p_IsIncludeLabor", IsIncludeLabor));
                cmd.Parameters.Add(ctx.CreateParameter("@p_IsIncludeSublet", IsIncludeSublet));
            }
        }

		/// <summary>
		/// Called when deleting a TLOtherCostType object.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_DeleteSelf()
		{
			// Deleting this object goes through the same concurrency and in-use checks as a delete
			// by id.
			DataPortal_Delete(ReadProperty(OtherCostTypeIDProperty));
		}

		/// <summary>
		/// Called when deleting a TLOtherCostType object.
		/// </summary>
		/// <param name="criteria">The Other Cost Type ID.</param>
		[Transactional(TransactionalTypes.TransactionScope)]
		private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check runs before anything else. A row changed or removed by
                // another user since it was loaded stops the delete with an exception.
                this.CheckConcurrency(criteria);

                // Any row elsewhere that still refers to this id blocks the delete, and the
                // database is left untouched.
                if (ForeignKeyInfoList.GetForeignKeyCount("OtherCostTypeID", this.OtherCostTypeID) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }


                else
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLOtherCostTypeDelete"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_OtherCostTypeID", criteria));
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true,
                            ExceptionResources.TLOtherCostTypeDelete, this);
                    }
                }
            }
		}
		#endregion

		#region Check Rules

		/// <summary>
		/// Called when saving a TLOtherCostType object to check if name does not already exist in the database.
		/// </summary>
		/// <param name="otherCost">The Other Cost Type being saved.</param>
        private void CheckInsert(string otherCost)
		{
			// This check serves both insert and update.
			bool exist = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLOtherCostTypeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OtherCost", otherCost));
                    // ExecuteScalar returns null when the lookup by name returns no row. Any value
                    // at all means a record with that name already exists.
                    exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }
            if (exist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
		}

        /// <summary>
        /// Called when updating a TLOtherCostType object to check if name does not already exist in the database.
        /// </summary>
        /// <param name="otherCost">The Other Cost Type being updated.</param>
        private void CheckUpdate(string otherCost)
        {
            // A name changed only in letter case does not equal the original here, so it still
            // goes through the duplicate lookup.
            if (otherCost.Equals(ReadProperty(OriginalOtherCostProperty)).Equals(false))
            {
                this.CheckInsert(otherCost);
            }
        }

	    /// <summary>
	    /// This method reloads the row by id and compares its checksum with the one taken when this
	    /// instance was loaded or last saved. Any change to the stored row by another user makes
	    /// the two differ.
	    /// </summary>
	    private void CheckConcurrency(int otherCostTypeID)
	    {
            TLOtherCostType current = null;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLOtherCostTypeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OtherCostTypeID", otherCostTypeID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            // This uses the reader constructor, which marks the copy as old and
                            // computes its checksum the same way Fetch does for this instance.
                            current = new TLOtherCostType(rdr);
                        }
                    }
                }
            }

            // A missing row means another user deleted the record. This throws a separate error
            // from a changed row.
            if (object.Equals(current, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLOtherCostType"), this);
            }
            else
            {
                // Local edits do not affect the stored Crc32, so only changes made in the database
                // trip this comparison.
                if (ReadProperty(Crc32Property).Equals(current.Crc32)
                    .Equals(false))
                {
                    throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLOtherCostType"), this);
                }
            }
	    }
		#endregion
	}
}
