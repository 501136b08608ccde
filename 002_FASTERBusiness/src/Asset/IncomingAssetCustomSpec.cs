using System;
using System.ComponentModel.DataAnnotations;
using System.Security.Principal;
using System.Security.Permissions;

using FASTER.Application.Common;

using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using Csla.Security;


namespace FASTER.Business.Asset
{
    /// <summary>
    /// Child business object for one custom specification line of an incoming asset. New instances
    /// are validated on creation and saved only through Insert, which the owning list calls with
    /// the parent asset's ID.
    /// </summary>
    [Serializable]
    public class IncomingAssetCustomSpec : BusinessBase<IncomingAssetCustomSpec>
    {

        #region Business Properties and Methods

        //declare members
        private static readonly PropertyInfo<Int32> CustomSpecIDProperty = RegisterProperty<Int32>(typeof(IncomingAssetCustomSpec), new PropertyInfo<Int32>("CustomSpecID", "Custom Specification ID"));
        /// <summary>
        /// AssetID is settable here but Insert ignores it and sends the ID passed in by the caller
        /// instead, so the saved asset link always comes from the parent.
        /// </summary>
        private static readonly PropertyInfo<Int32> AssetIDProperty = RegisterProperty<Int32>(typeof(IncomingAssetCustomSpec), new PropertyInfo<Int32>("AssetID", "Asset ID"));
        private static readonly PropertyInfo<Int32> CustomSpecCategoryIDProperty = RegisterProperty<Int32>(typeof(IncomingAssetCustomSpec), new PropertyInfo<Int32>("CustomSpecCategoryID", "Custom Specification Category ID"));
        private static readonly PropertyInfo<Int32> CustomSpecTypeIDProperty = RegisterProperty<Int32>(typeof(IncomingAssetCustomSpec), new PropertyInfo<Int32>("CustomSpecTypeID", "Custom Specification Type ID"));
        private static readonly PropertyInfo<String> CustomSpecTextProperty = RegisterProperty<String>(typeof(IncomingAssetCustomSpec), new PropertyInfo<String>("CustomSpecText", "Custom Specification Text"));
        private static readonly PropertyInfo<String> CustomSpecNumberProperty = RegisterProperty<String>(typeof(IncomingAssetCustomSpec), new PropertyInfo<String>("CustomSpecNumber", "Custom Specification Number"));
        private static readonly PropertyInfo<String> CustomSpecDescProperty = RegisterProperty<String>(typeof(IncomingAssetCustomSpec), new PropertyInfo<String>("CustomSpecDesc", "Custom Specification Description"));
        private static readonly PropertyInfo<Decimal?> CustomSpecQtyProperty = RegisterProperty<Decimal?>(typeof(IncomingAssetCustomSpec), new PropertyInfo<Decimal?>("CustomSpecQty", "Custom Specification Quantity"));
        private static readonly PropertyInfo<String> CustomSpecCategoryProperty = RegisterProperty<String>(typeof(IncomingAssetCustomSpec), new PropertyInfo<String>("CustomSpecCategory", "Custom Specification Category"));
        private static readonly PropertyInfo<String> CustomSpecTypeProperty = RegisterProperty<String>(typeof(IncomingAssetCustomSpec), new PropertyInfo<String>("CustomSpecType", "Custom Specification Type"));


        /// <summary>
        /// Read-only to callers; it is set only by Insert from the stored procedure's output
        /// parameter, so it stays 0 on an object that has not been saved.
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

        public String CustomSpecText
        {
            get { return GetProperty(CustomSpecTextProperty); }
            set { SetProperty(CustomSpecTextProperty, value); }
        }

        public String CustomSpecNumber
        {
            get { return GetProperty(CustomSpecNumberProperty); }
            set { SetProperty(CustomSpecNumberProperty, value); }
        }

        public String CustomSpecDesc
        {
            get { return GetProperty(CustomSpecDescProperty); }
            set { SetProperty(CustomSpecDescProperty, value); }
        }

        public Decimal? CustomSpecQty
        {
            get { return GetProperty(CustomSpecQtyProperty); }
            set { SetProperty(CustomSpecQtyProperty, value); }
        }

        public String CustomSpecCategory
        {
            get { return GetProperty(CustomSpecCategoryProperty); }
            set { SetProperty(CustomSpecCategoryProperty, value); }
        }

        public String CustomSpecType
        {
            get { return GetProperty(CustomSpecTypeProperty); }
            set { SetProperty(CustomSpecTypeProperty, value); }
        }


        /// <summary>
        /// Add Object-Level Business Rules.
        /// </summary>
        protected override void AddBusinessRules()
        {
            // Base rules are registered first so the rules below are added on top of them rather
            // than replacing them.
            base.AddBusinessRules();

            // A category ID of 0, the default for a fresh object, breaks this rule, so a new spec
            // is invalid until a real category is chosen.
            BusinessRules.AddRule(new MinValue<Int32>(CustomSpecCategoryIDProperty, 1));
            // Same as the category rule: the default of 0 fails until a type ID of 1 or more is
            // set.
            BusinessRules.AddRule(new MinValue<Int32>(CustomSpecTypeIDProperty, 1));
            // CustomSpecText is the only required text field; Number and Desc may be null or empty
            // and are limited in length only.
            BusinessRules.AddRule(new Required(CustomSpecTextProperty));
            BusinessRules.AddRule(new MaxLength(CustomSpecTextProperty, 120));
            BusinessRules.AddRule(new MaxLength(CustomSpecNumberProperty, 120));
            BusinessRules.AddRule(new MaxLength(CustomSpecDescProperty, 500));
            // Upper bound of 9999.99; a null quantity is not range-checked, and the rule sets no
            // lower bound, so negative quantities pass.
            BusinessRules.AddRule(new MaxValue<Decimal>(CustomSpecQtyProperty, 9999.99M));
        }
        #endregion


