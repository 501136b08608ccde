/*
 * Read-only list of custom specification type summaries, loaded from the same get procedure as the
 * single objects. It is filled unfiltered, filtered by the obsolete flag, or filtered by both the
 * obsolete flag and a name. Each GetInfoList overload passes a different criteria argument
 * (nothing, a bool or the private Criteria class), and the data portal calls the DataPortal_Fetch
 * whose parameter matches. Every fetch lifts the read-only lock while adding one item per reader
 * row and restores it afterwards.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLCustomSpecTypeInfoList (read only list).<br/>
    /// This is a generated <see cref="TLCustomSpecTypeInfoList"/> business object.
    /// </summary>
    /// <remarks>
    /// This class is a read only root list.<br/>
    /// </remarks>
    [Serializable]
    public class TLCustomSpecTypeInfoList : ReadOnlyListBase<TLCustomSpecTypeInfoList, TLCustomSpecTypeInfo>
    {
        #region Constructors

        private TLCustomSpecTypeInfoList()
        {
           /* Require use of factory method */ 
        }
        
        #endregion

        #region Properties and Methods

        #region Authorization Rules

        /// <summary>
        /// Returns true as written, so the factories never raise SecurityException.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods

        public static TLCustomSpecTypeInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCustomSpecTypeInfoList"));

            return DataPortal.Fetch<TLCustomSpecTypeInfoList>(); 
        }

        public static TLCustomSpecTypeInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCustomSpecTypeInfoList"));
            
            return DataPortal.Fetch<TLCustomSpecTypeInfoList>(isObsolete); 
        }

        /// <summary>
        /// Both filters travel in one Criteria object because the data portal passes a single
        /// criteria argument to the fetch.
        /// </summary>
        public static TLCustomSpecTypeInfoList GetInfoList(bool isObsolete, string customeSpecType)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCustomSpecTypeInfoList"));

            return DataPortal.Fetch<TLCustomSpecTypeInfoList>(new Criteria(isObsolete, customeSpecType)); 
        }
        #endregion

        #region Data Access Portal

        private void DataPortal_Fetch()
        {
            // ReadOnlyListBase refuses Add while IsReadOnly is true, so the lock is lifted for
            // loading; list-changed events are muted so listeners are not notified once per added
            // item.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // No parameters are added, so the procedure receives none of its filters.
                using (CommandWrapper cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.TLCustomSpecTypeGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // An empty result leaves an empty list rather than raising an error,
                        // unlike the single-object fetches.
                        while (dr.Read())
                        {
                            Add(new TLCustomSpecTypeInfo(dr));
                        }
                    }
                }
            }
            // Lock and events are restored only after the reader and connection have been
            // disposed.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.TLCustomSpecTypeGet"))
                {
                    // Only the obsolete-flag parameter is sent; the name filter is left out.
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_IsObsolete", criteria)); 

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                            Add(new TLCustomSpecTypeInfo(dr));
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Serializable because the data portal may carry criteria across to a server; private so
        /// only GetInfoList can build one.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly bool _isObsolete;
            private readonly string _customSpecType;

            public bool IsObsolete
            {
                get { return _isObsolete; }
            }

            public string CustomeSpecType
            {
                get { return _customSpecType; }
            }

            public Criteria(bool isObsolete, string customeSpecType)
            {
                _isObsolete = isObsolete;
                _customSpecType = customeSpecType;
            }          
        }
        

        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager connMgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = connMgr.CreateCommand(CommandType.StoredProcedure, "faster.TLCustomSpecTypeGet"))
                {
                    // Both filter parameters are sent together here, unlike in the bool overload.
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_IsObsolete", criteria.IsObsolete));
                    cmd.Parameters.Add(connMgr.CreateParameter("@p_CustomSpecType", criteria.CustomeSpecType)); 

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                            Add(new TLCustomSpecTypeInfo(dr));
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        
        #endregion
        #endregion
    }
}
