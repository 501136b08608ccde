/*
 * Read-only list of replace-fund summaries, filled by calling the lookup procedure either with no
 * parameters or with an obsolete flag and wrapping each returned row in a TLReplaceFundInfo. Both
 * fetch routines unlock the list and add rows with change notifications off, then lock the list
 * and turn notifications back on.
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
    /// Implements the business collection TLReplaceFund.
    /// </summary>
    [Serializable()]
    public class TLReplaceFundInfoList : ReadOnlyListBase<TLReplaceFundInfoList, TLReplaceFundInfo>
    {
        #region Business Methods        
        private TLReplaceFundInfoList() 
        { /* require use of factory method */ }
        #endregion
        #region Data Access

        #region Access to Stored Procedures
        /// <summary>
        /// Always returns true, so neither GetInfoList overload throws its SecurityException as
        /// written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        public static TLReplaceFundInfoList GetInfoList()
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLReplaceFundInfoList"));
            return DataPortal.Fetch<TLReplaceFundInfoList>();
        }

        public static TLReplaceFundInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLReplaceFundInfoList"));
            return DataPortal.Fetch<TLReplaceFundInfoList>(isObsolete);
        }
        #endregion

        #region Fetch
        #region added
        /// <summary>
        /// Sends no parameters; unlike the single-row fetches, an empty result leaves an empty list
        /// rather than raising an error.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // IsReadOnly must be false for Add to work on a CSLA read-only list, and silencing
            // change events avoids one notification per added row.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(global::System.Data.CommandType.StoredProcedure, "faster.TLReplaceFundGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLReplaceFundInfo(dr));
                        }
                    }
                }
            }
            // Restores the read-only state so that callers cannot add or remove items.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion

        #region added
        /// <summary>
        /// Follows the same steps as the parameterless fetch, with the obsolete flag as the only
        /// parameter.
        /// </summary>
        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(global::System.Data.CommandType.StoredProcedure, "faster.TLReplaceFundGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLReplaceFundInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion

        #endregion
        #endregion
    }
    #endregion
}
