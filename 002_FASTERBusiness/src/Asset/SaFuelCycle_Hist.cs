/*
 * Represents one fuel cycle line under a Sa_Hist parent: the history key, the fuel key, the cycle
 * length, the previous and next due readings, and a DoneAt reading. Rows from a reader pass
 * through Fetch, which loads the managed properties and marks the object old so it counts as an
 * existing row. Objects from the parameterless factory stay new. On the parent's save,
 * Child_Insert copies the parent's history key, binds the properties through SetParameters, runs
 * the insert procedure and checks the affected row count.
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
    public class SaFuelCycle_Hist : FuelCycle<SaFuelCycle_Hist>
    {
        #region Business Methods

        private static readonly PropertyInfo<Int32> Sa_HistIDProperty = RegisterProperty<Int32>(typeof(SaFuelCycle_Hist), new PropertyInfo<int>("Sa_HistID", "Sa_Hist ID"));
        public Int32 Sa_HistID
        {
            get
            {
                return GetProperty(Sa_HistIDProperty);
            }
            set
            {
                SetProperty(Sa_HistIDProperty, value);
            }
        }

        /* Standard Properties */
        private static readonly PropertyInfo<Nullable<int>> DoneAtProperty = RegisterProperty<Nullable<int>>(typeof(SaFuelCycle_Hist), new PropertyInfo<Nullable<int>>("DoneAt", "Done At"));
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
        protected SaFuelCycle_Hist() 
        {
            _forceInit = 0;

        }

        /// <summary>
        /// Builds a loaded instance directly from the current reader row, bypassing the data
        /// portal; it ends up marked as an existing row.
        /// </summary>
        internal SaFuelCycle_Hist(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// No arguments means only the base creation runs, so the object stays new and will be
        /// inserted when its parent saves.
        /// </summary>
        public static SaFuelCycle_Hist NewSaFuelCycle_Hist()
        {
            return DataPortal.CreateChild<SaFuelCycle_Hist>();
        }
        /// <summary>Factory Method</summary>
        /// <param name="rdr"></param>
        public static SaFuelCycle_Hist NewSaFuelCycle_Hist(NullableDataReader rdr)
        {
            // Passing the reader routes the data portal to the Child_Create(NullableDataReader)
            // overload below.
            return DataPortal.CreateChild<SaFuelCycle_Hist>(rdr);
        }

        public static SaFuelCycle_Hist Get(int saHistID)
        {
            return DataPortal.FetchChild<SaFuelCycle_Hist>(saHistID);
        }

        /// <summary>Factory Method</summary>
        /// <param name="rdr"></param>
        private void Child_Create(NullableDataReader rdr)
        {
            // Base creation runs before Fetch so its defaults are set first and then replaced by
            // the row values; Fetch also marks the object old.
            this.Child_Create();
            this.Fetch(rdr);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Reads the current reader row only; PreviousDue and DoneAt may be null, the other columns
        /// must not be.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            this.LoadProperty(Sa_HistIDProperty, rdr.GetInt32("Sa_HistID"));
            this.LoadProperty(FuelIDProperty, rdr.GetInt32("FuelID"));
            this.LoadProperty(CycleLengthProperty, rdr.GetInt32("CycleLength"));
            this.LoadProperty(PreviousDueProperty, rdr.GetNullableInt32("PreviousDue"));
            this.LoadProperty(NextDueProperty, rdr.GetInt32("NextDue"));
            this.LoadProperty(DoneAtProperty, rdr.GetNullableInt32("DoneAt"));

            // Being old, this object is not sent to Child_Insert when the parent saves.
            this.MarkOld();
        }

        private void Child_Insert(Sa_Hist parent)
        {
            // The parent's key is loaded first so that @p_Sa_HistID carries it. LoadProperty skips
            // the authorization checks and rules applied by SetProperty.
            this.LoadProperty(Sa_HistIDProperty, parent.Sa_HistID);

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.SaFuelCycle_HistInsert"))
                {
                    this.SetParameters(ctx, cmd);

                    using (BypassPropertyChecks)
                    {
                        // The deadlock retry choice is copied from the parent so this insert
                        // retries the same way as the rest of the save.
                        this.EnableDeadlockRetry = parent.EnableDeadlockRetry;
                        // The affected row count is passed to the shared row-count check along
                        // with the SaFuelCycle_HistNew message resource and this object.
                        FASTER.Application.Common.Function.CheckRowsAffected(cmd.ExecuteNonQuery(this.EnableDeadlockRetry), true, ExceptionResources.SaFuelCycle_HistNew, this);
                    }
                }
            }
            // Marked old after the insert so that saving the same parent again does not insert
            // this line twice.
            this.MarkOld();
        }

        /// <summary>
        /// Binds one parameter per property, by name, through ReadProperty, which skips the
        /// authorization check of GetProperty. PreviousDue and DoneAt may be null here.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_Sa_HistID", this.ReadProperty(Sa_HistIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", this.ReadProperty(FuelIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CycleLength", this.ReadProperty(CycleLengthProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PreviousDue", this.ReadProperty(PreviousDueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_NextDue", this.ReadProperty(NextDueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DoneAt", this.ReadProperty(DoneAtProperty)));
        }
        #endregion
    }
}
