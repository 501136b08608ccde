using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Data;
using Csla.Rules;

using FASTER.Application.Common;

using CommonRules = Csla.Rules.CommonRules;

namespace FASTER.Business.Part
{
    /// <summary>
    /// One part on a part list with its quantity; can be saved alone or as a child.
    /// </summary>
    [Serializable()]
    public class PartListPart : BusinessBase<PartListPart>
    {
        #region Business Properties and Methods

        //declare members
        private static readonly PropertyInfo<Int32> PartListIDProperty = RegisterProperty<Int32>(c => c.PartListID);
        public Int32 PartListID
        {
            get { return GetProperty(PartListIDProperty); }
            set { SetProperty(PartListIDProperty, value); }
        }
        private static readonly PropertyInfo<Int32> PartIDProperty = RegisterProperty<Int32>(c => c.PartID);
        public Int32 PartID
        {
            get { return GetProperty(PartIDProperty); }
            set { SetProperty(PartIDProperty, value); }
        }
        private static readonly PropertyInfo<Decimal> QtyProperty = RegisterProperty<Decimal>(c => c.Qty);
        public Decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        /// <summary>
        /// Crc32 is kept out of undo, so cancelling edits does not roll back the checksum taken
        /// after the last save.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(c => c.Crc32);
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion //Business Properties and Methods

        #region Business Rules

        /// <summary>
        /// Adds the broken rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new CommonRules.MinValue<Int32>(PartListIDProperty, 1));
            BusinessRules.AddRule(new CommonRules.MinValue<Int32>(PartIDProperty, 1));
            // Quantity may be zero but not negative, and at most 9999999.9999, for example 12.5 is
            // valid and -1 breaks the rule.
            BusinessRules.AddRule(new CommonRules.MinValue<Decimal>(QtyProperty, 0));
            BusinessRules.AddRule(new CommonRules.MaxValue<Decimal>(QtyProperty, 9999999.9999m));
        }

        #endregion  //Business Rules

        #region Factory Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="PartListPart"/> class.
        /// </summary>
        private PartListPart() { }
        internal PartListPart(NullableDataReader dr)
        {
            this.Fetch(dr);
            // Built straight from a reader row and marked old, so saving it runs an update, not an
            // insert.
            this.MarkOld();
        }
        internal PartListPart(NullableDataReader dr, bool IsChild)
        {
            this.Fetch(dr);
            this.MarkOld();
            if (IsChild)
            {
                // Only when IsChild is true is the object marked as a child, so it is saved
                // through its parent instead of alone.
                this.MarkAsChild();
            }
        }
        #endregion //Factory Methods

        #region Object Authorization

