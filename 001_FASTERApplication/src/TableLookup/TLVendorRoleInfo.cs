using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLVendorRoleInfo (read only object).
    /// </summary>
    /// <remarks>
    /// This is a generated <see cref="TLVendorRoleInfo"/> business object.
    /// </remarks>
    [Serializable()]
    public class TLVendorRoleInfo : ReadOnlyBase<TLVendorRoleInfo>
    {
        #region Attributes and Properties
        #region private attribute
        
        private static PropertyInfo<int> VendorRoleIDProperty = RegisterProperty<int>(typeof(TLVendorRoleInfo), new PropertyInfo<int>("VendorRoleID", "Vendor Role ID"));
        private static PropertyInfo<string> VendorRoleProperty = RegisterProperty<string>(typeof(TLVendorRoleInfo), new PropertyInfo<string>("VendorRole", "Vendor Role"));
        private static PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLVendorRoleInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Display text built in Fetch, not read from the database.
        /// </summary>
        private static PropertyInfo<string> VendorRoleExProperty = RegisterProperty<string>(typeof(TLVendorRoleInfo), new PropertyInfo<string>("VendorRoleEx", "Vendor Role Extended"));
        #endregion
        
        #region public property

        /// <summary>
        /// Gets the Vendor Role ID.
        /// </summary>
        /// <value>The Vendor Role ID.</value>
        public int VendorRoleID
        {
            get { return GetProperty(VendorRoleIDProperty); }
        }
        
        /// <summary>
        /// Gets the Vendor Role.
        /// </summary>
        /// <value>The Vendor Role.</value>
        public string VendorRole
        {
            get { return GetProperty(VendorRoleProperty); }
        }
        
        /// <summary>
        /// Gets the Is Obsolete.
        /// </summary>
        /// <value>The Is Obsolete.</value>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }
        
        /// <summary>
        /// Gets the Vendor Role Ex.
        /// </summary>
        /// <value>The Vendor Role Ex.</value>
        public string VendorRoleEx
        {
            get { return GetProperty(VendorRoleExProperty); }
        }
        #endregion
        #endregion

        #region Child Properties

        #endregion
        #region Factory Methods

        private TLVendorRoleInfo()
        { /* Require use of factory method */ }

        /// <summary>
        /// Load constructor
        /// </summary>
        internal TLVendorRoleInfo(NullableDataReader dr)
        {
            // No MarkOld here, as a read-only object is never saved.
            Fetch(dr);
        }
        /// <summary>
        /// Gets the ID value for this object.
        /// </summary>
        /// <returns>Primary key value.</returns>
        protected override object GetIdValue()
        {
            return ReadProperty(VendorRoleIDProperty);
        }
        /// <summary>
        /// Checks if the current user can retrieve TLVendorRoleInfo's properties.
        /// </summary>
        /// <returns>A value indicating whether the user can get the object.</returns>
        public static bool CanGetObject()
        {
            return true;        // all users have permission
        }

        /// <summary>
        /// Factory method. Loads a <see cref="TLVendorRoleInfo"/> object from the database.
        /// </summary>
        /// <param name="vendorRoleID">The Vendor Role ID.</param>
        /// <returns>A reference to the fetched <see cref="TLVendorRoleInfo"/> object.</returns>
        public static TLVendorRoleInfo GetInfo(int vendorRoleID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLVendorRoleInfo"));
            
            // Throws DataPortalException when no row matches the ID, rather than returning null.
            return DataPortal.Fetch<TLVendorRoleInfo>(vendorRoleID);
        }
        #endregion
        #region Data Access
        
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLVendorRoleGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorRoleID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLVendorRoleInfoGet, this);
                        }
                    }
                }
            }
        }
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(VendorRoleIDProperty, dr.GetInt32("VendorRoleID"));

            LoadProperty(VendorRoleProperty, dr.GetString("VendorRole"));

            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));

            // Example: ID 7 with role "Towing" gives "7 [Towing]".
            LoadProperty(VendorRoleExProperty, string.Format("{0} [{1}]", ReadProperty(VendorRoleIDProperty), ReadProperty(VendorRoleProperty)));
        }
        #endregion
    }

}
