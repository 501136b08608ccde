using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Read-only automatic e-mail template, fetched by id or by name.
    /// </summary>
    [Serializable()]
    public class IXLATOAutoEmailTemplateInfo : ReadOnlyBase<IXLATOAutoEmailTemplateInfo>
    {
        #region Authorization Rules

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Since this business object is readonly, adding or removing this method doesn't matter
        /// This is the value of the identity field, used in Equals to determine if objects are the same
        /// </summary>
        /// <returns>Unique Identifier for object instance</returns>
        protected override Object GetIdValue()
        {
            // The template id is the identity used for equality.
            return (ReadProperty(AutoEmailTemplateIDProperty));
        }
        #endregion

        #region Business Methods

        private static readonly PropertyInfo<int> AutoEmailTemplateIDProperty = RegisterProperty<int>(typeof(IXLATOAutoEmailTemplateInfo), new PropertyInfo<int>("AutoEmailTemplateID", "Auto Email Template ID"));
        public int AutoEmailTemplateID
        {
            get { return GetProperty(AutoEmailTemplateIDProperty); }
        }

        private static readonly PropertyInfo<string> AutoEmailTemplateNameProperty = RegisterProperty<string>(typeof(IXLATOAutoEmailTemplateInfo), new PropertyInfo<string>("AutoEmailTemplateName", "Auto Email Template Name"));
        public string AutoEmailTemplateName
        {
            get { return GetProperty(AutoEmailTemplateNameProperty); }
        }

        #endregion

        #region Constructor & Factory Methods

        /// <summary>
        /// Hidden constructor to prevent inappropriate instantiation
        /// </summary>
        IXLATOAutoEmailTemplateInfo() { }

        /// <summary>
        /// Builds an item from the reader's current row; the list calls this for each row.
        /// </summary>
        internal IXLATOAutoEmailTemplateInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Factory method: Retrieves the IXLATOAutoEmailTemplateInfo object from the database
        /// </summary>
        /// <returns>IXLATOAutoEmailTemplateInfo</returns>
        public static IXLATOAutoEmailTemplateInfo GetInfo(int autoEmailTemplateID)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOAutoEmailTemplateInfo"));

            return DataPortal.Fetch<IXLATOAutoEmailTemplateInfo>(autoEmailTemplateID);
        }

        public static IXLATOAutoEmailTemplateInfo GetInfo(string autoEmailTemplateName)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOAutoEmailTemplateInfo"));

            // A string argument routes to the name lookup overload.
            return DataPortal.Fetch<IXLATOAutoEmailTemplateInfo>(autoEmailTemplateName);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Called by the server-side DataPortal to retrieve information from the database
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var zennotiaManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cwrap = zennotiaManager.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOAutoEmailTemplateGet"))
                {
                    cwrap.Parameters.Add(zennotiaManager.CreateParameter("@p_AutoEmailTemplateID", criteria));

                    using (var dr = new NullableDataReader(cwrap.ExecuteReader()))
                    {
                        // Only the first row is used; an unknown id throws.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.IXLATOAutoEmailTemplateInfoGet, this);
                        }
                    }
                }
            }
        }

        private void DataPortal_Fetch(string criteria)
        {
            using (var zennotiaManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cwrap = zennotiaManager.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOAutoEmailTemplateGet"))
                {
                    // Looks up the same procedure by name instead of id.
                    cwrap.Parameters.Add(zennotiaManager.CreateParameter("@p_AutoEmailTemplateName", criteria));

                    using (var dr = new NullableDataReader(cwrap.ExecuteReader()))
                    {
                        // An unknown name throws here too, unlike the adjustment document
                        // description lookup, which returns a blank object.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.IXLATOAutoEmailTemplateInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When overridden in a derived class, is called by the server-side DataPortal to retrieve information from the data source using the default data access stream.
        /// </summary>
        /// <param name="dr"></param>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(AutoEmailTemplateIDProperty, dr.GetInt32("AutoEmailTemplateID"));
            LoadProperty(AutoEmailTemplateNameProperty, dr.GetString("AutoEmailTemplateName"));
        }

        #endregion
    }
}
