using System;
using System.Security;
using System.Data;
using System.Data.SqlClient;

using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Business Object - TLSite
    /// </summary>
    [Serializable]
    public class TLSite : BusinessBase<TLSite>
    {
        #region Business Methods

        /// <summary>
        /// Site ID
        /// </summary>
        private static readonly PropertyInfo<int> SiteIDProperty = RegisterProperty<int>(typeof(TLSite), new PropertyInfo<int>("SiteID", "Site ID"));
        /// <summary>
        /// Site
        /// </summary>
        private static readonly PropertyInfo<string> SiteProperty = RegisterProperty<string>(typeof(TLSite), new PropertyInfo<string>("Site", "Site"));
        /// <summary>
        /// Site Description
        /// </summary>
        private static readonly PropertyInfo<string> SiteDescProperty = RegisterProperty<string>(typeof(TLSite), new PropertyInfo<string>("SiteDesc", "Site Description"));

        /// <summary>
        /// Special Use 1
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse1Property = RegisterProperty<string>(typeof(TLSite), new PropertyInfo<string>("SpecialUse1", "Special Use 1"));
        /// <summary>
        /// Special Use 2
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse2Property = RegisterProperty<string>(typeof(TLSite), new PropertyInfo<string>("SpecialUse2", "Special Use 2"));
        /// <summary>
        /// Special Use 3
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse3Property = RegisterProperty<string>(typeof(TLSite), new PropertyInfo<string>("SpecialUse3", "Special Use 3"));
        /// <summary>
        /// Special Use 4
        /// </summary>
        public static readonly PropertyInfo<string> SpecialUse4Property = RegisterProperty<string>(typeof(TLSite), new PropertyInfo<string>("SpecialUse4", "Special Use 4"));

        /// <summary>
        /// Is Obsolete
        /// </summary>
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLSite), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

        /// <summary>
        /// Original Site for concurrency
        /// </summary>
        private static readonly PropertyInfo<string> OriginalSiteProperty = RegisterProperty<string>(typeof(TLSite), new PropertyInfo<string>("OriginalSite", "Original Site"));
        /// <summary>
        /// OriginalSiteDesc for concurrency
        /// </summary>
        private static readonly PropertyInfo<string> OriginalSiteDescProperty = RegisterProperty<string>(typeof(TLSite), new PropertyInfo<string>("OriginalSiteDesc", "Original Site Description"));
        /// <summary>
        /// CRC Value
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TLSite), new PropertyInfo<uint>("Crc32", "Checksum"));

        /// <summary>
        /// Site ID
        /// </summary>
        public int SiteID
        {
            get { return GetProperty(SiteIDProperty); }
        }

        /// <summary>
        /// Site
        /// </summary>
        public string Site
        {
            get { return GetProperty(SiteProperty); }
            set { SetProperty(SiteProperty, value); }
        }

        /// <summary>
        /// Site Description
        /// </summary>
        public string SiteDesc
        {
            get { return GetProperty(SiteDescProperty); }
            set { SetProperty(SiteDescProperty, value); }
        }

        /// <summary>
        /// Special Use 1
        /// </summary>
        public string SpecialUse1
        {
            get { return GetProperty(SpecialUse1Property); }
            set { SetProperty(SpecialUse1Property, value); }
        }

        /// <summary>
        /// Special Use 2
        /// </summary>
        public string SpecialUse2
        {
            get { return GetProperty(SpecialUse2Property); }
            set { SetProperty(SpecialUse2Property, value); }
        }

        /// <summary>
        /// Special Use 3
        /// </summary>
        public string SpecialUse3
        {
            get { return GetProperty(SpecialUse3Property); }
            set { SetProperty(SpecialUse3Property, value); }
        }

        /// <summary>
        /// Special Use 4
        /// </summary>
        public string SpecialUse4
        {
            get { return GetProperty(SpecialUse4Property); }
            set { SetProperty(SpecialUse4Property, value); }
        }

        /// <summary>
        /// Is Obsolete
        /// </summary>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        /// <summary>
        /// Original Site for concurrency
        /// </summary>
        public string OriginalSite
        {
            get { return GetProperty(OriginalSiteProperty); }
        }

        /// <summary>
        /// Original Site Description for concurrency
        /// </summary>
        public string OriginalSiteDesc
        {
            get { return GetProperty(OriginalSiteDescProperty); }
        }

        /// <summary>
        /// CRC Value
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// The Site code, not SiteID, is the identity for equality, so two instances with the same
        /// code compare as the same object even before an insert assigns an ID.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty<string>(SiteProperty);
        }
 
        /// <summary>
        /// Add the Business Validation rules
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Site and SiteDesc may not be empty, and they must fit 10 and 60 characters. Save
            // rejects an invalid object, so these limits apply before any database call.
            BusinessRules.AddRule(new Required(SiteProperty));
            BusinessRules.AddRule(new Required(SiteDescProperty));
            BusinessRules.AddRule(new MaxLength(SiteProperty, 10));
            BusinessRules.AddRule(new MaxLength(SiteDescProperty, 60));
        }

        #endregion

        #region Record Factory

        /// <summary>
        /// constructor
        /// </summary>
        private TLSite() 
        {
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="dr">data reader</param>
        private TLSite(NullableDataReader dr)
        {
            // Marks the object as existing, so a later Save runs an update rather than an insert.
            // CheckConcurrency builds its comparison copy through this constructor.
            MarkOld();
            Fetch(dr);
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Determines whether this instance can add object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can add object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can get object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can delete object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can delete object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance can edit object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can edit object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="TLSite"/> object, which is saved to the database once
        /// it is considered valid.
        /// </summary>
        /// <returns>A reference to the created <see cref="TLSite"/>.</returns>
        public static TLSite NewTLSite()
        {
            // The Can* checks always return true here, so these guards only take effect if those
            // methods change.
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLSite"));

            return DataPortal.Create<TLSite>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLSite"/> object from the database with the site as the search criterion.
        /// </summary>
        /// <param name="site">The Site.</param>
        /// <returns>A reference to the fetched <see cref="TLSite"/>.</returns>
        public static TLSite Get(string site)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLSite"));

            // Fetch throws a DataPortalException when no row matches the code. A missing site
            // therefore never comes back as null.
            return DataPortal.Fetch<TLSite>(site);
        }

        /// <summary>
        /// Factory method. Deletes a <see cref="TLSite"/> object, based on site.
        /// </summary>
        /// <param name="site">The Site of the <see cref="TLSite"/> to delete.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(string site)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLSite"));

            DataPortal.Delete<TLSite>(new SingleCriteria<TLSite, string>(site));
        }

        /// <summary>
        /// Factory method. Saves a <see cref="TLSite"/> object to the database.
        /// </summary>
        public TLSite Save()
        {
            // The order matters. A deleted object is checked against delete rights before the
            // new/edit checks, because a deleted object can also be new.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLSite"));
            else if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLSite"));
            else if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLSite"));

            return base.Save();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Load default values for the <see cref="TLSite"/> object properties.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Runs locally with no database call. Checking rules at once marks a blank new object
            // invalid, since Site and SiteDesc are required.
            CheckObjectRules();
        }

        /// <summary>
        /// Load a <see cref="TLSite"/> object, based on the given site.
        /// </summary>
        /// <param name="criteria">The site of the designated <see cref="TLSite"/>.</param>
        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLSiteGet"))
                {
                    // This looks the site up by its code only. Any other parameters left unset do
                    // not narrow the search.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Site", criteria));
                    // dr.Dispose will be called in Close
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLSiteGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="TLSite"/> object from the given <see cref="NullableDataReader"/>.
        /// </summary>
        /// <param name="dr">The <see cref="NullableDataReader"/> to use when loading the object.</param>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(SiteIDProperty, dr.GetInt32("SiteID"));
            LoadProperty(SiteProperty, dr.GetString("Site"));
            LoadProperty(SiteDescProperty, dr.GetString("SiteDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));

            // These snapshots of the loaded code and description let CheckUpdate tell which of the
            // two the user changed. For example, if only SiteDesc changed, only the description is
            // checked for duplicates.
            LoadProperty(OriginalSiteProperty, ReadProperty(SiteProperty));
            LoadProperty(OriginalSiteDescProperty, ReadProperty(SiteDescProperty));

            // Assigning through the public setters would normally run the rules and mark the
            // object dirty. Bypassing the checks keeps a freshly loaded object clean.
            using (BypassPropertyChecks)
            {
                SpecialUse1= dr.GetNullableString("SpecialUse1");
                SpecialUse2 = dr.GetNullableString("SpecialUse2");
                SpecialUse3 = dr.GetNullableString("SpecialUse3");
                SpecialUse4 = dr.GetNullableString("SpecialUse4");
            }
            // The checksum is taken after every field, the SpecialUse ones included, is loaded,
            // so it covers the same fields as the one taken after insert or update.
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        /// <summary>
        /// Insert a <see cref="TLSite"/> object in database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // The duplicate check runs inside the same transaction scope as the insert. If
                    // a duplicate is found, the exception aborts the insert before the command is
                    // built.
                    CheckInsert(ReadProperty(SiteProperty), ReadProperty(SiteDescProperty));
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLSiteInsert"))
                    {
                        SetParameters(ctx, cmd);
                        // The database assigns the new SiteID and returns it through this output
                        // parameter.
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_SiteID", DbType.Int32));
                        // Throws if the insert affected no rows, so SiteID is read only after a
                        // confirmed insert.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLSiteNew, this);

                        // The checksum is recomputed after the insert, so a following update's
                        // concurrency check starts from the saved state.
                        LoadProperty(SiteIDProperty, (int)cmd.Parameters["@p_SiteID"].Value);
                        LoadProperty(OriginalSiteProperty, ReadProperty(SiteProperty));
                        LoadProperty(OriginalSiteDescProperty, ReadProperty(SiteDescProperty));

                        // insert done, set Crc32
                        LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));

                    }
                }
        }

        /// <summary>
        /// Sets the SQL Command parameters
        /// </summary>
        /// <param name="ctx">connection manager</param>
        /// <param name="cmd">SQL Command</param>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_Site", ReadProperty(SiteProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SiteDesc", ReadProperty(SiteDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));

            // The SpecialUse values may be null when they were loaded from nullable columns. They
            // are passed through as they are.
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_SiteSpecialUse1", SpecialUse1));
                cmd.Parameters.Add(ctx.CreateParameter("@p_SiteSpecialUse2", SpecialUse2));
                cmd.Parameters.Add(ctx.CreateParameter("@p_SiteSpecialUse3", SpecialUse3));
                cmd.Parameters.Add(ctx.CreateParameter("@p_SiteSpecialUse4", SpecialUse4));
            }
        }

        /// <summary>
        /// Update a <see cref="TLSite"/> object in database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("Site DataPortal_Update");

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // The concurrency check comes first. A record deleted or edited by someone
                    // else is reported as such, rather than as a duplicate or as a failed row
                    // count.
                    CheckConcurrency(ReadProperty(SiteIDProperty));
                    // The duplicate check runs only for fields that changed. It is skipped
                    // entirely when neither code nor description changed.
                    CheckUpdate(ReadProperty(SiteProperty), ReadProperty(SiteDescProperty));

                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLSiteUpdate"))
                    {
                        SetParameters(ctx, cmd);
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SiteID", ReadProperty(SiteIDProperty)));
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLSiteUpdate, this);

                        // update done, set Crc32
                        LoadProperty(OriginalSiteProperty, ReadProperty(SiteProperty));
                        LoadProperty(OriginalSiteDescProperty, ReadProperty(SiteDescProperty));
                        LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                    }
                }
        }

        /// <summary>
        /// Delete a <see cref="TLSite"/> object in database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("Site DataPortal_Delete");
            // Deletion always goes by SiteID. The code read inside DataPortal_Delete is only used
            // for the reference count.
            DataPortal_Delete(ReadProperty(SiteIDProperty));
        }

        /// <summary>
        /// Delete a <see cref="TLSite"/> object in database, base on the give ID criteria.
        /// </summary>
        /// <param name="criteria">The ID criteria of <see cref="TLSite"/>.</param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // The concurrency check runs before the reference check, so a stale copy is
                    // refused even when nothing refers to the site.
                    CheckConcurrency(criteria);
                    // Any record elsewhere that still refers to this site code blocks the delete.
                    if (ForeignKeyInfoList.GetForeignKeyCount("Site", ReadProperty(OriginalSiteProperty)) > 0)
                        throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);

                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLSiteDelete"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SiteID", criteria));
                        // Throws if no row was removed, so a delete never succeeds silently.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLSiteDelete, this);
                    }
                }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Performs any pre-insert validation.
        /// </summary>
        /// <param name="site">Site.</param>
        /// <param name="siteDesc">Site Description.</param>
        /// <exception cref="DataPortalException">
        /// Thrown if Site or SiteDesc exist already.
        /// </exception>
        private void CheckInsert(string site, string siteDesc)
        {
            // Becomes true as soon as either the code or the description is found in use by
            // another record.
            Boolean result = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLSiteGet"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_Site", site));
                        // A non-null scalar means at least one row matched the code.
                        result = (!Object.Equals(cmd.ExecuteScalar(), null));
                        if (!result)
                        {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_SiteDesc", siteDesc));
                            // The same command is reused. Clearing the code leaves only the
                            // description as the search, so the second query finds any row with
                            // that description.
                            cmd.Parameters["@p_Site"].Value = null;
                            result = (!Object.Equals(cmd.ExecuteScalar(), null));
                        }
                    }
                }
            // The error is raised outside the using blocks, after the connection has been
            // released.
            if (result)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Performs any pre-update validation.  Also checks for concurrency problems.
        /// </summary> 
        /// <param name="siteID">SiteID ID</param>
        /// <exception cref="DataPortalException">
        /// Thrown if there is any data integrity problems.
        /// </exception>
        private void CheckConcurrency(int siteID)
        {
            TLSite local = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLSiteGet"))
                    {
                        // This looks the site up by ID, so a site whose code was changed elsewhere
                        // is still found.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SiteID", siteID));
                        // dr.Dispose will be called in Close for here
                        using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            if (dr.Read())
                            {
                                // The copy is built through the same Fetch as this instance, so
                                // both checksums are taken over the same fields at the same step.
                                local = new TLSite(dr);
                            }
                        }
                    }
                }
            // The TLSite was deleted by another user
            if (Object.Equals(local, null))
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "TLSite"), this);

            // Check for simultaneous updates
            if (!ReadProperty(Crc32Property).Equals(local.Crc32))
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "TLSite"), this);
        }

        /// <summary>
        /// Performs any pre-update validation.
        /// </summary> 
        /// <param name="site">Site.</param>
        /// <param name="siteDesc">Site Description.</param>
        /// <exception cref="DataPortalException">
        /// Thrown if Site or SiteDesc exist already.
        /// </exception>
        private void CheckUpdate(string site, string siteDesc)
        {
            Boolean result = false;
            // Compares the loaded snapshots with the values about to be saved. ParamOneOnly means
            // only the code changed, and ParamTwoOnly means only the description changed.
            ChangeState change = Function.GetChangeState(ReadProperty(OriginalSiteProperty), site, ReadProperty(OriginalSiteDescProperty), siteDesc);
            if (change.Equals(ChangeState.NoChange))
                return;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLSiteGet"))
                    {
                        // An unchanged field is not checked. Checking it would find this record's
                        // own row and report a false duplicate.
                        if (change.Equals(ChangeState.ParamOneOnly))
                        {
                            // Site change only
                            cmd.Parameters.Add(ctx.CreateParameter("@p_Site", site));
                            result = (!Object.Equals(cmd.ExecuteScalar(), null));
                        }
                        else if (change.Equals(ChangeState.ParamTwoOnly))
                        {
                            // SiteDesc change only
                            cmd.Parameters.Add(ctx.CreateParameter("@p_SiteDesc", siteDesc));
                            result = (!Object.Equals(cmd.ExecuteScalar(), null));
                        }
                        else
                        {
                            // Both Site and SiteDesc change
                            cmd.Parameters.Add(ctx.CreateParameter("@p_Site", site));
                            result = (!Object.Equals(cmd.ExecuteScalar(), null));

                            if (!result)
                            {
                                cmd.Parameters.Add(ctx.CreateParameter("@p_SiteDesc", siteDesc));
                                // The code is cleared so the second query searches by description
                                // alone, as in CheckInsert.
                                cmd.Parameters["@p_Site"].Value = null;
                                result = (!Object.Equals(cmd.ExecuteScalar(), null));
                            }
                        }
                    }
                }
            if (result)
                throw new DataPortalException(StringResources.EntityExist, this);
        }
        #endregion
    }
}
