/*
 * Represents one fuel cycle line under a Pm_Hist parent: the history key, the fuel key, the cycle
 * length, the previous and next due readings, and a DoneAt reading. Rows from a reader go through
 * Fetch, which fills the managed properties with LoadProperty and marks the object old, so it
 * counts as an existing row. Objects made with the parameterless factory stay new. When their
 * parent saves them, Child_Insert stamps the parent's history key, binds every property through
 * SetParameters, runs the insert procedure and passes the affected row count to the shared check.
 */
using System;
using System.Data;
using FASTER.Application;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.BusinessInfo.Asset;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class PmFuelCycle_Hist : FuelCycle<PmFuelCycle_Hist>
    {
        #region Business Methods

        private static readonly PropertyInfo<Int32> Pm_HistIDProperty = RegisterProperty<Int32>(typeof(PmFuelCycle_Hist), new PropertyInfo<int>("Pm_HistID", "Pm_Hist ID"));
        public Int32 Pm_HistID
        {
            get
            {
                return GetProperty(Pm_HistIDProperty);
            }
            set
            {
                SetProperty(Pm_HistIDProperty, value);
            }
        }

        /* Standard Properties */
        private static readonly PropertyInfo<Nullable<int>> DoneAtProperty = RegisterProperty<Nullable<int>>(typeof(PmFuelCycle_Hist), new PropertyInfo<Nullable<int>>("DoneAt", "Done At"));
        public Nullable<int> DoneAt
        {
            get
            {
                return GetProperty(DoneAtProperty);
            }
            set
            {
                SetProperty(DoneAtProperty, value);
            }
        }

        #endregion

        #region Business Rules

        private static int _forceInit;
        protected override void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            _forceInit = 0;
        }
        #endregion

        #region Factory Methods
        protected PmFuelCycle_Hist() 
        {
            _forceInit = 0;

        }

        /// <summary>
        /// Builds a loaded instance straight from the current reader row, bypassing the data
        /// portal; the result is marked as an existing row.
        /// </summary>
        internal PmFuelCycle_Hist(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Calls the child data portal with no arguments, so only the base creation runs and the
        /// object stays new. That makes it a candidate for Child_Insert when its parent saves.
        /// </summary>
        public static PmFuelCycle_Hist NewPmFuelCycle_Hist()
        {
            return DataPortal.CreateChild<PmFuelCycle_Hist>();
        }
        /// <summary>Factory Method</summary>
        /// <param name="rdr"></param>
        public static PmFuelCycle_Hist NewPmFuelCycle_Hist(NullableDataReader rdr)
        {
            // The reader argument makes the data portal call the Child_Create(NullableDataReader)
            // overload below instead of the parameterless one.
            return DataPortal.CreateChild<PmFuelCycle_Hist>(rdr);
        }

        public static PmFuelCycle_Hist Get(int pmHistID)
        {
            return DataPortal.FetchChild<PmFuelCycle_Hist>(pmHistID);
        }

        /// <summary>Factory Method</summary>
        /// <param name="rdr"></param>
        private void Child_Create(NullableDataReader rdr)
        {
            // The base creation runs first so its defaults are in place before Fetch overwrites
            // the values from the row and marks the object old.
            this.Child_Create();
            this.Fetch(rdr);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Reads the current reader row only; the caller owns the reader and advances it.
        /// PreviousDue and DoneAt may be null, the other columns must not be.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            this.LoadProperty(Pm_HistIDProperty, rdr.GetInt32("Pm_HistID"));
            this.LoadProperty(FuelIDProperty, rdr.GetInt32("FuelID"));
            this.LoadProperty(CycleLengthProperty, rdr.GetInt32("CycleLength"));
            this.LoadProperty(PreviousDueProperty, rdr.GetNullableInt32("PreviousDue"));
            this.LoadProperty(NextDueProperty, rdr.GetInt32("NextDue"));
            this.LoadProperty(DoneAtProperty, rdr.GetNullableInt32("DoneAt"));

            // Because the object is marked old, the data portal will not send it to Child_Insert
            // when the parent saves.
            this.MarkOld();
        }

        private void Child_Insert(Pm_Hist parent)
        {
            // The parent's key is loaded before the parameters are built so that @p_Pm_HistID
            // carries it. LoadProperty sets it without the authorization checks and rules that
            // SetProperty applies.
            this.LoadProperty(Pm_HistIDProperty, parent.Pm_HistID);

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.PmFuelCycle_HistInsert"))
                {
                    this.SetParameters(ctx, cmd);

                    using (BypassPropertyChecks)
                    {
                        // The retry setting is taken from the parent so this insert follows the
                        // same deadlock retry choice as the rest of the parent's save.
                        this.EnableDeadlockRetry = parent.EnableDeadlockRetry;
                        // The affected row count from the insert goes to the shared row-count
                        // check, together with the PmFuelCycle_HistNew message resource and this
                        // object.
                        FASTER.Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(this.EnableDeadlockRetry), true, ExceptionResources.PmFuelCycle_HistNew, this);
                    }
                }
            }
            // Once the insert has run, the object is marked old so that a later save of the same
            // parent does not insert it again.
            this.MarkOld();
        }

        /// <summary>
        /// Binds one parameter per property, by name, read through ReadProperty, which skips the
        /// authorization check GetProperty performs. PreviousDue and DoneAt can be null at this
        /// point.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_Pm_HistID", this.ReadProperty(Pm_HistIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", this.ReadProperty(FuelIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CycleLength", this.ReadProperty(CycleLengthProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PreviousDue", this.ReadProperty(PreviousDueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_NextDue", this.ReadProperty(NextDueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DoneAt", this.ReadProperty(DoneAtProperty)));
        }
        #endregion
    }
}
