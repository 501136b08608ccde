/*
 * Loads a read-only collection of VendorPartInfo rows from the Inventory.VendorPartNumberGet
 * stored procedure. Each public factory packs its arguments into a PartCriteria or passes a bare
 * int, and the data portal hands that value to the DataPortal_Fetch overload whose parameter type
 * matches it. Each fetch mutes list-change events and unlocks the list, adds one VendorPartInfo
 * per reader row, then relocks it and turns events back on. The nested PartCriteria only carries
 * values, and PartID and VendorID decide which procedure parameters are sent.
 */
using System;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// VendorPartInfoList (read only list)<br/>
    /// This is a generated base class of <see cref="VendorPartInfoList"/> business object.
    /// </summary>
    /// <remarks>
    /// This class is a root collection.
    /// </remarks>
    [Serializable]
    public class VendorPartInfoList : Csla.ReadOnlyListBase<VendorPartInfoList, VendorPartInfo>
    {
        #region Constructor

        /// <summary>
        /// Callers must go through the factories, and the data portal still builds the instance
        /// through this constructor before it runs a fetch overload.
        /// </summary>
        private VendorPartInfoList()
        { /* Require use of factory method */ }
        #endregion

        #region Business Methods

        /// <summary>
        /// Determines whether the collection can be retrieved.
        /// </summary>
        /// <returns>true if the collection can be retrieved; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            // Always true, so the SecurityException guards in the factories below cannot fire as
            // written.
            return true;
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="VendorPartInfoList"/> collection.
        /// </summary>
        /// <param name="partID">The Part ID.</param>
        /// <returns>A reference to the fetched <see cref="VendorPartInfoList"/> collection.</returns>
        public static VendorPartInfoList GetInfoList(int partID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorPartInfoList"));

            // VendorID and IsObsolete stay null here. A nonzero part sends @p_PartID plus a null
            // @p_VendorID value. GetInfoList(0) finds PartID 0 and VendorID null, so it falls to
            // the search-string branch with three empty strings.
            return Csla.DataPortal.Fetch<VendorPartInfoList>(new PartCriteria(partID));
        }

        public static VendorPartInfoList GetInfoList(int vendorID, int partID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorPartInfoList"));

            // If partID is 0, this criteria goes down the vendor-only branch, because VendorID is
            // set.
            return Csla.DataPortal.Fetch<VendorPartInfoList>(new PartCriteria(vendorID, partID));
        }

        public static VendorPartInfoList GetList(int vendorID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorPartInfoList"));

            // A bare int selects the DataPortal_Fetch(int) overload rather than the PartCriteria
            // one, so only @p_VendorID is sent and @p_IsObsolete never is.
            return Csla.DataPortal.Fetch<VendorPartInfoList>(vendorID);
        }

        public static VendorPartInfoList GetList(string vendorPartNumber, string storeRoom, string partStatus)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorPartInfoList"));

            // PartID stays 0 and VendorID stays null, so the fetch takes the third branch. Null
            // arguments replace the empty-string defaults.
            return Csla.DataPortal.Fetch<VendorPartInfoList>(new PartCriteria(vendorPartNumber, storeRoom, partStatus));
        }
        
        public static VendorPartInfoList GetInfoList(int vendorID, int partID, bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorPartInfoList"));

            // The int and bool widen to int? and bool?, so VendorID is never null here and
            // @p_IsObsolete is always added.
            return Csla.DataPortal.Fetch<VendorPartInfoList>(new PartCriteria(vendorID, partID, isObsolete));
        }

        public static VendorPartInfoList GetInfoList(int vendorID, bool isObsolete)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorPartInfoList"));

            // Same vendor-only branch as GetList(int vendorID), but through the PartCriteria
            // overload, so the obsolete flag is sent as well.
            return Csla.DataPortal.Fetch<VendorPartInfoList>(new PartCriteria(vendorID, isObsolete));
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="VendorPartInfoList"/> collection from the database.
        /// </summary>
        /// <param name="criteria">The fetch criteria.</param>
        private void DataPortal_Fetch(PartCriteria criteria)
        {
            // Add is only allowed while the list is writable. Muting events stops bound controls
            // from refreshing on every row.
            RaiseListChangedEvents = false;
            IsReadOnly = false;                        
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cm = mgr.CreateCommand(CommandType.StoredProcedure, "Inventory.VendorPartNumberGet"))
                {
                    // PartID decides which parameter set goes to the procedure. Nonzero sends part
                    // and vendor. Zero with a vendor sends the vendor alone, and otherwise the
                    // three search strings. Both sets are never sent together.
                    if (criteria.PartID != 0)
                    {
                        cm.Parameters.Add(mgr.CreateParameter("@p_PartID", criteria.PartID));
                        cm.Parameters.Add(mgr.CreateParameter("@p_VendorID", criteria.VendorID));
                    }
                    else if (criteria.VendorID != null)
                    {
                        cm.Parameters.Add(mgr.CreateParameter("@p_VendorID", criteria.VendorID));
                    }
                    else
                    {
                        cm.Parameters.Add(mgr.CreateParameter("@p_VendorPartNumber", criteria.VendorPartNumber));
                        cm.Parameters.Add(mgr.CreateParameter("@p_StoreRoom", criteria.StoreRoom));
                        cm.Parameters.Add(mgr.CreateParameter("@p_PartStatus", criteria.PartStatus));
                    }

                    // Only the two constructors that take isObsolete can set this. The part-only,
                    // vendor-plus-part and search-string criteria leave it null, so no
                    // @p_IsObsolete parameter is added for them.
                    if(criteria.IsObsolete != null)
                    {
                        cm.Parameters.Add(mgr.CreateParameter("@p_IsObsolete", criteria.IsObsolete));
                    }

                    // A result with no rows leaves the list empty rather than throwing.
                    using (var dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new VendorPartInfo(dr));
                        }
                    }
                }
            }
            // Relocked only after the last row, so callers always receive a read-only list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cm = mgr.CreateCommand(CommandType.StoredProcedure, "Inventory.VendorPartNumberGet"))
                {
                    cm.Parameters.Add(mgr.CreateParameter("@p_VendorID", criteria));

                    using (var dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new VendorPartInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;

            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cm = mgr.CreateCommand(CommandType.StoredProcedure, "Inventory.VendorPartNumberGet"))
                {
                    cm.Parameters.Add(mgr.CreateParameter("@p_IsObsolete", criteria));

                    using (var dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new VendorPartInfo(dr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion

        #region Nested Types

        /// <summary>
        /// The criteria object is passed to the data portal, which needs to be able to serialize
        /// it.
        /// </summary>
        [Serializable]
        private class PartCriteria
        {
            private readonly int _partID;
            /// <summary>
            /// Nullable so that no vendor can be told apart from vendor 0. The fetch tests for
            /// null, not zero, so PartCriteria(0, false) still takes the vendor-only branch and
            /// sends vendor 0.
            /// </summary>
            private readonly int? _vendorID;
            /// <summary>
            /// These empty-string defaults only last until the string constructor overwrites them,
            /// possibly with null.
            /// </summary>
            private readonly string _vendorPartNumber = string.Empty;
            private readonly string _storeRoom = string.Empty;
            private readonly string _partStatus = string.Empty;
            private readonly bool? _isObsolete;

            public int PartID
            {
                get { return _partID; }
            }

            public int? VendorID
            {
                get { return _vendorID; }
            }

            public string VendorPartNumber
            {
                get { return _vendorPartNumber; }
            }

            public string StoreRoom
            {
                get { return _storeRoom; }
            }

            public string PartStatus
            {
                get { return _partStatus; }
            }

            public bool? IsObsolete
            {
                get { return _isObsolete; }
            }

            /// <summary>
            /// Sets only PartID, leaving VendorID and IsObsolete null.
            /// </summary>
            public PartCriteria(int partID)
            {
                _partID = partID;
            }

            public PartCriteria(int vendorID, int partID)
            {
                _partID = partID;
                _vendorID = vendorID;
            }

            public PartCriteria(int? vendorID, int partID, bool? isObsolete)
            {
                _vendorID = vendorID;
                _partID = partID;
                _isObsolete = isObsolete; 
            }

            /// <summary>
            /// PartID is left at 0, which sends this criteria down the vendor-only branch of the
            /// fetch.
            /// </summary>
            public PartCriteria(int vendorID, bool? isObsolete)
            {
                _vendorID = vendorID;
                _isObsolete = isObsolete;
            }

            /// <summary>
            /// Leaves PartID at 0 and VendorID null, which is the only combination that reaches the
            /// search-string parameters.
            /// </summary>
            public PartCriteria(string vendorPartNumber, string storeRoom, string partStatus)
            {
                _vendorPartNumber = vendorPartNumber;
                _storeRoom = storeRoom;
                _partStatus = partStatus;
            }
        }

        #endregion
    }
}
