/*
 * Represents one custom specification row attached to an asset as a CSLA editable object: it holds
 * the row's fields, validates them with business rules, and reads and writes them through stored
 * procedures. Objects come from the factory methods through the data portal, or from a reader
 * handed in by a list, which marks them as existing rows. Insert and update first create a new
 * type lookup entry when no type ID is set, then send the shared field parameters. Update and
 * delete first re-read the row and compare a checksum of its fields with the one this object
 * stored when it was loaded or saved, so a row changed or removed in the meantime raises an
 * exception.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;
using System.Data.SqlClient;
using System.Reflection;
using FASTER.Application.TableLookup;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class AssetTemplateCustomSpec
        : BusinessBase<AssetTemplateCustomSpec>
    {
        #region Business Properties
        /// <summary>
        /// Read-only to callers; it is set only by Fetch or from the insert's output parameter, and
        /// stays 0 on a new object until it is inserted.
        /// </summary>
        public int CustomSpecID
        {
            get { return GetProperty(CustomSpecIDProperty); }
        }

        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set
            {
                SetProperty(AssetIDProperty, value);
            }
        }

        public int CustomSpecCategoryID
        {
            get { return GetProperty(CustomSpecCategoryIDProperty); }
            set
            {
                SetProperty(CustomSpecCategoryIDProperty, value);
            }
        }

        public int CustomSpecTypeID
        {
            get { return GetProperty(CustomSpecTypeIDProperty); }
            set
            {
                SetProperty(CustomSpecTypeIDProperty, value);
            }
        }
        public string CustomSpecText
        {
            get { return GetProperty(CustomSpecTextProperty); }
            set
            {
                SetProperty(CustomSpecTextProperty, value);
            }
        }
        public string CustomSpecNumber
        {
            get { return GetProperty(CustomSpecNumberProperty); }
            set
            {
                SetProperty(CustomSpecNumberProperty, value);
            }
        }

        public string CustomSpecDesc
        {
            get { return GetProperty(CustomSpecDescProperty); }
            set
            {
                SetProperty(CustomSpecDescProperty, value);
            }
        }

        public decimal? CustomSpecQty
        {
            get { return GetProperty(CustomSpecQtyProperty); }
            set
            {
                SetProperty(CustomSpecQtyProperty, value);
            }
        }

        public string CustomSpecCategory
        {
            get { return GetProperty(CustomSpecCategoryProperty); }
            set
            {
                SetProperty(CustomSpecCategoryProperty, value);
            }
        }

        public string CustomSpecType
        {
            get { return GetProperty(CustomSpecTypeProperty); }
            set
            {
                SetProperty(CustomSpecTypeProperty, value);
            }
        }

        /// <summary>
        /// Checksum over the object's field values, recomputed after each load, insert and update;
        /// CheckConcurrency compares it with the checksum of a freshly read copy.
        /// </summary>
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }

        #endregion

        #region Business Methods

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Text is the only required field; number, description and quantity may stay empty
            // because the rules added for them check only length or upper value.
            BusinessRules.AddRule(new Required(CustomSpecTextProperty));
            BusinessRules.AddRule(new MaxLength(CustomSpecTextProperty, 120));
            BusinessRules.AddRule(new MaxLength(CustomSpecNumberProperty, 50));
            BusinessRules.AddRule(new MaxLength(CustomSpecDescProperty, 500));
            // The limit 9999.99999 allows four digits before the decimal point and five after it;
            // an empty quantity is not range-checked.
            BusinessRules.AddRule(new MaxValue<decimal>(CustomSpecQtyProperty, 9999.99999M));
        }

        #endregion Business Methods

        #region Constructors

        /// <summary>
        /// The data portal builds instances through this constructor for Create and Fetch.
        /// </summary>
        private AssetTemplateCustomSpec() { /* Require use of factory methods */ }

        /// <summary>
        /// MarkOld comes before Fetch so the object counts as an existing row; CheckConcurrency
        /// uses this form to build a throwaway copy for checksum comparison.
        /// </summary>
        internal AssetTemplateCustomSpec(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Used by the list loader with isChild true, which makes the object a CSLA child, so it is
        /// saved through its parent list rather than on its own.
        /// </summary>
        internal AssetTemplateCustomSpec(NullableDataReader rdr, bool isChild)
        {
            MarkOld();
            Fetch(rdr);
            if (isChild)
                MarkAsChild();
        }

        #endregion

        #region Identity

        /// <summary>
        /// CSLA uses this value as the object's identity; every unsaved object reports 0.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(CustomSpecIDProperty);
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// This check and the three after it return true unconditionally, so the permission guards
        /// in the factory methods and Save do not throw as the code stands.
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

        #endregion //Static Methods

        #region Factory Methods

        /// <summary>
        /// DataPortal.Create runs DataPortal_Create on the client because of RunLocal, so a new
        /// object is built without a database call.
        /// </summary>
        public static AssetTemplateCustomSpec NewAssetCustomSpec()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateCustomSpec"));

            return DataPortal.Create<AssetTemplateCustomSpec>();
        }

        /// <summary>
        /// Throws the DataPortalException from DataPortal_Fetch when no row has the given ID.
        /// </summary>
        public static AssetTemplateCustomSpec Get(int customSpecID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AssetTemplateCustomSpec"));

            return DataPortal.Fetch<AssetTemplateCustomSpec>(customSpecID);
        }

        /// <summary>
        /// The Obsolete attribute's error flag makes any call to this method a compile error;
        /// deleting goes through marking the object deleted and saving it, which reaches
        /// DataPortal_DeleteSelf.
        /// </summary>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(int customSpecID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateCustomSpec"));

            DataPortal.Delete<AssetTemplateCustomSpec>(new SingleCriteria<AssetTemplateCustomSpec, Int32>(customSpecID));
        }

        /// <summary>
        /// Declared with new, so these checks run only when Save is called through a reference of
        /// this type. The edit check applies to deletes and inserts as well, and base.Save then
        /// picks insert, update or self-delete from the object's state.
        /// </summary>
        public new AssetTemplateCustomSpec Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetTemplateCustomSpec"));

            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetTemplateCustomSpec"));

            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetTemplateCustomSpec"));

            return base.Save();
        }

        #endregion

        #region Data Access

        #region Create

        /// <summary>
        /// Creates a new object.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Runs all rules at once, so a new object starts invalid because of the required text
            // until text is set.
            this.CheckObjectRules();
        }
        #endregion

        #region Fetch

        /// <summary>
        /// Only the first returned row is read; an empty result throws instead of leaving a blank
        /// object.
        /// </summary>
        private void DataPortal_Fetch(Int32 criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetCustomSpecGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecID", criteria));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.AssetCustomSpecGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Number, description and quantity are read as nullable; the other columns are read with
        /// non-null getters. The checksum is taken last so it covers every value loaded just above.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(CustomSpecIDProperty, rdr.GetInt32("CustomSpecID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(CustomSpecCategoryIDProperty, rdr.GetInt32("CustomSpecCategoryID"));
            LoadProperty(CustomSpecTypeIDProperty, rdr.GetInt32("CustomSpecTypeID"));
            LoadProperty(CustomSpecTextProperty, rdr.GetString("CustomSpecText"));
            LoadProperty(CustomSpecNumberProperty, rdr.GetNullableString("CustomSpecNumber"));
            LoadProperty(CustomSpecDescProperty, rdr.GetNullableString("CustomSpecDesc"));
            LoadProperty(CustomSpecQtyProperty, rdr.GetNullableDecimal("CustomSpecQty"));
            LoadProperty(CustomSpecCategoryProperty, rdr.GetString("CustomSpecCategory"));
            LoadProperty(CustomSpecTypeProperty, rdr.GetString("CustomSpecType"));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        #endregion

        #region Insert

        /// <summary>
        /// Invoked when a new object is created.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // Insert order: resolve the type ID, add the field parameters, run the procedure, then
            // read back the new ID and refresh the checksum.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetCustomSpecInsert"))
                {
                    // A type ID of 0 means only a type name is set; a new TLCustomSpecType is
                    // saved with that name and its generated ID is loaded before SetValues, so the
                    // insert refers to that entry.
                    if (ReadProperty(CustomSpecTypeIDProperty) == 0)
                    {
                        TLCustomSpecType _customSpecType = TLCustomSpecType.NewTLCustomSpecType();

                        _customSpecType.CustomSpecType = ReadProperty(CustomSpecTypeProperty);

                        _customSpecType = _customSpecType.Save();
                        LoadProperty(CustomSpecTypeIDProperty, _customSpecType.CustomSpecTypeID);
                    }
                    SetValues(ctx, cmd);
                    // Output parameter that receives the generated ID, read back once the command
                    // has run.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CustomSpecID", DbType.Int32));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetCustomSpecNew, this);
                    LoadProperty(CustomSpecIDProperty, (Int32)cmd.Parameters["@p_CustomSpecID"].Value);
                    // Refreshing the checksum lets a later update or delete compare against the
                    // values just written; the check then passes only if the re-read row produces
                    // the same checksum as this object's fields.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Adds the eight field parameters shared by insert and update; each caller adds the ID
        /// parameter, output for insert and input for update.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecCategoryID", ReadProperty(CustomSpecCategoryIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecTypeID", ReadProperty(CustomSpecTypeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecText", ReadProperty(CustomSpecTextProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecNumber", ReadProperty(CustomSpecNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecDesc", ReadProperty(CustomSpecDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecQty", ReadProperty(CustomSpecQtyProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecType", ReadProperty(CustomSpecTypeProperty)));
        }
        #endregion

        #region Update

        /// <summary>
        /// Invoked when an existing object is updated.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // The concurrency check runs before the update command is built and uses its own
            // connection manager; if the stored row no longer matches this object's checksum, it
            // throws and nothing is written.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(ReadProperty(CustomSpecIDProperty));
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetCustomSpecUpdate"))
                {

                    // Same type resolution as insert; it has to run before SetValues so the type
                    // ID parameter carries the newly saved ID instead of 0.
                    if (ReadProperty(CustomSpecTypeIDProperty) == 0)
                    {
                        TLCustomSpecType _customSpecType = TLCustomSpecType.NewTLCustomSpecType();

                        _customSpecType.CustomSpecType = ReadProperty(CustomSpecTypeProperty);

                        _customSpecType = _customSpecType.Save();
                        LoadProperty(CustomSpecTypeIDProperty, _customSpecType.CustomSpecTypeID);
                    }


                    SetValues(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecID", ReadProperty(CustomSpecIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetCustomSpecNew, this);
                    // Recomputed after writing so the next save compares against the values just
                    // stored.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        #endregion

        #region Self Delete

        /// <summary>
        /// Invoked when the current object is about to be deleted.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            // Routes through DataPortal_Delete, so a self-delete gets the same existence and
            // checksum check as a delete by ID.
            DataPortal_Delete(ReadProperty(CustomSpecIDProperty));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void Child_DeleteSelf()
        {
            DataPortal_Delete(ReadProperty(CustomSpecIDProperty));
        }

        #endregion

        #region Delete

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(Int32 criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckConcurrency(criteria);
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetCustomSpecDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecID", criteria));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetCustomSpecDelete, this);
                }
            }
        }

        /// <summary>
        /// Re-reads the row through the reader constructor, whose Fetch computes that copy's
        /// checksum. Example: an object loaded with checksum A, whose row another session then
        /// edits, re-reads as B, and since A does not equal B a ConcurrencyException is thrown; if
        /// no row comes back, EntityNotExist is thrown instead.
        /// </summary>
        private void CheckConcurrency(int customSpecID)
        {
            AssetTemplateCustomSpec _customSpec = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetCustomSpecGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecID", customSpecID));

                    using (var rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            _customSpec = new AssetTemplateCustomSpec(rdr);
                        }
                    }
                }
            }

            if (object.Equals(_customSpec, null))
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AssetTemplateCustomSpec"), this);
            if (!ReadProperty(Crc32Property).Equals(_customSpec.Crc32))
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AssetTemplateCustomSpec"), this);
        }
        #endregion

        #endregion

        #region Property Definition and Registration

        /// <summary>
        /// Each registration pairs the property name with a display name, which CSLA uses in
        /// broken-rule messages.
        /// </summary>
        private static readonly PropertyInfo<Int32> CustomSpecIDProperty = RegisterProperty<Int32>(typeof(AssetTemplateCustomSpec), new PropertyInfo<Int32>("CustomSpecID", "Custom Specification ID"));
        private static readonly PropertyInfo<Int32> AssetIDProperty = RegisterProperty<Int32>(typeof(AssetTemplateCustomSpec), new PropertyInfo<Int32>("AssetID", "Asset ID"));
        private static readonly PropertyInfo<Int32> CustomSpecCategoryIDProperty = RegisterProperty<Int32>(typeof(AssetTemplateCustomSpec), new PropertyInfo<Int32>("CustomSpecCategoryID", "Custom Specification Category ID"));
        private static readonly PropertyInfo<Int32> CustomSpecTypeIDProperty = RegisterProperty<Int32>(typeof(AssetTemplateCustomSpec), new PropertyInfo<Int32>("CustomSpecTypeID", "Custom Specification Type ID"));
        private static readonly PropertyInfo<string> CustomSpecTextProperty = RegisterProperty<string>(typeof(AssetTemplateCustomSpec), new PropertyInfo<string>("CustomSpecText", "Custom Specification Text"));
        private static readonly PropertyInfo<string> CustomSpecNumberProperty = RegisterProperty<string>(typeof(AssetTemplateCustomSpec), new PropertyInfo<string>("CustomSpecNumber", "Custom Specification Number"));
        private static readonly PropertyInfo<string> CustomSpecDescProperty = RegisterProperty<string>(typeof(AssetTemplateCustomSpec), new PropertyInfo<string>("CustomSpecDesc", "Custom Specification Description"));
        private static readonly PropertyInfo<decimal?> CustomSpecQtyProperty = RegisterProperty<decimal?> (typeof(AssetTemplateCustomSpec), new PropertyInfo<decimal?>("CustomSpecQty", "Custom Specification Quantity"));
        private static readonly PropertyInfo<string> CustomSpecCategoryProperty = RegisterProperty<string>(typeof(AssetTemplateCustomSpec), new PropertyInfo<string>("CustomSpecCategory", "Custom Specification Category"));
        private static readonly PropertyInfo<string> CustomSpecTypeProperty = RegisterProperty<string>(typeof(AssetTemplateCustomSpec), new PropertyInfo<string>("CustomSpecType", "Custom Specification Type"));
        
        /// <summary>
        /// NotUndoable keeps the checksum out of CSLA undo snapshots, so cancelling an edit does
        /// not roll it back to an older value.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(AssetTemplateCustomSpec), new PropertyInfo<UInt32>("Crc32", "Checksum"));
        #endregion
    }
}
