using System;
using System.Linq;
using System.Text;
using Csla;
using Csla.Serialization;
using FASTER.Application.Common;
using System.Data;
using System.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// The part transfer status lookup table
    /// </summary>
    [Serializable()]
    public class IXLATOPartTransferStatusInfo : ReadOnlyBase<IXLATOPartTransferStatusInfo>
    {
        #region Business Methods

        #region Business Object variables (set at database)

        /// <summary>
        /// Define the business object variables, should be identical to those on the 
        /// database
        /// </summary>

        /// <summary>
        /// The identity for the record
        /// </summary>
        public int PartTransferStatusID
        {
            // Filled only by Fetch; there is no setter.
            get { return GetProperty(PartTransferStatusIDProperty); }
        }

        /// <summary>
        /// The part transfer status
        /// </summary>
        public string PartTransferStatus
        {
            get { return GetProperty(PartTransferStatusProperty); }
        }
        #endregion

        #region Property Definitions

        /// <summary>
        /// Define the property values
        /// </summary>
        private static readonly PropertyInfo<int> PartTransferStatusIDProperty = RegisterProperty<int>(typeof(IXLATOPartTransferStatusInfo), 
                                            new PropertyInfo<int>("PartTransferStatusID", "Part Transfer Status ID"));
        /// <summary>
        /// Unlike the other lookups this class does not override GetIdValue here, so identity comes
        /// from whatever the base class does.
        /// </summary>
        private static readonly PropertyInfo<string> PartTransferStatusProperty = RegisterProperty<string>(typeof(IXLATOPartTransferStatusInfo), 
                                            new PropertyInfo<string>("PartTransferStatus", "Part Transfer Status"));

        #endregion

        #endregion

        #region Factory Methods
        /// <summary>
        /// used to verify if the current principle if authorized to view this object
        /// </summary>
        /// <returns></returns>
       public static bool CanGetObject()
        {

            // Always true, so GetInfo never throws its security exception as written.
            bool canGet = true;

            return canGet;
        }

        /// <summary>
        /// Gets an existing <see cref="IXLATOPartTransferStatusInfo"/> object.
        /// </summary>
        /// <param name="PartTransferStatusID">The Id of the item to be retrieved.</param>
        /// <returns>A <see cref="IXLATOPartTransferStatusInfo"/> object.</returns>
        public static IXLATOPartTransferStatusInfo GetInfo(int PartTransferStatusID)
        {

            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOPartTransferStatusInfo"));

            // Lookup by key only; there is no lookup by status text.
            return DataPortal.Fetch<IXLATOPartTransferStatusInfo>(PartTransferStatusID);
        }

        #endregion

        #region Data Access - Fetch

        /// <summary>
        /// Called to Create a new <see cref="IXLATOPartTransferStatusInfo"/> object.
        /// </summary>
        private IXLATOPartTransferStatusInfo() { /* require use of factory method */ }

        /// <summary>
        /// Creates a <see cref="IXLATOPartTransferStatusInfo"/> object from the current row of the reader.
        /// </summary>
        /// <param name="dr">The data reader.</param>
        internal IXLATOPartTransferStatusInfo(NullableDataReader dr)
        {
            // The reader must already be on a row; this constructor does not advance it.
            Fetch(dr);
        }

        /// <summary>
        /// load object from database
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOPartTransferStatusGet"))
                {
                    // Without this parameter the same procedure returns all statuses for the list
                    // load.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartTransferStatusID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used; no row raises the error below.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.IXLATOPartTransferStatusInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="IXLATOPartTransferStatusInfo"/> object from the database, based on the given parameters.
        /// </summary>
        /// <param name="rdr">The data reader.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // There is no extended text for this table, so the order of these loads does not
            // matter.
            LoadProperty(PartTransferStatusIDProperty, rdr.GetInt32("PartTransferStatusID"));
            LoadProperty(PartTransferStatusProperty, rdr.GetString("PartTransferStatus"));
        }

        #endregion

    }

    /// <summary>
    /// the list of Part Transfer Status lookup
    /// </summary>
    [Serializable]
    public class IXLATOPartTransferStatusInfoList : ReadOnlyListBase<IXLATOPartTransferStatusInfoList, IXLATOPartTransferStatusInfo>
    {
        #region Factory Methods

        /// <summary>
        /// Always true, so the exception in GetInfoList never fires as written.
        /// </summary>
        public static bool CanGetObject()
        {

            bool canGet = true;

            return canGet;
        }

        /// <summary>
        /// Factory method. Loads a <see cref="IXLATOPartTransferStatusInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="IXLATOPartTransferStatusInfoList"/> collection.</returns>
        public static IXLATOPartTransferStatusInfoList GetInfoList()
        {

            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOPartTransferStatusInfoList"));

            // Cached through DataPortalCache, so a later call may return a list read earlier.
            return DataPortalCache.DataPortalFetch<IXLATOPartTransferStatusInfoList>();
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Called by Csla to Create a new <see cref="IXLATOPartTransferStatusInfoList"/> collection.
        /// </summary>
        /// <remarks>
        /// Do not use to create a Csla object. Use factory methods instead.
        /// </remarks>
        private IXLATOPartTransferStatusInfoList() { /* require use of factory method */ }

        /// <summary>
        /// Called by Csla to load the collection.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Events are paused and the list opened only while it is filled.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOPartTransferStatusGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // An empty result gives an empty list.
                        while (dr.Read())
                        {
                            IXLATOPartTransferStatusInfo x = new IXLATOPartTransferStatusInfo(dr);
                            this.Add(x);
                        }
                    }
                }
            }
            // Restored after the load so callers always get a read-only list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion

    }
}
