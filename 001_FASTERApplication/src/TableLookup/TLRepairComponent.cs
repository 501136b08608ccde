/*
 * Maps one repair-component lookup row to an editable object and adds commands that tie component
 * rows to an SaID. Reading a row through Fetch stores the loaded Component and ComponentDesc as
 * "original" values and stores a checksum of the loaded fields. Insert, update and delete run
 * duplicate and concurrency checks before their stored procedure. Those checks query the database
 * again and compare against that saved state, which each successful write refreshes. The three
 * nested command classes run through DataPortal.Execute. They create, rename or delete component
 * rows, together with the group-component and group-component-action rows that hang off them.
 */
using System;
using System.Text;
using System.Web;

using Csla;
using Csla.Data;
using System.Data;
using System.Security.Principal;
using System.Security.Cryptography;
using System.Linq.Expressions;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Repair Component
    /// </summary>
    [Serializable()]
    public class TLRepairComponent : BusinessBase<TLRepairComponent>
    {

        #region Business Methods
        
		/// <summary>
		/// The key is read-only here. It is only filled through LoadProperty, from a fetched row in
		/// Fetch or from the insert procedure's output parameter, so a new object reads 0 until
		/// DataPortal_Insert finishes.
		/// </summary>
		public static readonly PropertyInfo<int> RepairComponentIDProperty = RegisterProperty<int>(typeof(TLRepairComponent), new PropertyInfo<int>("RepairComponentID", "ID"));
		public int RepairComponentID
		{
			get { return GetProperty(RepairComponentIDProperty); }
		}
		
		/// <summary>
		/// Limited to 3 characters and required by the rules in AddBusinessRules; its loaded or
		/// saved value is copied into OriginalComponent for CheckUpdate.
		/// </summary>
		public static readonly PropertyInfo<string> ComponentProperty = RegisterProperty<string>(typeof(TLRepairComponent), new PropertyInfo<string>("Component", "Component"));
        /// <summary>
        /// Gets and sets the Component value.
        /// </summary>
        public string Component
        {
            get { return GetProperty(ComponentProperty); }
            set { SetProperty(ComponentProperty, value); }
        }
		
		public static readonly PropertyInfo<string> ComponentDescProperty = RegisterProperty<string>(typeof(TLRepairComponent), new PropertyInfo<string>("ComponentDesc", "Component Description"));
        /// <summary>
        /// Gets and sets the ComponentDesc value.
        /// </summary>
        public string ComponentDesc
        {
            get { return GetProperty(ComponentDescProperty); }
            set { SetProperty(ComponentDescProperty, value); }
        }
		
		public static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLRepairComponent), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Gets and sets the IsObsolete value.
        /// </summary>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Registered through a lambda rather than an explicit name string, so the property name
        /// follows the IsDefault member itself; its friendly name is not set here.
        /// </summary>
        public static readonly PropertyInfo<bool> IsDefaultProperty = RegisterProperty<bool>(c => c.IsDefault);
        /// <summary>
        /// Gets and sets the IsDefault value.
        /// </summary>
        public bool IsDefault
        {
            get { return GetProperty(IsDefaultProperty); }
            set { SetProperty(IsDefaultProperty, value); }
        }

		/// <summary>
		/// Only read by the concurrency check, which compares this stored checksum with one
		/// recomputed from a fresh read of the same row; callers cannot set it.
		/// </summary>
		[NotUndoable()]
		public static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLRepairComponent), new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

		/// <summary>
        /// Original Component value
		/// </summary>
		public static readonly PropertyInfo<string> OriginalComponentProperty = RegisterProperty<string>(typeof(TLRepairComponent), new PropertyInfo<string>("OriginalComponent", "Original Component"));
		/// <summary>
		/// The Component value as last fetched or saved. CheckUpdate compares against it, so it
		/// must not follow edits until a write succeeds.
		/// </summary>
		public string OriginalComponent
		{
			get { return GetProperty(OriginalComponentProperty); }
		}
		
		/// <summary>
        /// Original ComponentDesc value
		/// </summary>
		public static readonly PropertyInfo<string> OriginalComponentDescProperty = RegisterProperty<string>(typeof(TLRepairComponent), new PropertyInfo<string>("OriginalComponentDesc", "Original Component Description"));
		/// <summary>
		/// The ComponentDesc counterpart of OriginalComponent, refreshed only by Fetch,
		/// DataPortal_Insert and DataPortal_Update.
		/// </summary>
		public string OriginalComponentDesc
		{
			get { return GetProperty(OriginalComponentDescProperty); }
		}

        /// <summary>
        /// Returns the primary ID value for the object.
        /// </summary>
        /// <returns>Current ID</returns>
        protected override object GetIdValue()
        {
            return RepairComponentID;
        }

         /// <summary>
         /// Nullable because a component need not be linked; Fetch reads it with GetNullableInt32
         /// and SetValues passes it straight to the insert and update procedures.
         /// </summary>
         public static readonly PropertyInfo<int?> SaIDProperty = RegisterProperty<int?>(c => c.SaID);
         public int? SaID
         {
             get { return GetProperty(SaIDProperty); }
             set { SetProperty(SaIDProperty, value); }
         }

        #endregion

        #region Constructors

        /// <summary>
        /// Private so callers go through NewTLRepairComponent, Get or the data portal instead of
        /// constructing the object directly.
        /// </summary>
        private TLRepairComponent()
        {
        }

        /// <summary>
        /// Builds an object straight from a reader row that is already positioned; CheckConcurrency
        /// uses it to rebuild the current database state for comparison.
        /// </summary>
        internal TLRepairComponent(NullableDataReader rdr)
        {
            // Marked old before loading so the object counts as an existing row, not a new one.
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region Validation Rules


        /// <summary>
        /// Add the business rules for this type of objec
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // Component is required and may hold at most 3 characters, so "ABCD" breaks the rule;
            // ComponentDesc is required with at most 60 characters.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(ComponentProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(ComponentProperty, 3));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(ComponentDescProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(ComponentDescProperty, 60));
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Each of the four permission methods returns true, so the security checks in the factory
        /// methods and Save never throw as written.
        /// </summary>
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
        #endregion

        #region Factory Methods

        /// <summary>
        /// Create new TLRepairComponent
        /// </summary>
        public static TLRepairComponent NewTLRepairComponent()
        {
			// Checks permission before asking the data portal to create an instance.
			if (!CanAddObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLRepairComponent"));
			return DataPortal.Create<TLRepairComponent>();
        }

        /// <summary>
        /// Get TLRepairComponent
        /// </summary>
        /// <param name="repairComponentID">Unique Identifer</param>
        public static TLRepairComponent Get(int repairComponentID)
        {
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLRepairComponent"));
			// Fetches by key through DataPortal_Fetch, which throws a DataPortalException when no
			// row matches.
			return DataPortal.Fetch<TLRepairComponent>(repairComponentID);
        }

        #endregion

        #region Save Override

        /// <summary>
        /// Declared with new, so it replaces the base Save only when called through a
        /// TLRepairComponent reference; a call through a base-typed reference skips these checks.
        /// </summary>
        public new TLRepairComponent Save()
        {
            // Checks run in this order: delete permission for deleted objects, add permission for
            // new objects, then edit permission for every save.
            if (IsDeleted && !CanDeleteObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLRepairComponent"));
            if (IsNew && !CanAddObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLRepairComponent"));
            if (!CanEditObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLRepairComponent"));

            return base.Save();
        }

        #endregion

        #region Data Access

        #region Fetch

        /// <summary>
        /// The criteria is the RepairComponentID that Get passes in. The fetch procedure is called
        /// with only that key, and the first row returned is loaded.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairComponentGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairComponentID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);

                        }
                        else
                        {
                            // An empty result is an error here, not a null object.
                            throw new DataPortalException(ExceptionResources.TLRepairComponentGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads every column without running rules. It then copies the loaded Component and
        /// ComponentDesc into the original-value properties and records the checksum that
        /// CheckConcurrency will later compare.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(RepairComponentIDProperty, rdr.GetInt32("RepairComponentID"));
            LoadProperty(ComponentProperty, rdr.GetString("Component"));
            LoadProperty(ComponentDescProperty, rdr.GetString("ComponentDesc"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(IsDefaultProperty, rdr.GetBoolean("IsDefault"));
            LoadProperty(OriginalComponentProperty, Component);
            LoadProperty(OriginalComponentDescProperty, ComponentDesc);
            // SaID is assigned through its setter, so this block turns off the property checks for
            // that assignment while the row loads.
            using (BypassPropertyChecks)
            {
                SaID = rdr.GetNullableInt32("SaID");
            }
            // The checksum is taken after all loaded fields are set, SaID included, so it covers
            // the row as read.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }


        #endregion
		
        #region Transactional Methods
        #region Insert

        /// <summary>
        /// Runs in a transaction scope, so the duplicate check and the insert share one
        /// transaction.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Throws before any write if the component code or the description already exists.
                CheckInsert(Component, ComponentDesc);
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairComponentInsert"))
                {
                    SetValues(cm, cmd);
                    // The procedure returns the new key through this output parameter; it is read
                    // back after execution.
                    cmd.Parameters.Add(cm.CreateOutParameter("@p_RepairComponentID", DbType.Int32));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLRepairComponentNew, this);
                    // Cast straight to int, so the procedure must set the output value on success.
                    LoadProperty(RepairComponentIDProperty, (int)cmd.Parameters["@p_RepairComponentID"].Value);
                    // Refreshes the originals and the checksum so that a following update of this
                    // same instance compares against the values just written.
                    LoadProperty(OriginalComponentProperty, Component);
                    LoadProperty(OriginalComponentDescProperty, ComponentDesc);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }


        #endregion

        #region Update

        /// <summary>
        /// Concurrency is checked first, then duplicates, then the update runs. All three share the
        /// transaction scope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                CheckConcurrency(ReadProperty(RepairComponentIDProperty));
                // Skips the duplicate lookup entirely when neither Component nor ComponentDesc
                // differs from its original value.
                CheckUpdate(Component, ComponentDesc);
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairComponentUpdate"))
                {
                    SetValues(cm, cmd);

                    // The key is added after the shared value parameters; the insert path adds it
                    // instead as an output parameter.
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairComponentID", ReadProperty(RepairComponentIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLRepairComponentUpdate, this);
                    // After a successful update the originals and checksum move forward, so a
                    // second save of the same instance passes the concurrency check.
                    LoadProperty(OriginalComponentProperty, Component);
                    LoadProperty(OriginalComponentDescProperty, ComponentDesc);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Shared by insert and update so both procedures receive the same five value parameters,
        /// read without authorization checks.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_Component", ReadProperty(ComponentProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ComponentDesc", ReadProperty(ComponentDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsDefault", ReadProperty(IsDefaultProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SaID", ReadProperty(SaIDProperty)));
        }

        #endregion

        #region Conditional Save

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Deletes by the object's own key; the concurrency check inside compares this object's
            // stored checksum.
            DataPortal_Delete(ReadProperty(RepairComponentIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Re-reads the row and throws if it is gone or its checksum differs, so a row
                // changed elsewhere since this object loaded is not deleted.
                CheckConcurrency(criteria);
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairComponentDelete"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairComponentID", criteria));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLRepairComponentDelete, this);
                }
            }
        }


        #endregion
        #endregion

        #region Private Methods

        /// <summary>
        /// Looks up the code and the description as two separate exact-match queries. A match on
        /// either one rejects the insert.
        /// </summary>
        private void CheckInsert(string component, string componentDesc)
        {
            bool existInfo = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairComponentGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_IsExactMatch", true));
                    cmd.Parameters.Add(cm.CreateParameter("@p_Component", component));

                    // Any non-null scalar result counts as an existing row.
                    existInfo = object.Equals(cmd.ExecuteScalar(), null).Equals(false);

                    // The description query only runs when the component lookup found nothing.
                    if (existInfo.Equals(false))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_ComponentDesc", componentDesc));
                        // The same command is re-executed with the description added and the
                        // component parameter set to null, so the second call carries only the
                        // description as a value.
                        cmd.Parameters["@p_Component"].Value = null;

                        existInfo = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                }
            }

            // Both lookups share the same flag, so one exception covers either kind of duplicate.
            if (existInfo)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Checks only the field or fields that changed, so saving a row with unchanged code and
        /// description never trips over that row itself.
        /// </summary>
        private void CheckUpdate(string component, string componentDesc)
        {
            bool valueExist = false;

            // Compares original against new for both values. The returned state picks which
            // lookups run below.
            ChangeState isUpdate = Function.GetChangeState(ReadProperty(OriginalComponentProperty),
                component,
                ReadProperty(OriginalComponentDescProperty),
                componentDesc);

            // Nothing changed in either value, so no lookup is needed.
            if (isUpdate.Equals(ChangeState.NoChange))
                return;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairComponentGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_IsExactMatch", true));

                    // With only the code changed, only the code is searched; with only the
                    // description changed, only the description is searched.
                    if (isUpdate.Equals(ChangeState.ParamOneOnly))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_Component", component));

                        valueExist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                    else if (isUpdate.Equals(ChangeState.ParamTwoOnly))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_ComponentDesc", componentDesc));

                        valueExist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                    else
                    {
                        // Both values changed: the code is searched first, then the description,
                        // as in CheckInsert.
                        cmd.Parameters.Add(cm.CreateParameter("@p_Component", component));

                        valueExist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);

                        if (valueExist.Equals(false))
                        {
                            cmd.Parameters.Add(cm.CreateParameter("@p_ComponentDesc", componentDesc));
                            cmd.Parameters["@p_Component"].Value = null;

                            valueExist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                        }
                    }
                }
            }

            if (valueExist)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Re-reads the row by key into a separate instance, whose Fetch computes a checksum the
        /// same way this object's did. Any difference in the loaded fields makes the two values
        /// unequal.
        /// </summary>
        private void CheckConcurrency(int repairComponentID)
        {
            TLRepairComponent current = null;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairComponentGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_RepairComponentID", repairComponentID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            // The internal reader constructor marks the copy old and loads it
                            // through the same Fetch.
                            current = new TLRepairComponent(rdr);
                        }
                    }
                }
            }

            // A missing row gets its own not-exist message, separate from the concurrency message.
            if (object.Equals(current, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLRepairComponent"), this);
            }
            else
            {
                // For example, if another user edited ComponentDesc after this object loaded, the
                // fresh checksum differs from the stored one and the save is refused.
                if (ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
                {
                    throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLRepairComponent"), this);
                }
            }
        }

        #endregion

        #endregion
    
        #region SA TL

        /// <summary>
        /// Each static entry point wraps its arguments in a command and runs it through
        /// DataPortal.Execute.
        /// </summary>
        public static void UpdateSATLRepair(int saID, string sa, string originalSa)
        {
            DataPortal.Execute(new UpdateSATLRepairCommand(saID, sa, originalSa));
        }

        public static void DeleteSATLRepair(int saID)
        {
            DataPortal.Execute(new DeleteSATLRepairCommand(saID));
        }

        /// <summary>
        /// This overload creates a new component row from a code and description.
        /// </summary>
        public static void CreateSATLRepair(int saID, string component, string componentDescription)
        {
            DataPortal.Execute(new CreateSATLRepairCommand(saID, component, componentDescription));
        }

        /// <summary>
        /// This overload links an existing component, by its ID, to the SaID.
        /// </summary>
        public static void CreateSATLRepair(int SaID, int ComponentID)
        {
            DataPortal.Execute(new CreateSATLRepairCommand(SaID, ComponentID));
        }

        /// <summary>
        /// Rewrites the description of the component row whose code is the SaID in text form and
        /// whose description still equals the old value.
        /// </summary>
        [Serializable()]
        private class UpdateSATLRepairCommand : CommandBase<UpdateSATLRepairCommand>
        {
            #region Member Variables

            private readonly int _saID;
            private readonly string _sa = string.Empty;
            private readonly string _originalSa = string.Empty;

            #endregion

            #region Constructors

            /// <summary>
            /// sa is the new description and originalSa the value it must currently have for the
            /// update to match.
            /// </summary>
            public UpdateSATLRepairCommand(int saID, string sa, string originalSa)
            {
                _saID = saID;
                _sa = sa;
                _originalSa = originalSa;
            }

            #endregion

            #region Data Access

            protected override void DataPortal_Execute()
            {
                // The SaID is turned into text and used as the component code, so SaID 42 is
                // matched against Component "42".
                CheckUpdate(_saID.ToString(), _sa);

                // The extra ComponentDesc condition means nothing is updated when the stored
                // description no longer equals originalSa.
                string sqlCommand = "UPDATE faster.TLRepairComponent Set ComponentDesc = @p_ComponentDesc Where Component= @p_Component AND ComponentDesc = @p_OrgComponentDesc;";

                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.Text, sqlCommand))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_ComponentDesc", _sa));
                        cmd.Parameters.Add(cm.CreateParameter("@p_Component", _saID.ToString()));
                        cmd.Parameters.Add(cm.CreateParameter("@p_OrgComponentDesc", _originalSa));

                        cmd.ExecuteNonQuery(true);
                    }
                }
            }

            /// <summary>
            /// Unlike the outer CheckUpdate, this sends the code and the new description together
            /// in a single query.
            /// </summary>
            private void CheckUpdate(string component, string componentDesc)
            {
                bool valueExist = false;

                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairComponentGet"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_IsExactMatch", true));
                        cmd.Parameters.Add(cm.CreateParameter("@p_Component", component));
                        cmd.Parameters.Add(cm.CreateParameter("@p_ComponentDesc", componentDesc));

                        // Any non-null result rejects the rename with the edit-specific message.
                        valueExist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                }

                if (valueExist)
                    throw new DataPortalException(StringResources.ComponentAlreadyExistForEditSA, this);
            }

            #endregion
        }

        /// <summary>
        /// Removes a component linked to an SaID together with its group components and their
        /// actions. Children are deleted before the rows they reference, all inside one transaction
        /// scope.
        /// </summary>
        [Serializable()]
        private class DeleteSATLRepairCommand : CommandBase<DeleteSATLRepairCommand>
        {
            #region Member Variables

            /// <summary>
            /// Stays 0 when no component is found for the SaID; the deletes below then run with key
            /// 0.
            /// </summary>
            private int _repairComponentID = 0;
            private int _repairGroupComponentID = 0;
            private readonly int _saID;

            #endregion

            #region Constructors

            public DeleteSATLRepairCommand(int saID)
            {
                _saID = saID;
            }

            #endregion

            #region Data Access

            /// <summary>
            /// All five statements share one transaction scope.
            /// </summary>
            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairComponentGet"))
                    {
                        // The SaID is passed as text to the lookup procedure here, but as an int
                        // to the final delete.
                        cmd.Parameters.Add(cm.CreateParameter("@p_SaID", _saID.ToString()));

                        using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            if (rdr.Read())
                            {
                                // Only the first row's key is kept, and that key drives the two
                                // child deletes.
                                _repairComponentID = rdr.GetInt32("RepairComponentID");
                            }
                        }
                    }

                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupComponentGet"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_RepairComponentID", _repairComponentID));

                        using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            // Only the first group component is read here; the action delete below
                            // covers every group component of the component.
                            if (rdr.Read())
                            {
                                _repairGroupComponentID = rdr.GetInt32("RepairGroupComponentID");
                            }
                        }
                    }

                    // Action rows are removed first, through a subquery over every group component
                    // of the component.
                    string sqlCommand = "DELETE FROM faster.TLRepairGroupComponentAction Where RepairGroupComponentID IN (SELECT RepairGroupComponentID FROM faster.TLRepairGroupComponent Where RepairComponentID= @p_RepairComponentID)";

                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.Text, sqlCommand))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_RepairComponentID", _repairComponentID));
                        cmd.ExecuteNonQuery(true);
                    }

                    // Group components go next, after the actions that point at them are gone.
                    sqlCommand = "DELETE FROM faster.TLRepairGroupComponent Where RepairComponentID= @p_RepairComponentID";

                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.Text, sqlCommand))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_RepairComponentID", _repairComponentID));
                        cmd.ExecuteNonQuery(true);
                    }

                    // The component rows are deleted by SaID rather than by the key read above.
                    sqlCommand = "DELETE FROM faster.TLRepairComponent Where SaID= @p_SaID";
                    
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.Text, sqlCommand))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_SaID", _saID));
                        cmd.ExecuteNonQuery(true);
                    }
                }

            }

            #endregion
        }

        /// <summary>
        /// Links a component to an SaID and makes sure the chain below it exists: a group-component
        /// row in the "SA" group and a group-component-action row for the "PER" action. Missing
        /// rows are created.
        /// </summary>
        [Serializable()]
        private class CreateSATLRepairCommand : CommandBase<CreateSATLRepairCommand>
        {
            #region Member Variables

            /// <summary>
            /// These IDs start at 0, and 0 means "not found yet". The steps below fill them in
            /// order, because each insert needs the IDs found before it.
            /// </summary>
            private int _repairGroupID = 0;
            private int _repairComponentID = 0;
            private int _repairGroupComponentID = 0;
            private int _repairActionID = 0;

            private readonly int _saID;
            private readonly string _component = string.Empty;
            private readonly string _componentDescription = string.Empty;
            private int _repairGroupComponentActionID;

            #endregion

            #region Constructors

            /// <summary>
            /// Used for a new component; _repairComponentID stays 0, which sends Execute down the
            /// insert path.
            /// </summary>
            public CreateSATLRepairCommand(int saID, string component, string componentDescription)
            {
                _saID = saID;
                _component = component;
                _componentDescription = componentDescription;
            }

            /// <summary>
            /// Used for an existing component; a non-zero ID sends Execute down the update path.
            /// </summary>
            public CreateSATLRepairCommand(int saID, int componentID)
            {
                _repairComponentID = componentID;
                _saID = saID;
            }

            #endregion

            #region Data Access

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    //Variable to determine that repair component from the SA is newly created.
                    bool isSANew = false;

                    //Create TLRepairComponent if repair component from SA not in database.
                    if (_repairComponentID == 0)
                    {
                        isSANew = true;

                        // Refuses to insert when the code or the description already exists.
                        CheckInsert(_component, _componentDescription);

                        using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairComponentInsert"))
                        {
                            cmd.Parameters.Add(cm.CreateParameter("@p_Component", _component));
                            cmd.Parameters.Add(cm.CreateParameter("@p_ComponentDesc", _componentDescription));
                            cmd.Parameters.Add(cm.CreateParameter("@p_IsObsolete", false));
                            cmd.Parameters.Add(cm.CreateParameter("@p_IsDefault", false));
                            cmd.Parameters.Add(cm.CreateParameter("@p_SaID", _saID));
                            cmd.Parameters.Add(cm.CreateOutParameter("@p_RepairComponentID", DbType.Int32));

                            Function.CheckRowsAffected(cmd.ExecuteNonQuery(true),
                                true,
                                ExceptionResources.TLRepairComponentNew,
                                this);

                            // For example, CreateSATLRepair(7, "XYZ", "Pump") inserts a row with
                            // SaID 7, and the new key returned here feeds the group-component
                            // insert.
                            _repairComponentID = (int)cmd.Parameters["@p_RepairComponentID"].Value;
                        }
                    }
                    else
                    {
                        //Update SA ID for repair component get from SA that already in database.
                        TLRepairComponent record = TLRepairComponent.Get(_repairComponentID);

                        // The existing row is loaded and saved through the business object, so its
                        // validation and concurrency checks run for this link.
                        record.SaID = _saID;

                        record.Save();
                    }

                    //Get Repair Group ID of the SA group
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupGet"))
                    {
                        // Only the first row returned for the "SA" group is used; if none is
                        // found, the ID stays 0.
                        cmd.Parameters.Add(cm.CreateParameter("@p_Group", "SA"));

                        using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            if (rdr.Read())
                            {
                                _repairGroupID = rdr.GetInt32("RepairGroupID");
                            }
                        }
                    }
                        
                    // Get existing repair group component for a repair component already in the database.
                    if (!isSANew)
                    {
                        // A brand-new component has no group components yet, so the lookup runs
                        // only for existing ones.
                        _repairGroupComponentID = GetRepairGroupComponentID();
                    }

                    // Inserted when the lookup found nothing, and always inserted for a new
                    // component.
                    if (_repairGroupComponentID == 0)
                    {
                        //Create TLRepairGroupComponent for repair component get from SA 
                        using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "[faster].[TLRepairGroupComponentInsert]"))
                        {
                            cmd.Parameters.Add(cm.CreateOutParameter("@p_RepairGroupComponentID", DbType.Int32));
                            cmd.Parameters.Add(cm.CreateParameter("@p_RepairGroupID", _repairGroupID));
                            cmd.Parameters.Add(cm.CreateParameter("@p_RepairComponentID", _repairComponentID));
                            cmd.Parameters.Add(cm.CreateParameter("@p_AssetWarrantyTypeID", null));
                            cmd.Parameters.Add(cm.CreateParameter("@p_IsObsolete", false));
                            cmd.Parameters.Add(cm.CreateParameter("@p_MapGroupComponentActionByComponentAction", false));

                            Function.CheckRowsAffected(cmd.ExecuteNonQuery(true),
                                true,
                                ExceptionResources.TLRepairGroupComponentNew,
                                this);

                            // The new group-component key is needed by the action lookup and the
                            // action insert.
                            _repairGroupComponentID = (int)cmd.Parameters["@p_RepairGroupComponentID"].Value;
                        }
                    }



                    //Get repair action id
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairActionGet"))
                    {
                        // As with the group, only the first row for the "PER" action is read.
                        cmd.Parameters.Add(cm.CreateParameter("@p_Action", "PER"));

                        using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            if (rdr.Read())
                            {
                                _repairActionID = rdr.GetInt32("RepairActionID");
                            }
                        }
                    }

                    //Get existing repair group component action.
                    if (!isSANew)
                    {
                        // Looked up only for existing components, for the same reason as the
                        // group-component lookup.
                        _repairGroupComponentActionID = GetRepairGroupComponentActionID();
                    }

                    // A zero ID means no matching action row, so one is inserted; for a new
                    // component this always happens.
                    if (_repairGroupComponentActionID == 0)
                    {
                        //Create TLRepairGroupComponentAction for repair component get from SA 
                        using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairGroupComponentActionInsert"))
                        {

                            cmd.Parameters.Add(cm.CreateOutParameter("@p_RepairGroupComponentActionID", DbType.Int32));
                            cmd.Parameters.Add(cm.CreateParameter("@p_RepairGroupComponentID", _repairGroupComponentID));
                            cmd.Parameters.Add(cm.CreateParameter("@p_RepairActionID", _repairActionID));
                            cmd.Parameters.Add(cm.CreateParameter("@p_IsObsolete", false));

                            Function.CheckRowsAffected(cmd.ExecuteNonQuery(true),
                                true,
                                ExceptionResources.TLRepairGroupComponentActionNew,
                                this);
                        }
                    }
                }
            }

            /// <summary>
            /// Same two-step lookup as the outer CheckInsert, code first and then description, but
            /// it throws with the add-specific message.
            /// </summary>
            private void CheckInsert(string component, string componentDesc)
            {
                bool existInfo = false;

                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLRepairComponentGet"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_IsExactMatch", true));
                        cmd.Parameters.Add(cm.CreateParameter("@p_Component", component));

                        existInfo = object.Equals(cmd.ExecuteScalar(), null).Equals(false);

                        if (existInfo.Equals(false))
                        {
                            cmd.Parameters.Add(cm.CreateParameter("@p_ComponentDesc", componentDesc));
                            // The component parameter is set to null so the second run carries
                            // only the description.
                            cmd.Parameters["@p_Component"].Value = null;

                            existInfo = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                        }
                    }
                }

                // Both lookups share this flag, so one message covers either kind of duplicate.
                if (existInfo)
                    throw new DataPortalException(StringResources.ComponentAlreadyExistForAddSA, this);
            }

            /// <summary>
            /// Get repair group component action
            /// </summary>
            private int GetRepairGroupComponentActionID()
            {
                // Returns 0 when no matching action row is found, and the caller then inserts one.
                int repairGroupComponentActionID = 0;

                try
                {
                    repairGroupComponentActionID = TLRepairGroupComponentActionInfo.GetInfo(
                        _repairGroupComponentID,
                        _repairActionID,
                        null,
                        true).RepairGroupComponentActionID;
                }
                catch (Exception e)
                {

                    // Only a DataPortalException whose message contains the
                    // TLRepairGroupComponentActionInfoGet resource text becomes 0. Every other
                    // exception is rethrown unchanged.
                    if (e is DataPortalException && e.Message.Contains(ExceptionResources.TLRepairGroupComponentActionInfoGet))
                    {
                        repairGroupComponentActionID = 0;
                    }
                    else
                    {
                        throw;
                    }
                }

                return repairGroupComponentActionID;
            }

            /// <summary>
            /// Get repair group component
            /// </summary>
            private int GetRepairGroupComponentID()
            {
                // Works the same way as GetRepairGroupComponentActionID, for the pair of group ID
                // and component ID.
                int repairGroupComponentID = 0;

                try
                {
                    repairGroupComponentID = TLRepairGroupComponentInfo.GetInfo(
                        _repairGroupID,
                        _repairComponentID).RepairGroupComponentID;
                }
                catch (Exception e)
                {

                    // The same message test, with the TLRepairGroupComponentInfoGet resource text,
                    // decides between returning 0 and rethrowing.
                    if (e is DataPortalException && e.Message.Contains(ExceptionResources.TLRepairGroupComponentInfoGet))
                    {
                        repairGroupComponentID = 0;
                    }
                    else
                    {
                        throw;
                    }
                }

                return repairGroupComponentID;
            }

            #endregion
        }
        #endregion

    }



}
