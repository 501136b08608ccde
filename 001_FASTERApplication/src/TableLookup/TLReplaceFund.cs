/*
 * Represents one editable replace-fund lookup row, which callers identify by its code and the
 * database by a numeric ID. Factory methods call the CSLA data portal, which routes to
 * DataPortal_Create, DataPortal_Fetch, DataPortal_Insert, DataPortal_Update or
 * DataPortal_DeleteSelf. Fetch and each successful insert or update record the saved code and
 * description as "original" values and store a checksum of the field values. Before an update or
 * delete, CheckConcurrency compares that checksum with one taken from a fresh read. Before
 * writing, CheckInsert and CheckUpdate query for rows with a clashing code or description, and all
 * writes run under a transaction scope.
 */
using System;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla;
using Csla.Data;

namespace FASTER.Application.TableLookup
{
    #region Business Object
    /// <summary>
    /// Implements the business object TLReplaceFund.
    /// </summary>
    [Serializable()]
    public class TLReplaceFund : BusinessBase<TLReplaceFund>
    {
        #region Properties
        /// <summary>
        /// Numeric key assigned by the database; it has no setter and is loaded only from a read
        /// row or from the insert's output parameter.
        /// </summary>
        private static readonly PropertyInfo<int> ReplaceFundIDProperty = RegisterProperty<int>(typeof(TLReplaceFund), new PropertyInfo<int>("ReplaceFundID", "Replace Fund ID"));
        public int ReplaceFundID
        {
            get { return GetProperty(ReplaceFundIDProperty); }
        }

        /// <summary>
        /// The code that serves as this object's identity (see GetIdValue); it is required and
        /// holds at most 10 characters.
        /// </summary>
        private static readonly PropertyInfo<string> ReplaceFundProperty = RegisterProperty<string>(typeof(TLReplaceFund), new PropertyInfo<string>("ReplaceFund", "Replace Fund"));
        public string ReplaceFund
        {
            get { return GetProperty(ReplaceFundProperty); }
            set { SetProperty(ReplaceFundProperty, value); }
        }

        /// <summary>
        /// Required and at most 60 characters; on insert and update it is checked for clashes
        /// alongside the code.
        /// </summary>
        private static readonly PropertyInfo<string> ReplaceFundDescProperty = RegisterProperty<string>(typeof(TLReplaceFund), new PropertyInfo<string>("ReplaceFundDesc", "Replace Fund Description"));
        public string ReplaceFundDesc
        {
            get { return GetProperty(ReplaceFundDescProperty); }
            set { SetProperty(ReplaceFundDescProperty, value); }
        }

        /// <summary>
        /// The four SpecialUse fields are loaded as nullable strings and written through the
        /// SpecialUse parameters; they have no rules and take no part in the clash checks.
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse1Property = RegisterProperty<string>(a => a.SpecialUse1);
        /// <summary>
        /// Gets/Sets the SpecialUse1 field.
        /// </summary>
        public string SpecialUse1
        {
            get { return GetProperty(SpecialUse1Property); }
            set { SetProperty(SpecialUse1Property, value); }
        }

        public static readonly PropertyInfo<string> SpecialUse2Property = RegisterProperty<string>(a => a.SpecialUse2);
        /// <summary>
        /// Gets/Sets the SpecialUse2 field.
        /// </summary>
        public string SpecialUse2
        {
            get { return GetProperty(SpecialUse2Property); }
            set { SetProperty(SpecialUse2Property, value); }
        }

        public static readonly PropertyInfo<string> SpecialUse3Property = RegisterProperty<string>(a => a.SpecialUse3);
        /// <summary>
        /// Gets/Sets the SpecialUse3 field.
        /// </summary>
        public string SpecialUse3
        {
            get { return GetProperty(SpecialUse3Property); }
            set { SetProperty(SpecialUse3Property, value); }
        }

        public static readonly PropertyInfo<string> SpecialUse4Property = RegisterProperty<string>(a => a.SpecialUse4);
        /// <summary>
        /// Gets/Sets the SpecialUse4 field.
        /// </summary>
        public string SpecialUse4
        {
            get { return GetProperty(SpecialUse4Property); }
            set { SetProperty(SpecialUse4Property, value); }
        }

