/*
 * Holds one fuel transaction as mostly text fields, loads and saves it through Inventory stored
 * procedures with the CSLA data portal, and turns it into a typed FuelTransaction. The static
 * factory methods first call the authorization methods and then go through the data portal to
 * DataPortal_Create, DataPortal_Fetch or one of three DataPortal_Delete overloads, which CSLA
 * picks by criteria type: an int ID, a CriteriaList of IDs, or a Criteria of rejected flag and
 * Guid. Fetch is the one place that fills every field from a reader, loads the error list for the
 * ID and computes Crc32, and the reader constructor, the reader create, fetch by ID and the delete
 * path all use it. Within this class the error list is written only by UpdateChildren, and only
 * when ReasonID is non-zero. AddFuelTransaction copies converted values onto a FuelTransaction,
 * saves it and deletes this entry inside one transaction scope.
 */
using System;
using System.Data;
using Csla.Rules.CommonRules;
using System.Data.Common;
using Csla;
using System.Security;
using FASTER.Application.Common;
using System.Collections.Generic;
using Csla.Security;
using Csla.Rules;
using FASTER.BusinessInfo;

using FASTER.Business.Asset;
using FASTER.Business.Vendor;
using FASTER.Business.Fuel;
using FASTER.BusinessInfo.Vendor;
using FASTER.BusinessInfo.Fuel;
using Csla.DataPortalClient;

namespace FASTER.Business.Fuel
{
    /// <summary>
    /// Serializable so the CSLA data portal can move the object, its field values and its error
    /// list between client and server.
    /// </summary>
    [Serializable]
    public class TempFuelTransaction : BusinessBase<TempFuelTransaction>
    {
        /// <summary>
        /// TransactionID has no setter; it is filled only by LoadProperty, in Fetch and from the
        /// command parameter after an insert or update.
        /// </summary>
        private static readonly PropertyInfo<int> TransactionIDProperty = RegisterProperty<int>(typeof (TempFuelTransaction), new PropertyInfo<int>("TransactionID", "Transaction ID"));

        public int TransactionID
        {
            get { return GetProperty(TransactionIDProperty); }
        }

        /// <summary>
        /// This field and most of those below keep their values as text. Nothing is parsed when a
        /// value is set; AddFuelTransaction converts them later with Convert under the current
        /// culture, so a value that does not parse fails only at that point.
        /// </summary>
        private static readonly PropertyInfo<string> TransactionNumberProperty = RegisterProperty<string>(typeof (TempFuelTransaction), new PropertyInfo<string>("TransactionNumber", "Transaction Number"));

        public string TransactionNumber
        {
            get { return GetProperty(TransactionNumberProperty); }
            set { SetProperty(TransactionNumberProperty, value); }
        }

        private static readonly PropertyInfo<string> AssetIDProperty = RegisterProperty<string>(typeof (TempFuelTransaction), new PropertyInfo<string>("AssetID", "Asset ID"));

        public string AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        private static readonly PropertyInfo<string> FuelNumberProperty = RegisterProperty<string>(typeof (TempFuelTransaction), new PropertyInfo<string>("FuelNumber", "Fuel Number"));

        public string FuelNumber
        {
            get { return GetProperty(FuelNumberProperty); }
            set { SetProperty(FuelNumberProperty, value); }
        }

        /// <summary>
        /// Converted with Convert.ToDateTime in AddFuelTransaction; a null value becomes
        /// DateTime.MinValue there, while an empty string throws.
        /// </summary>
        private static readonly PropertyInfo<string> TransactionDateProperty = RegisterProperty<string>(typeof (TempFuelTransaction), new PropertyInfo<string>("TransactionDate", "Transaction Date"));

        public string TransactionDate
        {
            get { return GetProperty(TransactionDateProperty); }
            set { SetProperty(TransactionDateProperty, value); }
        }

        private static readonly PropertyInfo<string> DisbursementIDProperty = RegisterProperty<string>(typeof (TempFuelTransaction), new PropertyInfo<string>("DisbursementID", "Disbursement ID"));

        public string DisbursementID
        {
            get { return GetProperty(DisbursementIDProperty); }
            set { SetProperty(DisbursementIDProperty, value); }
        }

        private static readonly PropertyInfo<string> DisbursementDetailProperty = RegisterProperty<string>(typeof (TempFuelTransaction), new PropertyInfo<string>("DisbursementDetail", "Disbursement Detail"));

        public string DisbursementDetail
        {
            get { return GetProperty(DisbursementDetailProperty); }
            set { SetProperty(DisbursementDetailProperty, value); }
        }

