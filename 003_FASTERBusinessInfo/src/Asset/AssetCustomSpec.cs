/*
 * Loads read-only asset custom specification records from the database through the CSLA data
 * portal. It can fetch a single record by its ID, or a list of all records, the records for one
 * asset, or the records for one asset and category. Public static factories check CanGetObject and
 * then call DataPortal.Fetch, which runs the private DataPortal_Fetch overload whose parameter
 * type matches the criteria passed in. Each overload runs a stored procedure and passes the open
 * reader to AssetCustomSpecInfo's Fetch, which copies one row's columns into the managed
 * properties. The list overloads unlock the list, add one item per row and then lock it again, so
 * callers receive the collection read-only.
 */
using System;
using System.Text;
using FASTER.Application.Common;
using System.Security;
using System.Security.Permissions;
using Csla;

namespace FASTER.BusinessInfo.Asset
{
    /// <summary>
    /// Class for Asset Custom Specification
    /// </summary>
    [Serializable()]
    public class AssetCustomSpecInfo : ReadOnlyBase<AssetCustomSpecInfo>
    {
        #region Attribute

        /// <summary>
        /// Each PropertyInfo is registered once per type and is the key that GetProperty and
        /// LoadProperty use for that value; the first constructor argument is the property name and
        /// the second is its friendly display name.
        /// </summary>
        private static readonly PropertyInfo<int> CustomSpecIDProperty =
            RegisterProperty(typeof(AssetCustomSpecInfo), new PropertyInfo<int>("CustomSpecID", "Custom Specification ID"));

        private static readonly PropertyInfo<int> AssetIDProperty =
            RegisterProperty(typeof(AssetCustomSpecInfo), new PropertyInfo<int>("AssetID", "Asset ID"));

        private static readonly PropertyInfo<int> CustomSpecCategoryIDProperty =
            RegisterProperty(typeof(AssetCustomSpecInfo), new PropertyInfo<int>("CustomSpecCategoryID", "Custom Specification Category ID"));

        private static readonly PropertyInfo<int> CustomSpecTypeIDProperty =
            RegisterProperty(typeof(AssetCustomSpecInfo), new PropertyInfo<int>("CustomSpecTypeID", "Custom Specification Type ID"));

        private static readonly PropertyInfo<string> CustomSpecTextProperty =
            RegisterProperty(typeof(AssetCustomSpecInfo), new PropertyInfo<string>("CustomSpecText", "Custom Specification Text"));

        private static readonly PropertyInfo<string> CustomSpecNumberProperty =
            RegisterProperty(typeof(AssetCustomSpecInfo), new PropertyInfo<string>("CustomSpecNumber", "Custom Specification Number"));

        private static readonly PropertyInfo<string> CustomSpecDescProperty =
            RegisterProperty(typeof(AssetCustomSpecInfo), new PropertyInfo<string>("CustomSpecDesc", "Custom Specification Description"));

        /// <summary>
        /// Quantity is a nullable decimal, so a row without a quantity can load as null instead of
        /// a number.
        /// </summary>
        private static readonly PropertyInfo<decimal?> CustomSpecQtyProperty =
            RegisterProperty(typeof(AssetCustomSpecInfo), new PropertyInfo<decimal?>("CustomSpecQty", "Custom Specification Quantity"));

        private static readonly PropertyInfo<string> CustomSpecCategoryProperty =
            RegisterProperty(typeof(AssetCustomSpecInfo), new PropertyInfo<string>("CustomSpecCategory", "Custom Specification Category"));

        private static readonly PropertyInfo<string> CustomSpecTypeProperty =
            RegisterProperty(typeof(AssetCustomSpecInfo), new PropertyInfo<string>("CustomSpecType", "Custom Specification Type"));

        #endregion

        #region Property

        /// <summary>
        /// Every property exposes only a getter; values are set solely by LoadProperty inside
        /// Fetch, which keeps the object read-only after loading.
        /// </summary>
        public int CustomSpecID
        {
            get { return GetProperty(CustomSpecIDProperty); }
        }

        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
        }

