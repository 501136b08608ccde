/*
 * Holds one pending repair as a CSLA editable root object, with its assets as a child list, and
 * saves it through stored procedures. The factory methods send create, fetch and save through the
 * data portal, which calls the DataPortal_ methods. Insert and update share SetParameters, then
 * refresh the original-value snapshot and the Crc32 checksum; CheckConcurrency compares that
 * checksum with a fresh database copy before any update or delete. Insert can copy notes from an
 * existing repair and remove that repair. Delete first unlinks the row from alerts and requests.
 * SavePendingRepair chains a save with updates to a request, an alert and a note.
 */
using Csla;
using SD = System.Data;
using CSLA = Csla;
using FASTER.Application;
using FASTER.Application.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Runtime.Remoting;
using FASTER.BusinessInfo.Maintenance;
using FASTER.Business.CustomerPortal;
using FASTER.Business.Helper;
using FASTER.Application.Security;
namespace FASTER.Business.Maintenance
{
    /// <summary>
    /// PendingRepair object.
    /// </summary>
    [Serializable]
    public class PendingRepair : BusinessBase<PendingRepair>
    {
        #region " Business Methods "

        #region " Attributes "

        public static readonly PropertyInfo<int> PendingRepairIDProperty = RegisterProperty<int>(c => c.PendingRepairID);
        /// <summary>
        /// Gets the PendingRepair ID.
        /// </summary>
        /// <value>PendingRepair ID</value>
        public int PendingRepairID
        {
            get { return GetProperty(PendingRepairIDProperty); }
        }

        public static readonly PropertyInfo<int?> TechnicianIDProperty = RegisterProperty<int?>(c => c.TechnicianID);
        /// <summary>
        /// Gets or sets the technicianID.
        /// </summary>
        /// <value>The TechnicianID.</value>
        public int? TechnicianID
        {
            get
            {
                return GetProperty(TechnicianIDProperty);
            }
            set
            {
                SetProperty(TechnicianIDProperty, value);
            }
        }

        public static readonly PropertyInfo<int> MaintShopIDProperty = RegisterProperty<int>(c => c.MaintShopID);
        /// <summary>
        /// Gets or sets the MaintShopID.
        /// </summary>
        /// <value>The MaintShopID.</value>
        public int MaintShopID
        {
            get
            {
                return GetProperty(MaintShopIDProperty);
            }
            set
            {
                SetProperty(MaintShopIDProperty, value);
            }
        }

        public static readonly PropertyInfo<int?> PriorityIDProperty = RegisterProperty<int?>(c => c.PriorityID);
        /// <summary>
        /// Gets or sets the PriorityID.
        /// </summary>
        /// <value>The PriorityID.</value>
        public int? PriorityID
        {
            get
            {
                return GetProperty(PriorityIDProperty);
            }
            set
            {
                SetProperty(PriorityIDProperty, value);
            }
        }

        public static readonly PropertyInfo<int> RepairReasonIDProperty = RegisterProperty<int>(c => c.RepairReasonID);
        /// <summary>
        /// Gets or sets the RepairReasonID.
        /// </summary>
        /// <value>The RepairReasonID.</value>
        public int RepairReasonID
        {
            get
            {
                return GetProperty(RepairReasonIDProperty);
            }
            set
            {
                SetProperty(RepairReasonIDProperty, value);
            }
        }

        public static readonly PropertyInfo<int> RepairGroupComponentActionIDProperty = RegisterProperty<int>(c => c.RepairGroupComponentActionID);
        /// <summary>
        /// Gets or sets the RepairGroupComponentActionID.
        /// </summary>
        /// <value>The RepairGroupComponentActionID.</value>
        public int RepairGroupComponentActionID
        {
            get
            {
                return GetProperty(RepairGroupComponentActionIDProperty);
            }
            set
            {
                SetProperty(RepairGroupComponentActionIDProperty, value);
            }
        }

        public static readonly PropertyInfo<int> RepairScheduleIDProperty = RegisterProperty<int>(c => c.RepairScheduleID);
        /// <summary>
        /// Gets or sets the RepairScheduleID.
        /// </summary>
        /// <value>The RepairScheduleID.</value>
        public int RepairScheduleID
        {
            get
            {
                return GetProperty(RepairScheduleIDProperty);
            }
            set
            {
                SetProperty(RepairScheduleIDProperty, value);
            }
        }

        /// <summary>
        /// IsBillable is the value SetParameters sends to the database. The string Billable
        /// property is derived from it in Fetch, but setting Billable never changes IsBillable.
        /// </summary>
        public static readonly PropertyInfo<bool> IsBillableProperty = RegisterProperty<bool>(c => c.IsBillable);
        /// <summary>
        /// Gets or sets the IsBillable.
        /// </summary>
        /// <value>The IsBillable.</value>
        public bool IsBillable
        {
            get
            {
                return GetProperty(IsBillableProperty);
            }
            set
            {
                SetProperty(IsBillableProperty, value);
            }
        }

