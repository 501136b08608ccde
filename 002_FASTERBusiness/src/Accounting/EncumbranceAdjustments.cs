/*
 * Represents one encumbrance adjustment against a budget as a CSLA business object. It can be
 * created empty, fetched by ID through a stored procedure, and inserted through another. The
 * factory methods check static permission methods, then hand off to the CSLA data portal, which
 * calls the matching DataPortal_ method. The ID and the posting and audit dates have no setters.
 * They are filled only from database results: either the fetched row, or the insert's output
 * parameters. Callers set only the budget, amount and comment before saving.
 */
using System;
using System.Security;
using System.Text;
using Csla;
using Csla.Serialization;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Accounting
{
    [Serializable]
    public class EncumbranceAdjustments : BusinessBase<EncumbranceAdjustments>
    {
        #region Business Methods

        /// <summary>
        /// Read-only to callers. The value comes from the fetched row or from the insert's output
        /// parameter, so a new, unsaved object reports 0.
        /// </summary>
        private static readonly PropertyInfo<int>
                EncumbranceIDProperty
                = RegisterProperty<int>(typeof(EncumbranceAdjustments),
                                        new PropertyInfo<int>("EncumbranceID",
                                                              "Encumbrance ID"));
        public int EncumbranceID
        {
            get { return GetProperty<int>(EncumbranceIDProperty); }
        }

        private static readonly PropertyInfo<int>
                BudgetIDProperty
                = RegisterProperty<int>(typeof(EncumbranceAdjustments),
                                        new PropertyInfo<int>("BudgetID",
                                                              "Budget ID"));
        public int BudgetID
        {
            get { return GetProperty<int>(BudgetIDProperty); }
            set { SetProperty<int>(BudgetIDProperty, value); }
        }

        private static readonly PropertyInfo<decimal>
                BudgetEncumbranceAmountProperty
                = RegisterProperty<decimal>(typeof(EncumbranceAdjustments),
                                        new PropertyInfo<decimal>("EncumbranceAmount ",
                                                              "Encumbrance Amount"));
        public decimal BudgetEncumbranceAmount
        {
            get { return GetProperty<decimal>(BudgetEncumbranceAmountProperty); }
            set { SetProperty<decimal>(BudgetEncumbranceAmountProperty, value); }
        }


        private static readonly PropertyInfo<string>
               CommentProperty
               = RegisterProperty<string>(typeof(EncumbranceAdjustments),
                                       new PropertyInfo<string>("Comment",
                                                             "Comment"));
        public string Comment
        {
            get { return GetProperty<string>(CommentProperty); }
            set { SetProperty<string>(CommentProperty, value); }
        }

        private static readonly PropertyInfo<DateTime>
              DatePostedProperty
              = RegisterProperty<DateTime>(typeof(EncumbranceAdjustments),
                                      new PropertyInfo<DateTime>("DatePosted",
                                                            "Date Posted"));
        public DateTime DatePosted
        {
            // The conversion happens on every read and leaves the stored value untouched. Fetch
            // and Insert therefore store the database value as returned, and each read converts it
            // afresh.
            get { return Function.ToLocalTime(GetProperty<DateTime>(DatePostedProperty)); }
        }

        private static readonly PropertyInfo<DateTime>
            CreatedDateProperty
            = RegisterProperty<DateTime>(typeof(EncumbranceAdjustments),
                                    new PropertyInfo<DateTime>("CreatedDate",
                                                          "Created Date"));
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty)); }
        }


        /// <summary>
        /// On a new object this holds the identity's user ID, loaded in DataPortal_Create. Insert
        /// then sends it as both the created and the modified user.
        /// </summary>
        private static readonly PropertyInfo<int>
                CreatedUserIDProperty
                = RegisterProperty<int>(typeof(EncumbranceAdjustments),
                                        new PropertyInfo<int>("CreatedUserID",
                                                              "Created User ID"));
        public int CreatedUserID
        {
            get { return GetProperty<int>(CreatedUserIDProperty); }
        }



        private static readonly PropertyInfo<DateTime>
            ModifiedDateProperty
            = RegisterProperty<DateTime>(typeof(EncumbranceAdjustments),
                                    new PropertyInfo<DateTime>("ModifiedDate",
                                                          "Modified Date"));
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime>(ModifiedDateProperty)); }
        }

        private static readonly PropertyInfo<int>
                ModifiedUserIDProperty
                = RegisterProperty<int>(typeof(EncumbranceAdjustments),
                                        new PropertyInfo<int>("ModifiedUserID",
                                                              "Modified User ID"));
        public int ModifiedUserID
        {
            get { return GetProperty<int>(ModifiedUserIDProperty); }
        }


        #endregion


        #region Factory Methods

        /// <summary>
        /// These four checks return true unconditionally, so the SecurityException guards in the
        /// factory methods cannot throw as written. Any permission rule would have to go inside
        /// these methods.
        /// </summary>
        public static bool CanAddObject()
        {
            bool result = true;
            return result;
        }

        public static bool CanGetObject()
        {
            bool result = true;
            return result;
        }

        public static bool CanDeleteObject()
        {
            bool result = true;
            return result;
        }

        public static bool CanEditObject()
        {
            bool result = true;
            return result;
        }

        /// <summary>
        /// DataPortal.Create calls DataPortal_Create, which runs on the client because of RunLocal.
        /// The returned object is new and has its creating user set.
        /// </summary>
        public static EncumbranceAdjustments NewBudgetEncumbrance()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "EncumbranceAdjustments"));
            return DataPortal.Create<EncumbranceAdjustments>();
        }

        /// <summary>
        /// Only new objects are checked against the add permission. base.Save sends a new object to
        /// DataPortal_Insert through the data portal and returns the resulting object. Callers must
        /// use the returned instance, because it holds the generated ID and dates.
        /// </summary>
        public EncumbranceAdjustments Save()
        {
            if (IsNew && !CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "EncumbranceAdjustments"));
            return base.Save();
        } 

        #region Data Access

        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Validation rules run first, before the creating user is loaded, so the object's
            // validity is known right after creation.
            CheckObjectRules();
            // The creating user comes from the current identity, which must be a ZENNOTIAIdentity
            // or the cast throws; this is why only the create step runs locally.
            LoadProperty<int>(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
        }

        public static EncumbranceAdjustments Get(int encumbranceID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "EncumbranceAdjustments"));

            // The int ID travels to the data portal as criteria and reaches the private
            // DataPortal_Fetch(int) overload by matching parameter type.
            return DataPortal.Fetch<EncumbranceAdjustments>(encumbranceID);
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.EncumbranceAdjustmentsGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_EncumbranceID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read. An empty result raises DataPortalException,
                        // so Get never returns an unpopulated object.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.EncumbranceAdjustmentsGet,
                                                          this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every column listed must be present in the procedure's result. LoadProperty fills the
        /// fields without running rules or marking the object dirty, so a fetched object starts
        /// clean.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty<int>(EncumbranceIDProperty, dr.GetInt32("EncumbranceID"));
            LoadProperty<int>(BudgetIDProperty, dr.GetInt32("BudgetID"));
            LoadProperty<decimal>(BudgetEncumbranceAmountProperty, dr.GetDecimal("BudgetEncumbranceAmount"));
            LoadProperty<string>(CommentProperty, dr.GetString("Comment"));
            LoadProperty<DateTime>(DatePostedProperty, dr.GetDateTime("DatePosted"));
            LoadProperty<DateTime>(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty<int>(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty<DateTime>(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
            LoadProperty<int>(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
        }

        /// <summary>
        /// The TransactionScope wraps the whole insert. If any step below throws, the scope is not
        /// completed and the database work is rolled back.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "Accounting.BudgetEncumranceInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_EncumbranceAmount", ReadProperty<decimal>(BudgetEncumbranceAmountProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Comment", ReadProperty<string>(CommentProperty)));
                    // Output parameters are mixed in with the inputs. Each must be declared before
                    // execution so the procedure can return the ID and the dates.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_DatePosted", System.Data.DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_BudgetID", ReadProperty<int>(BudgetIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_EncumbranceID", System.Data.DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty<int>(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreateDate", System.Data.DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty<int>(CreatedUserIDProperty)));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", System.Data.DbType.DateTime));
                    // The affected-row count goes to Function.CheckRowsAffected with 2 and the
                    // error resource before any output is read. If that call throws, the object
                    // keeps no ID.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), 2, ExceptionResources.EncumbranceAdjustmentsNew, this);
                    // The ID, posting date and audit dates are read back from the output parameters.
                    LoadProperty<int>(EncumbranceIDProperty, (int)cmd.Parameters["@p_EncumbranceID"].Value);
                    // The direct casts require the procedure to set every output. A DBNull value
                    // would fail the cast and abort the insert.
                    LoadProperty<DateTime>(DatePostedProperty, (DateTime)cmd.Parameters["@p_DatePosted"].Value);
                    LoadProperty<DateTime>(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreateDate"].Value);
                    LoadProperty<DateTime>(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                }
            }
        }

        #endregion

        #endregion
        #region Constructors
        /// <summary>
        /// The data portal needs a parameterless constructor to build instances for Create and
        /// Fetch.
        /// </summary>
        public EncumbranceAdjustments()
        { }

        #endregion
    }
}
