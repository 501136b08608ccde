/*
 * Records a change of a part's costing method from an old code to a new one, each a single
 * character, along with the creating user and creation date. Factories check part permissions
 * before creating or fetching. DataPortal_Create stamps the current user, Fetch loads a stored
 * record, and DataPortal_Insert writes a new one and reads back its key and date. After each load
 * or insert, Function.GetChecksum is run over the field manager and stored in Crc32, so the value
 * reflects what the object last had from the database.
 */
using System;
using System.Linq;
using System.Text;
using System.Security;
using Csla;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Inventory
{
    [Serializable()]
    public class PartCostingMethod : BusinessBase<PartCostingMethod>
    {
        #region -- Field Definitions --

        /// <summary>
        /// Database key, read-only; 0 until a fetch or insert loads it.
        /// </summary>
        private static PropertyInfo<int> CostingMethodIDProperty = RegisterProperty<int>(c => c.CostingMethodID);
        public int CostingMethodID
        {
            get { return GetProperty(CostingMethodIDProperty); }
        }

        private static PropertyInfo<string> OldCostingMethodProperty = RegisterProperty<string>(c => c.OldCostingMethod);
        public string OldCostingMethod
        {
            get { return GetProperty(OldCostingMethodProperty); }
            set
            {
                SetProperty(OldCostingMethodProperty, value);
            }
        }

        private static PropertyInfo<string> NewCostingMethodProperty = RegisterProperty<string>(c => c.NewCostingMethod);
        public string NewCostingMethod
        {
            get { return GetProperty(NewCostingMethodProperty); }
            set
            {
                SetProperty(NewCostingMethodProperty, value);
            }
        }

        /// <summary>
        /// Set at creation from the current identity or loaded from the stored row.
        /// </summary>
        private static PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID);
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            // The stored value is returned through Function.ToLocalTime; Fetch and Insert load the
            // raw database value.
            get { return Function.ToLocalTime(this.GetProperty(CreatedDateProperty)); }
        }

        /// <summary>
        /// The checksum is read-only and set only by Fetch and DataPortal_Insert, after all other
        /// fields are loaded.
        /// </summary>
        [NotUndoable]
        private static PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32);
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        #endregion

        #region Business Rules

        /// <summary>
        /// Both method codes are required and limited to one character, so together only exactly
        /// one character is valid: "A" passes, an empty string fails Required and "AB" fails
        /// MaxLength.
        /// </summary>
        protected override void AddBusinessRules()
        {
            // Add base class business rules
            base.AddBusinessRules();

            // Add validation rules for properties
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(OldCostingMethodProperty));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.Required(NewCostingMethodProperty));

            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(OldCostingMethodProperty, 1));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxLength(NewCostingMethodProperty, 1));
        }
        #endregion

        #region Constructor
        private PartCostingMethod()
        {
            // Prevent direct creation
        }

        internal PartCostingMethod(NullableDataReader dr)
        {
            MarkOld();
            Fetch(dr);
        }
        #endregion

        #region IEquatable<BusinessBase<T>> Members

        /// <summary>
        /// Equality uses CostingMethodID, so every unsaved object shares the key 0 until its insert
        /// assigns one.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty<int>(CostingMethodIDProperty);
        }

        #endregion

        #region Factory Methods
        /// <summary>
        /// Adding and viewing are gated by separate part permissions; Save repeats the add check
        /// only for new objects.
        /// </summary>
        public static bool CanAddObject()
        {
            return PartPermission.Check(PartPerm.AddCostingMethod);
        }
        
        public static bool CanGetObject()
        {
            return PartPermission.Check(PartPerm.ViewCostingMethod);
        }

        public static PartCostingMethod AddCostingMethod()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartCostingMethod"));
            // Runs DataPortal_Create, which records the current user and checks the rules.
            return DataPortal.Create<PartCostingMethod>();
        }

        public static PartCostingMethod Get(int costingMethodID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartCostingMethod"));
            // A missing record ends in a DataPortalException from DataPortal_Fetch.
            return DataPortal.Fetch<PartCostingMethod>(new object[] { costingMethodID });
        }

        public PartCostingMethod Save()
        {
            if (this.IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartCostingMethod"));
            return base.Save();
        }
        #endregion

        #region Data Access
        [RunLocal()]
        protected override void DataPortal_Create()
        {
            // Runs locally; the current identity must be a ZENNOTIAIdentity or the cast throws.
            // Checking the rules right away marks the empty method codes as broken until they are
            // set.
            LoadProperty<int>(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            CheckObjectRules();
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartCostingMethodGet"))
                {
                    #region -- Add Parameters - -
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CostingMethodID", criteria));
                    #endregion

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.CostingMethodGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Populate a new object with existing data from DB
        /// </summary>
        /// <param name="dr"></param>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty<int>(CostingMethodIDProperty, dr.GetInt32("CostingMethodID"));
            LoadProperty<string>(OldCostingMethodProperty, dr.GetString("OldCostingMethod"));
            LoadProperty<string>(NewCostingMethodProperty, dr.GetString("NewCostingMethod"));
            LoadProperty<int>(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty<DateTime>(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            // The checksum is taken last so it covers all the values just loaded.
            LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartCostingMethodInsert"))
                {
                    #region -- Add Parameters --
                    SetParameters(ctx, cmd);
                    // The key and creation date are output parameters filled by the procedure; the
                    // user ID is sent in as captured at creation.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CostingMethodID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    #endregion

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.CostingMethodNew, this);
                    
                    // Output values are read only after ExecuteNonQuery; the checksum is
                    // recomputed after the key and date are loaded so it matches the saved state.
                    LoadProperty<int>(CostingMethodIDProperty, (int)cmd.Parameters["@p_CostingMethodID"].Value);
                    LoadProperty<DateTime>(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty<uint>(Crc32Property, Function.GetChecksum(FieldManager));

                }
            }
        }

        /// <summary>
        /// Sends the two one-character method codes; used by DataPortal_Insert, the only write in
        /// this class.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
             cmd.Parameters.Add(ctx.CreateParameter("@p_OldCostingMethod", ReadProperty(OldCostingMethodProperty)));
             cmd.Parameters.Add(ctx.CreateParameter("@p_NewCostingMethod", ReadProperty(NewCostingMethodProperty)));
        }

        #endregion
    }
}
