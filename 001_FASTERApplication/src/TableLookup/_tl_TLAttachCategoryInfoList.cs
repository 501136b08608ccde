namespace FASTER.Application.TableLookup
{
    using System;
    using System.Data;
    using System.Security;

    using Csla;

    using FASTER.Application.Common;

    /// <summary>
    /// TLAttachCategoryInfoList (read only list).<br />
    /// This is a generated base class of <see cref="TLAttachCategoryInfoList"/> business object.
    /// This class is a root collection.
    /// </summary>
    [Serializable]
    public class TLAttachCategoryInfoList : ReadOnlyListBase<TLAttachCategoryInfoList, TLAttachCategoryInfo>
    {
        /// <summary>
        /// Gets an instance of <see cref="TLAttachCategoryInfoList"/> collection.<br />
        /// This is a root collection.
        /// </summary>
        private TLAttachCategoryInfoList()
        { /* Prevent direct creation */
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLAttachCategoryInfoList" /> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="TLAttachCategoryInfoList"/> collection.</returns>
        public static TLAttachCategoryInfoList GetInfoList()
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAttachCategoryInfoList"));
            }

            return DataPortal.Fetch<TLAttachCategoryInfoList>();
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLAttachCategoryInfoList" /> collection.
        /// </summary>
        /// <param name="isObsolete">The isObsolete.</param>
        /// <returns>A reference to the fetched <see cref="TLAttachCategoryInfoList"/> collection.</returns>
        public static TLAttachCategoryInfoList GetInfoList(bool isObsolete)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAttachCategoryInfoList"));
            }

            // The flag is passed as the fetch criteria and selects the filtered overload below.
            return DataPortal.Fetch<TLAttachCategoryInfoList>(isObsolete);
        }

        /// <summary>
        /// Determines whether the instance of TLAttachCategoryInfoList object can be retrived by the user. In this class returns true.
        /// </summary>
        /// <returns>true if this instance [can get object]; otherwise, false.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Loads a <see cref="TLAttachCategoryInfoList" /> collection from the database.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // List change events stay off and the list opens for writes only while it loads; both
            // are restored at the end so callers see one finished, read-only list.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAttachCategoryGet"))
                {
                    // With no parameter the procedure returns all categories here; an empty table
                    // gives an empty list, not an error.
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            this.Add(new TLAttachCategoryInfo(dr));
                        }
                    }
                }
            }

            // Restored in reverse order of the opening so the list is read-only again before
            // events resume.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Loads a <see cref="TLAttachCategoryInfoList" /> collection from the database.
        /// </summary>
        /// <param name="isObsolete">The TLAttachCategory's IsObsolete.</param>
        private void DataPortal_Fetch(bool isObsolete)
        {
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAttachCategoryGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Filtering happens on the client: every category is read and only
                            // rows whose flag equals the argument are kept, so true gives the
                            // retired categories and false the current ones.
                            if (dr.GetBoolean("IsObsolete").Equals(isObsolete))
                            {
                                this.Add(new TLAttachCategoryInfo(dr));
                            }
                        }
                    }
                }
            }

            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }
    }
}