        /// <summary>
        /// Converted with Convert.ToDecimal in AddFuelTransaction; for example "12.5" gives 12.5
        /// under a culture that uses a period as the decimal separator.
        /// </summary>
        private static readonly PropertyInfo<string> QtyProperty = RegisterProperty<string>(typeof (TempFuelTransaction), new PropertyInfo<string>("Qty", "Quantity"));

        public string Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        private static readonly PropertyInfo<string> CalculatedUnitCostProperty = RegisterProperty<string>(typeof (TempFuelTransaction), new PropertyInfo<string>("CalculatedUnitCost", "Calculated Unit Cost"));

        public string CalculatedUnitCost
        {
            get { return GetProperty(CalculatedUnitCostProperty); }
            set { SetProperty(CalculatedUnitCostProperty, value); }
        }

        /// <summary>
        /// Used only when the target FuelTransaction has no PartID above zero; otherwise
        /// AddFuelTransaction sets the tax to 0 and ignores this text.
        /// </summary>
        private static readonly PropertyInfo<string> TaxProperty = RegisterProperty<string>(typeof (TempFuelTransaction), new PropertyInfo<string>("Tax", "Tax"));

        public string Tax
        {
            get { return GetProperty(TaxProperty); }
            set { SetProperty(TaxProperty, value); }
        }

        /// <summary>
        /// A null or empty value makes AddFuelTransaction skip the markup lookup entirely.
        /// </summary>
        private static readonly PropertyInfo<string> FuelMarkupIDProperty = RegisterProperty<string>(typeof (TempFuelTransaction), new PropertyInfo<string>("FuelMarkupID", "Fuel Markup ID"));

        public string FuelMarkupID
        {
            get { return GetProperty(FuelMarkupIDProperty); }
            set { SetProperty(FuelMarkupIDProperty, value); }
        }

        /// <summary>
        /// FuelSiteID and FuelPumpID, together with VendorID, select the vendor site pump record in
        /// AddFuelTransaction.
        /// </summary>
        private static readonly PropertyInfo<string> FuelSiteIDProperty = RegisterProperty<string>(typeof (TempFuelTransaction), new PropertyInfo<string>("FuelSiteID", "Fuel Site ID"));

        public string FuelSiteID
        {
            get { return GetProperty(FuelSiteIDProperty); }
            set { SetProperty(FuelSiteIDProperty, value); }
        }

        private static readonly PropertyInfo<string> FuelPumpIDProperty = RegisterProperty<string>(typeof (TempFuelTransaction), new PropertyInfo<string>("FuelPumpID", "Fuel Pump ID"));

        public string FuelPumpID
        {
            get { return GetProperty(FuelPumpIDProperty); }
            set { SetProperty(FuelPumpIDProperty, value); }
        }

        private static readonly PropertyInfo<string> FuelProductIDProperty = RegisterProperty<string>(typeof (TempFuelTransaction), new PropertyInfo<string>("FuelProductID", "Fuel Product ID"));

        public string FuelProductID
        {
            get { return GetProperty(FuelProductIDProperty); }
            set { SetProperty(FuelProductIDProperty, value); }
        }

        private static readonly PropertyInfo<string> FuelTypeProperty = RegisterProperty<string>(typeof (TempFuelTransaction), new PropertyInfo<string>("FuelType", "Fuel Type"));

        public string FuelType
        {
            get { return GetProperty(FuelTypeProperty); }
            set { SetProperty(FuelTypeProperty, value); }
        }

        private static readonly PropertyInfo<string> ApplyMarkupProperty = RegisterProperty<string>(typeof (TempFuelTransaction), new PropertyInfo<string>("ApplyMarkup", "Apply Markup"));

        public string ApplyMarkup
        {
            get { return GetProperty(ApplyMarkupProperty); }
            set { SetProperty(ApplyMarkupProperty, value); }
        }

        private static readonly PropertyInfo<string> TransactionTypeProperty = RegisterProperty<string>(typeof (TempFuelTransaction), new PropertyInfo<string>("TransactionType", "Transaction Type"));

        public string TransactionType
        {
            get { return GetProperty(TransactionTypeProperty); }
            set { SetProperty(TransactionTypeProperty, value); }
        }

        /// <summary>
        /// The lambda form of RegisterProperty takes the property name from the expression. The
        /// three meter type and reading pairs are loaded in Fetch and sent back in SetParameters,
        /// but AddFuelTransaction does not copy them.
        /// </summary>
        private static readonly PropertyInfo<string> MeterType1Property = RegisterProperty<string>(c => c.MeterType1);

        public string MeterType1
        {
            get { return GetProperty(MeterType1Property); }
            set { SetProperty(MeterType1Property, value); }
        }

        private static readonly PropertyInfo<string> MeterReading1Property = RegisterProperty<string>(c => c.MeterReading1);

