/*
 * Represents a single vendor fuel pump row as a CSLA editable child object, saved through a parent
 * VendorFuelSitePump. New objects are created locally; existing ones are loaded by Get or by the
 * reader constructor, and Fetch fills every field and records the original pump name, original
 * site and a checksum. On save, Child_Insert and Child_Update first look up whether a row with the
 * same pump name and site already exists and then either insert a new row or update the matching
 * one. Before an update, CheckConcurrency compares the stored checksum with one taken from a fresh
 * read of the row. Both save paths write the resulting ID back to the parent.
 */
using System;
using Csla;
using Csla.Data;
using System.Linq.Expressions;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Vendor
{
    [Serializable()]
    public class VendorFuelPump : BusinessBase<VendorFuelPump>
    {
        #region Public Properties
        public int VendorFuelPumpID
        {
            get { return (GetProperty(VendorFuelPumpIDProperty)); }
        }

        public string FuelPump
        {
            get { return (GetProperty(FuelPumpProperty)); }
            set { SetProperty(FuelPumpProperty, value); }
        }

        public string FuelPumpDesc
        {
            get { return (GetProperty(FuelPumpDescProperty)); }
            set { SetProperty(FuelPumpDescProperty, value); }
        }

        public bool IsObsolete
        {
            get { return (GetProperty(IsObsoleteProperty)); }
            set { SetProperty(IsObsoleteProperty, value); }
        }
        /// <summary>
        /// Returns the stored value through Function.ToLocalTime; the backing field keeps the value
        /// as it came from the reader or from the insert's output parameter.
        /// </summary>
        public DateTime CreatedDate
        {
            get { return (Function.ToLocalTime(GetProperty(CreatedDateProperty))); }
        }

        public DateTime ModifiedDate
        {
            get { return (Function.ToLocalTime(GetProperty(ModifiedDateProperty))); }
        }

        public int CreatedUserID
        {
            get { return (GetProperty(CreatedUserIDProperty)); }
        }

        public int ModifiedUserID
        {
            get { return (GetProperty(ModifiedUserIDProperty)); }
        }

        /// <summary>
        /// Snapshot of FuelPump taken at the last fetch or save; CheckUpdate compares it with the
        /// current name to decide whether the row's key pair has changed.
        /// </summary>
        public string OriginalFuelPump
        {
            get { return (GetProperty(OriginalFuelPumpProperty)); }
        }

        /// <summary>
        /// Can be set by callers, but Child_Insert and Child_Update overwrite it with the parent's
        /// VendorFuelSiteID before anything is written.
        /// </summary>
        public int VendorFuelSiteID
        {
            get { return (GetProperty(VendorFuelSiteIDProperty)); }
            set { SetProperty(VendorFuelSiteIDProperty, value); }
        }

        /// <summary>
        /// Snapshot of VendorFuelSiteID from the last fetch or save, used with OriginalFuelPump for
        /// change detection.
        /// </summary>
        public int OriginalVendorFuelSiteID
        {
            get { return (GetProperty(OriginalVendorFuelSiteIDProperty)); }
        }
        /// <summary>
        /// Checksum of the field values, recomputed as the last step of every fetch and save so
        /// that it covers the values just loaded.
        /// </summary>
        public UInt32 Crc32
        {
            get { return (GetProperty(Crc32Property)); }
        }
        #endregion Public Properties

        #region Constructor

        /// <summary>
        /// Private so that instances are built through DataPortal.Create or the reader constructor.
        /// </summary>
        private VendorFuelPump()
        {
        }

        /// <summary>
        /// MarkOld flags the object as existing rather than new before its fields are filled from
        /// the current row. CheckConcurrency uses this constructor to build a copy of the stored
        /// row.
        /// </summary>
        internal VendorFuelPump(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        #endregion Constructor

        #region Framework Overrides

        /// <summary>
        /// CSLA uses this value as the object's identity, so the ID must be loaded before objects
        /// are compared.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(VendorFuelPumpIDProperty);
        }

        #endregion Framework Overrides

        #region Authorization Rules

        /// <summary>
        /// As written, each of these three checks returns true, so the guards in the factory
        /// methods and in Save do not throw.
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

        #endregion Authorization Rules

        #region Factory Methods

        public static VendorFuelPump NewVendorFuelPump()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectAddNotAllowed, "VendorFuelPump"));

            return DataPortal.Create<VendorFuelPump>();
        }

        public static VendorFuelPump Get(int vendorFuelPumpID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectViewNotAllowed, "VendorFuelPump"));

            return DataPortal.Fetch<VendorFuelPump>(vendorFuelPumpID);
        }

        /// <summary>
        /// A new object must pass both the add check and the edit check, while an existing object
        /// needs only the edit check; base.Save then goes through the normal CSLA save.
        /// </summary>
        public VendorFuelPump Save()
        {
            if (IsNew && !CanAddObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectAddNotAllowed, "VendorFuelPump"));

            if (!CanEditObject())
                throw new System.Security.SecurityException(
                    string.Format(ExceptionResources.ObjectUpdateNotAllowed, "VendorFuelPump"));

            return base.Save();

        }
        #endregion Factory Methods

        #region Data Access Portal

        /// <summary>
        /// RunLocal makes the create run on the calling side. The creating user comes from the
        /// current identity, and the cast fails if that identity is not a ZENNOTIAIdentity.
        /// </summary>
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)(ApplicationContext.User.Identity)).UserId);

            // Runs the validation rules once, so the broken-rule state is set before the caller
            // edits the object.
            CheckObjectRules();
        }

        #endregion Data Access Portal

        #region Data Access

        /// <summary>
        /// Called by DataPortal.Fetch with the ID passed to Get; only the first row is read, and a
        /// missing row raises a DataPortalException instead of returning an empty object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorFuelPumpGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelPumpID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(
                                ExceptionResources.VendorFuelPumpGet, this);
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Both Original fields are loaded from the same columns as their current counterparts, so
        /// a freshly fetched object counts as unchanged in CheckUpdate. The checksum must stay last
        /// so that it covers every loaded value.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(VendorFuelPumpIDProperty, dr.GetInt32("VendorFuelPumpID"));
            LoadProperty(FuelPumpProperty, dr.GetString("FuelPump"));
            LoadProperty(FuelPumpDescProperty, dr.GetString("FuelPumpDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(OriginalFuelPumpProperty, dr.GetString("FuelPump"));
            LoadProperty(VendorFuelSiteIDProperty, dr.GetInt32("VendorFuelSiteID"));
            LoadProperty(OriginalVendorFuelSiteIDProperty, dr.GetInt32("VendorFuelSiteID"));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Acts as an upsert. The parent's site ID is loaded first so that the existence check and
        /// the write both use it, and CheckInsert loads the ID of any existing row with the same
        /// pump name and site. For example, pump "P1" at site 5 with an existing row 9 updates row
        /// 9; with no such row, a new row is inserted.
        /// </summary>
        private void Child_Insert(VendorFuelSitePump parent)
        {
            this.LoadProperty(VendorFuelSiteIDProperty,parent.VendorFuelSiteID);

              if (!CheckInsert(ReadProperty(FuelPumpProperty), ReadProperty(VendorFuelSiteIDProperty)))
              {
                  this.ChildInsert();
              }
              else
              {
                  this.ChildUpdate();
              }             

            // Passes the final ID back to the parent, whether it came from the insert's output
            // parameter or from the existing row found by CheckInsert.
            parent.VendorFuelPumpID = ReadProperty(VendorFuelPumpIDProperty);
        }

        /// <summary>
        /// The ID and created date come back as output parameters and are read only after
        /// ExecuteNonQuery. ModifiedDate is read from the output parameter that SetParameters adds,
        /// so SetParameters must run before the command executes.
        /// </summary>
        private void ChildInsert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorFuelPumpInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_VendorFuelPumpID", System.Data.DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@P_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", System.Data.DbType.DateTime));
                    SetParameters(ctx, cmd);
                    // The affected-row count goes to Function.CheckRowsAffected together with the
                    // VendorFuelPumpNew message and this object.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.VendorFuelPumpNew, this);
                    LoadProperty(VendorFuelPumpIDProperty, System.Convert.ToInt32(cmd.Parameters["@p_VendorFuelPumpID"].Value));
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    // After a successful insert, the current name and site become the new
                    // originals, so a later Child_Update compares against the saved state.
                    LoadProperty(OriginalFuelPumpProperty, ReadProperty(FuelPumpProperty));
                    LoadProperty(OriginalVendorFuelSiteIDProperty, ReadProperty(VendorFuelSiteIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Updates the row whose ID is currently loaded, which may be an ID that CheckInsert found
        /// rather than the one originally fetched.
        /// </summary>
        private void ChildUpdate()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorFuelPumpUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelPumpID", ReadProperty(VendorFuelPumpIDProperty)));
                    SetParameters(ctx, cmd);
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.VendorFuelPumpUpdate, this);
                    // Refreshes the originals and the checksum from the saved values, so the next
                    // concurrency check compares against what this save wrote.
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(OriginalFuelPumpProperty, ReadProperty(FuelPumpProperty));
                    LoadProperty(OriginalVendorFuelSiteIDProperty, ReadProperty(VendorFuelSiteIDProperty));
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // The modifying user is taken from the current identity on every save, not from any
            // value the caller set. The cast fails if the identity is not a ZENNOTIAIdentity.
            LoadProperty(ModifiedUserIDProperty, ((ZENNOTIAIdentity)(ApplicationContext.User.Identity)).UserId);

            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelPump", ReadProperty(FuelPumpProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelPumpDesc", ReadProperty(FuelPumpDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty(IsObsoleteProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", System.Data.DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelSiteID", ReadProperty(VendorFuelSiteIDProperty)));

        }

        /// <summary>
        /// The concurrency check runs before the site ID is replaced or anything is written, so a
        /// missing or changed row stops the save with no database change.
        /// </summary>
        protected void Child_Update(VendorFuelSitePump parent)
        {
            Logger.Info("Vendor Fuel Pump DataPortal_Update");
            this.CheckConcurrency(ReadProperty(VendorFuelPumpIDProperty));

            this.LoadProperty(VendorFuelSiteIDProperty, parent.VendorFuelSiteID);

            // CheckUpdate returns true when the name and site are unchanged, and then the current
            // row is updated. Otherwise it checks for another row with the new pair: if one is
            // found, its ID replaces this one and that row is updated; if none is found, a new row
            // is inserted.
            if (!CheckUpdate(ReadProperty(FuelPumpProperty), ReadProperty(VendorFuelSiteIDProperty)))
            {
                this.ChildInsert();
            }
            else
            {
                this.ChildUpdate();
            }
        
            parent.VendorFuelPumpID = ReadProperty(VendorFuelPumpIDProperty);
        }

        /// <summary>
        /// Reads the stored row again into a separate instance built by the reader constructor,
        /// whose Fetch computes a checksum with the same method as this object.
        /// </summary>
        private void CheckConcurrency(int vendorFuelPumpID)
        {
            VendorFuelPump current = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorFuelPumpGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelPumpID", vendorFuelPumpID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            current = new VendorFuelPump(dr);
                        }
                    }
                }
            }

            // A missing row is reported as EntityNotExist rather than as a concurrency conflict.
            if (object.Equals(current, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "VendorFuelPump"), this);

            // Differing checksums mean the row was changed after this object last fetched or saved
            // it, so the save is refused.
            if (ReadProperty(Crc32Property).Equals(current.Crc32).Equals(false))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "VendorFuelPump"), this);
        }

        /// <summary>
        /// Returns true when the existence procedure returns a row for the pair. As a side effect
        /// it loads that row's ID into VendorFuelPumpID, which the update path then uses. When no
        /// row comes back, the result is false and the ID is left as it was.
        /// </summary>
        private bool CheckInsert(string fuelPump, int vendorFuelSiteID)
        {
            bool retVal = false;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Vendor.VendorFuelPumpIsExist"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelPump", fuelPump));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VendorFuelSiteID", vendorFuelSiteID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            this.LoadProperty(VendorFuelPumpIDProperty, dr.GetInt32("VendorFuelPumpID"));
                            retVal = true;
                        }

                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// When Function.GetChangeState reports Unchanged for the original and current name and
        /// site pair, the existing row can be updated directly. Any other state falls through to
        /// CheckInsert.
        /// </summary>
        private bool CheckUpdate(string fuelPump,  int vendorFuelSiteID)
        {

            if (
                Function.GetChangeState(ReadProperty(OriginalFuelPumpProperty), fuelPump,
                                        ReadProperty(OriginalVendorFuelSiteIDProperty), vendorFuelSiteID).Equals(
                                            ChangeState.Unchanged))
            {
                return true;
            }
            else
            {
                return CheckInsert(fuelPump, vendorFuelSiteID);
            }
        }

        #endregion Data Access

        #region Property

        /// <summary>
        /// Registered with explicit names and friendly labels. VendorFuelSiteID and
        /// OriginalVendorFuelSiteID below are registered through property lambdas instead.
        /// </summary>
        private static readonly PropertyInfo<int> VendorFuelPumpIDProperty =
            RegisterProperty<int>(typeof(VendorFuelPump), new PropertyInfo<int>("VendorFuelPumpID", "Vendor Fuel Pump ID"));
        private static readonly PropertyInfo<string> FuelPumpProperty =
            RegisterProperty<string>(typeof(VendorFuelPump), new PropertyInfo<string>("FuelPump", "Fuel Pump"));
        private static readonly PropertyInfo<string> FuelPumpDescProperty =
            RegisterProperty<string>(typeof(VendorFuelPump), new PropertyInfo<string>("FuelPumpDesc", "Fuel Pump Desc"));
        private static readonly PropertyInfo<bool> IsObsoleteProperty =
            RegisterProperty<bool>(typeof(VendorFuelPump), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        private static readonly PropertyInfo<DateTime> CreatedDateProperty =
            RegisterProperty<DateTime>(typeof(VendorFuelPump), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty =
            RegisterProperty<DateTime>(typeof(VendorFuelPump), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        private static readonly PropertyInfo<int> CreatedUserIDProperty =
            RegisterProperty<int>(typeof(VendorFuelPump), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        private static readonly PropertyInfo<int> ModifiedUserIDProperty =
            RegisterProperty<int>(typeof(VendorFuelPump), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        private static readonly PropertyInfo<string> OriginalFuelPumpProperty =
            RegisterProperty<string>(typeof(VendorFuelPump), new PropertyInfo<string>("OriginalFuelPump", "Original Fuel Pump"));
        private static readonly PropertyInfo<int> VendorFuelSiteIDProperty =
            RegisterProperty<int>(c => c.VendorFuelSiteID);
        private static readonly PropertyInfo<int> OriginalVendorFuelSiteIDProperty =
            RegisterProperty<int>(c => c.OriginalVendorFuelSiteID);
        /// <summary>
        /// Stores the checksum that CheckConcurrency compares with a fresh read of the stored row.
        /// </summary>
        [NotUndoable()]
        private static readonly PropertyInfo<UInt32> Crc32Property =
            RegisterProperty<UInt32>(typeof(VendorFuelPump), new PropertyInfo<UInt32>("Crc32", "Checksum"));
        #endregion Property
    }
}
