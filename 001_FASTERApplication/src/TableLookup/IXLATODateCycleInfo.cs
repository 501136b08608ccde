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
    /// IXLATODateCycle (read only object).<br />
    /// This is a generated base class of <see cref="IXLATODateCycleInfo"/> business object.
    /// </summary>
    [Serializable]
    public class IXLATODateCycleInfo : ReadOnlyBase<IXLATODateCycleInfo>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="DateCycleID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> DateCycleIDProperty = RegisterProperty<int>(typeof(IXLATODateCycleInfo), new PropertyInfo<int>("DateCycleID", "Date Cycle ID"));
        /// <summary>
        /// Gets the Date Cycle ID.
        /// </summary>
        /// <value>The Date Cycle ID.</value>
        public int DateCycleID
        {
            // Read through CSLA's property machinery; the value is set only by Fetch.
            get { return GetProperty(DateCycleIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="DateCycleDesc"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> DateCycleDescProperty = RegisterProperty<string>(typeof(IXLATODateCycleInfo), new PropertyInfo<string>("DateCycleDesc", "Date Cycle Description"));
        /// <summary>
        /// Gets the Date Cycle Description.
        /// </summary>
        /// <value>The Date Cycle Description.</value>
        public string DateCycleDesc
        {
            // The description is also a lookup key, through the GetInfo(string) overload.
            get { return GetProperty(DateCycleDescProperty); }
        }

        #endregion

        #region  Business Methods

        /// <summary>
        /// Returns the primary key for this object
        /// </summary>
        /// <returns>Value of the Id property.</returns>
        protected override object GetIdValue()
        {
            // Identity is the ID, even when the object was fetched by description.
            return ReadProperty(DateCycleIDProperty);
        }

        #endregion

        #region ObjectAuthorizationRules

        /// <summary>
        /// Checks if the current user can get this object.
        /// </summary>
        /// <returns><c>true</c> if the user can get this object; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            // Always true, so neither GetInfo overload ever throws SecurityException while this
            // stays as it is.
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Gets a single <see cref="IXLATODateCycleInfo"/>.
        /// </summary>
        /// <param name="dateCycleID">The Date Cycle ID.</param>
        /// <returns>A reference to the fetched <see cref="IXLATODateCycleInfo"/>.</returns>
        public static IXLATODateCycleInfo GetInfo(int dateCycleID)
        {
            // The check runs before any database work, so a denied caller never opens a
            // connection.
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATODateCycleInfo"));

            // An int argument selects DataPortal_Fetch(int); the overload is chosen by the
            // criteria's runtime type.
            return DataPortal.Fetch<IXLATODateCycleInfo>(dateCycleID);
        }

        /// <summary>
        /// Factory method. Gets a single <see cref="IXLATODateCycleInfo"/>.
        /// </summary>
        /// <param name="dateCycleDesc">The Date Cycle Description.</param>
        /// <returns>A reference to the fetched <see cref="IXLATODateCycleInfo"/>.</returns>
        public static IXLATODateCycleInfo GetInfo(string dateCycleDesc)
        {
            // Same check as the ID overload, so both lookups are allowed or denied together.
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATODateCycleInfo"));

            // A string argument selects DataPortal_Fetch(string), which filters by description
            // instead of ID.
            return DataPortal.Fetch<IXLATODateCycleInfo>(dateCycleDesc);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IXLATODateCycleInfo"/> class.
        /// </summary>
        private IXLATODateCycleInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IXLATODateCycleInfo"/> class from a data reader.
        /// </summary>
        /// <param name="dr">The data reader that contains the data to fetch from.</param>
        internal IXLATODateCycleInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="IXLATODateCycleInfo"/> object from the database.
        /// </summary>
        /// <param name="criteria">The Date Cycle ID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // Connection and command are both disposed when the block ends, including when the
            // reader throws.
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.IXLATODateCycleGet"))
            {
                // Only the ID parameter is sent; the description parameter is left for the
                // procedure's own default.
                cmd.Parameters.Add(cm.CreateParameter("@p_DateCycleID", criteria));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    // Only the first row is used; no matching row is an error rather than an empty
                    // object.
                    if (dr.Read())
                        Fetch(dr);
                    else
                        throw new DataPortalException(ExceptionResources.IXLATODateCycleInfoGet, this);
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="IXLATODateCycleInfo"/> object from the database.
        /// </summary>
        /// <param name="criteria">The Date Cycle Description.</param>
        private void DataPortal_Fetch(string criteria)
        {
            // Same procedure as the ID lookup, told apart only by which parameter is supplied.
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.IXLATODateCycleGet"))
            {
                // Only the description parameter is sent; whether the match is exact or
                // case-sensitive is decided by the database.
                cmd.Parameters.Add(cm.CreateParameter("@p_DateCycleDesc", criteria));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    // If several rows share the description, only the first returned is used; none
                    // is an error, with the same message as the ID lookup.
                    if (dr.Read())
                        Fetch(dr);
                    else
                        throw new DataPortalException(ExceptionResources.IXLATODateCycleInfoGet, this);
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="IXLATODateCycleInfo"/> object from the data source.
        /// </summary>
        /// <param name="dr">The data reader that contains the data to fetch from.</param>
        private void Fetch(NullableDataReader dr)
        {
            // Both columns are read with non-nullable getters, so neither may be null in the
            // procedure's result.
            LoadProperty(DateCycleIDProperty, dr.GetInt32("DateCycleID"));
            LoadProperty(DateCycleDescProperty, dr.GetString("DateCycleDesc"));
        }
        #endregion
    }
}
