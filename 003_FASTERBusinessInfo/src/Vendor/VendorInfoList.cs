/*
 * Builds read-only lists of vendors, turning each returned row into a VendorInfo through that
 * class's internal reader constructor. Each public GetInfoList overload wraps its arguments in a
 * criteria value. The type of that value (none, int, bool, string, Criteria,
 * VendorCategoryStatusCriteria or VendorCriteria) tells the data portal which DataPortal_Fetch
 * overload to run. Each fetch runs one stored procedure and adds every returned row. Each one also
 * unlocks the list and mutes change notifications before adding, then restores both, so consumers
 * receive one finished list.
 */
using System;
using System.Data;

using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Vendor
{
    /// <summary>
    /// A serializable read-only list. Items are added only inside the fetch methods, while
    /// IsReadOnly is temporarily set to false.
    /// </summary>
    [Serializable]
    public class VendorInfoList : ReadOnlyListBase<VendorInfoList, VendorInfo>
    {
        #region " Criteria "

        /// <summary>
        /// Holds the credit-card lookup arguments in readonly fields set once by the constructor;
        /// being Serializable lets it travel through the data portal.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            #region " Member variables "

            private readonly int _creditCardID;
            private readonly int? _vendorStatusID;
            private readonly bool _isAssigned;

            #endregion
            #region " Properties "

            public int CreditCardID { get { return _creditCardID; } }

            public int? VendorStatusID { get { return _vendorStatusID; } }

            public bool IsAssigned { get { return _isAssigned; } }

            #endregion
            #region " Constructors "


            public Criteria(int creditCardID, int? vendorStatusID, bool isAssigned)
            {
                _creditCardID = creditCardID;
                _vendorStatusID = vendorStatusID;
                _isAssigned = isAssigned;
            }


            #endregion
        }

        #endregion

        /// <summary>
        /// Criteria for category-filtered lookups with optional status, code and name. Its distinct
        /// type routes the portal to DataPortal_Fetch(VendorCategoryStatusCriteria).
        /// </summary>
        [Serializable()]
        private class VendorCategoryStatusCriteria
        {
            #region Member variables
            
            private readonly int? _vendorStatusID;            
            private readonly string _category;
            private readonly string _vendorCode;
            private readonly string _vendorName;
            #endregion

            #region Properties

            public int? VendorStatusID { get { return _vendorStatusID; } }
            public string Category { get { return _category; } }

            public string VendorCode { get { return _vendorCode; } }
            public string VendorName { get { return _vendorName; } }

            #endregion
            #region Constructors
            /// <summary>
            /// The parameter order is category first, then status, code and name, which differs
            /// from the field order. GetInfoList passes the arguments in this same order.
            /// </summary>
            public VendorCategoryStatusCriteria(string category, int? vendorStatusID,string vendorCode,string vendorName)
            {
                _vendorStatusID = vendorStatusID;
                _category = category;
                _vendorCode = vendorCode; ;
                _vendorName = vendorName;
            }
            #endregion
        }

        /// <summary>
        /// Web API criteria, filled by an object initializer. VendorStatusID is a plain int rather
        /// than int?, so a value, 0 if not set, always goes to the procedure.
        /// </summary>
        [Serializable()]
        private class VendorCriteria : CriteriaBase<VendorCriteria> {
            #region " Properties "
            public static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(c => c.VendorCode);
            /// <summary>
            /// Gets the Vendor Code.
            /// </summary>
            public string VendorCode
            {
                get { return ReadProperty(VendorCodeProperty); }
                set { LoadProperty(VendorCodeProperty, value); }
            }

            public static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(c => c.VendorName);
            /// <summary>
            /// Gets the Vendor Name.
            /// </summary>
            public string VendorName
            {
                get { return ReadProperty(VendorNameProperty); }
                set { LoadProperty(VendorNameProperty, value); }
            }

            public static readonly PropertyInfo<int> VendorStatusIDProperty = RegisterProperty<int>(c => c.VendorStatusID);
            /// <summary>
            /// Gets the Vendor Status ID.
            /// </summary>
            public int VendorStatusID
            {
                get { return ReadProperty(VendorStatusIDProperty); }
                set { LoadProperty(VendorStatusIDProperty, value); }
            }            
            #endregion
        }

        /// <summary>
        /// Private, so lists come only from the factory methods through the data portal.
        /// </summary>
        private VendorInfoList()
        {
            /* require use of factory methods */
        }

        #region Factory Methods

        /// <summary>
        /// Always returns true, so none of the factory guards throw SecurityException while the
        /// code reads this way.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// With no criteria, the portal runs DataPortal_Fetch(), which calls Vendor.VendorGet with
        /// no parameters.
        /// </summary>
        public static VendorInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                  string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorInfoList"));

            return DataPortal.Fetch<VendorInfoList>();
        }

        public static VendorInfoList GetInfoList(int vendorStatusID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                  string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorInfoList"));

            return DataPortal.Fetch<VendorInfoList>(vendorStatusID);
        }

        /// <summary>
        /// A call with one string binds here rather than to the four-argument overload, because C#
        /// prefers the overload that needs no default arguments filled in. It reaches
        /// DataPortal_Fetch(string).
        /// </summary>
        public static VendorInfoList GetInfoList(string vendorCategory)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                  string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorInfoList"));

            return DataPortal.Fetch<VendorInfoList>(vendorCategory);
        }

        public static VendorInfoList GetInfoList(int creditCardID, int? vendorStatusID, bool isAssigned)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                  string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorInfoList"));

            return DataPortal.Fetch<VendorInfoList>(new Criteria(creditCardID, vendorStatusID, isAssigned));
        }

        /// <summary>
        /// A bool argument routes to DataPortal_Fetch(bool), which runs Vendor.ReorderVendorGet
        /// instead of Vendor.VendorGet.
        /// </summary>
        public static VendorInfoList GetInfoList(bool isReorderList)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                  string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorInfoList"));

            return DataPortal.Fetch<VendorInfoList>(isReorderList);
        }

        /// <summary>
        /// vendorCode and vendorName default to null. All four values, nulls included, are passed
        /// to CreateParameter in DataPortal_Fetch(VendorCategoryStatusCriteria).
        /// </summary>
        public static VendorInfoList GetInfoList(string vendorCategory, int? vendorStatusID,string vendorCode=null,string vendorName=null)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                  string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorInfoList"));

            return DataPortal.Fetch<VendorInfoList>(new VendorCategoryStatusCriteria(vendorCategory, vendorStatusID,vendorCode,vendorName));
        }

       //web api list
        public static VendorInfoList GetInfoList(string vendorCode, string vendorName, int vendorStatusID)
        {
            // The VendorCriteria type sends this call to the fetch that runs webapi.VendorGet.
            return DataPortal.Fetch<VendorInfoList>(new VendorCriteria { VendorCode = vendorCode, VendorName = vendorName, VendorStatusID = vendorStatusID});
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Fetches every row from Vendor.VendorGet with no filter. IsReadOnly is lifted first
        /// because ReadOnlyListBase refuses Add while read-only, and list-changed events stay muted
        /// so there is no event for each row. Both flags are set back after the using blocks close.
        /// </summary>
        private void DataPortal_Fetch()
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorGet"))
                {
                    // CommandTimeout is set to 0 here and in every other list fetch except the
                    // VendorCriteria one, where the command keeps its default.
                    cmd.CommandTimeout = 0;
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            // Each row is mapped by VendorInfo's Fetch, so this procedure's rows
                            // must carry every column that Fetch reads.
                            Add(new VendorInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        /// <summary>
        /// Selected for a bool criteria. It runs Vendor.ReorderVendorGet and otherwise follows the
        /// same unlock, add and relock steps.
        /// </summary>
        private void DataPortal_Fetch(bool criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Vendor.ReorderVendorGet"))
                {
                    cmd.CommandTimeout = 0;                   
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new VendorInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        private void DataPortal_Fetch(int criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_VendorStatusID", criteria));
                    cmd.CommandTimeout = 0;
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new VendorInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
		/// <summary>
		/// Runs Vendor.VendorWithCategoryGet with only the category parameter. The same procedure
		/// serves DataPortal_Fetch(VendorCategoryStatusCriteria), which also sends status, code and
		/// name.
		/// </summary>
		private void DataPortal_Fetch(string criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorWithCategoryGet"))
                {
					cmd.Parameters.Add(cm.CreateParameter("@p_VendorCategory", criteria));
					cmd.CommandTimeout = 0;
					
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new VendorInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// The credit-card lookup on Vendor.VendorGet. The credit card ID and IsAssigned are always
        /// sent; status is sent only when it has a value.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorGet"))
                {
                    cmd.Parameters.Add(cm.CreateParameter("@p_CreditCardID", criteria.CreditCardID));
                    // With a null status, the parameter is left out of the call entirely rather
                    // than sent.
                    if (criteria.VendorStatusID.HasValue)
                    {
                        cmd.Parameters.Add(cm.CreateParameter("@p_VendorStatusID", criteria.VendorStatusID));
                    }
                    cmd.Parameters.Add(cm.CreateParameter("@p_IsAssigned", criteria.IsAssigned));
                    cmd.CommandTimeout = 0;
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new VendorInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }


        private void DataPortal_Fetch(VendorCategoryStatusCriteria vendorCategoryStatusCriteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorWithCategoryGet"))
                {                    
                    cmd.Parameters.Add(cm.CreateParameter("@p_VendorStatusID", vendorCategoryStatusCriteria.VendorStatusID));                    
                    cmd.Parameters.Add(cm.CreateParameter("@p_VendorCategory", vendorCategoryStatusCriteria.Category));
                    cmd.Parameters.Add(cm.CreateParameter("@p_VendorCode",vendorCategoryStatusCriteria.VendorCode));
                    cmd.Parameters.Add(cm.CreateParameter("@p_VendorName",vendorCategoryStatusCriteria.VendorName));
                  
                    cmd.CommandTimeout = 0;
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new VendorInfo(dr));
                        }
                    }
                }
            }

            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        //web api list
        private void DataPortal_Fetch(VendorCriteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Runs webapi.VendorGet rather than Vendor.VendorGet, sending code, name and the
                // int status. The rows still pass through VendorInfo's Fetch, so they need the
                // same columns.
                using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "webapi.VendorGet"))
                {                   
                    cmd.Parameters.Add(cm.CreateParameter("@p_VendorCode", criteria.VendorCode));
                    cmd.Parameters.Add(cm.CreateParameter("@p_VendorName", criteria.VendorName));
                    cmd.Parameters.Add(cm.CreateParameter("@p_VendorStatusID", criteria.VendorStatusID));                    
                   
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new VendorInfo(dr));
                        }
                    }
                }
            }
            // An empty result leaves an empty read-only list rather than throwing, unlike
            // VendorInfo's single-row fetches.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
