/*
 * Pm_Hist is a CSLA business object for one row that is read and written through the
 * Asset.Pm_HistGet, Asset.Pm_HistInsert and Asset.Pm_HistDelete stored procedures, and it owns
 * three child lists of date, fuel and meter cycle history. A record starts empty through the
 * factory methods, or is loaded by Get or by the reader constructors, both of which go through
 * Fetch. It is saved either as a root, through Save and the transactional data portal methods, or
 * as a child, through Child_Insert and Child_Delete. Fetch and the root insert store a checksum
 * over all loaded fields, and a root delete re-reads the row and compares checksums before
 * removing it. Two nested command objects check existence and delete by document without loading
 * an instance.
 */
namespace FASTER.Business.Asset
{
    using System;
    using System.Data;
    using System.Security;
    using System.Runtime.Serialization;
    using FASTER.Application.Common;
    using Csla;
    using Csla.Core;
    using Csla.Data;

    /// <summary>
    /// Serializable so the data portal can copy the object between the caller and the data access
    /// side.
    /// </summary>
    [Serializable()]
    public class Pm_Hist : DeadlockRetryBusinessBase<Pm_Hist>
    {
        /// <summary>
        /// Read-only to callers: its value comes only from Fetch or from the output parameter of an
        /// insert, so an unsaved object holds the type default.
        /// </summary>
        private static readonly PropertyInfo<int> Pm_HistIDProperty = RegisterProperty<int>(typeof(Pm_Hist), new PropertyInfo<int>("Pm_HistID", "Pm_Hist ID"));
        public int Pm_HistID
        {
            get { return GetProperty(Pm_HistIDProperty); }
        }

