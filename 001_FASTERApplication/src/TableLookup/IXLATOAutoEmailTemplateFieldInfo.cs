using System;
using System.Data;
using System.Linq;
using System.Security;
using System.Text;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Read-only record of a field available to automatic e-mail templates, naming a table, a
    /// column and a display name.
    /// </summary>
    [Serializable()]
    public class IXLATOAutoEmailTemplateFieldInfo : ReadOnlyBase<IXLATOAutoEmailTemplateFieldInfo>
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
            // The field id is the identity used for equality.
            return (ReadProperty(AutoEmailTemplateFieldIDProperty));
        }
        #endregion

        #region Business Methods

        private static readonly PropertyInfo<int> AutoEmailTemplateFieldIDProperty = RegisterProperty<int>(typeof(IXLATOAutoEmailTemplateFieldInfo), new PropertyInfo<int>("AutoEmailTemplateFieldID", "Auto Email Template Field ID"));
        public int AutoEmailTemplateFieldID
        {
            get { return GetProperty(AutoEmailTemplateFieldIDProperty); }
        }

        private static readonly PropertyInfo<string> TableNameProperty = RegisterProperty<string>(typeof(IXLATOAutoEmailTemplateFieldInfo), new PropertyInfo<string>("TableName", "Table Name"));
        public string TableName
        {
            get { return GetProperty(TableNameProperty); }
        }

        private static readonly PropertyInfo<string> ColumnNameProperty = RegisterProperty<string>(typeof(IXLATOAutoEmailTemplateFieldInfo), new PropertyInfo<string>("ColumnName", "Column Name"));
        public string ColumnName
        {
            get { return GetProperty(ColumnNameProperty); }
        }

        private static readonly PropertyInfo<string> FriendlyNameProperty = RegisterProperty<string>(typeof(IXLATOAutoEmailTemplateFieldInfo), new PropertyInfo<string>("FriendlyName", "Friendly Name"));
        public string FriendlyName
        {
            get { return GetProperty(FriendlyNameProperty); }
        }
        #endregion

        #region Constructor & Factory Methods

        /// <summary>
        /// Hidden constructor to prevent inappropriate instantiation
        /// </summary>
        IXLATOAutoEmailTemplateFieldInfo() { }

        /// <summary>
        /// Builds an item from the reader's current row for the list; Read must already have
        /// returned true.
        /// </summary>
        internal IXLATOAutoEmailTemplateFieldInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Factory method: Retrieves the IXLATOAutoEmailTemplateFieldInfo object from the database
        /// </summary>
        /// <returns>IXLATOAutoEmailTemplateFieldInfo</returns>
        public static IXLATOAutoEmailTemplateFieldInfo GetInfo(int autoEmailTemplateFieldID)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOAutoEmailTemplateFieldInfo"));

            return DataPortal.Fetch<IXLATOAutoEmailTemplateFieldInfo>(autoEmailTemplateFieldID);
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
                using (var cwrap = zennotiaManager.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOAutoEmailTemplateFieldGet"))
                {
                    cwrap.Parameters.Add(zennotiaManager.CreateParameter("@p_AutoEmailTemplateFieldID", criteria));

                    using (var dr = new NullableDataReader(cwrap.ExecuteReader()))
                    {
                        // Only the first row is used; no match throws instead of returning an
                        // empty object.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.IXLATOAutoEmailTemplateFieldInfoGet, this);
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
            // All four columns are read with non-nullable getters, so each must be present in
            // every row the procedure returns.
            LoadProperty(AutoEmailTemplateFieldIDProperty, dr.GetInt32("AutoEmailTemplateFieldID"));
            LoadProperty(TableNameProperty, dr.GetString("TableName"));
            LoadProperty(ColumnNameProperty, dr.GetString("ColumnName"));
            LoadProperty(FriendlyNameProperty, dr.GetString("FriendlyName"));
        }

        #endregion
    }
}
