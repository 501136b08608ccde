/*
 * Editable business object for one account separator row (a one-character separator, its
 * description and an obsolete flag), loaded and saved through the CSLA data portal with stored
 * procedures. Get and NewTLAccountSeparator go through DataPortal to DataPortal_Fetch or
 * DataPortal_Create. Save runs permission checks and then base.Save, which routes to
 * DataPortal_Insert or DataPortal_Update. Each load, insert or update stores a checksum of the
 * field values and a copy of the description. Before an update, CheckConcurrency rereads the row
 * and compares checksums, and CheckUpdate uses the saved description to decide whether a duplicate
 * lookup is needed.
 */
using System;
using System.Security;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
	#region TLAccountSeparator



	/// <summary>
	/// TLAccountSeparator object.
	/// </summary>
	[Serializable]
	public class TLAccountSeparator : BusinessBase<TLAccountSeparator>
	{
		/// <summary>
		/// Registered CSLA property descriptors. The getters, Fetch and the data portal methods
		/// read and write values through these keys rather than through backing fields.
		/// </summary>
		private static readonly PropertyInfo<int> AccountSeparatorIDProperty = RegisterProperty<int>(typeof(TLAccountSeparator), new PropertyInfo<int>("AccountSeparatorID", "Account Separator ID"));
		private static readonly PropertyInfo<string> SeparatorProperty = RegisterProperty<string>(typeof(TLAccountSeparator), new PropertyInfo<string>("Separator", "Separator"));
		private static readonly PropertyInfo<string> SeparatorDescProperty = RegisterProperty<string>(typeof(TLAccountSeparator), new PropertyInfo<string>("SeparatorDesc", "Separator Description"));
		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLAccountSeparator), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Holds the checksum taken from the field manager after a load, insert or update.
        /// CheckConcurrency compares it with the checksum of a freshly read copy of the stored row.
        /// </summary>
        [NotUndoable()]
		private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLAccountSeparator), new PropertyInfo<uint>("Crc32", "Checksum"));
		/// <summary>
		/// Description as last loaded or saved, kept apart from SeparatorDesc so CheckUpdate can
		/// tell whether it changed. For example, loaded as 'Dash' and edited to 'Hyphen' triggers a
		/// duplicate lookup, while left as 'Dash' it skips the lookup.
		/// </summary>
		private static readonly PropertyInfo<string> OriginalSeparatorDescProperty = RegisterProperty<string>(typeof(TLAccountSeparator), new PropertyInfo<string>("OriginalSeparatorDesc", "Original Separator Description"));

        /// <summary>
        /// Gets the Account Separator ID value for this TLAccountSeparator.
        /// </summary>
		public int AccountSeparatorID
		{
			// No setter: the value comes only from Fetch or from the insert's output parameter.
			get { return GetProperty<int>(AccountSeparatorIDProperty); }
		}

        /// <summary>
        /// Gets or sets the Separator value for this TLAccountSeparator.
        /// </summary>
		public string Separator
		{
			get { return GetProperty<string>(SeparatorProperty); }
			set { SetProperty<string>(SeparatorProperty, value); }
		}

        /// <summary>
        /// Gets or sets the Separator Description value for this TLAccountSeparator.
        /// </summary>
		public string SeparatorDesc
		{
			get { return GetProperty<string>(SeparatorDescProperty); }
			set { SetProperty<string>(SeparatorDescProperty, value); }
		}

        /// <summary>
        /// Gets or sets the Is Obsolete value for this TLAccountSeparator.
        /// </summary>
		public bool IsObsolete
		{
			get { return GetProperty<bool>(IsObsoleteProperty); }
			set { SetProperty<bool>(IsObsoleteProperty, value); }
		}

        /// <summary>
        /// Gets the checksum value for this TLAccountSeparator.
        /// </summary>
		public uint Crc32
		{
			// No setter; the value is assigned inside this class after each load, insert or
			// update.
			get { return GetProperty<uint>(Crc32Property); }
		}

        /// <summary>
        /// Gets original Separator Description value for this TLAccountSeparator.
        /// </summary>
		public string OriginalSeparatorDesc
		{
			get { return GetProperty<string>(OriginalSeparatorDescProperty); }
		}

		private TLAccountSeparator()
		{ /* Required by MobileFormatter */ }

        /// <summary>
        /// Builds an already persisted instance from a reader positioned on a row. MarkOld flags it
        /// as not new, so a save would update rather than insert. CheckConcurrency uses this to get
        /// the current stored state.
        /// </summary>
        internal TLAccountSeparator(NullableDataReader dr)
        {
            MarkOld();
            Fetch(dr);
        }

        /// <summary>
        /// Gets the id value for this TLAccountSeparator.
        /// </summary>
        protected override object GetIdValue()
		{
			// ReadProperty skips the per-property authorization check that GetProperty performs.
			return ReadProperty<int>(AccountSeparatorIDProperty);
		}

        /// <summary>
        /// Adds the object business rules.
        /// </summary>
        protected override void AddBusinessRules()
		{
			base.AddBusinessRules();

			// Separator is required and limited to one character, so '-' passes while '--' breaks
			// the MaxLength rule. The description is required and capped at 60 characters.
			BusinessRules.AddRule(new Required(SeparatorProperty));
			BusinessRules.AddRule(new MaxLength(SeparatorProperty, 1));
			BusinessRules.AddRule(new Required(SeparatorDescProperty));
			BusinessRules.AddRule(new MaxLength(SeparatorDescProperty, 60));
		}


        /// <summary>
        /// Determines whether this user can add a new TLAccountSeparator object.
        /// </summary>
		public static bool CanAddObject()
		{
			// All three permission checks return true unconditionally, so as written the
			// SecurityException branches in the factory methods and Save are not taken.
			return true;
		}

        /// <summary>
        /// Determines whether this user can retrieve a TLAccountSeparator object.
        /// </summary>
		public static bool CanGetObject()
		{
			return true;
		}

        /// <summary>
        /// Determines whether this user can change a TLAccountSeparator object.
        /// </summary>
		public static bool CanEditObject()
		{
			return true;
		}



        /// <summary>
        /// Creates new TLAccountSeparator objects.
        /// </summary>
		public static TLAccountSeparator NewTLAccountSeparator()
		{
			if (!CanAddObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAccountSeparator"));

			// DataPortal.Create ends in DataPortal_Create, which runs locally and evaluates the
			// business rules.
			return DataPortal.Create<TLAccountSeparator>();
		}

        /// <summary>
        /// Returns existing TLAccountSeparator objects.
        /// </summary>
        public static TLAccountSeparator Get(int accountSeparatorID)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAccountSeparator"));

			// The id becomes the criteria for DataPortal_Fetch(int), which throws
			// DataPortalException when no row comes back.
			return DataPortal.Fetch<TLAccountSeparator>(accountSeparatorID);
		}

        /// <summary>
        /// Saves the TLAccountSeparator object.
        /// </summary>
		public new TLAccountSeparator Save()
		{
			// A new object must pass both the add check and the edit check; an existing one only
			// the edit check.
			if (IsNew && !CanAddObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAccountSeparator"));

			if (!CanEditObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLAccountSeparator"));

			// CSLA's Save picks DataPortal_Insert for new objects and DataPortal_Update for
			// existing ones, and returns the resulting instance, which callers should use in place
			// of this one.
			return base.Save();
		}

		#region DataPortal

        /// <summary>
        /// RunLocal keeps creation on the client because no database call is made. Checking rules
        /// here means a fresh object starts invalid until Separator and SeparatorDesc are filled.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The same Get procedure serves every lookup in these files; here it is keyed by
                // id, while other calls pass separator, description, obsolete flag or no
                // parameter.
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccountSeparatorGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AccountSeparatorID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLAccountSeparatorGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// LoadProperty sets values without marking the object dirty or running rules. The
        /// description is stored twice, as the editable value and as the original, and the checksum
        /// is taken last, after the other fields are set.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty<int>(AccountSeparatorIDProperty, dr.GetInt32("AccountSeparatorID"));
            LoadProperty<string>(SeparatorProperty, dr.GetString("Separator"));
            LoadProperty<string>(SeparatorDescProperty, dr.GetString("SeparatorDesc"));
            LoadProperty<bool>(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty<string>(OriginalSeparatorDescProperty, dr.GetString("SeparatorDesc"));
            LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// The TransactionScope covers the duplicate check, the insert and the connection managers
        /// opened inside it as one transaction.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Runs before the insert command, so a duplicate aborts with EntityExist and
                // nothing is written.
                CheckInsert(ReadProperty<string>(SeparatorProperty), ReadProperty<string>(SeparatorDescProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccountSeparatorInsert"))
                {
                    // Output parameter that receives the new key; it is read after execution and
                    // loaded into AccountSeparatorID.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_AccountSeparatorID", System.Data.DbType.Int32));
                    
                    SetParameters(ctx, cmd);

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLAccountSeparatorNew, this);

                    LoadProperty<int>(AccountSeparatorIDProperty, (int)cmd.Parameters["@p_AccountSeparatorID"].Value);
                    // Resetting the original description and the checksum to the saved values lets
                    // a later update from this same instance pass the change test and the
                    // concurrency check.
                    LoadProperty<string>(OriginalSeparatorDescProperty, ReadProperty<string>(SeparatorDescProperty));
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The concurrency check runs first and rejects the save if the stored row is gone
                // or its checksum differs from the one held here, before the duplicate check and
                // the update run.
                CheckConcurrency(ReadProperty<int>(AccountSeparatorIDProperty));
                CheckUpdate(ReadProperty<string>(SeparatorDescProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccountSeparatorUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AccountSeparatorID", ReadProperty<int>(AccountSeparatorIDProperty)));
                    
                    SetParameters(ctx, cmd);

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLAccountSeparatorUpdate, this);
                    // Same refresh as after an insert, so a second save from this instance
                    // compares against the values just written.
                    LoadProperty<string>(OriginalSeparatorDescProperty, ReadProperty<string>(SeparatorDescProperty));

                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Shared by insert and update. The caller adds the id parameter first, as output for
        /// insert and as input for update.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_Separator", ReadProperty<string>(SeparatorProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SeparatorDesc", ReadProperty<string>(SeparatorDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty<bool>(IsObsoleteProperty)));
        }

        /// <summary>
        /// Two lookups through the Get procedure. The first is by separator alone; if it returns
        /// nothing, the description parameter is added and the separator value set to null for a
        /// second lookup. A non-null scalar from either lookup means the entity exists, and the
        /// insert is refused with EntityExist.
        /// </summary>
        private void CheckInsert(string separator, string separatorDesc)
        {
            bool entityExist = false;
        
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccountSeparatorGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Separator", separator));
                    entityExist = (!object.Equals(cmd.ExecuteScalar(), null));

                    if (!entityExist)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SeparatorDesc", separatorDesc));
                        cmd.Parameters["@p_Separator"].Value = null;
                        entityExist = (!object.Equals(cmd.ExecuteScalar(), null));
                    }
                }
            }

            if (entityExist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

         /// <summary>
         /// Rereads the stored row by id and builds a separate instance from it, whose Fetch
         /// computes its own checksum. A missing row throws EntityNotExist, and a checksum that
         /// differs from this object's throws ConcurrencyException.
         /// </summary>
         private void CheckConcurrency(int accountSeparatorID)
        {
            TLAccountSeparator current = null;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccountSeparatorGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AccountSeparatorID", accountSeparatorID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
							current = new TLAccountSeparator(dr);
						}
					}
				}
			}

			if (object.Equals(current, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLAccountSeparator"), this);
            }
            else if (ReadProperty<uint>(Crc32Property).Equals(current.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLAccountSeparator"), this);
            }
        }

        /// <summary>
        /// On update only the description is checked for duplicates, and only when
        /// Function.GetChangeState reports a difference from the original value; otherwise the
        /// method returns without querying.
        /// </summary>
        private void CheckUpdate(string separatorDesc)
        {
            bool entityExist = false;

            ChangeState changeState = Function.GetChangeState(ReadProperty<string>(OriginalSeparatorDescProperty), separatorDesc);

            if (changeState.Equals(ChangeState.NoChange))
            {
                return;
            }
        
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccountSeparatorGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_SeparatorDesc", separatorDesc));
                    entityExist = (!object.Equals(cmd.ExecuteScalar(), null));
                }
            }

            if (entityExist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        #endregion
	}

	#endregion
}
