/*
 * Loads a read-only list of TLMaintShopInfo rows from the faster.TLMaintShopGet stored procedure
 * through the CSLA data portal. Each of the four public factories checks CanGetObject and then
 * calls DataPortal.Fetch with no argument, a bool, or a private Criteria. The data portal then
 * runs the DataPortal_Fetch overload whose parameter type matches that argument. All three
 * overloads open a connection, call the same procedure with zero, one or four parameters, and wrap
 * each returned row in a TLMaintShopInfo. During loading the list is unlocked and its change
 * events are silenced, and both are restored at the end.
 */
using System;
using System.Data;
using System.Linq;

using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup {
    /// <summary>
    /// TLMaintShopInfoList (read only list).<br/>
    /// </summary>
    [Serializable]
    public class TLMaintShopInfoList : ReadOnlyListBase<TLMaintShopInfoList, TLMaintShopInfo>
    {
        #region Constructors

        /// <summary>
        /// Private, so instances are created only by the factories through the data portal.
        /// </summary>
        private TLMaintShopInfoList() { }

        #endregion

        #region Viewing Authorization

        /// <summary>
        /// Determines whether the CanGetObject is allowed
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            // Always returns true, so the SecurityException guards in the factories never throw as
            // written.
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Retrieves the requested list of <see cref="TLMaintShopInfoList"/> objects.
        /// </summary>
        public static TLMaintShopInfoList GetInfoList()
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "TLMaintShopInfoList"));

            // With no argument the data portal runs the parameterless DataPortal_Fetch, which
            // sends no parameters to the procedure.
            return DataPortal.Fetch<TLMaintShopInfoList>();
        }

        /// <summary>
        /// Factory method. Retrieves the requested list of <see cref="TLMaintShopInfoList"/> objects.
        /// </summary>
        public static TLMaintShopInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "TLMaintShopInfoList"));

            // A plain bool routes to DataPortal_Fetch(bool), which sends it as @p_IsObsolete and
            // nothing else.
            return DataPortal.Fetch<TLMaintShopInfoList>(isObsolete);
        }

        /// <summary>
        /// Factory method. Retrieves the requested list of <see cref="TLMaintShopInfoList"/> objects.
        /// </summary>
        public static TLMaintShopInfoList GetInfoListFromWorkOrder(bool isObsolete)
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "TLMaintShopInfoList"));

            // Criteria(isObsolete, true, null, null) sets IsFromWorkOrder to true and leaves
            // IsFromTechnicianDirect and TechnicianId null, and all four values are sent as
            // procedure parameters.
            return DataPortal.Fetch<TLMaintShopInfoList>(new Criteria(isObsolete, true, null, null));
        }

        /// <summary>
        /// Factory method. Retrieves the requested list of <see cref="TLMaintShopInfoList"/> objects.
        /// </summary>
        public static TLMaintShopInfoList GetInfoListFromTechnicianDirect(bool isObsolete, long? technicianId)
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "TLMaintShopInfoList"));

            // Criteria(isObsolete, null, true, technicianId) leaves IsFromWorkOrder null, and
            // technicianId is passed on unchanged even when it is null.
            return DataPortal.Fetch<TLMaintShopInfoList>(new Criteria(isObsolete, null, true, technicianId));
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="TLMaintShopInfoList"/> collection from the database.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Notifications are switched off while rows are added, so bound consumers are not told
            // about each row separately.
            RaiseListChangedEvents = false;
            // A read-only list rejects Add, so it has to be unlocked for the load and is locked
            // again afterwards.
            IsReadOnly = false;

            // The using blocks dispose the reader, the command and the connection in reverse order
            // once reading ends, including when a row throws.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMaintShopGet")) {
                using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true))) {
                    while (rdr.Read()) {
                        // Each TLMaintShopInfo is built from the reader's current row, which Read
                        // has just advanced.
                        this.Add(new TLMaintShopInfo(rdr));
                    }
                }
            }

            // The list is locked again before events resume, so callers get a list that cannot be
            // added to.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a <see cref="TLMaintShopInfoList"/> collection from the database.
        /// </summary>
        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMaintShopGet")) {
                // Unlike TLMakeInfoList, this fetch sends the obsolete flag to the procedure
                // instead of checking each row here.
                cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria));
                using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true))) {
                    while (rdr.Read()) {
                        this.Add(new TLMaintShopInfo(rdr));
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a <see cref="TLMaintShopInfoList"/> collection from the database.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLMaintShopGet")) {
                // The four Criteria values are sent as they are, and the nullable ones can be null
                // because each factory leaves one flag unset and the technician ID may also be
                // missing.
                cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria.IsObsolete));
                cmd.Parameters.Add(ctx.CreateParameter("@p_IsFromWorkOrder", criteria.IsFromWorkOrder));
                cmd.Parameters.Add(ctx.CreateParameter("@p_IsFromTechnicianDirect", criteria.IsFromTechnicianDirect));
                cmd.Parameters.Add(ctx.CreateParameter("@p_TechnicianID", criteria.TechnicianId));
                using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true))) {
                    while (rdr.Read()) {
                        this.Add(new TLMaintShopInfo(rdr));
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion

        /// <summary>
        /// Defines TLMaintShopInfoList criteria.
        /// </summary>
        [Serializable]
        private class Criteria {
            public bool IsObsolete { get { return this._isObsolete; } }
            public bool? IsFromWorkOrder { get { return this._isFromWorkOrder; } }
            public bool? IsFromTechnicianDirect { get { return this._isFromTechnicianDirect; } }
            public long? TechnicianId { get { return this._technicianId; } }

            private readonly bool _isObsolete;
            private readonly bool? _isFromWorkOrder;
            private readonly bool? _isFromTechnicianDirect;
            private readonly long? _technicianId;

            /// <summary>
            /// The values are fixed here and exposed only through getters, so a Criteria cannot
            /// change after a factory builds it, and [Serializable] lets it pass through the data
            /// portal.
            /// </summary>
            public Criteria(bool isObsolete, bool? isFromWorkOrder, bool? isFromTechnicianDirect, long? technicianId) {
                _isObsolete = isObsolete;
                _isFromWorkOrder = isFromWorkOrder;
                _isFromTechnicianDirect = isFromTechnicianDirect;
                _technicianId = technicianId;
            }
        }
    }
}