        public int CustomSpecCategoryID
        {
            get { return GetProperty(CustomSpecCategoryIDProperty); }
        }

        public int CustomSpecTypeID
        {
            get { return GetProperty(CustomSpecTypeIDProperty); }
        }

        public string CustomSpecText
        {
            get { return GetProperty(CustomSpecTextProperty); }
        }

        public string CustomSpecNumber
        {
            get { return GetProperty(CustomSpecNumberProperty); }
        }

        public string CustomSpecDesc
        {
            get { return GetProperty(CustomSpecDescProperty); }
        }

        public decimal? CustomSpecQty
        {
            get { return GetProperty(CustomSpecQtyProperty); }
        }

        public string CustomSpecCategory
        {
            get { return GetProperty(CustomSpecCategoryProperty); }
        }

        public string CustomSpecType
        {
            get { return GetProperty(CustomSpecTypeProperty); }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// The private parameterless constructor lets the data portal create the instance it fills
        /// through DataPortal_Fetch(int), while callers must go through Get.
        /// </summary>
        private AssetCustomSpecInfo() { }

        /// <summary>
        /// Builds an item from a reader already positioned on a row, so AssetCustomSpecInfoList can
        /// fill its items without a second query per row.
        /// </summary>
        internal AssetCustomSpecInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Returns true unconditionally, so the SecurityException branch in Get is not reached as
        /// the code stands.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        public static AssetCustomSpecInfo Get(int customSpecID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "AssetCustomSpecInfo"));
            return DataPortal.Fetch<AssetCustomSpecInfo>(customSpecID);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Supplies CustomSpecID as the identity value that the CSLA base class asks for.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(CustomSpecIDProperty);
        }

