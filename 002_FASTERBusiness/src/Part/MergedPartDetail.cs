using System;
using System.Data;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla.Core;

namespace FASTER.Business.Part
{
#pragma warning disable 612,618
    /// <summary>
    /// Holds detail information for merged parts
    /// </summary>
    [Serializable()]
    public class MergedPartDetail : BusinessBase<MergedPartDetail>
    {
        #region Business Methods

        /// <summary>
        /// Gets the Merged Part Detail ID.
        /// </summary>
        /// <value>The Merged Part Detail ID.</value>
        public int MergedPartDetailID
        {
          get { return GetProperty<int>(MergedPartDetailIDProperty); }
          set { SetProperty<int>(MergedPartDetailIDProperty, value); }
        } // PartMerge.MergedPartDetailID

        /// <summary>
        /// Part number (also know as StockNumber)
        /// </summary>
        public string PartNumber
        {
          get { return GetProperty<string>(PartNumberProperty); }
          set { SetProperty<string>(PartNumberProperty, value); }
        } // Part.PartNumber

        /// <summary>
        /// Storeroom number
        /// </summary>
        public string Storeroom
        {
          get { return GetProperty<string>(StoreroomProperty); }
          set { SetProperty<string>(StoreroomProperty, value); }
        } // PartMerge.SourceStoreroom

        /// <summary>
        /// Status of the part
        /// </summary>
        public string PartStatus
        {
          get { return GetProperty<string>(PartStatusProperty); }
          set { SetProperty<string>(PartStatusProperty, value); }
        } // Part.PartStatus

        /// <summary>
        /// Gets or sets the Part Name
        /// </summary>
        public string PartName
        {
          get { return GetProperty<string>(PartNameProperty); }
          set { SetProperty<string>(PartNameProperty, value); }
        } // Part.PartName

