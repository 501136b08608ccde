/*
 * Holds one month of an asset's utilization for an organization: miles and days with their
 * charges, the driver and the default organization. New records are saved through the
 * asset.OrgUtilizationInsert stored procedure. Each Can* check returns true, so the security
 * guards in the factory method and Save never throw. Create runs locally and evaluates the rules;
 * Insert sends the values through SetValues, then loads the generated ID and a checksum of the
 * fields.
 */
using System;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;
using System.Data;
using System.ComponentModel.DataAnnotations;

namespace FASTER.Business.Asset
{
    [Serializable()]
    public class AssetOrgUtilization : BusinessBase<AssetOrgUtilization>
    {
        #region Business Methods

        /// <summary>
        /// The ID and CreatedDate setters are private and use LoadProperty, so assigning them skips
        /// rules and authorization; Insert sets the ID from the procedure's output.
        /// </summary>
        public static readonly PropertyInfo<int> OrgUtilizationIDProperty =
        RegisterProperty<int>(c => c.OrgUtilizationID);
        public int OrgUtilizationID
        {
            get { return GetProperty(OrgUtilizationIDProperty); }
            private set { LoadProperty(OrgUtilizationIDProperty, value); }
        }

        public static readonly PropertyInfo<int> AssetIDProperty =
        RegisterProperty<int>(c => c.AssetID);
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        public static readonly PropertyInfo<int> YearProperty =
        RegisterProperty<int>(c => c.Year);
        public int Year
        {
            get { return GetProperty(YearProperty); }
            set { SetProperty(YearProperty, value); }
        }

        public static readonly PropertyInfo<int> MonthProperty =
        RegisterProperty<int>(c => c.Month);
        public int Month
        {
            get { return GetProperty(MonthProperty); }
            set { SetProperty(MonthProperty, value); }
        }

        public static readonly PropertyInfo<string> OrgProperty =
        RegisterProperty<string>(c => c.Org);
        public string Org
        {
            get { return GetProperty(OrgProperty); }
            set { SetProperty(OrgProperty, value); }
        }

        public static readonly PropertyInfo<int> MilesProperty =
        RegisterProperty<int>(c => c.Miles);
        public int Miles
        {
            get { return GetProperty(MilesProperty); }
            set { SetProperty(MilesProperty, value); }
        }

        public static readonly PropertyInfo<decimal> MilesChargeProperty =
        RegisterProperty<decimal>(c => c.MilesCharge);
        public decimal MilesCharge
        {
            get { return GetProperty(MilesChargeProperty); }
            set { SetProperty(MilesChargeProperty, value); }
        }

        public static readonly PropertyInfo<decimal> DaysProperty =
        RegisterProperty<decimal>(c => c.Days);
        public decimal Days
        {
            get { return GetProperty(DaysProperty); }
            set { SetProperty(DaysProperty, value); }
        }

        public static readonly PropertyInfo<decimal> DaysChargeProperty =
        RegisterProperty<decimal>(c => c.DaysCharge);
        public decimal DaysCharge
        {
            get { return GetProperty(DaysChargeProperty); }
            set { SetProperty(DaysChargeProperty, value); }
        }

        public static readonly PropertyInfo<string> DriverProperty =
        RegisterProperty<string>(c => c.Driver);
        public string Driver
        {
            get { return GetProperty(DriverProperty); }
            set { SetProperty(DriverProperty, value); }
        }

        public static readonly PropertyInfo<string> DefaultOrgProperty =
        RegisterProperty<string>(c => c.DefaultOrg);
        public string DefaultOrg
        {
            get { return GetProperty(DefaultOrgProperty); }
            set { SetProperty(DefaultOrgProperty, value); }
        }

        public static readonly PropertyInfo<DateTime> CreatedDateProperty =
        RegisterProperty<DateTime>(c => c.CreatedDate);
        public DateTime CreatedDate
        {
            get { return GetProperty(CreatedDateProperty); }
            private set { LoadProperty(CreatedDateProperty, value); }
        }

