using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Csla;
using System.Web;
using FASTER.Host.View;
using FASTER.Application.Common;

namespace FASTER.Application.FieldConfiguration
{
    /// <summary>
    /// Provides information about a given Field
    /// </summary>
    [Serializable]
    public class FieldInfo : ReadOnlyBase<FieldInfo>
    {
        #region Constructor

        /// <summary>
        /// Empty Constructor
        /// </summary>
        private FieldInfo() { /* require use of factory methods */ }

        /// <summary>
        /// Main FieldInfo Constructor
        /// </summary>
        /// <param name="dr">The dr.</param>
        internal FieldInfo(NullableDataReader dr)
        {
            // Loads every property straight from the reader's current row, so the caller must
            // already have called Read() and got true; no other check is made here.
            this.Fetch(dr);
        }

        #endregion

        #region Properties

        #region Property Descriptors

        /// <summary>
        /// The field name property descryptor
        /// </summary>
        private static readonly PropertyInfo<string> FieldNameProperty =
            RegisterProperty<string>(typeof(FieldInfo), new PropertyInfo<string>("FieldName", "Field Name"));
        /// <summary>
        /// The column name property descryptor
        /// </summary>
        private static readonly PropertyInfo<string> ColumnNameProperty =
            RegisterProperty<string>(typeof(FieldInfo), new PropertyInfo<string>("ColumnName", "Column Name"));
        /// <summary>
        /// The field domain property descryptor
        /// </summary>
        private static readonly PropertyInfo<string> FieldDomainProperty =
            RegisterProperty<string>(typeof(FieldInfo), new PropertyInfo<string>("FieldDomain", "Field Domain"));
        /// <summary>
        /// The field category property descryptor
        /// </summary>
        private static readonly PropertyInfo<string> FieldCategoryProperty =
            RegisterProperty<string>(typeof(FieldInfo), new PropertyInfo<string>("FieldCategory", "Field Category"));
        /// <summary>
        /// The field desc property descryptor
        /// </summary>
        private static readonly PropertyInfo<string> FieldDescProperty =
            RegisterProperty<string>(typeof(FieldInfo), new PropertyInfo<string>("FieldDesc", "Field Description"));
        /// <summary>
        /// The display format property descryptor
        /// </summary>
        private static readonly PropertyInfo<string> DisplayFormatProperty =
            RegisterProperty<string>(typeof(FieldInfo), new PropertyInfo<string>("DisplayFormat", "Display Format"));
        /// <summary>
        /// The pick list table name property descryptor
        /// </summary>
        private static readonly PropertyInfo<string> PickListTableNameProperty =
            RegisterProperty<string>(typeof(FieldInfo), new PropertyInfo<string>("PickListTableName", "Pick List Table Name"));
        /// <summary>
        /// The can relabel property descryptor
        /// </summary>
        private static readonly PropertyInfo<bool?> CanRelabelProperty =
            RegisterProperty<bool?>(typeof(FieldInfo), new PropertyInfo<bool?>("CanRelabel", "Can Relabel"));
        /// <summary>
        /// The iD attribute property descryptor
        /// </summary>
        private static readonly PropertyInfo<string> IdAttributeProperty =
            RegisterProperty<string>(typeof(FieldInfo), new PropertyInfo<string>("IdAttribute", "Id Attribute"));
        /// <summary>
        /// The label default property descryptor
        /// </summary>
        private static readonly PropertyInfo<string> LabelDefaultProperty =
            RegisterProperty<string>(typeof(FieldInfo), new PropertyInfo<string>("LabelDefault", "Label Default"));
        /// <summary>
        /// The label current property descryptor
        /// </summary>
        private static readonly PropertyInfo<string> LabelCurrentProperty =
            RegisterProperty<string>(typeof(FieldInfo), new PropertyInfo<string>("LabelCurrent", "Label Current"));
        /// <summary>
        /// The field ID property descryptor
        /// </summary>
        private static readonly PropertyInfo<int> FieldIDProperty =
            RegisterProperty<int>(typeof(FieldInfo), new PropertyInfo<int>("FieldID", "Field ID"));

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the field name.
        /// </summary>
        /// <returns>A Readonly string representation of the FieldName</returns>
        public string FieldName
        {
            get { return GetProperty(FieldNameProperty); }
        }

        /// <summary>
        /// Gets the column name.
        /// </summary>
        /// <value>The column name.</value>
        /// <returns>A Readonly string representation of the ColumnName</returns>
        public string ColumnName
        {
            get { return GetProperty(ColumnNameProperty); }
        }

        /// <summary>
        /// Gets the field domain.
        /// </summary>
        /// <value>The field domain.</value>
        /// <returns>A Readonly string representation of the FieldDomain</returns>
        public string FieldDomain
        {
            get { return GetProperty(FieldDomainProperty); }
        }

        /// <summary>
        /// Gets the field category.
        /// </summary>
        /// <value>The field category.</value>
        /// <returns>A Readonly string representation of the FieldCategory</returns>
        public string FieldCategory
        {
            get { return GetProperty(FieldCategoryProperty); }
        }

        /// <summary>
        /// Gets the field desc.
        /// </summary>
        /// <value>The field desc.</value>
        /// <returns>A Readonly string representation of the field desc</returns>
        public string FieldDesc
        {
            get { return GetProperty(FieldDescProperty); }
        }

        /// <summary>
        /// Gets the display format.
        /// </summary>
        /// <value>The display format.</value>
        /// <returns>A Readonly string representation of the display format</returns>
        public string DisplayFormat
        {
            get { return GetProperty(DisplayFormatProperty); }
        }

