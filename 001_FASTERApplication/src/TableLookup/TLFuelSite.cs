/*
 * Editable business object for one fuel site, holding a code, a description and an obsolete flag.
 * It is fetched by code through faster.TLFuelSiteGet, or built from a reader row by
 * TLFuelSiteList. It keeps Original copies of the code and description so an update can find the
 * stored row by its old key, and so validation can tell which fields changed. Insert, update and
 * delete each run in a transaction scope. Each one first checks the database with CheckExists or
 * CheckUpdate, then runs its own procedure and passes the affected-row count to
 * Function.CheckRowsAffected.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLFuelSite : BusinessBase<TLFuelSite>
    {
        #region Business Methods
        private static readonly PropertyInfo<string> FuelSiteProperty = RegisterProperty<string>(typeof(TLFuelSite), new PropertyInfo<string>("FuelSite", "Fuel Site Code"));
        private static readonly PropertyInfo<string> FuelSiteDescProperty = RegisterProperty<string>(typeof(TLFuelSite), new PropertyInfo<string>("FuelSiteDesc", "Fuel Site Description"));
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLFuelSite), new PropertyInfo<bool>("IsObsolete", "Obsolete Flag"));
        /// <summary>
        /// The Original values are set in Fetch and after each insert or update and have no setter.
        /// For a new object they stay unset until it is saved.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalFuelSiteProperty = RegisterProperty<string>(typeof(TLFuelSite), new PropertyInfo<string>("OriginalFuelSite", "Original FuelSite"));
        private static readonly PropertyInfo<string> OriginalFuelSiteDescProperty = RegisterProperty<string>(typeof(TLFuelSite), new PropertyInfo<string>("OriginalFuelSiteDesc", "Original FuelSite Desc"));

        public string FuelSite
        {
            get { return GetProperty(FuelSiteProperty); }
            set { SetProperty(FuelSiteProperty, value); }
        }

        public string FuelSiteDesc
        {
            get { return GetProperty(FuelSiteDescProperty); }
            set { SetProperty(FuelSiteDescProperty, value); }
        }

        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
            set { SetProperty(IsObsoleteProperty, value); }
        }

        public string OriginalFuelSite
        {
            get { return GetProperty(OriginalFuelSiteProperty); }
        }

        public string OriginalFuelSiteDesc
        {
            get { return GetProperty(OriginalFuelSiteDescProperty); }
        }

        #endregion


        #region Factory Methods

        public static TLFuelSite NewTLFuelSite()                    //this is used to create a new member (obj in SQL) in memory
        {
            return DataPortal.Create<TLFuelSite>();
        }

        /// <summary>
        /// Goes through DataPortal_Fetch(string). An unknown code ends in a DataPortalException,
        /// not a null result.
        /// </summary>
        public static TLFuelSite Get(string fuelSite)               //this is used to create a copy (memory member obj of an existing SQL object) in memory
        {
            return DataPortal.Fetch<TLFuelSite>(fuelSite);
        }

        /// <summary>
        /// Runs DataPortal_Delete, which first requires the code to be found by CheckExists.
        /// </summary>
        public static void Delete(string fuelSite)                  //this is used to delete an object in SQL
        {
            DataPortal.Delete<TLFuelSite>(fuelSite);
        }

        private TLFuelSite()
        { /* require use of factory methods */ }

        /// <summary>
        /// MarkOld flags the object as already stored, so saving it runs DataPortal_Update rather
        /// than Insert. Fetch then ends with MarkDirty, so the object reports itself dirty as soon
        /// as it is loaded.
        /// </summary>
        internal TLFuelSite(SafeDataReader rdr)                     //this is used to load a new instance from SQL pointed to the copy 
        {
            MarkOld();
            Fetch(rdr);
        }
        #endregion

        #region ToString

        override public string ToString()
        {
            // Reads the raw values without authorization checks. For example, code D01 with
            // description Depot gives "[D01 || Depot]".
            return string.Format("[{0} || {1}]", ReadProperty(FuelSiteProperty), ReadProperty(FuelSiteDescProperty));
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFuelSiteGet"))
                {
                    command.Parameters.Add(ctx.CreateParameter("@p_FuelSite", criteria));
                    using (var rdr = new SafeDataReader(command.ExecuteReader(true)))
                    {
                        // Only the first row is used. No row means the code is unknown, which
                        // raises DataPortalException with the TLFuelSiteGet resource message.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLFuelSiteGet, this);
                        }
                    }
                }
            }
        }

        private void Fetch(SafeDataReader rdr)
        {                                                    //this is used to load the object attributes into the local object memory bank
            LoadProperty(FuelSiteProperty, rdr.GetString("FuelSite"));
            LoadProperty(FuelSiteDescProperty, rdr.GetString("FuelSiteDesc"));
            LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            LoadProperty(OriginalFuelSiteProperty, ReadProperty(FuelSiteProperty));
            LoadProperty(OriginalFuelSiteDescProperty, ReadProperty(FuelSiteDescProperty));
            MarkDirty(true);
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // An insert needs a code and a description that are both unused. If either one
                // already matches a row, EntityExist is thrown before the insert procedure runs.
                CheckExists(false, ReadProperty(FuelSiteProperty), ReadProperty(FuelSiteDescProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFuelSiteInsert"))
                {
                    SetValues(cmd, ctx);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLFuelSiteNew, this);
                    // The Original copies are refreshed only after the row count has been checked.
                    // That way a later update of this same object targets the newly stored code.
                    LoadProperty(OriginalFuelSiteProperty, ReadProperty(FuelSiteProperty));
                    LoadProperty(OriginalFuelSiteDescProperty, ReadProperty(FuelSiteDescProperty));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()                  //called by update property when the object has been modified 
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Compares the new values with the Original copies and throws before any write if
                // the new code or description collides, or if the stored row is gone.
                CheckUpdate(ReadProperty(FuelSiteProperty), ReadProperty(FuelSiteDescProperty));

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFuelSiteUpdate"))
                {
                    SetValues(cmd, ctx);
                    // The stored key is sent alongside the new values. If the code was renamed
                    // from D01 to D02, @p_FuelSite carries D02 and @p_OriginalFuelSite carries
                    // D01.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OriginalFuelSite", ReadProperty(OriginalFuelSiteProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLFuelSiteUpdate, this);
                    // After a successful update the current values become the new originals, so
                    // the next update compares against what is now stored.
                    LoadProperty(OriginalFuelSiteProperty, ReadProperty(FuelSiteProperty));
                    LoadProperty(OriginalFuelSiteDescProperty, ReadProperty(FuelSiteDescProperty));
                }
            }
        }

        /// <summary>
        /// Shared by insert and update, so both procedures receive the same three parameter names.
        /// </summary>
        private void SetValues(CommandWrapper cmd, ZennotiaConnectionManager ctx)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelSite", ReadProperty(FuelSiteProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelSiteDesc", ReadProperty(FuelSiteDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()                         //called by the delete method when the object is set to be deleted
        {
            // Deletes by OriginalFuelSite, or by the current code when no original was loaded.
            DataPortal_Delete(ReadProperty(OriginalFuelSiteProperty) ?? ReadProperty(FuelSiteProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The delete only knows the code, so an empty description is passed. If the lookup
                // by code finds nothing, a second lookup runs with that description before the
                // not-found check.
                CheckExists(true, criteria, string.Empty);
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFuelSiteDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelSite", criteria));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLFuelSiteDelete, this);
                }
            }
        }
        #endregion

        #region Validation Methods

        /// <summary>
        /// Looks a site up first by code alone, then, if nothing came back, by description alone. A
        /// lookup counts as found when ExecuteScalar returns a non-null value. It throws when the
        /// result differs from exists: with exists false, a match throws EntityExist; with exists
        /// true, no match throws EntityNotExist.
        /// </summary>
        private void CheckExists(bool exists, string code, string desc)
        {
            var found = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFuelSiteGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelSite", code));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelSiteDesc", null));
                    found = !object.Equals(cmd.ExecuteScalar(), null);
                    if (!found)
                    {
                        // Setting the code to null makes the second lookup search on the
                        // description only.
                        cmd.Parameters["@p_FuelSite"].Value = null;
                        cmd.Parameters["@p_FuelSiteDesc"].Value = desc;
                        found = !object.Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }

            if (found != exists)
            {
                var msg = found ? StringResources.EntityExist : string.Format(StringResources.EntityNotExist, "FuelSite");
                throw new DataPortalException(msg, this);
            }
        }

        /// <summary>
        /// Chooses what to look up from what changed since the last load or save. If neither field
        /// changed, it looks up by code, and no row sets found, which means the record is missing.
        /// If only the code changed, it looks up by the new code. If only the description changed,
        /// it looks up by the new description. If both changed, it sends both. A returned row in
        /// any of the changed cases clears codeUpdated, which means the new value is already taken.
        /// </summary>
        private void CheckUpdate(string code, string desc)
        {
            var originalCode = ReadProperty(OriginalFuelSiteProperty);
            var originalDesc = ReadProperty(OriginalFuelSiteDescProperty);
            var codeUpdated = true;
            var found = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFuelSiteGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelSite", code));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelSiteDesc", desc));
                    // Equals is called on code and desc, so both must be non-null. Original values
                    // are set only after a fetch or an insert.
                    if (code.Equals(originalCode) && desc.Equals(originalDesc))
                    {
                        cmd.Parameters["@p_FuelSiteDesc"].Value = null;
                        // In this branch, found is true when no row came back.
                        found = object.Equals(cmd.ExecuteScalar(), null);
                    }
                    else
                    {
                        if (!code.Equals(originalCode) && desc.Equals(originalDesc))
                            cmd.Parameters["@p_FuelSiteDesc"].Value = null;
                        else if (code.Equals(originalCode) && !desc.Equals(originalDesc))
                            cmd.Parameters["@p_FuelSite"].Value = null;
                        // Example: original D01/Depot changed to D02/Depot looks up @p_FuelSite
                        // D02 with a null description. A returned row means D02 already exists and
                        // gives EntityExist.
                        codeUpdated = object.Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }

            // The two flags have opposite senses. found true reports a missing row
            // (EntityNotExist), and codeUpdated false reports a collision (EntityExist).
            if (found || !codeUpdated)
                throw new DataPortalException(found ? string.Format(StringResources.EntityNotExist, "FuelSite") : StringResources.EntityExist, this);
        }

        #endregion
    }




    
}
