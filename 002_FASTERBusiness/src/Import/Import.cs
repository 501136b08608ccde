/*
 * Persists one import record, holding its ID and a string of import files, through three stored
 * procedures: integration.ImportGet to read, integration.ImportInsert to add and
 * integration.ImportUpdate to change. The static factories and the instance Save first run the
 * Can* permission checks, each of which returns true, and then hand the work to the CSLA data
 * portal. The portal then calls the matching DataPortal_* method. Insert and update both send the
 * file string through SetValues, so any new stored column needs a parameter added there only once.
 */
using System;



using System.Text;

using Csla;

using Csla.Data;

using System.Data;

using FASTER.Application.Common;

using System.Security;




namespace FASTER.Business.Import

{
    [Serializable]

    public class Import : BusinessBase<Import>

    {

        #region Business Properties

        public static readonly PropertyInfo<int> ImportIDProperty = RegisterProperty<int>(c => c.ImportID);

        public int ImportID

        {

            get { return GetProperty(ImportIDProperty); }

            private set { LoadProperty(ImportIDProperty, value); }

        }



        public static readonly PropertyInfo<string> ImportFilesProperty = RegisterProperty<string>(c => c.ImportFiles);

        public string ImportFiles

        {

            get { return GetProperty(ImportFilesProperty); }

            set { SetProperty(ImportFilesProperty, value); }

        }

        #endregion



        #region Initialize

        private Import()

        {

        }

        
        /// <summary>
        /// Builds an object from a row of an already-open reader. MarkOld comes first so the object
        /// counts as existing, not new, and a later Save updates rather than inserts.
        /// </summary>
        internal Import(SafeDataReader rdr)
        {
            MarkOld();

            Fetch(rdr);
        }

        #endregion



        #region Overrides

        /// <summary>
        /// Reads the ID with ReadProperty, which skips authorization, so the identity can be taken
        /// even where GetProperty would be denied.
        /// </summary>
        protected override object GetIdValue()

        {

            return ReadProperty(ImportIDProperty);

        }

        #endregion



        #region Access Methods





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



        public static Import NewImport()

        {

            // The Can* methods all return true, so this throw cannot happen while they stay as
            // they are.
            if (!CanAddObject())

                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "Import"));

            return DataPortal.Create<Import>();

        }



        public static Import Get(int ImportID)

        {

            if (!CanGetObject())

                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "Import"));

            return DataPortal.Fetch<Import>(new object[] { ImportID });

        }





        /// <summary>
        /// A new object must pass both the add check and the edit check; an existing object only
        /// needs the edit check.
        /// </summary>
        public Import Save()

        {

            if (IsNew && !CanAddObject())

                throw new System.Security.SecurityException("User not authorized to add a Import");

            if (!CanEditObject())

                throw new System.Security.SecurityException("User not authorized to edit a Import");

            return base.Save();

        }



        #endregion



        #region Data Access



        #region Create



        /// <summary>
        /// RunLocal keeps creation on the calling side with no database call, and CheckRules
        /// records the initial broken rules for the empty object.
        /// </summary>
        [RunLocal]

        private void DataPortal_Create()

        {

            BusinessRules.CheckRules();

        }

        #endregion



        #region Fetch



        private void DataPortal_Fetch(int ImportID)

        {

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))

            {

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "integration.ImportGet"))

                {

                    cmd.Parameters.Add(ctx.CreateParameter("@p_ImportID", ImportID));

                    using (SafeDataReader reader = new SafeDataReader(cmd.ExecuteReader(enableDeadlockRetry: true)))

                    {

                        // If the procedure returns no row, Fetch is skipped and the object keeps
                        // its defaults: ImportID 0 and ImportFiles null.
                        if (reader.Read())

                            Fetch(reader);

                    }

                }

            }

        }



        private void Fetch(SafeDataReader reader)

        {

            // BypassPropertyChecks lets the values load without authorization and rule checks
            // while the row is read.
            using (var dummy = BypassPropertyChecks)

            {

                ImportID = reader.GetInt32("ImportID");

                ImportFiles = reader.GetString("ImportFiles");



            }

        }

        #endregion



        #region Insert



        /// <summary>
        /// The TransactionScope attribute means the insert commits only if the method ends without
        /// an exception.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]

        protected override void DataPortal_Insert()

        {



            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))

            {

                using (BypassPropertyChecks)

                {



                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "integration.ImportInsert"))

                    {

                        SetValues(ctx, cmd);

                        // The database produces the new ID, which comes back through this output
                        // parameter once the command has run.
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_ImportID", DbType.Int32));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, "Import could not be created.", this);

                        // The ID has a private setter, so LoadProperty stores it directly; after
                        // this the object holds its database key.
                        LoadProperty(ImportIDProperty, (int)cmd.Parameters["@p_ImportID"].Value);

                    }

                }

            }



        }

        #endregion



        #region Update



        [Transactional(TransactionalTypes.TransactionScope)]

        protected override void DataPortal_Update()

        {



            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))

            {

                using (BypassPropertyChecks)

                {

                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "integration.ImportUpdate"))

                    {

                        SetValues(ctx, cmd);

                        // Unlike insert, update passes the existing ImportID as an input parameter
                        // to identify the row.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ImportID", ImportID));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, "Import could not be updated.", this);

                    }

                }

            }

        }

        #endregion



        /// <summary>
        /// Adds the parameters that insert and update share. Each caller adds the ID parameter in
        /// its own direction after this.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {

            using (var dummy = BypassPropertyChecks)
            {

                cmd.Parameters.Add(ctx.CreateParameter("@p_ImportFiles", ImportFiles));

            }

        }







        #endregion

    }

}
