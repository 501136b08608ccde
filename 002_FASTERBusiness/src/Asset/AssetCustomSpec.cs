using System;
using System.Security;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.Application.TableLookup;
using System.Linq;

namespace FASTER.Business.Asset
{
	/// <summary>
	/// AssetCustomSpec business object (<see cref="AssetCustomSpec"/>).
	/// </summary>
	/// <remarks>
	/// Inherits from <see cref="BusinessBase{T}"/>
	/// </remarks>
	[Serializable]
	public class AssetCustomSpec : BusinessBase<AssetCustomSpec>
	{
		#region Static properties
		/// <summary>
		/// The ID has no public setter. It is set only from the database, on fetch or from the
		/// insert output.
		/// </summary>
		private static readonly PropertyInfo<int> CustomSpecIDProperty = RegisterProperty<int>(typeof(AssetCustomSpec), new PropertyInfo<int>("CustomSpecID", "Custom Specification ID"));
		private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(AssetCustomSpec), new PropertyInfo<int>("AssetID", "Asset ID"));
		private static readonly PropertyInfo<int> CustomSpecCategoryIDProperty = RegisterProperty<int>(typeof(AssetCustomSpec), new PropertyInfo<int>("CustomSpecCategoryID", "Custom Specification Category ID"));
		private static readonly PropertyInfo<int> CustomSpecTypeIDProperty = RegisterProperty<int>(typeof(AssetCustomSpec), new PropertyInfo<int>("CustomSpecTypeID", "Custom Specification Type ID"));
		private static readonly PropertyInfo<string> CustomSpecTextProperty = RegisterProperty<string>(typeof(AssetCustomSpec), new PropertyInfo<string>("CustomSpecText", "Custom Specification Text"));
		private static readonly PropertyInfo<string> CustomSpecNumberProperty = RegisterProperty<string>(typeof(AssetCustomSpec), new PropertyInfo<string>("CustomSpecNumber", "Custom Specification Number"));
		private static readonly PropertyInfo<string> CustomSpecDescProperty = RegisterProperty<string>(typeof(AssetCustomSpec), new PropertyInfo<string>("CustomSpecDesc", "Custom Specification Description"));
		private static readonly PropertyInfo<Decimal?> CustomSpecQtyProperty = RegisterProperty<Decimal?>(typeof(AssetCustomSpec), new PropertyInfo<Decimal?>("CustomSpecQty", "Custom Specification Quantity"));
		private static readonly PropertyInfo<string> CustomSpecCategoryProperty = RegisterProperty<string>(typeof(AssetCustomSpec), new PropertyInfo<string>("CustomSpecCategory", "Custom Specification Category"));
        private static readonly PropertyInfo<string> CustomSpecTypeProperty = RegisterProperty<string>(typeof(AssetCustomSpec), new PropertyInfo<string>("CustomSpecType", "Custom Specification Type"));
		
