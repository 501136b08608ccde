using System;
using System.Linq;
using System.Text;
using Csla;
using FASTER.Application.Common;
namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// IXLATOLinkStatusInfo (read only object).<br/>
    /// This is a generated <see cref="IXLATOLinkStatusInfo"/> business object.
    /// </summary>
    /// <remarks>
    /// This class is an item of <see cref="IXLATOLinkStatusInfoList"/> collection.
    /// </remarks>
    [Serializable()]
    public class IXLATOLinkStatusInfo : ReadOnlyBase<IXLATOLinkStatusInfo>
    {

        #region Properties

        /// <summary>
        /// Maintains metadata about <see cref="LinkStatusID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> LinkStatusIDProperty = RegisterProperty<int>(typeof(IXLATOLinkStatusInfo), new PropertyInfo<int>("LinkStatusID", "Link Status ID"));
        /// <summary>
        /// Gets the Link Status ID.
        /// </summary>
        /// <value>The Link Status ID.</value>
        public int LinkStatusID
        {
            get { return GetProperty(LinkStatusIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="LinkStatus"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> LinkStatusProperty = RegisterProperty<string>(typeof(IXLATOLinkStatusInfo), new PropertyInfo<string>("LinkStatus", "Link Status"));
        /// <summary>
        /// Gets the Link Status.
        /// </summary>
        /// <value>The Link Status.</value>
        public string LinkStatus
        {
            get { return GetProperty(LinkStatusProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="LinkStatusEx"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> LinkStatusExProperty = RegisterProperty<string>(typeof(IXLATOLinkStatusInfo), new PropertyInfo<string>("LinkStatusEx", "Link Status Extended"));
        /// <summary>
        /// Gets the Link Status Extended.
        /// </summary>
        /// <value>The Link Status Extended.</value>
        public string LinkStatusEx
        {
            get { return GetProperty(LinkStatusExProperty); }
        }
        #endregion
        #region Factory Methods

        private IXLATOLinkStatusInfo()
        {
        }

        /// <summary>
        /// Factory method. Loads a <see cref="IXLATOLinkStatusInfo"/> object from the passed <see cref="NullableDataReader"/>.
        /// </summary>
        /// <param name="dr">The NullableDataReader to use.</param>
        internal IXLATOLinkStatusInfo(NullableDataReader dr)
        {

            Fetch(dr);
        }
        #endregion
        #region Overrides

        /// <summary>
        /// Returns the business object identifier.
        /// </summary>
        protected override object GetIdValue()
        {
            // The object identity is the LinkStatusID, so two instances loaded separately with the
            // same ID compare as the same business object.
            return ReadProperty<int>(LinkStatusIDProperty);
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
        /// Factory method. Gets a read only <see cref="IXLATOLinkStatusInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="linkStatusID">The LinkStatusID parameter of the IXLATOLinkStatusInfo to fetch.</param>
        /// <returns>A reference to the fetched <see cref="IXLATOLinkStatusInfo"/> object.</returns>
        public static IXLATOLinkStatusInfo GetInfo(int linkStatusID)
        {

            if (!CanGetObject())

                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOLinkStatusInfo"));

            // There is no lookup by description for link statuses; only the ID overload of
            // DataPortal_Fetch exists.
            return DataPortal.Fetch<IXLATOLinkStatusInfo>(linkStatusID);
        }

        /// <summary>
        /// Loads a <see cref="IXLATOLinkStatusInfo"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Link Status ID.</param>
        private void DataPortal_Fetch(int criteria)
        {


            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOLinkStatusGet"))
                {
                    // Only the ID parameter is sent; the list fetch calls the same procedure with
                    // no parameters, so the procedure must treat a missing ID as "return all
                    // rows".
                    cmd.Parameters.Add(mgr.CreateParameter("@p_LinkStatusID", criteria));
                    using (var dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first returned row is used; an ID with no row raises a
                        // DataPortalException rather than yielding an empty object.
                        if (dr.Read())
                        {

                            Fetch(dr);
                        }
                        else

                            // Fetch Error
                            throw new DataPortalException(ExceptionResources.IXLATOLinkStatusInfoGet, this);


                    }

                }

            }

        }

        #endregion
        #region Data Access

        /// <summary>
        /// Loads a <see cref="IXLATOLinkStatusInfo"/> object from the passed <see cref="NullableDataReader"/>.
        /// </summary>
        /// <param name="dr">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader dr)
        {

            // Load properties.
            LoadProperty(LinkStatusIDProperty, dr.GetInt32("LinkStatusID"));
            LoadProperty(LinkStatusProperty, dr.GetString("LinkStatus"));
            // LinkStatusEx must be built after the two loads above, because it reads them back;
            // for ID 3 and status "Open" it becomes "3 [Open]".
            LoadProperty(LinkStatusExProperty, string.Format("{0} [{1}]", ReadProperty(LinkStatusIDProperty), ReadProperty(LinkStatusProperty)));
        }

        #endregion

    }
}
