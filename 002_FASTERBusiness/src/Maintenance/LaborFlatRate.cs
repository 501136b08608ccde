/*
 * Holds one flat labor rate as a CSLA child object: a rate, a rate type ID and a multiple-charge
 * flag, keyed by a labor ID. New instances start with LaborID 0, and existing ones are read
 * through the Maint.LaborFlatRateGet stored procedure and marked old. Insert takes its LaborID
 * from the parent Labor it is given, refuses if a row for that ID already exists, then writes the
 * row and marks itself old. Delete and Child_DeleteSelf both end in the same stored-procedure
 * delete keyed by LaborID.
 */
using System;
using System.Data;
using Csla;
using FASTER.BusinessInfo.Maintenance;
using FASTER.Application.Common;
namespace FASTER.Business.Maintenance
{
    [Serializable]
    public class LaborFlatRate : DeadlockRetryBusinessBase<LaborFlatRate>
    {
        #region Properties

        /// <summary>
        /// LaborID has no public setter; it is loaded as 0 on create, from the reader on fetch, and
        /// from the parent labor on insert.
        /// </summary>
        private static readonly PropertyInfo<int> LaborIDProperty = RegisterProperty<int>(c => c.LaborID); ///<summary>
        ///  LaborID
        /// </summary>
        public int LaborID
        {
            get { return GetProperty(LaborIDProperty); }
        }

        private static readonly PropertyInfo<decimal> RateProperty = RegisterProperty<decimal>(c => c.Rate);
        /// <summary>
        ///  Rate
        /// </summary> 
        public decimal Rate
        {
            get
            {
                return GetProperty(RateProperty);
            }
            set
            {
                SetProperty(RateProperty, value);
            }
        }

        private static readonly PropertyInfo<int> LaborFlatRateTypeIDProperty = RegisterProperty<int>(c => c.LaborFlatRateTypeID);
        /// <summary>
        ///  LaborFlatRateType
        /// </summary> 
        public int LaborFlatRateTypeID
        {
            get
            {
                return GetProperty(LaborFlatRateTypeIDProperty);
            }
            set
            {
                SetProperty(LaborFlatRateTypeIDProperty, value);
            }
        }

        private static readonly PropertyInfo<bool> IsMultipleChargeProperty = RegisterProperty<bool>(c => c.IsMultipleCharge);
        /// <summary>
        ///  IsMultipleCharge
        /// </summary> 
        public bool IsMultipleCharge
        {
            get
            {
                return GetProperty(IsMultipleChargeProperty);
            }
            set
            {
                SetProperty(IsMultipleChargeProperty, value);
            }
        }

        #endregion