        private static readonly PropertyInfo<int> AssetPmIDProperty = RegisterProperty<int>(typeof(Pm_Hist), new PropertyInfo<int>("AssetPmID", "AssetPmID"));
        public int AssetPmID
        {
            get { return GetProperty(AssetPmIDProperty); }
            set { SetProperty(AssetPmIDProperty, value); }
        }

        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(Pm_Hist), new PropertyInfo<int>("AssetID", "Asset ID"));
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        private static readonly PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(typeof(Pm_Hist), new PropertyInfo<int>("DocumentID", "Document ID"));
        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
            set { SetProperty(DocumentIDProperty, value); }
        }

        private static readonly PropertyInfo<string> PmProperty = RegisterProperty<string>(typeof(Pm_Hist), new PropertyInfo<string>("Pm", "Pm"));
        public string Pm
        {
            get { return GetProperty(PmProperty); }
            set { SetProperty(PmProperty, value); }
        }

        private static readonly PropertyInfo<int> MaintShopIDProperty = RegisterProperty<int>(typeof(Pm_Hist), new PropertyInfo<int>("MaintShopID", "MaintShop ID"));
        public int MaintShopID
        {
            get { return GetProperty(MaintShopIDProperty); }
            set { SetProperty(MaintShopIDProperty, value); }
        }

        private static readonly PropertyInfo<string> UpdateAppProperty = RegisterProperty<string>(typeof(Pm_Hist), new PropertyInfo<string>("UpdateApp", "Update App"));
        public string UpdateApp
        {
            get { return GetProperty(UpdateAppProperty); }
            set { SetProperty(UpdateAppProperty, value); }
        }


        private static readonly PropertyInfo<bool> IsPmUseCurrentProperty = RegisterProperty<bool>(typeof(Pm_Hist), new PropertyInfo<bool>("IsPmUseCurrent", "Is PmUseCurrent"));
        public bool IsPmUseCurrent
        {
            get { return GetProperty(IsPmUseCurrentProperty); }
            set { SetProperty(IsPmUseCurrentProperty, value); }
        }

        private static readonly PropertyInfo<bool> IsPmHierarchicalProperty = RegisterProperty<bool>(typeof(Pm_Hist), new PropertyInfo<bool>("IsPmHierarchical", "Is PmHierarchical"));
        public bool IsPmHierarchical
        {
            get { return GetProperty(IsPmHierarchicalProperty); }
            set { SetProperty(IsPmHierarchicalProperty, value); }
        }

        private static readonly PropertyInfo<string> PmHierarchyHighestTypeProperty = RegisterProperty<string>(typeof(Pm_Hist), new PropertyInfo<string>("PPmHierarchyHighestType", "PmHierarchy HighestType"));
        public string PmHierarchyHighestType
        {
            get { return GetProperty(PmHierarchyHighestTypeProperty); }
            set { SetProperty(PmHierarchyHighestTypeProperty, value); }
        }

        private static readonly PropertyInfo<string> PmUpdEarlyLateProperty = RegisterProperty<string>(typeof(Pm_Hist), new PropertyInfo<string>("PmUpdEarlyLate", "Pm Upd EarlyLate"));
        public string PmUpdEarlyLate
        {
            get { return GetProperty(PmUpdEarlyLateProperty); }
            set { SetProperty(PmUpdEarlyLateProperty, value); }
        }

        private static readonly PropertyInfo<string> PmUpdEarlyLateCycleProperty = RegisterProperty<string>(typeof(Pm_Hist), new PropertyInfo<string>("PmUpdEarlyLateCycle", "Pm Upd EarlyLate Cycle"));
        public string PmUpdEarlyLateCycle
        {
            get { return GetProperty(PmUpdEarlyLateCycleProperty); }
            set { SetProperty(PmUpdEarlyLateCycleProperty, value); }
        }

        private static readonly PropertyInfo<int> SeqNoProperty = RegisterProperty<int>(typeof(Pm_Hist), new PropertyInfo<int>("SeqNo", "Seq No"));
        public int SeqNo
        {
            get { return GetProperty(SeqNoProperty); }
            set { SetProperty(SeqNoProperty, value); }
        }

        /// <summary>
        /// Registered through the lambda overload, so the property name comes from the expression
        /// rather than a string literal.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> PmCompletionDateProperty = RegisterProperty<DateTime?>(c => c.PmCompletionDate);
        public DateTime? PmCompletionDate
        {
            get { return GetProperty(PmCompletionDateProperty); }
            // The setter stores the value only after passing it through Function.ToUtc, so reading
            // it back may not return exactly what was assigned; null also goes through the same
            // call.
            set { SetProperty(PmCompletionDateProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// The three list properties get empty lists on create and lists fetched by Pm_HistID in
        /// Fetch; UpdateChildren saves all three after an insert.
        /// </summary>
        private static readonly PropertyInfo<PmDateCycle_HistList> PmDateCycle_HistListProperty = RegisterProperty<PmDateCycle_HistList>(typeof(Pm_Hist), new PropertyInfo<PmDateCycle_HistList>("PmDateCycle_HistList", "PmDateCycle_Hist List"));
        public PmDateCycle_HistList PmDateCycle_HistList
        {
            get { return GetProperty(PmDateCycle_HistListProperty); }
            set { SetProperty(PmDateCycle_HistListProperty, value); }
        }

        private static readonly PropertyInfo<PmFuelCycle_HistList> PmFuelCycle_HistListProperty = RegisterProperty<PmFuelCycle_HistList>(typeof(Pm_Hist), new PropertyInfo<PmFuelCycle_HistList>("PmFuelCycle_HistList", "PmFuelCycle_Hist List"));
        public PmFuelCycle_HistList PmFuelCycle_HistList
        {
            get { return GetProperty(PmFuelCycle_HistListProperty); }
            set { SetProperty(PmFuelCycle_HistListProperty, value); }
        }

        private static readonly PropertyInfo<PmMeterCycle_HistList> PmMeterCycle_HistListProperty = RegisterProperty<PmMeterCycle_HistList>(typeof(Pm_Hist), new PropertyInfo<PmMeterCycle_HistList>("PmMeterCycle_HistList", "PmMeterCycle_Hist List"));
        public PmMeterCycle_HistList PmMeterCycle_HistList
        {
            get { return GetProperty(PmMeterCycle_HistListProperty); }
            set { SetProperty(PmMeterCycle_HistListProperty, value); }
        }

        /// <summary>
        /// Read-only checksum over the field manager, set at the end of Fetch and after a root
        /// insert. Property edits do not change it, so it keeps describing the state last loaded or
        /// saved, and CheckConcurrency compares against it.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(Pm_Hist), new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// CSLA uses the database key as the identity value, so every unsaved instance reports the
        /// same default key until an insert loads the real one.
        /// </summary>
        protected override object GetIdValue()
        {
            return (Pm_HistID);
        }

        /// <summary>
        /// Raised by the .NET serialization mechanism when an object is deserialized.
        /// </summary>
        /// <param name="context">The serialization context.</param>
        protected override void OnDeserialized(StreamingContext context)
        {
            ForceInit = 0;
        }

        private static int ForceInit = 0;

        #region [ Constructors ]

        /// <summary>
        /// Private so that instances are made only through the data portal, which needs a
        /// parameterless constructor for Create and Fetch.
        /// </summary>
        private Pm_Hist()
        {
            ForceInit = 0;
        }

        /// <summary>
        /// Builds an instance from the reader's current row, so the caller must already have called
        /// Read. MarkOld flags the object as existing, so a later save updates or deletes it
        /// instead of inserting it. CheckConcurrency uses this constructor to rebuild the stored
        /// copy.
        /// </summary>
        internal Pm_Hist(NullableDataReader rdr)
        {
            this.MarkOld();
            this.Fetch(rdr);
        }

        /// <summary>
        /// Same as the one-argument form, but also marks the object as a child when isChild is
        /// true, so it is saved through its parent rather than on its own.
        /// </summary>
        internal Pm_Hist(NullableDataReader rdr, bool isChild)
        {
            this.MarkOld();
            this.Fetch(rdr);
            if (isChild.Equals(true))
                this.MarkAsChild();
        }

        #endregion

        #region [ Authorization Rules ]

        /// <summary>
        /// Add object authorization rules.
        /// </summary>
        private static void AddObjectAuthorizationRules()
        {
        }

        /// <summary>
        /// Permission to add a new Pm_Hist object
        /// </summary>
        /// <returns>True if the user can add a new Pm_Hist object; otherwise, false.</returns>
        public static bool CanAddObject()
        {
            // All four permission checks return true, so the SecurityException branches in the
            // factory methods and in Save are never taken as the code stands.
            return true;
        }

        /// <summary>
        /// Permission to get a Pm_Hist object.
        /// </summary>
        /// <returns>True if the user can get a Pm_Hist object; otherwise, false.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Permission to delete a Pm_Hist object.
        /// </summary>
        /// <returns>True if the user can delete a Pm_Hist object; otherwise, false.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Permission to edit a Pm_Hist object.
        /// </summary>
        /// <returns>True if the user can change a Pm_Hist object; otherwise, false.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region [ Factory Methods ]

        /// <summary>
        /// Creates a new Pm_Hist object.
        /// </summary>
        /// <returns>A reference to the created Pm_Hist.</returns>
        public static Pm_Hist NewPm_Hist()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Pm_Hist"));
            // The data portal ends in DataPortal_Create, so the caller gets a new root with three
            // empty child lists.
            return DataPortal.Create<Pm_Hist>();
        }

        public static Pm_Hist NewChildPm_Hist()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Pm_Hist"));
            // Child variant: the data portal runs Child_Create instead, giving a child object with
            // the same three empty lists.
            return DataPortal.CreateChild<Pm_Hist>();
        }

        /// <summary>
        /// Get information of an existing Pm_Hist object.
        /// </summary>
        /// <returns>A reference to the fetched Pm_Hist.</returns>
        internal static Pm_Hist Get(int documentID, string pm, string pm2)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Pm_Hist"));

            // Fetches a root by document and the two Pm values. DataPortal_Fetch throws when no
            // row matches, so a missing record never comes back as null.
            return DataPortal.Fetch<Pm_Hist>(new Criteria(documentID, pm, pm2));
        }

        /// <summary>
        /// Save changes to database.
        /// </summary>
        public Pm_Hist Save()
        {
            // Checks run in the order delete, new, edit. The edit check applies to every save,
            // including inserts and deletes.
            if (this.IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "Pm_Hist"));

            if (this.IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Pm_Hist"));

            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "Pm_Hist"));

            // The base save reads IsDeleted and IsNew to decide whether the data portal runs
            // insert, delete or update.
            return base.Save();
        }

        /// <summary>
        /// Factory method. Creates a new <see cref="Pm_Hist"/> object, marks
        /// it as new, and sets its default values.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            // The lists are loaded with LoadProperty rather than through the setters, so filling
            // them skips property checks and is not recorded as a user change before the base
            // create runs.
            this.LoadProperty(PmDateCycle_HistListProperty, PmDateCycle_HistList.NewPmDateCycle_HistList());
            this.LoadProperty(PmFuelCycle_HistListProperty, PmFuelCycle_HistList.NewPmFuelCycle_HistList());
            this.LoadProperty(PmMeterCycle_HistListProperty, PmMeterCycle_HistList.NewPmMeterCycle_HistList());
            base.DataPortal_Create();
        }

        /// <summary>
        /// RunLocal keeps child creation on the caller's side of the data portal, as with the root
        /// create above.
        /// </summary>
        [RunLocal()]
        protected override void Child_Create()
        {
            this.LoadProperty(PmDateCycle_HistListProperty, PmDateCycle_HistList.NewPmDateCycle_HistList());
            this.LoadProperty(PmFuelCycle_HistListProperty, PmFuelCycle_HistList.NewPmFuelCycle_HistList());
            this.LoadProperty(PmMeterCycle_HistListProperty, PmMeterCycle_HistList.NewPmMeterCycle_HistList());
            base.Child_Create();
        }

        #endregion

        #region [ Data access ]

        /// <summary>
        /// Serializable because it travels through the data portal to DataPortal_Fetch; it carries
        /// the three values Get passes on as stored procedure parameters.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _documentID;
            private readonly string _pm;
            private readonly string _pm2;

            public int DocumentID
            {
                get { return _documentID; }
            }

            public string Pm
            {
                get { return _pm; }
            }

            public string Pm2
            {
                get { return _pm2; }
            }

            public Criteria(int documentID, string pm, string pm2)
            {
                _documentID = documentID;
                _pm = pm;
                _pm2 = pm2;
            }
        }

        /// <summary>
        /// Only the first row of the result is used and any further rows are ignored. An empty
        /// result raises DataPortalException with the Pm_HistGet resource message, and no fields
        /// are loaded.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cm = connectionManager.CreateCommand(CommandType.StoredProcedure, "Asset.Pm_HistGet"))
                {
                    cm.Parameters.Add(connectionManager.CreateParameter("@p_DocumentID", criteria.DocumentID));
                    cm.Parameters.Add(connectionManager.CreateParameter("@p_Pm", criteria.Pm));
                    cm.Parameters.Add(connectionManager.CreateParameter("@p_Pm2", criteria.Pm2));

                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader()))
                    {
                        if (dr.Read())
                            this.Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.Pm_HistGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Scalar fields are loaded first because the child lists are then fetched by the Pm_HistID
        /// just loaded. The checksum is computed last so that it covers the scalars and all three
        /// lists together.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            // Value properties
            this.LoadProperty(Pm_HistIDProperty, rdr.GetInt32("Pm_HistID"));
            this.LoadProperty(AssetPmIDProperty, rdr.GetInt32("AssetPmID"));
            this.LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            this.LoadProperty(DocumentIDProperty, rdr.GetInt32("DocumentID"));
            this.LoadProperty(SeqNoProperty, rdr.GetInt32("SeqNo"));
            this.LoadProperty(PmProperty, rdr.GetString("Pm"));
            this.LoadProperty(MaintShopIDProperty, rdr.GetInt32("MaintShopID"));
            this.LoadProperty(UpdateAppProperty, rdr.GetString("UpdateApp"));

            this.LoadProperty(IsPmUseCurrentProperty, rdr.GetBoolean("IsPmUseCurrent"));
            this.LoadProperty(IsPmHierarchicalProperty, rdr.GetBoolean("IsPmHierarchical"));
            this.LoadProperty(PmHierarchyHighestTypeProperty, rdr.GetString("PmHierarchyHighestType"));
            this.LoadProperty(PmUpdEarlyLateProperty, rdr.GetString("PmUpdEarlyLate"));
            this.LoadProperty(PmUpdEarlyLateCycleProperty, rdr.GetString("PmUpdEarlyLateCycle"));
            // The date is loaded as read from the reader, without the Function.ToUtc step that the
            // public setter applies.
            this.LoadProperty(PmCompletionDateProperty, rdr.GetNullableDateTime("PmCompletionDate"));

            this.LoadProperty(PmDateCycle_HistListProperty, PmDateCycle_HistList.GetPmDateCycle_HistList(ReadProperty(Pm_HistIDProperty)));
            this.LoadProperty(PmFuelCycle_HistListProperty, PmFuelCycle_HistList.GetPmFuelCycle_HistList(ReadProperty(Pm_HistIDProperty)));
            this.LoadProperty(PmMeterCycle_HistListProperty, PmMeterCycle_HistList.GetPmMeterCycle_HistList(ReadProperty(Pm_HistIDProperty)));

            this.LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        /// <summary>
        /// The transaction scope covers both the insert and the child list saves in UpdateChildren,
        /// so a failure in either rolls both back.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cm = connectionManager.CreateCommand(CommandType.StoredProcedure, "Asset.Pm_HistInsert"))
                {
                    this.SetParameters(connectionManager, cm);
                    // The new key comes back through this output parameter, which is added after
                    // the value parameters that SetParameters supplies.
                    cm.Parameters.Add(connectionManager.CreateOutParameter("@p_Pm_HistID", DbType.Int32));

                    using (this.BypassPropertyChecks)
                    {
                        // The affected-row count goes to Function.CheckRowsAffected with true as
                        // its second argument and the Pm_HistNew message. BypassPropertyChecks
                        // suspends property checks while the command runs, and the inherited
                        // EnableDeadlockRetry flag is passed to the command.
                        Function.CheckRowsAffected(cm.ExecuteNonQuery(this.EnableDeadlockRetry), true, ExceptionResources.Pm_HistNew, this);
                    }

                    // The key is loaded before UpdateChildren so that it is already set on the
                    // parent object handed to each child list.
                    this.LoadProperty(Pm_HistIDProperty, (int)cm.Parameters["@p_Pm_HistID"].Value);

                    // update child objects
                    UpdateChildren();

                    // The checksum is recomputed after the children are saved, so it matches the
                    // newly stored state for a later concurrency check.
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Runs the same insert as DataPortal_Insert, but it is called from the parent's save and
        /// carries no Transactional attribute of its own. It always asks for deadlock retry and
        /// does not recompute Crc32.
        /// </summary>
        private void Child_Insert()
        {
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cm = connectionManager.CreateCommand(CommandType.StoredProcedure, "Asset.Pm_HistInsert"))
                {
                    this.SetParameters(connectionManager, cm);
                    cm.Parameters.Add(connectionManager.CreateOutParameter("@p_Pm_HistID", DbType.Int32));

                    Function.CheckRowsAffected(cm.ExecuteNonQuery(true), true, ExceptionResources.Pm_HistNew, this);

                    this.LoadProperty(Pm_HistIDProperty, (int)cm.Parameters["@p_Pm_HistID"].Value);

                    // update child objects
                    UpdateChildren();
                }
            }
            // The object is marked old only after the command and the child saves have finished;
            // if either throws, it stays new and the next save tries the insert again.
            this.MarkOld();
        }

        // called to handle scenarios in which the object is a child
        // and its parent is being deleted
        private void Child_DeleteSelf()
        {
            // Deleting itself as a child runs the same code as an explicit child delete.
            Child_Delete();
        }

        private void Child_Delete()
        {
            Logger.Info("Pm_Hist:Child_Delete");

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cm = connectionManager.CreateCommand(CommandType.StoredProcedure, "Asset.Pm_HistDelete"))
                {
                    cm.Parameters.Add(connectionManager.CreateParameter("@p_Pm_HistID", ReadProperty(Pm_HistIDProperty)));
                    // The expected row count is one per item in the three child lists plus one for
                    // this row; for example, 2 date, 1 fuel and 0 meter items give 2 + 1 + 0 + 1 =
                    // 4. Unlike the root delete, no checksum comparison happens on this path.
                    Function.CheckRowsAffected(cm.ExecuteNonQuery(true), ((this.PmDateCycle_HistList.Count + this.PmFuelCycle_HistList.Count + this.PmMeterCycle_HistList.Count) + 1), ExceptionResources.Pm_HistDelete, this);
                }
            }
        }

        /// <summary>
        /// Called when a deleted root is saved; it forwards the current key so that the concurrency
        /// check and the delete below run against it.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(Pm_HistIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            Logger.Info("Pm_Hist:DataPortal_Delete");

            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs before the delete command, so a row that was changed or removed since this
                // object loaded it stops the delete with an exception.
                this.CheckConcurrency(criteria);
                using (CommandWrapper cm = connectionManager.CreateCommand(CommandType.StoredProcedure, "Asset.Pm_HistDelete"))
                {
                    cm.Parameters.Add(connectionManager.CreateParameter("@p_Pm_HistID", criteria));

                    using (this.BypassPropertyChecks)
                    {
                        // Uses the same expected count as Child_Delete: the sizes of the three
                        // child lists plus one.
                        Function.CheckRowsAffected(cm.ExecuteNonQuery(this.EnableDeadlockRetry), ((this.PmDateCycle_HistList.Count + this.PmFuelCycle_HistList.Count + this.PmMeterCycle_HistList.Count) + 1), ExceptionResources.Pm_HistDelete, this);
                    }
                }
            }
        }

        /// <summary>
        /// Saves the three lists in a fixed order (date, then fuel, then meter), each with this
        /// object as parent.
        /// </summary>
        private void UpdateChildren()
        {
            Logger.Info("Pm_Hist:UpdateChildren");

            DataPortal.UpdateChild(ReadProperty(PmDateCycle_HistListProperty), this);
            DataPortal.UpdateChild(ReadProperty(PmFuelCycle_HistListProperty), this);
            DataPortal.UpdateChild(ReadProperty(PmMeterCycle_HistListProperty), this);
        }

        /// <summary>
        /// Adds every value column except the key, which the insert adds separately as an output
        /// parameter; these parameter names must match those of Asset.Pm_HistInsert.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", ReadProperty(AssetPmIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", ReadProperty(DocumentIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SeqNo", ReadProperty(SeqNoProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Pm", ReadProperty(PmProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MaintShopID", ReadProperty(MaintShopIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_UpdateApp", ReadProperty(UpdateAppProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsPmUseCurrent", ReadProperty(IsPmUseCurrentProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsPmHierarchical", ReadProperty(IsPmHierarchicalProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmHierarchyHighestType", ReadProperty(PmHierarchyHighestTypeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmUpdEarlyLate", ReadProperty(PmUpdEarlyLateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmUpdEarlyLateCycle", ReadProperty(PmUpdEarlyLateCycleProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmCompletionDate", ReadProperty(PmCompletionDateProperty)));
        }

        /// <summary>
        /// Re-reads the stored row into a fresh Pm_Hist through the reader constructor, whose Fetch
        /// also loads that copy's child lists and computes its checksum. If no row comes back, it
        /// throws EntityNotExist; if the fresh checksum differs from the one this object kept since
        /// its own load or insert, it throws ConcurrencyException. For example, if another save
        /// changed SeqNo on the stored row, the fresh checksum no longer equals this.Crc32 and the
        /// delete is refused.
        /// </summary>
        private void CheckConcurrency(int pmHistID)
        {
            Pm_Hist pm_Hist = null;
            using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cm = connectionManager.CreateCommand(CommandType.StoredProcedure, "Asset.Pm_HistGet"))
                {
                    cm.Parameters.Add(connectionManager.CreateParameter("@p_Pm_HistID", pmHistID));

                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader()))
                    {
                        if (dr.Read())
                            pm_Hist = new Pm_Hist(dr);
                    }
                }
            }

            if (object.Equals(pm_Hist, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "Pm_Hist"), this);

            if (this.ReadProperty(Crc32Property).Equals(pm_Hist.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "Pm_Hist"), this);
        }
        #endregion

        /// <summary>
        /// Adds an entry tagged with the current Pm_HistID. On an object that has not been inserted
        /// yet this is still the unsaved default, and the list itself is written later by
        /// UpdateChildren.
        /// </summary>
        public void AddDateCycleHist(int dateCycleID, DateTime previousDue, DateTime nextDue, int cycleLength, DateTime? doneAt)
        {
            this.ReadProperty(PmDateCycle_HistListProperty).Add(this.ReadProperty(Pm_HistIDProperty), dateCycleID, previousDue, nextDue, cycleLength, doneAt);
        }

        /// <summary>
        /// Same pattern for the fuel list, with integer due values and an optional integer
        /// completion value.
        /// </summary>
        public void AddFuelCycleHist(int fuelID, int previousDue, int nextDue, int cycleLength, int? doneAt)
        {
            this.ReadProperty(PmFuelCycle_HistListProperty).Add(this.ReadProperty(Pm_HistIDProperty), fuelID, previousDue, nextDue, cycleLength, doneAt);
        }

        /// <summary>
        /// Same pattern for the meter list, keyed by the asset meter ID passed in.
        /// </summary>
        public void AddMeterCycleHist(int assetMeterID, int previousDue, int nextDue, int cycleLength, int? doneAt)
        {
            this.ReadProperty(PmMeterCycle_HistListProperty).Add(this.ReadProperty(Pm_HistIDProperty), assetMeterID, previousDue, nextDue, cycleLength, doneAt);
        }

        /// <summary>
        /// Changes DoneAt only on the first entry whose DateCycleID matches. With no match nothing
        /// changes, and any later entries with the same ID keep their old value.
        /// </summary>
        public void UpdateDateCycleDoneAt(int dateCycleID, DateTime doneAt)
        {
            foreach (var pmDateCycleHist in PmDateCycle_HistList)
            {
                if (pmDateCycleHist.DateCycleID == dateCycleID)
                {
                    pmDateCycleHist.DoneAt = doneAt;
                    break;
                }
            }
        }

        /// <summary>
        /// Same first-match rule for fuel entries, matched on FuelID.
        /// </summary>
        public void UpdateFuelCycleDoneAt(int fuelID, int doneAt)
        {
            foreach (var pmFuelCycleHist in PmFuelCycle_HistList)
            {
                if (pmFuelCycleHist.FuelID == fuelID)
                {
                    pmFuelCycleHist.DoneAt = doneAt;
                    break;
                }
            }
        }

        /// <summary>
        /// Same first-match rule for meter entries, matched on AssetMeterID.
        /// </summary>
        public void UpdateMeterCycleDoneAt(int assetMeterID, int doneAt)
        {
            foreach (var pmMeterCycleHist in PmMeterCycle_HistList)
            {
                if (pmMeterCycleHist.AssetMeterID == assetMeterID)
                {
                    pmMeterCycleHist.DoneAt = doneAt;
                    break;
                }
            }
        }

        /// <summary>
        /// Returns true when Asset.Pm_HistGet yields at least one row for the document, with pmType
        /// passed as both Pm values.
        /// </summary>
        public static bool DocumentExist(int documentID, string pmType)
        {
            return (DataPortal.Execute(new DocumentExistCommand2(documentID, pmType)).Exist);
        }

        /// <summary>
        /// CSLA command object: it is built by the caller, runs DataPortal_Execute through the data
        /// portal, and comes back with Exist filled in.
        /// </summary>
        [Serializable()]
        private class DocumentExistCommand2 : CommandBase<DocumentExistCommand2>
        {
            private readonly int _documentID;
            private bool _exist;
            private readonly string _pmType;

            public bool Exist
            {
                get { return _exist; }
            }

            public DocumentExistCommand2(int documentID, string pmType)
            {
                // Exist stays false unless the reader returns a row.
                this._exist = false;
                this._documentID = documentID;
                this._pmType = pmType;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cm = connectionManager.CreateCommand(CommandType.StoredProcedure, "Asset.Pm_HistGet"))
                    {
                        cm.Parameters.Add(connectionManager.CreateParameter("@p_DocumentID", this._documentID));
                        cm.Parameters.Add(connectionManager.CreateParameter("@p_Pm", this._pmType));
                        cm.Parameters.Add(connectionManager.CreateParameter("@p_Pm2", this._pmType));

                        using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader()))
                        {
                            if (dr.Read())
                                this._exist = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes through the command below and reports whether the procedure affected any row. No
        /// instance is loaded, no checksum is compared, and no expected count is checked.
        /// </summary>
        public static bool DeletePm_Hist(int documentID, string pmStart, string pmEnd, bool enableDeadlockRetry)
        {
            return (DataPortal.Execute(new DeletePm_HistCommand2(documentID, pmStart, pmEnd, enableDeadlockRetry)).Succeed);
        }

        /// <summary>
        /// Carries the document, the two Pm bounds and the retry flag to DataPortal_Execute, and
        /// returns Succeed to the caller.
        /// </summary>
        [Serializable()]
        private class DeletePm_HistCommand2 : CommandBase<DeletePm_HistCommand2>
        {
            private readonly int _documentID;
            private readonly string _pmStart;
            private readonly string _pmEnd;
            private bool _succeed;
            private bool _enableDeadlockRetry;

            public bool Succeed
            {
                get { return _succeed; }
            }

            public DeletePm_HistCommand2(int documentID, string pmStart, string pmEnd, bool enableDeadlockRetry)
            {
                this._succeed = false;
                this._documentID = documentID;
                this._pmStart = pmStart;
                this._pmEnd = pmEnd;
                this._enableDeadlockRetry = enableDeadlockRetry;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cm = connectionManager.CreateCommand(CommandType.StoredProcedure, "Asset.Pm_HistDelete"))
                    {
                        cm.Parameters.Add(connectionManager.CreateParameter("@p_DocumentID", this._documentID));
                        cm.Parameters.Add(connectionManager.CreateParameter("@p_Pm", this._pmStart));
                        cm.Parameters.Add(connectionManager.CreateParameter("@p_Pm2", this._pmEnd));

                        // Succeed becomes true for any count above zero, so removing one row or
                        // many gives the same result, while zero rows leave it false.
                        if (cm.ExecuteNonQuery(this._enableDeadlockRetry) > 0)
                            this._succeed = true;
                    }
                }
            }
        }
    }
}