        #region Factory Methods

        private IncomingAssetCustomSpec() { }

        /// <summary>
        /// The reader argument is not read, so every property keeps its default. MarkOld sets IsNew
        /// to false, so the list's Insert skips an object built this way.
        /// </summary>
        internal IncomingAssetCustomSpec(NullableDataReader rdr)
        {
            MarkAsChild();
            MarkOld();
        }

        #endregion


        #region Framework Methods

        /// <summary>
        /// Gets the unique ID value of this object.
        /// </summary>
        /// <returns>The unique ID value.</returns>
        protected override Object GetIdValue()
        {
            // The database-assigned CustomSpecID serves as identity, so every unsaved spec reports
            // the same value of 0.
            return base.ReadProperty(CustomSpecIDProperty);
        }

        #endregion

        #region Authorization Rules

        /// <summary>
        /// Determines whether the current principal is allowed to add objects of this type.
        /// </summary>
        /// <returns><see langword="true"/>, if the object can be added;
        /// otherwise <see langword="false"/>.</returns>
        public static bool CanAddObject()
        {
            // Every permission check in this region returns true, so the SecurityException paths
            // in the factory methods never fire as written.
            return true;
        }

        /// <summary>
        /// Determines whether the current principal is allowed to retrieve objects of this type.
        /// </summary>
        /// <returns><see langword="true"/>, if the object can be retrieved;
        /// otherwise <see langword="false"/>.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current principal is allowed to delete objects of this type.
        /// </summary>
        /// <returns><see langword="true"/>, if the object can be deleted;
        /// otherwise <see langword="false"/>.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current principal is allowed to change objects of this type.
        /// </summary>
        /// <returns><see langword="true"/>,  if the object can be changed;
        /// otherwise <see langword="false"/>.</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion


        #region Object Initialization

        /// <summary>
        /// Creates a new object by invoking the server-side DataPortal.
        /// </summary>
        /// <returns>The new object.</returns>
        public static IncomingAssetCustomSpec NewAssetCustomSpec()
        {
            // The exception message is built from a resource format string with the type name
            // filled in.
            if (!CanAddObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAssetCustomSpec"));

            // Goes through the data portal, which ends in DataPortal_Create because of RunLocal,
            // so the object is built on the client and its rules run at once.
            return DataPortal.Create<IncomingAssetCustomSpec>();
        }

        /// <summary>
        /// Creates a new child object by invoking the server-side DataPortal.
        /// </summary>
        /// <returns>The new object.</returns>
        public static IncomingAssetCustomSpec NewChildAssetCustomSpec()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAssetCustomSpec"));

            return DataPortal.CreateChild<IncomingAssetCustomSpec>();
        }

        /// <summary>
        /// Called when a new object is created.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Rules are run at creation so that broken rules, such as the zero category and type
            // IDs, show up before any user edit.
            CheckObjectRules();
        }

        /// <summary>
        /// Called when a new child object is created.
        /// </summary>
        [RunLocal]
        protected override void Child_Create()
        {
            // Child creation runs the same rule check so that root and child instances start in
            // the same validation state.
            CheckObjectRules();
        }

        #endregion

        #region Factory Methods
        /// <summary>
        /// Writes one row through faster.AssetCustomSpecInsert, inside its own connection from the
        /// multi-tenant manager. The caller must supply the parent asset's ID, which is sent in
        /// place of the AssetID property.
        /// </summary>
        internal void Insert(int incomingAssetID)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetCustomSpecInsert"))
                {
                    // Output parameter that receives the new key; it is read back after the
                    // command runs.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CustomSpecID", System.Data.DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", incomingAssetID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecCategoryID", ReadProperty(CustomSpecCategoryIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecTypeID", ReadProperty(CustomSpecTypeIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecText", ReadProperty(CustomSpecTextProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecNumber", ReadProperty(CustomSpecNumberProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecDesc", ReadProperty(CustomSpecDescProperty)));
                    // A null quantity is passed as it is, so how the empty value maps to the
                    // database depends on the connection manager.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecQty", ReadProperty(CustomSpecQtyProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CustomSpecType", ReadProperty(CustomSpecTypeProperty)));

                    // Row-count check before the ID read: if the insert affected no rows,
                    // CheckRowsAffected handles it with the AssetCustomSpecNew message before the
                    // output parameter is touched.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetCustomSpecNew, this);
                    // LoadProperty stores the new key without running rules or marking the object
                    // dirty. The cast throws if the procedure returns a null ID.
                    LoadProperty(CustomSpecIDProperty, (int)cmd.Parameters["@p_CustomSpecID"].Value);
                    MarkOld();
                }
            }
        }
        #endregion
    }
}
