namespace FASTER.Application.TableLookup
{
    using System;
    using System.Data;
    using System.Security;

    using Csla;
    using Csla.Data;

    using FASTER.Application.Common;

    /// <summary>
    /// TLAttachCategoryInfo (read only object).<br />
    /// This is a generated base class of <see cref="TLAttachCategoryInfo"/> business object.
    /// </summary>
    [Serializable]
    public class TLAttachCategoryInfo : ReadOnlyBase<TLAttachCategoryInfo>
    {
        /// <summary>
        /// AttachCategoryID (Key) Maps to column: AttachCategoryID.
        /// </summary>
        private static readonly PropertyInfo<int> AttachCategoryIDProperty = RegisterProperty<int>(typeof(TLAttachCategoryInfo), new PropertyInfo<int>("AttachCategoryID", "Attachment Category ID"));

        /// <summary>
        /// CategoryName Maps to column: CategoryName.
        /// </summary>
        private static readonly PropertyInfo<string> CategoryNameProperty = RegisterProperty<string>(typeof(TLAttachCategoryInfo), new PropertyInfo<string>("CategoryName", "Category Name"));

        /// <summary>
        /// IsObsolete Maps to column: IsObsolete.
        /// </summary>
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLAttachCategoryInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));

        /// <summary>
        /// Initializes a new instance of the <see cref="TLAttachCategoryInfo"/> class.<br />
        /// This will be used by Framework for internal use.
        /// </summary>
        private TLAttachCategoryInfo()
        {
            // Prevent direct creation
        }

        /// <summary>
        /// Used by the list fetch to build one item per reader row; it reads the current row and
        /// does not advance the reader.
        /// </summary>
        internal TLAttachCategoryInfo(NullableDataReader dr)
        {
            this.Fetch(dr);
        }

        /// <summary>
        /// Gets the Attachment Category (Key).
        /// </summary>
        /// <value>The Attachment Category (Key).</value>
        public int AttachCategoryID => this.GetProperty(AttachCategoryIDProperty);

        /// <summary>
        /// Gets the Category Name.
        /// </summary>
        /// <value>The Category Name.</value>
        public string CategoryName => this.GetProperty(CategoryNameProperty);

        /// <summary>
        /// Gets the Is Obsolete.
        /// </summary>
        /// <value>The Is Obsolete.</value>
        public bool IsObsolete => this.GetProperty(IsObsoleteProperty);

        /// <summary>
        /// Factory method. Loads a <see cref="TLAttachCategoryInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="AttachCategoryID">The AttachCategoryID parameter of the TLAttachCategoryInfo to fetch.</param>
        /// <returns>A reference to the fetched <see cref="TLAttachCategoryInfo"/> object.</returns>
        public static TLAttachCategoryInfo GetInfo(int AttachCategoryID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAttachCategoryInfo"));
            }

            // The ID is passed as the fetch criteria and reaches DataPortal_Fetch(int) below.
            return DataPortal.Fetch<TLAttachCategoryInfo>(AttachCategoryID);
        }

        /// <summary>
        /// Gets the unique business object identifier.
        /// </summary>
        /// <returns>The unique business object identifier.</returns>
        protected override object GetIdValue()
        {
            // The key doubles as the identity used to compare and find objects.
            return this.ReadProperty(AttachCategoryIDProperty);
        }

        /// <summary>
        /// Determines whether the instance of TLAttachCategoryInfo object can be retrived by the user. In this class returns true.
        /// </summary>
        /// <returns>true if this instance [can get obhect]; otherwise, false.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Loads a <see cref="TLAttachCategoryInfo" /> object with given ID, from DB, using ADO.NET.
        /// </summary>
        /// <param name="attachCategoryID">The AttachCategoryID.</param>
        private void DataPortal_Fetch(int attachCategoryID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAttachCategoryGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AttachCategoryID", attachCategoryID));
                    // Only the first row is read; any further rows are ignored.
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            this.Fetch(dr);
                        }
                        else
                        {
                            // No row for the ID raises an error instead of returning an object
                            // with default values.
                            throw new DataPortalException(ExceptionResources.TLAttachCategoryInfoGet, this);
                        }
                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            // The column names must match those returned by the stored procedure; a missing column
            // fails at this point.
            this.LoadProperty(AttachCategoryIDProperty, dr.GetInt32("AttachCategoryID"));
            this.LoadProperty(CategoryNameProperty, dr.GetString("CategoryName"));
            this.LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
        }
    }
}
