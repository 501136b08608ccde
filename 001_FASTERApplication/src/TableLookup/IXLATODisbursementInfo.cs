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
    /// IXLATODisbursement (read only object).<br />
    /// This is a generated base class of <see cref="IXLATODisbursementInfo"/> business object.
    /// </summary>
    [Serializable]
    public class IXLATODisbursementInfo : ReadOnlyBase<IXLATODisbursementInfo>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="DisbursementID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> DisbursementIDProperty = RegisterProperty<int>(typeof(IXLATODisbursementInfo), new PropertyInfo<int>("DisbursementID", "Disbursement ID"));
        /// <summary>
        /// Gets the Disbursement ID.
        /// </summary>
        /// <value>The Disbursement ID.</value>
        public int DisbursementID
        {
            // Read through CSLA's property machinery; the value is set only by Fetch.
            get { return GetProperty(DisbursementIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="DisbursementDesc"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> DisbursementDescProperty = RegisterProperty<string>(typeof(IXLATODisbursementInfo), new PropertyInfo<string>("DisbursementDesc", "Disbursement Description"));
        /// <summary>
        /// Gets the Disbursement Description.
        /// </summary>
        /// <value>The Disbursement Description.</value>
        public string DisbursementDesc
        {
            // Loaded with a non-nullable getter, so the column must always hold a value.
            get { return GetProperty(DisbursementDescProperty); }
        }

        #endregion

        #region  Business Methods

        /// <summary>
        /// Returns the primary key for this object
        /// </summary>
        /// <returns>Value of the Id property.</returns>
        protected override object GetIdValue()
        {
            // The disbursement ID is this object's identity in CSLA lists.
            return ReadProperty(DisbursementIDProperty);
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
        /// Factory method. Gets a single <see cref="IXLATODisbursementInfo"/>.
        /// </summary>
        /// <param name="disbursementID">The Disbursement ID.</param>
        /// <returns>A reference to the fetched <see cref="IXLATODisbursementInfo"/>.</returns>
        public static IXLATODisbursementInfo GetInfo(int disbursementID)
        {
            // The check runs before any database work, so a denied caller never opens a
            // connection.
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATODisbursementInfo"));

            // Each call goes to the database with no caching; an unknown ID surfaces as the
            // DataPortalException thrown in DataPortal_Fetch.
            return DataPortal.Fetch<IXLATODisbursementInfo>(disbursementID);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IXLATODisbursementInfo"/> class.
        /// </summary>
        private IXLATODisbursementInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IXLATODisbursementInfo"/> class from a data reader.
        /// </summary>
        /// <param name="dr">The data reader that contains the data to fetch from.</param>
        internal IXLATODisbursementInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="IXLATODisbursementInfo"/> object from the database.
        /// </summary>
        /// <param name="criteria">The Disbursement ID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // Connection and command are both disposed when the block ends, including when the
            // reader throws.
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.IXLATODisbursementGet"))
            {
                // The procedure is filtered by ID here; the list class calls the same procedure
                // without it.
                cmd.Parameters.Add(cm.CreateParameter("@p_DisbursementID", criteria));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    // Only the first row is used; no matching row is an error rather than an empty
                    // object.
                    if (dr.Read())
                        Fetch(dr);
                    else
                        throw new DataPortalException(ExceptionResources.IXLATODisbursementInfoGet, this);
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="IXLATODisbursementInfo"/> object from the data source.
        /// </summary>
        /// <param name="dr">The data reader that contains the data to fetch from.</param>
        private void Fetch(NullableDataReader dr)
        {
            // Both columns are read with non-nullable getters, so neither may be null in the
            // procedure's result.
            LoadProperty(DisbursementIDProperty, dr.GetInt32("DisbursementID"));
            LoadProperty(DisbursementDescProperty, dr.GetString("DisbursementDesc"));
        }
        #endregion
    }
}
