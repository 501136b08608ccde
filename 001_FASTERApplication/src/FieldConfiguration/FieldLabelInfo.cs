using System;
using System.Data;
using System.Linq;
using System.Text;
using Csla;
using System.Web;
using FASTER.Host.View;
using FASTER.Application.Common;

namespace FASTER.Application.FieldConfiguration
{
    /// <summary>
    /// Provides information about a given Field Label
    /// </summary>
    [Serializable]
    public class FieldLabelInfo : ReadOnlyBase<FieldLabelInfo>
    {
        #region Constructor

        /// <summary>
        /// Private empty constructor
        /// </summary>
        private FieldLabelInfo() { /* require use of factory methods */ }

        /// <summary>
        /// Instantiates a FieldLabelInfo.
        /// </summary>
        /// <param name="dr">The Dr.</param>
        internal FieldLabelInfo(NullableDataReader dr)
        {
            // The reader must already be on a row; the internal constructor is how
            // FieldLabelInfoList builds one item per row.
            this.Fetch(dr);
        }

        #endregion

        #region Properties

        #region Property Descriptors

        /// <summary>
        /// Gets the column name.
        /// </summary>
        /// <value>The column name.</value>
        /// <returns>A Readonly string representation of the ColumnName</returns>
        private static readonly PropertyInfo<string> ColumnNameProperty =
            RegisterProperty<string>(typeof(FieldLabelInfo), new PropertyInfo<string>("ColumnName", "Column Name"));
        /// <summary>
        /// Gets the field domain.
        /// </summary>
        /// <value>The field domain.</value>
        /// <returns>A Readonly string representation of the FieldDomain</returns>
        private static readonly PropertyInfo<string> FieldDomainProperty =
            RegisterProperty<string>(typeof(FieldLabelInfo), new PropertyInfo<string>("FieldDomain", "Field Domain"));
        /// <summary>
        /// Gets the field category.
        /// </summary>
        /// <value>The field category.</value>
        /// <returns>A Readonly string representation of the FieldCategory</returns>
        private static readonly PropertyInfo<string> FieldCategoryProperty =
            RegisterProperty<string>(typeof(FieldLabelInfo), new PropertyInfo<string>("FieldCategory", "Field Category"));
        /// <summary>
        /// Gets the label default.
        /// </summary>
        /// <value>The label default.</value>
        /// <returns>A Readonly string representation of the default label</returns>
        private static readonly PropertyInfo<string> LabelDefaultProperty =
            RegisterProperty<string>(typeof(FieldLabelInfo), new PropertyInfo<string>("LabelDefault", "Label Default"));
        /// <summary>
        /// Gets the label current.
        /// </summary>
        /// <value>The label current.</value>
        /// <returns>A Readonly string representation of the current label</returns>
        private static readonly PropertyInfo<string> LabelCurrentProperty =
            RegisterProperty<string>(typeof(FieldLabelInfo), new PropertyInfo<string>("LabelCurrent", "Label Current"));
        /// <summary>
        /// Gets the can relabel.
        /// </summary>
        /// <value>The can relabel.</value>
        /// <returns>A Readonly boolean representation of the CanRelabel property</returns>
        private static readonly PropertyInfo<bool> CanRelabelProperty =
            RegisterProperty<bool>(typeof(FieldLabelInfo), new PropertyInfo<bool>("CanRelabel", "Can Relabel"));

        /// <summary>
        /// Gets the identifier attribute.
        /// </summary>
        /// <value>The identifier attribute.</value>
        /// <returns>A Readonly string representation of the id attribute</returns>
        private static PropertyInfo<string> IdAttributeProperty =
            RegisterProperty<string>(typeof(FieldLabelInfo), new PropertyInfo<string>("FieldLabelIdAttribute", "FieldLabel Id Attribute"));

        #endregion

        #region Public Properties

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
        /// Gets the can relabel.
        /// </summary>
        /// <value>The can relabel.</value>
        /// <returns>A Readonly boolean representation of the CanRelabel property</returns>
        public bool CanRelabel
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


        #endregion
        #endregion

        #region Business Methods

        /// <summary>
        /// Returns the custom identifier for the instance. This is generally the bussiness object's primary key
        /// Override as needed per business object.
        /// </summary>
        protected override object GetIdValue()
        {
            // Identity is the column name, not a numeric ID, so two labels with the same
            // ColumnName compare equal even in different domains.
            return ReadProperty(ColumnNameProperty);
        }

        #endregion

        #region Factory Methods
        /// <summary>
        /// Determines whether this instance can get object.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can get object; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Gets the info.
        /// </summary>
        /// <param name="fieldID">The field ID.</param>
        /// <returns></returns>
        /// <exception cref="System.Security.SecurityException">FieldInfo Not Found</exception>
        public static FieldLabelInfo GetInfo(int fieldID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "FieldLabelInfo"));

