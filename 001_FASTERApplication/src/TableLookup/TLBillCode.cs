using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using Csla;
using Csla.Core;
using Csla.Data;
using Csla.Rules.CommonRules;
using System.Data;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;
namespace FASTER.Application.TableLookup {
    /// <summary>
    /// TLBillCode is a CSLA.Net generated business object representing the TLBillCode table 
    /// found in the FASTER database.  It inherits BusinessBase and provides all
    /// necessary logic to manipulate the business object and persist it to the database
    /// </summary>
    /// <remarks>
    /// <para>
    /// Primary Key: BillCodeID
    /// </para>
    /// </remarks>
    [Serializable()]
    #region Wizard Generated Class Summary
    /*<ClassSummary> 
      <Date>10/27/2010</Date>
      <Version>4.0</Version>
      <Type>System.Information.BusinessBase</Type>
      <TemplateType>WES 4.0 </TemplateType>
      <TableName>TLBillCode</TableName>
      <DatabaseName>FASTER</DatabaseName>
      <ColumnNames>
        <Column property="BillCodeID" alias="BillCodeID">Bill Code ID</Column>
        <Column property="BillCode" alias="BillCode">Bill Code</Column>
        <Column property="BillCodeDesc" alias="BillCodeDesc">Bill Code Description</Column>
        <Column property="BillCodeSpecialUse1" alias="SpecialUse1">Special Use 1</Column>
        <Column property="BillCodeSpecialUse2" alias="SpecialUse2">Special Use 2</Column>
        <Column property="BillCodeSpecialUse3" alias="SpecialUse3">Special Use 3</Column>
        <Column property="BillCodeSpecialUse4" alias="SpecialUse4">Special Use 4</Column>
        <Column property="IsBillCredits" alias="IsBillCredits">Is Bill Credits</Column>
        <Column property="IsBillFuelMarkup" alias="IsBillFuelMarkup">Is Bill Fuel Markup</Column>
        <Column property="IsBillIndependentPart" alias="IsBillIndependentPart">Is Bill Independent Part</Column>
        <Column property="IsBillIndependPartMarkup" alias="IsBillIndependPartMarkup">Is Bill Independ Part Markup</Column>
        <Column property="IsBillInsurance" alias="IsBillInsurance">Is Bill Insurance</Column>
        <Column property="IsBillLabor" alias="IsBillLabor">Is Bill Labor</Column>
        <Column property="IsBillMileage" alias="IsBillMileage">Is Bill Mileage</Column>
        <Column property="IsBillMiscellaneous" alias="IsBillMiscellaneous">Is Bill Miscellaneous</Column>
        <Column property="IsBillOperation" alias="IsBillOperation">Is Bill Operation</Column>
        <Column property="IsBillPartIssue" alias="IsBillPartIssue">Is Bill Part Issue</Column>
        <Column property="IsBillPartMarkup" alias="IsBillPartMarkup">Is Bill Part Markup</Column>
        <Column property="IsBillPeriod" alias="IsBillPeriod">Is Bill Period</Column>
        <Column property="IsBillReplacement" alias="IsBillReplacement">Is Bill Replacement</Column>
        <Column property="IsBillSublet" alias="IsBillSublet">Is Bill Sublet</Column>
        <Column property="IsObsolete" alias="IsObsolete">Is Obsolete</Column>
      </ColumnNames>
    </ClassSummary>*/
    #endregion

    public class TLBillCode : BusinessBase<TLBillCode> {
        #region Private Declarations
        #region Properties

