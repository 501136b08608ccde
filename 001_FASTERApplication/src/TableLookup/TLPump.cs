/*
 * Editable pump lookup record that loads, creates, renames, updates and deletes one row through
 * stored procedures, with CSLA's DataPortal routing each call. Get and Delete go through
 * DataPortal to the private fetch and delete methods, while Save dispatches to insert, update or
 * self-delete according to IsNew and IsDeleted. The code and description last read or written are
 * kept in two load-only Original properties, refreshed after each fetch, insert and update. Update
 * uses them to find the row being renamed and to choose which duplicate check to run. Insert and
 * delete first query for clashing or missing rows and throw DataPortalException before writing
 * anything.
 */
namespace FASTER.Application.TableLookup
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Runtime.CompilerServices;
    using System.Security;
    using Csla;
    using Csla.Security;
    using Common;

    /// <summary>
    /// TLPump Transaction DO
    /// </summary>
    [Serializable]
    public class TLPump : BusinessBase<TLPump>
    {
        #region Properties

        /// <summary>
        /// The registered PropertyInfo drives the CanReadProperty and CanWriteProperty checks and
        /// the PropertyHasChanged notification, while the value itself lives in the _pump field
        /// rather than in the managed field store.
        /// </summary>
        private static readonly PropertyInfo<String> PumpProperty = RegisterProperty<String>(c => c.Pump);
        /// <summary>
        /// The DataObjectField flags read as not a key, not an identity, not nullable, length 6;
        /// VendorPump below differs only in being nullable.
        /// </summary>
        [DataObjectField(false, false, false, 6)]
        public String Pump
        {
            [MethodImpl(MethodImplOptions.NoInlining)]

            get
            {
                // Passing true makes a denied read throw instead of returning false, so the return
                // is reached only by permitted callers.
                CanReadProperty(PumpProperty, true);
                return _pump;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]

            set
            {
                CanWriteProperty(PumpProperty, true);

                // Assigning an equal value does nothing, so the object is not marked dirty and no
                // change notification is raised; every setter in this class follows the same
                // pattern.
                if (_pump != value)
                {
                    _pump = value;
                    PropertyHasChanged(PumpProperty);
                }
            }
        }

        private static readonly PropertyInfo<String> VendorPumpProperty = RegisterProperty<String>(c => c.VendorPump);
        [DataObjectField(false, false, true, 6)]
        public String VendorPump
        {
            [MethodImpl(MethodImplOptions.NoInlining)]

            get
            {
                CanReadProperty(VendorPumpProperty, true);
                return _vendorPump;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]

            set
            {
                CanWriteProperty(VendorPumpProperty, true);

                if (_vendorPump != value)
                {
                    _vendorPump = value;
                    PropertyHasChanged(VendorPumpProperty);
                }
            }
        }

        private static readonly PropertyInfo<String> PumpDescProperty = RegisterProperty<String>(c => c.PumpDesc);
        [DataObjectField(false, false, false, 50)]
        public String PumpDesc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]

            get
            {
                CanReadProperty(PumpDescProperty, true);
                return _pumpDesc;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]

            set
            {
                CanWriteProperty(PumpDescProperty, true);

                if (_pumpDesc != value)
                {
                    _pumpDesc = value;
                    PropertyHasChanged(PumpDescProperty);
                }
            }
        }

        /// <summary>
        /// Flag to mark if transaction is obsolete
        /// </summary>
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<Boolean>(c => c.IsObsolete);
        [DataObjectField(false, false, false)]
        public Boolean IsObsolete
        {
            [MethodImpl(MethodImplOptions.NoInlining)]

            get
            {
                CanReadProperty(IsObsoleteProperty, true);
                return _isObsolete;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]

            set
            {
                CanWriteProperty(IsObsoleteProperty, true);

                if (_isObsolete != value)
                {
                    _isObsolete = value;
                    PropertyHasChanged(IsObsoleteProperty);
                }
            }
        }

        private static readonly PropertyInfo<String> OriginalPumpProperty = RegisterProperty(typeof(TLPump), new PropertyInfo<String>("OriginalPump", "Original Pump"));
        public String OriginalPump
        {
            get
            {
                return GetProperty(OriginalPumpProperty);
            }
        }

        /// <summary>
        /// Snapshot of the stored description, which CheckUpdate compares against to tell whether
        /// the description was edited.
        /// </summary>
        private static readonly PropertyInfo<String> OriginalPumpDescProperty = RegisterProperty(typeof(TLPump), new PropertyInfo<String>("OriginalPumpDesc", "Original Pump Desc"));
        public String OriginalPumpDesc
        {
            get
            {
                return GetProperty(OriginalPumpDescProperty);
            }
        }

        #endregion

        #region Constructor & Initialization
        /// <summary>
        /// Backing fields start as empty strings except _vendorPump, which stays null until fetched
        /// or set, matching its nullable column; _isObsolete starts false.
        /// </summary>
        private string _pump = string.Empty;
        private string _vendorPump;
        private string _pumpDesc = string.Empty;
        private bool _isObsolete;

        /// <summary>
        /// Private, so instances come only from the factory methods through DataPortal, which
        /// creates them by reflection.
        /// </summary>
        private TLPump()
        {
            /* require use of factory method */
        }
        #endregion

        #region Overrides & Misc. methods

        /// <summary>
        /// Identity comes from the current code, not OriginalPump, so editing Pump changes the id
        /// before the object is saved.
        /// </summary>
        protected override object GetIdValue()
        {
            return _pump;
        }

        /// <summary>
        /// All four permission checks return true, so the SecurityException guards in the factory
        /// methods and Save do not throw as written.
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

        #endregion

        #region Factory Methods

        public static TLPump NewTLPump()
        {
            if (!(CanAddObject()))
                throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "TLPump"));
            // DataPortal.Create ends in DataPortal_Create below.
            return DataPortal.Create<TLPump>();
        }

        public static TLPump Get(string pump)
        {
            if (!(CanGetObject()))
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLPump"));
            // The code string is the criteria, so DataPortal selects the private
            // DataPortal_Fetch(string) overload.
            return DataPortal.Fetch<TLPump>(pump);
        }

        public static void Delete(string pump)
        {
            if (!(CanDeleteObject()))
                throw new SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLPump"));
            // Deletes by code without loading the object, ending in DataPortal_Delete(string).
            DataPortal.Delete<TLPump>(pump);
        }
        #endregion

        #region Save

        /// <summary>
        /// Checks run in the order delete, add, edit, and the edit check applies to every save,
        /// including inserts and deletes. base.Save then dispatches to DataPortal_Insert,
        /// DataPortal_Update or DataPortal_DeleteSelf and returns the saved instance, which callers
        /// should use in place of this one.
        /// </summary>
        public TLPump Save()
        {
            if (IsDeleted && !(CanDeleteObject()))
                throw new SecurityException(String.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLPump"));
            if (IsNew && !(CanAddObject()))
                throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "TLPump"));
            if (!(CanEditObject()))
                throw new SecurityException(String.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLPump"));
            return base.Save();
        }
        #endregion

        #region Data Access

        /// <summary>
        /// RunLocal keeps creation on the calling side of the data portal; no database is touched,
        /// only CheckObjectRules runs.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        private void DataPortal_Fetch(string pump)
        {
            // Each data access method opens its own multi-tenant connection manager and disposes
            // it when done.
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLPumpGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_Pump", pump));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is used; an empty result throws DataPortalException,
                        // so Get never returns an unloaded object.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLPumpGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Column names must match what the get procedure returns, and VendorPump is read with
        /// GetNullableString so a database null stays null. The Original snapshots are taken here
        /// so that a later update knows which stored row it came from.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            _pump = dr.GetString("Pump");
            _vendorPump = dr.GetNullableString("VendorPump");
            _pumpDesc = dr.GetString("PumpDesc");
            _isObsolete = dr.GetBoolean("IsObsolete");
            LoadProperty(OriginalPumpProperty, _pump);
            LoadProperty(OriginalPumpDescProperty, _pumpDesc);
            MarkDirty(true);
        }

        /// <summary>
        /// Runs inside a TransactionScope opened by the data portal, so a failure after the insert
        /// rolls it back.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Throws EntityExist if any row already has this code or this description, before
                // anything is written; e.g. inserting "P2" with a description already used by "P1"
                // fails.
                CheckExists(false, _pump, _pumpDesc);

                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLPumpInsert"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_Pump", _pump));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_VendorPump", _vendorPump));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_PumpDesc", _pumpDesc));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_IsObsolete", _isObsolete));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLPumpNew, this);
                    // Snapshots are refreshed only after the write passes CheckRowsAffected, so a
                    // later update targets the newly inserted code.
                    LoadProperty(OriginalPumpProperty, _pump);
                    LoadProperty(OriginalPumpDescProperty, _pumpDesc);
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Which duplicate or existence check runs depends on what changed since the last
                // load; see CheckUpdate.
                CheckUpdate(_pump, _pumpDesc);

                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLPumpUpdate"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_Pump", _pump));
                    // OriginalPump identifies the stored row, while @p_Pump carries the possibly
                    // new code.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_OriginalPump", ReadProperty(OriginalPumpProperty)));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_VendorPump", _vendorPump));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_PumpDesc", _pumpDesc));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_IsObsolete", _isObsolete));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLPumpUpdate, this);
                    // Refreshing the snapshots makes the saved code and description the baseline
                    // for the next save; without it a second rename would send the code from
                    // before the first one.
                    LoadProperty(OriginalPumpProperty, _pump);
                    LoadProperty(OriginalPumpDescProperty, _pumpDesc);
                }
            }
        }

        /// <summary>
        /// Deletes by OriginalPump, the stored code, so an edited but unsaved code still targets
        /// the stored row.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(OriginalPumpProperty));
        }

        /// <summary>
        /// Shared by Delete(pump) and DataPortal_DeleteSelf: it first requires the row to exist,
        /// then deletes it by code.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(string pump)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // With exists set to true, this throws EntityNotExist only when neither lookup
                // finds a row; the second lookup is made with String.Empty as the description.
                CheckExists(true, pump, String.Empty);

                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLPumpDelete"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_Pump", pump));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLPumpDelete, this);
                }
            }
        }

        /// <summary>
        /// Looks up the code first with the description parameter null, and only if that finds
        /// nothing looks up the description with the code null; a non-null scalar counts as a
        /// match. The result is then compared with the expected state: exists=false throws
        /// EntityExist on any match, and exists=true throws EntityNotExist when nothing matches.
        /// </summary>
        private void CheckExists(bool exists, string code, string desc)
        {
            bool recordExists = false;
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLPumpGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_Pump", code));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_PumpDesc", null));
                    recordExists = !Equals(cmd.ExecuteScalar(), null);
                    if (!recordExists)
                    {
                        // Reuses the same command, swapping which parameter is null so the second
                        // query matches on description alone.
                        cmd.Parameters["@p_Pump"].Value = null;
                        cmd.Parameters["@p_PumpDesc"].Value = desc;
                        recordExists = !Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }

            if (recordExists != exists)
            {
                throw new DataPortalException(recordExists ? StringResources.EntityExist : String.Format(StringResources.EntityNotExist, "Pump"), this);
            }
        }

        /// <summary>
        /// Picks one lookup from what changed against the Original snapshots. If code and
        /// description are both unchanged, it searches by code alone and throws EntityNotExist when
        /// the stored row is gone. If only the code changed it searches by code, if only the
        /// description changed it searches by description, and if both changed it searches by both;
        /// in these cases any returned row throws EntityExist. Example: originals "P1"/"North"
        /// edited to "P2"/"North" searches for "P2" and fails if that code is taken.
        /// </summary>
        private void CheckUpdate(string code, string desc)
        {
            var originalPump = ReadProperty(OriginalPumpProperty);
            var originalDesc = ReadProperty(OriginalPumpDescProperty);
            // Both flags are named for the throw condition below: recordExists is true when the
            // lookup found nothing, and originalExists is true when the unchanged row was not
            // found.
            bool recordExists = true;
            bool originalExists = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLPumpGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_Pump", code));
                    cmd.Parameters.Add(mgr.CreateParameter("@p_PumpDesc", desc));
                    // This branch compares _pump rather than code; DataPortal_Update passes _pump
                    // as code, so both hold the same value there.
                    if (_pump.Equals(originalPump) && desc.Equals(originalDesc))
                    {
                        cmd.Parameters["@p_PumpDesc"].Value = null;
                        originalExists = Equals(cmd.ExecuteScalar(), null);
                    }
                    else
                    {
                        if (!code.Equals(originalPump) && desc.Equals(originalDesc))
                            cmd.Parameters["@p_PumpDesc"].Value = null;
                        else if (code.Equals(originalPump) && !desc.Equals(originalDesc))
                            cmd.Parameters["@p_Pump"].Value = null;
                        recordExists = Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }

            if (originalExists || !recordExists)
            {
                throw new DataPortalException(originalExists ? String.Format(StringResources.EntityNotExist, "Pump") : StringResources.EntityExist, this);
            }
        }
        #endregion
    }
}
