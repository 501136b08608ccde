using System;

using System.Data;
using System.Data.SqlClient;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
	/// <summary>
	/// AssetContactRole (editable child object).<br/>
	/// This is a generated <see cref="AssetContactRole"/> business object.
	/// This class is a child object.
	/// </summary>
	/// <remarks>
	/// This class is a child of <see cref="AssetContact"/> editable root collection.
	/// </remarks>
	[Serializable()]
	public class AssetContactRoleFromTemplate : BusinessBase<AssetContactRoleFromTemplate>
	{
		#region Business Properties

		/// <summary>
		/// Maintains metadata about <see cref="ContactID"/> property.
		/// </summary>
		private static readonly PropertyInfo<int?> ContactIDProperty =
			RegisterProperty<int?>(c => c.ContactID);

		/// <summary>
		/// Gets or sets the Contact ID value.
		/// </summary>
		/// <value>The contact ID.</value>
		public int? ContactID
		{
			get { return GetProperty(ContactIDProperty); }
			set { SetProperty(ContactIDProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="AssetRoleDesc"/> property.
		/// </summary>
		private static readonly PropertyInfo<string> AssetRoleDescProperty =
			RegisterProperty<string>(new PropertyInfo<string>("AssetRoleDesc", "Asset Role Description"));

		/// <summary>
		/// Gets or sets the Asset Role Description.
		/// </summary>
		/// <value>The Asset Role Description.</value>
		public string AssetRoleDesc
		{
			get { return GetProperty(AssetRoleDescProperty); }
			set { SetProperty(AssetRoleDescProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="AssetRoleID"/> property.
		/// </summary>
		private static readonly PropertyInfo<int?> AssetRoleIDProperty =
			RegisterProperty<int?>(new PropertyInfo<int?>("AssetRoleID", "Asset Role ID"));

		/// <summary>
		/// Gets or sets the Asset Role ID.
		/// </summary>
		/// <value>The Asset Role ID.</value>
		public int? AssetRoleID
		{
			get { return GetProperty(AssetRoleIDProperty); }
			set { SetProperty(AssetRoleIDProperty, value); }
		}
		#endregion //Business Properties

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="AssetContactRoleFromTemplate"/> class.
		/// </summary>
		/// <remarks> Do not use to create a Csla object. Use factory methods instead. </remarks>
		private AssetContactRoleFromTemplate()
		{
			MarkAsChild();
		}

		/// <summary>
		/// Loads the IDs without running rules or marking the object dirty, because LoadProperty
		/// skips both.
		/// </summary>
		private AssetContactRoleFromTemplate(int contactID, int assetRoleID)
		{
			MarkAsChild();

			LoadProperty<int?>(ContactIDProperty, contactID);
			LoadProperty<int?>(AssetRoleIDProperty, assetRoleID);
		}

		private AssetContactRoleFromTemplate(int assetRoleID)
		{
			MarkAsChild();

			LoadProperty<int?>(AssetRoleIDProperty, assetRoleID);
		}

        /// <summary>
        /// Builds an existing role from a reader row: fields are loaded first, then MarkOld clears
        /// IsNew so the save loop skips it.
        /// </summary>
        private AssetContactRoleFromTemplate(NullableDataReader dr)
        {
            MarkAsChild();
            Fetch(dr);
            MarkOld();
        }

        #endregion

        #region Data Access

        protected override object GetIdValue()
		{
			// The composite "contact:role" key identifies a role assignment, so the same role
			// under two contacts is treated as two distinct objects; nulls format as empty, so a
			// new role reads ":" until its IDs are set.
			return string.Format("{0}:{1}",
				ReadProperty(ContactIDProperty), ReadProperty(AssetRoleIDProperty));
		}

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

		/// <summary>
		/// Factory method. Creates a new <see cref="AssetContactRole"/> object.
		/// </summary>
		/// <returns>A reference to the created <see cref="AssetContactRole"/> object.</returns>
		public static AssetContactRoleFromTemplate NewAssetContactRole()
		{
			if (!CanAddObject())
			{
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed,
					"AssetContactRoleFromTemplate"));
			}
			// Created as a root object; its constructor still calls MarkAsChild, so the list can
			// own it.
			return DataPortal.Create<AssetContactRoleFromTemplate>();
		}

		#endregion

		#region Data Access

		[RunLocal]
		protected override void DataPortal_Create()
		{
			CheckObjectRules();
		}

        #endregion
        private void Fetch(NullableDataReader rdr)
        {
            // Columns may be null in the database, which is why all three properties are nullable.
            LoadProperty(ContactIDProperty, rdr.GetNullableInt32("ContactID"));
            LoadProperty(AssetRoleIDProperty, rdr.GetNullableInt32("AssetRoleID"));
            LoadProperty(AssetRoleDescProperty, rdr.GetNullableString("AssetRoleDesc"));
        }

        /// <summary>
        /// The contact ID comes from the parent's freshly generated key rather than the ContactID
        /// property, which is not set on new roles.
        /// </summary>
        internal void Insert(int contactID)
        {
            using (ZennotiaConnectionManager zennotiaConnection = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = zennotiaConnection.CreateCommand(CommandType.StoredProcedure,
                                                "faster.AssetContactRoleInsert"))
                {
                    command.Parameters.Add(zennotiaConnection.CreateParameter("@p_ContactID", contactID));
                    command.Parameters.Add(zennotiaConnection.CreateParameter("@p_AssetRoleID", ReadProperty(AssetRoleIDProperty)));

                    // The second argument is true here, unlike the contact insert, so the
                    // row-count check differs between the two.
                    Function.CheckRowsAffected(command.ExecuteNonQuery(true),
                        true, ExceptionResources.AssetContactRoleNew, this);
                }
            }
        }
    }
}
