/*
 * Holds one link row between a repair group and a repair component as an editable CSLA child,
 * saved through its parent rather than on its own. It is created either empty, which makes it new,
 * or from a reader row that is marked old so it counts as already stored. The Child_ methods run
 * the insert, update and delete procedures. Insert reads back the new key and marks the object
 * old, so later saves become updates. The descriptions, component code, combined text, warranty
 * type name and component obsolete flag are loaded for display and are never sent back.
 */
namespace FASTER.Application.TableLookup
{
    using System;
    using System.Data;
    using Csla;
    using FASTER.Application.Common;

    /// <summary>
    /// TLRepairGroupComponent (editable child business object).
    /// </summary>
    [Serializable]
    public class TLRepairGroupComponent : BusinessBase<TLRepairGroupComponent>
    {
        /// <summary>
        /// Used by code holding an open reader. The reader is passed on to Child_Create below,
        /// which returns a child marked as already stored.
        /// </summary>
        internal static TLRepairGroupComponent NewTLRepairGroupComponent(Csla.Data.SafeDataReader rdr)
        {
            return DataPortal.CreateChild<TLRepairGroupComponent>(rdr);
        }

		#region facrtory method

		/// <summary>
		/// Creates a new instance of the <see cref="TLRepairGroupComponent"/> class.
		/// </summary>
		/// <returns>A reference to the created <see cref="TLRepairGroupComponent"/>.</returns>
		public static TLRepairGroupComponent NewTLRepairGroupComponent()
		{
			// Creates an empty new child with default values, so its first save runs Child_Insert.
			return DataPortal.CreateChild<TLRepairGroupComponent>();
		}

        private TLRepairGroupComponent()
        { }

        #endregion factory method

		#region Data Access Portal

		private void Child_Create(Csla.Data.SafeDataReader rdr)
		{
			// The base create runs first, then MarkOld switches the object to the stored state,
			// then Fetch loads the row. With this order the object starts neither new nor changed,
			// so an unedited row is not written back.
			this.Child_Create();
			this.MarkOld();
			this.Fetch(rdr);
		}

		/// <summary>
		/// Copies one row into the fields with LoadProperty, which does not mark the object
		/// changed.
		/// </summary>
		private void Fetch(Csla.Data.SafeDataReader rdr)
		{
			this.LoadProperty(RepairGroupComponentIDProperty, rdr.GetInt32("RepairGroupComponentID"));
			this.LoadProperty(RepairGroupIDProperty, rdr.GetInt32("RepairGroupID"));
			this.LoadProperty(RepairComponentIDProperty, rdr.GetInt32("RepairComponentID"));
			// The reader value loads into a nullable property; a null in the column loads as null.
			int warrantyTypeOrdinal = rdr.GetOrdinal("AssetWarrantyTypeID");
			this.LoadProperty(AssetWarrantyTypeIDProperty, rdr.IsDBNull(warrantyTypeOrdinal) ? (int?)null : rdr.GetInt32(warrantyTypeOrdinal));
			this.LoadProperty(GroupDescProperty, rdr.GetString("GroupDesc"));
			this.LoadProperty(ComponentProperty, rdr.GetString("Component"));
			this.LoadProperty(ComponentDescProperty, rdr.GetString("ComponentDesc"));
			// Built from the two values just loaded, so it must come after them. For Component
			// "A1" and ComponentDesc "Pump" it holds "A1 Pump".
			this.LoadProperty(ComponentDescExProperty, string.Format("{0} {1}", Component, ComponentDesc));
			this.LoadProperty(AssetWarrantyTypeProperty, rdr.GetString("AssetWarrantyType"));
			this.LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
			this.LoadProperty(IsComponentObsoleteProperty, rdr.GetBoolean("IsComponentObsolete"));
		}