        /// <summary>
        /// Sent to the database on insert and update, but not covered by any rule or clash check.
        /// </summary>
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLReplaceFund), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// The code as last read from or written to the database; CheckUpdate compares it with the
        /// current code to decide which clash query to run.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalReplaceFundProperty = RegisterProperty<string>(typeof(TLReplaceFund), new PropertyInfo<string>("OriginalReplaceFund", "Original ReplaceFund"));
        public string OriginalReplaceFund
        {
            get { return GetProperty(OriginalReplaceFundProperty); }
        }

        /// <summary>
        /// The description as last read or written, compared with the current description in
        /// CheckUpdate.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalReplaceFundDescProperty = RegisterProperty<string>(typeof(TLReplaceFund), new PropertyInfo<string>("OriginalReplaceFundDesc", "Original Replace Fund Description"));
        public string OriginalReplaceFundDesc
        {
            get { return GetProperty(OriginalReplaceFundDescProperty); }
        }

        /// <summary>
        /// Checksum of the field values, taken after each fetch, insert and update;
        /// CheckConcurrency compares it with the checksum of a freshly read row to detect a stored
        /// row that no longer matches.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLReplaceFund), new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        #endregion
        #region Business Methods
        /// <summary>
        /// CSLA uses the code, not the numeric ID, as this object's identity value.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(ReplaceFundProperty);
        }

        /// <summary>
        /// Broken rules make the object invalid, and CSLA's Save refuses an invalid object; for
        /// example, an 11-character code breaks MaxLength and an empty description breaks Required.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(ReplaceFundProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(ReplaceFundDescProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(ReplaceFundProperty, 10));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(ReplaceFundDescProperty, 60));
        }

        /// <summary>
        /// Private, so instances come only from the factory methods or the data portal.
        /// </summary>
        private TLReplaceFund()
        { /* require use of factory method */ }

        /// <summary>
        /// Builds an instance from a row the caller has already positioned; MarkOld flags it as
        /// existing in the database, and CheckConcurrency uses it to compute the stored row's
        /// checksum.
        /// </summary>
        private TLReplaceFund(NullableDataReader dr)
        {
            MarkOld();
            Fetch(dr);
        }
        #endregion
        #region Access to Stored Procedures

        #region Factory Methods
        /// <summary>
        /// The four permission checks always return true, so the SecurityException branches in the
        /// factories and in Save are not taken as written.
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
        /// Create a new object that does not exist in the database.
        /// </summary>
        /// <returns>Returns a new instance of the object.</returns>
        public static TLReplaceFund NewTLReplaceFund()
        {
            // Create runs DataPortal_Create, which only evaluates the rules, so the new object
            // starts invalid until a code and a description are set.
            if (!CanAddObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLReplaceFund"));
            return DataPortal.Create<TLReplaceFund>();
        }
        
        /// <summary>
        /// Get an instance of the object for viewing.
        /// </summary>
        /// <param name="replaceFund">Replace Fund</param>
        /// <returns>Returns an instance of the object.</returns>
        public static TLReplaceFund Get(string replaceFund)
        {
            // Fetches by code; DataPortal_Fetch throws a DataPortalException when no row comes
            // back.
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLReplaceFund")); return DataPortal.Fetch<TLReplaceFund>(replaceFund);
        }
        
        /// <summary>
        /// Marked obsolete with error set to true, so any call to it fails to compile; a deleted
        /// object that is saved reaches DataPortal_DeleteSelf instead.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(string replaceFund)
        {
            if (!CanDeleteObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLReplaceFund"));
            DataPortal.Delete<TLReplaceFund>(new SingleCriteria<TLReplaceFund, string>(replaceFund));
        }

        /// <summary>
        /// The checks run in the order delete, add, edit, and the edit check applies to every save.
        /// For example, a new object needs both CanAddObject and CanEditObject to return true
        /// before base.Save routes it to DataPortal_Insert.
        /// </summary>
        public TLReplaceFund Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLReplaceFund"));

            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLReplaceFund"));

            if (!CanEditObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLReplaceFund"));

            return base.Save();
        }
        #endregion

        #region Data Access

        /// <summary>
        /// RunLocal makes CSLA run this on the calling side, without a trip to a remote data
        /// portal.
        /// </summary>
        [Csla.RunLocalAttribute]
        protected override void DataPortal_Create()
        {
            // Evaluates all rules, so the Required rules broken by the empty code and description
            // are recorded from the start.
            CheckObjectRules();
        }

        #region added 
        /// <summary>
        /// Reads one row by code; an empty result raises a DataPortalException rather than
        /// producing an empty object.
        /// </summary>
        private void DataPortal_Fetch(string criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(global::System.Data.CommandType.StoredProcedure, "faster.TLReplaceFundGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceFund", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLReplaceFundGet, this);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Order matters here: the original values copy what was just loaded, and the checksum is
        /// taken last so that it covers every loaded field, including the SpecialUse values.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(ReplaceFundIDProperty, dr.GetInt32("ReplaceFundID"));
            LoadProperty(ReplaceFundProperty, dr.GetString("ReplaceFund"));
            LoadProperty(ReplaceFundDescProperty, dr.GetString("ReplaceFundDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(OriginalReplaceFundProperty, ReadProperty(ReplaceFundProperty));
            LoadProperty(OriginalReplaceFundDescProperty, ReadProperty(ReplaceFundDescProperty));
            // BypassPropertyChecks lets the public setters assign values without CSLA's
            // authorization and rule checks while loading.
            using (BypassPropertyChecks)
            {
                SpecialUse1 = dr.GetNullableString("SpecialUse1");
                SpecialUse2 = dr.GetNullableString("SpecialUse2");
                SpecialUse3 = dr.GetNullableString("SpecialUse3");
                SpecialUse4 = dr.GetNullableString("SpecialUse4");
            }
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }
        #endregion

        #region Insert

        /// <summary>
        /// TransactionScope puts the clash check and the insert in one System.Transactions
        /// transaction.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Throws before anything is inserted if another row already has this code or this
                // description.
                CheckInsert(ReadProperty(ReplaceFundProperty), ReadProperty(ReplaceFundDescProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(global::System.Data.CommandType.StoredProcedure, "faster.TLReplaceFundInsert"))
                {
                    SetParameters(ctx, cmd);
                    // The database returns the new numeric key through this output parameter,
                    // which is read back once the command has run.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_ReplaceFundID", global::System.Data.DbType.Int32));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLReplaceFundNew, this);

                    LoadProperty(ReplaceFundIDProperty, (int)cmd.Parameters["@p_ReplaceFundID"].Value);
                    // After the insert, the original values and checksum are reset to the saved
                    // state, so a later update's concurrency and clash checks compare against what
                    // was written.
                    LoadProperty(OriginalReplaceFundProperty, ReadProperty(ReplaceFundProperty));
                    LoadProperty(OriginalReplaceFundDescProperty, ReadProperty(ReplaceFundDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Shared by insert and update. Each caller adds the ID parameter itself because insert
        /// needs it as an output and update as an input.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceFund", ReadProperty(ReplaceFundProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceFundDesc", ReadProperty(ReplaceFundDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
            // BypassPropertyChecks lets the getters be read without CSLA authorization checks.
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceFundSpecialUse1", SpecialUse1));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceFundSpecialUse2", SpecialUse2));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceFundSpecialUse3", SpecialUse3));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceFundSpecialUse4", SpecialUse4));
            }
        }
        #endregion

        #region Update

        /// <summary>
        /// The concurrency check, the clash check and the update share one transaction scope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            FASTER.Application.Common.Logger.Info("ReplaceFund DataPortal_Update");
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs first, so a stored row that no longer matches this object's checksum stops
                // the update before any other work.
                CheckConcurrency(ReadProperty(ReplaceFundIDProperty));
                // Runs a clash query only for the code or description that has changed.
                CheckUpdate(ReadProperty(ReplaceFundProperty), ReadProperty(ReplaceFundDescProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(global::System.Data.CommandType.StoredProcedure, "faster.TLReplaceFundUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceFundID", ReadProperty(ReplaceFundIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLReplaceFundUpdate, this);

                    // Refreshing the originals and the checksum lets this same instance be saved
                    // again without failing its own concurrency check.
                    LoadProperty(OriginalReplaceFundProperty, ReadProperty(ReplaceFundProperty));
                    LoadProperty(OriginalReplaceFundDescProperty, ReadProperty(ReplaceFundDescProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        #endregion

        #region DeleteSelf
        /// <summary>
        /// Reached when a deleted object is saved; it passes the numeric ID to the delete routine.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            FASTER.Application.Common.Logger.Info("ReplaceFund DataPortal_Delete");
            DataPortal_Delete(ReadProperty(ReplaceFundIDProperty));
        }
        #endregion

        #region Delete
        /// <summary>
        /// Stops when the stored row no longer matches the checksum or when the foreign-key count
        /// for this ID is above zero; only then does it run the delete procedure.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);

                if (Security.ForeignKeyInfoList.GetForeignKeyCount("ReplaceFundID", ReadProperty(ReplaceFundIDProperty)) > 0)
                {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                }

                using (CommandWrapper cmd = ctx.CreateCommand(global::System.Data.CommandType.StoredProcedure, "faster.TLReplaceFundDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceFundID", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TLReplaceFundDelete, this);
                }
            }
        }
        #endregion

        #region Others
        /// <summary>
        /// Runs the lookup procedure by code first and, only if that finds nothing, runs it again
        /// with the description added. A non-null scalar result from either query counts as an
        /// existing entry and raises a DataPortalException.
        /// </summary>
        private void CheckInsert(string replaceFund, string replaceFundDesc)
        {
            bool exists = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(global::System.Data.CommandType.StoredProcedure, "faster.TLReplaceFundGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceFund", replaceFund));
                    exists = !Equals(cmd.ExecuteScalar(), null);
                    if (!exists)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceFundDesc", replaceFundDesc));
                        // The second query therefore carries a null code value together with the
                        // given description.
                        cmd.Parameters["@p_ReplaceFund"].Value = null;
                        exists = !Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }
            if (exists)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Reads the stored row by numeric ID and builds a full instance from it, so its checksum
        /// is computed the same way as this object's, then compares the two. A missing row and an
        /// unequal checksum raise different DataPortalExceptions.
        /// </summary>
        private void CheckConcurrency(int replaceFundID)
        {
            TLReplaceFund obj = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(global::System.Data.CommandType.StoredProcedure, "faster.TLReplaceFundGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceFundID", replaceFundID));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read()) obj = new TLReplaceFund(dr);
                    }
                }
            }
            if (Equals(obj, null)) throw new DataPortalException(String.Format(StringResources.EntityNotExist, "TLReplaceFund"), this);
            // An unequal checksum means the stored row no longer matches what this object last
            // read or wrote.
            if (ReadProperty(Crc32Property).Equals(obj.Crc32).Equals(false)) throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "TLReplaceFund"), this);
        }

        /// <summary>
        /// GetChangeState gets the original and current code, then the original and current
        /// description. NoChange skips the database entirely, ParamOneOnly queries the code alone
        /// and ParamTwoOnly the description alone. Any other state checks the code and then the
        /// description, as CheckInsert does.
        /// </summary>
        private void CheckUpdate(string replaceFund, string replaceFundDesc)
        {
            bool exists = false;

            ChangeState state = Function.GetChangeState(
                ReadProperty(OriginalReplaceFundProperty), replaceFund,
                ReadProperty(OriginalReplaceFundDescProperty), replaceFundDesc);

            if (state.Equals(ChangeState.NoChange)) return;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(global::System.Data.CommandType.StoredProcedure, "faster.TLReplaceFundGet"))
                {
                    if (state.Equals(ChangeState.ParamOneOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceFund", replaceFund));
                        exists = !Equals(cmd.ExecuteScalar(), null);
                    }
                    else if (state.Equals(ChangeState.ParamTwoOnly))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceFundDesc", replaceFundDesc));
                        exists = !Equals(cmd.ExecuteScalar(), null);
                    }
                    else
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceFund", replaceFund));
                        exists = !Equals(cmd.ExecuteScalar(), null);
                        if (!exists)
                        {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_ReplaceFundDesc", replaceFundDesc));
                            cmd.Parameters["@p_ReplaceFund"].Value = null;
                            exists = !Equals(cmd.ExecuteScalar(), null);
                        }
                    }
                }
            }
            // A clash found by whichever query ran raises the same EntityExist error as
            // CheckInsert.
            if (exists)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }
        #endregion


        #endregion
    }
    #endregion
}
