/*
 * Records one date cycle in the history of a PM as a CSLA child keyed by Pm_HistID and
 * DateCycleID, and adds a DoneAt date to the shared cycle properties. Fetch maps reader rows into
 * the properties and marks them old. New rows are written only by Child_Insert, which takes the
 * key from the parent Pm_Hist, runs the history insert procedure with SetParameters, then marks
 * the object old.
 */
using System;
using System.Data;
using System.Web;
using System.Transactions;
using System.Web.Caching;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.XPath;
using Csla;
using Csla.Core;
using Csla.Data;
using Csla.Equivalence;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Business.Asset
{
	[Serializable()]
	public class PmDateCycle_Hist : DateCycle<PmDateCycle_Hist>
	{
        /// <summary>
        /// Assigned in the constructor and on deserialization so the static registrations below run
        /// before any property is used.
        /// </summary>
        private static int _forceInit;

        protected override void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            _forceInit = 0;
        }

        protected PmDateCycle_Hist()
        {
            _forceInit = 0;
        }

        /// <summary>
        /// MarkOld runs before Fetch here, and Fetch marks the object old again at its end.
        /// </summary>
        internal PmDateCycle_Hist(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

		#region Published Business Methods used to create or retrieve collection objects
 
        public static PmDateCycle_Hist NewPmDateCycle_Hist()
        {
            return Csla.DataPortal.CreateChild<PmDateCycle_Hist>();
         }

        /// <summary>
        /// The child data portal calls Child_Create(rdr), so the result comes back loaded from the
        /// current row and marked old.
        /// </summary>
        public static PmDateCycle_Hist NewPmDateCycle_Hist(NullableDataReader rdr)
        {
            return Csla.DataPortal.CreateChild<PmDateCycle_Hist>(rdr);
         }

		/// <summary>
		/// Passes pmHistID to the child data portal's fetch as its criteria.
		/// </summary>
		public static PmDateCycle_Hist Get(int pmHistID)
		{
			return Csla.DataPortal.FetchChild<PmDateCycle_Hist>(pmHistID);
		}

		#endregion

		#region Data Access
		 
        /// <summary>
        /// Child_Create sets the defaults first, then Fetch overwrites them from the row.
        /// </summary>
        private void Child_Create(NullableDataReader rdr)
        {
            // Create child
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
            // Here the column names match the property names, and PreviousDue and DoneAt may be
            // null.
            LoadProperty(Pm_HistIDProperty, rdr.GetInt32("Pm_HistID"));
            LoadProperty(DateCycleIDProperty, rdr.GetInt32("DateCycleID"));
            LoadProperty(CycleLengthProperty, rdr.GetInt32("CycleLength"));
            LoadProperty(PreviousDueProperty, rdr.GetNullableDateTime("PreviousDue"));
            LoadProperty(NextDueProperty, rdr.GetDateTime("NextDue"));
            LoadProperty(DoneAtProperty, rdr.GetNullableDateTime("DoneAt"));

            // Call MarkOld() because we were created by the GetObject Get statement
            MarkOld();
        }
        /// <summary>
        /// Insert a new date cycle history row in the database (from the parent object Pm_Hist)
        /// </summary>
        /// <param name="parent">the parent object which holds this child in its date cycle history list</param>
        private void Child_Insert(Pm_Hist parent)
        { 
            // Take the key from the parent object
            LoadProperty(Pm_HistIDProperty, parent.Pm_HistID);

            // Pm_HistID was taken from the parent just above so the new row links to the saved
            // parent; the parent's deadlock retry setting is reused for this insert.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.PmDateCycle_HistInsert"))
                {
                    // Call SetParameters
                    SetParameters(ctx, cmd);
                     
                    using (BypassPropertyChecks)
                    {
                        EnableDeadlockRetry = parent.EnableDeadlockRetry;
                        // The affected row count is checked together with the PmDateCycle_HistNew
                        // message and this object.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.PmDateCycle_HistNew, this);
                    }
                }
            }

            // Marking the object old after the insert means a later save does not insert the same
            // row again.
            MarkOld();
        }

        /// <summary>
        /// Populate the SqlCommand staement with parameters to be sent to the database
        /// </summary>
        /// <param name="cmd">SqlCommand statement</param>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // Raw stored values are sent, so dates go out in UTC form and DoneAt may be null; no
            // user name is passed here.
            cmd.Parameters.Add(ctx.CreateParameter("@p_Pm_HistID", ReadProperty(Pm_HistIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", ReadProperty(DateCycleIDProperty))); 
            cmd.Parameters.Add(ctx.CreateParameter("@p_CycleLength", ReadProperty(CycleLengthProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PreviousDue", ReadProperty(PreviousDueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_NextDue", ReadProperty(NextDueProperty))); 
            cmd.Parameters.Add(ctx.CreateParameter("@p_DoneAt", ReadProperty(DoneAtProperty)));  
        }
        #endregion

		#region Delete
        /// <summary>
        /// Deletes inside a TransactionScope, with Pm_HistID as the criteria.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal.Delete<PmDateCycle_Hist>(GetProperty(Pm_HistIDProperty));
        }
        #endregion
		#region Properties 

		#region Column Definition

        private static readonly PropertyInfo<Int32> Pm_HistIDProperty = RegisterProperty<Int32>(typeof(PmDateCycle_Hist), new PropertyInfo<Int32>("Pm_HistID", "Pm_Hist ID"));
		private static readonly PropertyInfo<DateTime?> DoneAtProperty = RegisterProperty<DateTime?>(typeof(PmDateCycle_Hist), new PropertyInfo<DateTime?>("DoneAt", "Done At"));	
		#endregion 
		#region Public Properties
		public Int32 Pm_HistID
		{
			get { return GetProperty(Pm_HistIDProperty); }
			set { SetProperty(Pm_HistIDProperty, value); }
        }
		public DateTime? DoneAt
		{
			// Nullable like PreviousDue: the getter converts the stored value with ToLocalTime and
			// the setter stores value.ToUtc().
			get { return GetProperty(DoneAtProperty).ToLocalTime(); }
			set { SetProperty(DoneAtProperty, value.ToUtc()); }
		}

		#endregion
		#endregion
	}
}
