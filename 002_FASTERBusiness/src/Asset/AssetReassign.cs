/*
 * Records a department change for assets and updates asset number and organization, all through
 * stored procedures in a multi-tenant connection. The business object's insert writes one change
 * record and reads back the generated change ID and change date from output parameters. Two static
 * helpers run nested command objects through the data portal. One attaches each asset in a list to
 * a department change, taking the change ID as a parameter, and returns the assets whose call
 * succeeded. The other applies an AssetKeyChange and reports whether any row was affected. Create
 * and Save check permissions before any data portal call.
 */
using System;
using System.Data;
using System.Collections.Generic;
using FASTER.Application.Common;
using System.Security.Permissions;
using FASTER.Application.Security;
using Csla;
namespace FASTER.Business.Asset
{
    [Serializable()]
    public class AssetReassign : BusinessBase<AssetReassign>
    {

        #region Field

        /// <summary>
        /// Generated key of the change record. It is read-only and is only filled from the insert's
        /// output parameter, so it stays 0 until the object has been saved.
        /// </summary>
        private static readonly PropertyInfo<int> AssetDepartmentChangeIDProperty = RegisterProperty<int>(typeof(AssetReassign), new PropertyInfo<int>("AssetDepartmentChangeID", "Asset Department Change ID"));
        private static readonly PropertyInfo<string> OldDepartmentProperty = RegisterProperty<string>(typeof(AssetReassign), new PropertyInfo<string>("OldDepartment", "Old Department"));
        private static readonly PropertyInfo<string> NewDepartmentProperty = RegisterProperty<string>(typeof(AssetReassign), new PropertyInfo<string>("NewDepartment", "New Department"));
        private static readonly PropertyInfo<string> ApprovalReferenceProperty = RegisterProperty<string>(typeof(AssetReassign), new PropertyInfo<string>("ApprovalReference", "Approval Reference"));
        private static readonly PropertyInfo<string> ChangeCommentProperty = RegisterProperty<string>(typeof(AssetReassign), new PropertyInfo<string>("ChangeComment", "Change Comment"));
        /// <summary>
        /// Held in UTC: the setter converts to UTC and the getter converts back to local time.
        /// </summary>
        private static readonly PropertyInfo<DateTime> ChangeDateProperty = RegisterProperty<DateTime>(typeof(AssetReassign), new PropertyInfo<DateTime>("ChangeDate", "Change Date"));
        private static readonly PropertyInfo<int> ChangeUserIDProperty = RegisterProperty<int>(typeof(AssetReassign), new PropertyInfo<int>("ChangeUserID", "Change User ID"));
        /// <summary>
        /// Sent with the change record on insert. It is also passed separately to
        /// ReassignAssetsByDepartment, which sends it with each asset.
        /// </summary>
        private static readonly PropertyInfo<bool> IsWorkOrderUpdateProperty = RegisterProperty<bool>(typeof(AssetReassign), new PropertyInfo<bool>("IsWorkOrderUpdate", "Is Work Order Update"));
        #endregion // Field

        #region Business Properties and methods

        /// <summary>
        /// Gets the AssetDepartmentChangeID property.
        /// </summary>
        /// <value>The AssetDepartmentChangeID.</value>
        public int AssetDepartmentChangeID
        {
            get
            {
                return GetProperty<int>(AssetDepartmentChangeIDProperty);
            }
        }

