using System;
using System.Data;
using System.Security;
using FASTER.Application.Common;
using Csla;

namespace FASTER.BusinessInfo.Part
{
    #region PartMergeInfo
    /// <summary>
    /// This is a read only object representing a Part Merge business object.
    /// </summary>
    /// <remarks>
    /// </remarks>
    [Serializable()]
    public class PartMergeInfo : ReadOnlyBase<PartMergeInfo>
    {
        #region Attributes
        /// <summary>
        /// Property PartMergeID's Property Info
        /// </summary>
        private static PropertyInfo<int> PartMergeIDProperty =
          RegisterProperty<int>(c => c.PartMergeID);

        /// <summary>
        /// Property PartID's Property Info
        /// </summary>
        private static PropertyInfo<int> PartIDProperty =
          RegisterProperty<int>(c => c.PartID);

        /// <summary>
        /// Property MergedPartDetailID's Property Info
        /// </summary>
        private static PropertyInfo<int> MergedPartDetailIDProperty =
          RegisterProperty<int>(c => c.MergedPartDetailID);

        /// <summary>
        /// Property MergeReasonID's Property Info
        /// </summary>
        private static PropertyInfo<int?> MergeReasonIDProperty =
          RegisterProperty<int?>(c => c.MergeReasonID);

        /// <summary>
        /// Property MergeComment's Property Info
        /// </summary>
        private static PropertyInfo<string> MergeCommentProperty =
          RegisterProperty<string>(c => c.MergeComment);

        /// <summary>
        /// Property CreatedUserID's Property Info
        /// </summary>
        private static PropertyInfo<int> CreatedUserIDProperty =
          RegisterProperty<int>(c => c.CreatedUserID);

        /// <summary>
        /// Property CreatedDate's Property Info
        /// </summary>
        private static PropertyInfo<DateTime> CreatedDateProperty =
          RegisterProperty<DateTime>(c => c.CreatedDate);

        /// <summary>
        /// Property ModifiedUserID's Property Info
        /// </summary>
        private static PropertyInfo<int> ModifiedUserIDProperty =
          RegisterProperty<int>(c => c.ModifiedUserID);

        /// <summary>
        /// Property ModifiedDate's Property Info
        /// </summary>
        private static PropertyInfo<DateTime> ModifiedDateProperty =
          RegisterProperty<DateTime>(c => c.ModifiedDate);

        /// <summary>
        /// Property StoreroomDesc's Property Info
        /// </summary>
        private static PropertyInfo<string> StoreroomDescProperty =
          RegisterProperty<string>(c => c.StoreroomDesc);

        /// <summary>
        /// Property MergeReason's Property Info
        /// </summary>
        private static PropertyInfo<string> MergeReasonProperty =
          RegisterProperty<string>(c => c.MergeReason);

        /// <summary>
        /// Property MergedPartNumber's Property Info
        /// </summary>
        private static PropertyInfo<string> MergedPartNumberProperty =
          RegisterProperty<string>(c => c.MergedPartNumber);

        /// <summary>
        /// Property CreatedUserName's Property Info
        /// </summary>
        private static PropertyInfo<string> CreatedUserNameProperty =
          RegisterProperty<string>(c => c.CreatedUserName);
        #endregion

        #region Constructors
        /// <summary>
        /// The parameterless private constructor lets the CSLA data portal create the object before
        /// it calls DataPortal_Fetch, while callers outside the class have to go through GetInfo.
        /// </summary>
        private PartMergeInfo()
        {
        }

        /// <summary>
        /// Used by PartMergeInfoList to build one item from each row of its reader. The reader must
        /// already be positioned on a row, because Fetch reads the current row and does not call
        /// Read itself.
        /// </summary>
        internal PartMergeInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the PartMergeID for this PartMergeInfo object
        /// </summary>
        public int PartMergeID
        {
            get { return GetProperty(PartMergeIDProperty); }
        }

        /// <summary>
        /// Gets or sets the PartID for this PartMergeInfo object
        /// </summary>
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
        }

        /// <summary>
        /// Gets or sets the MergedPartDetailID for this PartMergeInfo object
        /// </summary>
        public int MergedPartDetailID
        {
            get { return GetProperty(MergedPartDetailIDProperty); }
        }

        /// <summary>
        /// Gets or sets the MergeReasonID for this PartMergeInfo object
        /// </summary>
        public int? MergeReasonID
        {
            get { return GetProperty(MergeReasonIDProperty); }
        }

        /// <summary>
        /// Gets or sets the MergeComment for this PartMergeInfo object
        /// </summary>
        public string MergeComment
        {
            get { return GetProperty(MergeCommentProperty); }
        }

        /// <summary>
        /// Gets or sets the CreatedUserID for this PartMergeInfo object
        /// </summary>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        /// <summary>
        /// Gets or sets the CreatedDate for this PartMergeInfo object
        /// </summary>
        public DateTime CreatedDate
        {
            // The stored value is passed through Function.ToLocalTime on every read, so callers
            // get the converted time while the field keeps the value as the database returned it.
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }

