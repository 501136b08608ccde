/*
 * Holds one meter-cycle history entry linked to a Sa_Hist record by Sa_HistID. It adds that link
 * and a nullable DoneAt value to the cycle fields inherited from MeterCycle. Entries come from a
 * reader row through Fetch, or empty from NewSaMeterCycle_Hist. Child_Insert copies the parent's
 * key and deadlock-retry setting and writes all six fields through SetParameters. Fetch and
 * Child_Insert both end in MarkOld, so the entry counts as stored afterwards.
 */
#pragma warning disable 0472, 0612, 1591

using System;
using System.Transactions;
using System.Data;
using System.Data.SqlClient;
using Csla;
using Csla.Core;
using Csla.Rules;
using Csla.Data;
using System.Runtime.Serialization;
using System.Security.Permissions;

using FASTER.Application.Common;


namespace FASTER.Business.Asset
{
    /// <summary>
    /// This class can only set a Child Object
    /// </summary>
    [Serializable()]
    public class SaMeterCycle_Hist : MeterCycle<SaMeterCycle_Hist>
    {
        private static int _forceInit;

        /// <summary>
        /// Link to the parent Sa_Hist. Child_Insert overwrites any value set here with the parent's
        /// Sa_HistID before writing.
        /// </summary>
        private static readonly PropertyInfo<int> Sa_HistIDProperty = RegisterProperty<int>(new PropertyInfo<int>("Sa_HistID", "Sa_Hist ID"));
        public int Sa_HistID
        {
            get
            {
                return (GetProperty<int>(Sa_HistIDProperty));
            }
            set { SetProperty<int>(Sa_HistIDProperty, value); }
        }

        /// <summary>
        /// Read with GetNullableInt32, so a database NULL stays null. The other columns are read
        /// with GetInt32.
        /// </summary>
        private static readonly PropertyInfo<int?> DoneAtProperty = RegisterProperty<int?>(new PropertyInfo<int?>("DoneAt", "Done At"));
        public int? DoneAt
        {
            get
            {
                return (GetProperty<int?>(DoneAtProperty));
            }
            set { SetProperty<int?>(DoneAtProperty, value); }
        }

        #region Factory Methods and Constructors

        /// BusinessBase Methods
        /// OnDeserialized Method
        protected override void OnDeserialized(StreamingContext context)
        {
            _forceInit = 0;
        }

        protected SaMeterCycle_Hist() { _forceInit = 0;/* Prevent direct creation */ }

        /// <summary>
        /// Builds an already-stored entry directly from the reader's current row.
        /// </summary>
        internal SaMeterCycle_Hist(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// Factory method. Creates a new <see cref="SaMeterCycle_Hist"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="SaMeterCycle_Hist"/> object.</returns>
        public static SaMeterCycle_Hist NewSaMeterCycle_Hist()
        {
            return DataPortal.CreateChild<SaMeterCycle_Hist>();
        }

        /// <summary>
        /// Child creation filled from the reader's current row through Child_Create(rdr).
        /// SaMeterCycle_HistList calls it once for each row it reads.
        /// </summary>
        public static SaMeterCycle_Hist NewSaMeterCycle_Hist(NullableDataReader rdr)
        {
            return DataPortal.CreateChild<SaMeterCycle_Hist>(rdr);
        }

        public static SaMeterCycle_Hist Get(int saHistID)
        {
            return DataPortal.FetchChild<SaMeterCycle_Hist>(saHistID);
        }

        private void Child_Create(NullableDataReader rdr)
        {
            Child_Create();
            Fetch(rdr);
        }

        /// <summary>
        /// Each column maps onto the property of the same name. PreviousDue is a nullable property
        /// but is read here with GetInt32.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<int>(Sa_HistIDProperty, rdr.GetInt32("Sa_HistID"));
            LoadProperty<int>(AssetMeterIDProperty, rdr.GetInt32("AssetMeterID"));
            LoadProperty<int>(CycleLengthProperty, rdr.GetInt32("CycleLength"));
            LoadProperty<int?>(PreviousDueProperty, rdr.GetInt32("PreviousDue"));
            LoadProperty<int>(NextDueProperty, rdr.GetInt32("NextDue"));
            LoadProperty<int?>(DoneAtProperty, rdr.GetNullableInt32("DoneAt"));

            MarkOld();
        }

        /// <summary>
        /// Takes the key from the parent before the parameters are built, so SetParameters sends
        /// the parent's ID. The parent's EnableDeadlockRetry is copied, so this write uses the same
        /// retry setting as the parent's save.
        /// </summary>
        private void Child_Insert(Sa_Hist parent)
        {
            LoadProperty<int>(Sa_HistIDProperty, parent.Sa_HistID);
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Asset.SaMeterCycle_HistInsert"))
                {
                    this.SetParameters(ctx, cmd);

                    using (BypassPropertyChecks)
                    {
                        EnableDeadlockRetry = parent.EnableDeadlockRetry;
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.SaMeterCycle_HistNew, this);
                    }
                }
            }
            MarkOld();
        }
        #endregion
        #region Methods that operate on properties
        #endregion


        #region Data Access

        /// <summary>
        /// Adds one parameter per stored field. It uses ReadProperty, so no property authorization
        /// checks run while the command is built.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            cmd.Parameters.Add(ctx.CreateParameter("@p_Sa_HistID", ReadProperty<int>(Sa_HistIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", ReadProperty<int>(AssetMeterIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_CycleLength", ReadProperty<int>(CycleLengthProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PreviousDue", ReadProperty<int?>(PreviousDueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_NextDue", ReadProperty<int>(NextDueProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_DoneAt", ReadProperty<int?>(DoneAtProperty)));
        }

        /// DataPortalDelete Override
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_DeleteSelf()
        {
            DataPortal.Delete<SaMeterCycle_Hist>(GetProperty<int>(Sa_HistIDProperty));
        }

        #endregion

    }
}
