/*
 * Represents one row of the other-cost category lookup as an editable CSLA object that can be read
 * by ID and updated, with optimistic concurrency based on a checksum. Get goes through DataPortal
 * to DataPortal_Fetch, which runs faster.IXLATOOtherCostCategoryGet and hands the first row to
 * Fetch. Fetch fills the properties and then records a checksum of the loaded fields. Save leads
 * to DataPortal_Update. That method first calls CheckConcurrency to reload the row and compare
 * checksums, then writes the four SpecialUse values through faster.IXLATOOtherCostCategoryUpdate,
 * and finally reads the row again through Get.
 */
using System;
using System.Security;
using FASTER.Application.Common;
using Csla;
using Csla.Data;
using System.Data;

namespace FASTER.Application.TableLookup
{

    /// <summary>
    /// Справочник категорий прочих издержек
    /// </summary>
    [Serializable]
    public class IXLATOOtherCostCategory : BusinessBase<IXLATOOtherCostCategory>
    {
        #region Properties

        /// <summary>
        /// The ID has a private setter, so only Fetch assigns it while loading a row; callers can
        /// read it but not change which row the object points at.
        /// </summary>
        public static readonly PropertyInfo<int> OtherCostCategoryIDProperty = RegisterProperty<int>(c => c.OtherCostCategoryID);
        /// <summary>
        /// ID Категории
        /// </summary>
        public int OtherCostCategoryID
        {
            get
            {
                return GetProperty(OtherCostCategoryIDProperty);
            }
            // SetProperty runs CSLA authorization and rules and marks the object dirty, but Fetch
            // calls it inside BypassPropertyChecks, so loading does not count as an edit.
            private set
            {
                SetProperty(OtherCostCategoryIDProperty, value);
            }
        }

        public static readonly PropertyInfo<string> OtherCostCategoryDescProperty = RegisterProperty<string>(c => c.OtherCostCategoryDesc);
        /// <summary>
        /// Название категории
        /// </summary>
        public string OtherCostCategoryDesc
        {
            get
            {
                return GetProperty(OtherCostCategoryDescProperty);
            }
            set
            {
                SetProperty(OtherCostCategoryDescProperty, value);
            }
        }

        /// <summary>
        /// SpecialUse1 to SpecialUse4 are the only values SetValues sends to the update procedure,
        /// so changes to these four fields are what an update writes.
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse1Property = RegisterProperty<string>(c => c.SpecialUse1);
        //ПОЛЕ "Место формирования" (SpecialUse1)
        public string SpecialUse1
        {
            get
            {
                return GetProperty(SpecialUse1Property);
            }
            set
            {
                SetProperty(SpecialUse1Property, value);
            }
        }

        public static readonly PropertyInfo<string> SpecialUse2Property = RegisterProperty<string>(c => c.SpecialUse2);
        //ПОЛЕ "Подлежит включению в СМП" (SpecialUse2)
        public string SpecialUse2
        {
            get
            {
                return GetProperty(SpecialUse2Property);
            }
            set
            {
                SetProperty(SpecialUse2Property, value);
            }
        }

        public static readonly PropertyInfo<string> SpecialUse3Property = RegisterProperty<string>(c => c.SpecialUse3);
        //ПОЛЕ "Принцип списания" (SpecialUse3)
        public string SpecialUse3
        {
            get
            {
                return GetProperty(SpecialUse3Property);
            }
            set
            {
                SetProperty(SpecialUse3Property, value);
            }
        }

        public static readonly PropertyInfo<string> SpecialUse4Property = RegisterProperty<string>(c => c.SpecialUse4);
        //ПОЛЕ "Место списания" (SpecialUse4)
        public string SpecialUse4
        {
            get
            {
                return GetProperty(SpecialUse4Property);
            }
            set
            {
                SetProperty(SpecialUse4Property, value);
            }
        }

        /// <summary>
        /// NotUndoable keeps the checksum out of CSLA's undo snapshots, so cancelling an edit
        /// restores the field values but never rolls back the checksum recorded at load or save
        /// time.
        /// </summary>
        [NotUndoable]
        public static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        public uint Crc32
        {
            get
            {
                return GetProperty(Crc32Property);
            }
            // The setter uses LoadProperty instead of SetProperty, so storing a new checksum
            // neither runs rules nor marks the object dirty.
            private set
            {
                LoadProperty(Crc32Property, value);
            }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Private so that instances come only from DataPortal, through Get, or from the reader
        /// constructor below.
        /// </summary>
        private IXLATOOtherCostCategory()
        {
        }


        /// <summary>
        /// Builds a snapshot of a database row; CheckConcurrency uses it to get the current
        /// checksum for comparison.
        /// </summary>
        internal IXLATOOtherCostCategory(SafeDataReader rdr)
        {
            // MarkOld flags the instance as an existing row, not a new one, before its fields are
            // loaded.
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Determines whether the current user can edit a IXLATOOtherCostCategory object.
        /// </summary>
        /// <returns>true if the user can edit the object; otherwise, <c>false</c>.</returns>
        public static bool CanEditObject()
        {
            // Always returns true, so the SecurityException branch in Save is not reached as the
            // code stands.
            return true;
        }

        /// <summary>
        /// Determines whether the current user can retrieve the requested IXLATOOtherCostCategory object.
        /// </summary>
        /// <returns>true if the user can get the object; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            // Always returns true, so Get never throws its SecurityException as the code stands.
            return true;
        }


        public static IXLATOOtherCostCategory Get(int otherCostCategoryID)
        {
            if (CanGetObject().Equals(false)) { throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOOtherCostCategory")); }

            // DataPortal.Fetch with an int routes to DataPortal_Fetch(int); a missing ID yields an
            // object with default values rather than an exception.
            return DataPortal.Fetch<IXLATOOtherCostCategory>(otherCostCategoryID);
        }



        /// <summary>
        /// Saves the object to the database.
        /// </summary>
        /// <returns></returns>
        public IXLATOOtherCostCategory Save()
        {
            if (CanEditObject().Equals(false))
            { throw new SecurityException("User not authorized to edit a IXLATOOtherCostCategory"); }
            // For an object loaded by Get and then edited, base.Save routes to DataPortal_Update
            // and returns the saved instance, which callers should use from then on.
            return base.Save();
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Creates a new object in the database.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // RunLocal makes creation run on the client without a database call; CheckObjectRules
            // evaluates the registered rules so a fresh object starts with an accurate validity
            // state.
            CheckObjectRules();
        }


        /// <summary>
        /// Loads an object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Criteria.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOOtherCostCategoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OtherCostCategoryID", criteria));

                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read; if none comes back, Fetch is skipped and the
                        // object keeps its default property values with no error raised.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                    }
                }
            }
        }

