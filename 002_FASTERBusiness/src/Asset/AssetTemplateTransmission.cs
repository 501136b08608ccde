/*
 * Represents one transmission record of an asset as an editable business object that is read and
 * written through stored procedures. Fetch fills every property from a data reader and then stores
 * a checksum of the loaded fields in Crc32. Update and delete first reread the row through
 * CheckConcurrency and compare checksums, throwing if the row is gone or has changed since it was
 * loaded. Insert and update fetch the row again afterwards, which refreshes the ID and the
 * checksum for the next save. AssetTemplateTransmissionList builds child instances directly from a
 * reader through the internal constructors.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class AssetTemplateTransmission : BusinessBase<AssetTemplateTransmission>
    {
        /// <summary>
        /// Has no public setter. It is filled only by Fetch and, after an insert, from the stored
        /// procedure's output parameter. GetIdValue also returns it as the object's identity.
        /// </summary>
        private static readonly PropertyInfo<int> AssetTransmissionIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AssetTransmissionID", "Asset Transmission ID"));
        public int AssetTransmissionID
        {
            get { return GetProperty(AssetTransmissionIDProperty); }
        }

        private static readonly PropertyInfo<string> TransmissionProperty = RegisterProperty<string>(new PropertyInfo<string>("Transmission", "Transmission"));
        public string Transmission
        {
            get { return GetProperty(TransmissionProperty); }
            set { SetProperty(TransmissionProperty, value); }
        }

        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AssetID", "Asset ID"));
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        private static readonly PropertyInfo<decimal> FluidCapacityProperty = RegisterProperty<decimal>(new PropertyInfo<decimal>("FluidCapacity", "Fluid Capacity"));
        public decimal FluidCapacity
        {
            get { return GetProperty(FluidCapacityProperty); }
            set { SetProperty(FluidCapacityProperty, value); }
        }

        /// <summary>
        /// FluidID and FluidUnitID are nullable: Fetch reads them with GetNullableInt32, and
        /// SetValues passes them to the procedure as they are, null included.
        /// </summary>
        private static readonly PropertyInfo<int?> FluidIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("FluidID", "Fluid ID"));
        public int? FluidID
        {
            get { return GetProperty(FluidIDProperty); }
            set { SetProperty(FluidIDProperty, value); }
        }

        private static readonly PropertyInfo<int?> FluidUnitIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("FluidUnitID", "Fluid Unit ID"));
        public int? FluidUnitID
        {
            get { return GetProperty(FluidUnitIDProperty); }
            set { SetProperty(FluidUnitIDProperty, value); }
        }

        private static readonly PropertyInfo<string> TransmissionSerialNumberProperty = RegisterProperty<string>(new PropertyInfo<string>("TransmissionSerialNumber", "Transmission Serial Number"));
        public string TransmissionSerialNumber
        {
            get { return GetProperty(TransmissionSerialNumberProperty); }
            set { SetProperty(TransmissionSerialNumberProperty, value); }
        }

        /// <summary>
        /// TransmissionDesc, Fluid and UnitMeasure are loaded from the row, but SetValues never
        /// sends them. Setting them changes the object only, not the stored row.
        /// </summary>
        private static readonly PropertyInfo<string> TransmissionDescProperty = RegisterProperty<string>(new PropertyInfo<string>("TransmissionDesc", "Transmission Description"));
        public string TransmissionDesc
        {
            get { return GetProperty(TransmissionDescProperty); }
            set { SetProperty(TransmissionDescProperty, value); }
        }

        private static readonly PropertyInfo<string> FluidProperty = RegisterProperty<string>(new PropertyInfo<string>("Fluid", "Fluid"));
        public string Fluid
        {
            get { return GetProperty(FluidProperty); }
            set { SetProperty(FluidProperty, value); }
        }

        private static readonly PropertyInfo<string> UnitMeasureProperty = RegisterProperty<string>(new PropertyInfo<string>("UnitMeasure", "Unit Measure"));
        public string UnitMeasure
        {
            get { return GetProperty(UnitMeasureProperty); }
            set { SetProperty(UnitMeasureProperty, value); }
        }

        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(new PropertyInfo<uint>("Crc32", "Checksum"));
        /// <summary>
        /// Only Fetch sets this, and the property setters never recompute it. It therefore holds
        /// the checksum of the values as last loaded, which CheckConcurrency compares with the
        /// stored row.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        /// <summary>
        /// For example, a Transmission of 11 characters, an empty Transmission, a FluidCapacity of
        /// 1000 or of -0.01, or a serial number of 26 characters breaks a rule. A capacity of 0 or
        /// of 999.99 passes.
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            BusinessRules.AddRule(new Required(TransmissionProperty));
            BusinessRules.AddRule(new MaxLength(TransmissionProperty, 10));
            BusinessRules.AddRule(new MinValue<decimal>(FluidCapacityProperty, 0m));
            BusinessRules.AddRule(new MaxValue<decimal>(FluidCapacityProperty, 999.99m));
            BusinessRules.AddRule(new MaxLength(TransmissionSerialNumberProperty, 25));
        }

        #region Constructor

        /// <summary>
        /// DataPortal.Create needs this parameterless constructor to build a new instance. It
        /// leaves the object in its default new state.
        /// </summary>
        private AssetTemplateTransmission() { }

        /// <summary>
        /// CheckConcurrency uses this constructor to load the current row for comparison. MarkOld
        /// makes the object count as an existing row rather than a new one.
        /// </summary>
        internal AssetTemplateTransmission(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// The list passes true here so that each loaded item is marked as a child and is saved
        /// through the list rather than on its own.
        /// </summary>
        internal AssetTemplateTransmission(NullableDataReader rdr, bool isChild)
        {
            MarkOld();
            Fetch(rdr);
            if (isChild)
            {
                MarkAsChild();
            }
        }

        #endregion

        protected override object GetIdValue()
        {
            return ReadProperty(AssetTransmissionIDProperty);
        }

        /// <summary>
        /// All four permission checks return true. As written, the SecurityException branches in
        /// the factories and in Save never throw.
        /// </summary>
        public static bool CanAddObject()
        {
            return true;
        }

        public static bool CanGetObject()
        {
            return true;
        }

        public static bool CanDeleteObject()
        {
            return true;
        }

        public static bool CanEditObject()
        {
            return true;
        }

        #region Factory Methods

        /// <summary>
        /// Goes through the data portal, so DataPortal_Create runs and evaluates the rules on the
        /// new object.
        /// </summary>
        public static AssetTemplateTransmission NewAssetTransmission()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateTransmission"));
            return DataPortal.Create<AssetTemplateTransmission>();
        }

        /// <summary>
        /// The data portal runs DataPortal_Fetch with this ID. If the ID matches no row, that
        /// method throws DataPortalException.
        /// </summary>
        public static AssetTemplateTransmission Get(int assetTransmissionID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateTransmission"));
            return DataPortal.Fetch<AssetTemplateTransmission>(assetTransmissionID);
        }

        /// <summary>
        /// Marked obsolete with the error flag set, so any call to this method fails to compile.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int assetTransmissionID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateTransmission"));
            DataPortal.Delete<AssetTemplateTransmission>(new SingleCriteria<AssetTemplateTransmission, int>(assetTransmissionID));
        }

        /// <summary>
        /// Tests delete permission for deleted objects and add permission for new objects. It then
        /// tests edit permission in every case before handing off to the base Save.
        /// </summary>
        public new AssetTemplateTransmission Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateTransmission"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateTransmission"));
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetTemplateTransmission"));
            return base.Save();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// RunLocal keeps creation on the calling side without a database call. CheckObjectRules
        /// runs the rules at once, so a new object reports the Required rule on Transmission as
        /// broken until a value is set.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
        }

        /// <summary>
        /// Looks the row up by ID and loads only the first row the reader returns. An empty result
        /// throws instead of leaving the object half filled.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager zennotiaConnection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = zennotiaConnection.CreateCommand(CommandType.StoredProcedure, "faster.AssetTransmissionGet"))
                {
                    cmd.Parameters.Add(zennotiaConnection.CreateParameter("@p_AssetTransmissionID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (!rdr.Read())
                            throw new DataPortalException(ExceptionResources.AssetTransmissionGet, this);
                        Fetch(rdr);
                    }
                }
            }
        }

        /// <summary>
        /// Also serves the constructors that take a reader, so it reads whatever row the reader is
        /// positioned on. The checksum is loaded last, so that it covers the values loaded just
        /// before it.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetTransmissionIDProperty, rdr.GetInt32("AssetTransmissionID"));
            LoadProperty(TransmissionProperty, rdr.GetString("Transmission"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(FluidCapacityProperty, rdr.GetDecimal("FluidCapacity"));
            LoadProperty(FluidIDProperty, rdr.GetNullableInt32("FluidID"));
            LoadProperty(FluidUnitIDProperty, rdr.GetNullableInt32("FluidUnitID"));
            LoadProperty(TransmissionSerialNumberProperty, rdr.GetString("TransmissionSerialNumber"));
            LoadProperty(TransmissionDescProperty, rdr.GetNullableString("TransmissionDesc"));
            LoadProperty(FluidProperty, rdr.GetNullableString("Fluid"));
            LoadProperty(UnitMeasureProperty, rdr.GetNullableString("UnitMeasure"));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// SetValues supplies the editable values and the procedure returns the new ID through an
        /// output parameter. That value can only be read after ExecuteNonQuery has run.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager zennotiaConnection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = zennotiaConnection.CreateCommand(CommandType.StoredProcedure, "faster.AssetTransmissionInsert"))
                {
                    SetValues(zennotiaConnection, cmd);
                    cmd.Parameters.Add(zennotiaConnection.CreateOutParameter("@p_AssetTransmissionID", DbType.Int32));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetTransmissionNew, this);
                    // The cast assumes the procedure set the output value. If it came back as
                    // DBNull, the cast would throw.
                    LoadProperty(AssetTransmissionIDProperty, (int)cmd.Parameters["@p_AssetTransmissionID"].Value);
                    // Reloading the saved row takes a new checksum, so a later update of this same
                    // instance passes the concurrency check.
                    DataPortal_Fetch(ReadProperty(AssetTransmissionIDProperty));
                }
            }
        }

        /// <summary>
        /// Insert and update share this method. The ID parameter is added by each caller, because
        /// insert needs it as output and update needs it as input.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_Transmission", ReadProperty(TransmissionProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FluidCapacity", ReadProperty(FluidCapacityProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FluidID", ReadProperty(FluidIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FluidUnitID", ReadProperty(FluidUnitIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransmissionSerialNumber", ReadProperty(TransmissionSerialNumberProperty)));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // The checksum comparison runs before the update command. A stale or deleted row
            // therefore stops the save before anything is written.
            using (ZennotiaConnectionManager zennotiaConnection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(ReadProperty(AssetTransmissionIDProperty));
                using (CommandWrapper cmd = zennotiaConnection.CreateCommand(CommandType.StoredProcedure, "faster.AssetTransmissionUpdate"))
                {
                    SetValues(zennotiaConnection, cmd);
                    cmd.Parameters.Add(zennotiaConnection.CreateParameter("@p_AssetTransmissionID", ReadProperty(AssetTransmissionIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetTransmissionUpdate, this);
                    // Reloaded after the update so a second save of this instance compares against
                    // the row just written.
                    DataPortal_Fetch(ReadProperty(AssetTransmissionIDProperty));
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Both DataPortal_DeleteSelf and Child_DeleteSelf send the object's own ID to
            // DataPortal_Delete. The first serves a root object, the second an item deleted
            // through its list.
            DataPortal_Delete(ReadProperty(AssetTransmissionIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(AssetTransmissionIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager zennotiaConnection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // The row is checked before it is deleted, so a row that was changed after this
                // object was loaded is not removed.
                CheckConcurrency(criteria);
                using (CommandWrapper cmd = zennotiaConnection.CreateCommand(CommandType.StoredProcedure, "faster.AssetTransmissionDelete"))
                {
                    cmd.Parameters.Add(zennotiaConnection.CreateParameter("@p_AssetTransmissionID", criteria));
                    // The true argument passed to CheckRowsAffected, together with
                    // ExceptionResources.AssetTransmissionDelete, sets how an unexpected row count
                    // is reported.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetTransmissionDelete, this);
                }
            }
        }

        /// <summary>
        /// Rereads the row on its own connection and builds a separate instance from it, which
        /// gives that instance a checksum of the current stored values.
        /// </summary>
        private void CheckConcurrency(int assetTransmissionID)
        {
            AssetTemplateTransmission current = null;
            using (ZennotiaConnectionManager zennotiaConnection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = zennotiaConnection.CreateCommand(CommandType.StoredProcedure, "faster.AssetTransmissionGet"))
                {
                    cmd.Parameters.Add(zennotiaConnection.CreateParameter("@p_AssetTransmissionID", assetTransmissionID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            current = new AssetTemplateTransmission(rdr);
                        }
                    }
                }
            }

            // A missing row is reported separately from a changed row, so the caller can tell
            // deletion apart from concurrent editing.
            if (Equals(current, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AssetTemplateTransmission"), this);
            // For example, if another user has changed FluidCapacity since this object was
            // fetched, the two checksums differ and the save is refused.
            if (!ReadProperty(Crc32Property).Equals(current.Crc32))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetTemplateTransmission"), this);
        }

        #endregion
    }
}
