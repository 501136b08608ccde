using System;
using System.Linq;
using System.Text;
using Csla;
using FASTER.Application.Common;
namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// IXLATOMeterValidationOptionInfo (read only object).<br/>
    /// This is a generated <see cref="IXLATOMeterValidationOptionInfo"/> business object.
    /// </summary>
    /// <remarks>
    /// This class is an item of <see cref="IXLATOMeterValidationOptionInfoList"/> collection.
    /// </remarks>
    [Serializable()]
    public class IXLATOMeterValidationOptionInfo : ReadOnlyBase<IXLATOMeterValidationOptionInfo>
    {

        #region Properties

        /// <summary>
        /// Maintains metadata about <see cref="ValidationID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> ValidationIDProperty = RegisterProperty<int>(typeof(IXLATOMeterValidationOptionInfo), new PropertyInfo<int>("ValidationID", "Validation ID"));
        /// <summary>
        /// Gets the Validation ID.
        /// </summary>
        /// <value>The Validation ID.</value>
        public int ValidationID
        {
            get { return GetProperty(ValidationIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ValidationDescription"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> ValidationDescriptionProperty = RegisterProperty<string>(typeof(IXLATOMeterValidationOptionInfo), new PropertyInfo<string>("ValidationDescription", "Validation Description"));
        /// <summary>
        /// Gets the Validation Description.
        /// </summary>
        /// <value>The Validation Description.</value>
        public string ValidationDescription
        {
            get { return GetProperty(ValidationDescriptionProperty); }
        }
        #endregion
        #region Factory Methods

        private IXLATOMeterValidationOptionInfo()
        {
        }

        /// <summary>
        /// Factory method. Loads a <see cref="IXLATOMeterValidationOptionInfo"/> object from the passed <see cref="NullableDataReader"/>.
        /// </summary>
        /// <param name="dr">The NullableDataReader to use.</param>
        internal IXLATOMeterValidationOptionInfo(NullableDataReader dr)
        {

            Fetch(dr);
        }
        #endregion
        #region Authorization Rules

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {

            return true;

        }

        #endregion
        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="IXLATOMeterValidationOptionInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="validationID">The ValidationID parameter of the IXLATOMeterValidationOptionInfo to fetch.</param>
        /// <returns>A reference to the fetched <see cref="IXLATOMeterValidationOptionInfo"/> object.</returns>
        public static IXLATOMeterValidationOptionInfo GetInfo(int validationID)
        {

            if (!CanGetObject())

                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOMeterValidationOptionInfo"));

            // The int criteria routes to DataPortal_Fetch(int); the string overload below routes
            // by description through the same procedure.
            return DataPortal.Fetch<IXLATOMeterValidationOptionInfo>(validationID);
        }
        /// <summary>
        /// Factory method. Loads a <see cref="IXLATOMeterValidationOptionInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="validationDescription">The ValidationDescription parameter of the IXLATOMeterValidationOptionInfo to fetch.</param>
        /// <returns>A reference to the fetched <see cref="IXLATOMeterValidationOptionInfo"/> object.</returns>
        public static IXLATOMeterValidationOptionInfo GetInfo(string validationDescription)
        {

            if (!CanGetObject())

                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOMeterValidationOptionInfo"));

            // An unmatched description raises a DataPortalException rather than returning null.
            return DataPortal.Fetch<IXLATOMeterValidationOptionInfo>(validationDescription);
        }
        /// <summary>
        /// Loads a <see cref="IXLATOMeterValidationOptionInfo"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Id criteria.</param>
        private void DataPortal_Fetch(int criteria)
        {


            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOMeterValidationOptionGet"))
                {
                    // Only @p_ValidationID is sent; the list fetch calls this procedure with no
                    // parameters, so an absent ID must mean "all rows".
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ValidationID", criteria));
                    using (var dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used; no row is an error, not an empty object.
                        if (dr.Read())
                        {

                            Fetch(dr);
                        }
                        else

                            // Fetch Error
                            throw new DataPortalException(ExceptionResources.IXLATOMeterValidationOptionInfoGet, this);


                    }

                }

            }

        }

        /// <summary>
        /// Loads a <see cref="IXLATOMeterValidationOptionInfo"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Validation Description criteria.</param>
        private void DataPortal_Fetch(string criteria)
        {


            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOMeterValidationOptionGet"))
                {
                    // Only @p_ValidationDescription is sent; how the description is matched is
                    // decided by the stored procedure.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_ValidationDescription", criteria));
                    using (var dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {

                            Fetch(dr);
                        }
                        else

                            // Fetch Error
                            throw new DataPortalException(ExceptionResources.IXLATOMeterValidationOptionInfoGet, this);


                    }

                }

            }

        }


        #endregion
        #region Data Access

        /// <summary>
        /// Loads a <see cref="IXLATOMeterValidationOptionInfo"/> object from the passed <see cref="NullableDataReader"/>.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader rdr)
        {

            // Load properties.
            LoadProperty(ValidationIDProperty, rdr.GetInt32("ValidationID"));
            // The column names must match the procedure's result set exactly; both loads here feed
            // the list as well as single lookups.
            LoadProperty(ValidationDescriptionProperty, rdr.GetString("ValidationDescription"));
        }

        #endregion

    }
}