        private void Fetch(SafeDataReader rdr)
        {
            // BypassPropertyChecks lets the public setters, including the private ID setter, load
            // values without authorization checks or dirty marking; SafeDataReader returns an
            // empty string for a database null.
            using (BypassPropertyChecks)
            {
                OtherCostCategoryID = rdr.GetInt32("OtherCostCategoryID");
                OtherCostCategoryDesc = rdr.GetString("OtherCostCategoryDesc");
                SpecialUse1 = rdr.GetString("SpecialUse1"); //ПОЛЕ "Место формирования"
                SpecialUse2 = rdr.GetString("SpecialUse2"); //ПОЛЕ "Подлежит включению в СМП"
                SpecialUse3 = rdr.GetString("SpecialUse3"); //ПОЛЕ "Принцип списания"
                SpecialUse4 = rdr.GetString("SpecialUse4"); //ПОЛЕ "Место списания"
                // The checksum must be taken last, after every field is loaded, so it reflects the
                // whole row; CheckConcurrency compares it against a freshly computed one.
                Crc32 = Function.GetChecksum(FieldManager);
            }
        }



        /// <summary>
        /// Updates in the database all changes made to the object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // TransactionScope wraps the concurrency check, the update and the re-read, so an
            // exception from any of them rolls back the update.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (BypassPropertyChecks)
                {
                    // The check runs before the update command is built, so a stale or deleted row
                    // throws before anything is written.
                    CheckConcurrency(OtherCostCategoryID);
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOOtherCostCategoryUpdate"))
                    {
                        // SetValues adds the four SpecialUse parameters, and the ID parameter is
                        // appended after them; the description is not sent.
                        SetValues(ctx, cmd);
                        cmd.Parameters.Add(ctx.CreateParameter("@p_OtherCostCategoryID", OtherCostCategoryID));
                        // The affected-row count from the update is passed to
                        // Function.CheckRowsAffected with the update error message and this
                        // object.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.IXLATOOtherCostCategoryUpdate, this);
                        // The checksum is read back from the stored row so that a later save of
                        // this same object compares against what is now in the database, not
                        // against the values it was first loaded with.
                        LoadProperty(Crc32Property, Get(OtherCostCategoryID).Crc32);
                    }
                }
            }
        }

        /// <summary>
        /// Shared parameter builder for the update. It sends only SpecialUse1 to SpecialUse4, with
        /// the values read inside BypassPropertyChecks.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse1", SpecialUse1));
                cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse2", SpecialUse2));
                cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse3", SpecialUse3));
                cmd.Parameters.Add(ctx.CreateParameter("@p_SpecialUse4", SpecialUse4));                
            }
        }

        #endregion

        #region Check

        /// <summary>
        /// Проверка Concurrency
        /// </summary>
        /// <param name="otherCostCategoryID">ID категории прочих издержек</param>
        private void CheckConcurrency(int otherCostCategoryID)
        {
            // Stays null when the Get procedure returns no row, which marks the category as
            // deleted from the database.
            IXLATOOtherCostCategory selfInDataBase = null;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOOtherCostCategoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OtherCostCategoryID", otherCostCategoryID));

                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            // The reader constructor marks the snapshot old and loads it through
                            // Fetch, so its Crc32 is computed the same way as this object's.
                            selfInDataBase = new IXLATOOtherCostCategory(dr);
                        }
                    }
                }
            }

            if (object.Equals(selfInDataBase, null))
            {
                // Raised when the row no longer exists, before any checksum comparison.
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "IXLATOOtherCostCategory"), this);
            }

            // Compares the checksum stored when this object was loaded or last saved with the
            // checksum of the current row; for example, if the stored value is A and another
            // user's save has made the row's value B, the save is rejected.
            if (this.ReadProperty(Crc32Property).Equals(selfInDataBase.Crc32).Equals(false))
            {
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "IXLATOOtherCostCategory"), this);
            }
        }

        #endregion

    }
}
