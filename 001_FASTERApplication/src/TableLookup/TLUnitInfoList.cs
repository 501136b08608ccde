/*
 * Builds a read-only collection of TLUnitInfo items from the faster.TLUnitGet stored procedure,
 * called with no parameters. GetInfoList with no argument keeps every row the reader returns,
 * while the bool overload reads the same rows and keeps only those whose IsObsolete column equals
 * the argument. Both fetches unlock the list, add items through the TLUnitInfo reader constructor,
 * then lock it again.
 */
using System;
using System.Data.SqlClient;
using System.Data;

using Csla;
using DataPortal = Csla.DataPortal;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Collection imlpementation class for TLUnitInfoList.
    /// </summary>
    [Serializable()]
    public class TLUnitInfoList : ReadOnlyListBase<TLUnitInfoList, TLUnitInfo>
    {

        #region Factory Methods

        private TLUnitInfoList() { }

        /// <summary>
        /// Whether the business logic provides support to retrieve an object.
        /// </summary>
        /// <returns>True if the user is allowed to retrieve the object</returns>
        public static bool CanGetObject()
        {
            return true;
        }


        /// <summary>
        /// Retrieves a collection of existing objects.
        /// </summary>
        public static TLUnitInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(TLUnitInfoList).Name));

            return DataPortal.Fetch<TLUnitInfoList>();
        }



        /// <summary>
        /// Retrieves a collection of existing objects.
        /// </summary>
        public static TLUnitInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, typeof(TLUnitInfoList).Name));

            // The bool criteria makes the portal call DataPortal_Fetch(bool) instead of the
            // parameterless fetch.
            return DataPortal.Fetch<TLUnitInfoList>(isObsolete);
        }

        #endregion Factory Methods

        #region Data Access

        /// <summary>
        /// Retrieves an existing collection from the database.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // ReadOnlyListBase rejects Add while IsReadOnly is true, so the list is unlocked for
            // loading, and change events are muted so bound consumers don't react to each added
            // item.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLUnitGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new TLUnitInfo(dr));
                        }
                    }
                }
            }

            // Restored in reverse order once loading ends, so callers receive a locked list that
            // raises change events again.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }


        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLUnitGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Filtering is done here rather than in the procedure:
                            // GetInfoList(false) still reads every row but keeps only units whose
                            // IsObsolete is false.
                            if (dr.GetBoolean("IsObsolete").Equals(criteria))
                                Add(new TLUnitInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion Data Access
    }
}