        /// <summary>
        /// Gets or sets the OldDepartment property.
        /// </summary>
        /// <value>The OldDepartment.</value>
        public string OldDepartment
        {
            get
            {
                return GetProperty<string>(OldDepartmentProperty);
            }
            set
            {
                SetProperty<string>(OldDepartmentProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the NewDepartment property.
        /// </summary>
        /// <value>The NewDepartment.</value>
        public string NewDepartment
        {
            get
            {
                return GetProperty<string>(NewDepartmentProperty);
            }
            set
            {
                SetProperty<string>(NewDepartmentProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the ApprovalReference property.
        /// </summary>
        /// <value>The ApprovalReference.</value>
        public string ApprovalReference
        {
            get
            {
                return GetProperty<string>(ApprovalReferenceProperty);
            }
            set
            {
                SetProperty<string>(ApprovalReferenceProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the ChangeComment property.
        /// </summary>
        /// <value>The ChangeComment.</value>
        public string ChangeComment
        {
            get
            {
                return GetProperty<string>(ChangeCommentProperty);
            }
            set
            {
                SetProperty<string>(ChangeCommentProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the ChangeDate property.
        /// </summary>
        /// <value>The ChangeDate.</value>
        public DateTime ChangeDate
        {
            get
            {
                // Converts the stored UTC value to local time on every read. The value loaded from
                // the insert output is therefore also treated as UTC.
                return Function.ToLocalTime(GetProperty<DateTime>(ChangeDateProperty));
            }
            set
            {
                // Converts to UTC before storing, so callers supply local time. Any value set here
                // is replaced when the insert loads the procedure's own change date.
                SetProperty<DateTime>(ChangeDateProperty, Function.ToUtc(value));
            }
        }

        /// <summary>
        /// Gets or sets the ChangeUserID property.
        /// </summary>
        /// <value>The ChangeUserID.</value>
        public int ChangeUserID
        {
            get
            {
                return GetProperty<int>(ChangeUserIDProperty);
            }
            set
            {
                SetProperty<int>(ChangeUserIDProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the IsWorkOrderUpdate property.
        /// </summary>
        /// <value>The IsWorkOrderUpdate.</value>
        public bool IsWorkOrderUpdate
        {
            get
            {
                return GetProperty<bool>(IsWorkOrderUpdateProperty);
            }
            set
            {
                SetProperty<bool>(IsWorkOrderUpdateProperty, value);

            }
        }
        #endregion // Business Properties and methods

        #region Constructors

        /// <summary>
        /// Private, so instances come only from NewAssetReassign through DataPortal.Create.
        /// </summary>
        private AssetReassign()
        {
            /* Force use of factory method */
        }
        #endregion // Constructors

        #region Overridden methods

        /// <summary>
        /// Returns ID value for the object.
        /// </summary>
        /// <returns>The identity of the object.</returns>
        protected override object GetIdValue()
        {
            // Identity is the generated key alone, so every unsaved instance reports 0.
            return ReadProperty<int>(AssetDepartmentChangeIDProperty);
        }

        #endregion // Overridden methods

        #region Authorization

        /// <summary>
        /// Determines whether we can add this object.
        /// </summary>
        /// <returns><c>true</c> if this instance [can add object]; otherwise, <c>false</c>.</returns>
        public static bool CanAddObject()
        {
            // Holding either reassign permission is enough. All four permission checks use this
            // same rule, so one of the two permissions grants add, view, delete and edit alike.
            return AssetPermission.Check(AssetPerm.AssetReassignByNumber)
                || AssetPermission.Check(AssetPerm.AssetReassignByDepartment);
        }

        /// <summary>
        /// Determines whether can this instance get object.
        /// </summary>
        /// <returns><c>true</c> if this instance can get object; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.AssetReassignByNumber)
                || AssetPermission.Check(AssetPerm.AssetReassignByDepartment);
        }

        /// <summary>
        /// Determines whether this instance can delete object.
        /// </summary>
        /// <returns><c>true</c> if this instance can delete object; otherwise, <c>false</c>.</returns>
        public static bool CanDeleteObject()
        {
            return AssetPermission.Check(AssetPerm.AssetReassignByNumber)
                || AssetPermission.Check(AssetPerm.AssetReassignByDepartment);
        }

        /// <summary>
        /// Determines whether this instance can edit object.
        /// </summary>
        /// <returns><c>true</c> if this instance can edit object; otherwise, <c>false</c>.</returns>
        public static bool CanEditObject()
        {
            return AssetPermission.Check(AssetPerm.AssetReassignByNumber)
                || AssetPermission.Check(AssetPerm.AssetReassignByDepartment);
        }

        #endregion // Authorization

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="AssetReassign"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="AssetReassign"/> object.</returns>
        public static AssetReassign NewAssetReassign()
        {
            // Fails before reaching the data portal, so no object is created for a user without
            // either reassign permission.
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetDepartmentChange"));

            return DataPortal.Create<AssetReassign>();
        }

        /// <summary>
        /// Saves the object to the database.
        /// </summary>
        /// <returns>
        /// A reference to the updated <see cref="AssetReassign"/> object.
        /// </returns>
        public AssetReassign Save()
        {
            // Checks run in order: delete for deleted objects, add for new ones, then edit for
            // every save, including new and deleted ones. Because all checks share one rule, a
            // user who fails one fails all of them.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetDepartmentChange"));

            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetDepartmentChange"));

            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetDepartmentChange"));

            // The base Save chooses DataPortal_Insert for a new object. No update or delete data
            // access is defined in this class.
            return base.Save();
        }

        #endregion // Factory Methods

        #region Data Access

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Create()
        {
            // Only runs the validation rules. No defaults are loaded, so every field starts at its
            // type's default until set.
            CheckObjectRules();
        }

        /// <summary>
        /// Saves a new <see cref="AssetReassign"/> object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // The connection manager is disposed at the end of the block. The insert runs inside
            // the transaction scope set by the attribute above.
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.DepartmentChangeInsert"))
                {
                    // Set insert parameters
                    cmd.Parameters.Add(cm.CreateOutParameter("@p_AssetDepartmentChangeID", DbType.Int32));
                    // Follows the output parameter for the generated ID, which is read back after
                    // execution. Department, reference and comment strings are passed as they
                    // stand, with no checks here.
                    cmd.Parameters.Add(cm.CreateParameter("@p_OldDepartment", ReadProperty<string>(OldDepartmentProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_NewDepartment", ReadProperty<string>(NewDepartmentProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_ApprovalReference", ReadProperty<string>(ApprovalReferenceProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_ChangeComment", ReadProperty<string>(ChangeCommentProperty)));
                    // Change date is an output parameter, so the procedure sets it and the
                    // object's ChangeDate is not sent.
                    cmd.Parameters.Add(cm.CreateOutParameter("@p_ChangeDate", DbType.DateTime));
                    // The user ID is taken from the property, not from the current identity, so
                    // the caller must set ChangeUserID before saving.
                    cmd.Parameters.Add(cm.CreateParameter("@p_ChangeUserID", ReadProperty<int>(ChangeUserIDProperty)));
                    cmd.Parameters.Add(cm.CreateParameter("@p_IsWorkOrderUpdate", ReadProperty<bool>(IsWorkOrderUpdateProperty)));
                    // Execute query
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetReassignNew, this);

                    // Get new values
                    LoadProperty<int>(AssetDepartmentChangeIDProperty, (int)cmd.Parameters["@p_AssetDepartmentChangeID"].Value);
                    // Loaded without conversion, so the getter's ToLocalTime applies to the
                    // database value directly.
                    LoadProperty<DateTime>(ChangeDateProperty, (DateTime)cmd.Parameters["@p_ChangeDate"].Value);
                }
            }
            
        }
        /// <summary>
        /// Reassigns the assets by department.
        /// </summary>
        /// <param name="assetChangeDepartmentID">The asset change department ID.</param>
        /// <param name="OldDepartment">The old department.</param>
        /// <param name="NewDepartment">The new department.</param>
        /// <param name="IsWorkOrderUpdate">if set to <c>true</c> [is work order update].</param>
        /// <param name="AssetList">The asset list.</param>
        /// <returns></returns>
        public static List<int> ReassignAssetsByDepartment(int assetChangeDepartmentID, string OldDepartment, string NewDepartment, bool IsWorkOrderUpdate, List<int> AssetList)
        {            

            // Runs the command through the data portal and returns the IDs of the assets whose
            // procedure call succeeded, in input order. The change ID must refer to an existing
            // change record, for example AssetDepartmentChangeID after Save.
            return Csla.DataPortal.Execute<AssetDepartmentChangeInsertCommand>(new AssetDepartmentChangeInsertCommand(assetChangeDepartmentID, OldDepartment, NewDepartment, IsWorkOrderUpdate, AssetList)).GetList;
        }

        public static bool ReassignAssetByNumberOrganization(AssetKeyChange assetKeyChange)
        {
            // True only when the procedure reports at least one affected row. For example, a count
            // of 0 gives false.
            return Csla.DataPortal.Execute<AssetNumberOrganizationUpdateCommand>(new AssetNumberOrganizationUpdateCommand(assetKeyChange)).IsSave;
        }
        #endregion // Data Access


        #region AssetDepartmentChangeInsert

        /// <summary>
        /// Serializable so the data portal can carry it to where DataPortal_Execute runs and return
        /// it with the success list filled.
        /// </summary>
        [Serializable()]
        private class AssetDepartmentChangeInsertCommand : CommandBase<AssetDepartmentChangeInsertCommand>
        {
            private readonly String _oldDepartment;
            private readonly String _newDepartment;            
            private readonly bool _isWorkOrderUpdate;
            private readonly int _assetDepartmentChangeID;
            /// <summary>
            /// The initializer is replaced in the constructor by the caller's list. A null list
            /// therefore causes a NullReferenceException at the first Count in DataPortal_Execute.
            /// </summary>
            private readonly List<int> _assetList = new List<int>();
            /// <summary>
            /// Filled during execution and returned through GetList. It starts empty for each
            /// command instance.
            /// </summary>
            private readonly List<int> _sucessAssetList = new List<int>();

            public List<int> GetList
            {
                get { return _sucessAssetList; }
            }
            

            public AssetDepartmentChangeInsertCommand(int assetDepartmentChangeID, String OldDepartment, String NewDepartment, bool IsWorkOrderUpdate, List<int> AssetList)
            {
                _oldDepartment = OldDepartment;
                _newDepartment = NewDepartment;
                _assetDepartmentChangeID = assetDepartmentChangeID;                
                _isWorkOrderUpdate = IsWorkOrderUpdate;
                // The caller's list is held by reference, not copied. The list that is serialized
                // is its contents at the time the command is executed.
                _assetList = AssetList;

            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // One command object is reused for every asset, so parameters are rebuilt on
                    // each pass.
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.DepartmentChangeAssetInsert"))
                    {
                        // Each asset gets its own procedure call. An exception on one asset stops
                        // the loop and propagates, so later assets are not processed and the
                        // success list is not returned.
                        for (int i = 0; i < _assetList.Count; i++)
                        {
                            // The same change ID, departments and work order flag are sent for
                            // every asset; only the asset ID varies.
                            cmd.Parameters.Add(cm.CreateParameter("@p_IsWorkOrderUpdate", _isWorkOrderUpdate));
                            cmd.Parameters.Add(cm.CreateParameter("@p_AssetDepartmentChangeID", _assetDepartmentChangeID));
                            cmd.Parameters.Add(cm.CreateParameter("@p_OldDepartment", _oldDepartment));
                            cmd.Parameters.Add(cm.CreateParameter("@p_NewDepartment", _newDepartment));
                            cmd.Parameters.Add(cm.CreateParameter("@p_AssetID", _assetList[i]));

                            // Any non-negative count counts as success, including 0 rows. For
                            // example, for assets 5 and 7, counts of 1 and -1 yield [5].
                            if (cmd.ExecuteNonQuery(true) >= 0)
                            {
                                _sucessAssetList.Add(_assetList[i]);
                            }
                            // Clearing is required because parameters are added again on the next
                            // pass. Without it, the second call would carry duplicate parameter
                            // names.
                            cmd.Parameters.Clear();
                        }
                    }
                }
            }
        }
        #endregion
        #region AssetNumberOrganizationUpdate

        [Serializable()]
        private class AssetNumberOrganizationUpdateCommand : CommandBase<AssetNumberOrganizationUpdateCommand>
        {
            private bool _isSave;
            /// <summary>
            /// The key change is serialized with the command, so AssetKeyChange must be
            /// serializable for the data portal to carry it.
            /// </summary>
            private readonly AssetKeyChange _assetKeyChange;

            public bool IsSave
            {
                get { return _isSave; }
                set { _isSave = value; }
            }

            public AssetNumberOrganizationUpdateCommand(AssetKeyChange assetKeyChange)
            {
                _assetKeyChange = assetKeyChange;
            }

            /// <summary>
            /// Makes a single procedure call with the asset ID, new number and new organization
            /// from the key change.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.AssetNumberOrganizationUpdate"))
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_AssetID", _assetKeyChange.AssetID));
                        cmd.Parameters.Add(cm.CreateParameter("@p_NewAssetNumber", _assetKeyChange.NewNumber));
                        cmd.Parameters.Add(cm.CreateParameter("@p_NewAssetOrganization", _assetKeyChange.NewOrganization));

                        int value = cmd.ExecuteNonQuery(true);
                        // Records the result for IsSave, which the static helper returns to the
                        // caller.
                        _isSave = value > 0; 
                    }
                }
            }
        }
        #endregion
    }
}
