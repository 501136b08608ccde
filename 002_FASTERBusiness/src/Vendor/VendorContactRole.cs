using System;
using System.Security;
using System.Data;

using Csla;

using FASTER.Application.Common;

namespace FASTER.Business.Vendor
{
    /// <summary>
    /// VendorContactRole Business Object
    /// </summary>
    [Serializable()]
    public class VendorContactRole : BusinessBase<VendorContactRole>
    {
        #region Attributes

        /// <summary>
        /// Nullable because a role added to a new contact has no contact id until the parent is
        /// inserted.
        /// </summary>
        private static PropertyInfo<int?> VendorContactIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("VendorContactID", "Vendor Contact ID"));
        ///<summary>
        ///Gets and sets the Vendor Contact ID value
        ///</summary>
        public int? VendorContactID
        {
            get { return GetProperty(VendorContactIDProperty); }
            set
            {
                SetProperty(VendorContactIDProperty, value);
            }
        }

        private static PropertyInfo<string> VendorRoleProperty = RegisterProperty<string>(new PropertyInfo<string>("VendorRole", "Vendor Role"));
        ///<summary>
        ///Gets and sets the Vendor Role value
        ///</summary>
        public string VendorRole
        {
            get { return GetProperty(VendorRoleProperty); }
            set
            {
                SetProperty(VendorRoleProperty, value);
            }
        }