		//POL-1633
        [NotUndoable()]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(AssetCustomSpec), new PropertyInfo<UInt32>("Crc32", "Checksum"));
		#endregion Static properties
		#region Properties

		/// <summary>
		/// Gets the Custom Spec ID.
		/// </summary>
		/// <value>The Custom Spec ID.</value>
		public int CustomSpecID => GetProperty(CustomSpecIDProperty);

		/// <summary>
		/// Gets or sets the Asset ID.
		/// </summary>
		/// <value>The Asset ID.</value>
		public int AssetID
		{
			get => GetProperty(AssetIDProperty);
			set => SetProperty(AssetIDProperty, value);
		}

		/// <summary>
		/// Gets or sets the Custom Spec Category ID.
		/// </summary>
		/// <value>The Custom Spec Category ID.</value>
		public int CustomSpecCategoryID
		{
			get => GetProperty(CustomSpecCategoryIDProperty);
			set => SetProperty(CustomSpecCategoryIDProperty, value);
		}

		/// <summary>
		/// Gets or sets the Custom Spec Type ID.
		/// </summary>
		/// <value>The Custom Spec Type ID.</value>
		public int CustomSpecTypeID
		{
			get => GetProperty(CustomSpecTypeIDProperty);
			set => SetProperty(CustomSpecTypeIDProperty, value);
		}

		/// <summary>
		/// Gets or sets the Custom Spec Text.
		/// </summary>
		/// <value>The Custom Spec Text.</value>
		public string CustomSpecText
		{
			get => GetProperty(CustomSpecTextProperty);
			set => SetProperty(CustomSpecTextProperty, value);
		}

		/// <summary>
		/// Gets or sets the Custom Spec Number.
		/// </summary>
		/// <value>The Custom Spec Number.</value>
		public string CustomSpecNumber
		{
			get => GetProperty(CustomSpecNumberProperty);
			set => SetProperty(CustomSpecNumberProperty, value);
		}

		/// <summary>
		/// Gets or sets the Custom Spec Description.
		/// </summary>
		/// <value>The Custom Spec Description.</value>
		public string CustomSpecDesc
		{
			get => GetProperty(CustomSpecDescProperty);
			set => SetProperty(CustomSpecDescProperty, value);
		}

		/// <summary>
		/// Gets or sets the Custom Spec Quantity.
		/// </summary>
		/// <value>The Custom Spec Quantity.</value>
		public Decimal? CustomSpecQty
		{
			get => GetProperty(CustomSpecQtyProperty);
			set => SetProperty(CustomSpecQtyProperty, value);
		}

		/// <summary>
		/// Gets or sets the Custom Spec Category.
		/// </summary>
		/// <value>The Custom Spec Category.</value>
		public string CustomSpecCategory
		{
			get => GetProperty(CustomSpecCategoryProperty);
			set => SetProperty(CustomSpecCategoryProperty, value);
		}

        /// <summary>
        /// Gets or sets the Custom Spec Type.
        /// </summary>
        /// <value>The Custom Spec Type.</value>
        public string CustomSpecType
		{
			get => GetProperty(CustomSpecTypeProperty);
			set => SetProperty(CustomSpecTypeProperty, value);
		}
		//POL-1633
        public UInt32 Crc32 => GetProperty(Crc32Property);
		#endregion Properties
		#region Base overrides

		/// <summary>
		/// Returns the appropriate ID property value.
		/// </summary>
		protected override object GetIdValue()
		{
			// Identity is based on CustomSpecID, so every unsaved object shares the default value
			// 0.
			return ReadProperty(CustomSpecIDProperty);
		}

		/// <summary>
		/// Returns business rules, adding any that apply to this model.
		/// </summary>
		protected override void AddBusinessRules()
		{
			base.AddBusinessRules();
			// mandatory or bound rules
			BusinessRules.AddRule(new MinValue<int>(CustomSpecCategoryIDProperty, 1));
			BusinessRules.AddRule(new MinValue<int>(CustomSpecTypeIDProperty, 0));
			BusinessRules.AddRule(new Required(CustomSpecTextProperty));
			BusinessRules.AddRule(new MaxLength(CustomSpecTextProperty, 120));
			BusinessRules.AddRule(new MaxLength(CustomSpecNumberProperty, 50));
			BusinessRules.AddRule(new MaxLength(CustomSpecDescProperty, 500));
			// The limit is 999999 scaled by 2 decimal places, which is 9999.99. A null quantity is
			// not range-checked.
			BusinessRules.AddRule(new MaxValue<Decimal>(CustomSpecQtyProperty, new Decimal(999999, 0, 0, false, 2)));
		}

		#endregion Base overrides
		#region Constructor

		private AssetCustomSpec()
		{
			/* Require use of factory methods */
		}

		/// <summary>
		/// Used for rows read straight from a reader, as in CheckConcurrency. MarkOld makes the
		/// instance count as existing, so a save goes to update, not insert.
		/// </summary>
		internal AssetCustomSpec(NullableDataReader rdr)
		{
			MarkOld();
			// Fetch also computes the checksum, which is what CheckConcurrency compares against.
			Fetch(rdr);
		}

		#endregion Constructor
		#region Factory Methods

		public static bool CanAddObject()
		{
			return AssetPermission.Check(AssetPerm.AssetMantenanceEdit);
		}

		public static bool CanGetObject()
		{
			return AssetPermission.Check(AssetPerm.AssetMantenanceView);
		}

		public static bool CanDeleteObject()
		{
			return AssetPermission.Check(AssetPerm.AssetMantenanceDelete);
		}

		public static bool CanEditObject()
		{
			return AssetPermission.Check(AssetPerm.AssetMantenanceEdit);
		}

		/// <summary>
		/// Create a new object.
		/// </summary>
		/// <returns>A reference to the created <see cref="AssetCustomSpec"/> object.</returns>
		public static AssetCustomSpec NewAssetCustomSpec()
		{
			if (!CanAddObject())
			{
				throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "AssetCustomSpec"));
			}
			return DataPortal.Create<AssetCustomSpec>();
		}

		/// <summary>
		/// Factory method. Loads a <see cref="AssetCustomSpec"/> object from the database, based on given parameters.
		/// </summary>
		/// <param name="customSpecID">The CustomSpecID parameter of the AssetCustomSpec to fetch.</param>
		/// <returns>A reference to the fetched <see cref="AssetCustomSpec"/> object.</returns>
		public static AssetCustomSpec Get(int customSpecID)
		{
			if (!CanGetObject())
			{
				throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "AssetCustomSpec"));
			}
			return DataPortal.Fetch<AssetCustomSpec>(customSpecID);
		}

		/// <summary>
		/// Factory method. Deletes a <see cref="AssetCustomSpec"/> object, based on given parameters.
		/// </summary>
		/// <param name="customSpecID">The CustomSpecID of the Asset to delete.</param>
		[Obsolete("Invoke Delete_Self() instead", true)]
		public static void Delete(int customSpecID)
		{
			if (!CanDeleteObject())
			{
				throw new SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetCustomSpec"));
			}
			DataPortal.Delete<AssetCustomSpec>(new SingleCriteria<AssetCustomSpec, int>(customSpecID));
		}

		/// <summary>
		/// Factory method. Saves a <see cref="AssetCustomSpec"/> object in the database based on given parameters.
		/// </summary>
		/// <returns>A reference to the saved <see cref="AssetCustomSpec"/> object.</returns>
		public new AssetCustomSpec Save()
		{
			// The edit permission is checked for every save, so deleting or adding also needs edit
			// rights on top of the delete or add permission.
			if (IsDeleted && (!CanDeleteObject()))
			{
				throw new SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetCustomSpec"));
			}
			if (IsNew && (!CanAddObject()))
			{
				throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "AssetCustomSpec"));
			}
			if (!CanEditObject())
			{
				throw new SecurityException(String.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetCustomSpec"));
			}
			return base.Save();
		}

        #endregion Factory Methods
		#region Data Access

		/// <summary>
		/// Called when a new <see cref="AssetCustomSpec"/> object is created.
		/// </summary>
		[RunLocal]
		protected override void DataPortal_Create()
		{
			// Runs the rules at creation so a blank object starts out invalid (for example,
			// category 0 and missing text).
			CheckObjectRules();
		}

		/// <summary>
		/// Called when an existing <see cref="AssetCustomSpec"/> object is fetched.
		/// </summary>
		private void DataPortal_Fetch(int criteria)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetCustomSpecGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecID", criteria));
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						if (dr.Read())
						{
							// load the object from a NullableDataReader
							this.Fetch(dr);
						}
						else
						{
							// No row for the ID ends the fetch with an error rather than returning
							// an empty object.
							throw new DataPortalException(ExceptionResources.AssetCustomSpecGet, this);
						}
					}
				}
			}
		}

		/// <summary>
		/// Called to fetch <see cref="AssetCustomSpec"/> object data from the NullableDataReader
		/// </summary>
		private void Fetch(NullableDataReader rdr)
		{
			LoadProperty(CustomSpecIDProperty, rdr.GetInt32("CustomSpecID"));
			LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
			LoadProperty(CustomSpecCategoryIDProperty, rdr.GetInt32("CustomSpecCategoryID"));
			LoadProperty(CustomSpecTypeIDProperty, rdr.GetInt32("CustomSpecTypeID"));
			LoadProperty(CustomSpecTextProperty, rdr.GetString("CustomSpecText"));
			// Number, description and quantity may be null in the row. Text, category and type are
			// read as required values.
			LoadProperty(CustomSpecNumberProperty, rdr.GetNullableString("CustomSpecNumber"));
			LoadProperty(CustomSpecDescProperty, rdr.GetNullableString("CustomSpecDesc"));
			LoadProperty(CustomSpecQtyProperty, rdr.GetNullableDecimal("CustomSpecQty"));
			LoadProperty(CustomSpecCategoryProperty, rdr.GetString("CustomSpecCategory"));
			LoadProperty(CustomSpecTypeProperty, rdr.GetString("CustomSpecType"));
			// This must stay the last load in Fetch. The checksum covers every field loaded above
			// it, and CheckConcurrency compares it against a fresh Fetch of the same row. Any
			// field loaded after this line would be left out of the comparison.
			LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
		}

		#region Transactional
		/// <summary>
		/// Called when a new <see cref="AssetCustomSpec"/> object is inserted into the database.
		/// </summary>
		[Transactional(TransactionalTypes.Manual)]
		protected override void DataPortal_Insert()
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetCustomSpecInsert"))
				{
					// A type ID of 0 (allowed by the MinValue 0 rule) means the typed name is not
					// yet a known specification type. It is created first so that SetValues sends
					// a real ID instead of 0.
					if (ReadProperty(CustomSpecTypeIDProperty) == 0)
					{
						var tlCustomSpecType = TLCustomSpecType.NewTLCustomSpecType();
						tlCustomSpecType.CustomSpecType = ReadProperty(CustomSpecTypeProperty);
						tlCustomSpecType = tlCustomSpecType.Save();
						LoadProperty(CustomSpecTypeIDProperty, tlCustomSpecType.CustomSpecTypeID);
					}
					SetValues(ctx, cmd);
					// The new ID is produced by the stored procedure and comes back through this
					// output parameter.
					cmd.Parameters.Add(ctx.CreateOutParameter("@p_CustomSpecID", System.Data.DbType.Int32));

					// A zero row count is treated as a failed insert and throws before the ID is
					// read.
					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetCustomSpecNew, this);

					// The output value is read only after the command has run; before that it is
					// not set.
					LoadProperty(CustomSpecIDProperty, (int)cmd.Parameters["@p_CustomSpecID"].Value);
					// Recompute the checksum after the new ID and any new type ID are loaded. The
					// next Update or Delete compares it with a fresh read of this row, so it has
					// to reflect what was just written.
					LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

					// Each successful insert, update or delete records the current user and time
					// on the parent asset. This cast requires the current identity to be a
					// ZENNOTIAIdentity.
					Asset.UpdateAssetModifiedDateAndUserID(ReadProperty(AssetIDProperty), null, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
				}
			}
		}

		/// <summary>
		/// Called when an existing <see cref="AssetCustomSpec"/> object is updated into the database.
		/// </summary>
		[Transactional(TransactionalTypes.Manual)]
		protected override void DataPortal_Update()
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// The concurrency check reads the row through its own connection manager before
				// this command runs. If the row is gone or has changed, nothing is written and no
				// type is created.
				CheckConcurrency(ReadProperty(CustomSpecIDProperty));

				using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetCustomSpecUpdate"))
				{
					// Same as on insert: create the missing specification type before the
					// parameters are built. Otherwise the update would store type ID 0.
					if (ReadProperty(CustomSpecTypeIDProperty) == 0)
					{
						var tlCustomSpecType = TLCustomSpecType.NewTLCustomSpecType();
						tlCustomSpecType.CustomSpecType = ReadProperty(CustomSpecTypeProperty);
						tlCustomSpecType = tlCustomSpecType.Save();
						LoadProperty(CustomSpecTypeIDProperty, tlCustomSpecType.CustomSpecTypeID);
					}
					SetValues(ctx, cmd);
					cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecID", ReadProperty(CustomSpecIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetCustomSpecUpdate, this);

                    // Refresh the checksum so a second save of this same instance passes
                    // CheckConcurrency against the row it just wrote.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

					Asset.UpdateAssetModifiedDateAndUserID(ReadProperty(AssetIDProperty), null, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
				}
			}
		}

		/// <summary>
		/// Insert and update share these parameters. The ID parameter is added separately by each:
		/// as an output on insert and as an input on update.
		/// </summary>
		private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
		{
			cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecCategoryID", ReadProperty(CustomSpecCategoryIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecTypeID", ReadProperty(CustomSpecTypeIDProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecText", ReadProperty(CustomSpecTextProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecNumber", ReadProperty(CustomSpecNumberProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecDesc", ReadProperty(CustomSpecDescProperty)));
			// A null quantity is passed through as null.
			cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecQty", ReadProperty(CustomSpecQtyProperty)));
			cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecType", ReadProperty(CustomSpecTypeProperty)));
		}

		/// <summary>
		/// Self deletion.
		/// </summary>
		[Transactional(TransactionalTypes.Manual)]
		protected override void DataPortal_DeleteSelf()
		{
			// Deleting an instance uses the same path as deleting by ID, including the concurrency
			// and foreign-key checks.
			DataPortal_Delete(ReadProperty(CustomSpecIDProperty));
		}

		/// <summary>
		/// Called when a <see cref="AssetCustomSpec"/> object is deleted from the database.
		/// </summary>
		[Transactional(TransactionalTypes.Manual)]
		private void DataPortal_Delete(int criteria)
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// The delete runs the same checksum comparison as update, so deleting a row that
				// someone else has edited since it was loaded also fails.
				CheckConcurrency(criteria);

				// Refuse the delete while any rows still reference this CustomSpecID. This check
				// runs before the asset is stamped or anything is removed.
				if (ForeignKeyInfoList.GetForeignKeyCount("CustomSpecID", criteria) > 0)
				{
					throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
				}

				// The parent asset is stamped before the delete runs. If the delete then affects
				// no rows, CheckRowsAffected throws after the stamp has already happened.
				Asset.UpdateAssetModifiedDateAndUserID(ReadProperty(AssetIDProperty), null, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

				using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetCustomSpecDelete"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecID", criteria));

					Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetCustomSpecDelete, this);
				}
			}
		}

		#endregion Transactional
		#endregion Data Access
		#region CheckConcurrency

		private void CheckConcurrency(int customSpecID)
        {
            AssetCustomSpec obj = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetCustomSpecGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecID", customSpecID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            // load the object from a data reader
                            obj = new AssetCustomSpec(dr);
                        }
                    }
                }
            }
            // A missing row is reported separately from a changed row.
            if (Object.Equals(obj, null))
            {
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "AssetCustomSpec"), this);
            }
            else
            {
                // A mismatch means the stored row no longer produces the checksum this object
                // recorded at its last load or save, so the write is refused. The fresh copy's
                // checksum comes from the same Fetch path, so both sides hash the same set of
                // fields.
                if (this.ReadProperty(Crc32Property).Equals(obj.Crc32).Equals(false))
                {
                    throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "AssetCustomSpec"), this);
                }
            }
        }

		#endregion CheckConcurrency
	}
}
