/*
 * Read-only list of manual invoice types loaded in one call to faster.TLManualInvoiceTypeGet,
 * either without parameters or filtered by an IsObsolete flag. Each GetInfoList overload passes
 * its criteria to DataPortal, which picks the DataPortal_Fetch with the matching signature. Each
 * row becomes a TLManualInvoiceTypeInfo built from the open reader.
 */
#region Using Directives

using System;
using System.Security;

using Csla;
using Csla.Serialization;
using Csla.Serialization.Mobile;
using Csla.Validation;

using System.Data;
using System.Data.SqlClient;
using FASTER.Application.Common;

using FASTER.Application.Security;
#endregion

namespace FASTER.Application.TableLookup
{
        [Serializable]
    public class TLManualInvoiceTypeInfoList : ReadOnlyListBase<TLManualInvoiceTypeInfoList, TLManualInvoiceTypeInfo>
    {
#region Method

        /// <summary>
        /// Private so lists are only obtained through GetInfoList.
        /// </summary>
        private TLManualInvoiceTypeInfoList()
        {
            /* Require use of factory method */
        }

#endregion

#region Authorization Rules

        /// <summary>
        /// Always returns true, so neither GetInfoList overload throws as the code stands.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

#endregion

#region Factory Methods

        public static TLManualInvoiceTypeInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "TLManualInvoiceTypeInfoList"));

            // No criteria selects the parameterless DataPortal_Fetch.
            return DataPortal.Fetch<TLManualInvoiceTypeInfoList>();
        }

        public static TLManualInvoiceTypeInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "TLManualInvoiceTypeInfoList"));

            return DataPortal.Fetch<TLManualInvoiceTypeInfoList>(isObsolete);
        }

#endregion

#region Data Access

        /// <summary>
        /// Turns off change notifications and unlocks the list so Add can run while loading, then
        /// locks it and restores notifications; an empty result leaves an empty list.
        /// </summary>
        private void DataPortal_Fetch()
        {
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLManualInvoiceTypeGet"))
                {
                    // No parameters are sent, so the procedure's own defaults decide which rows
                    // come back.
                    using (var dr = new Csla.Data.SafeDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                            this.Add(new TLManualInvoiceTypeInfo(dr));
                    }
                }
                IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(bool criteria)
        {
            this.RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLManualInvoiceTypeGet"))
                {
                    // Passes the flag as @p_IsObsolete; for example GetInfoList(false) sends false
                    // and the procedure decides which rows match.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria));
                    using (var dr = new Csla.Data.SafeDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                            this.Add(new TLManualInvoiceTypeInfo(dr));
                    }
                }
                IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

#endregion
}
}