        public string MeterReading1
        {
            get { return GetProperty(MeterReading1Property); }
            set { SetProperty(MeterReading1Property, value); }
        }

        private static readonly PropertyInfo<string> MeterType2Property = RegisterProperty<string>(c => c.MeterType2);

        public string MeterType2
        {
            get { return GetProperty(MeterType2Property); }
            set { SetProperty(MeterType2Property, value); }
        }

        private static readonly PropertyInfo<string> MeterReading2Property = RegisterProperty<string>(c => c.MeterReading2);

        public string MeterReading2
        {
            get { return GetProperty(MeterReading2Property); }
            set { SetProperty(MeterReading2Property, value); }
        }

        private static readonly PropertyInfo<string> MeterType3Property = RegisterProperty<string>(c => c.MeterType3);

        public string MeterType3
        {
            get { return GetProperty(MeterType3Property); }
            set { SetProperty(MeterType3Property, value); }
        }

        private static readonly PropertyInfo<string> MeterReading3Property = RegisterProperty<string>(c => c.MeterReading3);

        public string MeterReading3
        {
            get { return GetProperty(MeterReading3Property); }
            set { SetProperty(MeterReading3Property, value); }
        }

        /// <summary>
        /// Read with GetInt32 in Fetch, not as a nullable value, and passed to the vendor site pump
        /// lookup in AddFuelTransaction.
        /// </summary>
        private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof (TempFuelTransaction), new PropertyInfo<int>("VendorID", "Vendor ID"));

        public int VendorID
        {
            get { return GetProperty(VendorIDProperty); }
            set { SetProperty(VendorIDProperty, value); }
        }

        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(typeof (TempFuelTransaction), new PropertyInfo<string>("Organization", "Organization"));

        public string Organization
        {
            get { return GetProperty(OrganizationProperty); }
            set { SetProperty(OrganizationProperty, value); }
        }

        /// <summary>
        /// Together with IsRejected, the Guid is the key used by Delete(bool, Guid) to remove a
        /// batch of rows.
        /// </summary>
        private static readonly PropertyInfo<Guid> GuidProperty = RegisterProperty<Guid>(c => c.Guid);

        public Guid Guid
        {
            get { return GetProperty(GuidProperty); }
            set { SetProperty(GuidProperty, value); }
        }

        /// <summary>
        /// Has no setter; Fetch loads it from the column named "IsValid", and SetParameters never
        /// sends it back.
        /// </summary>
        private static readonly PropertyInfo<bool> IsValidTempFuelTransactionProperty = RegisterProperty<bool>(c => c.IsValidTempFuelTransaction);

        public bool IsValidTempFuelTransaction
        {
            get { return GetProperty(IsValidTempFuelTransactionProperty); }
        }

        private static readonly PropertyInfo<bool> IsRejectedProperty = RegisterProperty<bool>(c => c.IsRejected);

        public bool IsRejected
        {
            get { return GetProperty(IsRejectedProperty); }
            set { SetProperty(IsRejectedProperty, value); }
        }

        /// <summary>
        /// ReasonID decides whether the error list is saved: UpdateChildren writes it only when
        /// this is non-zero.
        /// </summary>
        private static readonly PropertyInfo<int> ReasonIDProperty = RegisterProperty<int>(c => c.ReasonID);

        public int ReasonID
        {
            get { return GetProperty(ReasonIDProperty); }
            set { SetProperty(ReasonIDProperty, value); }
        }

        /// <summary>
        /// Fetch loads a null IntegrationID column as 0, so after a fetch the getter returns 0
        /// rather than null.
        /// </summary>
        private static readonly PropertyInfo<int> IntegrationIDProperty = RegisterProperty<int>(c => c.IntegrationID);

        public int? IntegrationID
        {
            get { return GetProperty(IntegrationIDProperty); }
            set { SetProperty(IntegrationIDProperty, value); }
        }

        /// <summary>
        /// Loaded as a non-nullable int in Fetch and sent back unchanged in SetParameters.
        /// </summary>
        private static readonly PropertyInfo<int> RejectedKeyProperty = RegisterProperty<int>(c => c.RejectedKey);

        public int RejectedKey
        {
            get { return GetProperty(RejectedKeyProperty); }
            set { SetProperty(RejectedKeyProperty, value); }
        }

        /// <summary>
        /// Has no setter. It is replaced by an empty list on create and by the stored list for the
        /// current ID in every Fetch, so errors added earlier through TempFuelTransactionErrorItem
        /// are discarded by a later fetch.
        /// </summary>
        private static readonly PropertyInfo<TempFuelTransactionErrorsList> TempFuelTransactionErrorListProperty = RegisterProperty<TempFuelTransactionErrorsList>(typeof (TempFuelTransaction), new PropertyInfo<TempFuelTransactionErrorsList>("TempFuelTransactionErrorsList", "Temp FuelTransaction Errors List"));

