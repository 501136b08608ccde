using System;
using System.Data;
using System.Security;
using Csla;
using Csla.Data;
using Csla.Rules;
using FASTER.Application.Common;

using CommonRules = Csla.Rules.CommonRules;
namespace FASTER.Business.Part
{
    /// <summary>
    /// Child object linking one part class to one part list; the (list, class) pair is sent to
    /// every stored procedure.
    /// </summary>
    [Serializable()]
    public class PartListPartClass : BusinessBase<PartListPartClass>
    {
        #region Business Properties and Methods

        //declare members
        private static readonly PropertyInfo<Int32> PartListIDProperty = RegisterProperty<Int32>(c => c.PartListID);
        public Int32 PartListID
        {
            get { return GetProperty(PartListIDProperty); }
            set { SetProperty(PartListIDProperty, value); }
        }


        private static readonly PropertyInfo<Int32> ClassIDProperty = RegisterProperty<Int32>(c => c.ClassID);
        public Int32 ClassID
        {
            get { return GetProperty(ClassIDProperty); }
            set { SetProperty(ClassIDProperty, value); }
        }

        #endregion //Business Properties and Methods


        #region Factory Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="PartListPartClass"/> class.
        /// </summary>
        private PartListPartClass() { }

        #endregion  //Factory Methods

        #region Object Authorization

        /// <summary>
        /// Adds the object authorization rules.
        /// </summary>
        private static void AddObjectAuthorizationRules()
        {
        }

        /// <summary>
        /// Determines whether this instance [can add object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can add object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can delete object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can delete object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether this instance [can edit object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can edit object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// News the part list part class.
        /// </summary>
        /// <param name="rdr">The RDR.</param>
        /// <returns></returns>
        public static PartListPartClass NewPartListPartClass(NullableDataReader rdr)
        {
            return DataPortal.CreateChild<PartListPartClass>(rdr);
        }

        #endregion //Factory Methods

        #region Data Access

        /// <summary>
        /// Helper to initialize a new object in midtier.
        /// </summary>
        protected override void Child_Create()
        {
            // New objects start with PartListID 0; this class adds no rules, so nothing here stops
            // a zero ID reaching the insert.
            LoadProperty(PartListIDProperty, 0);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PartListPartClass"/> class.
        /// </summary>
        /// <param name="rdr">The RDR.</param>
        private void Child_Create(NullableDataReader rdr)
        {
           Child_Create();
           Fetch(rdr);
        }

        /// <summary>
        /// Gets the Reader Data for the Object.
        /// </summary>
        /// <param name="rdr">The RDR.</param>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(PartListIDProperty, rdr.GetInt32("PartListID"));
            LoadProperty(ClassIDProperty, rdr.GetInt32("ClassID"));
            // Loaded rows match the database, so they are marked old; otherwise a parent save
            // would insert them again.
            MarkOld();
        }
        /// <summary>
        /// News the part list part class.
        /// </summary>
        /// <returns></returns>
        public static PartListPartClass NewPartListPartClass()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartListPartClass"));
            // Creates a root object, unlike NewChildPartListPartClass, so it can be saved alone
            // with Save.
            return DataPortal.Create<PartListPartClass>();
        }

        /// <summary>
        /// News the child part list part class.
        /// </summary>
        /// <returns></returns>
        public static PartListPartClass NewChildPartListPartClass()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartListPartClass"));
            // Child version used when adding to PartListPartClassList, so the list saves it.
            return DataPortal.CreateChild<PartListPartClass>();
        }
        #endregion

        #region Business Methods
        /// <summary>
        /// Saves this instance.
        /// </summary>
        /// <returns></returns>
        public new PartListPartClass Save()
        {
            if (this.IsNew && !PartListPartClass.CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "PartListPartClass"));
            return base.Save();
        }

      
        #endregion

        #region Data Access

        /// <summary>
        /// Insert the data for the Object.
        /// </summary>
        protected override void DataPortal_Insert()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
              
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListPartClassInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartListID", ReadProperty(PartListIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ClassID", ReadProperty(ClassIDProperty)));
                    // No duplicate check here; duplicates are refused earlier by
                    // PartListPartClassList.Add.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartListPartClassNew, this);
                }
            }
        }
      
        /// <summary>
        /// Updates this instance.
        /// </summary>
        protected override void DataPortal_Update()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListPartClassUpdate"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartListID", ReadProperty(PartListIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ClassID", ReadProperty(ClassIDProperty)));
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.PartListPartClassUpdate, this);
                }
            }
        }

        private void Child_Insert(PartListPartClass partListPartClass)
        {
            // The parent's ID replaces any earlier value, so the row is stored under the parent's
            // list.
            this.LoadProperty(PartListIDProperty, partListPartClass.PartListID);
            this.DataPortal_Insert();
        }

        private void Child_Insert()
        {
            this.DataPortal_Insert();
        }

        /// <summary>
        /// Does nothing; inserts and updates go through Child_Insert and Child_Update.
        /// </summary>
        private void Child_Save() { }

        private void Child_DeleteSelf()
        {
            this.DataPortal_Delete();
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Delete()
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.PartListPartClassDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PartListID", ReadProperty(PartListIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ClassID", ReadProperty(ClassIDProperty)));
                    // Delete must affect exactly one row; zero rows fail the check.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), 1, ExceptionResources.PartListPartClassDelete, this);
                }
            }
        }

        private void Child_Update()
        {
            this.DataPortal_Update();
        }
       

        #endregion
    }
}