            // The int goes to DataPortal_Fetch(int), which sends it as @p_FieldID; a missing row
            // throws rather than returning null.
            return DataPortal.Fetch<FieldLabelInfo>(fieldID);
        }

        /// <summary>
        /// Gets the field lable info.
        /// </summary>
        /// <param name="idAttribute">The id attribute.</param>
        /// <param name="exactMatch">if set to <c>true</c> [exact match].</param>
        /// <returns></returns>
        /// <exception cref="System.Security.SecurityException">FieldInfo Not Found</exception>
        public static FieldLabelInfo GetInfo(string idAttribute, bool exactMatch)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "FieldLabelInfo"));

            // Both values are wrapped in Criteria because the data portal takes a single criteria
            // object, and this picks the Criteria overload of DataPortal_Fetch.
            return DataPortal.Fetch<FieldLabelInfo>(new Criteria(idAttribute, exactMatch));
        }

        /// <summary>
        /// Generates a Field Label info from the cache. Should be used in most calls
        /// </summary>
        /// <param name="idAttribute">The id attribute.</param>
        /// <param name="exactMatch">if set to <c>true</c> [exact match].</param>
        /// <returns></returns>
        public static FieldLabelInfo GetInfoFromCache(string idAttribute, bool exactMatch)
        {
            // A null or empty id attribute returns null at once, without a cache or database call.
            if (!string.IsNullOrEmpty(idAttribute))
            {
                var cache = CacheManager.Instance;

                if (cache != null)
                {
                    Common.Logger.RegressionTest("FieldLabelInfoList GetInfoList() Called" + idAttribute);

                    // The arguments after the method name are passed on to GetInfo(string, bool)
                    // on a miss, so their order and types must keep matching that overload, and
                    // each distinct idAttribute and exactMatch pair gets its own cache entry.
                    return cache.GetFromSlidingCache<FieldLabelInfo>("FieldLabelInfo", "GetInfo", false, idAttribute, exactMatch);
                }

                // Unlike GetInfo, this path can return null, both when there is no cache and when
                // the id attribute is empty.
                return null;
            }
            else {
                return null;
            }
        }

        #endregion

        #region DataPortal

        /// <summary>
        /// Called when [data portal fetch].
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        /// <exception cref="Csla.DataPortalException">FieldInfo Not Found</exception>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FieldLabelGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FieldID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used, so when exactMatch is false and several
                        // labels match, whichever row the procedure returns first wins.
                        if (dr.Read())
                        {
                            this.Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.FieldLabelInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called when [data portal fetch].
        /// </summary>
        /// <param name="criteria">The criteria.</param>
        /// <exception cref="Csla.DataPortalException">FieldInfo Not Found</exception>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Both lookups call the same procedure and differ only in the parameters sent, so
                // it must accept either the field ID or the id attribute pair.
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.FieldLabelGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IdAttribute", criteria.IdAttribute));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ExactMatch", criteria.ExactMatch));


                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            this.Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.FieldLabelInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Wires the return data to the C# object
        /// </summary>
        /// <param name="rdr">The RDR.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // value properties
            LoadProperty(ColumnNameProperty, rdr.GetString("ColumnName"));
            LoadProperty(FieldDomainProperty, rdr.GetString("FieldDomain"));
            // Every column here is read with GetString or GetBoolean even though FieldInfo reads
            // some of them as nullable, so the procedure is expected to send no nulls for them.
            LoadProperty(FieldCategoryProperty, rdr.GetString("FieldCategory"));
            LoadProperty(LabelDefaultProperty, rdr.GetString("LabelDefault"));
            LoadProperty(LabelCurrentProperty, rdr.GetString("LabelCurrent"));
            // A plain bool is used here, so the column must not be null for label rows.
            LoadProperty(CanRelabelProperty, rdr.GetBoolean("CanRelabel"));
            LoadProperty(IdAttributeProperty, rdr.GetString("IdAttribute"));
        }
        #endregion

        #region Helper Classes

        /// <summary>
        /// A Criteria Filter Class to Pass between request
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            /// <summary>
            /// The identifier attribute
            /// </summary>
            private readonly string _idAttribute;
            /// <summary>
            /// The exact match
            /// </summary>
            private readonly bool _exactMatch;

            /// <summary>
            /// Gets a value indicating whether [exact match].
            /// </summary>
            /// <value><c>true</c> if [exact match]; otherwise, <c>false</c>.</value>
            public bool ExactMatch
            {
                get { return _exactMatch; }
            }
            /// <summary>
            /// Gets the identifier attribute.
            /// </summary>
            /// <value>The identifier attribute.</value>
            public string IdAttribute
            {
                get { return _idAttribute; }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="Criteria"/> class.
            /// </summary>
            /// <param name="idAttribute">The id attribute.</param>
            /// <param name="exactMatch">if set to <c>true</c> [exact match].</param>
            public Criteria(string idAttribute, bool exactMatch)
            {
                // Criteria is serializable so it can cross the data portal when the fetch runs on
                // a remote server.
                _idAttribute = idAttribute;
                _exactMatch = exactMatch;
            }
        }

        #endregion
    }
}