        /// <summary>
        /// Checksum of the fields taken after insert; NotUndoable keeps it out of undo snapshots.
        /// </summary>
        [NotUndoable()]
        public static readonly PropertyInfo<uint> Crc32Property =
        RegisterProperty<uint>(c => c.Crc32);
        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
            private set { LoadProperty(Crc32Property, value); }
        }

        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Month must lie in 1..12; a new object starts at 0, so it stays invalid until a month
            // is set, and 13 breaks the MaxValue rule.
            BusinessRules.AddRule(new MinValue<int>(MonthProperty, 1));
            BusinessRules.AddRule(new MaxValue<int>(MonthProperty, 12));
        }

        #endregion

        #region Constructor

        private AssetOrgUtilization() { /* require use of factory method */ }
        /// <summary>
        /// MarkOld flags the object as already stored, so a later Save does not treat it as new.
        /// </summary>
        internal AssetOrgUtilization(NullableDataReader rdr)
        {
            MarkOld();
        }

        #endregion

        #region Private Properties

        protected override object GetIdValue()
        {
            return ReadProperty(OrgUtilizationIDProperty);
        }

        #endregion

        #region Factory Methods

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

        /// <summary>
        /// Creation goes through DataPortal.Create, which reaches the RunLocal DataPortal_Create
        /// below.
        /// </summary>
        public static AssetOrgUtilization NewAssetOrgUtilization()
        {
            if (!CanAddObject()) { throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetOrgUtilization")); }
            return DataPortal.Create<AssetOrgUtilization>();
        }

        /// <summary>
        /// Checks run for deleted, then new, then every save; with all Can* methods returning true,
        /// base.Save decides the outcome and rejects an object whose rules are broken.
        /// </summary>
        public new AssetOrgUtilization Save()
        {
            if (IsDeleted && !CanDeleteObject()) { throw new SecurityException(string.Format(ExceptionResources.ObjectDeleteNotAllowed, "AssetOrgUtilization")); }
            if (IsNew && !CanAddObject()) { throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetOrgUtilization")); }
            if (!CanEditObject()) { throw new SecurityException(string.Format(ExceptionResources.ObjectUpdateNotAllowed, "AssetOrgUtilization")); }
            return base.Save();
        }

        #endregion

        #region Data Access

        /// <summary>
        /// RunLocal keeps creation on the calling side without a data portal round trip;
        /// CheckObjectRules evaluates the Month rules at once, so a new object reports Month 0 as
        /// broken.
        /// </summary>
        [RunLocal]
        private void DataPortal_Create()
        {
            CheckObjectRules();
        }

        /// <summary>
        /// TransactionScope runs the insert inside an ambient transaction opened around the data
        /// portal call.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {

            {
                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // BypassPropertyChecks lets the private setters below load the results without
                    // authorization or rule checks.
                    using (BypassPropertyChecks)
                    {
                        const string commandText = "asset.OrgUtilizationInsert";
                        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, commandText))
                        {
                            SetValues(ctx, cmd);
                            // The output parameter for the generated ID is added after the values
                            // and read back by name once the procedure has run.
                            cmd.Parameters.Add(ctx.CreateOutParameter("@p_OrgUtilizationID", DbType.Int32));
                            Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetOrgUtilizationNew, this);
                            OrgUtilizationID = (int)cmd.Parameters["@p_OrgUtilizationID"].Value;
                            // The checksum is computed after the ID is loaded, so it covers the
                            // stored state including the new ID.
                            Crc32 = Function.GetChecksum(FieldManager);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds one input parameter per editable field, reading through the public properties
        /// inside BypassPropertyChecks so authorization does not block the reads; OrgUtilizationID,
        /// CreatedDate and Crc32 are not sent.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", AssetID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_Year", Year));
                cmd.Parameters.Add(ctx.CreateParameter("@p_Month", Month));
                cmd.Parameters.Add(ctx.CreateParameter("@p_Org", Org));
                cmd.Parameters.Add(ctx.CreateParameter("@p_Miles", Miles));
                cmd.Parameters.Add(ctx.CreateParameter("@p_MilesCharge", MilesCharge));
                cmd.Parameters.Add(ctx.CreateParameter("@p_Days", Days));
                cmd.Parameters.Add(ctx.CreateParameter("@p_DaysCharge", DaysCharge));
                cmd.Parameters.Add(ctx.CreateParameter("@p_Driver", Driver));
                cmd.Parameters.Add(ctx.CreateParameter("@p_DefaultOrg", DefaultOrg));
            }
        }

        #endregion
    }
}
