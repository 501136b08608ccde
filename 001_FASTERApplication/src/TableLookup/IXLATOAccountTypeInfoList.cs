using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Read-only list of account types, loaded either in full or filtered on the IsObsolete column.
    /// </summary>
    [Serializable()]
    public class IXLATOAccountTypeInfoList : ReadOnlyListBase<IXLATOAccountTypeInfoList, IXLATOAccountTypeInfo>
    {
        #region Authorization Rules

        /// <summary>
        /// Determines if the user is authorized to get a list of account types
        /// </summary>
        /// <returns></returns>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion
        #region Constructor & Initialization

        /// <summary>
        /// Private (required) default constructor
        /// Hidden default constructor prevents inappropriate instantiation
        /// Assumes that the Authorization Rules have already been checked
        /// </summary>
        IXLATOAccountTypeInfoList()
        {
            /* empty constructor to prevent inappropriate instantiation */
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Returns the full list through DataPortalCache, so callers can get a shared cached
        /// instance rather than a fresh read; the filtered overload does not use that cache.
        /// </summary>
        public static IXLATOAccountTypeInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOAccountTypeGet"));

            return DataPortalCache.DataPortalFetch<IXLATOAccountTypeInfoList>();
        }

        /// <summary>
        /// Fetches the List of Records for IXLATOAccountTypeInfo
        /// </summary>
        /// <returns>List</returns>
        public static IXLATOAccountTypeInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOAccountTypeGet"));

            // The flag is the fetch criteria, so this reaches DataPortal_Fetch(bool); the filter
            // is applied in memory, not by the stored procedure.
            return DataPortal.Fetch<IXLATOAccountTypeInfoList>(isObsolete);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Retrieves records and inserts them into the IXLATOAccountTypeInfoList object.
        /// </summary>
        /// <returns>List</returns>
        private void DataPortal_Fetch()
        {
            // Events are muted and the list unlocked only while loading; the base list refuses Add
            // while IsReadOnly is true.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var zennotiaManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // This overload reads a different procedure from the filtered one, so the two
                // lists may not come from the same source rows.
                using (var cwrap = zennotiaManager.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOAccountTypeGet"))
                {
                    using (var dr = new NullableDataReader(cwrap.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            var info = new IXLATOAccountTypeInfo(dr);
                            Add(info);
                        }
                    }
                }
            }
            // Relocking happens only after a clean read; if the reader throws, these lines are
            // skipped.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Retrieves records and inserts them into the IXLATOAccountTypeInfoList object.
        /// </summary>
        /// <returns>List</returns>
        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var zennotiaManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // No parameter is passed, so every row is read and the flag is checked per row
                // below.
                using (var cwrap = zennotiaManager.CreateCommand(CommandType.StoredProcedure, "faster.AccountTypeGet"))
                {
                    using (var dr = new NullableDataReader(cwrap.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // Keeps only rows whose IsObsolete equals the requested flag; when no
                            // rows match, the result is an empty list, not an error.
                            if (dr.GetBoolean("IsObsolete").Equals(criteria))
                            {
                                Add(new IXLATOAccountTypeInfo(dr));
                            }
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }
}
