/*
 * Represents one vendor fuel site record as a CSLA editable object that is saved as a child of a
 * VendorFuelSitePump. Fetch fills the fields from a data-reader row, copies FuelSite, FuelSiteDesc
 * and VendorID into Original* fields, and stores a checksum of the loaded fields in Crc32. When
 * the child is inserted, an existing site with the same FuelSite and VendorID is updated instead
 * of a second one being added. When the child is updated, the row is re-read and the checksums are
 * compared first; the row is then updated in place, a matching site is reused, or a new row is
 * inserted. Both paths end by writing the resulting site ID back onto the parent.
 */
using Csla;
using Csla.Rules;
using System;
using System.Linq;
using System.Text;
using System.Security;
using FASTER.BusinessInfo;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Vendor
{
    /// <summary>
    /// The CSLA identity is VendorFuelSiteID (see GetIdValue). It has no public setter and is set
    /// only by Fetch, by the insert's output parameter, or by CheckInsert when a matching site is
    /// found.
    /// </summary>
    [Serializable()]
    public class VendorFuelSite : BusinessBase<VendorFuelSite>
    {
        #region Business Properties & Methods

        #region Properties
        /// <summary>
        /// Read-only to callers; its value comes only from LoadProperty in the data access methods
        /// below.
        /// </summary>
        private static readonly PropertyInfo<int> VendorFuelSiteIDProperty = RegisterProperty<int>(typeof(VendorFuelSite), new PropertyInfo<int>("VendorFuelSiteID", "Vendor Fuel Site ID"));
        public int VendorFuelSiteID
        {
            get
            {
                return GetProperty(VendorFuelSiteIDProperty);
            }
        }

        private static readonly PropertyInfo<string> FuelSiteProperty = RegisterProperty<string>(typeof(VendorFuelSite), new PropertyInfo<string>("FuelSite", "Fuel Site"));
        public string FuelSite
        {
            get
            {
                return GetProperty(FuelSiteProperty);
            }
            set
            {
                SetProperty(FuelSiteProperty, value);
            }
        }

        private static readonly PropertyInfo<string> FuelSiteDescProperty = RegisterProperty<string>(typeof(VendorFuelSite), new PropertyInfo<string>("FuelSiteDesc", "Fuel Site Desc"));
        public string FuelSiteDesc
        {
            get
            {
                return GetProperty(FuelSiteDescProperty);
            }
            set
            {
                SetProperty(FuelSiteDescProperty, value);
            }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(VendorFuelSite), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get
            {
                return GetProperty(IsObsoleteProperty);
            }
            set
            {
                SetProperty(IsObsoleteProperty, value);
            }
        }

        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(VendorFuelSite), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        /// <summary>
        /// The stored value is whatever the database returned. Function.ToLocalTime is applied only
        /// in the getter, so ReadProperty on this field sees the unconverted value.
        /// </summary>
        public DateTime CreatedDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(CreatedDateProperty));
            }
        }

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(VendorFuelSite), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        public DateTime ModifiedDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(ModifiedDateProperty));
            }
        }

        /// <summary>
        /// Filled from the current identity in DataPortal_Create and from the row in Fetch; it is
        /// sent to the database only by the insert procedure.
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(VendorFuelSite), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        public int CreatedUserID
        {
            get
            {
                return GetProperty(CreatedUserIDProperty);
            }
        }

        /// <summary>
        /// SetParameters overwrites this with the current identity's user ID on every insert or
        /// update, so a loaded value survives only until the next save.
        /// </summary>
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(VendorFuelSite), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        public int ModifiedUserID
        {
            get
            {
                return GetProperty(ModifiedUserIDProperty);
            }
        }

        #region Original values
        /// <summary>
        /// The original values are refreshed after Fetch, ChildInsert and ChildUpdate. CheckUpdate
        /// compares FuelSite and VendorID against them; OriginalFuelSiteDesc is not part of that
        /// comparison.
        /// </summary>
        private static readonly PropertyInfo<string> OriginalFuelSiteProperty = RegisterProperty<string>(typeof(VendorFuelSite), new PropertyInfo<string>("OriginalFuelSite", "Original Fuel Site"));
        public string OriginalFuelSite
        {
            get
            {
                return GetProperty(OriginalFuelSiteProperty);
            }
        }
        private static readonly PropertyInfo<string> OriginalFuelSiteDescProperty = RegisterProperty<string>(typeof(VendorFuelSite), new PropertyInfo<string>("OriginalFuelSiteDesc", "Original Fuel Site Desc"));
        public string OriginalFuelSiteDesc
        {
            get
            {
                return GetProperty(OriginalFuelSiteDescProperty);
            }
        }
        #endregion
        /// <summary>
        /// Together with FuelSite, this forms the pair that CheckInsert uses to look for an
        /// existing site.
        /// </summary>
        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(c => c.VendorID);
        public int VendorID
        {
            get
            {
                return GetProperty(VendorIDProperty);
            }
            set
            {
                SetProperty(VendorIDProperty, value);
            }
        }
        private static readonly PropertyInfo<int> OriginalVendorIDProperty = RegisterProperty<int>(c => c.OriginalVendorID);
        public int OriginalVendorID
        {
            get
            {
                return this.GetProperty(OriginalVendorIDProperty);
            }
        }

        /// <summary>
        /// The checksum is recalculated as the last step of Fetch, ChildInsert and ChildUpdate.
        /// CheckConcurrency compares it with the checksum of a freshly read copy of the row.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(VendorFuelSite), new PropertyInfo<uint>("Crc32", "Checksum"));
        public uint Crc32
        {
            get
            {
                return GetProperty(Crc32Property);
            }
        }
        #endregion

        #region IService

        /// <summary>
        /// Uses ReadProperty, so the identity value is read without going through the public
        /// getter.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(VendorFuelSiteIDProperty);
        }
        #endregion

        #region Constructors and Initializers
        /// <summary>
        /// Being private, it forces new instances to come through NewVendorFuelSite and the data
        /// portal.
        /// </summary>
        private VendorFuelSite()
        {
        }

        /// <summary>
        /// MarkOld is called before Fetch so the instance counts as an existing record.
        /// CheckConcurrency builds its comparison copy through this constructor.
        /// </summary>
        internal VendorFuelSite(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }
        #endregion
        #endregion

        #region Object Authorization
        /// <summary>
        /// All three permission checks return true as written, so the security exceptions in the
        /// factory methods and in Save are not raised.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }
        public static bool CanGetObject()
        {
            return true;
        }
        public static bool CanEditObject()
        {
            return true;
        }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Creates a new object.
        /// </summary>
        public static VendorFuelSite NewVendorFuelSite()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "VendorFuelSite"));

            // DataPortal.Create runs DataPortal_Create, which is marked RunLocal.
            return DataPortal.Create<VendorFuelSite>();
        }

        public static VendorFuelSite Get(int vendorFuelSiteID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorFuelSite"));

            // Routed by the data portal to DataPortal_Fetch(int) with the ID as criteria.
            return DataPortal.Fetch<VendorFuelSite>(vendorFuelSiteID);
        }

        public VendorFuelSite Save()
        {
            // Because of the else-if, a new object that passes the add check still has to pass the
            // edit check. An existing object is checked only for edit.
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "VendorFuelSite"));
            else if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "VendorFuelSite"));

            return base.Save();
        }
        #endregion

        #region Override Methods
        #endregion

        #region Data Access
        /// <summary>
        /// RunLocal makes CSLA run this method where it is called instead of sending it to a remote
        /// data portal server.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Only the creating user is set here; the ID and dates come back from the insert
            // procedure. The cast assumes the current identity is a ZENNOTIAIdentity.
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);

            // Runs the object-level validation rules so any broken rules are known as soon as the
            // object is created.
            CheckObjectRules();
        }

        #region DataPortal Server-side methods
        /// <summary>
        /// Loads a single instance of <see cref="VendorFuelSite" />.
        /// </summary>
        /// <param name="criteria">The Criteria.</param>
        private void DataPortal_Fetch(int criteria)
        {
            // Connection, command and reader are each disposed by their using blocks once the
            // single row has been read.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                //Add Get sp in cmd
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorFuelSiteGet"))
                {
                    //Add parameters in cmd
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelSiteID", criteria));

                    //Execute StoreProcess & commit transaction.
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        //Fetch data here
                        if (dr.Read())
                        {
                            // Only the first row is used; any further rows the procedure returns
                            // are ignored.
                            Fetch(dr);
                        }
                        else
                        {
                            // When no row exists for the ID, a DataPortalException carrying the
                            // VendorFuelSiteGet message is raised instead of an empty object being
                            // returned.
                            throw new DataPortalException(ExceptionResources.VendorFuelSiteGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="VendorFuelSite"/> object from the database.
        /// </summary>
        /// <param name="dr">The data reader that
        /// contains the values to load into the object.
        /// </param>
        private void Fetch(NullableDataReader dr)
        {
            // Columns are read by name, so the procedure's result set must contain every column
            // listed here.
            LoadProperty(VendorFuelSiteIDProperty, dr.GetInt32("VendorFuelSiteID"));
            LoadProperty(FuelSiteProperty, dr.GetString("FuelSite"));
            LoadProperty(FuelSiteDescProperty, dr.GetString("FuelSiteDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            // The original values are taken from the same columns as the current ones, so straight
            // after a fetch CheckUpdate sees no change.
            LoadProperty(OriginalFuelSiteProperty, dr.GetString("FuelSite"));
            LoadProperty(OriginalFuelSiteDescProperty, dr.GetString("FuelSiteDesc"));
            LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty(OriginalVendorIDProperty, dr.GetInt32("VendorID"));

            // Computed after every field is loaded so the checksum covers the complete loaded
            // state.
            LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
        }

        
        /// <summary>
        /// Insert this instance.
        /// </summary>
        /// <param name="parent">Parent.</param>
        protected void Child_Insert(VendorFuelSitePump parent)
        {
            // CheckInsert returns true when a site with this FuelSite and VendorID already exists;
            // in that case it has already loaded that site's ID into this object, so ChildUpdate
            // overwrites that row instead of inserting a duplicate.
            if (!CheckInsert(ReadProperty(FuelSiteProperty), ReadProperty(VendorIDProperty)))
            {
                ChildInsert();
            }
            else
            {
                ChildUpdate();
            }
            // The parent pump record receives the site ID, which is either freshly inserted or
            // reused.
            parent.VendorFuelSiteID = ReadProperty(VendorFuelSiteIDProperty);
        }

        /// <summary>
        /// Insert sp.
        /// </summary>
        private void ChildInsert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorFuelSiteInsert"))
                {
                    // The ID and created date are output parameters, read back after execution;
                    // only the creating user is sent in.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_VendorFuelSiteID", System.Data.DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@P_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", System.Data.DbType.DateTime));

                    // SetParameters adds the @p_ModifiedDate output parameter that is read below,
                    // so it has to run before ExecuteNonQuery and before that read.
                    SetParameters(ctx, cmd);
                    Int32 result = cmd.ExecuteNonQuery(true);
                    //check concurrency
                    Function.CheckRowsAffected(result, true, ExceptionResources.VendorFuelSiteNew, this);

                    // Convert.ToInt32 turns the output parameter's object value into the new ID;
                    // from here on the object refers to the inserted row.
                    LoadProperty(VendorFuelSiteIDProperty, Convert.ToInt32(cmd.Parameters["@p_VendorFuelSiteID"].Value));
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // The originals and the checksum are reset to the values just written, so a
                    // later Child_Update starts from the saved state.
                    LoadProperty(OriginalFuelSiteProperty, ReadProperty(FuelSiteProperty));
                    LoadProperty(OriginalFuelSiteDescProperty, ReadProperty(FuelSiteDescProperty));
                    LoadProperty(OriginalVendorIDProperty, ReadProperty(VendorIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Update sp.
        /// </summary>
        private void ChildUpdate()
        {
            // Uses the same parameter set as the insert, plus the existing ID as the key, through
            // SetParameters.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorFuelSiteUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelSiteID", ReadProperty(VendorFuelSiteIDProperty)));
                    SetParameters(ctx, cmd);
                    Int32 result = cmd.ExecuteNonQuery(true);

                    //check concurrency
                    Function.CheckRowsAffected(result, true, ExceptionResources.VendorFuelSiteUpdate, this);
                    // Only ModifiedDate comes back from the update procedure; the created fields
                    // keep their loaded values.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(OriginalFuelSiteProperty, ReadProperty(FuelSiteProperty));
                    LoadProperty(OriginalFuelSiteDescProperty, ReadProperty(FuelSiteDescProperty));
                    LoadProperty(OriginalVendorIDProperty, ReadProperty(VendorIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(this.FieldManager));
                }
            }
        }

        /// <summary>
        /// Parameterss the specified cmd.
        /// </summary>
        /// <param name="ctx">Ctx.</param>
        /// <param name="cmd">Cmd.</param>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // The modified user is loaded into the object first, so that the ReadProperty for
            // @p_ModifiedUserID below sends the current identity. The cast assumes the identity is
            // a ZENNOTIAIdentity.
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelSite", ReadProperty(FuelSiteProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelSiteDesc", ReadProperty(FuelSiteDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            // This output parameter is shared by both the insert and the update; each caller reads
            // it after execution.
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", System.Data.DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", ReadProperty(VendorIDProperty)));
            
        }

        /// <summary>
        /// Update this instance.
        /// </summary>
        /// <param name="parent">Parent.</param>
        protected void Child_Update(VendorFuelSitePump parent)
        {
            // Order matters here: the concurrency check runs before any write, so a stale or
            // deleted row stops the save before the database is changed.
            Logger.Info("Vendor Fuel Site DataPortal_Update");
            //check concurrency
            CheckConcurrency(ReadProperty(VendorFuelSiteIDProperty));

            // CheckUpdate returns true either when FuelSite and VendorID are unchanged or when
            // another site already has the new pair (its ID is then loaded). False means the new
            // pair is unused, and a new row is inserted. For example, renaming site "A" to "B" for
            // vendor 5, with no "B" existing, inserts a new site and leaves the row for "A" in
            // place.
            if (!CheckUpdate(ReadProperty(FuelSiteProperty), ReadProperty(VendorIDProperty)))
            {
                ChildInsert();
            }
            else
            {
                ChildUpdate();
            }
            // Both the pump and the parent's VendorFuelPump receive the ID, which may now be a
            // different site than the one originally loaded.
            parent.VendorFuelSiteID = ReadProperty(VendorFuelSiteIDProperty);
            parent.VendorFuelPump.VendorFuelSiteID = ReadProperty(VendorFuelSiteIDProperty);

        }

        #region Validation
        /// <summary>
        /// Check concurrency.
        /// </summary>
        /// <param name="vendorFuelSiteID">VendorFuelSite id.</param>
        private void CheckConcurrency(int vendorFuelSiteID)
        {
            // Stays null when the procedure returns no row, which is then reported as a missing
            // entity.
            VendorFuelSite tmp = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                //Add Get sp in cmd
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorFuelSiteGet"))
                {
                    //Add parameters in cmd
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelSiteID", vendorFuelSiteID));

                    //Execute StoreProcess & commit transaction.
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            // The copy goes through Fetch, so its Crc32 is computed in the same
                            // way as this object's Crc32 was at load time.
                            tmp = new VendorFuelSite(dr);
                        }
                    }
                }
            }
            //check if exist
            if (Object.Equals(tmp, null))
            {
                throw new DataPortalException(String.Format(StringResources.EntityNotExist, "VendorFuelSite"), this);
            }
            //check if crc32 is no changed
            if (ReadProperty(Crc32Property).Equals(tmp.Crc32).Equals(false))
            {
                throw new DataPortalException(String.Format(StringResources.ConcurrencyException, "VendorFuelSite"), this);
            }
        }

        /// <summary>
        /// Check if the fuel site already exists for the vendor.
        /// </summary>
        /// <returns><c>true</c>, if it exists, <c>false</c> otherwise.</returns>
        /// <param name="fuelSite">Fuel site/site.</param>
        private bool CheckInsert(string fuelSite, int vendorID)
        {
            // Besides returning a flag, this method has a side effect: when a match is found, it
            // overwrites this object's VendorFuelSiteID with the matching row's ID.
            var IsExisted = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                //Add Get sp in cmd
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorFuelSiteIsExist"))
                {
                    //Add parameters in cmd
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelSite", fuelSite));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", vendorID));
                    //Execute StoreProcess & commit transaction.
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Any returned row counts as a match, and only the first row's ID is
                        // taken.
                        if (dr.Read())
                        {
                            LoadProperty(VendorFuelSiteIDProperty, dr.GetInt32("VendorFuelSiteID"));
                            IsExisted = true;
                        }
                    }
                }
            }
            return IsExisted;
        }

        /// <summary>
        /// Check if this instance is update.
        /// </summary>
        /// <returns><c>true</c>, if update, <c>false</c> otherwise.</returns>
        /// <param name="fuelSite">Fuel site/site.</param>
        private bool CheckUpdate(string fuelSite, int vendorID)
        {
            // When neither FuelSite nor VendorID differs from the originals, the existing row is
            // updated directly without a lookup. For example, an original of ("A", 5) and a
            // current value of ("A", 5) gives NoChanges and returns true.
            if (Function.GetChangeState(ReadProperty(OriginalFuelSiteProperty), fuelSite,
                                        ReadProperty(OriginalVendorIDProperty), vendorID).Equals(ChangeState.NoChanges))
            {
                return true;
            }
            // After a change to the pair, whether to update or insert depends on whether a site
            // with the new pair already exists.
            return CheckInsert(fuelSite, vendorID);
        }
        #endregion

        #endregion

        #endregion

    }
}