        /// <summary>
        /// Determines whether this instance [can add object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can add object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can delete object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can delete object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can edit object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can edit object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            return true;
        }


        /// <summary>
        /// News the part list part.
        /// </summary>
        /// <returns></returns>
        public static PartListPart NewPartListPart()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartListPart"));
            // Creates a child with PartListID 0; it stays invalid until a list ID of at least 1 is
            // set.
            return DataPortal.CreateChild<PartListPart>();
        }

        /// <summary>
        /// News the part list part.
        /// </summary>
        /// <param name="rdr">The RDR.</param>
        /// <returns></returns>
        public static PartListPart NewPartListPart(NullableDataReader rdr)
        {
            return DataPortal.CreateChild<PartListPart>(rdr);
        }

        #endregion //Factory Methods

        #region Business Methods
        /// <summary>
        /// Saves this instance.
        /// </summary>
        /// <returns></returns>
        public new PartListPart Save()
        {
            if (this.IsNew && !PartListPart.CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartListPart"));
            // Only new objects are checked for add rights before saving; existing ones go straight
            // to the base save.
            return base.Save();
        }

        #endregion
        #region Data Access

        /// <summary>
        /// Gets the specified part list part.
        /// </summary>
        /// <param name="partListID">The part list ID.</param>
        /// <param name="partID">The part ID.</param>
        /// <returns></returns>
        public static PartListPart Get(Int32 partListID, Int32 partID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartListPart"));

            var criteria = new Criteria(partListID, partID);
            return DataPortal.Fetch<PartListPart>(criteria);
        }

        /// <summary>
        /// Criteria for this object.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly Int32 _partID;
            private readonly Int32 _partListID;
            /// <summary>
            /// Gets the part ID.
            /// </summary>
            /// <value>The part ID.</value>
            public Int32 PartID
            {
                get { return _partID; }
            }

            /// <summary>
            /// Gets the part list ID.
            /// </summary>
            /// <value>The part list ID.</value>
            public Int32 PartListID
            {
                get { return _partListID; }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="Criteria"/> class.
            /// </summary>
            /// <param name="partListID">The part list ID.</param>
            /// <param name="partID">The part ID.</param>
            public Criteria(int partListID, int partID)
            {
                _partListID = partListID;
                _partID = partID;
            }
        }

        /// <summary>
        /// Helper to initialize a new object in midtier.
        /// </summary>
        [RunLocal()]
        protected override void Child_Create()
        {
            // Runs locally, so a new child gets PartListID 0 without a trip to the server.
            LoadProperty(PartListIDProperty, 0);
        }

        /// <summary>
        /// Gets the data for the Object.
        /// </summary>
        /// <param name="dr">The RDR.</param>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(PartListIDProperty, dr.GetInt32("PartListID"));
            LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
            // Fetch does not mark the object old; callers that load from a reader do that
            // themselves.
            LoadProperty(QtyProperty, dr.GetDecimal("Qty"));
        }
        private void Child_Insert()
        {
            this.DataPortal_Insert();
        }

        /// <summary>
        /// Insert the Data for the Object without updating Inventory Info.
        /// </summary>
        /// <param name="partListPart">The part list part.</param>
        private void Child_Insert(PartListPart partListPart)
        {
            // The parent's ID replaces whatever was set, so the row is stored under the parent's
            // list.
            LoadProperty(PartListIDProperty, partListPart.PartListID);
            this.DataPortal_Insert();
        }

        /// <summary>
        /// Insert the Data for the Object.
        /// </summary>
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The duplicate check uses its own connection before the insert, so an existing
                // (list, part) pair throws EntityExist and nothing is inserted.
                this.CheckInsert(ReadProperty(PartListIDProperty), ReadProperty(PartIDProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListPartInsert"))
                {
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartListPartNew, this);
                    // The checksum is taken only after the row count check passes, so a failed
                    // insert leaves the old Crc32.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Updates this instance.
        /// </summary>
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListPartUpdate"))
                {
                    SetParameters(ctx, cmd);
                    // Any nonzero row count passes here, so an update that matches no row throws.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartListPartUpdate, this);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        private void Child_Update()
        {
            this.DataPortal_Update();
        }

        /// <summary>
        /// Delete runs in a transaction scope; delete must affect exactly one row or it fails.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_DeleteSelf()
        {
            this.DataPortal_Delete();
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListPartDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartListID", ReadProperty(PartListIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", ReadProperty(PartIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), 1, ExceptionResources.PartListPartDelete, this);
                }
            }
        }

        /// <summary>
        /// SetParameters
        /// </summary>
        /// <param name="ctx">Context</param>
        /// <param name="cmd">Command</param>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartListID", ReadProperty(PartListIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", ReadProperty(PartIDProperty)));
            // Insert and update send the same three parameters, so the procedures must take the
            // same parameter names.
            cmd.Parameters.Add(ctx.CreateParameter("@p_Qty", ReadProperty(QtyProperty)));
        }

        /// <summary>
        /// Loads the object.
        /// </summary>
        private void DataPortal_Fetch(PartListPart.Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Get the part.
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListPartGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartListID", criteria.PartListID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", criteria.PartID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // A missing row throws instead of returning an empty object.
                        if (!dr.Read())
                        {
                            throw new DataPortalException(ExceptionResources.PartListInfoGet, this);
                        }
                        else
                        {
                            this.Fetch(dr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks the insert.
        /// </summary>
        /// <param name="partListID">PartList ID</param>
        /// <param name="partID">Part ID</param>
        private void CheckInsert(Int32 partListID, Int32 partID)
        {
            Boolean exits = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListPartGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartListID", partListID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", partID));
                    // Any non-null first column counts as an existing row; no row or a null first
                    // column counts as not found.
                    exits = !Equals(cmd.ExecuteScalar(), null);
                }
            }
            //Throw exception if duplicate found
            if (exits)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }


        #endregion  //Data Access

    }
}
