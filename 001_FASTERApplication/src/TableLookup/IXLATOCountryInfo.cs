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
    /// IXLATOCountry (read only object).<br />
    /// This is a generated base class of <see cref="IXLATOCountryInfo"/> business object.
    /// </summary>
    [Serializable]
    public class IXLATOCountryInfo : ReadOnlyBase<IXLATOCountryInfo>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="CountryID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> CountryIDProperty = RegisterProperty<int>(typeof(IXLATOCountryInfo), new PropertyInfo<int>("CountryID", "Country ID"));
        /// <summary>
        /// Gets the Country ID.
        /// </summary>
        /// <value>The Country ID.</value>
        public int CountryID
        {
            // Read through CSLA's property machinery; the value is set only by Fetch.
            get { return GetProperty(CountryIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="CountryName"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> CountryNameProperty = RegisterProperty<string>(typeof(IXLATOCountryInfo), new PropertyInfo<string>("CountryName", "Country Name"));
        /// <summary>
        /// Gets the Country Name.
        /// </summary>
        /// <value>The Country Name.</value>
        public string CountryName
        {
            // Loaded straight from the CountryName column, which must not be null.
            get { return GetProperty(CountryNameProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="CountryNameEx"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> CountryNameExProperty = RegisterProperty<string>(typeof(IXLATOCountryInfo), new PropertyInfo<string>("CountryNameEx", "Country Name Extended"));
        /// <summary>
        /// Gets the Country Name Extended.
        /// </summary>
        /// <value>The Country Name Extended.</value>
        public string CountryNameEx
        {
            // Not stored in the database; Fetch builds it from the ID and name, so it always
            // follows that format.
            get { return GetProperty(CountryNameExProperty); }
        }

        #endregion

        #region  Business Methods

        /// <summary>
        /// Returns the primary key for this object
        /// </summary>
        /// <returns>Value of the Id property.</returns>
        protected override object GetIdValue()
        {
            // The country ID is this object's identity in CSLA lists.
            return ReadProperty(CountryIDProperty);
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
        /// Factory method. Gets a single <see cref="IXLATOCountryInfo"/>.
        /// </summary>
        /// <param name="countryID">The Country ID.</param>
        /// <returns>A reference to the fetched <see cref="IXLATOCountryInfo"/>.</returns>		
        public static IXLATOCountryInfo GetInfo(int countryID)
        {
            // The check runs before any database work, so a denied caller never opens a
            // connection.
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOCountryInfo"));

            // Each call goes to the database with no caching; an unknown ID surfaces as the
            // DataPortalException thrown in DataPortal_Fetch.
            return DataPortal.Fetch<IXLATOCountryInfo>(countryID);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IXLATOCountryInfo"/> class.
        /// </summary>
        private IXLATOCountryInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IXLATOCountryInfo"/> class from a data reader.
        /// </summary>
        /// <param name="dr">The data reader that contains the data to fetch from.</param>
        internal IXLATOCountryInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="IXLATOCountryInfo"/> object from the database.
        /// </summary>
        /// <param name="criteria">The Country ID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // Connection and command are both disposed when the block ends, including when the
            // reader throws.
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            using (var cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOCountryGet"))
            {
                // The procedure is filtered by ID here; the list class calls the same procedure
                // without it.
                cmd.Parameters.Add(cm.CreateParameter("@p_CountryID", criteria));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                {
                    // Only the first row is used; no matching row is an error rather than an empty
                    // object.
                    if (dr.Read())
                        Fetch(dr);
                    else
                        throw new DataPortalException(ExceptionResources.IXLATOCountryInfoGet, this);
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="IXLATOCountryInfo"/> object from the data source.
        /// </summary>
        /// <param name="dr">The data reader that contains the data to fetch from.</param>
        private void Fetch(NullableDataReader dr)
        {
            // ID and name must be loaded before CountryNameEx, which reads them back; moving this
            // line below would build the text from default values.
            LoadProperty(CountryIDProperty, dr.GetInt32("CountryID"));
            LoadProperty(CountryNameProperty, dr.GetString("CountryName"));
            // Builds "ID [name]"; for example ID 12 and name "Chile" give "12 [Chile]".
            LoadProperty(CountryNameExProperty, String.Format("{0} [{1}]", ReadProperty(CountryIDProperty), ReadProperty(CountryNameProperty)));
        }
        #endregion
    }
}
