/*
 * Loads read-only lists of AssetMeterInfo rows through the CSLA data portal. Each public factory
 * first checks CanGetObject and then calls DataPortal.Fetch. Most factories pass a private
 * criteria object, and CSLA runs the private DataPortal_Fetch overload whose parameter type
 * matches it, so the criteria class chosen decides which stored procedure parameters are sent.
 * Every fetch overload follows the same order: silence list-change events, unlock the list, turn
 * each result row into a new AssetMeterInfo, then relock the list and restore events. All
 * overloads run faster.AssetMeterGet except the web service overload, which runs
 * faster.AssetMeterDescGet.
 */
using System;
using System.Security;
using System.Data;
using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
    #region AssetMeterInfoList

    /// <summary>
    /// AssetMeterInfoList (read only list).<br/>
    /// An AssetMeterInfoList defines a list of AssetMeterInfo's.
    /// </summary>
    [Serializable()]
    public class AssetMeterInfoList : Csla.ReadOnlyListBase<AssetMeterInfoList, AssetMeterInfo>
    {
        #region Authorization Rules

        /// <summary>
        /// Determines whether the current user can get a AssetMeterInfoList object.
        /// </summary>
        /// <returns>A value indicating whether the user can get the object.</returns>
        public static bool CanGetObject()
        {
            // Returns true with no condition, so the guard in every factory below passes and no
            // SecurityException is thrown; making this return false would block every factory in
            // the class.
            return true;
        }

        #endregion

        #region CriteriaClasses

        [Serializable()]
        //----- Parameterized stored procedure criteria class
        private class Criteria
        {

            #region Declarations

            /// <summary>
            /// Readonly and set once in the constructor, so a criteria object cannot change after
            /// it is handed to the data portal.
            /// </summary>
            private readonly int _documentID;

            public int DocumentID
            {
                get { return _documentID; }
            }


            #endregion

            #region Constructors

            /// <summary>
            /// Constructs criteria.
            /// </summary>
            public Criteria(int documentID)
            {
                _documentID = documentID;
            }

            #endregion

        }

        [Serializable()]
        //----- Parameterized stored procedure criteria class
        private class RepairGroupComponentActionCriteria
        {

            #region Declarations

            private readonly int _documentID;
            private readonly int _repairGroupComponentActionID;

            public int DocumentID
            {
                get { return _documentID; }
            }
            public int RepairGroupComponentActionID
            {
                get { return _repairGroupComponentActionID; }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Constructs criteria.
            /// </summary>
            public RepairGroupComponentActionCriteria(int documentID, int repairGroupComponentActionID)
            {
                _documentID = documentID;
                _repairGroupComponentActionID = repairGroupComponentActionID;
            }

            #endregion

        }

        private class AsserIDAndIsActiveCriteria
        {

            #region Declarations

            private readonly int _assetID;
            private readonly bool _isActive;

            public int AssetID
            {
                get { return _assetID; }
            }

            public bool IsActive
            {
                get { return _isActive; }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Constructs criteria.
            /// </summary>
            public AsserIDAndIsActiveCriteria(int assetID, bool isActive)
            {
                _assetID = assetID;
                _isActive = isActive;
            }

            #endregion
        }

        private class AssetIDAndMeterDescCriteria
        {

            #region Declarations

            private readonly int _assetID;
            /// <summary>
            /// The string.Empty initializer is always overwritten by the constructor, so a null
            /// argument stays null.
            /// </summary>
            private readonly string _commaSeparatedMeterDescs = string.Empty;

            public int AssetID
            {
                get { return _assetID; }
            }

            public string CommaSeparatedMeterDescs
            {
                get { return _commaSeparatedMeterDescs; }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Constructs criteria.
            /// </summary>
            public AssetIDAndMeterDescCriteria(int assetID, string commaSeparatedMeterDescs)
            {
                _assetID = assetID;
                _commaSeparatedMeterDescs = commaSeparatedMeterDescs;
            }

            #endregion
        }
        
        /// <summary>
        /// Holds only an asset ID, just as a plain int would, but as a separate type it makes the
        /// data portal pick the overload that runs faster.AssetMeterDescGet instead of
        /// faster.AssetMeterGet.
        /// </summary>
        private class WebServiceCriteria
        {

            #region Declarations

            private readonly int _assetID;

            public int AssetID
            {
                get { return _assetID; }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// Constructs criteria.
            /// </summary>
            public WebServiceCriteria(int assetID)
            {
                _assetID = assetID;
            }

            #endregion
        }


        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="AssetMeterInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="AssetMeterInfoList"/> collection.</returns>
        public static AssetMeterInfoList GetInfoList(int assetID)
        {
            // The permission check runs before any data access, so a denied caller never opens a
            // connection.
            if (!AssetMeterInfoList.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetMeterInfoList"));

            // Passes the asset ID wrapped in an object array as the fetch criteria instead of a
            // criteria class.
            return Csla.DataPortal.Fetch<AssetMeterInfoList>(new object[]{assetID});
        }

        /// <summary>
        /// Returns meters of one asset filtered by a caller-supplied comma separated list of
        /// descriptions.
        /// </summary>
        public static AssetMeterInfoList GetInfoList(int assetID, string commaSeparatedMeterDescs)
        {
            if (!AssetMeterInfoList.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetMeterInfoList"));

            return Csla.DataPortal.Fetch<AssetMeterInfoList>(new AssetIDAndMeterDescCriteria(assetID, commaSeparatedMeterDescs));
        }

        /// <summary>
        /// Returns the meters tied to a document, using only the document ID.
        /// </summary>
        public static AssetMeterInfoList GetInfoListByDocumentID(int documentID)
        {
            if (!AssetMeterInfoList.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetMeterInfoList"));

            return Csla.DataPortal.Fetch<AssetMeterInfoList>(new Criteria(documentID));
        }

        /// <summary>
        /// Narrows the document lookup further by a repair group component action ID; both values
        /// are sent to the procedure together.
        /// </summary>
        public static AssetMeterInfoList GetInfoListByDocumentIDAndRepairGroupComponentActionID(int documentID, int repairGroupComponentActionID)
        {
            if (!AssetMeterInfoList.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetMeterInfoList"));

            return Csla.DataPortal.Fetch<AssetMeterInfoList>(new RepairGroupComponentActionCriteria(documentID, repairGroupComponentActionID));
        }
        
        /// <summary>
        /// Because this overload takes a bool and the one above takes a string, the second
        /// argument's type decides which criteria class, and therefore which parameters, are used.
        /// </summary>
        public static AssetMeterInfoList GetInfoList(int assetID, bool isActive)
        {
            if (!AssetMeterInfoList.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetMeterInfoList"));

            return Csla.DataPortal.Fetch<AssetMeterInfoList>(new AsserIDAndIsActiveCriteria(assetID, isActive));
        }


        /// <summary>
        /// Same asset ID input as GetInfoList(int), but it reaches a different stored procedure and
        /// a different AssetMeterInfo constructor.
        /// </summary>
        public static AssetMeterInfoList GetInfoListForWebService(int assetID)
        {
            if (!AssetMeterInfoList.CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetMeterInfoList"));

            return Csla.DataPortal.Fetch<AssetMeterInfoList>(new WebServiceCriteria(assetID));
        }
        #endregion

        #region Data Access Portal

        /// <summary>
        /// Loads a <see cref="AssetMeterInfoList"/> collection from the database.
        /// </summary>
        /// <param name="criteria">The fetch criteria.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // Turning events off first keeps bound controls from receiving one ListChanged
            // notification for every row added.
            this.RaiseListChangedEvents = false;
            // A read-only list rejects Add, so it must be unlocked before rows are loaded.
            this.IsReadOnly = false;

            // The context, command and reader are disposed in reverse order when each using block
            // ends, even when a row throws.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterGet"))
                {
                    // Sends the criteria value as the asset ID; when the result set has no rows,
                    // the loop below adds nothing and the list stays empty.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_assetID",criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each row becomes one AssetMeterInfo built from the reader's current
                            // row, added in the order the procedure returns them.
                            AssetMeterInfo obj = new AssetMeterInfo(dr);
                            this.Add(obj);
                        }
                    }
                }
            }

            // Relocks the list and then restores events; if the query throws, these lines are
            // skipped and the exception leaves the method.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Adds no parameters, so faster.AssetMeterGet receives none of the filter values the other
        /// overloads send.
        /// </summary>
        private void DataPortal_Fetch()
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            AssetMeterInfo obj = new AssetMeterInfo(dr);
                            this.Add(obj);
                        }
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(AsserIDAndIsActiveCriteria asserIDAndIsActiveCriteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterGet"))
                {
                    // The asset ID and the active flag are sent together, so both filters go in a
                    // single call.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", asserIDAndIsActiveCriteria.AssetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsActive",asserIDAndIsActiveCriteria.IsActive));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new AssetMeterInfo(dr));
                        }
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        
        private void DataPortal_Fetch(AssetIDAndMeterDescCriteria assetIDAndMeterDescCriteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", assetIDAndMeterDescCriteria.AssetID));
                    // The description string goes to the procedure unchanged, so any splitting or
                    // trimming is left to the procedure.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CommaSeparatedMeterDescs", assetIDAndMeterDescCriteria.CommaSeparatedMeterDescs));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new AssetMeterInfo(dr));
                        }
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        
        private void DataPortal_Fetch(Criteria criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterGet"))
                {
                    // Only the document ID is sent; the procedure receives no asset ID on this
                    // path.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", criteria.DocumentID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new AssetMeterInfo(dr));
                        }
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch(RepairGroupComponentActionCriteria criteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DocumentID", criteria.DocumentID));
                    // Sends the action ID alongside the document ID from the same criteria object.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_RepairGroupComponentActionID", criteria.RepairGroupComponentActionID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new AssetMeterInfo(dr));
                        }
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        
        private void DataPortal_Fetch(WebServiceCriteria webServiceCriteria)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Unlike every other overload here, this path calls faster.AssetMeterDescGet.
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetMeterDescGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", webServiceCriteria.AssetID));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Passes true as the second argument, which selects AssetMeterInfo's
                            // two-argument constructor rather than the one the other overloads
                            // use.
                            this.Add(new AssetMeterInfo(dr, true));
                        }
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
        #endregion
    }
    #endregion
}
