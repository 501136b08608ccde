using System;
using System.Linq;
using System.Text;
using Csla;
using FASTER.Application.Common;
namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// IXLATOLaborRateTypeInfo (read only object).<br/>
    /// This is a generated <see cref="IXLATOLaborRateTypeInfo"/> business object.
    /// </summary>
    /// <remarks>
    /// This class is an item of <see cref="IXLATOLaborRateTypeInfoList"/> collection.
    /// </remarks>
    [Serializable()]
    public class IXLATOLaborRateTypeInfo : ReadOnlyBase<IXLATOLaborRateTypeInfo>
    {

        #region Properties

        /// <summary>
        /// Maintains metadata about <see cref="RateTypeID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> RateTypeIDProperty = RegisterProperty<int>(typeof(IXLATOLaborRateTypeInfo), new PropertyInfo<int>("RateTypeID", "IXLATOLaborRateType ID"));
        /// <summary>
        /// Gets the IXLATOLaborRateType ID.
        /// </summary>
        /// <value>The IXLATOLaborRateType ID.</value>
        public int RateTypeID
        {
            get { return GetProperty(RateTypeIDProperty); }
        }
        /// <summary>
        /// Maintains metadata about <see cref="RateType"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> RateTypeProperty = RegisterProperty<string>(typeof(IXLATOLaborRateTypeInfo), new PropertyInfo<string>("RateType", "Rate Type"));
        /// <summary>
        /// Gets the Rate Type.
        /// </summary>
        /// <value>The Rate Type.</value>
        public string RateType
        {
            get { return GetProperty(RateTypeProperty); }
        }
        #endregion
        #region Factory Methods

        private IXLATOLaborRateTypeInfo()
        {
        }

        /// <summary>
        /// Factory method. Loads a <see cref="IXLATOLaborRateTypeInfo"/> object from the passed <see cref="NullableDataReader"/>.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to use.</param>
        internal IXLATOLaborRateTypeInfo(NullableDataReader rdr)
        {

            Fetch(rdr);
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
        /// Factory method. Loads a <see cref="IXLATOLaborRateTypeInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="RateTypeID">The RateTypeID parameter of the IXLATOLaborRateTypeInfo to fetch.</param>
        /// <returns>A reference to the fetched <see cref="IXLATOLaborRateTypeInfo"/> object.</returns>
        public static IXLATOLaborRateTypeInfo GetInfo(Int32 RateTypeID)
        {

            // CanGetObject always returns true here, so this SecurityException is never thrown;
            // any authorization rule added to CanGetObject takes effect here before the data
            // portal is called.
            if (!CanGetObject())

                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOLaborRateTypeInfo"));

            // DataPortal.Fetch picks the DataPortal_Fetch overload by the criteria's runtime type,
            // so an Int32 goes to the ID overload and a string to the description overload.
            return DataPortal.Fetch<IXLATOLaborRateTypeInfo>(RateTypeID);
        }
        /// <summary>
        /// Factory method. Loads a <see cref="IXLATOLaborRateTypeInfo"/> object, based on given string.
        /// </summary>
        /// <param name="rateType">The rateType parameter of the IXLATOLaborRateTypeInfo to fetch.</param>
        /// <returns>A reference to the fetched <see cref="IXLATOLaborRateTypeInfo"/> object.</returns>
        public static IXLATOLaborRateTypeInfo GetInfo(string rateType)
        {

            if (!CanGetObject())

                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOLaborRateTypeInfo"));

            // The string criteria routes to DataPortal_Fetch(string); passing null here leaves
            // CSLA without a typed criteria to match against that overload.
            return DataPortal.Fetch<IXLATOLaborRateTypeInfo>(rateType);
        }
        /// <summary>
        /// Loads a <see cref="IXLATOLaborRateTypeInfo"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Id criteria.</param>
        private void DataPortal_Fetch(int criteria)
        {


            // The null argument is passed straight to GetMultiTennantManager; the connection,
            // command and reader are all disposed by the nested using blocks, even when the fetch
            // throws.
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOLaborRateTypeGet"))
                {
                    // Only the ID parameter is sent; the same stored procedure is called with only
                    // @p_RateType by the string overload, so it must accept either parameter
                    // alone.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RateTypeID", criteria));
                    using (var dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read; if the procedure returns several matches,
                        // the rest are ignored. No row at all is treated as an error rather than
                        // returning an empty object.
                        if (dr.Read())
                        {

                            Fetch(dr);
                        }
                        else

                            // Fetch Error
                            throw new DataPortalException(ExceptionResources.IXLATOLaborRateTypeInfoGet, this);


                    }

                }

            }

        }

        /// <summary>
        /// Loads a <see cref="IXLATOLaborRateTypeInfo"/> object from the database, based on given criteria.
        /// </summary>
        private void DataPortal_Fetch(string criteria)
        {


            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOLaborRateTypeGet"))
                {
                    // Lookup by description sends only @p_RateType; whether the match is exact or
                    // case-insensitive is decided by the stored procedure, not here.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_RateType", criteria));
                    using (var dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // An unmatched description throws a DataPortalException instead of
                        // returning null, so callers must catch it to treat "not found" as a
                        // normal case.
                        if (dr.Read())
                        {

                            Fetch(dr);
                        }
                        else

                            // Fetch Error
                            throw new DataPortalException(ExceptionResources.IXLATOLaborRateTypeInfoGet, this);


                    }

                }

            }

        }

        #endregion
        #region Data Access

        /// <summary>
        /// Loads a <see cref="IXLATOLaborRateTypeInfo"/> object from the passed <see cref="NullableDataReader"/>.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader rdr)
        {

            // Load properties.
            LoadProperty(RateTypeIDProperty, rdr.GetInt32("RateTypeID"));
            // GetString on the NullableDataReader is used for the column, so the column name must
            // match the procedure's result set exactly or the read fails.
            LoadProperty(RateTypeProperty, rdr.GetString("RateType"));
        }

        #endregion

    }
}