        public static readonly PropertyInfo<int?> LaborStandardIDProperty = RegisterProperty<int?>(c => c.LaborStandardID);
        /// <summary>
        /// Gets or sets the LaborStandardID.
        /// </summary>
        /// <value>The LaborStandardID.</value>
        public int? LaborStandardID
        {
            get
            {
                return GetProperty(LaborStandardIDProperty);
            }
            set
            {
                SetProperty(LaborStandardIDProperty, value);
            }
        }

        public static readonly PropertyInfo<decimal?> EstimatedHoursProperty = RegisterProperty<decimal?>(c => c.EstimatedHours);
        /// <summary>
        /// Gets or sets the EstimatedHours.
        /// </summary>
        /// <value>The EstimatedHours.</value>
        public decimal? EstimatedHours
        {
            get
            {
                return GetProperty(EstimatedHoursProperty);
            }
            set
            {
                SetProperty(EstimatedHoursProperty, value);
            }
        }

        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        /// <summary>
        /// Gets the CreatedDate.
        /// </summary>
        /// <value>The CreatedDate.</value>
        public DateTime CreatedDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(CreatedDateProperty));
            }
        }

        public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
        /// <summary>
        /// Gets the ModifiedDate.
        /// </summary>
        /// <value>The ModifiedDate.</value>
        public DateTime ModifiedDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(ModifiedDateProperty));
            }
        }

        public static readonly PropertyInfo<int?> ShiftIDProperty = RegisterProperty<int?>(c => c.ShiftID);
        /// <summary>
        /// Gets or sets the ShiftID.
        /// </summary>
        /// <value>The ShiftID.</value>
        public int? ShiftID
        {
            get
            {
                return GetProperty(ShiftIDProperty);
            }
            set
            {
                SetProperty(ShiftIDProperty, value);
            }
        }

        public static readonly PropertyInfo<string> RecallNumberProperty = RegisterProperty<string>(c => c.RecallNumber);
        /// <summary>
        /// Gets or sets the RecallNumber.
        /// </summary>
        /// <value>The RecallNumber.</value>
        public string RecallNumber
        {
            get
            {
                return GetProperty(RecallNumberProperty);
            }
            set
            {
                SetProperty(RecallNumberProperty, value);
            }
        }

        /// <summary>
        /// Filled from the current identity in DataPortal_Create and sent to the database only by
        /// DataPortal_Insert.
        /// </summary>
        public static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        /// <summary>
        /// Gets the CreatedUserID.
        /// </summary>
        /// <value>The CreatedUserID.</value>
        public int CreatedUserID
        {
            get
            {
                return GetProperty(CreatedUserIDProperty);
            }
        }

        /// <summary>
        /// SetParameters overwrites this with the current user's ID before every insert or update,
        /// so any loaded value is replaced on save.
        /// </summary>
        public static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);
        /// <summary>
        /// Gets the ModifiedUserID.
        /// </summary>
        /// <value>The ModifiedUserID.</value>
        public int ModifiedUserID
        {
            get
            {
                return GetProperty(ModifiedUserIDProperty);
            }
        }

        /// <summary>
        /// NotUndoable keeps this value out of CSLA's undo snapshots, so cancelling an edit leaves
        /// the checksum as last computed. It is recomputed after fetch, insert and update, and
        /// CheckConcurrency compares it with a freshly fetched copy.
        /// </summary>
        [NotUndoable()]
        public static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        /// <summary>
        /// Gets the Crc32.
        /// </summary>
        /// <value>The Crc32.</value>
        public uint Crc32
        {
            get
            {
                return GetProperty(Crc32Property);
            }
        }

        /// <summary>
        /// DataPortal_Create always loads an empty list here and Fetch loads the saved assets, so
        /// the getter returns a list after either path. UpdateChildren saves the list only when it
        /// is dirty.
        /// </summary>
        public static readonly PropertyInfo<PendingRepairAssetList> PendingRepairAssetListProperty = RegisterProperty<PendingRepairAssetList>(c => c.PendingRepairAssetList);
        /// <summary>
        /// Gets or sets the PendingRepairAssetList.
        /// </summary>
        /// <value>The PendingRepairAssetList.</value>
        public PendingRepairAssetList PendingRepairAssetList
        {
            get
            {
                return GetProperty(PendingRepairAssetListProperty);
            }
            set
            {
                SetProperty(PendingRepairAssetListProperty, value);
            }
        }

        public static readonly PropertyInfo<string> ReasonProperty = RegisterProperty<string>(c => c.Reason);
        /// <summary>
        /// Gets the Reason.
        /// </summary>
        /// <value>The Reason.</value>
        public string Reason
        {
            get
            {
                return GetProperty(ReasonProperty);
            }
        }

        public static readonly PropertyInfo<string> ScheduleProperty = RegisterProperty<string>(c => c.Schedule);
        /// <summary>
        /// Gets the Schedule.
        /// </summary>
        /// <value>The Schedule.</value>
        public string Schedule
        {
            get
            {
                return GetProperty(ScheduleProperty);
            }
        }

        /// <summary>
        /// Registered with an explicit name rather than a lambda because the property has only a
        /// setter. Fetch fills it with "Billable" or "Non_Billable" from IsBillable; the setter
        /// changes only this field.
        /// </summary>
        public static readonly PropertyInfo<string> BillableProperty = RegisterProperty<string>(new PropertyInfo<string>("Billable", "Billable"));
        /// <summary>
        /// Sets the Billable.
        /// </summary>
        /// <value>The Billable.</value>
        public string Billable
        {
            set
            {
                SetProperty(BillableProperty, value);
            }
        }

        public static readonly PropertyInfo<string> GroupComponentActionProperty = RegisterProperty<string>(c => c.GroupComponentAction);
        /// <summary>
        /// Gets the GroupComponentAction.
        /// </summary>
        /// <value>The GroupComponentAction.</value>
        public string GroupComponentAction
        {
            get
            {
                return GetProperty(GroupComponentActionProperty);
            }
        }

        /// <summary>
        /// This and OriginalRecallNumber snapshot the saved values after fetch, insert and update.
        /// CheckUpdate compares the current values against them to decide whether the recall
        /// uniqueness check must run again.
        /// </summary>
        public static readonly PropertyInfo<int> OriginalRepairGroupComponentActionIDProperty = RegisterProperty<int>(c => c.OriginalRepairGroupComponentActionID);
        /// <summary>
        /// Gets the OriginalRepairGroupComponentActionID.
        /// </summary>
        /// <value>The OriginalRepairGroupComponentActionID.</value>
        public int OriginalRepairGroupComponentActionID
        {
            get
            {
                return GetProperty(OriginalRepairGroupComponentActionIDProperty);
            }
        }

        public static readonly PropertyInfo<string> OriginalRecallNumberProperty = RegisterProperty<string>(c => c.OriginalRecallNumber);
        /// <summary>
        /// Gets the OriginalRecallNumber.
        /// </summary>
        /// <value>The OriginalRecallNumber.</value>
        public string OriginalRecallNumber
        {
            get
            {
                return GetProperty(OriginalRecallNumberProperty);
            }
        }

        /// <summary>
        /// When this has a value at insert time, the new pending repair receives copies of that
        /// repair's notes. IsDeleteRepair then decides whether the repair itself is also removed.
        /// </summary>
        public static readonly PropertyInfo<int?> RepairIDProperty = RegisterProperty<int?>(c => c.RepairID);
        /// <summary>
        /// Gets or sets the RepairID.
        /// </summary>
        /// <value>The RepairID.</value>
        public int? RepairID
        {
            get
            {
                return GetProperty(RepairIDProperty);
            }
            set
            {
                SetProperty(RepairIDProperty, value);
            }
        }
        /// <summary>
        /// Read only inside DataPortal_Insert, and only when RepairID has a value.
        /// </summary>
        public static readonly PropertyInfo<bool> IsDeleteRepairProperty = RegisterProperty<bool>(c => c.IsDeleteRepair);
        /// <summary>
        /// Gets or sets the IsDeleteRepair.
        /// </summary>
        /// <value>The IsDeleteRepair.</value>
        public bool IsDeleteRepair
        {
            get
            {
                return GetProperty(IsDeleteRepairProperty);
            }
            set
            {
                SetProperty(IsDeleteRepairProperty, value);
            }
        }
        /// <summary>
        /// Changes how CheckDuplicatePendingRepair reacts to an existing pending repair for the
        /// same asset, reason and action. When true, the insert is skipped without an error; when
        /// false, the duplicate throws.
        /// </summary>
        public static readonly PropertyInfo<bool> IsFromAlertImportProperty = RegisterProperty<bool>(c => c.IsFromAlertImport);
        /// <summary>
        /// Gets or sets the IsFromAlertImport.
        /// </summary>
        /// <value>The IsFromAlertImport.</value>
        public bool IsFromAlertImport
        {
            get
            {
                return GetProperty(IsFromAlertImportProperty);
            }
            set
            {
                SetProperty(IsFromAlertImportProperty, value);
            }
        }
        #endregion

        #region " Constructors "
        /// <summary>
        /// Initializes a new instance of the <see cref="PendingRepair"/> class.
        /// </summary>
        private PendingRepair()
        { /* require use of factory method */ }

        /// <summary>
        /// Used by CheckConcurrency to build a comparison copy from a reader. MarkOld runs first so
        /// the instance counts as an existing object, and Fetch then loads all fields and computes
        /// its Crc32 the same way a normal fetch does.
        /// </summary>
        internal PendingRepair(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }
        #endregion

        #region " IDs "
        /// <summary>
        /// Returns the raw PendingRepairID, which CSLA uses as the object's identity value, for
        /// example when comparing instances.
        /// </summary>
        protected override object GetIdValue()
        {
            return this.ReadProperty(PendingRepairIDProperty);
        }
        #endregion

        #region " Authorization Rules "
        /// <summary>
        /// Adds the object authorization rules.
        /// </summary>
        private static void AddObjectAuthorizationRules()
        { }

        /// <summary>
        /// Determines whether this instance can add a new object.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can add object; otherwise, <c>false</c>.
        /// </value>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can get an existing object.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can get object; otherwise, <c>false</c>.
        /// </value>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can delete an object.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can delete object; otherwise, <c>false</c>.
        /// </value>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can edit an object.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance can edit object; otherwise, <c>false</c>.
        /// </value>
        public static bool CanEditObject()
        {
            return true;
        }
        #endregion

        #region " Factory Methods "

        /// <summary>
        /// Factory method. Creates a new <see cref="PendingRepair"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="PendingRepair"/> object.</returns>
        public static PendingRepair NewPendingRepair()
        {
            // CanAddObject always returns true, so this check never throws with the authorization
            // methods as they stand.
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PendingRepair"));

            return DataPortal.Create<PendingRepair>();
        }


        /// <summary>
        /// Factory method. Loads a <see cref="PendingRepair"/> object, based on given parameters.
        /// </summary>
        /// <param name="pendingRepairID">The PendingRepairID parameter of the PendingRepair to fetch.</param>
        /// <returns>A reference to the fetched <see cref="PendingRepair"/> object.</returns>
        public static PendingRepair Get(int pendingRepairID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PendingRepair"));

            return DataPortal.Fetch<PendingRepair>(pendingRepairID);
        }
        /// <summary>
        /// Factory method. Saves a <see cref="PendingRepair"/> object.
        /// </summary>
        /// <returns>A reference to the saved <see cref="PendingRepair"/> object.</returns>
        public PendingRepair Save()
        {
            // The else-if chain runs one permission check: deleted objects check delete rights,
            // new objects check add rights, and everything else checks edit rights. Since all four
            // Can methods return true, control always reaches base.Save.
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "PendingRepair"));
            else if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PendingRepair"));
            else if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "PendingRepair"));

            return base.Save();
        }
        #endregion

        #region " Data Access "

        /// <summary>
        /// RunLocal makes CSLA run this create on the calling side instead of across the data
        /// portal, because it touches no database.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            // The creating user is taken from the current identity, which must be a
            // ZENNOTIAIdentity, or the cast throws.
            ZENNOTIAIdentity identity = (ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity;
            LoadProperty(CreatedUserIDProperty, identity.UserId);

            // Loading an empty asset list here lets AddAsset and UpdateChildren work on a new
            // object without a null check.
            LoadProperty(PendingRepairAssetListProperty, PendingRepairAssetList.NewPendingRepairAssetList());

            // show the framework that this is a new object
            base.DataPortal_Create();
        }

        /// <summary>
        /// Loads a <see cref="PendingRepair"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The PendingRepair ID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(SD.CommandType.StoredProcedure, "Maint.PendingRepairGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PendingRepairID", criteria));
                    // The reader is wrapped so that Fetch can use the nullable getters. Only the
                    // first row is read; no row means the ID does not exist, and a
                    // DataPortalException is thrown instead of returning an empty object.
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(FASTER.Application.Common.ExceptionResources.PendingRepairGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Maps one reader row onto the properties. The order matters at the end: the Original
        /// snapshot and Billable are derived from values loaded just above, the asset list is
        /// fetched by the loaded ID, and Crc32 comes last so the checksum covers every field
        /// already set.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            // Value properties
            LoadProperty(PendingRepairIDProperty, rdr.GetInt32("PendingRepairID"));
            LoadProperty(TechnicianIDProperty, rdr.GetNullableInt32("TechnicianID"));
            LoadProperty(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            LoadProperty(PriorityIDProperty, rdr.GetNullableInt32("PriorityID"));
            LoadProperty(RepairReasonIDProperty, rdr.GetInt32("RepairReasonID"));
            LoadProperty(RepairScheduleIDProperty, rdr.GetInt32("RepairScheduleID"));
            LoadProperty(RepairGroupComponentActionIDProperty, rdr.GetInt32("RepairGroupComponentActionID"));
            LoadProperty(IsBillableProperty, rdr.GetBoolean("IsBillable"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(LaborStandardIDProperty, rdr.GetNullableInt32("LaborStandardID"));
            LoadProperty(EstimatedHoursProperty, rdr.GetNullableDecimal("EstimatedHours"));
            LoadProperty(ShiftIDProperty, rdr.GetNullableInt32("ShiftID"));
            LoadProperty(RecallNumberProperty, rdr.GetNullableString("RecallNumber"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            // The snapshot equals the loaded values, so CheckUpdate sees no change until
            // RepairGroupComponentActionID or RecallNumber is edited.
            LoadProperty(OriginalRepairGroupComponentActionIDProperty, ReadProperty(RepairGroupComponentActionIDProperty));
            LoadProperty(OriginalRecallNumberProperty, ReadProperty(RecallNumberProperty));
            // For example, IsBillable true gives "Billable" and false gives "Non_Billable".
            LoadProperty(BillableProperty, ReadProperty(IsBillableProperty) ? "Billable" : "Non_Billable");
            LoadProperty(PendingRepairAssetListProperty, PendingRepairAssetList.GetPendingRepairAssetList(ReadProperty(PendingRepairIDProperty)));
            // The checksum is taken over the whole field manager after every load. Any field set
            // after this point would not be reflected in the value CheckConcurrency later
            // compares.
            LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(this.FieldManager));
        }

        /// <summary>
        /// The transaction scope covers the stored procedure call, the child list update, the note
        /// copy and the optional repair deletion. If any step throws, the whole insert rolls back.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The recall-number uniqueness check runs before the duplicate-asset check, so a
                // clashing recall number throws even for an alert import.
                CheckInsert(ReadProperty(RepairGroupComponentActionIDProperty), ReadProperty(RecallNumberProperty));
                // CheckDuplicatePendingRepair either throws or returns true only when
                // IsFromAlertImport is set. A true result skips the insert and every step below
                // with no exception, leaving PendingRepairID at 0.
                if (!CheckDuplicatePendingRepair(ReadProperty(PendingRepairAssetListProperty), ReadProperty(RepairReasonIDProperty), ReadProperty(RepairGroupComponentActionIDProperty)))
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(SD.CommandType.StoredProcedure, "Maint.PendingRepairInsert"))
                    {
                        SetParameters(ctx, cmd);
                        // The output parameters carry back the database-assigned ID and creation
                        // date. @p_ModifiedDate is added by SetParameters, which must run before
                        // these reads.
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", SD.DbType.DateTime));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_PendingRepairID", System.Data.DbType.Int32));

                        // The result of ExecuteNonQuery is handed to Function.CheckRowsAffected
                        // together with the PendingRepairNew resource text.
                        FASTER.Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, FASTER.Application.Common.ExceptionResources.PendingRepairNew, this);

                        // The ID must be loaded before UpdateChildren, so the asset list is saved
                        // with this object as parent once the real ID is set. The same applies to
                        // the note copy below.
                        LoadProperty(PendingRepairIDProperty, (int)cmd.Parameters["@p_PendingRepairID"].Value);
                        LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                        LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                        //Update PendingRepairAssetList
                        UpdateChildren();

                        // On a Nullable<int>, Equals(null) is true only when there is no value, so
                        // this branch runs only when RepairID is set.
                        if (!RepairID.Equals(null))
                        {
                            // Notes are copied before DeleteRepair runs, because DeleteRepair also
                            // deletes that repair's notes.
                            CopyRepairNoteToPendingRepair((int)RepairID);
                            if (IsDeleteRepair)
                            {
                                DeleteRepair();
                            }
                        }
                        // Refreshing the snapshot and checksum after a successful insert lets a
                        // following update on the same object pass CheckUpdate and
                        // CheckConcurrency.
                        LoadProperty(OriginalRepairGroupComponentActionIDProperty, ReadProperty(RepairGroupComponentActionIDProperty));
                        LoadProperty(OriginalRecallNumberProperty, ReadProperty(RecallNumberProperty));
                        // Get timestamp
                        LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(this.FieldManager));
                    }
                }
            }
        }

        /// <summary>
        /// Builds a new note list holding one pending note per note of the given repair. Only
        /// subject and text are copied, and each copy is tied to this object's PendingRepairID with
        /// IsPending set, so the new ID must already be loaded. An empty source list still saves an
        /// empty list.
        /// </summary>
        private void CopyRepairNoteToPendingRepair(int repairID)
        {
            RepairNoteList repairNoteList = RepairNoteList.GetRepairNoteList(repairID);
            RepairNoteList pendingRepairNoteList = RepairNoteList.NewRepairNoteList();
            foreach (RepairNote repairNote in repairNoteList)
            {
                RepairNote pendingrepairNote = RepairNote.NewChildRepairNote();
                pendingrepairNote.RepairID = ReadProperty(PendingRepairIDProperty);
                pendingrepairNote.IsPending = true;
                pendingrepairNote.RepairNoteSubject = repairNote.RepairNoteSubject;
                pendingrepairNote.RepairNoteText = repairNote.RepairNoteText;
                pendingRepairNoteList.Add(pendingrepairNote);
            }
            pendingRepairNoteList.Save();
        }
        /// <summary>
        /// Clearing a fetched CSLA list moves its items to the deleted list, so the Save that
        /// follows deletes every note of that repair.
        /// </summary>
        private void DeleteRepairNotes(int repairID)
        {
            RepairNoteList repairNoteList = RepairNoteList.GetRepairNoteList(repairID);
            repairNoteList.Clear();
            repairNoteList.Save();
        }
        /// <summary>
        /// Does nothing when RepairID has no value. Otherwise it loads the repair, and
        /// Repair.TransactionExist decides whether the repair gets a status change or is deleted.
        /// Either way the repair is saved, and then its notes are removed.
        /// </summary>
        private void DeleteRepair()
        {
            if (ReadProperty(RepairIDProperty).HasValue)
            {
                Repair repair = Repair.GetRepair(ReadProperty(RepairIDProperty).Value);
                //check repair has any inventiory issue or credit or service order or purchase order
                // if it has mark the status as canceled else delete the repair
                if (Repair.TransactionExist(ReadProperty(RepairIDProperty).Value))
                {
                    repair.RepairStatusID = 3;
                }
                else
                {
                    repair.Delete();
                }
                // The same Save call persists either outcome: the changed status, or the deletion
                // marked by Delete.
                repair.Save();
                DeleteRepairNotes(ReadProperty(RepairIDProperty).Value);
            }
        }
        /// <summary>
        /// Runs only after the parent row exists. DataPortal.UpdateChild passes this object to the
        /// list's child update, and clean lists are skipped to avoid needless calls.
        /// </summary>
        private void UpdateChildren()
        {
            // Update PendingRepairAssetList
            if (PendingRepairAssetList.IsDirty)
            { DataPortal.UpdateChild(ReadProperty(PendingRepairAssetListProperty), this); }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check runs first and throws if the stored row changed since this
                // object's checksum was taken. The recall-number check follows, and only then does
                // the update command run.
                CheckConcurrency(ReadProperty(PendingRepairIDProperty));
                CheckUpdate(ReadProperty(RepairGroupComponentActionIDProperty), ReadProperty(RecallNumberProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(SD.CommandType.StoredProcedure, "Maint.PendingRepairUpdate"))

                {
                    SetParameters(ctx, cmd);
                    // Unlike insert, the ID goes in as an input, and only the modified date is
                    // read back from the output added in SetParameters.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PendingRepairID", ReadProperty(PendingRepairIDProperty)));

                    FASTER.Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, FASTER.Application.Common.ExceptionResources.PendingRepairUpdate, this);

                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);

                    //Update PendingRepairAssetList
                    UpdateChildren();
                    // After a successful update, the snapshot and checksum are refreshed in the
                    // same order as in insert, so the next save compares against what was just
                    // written.
                    LoadProperty(OriginalRepairGroupComponentActionIDProperty, ReadProperty(RepairGroupComponentActionIDProperty));
                    LoadProperty(OriginalRecallNumberProperty, ReadProperty(RecallNumberProperty));
                    // get timestamp
                    LoadProperty(Crc32Property, FASTER.Application.Common.Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Delegates to the criteria overload with this object's ID, so self-delete and
        /// delete-by-ID share the concurrency check and the unlinking steps.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        { DataPortal_Delete(ReadProperty(PendingRepairIDProperty)); }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // This compares this instance's Crc32 with the stored row. When the method is
                // reached through DeleteSelf, the checksum is the one from this object's last load
                // or save.
                CheckConcurrency(criteria);
                using (CommandWrapper cmd = ctx.CreateCommand(SD.CommandType.StoredProcedure, "Maint.PendingRepairDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PendingRepairID", criteria));
                    // Before the row is deleted, every alert pointing at it gets PendingRepairID
                    // 0, and every request service or other service pointing at it gets null.
                    // These saves happen inside the same transaction as the delete.
                    AlertList alertList = AlertList.GetAlertListWithPendingRepairID(criteria);
                    foreach (Alert alert in alertList)
                    {
                        alert.PendingRepairID = 0;
                    }
                    alertList.Save();
                    // Request.RequestIDGet returns 0 when no request is linked, and in that case
                    // the request is neither loaded nor saved.
                    int requestID = Request.RequestIDGet(criteria, true);
                    if (requestID != 0)
                    {
                        Request request = Request.Get(requestID);

                        foreach (RequestService requestService in request.RequestServiceList)
                        {
                            if (criteria == requestService.PendingRepairID)
                            {
                                requestService.PendingRepairID = null;
                            }
                        }
                        foreach (RequestOtherService requestServiceOtherService in request.RequestOtherServiceList)
                        {
                            if (criteria == requestServiceOtherService.PendingRepairID)
                            {
                                requestServiceOtherService.PendingRepairID = null;
                            }
                        }
                        request.Save();
                    }
                    // The count passed here is the number of assets plus one. For example, two
                    // assets give 3, one for each asset row and one for the pending repair row.
                    FASTER.Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), this.PendingRepairAssetList.Count + 1, FASTER.Application.Common.ExceptionResources.PendingRepairDelete, this);

                    // Notes are removed only after the delete command has run and the row count
                    // has been checked.
                    DeletePendingRepairNotes(criteria);
                }
            }
        }
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            ZENNOTIAIdentity identity = (ZENNOTIAIdentity)Csla.ApplicationContext.User.Identity;
            LoadProperty(ModifiedUserIDProperty, identity.UserId);

            cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopID", ReadProperty(MaintShopIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PriorityID", ReadProperty(PriorityIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairReasonID", ReadProperty(RepairReasonIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairScheduleID", ReadProperty(RepairScheduleIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentActionID", ReadProperty(RepairGroupComponentActionIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillable", ReadProperty(IsBillableProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_LaborStandardID", ReadProperty(LaborStandardIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RecallNumber", ReadProperty(RecallNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            // Both DataPortal_Insert and DataPortal_Update read this output after execution, so it
            // must stay in this shared method.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", System.Data.DbType.DateTime));
        }


        #endregion

        #region CheckConcurrency
        /// <summary>
        /// Re-reads the stored row through the internal reader constructor, which computes the
        /// copy's Crc32 the same way Fetch does. A missing row throws EntityNotExist, and a
        /// checksum that differs from this object's throws ConcurrencyException.
        /// </summary>
        private void CheckConcurrency(int pendingRepairID)
        {
            PendingRepair tmp = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(SD.CommandType.StoredProcedure, "Maint.PendingRepairGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PendingRepairID", pendingRepairID));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            tmp = new PendingRepair(rdr);
                        }
                        else
                            throw new DataPortalException(
                                string.Format(StringResources.EntityNotExist, "PendingRepair"), this);
                    }
                }
            }

            // The reader branch above either assigns tmp or throws, so this null test repeats the
            // not-found case.
            if (object.Equals(tmp, null))
                throw new DataPortalException(
                   string.Format(StringResources.EntityNotExist, "PendingRepair"), this);
            if (!ReadProperty(Crc32Property).Equals(tmp.Crc32))
                throw new DataPortalException(
                   string.Format(StringResources.ConcurrencyException, "PendingRepair"), this);
        }


        /// <summary>
        /// Fails with EntityExist when a pending repair already has this action ID and recall
        /// number. An empty or null recall number skips the query, so many rows may share an empty
        /// recall number.
        /// </summary>
        private void CheckInsert(int repairGroupComponentActionID, string recallNumber)
        {
            bool exists = false;

            if (!string.IsNullOrEmpty(recallNumber))
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(SD.CommandType.StoredProcedure, "Maint.PendingRepairGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentActionID", repairGroupComponentActionID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_RecallNumber", recallNumber));

                        // The same procedure is called here with action ID and recall number
                        // parameters instead of an ID. A non-null first column from ExecuteScalar
                        // counts as a match; no rows returns null and counts as no match.
                        exists = Equals(cmd.ExecuteScalar(), null).Equals(false);
                    }
                }
            }

            if (exists)
                throw new DataPortalException(FASTER.Application.Common.StringResources.EntityExist, this);
        }

        /// <summary>
        /// Null recall numbers on both sides become empty strings before comparison, so null and ""
        /// count as equal. For example, an original null and a current "" give NoChange and no
        /// query.
        /// </summary>
        private void CheckUpdate(int repairGroupComponentActionID, string recallNumber)
        {
            if (recallNumber == null)
                recallNumber = string.Empty;

            string tmpRecallNumber = ReadProperty(OriginalRecallNumberProperty);
            if (tmpRecallNumber == null)
                tmpRecallNumber = string.Empty;

            // Function.GetChangeState receives the original and current action IDs and recall
            // numbers. Any result other than NoChange reruns the insert uniqueness check with the
            // current values.
            if (!Function.GetChangeState(ReadProperty(OriginalRepairGroupComponentActionIDProperty),
                repairGroupComponentActionID, tmpRecallNumber, recallNumber).Equals(ChangeState.NoChange))
            {
                CheckInsert(repairGroupComponentActionID, recallNumber);
            }
        }

        /// <summary>
        /// Checks each asset in turn through BusinessHelper.AssetPendingRepairExists with the given
        /// reason and action. The first hit either returns true, when IsFromAlertImport is set, or
        /// throws EntityExist. A null or empty list, or no hit at all, returns false.
        /// </summary>
        private bool CheckDuplicatePendingRepair(PendingRepairAssetList pendingRepairAssetList, int repairReasonID, int repairGroupComponentActionID)
        {
            bool exists = false;
            if ((pendingRepairAssetList != null) && (pendingRepairAssetList.Count > 0))
            {
                foreach (PendingRepairAsset pendingRepairAsset in pendingRepairAssetList)
                {
                    exists = BusinessHelper.AssetPendingRepairExists(new FASTER.Application.Common.PendingRepairCriteria
                    {
                        AssetID = pendingRepairAsset.AssetID,
                        RepairReasonID = repairReasonID,
                        RepairGroupComponentActionID = repairGroupComponentActionID
                    });
                    using (BypassPropertyChecks)
                    {
                        // Because the first match returns or throws, the loop never overwrites a
                        // true result with a later false one.
                        if (exists && this.IsFromAlertImport)
                        {
                            return exists;
                        }
                        else if (exists)
                        {
                            throw new DataPortalException(
                            FASTER.Application.Common.StringResources.EntityExist, this);
                        }
                    }
                }
            }
            return exists;
        }

        #endregion
        #region "Get With RepairGroup."
        /// <summary>
        /// Adds through the list's own Add method with this object's current ID. On a new object
        /// that ID is still 0, and the list is saved with the real ID only through UpdateChildren
        /// after insert.
        /// </summary>
        public void AddAsset(int assetID)
        { ReadProperty(PendingRepairAssetListProperty).Add(ReadProperty(PendingRepairIDProperty), assetID); }

        /// <summary>
        /// Removes only the first asset with the given ID, then returns. When no asset matches, the
        /// list is left unchanged.
        /// </summary>
        public void DeletePendingRepairAsset(int assetID)
        {
            for (int i = 0; i < this.PendingRepairAssetList.Count; i++)
            {
                if (this.PendingRepairAssetList[i].AssetID.Equals(assetID))
                {
                    this.PendingRepairAssetList.Remove(this.PendingRepairAssetList[i]);
                    return;
                }
            }
        }

        /// <summary>
        /// Delete PendingRepair.PendingRepairNote Objects
        /// </summary>
        /// <param name="pendingRepairID"></param>
        private void DeletePendingRepairNotes(int pendingRepairID)
        {
            // Unlike DeleteRepairNotes, this fetches the pending notes list for the given pending
            // repair ID, then clears and saves it to delete them.
            RepairNoteList repairNoteList = RepairNoteList.GetPendingRepairNoteList(pendingRepairID);
            repairNoteList.Clear();
            repairNoteList.Save();
        }
        #endregion
        #region "Save With Request."
        [Transactional(TransactionalTypes.TransactionScope)]
        public PendingRepair SavePendingRepair(int requestID, int repairRequestID, int requestOtherServiceID, string serviceRequested, bool isRequestID = false)
        {
            // Saving first yields the saved instance with its database ID, which every link below
            // uses; this object itself is not the one returned.
            PendingRepair savedPendingRepair = Save();
            Request request = Request.Get(requestID);

            // When isRequestID is set, the passed requestOtherServiceID is replaced by the
            // request's own value. Convert.ToInt32 turns a null value into 0, which skips the
            // other-service branch.
            if (isRequestID)
            { requestOtherServiceID = Convert.ToInt32(request.RequestOtherServiceID); }

            string message = string.Empty;

            // Within this branch, a request service is linked only when both its RequestID and its
            // RepairRequestID match the arguments.
            if (repairRequestID > 0)
            {
                foreach (RequestService requestService in request.RequestServiceList)
                {
                    if (requestService.RequestID == requestID)
                    {
                        if (requestService.RepairRequestID == repairRequestID || repairRequestID == 0)
                        {
                            requestService.IsPending = true;
                            requestService.PendingRepairID = savedPendingRepair.PendingRepairID;
                        }
                    }
                }
            }
            if (requestOtherServiceID > 0)
            {
                foreach (RequestOtherService requestServiceOtherService in request.RequestOtherServiceList)
                {
                    if (requestServiceOtherService.RequestOtherServiceID == requestOtherServiceID)
                    {
                        requestServiceOtherService.IsPending = true;
                        requestServiceOtherService.PendingRepairID = savedPendingRepair.PendingRepairID;
                        // If several other services match, message keeps the description of the
                        // last one. The note created below uses it as its text.
                        message = requestServiceOtherService.OtherServiceDesc;
                    }
                }
            }
            //update alert
            AlertInfo alertInfo = GetAlertInfo(requestID);
            // GetAlertInfo returns null when no alert is found, and then no alert is changed.
            if (alertInfo != null)
            {
                Alert alert = Alert.Get(new FASTER.Application.Common.AlertCriteria
                {
                    AlertID = alertInfo.AlertID
                });
                alert.PendingRepairID = savedPendingRepair.PendingRepairID;
                alert.IsAlertPermissionRequired = false;
                alert.Save();
            }

            // The request is saved after the alert, so both changes share the caller's
            // transaction.
            request = request.Save();
            //assign note for other service
            if (requestOtherServiceID > 0 && !(string.IsNullOrEmpty(serviceRequested)))
            {
                // serviceRequested only decides whether the note is written. The note text is the
                // matched other service's description held in message, which stays empty if no
                // other service matched.
                RepairNote newrepairNote = RepairNote.NewRepairNote();
                newrepairNote.RepairID = savedPendingRepair.PendingRepairID;
                newrepairNote.IsPending = true;
                newrepairNote.RepairNoteSubject = FASTER.Application.Common.StringResources.RepairNoteSubject;
                newrepairNote.RepairNoteText = message;
                newrepairNote.Save();
            }

            return savedPendingRepair;
        }
        /// <summary>
        /// Returns true when the procedure yields at least one row for the given action and asset,
        /// without loading an object. This is a static helper that does not use the duplicate logic
        /// of CheckDuplicatePendingRepair.
        /// </summary>
        public static bool IsRepairExists(int repairGroupComponentActionID, int assetID)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(SD.CommandType.StoredProcedure, "Maint.PendingRepairGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentActionID", repairGroupComponentActionID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetID));

                    using (var reader = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (reader.Read())
                            return true;
                        else
                            return false;
                    }
                }
            }
        }

        /// <summary>
        /// Calls AlertInfo.GetInfo with the request ID. An exception whose message contains the
        /// AlertInfoGet resource text is swallowed, and the method returns null. Any other
        /// exception is replaced by a DataPortalException carrying that same text, which drops the
        /// original message.
        /// </summary>
        private AlertInfo GetAlertInfo(int requestID)
        {
            AlertInfo alertInfo = null;
            try
            {
                alertInfo = AlertInfo.GetInfo(null, requestID, false);
            }
            catch (Exception ex)
            {
                if (!ex.Message.Contains(FASTER.Application.Common.ExceptionResources.AlertInfoGet))
                {
                    throw new DataPortalException(FASTER.Application.Common.ExceptionResources.AlertInfoGet, this);
                }
            }
            return alertInfo;
        }
        #endregion
        #endregion
    }
}