        /// <summary>
        /// Gets or sets the Part Type ID
        /// </summary>
        public int PartTypeID
        {
          get { return GetProperty<int>(PartTypeIDProperty); }
          set { SetProperty<int>(PartTypeIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the  Part Stock Type ID - Stockable, non-stockable, rotable
        /// </summary>
        public int PartStockTypeID
        {
          get { return GetProperty<int>(PartStockTypeIDProperty); }
          set { SetProperty<int>(PartStockTypeIDProperty, value); }
        } // Part.PartStockTypeID

        /// <summary>
        /// Gets or sets the Part Category
        /// </summary>
        public string PartCategory
        {
          get { return GetProperty<string>(PartCategoryProperty); }
          set { SetProperty<string>(PartCategoryProperty, value); }
        } // Part.PartCategory

        /// <summary>
        /// Gets or sets the Account ID
        /// </summary>
        public int? AccountID
        {
          get { return GetProperty<int?>(AccountIDProperty); }
          set { SetProperty<int?>(AccountIDProperty, value); }
        } // Part.AccountID

        /// <summary>
        /// Gets or sets the Vendor ID
        /// </summary>
        public int? VendorID
        {
          get { return GetProperty<int?>(VendorIDProperty); }
          set { SetProperty<int?>(VendorIDProperty, value); }
        } // Part.VendorID

        /// <summary>
        /// Gets or sets the Part Variance ID
        /// </summary>
        public int? PartVarianceID
        {
          get { return GetProperty<int?>(PartVarianceIDProperty); }
          set { SetProperty<int?>(PartVarianceIDProperty, value); }
        } // Part.PartVarianceID

        /// <summary>
        /// Gets or sets the cycle number
        /// </summary>
        public int CycleNumber
        {
          get { return GetProperty<int>(CycleNumberProperty); }
          set { SetProperty<int>(CycleNumberProperty, value); }
        } // Part.CycleNumber

        /// <summary>
        /// Indicates Cycle is done
        /// </summary>
        public bool IsCycleDone
        {
          get { return GetProperty<bool>(IsCycleDoneProperty); }
          set { SetProperty<bool>(IsCycleDoneProperty, value); }
        } // Part.IsCycleDone

        /// <summary>
        /// Gets or sets the  Repair Type
        /// </summary>
        public string RepairType
        {
          get { return GetProperty<string>(RepairTypeProperty); }
          set { SetProperty<string>(RepairTypeProperty, value); }
        } // Part.RepairType

        /// <summary>
        /// Gets or sets the  Part Description
        /// </summary>
        public string PartDesc
        {
          get { return GetProperty<string>(PartDescProperty); }
          set { SetProperty<string>(PartDescProperty, value); }
        } // Part.PartDesc

        /// <summary>
        /// Gets or sets the Bin Location 
        /// </summary>
        public string BinLocation
        {
          get { return GetProperty<string>(BinLocationProperty); }
          set { SetProperty<string>(BinLocationProperty, value); }
        } // Part.BinLocation

        /// <summary>
        /// Gets or sets the Alternate Location 
        /// </summary>
        public string AlternateLocation
        {
            get { return GetProperty<string>(AlternateLocationProperty); }
            set { SetProperty<string>(AlternateLocationProperty, value); }
        } // Part.AlternateLocation


        /// <summary>
        /// Gets or sets the Part Merge 
        /// </summary>
        public PartMerge PartMerge
        {
            get { return GetProperty<PartMerge>(PartMergeProperty); }
            set { SetProperty<PartMerge>(PartMergeProperty, value); }
        } // Part.PartMerge

        /// <summary>
        /// Verifies the rules on the MergedPartDetail
        /// </summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // An id below 1 is invalid, so a save is refused until a real id is set.
            BusinessRules.AddRule(new MinValue<int>(MergedPartDetailIDProperty, 1));
            BusinessRules.AddRule(new Required(PartNumberProperty));
            // These lengths match the ones the stored procedures accept. A longer value fails here
            // instead of being cut off or rejected by the database.
            BusinessRules.AddRule(new MaxLength(PartNumberProperty, 27));
            BusinessRules.AddRule(new Required(StoreroomProperty));
            BusinessRules.AddRule(new MaxLength(StoreroomProperty, 3));
            BusinessRules.AddRule(new Required(PartStatusProperty));
            // The status is a single character.
            BusinessRules.AddRule(new MaxLength(PartStatusProperty, 1));
            BusinessRules.AddRule(new Required(PartNameProperty));
            BusinessRules.AddRule(new MaxLength(PartNameProperty, 40));
            BusinessRules.AddRule(new MinValue<int>(PartTypeIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(PartStockTypeIDProperty, 1));
            BusinessRules.AddRule(new MaxLength(PartCategoryProperty, 10));
            BusinessRules.AddRule(new MaxLength(RepairTypeProperty, 15));
            BusinessRules.AddRule(new MaxLength(PartDescProperty, 120));
            BusinessRules.AddRule(new MaxLength(BinLocationProperty, 20));
            BusinessRules.AddRule(new MaxLength(AlternateLocationProperty, 20));
            // A cycle number of 0 is allowed; only negative numbers fail.
            BusinessRules.AddRule(new MinValue<int>(CycleNumberProperty, 0));
        } // AddBusinessRules

        #endregion // Business Methods

        #region Constructors

        /// <summary>
        /// Private, so callers go through NewMergedPartDetail or Get and their permission checks;
        /// DataPortal can still build the object through this constructor.
        /// </summary>
        private MergedPartDetail()
        {
            // Prevent direct creation
        } // MergedPartDetail

        /// <summary>
        /// Constructor which takes a DataReader during creation
        /// </summary>
        /// <param name="rdr"></param>
        internal MergedPartDetail(NullableDataReader rdr)
        {
            // MarkOld comes first, so the object that is loaded counts as an existing record and
            // not a new one. Saving it then would not go through DataPortal_Insert.
            MarkOld();
            Fetch(rdr);
        } // MergedPartDetail

        #endregion // Contructors

        #region Factory Methods

        /// <summary>
        /// Used to retrieve the ID of the object
        /// </summary>
        /// <returns>String - mergedPartDetailID</returns>
        protected override object GetIdValue()
        {
            // The id is read without an authorization check, because CSLA calls this for its own
            // use.
            return ReadProperty<int>(MergedPartDetailIDProperty);
        } // GetIDValue

        /// <summary>
        /// Determines if the user has permission to get the object
        /// </summary>
        /// <returns>true</returns>
        public static bool CanGetObject()
        {
            // Reading is open to every caller; Get still checks it so a rule added here later is
            // enforced there too.
            return true;
        } // CanGetObject

        /// <summary>
        /// Determines if the user has permission to add the object
        /// </summary>
        /// <returns>True or False indicating the user's permission</returns>
        public static bool CanAddObject()
        {
            // Both creating and saving a MergedPartDetail depend on this one permission.
            return PartPermission.Check(PartPerm.MergedPartDetail_Add);
        } // CanAddObject

        /// <summary>
        /// Creates a new MergedPartDetail
        /// </summary>
        /// <returns>The new object</returns>
        public static MergedPartDetail NewMergedPartDetail()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "MergedPartDetail"));
            }

