/*
 * Provides a read-only view of one address type row, loaded either alone through GetInfo or row by
 * row by the list class through the internal reader constructor. GetInfo passes the ID to the CSLA
 * data portal, which runs DataPortal_Fetch. That method executes the get stored procedure by ID,
 * hands the first row to Fetch, and throws when no row comes back. Fetch copies the ID, name and
 * obsolete flag and then builds a combined display string from the first two.
 */
using System;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLAddressTypeInfo :
      ReadOnlyBase<TLAddressTypeInfo>
    {
        #region Business Properties

        /// <summary>
        /// Registered property holding the row key; GetIdValue returns it to identify the object.
        /// </summary>
        private static readonly PropertyInfo<Int32> AddressTypeIDProperty = RegisterProperty<Int32>(typeof(TLAddressTypeInfo), new PropertyInfo<Int32>("AddressTypeID", "Address Type ID"));
        public Int32 AddressTypeID
        {
            get
            {
                return GetProperty(AddressTypeIDProperty);
            }
        }

        private static readonly PropertyInfo<string> AddressTypeProperty = RegisterProperty<string>(typeof(TLAddressTypeInfo), new PropertyInfo<string>("AddressType", "Address Type"));
        public string AddressType
        {
            get
            {
                return GetProperty(AddressTypeProperty);
            }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLAddressTypeInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get
            {
                return GetProperty(IsObsoleteProperty);
            }
        }

        /// <summary>
        /// Display text derived in Fetch from the ID and name; it is not read from a column of its
        /// own.
        /// </summary>
        private static readonly PropertyInfo<string> AddressTypeExProperty = RegisterProperty<string>(typeof(TLAddressTypeInfo), new PropertyInfo<string>("AddressTypeEx", "Address Type Extended"));
        public string AddressTypeEx
        {
            get { return GetProperty(AddressTypeExProperty); }
        }

        #endregion

        /// <summary>
        /// Private constructor, use Factory Methods to create new objects.
        /// </summary>
        private TLAddressTypeInfo() { }

        /// <summary>
        /// Used internally by GetInfoList.
        /// </summary>
        internal TLAddressTypeInfo(NullableDataReader dr)
        {
            // The caller must already have advanced the reader to a row, since this constructor
            // does not call Read itself.
            Fetch(dr);
        }

        /// <summary>
        /// Identifies the object by its AddressTypeID, the same key used to fetch it.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AddressTypeIDProperty);
        }

        #region Authorization Rules

        /// <summary>
        /// Returns true if current logged in user has proper permission to read or view an object.
        /// </summary>
        public static bool CanGetObject()
        {
            // Returns true unconditionally, so the check in GetInfo lets every caller through.
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="TLAddressTypeInfo"/> object, based on given addressTypeID.
        /// </summary>
        public static TLAddressTypeInfo GetInfo(int addressTypeID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLAddressTypeInfo"));

            return DataPortal.Fetch<TLAddressTypeInfo>(addressTypeID);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// The data portal selects this overload because the criteria passed to DataPortal.Fetch is
        /// an int.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAddressTypeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AddressTypeID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read; an empty result is reported as a
                        // DataPortalException rather than returned as an empty object.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TLAddressTypeInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Fetches the <see cref="TLAddressTypeInfo"/> object from the database, based on given parameters.
        /// </summary>
        /// <param name="dr">Data reader positioned on the row to load.</param>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(AddressTypeIDProperty, dr.GetInt32("AddressTypeID"));
            LoadProperty(AddressTypeProperty, dr.GetString("AddressType"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));

            // Must run after the ID and name are loaded, because it reads them back; for ID 3 and
            // name Home the result is "3 [Home]".
            LoadProperty(AddressTypeExProperty, String.Format("{0} [{1}]", ReadProperty(AddressTypeIDProperty), ReadProperty(AddressTypeProperty)));
        }
    }
    #endregion
}