        public TempFuelTransactionErrorsList TempFuelTransactionErrorsList
        {
            get { return GetProperty(TempFuelTransactionErrorListProperty); }
        }

        /// <summary>
        /// Has no setter. It is recomputed with Function.GetChecksum over the FieldManager at the
        /// end of Fetch and after Child_Insert, so it reflects the field values at those points.
        /// </summary>
        [NotUndoable]private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(typeof(TempFuelTransaction), new PropertyInfo<uint>("Crc32", "Checksum"));

        /// <summary>
        /// checksum used for Optimistic concurrency
        /// </summary>
        public uint Crc32    // has an "uint" (4-byte unsigned integer) public property
        {
            get { return GetProperty(Crc32Property); }
        }

		#region Constructors

        /// <summary>
        /// The CSLA data portal creates instances through this non-public constructor.
        /// </summary>
        private TempFuelTransaction()
        { /* require use of factory methods */ }

        /// <summary>
        /// MarkOld runs before Fetch, so the object counts as existing rather than new. The reader
        /// must already be on a row, because Fetch never calls Read.
        /// </summary>
        internal TempFuelTransaction(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// All four authorization methods return true, so the SecurityException branches in the
        /// factories and in Save never throw as the code stands.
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
        #endregion

        #region Factory Methods

        /// <summary>
        /// Goes through DataPortal.Create to the parameterless DataPortal_Create, which is marked
        /// RunLocal and so runs on the calling side.
        /// </summary>
        public static TempFuelTransaction NewTempFuelTransaction()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TempFuelTransaction"));

            return DataPortal.Create<TempFuelTransaction>();
        }

        /// <summary>
        /// Reaches the private DataPortal_Create(NullableDataReader), so the result is marked old
        /// and filled from the reader's current row instead of being a new object.
        /// </summary>
        public static TempFuelTransaction NewTempFuelTransaction(NullableDataReader rdr)
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TempFuelTransaction"));

