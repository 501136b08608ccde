/*
 * Maintenance work-order business object built on CSLA. It loads and saves one work-order row
 * through the Maint.WorkOrder* stored procedures and keeps its fields in registered properties,
 * with several dates held in UTC. Insert first validates every meter reading and writes nothing if
 * one fails; it then writes the row, its meter children, downtime, one downtime-status row per
 * status and the automatically charged costs inside one transaction. Update and delete first
 * re-read the row and compare CRC32 checksums to detect concurrent changes. Update also fills
 * OutDate for certain statuses and closes and opens downtime records when the status changes,
 * while delete removes dependent records before the row. Static helpers compare a work order's
 * accumulated costs with its maintenance shop's approval threshold.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using System.Security;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.Application.TableLookup;
using FASTER.Business.Asset;
using FASTER.Business.Helper;
using FASTER.BusinessInfo.Maintenance;

namespace FASTER.Business.Maintenance
{
    /// <summary>
    /// Represents a <see cref="WorkOrder"/> business object.
    /// </summary>
    [Serializable]
    public class WorkOrder : Document<WorkOrder>
    {
        #region Static Fields

        /// <summary>
        /// Assigned in the constructor and in OnDeserialized. Any access to a static field makes
        /// the runtime run this class's static initializers, so every RegisterProperty call below
        /// has completed before an instance uses its properties.
        /// </summary>
        private static int _forceInit;

        private static readonly PropertyInfo<bool> IsBarcodeGenerationProperty =
            RegisterProperty<bool>(c => c.IsBarcodeGeneration);

        private static readonly PropertyInfo<int> AssetIDProperty =
            RegisterProperty<int>(c => c.AssetID);

        private static readonly PropertyInfo<DateTime?> OutDateProperty =
            RegisterProperty<DateTime?>(c => c.OutDate);

        private static readonly PropertyInfo<DateTime?> PromiseDateProperty =
            RegisterProperty<DateTime?>(c => c.PromiseDate);

        private static readonly PropertyInfo<int?> PriorityIDProperty =
            RegisterProperty<int?>(c => c.PriorityID);

        /// <summary>
        /// Filled during DataPortal_Insert with one entry per meter reading that fails its check.
        /// UpdateChildren throws while the list holds any entry, so a non-empty list stops both
        /// insert and update.
        /// </summary>
        private static readonly PropertyInfo<List<MeterValidationError>> MeterValidationErrorListProperty =
            RegisterProperty<List<MeterValidationError>>(c => c.MeterValidationErrorList);

        private static readonly PropertyInfo<string> StatusProperty =
            RegisterProperty<string>(c => c.Status);

        /// <summary>
        /// Snapshot of Status, taken in Fetch and again at the end of DataPortal_Update.
        /// UpdateDowntime compares it with Status to detect a status change, so it must keep the
        /// last saved value until the downtime work is done.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalStatusProperty =
            RegisterProperty<string>(c => c.OriginalStatus);

        private static readonly PropertyInfo<bool> IsDisableDowntimeProperty =
            RegisterProperty<bool>(c => c.IsDisableDowntime);
        
        private static readonly PropertyInfo<string> StatusDescProperty =
            RegisterProperty<string>(c => c.StatusDesc);

        private static readonly PropertyInfo<DateTime> AvailabilityStartTimeProperty =
            RegisterProperty<DateTime>(c => c.AvailabilityStartTime);

        private static readonly PropertyInfo<DateTime> AvailabilityEndTimeProperty =
            RegisterProperty<DateTime>(c => c.AvailabilityEndTime);

        private static readonly PropertyInfo<bool> IsAvailableSunProperty =
            RegisterProperty<bool>(c => c.IsAvailableSun);

        private static readonly PropertyInfo<bool> IsAvailableMonProperty =
            RegisterProperty<bool>(c => c.IsAvailableMon);

        private static readonly PropertyInfo<bool> IsAvailableTueProperty =
            RegisterProperty<bool>(c => c.IsAvailableTue);

        private static readonly PropertyInfo<bool> IsAvailableWedProperty =
            RegisterProperty<bool>(c => c.IsAvailableWed);

        private static readonly PropertyInfo<bool> IsAvailableThuProperty =
            RegisterProperty<bool>(c => c.IsAvailableThu);

        private static readonly PropertyInfo<bool> IsAvailableFriProperty =
            RegisterProperty<bool>(c => c.IsAvailableFri);

        private static readonly PropertyInfo<bool> IsAvailableSatProperty =
            RegisterProperty<bool>(c => c.IsAvailableSat);

        private static readonly PropertyInfo<bool> IsExcludeHolidayProperty =
            RegisterProperty<bool>(c => c.IsExcludeHoliday);

        private static readonly PropertyInfo<byte[]> BarcodeImageProperty =
            RegisterProperty<byte[]>(c => c.BarcodeImage);

        /// <summary>
        /// The third argument is the default value, so IsDowntimeUpdateRequired starts as true and
        /// AddDowntime writes a downtime row unless a caller clears it.
        /// </summary>
        private static readonly PropertyInfo<bool> IsDowntimeUpdateRequiredProperty =
            RegisterProperty<bool>(c => c.IsDowntimeUpdateRequired, null, true);
        
        /// <summary>
        /// Registered as a child relationship so the field manager tracks the list as part of this
        /// object. The WorkOrderMeterList getter fills it lazily, or DataPortal_Create fills it up
        /// front.
        /// </summary>
        private static readonly PropertyInfo<WorkOrderMeterList> WorkOrderMeterListProperty =
            RegisterProperty<WorkOrderMeterList>(c => c.WorkOrderMeterList, RelationshipTypes.Child);

        /// <summary>
        /// Passed to CheckConcurrency as its includeObsolete argument during DataPortal_Update.
        /// </summary>
        private static readonly PropertyInfo<bool> ObsoleteWorkorderUpdateProperty =
            RegisterProperty<bool>(c => c.ObsoleteWorkorderUpdate);
        #endregion
        #region Property
        
        /// <summary>
        /// Gets or sets is Barcode needs to be generated
        /// </summary>
        /// <value><c>true</c> if this instance is barcode generation; otherwise, <c>false</c>.</value>
        public bool IsBarcodeGeneration
        {
            // Not loaded in Fetch. Its in-memory value is sent as @p_IsBarcodeGeneration when
            // CheckConcurrency re-reads the row.
            get { return GetProperty(IsBarcodeGenerationProperty); }
            set { SetProperty(IsBarcodeGenerationProperty, value); }
        }
        /// <summary>
        /// Gets or sets the asset ID.
        /// </summary>
        /// <value>The asset ID.</value>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the out date.
        /// </summary>
        /// <value>The out date.</value>
        public DateTime? OutDate
        {
            // The field holds whatever the setter produced with ToUtc, and the getter converts it
            // back with ToLocalTime. Code that uses ReadProperty or LoadProperty, such as Fetch
            // and the parameter setup, reads and writes the raw stored value with no conversion.
            get { return GetProperty(OutDateProperty).ToLocalTime(); }
            set { SetProperty(OutDateProperty, value.ToUtc()); }
        }

        /// <summary>
        /// Gets or sets the promise date.
        /// </summary>
        /// <value>The promise date.</value>
        public DateTime? PromiseDate
        {
            get { return GetProperty(PromiseDateProperty).ToLocalTime(); }
            set { SetProperty(PromiseDateProperty, value.ToUtc()); }
        }

        /// <summary>
        /// Gets or sets the priority ID.
        /// </summary>
        /// <value>The priority ID.</value>
        public int? PriorityID
        {
            get { return GetProperty(PriorityIDProperty); }
            set { SetProperty(PriorityIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the meter validation error.
        /// </summary>
        /// <value>The meter validation error.</value>
        public List<MeterValidationError> MeterValidationErrorList
        {
            // The getter returns the live list, so the insert adds to it in place. It stays null
            // until the first failed reading creates it.
            get { return GetProperty(MeterValidationErrorListProperty); }
            set { SetProperty(MeterValidationErrorListProperty, value); }
        }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        public string Status
        {
            get { return GetProperty(StatusProperty); }
            set { SetProperty(StatusProperty, value); }
        }

        /// <summary>
        /// Gets the status of the original.
        /// </summary>
        /// <value>The status of the original.</value>
        private string OriginalStatus
        {
            // Private; only the save paths and the technician check read it, to compare the saved
            // status with the current one.
            get { return GetProperty(OriginalStatusProperty); }
            set { SetProperty(OriginalStatusProperty, value); }
        }

        /// <summary>
        /// Gets or sets the is disable downtime.
        /// </summary>
        /// <value>The is disable downtime.</value>
        public bool IsDisableDowntime
        {
            // When true, AddDowntime marks new downtime rows as not counting as downtime, whatever
            // the status says. The insert also sends it as a parameter.
            get { return GetProperty(IsDisableDowntimeProperty); }
            set { SetProperty(IsDisableDowntimeProperty, value); }
        }

        /// <summary>
        /// Read-only. Its value comes only from the StatusDesc column in Fetch, so it is not
        /// refreshed when Status changes in memory.
        /// </summary>
        public string StatusDesc => GetProperty(StatusDescProperty);

        /// <summary>
        /// Gets or sets the availability start time.
        /// </summary>
        /// <value>The availability start time.</value>
        public DateTime AvailabilityStartTime
        {
            get { return GetProperty(AvailabilityStartTimeProperty).ToLocalTime(); }
            set { SetProperty(AvailabilityStartTimeProperty, value.ToUtc()); }
        }

        /// <summary>
        /// Gets or sets the availability end time.
        /// </summary>
        /// <value>The availability end time.</value>
        public DateTime AvailabilityEndTime
        {
            get { return GetProperty(AvailabilityEndTimeProperty).ToLocalTime(); }
            set { SetProperty(AvailabilityEndTimeProperty, value.ToUtc()); }
        }

        /// <summary>
        /// Gets or sets the is available sun.
        /// </summary>
        /// <value>The is available sun.</value>
        public bool IsAvailableSun
        {
            get { return GetProperty(IsAvailableSunProperty); }
            set { SetProperty(IsAvailableSunProperty, value); }
        }

        /// <summary>
        /// Gets or sets the is available mon.
        /// </summary>
        /// <value>The is available mon.</value>
        public bool IsAvailableMon
        {
            get { return GetProperty(IsAvailableMonProperty); }
            set { SetProperty(IsAvailableMonProperty, value); }
        }

        /// <summary>
        /// Gets or sets the is available tue.
        /// </summary>
        /// <value>The is available tue.</value>
        public bool IsAvailableTue
        {
            get { return GetProperty(IsAvailableTueProperty); }
            set { SetProperty(IsAvailableTueProperty, value); }
        }

        /// <summary>
        /// Gets or sets the is available wed.
        /// </summary>
        /// <value>The is available wed.</value>
        public bool IsAvailableWed
        {
            get { return GetProperty(IsAvailableWedProperty); }
            set { SetProperty(IsAvailableWedProperty, value); }
        }

        /// <summary>
        /// Gets or sets the is available thu.
        /// </summary>
        /// <value>The is available thu.</value>
        public bool IsAvailableThu
        {
            get { return GetProperty(IsAvailableThuProperty); }
            set { SetProperty(IsAvailableThuProperty, value); }
        }

        /// <summary>
        /// Gets or sets the is available fri.
        /// </summary>
        /// <value>The is available fri.</value>
        public bool IsAvailableFri
        {
            get { return GetProperty(IsAvailableFriProperty); }
            set { SetProperty(IsAvailableFriProperty, value); }
        }

        /// <summary>
        /// Gets or sets the is available sat.
        /// </summary>
        /// <value>The is available sat.</value>
        public bool IsAvailableSat
        {
            get { return GetProperty(IsAvailableSatProperty); }
            set { SetProperty(IsAvailableSatProperty, value); }
        }

        /// <summary>
        /// Gets or sets the is exclude holiday.
        /// </summary>
        /// <value>The is exclude holiday.</value>
        public bool IsExcludeHoliday
        {
            get { return GetProperty(IsExcludeHolidayProperty); }
            set { SetProperty(IsExcludeHolidayProperty, value); }
        }

        /// <summary>
        /// Gets or sets the barcode image.
        /// </summary>
        /// <value>The barcode image.</value>
        public byte[] BarcodeImage
        {
            // Loaded only when the column is not NULL. The update sends it as a binary parameter.
            get { return GetProperty(BarcodeImageProperty); }
            set { SetProperty(BarcodeImageProperty, value); }
        }

        /// <summary>
        /// Gets or sets the is downtime update required.
        /// </summary>
        /// <value>The is down time update required.</value>
        public bool IsDowntimeUpdateRequired
        {
            get { return GetProperty(IsDowntimeUpdateRequiredProperty); }
            set { SetProperty(IsDowntimeUpdateRequiredProperty, value); }
    }

        public WorkOrderMeterList WorkOrderMeterList
        {
            get
            {
                // On first access, when no list field exists yet, the list is loaded from the
                // database by this object's DocumentID. Fetch does not load it, so a fetched
                // object reaches the database here. Objects from DataPortal_Create already hold an
                // empty list.
                Logger.Comment("Child Object WorkOrderMeterListProperty Called");
                if (!FieldManager.FieldExists(WorkOrderMeterListProperty))
                {
                    Logger.Info("WorkOrderMeterListProperty Child Loaded");
                    LoadProperty(WorkOrderMeterListProperty,
                        WorkOrderMeterList.GetWorkOrderMeterList(ReadProperty(DocumentIDProperty)));
                }
                return GetProperty(WorkOrderMeterListProperty);

            }
            
            set { SetProperty(WorkOrderMeterListProperty, value); }
        }

        /// <summary>
        /// Gets or sets the IsObsolte property. This will be used to update work order data only if IsObsolete is changed by user.
        /// </summary>
        /// <value><c>true</c> if obsolete work orders are included in the update; otherwise, <c>false</c>.</value>
        public bool ObsoleteWorkorderUpdate
        {
            get { return GetProperty(ObsoleteWorkorderUpdateProperty); }
            set { SetProperty(ObsoleteWorkorderUpdateProperty, value); }
        }

        /// <summary>
        /// Backed by OrderIDProperty, which is declared at the end of the class. Fetch and
        /// DataPortal_Update go through this getter and setter inside BypassPropertyChecks.
        /// </summary>
        public int? OrderID
        {
            get { return GetProperty(OrderIDProperty); }
            set { SetProperty(OrderIDProperty, value); }
        }

        public int? InvoiceID { get { return GetProperty(InvoiceIDProperty); } set { SetProperty(InvoiceIDProperty, value); } }
        #endregion
        #region Constructors
        /// <summary>
        /// Deserialization callback
        /// </summary>
        /// <param name="context">Streaming context</param>
        protected override void OnDeserialized(StreamingContext context)
        {
            // Deserialization does not run the constructor, so the static field is touched here
            // too, which makes static property registration run on the receiving side as well.
            _forceInit = 0;
        }
        /// <summary>
        /// Protected so that instances come from the factory methods and the data portal.
        /// </summary>
        protected WorkOrder()
        {
            /* Require use of factory methods */
            _forceInit = 0;
        }

        /// <summary>
        /// Builds an existing (non-new) object straight from a reader positioned on a row.
        /// CheckConcurrency uses it to get a fresh copy whose Crc32 reflects the current database
        /// row.
        /// </summary>
        internal WorkOrder(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Same as the reader constructor, but also marks the object as a child when IsChild is
        /// true. A child is saved through its parent and reaches DataPortal_Update via
        /// Child_Update.
        /// </summary>
        internal WorkOrder(NullableDataReader rdr, bool IsChild)
        {
            MarkOld();
            Fetch(rdr);
            if (IsChild) MarkAsChild();
        }
        #endregion
        #region Factory Methods
        /// <summary>
        /// Determines whether the current user can create a new object.
        /// </summary>
        public static bool CanAddObject()
        {
            // Each of the four Can* checks returns true as written, so the SecurityException
            // branches in the factory methods and in Save are not taken.
            return true;
        }

        /// <summary>
        /// Determines whether the current user can get an object.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can delete an object.
        /// </summary>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can edit an object.
        /// </summary>
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Creates a new <see cref="WorkOrder"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="WorkOrder"/> object.</returns>
        public static WorkOrder NewWorkOrder()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, @"Work Order"));

            // The data portal runs DataPortal_Create, which is marked RunLocal and therefore runs
            // in the calling process.
            return DataPortal.Create<WorkOrder>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="WorkOrder"/> object, based on given parameters.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="WorkOrder"/> object.</returns>
        public static WorkOrder GetWorkOrder(int documentID, bool includeObsoleteWorkOrder=false)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, @"Work Order"));
            // The two-value criteria is used only when obsolete records are requested; it reaches
            // the fetch overload that also sends @p_IncludeObsoleteWorkOrder. Otherwise the plain
            // int criteria reaches the overload that sends only the document ID.
            if (includeObsoleteWorkOrder)
            {
                return DataPortal.Fetch<WorkOrder>(new DoubleCriteria<int, bool>(documentID, includeObsoleteWorkOrder));
            }
            else
            {
                return DataPortal.Fetch<WorkOrder>(documentID);
            }
        }

        /// <summary>
        /// Factory method. Deletes a <see cref="WorkOrder"/> object, based on given parameters.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void DeleteWorkOrder(int documentID)
        {
            // The Obsolete attribute is set with error true, so any call to this method fails to
            // compile.
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed,
                                                          @"Work Order"));
            DataPortal.Delete<WorkOrder>(new SingleCriteria<WorkOrder, int>(documentID));
        }
        public WorkOrder Save()
        {
            // The permission checks follow the object's state: a deleted object needs delete
            // rights, a new one needs add rights, and every save needs edit rights. base.Save then
            // dispatches to insert, update or delete.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed,
                                                          @"Work Order"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, @"Work Order"));
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, @"Work Order"));
            return base.Save();
        }

        #endregion
        #region DataPortal
        #region create
        /// <summary>
        /// Called when creating a <see cref="WorkOrder"/> object.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Assumes the current identity is a ZENNOTIAIdentity; any other identity type throws an
            // InvalidCastException.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)(ApplicationContext.User.Identity)).UserId);
            // A new, empty meter list is loaded so that the lazy getter never tries to load meters
            // for a document that does not exist yet.
            LoadProperty(WorkOrderMeterListProperty, WorkOrderMeterList.NewWorkOrderMeterList());
            // Runs the object-level rules once, after the defaults are in place.
            CheckObjectRules();
        }
        #endregion
        #region Fetch
        /// <summary>
        /// Called when retrieving a <see cref="WorkOrder"/> object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // Reads a single work-order row by document ID. If no row comes back, it raises
            // DataPortalException with the WorkOrderGet message instead of returning an empty
            // object.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", criteria));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.WorkOrderGet,
                                                          this);
                        }
                    }
                }
            }
        }
        private void DataPortal_Fetch(DoubleCriteria<int, bool> criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", criteria.Value1));
                    // The only difference from the int overload: the include-obsolete flag taken
                    // from Value2.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IncludeObsoleteWorkOrder", criteria.Value2));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.WorkOrderGet,
                                                          this);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Loads a <see cref="WorkOrder"/> object from the database, based on given <see cref="DataReader"/>.
        /// </summary>
        /// <param name="rdr">The DataReader to use.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Loads the shared document fields first, then the work-order columns. OriginalStatus
            // must come after Status, and the checksum must come last.
            FetchDocument(rdr);
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(OutDateProperty, rdr.GetNullableDateTime("OutDate"));
            LoadProperty(PromiseDateProperty, rdr.GetNullableDateTime("PromiseDate"));
            LoadProperty(PriorityIDProperty, rdr.GetNullableInt32("PriorityID"));
            LoadProperty(StatusProperty, rdr.GetString("Status"));
            LoadProperty(StatusDescProperty, rdr.GetString("StatusDesc"));
            // Copying the freshly loaded Status gives UpdateDowntime and the technician check the
            // saved status to compare against later.
            LoadProperty(OriginalStatusProperty, ReadProperty(StatusProperty));
            LoadProperty(IsDisableDowntimeProperty, rdr.GetBoolean("IsDisableDowntime"));
            // A NULL BarcodeImage column leaves the field unloaded, so the property keeps its
            // default null.
            if (rdr["BarcodeImage"] != DBNull.Value)
            {
                LoadProperty(BarcodeImageProperty, (byte[])(rdr["BarcodeImage"]));
            }
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            Logger.Warning("//Child Properties WorkOrderMeterList Removed ");
            // OrderID and InvoiceID are assigned through their setters rather than LoadProperty,
            // with property checks bypassed while the reader values are applied.
            using (BypassPropertyChecks)
            {
                OrderID = rdr.GetNullableInt32("OrderID");
                InvoiceID = rdr.GetNullableInt32("InvoiceID");
            }
            // The checksum over all managed fields is taken after every load, so it covers the
            // whole loaded state. CheckConcurrency later compares this stored value with the
            // checksum of a fresh copy read from the database.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        #endregion
        #region Insert

        /// <summary>
        /// Called when inserting a <see cref="WorkOrder"/> object into the database.
        /// </summary>
        [Transactional(Csla.TransactionalTypes.TransactionScope, Csla.TransactionIsolationLevel.Unspecified, GlobalConstants.DEFAULT_TRANSACTION_TIMEOUT)]
        protected override void DataPortal_Insert()
        {

            // The whole insert runs in one transaction scope. An exception from meter validation,
            // the insert, the children or any follow-up save below leaves nothing committed.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_DocumentID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    // The created user comes from DataPortal_Create; SetParameters adds the
                    // remaining inputs.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    SetParameters(ctx, cmd);
                    bool isSavable = true;
                    // Each meter reading is checked through a new AssetMeterTransaction that
                    // carries its values. CheckInsert may rewrite the message, which is copied
                    // back onto the meter row. Example: with three readings where only the second
                    // fails, the first and third are marked IsAssetMeterValidated and one error
                    // for the second meter is added to MeterValidationErrorList. isSavable then
                    // becomes false and the insert command is never executed.
                    foreach (var woMeter in WorkOrderMeterList)
                    {
                        var assetMeter = AssetMeterTransaction.NewAssetMeterTransaction();
                        assetMeter.MeterID = woMeter.AssetMeterID;
                        assetMeter.Reading = woMeter.Reading;
                        assetMeter.TransactionDate = woMeter.TransactionDate;
                        assetMeter.IsValidationErrorInList = true;
                        assetMeter.IsValidMeterTransaction = woMeter.IsValidWorkOrderMeter;
                        assetMeter.IsOverride = woMeter.IsOverride;
                        assetMeter.ValidationOptionSelected = woMeter.ValidationOptionSelected;
                        assetMeter.MeterValidationErrorMsg = woMeter.MeterValidationErrorMsg;
                        var isMeterCheckPassed = assetMeter.CheckInsert();
                        woMeter.MeterValidationErrorMsg = assetMeter.MeterValidationErrorMsg;
                        if (!isMeterCheckPassed)
                        {
                            // The error list is created only on the first failure, so it stays
                            // null when every reading passes.
                            if (MeterValidationErrorList == null)
                            {
                                MeterValidationErrorList = new List<MeterValidationError>();
                            }
                            MeterValidationErrorList.Add(new MeterValidationError(assetMeter.MeterID, assetMeter.MeterValidationErrorMsg));
                            isSavable = false;
                        }
                        else
                        {
                            woMeter.IsAssetMeterValidated = true;
                        }
                    }
                    if (isSavable)
                    {
                        using (BypassPropertyChecks)
                        {
                            // The row count returned by the insert is passed to
                            // Function.CheckRowsAffected with 2 as the expected count, along with
                            // the WorkOrderNew message for a failed check.
                            Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), 2,
                                                       ExceptionResources.WorkOrderNew,
                                                       this);
                        }
                        // DocumentID is read from the output parameter before anything else runs.
                        // The children, the pending-repair load and every downtime and cost row
                        // below are keyed on it.
                        LoadProperty(DocumentIDProperty, (int)(cmd.Parameters["@p_DocumentID"].Value));
                        UpdateChildren();
                        Repair.LoadPendingRepair(ReadProperty(AssetIDProperty), ReadProperty(DocumentIDProperty), true);
                        LoadProperty(CreatedDateProperty, (DateTime)(cmd.Parameters["@p_CreatedDate"].Value));
                        LoadProperty(ModifiedDateProperty, (DateTime)(cmd.Parameters["@p_ModifiedDate"].Value));
                        // The checksum is refreshed after the generated values are loaded, so a
                        // later update's concurrency check starts from the saved state.
                        LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                        // For a new work order, downtime starts at InDate. AddDowntimeStatus then
                        // writes one row per status, and AddAutomaticallyChargedOtherCosts adds
                        // the automatic charges.
                        AddDowntime(InDate);
                        AddDowntimeStatus();
                        AddAutomaticallyChargedOtherCosts();
                    }
                    else
                    {
                        // Reached when any reading failed. The details stay in
                        // MeterValidationErrorList and on each meter's MeterValidationErrorMsg,
                        // where the caller can show them.
                        throw new DataPortalException(StringResources.ErrorInMeter,
                                                          this);
                    }
                }
            }

        }
        #endregion
        #region SetParameters
        /// <summary>
        /// Builds the insert inputs in this order: the document-level parameters, then the
        /// work-order fields read raw from the field manager, then the identity name as context
        /// info.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            SetDocumentParameters(ctx, cmd);
            // The current DocumentID is sent as the reserved ID. The ID the database actually
            // assigns comes back through @p_DocumentID.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReservedDocumentID", ReadProperty(DocumentIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OutDate", ReadProperty(OutDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PromiseDate", ReadProperty(PromiseDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PriorityID", ReadProperty(PriorityIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Status", ReadProperty(StatusProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsDisableDowntime", ReadProperty(IsDisableDowntimeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
        }
        #endregion
        /// <summary>
        /// Saves the meter list as children of this object, then throws if the error list holds any
        /// entries. Insert and update both call this after the main row is written, so the
        /// exception undoes the surrounding transaction.
        /// </summary>
        private void UpdateChildren()
        {
            Logger.Bug("WorkOrderMeterList Update Child");
            DataPortal.UpdateChild(WorkOrderMeterList, this);
            if (MeterValidationErrorList != null && MeterValidationErrorList.Count > 0)
            {
                throw new DataPortalException(StringResources.ErrorInMeter,
                                                          this);
            }
        }

        /// <summary>
        /// Add Automatically charged other costs for repair
        /// </summary>
        private void AddAutomaticallyChargedOtherCosts()
        {
            // Each other-cost type flagged IsChargeAutomatically gets a TLOtherCostType built only
            // to carry the amount, minimum and maximum into
            // BusinessHelper.CalculateOtherCostAmount. That object is not saved here, and a null
            // lookup list adds no costs.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                TLOtherCostTypeInfoList otherCostTypeInfoList = TLOtherCostTypeInfoList.GetInfoList(false, true);
                if (otherCostTypeInfoList != null)
                {
                    TLOtherCostType tlOtherCostType = null;
                    foreach (TLOtherCostTypeInfo tlOtherCostTypeInfo in otherCostTypeInfoList)
                    {
                        if (tlOtherCostTypeInfo.IsChargeAutomatically)
                        {
                            tlOtherCostType = TLOtherCostType.NewTLOtherCostType();
                            tlOtherCostType.CostType = tlOtherCostTypeInfo.CostType;
                            tlOtherCostType.CostAmount = tlOtherCostTypeInfo.CostAmount;
                            tlOtherCostType.MinCharge = tlOtherCostTypeInfo.MinCharge;
                            tlOtherCostType.MaxCharge = tlOtherCostTypeInfo.MaxCharge;
                            var otherCost = OtherCost.NewOtherCost();
                            otherCost.OtherCostTypeID = tlOtherCostTypeInfo.OtherCostTypeID;
                            otherCost.DocumentID = ReadProperty(DocumentIDProperty);
                            otherCost.Desc = tlOtherCostTypeInfo.OtherCost;
                            otherCost.OtherCostCategoryID = tlOtherCostTypeInfo.OtherCostCategoryID;
                            // The cost is computed for this document from the lookup values.
                            // Markup is fixed at zero and the transaction date is the current
                            // local date.
                            otherCost.Cost = BusinessHelper.CalculateOtherCostAmount(otherCost.DocumentID, tlOtherCostType, true);
                            otherCost.Markup = 0;
                            otherCost.TransactionDate = Function.GetCurrentLocalDate();
                            otherCost.AssetID = ReadProperty(AssetIDProperty);
                            otherCost.EnableDeadlockRetry = EnableDeadlockRetry;
                            // Each cost is saved on its own, with this work order's
                            // EnableDeadlockRetry setting copied onto it first.
                            otherCost.Save();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Add document downtime status
        /// </summary>
        private void AddDowntimeStatus()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Writes one DowntimeStatus row per entry in the status lookup list, each linking
                // this document to that status. A null list writes nothing.
                TLWorkOrderStatusInfoList workOrderStatusInfoList = TLWorkOrderStatusInfoList.GetInfoList(false, true);
                if (workOrderStatusInfoList != null)
                {
                    foreach (TLWorkOrderStatusInfo workOrderStatusInfo in workOrderStatusInfoList)
                    {
                        var downtimeStatus = DowntimeStatus.NewDowntimeStatus();
                        downtimeStatus.WorkOrderStatusID = workOrderStatusInfo.WorkOrderStatusID;
                        downtimeStatus.DocumentID = ReadProperty(DocumentIDProperty);
                        downtimeStatus.EnableDeadlockRetry = EnableDeadlockRetry;
                        downtimeStatus.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Add WorkOrder Downtime
        /// </summary>
        /// <param name="startDT"></param>
        private void AddDowntime(DateTime startDT)
        {
            // Nothing is written when IsDowntimeUpdateRequired is false or when Status matches no
            // status lookup entry.
            if (IsDowntimeUpdateRequired)
            {
                TLWorkOrderStatusInfo workOrderStatus = TLWorkOrderStatusInfo.GetInfo(Status);
                if (workOrderStatus != null)
                {
                    WorkOrderDowntime workOrderDowntime = WorkOrderDowntime.NewWorkOrderDowntime();
                    workOrderDowntime.DocumentID = DocumentID;
                    workOrderDowntime.WorkOrderStatusID = workOrderStatus.WorkOrderStatusID;
                    workOrderDowntime.StartDateTime = startDT;
                    // A Completed status gets a zero-length interval, with start and end both
                    // equal to startDT; any other status leaves the interval open with a null end.
                    // Example: a move to Completed at 14:00 writes a record from 14:00 to 14:00.
                    if (workOrderStatus.Status == WorkOrderStatus.Completed.ToString())
                    {
                        workOrderDowntime.EndDateTime = startDT;
                    }
                    else
                    {
                        workOrderDowntime.EndDateTime = null;
                    }
                    
                    // IsDisableDowntime overrides the status. When it is set, the row never counts
                    // as downtime; otherwise the status entry's IsDowntime flag decides.
                    workOrderDowntime.IsDowntime = IsDisableDowntime ? false : workOrderStatus.IsDowntime;
                    Logger.Info("workOrderDowntime.Save");
                    workOrderDowntime.EnableDeadlockRetry = EnableDeadlockRetry;
                    workOrderDowntime.Save();
                        
                }
            }
        }
        #region Update
        /// <summary>
        /// Called when updating a <see cref="WorkOrder"/> object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("WorkOrder DataPortal_Update");
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check runs before any change is sent. If someone else changed
                // the row since this object was loaded, it throws and nothing is written.
                CheckConcurrency(ReadProperty(DocumentIDProperty), ReadProperty(ObsoleteWorkorderUpdateProperty));
                // CheckStatus may fill OutDate, so it must run before the parameters are built for
                // @p_OutDate to send that value.
                CheckStatus(ReadProperty(StatusProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderUpdate"))
                {
                    SetDocumentParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OutDate", ReadProperty(OutDateProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PromiseDate", ReadProperty(PromiseDateProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PriorityID", ReadProperty(PriorityIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", ReadProperty(DocumentIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Status", ReadProperty(StatusProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    // Unlike the insert, the update sends IsObsolete and the barcode image, the
                    // latter as a binary parameter.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BarcodeImage",DbType.Binary, ReadProperty(BarcodeImageProperty)));
                    using (BypassPropertyChecks)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_OrderID", this.OrderID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_InvoiceID", this.InvoiceID));
                        // Runs with property checks bypassed, and the row count is checked against
                        // 2, as in the insert.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), 2,
                                                   ExceptionResources.WorkOrderUpdate,
                                                   this);
                    }
                    // The new modified date comes back through an output parameter.
                    LoadProperty(ModifiedDateProperty, (DateTime)(cmd.Parameters["@p_ModifiedDate"].Value));
                    UpdateChildren();
                    // Must follow the main update. It relies on OriginalStatus still holding the
                    // loaded value, which is refreshed only after the downtime is updated.
                    UpdateDowntime();
                    // Done only now, so the next save compares against the status just written.
                    LoadProperty(OriginalStatusProperty, ReadProperty(StatusProperty));
                    // Recomputed so that the next concurrency check compares against this saved
                    // state.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
                // Removes the "conn" entry from LocalContext while the connection manager is still
                // open.
                ApplicationContext.LocalContext.Remove("conn");
            }
        }

        /// <summary>
        /// Update downtime record
        /// </summary>
        private void UpdateDowntime()
        {
            // Downtime changes only when the status changes. If the old status was not Completed,
            // the record returned by WorkOrderDowntime.Get is closed at the current local time,
            // and then AddDowntime opens one for the new status at that same time. Example: a
            // change from a non-Completed status to Completed at 14:00 ends the old record at
            // 14:00 and adds a 14:00-to-14:00 record. A change away from Completed closes nothing
            // and only adds an open record.
            if (!OriginalStatus.Equals(Status))
            {
                DateTime currentDate = Function.GetCurrentLocalDate();
                if (!OriginalStatus.Equals(WorkOrderStatus.Completed.ToString()))
                {
                    // Get is called with null as its second argument. A null result means there is
                    // no record to close, and the new record is still added.
                    WorkOrderDowntime workOrderDownitme = WorkOrderDowntime.Get(DocumentID, null);
                    if (workOrderDownitme != null)
                    {
                        workOrderDownitme.EndDateTime = currentDate;
                        workOrderDownitme.EnableDeadlockRetry = EnableDeadlockRetry;
                        workOrderDownitme.Save();
                    }
                }
                AddDowntime(currentDate);
            }
        }

        /// <summary>
        /// CheckIsTechnicianWorkingOnCurrentWorkOrder
        /// Throws when a technician is currently working on the work order.
        /// </summary>
        /// <param name="documentID"></param>
        /// <param name="status"></param>
        /// <param name="isUpdate"></param>
        private void CheckIsTechnicianWorkingOnCurrentWorkOrder(int documentID, string status, bool isUpdate)
        {
            // With isUpdate set, the query runs only when GetChangeState reports a change and the
            // new status is Completed; otherwise the method returns without checking. With
            // isUpdate false, as on the delete path, the query always runs.
            bool isTechnicianAssigned = false;
            if (isUpdate)
            {
                if (Function.GetChangeState(ReadProperty(OriginalStatusProperty), status) == ChangeState.None ||
                status != WorkOrderStatus.Completed.ToString())
                return;
            }
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.TechnicianDirectGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", documentID));
                        // Any non-null scalar counts as an assigned technician. ExecuteScalar
                        // returns null only when no row comes back, so a row whose first column is
                        // DBNull still counts.
                        isTechnicianAssigned = !object.Equals(cmd.ExecuteScalar(), null);
                    }
                }
            if (isTechnicianAssigned)
            {
                throw new DataPortalException(StringResources.WorkOrderInWorkingMode,
                                                  this);
            }
        }
        ///<summary>
        /// called when deleting a <see cref="WorkOrder"/> object in the database .
        /// </summary>
        [Transactional(Csla.TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("WorkOrder DataPortal_DeleteSelf");
            // Deletes by this object's own DocumentID, running inside this method's transaction
            // scope.
            DataPortal_Delete(ReadProperty(DocumentIDProperty));
        }

        /// <summary>
        /// Called when deleting a <see cref="WorkOrder"/> object in the database .
        /// </summary>
        [Transactional(Csla.TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check uses the default includeObsolete of false. The technician
                // check then uses the loaded Status with isUpdate false, so any technician row
                // blocks the delete.
                CheckConcurrency(criteria);
                CheckIsTechnicianWorkingOnCurrentWorkOrder(ReadProperty(DocumentIDProperty), ReadProperty(StatusProperty), false);
                // Dependent records are removed first, each with this object's deadlock-retry
                // setting, and the work-order row is deleted last. All of it runs inside one
                // transaction scope, so a failure at any step undoes the earlier ones.
                MaintNote.DeleteDocumentNote(criteria, EnableDeadlockRetry);
                DocumentAttachment<WorkOrderAttachment>.DeleteDocumentAttachment(criteria, "WorkOrder", EnableDeadlockRetry);
                WorkOrderDowntime.DeleteDocumentDowntime(criteria, EnableDeadlockRetry);
                WorkOrderMeter.DeleteMeterTransactionUpdateAssetMeter(criteria, EnableDeadlockRetry);
                DowntimeStatus.DeleteDocumentDowntimeStatus(criteria, EnableDeadlockRetry);
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", criteria));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    using (BypassPropertyChecks)
                    {
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), 2,
                                                   ExceptionResources.WorkOrderDelete,
                                                   this);
                    }
                }
            }
        }
        #endregion
        #endregion
        #region Child Data Portal Calls
        private void Child_Update()
        {
            // Used when this work order is saved as a child of another object. It reuses the full
            // root update, including the concurrency check and the downtime handling.
            DataPortal_Update();
        }
        #endregion
        #region Business Methods
        /// <summary>
        /// Check the Status of the Work Order
        /// </summary>
        /// <param name="status"></param>
        private void CheckStatus(string status)
        {
            // For statuses C and F, OutDate is set to the current local date when no OutDate is
            // stored yet; an existing OutDate is kept. The setter stores it as UTC, and a null
            // status throws here.
            if (status.Equals("C") || (status.Equals("F")))
            {
                if (ReadProperty(OutDateProperty).Equals(null))
                {
                    OutDate = Function.GetCurrentLocalDate();
                }
            }
        }
        /// <summary>
        /// Check the Concurrency of the Work Order
        /// </summary>
        /// <param name="documentID"></param>
        /// <param name="includeObsolete"></param>
        private void CheckConcurrency(int documentID,bool includeObsolete=false)
        {
            // Reads the current row into a separate WorkOrder, whose constructor computes its own
            // checksum. A missing row raises EntityNotExist, and a checksum that differs from this
            // object's stored Crc32 raises ConcurrencyException.
            WorkOrder workorder = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Maint.WorkOrderGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", documentID));
                    // Unlike the fetch overloads, this read also sends the in-memory
                    // IsBarcodeGeneration flag.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsBarcodeGeneration", IsBarcodeGeneration));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IncludeObsoleteWorkOrder", includeObsolete));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            workorder = new WorkOrder(rdr);
                        }
                    }
                }
            }
            if (Object.Equals(workorder, null))
            {
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "WorkOrder"), this);
            }
            if (!ReadProperty(Crc32Property).Equals(workorder.Crc32))
            {
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "WorkOrder"), this);

            }
        }
        /// <summary>
        /// Update Reading of meter in Work Order.
        /// </summary>
        /// <param name="meterTransactionID"></param>
        /// <param name="reading"></param>
        /// <param name="assetMeterID"></param>
        /// <param name="offset"></param>
        /// <param name="isValid"></param>
        /// <param name="isOverride"></param>
        public void UpdateMeterNewReading(int meterTransactionID, int reading, int assetMeterID, int offset, bool isValid, bool isOverride, int departmentID, bool validationOptionSelected, string meterValidationErrorMsg)
        {
            // ReadProperty skips the lazy load in the WorkOrderMeterList getter, so the list must
            // already be present, either from DataPortal_Create or from an earlier read of that
            // property. InDate is formatted with the general "g" pattern and parsed back in the
            // current culture, which drops the seconds: 10:15:42 becomes 10:15:00.
            ReadProperty(WorkOrderMeterListProperty).UpdateNewReading(ReadProperty(DocumentIDProperty), meterTransactionID, reading, assetMeterID, offset, isValid, isOverride, departmentID, Convert.ToDateTime(InDate.ToString("g")), validationOptionSelected, meterValidationErrorMsg);
        }

        /// <summary>
        /// Add Meter Reading in Work Order.
        /// </summary>
        /// <param name="reading"></param>
        /// <param name="assetMeterID"></param>
        /// <param name="offset"></param>
        /// <param name="isValid"></param>
        /// <param name="isOverride"></param>
        public void AddMeterReading(int reading, int assetMeterID, int offset, bool isValid, bool isOverride, int departmentID, int meterSourceID, bool validationOptionSelected, string meterValidationErrorMsg)
        {
            // Adds a reading under the same preconditions and the same InDate truncation as
            // UpdateMeterNewReading.
            ReadProperty(WorkOrderMeterListProperty).Add(ReadProperty(DocumentIDProperty), reading, assetMeterID, offset, isValid, isOverride, departmentID, meterSourceID, Convert.ToDateTime(InDate.ToString("g")), validationOptionSelected, meterValidationErrorMsg);
        }

        /// <summary>
        /// Checks if document has been approved by admin. If it has then returns true
        /// Checks the document total cost exceeds maintenance threshold amount setup in maint shop table. If true then returns false.
        /// </summary>
        /// <param name="workOrderID">The work order id.</param>
        /// <returns></returns>
        public static bool CheckDocumentAuthorizationForInsert(int workOrderID, decimal currentTotalCost, OtherCostCategory? otherCostCategory, ref decimal woCurrentTotalCost)
        {
            // Returns false when the work order is not found, leaving woCurrentTotalCost
            // unchanged. Returns true without computing anything when the work order was approved
            // above the threshold.
            WorkOrderInfo workOrderInfo = null;

                workOrderInfo = WorkOrderInfo.GetInfo(workOrderID);
                if (workOrderInfo != null)
                {
                    if (workOrderInfo.IsApprovedAboveThreshold)
                    {
                        return true;
                    }
                    TLMaintShopInfo maintShopInfo = TLMaintShopInfo.GetInfo(workOrderInfo.MaintShopID);
                    RepairCostInfo repairCostInfo = RepairInfo.GetRepairCostInfo(workOrderID);
                    // The other-cost part starts from the stored repair cost. When a category is
                    // given, it is recalculated as if currentTotalCost were added to that
                    // category's existing cost.
                    decimal currentOtherCost = repairCostInfo.RepairCost;
                    if (otherCostCategory != null)
                    {
                        switch (otherCostCategory)
                        {
                            case OtherCostCategory.PartsAndMisc:
                                currentOtherCost = BusinessHelper.RecalculateOtherCostAmount(workOrderInfo.DocumentID, OtherCostCategory.PartsAndMisc, repairCostInfo, currentTotalCost + repairCostInfo.PartsIssueCost);
                                break;
                            case OtherCostCategory.Labor:
                                currentOtherCost = BusinessHelper.RecalculateOtherCostAmount(workOrderInfo.DocumentID, OtherCostCategory.Labor, repairCostInfo, currentTotalCost + repairCostInfo.LaborCost);
                                break;
                            case OtherCostCategory.Sublet:
                                currentOtherCost = BusinessHelper.RecalculateOtherCostAmount(workOrderInfo.DocumentID, OtherCostCategory.Sublet, repairCostInfo, currentTotalCost + repairCostInfo.SubletCost);
                                break;

                        }
                    }
                    // Example with no category: currentTotalCost 100, repair 50, labor 200, parts
                    // 300, adjustment 0 and sublet 0 give a document total of 550 and a
                    // woCurrentTotalCost of 650. With a threshold of 600 the result is false, and
                    // 650 is still returned through the ref parameter.
                    var documentTotalCost = currentOtherCost + repairCostInfo.LaborCost + repairCostInfo.PartsIssueCost + repairCostInfo.AdjustmentCost + repairCostInfo.SubletCost;
                    woCurrentTotalCost = currentTotalCost + documentTotalCost;
                    if (woCurrentTotalCost > maintShopInfo.ApprovalThresholdAmount)
                    {
                        return false;
                    }
                    return true;
                }

            return false;
        }

        public static decimal GetApprovalThresholdAmount(int workOrderID)
        {
            // Returns zero when the work order or its maintenance shop is not found.
            decimal approvalThresholdAmt = new decimal();
            WorkOrderInfo workOrderInfo = null;
                workOrderInfo = WorkOrderInfo.GetInfo(workOrderID);
                if (workOrderInfo != null)
                {
                    TLMaintShopInfo maintShopInfo = TLMaintShopInfo.GetInfo(workOrderInfo.MaintShopID);
                    if (maintShopInfo != null)
                    {
                        approvalThresholdAmt = maintShopInfo.ApprovalThresholdAmount;
                    }
                }
            return approvalThresholdAmt;
        }

        public static decimal GetWOCurrentTotalCost(int documentID, decimal currentTotalCost)
        {
            decimal woCurrentTotalCost = 0.0M;
            // Returns zero for a non-positive ID or an unknown work order. Otherwise it adds
            // currentTotalCost to all five stored cost parts, the same sum
            // CheckDocumentAuthorizationForInsert uses when no category is given. Example: parts
            // of 50, 200, 300, 0 and 0 plus 100 give 650.
            if (documentID > 0 && WorkOrderInfo.GetInfo(documentID) != null)
            {
                RepairCostInfo repairCostInfo = RepairInfo.GetRepairCostInfo(documentID);
                woCurrentTotalCost = repairCostInfo.RepairCost + repairCostInfo.LaborCost + repairCostInfo.PartsIssueCost + repairCostInfo.AdjustmentCost + repairCostInfo.SubletCost + currentTotalCost;
            }
            return woCurrentTotalCost;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Public, unlike the other registrations, and backing the OrderID and InvoiceID properties
        /// declared earlier in the class.
        /// </summary>
        public static readonly PropertyInfo<int?> OrderIDProperty = RegisterProperty<int?>(c => c.OrderID);
        public static readonly PropertyInfo<int?> InvoiceIDProperty = RegisterProperty<int?>(c => c.InvoiceID);

        #endregion
    }
}