        #region Business Rules

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Because the minimum is 1, a freshly created object with LaborID 0 breaks this rule
            // until Child_Insert loads the parent's ID.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(LaborIDProperty, 1));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<int>(LaborFlatRateTypeIDProperty, 1));
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MinValue<decimal>(RateProperty, 0M));
            // Together with the rule above, Rate must lie between 0 and 99999999.999 inclusive, so
            // 100000000 or -0.01 are both rejected.
            BusinessRules.AddRule(new Csla.Rules.CommonRules.MaxValue<decimal>(RateProperty, 99999999.999M));

        }

        #endregion

        #region Serialization
        /// <summary>
        /// Assigning this static field, in the constructor and again after deserialization, makes
        /// the runtime run the class's static initializers, so the PropertyInfo registrations exist
        /// before any property is used.
        /// </summary>
        private static int _forceInit;

        protected override void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            _forceInit = 0;
        }
        #endregion

        #region Factory Methods
        private LaborFlatRate()
        {
            _forceInit = 0;
        }
        #endregion

        public static LaborFlatRate NewLaborFlatRate()
        {
            return DataPortal.CreateChild<LaborFlatRate>();
        }

        /// <summary>
        /// Runs Child_Fetch with laborID as the criteria; if no row matches, the properties keep
        /// their default values.
        /// </summary>
        public static LaborFlatRate GetLaborFlatRate(int laborID)
        {
            return DataPortal.FetchChild<LaborFlatRate>(laborID);
        }

        protected override void Child_Create()
        {
            LoadProperty(LaborIDProperty, 0);
        }

        /// <summary>
        /// Reads the four columns by name, then MarkOld flags the object as already stored and not
        /// dirty.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            Logger.Info("LaborFlatRate Fetch");

            LoadProperty(LaborIDProperty, rdr.GetInt32("LaborID"));
            LoadProperty(RateProperty, rdr.GetDecimal("Rate"));
            LoadProperty(LaborFlatRateTypeIDProperty, rdr.GetInt32("LaborFlatRateTypeID"));
            LoadProperty(IsMultipleChargeProperty, rdr.GetBoolean("IsMultipleCharge"));

            MarkOld();
        }

        private void Child_Fetch(int criteria)
        {
            Logger.Info("LaborFlatRate Child_Fetch");

            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = cm.CreateCommand(CommandType.StoredProcedure, "Maint.LaborFlatRateGet"))
                {


                    command.Parameters.Add(cm.CreateParameter("@p_LaborID", criteria));
                    using (var rdr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Only the first row is read; any further rows are ignored.
                        if (rdr.Read())
                            Fetch(rdr);
                    }
                }
            }
        }
        /// <summary>
        /// Reached when the parent saves, so the parent Labor must already carry its own LaborID.
        /// </summary>
        private void Child_Insert(Labor labor)
        {
            Logger.Info("LaborFlatRate Child_Insert");
            // The ID is copied from the parent first, because both the duplicate check and the
            // insert parameters read it from this property.
            LoadProperty(LaborIDProperty, labor.LaborID);
            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                CheckInsert(this.ReadProperty(LaborIDProperty));
                using (var command = cm.CreateCommand(CommandType.StoredProcedure, "Maint.LaborFlatRateInsert"))
                {

                    command.Parameters.Add(cm.CreateParameter("@p_LaborID", this.ReadProperty(LaborIDProperty)));
                    command.Parameters.Add(cm.CreateParameter("@p_LaborFlatRateTypeID", this.ReadProperty(LaborFlatRateTypeIDProperty)));
                    command.Parameters.Add(cm.CreateParameter("@p_Rate", this.ReadProperty(RateProperty)));
                    command.Parameters.Add(cm.CreateParameter("@p_IsMultipleCharge", this.ReadProperty(IsMultipleChargeProperty)));

                    using (BypassPropertyChecks)
                    {
                        // The deadlock retry choice follows the parent labor's setting and is then
                        // passed to ExecuteNonQuery.
                        EnableDeadlockRetry = labor.EnableDeadlockRetry;
                        // The affected row count goes to CheckRowsAffected together with the
                        // insert error resource.
                        Function.CheckRowsAffected(command.ExecuteNonQuery(EnableDeadlockRetry), true, ExceptionResources.LaborFlatRateNew, this);
                    }
                }
            }
            MarkOld();
        }

        private void Child_DeleteSelf()
        {
            Child_Delete();
        }

        /// <summary>
        /// This override runs the delete procedure right away instead of only marking the object
        /// for deletion.
        /// </summary>
        public override void Delete()
        {
            Child_Delete();
        }

        private void Child_Delete()
        {
            Logger.Info("Labor FlatRate Delete");

            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = cm.CreateCommand(CommandType.StoredProcedure, "Maint.LaborFlatRateDelete"))
                {

                    command.Parameters.Add(cm.CreateParameter("@p_LaborID", this.ReadProperty(LaborIDProperty)));
                    // Deadlock retry is passed as true here, whereas the insert takes its setting
                    // from the parent.
                    Function.CheckRowsAffected(command.ExecuteNonQuery(true), true, ExceptionResources.LaborFlatRateDelete, this);


                }
            }
        }

        /// <summary>
        /// Reuses the Get procedure as an existence test, since ExecuteScalar returns the first
        /// column of the first row, or null when there are no rows.
        /// </summary>
        private void CheckInsert(int laborID)
        {
            bool exist = false;

            using (var cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = cm.CreateCommand(CommandType.StoredProcedure, "Maint.LaborFlatRateGet"))
                {
                    command.Parameters.Add(cm.CreateParameter("@p_LaborID", laborID));

                    exist = !Equals(command.ExecuteScalar(), null);
                }
            }
            // Any non-null result means a row already exists for this labor ID, so the insert is
            // stopped with the EntityExist message.
            if (exist)
                throw new Csla.DataPortalException(StringResources.EntityExist, this);
        }
    }
}
