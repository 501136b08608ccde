/*
 * Records one amendment against a budget: the budget id, an amount, a comment, and the dates and
 * users the database assigns. New amendments come from NewBudgetAmendMent, which runs
 * DataPortal_Create locally to stamp the creating user. Existing ones come from Get, which reads
 * Accounting.BudgetAmendmentGet by id. Save checks the static permission methods and lets CSLA
 * dispatch. For a new object that is DataPortal_Insert, which sends the editable fields and reads
 * the key and every date back from output parameters.
 */
using System;
using FASTER.Application.Common;
using System.Security;
using System.Data;
using Csla;
using FASTER.Application.Security;

namespace FASTER.Business.Accounting
{
    /// <summary>
    ///  This class is used for Budget Amendment
    /// </summary>
    [Serializable()]
    public class BudgetAmendment : BusinessBase<BudgetAmendment>
    {
        #region property declarations
        /// <summary>
        /// Registered backing fields. AmendmentID, DatePosted and the audit fields have no public
        /// setters and are filled only through LoadProperty from database results or the current
        /// identity.
        /// </summary>
        private  static readonly PropertyInfo<int> AmendmentIDProperty  = RegisterProperty<int>(typeof(BudgetAmendment), new PropertyInfo<int>("AmendmentID", "Budget Amendment ID"));
        private static readonly PropertyInfo<int> BudgetIDProperty = RegisterProperty<int>(typeof(BudgetAmendment), new PropertyInfo<int>("BudgetID", "Budget ID"));
        private static readonly PropertyInfo<decimal> BudgetAmendmentAmountProperty = RegisterProperty<decimal>(typeof(BudgetAmendment), new PropertyInfo<decimal>("AmendmentAmount ", "Budget Amendment Amount"));
        private static readonly PropertyInfo<string> CommentProperty  = RegisterProperty<string>(typeof(BudgetAmendment), new PropertyInfo<string>("Comment", "Comment"));
        private static readonly PropertyInfo<DateTime> DatePostedProperty = RegisterProperty<DateTime>(typeof(BudgetAmendment), new PropertyInfo<DateTime>("DatePosted", "Date Posted"));
        private static readonly PropertyInfo<DateTime> CreatedDateProperty  = RegisterProperty<DateTime>(typeof(BudgetAmendment), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        private static readonly PropertyInfo<int> CreatedUserIDProperty   = RegisterProperty<int>(typeof(BudgetAmendment), new PropertyInfo<int>("CreatedUserID", "Created User ID"));
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty  = RegisterProperty<DateTime>(typeof(BudgetAmendment), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
        private static readonly PropertyInfo<int> ModifiedUserIDProperty   = RegisterProperty<int>(typeof(BudgetAmendment), new PropertyInfo<int>("ModifiedUserID", "Modified User ID"));
        #endregion

        #region Property

        public int AmendmentID
        {
            get
            {
                return GetProperty(AmendmentIDProperty);
            }
        }
        public int BudgetID
        {
            get
            {
                return GetProperty(BudgetIDProperty);
            }
            set
            {
                SetProperty(BudgetIDProperty, value);
            }
        }
        public decimal BudgetAmendmentAmount
        {
            get
            {
                return GetProperty(BudgetAmendmentAmountProperty);
            }
            set
            {
                SetProperty(BudgetAmendmentAmountProperty, value);
            }
        }

        public string Comment
        {
            get
            {
                return GetProperty(CommentProperty);
            }
            set
            {
                SetProperty(CommentProperty, value);
            }
        }
        /// <summary>
        /// Assigned by the database, either as an insert output or from the fetched row; each read
        /// converts it through Function.ToLocalTime.
        /// </summary>
        public DateTime DatePosted
        {
            get
            {
                return Function.ToLocalTime(GetProperty(DatePostedProperty));
            }
        }
        public DateTime CreatedDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(CreatedDateProperty));
            }
        }
        public int CreatedUserID
        {
            get
            {
                return GetProperty(CreatedUserIDProperty);
            }
        }
        public DateTime ModifiedDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(ModifiedDateProperty));
            }
        }
        public int ModifiedUserID
        {
            get
            {
                return GetProperty(ModifiedUserIDProperty);
            }
        }

        #endregion
        #region factory methods

        #region CanObject

        /// <summary>
        /// All return constants, and CanDeleteObject returns false, so saving an amendment marked
        /// for deletion always throws.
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
            return false;
        }

        public static bool CanEditObject()
        {
            return true;
        }
        #endregion

        #region New BudgetAmendMent

        /// <summary>
        /// After the add check, the data portal calls DataPortal_Create below, which records the
        /// creating user.
        /// </summary>
        public static BudgetAmendment NewBudgetAmendMent( )
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "BudgetAmendment"));
            return DataPortal.Create<BudgetAmendment>();
        }
       
        #endregion
        #region Get
        /// <summary>
        /// Get Budget Amendment By Amendment id
        /// </summary>
        /// <param name="amendmentID">Budget amendment ID</param>
        /// <returns>Budget amendment object</returns>
        public static BudgetAmendment Get(int amendmentID)
        {
            // The plain int selects DataPortal_Fetch(int), so a missing id surfaces as the
            // DataPortalException thrown there.
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "BudgetAmendment"));
            return DataPortal.Fetch<BudgetAmendment>(amendmentID);
        }
        #endregion

        #region Save
        /// <summary>
        /// An else-if permission chain. A deleted object fails on the delete check; otherwise a new
        /// object needs add permission, and every non-deleted object then needs edit permission
        /// before base.Save runs.
        /// </summary>
        public new BudgetAmendment Save()
        {
            if (IsDeleted && !CanDeleteObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "BudgetAmendment"));
            else if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "BudgetAmendment"));
            else if (!CanEditObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "BudgetAmendment"));
            return base.Save();
        }
        #endregion
        #endregion
        #region Data Access

        /// <summary>
        /// Runs on the client and records the creating user from the current identity, which must
        /// be a ZENNOTIAIdentity.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)(ApplicationContext.User.Identity)).UserId);
        }

        /// <summary>
        /// Reads by amendment id and throws BudgetAmendmentGet when the procedure returns no row,
        /// rather than returning an empty object.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.BudgetAmendmentGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetAmendmentID", criteria));
                    using (var rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.BudgetAmendmentGet, this);
                        }
                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(AmendmentIDProperty, dr.GetInt32("AmendmentID"));
            LoadProperty(BudgetIDProperty, dr.GetInt32("BudgetID"));
            LoadProperty(BudgetAmendmentAmountProperty, dr.GetDecimal("BudgetAmendmentAmount"));
            LoadProperty(CommentProperty, dr.GetString("Comment"));
            LoadProperty(DatePostedProperty, dr.GetDateTime("DatePosted"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Accounting.BudgetAmendmentInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetID", ReadProperty(BudgetIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AmendmentAmount", ReadProperty(BudgetAmendmentAmountProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Comment", ReadProperty(CommentProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_DatePosted", DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreateDate", DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_BudgetAmendmentID", DbType.Int32));
                    // The affected-row result goes to Function.CheckRowsAffected with the
                    // BudgetAmendmentNew message before any output is read.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), 2, ExceptionResources.BudgetAmendmentNew, this);
                    // The outputs are cast directly, so each must come back with a value for these
                    // casts to succeed.
                    LoadProperty(DatePostedProperty, (DateTime)cmd.Parameters["@p_DatePosted"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreateDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(AmendmentIDProperty, (int)cmd.Parameters["@p_BudgetAmendmentID"].Value);
                }
            }
        }
        #endregion
    }
}