            return DataPortal.Create<MergedPartDetail>();
        } // NewMergedPartDetail

        /// <summary>
        /// Gets a MergedPartDetail based on the ID passed in
        /// </summary>
        /// <param name="mergedPartDetailID">Merged Part Detail ID</param>
        /// <returns>The object</returns>
        public static MergedPartDetail Get(int mergedPartDetailID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "MergedPartDetail"));
            }

            return DataPortal.Fetch<MergedPartDetail>(mergedPartDetailID);
        } // Get

        /// <summary>
        /// Over-ride the save method in order to insert a new MergedPartDetail
        /// </summary>
        /// <returns>The Saved object</returns>
        public new MergedPartDetail Save()
        {
            // Saving checks the add permission and nothing else, because the only write path shown
            // is DataPortal_Insert. Any check in base.Save runs only after this one.
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "MergedPartDetail"));
            }

            return base.Save();
        } // Save

        /// <summary>
        /// Runs a create command on the MergedPartDetail object
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // [RunLocal] means a new object is built on the client without calling the database,
            // and the rules run at once. A new object has an id of 0 and empty required strings,
            // so it starts invalid until those are filled.
            CheckObjectRules();
        } // DataPortal_Create

        /// <summary>
        /// Runs a fetch command on the MergedPartDetail object
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            // The connection and reader are disposed even if the fetch throws.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.MergedPartDetailGet"))
                {
                    // Set the parameters
                    cmd.Parameters.Add(ctx.CreateParameter("@p_MergedPartDetailID", criteria));
                    // Only the first row is read; any other rows are ignored.
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Get back the only record
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            // When no row matches the id, a DataPortalException is thrown instead
                            // of returning an object that holds only defaults.
                            throw new DataPortalException(FASTER.Application.Common.ExceptionResources.MergedPartDetailGet, this);
                        } // if
                    } // using rdr
                } // using cmd
            } // using ctx
        } // DataPortal_Fetch

        /// <summary>
        /// Fetch the data from the data reader, passed in
        /// </summary>
        /// <param name="rdr">Data Reader with data in it</param>
        private void Fetch(NullableDataReader rdr)
        {
            // The columns read here with GetInt32, GetString and GetBoolean have no null handling,
            // so a null in those columns breaks the fetch. The GetNullable calls cover the columns
            // that can be null.
            LoadProperty<int>(MergedPartDetailIDProperty, rdr.GetInt32("MergedPartDetailID"));
            LoadProperty<string>(PartNumberProperty, rdr.GetString("PartNumber"));
            LoadProperty<string>(StoreroomProperty, rdr.GetString("Storeroom"));
            LoadProperty<string>(PartStatusProperty, rdr.GetString("PartStatus"));
            LoadProperty<string>(PartNameProperty, rdr.GetString("PartName"));
            LoadProperty<int>(PartTypeIDProperty, rdr.GetInt32("PartTypeID"));
            LoadProperty<int>(PartStockTypeIDProperty, rdr.GetInt32("PartStockTypeID"));
            LoadProperty<string>(PartCategoryProperty, rdr.GetNullableString("PartCategory"));
            LoadProperty<int?>(VendorIDProperty, rdr.GetNullableInt32("VendorID"));
            LoadProperty<int?>(AccountIDProperty, rdr.GetNullableInt32("AccountID"));
            LoadProperty<int?>(PartVarianceIDProperty, rdr.GetNullableInt32("PartVarianceID"));
            LoadProperty<int>(CycleNumberProperty, rdr.GetInt32("CycleNumber"));
            LoadProperty<string>(RepairTypeProperty, rdr.GetNullableString("RepairType"));
            LoadProperty<string>(PartDescProperty, rdr.GetNullableString("PartDesc"));
            LoadProperty<string>(BinLocationProperty, rdr.GetNullableString("BinLocation"));
            LoadProperty<string>(AlternateLocationProperty, rdr.GetNullableString("AlternateLocation"));
            // PartMerge is never loaded here, so a fetched object has no PartMerge.
            LoadProperty<bool>(IsCycleDoneProperty, rdr.GetBoolean("IsCycleDone"));
        } // Fetch

        /// <summary>
        /// Runs a insert command on the record
        /// </summary>
        protected override void DataPortal_Insert()
        {
            // Every step below runs inside this using block. The merge, the snapshot, the
            // repointing and the delete are four separate calls, so a failure partway through
            // leaves the earlier steps in place.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.MergedPartDetailInsert"))
                {
                    // Runs before the snapshot insert and reuses the same PartMerge for both ids:
                    // its MergedPartDetailID is passed where MergePart takes the source part id,
                    // and its PartID is the target part. Every later step in this method reads the
                    // same PartMerge, so it must be set before Save.
                    UpdateMergedPartDetail(ReadProperty<PartMerge>(PartMergeProperty).MergedPartDetailID, ReadProperty<PartMerge>(PartMergeProperty).PartID, ReadProperty<PartMerge>(PartMergeProperty).MergedIntoStoreroom, ReadProperty<PartMerge>(PartMergeProperty).MergedIntoPartNumber);

                    // The snapshot is always stored with no variance, whatever PartVarianceID held
                    // when loaded or set; SetParameters reads it after this, so moving this line
                    // below the call would send the old value.
                    LoadProperty<int?>(PartVarianceIDProperty, null);

                    SetParameters(ctx, cmd);
                    cmd.ExecuteNonQuery();
                    // Runs after the insert so that the earlier merges are pointed at the target
                    // only once this merge has its own record.
                    VerifyAndUpdatePreviousMerge(ReadProperty<PartMerge>(PartMergeProperty));
                    // Deleting the source part comes last, once the merge, the snapshot and the
                    // repointing are done; the same MergedPartDetailID is used here as the id of
                    // the Part to fetch and delete.
                    DeleteMergedPart(ReadProperty<PartMerge>(PartMergeProperty).MergedPartDetailID);
                } // using cmd
            } // using ctx
        } // DataPortal_Insert

        /// <summary>
        /// Sets the parameters for the stored procedure call based on the class level parameters
        /// </summary>
        /// <param name="ctx">Connection Manager</param>
        /// <param name="cmd">Create the command object with the connnection</param>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // Parameter names must match those of Inventory.MergedPartDetailInsert. The order here
            // is not what binds them.
            cmd.Parameters.Add(ctx.CreateParameter("@p_MergedPartDetailID", ReadProperty<int>(MergedPartDetailIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartNumber", ReadProperty<string>(PartNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Storeroom", ReadProperty<string>(StoreroomProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartStatus", ReadProperty<string>(PartStatusProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartName", ReadProperty<string>(PartNameProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartTypeID", ReadProperty<int>(PartTypeIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartStockTypeID", ReadProperty<int>(PartStockTypeIDProperty)));
            // An empty category is sent as null, so the database does not get both "" and null for
            // "no category". The other strings are sent just as they are.
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartCategory", string.IsNullOrEmpty(ReadProperty<string>(PartCategoryProperty)) ? null : ReadProperty<string>(PartCategoryProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AccountID", ReadProperty<int?>(AccountIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", ReadProperty<int?>(VendorIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RepairType", ReadProperty<string>(RepairTypeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartDesc", ReadProperty<string>(PartDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_BinLocation", ReadProperty<string>(BinLocationProperty)));
            // At insert time this is always null, because of DataPortal_Insert.
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartVarianceID", ReadProperty<int?>(PartVarianceIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CycleNumber", ReadProperty<int>(CycleNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsCycleDone", ReadProperty<bool>(IsCycleDoneProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AlternateLocation", ReadProperty<string>(AlternateLocationProperty)));
        } // SetParameters

        /// <summary>
        /// This method Updates source part to point to new(target) part and deletes the source part
        /// </summary>
        /// <param name="sourcePartID"></param>
        /// <param name="mergedIntoPartID"></param>
        /// <param name="mergedIntoStoreroom"></param>
        /// <param name="mergedIntoPartNumber"></param>
        private void UpdateMergedPartDetail(int sourcePartID, int mergedIntoPartID, string mergedIntoStoreroom, string mergedIntoPartNumber)
        {
            // A thin wrapper, so DataPortal_Insert can name the merge step.
            PartMergeList.MergePart(sourcePartID, mergedIntoPartID, mergedIntoStoreroom, mergedIntoPartNumber);
        } // UpdateMergedPartDetail

        /// <summary>
        /// This method Updates any previous merge's target part ID to its most current part ID.
        /// </summary>
        /// <param name="partMerge"></param>
        private void VerifyAndUpdatePreviousMerge(PartMerge partMerge)
        {
            // Loads the earlier merges recorded under the part that is now being merged away. An
            // empty list leaves the loop with nothing to do, and the list is still saved.
            PartMergeList partMergeList = PartMergeList.GetPartMergeList(partMerge.MergedPartDetailID);
            foreach (PartMerge p in partMergeList)
            {
                // Each earlier merge is moved to the newest target. For example, if part 7 was
                // merged into 12 and 12 is now merged into 20, the record for 7 is changed from 12
                // to 20, so no merge is left pointing at a part that is about to be deleted.
                p.PartID = partMerge.PartID;
            }
            // The list is saved before the current merge; both saves run here, before
            // DeleteMergedPart in DataPortal_Insert.
            partMergeList.Save();
            // Saving the PartMerge itself persists any changes MergePart or the caller made to it.
            partMerge.Save();
        } // VerifyAndUpdatePreviousMerge

        /// <summary>
        /// This method marks the source part for deletion.
        /// </summary>
        /// <param name="mergedPart"></param>
        private void DeleteMergedPart(int mergedPart)
        {
            // Part.Get is given the merged part id as a part id, so that value must be the id of
            // an existing Part. Delete only marks the object, and the row is removed by the Save
            // that follows.
            Part part = Part.Get(mergedPart);
            part.Delete();
            part.Save();
        } // DeleteMergedPart
        #endregion // Insert

        #region Property Defs

        /// <summary>
        /// Gets or sets the Merged Part Detail ID
        /// </summary>
        private static readonly PropertyInfo<int> MergedPartDetailIDProperty = RegisterProperty<int>(c => c.MergedPartDetailID);
        /// <summary>
        /// Gets or sets the Part Number
        /// </summary>
        private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(c => c.PartNumber);
        /// <summary>
        /// Gets or sets the Storeroom
        /// </summary>
        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(c => c.Storeroom);
        /// <summary>
        /// Gets or sets the Part Status
        /// </summary>
        private static readonly PropertyInfo<string> PartStatusProperty = RegisterProperty<string>(c => c.PartStatus);
        /// <summary>
        /// Gets or sets the Part Name
        /// </summary>
        private static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(c => c.PartName);
        /// <summary>
        /// Gets or sets the PartTypeID
        /// </summary>
        private static readonly PropertyInfo<int> PartTypeIDProperty = RegisterProperty<int>(c => c.PartTypeID);
        /// <summary>
        /// Gets or sets the PartStockTypeID
        /// </summary>
        private static readonly PropertyInfo<int> PartStockTypeIDProperty = RegisterProperty<int>(c => c.PartStockTypeID);
        /// <summary>
        /// Gets or sets the PartCategory
        /// </summary>
        private static readonly PropertyInfo<string> PartCategoryProperty = RegisterProperty<string>(c => c.PartCategory);
        /// <summary>
        /// Gets or sets the AccountID
        /// </summary>
        private static readonly PropertyInfo<int?> AccountIDProperty = RegisterProperty<int?>(c => c.AccountID);
        /// <summary>
        /// Gets or sets the VendorID
        /// </summary>
        private static readonly PropertyInfo<int?> VendorIDProperty = RegisterProperty<int?>(c => c.VendorID);
        /// <summary>
        /// Gets or sets the PartVarianceID
        /// </summary>
        private static readonly PropertyInfo<int?> PartVarianceIDProperty = RegisterProperty<int?>(c => c.PartVarianceID);
        /// <summary>
        /// Gets or sets the CycleNumber
        /// </summary>
        private static readonly PropertyInfo<int> CycleNumberProperty = RegisterProperty<int>(c => c.CycleNumber);
        /// <summary>
        /// Gets or sets the IsCycleDone
        /// </summary>
        private static readonly PropertyInfo<bool> IsCycleDoneProperty = RegisterProperty<bool>(c => c.IsCycleDone);
        /// <summary>
        /// Gets or sets the RepairType
        /// </summary>
        private static readonly PropertyInfo<string> RepairTypeProperty = RegisterProperty<string>(c => c.RepairType);
        /// <summary>
        /// Gets or sets the PartDesc
        /// </summary>
        private static readonly PropertyInfo<string> PartDescProperty = RegisterProperty<string>(c => c.PartDesc);
        /// <summary>
        /// Gets or sets the BinLocation
        /// </summary>
        private static readonly PropertyInfo<string> BinLocationProperty = RegisterProperty<string>(c => c.BinLocation);
        /// <summary>
        /// Gets or sets the AlternateLocation
        /// </summary>
        private static readonly PropertyInfo<string> AlternateLocationProperty = RegisterProperty<string>(c => c.AlternateLocation);

        /// <summary>
        /// Gets or sets the PartMerge
        /// </summary>
        private static readonly PropertyInfo<PartMerge> PartMergeProperty = RegisterProperty<PartMerge>(c => c.PartMerge);

        #endregion  // Property Defs
    } // MergedPartDetail
#pragma warning restore 612, 618
} // FASTER.Business.Part
