/*
 * Keeps a CSLA editable business object for moving a quantity of stock from one part record
 * (FromPartID) to another (ToPartID). It loads and saves the object through the
 * Inventory.PartTransfer stored procedures and posts matching inventory transactions through
 * TransactionHelper. Insert posts an out transaction for the whole quantity. Update compares Qty
 * with the OriginalQty snapshot to adjust, reverse or extend those transactions, and on accept
 * also copies warranties to the destination part. After each insert and update the snapshots and
 * the Crc32 checksum are reloaded from the stored row, and delete only runs while that checksum
 * still matches a fresh read.
 */
using System;
using System.Linq;
using Csla;
using System.Security;
using System.Security.Principal;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla.Core;
using FASTER.Business.Inventory;
using FASTER.BusinessInfo.Part;
namespace FASTER.Business.Part
{
    [Serializable()]
    public class PartTransfer : BusinessBase<PartTransfer>
    {
        /// <summary>
        /// Set to zero in both the private constructor and OnDeserialized. Touching a static field
        /// makes the runtime run this class's static initializers, so the RegisterProperty calls
        /// below are done before any property is read or written, including on an instance rebuilt
        /// by deserialization.
        /// </summary>
        static int _forceInit;

        #region Business Properties

        /// <summary>
        /// Read-only outside the class. It is loaded from the PartTransferID column in Fetch and
        /// from the stored procedure's output parameter after insert, so it reads 0 on a new object
        /// until the insert finishes.
        /// </summary>
        private static readonly PropertyInfo<int> PartTransferIDProperty = RegisterProperty(typeof(PartTransfer), new PropertyInfo<int>("PartTransferID", "Part Transfer ID"));
        public int PartTransferID
        {
            get { return GetProperty(PartTransferIDProperty); }
        }

        /// <summary>
        /// The part the stock leaves. It keys the out transactions, the transaction date update and
        /// the source warranty list.
        /// </summary>
        private static readonly PropertyInfo<int> FromPartIDProperty = RegisterProperty<int>(c => c.FromPartID);
        public int FromPartID
        {
            get { return GetProperty(FromPartIDProperty); }
            set { SetProperty(FromPartIDProperty, value); }
        }

        /// <summary>
        /// The part the stock arrives at. Accept transactions and copied warranties are written
        /// against it.
        /// </summary>
        private static readonly PropertyInfo<int> ToPartIDProperty = RegisterProperty<int>(c => c.ToPartID);
        public int ToPartID
        {
            get { return GetProperty(ToPartIDProperty); }
            set{ SetProperty(ToPartIDProperty, value);}
        }

        /// <summary>
        /// Editable quantity. UpdatePerpetualLayer compares it with OriginalQty to choose how the
        /// inventory transactions change.
        /// </summary>
        private static readonly PropertyInfo<decimal> QtyProperty = RegisterProperty<decimal>(typeof(PartTransfer), new PropertyInfo<decimal>("Qty", "Qty"));
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// Has no setter, so callers cannot move the baseline that a save compares Qty against.
        /// Only Fetch and the insert and update paths load it.
        /// </summary>
        private static readonly PropertyInfo<decimal> OriginalQtyProperty = RegisterProperty<decimal>(typeof(PartTransfer), new PropertyInfo<decimal>("OriginalQty", "Original Qty"));
        public decimal OriginalQty
        {
            get { return GetProperty(OriginalQtyProperty); }
        }
        /// <summary>
        /// Fetch never loads it, so it is false on every fetched object until a caller sets it.
        /// When it is true at update time, warranties are copied and an accept transaction is
        /// posted.
        /// </summary>
        private static readonly PropertyInfo<bool> IsAcceptProperty = RegisterProperty<bool>(typeof(PartTransfer), new PropertyInfo<bool>("IsAccept", "Is Accept"));
        public bool IsAccept
        {
            get { return GetProperty(IsAcceptProperty); }
            set { SetProperty(IsAcceptProperty, value); }
        }