        /// <summary>
        /// Gets the name of the pick list table.
        /// </summary>
        /// <value>The name of the pick list table.</value>
        /// <returns>A Readonly string representation of the pick list name</returns>
        public string PickListTableName
        {
            get { return GetProperty(PickListTableNameProperty); }
        }

        /// <summary>
        /// Gets the can relabel.
        /// </summary>
        /// <value>The can relabel.</value>
        /// <returns>A Readonly boolean representation of the CanRelabel property</returns>
        public bool? CanRelabel
        {
            get { return GetProperty(CanRelabelProperty); }
        }

        /// <summary>
        /// Gets the identifier attribute.
        /// </summary>
        /// <value>The identifier attribute.</value>
        /// <returns>A Readonly string representation of the id attribute</returns>
        public string IdAttribute
        {
            get { return GetProperty(IdAttributeProperty); }
        }

        /// <summary>
        /// Gets the label default.
        /// </summary>
        /// <value>The label default.</value>
        /// <returns>A Readonly string representation of the default label</returns>
        public string LabelDefault
        {
            get { return GetProperty(LabelDefaultProperty); }
        }

        /// <summary>
        /// Gets the label current.
        /// </summary>
        /// <value>The label current.</value>
        /// <returns>A Readonly string representation of the current label</returns>
        public string LabelCurrent
        {
            get { return GetProperty(LabelCurrentProperty); }
        }

        /// <summary>
        /// Gets the field ID.
        /// </summary>
        /// <value>The field ID.</value>
        /// <returns>A Readonly integer representation of the field ID</returns>
        public int FieldID
        {
            get { return GetProperty(FieldIDProperty); }
        }

        #endregion

        #endregion

        #region Business Methods

        /// <summary>
        /// Returns the custom identifier for the instance. This is generally the bussiness object's primary key
        /// Override as needed per business object.
        /// </summary>
        protected override object GetIdValue()
        {
            // FieldID is the identity CSLA uses for Equals and GetHashCode, so two instances
            // loaded for the same field ID compare equal even when their labels differ.
            return ReadProperty(FieldIDProperty);
        }

        #endregion

        #region Factory Methods
        /// <summary>
        /// Determines whether the current user can get the object.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can get object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            // Always true, so the security check in GetInfo never throws as written; any rule for
            // who may view fields belongs here.
            return true;
        }

        /// <summary>
        /// Gets the info.
        /// </summary>
        /// <param name="fieldID">The field ID.</param>
        /// <returns></returns>
        /// <exception cref="System.Security.SecurityException">FieldInfo Not Found</exception>
        public static FieldInfo GetInfo(int fieldID)
        {
            // This is the only gate before the data portal; if CanGetObject is changed to return
            // false, callers get a SecurityException instead of a null.
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "FieldInfo"));

            // The int goes to DataPortal_Fetch(int) as the criteria; an ID with no row ends in a
            // DataPortalException, never in a null result.
            return DataPortal.Fetch<FieldInfo>(fieldID);
        }

        #endregion

        #region Data Access Portal
        /// <summary>
        /// Load a FieldInfo based on a FiledID
        /// </summary>
        /// <param name="criteria">The ID of the field to load</param>
        /// <exception cref="Csla.DataPortalException">FieldInfo Not Found</exception>
        private void DataPortal_Fetch(int criteria)
        {
            // Passing null leaves the choice of tenant to the connection manager, so the same
            // field ID can give different rows under different tenants.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FieldGet"))
                {
                    // The parameter name must match the stored procedure's own parameter exactly,
                    // or the call fails at run time.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FieldID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read; if the procedure returned more than one row
                        // for an ID, the rest would be ignored without notice.
                        if (dr.Read())
                        {
                            this.Fetch(dr);
                        }
                        else
                        {
                            // An empty result is an error, not an empty object, so a field ID that
                            // isn't found never comes back as a half-loaded FieldInfo.
                            throw new DataPortalException(ExceptionResources.FieldGet, this);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Fetches the specified rdr.
        /// </summary>
        /// <param name="rdr">The rdr.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // value properties
            LoadProperty(FieldNameProperty, rdr.GetString("FieldName"));
            // GetString is used for columns the procedure is expected never to send as null, and
            // GetNullableString for those that may; changing which reader call is used changes
            // whether a database null shows up as null or in another form.
            LoadProperty(ColumnNameProperty, rdr.GetString("ColumnName"));
            LoadProperty(FieldDomainProperty, rdr.GetString("FieldDomain"));
            LoadProperty(FieldCategoryProperty, rdr.GetNullableString("FieldCategory"));
            LoadProperty(FieldDescProperty, rdr.GetString("FieldDesc"));
            LoadProperty(DisplayFormatProperty, rdr.GetString("DisplayFormat"));
            LoadProperty(PickListTableNameProperty, rdr.GetNullableString("PickListTableName"));
            // CanRelabel is kept as bool? here, so a database null stays unknown rather than being
            // read as false; FieldLabelInfo reads the same column as a plain bool.
            LoadProperty(CanRelabelProperty, rdr.GetNullableBoolean("CanRelabel"));
            LoadProperty(IdAttributeProperty, rdr.GetNullableString("IdAttribute"));
            LoadProperty(LabelDefaultProperty, rdr.GetNullableString("LabelDefault"));
            LoadProperty(LabelCurrentProperty, rdr.GetNullableString("LabelCurrent"));
            // The ID is loaded last but must always be present, since GetIdValue and equality
            // depend on it.
            LoadProperty(FieldIDProperty, rdr.GetInt32("FieldID"));
        }
        #endregion
    }

}
