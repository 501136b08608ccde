using System;
using System.Data;
using SecurityException = System.Security.SecurityException;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using Csla.Rules.CommonRules;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// Used to update account element type information.
	/// </summary>
    [Serializable()]
	public class TLAccountElementType : BusinessBase<TLAccountElementType>
	{
		#region Business Properties

		private static PropertyInfo<int> AccountElementTypeIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AccountElementTypeID", "Account Element Type ID"));

		/// <summary>
		/// Gets account element type identifier.
		/// </summary>
		/// <value>The account element type identifier.</value>
		public int AccountElementTypeID
		{
			get 
			{
				return GetProperty(AccountElementTypeIDProperty);
			}
		}

		private static PropertyInfo<string> ElementTypeProperty = RegisterProperty<string>(new PropertyInfo<string>("ElementType", "Element Type"));

		/// <summary>
		/// Gets or sets the element type.
		/// </summary>
		/// <value>The element type.</value>
		public string ElementType
		{
			get 
			{
				return GetProperty(ElementTypeProperty);
			}
			set 
			{
				SetProperty(ElementTypeProperty, value);
			}
		}

		private static PropertyInfo<string> ElementTypeDescProperty = RegisterProperty<string>(new PropertyInfo<string>("ElementTypeDesc", "Element Type Description"));

		/// <summary>
		/// Gets or sets the element type desc.
		/// </summary>
		/// <value>The element type desc.</value>
		public string ElementTypeDesc
		{
			get 
			{
				return GetProperty(ElementTypeDescProperty);
			}
			set 
			{
				SetProperty(ElementTypeDescProperty, value);
			}
		}

		private static PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

		/// <summary>
		/// Gets or sets a value indicating whether this instance is obsolete .
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is obsolete; otherwise, <c>false</c>.
		/// </value>
		public bool IsObsolete
		{
			get 
			{
				return GetProperty(IsObsoleteProperty);
			}
			set 
			{
				SetProperty(IsObsoleteProperty, value);
			}
		}

		/// <summary>
		/// NotUndoable keeps the checksum out of n-level undo, so cancelling edits does not bring
		/// back an older checksum.
		/// </summary>
		[NotUndoable]
        private static PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(new PropertyInfo<uint>("Crc32", "Checksum"));

		/// <summary>
		/// Gets the CRC32.
		/// </summary>
		/// <value>The CRC32.</value>
		public uint Crc32
		{
			get
			{
				return GetProperty(Crc32Property);
			}
		}

        /// <summary>
        /// Holds the description as it was loaded. CheckUpdate compares against it to skip the
        /// duplicate lookup when the description is unchanged.
        /// </summary>
        private static PropertyInfo<string> OriginalElementTypeDescProperty = RegisterProperty<string>(new PropertyInfo<string>("OriginalElementTypeDesc", "Original Element Type Description"));

		/// <summary>
		/// Gets the original account element type desc.
		/// </summary>
		/// <value>The original element type desc.</value>
		public string OriginalElementTypeDesc
		{
			get
			{
				return GetProperty(OriginalElementTypeDescProperty);
			}
		}

		#endregion

		#region Constructors

		private TLAccountElementType() { /* require use of factory method */ }

        internal TLAccountElementType(NullableDataReader dr)
		{
            // Marks the object as existing rather than new. CheckConcurrency uses this constructor
            // to load the current database row.
            MarkOld();
			Fetch(dr);
		}

		#endregion

		#region Overrides

		#region GetIdValue
		/// <summary>
		/// Obtains the current value of the object's unique identifier. This value
		/// is used to enforce business rules regarding duplicate objects within
		/// an <see cref="Csla.Core.BusinessListBase" />
		/// or similar collection.
		/// </summary>
		protected override object GetIdValue()
		{
            return ReadProperty(AccountElementTypeIDProperty);
		}
		#endregion

		#region AddBusinessRules

		/// <summary>
		/// Allows the set up of simple property-based validation rules such as
		/// maximum lengths and required values.
		/// </summary>
		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();

			// ElementType is required and limited to 20 characters. ElementTypeDesc is required
			// and limited to 60. CSLA refuses to save an invalid object.
			BusinessRules.AddRule(new Required(ElementTypeProperty));
			BusinessRules.AddRule(new MaxLength(ElementTypeProperty, 20));
			BusinessRules.AddRule(new Required(ElementTypeDescProperty));
			BusinessRules.AddRule(new MaxLength(ElementTypeDescProperty, 60));
		}
		#endregion
		#endregion

		#region Methods

		#region CanAddObject
		/// <summary>
		/// Determines whether the current client has
		/// permission to add a new instance of this
		/// type.
		/// </summary>
		public static bool CanAddObject()
		{
            return true;
		}
		#endregion

		#region CanGetObject
		/// <summary>
		/// Determines whether the current client has
		/// permission to get (retrieve) an instance
		/// of this type.
		/// </summary>
		public static bool CanGetObject()
		{
            return true;
		}
		#endregion

		#region CanEditObject
		/// <summary>
		/// Determines whether the current client has
		/// permission to update an instance of this type.
		/// </summary>
		public static bool CanEditObject()
		{
            return true;
		}
		#endregion

		#region Factory Methods

		/// <summary>
		/// Factory method. Creates a new <see cref="TLAccountElementType" /> object partly initialized with following values: IsObsolete = false.
		/// </summary>
		/// <exception cref="SecurityException">Thrown when user doesn't have permission to add.</exception>
		public static TLAccountElementType NewTLAccountElementType()
		{
			if (!CanAddObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAccountElementType"));

			return DataPortal.Create<TLAccountElementType>();
		}

		/// <summary>
		/// Factory method. Loads a <see cref="TLAccountElementType" /> object, based on given parameters.
		/// </summary>
		/// <param name="accountElementTypeID">The account element type ID.</param>
		/// <exception cref="SecurityException">Thrown when user doesn't have permission to view.</exception>
		public static TLAccountElementType Get(int accountElementTypeID)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAccountElementType"));

			return DataPortal.Fetch<TLAccountElementType>(accountElementTypeID);
		}


		/// <summary>
		/// Factory method. Saves this <see cref="TLAccountElementType" /> object.
		/// </summary>
		/// <exception cref="SecurityException">Thrown when user doesn't have permission to add or edit.</exception>
		public TLAccountElementType Save()
		{
			// A new object needs add permission and an existing one needs edit permission. Both
			// checks currently always pass.
			if (IsNew && !CanAddObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLAccountElementType"));
			else if (!CanEditObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLAccountElementType"));

			return base.Save();
		}

		#endregion

		#region Data Access

		/// <summary>
		/// Creates a new object.
		/// </summary>
		[RunLocal]
		protected override void DataPortal_Create()
		{
			// RunLocal creates the object without a database call. Running the rules here marks a
			// new, empty object invalid until both required fields are set.
			CheckObjectRules();
		}

		/// <summary>
		/// Loads a <see cref="TLAccountElementType" />  object from the database, based on given criteria.
		/// </summary>
		/// <param name="criteria">The criteria.</param>
		private void DataPortal_Fetch(int criteria)
		{
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccountElementTypeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AccountElementTypeID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLAccountElementTypeGet, this);
                        }
                    }
                }
            }
		}

		/// <summary>
		/// Fetches the specified dr.
		/// </summary>
		/// <param name="dr">The dr.</param>
        private void Fetch(NullableDataReader dr)
		{
            LoadProperty(AccountElementTypeIDProperty, dr.GetInt32("AccountElementTypeID"));
            LoadProperty(ElementTypeProperty, dr.GetString("ElementType"));
            LoadProperty(ElementTypeDescProperty, dr.GetString("ElementTypeDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // The same column is loaded twice: once as the editable value and once as the baseline
            // for CheckUpdate.
            LoadProperty(OriginalElementTypeDescProperty, dr.GetString("ElementTypeDesc"));
            // The checksum is taken after all fields are loaded, so it covers the loaded values.
            // CheckConcurrency compares it with a fresh row's checksum.
            LoadProperty(Crc32Property, Function.GetChecksum(base.FieldManager));
		}

		/// <summary>
		/// Inserts a new <see cref="TLAccountElementType" /> object in the database.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Insert()
		{
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The duplicate check runs before the insert. If it throws, nothing is written and
                // the transaction scope is not completed.
                CheckInsert(ReadProperty(ElementTypeProperty), ReadProperty(ElementTypeDescProperty));

                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccountElementTypeInsert"))
                {
                    // This output parameter receives the new row's identity.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_AccountElementTypeID", System.Data.DbType.Int32));

                    SetParameters(ctx, cmd);

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true,
                        ExceptionResources.TLAccountElementTypeNew, this);

                    // The new ID is read from the output parameter. The checksum is then
                    // recomputed so a later update from this object compares against the saved
                    // state.
                    LoadProperty(AccountElementTypeIDProperty, (int)cmd.Parameters["@p_AccountElementTypeID"].Value);
                    LoadProperty(OriginalElementTypeDescProperty, ReadProperty(ElementTypeDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(base.FieldManager));
                }
            }
		}

		/// <summary>
		/// Updates an existing <see cref="TLAccountElementType" /> object in the database.
		/// </summary>
		[Transactional(TransactionalTypes.TransactionScope)]
		protected override void DataPortal_Update()
		{
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The order is concurrency check, then duplicate check, then update. Any exception
                // leaves the row untouched.
                CheckConcurrency(ReadProperty(AccountElementTypeIDProperty));
                CheckUpdate(ReadProperty(ElementTypeDescProperty));

                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccountElementTypeUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AccountElementTypeID", ReadProperty(AccountElementTypeIDProperty)));

                    SetParameters(ctx, cmd);

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLAccountElementTypeUpdate, this);
                    // The checksum is refreshed so the next Save from this same object passes the
                    // concurrency check.
                    LoadProperty(OriginalElementTypeDescProperty, ReadProperty(ElementTypeDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(base.FieldManager));
                }
            }
		}

		
		/// <summary>
		/// Sets the parameters.
		/// </summary>
		/// <param name="ctx">The CTX.</param>
		/// <param name="cmd">The cmd.</param>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			// Shared by insert and update. The parameter names must match both stored procedures.
			cmd.Parameters.Add(ctx.CreateParameter("@p_ElementType", ReadProperty(ElementTypeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ElementTypeDesc", ReadProperty(ElementTypeDescProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
		}

		/// <summary>
		/// Checks the insert.
		/// </summary>
		/// <param name="elementType">Type of the element.</param>
		/// <param name="elementTypeDesc">The element type desc.</param>
		private void CheckInsert(string elementType, string elementTypeDesc)
		{
			bool isExist = false;
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure,
						"faster.TLAccountElementTypeGet"))
				{
					// The first lookup is by element type alone. Any non-null scalar means a
					// matching row exists.
					cmd.Parameters.Add(ctx.CreateParameter("@p_ElementType", elementType));
					isExist = !object.Equals(cmd.ExecuteScalar(), null);

					if (!isExist)
					{
						// The second lookup runs only when the first finds nothing. It adds the
						// description and sets the element type value to null, so a description
						// already in use also counts as a duplicate.
						cmd.Parameters.Add(ctx.CreateParameter("@p_ElementTypeDesc", elementTypeDesc));
						cmd.Parameters["@p_ElementType"].Value = null; 
						isExist = !object.Equals(cmd.ExecuteScalar(), null);
					}
				}
			}

			if (isExist)
				throw new DataPortalException(StringResources.EntityExist,
					this);
		}

		/// <summary>
		/// Checks the concurrency.
		/// </summary>
		/// <param name="accountElementTypeID">The account element type ID.</param>
		private void CheckConcurrency(int accountElementTypeID)
		{
			TLAccountElementType curObject = null;

			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure,
						"faster.TLAccountElementTypeGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_AccountElementTypeID", accountElementTypeID));

					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (dr.Read())
						{
							// The internal constructor computes the checksum of the row as it is
							// now in the database.
							curObject = new TLAccountElementType(dr);
						}
					}
				}
			}

			if (object.Equals(curObject, null))
				throw new DataPortalException(
					string.Format(StringResources.EntityNotExist, "TLAccountElementType"), this);

			// Different checksums mean the stored row changed after this object was loaded or last
			// saved, so the update is rejected.
			if (ReadProperty(Crc32Property).Equals(curObject.Crc32).Equals(false))
				throw new DataPortalException(
					string.Format(StringResources.ConcurrencyException, "TLAccountElementType"), this);
		}

		/// <summary>
		/// Checks the update.
		/// </summary>
		/// <param name="elementTypeDesc">The element type desc.</param>
		private void CheckUpdate(string elementTypeDesc)
		{
			bool isExist = false;

			// If the description is unchanged, no lookup is made and the update goes ahead.
			if ((Function.GetChangeState(ReadProperty(OriginalElementTypeDescProperty),
					elementTypeDesc)).Equals(ChangeState.NoChange))
			{
				return;
			}

			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure,
						"faster.TLAccountElementTypeGet"))
				{
					// Only the description is checked for duplicates on update. The element type
					// is not rechecked.
					cmd.Parameters.Add(ctx.CreateParameter("@p_ElementTypeDesc", elementTypeDesc));
					isExist = !object.Equals(cmd.ExecuteScalar(), null);
				}
			}

			if (isExist)
				throw new DataPortalException(StringResources.EntityExist,
					this);
		}

		#endregion

		#endregion
    }
}
