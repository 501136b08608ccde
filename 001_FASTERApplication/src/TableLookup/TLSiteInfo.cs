using System;
using System.Security;
using System.Data;
using System.Data.SqlClient;

using Csla;

using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Read-only object LookupTableInfo
    /// </summary>
    [Serializable]
    public class TLSiteInfo : ReadOnlyBase<TLSiteInfo>
    {
        #region Business Methods
        /// <summary>
        /// Site ID
        /// </summary>
        private static readonly PropertyInfo<int> SiteIDProperty = RegisterProperty<int>(typeof(TLSiteInfo), 
            new Csla.PropertyInfo<int>("SiteID", "Site ID"));

        /// <summary>
        /// Site
        /// </summary>
        private static readonly PropertyInfo<string> SiteProperty = RegisterProperty<string>(typeof(TLSiteInfo), 
            new Csla.PropertyInfo<string>("Site", "Site"));

        /// <summary>
        /// Site Description
        /// </summary>
        private static readonly PropertyInfo<string> SiteDescProperty = RegisterProperty<string>(typeof(TLSiteInfo), 
            new Csla.PropertyInfo<string>("SiteDesc", "Site Description"));

        /// <summary>
        /// Is Obsolete
        /// </summary>
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLSiteInfo),
            new Csla.PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        
        /// <summary>
        /// Site Desc Ex
        /// </summary>
        private static readonly PropertyInfo<string> SiteDescExProperty = RegisterProperty<string>(typeof(TLSiteInfo), 
            new Csla.PropertyInfo<string>("SiteDescEx", "Site Description Extended"));

        /// <summary>
        /// Site ID
        /// </summary>
        public int SiteID
        {
            get { return GetProperty(SiteIDProperty); }
        }

        /// <summary>
        /// Site
        /// </summary>
        public string Site
        {
            get { return GetProperty(SiteProperty); }
        }

        /// <summary>
        /// Site Description
        /// </summary>
        public string SiteDesc
        {
            get { return GetProperty(SiteDescProperty); }
        }

        /// <summary>
        /// Is Obsolete
        /// </summary>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        /// <summary>
        /// Site Desc Ex
        /// </summary>
        public string SiteDescEx
        {
            get { return GetProperty(SiteDescExProperty); }
        }

        /// <summary>
        /// As in TLSite, the Site code serves as the identity.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty<string>(SiteProperty);
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// constructor
        /// </summary>
        private TLSiteInfo() { }

        /// <summary>
        /// constructor
        /// </summary>
        internal TLSiteInfo(NullableDataReader dr) 
        { 
            // The constructor is internal so that TLSiteInfoList can build items straight from its
            // open reader, one per row.
            Fetch(dr);
        }

        #endregion  

        #region Authorization Rules

        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance can get object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        /// <summary>
        /// Factory method. Loads a <see cref="TLSiteInfo"/> object from the database with the given site as the search criterion.
        /// </summary>
        /// <param name="site">The site of the <see cref="TLSiteInfo"/> to retrieve.</param>
        /// <returns>A reference to the fetched <see cref="TLSiteInfo"/>.</returns>
        public static TLSiteInfo GetInfo(string site)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLSiteInfo"));

            // This fetches a single site by code. It throws a DataPortalException rather than
            // returning null when the code is not found.
            return DataPortal.Fetch<TLSiteInfo>(site);
        }

        /// <summary>
        /// Load a <see cref="TLSiteInfo"/> object, based on the given site.
        /// </summary>
        /// <param name="criteria">The site of the properties.</param>
        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLSiteGet"))
                {
                    // Only the code is passed. An unknown code ends in the exception below.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Site", criteria));
                    // dr.Dispose will be called in Close for here
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLSiteInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Load data from a <see cref="NullableDataReader"/>.
        /// </summary>
        /// <param name="dr">NullableDataReader object</param>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(SiteIDProperty, dr.GetInt32("SiteID"));
            LoadProperty(SiteProperty, dr.GetString("Site"));
            LoadProperty(SiteDescProperty, dr.GetString("SiteDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // This is a display text that combines both fields. For example, SiteDesc "Main Depot"
            // with Site "MD01" gives "Main Depot [MD01]".
            LoadProperty(SiteDescExProperty, String.Format("{0} [{1}]", ReadProperty(SiteDescProperty), ReadProperty(SiteProperty)));            
        }
    }
}