        /// <summary>
        /// Gets or sets the ModifiedUserID for this PartMergeInfo object
        /// </summary>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// Gets or sets the ModifiedDate for this PartMergeInfo object
        /// </summary>
        public DateTime ModifiedDate
        {
            // This is converted on every read, the same way as CreatedDate.
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }

        /// <summary>
        /// Gets or sets the StoreroomDesc for this PartMergeInfo object
        /// </summary>
        public string StoreroomDesc
        {
            get { return GetProperty(StoreroomDescProperty); }
        }

        /// <summary>
        /// Gets or sets the MergeReason for this PartMergeInfo object
        /// </summary>
        public string MergeReason
        {
            get { return GetProperty(MergeReasonProperty); }
        }

        /// <summary>
        /// Gets or sets the MergedPartNumber for this PartMergeInfo object
        /// </summary>
        public string MergedPartNumber
        {
            get { return GetProperty(MergedPartNumberProperty); }
        }

        /// <summary>
        /// Gets or sets the CreatedUserName for this PartMergeInfo object
        /// </summary>
        public string CreatedUserName
        {
            get { return GetProperty(CreatedUserNameProperty); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns PartMergeID
        /// </summary>
        protected override object GetIdValue()
        {
            // The identity comes from PartMergeID, so two instances loaded from the same row count
            // as the same object.
            return (ReadProperty(PartMergeIDProperty));
        }

        /// <summary>
        /// Determines whether the current user has the permission to get detailed information about PartMergeInfo object.
        /// </summary>
        /// <returns>True if the user has permission, otherwise, false</returns>
        public static bool CanGetObject()
        {
            // This always returns true, so the SecurityException branch in GetInfo is never taken
            // as the code stands.
            return true;
        }

        /// <summary>
        /// Method to get a PartMergeInfo object based on PartMergeID.
        /// </summary>
        /// <param name="partMergeID">The PartMergeID of the PartMergeInfo object to get</param>
        /// <returns>The requested PartMergeInfo object</returns>
        public static PartMergeInfo GetInfo(int partMergeID)
        {
            if (!CanGetObject())
                throw new SecurityException(
                string.Format(
                ExceptionResources.ObjectViewNotAllowed,
                "PartMergeInfo"));
            // The int is passed as the criteria, so the data portal routes the call to
            // DataPortal_Fetch(int).
            return DataPortal.Fetch<PartMergeInfo>(partMergeID);
        }

        /// <summary>
        /// Overridden. Gets an instance of PartMergeInfo.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager globalManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The list class calls the same stored procedure with @p_PartID instead, so the
                // procedure has to accept either parameter and filter by the one it is given.
                using (CommandWrapper command = globalManager.CreateCommand(CommandType.StoredProcedure, "Inventory.PartMergeGet"))
                {
                    command.Parameters.Add(globalManager.CreateParameter("@p_PartMergeID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Only the first row is read. If no row is returned, the object is never
                        // half loaded, because an exception is thrown instead.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // A missing PartMergeID shows up as a DataPortalException and not as a
                            // null result, so callers must catch the exception rather than check
                            // for null.
                            throw new DataPortalException(ExceptionResources.PartMergeInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the object from the DataReader
        /// </summary>
        /// <param name="rdr">DataReader to get object data.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // The column names here must match the result set of Inventory.PartMergeGet.
            // Non-nullable getters are used for columns the code expects to always hold a value.
            LoadProperty(PartMergeIDProperty, rdr.GetInt32("PartMergeID"));
            LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));
            LoadProperty(MergedPartDetailIDProperty, rdr.GetInt32("MergedPartDetailID"));
            // MergeReasonID and MergeComment are the only merge fields read as nullable, so a
            // merge may have no reason or comment.
            LoadProperty(MergeReasonIDProperty, rdr.GetNullableInt32("MergeReasonID"));
            LoadProperty(MergeCommentProperty, rdr.GetNullableString("MergeComment"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            // This combines the two columns as "code [description]". For example, Storeroom "MAIN"
            // with StoreroomDesc "Main Shop" gives "MAIN [Main Shop]".
            LoadProperty(StoreroomDescProperty, string.Format("{0} [{1}]", rdr.GetString("Storeroom"), rdr.GetString("StoreroomDesc")));
            LoadProperty(MergeReasonProperty, rdr.GetNullableString("MergeReason"));
            // The merged part's number comes from the PartNumber column, not from a column named
            // after the property.
            LoadProperty(MergedPartNumberProperty, rdr.GetString("PartNumber"));
            // CreatedUserName is filled from the UserName column.
            LoadProperty(CreatedUserNameProperty, rdr.GetString("UserName"));
        }
        #endregion
    }
    #endregion
}
