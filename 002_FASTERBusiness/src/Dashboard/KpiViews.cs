/*
 * Stores a user's saved dashboard view: a name, a layout string and a default-view flag, plus a
 * CRC32 checksum of the loaded fields used for optimistic concurrency. Create stamps the current
 * user; Get checks permission and then fetches by view ID; Save checks permissions before CSLA
 * routes it to DataPortal_Insert or DataPortal_Update. The insert rejects a name the user already
 * has. The update compares the held checksum with one computed from a fresh read of the row, then
 * reloads everything. When the view is flagged as default, both paths first run the nested
 * ClearDefaultKpiView command for the current user.
 */
using System;
using System.Text;
using System.Security;
using Csla;
using Csla.Core;
using System.Data;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Dashboard
{
    /// <summary>
    /// Business Class for KPI Views.
    /// </summary>
    [Serializable()]
    public class KpiViews : BusinessBase<KpiViews>
    {
        #region Methods

        #region Variables and Property declaration

        /// <summary>
        /// Read-only. It is set only from a reader or from the insert's output parameter.
        /// </summary>
        private static readonly PropertyInfo<int> ViewIDProperty = RegisterProperty<int>(c => c.ViewID);

        /// <summary>
        /// View Id for KPI.
        /// </summary>
        public int ViewID
        {
            get
            {
                return GetProperty(ViewIDProperty);
            }
        }

        /// <summary>
        /// Set at create time from the current user, or from the reader. Only the insert sends it.
        /// </summary>
        private static readonly PropertyInfo<int> UserIDProperty = RegisterProperty<int>(c => c.UserID);

        /// <summary>
        /// User Id for KPI.
        /// </summary>
        public int UserID
        {
            get
            {
                return GetProperty(UserIDProperty);
            }
        }

        /// <summary>
        /// Required. Together with UserID it is used for the duplicate check on insert.
        /// SetParameters does not include it, so only the insert sends it.
        /// </summary>
        private static readonly PropertyInfo<string> ViewNameProperty = RegisterProperty<string>(c => c.ViewName);

        /// <summary>
        /// View name for KPI.
        /// </summary>
        public string ViewName
        {
            get
            {
                return GetProperty(ViewNameProperty);
            }
            set
            {
                SetProperty(ViewNameProperty, value);
            }
        }

        /// <summary>
        /// Required. It is sent on both insert and update through SetParameters.
        /// </summary>
        private static readonly PropertyInfo<string> LayoutProperty = RegisterProperty<string>(c => c.Layout);

        /// <summary>
        /// Layout position of KPI.
        /// </summary>
        public string Layout
        {
            get
            {
                return GetProperty(LayoutProperty);
            }
            set
            {
                SetProperty(LayoutProperty, value);
            }
        }

        /// <summary>
        /// Only a value of exactly true triggers clearing the user's other defaults; null and false
        /// skip it.
        /// </summary>
        private static readonly PropertyInfo<bool?> DefaultViewStatusProperty = RegisterProperty<bool?>(c => c.DefaultViewStatus);

        /// <summary>
        /// Default view status.
        /// </summary>
        public bool? DefaultViewStatus
        {
            get
            {
                return GetProperty(DefaultViewStatusProperty);
            }
            set
            {
                SetProperty(DefaultViewStatusProperty, value);
            }
        }

        /// <summary>
        /// Checksum of the field values, taken in Fetch and after insert. CheckConcurrency compares
        /// it with a fresh copy. It has no setter, so only the data access code changes it.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(c => c.Crc32);

        /// <summary>
        /// CRC32 value for KPI.
        /// </summary>
        public UInt32 Crc32
        {
            get
            {
                return GetProperty(Crc32Property);
            }
        }

        #endregion

        #region Validation Methods

        /// <summary>
        /// Add Validation rules for KPI.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Both rules are on properties this object's own insert writes. With CSLA, saving
            // while a required value is missing fails validation.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(ViewNameProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(LayoutProperty));
        }

        #endregion
        #endregion //Method
        #region Factory Methods
        #region Constructors
        /// <summary>
        /// Creates a new instance of the KpiViews class
        /// </summary>
        private KpiViews()
        { /* require use of factory methods */ }
        /// <summary>
        /// Used by CheckConcurrency to build a comparison copy from the current row. Fetch computes
        /// that copy's Crc32 the same way as this object's.
        /// </summary>
        internal KpiViews(NullableDataReader dr)
        {
            MarkOld();
            Fetch(dr);
        }
        #endregion
        #region Security functions

        /// <summary>
        /// Determines whether the current user has permission to add a new <see cref="KpiViews"/> object.
        /// </summary>
        /// <returns><c>True</c> if the user is allowed to perform the action; otherwise <c>False</c>.</returns>
        public static bool CanAddObject()
        {
            // All three permission checks test the same KpiSettings dashboard permission.
            return DashboardPermission.Check(DashboardPerm.KpiSettings);
        }

        /// <summary>
        /// Determines whether the current user has permission to retrieve an existing <see cref="KpiViews"/> object.
        /// </summary>
        /// <returns><c>True</c> if the user is allowed to perform the action; otherwise <c>False</c>.</returns>
        public static bool CanGetObject()
        {
            return DashboardPermission.Check(DashboardPerm.KpiSettings);
        }

        /// <summary>
        /// Determines whether the current user has permission to update an existing <see cref="KpiViews"/> object.
        /// </summary>
        /// <returns><c>True</c> if the user is allowed to perform the action; otherwise <c>False</c>.</returns>
        public static bool CanEditObject()
        {
            return DashboardPermission.Check(DashboardPerm.KpiSettings);
        }
        #endregion

        /// <summary>
        /// Creates a new instance of the <see cref="KpiViews"/> class.
        /// </summary>
        /// <returns>A reference to the created <see cref="KpiViews"/> object</returns>
        public static KpiViews NewKpiViews()
        {
            return DataPortal.Create<KpiViews>();
        }

        /// <summary>
        /// Gets an instance of the <see cref="KpiViews"/> class.
        /// </summary>
        /// <returns>The created <see cref="KpiViews"/> object.</returns>
        public static KpiViews Get(int viewID)
        {
            // The permission check happens before any database access.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "KpiViews"));

            return DataPortal.Fetch<KpiViews>(viewID);
        }

        /// <summary>
        /// Saves a new <see cref="KpiViews"/> object.
        /// </summary>
        /// <remarks>
        /// Calls a set of methods to validates, save or update, and clear the <see cref="KpiViews"/>
        /// </remarks>
        public new KpiViews Save()
        {
            // A new object must pass both checks, because the edit check runs whether or not IsNew
            // is set. A user with add but no edit permission still gets ObjectUpdateNotAllowed.
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "KpiViews"));

            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "KpiViews"));

            return base.Save();
        }
        #endregion
        #region Data Access

        [RunLocal]
        protected override void DataPortal_Create()
        {
            // RunLocal keeps this on the client. Only UserID is loaded; ViewID stays 0 until the
            // insert returns it.
            LoadProperty(UserIDProperty, Function.GetCurrentUserID());
            CheckObjectRules();
        }

        /// <summary>
        /// Loads by view ID; a missing row raises KpiViewsGet. DataPortal_Update also reuses this
        /// method to reload after writing.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiViewsGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ViewID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            //Fill all the objects field
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.KpiViewsGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Crc32 is computed last, after every field is loaded, so the checksum reflects the values
        /// just read.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            //Add object fields in below
            LoadProperty(ViewIDProperty, dr.GetInt32("ViewID"));
            LoadProperty(UserIDProperty, dr.GetInt32("UserID"));
            LoadProperty(ViewNameProperty, dr.GetString("ViewName"));
            LoadProperty(LayoutProperty, dr.GetString("Layout"));
            LoadProperty(DefaultViewStatusProperty, dr.GetNullableBoolean("DefaultViewStatus"));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Shared by insert and update, which add their own key parameters before calling this.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_Layout", ReadProperty(LayoutProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DefaultViewStatus", ReadProperty(DefaultViewStatusProperty)));
        }

        /// <summary>
        /// Order: duplicate check, optional clearing of the old default, insert, ID read-back, then
        /// checksum. The whole sequence runs inside a transaction scope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Throws before anything is written if the user already has a view with this name.
                CheckInsert(ReadProperty(UserIDProperty), ReadProperty(ViewNameProperty));
                if (ReadProperty(DefaultViewStatusProperty) == true)
                {
                    ClearDefaultKpiViewsForCurrentUser();
                }
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiViewsInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", ReadProperty(UserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ViewName", ReadProperty(ViewNameProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_ViewID", DbType.Int32));
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.KpiViewsNew, this);
                    // The checksum is recomputed after the ID arrives, so it covers the stored
                    // values and a later update's concurrency check can match.
                    LoadProperty(ViewIDProperty, (Int32)(cmd.Parameters["@p_ViewID"].Value));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                // Runs before any write. If the row has changed since this object loaded it, the
                // update is abandoned.
                CheckConcurrency(ReadProperty(ViewIDProperty));
                if (ReadProperty(DefaultViewStatusProperty) == true)
                {
                    ClearDefaultKpiViewsForCurrentUser();
                }
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiViewsUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ViewID", ReadProperty(ViewIDProperty)));
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.KpiViewsUpdate, this);
                    // Reloads the row, which refreshes every field and Crc32. A following update
                    // then compares against the new state.
                    DataPortal_Fetch(ReadProperty(ViewIDProperty));
                }
            }
        }

        /// <summary>
        /// Opens its own connection manager and asks IsViewExist for the user and name pair.
        /// </summary>
        private void CheckInsert(int userID, string viewName)
        {
            bool exist = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Dashboard.IsViewExist"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", userID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ViewName", viewName));
                    // ExecuteScalar returns null when the procedure yields no row. Any other
                    // result counts as an existing view.
                    exist = object.Equals(cmd.ExecuteScalar(), null).Equals(false);
                }
            }
            if (exist)
            {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        /// <summary>
        /// Reads the current row into a separate KpiViews and compares its checksum with the one
        /// this object holds.
        /// </summary>
        private void CheckConcurrency(int viewID)
        {
            KpiViews _entity = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiViewsGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ViewID", viewID));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            _entity = new KpiViews(dr);
                        }
                    }
                }
            }
            // A missing row raises EntityNotExist, for example when the view was deleted after
            // this object was loaded.
            if (object.Equals(_entity, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "KpiViews"), this);
            }
            else
            {
                // Example: this object was loaded, then another session changed Layout. The
                // re-read row then gives a different checksum and ConcurrencyException is thrown;
                // equal checksums let the update proceed.
                if (ReadProperty(Crc32Property).Equals(_entity.Crc32).Equals(false))
                {
                    throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "KpiViews"), this);
                }
            }
        }

        /// <summary>
        /// Clear default view for KPI.
        /// </summary>
        public static void ClearDefaultKpiViewsForCurrentUser()
        {
            // Public and static, so it can run without an instance. The command executes
            // immediately through the data portal.
            DataPortal.Execute<ClearDefaultKpiView>(new ClearDefaultKpiView());

        }
        [Serializable()]
        private class ClearDefaultKpiView : CommandBase<ClearDefaultKpiView>
        {
            /// <summary>
            /// Reuses the update procedure with only the current user's ID and a clear flag, and no
            /// ViewID. The returned scalar is ignored.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Dashboard.KpiViewsUpdate"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_UserID", Function.GetCurrentUserID()));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ClearDefaultStatus", true));
                        cmd.ExecuteScalar();
                    }
                }
            }
        }
        #endregion
    }
}
