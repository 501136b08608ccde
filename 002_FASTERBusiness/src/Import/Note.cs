namespace FASTER.Business.Import
{
    /// <summary>
    /// Note<br/>
    /// This is a generated base class of <see cref="Note"/> business object.
    /// </summary>
    [global::System.Serializable]
    public class Note : global::Csla.BusinessBase<Note>
    {
        #region Properties

        #region DocumentID
        /// <summary>
        /// Backing field of the <see cref="DocumentID"/> property.
        /// </summary>
        private static readonly global::Csla.PropertyInfo<int> DocumentIDProperty = RegisterProperty<int>(c => c.DocumentID);
        /// <summary>
        /// Gets or sets the value of the <see cref="Note"/> object's
        /// <see cref="DocumentIDProperty">DocumentID property</see>.
        /// </summary>
        /// <value>The Document ID.</value>
        public int DocumentID
        {
            get { return GetProperty(DocumentIDProperty); }
            set { SetProperty(DocumentIDProperty, value); }
        }
        #endregion

        #region NoteText
        /// <summary>
        /// Backing field of the <see cref="NoteText"/> property.
        /// </summary>
        private static readonly global::Csla.PropertyInfo<string> NoteTextProperty = RegisterProperty<string>(c => c.NoteText);
        /// <summary>
        /// Gets or sets the value of the <see cref="Note"/> object's
        /// <see cref="NoteTextProperty">NoteText property</see>.
        /// </summary>
        /// <value>The Note Text.</value>
        public string NoteText
        {
            get { return GetProperty(NoteTextProperty); }
            set { SetProperty(NoteTextProperty, value); }
        }
        #endregion

        #region NoteSubject
        /// <summary>
        /// Backing field of the <see cref="NoteSubject"/> property.
        /// </summary>
        private static readonly global::Csla.PropertyInfo<string> NoteSubjectProperty = RegisterProperty<string>(c => c.NoteSubject);
        /// <summary>
        /// Gets or sets the value of the <see cref="Note"/> object's
        /// <see cref="NoteSubjectProperty">NoteSubject property</see>.
        /// </summary>
        /// <value>The Note Subject.</value>
        public string NoteSubject
        {
            get { return GetProperty(NoteSubjectProperty); }
            set { SetProperty(NoteSubjectProperty, value); }
        }
        #endregion

        #region CreatedDate
        /// <summary>
        /// Backing field of the <see cref="CreatedDate"/> property.
        /// </summary>
        private static readonly global::Csla.PropertyInfo<System.DateTime> CreatedDateProperty = RegisterProperty<System.DateTime>(c => c.CreatedDate);
        /// <summary>
        /// Gets or sets the value of the <see cref="Note"/> object's
        /// <see cref="CreatedDateProperty">CreatedDate property</see>.
        /// </summary>
        /// <value>The Created Date.</value>
        public System.DateTime CreatedDate
        {
            get { return GetProperty(CreatedDateProperty); }
            set { SetProperty(CreatedDateProperty, value); }
        }
        #endregion

        #region ModifiedDate
        /// <summary>
        /// Backing field of the <see cref="ModifiedDate"/> property.
        /// </summary>
        private static readonly global::Csla.PropertyInfo<System.DateTime> ModifiedDateProperty = RegisterProperty<System.DateTime>(c => c.ModifiedDate);
        /// <summary>
        /// Gets or sets the value of the <see cref="Note"/> object's
        /// <see cref="ModifiedDateProperty">ModifiedDate property</see>.
        /// </summary>
        /// <value>The Modified Date.</value>
        public System.DateTime ModifiedDate
        {
            get { return GetProperty(ModifiedDateProperty); }
            set { SetProperty(ModifiedDateProperty, value); }
        }
        #endregion

        #region AssetID
        /// <summary>
        /// Backing field of the <see cref="AssetID"/> property.
        /// </summary>
        private static readonly global::Csla.PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
        /// <summary>
        /// Gets or sets the value of the <see cref="Note"/> object's
        /// <see cref="AssetIDProperty">AssetID property</see>.
        /// </summary>
        /// <value>The Asset ID.</value>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }
        #endregion

        #region WorkOrderInDate
        /// <summary>
        /// Backing field of the <see cref="WorkOrderInDate"/> property.
        /// </summary>
        private static readonly global::Csla.PropertyInfo<System.DateTime> WorkOrderInDateProperty = RegisterProperty<System.DateTime>(c => c.WorkOrderInDate);
        /// <summary>
        /// Gets or sets the value of the <see cref="Note"/> object's
        /// <see cref="WorkOrderInDateProperty">WorkOrderInDate property</see>.
        /// </summary>
        /// <value>The Work Order In Date.</value>
        public System.DateTime WorkOrderInDate
        {
            get { return GetProperty(WorkOrderInDateProperty); }
            set { SetProperty(WorkOrderInDateProperty, value); }
        }
        #endregion

        #region WorkOrderOutDate
        /// <summary>
        /// Backing field of the <see cref="WorkOrderOutDate"/> property.
        /// </summary>
        private static readonly global::Csla.PropertyInfo<System.Nullable<System.DateTime>> WorkOrderOutDateProperty = RegisterProperty<System.Nullable<System.DateTime>>(c => c.WorkOrderOutDate);
        /// <summary>
        /// Gets or sets the value of the <see cref="Note"/> object's
        /// <see cref="WorkOrderOutDateProperty">WorkOrderOutDate property</see>.
        /// </summary>
        /// <value>The Work Order Out Date.</value>
        public System.Nullable<System.DateTime> WorkOrderOutDate
        {
            get { return GetProperty(WorkOrderOutDateProperty); }
            set { SetProperty(WorkOrderOutDateProperty, value); }
        }
        #endregion

        #endregion

        #region Rules

        /// <summary>
        /// Add business rules
        /// </summary>
        protected override void AddBusinessRules()
        {
            // add rules
            base.AddBusinessRules();

            // AddBusinessRules runs once per type, and the rules below are registered under this
            // named rule set. Save(string) has to be given the same name, or CheckRules evaluates
            // a different set.
            BusinessRules.RuleSet = "NoteImportRuleSet";
            NoteImportRuleSet();
        }

        #endregion

        #region Business and Validation Rules

        #region NoteImportRuleSet

        /// <summary>
        /// NoteImport Rule Set, with business rules for validation
        /// </summary>
        private void NoteImportRuleSet()
        {
            //DocumentID
            BusinessRules.AddRule(new global::Csla.Rules.CommonRules.Required(DocumentIDProperty, string.Format(FASTER.Application.Common.ImportStringResources.IsRequiredMessage, FASTER.Application.Common.ImportStringResources.WorkOrderColumnName)));
            // This checks the work order against the asset and the in and out dates. A row can
            // pass the Required check above and still fail here, because the ID must refer to a
            // usable work order.
            BusinessRules.AddRule(new WorkOrderValidRule(DocumentIDProperty, AssetIDProperty, WorkOrderInDateProperty, WorkOrderOutDateProperty, false));
            //NoteSubject
            BusinessRules.AddRule(new global::Csla.Rules.CommonRules.Required(NoteSubjectProperty, string.Format(FASTER.Application.Common.ImportStringResources.IsRequiredMessage, FASTER.Application.Common.ImportStringResources.NoteSubjectColumnName)));
            // Subjects longer than 60 characters are rejected here. They are not truncated, so
            // they never reach MaintNote.
            BusinessRules.AddRule(new global::Csla.Rules.CommonRules.MaxLength(NoteSubjectProperty, 60, string.Format(FASTER.Application.Common.ImportStringResources.MaxLengthMessage, FASTER.Application.Common.ImportStringResources.NoteSubjectColumnName, 60)));
        }

        #endregion

        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method. Creates a new <see cref="Note"/> object.
        /// </summary>
        /// <returns>A reference to the new <see cref="Note"/> object.</returns>
        public static Note NewNoteImport()
        {
            // Creation goes through the data portal so that CSLA's create pipeline and rule checks
            // run before the caller fills in the row values.
            return global::Csla.DataPortal.Create<Note>();
        }

        #endregion

        #region Data Access

        #region Transactional Methods

        /// <summary>
        /// Inserts a new <see cref="Note"/> object in the database.
        /// </summary>
        [global::Csla.Transactional(global::Csla.TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // The MaintNote save and the authorship update run inside one TransactionScope, given
            // by the attribute above. If either step throws, nothing from this row is kept.
            try
            {
                // The import row is not saved directly. Its values are copied into a new
                // MaintNote, and that object does the actual insert.
                Maintenance.MaintNote maintNote = Maintenance.MaintNote.NewMaintNote();
                maintNote.DocumentID = DocumentID;
                maintNote.MaintNoteSubject = NoteSubject;
                maintNote.MaintNoteText = NoteText;
                // Save returns a new instance, and that copy holds the generated MaintNoteID.
                // Reassigning the variable is what makes the ID readable on the next step.
                maintNote = maintNote.Save();

                // The authorship update uses the imported dates against the note that was just
                // saved. It has to come after the save, because the ID does not exist before it.
                Helper.BusinessHelper.UpdateAuthorship("Note", maintNote.MaintNoteID, CreatedDate, ModifiedDate);
            }
            catch (global::System.Exception exception)
            {
                // A ValidationException is rethrown without logging, so a row that fails validation
                // during the insert reports the error to the caller. Every other
                // exception is logged and then rethrown, which lets the TransactionScope roll
                // back.
                if (!(exception is global::Csla.Rules.ValidationException))
                {
                    FASTER.Application.Common.Logger.Error(exception);
                    throw;
                }
                throw;
            }
        }

        #endregion

        #region String Based Save Method

        /// <summary>
        /// Inherited Save method that takes string paramter for selecting the business
        /// rule set that will be applied when the object is saved
        /// </summary>
        /// <param name="ruleSet">The name of the rule set to be applied when this object is saved</param>
        /// <returns>The business object that has been saved</returns>
        public new Note Save(string ruleSet)
        {
            // The caller picks which rule set is active. The rules are checked again before
            // saving, so values set after creation are validated under that set.
            BusinessRules.RuleSet = ruleSet;

            BusinessRules.CheckRules();

            // base.Save() throws if the object is invalid after CheckRules, so a row that breaks a
            // rule never reaches DataPortal_Insert.
            return base.Save();
        }

        #endregion

        #endregion
    }
}
