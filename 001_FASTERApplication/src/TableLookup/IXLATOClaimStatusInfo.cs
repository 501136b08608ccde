using System;
using System.Data;
using System.Data.SqlClient;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// IXLATOClaimStatus (read only object).<br />
    /// This is a generated base class of <see cref="IXLATOClaimStatusInfo"/> business object.
    /// </summary>
    [Serializable]
    public class IXLATOClaimStatusInfo : ReadOnlyBase<IXLATOClaimStatusInfo>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="ClaimStatusID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> ClaimStatusIDProperty = RegisterProperty<int>(c => c.ClaimStatusID);
        /// <summary>
        /// Gets the Claim Status ID.
        /// </summary>
        /// <value>The Claim Status ID.</value>
        public int ClaimStatusID
        {
            // Read through CSLA's property machinery, so the value comes from what Fetch loaded
            // with LoadProperty; this class never sets it after construction.
            get { return GetProperty(ClaimStatusIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ClaimStatus"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> ClaimStatusProperty = RegisterProperty<string>(c => c.ClaimStatus);
        /// <summary>
        /// Gets the Claim Status.
        /// </summary>
        /// <value>The Claim Status.</value>
        public string ClaimStatus
        {
            get { return GetProperty(ClaimStatusProperty); }
        }

        #endregion

        #region  Business Methods

        /// <summary>
        /// Returns the primary key for this object
        /// </summary>
        /// <returns>Value of the Id property.</returns>
        protected override object GetIdValue()
        {
            // The claim status ID is this object's identity, so two instances with the same ID
            // compare as the same object in CSLA lists.
            return ReadProperty<int>(ClaimStatusIDProperty);
        }

        #endregion

        #region ObjectAuthorizationRules

        /// <summary>
        /// Checks if the current user can get this object.
        /// </summary>
        /// <returns><c>true</c> if the user can get this object; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            // Always true, so the SecurityException branch in GetInfo is never reached while this
            // stays as it is.
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Gets a single <see cref="IXLATOClaimStatusInfo"/>.
        /// </summary>
        /// <param name="claimStatusID">The Claim Status ID.</param>
        /// <returns>A reference to the fetched <see cref="IXLATOClaimStatusInfo"/>.</returns>		
        public static IXLATOClaimStatusInfo GetInfo(int claimStatusID)
        {
            // The check runs before any database work, so a denied caller never opens a
            // connection.
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOClaimStatusInfo"));

            // Each call goes to the database with no caching; an ID with no matching row surfaces
            // as the DataPortalException thrown in DataPortal_Fetch.
            return DataPortal.Fetch<IXLATOClaimStatusInfo>(claimStatusID);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IXLATOClaimStatusInfo"/> class.
        /// </summary>
        private IXLATOClaimStatusInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IXLATOClaimStatusInfo"/> class from a data reader.
        /// </summary>
        /// <param name="dr">The data reader that contains the data to fetch from.</param>
        internal IXLATOClaimStatusInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="IXLATOClaimStatusInfo"/> object from the database.
        /// </summary>
        /// <param name="criteria">The claim status ID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // Connection and command are both disposed when the block ends, including when the
            // reader throws.
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOClaimStatusGet"))
            {
                // The procedure is filtered by ID here; the list class calls the same procedure
                // without this parameter to get every row.
                cmd.Parameters.Add(cm.CreateParameter("@p_ClaimStatusID", criteria));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    // Only the first row is used; if the procedure returns several rows for one
                    // ID, the rest are ignored. No row is an error rather than an empty object.
                    if (dr.Read())
                        Fetch(dr);
                    else
                        throw new DataPortalException(ExceptionResources.IXLATOClaimStatusInfoGet, this);
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="IXLATOClaimStatusInfo"/> object from the data source.
        /// </summary>
        /// <param name="dr">The data reader that contains the data to fetch from.</param>
        private void Fetch(NullableDataReader dr)
        {
            // Both columns are read with non-nullable getters, so the procedure must return both
            // ClaimStatus and ClaimStatusID on every row.
            LoadProperty(ClaimStatusProperty, dr.GetString("ClaimStatus"));
            LoadProperty(ClaimStatusIDProperty, dr.GetInt32("ClaimStatusID"));
        }
        #endregion
    }
}