        /// <summary>
        /// Fetch never loads this either. It only matters in UpdatePerpetualLayer when the quantity
        /// is unchanged, where it selects the XRV call instead of the XDL one.
        /// </summary>
        private static readonly PropertyInfo<bool> IsRejectProperty = RegisterProperty<bool>(typeof(PartTransfer), new PropertyInfo<bool>("IsReject", "Is Reject"));
        public bool IsReject
        {
            get { return GetProperty(IsRejectProperty); }
            set { SetProperty(IsRejectProperty, value); }
        }
        private static readonly PropertyInfo<string> TransferInPartNumberProperty = RegisterProperty<string>(typeof(PartTransfer), new PropertyInfo<string>("TransferInPartNumber", "Transfer In PartNumber"));
        /// <summary>
        /// Gets or sets the Transfer InPartNumber.
        /// </summary>
        /// <value>The TransferIn PartNumber.</value>
        public string TransferInPartNumber
        {
            get { return GetProperty(TransferInPartNumberProperty); }
            set { SetProperty(TransferInPartNumberProperty, value); }
        }
        private static readonly PropertyInfo<string> TransferOutPartNumberProperty = RegisterProperty<string>(typeof(PartTransfer), new PropertyInfo<string>("TransferOutPartNumber", "Transfer Out PartNumber"));
        /// <summary>
        /// Gets or sets the Transfer OutPartNumber.
        /// </summary>
        /// <value>The TransferOut PartNumber.</value>
        public string TransferOutPartNumber
        {
            get { return GetProperty(TransferOutPartNumberProperty); }
            set { SetProperty(TransferOutPartNumberProperty, value); }
        }

        private static readonly PropertyInfo<string> FromStoreroomProperty = RegisterProperty<string>(typeof(PartTransfer), new PropertyInfo<string>("FromStoreroom", "From Storeroom"));
        public string FromStoreroom
        {
            get { return GetProperty(FromStoreroomProperty); }
            set { SetProperty(FromStoreroomProperty, value); }
        }

        private static readonly PropertyInfo<string> ToStoreroomProperty = RegisterProperty<string>(typeof(PartTransfer), new PropertyInfo<string>("ToStoreroom", "To Storeroom"));
        public string ToStoreroom
        {
            get { return GetProperty(ToStoreroomProperty); }
            set { SetProperty(ToStoreroomProperty, value); }
        }

        /// <summary>
        /// Passed to the stored procedures as it is; no branch in this class depends on its value.
        /// </summary>
        private static readonly PropertyInfo<int> PartTransferStatusIDProperty = RegisterProperty<int>(typeof(PartTransfer), new PropertyInfo<int>("PartTransferStatusID", "PartTransferStatus ID"));
        public int PartTransferStatusID
        {
            get { return GetProperty(PartTransferStatusIDProperty); }
            set { SetProperty(PartTransferStatusIDProperty, value); }
        }

        /// <summary>
        /// Snapshot of the out date as last stored, loaded from the same OutDate column as
        /// TransferOutDate. DataPortal_Update compares the raw values of the two to decide whether
        /// the inventory transaction date must move.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> OriginalTransferOutDateProperty = RegisterProperty<DateTime?>(c => c.OriginalTransferOutDate);
        public DateTime? OriginalTransferOutDate
        {
            get { return GetProperty(OriginalTransferOutDateProperty).ToLocalTime(); }
        }

        /// <summary>
        /// Snapshot of the stored in date, refreshed after insert and update; nothing in this class
        /// reads it except its getter.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> OriginalTransferInDateProperty = RegisterProperty<DateTime?>(c => c.OriginalTransferInDate);
        public DateTime? OriginalTransferInDate
        {
            get { return GetProperty(OriginalTransferInDateProperty).ToLocalTime(); }
        }
        /// <summary>
        /// The setter converts to UTC before storing and the getter converts back. ReadProperty
        /// inside the class therefore sees the stored value, while callers see local time; values
        /// loaded by Fetch go in unconverted.
        /// </summary>
        private static readonly PropertyInfo<DateTime?> TransferOutDateProperty = RegisterProperty<DateTime?>(typeof(PartTransfer), new PropertyInfo<DateTime?>("TransferOutDate", "Transfer Date Out"));
        public DateTime? TransferOutDate
        {
            get { return GetProperty(TransferOutDateProperty).ToLocalTime(); }
            set { SetProperty(TransferOutDateProperty, value.ToUtc()); }
        }

        private static readonly PropertyInfo<DateTime?> TransferInDateProperty = RegisterProperty<DateTime?>(typeof(PartTransfer), new PropertyInfo<DateTime?>("TransferInDate", "Transfer Date Out"));
        public DateTime? TransferInDate
        {
            get { return GetProperty(TransferInDateProperty).ToLocalTime(); }
            set { SetProperty(TransferInDateProperty, value.ToUtc()); }
        }