		/// <summary>
		/// Inserts the link row, loads the new key from the output parameter, then marks the object
		/// old so a later save goes to Child_Update instead of inserting again.
		/// </summary>
		private void Child_Insert()
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure,
				"faster.TLRepairGroupComponentInsert"))
			{
				// parameters
				cmd.Parameters.Add(ctx.CreateOutParameter("@p_RepairGroupComponentID", DbType.Int32));
				// Sends the parent group, component, warranty type and obsolete flag. The
				// display-only columns are left out.
				cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupID", this.ReadProperty(RepairGroupIDProperty)));
				cmd.Parameters.Add(ctx.CreateParameter("@p_RepairComponentID", this.ReadProperty(RepairComponentIDProperty)));
				cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyTypeID", this.ReadProperty(AssetWarrantyTypeIDProperty)));
				cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", this.ReadProperty(IsObsoleteProperty)));
				// execute and fetch returned values
				Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), false, ExceptionResources.TLRepairGroupComponentNew, this);
				// load child object ID
				this.LoadProperty(RepairGroupComponentIDProperty, (int)cmd.Parameters["@p_RepairGroupComponentID"].Value);
			}
			// mark old
			this.MarkOld();
		}

		/// <summary>
		/// Sends the same four columns as insert, and its rows-affected check receives true where
		/// insert passes false. MarkOld afterward clears the changed state.
		/// </summary>
		private void Child_Update()
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure,
				"faster.TLRepairGroupComponentUpdate"))
			{
				// parameters
				cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupID", this.ReadProperty(RepairGroupIDProperty)));
				cmd.Parameters.Add(ctx.CreateParameter("@p_RepairComponentID", this.ReadProperty(RepairComponentIDProperty)));
				cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyTypeID", this.ReadProperty(AssetWarrantyTypeIDProperty)));
				cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", this.ReadProperty(IsObsoleteProperty)));
				// execute
				Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLRepairGroupComponentUpdate, this);
			}
			// mark old
			this.MarkOld();
		}

		/// <summary>
		/// Both delete paths run the same procedure, keyed by this row's own ID.
		/// </summary>
		private void Child_DeleteSelf()
		{
			Child_Delete();
		}

		private void Child_Delete()
		{
			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure,
				"faster.TLRepairGroupComponentDelete"))
			{
				// parameters
				cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentID", this.ReadProperty(RepairGroupComponentIDProperty)));
				// delete
				Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), false, ExceptionResources.TLRepairGroupComponentDelete, this);
			}
		}

		#endregion Data Access Portal

		#region Business Properties

		/// <summary>
		/// Key set only from the reader or from the insert output. It is 0 on a new child before
		/// its insert.
		/// </summary>
		private static readonly PropertyInfo<int> RepairGroupComponentIDProperty = RegisterProperty<int>(typeof(TLRepairGroupComponent), new PropertyInfo<int>("RepairGroupComponentID", "Group Component ID"));
		/// <summary>
		/// Gets the Group Component ID.
		/// </summary>
		public int RepairGroupComponentID
		{
			get
			{
				return this.GetProperty(RepairGroupComponentIDProperty);
			}
		}

		private static readonly PropertyInfo<int> RepairGroupIDProperty = RegisterProperty<int>(typeof(TLRepairGroupComponent), new PropertyInfo<int>("RepairGroupID", "Group ID"));
		/// <summary>
		/// Gets or sets the Group ID.
		/// </summary>
		public int RepairGroupID
		{
			get
			{
				return this.GetProperty(RepairGroupIDProperty);
			}
			set
			{
				this.SetProperty(RepairGroupIDProperty, value);
			}
		}

		private static readonly PropertyInfo<int> RepairComponentIDProperty = RegisterProperty<int>(typeof(TLRepairGroupComponent), new PropertyInfo<int>("RepairComponentID", "Component ID"));
		/// <summary>
		/// Gets or sets the Component ID.
		/// </summary>
		public int RepairComponentID
		{
			get
			{
				return this.GetProperty(RepairComponentIDProperty);
			}
			set
			{
				this.SetProperty(RepairComponentIDProperty, value);
			}
		}

		/// <summary>
		/// Nullable, so a link with no warranty type holds null rather than 0. Fetch loads a null
		/// column as null.
		/// </summary>
		private static readonly PropertyInfo<int?> AssetWarrantyTypeIDProperty = RegisterProperty<int?>(typeof(TLRepairGroupComponent), new PropertyInfo<int?>("AssetWarrantyTypeID", "Asset Warranty Type ID"));
		/// <summary>
		/// Gets or sets the Asset Warranty Type ID.
		/// </summary>
		public int? AssetWarrantyTypeID
		{
			get
			{
				return this.GetProperty(AssetWarrantyTypeIDProperty);
			}
			set
			{
				this.SetProperty(AssetWarrantyTypeIDProperty, value);
			}
		}

		/// <summary>
		/// Filled only from the row and never saved, so it shows the group description as it was
		/// when loaded.
		/// </summary>
		public static readonly PropertyInfo<string> GroupDescProperty = RegisterProperty<string>(typeof(TLRepairGroupComponent), new PropertyInfo<string>("GroupDesc", "Group Description"));
		/// <summary>
		/// Gets the Group Desc.
		/// </summary>
		public string GroupDesc
		{
			get
			{
				return this.GetProperty(GroupDescProperty);
			}
		}

		public static readonly PropertyInfo<string> ComponentProperty = RegisterProperty<string>(typeof(TLRepairGroupComponent), new PropertyInfo<string>("Component", "Component"));
		/// <summary>
		/// Gets the Component.
		/// </summary>
		public string Component
		{
			get
			{
				return this.GetProperty(ComponentProperty);
			}
		}

		public static readonly PropertyInfo<string> ComponentDescProperty = RegisterProperty<string>(typeof(TLRepairGroupComponent), new PropertyInfo<string>("ComponentDesc", "Component Description"));
		/// <summary>
		/// Gets the Component Desc.
		/// </summary>
		public string ComponentDesc
		{
			get
			{
				return this.GetProperty(ComponentDescProperty);
			}
		}

		/// <summary>
		/// Combined code and description built in Fetch. Its setter changes only the display value,
		/// since no save sends it.
		/// </summary>
		public static readonly PropertyInfo<string> ComponentDescExProperty = RegisterProperty<string>(typeof(TLRepairGroupComponent), new PropertyInfo<string>("ComponentDescEx", "Component Code And Description"));
		/// <summary>
		/// Gets or sets the ComponentDesc And CodeEx.
		/// </summary>
		public string ComponentDescEx
		{
			get
			{
				return this.GetProperty(ComponentDescExProperty);
			}
			set
			{
				this.SetProperty(ComponentDescExProperty, value);
			}
		}

		/// <summary>
		/// Loaded from the row for display. Setting it does not change the stored warranty type,
		/// which is saved only through AssetWarrantyTypeID.
		/// </summary>
		public static readonly PropertyInfo<string> AssetWarrantyTypeProperty = RegisterProperty<string>(typeof(TLRepairGroupComponent), new PropertyInfo<string>("AssetWarrantyType", "Asset Warranty Type"));
		/// <summary>
		/// Gets or sets the Asset Warranty Type.
		/// </summary>
		public string AssetWarrantyType
		{
			get
			{
				return this.GetProperty(AssetWarrantyTypeProperty);
			}
			set
			{
				this.SetProperty(AssetWarrantyTypeProperty, value);
			}
		}

		/// <summary>
		/// Registered from the property expression, so its name comes from IsObsolete itself. This
		/// flag is the one sent on insert and update.
		/// </summary>
		public static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
		/// <summary>
		/// Gets or sets the Is Obsolete.
		/// </summary>
		public bool IsObsolete
		{
			get
			{
				return this.GetProperty(IsObsoleteProperty);
			}
			set
			{
				this.SetProperty(IsObsoleteProperty, value);
			}
		}

		/// <summary>
		/// Read-only flag loaded from the row and never sent on save. Only IsObsolete above is
		/// written.
		/// </summary>
		public static readonly PropertyInfo<bool> IsComponentObsoleteProperty = RegisterProperty<bool>(c => c.IsComponentObsolete);
		/// <summary>
		/// Gets the Is Component Obsolete.
		/// </summary>
		public bool IsComponentObsolete
		{
			get
			{
				return this.GetProperty(IsComponentObsoleteProperty);
			}
		}

        /// <summary>
        /// Identity reported to the framework. A child not yet inserted reports 0.
        /// </summary>
        protected override object GetIdValue()
        {
            return RepairGroupComponentID;
        }

		#endregion Business Properties
	}
}
