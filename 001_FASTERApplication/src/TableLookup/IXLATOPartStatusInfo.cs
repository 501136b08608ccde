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
    /// The part status lookup table
    /// </summary>
    [Serializable()]
    public class IXLATOPartStatusInfo : ReadOnlyBase<IXLATOPartStatusInfo>
    {
        #region Business Methods

        #region Business Object variables (set at database)

        /// <summary>
        /// Define the business object variables, should be identical to those on the 
        /// database
        /// </summary>

        /// <summary>
        /// The part status code
        /// </summary>
        public string PartStatus
        {
            // The status code is a string and is also the object's id, as GetIdValue shows.
            get { return GetProperty(PartStatusProperty); }
        }

        /// <summary>
        /// The part status description
        /// </summary>
        public string PartStatusDesc
        {
            get { return GetProperty(PartStatusDescProperty); }
        }

        /// <summary>
        /// The part status description extended
        /// </summary>
        public string PartStatusDescEx
        {
            get { return GetProperty(PartStatusDescExProperty); }
        }
        #endregion

        #region Property Definitions

        /// <summary>
        /// Define the property values
        /// </summary>
        private static readonly PropertyInfo<string> PartStatusProperty = RegisterProperty<string>(typeof(IXLATOPartStatusInfo), 
                                            new PropertyInfo<string>("PartStatus", "Part Status"));
        /// <summary>
        /// Two registered values back the description and the composed extended text.
        /// </summary>
        private static readonly PropertyInfo<string> PartStatusDescProperty = RegisterProperty<string>(typeof(IXLATOPartStatusInfo), 
                                            new PropertyInfo<string>("PartStatusDesc", "Part Status Description"));
        private static readonly PropertyInfo<string> PartStatusDescExProperty = RegisterProperty<string>(typeof(IXLATOPartStatusInfo), 
                                            new PropertyInfo<string>("PartStatusDescEx", "Part Status Description Extended"));
        #endregion

        #region ID Management

        /// <summary>
        /// Returns the Id of the object.
        /// </summary>
        /// <returns>The Id value.</returns>
        protected override object GetIdValue()
        {
            // Ids are status codes, so two entries are equal when their codes match.
            return ReadProperty(PartStatusProperty);
        }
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
        /// Gets an existing <see cref="IXLATOPartStatusInfo"/> object.
        /// </summary>
        /// <param name="partStatus">The part status of the item to be retrieved.</param>
        /// <returns>A <see cref="IXLATOPartStatusInfo"/> object.</returns>
        public static IXLATOPartStatusInfo GetInfo(string partStatus)
        {

            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOPartStatusInfo"));

            // Lookup is by the string code only; this table has no numeric key.
            return DataPortal.Fetch<IXLATOPartStatusInfo>(partStatus);
        }
        #endregion

        #region Data Access - Fetch

        /// <summary>
        /// Called to Create a new <see cref="IXLATOPartStatusInfo"/> object.
        /// </summary>
        private IXLATOPartStatusInfo() { /* require use of factory method */ }

        /// <summary>
        /// Creates a <see cref="IXLATOPartStatusInfo"/> object from the current row of the reader.
        /// </summary>
        /// <param name="dr">The data reader.</param>
        internal IXLATOPartStatusInfo(NullableDataReader dr)
        {
            // The reader must already be on a row; the list load calls Read before this.
            Fetch(dr);
        }

        /// <summary>
        /// load object from database
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOPartStatusGet"))
                {
                    // With no parameter the same procedure returns all statuses for the list load.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartStatus", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used; no row at all raises the error below.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.IXLATOPartStatusInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="IXLATOPartStatusInfo"/> object from the database, based on the given parameters.
        /// </summary>
        /// <param name="dr">The data reader.</param>
        private void Fetch(NullableDataReader dr)
        {
            // The code must be loaded before the extended text, which reads it back.
            LoadProperty(PartStatusProperty, dr.GetString("PartStatus"));
            LoadProperty(PartStatusDescProperty, dr.GetString("PartStatusDesc"));
            // Code "A" with description "Active" gives "A [Active]".
            LoadProperty(PartStatusDescExProperty, string.Format("{0} [{1}]", ReadProperty(PartStatusProperty), ReadProperty(PartStatusDescProperty)));
    }

        #endregion

    }

    /// <summary>
    /// the list of Part Status lookup
    /// </summary>
    [Serializable]
    public class IXLATOPartStatusInfoList : ReadOnlyListBase<IXLATOPartStatusInfoList, IXLATOPartStatusInfo>
    {
        #region Factory Methods

        /// <summary>
        /// Always true, so GetInfoList never throws as written.
        /// </summary>
        public static bool CanGetObject()
        {

            bool canGet = true;

            return canGet;
        }

        /// <summary>
        /// Factory method. Loads a <see cref="IXLATOPartStatusInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="IXLATOPartStatusInfoList"/> collection.</returns>
        public static IXLATOPartStatusInfoList GetInfoList()
        {

            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOPartStatusInfoList"));

            // Not cached, unlike the order receive status list, so each call reads the database.
            return DataPortal.Fetch<IXLATOPartStatusInfoList>();
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Called by Csla to Create a new <see cref="IXLATOPartStatusInfoList"/> collection.
        /// </summary>
        /// <remarks>
        /// Do not use to create a Csla object. Use factory methods instead.
        /// </remarks>
        private IXLATOPartStatusInfoList() { /* require use of factory method */ }

        /// <summary>
        /// Called by Csla to load the collection.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Events are paused and the list opened only while rows are added.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOPartStatusGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // An empty result gives an empty list.
                        while (dr.Read())
                        {
                            IXLATOPartStatusInfo x = new IXLATOPartStatusInfo(dr);
                            this.Add(x);
                        }
                    }
                }
            }
            // Restored after loading so callers get a read-only list.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion
    }
}
