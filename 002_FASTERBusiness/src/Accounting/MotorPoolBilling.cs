/*
 * Holds one reservation's motor pool charges together with the statement they are billed under,
 * and writes them to the database. New objects come from DataPortal.Create or CreateChild, whose
 * handlers stamp ModifiedUserID from the current identity. An insert runs DataPortal_Insert,
 * whether it starts from Save on a root object or from a parent list through Child_Insert.
 * SetParameters copies every property except Crc32 into the Accounting.MotorPoolStatementProcess
 * stored procedure, the affected-row count is checked, and Crc32 is then recomputed from the field
 * values. Properties are plain CSLA managed fields, and dates get no time-zone conversion.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.BusinessInfo.Accounting;
using System.Security;
namespace FASTER.Business.Accounting
{
    /// <summary>
    /// Motor Pool Billing Object Class
    /// </summary>
    [Serializable]
    public class MotorPoolBilling : BusinessBase<MotorPoolBilling>
    {
        #region Data Access

        #region Private Data Members

        private static readonly PropertyInfo<int> ReservationIDProperty = RegisterProperty<int>(c => c.ReservationID);

        private static readonly PropertyInfo<long> ReservationNumberProperty = RegisterProperty<long>(c => c.ReservationNumber);

        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);

        private static readonly PropertyInfo<int> DepartmentIDProperty = RegisterProperty<int>(c => c.DepartmentID);

        private static readonly PropertyInfo<int?> BillingAdjustmentIDProperty = RegisterProperty<int?>(c => c.BillingAdjustmentID);

        private static readonly PropertyInfo<int> ReservationStatusIDProperty = RegisterProperty<int>(c => c.ReservationStatusID);

        private static readonly PropertyInfo<int> AccountIDProperty = RegisterProperty<int>(c => c.AccountID);

        private static readonly PropertyInfo<string> AccountNumberProperty = RegisterProperty<string>(c => c.AccountNumber);

        private static readonly PropertyInfo<string> BillingAdjustmentReasonProperty = RegisterProperty<string>(c => c.BillingAdjustmentReason);

        private static readonly PropertyInfo<string> ReservationOrganizationProperty = RegisterProperty<string>(c => c.ReservationOrganization);

        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);

        private static readonly PropertyInfo<DateTime> ReservationInDateProperty = RegisterProperty<DateTime>(c => c.ReservationInDate);

        private static readonly PropertyInfo<decimal> TotalChargeProperty = RegisterProperty<decimal>(c => c.TotalCharge);

        private static readonly PropertyInfo<decimal> TotalTaxChargeProperty = RegisterProperty<decimal>(c => c.TotalTaxCharge);

        private static readonly PropertyInfo<decimal> TotalOtherChargeProperty = RegisterProperty<decimal>(c => c.TotalOtherCharge);

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID);

        //Statement
        private static readonly PropertyInfo<string> StatementTypeProperty = RegisterProperty<string>(c => c.StatementType);

        private static readonly PropertyInfo<DateTime> StartDateProperty = RegisterProperty<DateTime>(c => c.StartDate);

        private static readonly PropertyInfo<DateTime> EndDateProperty = RegisterProperty<DateTime>(c => c.EndDate);

        private static readonly PropertyInfo<int> StatementIDProperty = RegisterProperty<int>(c => c.StatementID);

        /// <summary>
        /// Allow Concurrent Access
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<uint> Crc32Property = RegisterProperty<uint>(c => c.Crc32); 

        #endregion

        #endregion


        /// <summary>
        /// Reservation ID
        /// </summary>
        public int ReservationID
        {
            get
            {
                return GetProperty<int>(ReservationIDProperty);
            }
            set
            {
                // SetProperty records the change and marks the object dirty. The LoadProperty
                // calls in the create handlers fill fields without doing so, and the same
                // difference holds for every setter below.
                SetProperty<int>(ReservationIDProperty, value);
            }
        }

        /// <summary>
        /// Reservation Number
        /// </summary>
        public Int64 ReservationNumber
        {
            get
            {
                return GetProperty<Int64>(ReservationNumberProperty);
            }
            set
            {
                SetProperty<Int64>(ReservationNumberProperty, value);
            }
        }

        /// <summary>
        /// Asset ID
        /// </summary>
        public int AssetID
        {
            get
            {
                return GetProperty<int>(AssetIDProperty);
            }
            set
            {
                SetProperty<int>(AssetIDProperty, value);
            }
        }

        /// <summary>
        /// Department ID
        /// </summary>
        public int DepartmentID
        {
            get
            {
                return GetProperty<int>(DepartmentIDProperty);
            }
            set
            {
                SetProperty<int>(DepartmentIDProperty, value);
            }
        }

        /// <summary>
        /// Billing Adjustment ID
        /// </summary>
        public int? BillingAdjustmentID
        {
            get
            {
                return GetProperty<int?>(BillingAdjustmentIDProperty);
            }
            set
            {
                SetProperty<int?>(BillingAdjustmentIDProperty, value);
            }
        }

        /// <summary>
        /// Reservation Status ID
        /// </summary>
        public int ReservationStatusID
        {
            get
            {
                return GetProperty<int>(ReservationStatusIDProperty);
            }
            set
            {
                SetProperty<int>(ReservationStatusIDProperty, value);
            }
        }

        /// <summary>
        /// Account ID
        /// </summary>
        public int AccountID
        {
            get
            {
                return GetProperty<int>(AccountIDProperty);
            }
            set
            {
                SetProperty<int>(AccountIDProperty, value);
            }
        }

        /// <summary>
        /// Account Number
        /// </summary>
        public string AccountNumber
        {
            get
            {
                return GetProperty<string>(AccountNumberProperty);
            }
            set
            {
                SetProperty<string>(AccountNumberProperty, value);
            }
        }

        /// <summary>
        /// Billing Adjustment Reason
        /// </summary>
        public string BillingAdjustmentReason
        {
            get
            {
                return GetProperty<string>(BillingAdjustmentReasonProperty);
            }
            set
            {
                SetProperty<string>(BillingAdjustmentReasonProperty, value);
            }
        }

        /// <summary>
        /// Reservation Organization
        /// </summary>
        public string ReservationOrganization
        {
            get
            {
                return GetProperty<string>(ReservationOrganizationProperty);
            }
            set
            {
                SetProperty<string>(ReservationOrganizationProperty, value);
            }
        }

        /// <summary>
        /// Modified Date
        /// </summary>
        public DateTime ModifiedDate
        {
            get
            {
                return GetProperty<DateTime>(ModifiedDateProperty);
            }
            set
            {
                SetProperty<DateTime>(ModifiedDateProperty, value);
            }
        }

        /// <summary>
        /// Reservation In Date
        /// </summary>
        public DateTime ReservationInDate
        {
            get
            {
                return GetProperty<DateTime>(ReservationInDateProperty);
            }
            set
            {
                SetProperty<DateTime>(ReservationInDateProperty, value);
            }
        }

        /// <summary>
        /// Total Charge
        /// </summary>
        public decimal TotalCharge
        {
            get
            {
                return GetProperty<decimal>(TotalChargeProperty);
            }
            set
            {
                SetProperty<decimal>(TotalChargeProperty, value);
            }
        }

        /// <summary>
        /// Total Tax Charge
        /// </summary>
        public decimal TotalTaxCharge
        {
            get
            {
                return GetProperty<decimal>(TotalTaxChargeProperty);
            }
            set
            {
                SetProperty<decimal>(TotalTaxChargeProperty, value);
            }
        }

        /// <summary>
        /// Total Other Charge
        /// </summary>
        public decimal TotalOtherCharge
        {
            get
            {
                return GetProperty<decimal>(TotalOtherChargeProperty);
            }
            set
            {
                SetProperty<decimal>(TotalOtherChargeProperty, value);
            }
        }

        /// <summary>
        /// Modified User ID
        /// </summary>
        public int ModifiedUserID
        {
            get
            {
                return GetProperty<int>(ModifiedUserIDProperty);
            }
            set
            {
                SetProperty<int>(ModifiedUserIDProperty, value);
            }
        }

        /// <summary>
        /// Statement Type
        /// </summary>
        public string StatementType
        {
            get
            {
                return GetProperty<string>(StatementTypeProperty);
            }
            set
            {
                SetProperty<string>(StatementTypeProperty, value);
            }
        }

        /// <summary>
        /// Start Date
        /// </summary>
        public DateTime StartDate
        {
            get
            {
                return GetProperty<DateTime>(StartDateProperty);
            }
            set
            {
                SetProperty<DateTime>(StartDateProperty, value);
            }
        }

        /// <summary>
        /// End Date
        /// </summary>
        public DateTime EndDate
        {
            get
            {
                return GetProperty<DateTime>(EndDateProperty);
            }
            set
            {
                SetProperty<DateTime>(EndDateProperty, value);
            }
        }

        /// <summary>
        /// Statement ID
        /// </summary>
        public int StatementID
        {
            get
            {
                return GetProperty<int>(StatementIDProperty);
            }
            set
            {
                SetProperty<int>(StatementIDProperty, value);
            }
        }

        /// <summary>
        /// CRC value used to allow concurrent access
        /// </summary>
        public uint Crc32
        {
            get
            {
                // Read-only. Only DataPortal_Insert loads this value, so it stays at its default
                // of zero until an insert succeeds.
                return GetProperty<UInt32>(Crc32Property);
            }
        }

        #region Constructors
        /// <summary>
        ///  Default Constructor
        /// </summary>
        private MotorPoolBilling()
        {
            
        }    
        #endregion

        #region New
        /// <summary>
        /// New MotorPool Billing
        /// </summary>
        /// <returns>MotorPoolBilling</returns>
        public static MotorPoolBilling NewMotorPoolBilling()
        {
            // Runs DataPortal_Create, which the RunLocal attribute keeps on the calling side
            // instead of sending it to an application server.
            return DataPortal.Create<MotorPoolBilling>();
        }

        /// <summary>
        /// New Child MotorPool Billing
        /// </summary>
        /// <returns>MotorPoolBilling</returns>
        public static MotorPoolBilling NewChildMotorPoolBilling()
        {
            // CreateChild runs Child_Create and marks the result as a child, so it is saved
            // through its parent list rather than by its own Save.
            return DataPortal.CreateChild<MotorPoolBilling>();
        }
        #endregion

        #region MotorPool Billing Methods

        #region Save

        /// <summary>
        /// Save the motor pool billing
        /// </summary>
        /// <returns>MotorPoolBilling</returns>
        public new MotorPoolBilling Save()
        {
            // base.Save may hand back a different instance. Callers must keep the returned object,
            // because it is the one that carries the Crc32 loaded during the insert.
            return base.Save();
        }

        #endregion

        #region Create

        /// <summary>
        /// RunLocal fits here because the handler reads only the current principal and touches no
        /// database.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // The cast assumes the current principal carries a ZENNOTIAIdentity; any other identity
            // type makes this throw an InvalidCastException before the object exists.
            LoadProperty<int>(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
        }

        [RunLocal]
        protected override void Child_Create()
        {
            // Uses the same identity cast as DataPortal_Create, for objects made through
            // NewChildMotorPoolBilling.
            LoadProperty<int>(ModifiedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
        }

        #endregion

        #region Save and PackCrc

        /// <summary>
        /// Save and pack Crc
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            // The connection manager and the command are disposed at the end of these blocks. When
            // the data portal invokes this method, its TransactionScope attribute puts the
            // procedure call and the checksum step in one transaction.
            using (ZennotiaConnectionManager tm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = tm.CreateCommand(CommandType.StoredProcedure, "Accounting.MotorPoolStatementProcess"))
                {
                    // Parameters must be added before ExecuteNonQuery. SetParameters adds twenty
                    // of them, one for each property except Crc32.
                    SetParameters(tm, cmd);

                    // The affected-row count goes to Function.CheckRowsAffected with
                    // MotorPoolBillingError as its message resource and this object for context.
                    // The list's statement update passes true instead of false as the second
                    // argument.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.MotorPoolBillingError, this);
                    // The checksum is taken after the call over the FieldManager's current values.
                    // Nothing is read back from the procedure, so these are the values just sent.
                    // LoadProperty is needed because Crc32 has no setter.
                    LoadProperty<UInt32>(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }
        #endregion

        #region Insert Child

        /// <summary>
        /// Insert Child
        /// </summary>
        private void Child_Insert()
        {
            // A parent list's save reaches this method for new children, so a child insert runs
            // the same procedure. Because it is called directly rather than by the data portal,
            // the work runs inside MotorPoolBillingList.DataPortal_Update's TransactionScope when
            // that list saves it.
            DataPortal_Insert();
        }

        #endregion

        #region Set Parameters

        /// <summary>
        /// Set Parameters
        /// </summary>
        /// <param name="ctx">ZennotiaConnectionManager</param>
        /// <param name="cmd">Command Wrapper</param>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            // ReadProperty reads the managed fields without authorization checks. The first three
            // parameters carry the statement run, the middle ones carry the reservation under
            // Reservation-prefixed names, and the last one ties the row to a statement.
            cmd.Parameters.Add(ctx.CreateParameter("@p_StatementType", ReadProperty<string>(StatementTypeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_StartDate", ReadProperty<DateTime>(StartDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_EndDate", ReadProperty<DateTime>(EndDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReservationID", ReadProperty<int>(ReservationIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReservationNumber", ReadProperty<Int64>(ReservationNumberProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReservationOrganization", ReadProperty<string>(ReservationOrganizationProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReservationAssetID", ReadProperty<int>(AssetIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReservationAccountID", ReadProperty<int>(AccountIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReservationAccountNumber", ReadProperty<string>(AccountNumberProperty)));
            // BillingAdjustmentID is passed as int?, so no number is substituted here for a
            // missing adjustment.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReservationAdjustmentID", ReadProperty<int?>(BillingAdjustmentIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReservationDepartmentID", ReadProperty<int>(DepartmentIDProperty)));
            // ModifiedDate goes out under a name ending in DateTime, holding exactly what the
            // property holds.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReservationModifiedDateTime", ReadProperty<DateTime>(ModifiedDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReservationTotalCharge", ReadProperty<decimal>(TotalChargeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReservationInDate", ReadProperty<DateTime>(ReservationInDateProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReservationAdjustmentReason", ReadProperty<string>(BillingAdjustmentReasonProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReservationStatusID", ReadProperty<int>(ReservationStatusIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReservationTotalTaxCharge", ReadProperty<decimal>(TotalTaxChargeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReservationTotalOtherCharge", ReadProperty<decimal>(TotalOtherChargeProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ReservationModifiedUserID", ReadProperty<int>(ModifiedUserIDProperty)));
            // The list's statement update later reuses this value from its first item.
            cmd.Parameters.Add(ctx.CreateParameter("@p_StatementID", ReadProperty<int>(StatementIDProperty)));
        }
        #endregion

        #endregion
    }
}
