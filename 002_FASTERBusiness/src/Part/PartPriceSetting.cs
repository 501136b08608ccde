/*
 * Holds the pricing settings of one part (order and issue units with their descriptions, unit
 * multiplier, markup, a MarkupBy value and tax exemption) and reads, updates and deletes them
 * through stored procedures in the Inventory schema. Get checks view permission and fetches by
 * part ID, and Fetch fills every field from a reader and then stores a checksum of the loaded
 * state. Update and delete both re-read the stored row first and compare its checksum with the one
 * held here. If someone else saved a change in between, the operation throws before anything is
 * written. Save checks edit permission before passing control to the base save.
 */
#region Using

using System;
using System.Text;
using Csla;
using System.Data;
using FASTER.Application.Common;
using System.Security;
using FASTER.Application.Security;

#endregion

namespace FASTER.Business.Part
{
    [Serializable()]
    public class PartPriceSetting : BusinessBase<PartPriceSetting>
    {
        #region PropertyDeclarations

        /// <summary>
        /// Each property is registered once per type in a static PropertyInfo, and its value lives
        /// in CSLA's field manager, which is what Fetch fills and the checksum is computed from.
        /// </summary>
        private static PropertyInfo<int> PartIDProperty = RegisterProperty<int>(typeof(PartPriceSetting), new PropertyInfo<int>("PartID", "Part ID"));

        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
            set { SetProperty(PartIDProperty, value); }
        }

        private static PropertyInfo<int> UnitOfOrderProperty = RegisterProperty<int>(typeof(PartPriceSetting), new PropertyInfo<int>("UnitOfOrder", "Unit Of Order"));

        public int UnitOfOrder
        {
            get { return GetProperty(UnitOfOrderProperty); }
            set { SetProperty(UnitOfOrderProperty, value); }
        }

        private static PropertyInfo<string> UnitOfOrderDescProperty = RegisterProperty<string>(typeof(PartPriceSetting), new PropertyInfo<string>("UnitOfOrderDesc", "Unit Of Order Description"));

        /// <summary>
        /// This property is read-only: it has no setter, only Fetch loads it, and SetParameters
        /// never sends it, so changing UnitOfOrder leaves this text as it was until the object is
        /// fetched again.
        /// </summary>
        public string UnitOfOrderDesc
        {
            get { return GetProperty(UnitOfOrderDescProperty); }
        }

        private static PropertyInfo<int> UnitOfIssueProperty = RegisterProperty<int>(typeof(PartPriceSetting), new PropertyInfo<int>("UnitOfIssue", "Unit Of Issue"));

        public int UnitOfIssue
        {
            get { return GetProperty(UnitOfIssueProperty); }
            set { SetProperty(UnitOfIssueProperty, value); }
        }

        private static PropertyInfo<string> UnitOfIssueDescProperty = RegisterProperty<string>(typeof(PartPriceSetting), new PropertyInfo<string>("UnitOfIssueDesc", "Unit Of Issue Description"));

        /// <summary>
        /// Like UnitOfOrderDesc, this is filled only from the reader and is never written back.
        /// </summary>
        public string UnitOfIssueDesc
        {
            get { return GetProperty(UnitOfIssueDescProperty); }
        }

        private static PropertyInfo<int> UnitMultiplierProperty = RegisterProperty<int>(typeof(PartPriceSetting), new PropertyInfo<int>("UnitMultiplier", "Unit Multiplier"));

        public int UnitMultiplier
        {
            get { return GetProperty(UnitMultiplierProperty); }
            set { SetProperty(UnitMultiplierProperty, value); }
        }

        private static PropertyInfo<decimal> MarkupProperty = RegisterProperty<decimal>(typeof(PartPriceSetting), new PropertyInfo<decimal>("Markup", "Markup"));

        public decimal Markup
        {
            get { return GetProperty(MarkupProperty); }
            set { SetProperty(MarkupProperty, value); }
        }

        private static PropertyInfo<bool> IsTaxExemptProperty = RegisterProperty<bool>(typeof(PartPriceSetting), new PropertyInfo<bool>("IsTaxExempt", "Is Tax Exempt"));

