/*
 * Loads and saves one date cycle of an asset PM as a CSLA child object, keyed by AssetPmID and
 * DateCycleID. Fetch maps a reader row into the properties and marks the object old. When the
 * parent saves, the child data portal calls Child_Insert or Child_Update, which share
 * SetParameters and run a stored procedure under the parent's deadlock retry setting. The static
 * Can*Object methods report the asset permission needed for each action.
 */
using System;
using System.Linq;
using System.Transactions;
using System.Data;
using System.Web;
using Csla; 
using Csla.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Asset
{
    [Serializable()]
    public class PmDateCycle : DateCycle<PmDateCycle>
    {
        /// <summary>
        /// Assigned in the constructor and on deserialization so the static registrations of this
        /// type and its base run before use.
        /// </summary>
        private static int _forceInit;

        protected override void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            _forceInit = 0;
        }
         
        private PmDateCycle()
        {
            _forceInit = 0;
        }
         
        /// <summary>
        /// Builds an existing object straight from the current reader row; Fetch marks it old, so a
        /// later save goes to Child_Update rather than Child_Insert.
        /// </summary>
        internal PmDateCycle(NullableDataReader rdr)
        {
            Fetch(rdr);
        } 
          
        /// <summary>
        /// Composite identity text built from both keys, e.g. AssetPmID 12 and DateCycleID 3 give
        /// "12:3".
        /// </summary>
        protected override object GetIdValue() 
        {
            return string.Format("{0}:{1}",  AssetPmID,  DateCycleID);
        }

        /// <summary>
        /// Adding and editing both require AssetPmUpdate, while viewing and deleting each check
        /// their own permission.
        /// </summary>
        public static bool CanAddObject()
        {
            return AssetPermission.Check(AssetPerm.AssetPmUpdate);
        }
        public static bool CanGetObject()
        {
            return AssetPermission.Check(AssetPerm.AssetPMsView);
        }
        public static bool CanDeleteObject()
        {
            return AssetPermission.Check(AssetPerm.AssetPMsDelete);
        }
        public static bool CanEditObject()
        {
            return AssetPermission.Check(AssetPerm.AssetPmUpdate);
        }  

        #region Published Business Methods used to create or retrieve collection objects 
         
        /// <summary>
        /// Goes through the child data portal, which runs Child_Create(rdr) and returns an object
        /// already loaded from the row and marked old.
        /// </summary>
        public static PmDateCycle NewPmDateCycle(NullableDataReader rdr)
        {
            return Csla.DataPortal.CreateChild<PmDateCycle>(rdr);
        }

        /// <summary>
        /// Returns a new, unloaded child from the default Child_Create, with every property at its
        /// default until the caller sets it.
        /// </summary>
        public static PmDateCycle NewPmDateCycle()
        {
            return Csla.DataPortal.CreateChild<PmDateCycle>();
        } 

        #endregion 

        #region Data Access
         
        /// <summary>
        /// RunLocal keeps this on the calling side; the base Child_Create sets defaults first, then
        /// Fetch overwrites them from the row.
        /// </summary>
        [RunLocal]
        private void Child_Create(NullableDataReader rdr)
        {
            Child_Create();

            Fetch(rdr);
        }
        #endregion

        #region Data Access 

        /// <summary>
        /// Process the GetObject results and load the properties (excluding child objects)
        /// </summary>
        /// <param name="rdr">NullableDataReader from GetObject's Get statement</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Column names differ from property names: PmDateLength feeds CycleLength, and
            // PmDatePreviousDate and PmDateNextDate feed the due dates. LoadProperty stores the
            // raw values without rule checks and without marking the object dirty.
            LoadProperty(AssetPmIDProperty, rdr.GetInt32("AssetPmID"));
            LoadProperty(DateCycleIDProperty, rdr.GetInt32("DateCycleID"));
            LoadProperty(CycleLengthProperty, rdr.GetInt32("PmDateLength"));
            // PmDatePreviousDate may be null, while NextDue, CreatedDate and ModifiedDate are read
            // as non-null dates.
            LoadProperty(PreviousDueProperty, rdr.GetNullableDateTime("PmDatePreviousDate"));
            LoadProperty(NextDueProperty, rdr.GetDateTime("PmDateNextDate"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));

            // Call MarkOld() because we were created by the GetObject Get statement
            MarkOld();
        }
        #endregion

        #region Create 
        /// <summary>
        /// Insert a new child in the database (from a parent object)
        /// </summary>
        /// <param name="parent">the parent object which this child instance will be added to its child list</param>
        private void Child_Insert(Pm parent)
        {
            // Opens a tenant connection for each insert and adds the parameters before execution;
            // the parent's EnableDeadlockRetry is copied so this row follows the retry policy of
            // the whole save.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmDateCycleInsert"))
                {
                    // Call SetParameters
                    SetParameters(ctx, cmd);
                     
                    using (BypassPropertyChecks)
                    {
                        EnableDeadlockRetry = parent.EnableDeadlockRetry;
                        // The affected row count goes to Function.CheckRowsAffected together with
                        // the AssetPmDateCycleNew message and this object.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.AssetPmDateCycleNew, this);
                    }
                }
            }
        }
         
        #endregion

        #region Update 

        /// <summary>
        /// Update a child in the database (from a parent object)
        /// </summary>
        /// <param name="parent">the parent object which the data context will be used to update the child row</param>
        private void Child_Update(Pm parent) 
        {
            // Follows the same steps as Child_Insert but runs the update procedure and reports
            // with the AssetPmDateCycleUpdate message.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmDateCycleUpdate"))
                {
                    // Call SetParameters
                    SetParameters(ctx, cmd); 

                    using (BypassPropertyChecks)
                    {
                        EnableDeadlockRetry = parent.EnableDeadlockRetry;
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.AssetPmDateCycleUpdate, this);
                    }
                }
            }
        }

        #endregion

        #region Create and Update Parameters
        /// <summary>
        /// Populate the SqlCommand staement with parameters to be sent to the database
        /// </summary>
        /// <param name="cmd">SqlCommand statement</param>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // ReadProperty sends the stored values, so dates go out in the UTC form the setters
            // store, not the local form the getters return.
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", ReadProperty(AssetPmIDProperty))); 
            cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", ReadProperty(DateCycleIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmDatePreviousDate", ReadProperty(PreviousDueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmDateNextDate", ReadProperty(NextDueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmLength", ReadProperty(CycleLengthProperty)));
            // The current user's identity name is passed with every insert and update.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
        }
        #endregion

        #region Delete 
        /// <summary>
        /// Runs inside a TransactionScope and passes only the AssetPmID to the data portal as the
        /// delete criteria.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal.Delete<PmDateCycle>(GetProperty(AssetPmIDProperty));
        }
        #endregion

        #region Properties

        #region Column Definition

        /// <summary>
        /// Registered privately, so AssetPmID is reachable only through the public property below.
        /// </summary>
        private static readonly PropertyInfo<Int32> AssetPmIDProperty = RegisterProperty<Int32>(typeof(PmDateCycle), new PropertyInfo<Int32>("AssetPmID", "AssetPm ID")); 
        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(PmDateCycle), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
        public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(PmDateCycle), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date")); 
        #endregion

        #region Public Properties

        public Int32 AssetPmID
        {
            get { return GetProperty(AssetPmIDProperty); }
            set { SetProperty(AssetPmIDProperty, value); }
        }
          
        /// <summary>
        /// Read-only; both audit dates are loaded only by Fetch and are returned converted with
        /// ToLocalTime.
        /// </summary>
        public DateTime CreatedDate
        {
            get { return GetProperty(CreatedDateProperty).ToLocalTime(); }
        }
        public DateTime ModifiedDate
        {
            get { return GetProperty(ModifiedDateProperty).ToLocalTime(); }
        } 

        #endregion
        #endregion 

        /// <summary>
        /// Immutable pair of AssetPmID and DateCycleID, set once in the constructor and exposed
        /// read-only.
        /// </summary>
        [Serializable()]
        private class CriteriaDate
        {
            private readonly int _assetPmID;
            private readonly int _dateCycleID;

            public int AssetPmID
            {
                get { return _assetPmID; }
            }

            public int DateCycleID
            {
                get { return _dateCycleID; }
            }

            public CriteriaDate(int assetPmID, int dateCycleID)
            {
                _assetPmID = assetPmID;
                _dateCycleID = dateCycleID;
            }
        }
    }
}
