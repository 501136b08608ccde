/*
 * Loads read-only lists of ReturnWarrantyInfo through the CSLA data portal. It can read every row
 * from Inventory.ReturnWarrantyGet or a filtered set from Inventory.ReturnWarrantyAllSearchGet.
 * The search overload of GetInfoList takes the filter values as separate arguments and packs them
 * into the private nested Criteria class, whose type steers the portal to
 * DataPortal_Fetch(Criteria). Both fetch methods open the list for adding, build one item per
 * reader row through the ReturnWarrantyInfo reader constructor, then lock the list again.
 */
using System;
using System.Security;
using System.Data;

using Csla;
using Csla.Data;
using FASTER.Application.Common;


namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class ReturnWarrantyInfoList : ReadOnlyListBase<ReturnWarrantyInfoList, ReturnWarrantyInfo>
    {
        #region  Factory Methods 


        /// <summary>
        /// Returns true, so neither GetInfoList overload throws its SecurityException.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Private so creation goes through the factory methods and the data portal.
        /// </summary>
        private ReturnWarrantyInfoList()
        { /* require use of factory method */ }

        public static ReturnWarrantyInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, 
			        "ReturnWarrantyInfoList"));
            
	        return DataPortal.Fetch<ReturnWarrantyInfoList>();
        }

        /// <summary>
        /// The nine arguments are copied into Criteria in the same order its constructor takes
        /// them. Swapping same-typed neighbours such as partNumber and partName, or dateStart and
        /// dateEnd, would still compile.
        /// </summary>
        public static ReturnWarrantyInfoList GetInfoList(
            int? documentID, string storeRoom, int vendorID, 
            string partNumber, string partName, DateTime? dateStart, 
            DateTime? dateEnd, bool exactMatch, bool includePartWaiting)
        {
            if (!CanGetObject())
                throw new SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, 
			        "ReturnWarrantyInfoList"));
            
	        return DataPortal.Fetch<ReturnWarrantyInfoList>(new Criteria(
                documentID, storeRoom, vendorID, partNumber, partName, 
                dateStart, dateEnd, exactMatch, includePartWaiting));
        }
        #endregion

        #region  Data Access 


        #region  Fetch 


        private void DataPortal_Fetch()
        {
            this.RaiseListChangedEvents = false;
            // Adding is refused while IsReadOnly is true, so it is cleared for the load. Change
            // events were disabled first so bound controls see no event per row.
            this.IsReadOnly = false;

            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // This is the procedure name the single-item ReturnWarrantyInfo fetch uses, but
                // here it is called without the @p_ReturnWarrantyID parameter.
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, 
                "Inventory.ReturnWarrantyGet"))
                {
                    using(var rdr = new NullableDataReader(cmd.ExecuteReader()))
	                {
		                while(rdr.Read())
                        {
				            // The constructor reads the row the reader is on; the while loop does
				            // the advancing.
				            var returnWarranty = new ReturnWarrantyInfo(rdr);
                            this.Add(returnWarranty);
                        }
		            }
                }
            }

            // Locked again before events resume, the reverse of the setup order.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Serializable because it travels through the data portal. It is nested and private, so
        /// only the search overload of GetInfoList can build one.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            /// <summary>
            /// Field initializers run before the constructor body, and the one constructor assigns
            /// every field, so these defaults never survive. For example, a null dateStart stays
            /// null rather than becoming the current local date.
            /// </summary>
            private readonly int? _documentID = 0;
            public int? DocumentID { get { return _documentID; } }

            private readonly string _partNumber = string.Empty;
            public string PartNumber { get { return _partNumber; } }

            private readonly string _partName = string.Empty;
            public string PartName { get { return _partName; } }

            private readonly DateTime? _dateStart = Function.GetCurrentLocalDate();
            public DateTime? DateStart
            {
                get
                {
                    // Returns Function.ToUtc of the stored value on each read, so the procedure
                    // receives the converted date.
                    return Function.ToUtc(_dateStart);
                }
            }

            private readonly DateTime? _dateEnd = Function.GetCurrentLocalDate();
            public DateTime? DateEnd
            {
                get
                {
                    return Function.ToUtc(_dateEnd);
                }
            }

            private readonly bool _exactMatch;
            public bool ExactMatch
            {
                get { return _exactMatch; }
            }

            private readonly string _storeroom;
            public string Storeroom
            {
                get { return _storeroom; }
            }

            private readonly int _vendorID;
            public int VendorID
            {
                get { return _vendorID; }
            }

            private readonly bool _includePartWaiting;
            public bool IncludePartWaiting 
            { 
                get { return _includePartWaiting; } 
            }

            public Criteria(int? documentID, string storeRoom, int vendorID, 
                string partNumber, string partName, DateTime? dateStart, 
                DateTime? dateEnd, bool exactMatch, bool includePartWaiting)
            {
                _documentID = documentID;
                _exactMatch = exactMatch;
                _storeroom = storeRoom;
                _vendorID = vendorID;
                _partNumber = partNumber;
                _partName = partName;
                _dateStart = dateStart;
                _dateEnd = dateEnd;
                _includePartWaiting = includePartWaiting;
            }
        }

        /// <summary>
        /// Mirrors the unfiltered fetch, but the Criteria fields become named parameters of the
        /// search procedure.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = cm.CreateCommand(
                    CommandType.StoredProcedure, "Inventory.ReturnWarrantyAllSearchGet"))
                {
                    // Parameters are added by name, ending with the current user's ID from
                    // Function.GetCurrentUserID, which Criteria does not hold. DateStart and
                    // DateEnd arrive through their ToUtc getters.
                    cmd.Parameters.Add(cm.CreateParameter("@p_DocumentID", criteria.DocumentID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_Storeroom", criteria.Storeroom));
                    cmd.Parameters.Add(cm.CreateParameter("@p_PartNumber", criteria.PartNumber));
                    cmd.Parameters.Add(cm.CreateParameter("@p_PartName", criteria.PartName));
                    cmd.Parameters.Add(cm.CreateParameter("@p_ReturnStartDate", criteria.DateStart));
                    cmd.Parameters.Add(cm.CreateParameter("@p_ReturnEndDate", criteria.DateEnd));
                    cmd.Parameters.Add(cm.CreateParameter("@p_VendorID", criteria.VendorID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_ExactMatch", criteria.ExactMatch));
                    cmd.Parameters.Add(cm.CreateParameter("@p_IncludePartWaiting", criteria.IncludePartWaiting));
		            cmd.Parameters.Add(cm.CreateParameter("@p_UserID", 
                        Function.GetCurrentUserID()));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (rdr.Read())
                        {
				            var returnWarranty = new ReturnWarrantyInfo(rdr);
                            this.Add(returnWarranty);
                        }
                    }
                }
            }

            // The list becomes read-only again before change events are switched back on.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion

        #endregion
    }
}
