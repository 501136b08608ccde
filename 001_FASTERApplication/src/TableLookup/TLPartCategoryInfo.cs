using System;
using System.Data;

using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLPartCategoryInfo (read only object).
    /// </summary>
    [Serializable]
    public class TLPartCategoryInfo : ReadOnlyBase<TLPartCategoryInfo>
    {
        #region Business Methods

        /// <summary>
        /// Storage for the property value
        /// </summary>
        private static readonly PropertyInfo<int> PartCategoryIDProperty = RegisterProperty<int>(typeof(TLPartCategoryInfo), new PropertyInfo<int>("PartCategoryID", "Part Category ID"));
        /// <summary>
        /// Gets the Part Category ID value.
        /// </summary>
        /// <value>The Part Category ID.</value>
        public int PartCategoryID
        {
            get { return GetProperty(PartCategoryIDProperty); }
        }

        /// <summary>
        /// Storage for the property value
        /// </summary>
        private static readonly PropertyInfo<string> PartCategoryProperty = RegisterProperty<string>(typeof(TLPartCategoryInfo), new PropertyInfo<string>("PartCategory", "Part Category"));
        /// <summary>
        /// Gets the Part Category value.
        /// </summary>
        /// <value>The Part Category.</value>
        public string PartCategory
        {
            get { return GetProperty(PartCategoryProperty); }
        }

        /// <summary>
        /// Storage for the property value
        /// </summary>
        private static readonly PropertyInfo<string> PartCategoryDescProperty = RegisterProperty<string>(typeof(TLPartCategoryInfo), new PropertyInfo<string>("PartCategoryDesc", "Part Category Description"));
        /// <summary>
        /// Gets the Part Category Description value.
        /// </summary>
        /// <value>The Part Category Description.</value>
        public string PartCategoryDesc
        {
            get { return GetProperty(PartCategoryDescProperty); }
        }

        /// <summary>
        /// Storage for the property value
        /// </summary>
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLPartCategoryInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Gets the Is Obsolete value.
        /// </summary>
        /// <value><c>true</c> if Is Obsolete; otherwise, <c>false</c>.</value>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        /// <summary>
        /// Storage for the property value
        /// </summary>
        private static readonly PropertyInfo<string> PartCategoryDescExProperty = RegisterProperty<string>(typeof(TLPartCategoryInfo), new PropertyInfo<string>("PartCategoryDescEx", "Part Category Description Extended"));
        /// <summary>
        /// Gets the Part Category Extended Description value.
        /// </summary>
        /// <value>The Part Category Extended Description.</value>
        public string PartCategoryDescEx
        {
            get { return GetProperty(PartCategoryDescExProperty); }
        }

        /// <summary>
        /// Gets the id value for the business object.
        /// </summary>
        /// <returns>The id value.</returns>
        protected override object GetIdValue()
        {
            // The identity is the category code, not the numeric ID, so two instances with the
            // same code compare as the same object even if their IDs differ.
            return ReadProperty(PartCategoryProperty);
        }

        #endregion

        #region Factory methods

        /// <summary>
        /// Determines whether this instance can get the object.
        /// </summary>
        /// <returns>A value indicating if the user can get the object.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Gets a TLPartCategoryInfo object, based on given criteria.
        /// </summary>
        /// <returns>A TLPartCategoryInfo object.</returns>
        public static TLPartCategoryInfo GetInfo(string partCategory, string partCategoryDesc, bool isLegacy = true)
        {
            // CanGetObject always returns true here, so this guard never throws as written; it
            // keeps the factory shape shared with the other lookup objects.
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartCategoryInfo"));

            // The description and legacy flag travel in the criteria, but only the code is sent to
            // the stored procedure; the description never affects which row is returned.
            return DataPortal.Fetch<TLPartCategoryInfo>(new Criteria(partCategory, partCategoryDesc, isLegacy));
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TLPartCategoryInfo"/> class.
        /// </summary>
        private TLPartCategoryInfo() { }      // prevent direct creation

        /// <summary>
        /// Initializes a new instance of the <see cref="TLPartCategoryInfo"/> class.
        /// </summary>
        internal TLPartCategoryInfo(NullableDataReader dr)
        {
            // Used by the list fetch, which hands in a reader already positioned on a row; this
            // constructor must not call Read itself.
            Fetch(dr);
        }

        #endregion

        #region Criteria

        /// <summary>
        /// Criteria for fetching a part category.
        /// </summary>
        [Serializable]
        private class Criteria : CriteriaBase<Criteria>
        {
            /// <summary>
            /// Storage for the property value
            /// </summary>
            public static readonly PropertyInfo<string> PartCategoryProperty = RegisterProperty<string>(c => c.PartCategory);
            /// <summary>
            /// Gets and sets the Part Category value.
            /// </summary>
            public string PartCategory
            {
                get { return ReadProperty(PartCategoryProperty); }
                set { LoadProperty(PartCategoryProperty, value); }
            }

            /// <summary>
            /// Storage for the property value
            /// </summary>
            public static readonly PropertyInfo<string> PartCategoryDescProperty = RegisterProperty<string>(c => c.PartCategoryDesc);
            /// <summary>
            /// Gets and sets the Part Category Description value.
            /// </summary>
            public string PartCategoryDesc
            {
                get { return ReadProperty(PartCategoryDescProperty); }
                set { LoadProperty(PartCategoryDescProperty, value); }
            }

            /// <summary>
            /// Storage for the property value
            /// </summary>
            public static readonly PropertyInfo<bool> IsLegacyProperty = RegisterProperty<bool>(c => c.IsLegacy);
            /// <summary>
            /// Gets and sets the Is Legacy value.
            /// </summary>
            public bool IsLegacy
            {
                get { return ReadProperty(IsLegacyProperty); }
                set { LoadProperty(IsLegacyProperty, value); }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="Criteria"/> class.
            /// </summary>
            public Criteria(string partCategory, string partCategoryDesc, bool isLegacy)
            {
                // Values are loaded with LoadProperty through the setters, so building criteria
                // runs no rules and raises no change events.
                PartCategory = partCategory;
                PartCategoryDesc = partCategoryDesc;
                IsLegacy = isLegacy;
            }
        }

        #endregion

        #region Data Access Methods

        /// <summary>
        /// Fetch a readonly object using execution among 4 business tier.
        /// </summary>
        /// <param name="criteria">The fetch criteria.</param>
        private void DataPortal_Fetch(Criteria criteria)
        {
            using (var zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCategoryGet"))
            {
                // Only the category code is passed; the same procedure with no parameter returns
                // every row, which the list fetch relies on.
                cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_PartCategory", criteria.PartCategory));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    // Only the first row is read; any further rows the procedure returns for the
                    // same code are ignored.
                    if (dr.Read())
                    {
                        // With more than one match the first row wins, so the result depends on
                        // the procedure's ordering.
                        Fetch(dr);
                    }
                    else if (criteria.IsLegacy)
                        throw new DataPortalException(ExceptionResources.TLPartCategoryInfoGet, this);
                }
            }
        }

        /// <summary>
        /// Fetch a readonly objects
        /// </summary>
        /// <param name="dr">data reader containing the row of objects</param>
        private void Fetch(NullableDataReader dr)
        {
            // GetInt32, GetString and GetBoolean expect non-null columns; only the description is
            // read as nullable.
            LoadProperty(PartCategoryIDProperty, dr.GetInt32("PartCategoryID"));
            LoadProperty(PartCategoryProperty, dr.GetString("PartCategory"));
            LoadProperty(PartCategoryDescProperty, dr.GetNullableString("PartCategoryDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));

            // The extended description is derived after the code and description are loaded, so
            // this line must stay last. Example: code "BRK" with description "Brakes" gives "BRK
            // [Brakes]"; with a null description it gives "BRK []".
            LoadProperty(PartCategoryDescExProperty, string.Format("{0} [{1}]", ReadProperty(PartCategoryProperty), ReadProperty(PartCategoryDescProperty)));
        }

        #endregion
    }
}