        private static PropertyInfo<int?> VendorRoleIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("VendorRoleID", "Vendor Role ID"));
        ///<summary>
        ///Gets and sets the Vendor Role ID value
        ///</summary>
        public int? VendorRoleID
        {
            get { return GetProperty(VendorRoleIDProperty); }
            set
            {
                SetProperty(VendorRoleIDProperty, value);
            }
        }

        #endregion

        #region Factory Methods

        #region Child Factory Methods

        /// <summary>
        /// Factory constructor.
        /// </summary>
        private VendorContactRole()
        {
            MarkAsChild();
        }

        /// <summary>
        /// Factory constructor.
        /// </summary>
        private VendorContactRole(int vendorContactID, int vendorRoleID)
        {
            MarkAsChild();
            LoadProperty(VendorContactIDProperty, vendorContactID);
            LoadProperty(VendorRoleIDProperty, vendorRoleID);
        }

        /// <summary>
        /// Factory constructor.
        /// </summary>
        private VendorContactRole(int vendorRoleID)
        {
            MarkAsChild();
            // Contact id stays null here; Insert supplies it from the parent.
            LoadProperty(VendorRoleIDProperty, vendorRoleID);
        }

        /// <summary>
        /// Factory constructor for child object
        /// </summary>
        /// <param name="dr">Supplied <see cref="NullableDataReader"/> for loading object</param>
        /// Groomed by csla4fix.exe.  Last groomed 03/09/2011 02:36.  Last run 02/28/2013 16:45.  Grooming version 4.3.027.2
        private VendorContactRole(NullableDataReader dr)
        {
            MarkAsChild();
            Fetch(dr);
            // MarkOld after Fetch so loaded roles are not inserted again by the list's Update.
            MarkOld();
        }

        /// <summary>
        /// Used by MethodCaller.CallMethodIfImplemented.
        /// </summary>
        protected override object GetIdValue()
        {
            // Composite identity used for equality in the list; with a null contact id the first
            // part is empty, e.g. ":3" for role 3.
            return string.Format("{0}:{1}", ReadProperty(VendorContactIDProperty), ReadProperty(VendorRoleIDProperty));
        }

        #endregion

        #region Static Methods
		
        #region Child Factory Methods
		
        /// <summary>
        /// Factory method.  Creates a <see cref="VendorContactRole"/> object for an existing contact.
        /// </summary>
        /// <param name="vendorContactID">The vendor contact ID</param>
        /// <param name="vendorRoleID">The vendor role ID</param>
        internal static VendorContactRole UpdateVendorContactRole(int vendorContactID, int vendorRoleID)
        {
            return new VendorContactRole(vendorContactID, vendorRoleID);
        }

        /// <summary>
        /// Factory method.  Creates a new <see cref="VendorContactRole"/> object.
        /// </summary>
        /// <param name="vendorRoleID">The vendor role ID</param>
        internal static VendorContactRole NewVendorContactRole(int vendorRoleID)
        {
            return new VendorContactRole(vendorRoleID);
        }

        /// <summary>
        /// Factory method.  Loads a <see cref="VendorContactRole"/> object from the given data reader.
        /// </summary>
        /// <param name="dr">Supplied <see cref="NullableDataReader" /> to load reader from.</param>
        /// Groomed by csla4fix.exe.  Last groomed 03/09/2011 02:36.  Last run 02/28/2013 16:45.  Grooming version 4.3.027.2
        internal static VendorContactRole GetVendorContactRole(NullableDataReader dr)
        {
            return new VendorContactRole(dr);
        }
        #endregion

        #endregion

        #endregion

        #region Child DataAccess

        #region Fetch

        /// <summary>
        /// Loads a <see cref="VendorContactRole"/> object from the given <see cref="NullableDataReader"/>.
        /// </summary>
        /// <param name="rdr">The <see cref="NullableDataReader"/> to read from.</param>
        /// Groomed by csla4fix.exe.  Last groomed 03/09/2011 02:36.  Last run 02/28/2013 16:45.  Grooming version 4.3.027.2
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(VendorContactIDProperty, rdr.GetNullableInt32("VendorContactID"));
            LoadProperty(VendorRoleIDProperty, rdr.GetNullableInt32("VendorRoleID"));
            LoadProperty(VendorRoleProperty, rdr.GetNullableString("VendorRole"));
        }

        #endregion

        #region Insert/Update
        /// <summary>
        /// Inserts a new <see cref="VendorContactRole"/> object in the database.
        /// </summary>
        /// Groomed by csla4fix.exe.  Last groomed 03/09/2011 02:36.  Last run 02/28/2013 16:45.  Grooming version 4.3.027.2
        internal void Insert(int vendorContactID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorContactRoleInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorContactID", vendorContactID));
                    // The contact id comes from the parameter, not from this object, so a role
                    // created without one can still be inserted.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorRoleID", ReadProperty(VendorRoleIDProperty )));
                    FASTER.Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true,
                            FASTER.Application.Common.ExceptionResources.VendorContactRoleNew, this);
                    LoadProperty(VendorContactIDProperty, vendorContactID);
                    MarkOld();
                }
            }
        }

        #endregion
        
        #region Delete
        /// <summary>
        /// Called upon child object self deletion 
        /// </summary>
        /// <param name="vendorContactID">The vendor contact ID.</param>
        /// <param name="vendorRoleID">The vendor role ID</param>
        /// Groomed by csla4fix.exe.  Last groomed 03/09/2011 02:36.  Last run 02/28/2013 16:45.  Grooming version 4.3.027.2
        internal void DeleteSelf(int vendorContactID, int vendorRoleID)
        {
            Delete(vendorContactID, vendorRoleID);
        }

        /// <summary>
        /// Self deletes the <see cref="VendorContactRole"/> object from the database.
        /// </summary>
        /// <param name="vendorContactID">The vendor contact ID.</param>
        /// <param name="vendorRoleID">The vendor role ID</param>
        /// Groomed by csla4fix.exe.  Last groomed 03/09/2011 02:36.  Last run 02/28/2013 16:45.  Grooming version 4.3.027.2
        internal void Delete(int vendorContactID, int vendorRoleID)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorContactRoleDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorContactID", vendorContactID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorRoleID", vendorRoleID));
                    // One row must be affected; deleting a role already gone raises an error and
                    // rolls back the parent save.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(),true,
                            ExceptionResources.VendorContactRoleDelete, this);
                }
            }
        }
        #endregion

        #endregion
    }
}
