/*
 * Represents one packing slip that belongs to an invoice, read from and written to the database
 * through stored procedures in the Inventory schema. It is loaded either on its own through
 * GetPackingSlip, which runs DataPortal_Fetch, or as a child built from a reader row, which is
 * marked old before Fetch copies the columns in. When the parent invoice saves, the CSLA child
 * pipeline calls Child_Insert, Child_Update or Child_DeleteSelf. An insert first rejects a slip
 * number already used for the invoice's vendor, then writes the generated ID back to both this
 * object and the parent.
 */
namespace FASTER.Business.Part
{
    using System;
    using System.Data;

    using Csla;

    using FASTER.Application.Common;

    /// <summary>
    /// Packing Slip Child Object
    /// </summary>
    [Serializable]
    public class PackingSlip : BusinessBase<PackingSlip>
    {
        #region Private Properties

        /// <summary>
        /// Registered property metadata: values live in the CSLA field manager under these keys,
        /// and LoadProperty and ReadProperty reach them without the checks that GetProperty and
        /// SetProperty apply.
        /// </summary>
        private static readonly PropertyInfo<int> PackingSlipIDProperty = RegisterProperty<int>(typeof(PackingSlip), new PropertyInfo<int>("PackingSlipID", "PackingSlipID"));
        private static readonly PropertyInfo<int> InvoiceIDProperty = RegisterProperty<int>(typeof(PackingSlip), new PropertyInfo<int>("InvoiceID", "InvoiceID"));
        private static readonly PropertyInfo<int> OrderReceiveStatusIDProperty = RegisterProperty<int>(typeof(PackingSlip), new PropertyInfo<int>("OrderReceiveStatusID", "OrderReceiveStatusID"));
        private static readonly PropertyInfo<string> OrderReceiveStatusProperty = RegisterProperty<string>(typeof(PackingSlip), new PropertyInfo<string>("OrderReceiveStatus", "OrderReceiveStatus"));
        /// <summary>
        /// Holds the slip number that CheckUpdate compares a new number against to decide whether a
        /// duplicate lookup is needed; Fetch does not read it from the result set.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalPackingSlipNumberProperty = RegisterProperty<string>(typeof(PackingSlip), new PropertyInfo<string>("Original PackingSlipNumber", "Original PackingSlipNumber"));
        private static readonly PropertyInfo<string> PackingSlipNumberProperty = RegisterProperty<string>(typeof(PackingSlip), new PropertyInfo<string>("PackingSlipNumber", "PackingSlipNumber"));
        private static readonly PropertyInfo<string> ReferenceNumberProperty = RegisterProperty<string>(typeof(PackingSlip), new PropertyInfo<string>("ReferenceNumber", "ReferenceNumber"));
        private static readonly PropertyInfo<DateTime> ReceiveDateProperty = RegisterProperty<DateTime>(typeof(PackingSlip), new PropertyInfo<DateTime>("ReceiveDate", "ReceiveDate"));
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(PackingSlip), new PropertyInfo<int>("CreatedUserID", "CreatedUserID"));
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(PackingSlip), new PropertyInfo<int>("ModifiedUserID", "ModifiedUserID"));

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets object property PackingSlipID value.
        /// </summary>
        public int PackingSlipID
        {
            // Read-only to callers; the value comes from Fetch, from Child_Create (0), or from the
            // insert procedure's output parameter.
            get { return GetProperty(PackingSlipIDProperty); }
        }

        /// <summary>
        /// Gets or sets object property InvoiceID value.
        /// </summary>
        public int InvoiceID
        {
            get { return GetProperty(InvoiceIDProperty); }
            set { SetProperty(InvoiceIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets property OrderReceiveStatusID value.
        /// </summary>
        public int OrderReceiveStatusID
        {
            get { return GetProperty(OrderReceiveStatusIDProperty); }
            set { SetProperty(OrderReceiveStatusIDProperty, value); }
        }

        /// <summary>
        /// Gets property OrderReceiveStatus value.
        /// </summary>
        public string OrderReceiveStatus
        {
            // Filled only from the OrderReceiveStatus column in Fetch and never sent back; inserts
            // and updates send only OrderReceiveStatusID.
            get { return GetProperty(OrderReceiveStatusProperty); }
        }

        /// <summary>
        /// Gets or sets object property PackingSlipNumber value.
        /// </summary>
        public string PackingSlipNumber
        {
            get { return GetProperty(PackingSlipNumberProperty); }
            set { SetProperty(PackingSlipNumberProperty, value); }
        }

        /// <summary>
        /// Gets or sets object property ReferenceNumber value.
        /// </summary>
        public string ReferenceNumber
        {
            get { return GetProperty(ReferenceNumberProperty); }
            set { SetProperty(ReferenceNumberProperty, value); }
        }

        /// <summary>
        /// Gets or sets object property ReceiveDate value.
        /// </summary>
        public DateTime ReceiveDate
        {
            // The setter stores the value converted with ToUtc and the getter converts it back
            // with Function.ToLocalTime. SetParameters sends the stored value and Fetch loads the
            // column as is, so the database holds the UTC form.
            get { return Function.ToLocalTime(GetProperty(ReceiveDateProperty)); }
            set { SetProperty(ReceiveDateProperty, value.ToUtc()); }
        }

        /// <summary>
        /// Gets property CreatedUserID value.
        /// </summary>
        public int CreatedUserID
        {
            // Set to the current user in Child_Insert; ModifiedUserID is set to the current user
            // on both insert and update.
            get { return GetProperty(CreatedUserIDProperty); }
        }

        /// <summary>
        /// Gets property ModifiedUserID value.
        /// </summary>
        public int ModifiedUserID 
        {
            get { return GetProperty(ModifiedUserIDProperty); }            
        }        
       
        #endregion
        #region Authorization Rules

        private static void AddObjectAuthorizationRules()
        {

        }

        /// <summary>
        /// Gets a value indicating whether the current user 
        /// is authorized to Add the <see cref="PackingSlip"/> 
        /// service characteristic.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Gets a value indicating whether the current user is 
        /// authorized to get the <see cref="PackingSlip"/> service characteristic.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Gets a value indicating whether the current user 
        /// is authorized to delete the <see cref="PackingSlip"/> 
        /// service characteristic.
        /// </summary>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Gets authorization for editing the <see cref="PackingSlip"/>.
        /// </summary>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Builds an in-memory child through Child_Create, so PackingSlipID stays 0 until
        /// Child_Insert reads the generated ID.
        /// </summary>
        internal static PackingSlip NewPackingSlip()
        {
            return DataPortal.CreateChild<PackingSlip>();
        }

        /// <summary>
        /// Used by PackingSlipList for each reader row; it routes to the private
        /// Child_Create(NullableDataReader) overload, which leaves the object marked old so a later
        /// parent save updates rather than inserts it.
        /// </summary>
        internal static PackingSlip NewPackingSlip(NullableDataReader rdr)
        {
            return DataPortal.CreateChild<PackingSlip>(rdr);
        }

        /// <summary>
        /// Root fetch by ID; DataPortal_Fetch throws DataPortalException when no row matches.
        /// </summary>
        public static PackingSlip GetPackingSlip(int packingSlipID)
        {
            return DataPortal.Fetch<PackingSlip>(packingSlipID);
        }

        /// <summary>
        /// The <see cref="PackingSlip"/> constructor.
        /// </summary>
        private PackingSlip()
        { }

        #endregion

        #region Data Access

        /// <summary>
        /// A deleted object without delete permission is refused by the first branch. Otherwise the
        /// edit check still runs, so a deleted object with delete permission but without edit
        /// permission is also refused. Only when both checks pass does CSLA's Save run.
        /// </summary>
        public new PackingSlip Save()
        {
            if (IsDeleted && !CanDeleteObject())
            {
                throw new System.Security.SecurityException(
                string.Format(ExceptionResources.ObjectDeleteNotAllowed, "PackingSlip"));
            }
            else if (!CanEditObject())
            {
                throw new System.Security.SecurityException(
                string.Format(ExceptionResources.ObjectUpdateNotAllowed, "PackingSlip"));
            }
            return base.Save();
        }

        protected override void Child_Create()
        {
            // Resets the ID to 0 before the base call marks the object as new.
            LoadProperty(PackingSlipIDProperty, 0);

            base.Child_Create();
        }

        private void Child_Create(NullableDataReader rdr)
        {
            // Order matters: Child_Create marks the object new, MarkOld then flips it to old, and
            // Fetch loads the columns. Without MarkOld, saving the parent would try to insert rows
            // that already exist.
            Child_Create();
            MarkOld();
            Fetch(rdr);
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager innerCon = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper innerCmd = innerCon.CreateCommand(CommandType.StoredProcedure, "Inventory.PackingSlipGet"))
                {
                    // Only the ID is passed here; CheckInsert and PackingSlipList call the same
                    // procedure with number and vendor, or with invoice ID, instead.
                    innerCmd.Parameters.Add(innerCon.CreateParameter("@p_PackingSlipID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(innerCmd.ExecuteReader()))
                    {
                        // Only the first row is used; an empty result means no slip has that ID.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.PackingSlipGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Column names must match the result set of Inventory.PackingSlipGet, which is shared by
        /// the single fetch and the list fetch.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(PackingSlipIDProperty, rdr.GetInt32("PackingSlipID"));
            LoadProperty(InvoiceIDProperty, rdr.GetInt32("InvoiceID"));
            LoadProperty(ReferenceNumberProperty, rdr.GetString("ReferenceNumber"));
            LoadProperty(PackingSlipNumberProperty, rdr.GetString("PackingSlipNumber"));
            LoadProperty(ReceiveDateProperty, rdr.GetDateTime("ReceiveDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(OrderReceiveStatusIDProperty, rdr.GetInt32("OrderReceiveStatusID"));
            LoadProperty(OrderReceiveStatusProperty, rdr.GetString("OrderReceiveStatus"));
        }

        /// <summary>
        /// The parent invoice's ID becomes this slip's InvoiceID, and both user IDs are stamped
        /// before SetParameters reads them.
        /// </summary>
        private void Child_Insert(Invoice parent)
        {
            LoadProperty(InvoiceIDProperty, parent.InvoiceID);
            LoadProperty(CreatedUserIDProperty, Function.GetCurrentUserID());
            LoadProperty(ModifiedUserIDProperty, Function.GetCurrentUserID());
            using (ZennotiaConnectionManager innerCon = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs before anything is written and throws DataPortalException if the parent's
                // vendor already has a slip with this number; CheckInsert opens its own connection
                // for the lookup.
                CheckInsert(parent.VendorID, ReadProperty(PackingSlipNumberProperty));
                using (CommandWrapper innerCmd = innerCon.CreateCommand(CommandType.StoredProcedure, "Inventory.PackingSlipInsert"))
                {
                    // Output parameter that receives the generated ID; the CreatedDate output is
                    // declared but its value is not read back.
                    innerCmd.Parameters.Add(innerCon.CreateOutParameter("@p_PackingSlipID", System.Data.DbType.Int32));
                    innerCmd.Parameters.Add(innerCon.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    innerCmd.Parameters.Add(innerCon.CreateOutParameter("@p_CreatedDate", System.Data.DbType.DateTime));

                    SetParameters(innerCon, innerCmd);
                    Function.CheckRowsAffected(innerCmd.ExecuteNonQuery(), true, ExceptionResources.PackingSlipNew, this);
                    // The generated ID is read from the output parameter after the procedure runs
                    // and copied both here and to the parent's CurrentPackingSlipID.
                    LoadProperty(PackingSlipIDProperty, (int)innerCmd.Parameters["@p_PackingSlipID"].Value);
                    parent.CurrentPackingSlipID = (int)innerCmd.Parameters["@p_PackingSlipID"].Value;
                }
            }
        }

        /// <summary>
        /// A child save reuses the same update code as a root save.
        /// </summary>
        private void Child_Update()
        {
            DataPortal_Update();
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager innerCon = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Stamped before SetParameters reads it, so the procedure receives the current
                // user as the modifier.
                LoadProperty(ModifiedUserIDProperty, Function.GetCurrentUserID());
       
                using (CommandWrapper innerCmd = innerCon.CreateCommand(CommandType.StoredProcedure, "Inventory.PackingSlipUpdate"))
                {
                    // The row is identified by its ID; unlike Child_Insert, no duplicate-number
                    // check runs on this path.
                    innerCmd.Parameters.Add(innerCon.CreateParameter("@p_PackingSlipID", ReadProperty(PackingSlipIDProperty)));

                    SetParameters(innerCon, innerCmd);
                    // Passes false where the insert and delete paths pass true to
                    // Function.CheckRowsAffected.
                    Function.CheckRowsAffected(innerCmd.ExecuteNonQuery(), false, ExceptionResources.PackingSlipUpdate, this);
                }
            }
        }

        /// <summary>
        /// Shared by insert and update so both procedures receive the same column set; each caller
        /// adds its own ID parameter first, as an output on insert and an input on update. The
        /// ModifiedDate output is not read back.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_InvoiceID", ReadProperty(InvoiceIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_OrderReceiveStatusID", ReadProperty(OrderReceiveStatusIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PackingSlipNumber", ReadProperty(PackingSlipNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReferenceNumber", ReadProperty(ReferenceNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReceiveDate", ReadProperty(ReceiveDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", System.Data.DbType.DateTime));
        }

        /// <summary>
        /// Removes the row by its current ID; CSLA calls this for a slip that the parent's list
        /// removed and that already existed in the database.
        /// </summary>
        private void Child_DeleteSelf()
        {
            using (ZennotiaConnectionManager innerCon = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper innerCmd = innerCon.CreateCommand(CommandType.StoredProcedure, "Inventory.PackingSlipDelete"))
                {
                    innerCmd.Parameters.Add(innerCon.CreateParameter("@p_PackingSlipID", ReadProperty(PackingSlipIDProperty)));

                    Function.CheckRowsAffected(innerCmd.ExecuteNonQuery(), true, ExceptionResources.PackingSlipDelete, this);
                }
            }
        }

        /// <summary>
        /// Runs Inventory.PackingSlipGet filtered by number and vendor. ExecuteScalar returns null
        /// when no row comes back, so any other result, including DBNull, counts as found. Example:
        /// if vendor 7 already has slip A1 and A1 is inserted again for vendor 7, the scalar is
        /// non-null, check is true, and EntityExist is thrown.
        /// </summary>
        private void CheckInsert(int vendorID, string packingSlipNumber)
        {
            bool check = false;
            using (ZennotiaConnectionManager innerCon = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper innerCmd = innerCon.CreateCommand(CommandType.StoredProcedure, "Inventory.PackingSlipGet"))
                {
                    innerCmd.Parameters.Add(innerCon.CreateParameter("@p_PackingSlipNumber", packingSlipNumber));
                    innerCmd.Parameters.Add(innerCon.CreateParameter("@p_VendorID", vendorID));

                    check = object.Equals(innerCmd.ExecuteScalar(), null).Equals(false);
                }
            }
            if (check)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Returns without any lookup when GetChangeState reports no change between the original
        /// and the new number; otherwise the duplicate test is the one CheckInsert runs on its own
        /// connection.
        /// </summary>
        private void CheckUpdate(int vendorID, string packingSlipNumber)
        {
            if (Function.GetChangeState(ReadProperty(OriginalPackingSlipNumberProperty), packingSlipNumber) == ChangeState.None)
            {
                return;
            }

            using (ZennotiaConnectionManager innerCon = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper innerCmd = innerCon.CreateCommand(CommandType.StoredProcedure, "Inventory.PackingSlipGet"))
                {
                    CheckInsert(vendorID, packingSlipNumber);
                }
            }
        }
        #endregion
    }
}
