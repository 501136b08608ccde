/*
 * Loads one part stock type row through a stored procedure and saves edits to it with an
 * optimistic concurrency check. Get sends an ID through the data portal to DataPortal_Fetch. That
 * reads the row and passes it to Fetch, which fills the properties and then computes Crc32 over
 * the loaded field values. On save, DataPortal_Update re-reads the row with CheckConcurrency and
 * compares checksums before running the update. It then reloads Crc32 from the stored row. The
 * checksum kept from the last load is the only state linking a fetch to a later update.
 */
namespace FASTER.Application.TableLookup
{
    using System;
    using System.Data;
    using System.Linq.Expressions;
    using System.Security;
    using Csla;
    using Csla.Data;
    using Csla.Security;
    using Csla.Silverlight;
    using Common = FASTER.Application.Common;

    [Serializable()]
    public class IXLATOPartStockType : BusinessBase<IXLATOPartStockType>
    {
        #region Business Methods

        /// <summary>
        /// The ID's setter is private, so only Fetch assigns it; it is the key passed to the Get
        /// and Update stored procedures.
        /// </summary>
        public static readonly PropertyInfo<int> PartStockTypeIDProperty = RegisterProperty<int>(c => c.PartStockTypeID);
        public int PartStockTypeID
        {
            get { return GetProperty(PartStockTypeIDProperty); }
            private set { SetProperty(PartStockTypeIDProperty, value); }
        }

        public static readonly PropertyInfo<string> PartStockTypeDescProperty = RegisterProperty<string>(c => c.PartStockTypeDesc);
        public string PartStockTypeDesc
        {
            get { return GetProperty(PartStockTypeDescProperty); }
            set { SetProperty(PartStockTypeDescProperty, value); }
        }

        public static readonly PropertyInfo<string> SpecialUse1Property = RegisterProperty<string>(c => c.SpecialUse1);
        public string SpecialUse1
        {
            get { return GetProperty(SpecialUse1Property); }
            set { SetProperty(SpecialUse1Property, value); }
        }

        public static readonly PropertyInfo<string> SpecialUse2Property = RegisterProperty<string>(c => c.SpecialUse2);
        public string SpecialUse2
        {
            get { return GetProperty(SpecialUse2Property); }
            set { SetProperty(SpecialUse2Property, value); }
        }

        public static readonly PropertyInfo<string> SpecialUse3Property = RegisterProperty<string>(c => c.SpecialUse3);
        public string SpecialUse3
        {
            get { return GetProperty(SpecialUse3Property); }
            set { SetProperty(SpecialUse3Property, value); }
        }

        public static readonly PropertyInfo<string> SpecialUse4Property = RegisterProperty<string>(c => c.SpecialUse4);
        public string SpecialUse4
        {
            get { return GetProperty(SpecialUse4Property); }
            set { SetProperty(SpecialUse4Property, value); }
        }

        /// <summary>
        /// The checksum is written with LoadProperty, which skips rule checks and does not mark the
        /// object dirty; it is the token that CheckConcurrency compares against the stored row.
        /// </summary>
        [NotUndoable()]
        public static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
            private set { LoadProperty(Crc32Property, value); }
        }

        private IXLATOPartStockType() { /* require use of factory method */ }


        /// <summary>
        /// MarkOld flags the object as existing rather than new, so a later save of such an
        /// instance goes to DataPortal_Update and not to an insert.
        /// </summary>
        internal IXLATOPartStockType(SafeDataReader rdr)
        {
            this.MarkOld();

            Fetch(rdr);
        }

        #endregion


        #region Authorization Rules

        /// <summary>
        /// Both authorization checks return true unconditionally here, so the guards in Get and
        /// Save pass for every caller.
        /// </summary>
        public static bool CanEditObject()
        {
            return true;
        }
        
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion


        #region Factory Methods

