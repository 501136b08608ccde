using System;
using System.Data;

using Csla;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLPartCustomSpecCategoryInfo (read only object).
    /// </summary>
    [Serializable]
    public class TLPartCustomSpecCategoryInfo : ReadOnlyBase<TLPartCustomSpecCategoryInfo>
    {
        #region Business Methods

        /// <summary>
        /// Storage for the property value
        /// </summary>
        private static readonly PropertyInfo<int> PartCustomSpecCategoryIDProperty = RegisterProperty<int>(typeof(TLPartCustomSpecCategoryInfo), new PropertyInfo<int>("PartCustomSpecCategoryID", "Part Custom Specification Category ID"));
        /// <summary>
        /// Gets the Part Custom Specification Category ID value.
        /// </summary>
        /// <value>The Part Custom Specification Category ID.</value>
        public int PartCustomSpecCategoryID
        {
            get { return GetProperty(PartCustomSpecCategoryIDProperty); }
        }

        /// <summary>
        /// Storage for the property value
        /// </summary>
        private static readonly PropertyInfo<string> PartCustomSpecCategoryProperty = RegisterProperty<string>(typeof(TLPartCustomSpecCategoryInfo), new PropertyInfo<string>("PartCustomSpecCategory", "Part Custom Specification Category"));
        /// <summary>
        /// Gets the Part Custom Specification Category value.
        /// </summary>
        /// <value>The Part Custom Specification Category.</value>
        public string PartCustomSpecCategory
        {
            get { return GetProperty(PartCustomSpecCategoryProperty); }
        }

        /// <summary>
        /// Storage for the property value
        /// </summary>
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLPartCustomSpecCategoryInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Gets the Is Obsolete value.
        /// </summary>
        /// <value><c>true</c> if Is Obsolete; otherwise, <c>false</c>.</value>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        /// <summary>
        /// Gets the id value for the business object.
        /// </summary>
        /// <returns>The id value.</returns>
        protected override object GetIdValue()
        {
            // The identity is the database ID, unlike TLPartCategoryInfo, which uses its code.
            return ReadProperty(PartCustomSpecCategoryIDProperty);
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
        /// Factory method. Gets a TLPartCustomSpecCategoryInfo object, based on given criteria.
        /// </summary>
        /// <returns>A TLPartCustomSpecCategoryInfo object.</returns>
        public static TLPartCustomSpecCategoryInfo GetInfo(int partCustomSpecCategoryID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartCustomSpecCategoryInfo"));

            // An int selects the ID overload of DataPortal_Fetch, which throws when no row is
            // found.
            return DataPortal.Fetch<TLPartCustomSpecCategoryInfo>(partCustomSpecCategoryID);
        }

        /// <summary>
        /// Factory method. Gets a TLPartCustomSpecCategoryInfo object, based on given criteria.
        /// </summary>
        /// <returns>A TLPartCustomSpecCategoryInfo object.</returns>
        public static TLPartCustomSpecCategoryInfo GetInfo(string partCustomSpecCategory)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLPartCustomSpecCategoryInfo"));

            // A string selects the name overload, which does not throw on a miss and returns an
            // object with default values instead.
            return DataPortal.Fetch<TLPartCustomSpecCategoryInfo>(partCustomSpecCategory);
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TLPartCustomSpecCategoryInfo"/> class.
        /// </summary>
        private TLPartCustomSpecCategoryInfo() { }      // prevent direct creation

        /// <summary>
        /// Initializes a new instance of the <see cref="TLPartCustomSpecCategoryInfo"/> class.
        /// </summary>
        internal TLPartCustomSpecCategoryInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region Data Access Methods

        /// <summary>
        /// Fetch a readonly object using execution among 4 business tier.
        /// </summary>
        /// <param name="criteria">The Part Custom Specification Category ID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCustomSpecCategoryGet"))
            {
                cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_PartCustomSpecCategoryID", criteria));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    if (dr.Read())
                    {
                        Fetch(dr);
                    }
                    else
                        throw new DataPortalException(ExceptionResources.TLPartCustomSpecCategoryInfoGet, this);
                }
            }
        }

        /// <summary>
        /// Fetch a readonly object using execution among 4 business tier.
        /// </summary>
        /// <param name="criteria">The Part Custom Specification Category.</param>
        private void DataPortal_Fetch(string criteria)
        {
            using (var zennotiaConnectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper cmd = zennotiaConnectionManager.CreateCommand(CommandType.StoredProcedure, "faster.TLPartCustomSpecCategoryGet"))
            {
                cmd.Parameters.Add(zennotiaConnectionManager.CreateParameter("@p_PartCustomSpecCategory", criteria));
                using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                {
                    // With no match the object keeps its defaults, ID 0 and a null name, so
                    // callers can test for 0 to see whether the name exists.
                    if (dr.Read())
                    {
                        Fetch(dr);
                    }
                }
            }
        }

        /// <summary>
        /// Fetch a readonly objects
        /// </summary>
        /// <param name="dr">data reader containing the row of objects</param>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(PartCustomSpecCategoryIDProperty, dr.GetInt32("PartCustomSpecCategoryID"));
            LoadProperty(PartCustomSpecCategoryProperty, dr.GetString("PartCustomSpecCategory"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
        }

        #endregion
    }
}