        public bool IsTaxExempt
        {
            get { return GetProperty(IsTaxExemptProperty); }
            set { SetProperty(IsTaxExemptProperty, value); }
        }

        [NotUndoable()]
        private static PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(PartPriceSetting), new PropertyInfo<uint>("Crc32", "Checksum"));

        /// <summary>
        /// There is no setter: the value changes only in Fetch and in the reload after
        /// DataPortal_Update, and it is the value CheckConcurrency compares against a fresh read of
        /// the row.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region AddBusinessRules
        /// <summary>
        /// MarkupBy is registered through a lambda rather than a name string, is read from a 16-bit
        /// column with GetInt16, and is sent on update like the other editable fields.
        /// </summary>
        private static PropertyInfo<short> MarkupByProperty = RegisterProperty<short>(c => c.MarkupBy);

        public short MarkupBy
        {
            get { return GetProperty(MarkupByProperty); }
            set { SetProperty(MarkupByProperty, value); }
        }
        /// <summary>
        /// Only upper limits are set: UnitMultiplier may not exceed 9999 and Markup may not exceed
        /// 999999.999. A Markup of 1000000 breaks the rule and leaves the object invalid, so the
        /// base save refuses it, while zero or negative values pass. No rule covers the other
        /// properties.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<int>(UnitMultiplierProperty, 9999));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(MarkupProperty, 999999.999m));
        }

        #endregion

        #region Constructor

        /// <summary>
        /// The data portal builds instances through this constructor when Get fetches, so outside
        /// callers must go through Get.
        /// </summary>
        private PartPriceSetting()
        {
            /* require use of factory methods */
        }

        /// <summary>
        /// Builds an item from a reader that is already on a row. MarkOld runs first so the object
        /// counts as existing and unchanged, which makes a later Save go to update or delete-self
        /// rather than insert. Used by the list fetch and by CheckConcurrency.
        /// </summary>
        internal PartPriceSetting(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// PartID serves as the object's identity for CSLA.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(PartIDProperty);
        }

        #region Permissions


        /// <summary>
        /// Adding and editing both require the price override permission, while viewing needs only
        /// the view permission.
        /// </summary>
        public static bool CanAddObject()
        {
            return PartPermission.Check(PartPerm.PartPriceOverride);
        }

        public static bool CanGetObject()
        {
            return PartPermission.Check(PartPerm.PartPriceView);
        }

        public static bool CanEditObject()
        {
            return PartPermission.Check(PartPerm.PartPriceOverride);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Throws SecurityException before any database work when the caller lacks view permission.
        /// Otherwise DataPortal_Fetch runs, and it throws if the part has no row.
        /// </summary>
        public static PartPriceSetting Get(int partID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartPriceSetting"));
            }

            return DataPortal.Fetch<PartPriceSetting>(new object[] { partID });
        }

        /// <summary>
        /// Because this hides the base Save with new, the edit-permission check runs only when the
        /// call is made through a variable typed PartPriceSetting. A call through a base-class
        /// reference goes straight to the base Save.
        /// </summary>
        public new PartPriceSetting Save()
        {
            if (!CanEditObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "PartPriceSetting"));
            }

            return base.Save();
        }

        #endregion

        #region Data Operation

        /// <summary>
        /// RunLocal keeps creation on the client: no database is touched, and only the object rule
        /// check runs.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        /// <summary>
        /// Only the first returned row is used, and an empty result throws DataPortalException, so
        /// Get never returns an unfilled object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cnx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cnx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartPriceSettingGet"))
                {
                    cmd.Parameters.Add(cnx.CreateParameter("@p_PartID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.PartPriceSettingGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// LoadProperty bypasses the rule checks and change tracking that SetProperty triggers, so
        /// a freshly fetched object is not dirty. The column names here must match what the get
        /// procedure returns.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
            LoadProperty(UnitOfOrderProperty, dr.GetInt32("UnitOfOrder"));
            LoadProperty(UnitOfOrderDescProperty, dr.GetString("UnitOfOrderDesc"));
            LoadProperty(UnitOfIssueProperty, dr.GetInt32("UnitOfIssue"));
            LoadProperty(UnitOfIssueDescProperty, dr.GetString("UnitOfIssueDesc"));
            LoadProperty(UnitMultiplierProperty, dr.GetInt32("UnitMultiplier"));
            LoadProperty(MarkupProperty, dr.GetDecimal("Markup"));
            LoadProperty(IsTaxExemptProperty, dr.GetBoolean("IsTaxExempt"));
            LoadProperty(MarkupByProperty, dr.GetInt16("MarkupBy"));
            // The checksum is taken from the field manager after every field, MarkupBy included;
            // a save and CheckConcurrency take theirs from this same method.
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));

        }

        /// <summary>
        /// TransactionScope places the concurrency read, the update and the reload in one ambient
        /// transaction, so an exception from any of them leaves the stored row unchanged.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("PartPriceSetting DataPortal_Update");

            using (ZennotiaConnectionManager cnx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // This runs before the update command. For example, if another user saved Markup
                // 12 after this object was fetched with 10, the fresh row's checksum no longer
                // matches Crc32, the call throws, and this object's values are not written.
                CheckConcurrency(ReadProperty(PartIDProperty));

                using (CommandWrapper cmd = cnx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartPriceSettingUpdate"))
                {
                    SetParameters(cnx, cmd);

                    // The affected-row count goes to CheckRowsAffected together with the update
                    // error text and this object.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartPriceSettingUpdate, this);

                    // The checksum is taken from the stored row, as CheckConcurrency reads it, so
                    // that a second save of this same object passes the concurrency check; the
                    // unit texts this object does not refresh cannot make it differ.
                    LoadProperty(Crc32Property, DataPortal.Fetch<PartPriceSetting>(ReadProperty(PartIDProperty)).Crc32);
                }
            }
        }

        /// <summary>
        /// When a parent saves this item as a child, it takes the same update path with its
        /// concurrency check. The edit-permission check lives in the Save override, so it does not
        /// run on this route.
        /// </summary>
        private void Child_Update()
        {
            DataPortal_Update();
        }

        /// <summary>
        /// Reached when an object marked with Delete() is saved. It deletes by this object's PartID
        /// through DataPortal_Delete, so deferred and direct deletes share one concurrency check.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("PartPriceSetting DataPortal_DeleteSelf");
            DataPortal_Delete(ReadProperty(PartIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager cnx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);

                using (CommandWrapper cmd = cnx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartPriceSettingDelete"))
                {
                    cmd.Parameters.Add(cnx.CreateParameter("@p_PartID", criteria));
                    // Only the delete passes the caller's identity name; SetParameters, which the
                    // update uses, sends no such value.
                    cmd.Parameters.Add(cnx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartPriceSettingDelete, this);
                }
            }
        }

        /// <summary>
        /// Sends only the editable values, leaving out the two descriptions and Crc32. The
        /// parameter names must match those of the update procedure.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", ReadProperty(PartIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_UnitOfOrder", ReadProperty(UnitOfOrderProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_UnitOfIssue", ReadProperty(UnitOfIssueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Markup", ReadProperty(MarkupProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_UnitMultiplier", ReadProperty(UnitMultiplierProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsTaxExempt", ReadProperty(IsTaxExemptProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MarkupBy", ReadProperty(MarkupByProperty)));

        }

        /// <summary>
        /// Reads the row again on its own connection and builds a separate PartPriceSetting through
        /// the reader constructor, whose Fetch computes the checksum the same way. A missing row
        /// throws an entity-not-exist error, a different checksum throws a concurrency error, and a
        /// match returns with nothing changed.
        /// </summary>
        private void CheckConcurrency(int partID)
        {
            PartPriceSetting current = null;

            using (ZennotiaConnectionManager cnx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd =
                    cnx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartPriceSettingGet"))
                {
                    cmd.Parameters.Add(cnx.CreateParameter("@p_PartID", partID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            current = new PartPriceSetting(dr);
                        }
                    }
                }
            }

            if (object.Equals(current, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "PartPriceSetting"), this);
            }
            else if (!ReadProperty(Crc32Property).Equals(current.Crc32))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "PartPriceSetting"), this);
            }
        }

        #endregion

        #endregion

    }
}