            return DataPortal.Create<TempFuelTransaction>(rdr);
        }

        /// <summary>
        /// CreateChild reaches Child_Create and marks the object as a child, so it is meant to be
        /// saved through its parent's child data portal calls.
        /// </summary>
        public static TempFuelTransaction NewChildTempFuelTransaction()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TempFuelTransaction"));

            return DataPortal.CreateChild<TempFuelTransaction>();
        }
        
        /// <summary>
        /// Routes the ID to DataPortal_Fetch, which throws a DataPortalException when no row comes
        /// back.
        /// </summary>
        public static TempFuelTransaction Get(int tempFuelTransactionID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TempFuelTransaction"));

            return DataPortal.Fetch<TempFuelTransaction>(tempFuelTransactionID);
        }

        /// <summary>
        /// Removes every row matching both the rejected flag and the Guid. This path neither checks
        /// the row count nor clears error rows.
        /// </summary>
        public static void Delete(bool isRejected, Guid guid)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TempFuelTransaction"));

            Criteria crit = new Criteria(isRejected, guid);
            DataPortal.Delete<TempFuelTransaction>(crit);
        }

        /// <summary>
        /// Routes the ID to DataPortal_Delete(int), which clears the error rows for the ID before
        /// deleting the transaction row.
        /// </summary>
        public static void DeleteTempFuelTransaction(int transactionID)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TempFuelTransaction"));

            DataPortal.Delete<TempFuelTransaction>(transactionID);
        }

        /// <summary>
        /// Wraps the IDs in a CriteriaList so CSLA dispatches to the list overload, which deletes
        /// them all inside one transaction scope.
        /// </summary>
        public static void DeleteTempFuelTransactionList(List<int> transactionIDList)
        {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TempFuelTransaction"));

            DataPortal.Delete<TempFuelTransaction>(new CriteriaList(transactionIDList));
        }

        /// <summary>
        /// Saves the object to the database.
        /// </summary>
        public TempFuelTransaction Save()
        {
            // Each check runs only for the state it guards. After they pass, base.Save runs
            // DataPortal_DeleteSelf for an object marked deleted and DataPortal_Update for an
            // existing one, and applies CSLA's own checks along the way.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TempFuelTransaction"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TempFuelTransaction"));
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TempFuelTransaction"));

            return base.Save();
        }
        /// <summary>
        /// Sets the rule set, reruns all rules under it so IsValid reflects that set, and then
        /// saves. The rule set is not restored afterwards, so later rule checks on this object also
        /// use it.
        /// </summary>
        public TempFuelTransaction Save(string ruleSet)
        {
            BusinessRules.RuleSet = ruleSet;
            BusinessRules.CheckRules();
            return this.Save();
        }
        #endregion

        #region Data Access Portal

        /// <summary>
        /// The empty error list is loaded before the base create and the rule check, so the
        /// property is never null on a new object.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            LoadProperty(TempFuelTransactionErrorListProperty, TempFuelTransactionErrorsList.NewTempFuelTransactionErrorList());
            base.DataPortal_Create();
            CheckObjectRules();
        }

        /// <summary>
        /// Child_Create supplies an empty list and runs the rules, MarkOld then makes the object
        /// count as existing, and Fetch overwrites every field and replaces the list with the
        /// stored one. The reader must already be on a row.
        /// </summary>
        private void DataPortal_Create(NullableDataReader rdr)
        {
            Child_Create();
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Does the same steps as DataPortal_Create. It is reached from NewChildTempFuelTransaction
        /// and, directly, from the reader create.
        /// </summary>
        [RunLocal]
        protected override void Child_Create()
        {
            LoadProperty(TempFuelTransactionErrorListProperty, TempFuelTransactionErrorsList.NewTempFuelTransactionErrorList());
            base.DataPortal_Create();
            CheckObjectRules();
        }

        /// <summary>
        /// Reads the row for the ID with Inventory.TempFuelTransactionGet. Only the first row is
        /// used; an empty result throws a DataPortalException that carries this object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.TempFuelTransactionGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TempFuelTransactionGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills every field from the reader's current row with LoadProperty, which skips CSLA's
        /// rule checks and does not mark the object dirty. The order matters: the ID is read first
        /// because the error list is fetched by it, and the checksum is computed last so it covers
        /// every loaded value.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            // Kept in a local variable because the same ID is also passed to the error list fetch
            // further down.
            int transactionID = dr.GetInt32("TransactionID");
            LoadProperty(TransactionIDProperty, transactionID);
            LoadProperty(TransactionNumberProperty, dr.GetNullableString("TransactionNumber"));
            LoadProperty(AssetIDProperty, dr.GetNullableString("AssetID"));
            LoadProperty(FuelNumberProperty, dr.GetNullableString("FuelNumber"));
            LoadProperty(TransactionDateProperty, dr.GetNullableString("TransactionDate"));
            LoadProperty(DisbursementIDProperty, dr.GetNullableString("DisbursementID"));
            LoadProperty(DisbursementDetailProperty, dr.GetNullableString("DisbursementDetail"));
            LoadProperty(QtyProperty, dr.GetNullableString("Qty"));
            LoadProperty(CalculatedUnitCostProperty, dr.GetNullableString("CalculatedUnitCost"));
            LoadProperty(TaxProperty, dr.GetNullableString("Tax"));
            LoadProperty(FuelMarkupIDProperty, dr.GetNullableString("FuelMarkupID"));
            LoadProperty(FuelSiteIDProperty, dr.GetNullableString("FuelSiteID"));
            LoadProperty(FuelPumpIDProperty, dr.GetNullableString("FuelPumpID"));
            LoadProperty(FuelProductIDProperty, dr.GetNullableString("FuelProductID"));
            LoadProperty(FuelTypeProperty, dr.GetNullableString("FuelType"));
            LoadProperty(ApplyMarkupProperty, dr.GetNullableString("ApplyMarkup"));
            LoadProperty(TransactionTypeProperty, dr.GetNullableString("TransactionType"));
            LoadProperty(MeterType1Property, dr.GetNullableString("MeterType1"));
            LoadProperty(MeterReading1Property, dr.GetNullableString("MeterReading1"));
            LoadProperty(MeterType2Property, dr.GetNullableString("MeterType2"));
            LoadProperty(MeterReading2Property, dr.GetNullableString("MeterReading2"));
            LoadProperty(MeterType3Property, dr.GetNullableString("MeterType3"));
            LoadProperty(MeterReading3Property, dr.GetNullableString("MeterReading3"));
            LoadProperty(IsRejectedProperty, dr.GetBoolean("IsRejected"));
            LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty(OrganizationProperty, dr.GetNullableString("Organization"));
            LoadProperty(GuidProperty, dr.GetGuid("Guid"));
            // The column is named "IsValid" and maps to IsValidTempFuelTransaction.
            LoadProperty(IsValidTempFuelTransactionProperty, dr.GetBoolean("IsValid"));
            LoadProperty(RejectedKeyProperty, dr.GetInt32("RejectedKey"));
            // A null column becomes 0 through the ?? operator.
            LoadProperty(IntegrationIDProperty, dr.GetNullableInt32("IntegrationID") ?? 0);
            // A separate fetch for the same ID; it replaces the whole in-memory error list.
            LoadProperty(TempFuelTransactionErrorListProperty, TempFuelTransactionErrorsList.GetTempFuelTransactionErrorList(transactionID));
            // BypassPropertyChecks lets the ReasonID setter run without CSLA's authorization and
            // rule checks while the object is loading.
            using (BypassPropertyChecks)
            {
                int reasonID;
                // The nullable value goes through ToString and TryParse: 7 gives "7" and then 7,
                // while null gives an empty string, TryParse fails and reasonID is left at 0.
                Int32.TryParse(dr.GetNullableInt32("ReasonID").ToString(), out reasonID);
                this.ReasonID = reasonID;
            }
            // load our Crc32 property here....
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
            // The logged value is the checksum just computed from all the loaded fields, ReasonID
            // included.
            Logger.Bug("Fetch Crc32: {0}", ReadProperty(Crc32Property));
        }

        /// <summary>
        /// Inserts the row when a parent saves this as a new child. The stored procedure returns
        /// the new ID through an output parameter, and that ID is loaded before the children are
        /// saved and before the checksum is taken.
        /// </summary>
        private void Child_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.TempFuelTransactionInsert"))
                {
                    // Added before the shared parameters so that the procedure can hand back the
                    // generated ID.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_TransactionID", DbType.Int32));
                    SetParameters(ctx, cmd);

                    // The row count from ExecuteNonQuery goes to Function.CheckRowsAffected along
                    // with the message used for a failed insert.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TempFuelTransactionNew, this);

                    // The new ID has to be in place before UpdateChildren runs, because that call
                    // passes this object as the parent of the error list.
                    LoadProperty(TransactionIDProperty, (int)cmd.Parameters["@p_TransactionID"].Value);
                    UpdateChildren();
                    // update our Crc32 property here....
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                    // The checksum is recomputed after the insert, so it now covers the generated
                    // TransactionID.
                    Logger.Bug("Update Crc32: {0}", ReadProperty(Crc32Property));
                }
            }
        }
        /// <summary>
        /// Saves the error list through the child data portal with this object as its parent, but
        /// only while ReasonID is non-zero. For example, errors added while ReasonID is 0 stay in
        /// memory and are never written.
        /// </summary>
        private void UpdateChildren()
        {
            if (ReasonID != 0)
            {
                DataPortal.UpdateChild(ReadProperty(TempFuelTransactionErrorListProperty), this);
            }
        }

        /// <summary>
        /// Updates the existing row when a parent saves this as a child. It runs the same procedure
        /// and steps as DataPortal_Update; unlike Child_Insert, it does not save the error list or
        /// recompute Crc32.
        /// </summary>
        private void Child_Update()
        {
            Logger.Info("TempFuelTransaction DataPortal_Update");
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.TempFuelTransactionUpdate"))
                {
                    SetParameters(ctx, cmd);
                    // The ID goes in as an ordinary input parameter after the shared ones, unlike
                    // the output parameter used for an insert.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionID", ReadProperty(TransactionIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TempFuelTransactionUpdate, this);

                    // Reads the ID back from the command parameter after the update has run.
                    LoadProperty(TransactionIDProperty, (int)cmd.Parameters["@p_TransactionID"].Value);
                }
            }
        }

        /// <summary>
        /// Update path for a root object reached through Save. The Transactional attribute makes
        /// CSLA run it inside a TransactionScope.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            Logger.Info("TempFuelTransaction DataPortal_Update");
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.TempFuelTransactionUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionID", ReadProperty(TransactionIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TempFuelTransactionUpdate, this);

                    LoadProperty(TransactionIDProperty, (int)cmd.Parameters["@p_TransactionID"].Value);
                }
            }
        }

        /// <summary>
        /// Adds 29 parameters, one for each stored field except TransactionID,
        /// IsValidTempFuelTransaction, the error list and Crc32. The text fields are sent exactly
        /// as held, without conversion.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionNumber", ReadProperty(TransactionNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", ReadProperty(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelNumber", ReadProperty(FuelNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionDate", ReadProperty(TransactionDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DisbursementID", ReadProperty(DisbursementIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DisbursementDetail", ReadProperty(DisbursementDetailProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Qty", ReadProperty(QtyProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CalculatedUnitCost", ReadProperty(CalculatedUnitCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Tax", ReadProperty(TaxProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelMarkupID", ReadProperty(FuelMarkupIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelSiteID", ReadProperty(FuelSiteIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelPumpID", ReadProperty(FuelPumpIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelProductID", ReadProperty(FuelProductIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelType", ReadProperty(FuelTypeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ApplyMarkup", ReadProperty(ApplyMarkupProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionType", ReadProperty(TransactionTypeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MeterType1", ReadProperty(MeterType1Property)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MeterReading1", ReadProperty(MeterReading1Property)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MeterType2", ReadProperty(MeterType2Property)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MeterReading2", ReadProperty(MeterReading2Property)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MeterType3", ReadProperty(MeterType3Property)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_MeterReading3", ReadProperty(MeterReading3Property)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsRejected", ReadProperty(IsRejectedProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReasonID", ReadProperty(ReasonIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IntegrationID", ReadProperty(IntegrationIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_VendorID", ReadProperty(VendorIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Organization", ReadProperty(OrganizationProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Guid", ReadProperty(GuidProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_RejectedKey", ReadProperty(RejectedKeyProperty)));
        }

        /// <summary>
        /// Reached from base.Save for an object marked deleted; it deletes by its own current ID
        /// through DataPortal_Delete(int).
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            Logger.Info("TempFuelTransaction DataPortal_DeleteSelf");
            DataPortal_Delete(ReadProperty(TransactionIDProperty));
        }

        /// <summary>
        /// Deletes one transaction inside a transaction scope. The error rows are cleared first and
        /// the transaction row afterwards, and the row count goes to Function.CheckRowsAffected.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // DeleteChildren opens its own connection manager and reloads this same instance
                // from the database before it clears the errors.
                DeleteChildren(criteria);

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.TempFuelTransactionDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionID", criteria));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TempFuelTransactionDelete, this);
                }
            }
        }

        /// <summary>
        /// Deletes each listed ID in turn inside a single transaction scope, so an exception for
        /// any ID leaves none of the batch committed.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(CriteriaList criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // An empty list does nothing. Every iteration reloads this one instance through
                // DeleteChildren, so afterwards it holds the data of the last ID that was found.
                foreach (int transactionID in criteria.TransactionIDList)
                {
                    DeleteChildren(transactionID);
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.TempFuelTransactionDelete"))
                    {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionID", transactionID));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.TempFuelTransactionDelete, this);
                    }
                } 
            }
        }

        #endregion

        /// <summary>
        /// Builds a new error entry from the arguments and adds it to the in-memory list only. The
        /// transactionID argument is not compared with this object's TransactionID, and the entry
        /// reaches the database only when UpdateChildren later runs with a non-zero ReasonID.
        /// </summary>
        public void TempFuelTransactionErrorItem(int transactionID, string errorDescription, int columnID)
        {
            var tempFuelTransactionError = TempFuelTransactionErrors.NewTempFuelTransactionError();
            tempFuelTransactionError.TransactionID = transactionID;
            tempFuelTransactionError.ErrorDescription = errorDescription;
            tempFuelTransactionError.ColumnID = columnID;
            var tempFuelTransactionErrors = ReadProperty(TempFuelTransactionErrorListProperty);
            tempFuelTransactionErrors.Add(tempFuelTransactionError);
            
        }

        /// <summary>
        /// Clears the error rows for one transaction ID by reloading the transaction, emptying its
        /// error list and saving that list.
        /// </summary>
        private void DeleteChildren(int transactionID)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.TempFuelTransactionGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionID", transactionID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // When the row exists, MarkOld and Fetch replace every field and the error
                        // list with the stored values. When it does not, the list already in
                        // memory is cleared instead, and UpdateChildren uses the current ReasonID.
                        if (dr.Read())
                        {
                            MarkOld();
                            Fetch(dr);
                        }
                    }
                }
            }
            // Clearing and then saving is how the error rows are removed, and nothing is written
            // when ReasonID is 0 after the reload.
            var tempFuelTransactionErrors = ReadProperty(TempFuelTransactionErrorListProperty);
            tempFuelTransactionErrors.Clear();
            UpdateChildren();
        }


        /// <summary>
        /// Criteria object for Delete(bool, Guid); CSLA matches it by type to
        /// DataPortal_Delete(Criteria), and Serializable lets it travel through the data portal.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly bool _isRejected;
            public bool IsRejected
            {
                get { return _isRejected; }
            }

            public Guid Guid
            {
                get { return _guid; }
            }
            /// <summary>
            /// The Guid.Empty initializer is always overwritten, because the only constructor
            /// assigns _guid.
            /// </summary>
            private readonly Guid _guid = Guid.Empty;
            public Criteria(bool isRejected, Guid guid)
            {
                _isRejected = isRejected;
                _guid = guid;
            }
        }

        /// <summary>
        /// Wraps a list of IDs so CSLA can route it to the list overload of DataPortal_Delete. The
        /// constructor stores the caller's list itself, not a copy, in place of the initial empty
        /// list.
        /// </summary>
        [Serializable]
        private class CriteriaList
        {
            public List<int> TransactionIDList { get { return _transactionIDList; } }
            private readonly List<int> _transactionIDList = new List<int>();
            public CriteriaList(List<int> transactionIDList)
            {
                _transactionIDList = transactionIDList;
            }
        }

        /// <summary>
        /// Deletes by rejected flag and Guid. The row count is not checked, so matching no rows is
        /// not an error, and DeleteChildren is not called for this path.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(Criteria criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.TempFuelTransactionDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_IsRejected", criteria.IsRejected));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Guid", criteria.Guid));
                    cmd.ExecuteNonQuery();
                }
            }
        }


        /// <summary>
        /// Scans the in-memory error list and returns the first entry whose TransactionID matches.
        /// With no match or an empty list it returns default(TempFuelTransactionErrors).
        /// </summary>
        public TempFuelTransactionErrors GetTempFuelTransactionError(int transactionID)
        {
            var tempFuelTransactionErrors = ReadProperty(TempFuelTransactionErrorListProperty);
            foreach (var tempFuelTransaction in tempFuelTransactionErrors)
            {
                if (tempFuelTransaction.TransactionID == transactionID)
                    return tempFuelTransaction;
            }
            return default(TempFuelTransactionErrors);
        }

        /// <summary>
        /// Copies this entry's text values, after conversion, onto the given FuelTransaction, looks
        /// up the markup, pump and fuel records, then saves that transaction and deletes this
        /// entry. The caller has to set PartID on the FuelTransaction beforehand if the tax should
        /// be zeroed.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        public void AddFuelTransaction(FuelTransaction fuelTransaction)
        {
            // Convert.ToInt32 returns 0 for a null string and throws FormatException for an empty
            // or non-numeric one; for example "00123" gives 123.
            fuelTransaction.TransactionNumber = Convert.ToInt32(TransactionNumber);
            fuelTransaction.TransactionDate = Convert.ToDateTime(TransactionDate);
            fuelTransaction.DisbursementID = Convert.ToInt32(DisbursementID);
            fuelTransaction.DisbursementDetail = DisbursementDetail;
            fuelTransaction.VendorID = Convert.ToInt32(VendorID);
            fuelTransaction.Qty = Convert.ToDecimal(Qty);
            fuelTransaction.CalculatedUnitCost = Convert.ToDecimal(CalculatedUnitCost);

            // For example, PartID 5 sets Tax to 0 whatever the Tax text holds, while PartID 0
            // converts the Tax text.
            if (fuelTransaction.PartID > 0)
            {
                fuelTransaction.Tax = 0;
            }
            else
            {
                fuelTransaction.Tax = Convert.ToDecimal(Tax);
            }

            if (!string.IsNullOrEmpty(FuelMarkupID))
            {
                fuelTransaction.FuelMarkupID = Convert.ToInt32(FuelMarkupID);
                // FuelMarkupID is set even when this lookup returns null; in that case Markup and
                // ApplyMarkup keep whatever values the FuelTransaction already had.
                var fuelMarkup = FuelMarkupInfo.GetInfo(Convert.ToInt32(FuelMarkupID));
                if (fuelMarkup != null)
                {
                    fuelTransaction.Markup = fuelMarkup.FuelMarkupValue;
                    fuelTransaction.ApplyMarkup = true;
                }
            }

            // The site and pump IDs, together with the already converted VendorID, select the pump
            // record. Its result is used without a null check, so a matching record must exist.
            int fuelSiteID = Convert.ToInt32(FuelSiteID), fuelPumpID = Convert.ToInt32(FuelPumpID);
            var vendorFuelSitePumpInfo = VendorFuelSitePumpInfo.GetInfo(fuelSiteID, fuelPumpID, fuelTransaction.VendorID);
            fuelTransaction.VendorFuelSitePumpID = vendorFuelSitePumpInfo.VendorFuelSitePumpID;
            fuelTransaction.TransactionTypeID = 2;
            int vendorFuelID = vendorFuelSitePumpInfo.VendorFuelID;
            // The fuel is looked up from the pump record's VendorFuelID, and its FuelID is copied
            // onto the FuelTransaction.
            fuelTransaction.FuelID = VendorFuel.Get(vendorFuelID).FuelID;
            // The fuel transaction is saved before the holding entry is deleted, both in one
            // transaction scope: if either throws, nothing is kept and the entry stays in place.
            using (var scope = new System.Transactions.TransactionScope())
            {
                fuelTransaction.Save();
                // Delete only marks this object as deleted. The Save that follows sends it through
                // DataPortal_DeleteSelf, which clears its error rows and then removes its row.
                this.Delete();
                Save();
                // Complete is the last step; if any earlier call throws, the scope is disposed
                // without it and both the save and the delete are rolled back.
                scope.Complete();
            }
        }
    }
}
