using System;
using System.Linq;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLCustomSpecCategoryInfo (ReadOnly object).<br/>
    /// This is a generated base class of <see cref="TLCustomSpecCategoryInfo"/> business object.
    /// </summary>
    [Serializable]
    public class TLCustomSpecCategoryInfo : ReadOnlyBase<TLCustomSpecCategoryInfo>
    {
        #region Properties

        /// <summary>
        /// Read-only copies of a category row, used for lookups and lists.
        /// </summary>
        private static readonly PropertyInfo<int> CustomSpecCategoryIDProperty = RegisterProperty<int>(typeof(TLCustomSpecCategoryInfo), new PropertyInfo<int>("CustomSpecCategoryID", "Custom Spec Category ID"));
        /// <summary>
        /// Gets the Custom Spec Category ID.
        /// </summary>
        /// <value>The Custom Spec Category ID.</value>
        public int CustomSpecCategoryID
        {
            get { return GetProperty(CustomSpecCategoryIDProperty); }
        }

        private static readonly PropertyInfo<string> CustomSpecCategoryProperty = RegisterProperty<string>(typeof(TLCustomSpecCategoryInfo), new PropertyInfo<string>("CustomSpecCategory", "Custom Spec Category"));
        /// <summary>
        /// Gets the Custom Spec Category.
        /// </summary>
        /// <value>The Custom Spec Category.</value>
        public string CustomSpecCategory
        {
            get { return GetProperty(CustomSpecCategoryProperty); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLCustomSpecCategoryInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Gets the Is Obsolete.
        /// </summary>
        /// <value>The Is Obsolete.</value>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        /// <summary>
        /// This is a display string built from the ID and the name, filled in by Fetch. It is not a
        /// database column.
        /// </summary>
        private static readonly PropertyInfo<string> CustomSpecCategoryExProperty = RegisterProperty<string>(typeof(TLCustomSpecCategoryInfo), new PropertyInfo<string>("CustomSpecCategoryEx", "Custom Spec Category Extended"));
        /// <summary>
        /// Gets the Custom Spec Category Extended.
        /// </summary>
        /// <value>The ID and the Custom Spec Category.</value>
        public string CustomSpecCategoryEx
        {
            get { return GetProperty(CustomSpecCategoryExProperty); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Private so that instances come only from GetInfo or from a list fetch.
        /// </summary>
        private TLCustomSpecCategoryInfo()
        {
            // Use factory methods and do not use direct creation.
        }

        /// <summary>
        /// Used by the list class to build one item per row of an open reader. The caller advances
        /// the reader.
        /// </summary>
        internal TLCustomSpecCategoryInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region CslaObject methods

        /// <summary>
        /// Identity comes from the category ID, so two infos with the same ID count as the same
        /// object.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty<int>(CustomSpecCategoryIDProperty);
        }

        #endregion

        #region Object Authorization

        /// <summary>
        /// Determines whether the current user can retrieve the requested object.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="TLCustomSpecCategoryInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="customSpecCategoryID">The CustomSpecCategoryID parameter of the TLCustomSpecCategoryInfo to fetch.</param>
        /// <returns>A reference to the fetched <see cref="TLCustomSpecCategoryInfo"/> object.</returns>
        public static TLCustomSpecCategoryInfo GetInfo(int customSpecCategoryID)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCustomSpecCategoryInfo"));
            }
            return DataPortal.Fetch<TLCustomSpecCategoryInfo>(customSpecCategoryID);
        }

        #endregion

        #region Data Access Portal

        /// <summary>
        /// Loads a <see cref="TLCustomSpecCategoryInfo"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Fetch criteria.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCustomSpecCategoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecCategoryID", criteria));

                    using (NullableDataReader reader = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // No row for the given ID is treated as an error, not as an empty object.
                        if (reader.Read())
                        {
                            Fetch(reader);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLCustomSpecCategoryInfoGet, this);
                        }
                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty<int>(CustomSpecCategoryIDProperty, dr.GetInt32("CustomSpecCategoryID"));
            LoadProperty<string>(CustomSpecCategoryProperty, dr.GetString("CustomSpecCategory"));
            LoadProperty<bool>(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // This must run after the ID and name are loaded, because it reads them back. For
            // example, ID 12 with name "Axles" gives "12 [Axles]".
            LoadProperty<string>(CustomSpecCategoryExProperty, string.Format("{0} [{1}]", ReadProperty(CustomSpecCategoryIDProperty), ReadProperty(CustomSpecCategoryProperty)));
        }
        #endregion
    }

    /// <summary>
    /// TLCustomSpecCategoryInfoList (ReadOnly list).<br/>
    /// This is a generated base class of <see cref="TLCustomSpecCategoryInfoList"/> business object.
    /// </summary>
    /// <remarks>
    /// This class is a root collection.
    /// </remarks>
    [Serializable]
    public class TLCustomSpecCategoryInfoList : ReadOnlyListBase<TLCustomSpecCategoryInfoList, TLCustomSpecCategoryInfo>
    {
        #region Constructors

        /// <summary>
        /// Private so that instances come only from the GetInfoList factories.
        /// </summary>
        private TLCustomSpecCategoryInfoList()
        {
            // Use factory methods and do not use direct creation.
        }

        #endregion

        #region Object Authorization

        /// <summary>
        /// Determines whether the current user can retrieve the requested object.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Returns a read only list object.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="TLCustomSpecCategoryInfoList"/> collection.</returns>
        public static TLCustomSpecCategoryInfoList GetInfoList()
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCustomSpecCategoryInfoList"));
            }
            return DataPortal.Fetch<TLCustomSpecCategoryInfoList>();
        }

        /// <summary>
        /// Factory method. Loads a read only list object, based on given parameters.
        /// </summary>
        /// <param name="isObsolete">The IsObsolete parameter of the TLCustomSpecCategoryInfoList to fetch.</param>
        /// <returns>A reference to the fetched <see cref="TLCustomSpecCategoryInfoList"/> collection.</returns>
        public static TLCustomSpecCategoryInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
            {
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCustomSpecCategoryInfoList"));
            }
            return DataPortal.Fetch<TLCustomSpecCategoryInfoList>(isObsolete);
        }
        #endregion

        #region Data Access Portal

        /// <summary>
        /// Loads a <see cref="TLCustomSpecCategoryInfoList"/> collection from the database.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // Events are suppressed and the read-only flag is cleared only while rows are added.
            // Both are restored afterwards.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCustomSpecCategoryGet"))
                {
                    using (NullableDataReader reader = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (reader.Read())
                        {
                            this.Add(new TLCustomSpecCategoryInfo(reader));
                        }
                    }
                }
            }
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a <see cref="TLCustomSpecCategoryInfoList"/> collection from the database, based on given parameters.
        /// </summary>
        /// <param name="criteria">The Fetch criteria.</param>
        private void DataPortal_Fetch(bool criteria)
        {
            // All rows are fetched, and rows whose IsObsolete does not equal the criteria are
            // skipped on the client.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCustomSpecCategoryGet"))
                {
                    using (NullableDataReader reader = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (reader.Read())
                        {
                            if (reader.GetBoolean("IsObsolete").Equals(criteria))
                            {
                                this.Add(new TLCustomSpecCategoryInfo(reader));
                            }
                        }
                    }
                }
            }
            // These restores are skipped if the read throws. The partly filled list is not
            // returned to the caller.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion
    }
}
