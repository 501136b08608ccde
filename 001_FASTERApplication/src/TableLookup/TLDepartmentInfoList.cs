/*
 * Loads department lookup rows into a read-only list through the data portal. Each GetInfoList
 * factory checks CanGetObject and asks the data portal for the list. The data portal then calls
 * the matching DataPortal_Fetch, which runs the faster.TLDepartmentGet stored procedure and wraps
 * each row in a TLDepartmentInfo. During the load, change notifications are off and the list is
 * open for writing. Both are restored afterwards, so callers only ever get a finished, read-only
 * list.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLDepartmentInfoList : ReadOnlyListBase<TLDepartmentInfoList, TLDepartmentInfo>
    {
        #region Constructor

        private TLDepartmentInfoList() { }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Always returns true, so the SecurityException in the factories is not raised as the code
        /// stands.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        public static TLDepartmentInfoList GetInfoList()
        {
            if (!TLDepartmentInfoList.CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLDepartmentInfoList"));

            return DataPortal.Fetch<TLDepartmentInfoList>();
        }

        /// <summary>
        /// The nullable flag reaches DataPortal_Fetch(bool?), which adds an obsolete filter only
        /// when a value is given.
        /// </summary>
        public static TLDepartmentInfoList GetInfoList(bool? isObsolete)
        {
            if (!TLDepartmentInfoList.CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLDepartmentInfoList"));

            return DataPortal.Fetch<TLDepartmentInfoList>(isObsolete);
        }

        #endregion

        #region Data Access

        //Data Access - Fetch
        
        private void DataPortal_Fetch()
        {
            // Turned off so that adding each row does not raise a ListChanged event; it is turned
            // back on once loading ends.
            this.RaiseListChangedEvents = false;

            // ReadOnlyListBase refuses Add while IsReadOnly is true, so it is cleared for the load
            // and set again at the end.
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDepartmentGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLDepartmentInfo(dr));
                        }
                    }
                }
            }
            this.IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(bool? criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLDepartmentGet"))
                {
                   
                    // A null criteria leaves @p_IsObsolete unset, so the procedure runs without
                    // that filter, just as in the parameterless fetch.
                    if (criteria!=null)
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria.Value));
                    }

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLDepartmentInfo(dr));
                        }
                    }
                }
            }
            this.IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
