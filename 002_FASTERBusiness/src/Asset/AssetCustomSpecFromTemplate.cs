/*
 * Holds one custom specification entry (category and type IDs and names, text, number, description
 * and an optional quantity) and writes it through the faster.AssetCustomSpecInsert stored
 * procedure. Entries are made by NewAssetCustomSpec or NewChildAssetCustomSpec, which go through
 * the CSLA data portal and call CheckObjectRules on creation. AssetCustomSpecListFromTemplate
 * creates entries and later calls Insert on each entry still flagged new, passing the ID of the
 * asset to attach them to. Insert then loads the database-generated key into CustomSpecID, which
 * is also the object's identity.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Core;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla.Serialization;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Editable CSLA object. Its identity is CustomSpecID, so every unsaved entry shares the
    /// identity 0 until Insert loads a real key.
    /// </summary>
    [Serializable]
    public class AssetCustomSpecFromTemplate : BusinessBase<AssetCustomSpecFromTemplate>
    {
        #region Business Methods

        /// <summary>
        /// Read-only to callers. It keeps the int default of 0 until Insert fills it with
        /// LoadProperty from the procedure's output parameter.
        /// </summary>
        public int CustomSpecID
        {
            get { return GetProperty(CustomSpecIDProperty); }
        }

        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        public int CustomSpecCategoryID
        {
            get { return GetProperty(CustomSpecCategoryIDProperty); }
            set { SetProperty(CustomSpecCategoryIDProperty, value); }
        }

        public int CustomSpecTypeID
        {
            get { return GetProperty(CustomSpecTypeIDProperty); }
            set { SetProperty(CustomSpecTypeIDProperty, value); }
        }

        public string CustomSpecText
        {
            get { return GetProperty(CustomSpecTextProperty); }
            set { SetProperty(CustomSpecTextProperty, value); }
        }

        public string CustomSpecNumber
        {
            get { return GetProperty(CustomSpecNumberProperty); }
            set { SetProperty(CustomSpecNumberProperty, value); }
        }

        public string CustomSpecDesc
        {
            get { return GetProperty(CustomSpecDescProperty); }
            set { SetProperty(CustomSpecDescProperty, value); }
        }

        /// <summary>
        /// Null means no quantity; the 9999.99 ceiling is applied whenever a value is present.
        /// </summary>
        public decimal? CustomSpecQty
        {
            get { return GetProperty(CustomSpecQtyProperty); }
            set { SetProperty(CustomSpecQtyProperty, value); }
        }

        /// <summary>
        /// These registered fields back the properties. SetProperty runs authorization, marks the
        /// object dirty and re-checks the rules tied to that field. ReadProperty and LoadProperty,
        /// used in Insert, skip those steps.
        /// </summary>
        private static readonly PropertyInfo<int> CustomSpecIDProperty =
            RegisterProperty<int>(typeof(AssetCustomSpecFromTemplate), new PropertyInfo<int>("CustomSpecID", "Custom Specification ID"));
        private static readonly PropertyInfo<int> AssetIDProperty =
            RegisterProperty<int>(typeof(AssetCustomSpecFromTemplate), new PropertyInfo<int>("AssetID", "Asset ID"));
        private static readonly PropertyInfo<int> CustomSpecCategoryIDProperty =
            RegisterProperty<int>(typeof(AssetCustomSpecFromTemplate), new PropertyInfo<int>("CustomSpecCategoryID", "Custom Specification Category ID"));
        private static readonly PropertyInfo<int> CustomSpecTypeIDProperty =
            RegisterProperty<int>(typeof(AssetCustomSpecFromTemplate), new PropertyInfo<int>("CustomSpecTypeID", "Custom Specification Type ID"));
        private static readonly PropertyInfo<string> CustomSpecTextProperty =
            RegisterProperty<string>(typeof(AssetCustomSpecFromTemplate), new PropertyInfo<string>("CustomSpecText", "Custom Specification Text"));
        private static readonly PropertyInfo<string> CustomSpecNumberProperty =
            RegisterProperty<string>(typeof(AssetCustomSpecFromTemplate), new PropertyInfo<string>("CustomSpecNumber", "Custom Specification Number"));
        private static readonly PropertyInfo<string> CustomSpecDescProperty =
            RegisterProperty<string>(typeof(AssetCustomSpecFromTemplate), new PropertyInfo<string>("CustomSpecDesc", "Custom Specification Description"));
        private static readonly PropertyInfo<decimal?> CustomSpecQtyProperty =
            RegisterProperty<decimal?>(typeof(AssetCustomSpecFromTemplate), new PropertyInfo<decimal?>("CustomSpecQty", "Custom Specification Quantity"));

        public string CustomSpecCategory
        {
            get { return GetProperty(CustomSpecCategoryProperty); }
            set { SetProperty(CustomSpecCategoryProperty, value); }
        }

        public string CustomSpecType
        {
            get { return GetProperty(CustomSpecTypeProperty); }
            set { SetProperty(CustomSpecTypeProperty, value); }
        }
        private static readonly PropertyInfo<string> CustomSpecCategoryProperty =
            RegisterProperty<string>(typeof(AssetCustomSpecFromTemplate), new PropertyInfo<string>("CustomSpecCategory", "Custom Specification Category"));
        private static readonly PropertyInfo<string> CustomSpecTypeProperty =
            RegisterProperty<string>(typeof(AssetCustomSpecFromTemplate), new PropertyInfo<string>("CustomSpecType", "Custom Specification Type"));
        #endregion

        #region Validation Rules

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();

            // A minimum of 1 breaks the rule for the int default. For example, a category ID of 0
            // is broken and 1 passes, so a real category and type must be chosen before the entry
            // is valid.
            BusinessRules.AddRule(new MinValue<int>(CustomSpecCategoryIDProperty, 1));
            BusinessRules.AddRule(new MinValue<int>(CustomSpecTypeIDProperty, 1));
            // The text must be present and at most 120 characters. The number shares the 120
            // limit, and the description allows 500.
            BusinessRules.AddRule(new Required(CustomSpecTextProperty));
            BusinessRules.AddRule(new MaxLength(CustomSpecTextProperty, 120));
            BusinessRules.AddRule(new MaxLength(CustomSpecNumberProperty, 120));
            BusinessRules.AddRule(new MaxLength(CustomSpecDescProperty, 500));
            // The rule checks the quantity on each validation; a null quantity is not range-checked.
            BusinessRules.AddRule(new MaxValue<decimal>(CustomSpecQtyProperty, 9999.99M));
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// DataPortal.Create and DataPortal.CreateChild build the object through this parameterless
        /// constructor. Because it is private, outside callers must use the factory methods.
        /// </summary>
        private AssetCustomSpecFromTemplate()
        { }

        /// <summary>
        /// Marks the entry as a child and as old, so IsNew is false and the list's Insert skips it
        /// rather than inserting it again.
        /// </summary>
        internal AssetCustomSpecFromTemplate(NullableDataReader rdr)
        {
            MarkAsChild();
            MarkOld();
        }
        #endregion

        /// <summary>
        /// Returns CustomSpecID as the identity used for equality. Because that is 0 for every
        /// unsaved entry, the list adds new entries without relying on Contains.
        /// </summary>
        protected override object GetIdValue()
        {
            return (ReadProperty(CustomSpecIDProperty));
        }

        #region Authorization Rules

        /// <summary>
        /// Each Can* method returns true, so the guards in the factory methods pass as the code
        /// stands.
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
        /// Root creation through DataPortal.Create runs DataPortal_Create below. The list's
        /// AddCustomSpec uses this path.
        /// </summary>
        public static AssetCustomSpecFromTemplate NewAssetCustomSpec()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetCustomSpecFromTemplate"));
            return DataPortal.Create<AssetCustomSpecFromTemplate>();
        }

        /// <summary>
        /// Child creation through DataPortal.CreateChild runs Child_Create instead, giving the same
        /// rule check on the child path.
        /// </summary>
        public static AssetCustomSpecFromTemplate NewChildAssetCustomSpec()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetCustomSpecFromTemplate"));
            return DataPortal.CreateChild<AssetCustomSpecFromTemplate>();
        }

        /// <summary>
        /// RunLocal makes the data portal run this create on the calling side without a server
        /// round trip. That works because creation only checks rules and touches no data.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            this.CheckObjectRules();
        }

        [RunLocal]
        protected override void Child_Create()
        {
            this.CheckObjectRules();
        }
        /// <summary>
        /// Sends one stored-procedure call for this entry. Callers must only call it on new
        /// entries, as the list does, because each call inserts another row.
        /// </summary>
        internal void Insert(int assetFromTemplateID)
        {
            using (ZennotiaConnectionManager manager = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = manager.CreateCommand(CommandType.StoredProcedure, "faster.AssetCustomSpecInsert"))
                {
                    command.Parameters.Add(manager.CreateOutParameter("@p_CustomSpecID", DbType.Int32));
                    // The asset ID comes from the argument, not from the AssetID property, so the
                    // entry is attached to whichever asset the caller passes.
                    command.Parameters.Add(manager.CreateParameter("@p_AssetID", assetFromTemplateID));
                    command.Parameters.Add(manager.CreateParameter("@p_CustomSpecCategoryID", ReadProperty(CustomSpecCategoryIDProperty)));
                    command.Parameters.Add(manager.CreateParameter("@p_CustomSpecTypeID", ReadProperty(CustomSpecTypeIDProperty)));
                    command.Parameters.Add(manager.CreateParameter("@p_CustomSpecText", ReadProperty(CustomSpecTextProperty)));
                    command.Parameters.Add(manager.CreateParameter("@p_CustomSpecNumber", ReadProperty(CustomSpecNumberProperty)));
                    command.Parameters.Add(manager.CreateParameter("@p_CustomSpecDesc", ReadProperty(CustomSpecDescProperty)));
                    // A null quantity is passed through as a null parameter value.
                    command.Parameters.Add(manager.CreateParameter("@p_CustomSpecQty", ReadProperty(CustomSpecQtyProperty)));
                    command.Parameters.Add(manager.CreateParameter("@p_CustomSpecType", ReadProperty(CustomSpecTypeProperty)));
                    // The affected-row count goes to Function.CheckRowsAffected before the output
                    // parameter is read. If that check raises an error, CustomSpecID is left
                    // unchanged.
                    Function.CheckRowsAffected(command.ExecuteNonQuery(true), true, ExceptionResources.AssetCustomSpecNew, this);
                    // Reads the generated key from the output parameter declared first and stores
                    // it with LoadProperty, so the entry is not marked dirty again.
                    LoadProperty(CustomSpecIDProperty, (int)command.Parameters["@p_CustomSpecID"].Value);
                }
            }
        }
        #endregion

    }
}