        private static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(typeof(PartTransfer), new PropertyInfo<string>("PartName", "Part Name"));
        public string PartName
        {
            get { return GetProperty(PartNameProperty); }
            set { SetProperty(PartNameProperty, value); }
        }

        /// <summary>
        /// Loaded from the UnitMeasurement column; it is read-only and SetParameters does not send
        /// it.
        /// </summary>
        private static readonly PropertyInfo<string> UMProperty = RegisterProperty<string>(typeof(PartTransfer), new PropertyInfo<string>("UM", "UM"));
        public string UM
        {
            get { return GetProperty(UMProperty); }
        }


        /// <summary>
        /// Stamped from the current identity in DataPortal_Create and sent only by the insert, so
        /// it does not change once the row exists.
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(PartTransfer), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty);}
        }

        /// <summary>
        /// Filled from the insert's output parameter or from the fetched row; the getter converts
        /// it with Function.ToLocalTime.
        /// </summary>
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(PartTransfer), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty));}
        }

        /// <summary>
        /// SetParameters reloads this from the current identity on every insert and update before
        /// sending it.
        /// </summary>
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(PartTransfer), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty);}
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(PartTransfer), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        public static readonly PropertyInfo<bool> IsReturnedProperty = RegisterProperty<bool>(typeof(PartTransfer), new PropertyInfo<bool>("IsReturned", "Is Returned"));
        public bool IsReturned
        {
            get { return GetProperty(IsReturnedProperty); }
            set { SetProperty(IsReturnedProperty, value); }
        }

        /// <summary>
        /// Checksum of the field values as last read from or written to the database. It only
        /// changes through LoadProperty in Fetch and after insert and update, and CheckConcurrency
        /// compares it with a fresh read.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property
            = RegisterProperty<uint>(typeof(PartTransfer), new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        private static readonly PropertyInfo<string> TransferOutCommentProperty = RegisterProperty<string>(typeof(PartTransfer), new PropertyInfo<string>("TransferOutComment", "Transfer Out Comment"));
        public string TransferOutComment
        {
            get { return GetProperty(TransferOutCommentProperty); }
            set { SetProperty(TransferOutCommentProperty, value); }
        }

        private static readonly PropertyInfo<string> TransferInCommentProperty = RegisterProperty<string>(typeof(PartTransfer), new PropertyInfo<string>("TransferInComment", "Transfer In Comment"));
        public string TransferInComment
        {
            get { return GetProperty(TransferInCommentProperty); }
            set { SetProperty(TransferInCommentProperty, value); }
        }
        #endregion 

        #region OnDeserialized Method
        /// <summary>
        /// Runs when a copy arrives through the data portal. Resetting _forceInit makes the static
        /// property registrations run on that side too.
        /// </summary>
        protected override void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            _forceInit = 0;
        }
        #endregion
        #region Common
        #region Constructor

        /// <summary>
        /// Used by DataPortal.Create and DataPortal.Fetch, which build the instance before calling
        /// DataPortal_Create or DataPortal_Fetch.
        /// </summary>
        private PartTransfer()
        {
            _forceInit = 0;
        }

        /// <summary>
        /// Builds an object from a reader that is already on a row and marks it old, so a later
        /// save updates instead of inserting. CheckConcurrency uses it to get a fresh checksum.
        /// </summary>
        internal
        PartTransfer(NullableDataReader rdr)
        {
            this.MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Works like the reader constructor, but when isChild is true it also marks the object as
        /// a child. A child is saved through its parent via Child_Update, not through its own Save.
        /// </summary>
        internal PartTransfer(NullableDataReader rdr, bool isChild)
        { 
            this.MarkOld();
            if (isChild.Equals(true))
            {
                MarkAsChild();
            }
            Fetch(rdr);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Identity value CSLA uses for this object; it stays 0 on a new object until the insert
        /// loads the generated ID.
        /// </summary>
        protected override object GetIdValue()
        {
            return PartTransferID;
        }

        /// <summary>
        /// Each of the four permission checks returns true, so as the code stands the security
        /// exceptions in NewPartTransfer, Get and Save are not thrown.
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

        /// <summary>
        /// Goes through the data portal so that DataPortal_Create runs, which stamps the creating
        /// user and runs the object rules.
        /// </summary>
        public static PartTransfer NewPartTransfer()
        {
            if (!CanAddObject())
            {
                throw new System.Security.SecurityException(string.Format(Application.Common.ExceptionResources.ObjectAddNotAllowed, "Part Transfer"));
            }
            return DataPortal.Create<PartTransfer>();
        }

        /// <summary>
        /// isLegacy travels as the criteria's second value. When it is true (the default), a
        /// missing row raises a DataPortalException in DataPortal_Fetch. When it is false, the call
        /// returns an object with nothing loaded, so PartTransferID reads 0.
        /// </summary>
        public static PartTransfer Get(int PartTransferID, bool isLegacy = true)
        {
            if (!CanGetObject())
            { 
                throw new System.Security.SecurityException(string.Format(Application.Common.ExceptionResources.ObjectViewNotAllowed, "Part Transfer"));
            }
            return DataPortal.Fetch<PartTransfer>(new DoubleCriteria<int, bool>(PartTransferID,isLegacy));
        }

        /// <summary>
        /// The checks run in the order deleted, new, then edit. Only after all of them pass does
        /// base.Save choose DataPortal_Insert, DataPortal_Update or DataPortal_DeleteSelf from
        /// IsNew and IsDeleted. It returns the object the portal sends back, and callers should use
        /// that object in place of this one.
        /// </summary>
        public PartTransfer Save()
        {
            if (IsDeleted && !CanAddObject())
            {
                throw new System.Security.SecurityException(string.Format(Application.Common.ExceptionResources.ObjectAddNotAllowed, "Part Transfer"));
            }

            if (IsNew && !CanAddObject())
            {
                throw new System.Security.SecurityException(string.Format(Application.Common.ExceptionResources.ObjectAddNotAllowed, "Part ransfer"));
            }

            if (!CanEditObject())
            {
                throw new System.Security.SecurityException(string.Format(Application.Common.ExceptionResources.ObjectUpdateNotAllowed, "Part Transfer"));
            }

            return base.Save();
        }

        #endregion

        #region Server-Side Code
        /// <summary>
        /// RunLocal keeps creation on the calling side without a server trip. The cast throws
        /// InvalidCastException if the current user's identity is not a ZENNOTIAIdentity.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            LoadProperty<int>(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            CheckObjectRules();
        }

        /// <summary>
        /// Reads through Inventory.PartTransferGet using only criteria.Value1 as the ID;
        /// criteria.Value2 decides what happens when no row comes back.
        /// </summary>
        private void DataPortal_Fetch(DoubleCriteria<int, bool> criteria)
        {

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PartTransferGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartTransferID", criteria.Value1));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used; any further rows are ignored.
                        if (rdr.Read())
                        {
                            this.Fetch(rdr);
                        }
                        else
                        {
                            if (criteria.Value2)
                            {
                                throw new DataPortalException(ExceptionResources.PartTransferGet, this);
                            }
                            else
                                return;
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Copies the current reader row into the fields with LoadProperty, which skips rules and
        /// change tracking, so the object stays clean after a fetch. Some column names differ from
        /// the property names (OutDate, InDate, UnitMeasurement). The OutDate, InDate and Qty
        /// columns are each loaded twice, once for the current value and once for its snapshot.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<int>(PartTransferIDProperty, rdr.GetInt32("PartTransferID"));
            LoadProperty<int>(FromPartIDProperty, rdr.GetInt32("FromPartID"));
            LoadProperty<int>(ToPartIDProperty, rdr.GetInt32("ToPartID"));
            LoadProperty<string>(TransferInPartNumberProperty, rdr.GetString("TransferInPartNumber"));
            LoadProperty<string>(TransferOutPartNumberProperty, rdr.GetString("TransferOutPartNumber"));
            LoadProperty<string>(FromStoreroomProperty, rdr.GetString("FromStoreroom"));
            LoadProperty<string>(ToStoreroomProperty, rdr.GetString("ToStoreroom"));
            LoadProperty<int>(PartTransferStatusIDProperty, rdr.GetInt32("PartTransferStatusID"));
            // Dates are loaded as stored, without ToUtc, so the stored values are treated as UTC
            // already; the getters convert them to local time.
            LoadProperty<DateTime?>(TransferOutDateProperty, rdr.GetNullableDateTime("OutDate"));
            LoadProperty<DateTime?>(TransferInDateProperty, rdr.GetNullableDateTime("InDate"));
            LoadProperty<DateTime?>(OriginalTransferOutDateProperty, rdr.GetNullableDateTime("OutDate"));
            LoadProperty<DateTime?>(OriginalTransferInDateProperty, rdr.GetNullableDateTime("InDate"));

            LoadProperty<decimal>(QtyProperty, rdr.GetDecimal("Qty"));
            // OriginalQty is refreshed after each save; the update and delete paths use it as the
            // quantity already posted to inventory.
            LoadProperty<decimal>(OriginalQtyProperty, rdr.GetDecimal("Qty"));
            LoadProperty<string>(PartNameProperty, rdr.GetString("PartName"));
            LoadProperty<string>(UMProperty, rdr.GetString("UnitMeasurement"));
            LoadProperty<DateTime>(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty<DateTime>(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty<int>(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty<int>(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty<bool>(IsReturnedProperty, rdr.GetBoolean("IsReturned"));
            LoadProperty<string>(TransferOutCommentProperty, rdr.GetNullableString("TransferOutComment"));
            LoadProperty<string>(TransferInCommentProperty, rdr.GetNullableString("TransferInComment"));
            // The checksum is taken after every field is loaded. CheckConcurrency compares it with
            // a fresh fetch, so both sides go through this same order.
            LoadProperty<uint>(Crc32Property, this.FieldManager.GetChecksum());
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PartTransferInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty<int>(CreatedUserIDProperty)));
                    // The new ID comes back as an output parameter and is loaded only after the
                    // command has run.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_PartTransferID", System.Data.DbType.Int32));
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", System.Data.DbType.DateTime));
                    // The affected count is checked against 1 before any output parameter is read.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), 1, ExceptionResources.PartTransferNew, this);

                    LoadProperty<DateTime>(CreatedDateProperty, ((DateTime)cmd.Parameters["@p_CreatedDate"].Value));
                    // @p_ModifiedDate is the output parameter that SetParameters adds.
                    LoadProperty<DateTime>(ModifiedDateProperty, ((DateTime)cmd.Parameters["@p_ModifiedDate"].Value));
                    LoadProperty<int>(PartTransferIDProperty, ((int)cmd.Parameters["@p_PartTransferID"].Value));
                    // The snapshots take the values just inserted, so a later update with the same
                    // Qty starts from a zero quantity difference.
                    LoadProperty<DateTime?>(OriginalTransferOutDateProperty, ReadProperty<DateTime?>(TransferOutDateProperty));
                    LoadProperty<DateTime?>(OriginalTransferInDateProperty, ReadProperty<DateTime?>(TransferInDateProperty));
                    LoadProperty<decimal>(OriginalQtyProperty, ReadProperty<decimal>(QtyProperty));
                    // Taken from the stored row, as CheckConcurrency reads it, so the part name,
                    // unit and stored dates this object does not read back cannot make it differ.
                    this.LoadProperty<uint>(Crc32Property, DataPortal.Fetch<PartTransfer>(new DoubleCriteria<int, bool>(ReadProperty<int>(PartTransferIDProperty), true)).Crc32);
                    // Runs last because the out transaction is keyed by the ID loaded above. An
                    // exception here, as anywhere in this method, leaves the TransactionScope
                    // uncompleted, so the insert is not committed.
                    AddPerpetualLayer();
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            LoadProperty<int>(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            cmd.Parameters.Add(ctx.CreateParameter("@p_FromStoreroom", ReadProperty<string>(FromStoreroomProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ToStoreroom", ReadProperty<string>(ToStoreroomProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartTransferStatusID", ReadProperty<int>(PartTransferStatusIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransferOutDate", ReadProperty<DateTime?>(TransferOutDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransferInDate", ReadProperty<DateTime?>(TransferInDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@P_TransferQty", ReadProperty<decimal>(QtyProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransferOutPartNumber", ReadProperty<string>(TransferOutPartNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransferInPartNumber", ReadProperty<string>(TransferInPartNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty<int>(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsReturned", ReadProperty<bool>(IsReturnedProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", System.Data.DbType.DateTime));
            // @p_ContextInfo carries the current user's name rather than a user ID.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransferOutComment", ReadProperty<string>(TransferOutCommentProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransferInComment", ReadProperty<string>(TransferInCommentProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FromPartID", ReadProperty<int>(FromPartIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ToPartID", ReadProperty<int>(ToPartIDProperty)));
        }

        /// <summary>
        /// The order of steps matters. First the row is updated and warranties are copied if the
        /// transfer is accepted. Next the accept and quantity transactions are posted, using the
        /// OriginalQty from the last load. Only after that are the snapshots and the checksum
        /// refreshed; refreshing them earlier would make UpdatePerpetualLayer always see a zero
        /// difference.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            FASTER.Application.Common.Logger.Info("PartTransfer DataPortal_Update");
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PartTransferUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartTransferID", ReadProperty<int>(PartTransferIDProperty)));
                    SetParameters(ctx, cmd);

                    // The update must pass the check against one affected row before any warranty
                    // or inventory work starts.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), 1, ExceptionResources.PartTransferUpdate, this);   

                    if (ReadProperty<bool>(IsAcceptProperty) == true)
                    {
                        TransferWarranty();
                    }
                    
                    AcceptRejectPerpetualLayer();
                    UpdatePerpetualLayer();
                }

                // Removes the "conn" entry from CSLA's LocalContext after the command is disposed
                // and before TransactionHelper.UpdateTransactionDate runs.
                ApplicationContext.LocalContext.Remove("conn");
                // Both sides are the stored values, so the comparison is not affected by local
                // time conversion. Example: if the out date was moved two days later, the values
                // differ and the XFR transaction for FromPartID and this transfer is given the new
                // date. A null new date reaches Convert.ToDateTime as null and becomes
                // DateTime.MinValue.
                if (ReadProperty<DateTime?>(OriginalTransferOutDateProperty) != ReadProperty<DateTime?>(TransferOutDateProperty))
                    TransactionHelper.UpdateTransactionDate(ReadProperty<int>(FromPartIDProperty), FASTER.Application.Common.InventoryTransactionType.XFR, ReadProperty<int>(PartTransferIDProperty), Convert.ToDateTime(ReadProperty<DateTime?>(TransferOutDateProperty)));
                LoadProperty<DateTime?>(OriginalTransferOutDateProperty, ReadProperty<DateTime?>(TransferOutDateProperty));
                LoadProperty<DateTime?>(OriginalTransferInDateProperty, ReadProperty<DateTime?>(TransferInDateProperty));
                LoadProperty<decimal>(OriginalQtyProperty, ReadProperty<decimal>(QtyProperty));
                // Re-reads the row with isLegacy true so the checksum matches what
                // CheckConcurrency will compute. If the row is missing, a DataPortalException is
                // raised and the scope is aborted.
                LoadProperty<uint>(Crc32Property, DataPortal.Fetch<PartTransfer>(new DoubleCriteria<int, bool>(ReadProperty<int>(PartTransferIDProperty), true)).Crc32);
            }
        }
        /// <summary>
        /// CSLA calls this when the object is a child saved through its parent; it reuses the root
        /// update path unchanged.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_Update()
        {
            this.DataPortal_Update();
        }

        /// <summary>
        /// Deletes by this object's own ID. DataPortal_Delete also uses this instance's checksum,
        /// out date and OriginalQty, so it needs a fully loaded object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            FASTER.Application.Common.Logger.Info("PartTransfer DataPortal_DeleteSelf");
            DataPortal_Delete(ReadProperty<int>(PartTransferIDProperty));
        }
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The concurrency check runs before the delete command, so a changed or missing
                // row stops the delete before anything is written.
                this.CheckConcurrency(criteria);
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PartTransferDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartTransferID", criteria));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.PartTransferDelete, this);
                    // Passes OriginalQty, the quantity already posted, with XFR and XDL and the
                    // transfer's out date; the transfer ID is read from the instance, not from the
                    // criteria.
                    TransactionHelper.UpdateOutTransactionQty(ReadProperty<int>(PartTransferIDProperty), ReadProperty<int>(FromPartIDProperty), ReadProperty<decimal>(OriginalQtyProperty), FASTER.Application.Common.InventoryTransactionType.XFR, FASTER.Application.Common.InventoryTransactionType.XDL,FASTER.Application.Common.InventoryTransactionStatus.Open, Convert.ToDateTime(ReadProperty<DateTime?>(TransferOutDateProperty)));
                }
            }
        }
        /// <summary>
        /// Reads the row again on its own connection and builds a second PartTransfer from it
        /// through the reader constructor, whose Fetch computes a checksum the same way. The two
        /// checksums are then compared. Example: if another save changed Qty from 5 to 7 after this
        /// copy was loaded, the checksums would normally differ and a concurrency
        /// DataPortalException is thrown.
        /// </summary>
        private void CheckConcurrency(int ParTransferID)
        {
            PartTransfer currentPartTransfer = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.PartTransferGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartTransferID", ParTransferID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            currentPartTransfer = new PartTransfer(rdr);
                        }
                        else
                        {
                            currentPartTransfer = null;
                        }
                    }
                }
            }
            // A missing row raises the not-exist error before any checksum is compared.
            if (currentPartTransfer == null)
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "PartTransfer"), this);
            }
            if (this.ReadProperty<uint>(Crc32Property).Equals(currentPartTransfer.Crc32).Equals(false))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "PartTransfer"), this);
            }
        }

        /// <summary>
        /// Only the accept case acts here. It posts the full current Qty from FromPartID to
        /// ToPartID with XFR and XIN at the in date. IsReject is not read here;
        /// UpdatePerpetualLayer handles it.
        /// </summary>
        private void AcceptRejectPerpetualLayer()
        {
            if (ReadProperty<bool>(IsAcceptProperty))
            {
                TransactionHelper.AcceptPartTransferTransaction(ReadProperty<int>(PartTransferIDProperty), ReadProperty<int>(FromPartIDProperty), ReadProperty<int>(ToPartIDProperty), ReadProperty<decimal>(QtyProperty), FASTER.Application.Common.InventoryTransactionType.XFR, FASTER.Application.Common.InventoryTransactionType.XIN, Convert.ToDateTime(ReadProperty<DateTime?>(TransferInDateProperty)));
            }
        }

        private void UpdatePerpetualLayer()
        {
            // The difference is the amount taken off since the last load. Examples: 10 kept at 10
            // with IsReject gives 0 and the XRV call. 10 changed to 7 gives 3 and the XDL call. 10
            // changed to 12 gives -2, so 2 more are reserved and then accepted.
            decimal qtyDifference = ReadProperty<decimal>(OriginalQtyProperty) - ReadProperty<decimal>(QtyProperty);
            if (qtyDifference >= 0)
            {
                // A zero difference without IsReject goes to the XDL call below, as does any
                // positive difference.
                if ((qtyDifference == 0) && (ReadProperty<bool>(IsRejectProperty)))
                {   // The question when qty is the same is update or reverse
                    TransactionHelper.UpdateOutTransactionQty(ReadProperty<int>(PartTransferIDProperty), ReadProperty<int>(FromPartIDProperty), ReadProperty<decimal>(OriginalQtyProperty), FASTER.Application.Common.InventoryTransactionType.XFR, FASTER.Application.Common.InventoryTransactionType.XRV, FASTER.Application.Common.InventoryTransactionStatus.Open, Convert.ToDateTime(ReadProperty<DateTime?>(TransferOutDateProperty)));
                }
                else
                {
                    // Passes OriginalQty, not the difference, and stamps the change with the
                    // current UTC date instead of the out date.
                    TransactionHelper.UpdateOutTransactionQty(ReadProperty<int>(PartTransferIDProperty), ReadProperty<int>(FromPartIDProperty), ReadProperty<decimal>(OriginalQtyProperty), FASTER.Application.Common.InventoryTransactionType.XFR, FASTER.Application.Common.InventoryTransactionType.XDL, FASTER.Application.Common.InventoryTransactionStatus.Open, Function.GetCurrentUtcDate());
                }
            }
            else if (qtyDifference < 0)
            {   // Qty changes
                // reserve the rest of transferred qty
                TransactionHelper.CreateInventoryOutTransaction(FASTER.Application.Common.InventoryTransactionType.XFR, ReadProperty<int>(FromPartIDProperty), ReadProperty<int>(PartTransferIDProperty), -qtyDifference, Convert.ToDateTime(ReadProperty<DateTime?>(TransferOutDateProperty)));
                // transfer accept the rest of transferred qty
                TransactionHelper.AcceptPartTransferTransaction(ReadProperty<int>(PartTransferIDProperty), ReadProperty<int>(FromPartIDProperty), ReadProperty<int>(ToPartIDProperty), -qtyDifference, FASTER.Application.Common.InventoryTransactionType.XFR, FASTER.Application.Common.InventoryTransactionType.XIN, Convert.ToDateTime(ReadProperty<DateTime?>(TransferInDateProperty)));
            }
        }

        /// <summary>
        /// Called only from DataPortal_Insert. It posts one XFR out transaction on FromPartID for
        /// the whole Qty at the out date, keyed by the new transfer ID.
        /// </summary>
        private void AddPerpetualLayer()
        {
            TransactionHelper.CreateInventoryOutTransaction(FASTER.Application.Common.InventoryTransactionType.XFR, ReadProperty<int>(FromPartIDProperty), ReadProperty<int>(PartTransferIDProperty), ReadProperty<decimal>(QtyProperty), Convert.ToDateTime(ReadProperty<DateTime?>(TransferOutDateProperty)));
        }

        /// <summary>
        /// Called only from DataPortal_Update when IsAccept is true, before the inventory
        /// transactions are posted. It reads the warranty lists of both parts, builds new child
        /// warranties for ToPartID, and saves them all in one call at the end.
        /// </summary>
        private void TransferWarranty()
        {
            var newPartWarrantyList = PartWarrantyList.NewPartWarrantyList();
            var partWarrantyInfoListFrom = PartWarrantyInfoList.GetInfoList(ReadProperty<int>(FromPartIDProperty));
            var partWarrantyInfoListTo = PartWarrantyInfoList.GetInfoList(ReadProperty<int>(ToPartIDProperty));

            // When the destination part has no warranties, every source warranty is copied without
            // any comparison.
            if (partWarrantyInfoListTo == null || partWarrantyInfoListTo.Count == 0)
            {
                foreach (var partWarrantyInfoFrom in partWarrantyInfoListFrom)
                {
                    AddNewWarranty(newPartWarrantyList, partWarrantyInfoFrom);
                }
            }
            else
            {
                // Matching is only against the destination list read before the loop, so two
                // identical source warranties are both copied.
                foreach (var partWarrantyInfoFrom in partWarrantyInfoListFrom)
                {
                    // add to the list if there is no Vendor/WarrantyDateCycleLength/DateCycle/WarrantyMeterCycleLength/MeterType combination
                    if (!partWarrantyInfoListTo.Where(partWarrantyInfo => partWarrantyInfo.VendorID == partWarrantyInfoFrom.VendorID
                                                                        && partWarrantyInfo.WarrantyDateCycleLength == partWarrantyInfoFrom.WarrantyDateCycleLength
                                                                        && partWarrantyInfo.DateCycleID == partWarrantyInfoFrom.DateCycleID
                                                                        && partWarrantyInfo.WarrantyMeterCycleLength == partWarrantyInfoFrom.WarrantyMeterCycleLength
                                                                        && partWarrantyInfo.MeterTypeID == partWarrantyInfoFrom.MeterTypeID)
                                                        .Any())
                    {
                        AddNewWarranty(newPartWarrantyList, partWarrantyInfoFrom);
                    }
                }
            }
            // A single Save writes all the warranties collected above.
            newPartWarrantyList.Save();
        }

        /// <summary>
        /// Builds an unsaved child warranty for ToPartID, copying the vendor, description, meter
        /// cycle and date cycle settings from the source warranty, and adds it to the list; saving
        /// is left to TransferWarranty.
        /// </summary>
        private void AddNewWarranty(PartWarrantyList newPartWarrantyList, PartWarrantyInfo partWarrantyInfoFrom)
        {
            var partWarranty = PartWarranty.NewChildPartWarranty();
            partWarranty.PartID = ReadProperty<int>(ToPartIDProperty);
            partWarranty.VendorID = partWarrantyInfoFrom.VendorID;
            partWarranty.SetWarrantyDesc(partWarrantyInfoFrom.PartWarrantyDesc);
            partWarranty.WarrantyMeterCycleLength = partWarrantyInfoFrom.WarrantyMeterCycleLength;
            partWarranty.MeterTypeID = partWarrantyInfoFrom.MeterTypeID;
            partWarranty.WarrantyDateCycleLength = partWarrantyInfoFrom.WarrantyDateCycleLength;
            partWarranty.DateCycleID = partWarrantyInfoFrom.DateCycleID;
            newPartWarrantyList.Add(partWarranty);
        }

        #endregion
        #endregion
    }
}