        /// <summary>
        /// The data portal calls this for Get. Only the first result row is read, and an empty
        /// result throws DataPortalException with the AssetCustomSpecInfoGet message instead of
        /// returning an unloaded object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // The nested using blocks dispose the reader, then the command, then the connection
            // manager, even when Fetch fails or the throw below exits early.
            using (ZennotiaConnectionManager sqlm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cm = sqlm.CreateCommand(System.Data.CommandType.StoredProcedure
                    , "faster.AssetCustomSpecGet"))
                {
                    cm.Parameters.Add(sqlm.CreateParameter("@p_CustomSpecID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.AssetCustomSpecInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Reads each column by name rather than by position. Text, category and type use
        /// GetString, while number and description use GetNullableString and quantity uses
        /// GetNullableDecimal, matching which properties may hold null.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(CustomSpecIDProperty, rdr.GetInt32("CustomSpecID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(CustomSpecCategoryIDProperty, rdr.GetInt32("CustomSpecCategoryID"));
            LoadProperty(CustomSpecTypeIDProperty, rdr.GetInt32("CustomSpecTypeID"));
            LoadProperty(CustomSpecTextProperty, rdr.GetString("CustomSpecText"));
            LoadProperty(CustomSpecNumberProperty, rdr.GetNullableString("CustomSpecNumber"));
            LoadProperty(CustomSpecDescProperty, rdr.GetNullableString("CustomSpecDesc"));
            LoadProperty(CustomSpecQtyProperty, rdr.GetNullableDecimal("CustomSpecQty"));
            LoadProperty(CustomSpecCategoryProperty, rdr.GetString("CustomSpecCategory"));
            LoadProperty(CustomSpecTypeProperty, rdr.GetString("CustomSpecType"));
        }

        #endregion
    }

    /// <summary>
    /// Read-only collection of AssetCustomSpecInfo items. Its three GetInfoList factories select
    /// all rows, the rows for one asset, or the rows for one asset and category.
    /// </summary>
    [Serializable()]
    public class AssetCustomSpecInfoList : ReadOnlyListBase<AssetCustomSpecInfoList, AssetCustomSpecInfo>
    {
        #region Constructor

        /// <summary>
        /// Private, so lists are created only through the GetInfoList factories and the data
        /// portal.
        /// </summary>
        private AssetCustomSpecInfoList() { }

        #endregion

        #region Criteria

        /// <summary>
        /// Carries the asset ID and the category together because the data portal takes a single
        /// criteria object; the Criteria type is what routes the fetch to
        /// DataPortal_Fetch(Criteria). It is Serializable so it can pass through the portal.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _assetID;
            public int AssetID { get { return _assetID; } }

            private readonly string _customSpecCategory = string.Empty;
            public string CustomSpecCategory { get { return _customSpecCategory; } }

            /// <summary>
            /// With this constructor, AssetID is 0 and CustomSpecCategory keeps the empty string
            /// from its initializer.
            /// </summary>
            public Criteria() { }

            /// <summary>
            /// Stores customSpecCategory exactly as given, so a null argument replaces the
            /// empty-string default with null.
            /// </summary>
            public Criteria(int assetID, string customSpecCategory)
            {
                _assetID = assetID;
                _customSpecCategory = customSpecCategory;
            }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Returns true unconditionally, so none of the three factories below throws
        /// SecurityException as written.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Passes no criteria, so the portal runs the parameterless DataPortal_Fetch and the list
        /// holds every row that faster.AssetCustomSpecGetAll yields.
        /// </summary>
        public static AssetCustomSpecInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "AssetCustomSpecInfoList"));
            return DataPortal.Fetch<AssetCustomSpecInfoList>();
        }

        public static AssetCustomSpecInfoList GetInfoList(int assetID, string customSpecCategory)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "AssetCustomSpecInfoList"));
            return DataPortal.Fetch<AssetCustomSpecInfoList>(new Criteria(assetID, customSpecCategory));
        }

        /// <summary>
        /// The int is passed unwrapped, so the portal picks DataPortal_Fetch(int) rather than the
        /// Criteria overload.
        /// </summary>
        public static AssetCustomSpecInfoList GetInfoList(int assetID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "AssetCustomSpecInfoList"));
            return DataPortal.Fetch<AssetCustomSpecInfoList>(assetID);
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch()
        {
            // Change events are suppressed and the read-only lock is lifted so Add can run for
            // each row without notifying bound listeners. Both settings are restored, in reverse
            // order, once the reader is exhausted.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager sqlm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cm = sqlm.CreateCommand(System.Data.CommandType.StoredProcedure,
                    "faster.AssetCustomSpecGetAll"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each row becomes a new item built by the internal reader
                            // constructor, and Add appends it, so the list keeps the procedure's
                            // row order.
                            AssetCustomSpecInfo dpInfo = new AssetCustomSpecInfo(dr);
                            Add(dpInfo);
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
            using (ZennotiaConnectionManager sqlm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cm = sqlm.CreateCommand(System.Data.CommandType.StoredProcedure,
                    "faster.AssetCustomSpecGetAllByAssetID"))
                {
                    cm.Parameters.Add(sqlm.CreateParameter("@p_AssetID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            AssetCustomSpecInfo dpInfo = new AssetCustomSpecInfo(dr);
                            Add(dpInfo);
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Sends both criteria values to faster.AssetCustomSpecGetAllByCategory. As in the other
        /// overloads, zero rows produce an empty list.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager sqlm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cm = sqlm.CreateCommand(System.Data.CommandType.StoredProcedure,
                    "faster.AssetCustomSpecGetAllByCategory"))
                {
                    cm.Parameters.Add(sqlm.CreateParameter("@p_AssetID", criteria.AssetID));
                    cm.Parameters.Add(sqlm.CreateParameter("@p_CustomSpecCategory", criteria.CustomSpecCategory));

                    using (NullableDataReader dr = new NullableDataReader(cm.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            AssetCustomSpecInfo dpInfo = new AssetCustomSpecInfo(dr);
                            Add(dpInfo);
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