        /// <summary>
        /// BillCodeID is read-only to callers. It is set only from the database on fetch or by the
        /// insert's output parameter.
        /// </summary>
        private static readonly PropertyInfo<Int32> BillCodeIDProperty = RegisterProperty<Int32>(typeof(TLBillCode), new PropertyInfo<Int32>("BillCodeID", "Bill Code ID"));
        private static readonly PropertyInfo<String> BillCodeProperty = RegisterProperty<String>(typeof(TLBillCode), new PropertyInfo<String>("BillCode", "Bill Code"));
        private static readonly PropertyInfo<String> BillCodeDescProperty = RegisterProperty<String>(typeof(TLBillCode), new PropertyInfo<String>("BillCodeDesc", "Bill Code Description"));
        public static readonly PropertyInfo<String> SpecialUse1Property = RegisterProperty<String>(typeof(TLBillCode), new PropertyInfo<String>("SpecialUse1", "Special Use 1"));
        public static readonly PropertyInfo<String> SpecialUse2Property = RegisterProperty<String>(typeof(TLBillCode), new PropertyInfo<String>("SpecialUse2", "Special Use 2"));
        public static readonly PropertyInfo<String> SpecialUse3Property = RegisterProperty<String>(typeof(TLBillCode), new PropertyInfo<String>("SpecialUse3", "Special Use 3"));
        public static readonly PropertyInfo<String> SpecialUse4Property = RegisterProperty<String>(typeof(TLBillCode), new PropertyInfo<String>("SpecialUse4", "Special Use 4"));
        private static readonly PropertyInfo<Boolean> IsBillCreditsProperty = RegisterProperty<Boolean>(typeof(TLBillCode), new PropertyInfo<Boolean>("IsBillCredits", "Is Bill Credits"));
        private static readonly PropertyInfo<Boolean> IsBillFuelMarkupProperty = RegisterProperty<Boolean>(typeof(TLBillCode), new PropertyInfo<Boolean>("IsBillFuelMarkup", "Is Bill Fuel Markup"));
        private static readonly PropertyInfo<Boolean> IsBillIndependentPartProperty = RegisterProperty<Boolean>(typeof(TLBillCode), new PropertyInfo<Boolean>("IsBillIndependentPart", "Is Bill Independent Part"));
        private static readonly PropertyInfo<Boolean> IsBillIndependPartMarkupProperty = RegisterProperty<Boolean>(typeof(TLBillCode), new PropertyInfo<Boolean>("IsBillIndependPartMarkup", "Is Bill Independ Part Markup"));
        private static readonly PropertyInfo<Boolean> IsBillInsuranceProperty = RegisterProperty<Boolean>(typeof(TLBillCode), new PropertyInfo<Boolean>("IsBillInsurance", "Is Bill Insurance"));
        private static readonly PropertyInfo<Boolean> IsBillLaborProperty = RegisterProperty<Boolean>(typeof(TLBillCode), new PropertyInfo<Boolean>("IsBillLabor", "Is Bill Labor"));
        private static readonly PropertyInfo<Boolean> IsBillMileageProperty = RegisterProperty<Boolean>(typeof(TLBillCode), new PropertyInfo<Boolean>("IsBillMileage", "Is Bill Mileage"));
        private static readonly PropertyInfo<Boolean> IsBillMiscellaneousProperty = RegisterProperty<Boolean>(typeof(TLBillCode), new PropertyInfo<Boolean>("IsBillMiscellaneous", "Is Bill Miscellaneous"));
        private static readonly PropertyInfo<Boolean> IsBillOperationProperty = RegisterProperty<Boolean>(typeof(TLBillCode), new PropertyInfo<Boolean>("IsBillOperation", "Is Bill Operation"));
        private static readonly PropertyInfo<Boolean> IsBillPartIssueProperty = RegisterProperty<Boolean>(typeof(TLBillCode), new PropertyInfo<Boolean>("IsBillPartIssue", "Is Bill Part Issue"));
        private static readonly PropertyInfo<Boolean> IsBillPartMarkupProperty = RegisterProperty<Boolean>(typeof(TLBillCode), new PropertyInfo<Boolean>("IsBillPartMarkup", "Is Bill Part Markup"));
        private static readonly PropertyInfo<Boolean> IsBillPeriodProperty = RegisterProperty<Boolean>(typeof(TLBillCode), new PropertyInfo<Boolean>("IsBillPeriod", "Is Bill Period"));
        private static readonly PropertyInfo<Boolean> IsBillReplacementProperty = RegisterProperty<Boolean>(typeof(TLBillCode), new PropertyInfo<Boolean>("IsBillReplacement", "Is Bill Replacement"));
        private static readonly PropertyInfo<Boolean> IsBillSubletProperty = RegisterProperty<Boolean>(typeof(TLBillCode), new PropertyInfo<Boolean>("IsBillSublet", "Is Bill Sublet"));
        private static readonly PropertyInfo<Boolean> IsObsoleteProperty = RegisterProperty<Boolean>(typeof(TLBillCode), new PropertyInfo<Boolean>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// These hold the code and description as last loaded. They are set only in Fetch, and
        /// later edits leave them unchanged.
        /// </summary>
        private static readonly PropertyInfo<String> OriginalBillCodeProperty = RegisterProperty<String>(typeof(TLBillCode), new PropertyInfo<String>("OriginalBillCode", "Original BillCode"));
        private static readonly PropertyInfo<String> OriginalBillCodeDescProperty = RegisterProperty<String>(typeof(TLBillCode), new PropertyInfo<String>("OriginalBillCodeDesc", "Original Bill Code Description"));
        /// <summary>
        /// Excluded from undo, so cancelling edits never rolls back the checksum of the last load
        /// or save.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(typeof(TLBillCode), new PropertyInfo<UInt32>("Crc32", "Checksum"));
        
        #endregion
        #endregion
        #region Validation Rules
        /// <summary>
        /// Sets up the validation rules for the object.
        /// </summary>
        /// <remarks>
        /// <para>
        /// AddBusinessRules is an override and should always call the base class's version. This is needed to 
        /// enable the CSLA magic that validates business rules. Only data validation/business rules should 
        /// go into this method. Anything else will fail.
        /// </para>
        /// <para>
        /// To add a rule, call BusinessRules.AddRule, passing along an instance of the rule.
        /// In this example, we're adding the built in rule called MaxLength. 
        /// This indicates that we want to limit the length of that field to the value
        /// passed in.
        /// </para>
        /// <example>
        /// BusinessRules.AddRule(new MaxLength(FirstNameProperty, 50));
        /// </example>
        /// </remarks>
        protected override void AddBusinessRules() {
            //Always call base.AddBusinessRules so you don't end up the those "Why the heck doesn't this rule work" head scratchers.
            base.AddBusinessRules();

            #region Property: Required: Not null.
            BusinessRules.AddRule(new Required(BillCodeProperty));
            BusinessRules.AddRule(new Required(BillCodeDescProperty));
            #endregion

            #region Property: MaxLength
            // The code is limited to 3 characters and the description to 60. Both are also
            // required, so an empty value fails validation before any save.
            BusinessRules.AddRule(new MaxLength(BillCodeProperty, 3));
            BusinessRules.AddRule(new MaxLength(BillCodeDescProperty, 60));
            #endregion
        }
        /// <summary>
        /// Can the user add a new <see cref="TLBillCode">TLBillCode</see> object.
        /// </summary>
        /// <returns>A value indicating if the user can add an object.</returns>
        /// <remarks>
        /// Use this method to alter the security behavior for CanAddObject.
        /// </remarks>
        public static bool CanAddObject() {
            // Every user may add. NewTLBillCode and Save both depend on this check.
            return true;
        }

        /// <summary>
        /// Can the user retrieve an existing <see cref="TLBillCode">TLBillCode</see> object.
        /// </summary>
        /// <returns>A value indicating if the user can retrieve an object.</returns>
        /// <remarks>
        /// Use this method to alter the security behavior for CanGetObject.
        /// </remarks>
        public static bool CanGetObject() {
            return true;
        }

        /// <summary>
        /// Can the user delete an existing <see cref="TLBillCode">TLBillCode</see> object.
        /// </summary>
        /// <returns>A value indicating if the user can delete an object.</returns>
        /// <remarks>
        /// Use this method to alter the security behavior for CanDeleteObject.
        /// </remarks>
        public static bool CanDeleteObject() {
            return true;
        }

        /// <summary>
        /// Can the user edit an existing <see cref="TLBillCode">TLBillCode</see> object.
        /// </summary>
        /// <returns>A value indicating if the user can edit an object.</returns>
        /// <remarks>
        /// Use this method to alter the security behavior for CanEditObject.
        /// </remarks>
        public static bool CanEditObject() {
            return true;
        }
        #endregion
        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="TLBillCode">TLBillCode</see> object.
        /// </summary>
        /// <returns>The requested object.</returns>
        public static TLBillCode NewTLBillCode() {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLBillCode"));
            // DataPortal_Create is RunLocal, so a new object is created and its rules are checked
            // on the client without a trip to the server.
            return DataPortal.Create<TLBillCode>();
        }

        /// <summary>
        /// Factory method. Loads an existing <see cref="TLBillCode">TLBillCode</see> object based on the passed criteria.
        /// </summary>
        /// <param name="billCode">The bill code of the TLBillCode to fetch.</param>
        /// <returns>A reference to the requested object.</returns>
        public static TLBillCode Get(String billCode) {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLBillCode"));
            // The fetch goes by bill code, not by ID. An unknown code raises an exception, and
            // null is never returned.
            return DataPortal.Fetch<TLBillCode>(billCode);
        }

        /// <summary>
        /// Factory method. Deletes a <see cref="TLBillCode">TLBillCode</see> object, based on given criteria.
        /// </summary>
        /// <param name="billCodeID">The primary key of the TLBillCode to delete.</param>
        [Obsolete("Invoke Delete_Self() instead", true)]
        public static void Delete(Int32 billCodeID) {
            if (!CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLBillCode"));
            // This method can't be called because of the Obsolete error flag. Deletion goes
            // through marking the object deleted and saving it.
            DataPortal.Delete<TLBillCode>(new SingleCriteria<TLBillCode, Int32>(billCodeID));
        }
        /// <summary>
        /// Factory Method. Saves the object to the database.
        /// </summary>
        public new TLBillCode Save() {
            // Permission checks follow the save type: delete, add, then edit. The edit check runs
            // on every save, including adds and deletes.
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "TLBillCode"));
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "TLBillCode"));
            if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "TLBillCode"));

            return base.Save();
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="TLBillCode"/> class.
        /// </summary>
        /// <remarks> Do not use to create a Csla object. Use factory methods instead.</remarks>
        private TLBillCode() { /* require use of factory method */ }

        /// <summary>
        /// Builds an already-persisted instance straight from a reader row. MarkOld comes first so
        /// the object is treated as existing, not new. CheckConcurrency uses this constructor to
        /// rebuild the stored row and get its checksum.
        /// </summary>
        internal TLBillCode(NullableDataReader rdr) {
            MarkOld();
            Fetch(rdr);
        }
        
        #endregion
        #region DataPortal Methods
        /// <summary>
        /// Gets the object's primary key value.
        /// </summary>
        protected override object GetIdValue() {
            // Identity is the bill code string, not the numeric BillCodeID. Two instances with the
            // same code compare as the same object.
            return (ReadProperty<String>(TLBillCode.BillCodeProperty));
        }

        /// <summary>
        /// Checks the validation rules of a new <see cref="TLBillCode">TLBillCode</see> object.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create() {
            /*<ValidationRules>*/
            CheckObjectRules();
            /*</ValidationRules>*/
        }


        /// <summary>
        /// Loads a <see cref="TLBillCode">TLBillCode</see> object from the database by its bill code.
        /// </summary>
        /// <param name="criteria">The bill code to load.</param>
        private void DataPortal_Fetch(string criteria) {
            /* <Fetch> */
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLBillCodeGet")) {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BillCode", criteria));
                    // The reader is wrapped so that Fetch can use the nullable accessors for the
                    // special-use columns.
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true))) {
                        // Only the first row is read. When no row matches the code, a
                        // DataPortalException is raised instead of returning an empty object.
                        if (rdr.Read()) {
                            Fetch(rdr);
                        } else
                            throw new DataPortalException(ExceptionResources.TLBillCodeGet, this);
                    }
                }
            }
            /* </Fetch> */
        }
        private void Fetch(NullableDataReader rdr) {
            /* <Load> */

            LoadProperty<Int32>(BillCodeIDProperty, rdr.GetInt32("BillCodeID"));
            LoadProperty<String>(BillCodeProperty, rdr.GetString("BillCode"));
            LoadProperty<String>(BillCodeDescProperty, rdr.GetString("BillCodeDesc"));
            LoadProperty<Boolean>(IsBillCreditsProperty, rdr.GetBoolean("IsBillCredits"));
            LoadProperty<Boolean>(IsBillFuelMarkupProperty, rdr.GetBoolean("IsBillFuelMarkup"));
            LoadProperty<Boolean>(IsBillIndependentPartProperty, rdr.GetBoolean("IsBillIndependentPart"));
            LoadProperty<Boolean>(IsBillIndependPartMarkupProperty, rdr.GetBoolean("IsBillIndependPartMarkup"));
            LoadProperty<Boolean>(IsBillInsuranceProperty, rdr.GetBoolean("IsBillInsurance"));
            LoadProperty<Boolean>(IsBillLaborProperty, rdr.GetBoolean("IsBillLabor"));
            LoadProperty<Boolean>(IsBillMileageProperty, rdr.GetBoolean("IsBillMileage"));
            LoadProperty<Boolean>(IsBillMiscellaneousProperty, rdr.GetBoolean("IsBillMiscellaneous"));
            LoadProperty<Boolean>(IsBillOperationProperty, rdr.GetBoolean("IsBillOperation"));
            LoadProperty<Boolean>(IsBillPartIssueProperty, rdr.GetBoolean("IsBillPartIssue"));
            LoadProperty<Boolean>(IsBillPartMarkupProperty, rdr.GetBoolean("IsBillPartMarkup"));
            LoadProperty<Boolean>(IsBillPeriodProperty, rdr.GetBoolean("IsBillPeriod"));
            LoadProperty<Boolean>(IsBillReplacementProperty, rdr.GetBoolean("IsBillReplacement"));
            LoadProperty<Boolean>(IsBillSubletProperty, rdr.GetBoolean("IsBillSublet"));
            LoadProperty<Boolean>(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
            // Snapshots of the code and description as loaded. CheckUpdate compares against these
            // to tell which of the two changed, and the rename guard in DataPortal_Update counts
            // references under the old code, not the new one.
            LoadProperty<String>(OriginalBillCodeProperty, ReadProperty<String>(TLBillCode.BillCodeProperty));
            LoadProperty<String>(OriginalBillCodeDescProperty, ReadProperty<String>(TLBillCode.BillCodeDescProperty));
            // The special-use fields go through their public setters, so property checks are
            // bypassed here to keep the load from being blocked by authorization or validation.
            using (BypassPropertyChecks) {
                SpecialUse1 = rdr.GetNullableString("SpecialUse1");
                SpecialUse2 = rdr.GetNullableString("SpecialUse2");
                SpecialUse3 = rdr.GetNullableString("SpecialUse3");
                SpecialUse4 = rdr.GetNullableString("SpecialUse4");
            }
            // The checksum is taken last, over every loaded field, the special-use fields
            // included, so it matches the one recomputed after a save. CheckConcurrency compares
            // this value with one computed the same way from a fresh read.
            LoadProperty<UInt32>(Crc32Property, Function.GetChecksum(FieldManager));
            /* </Load> */


        }

        /// <summary>
        /// Inserts a new <see cref="TLBillCode">TLBillCode</see> object in the database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert() {
            /* <Insert> */
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
                // The duplicate check runs inside the same transaction scope as the insert, before
                // the insert procedure is called.
                CheckInsert(ReadProperty<String>(TLBillCode.BillCodeProperty), ReadProperty<String>(TLBillCode.BillCodeDescProperty));
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLBillCodeInsert")) {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_BillCodeID", DbType.Int32));
                    // A rows-affected check turns a zero-row insert into an exception carrying the
                    // TLBillCodeNew message.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLBillCodeNew, this);
                    // The new primary key comes back only through the output parameter. It has to
                    // be loaded before the checksum below is computed, so the checksum covers the
                    // saved ID.
                    LoadProperty<Int32>(BillCodeIDProperty, (Int32)cmd.Parameters["@p_BillCodeID"].Value);
                    LoadProperty<String>(OriginalBillCodeProperty, ReadProperty<String>(TLBillCode.BillCodeProperty));
                    LoadProperty<String>(OriginalBillCodeDescProperty, ReadProperty<String>(TLBillCode.BillCodeDescProperty));
                    // The checksum is recomputed after the write so a later update's concurrency
                    // check matches this saved state.
                    LoadProperty<UInt32>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }

            /* </Insert> */
        }
        /// <summary>
        /// Fills the parameters shared by insert and update. The ID parameter is added by each
        /// caller: as an output on insert and as an input on update.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd) {

            cmd.Parameters.Add(ctx.CreateParameter("@p_BillCode", ReadProperty<String>(TLBillCode.BillCodeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_BillCodeDesc", ReadProperty<String>(TLBillCode.BillCodeDescProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillCredits", ReadProperty<Boolean>(TLBillCode.IsBillCreditsProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillFuelMarkup", ReadProperty<Boolean>(TLBillCode.IsBillFuelMarkupProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillIndependentPart", ReadProperty<Boolean>(TLBillCode.IsBillIndependentPartProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillIndependPartMarkup", ReadProperty<Boolean>(TLBillCode.IsBillIndependPartMarkupProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillInsurance", ReadProperty<Boolean>(TLBillCode.IsBillInsuranceProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillLabor", ReadProperty<Boolean>(TLBillCode.IsBillLaborProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillMileage", ReadProperty<Boolean>(TLBillCode.IsBillMileageProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillMiscellaneous", ReadProperty<Boolean>(TLBillCode.IsBillMiscellaneousProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillOperation", ReadProperty<Boolean>(TLBillCode.IsBillOperationProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillPartIssue", ReadProperty<Boolean>(TLBillCode.IsBillPartIssueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillPartMarkup", ReadProperty<Boolean>(TLBillCode.IsBillPartMarkupProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillPeriod", ReadProperty<Boolean>(TLBillCode.IsBillPeriodProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillReplacement", ReadProperty<Boolean>(TLBillCode.IsBillReplacementProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsBillSublet", ReadProperty<Boolean>(TLBillCode.IsBillSubletProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", ReadProperty<Boolean>(TLBillCode.IsObsoleteProperty)));

            // The special-use values are read through their public getters, so property checks are
            // bypassed to keep authorization from blocking the save.
            using (BypassPropertyChecks) {
                cmd.Parameters.Add(ctx.CreateParameter("@p_BillCodeSpecialUse1", SpecialUse1));
                cmd.Parameters.Add(ctx.CreateParameter("@p_BillCodeSpecialUse2", SpecialUse2));
                cmd.Parameters.Add(ctx.CreateParameter("@p_BillCodeSpecialUse3", SpecialUse3));
                cmd.Parameters.Add(ctx.CreateParameter("@p_BillCodeSpecialUse4", SpecialUse4));
            }
        }
        /// <summary>
        /// Updates in the database all changes made to the <see cref="TLBillCode">TLBillCode</see> object.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update() {
            /* <Update> */
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
                // The concurrency check runs before any duplicate check or write. If another user
                // changed or deleted the row since it was loaded, the update stops here and
                // nothing is written.
                CheckConcurrency(ReadProperty<Int32>(TLBillCode.BillCodeIDProperty));
                CheckUpdate(ReadProperty<String>(TLBillCode.BillCodeProperty), ReadProperty<String>(TLBillCode.BillCodeDescProperty));
                // A code that is still referenced elsewhere can't be renamed. The count is taken
                // against OriginalBillCode because the stored references still carry the old
                // value. A save that also changes IsObsolete skips this guard, so the rename and
                // the obsolete flag can be saved together.
                if (FieldManager.IsFieldDirty(FieldManager.GetRegisteredProperty("BillCode")) 
                    && !FieldManager.IsFieldDirty(FieldManager.GetRegisteredProperty("IsObsolete"))
                    && ForeignKeyInfoList.GetForeignKeyCount("BillCode", ReadProperty<String>(OriginalBillCodeProperty)) > 0) {
                    throw new DataPortalException(StringResources.CannotUpdateValue, this);
                } else {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLBillCodeUpdate")) {
                        SetParameters(ctx, cmd);
                        cmd.Parameters.Add(ctx.CreateParameter("@p_BillCodeID", ReadProperty<Int32>(TLBillCode.BillCodeIDProperty)));
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLBillCodeUpdate, this);
                        LoadProperty<String>(OriginalBillCodeProperty, ReadProperty<String>(TLBillCode.BillCodeProperty));
                        LoadProperty<String>(OriginalBillCodeDescProperty, ReadProperty<String>(TLBillCode.BillCodeDescProperty));
                        // The checksum is refreshed after a successful write. Without it, the next
                        // save of this same instance would fail CheckConcurrency against the row
                        // it just wrote.
                        LoadProperty<UInt32>(Crc32Property, Function.GetChecksum(FieldManager));
                    }
                }
            }
            /* </Update> */
        }

        /// <summary>
        /// Hack because CSLA can't handle a parameterless Delete method.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf() {
            // DataPortal_DeleteSelf passes the loaded primary key to the keyed delete, so both
            // delete paths share one implementation.
            DataPortal_Delete(ReadProperty<Int32>(TLBillCode.BillCodeIDProperty));
        }

        /// <summary>
        /// Self deletes the <see cref="TLBillCode">TLBillCode</see> object from database.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete(Int32 criteria) {
            /* <Delete> */
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
                // The concurrency check comes before the reference count, so a delete of a stale
                // or vanished row fails first with the concurrency or not-exist error.
                CheckConcurrency(criteria);
                // Deleting is refused while any reference to the code exists. The count uses the
                // stored code, so an unsaved edit of the code does not hide its references.
                if (ForeignKeyInfoList.GetForeignKeyCount("BillCode", ReadProperty<String>(OriginalBillCodeProperty)) > 0) {
                    throw new DataPortalException(ExceptionResources.DatabaseForeignKeyError, this);
                } else {
                    using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLBillCodeDelete")) {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_BillCodeID", criteria));
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.TLBillCodeDelete, this);
                    }
                }
            }
            /* </Delete> */
        }
        #endregion
        #region Misc
        /// <summary>
        /// Refuses an insert when either the code or the description already exists. It makes two
        /// lookups through the same procedure: first by code alone, then by description with the
        /// code parameter set to null. A non-null first column of the result counts as a match.
        /// </summary>
        private void CheckInsert(String billCode, String billCodeDesc) {
            bool exists = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLBillCodeGet")) {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BillCode", billCode));
                    exists = !object.Equals(cmd.ExecuteScalar(), null);
                    if (!exists) {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_BillCodeDesc", billCodeDesc));
                        // The code parameter stays on the command but is nulled, so the second
                        // lookup matches on the description alone.
                        cmd.Parameters["@p_BillCode"].Value = null;
                        exists = !object.Equals(cmd.ExecuteScalar(), null);
                    }
                }
            }
            if (exists) {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }
        /// <summary>
        /// Reloads the stored row by ID and compares its checksum with the one held by this
        /// instance. A missing row raises the not-exist error. A different checksum raises the
        /// concurrency error, which means the row changed since this instance read or last saved
        /// it.
        /// </summary>
        private void CheckConcurrency(Int32 billCodeID) {
            TLBillCode temp = null;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLBillCodeGet")) {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BillCodeID", billCodeID));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true))) {
                        if (rdr.Read()) {
                            temp = new TLBillCode(rdr);
                        }
                    }
                }
            }
            if (object.Equals(temp, null)) {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "TLBillCode"), this);
            } else if (!ReadProperty<UInt32>(Crc32Property).Equals(temp.Crc32)) {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "TLBillCode"), this);
            }
        }

        /// <summary>
        /// Runs the duplicate lookups only for the fields that changed since load. If only the code
        /// changed, the code is checked. If only the description changed, the description is
        /// checked. If both changed, both are checked, code first. NoChange returns at once, so
        /// re-saving unchanged values never collides with the object's own row.
        /// </summary>
        private void CheckUpdate(String billCode, String billCodeDesc) {
            bool exists = false;
            ChangeState changeState = Function.GetChangeState(
                ReadProperty<String>(OriginalBillCodeProperty), billCode,
                ReadProperty<String>(OriginalBillCodeDescProperty), billCodeDesc);
            if (changeState.Equals(ChangeState.NoChange)) {
                return;
            }
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null)) {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLBillCodeGet")) {
                    if (changeState.Equals(ChangeState.ParamOneOnly)) {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_BillCode", billCode));
                        exists = !object.Equals(cmd.ExecuteScalar(), null);
                    } else if (changeState.Equals(ChangeState.ParamTwoOnly)) {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_BillCodeDesc", billCodeDesc));
                        exists = !object.Equals(cmd.ExecuteScalar(), null);
                    } else {
                        cmd.Parameters.Add(ctx.CreateParameter("@p_BillCode", billCode));
                        exists = !object.Equals(cmd.ExecuteScalar(), null);
                        if (!exists) {
                            cmd.Parameters.Add(ctx.CreateParameter("@p_BillCodeDesc", billCodeDesc));
                            // The code is nulled so this second query matches on the description
                            // alone.
                            cmd.Parameters["@p_BillCode"].Value = null;
                            exists = !object.Equals(cmd.ExecuteScalar(), null);
                        }
                    }
                }
            }
            if (exists) {
                throw new DataPortalException(StringResources.EntityExist, this);
            }
        }

        public static bool IsBillCodeInUse(String billCode) {
            if (ForeignKeyInfoList.GetForeignKeyCount("BillCode", billCode) > 0) {
                return true;
            }
            return false;
        }
        #endregion
        #region Properties
        public Int32 BillCodeID {
            get { return GetProperty<Int32>(BillCodeIDProperty); }
        }
        public String BillCode {
            get { return GetProperty<String>(BillCodeProperty); }
            set { SetProperty<String>(BillCodeProperty, value); }
        }
        public String BillCodeDesc {
            get { return GetProperty<String>(BillCodeDescProperty); }
            set { SetProperty<String>(BillCodeDescProperty, value); }
        }
        public String SpecialUse1 {
            get { return GetProperty<String>(SpecialUse1Property); }
            set { SetProperty<String>(SpecialUse1Property, value); }
        }
        public String SpecialUse2 {
            get { return GetProperty<String>(SpecialUse2Property); }
            set { SetProperty<String>(SpecialUse2Property, value); }
        }
        public String SpecialUse3 {
            get { return GetProperty<String>(SpecialUse3Property); }
            set { SetProperty<String>(SpecialUse3Property, value); }
        }
        public String SpecialUse4 {
            get { return GetProperty<String>(SpecialUse4Property); }
            set { SetProperty<String>(SpecialUse4Property, value); }
        }
        public Boolean IsBillCredits {
            get { return GetProperty<Boolean>(IsBillCreditsProperty); }
            set { SetProperty<Boolean>(IsBillCreditsProperty, value); }
        }
        public Boolean IsBillFuelMarkup {
            get { return GetProperty<Boolean>(IsBillFuelMarkupProperty); }
            set { SetProperty<Boolean>(IsBillFuelMarkupProperty, value); }
        }
        public Boolean IsBillIndependentPart {
            get { return GetProperty<Boolean>(IsBillIndependentPartProperty); }
            set { SetProperty<Boolean>(IsBillIndependentPartProperty, value); }
        }
        public Boolean IsBillIndependPartMarkup {
            get { return GetProperty<Boolean>(IsBillIndependPartMarkupProperty); }
            set { SetProperty<Boolean>(IsBillIndependPartMarkupProperty, value); }
        }
        public Boolean IsBillInsurance {
            get { return GetProperty<Boolean>(IsBillInsuranceProperty); }
            set { SetProperty<Boolean>(IsBillInsuranceProperty, value); }
        }
        public Boolean IsBillLabor {
            get { return GetProperty<Boolean>(IsBillLaborProperty); }
            set { SetProperty<Boolean>(IsBillLaborProperty, value); }
        }
        public Boolean IsBillMileage {
            get { return GetProperty<Boolean>(IsBillMileageProperty); }
            set { SetProperty<Boolean>(IsBillMileageProperty, value); }
        }
        public Boolean IsBillMiscellaneous {
            get { return GetProperty<Boolean>(IsBillMiscellaneousProperty); }
            set { SetProperty<Boolean>(IsBillMiscellaneousProperty, value); }
        }
        public Boolean IsBillOperation {
            get { return GetProperty<Boolean>(IsBillOperationProperty); }
            set { SetProperty<Boolean>(IsBillOperationProperty, value); }
        }
        public Boolean IsBillPartIssue {
            get { return GetProperty<Boolean>(IsBillPartIssueProperty); }
            set { SetProperty<Boolean>(IsBillPartIssueProperty, value); }
        }
        public Boolean IsBillPartMarkup {
            get { return GetProperty<Boolean>(IsBillPartMarkupProperty); }
            set { SetProperty<Boolean>(IsBillPartMarkupProperty, value); }
        }
        public Boolean IsBillPeriod {
            get { return GetProperty<Boolean>(IsBillPeriodProperty); }
            set { SetProperty<Boolean>(IsBillPeriodProperty, value); }
        }
        public Boolean IsBillReplacement {
            get { return GetProperty<Boolean>(IsBillReplacementProperty); }
            set { SetProperty<Boolean>(IsBillReplacementProperty, value); }
        }
        public Boolean IsBillSublet {
            get { return GetProperty<Boolean>(IsBillSubletProperty); }
            set { SetProperty<Boolean>(IsBillSubletProperty, value); }
        }
        public Boolean IsObsolete {
            get { return GetProperty<Boolean>(IsObsoleteProperty); }
            set { SetProperty<Boolean>(IsObsoleteProperty, value); }
        }
        public String OriginalBillCode {
            get { return GetProperty<String>(OriginalBillCodeProperty); }
        }
        public String OriginalBillCodeDesc {
            get { return GetProperty<String>(OriginalBillCodeDescProperty); }
        }
        public UInt32 Crc32 {
            get { return GetProperty<UInt32>(Crc32Property); }
        }
        #endregion
    }
} 