        /// <summary>
        /// DataPortal.Fetch routes the ID to the private DataPortal_Fetch(int) below, which fills
        /// the new instance.
        /// </summary>
        public static IXLATOPartStockType Get(int partStockTypeID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "IXLATOPartStockType"));

            return DataPortal.Fetch<IXLATOPartStockType>(partStockTypeID);
        }


        /// <summary>
        /// This calls the base Save after the edit check; the base class picks the matching
        /// DataPortal method, which for an existing object is DataPortal_Update.
        /// </summary>
        public IXLATOPartStockType Save()
        {
            if (!CanEditObject())
                throw new System.Security.SecurityException("User not authorized to edit a IXLATOPartStockType");

            return base.Save();
        }


        /// <summary>
        /// RunLocal keeps creation on the calling side, with no server round trip; only the
        /// object's rules are checked and no row is read.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            this.CheckObjectRules();
        }


        /// <summary>
        /// Only the first returned row is loaded; if the procedure returns no row, the properties
        /// keep their defaults and no error is raised.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (Common.ZennotiaConnectionManager mgr = Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (Common.CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOPartStockTypeGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_PartStockTypeID", criteria));
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Callers must already have the reader positioned on a row; BypassPropertyChecks lets the
        /// private and public setters run without authorization or rule checks during loading.
        /// </summary>
        private void Fetch(SafeDataReader rdr)
        {
            using (BypassPropertyChecks)
            {
                this.PartStockTypeID = rdr.GetInt32("PartStockTypeID");
                this.PartStockTypeDesc = rdr.GetString("PartStockTypeDesc");
                this.SpecialUse1 = rdr.GetString("SpecialUse1");
                this.SpecialUse2 = rdr.GetString("SpecialUse2");
                this.SpecialUse3 = rdr.GetString("SpecialUse3");
                this.SpecialUse4 = rdr.GetString("SpecialUse4");

                // The checksum is computed after every field is assigned, so it covers the values
                // just read; moving it earlier would hash stale or default values.
                this.Crc32 = Common.Function.GetChecksum(this.FieldManager);
            }
        }


        /// <summary>
        /// The concurrency check, the update command and the checksum reload all run inside one
        /// TransactionScope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (Common.ZennotiaConnectionManager mgr = Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (BypassPropertyChecks)
                {
                    // Perform the optimistic locking check.
                    CheckConcurrency(PartStockTypeID);

                    using (Common.CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOPartStockTypeUpdate"))
                    {
                        // Only the four SpecialUse values and the ID are sent as parameters;
                        // PartStockTypeDesc is not among them.
                        this.SetValues(mgr, cmd);
                        cmd.Parameters.Add(mgr.CreateParameter("@p_PartStockTypeID", PartStockTypeID));

                        int rowsAffected = cmd.ExecuteNonQuery(true);
                        // The true argument makes CheckRowsAffected enforce a row count on the
                        // update, using the IXLATOPartStockTypeUpdate message and this object.
                        Common.Function.CheckRowsAffected(
                            rowsAffected,
                            true,
                            Common.ExceptionResources.IXLATOPartStockTypeUpdate,
                            this);

                        // The checksum is read back from the stored row, so a following save
                        // from this same copy passes the concurrency check.
                        this.LoadProperty(Crc32Property, Get(PartStockTypeID).Crc32);
                    }
                }
            }
        }

        private void SetValues(Common.ZennotiaConnectionManager ctx, Common.CommandWrapper cmd)
        {
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse1", this.SpecialUse1));
                cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse2", this.SpecialUse2));
                cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse3", this.SpecialUse3));
                cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse4", this.SpecialUse4));
            }
        }

        /// <summary>
        /// A fresh copy of the row is built through the internal reader constructor, so its Crc32
        /// is computed from the database's current values by the same Fetch code that set this
        /// object's checksum.
        /// </summary>
        private void CheckConcurrency(int partStockTypeID)
        {
            IXLATOPartStockType current = null;

            using (Common.ZennotiaConnectionManager mgr = Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (Common.CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOPartStockTypeGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_PartStockTypeID", partStockTypeID));
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            current = new IXLATOPartStockType(dr);
                        }
                    }
                }
            }

            // A missing row, for example one deleted after this object was loaded, raises the
            // entity-not-exist error rather than a concurrency error.
            if (object.Equals(current, null))
                throw new DataPortalException(
                    string.Format(Common.StringResources.EntityNotExist, "IXLATOPartStockType"), this);

            // Example: this object was loaded when SpecialUse1 was "X", and someone else has since
            // saved "Y". The fresh copy's checksum then differs from the stored one, and the
            // concurrency exception stops the update.
            if (this.ReadProperty<uint>(Crc32Property).Equals(current.Crc32).Equals(false))
                throw new DataPortalException(
                    string.Format(Common.StringResources.ConcurrencyException, "IXLATOPartStockType"), this);
        }

        #endregion
    }
}
