/*
 * Represents one preventive-maintenance cycle of an incoming asset and writes it to the database
 * as a meter, fuel or date cycle. The parent list gets instances in two ways. It can create them
 * through the factories, which suppress rule checking, or build them from a data reader row, which
 * marks them as existing children. On save, the list calls Insert for new items and Update for
 * dirty ones. Each call turns rule checking back on, picks one stored procedure by checking
 * AssetMeterID, then FuelID, then DateCycleID, and fills the shared parameters through SetValues.
 * Dates are held in UTC and read back in local time.
 */
using System;
using System.Security;
using Csla;
using Csla.Rules;
using Csla.Rules.CommonRules;
using ExceptionResources = FASTER.Application.Common.ExceptionResources;
using Function = FASTER.Application.Common.Function;
using NullableDataReader = FASTER.Application.Common.NullableDataReader;
using ZennotiaConnectionManager = FASTER.Application.Common.ZennotiaConnectionManager;
using CommandWrapper = FASTER.Application.Common.CommandWrapper;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// This is the child item within the IncomingAssetPmCycleList. This class inherits from BusinessBase
    /// </summary>
    [Serializable]
    public class IncomingAssetPmCycle : BusinessBase<IncomingAssetPmCycle>
    {
        /// <summary>  This is the primary key that uniquely identifies the object.</summary>
        public int AssetPmID
        {
            get { return GetProperty(AssetPmIDProperty); }
            set { SetProperty(AssetPmIDProperty, value); }
        }

        /// <summary>  This is the OwnerAsset.AssetID.</summary>
        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        /// <summary>A string indicating the preventive maintenance task.</summary>
        public string Pm
        {
            get { return GetProperty(PmProperty); }
            set { SetProperty(PmProperty, value); }
        }

        /// <summary>Identifies whether the Asset pm has a DateCycle</summary>
        public int? DateCycleID
        {
            get { return GetProperty(DateCycleIDProperty); }
            set { SetProperty(DateCycleIDProperty, value); }
        }

        /// <summary>It is the frequency at which the preventive maintenance must be performed</summary>
        public int PmLength
        {
            get { return GetProperty(PmLengthProperty); }
            set { SetProperty(PmLengthProperty, value); }
        }

        /// <summary>The last date that this pm was performed</summary>
        public DateTime? PmDatePreviousDate
        {
            // The value is stored in UTC and converted to local time when read, and the setter
            // converts back to UTC, so callers work in local time while the stored value stays in
            // UTC.
            get { return Function.ToLocalTime(GetProperty(PmDatePreviousDateProperty)); }
            set { SetProperty(PmDatePreviousDateProperty, Function.ToUtc(value)); }
        }

        /// <summary>The hours or miles at which the pm was done previously.  This  property is  null when the asset pm does not have a meter cycle.</summary>
        public int? PmPrevious
        {
            get { return GetProperty(PmPreviousProperty); }
            set { SetProperty(PmPreviousProperty, value); }
        }

        /// <summary>Identifies whether the Asset pm has a Meter</summary>
        public int? AssetMeterID
        {
            // Any non-null value selects the meter branch in Insert and Update, ahead of FuelID
            // and DateCycleID. Insert may replace it with the ID of a matching incoming meter
            // before writing.
            get { return GetProperty(AssetMeterIDProperty); }
            set { SetProperty(AssetMeterIDProperty, value); }
        }

        /// <summary>Identifies whether the Asset pm has a Fuel</summary>
        public int? FuelID
        {
            get { return GetProperty(FuelIDProperty); }
            set { SetProperty(FuelIDProperty, value); }
        }

        /// <summary>Is this pm fuel cycle due</summary>
        public bool IsPmFuelCycleDue
        {
            // Sent only to the fuel-cycle insert and update procedures.
            get { return GetProperty(IsPmFuelCycleDueProperty); }
            set { SetProperty(IsPmFuelCycleDueProperty, value); }
        }

        /// <summary>Identifies the type of cycle, either meter, date, or fuel cycle.</summary>
        public string PmCycleTypeDesc
        {
            // This read-only property, like PmCycleLength, Previous and Next, gets its value only
            // from Fetch and is never set anywhere else in this class.
            get { return GetProperty(PmCycleTypeDescProperty); }
        }

        /// <summary>It is the frequency at which the preventive maintenance must be performed</summary>
        public int PmCycleLength
        {
            get { return GetProperty(PmCycleLengthProperty); }
        }

        /// <summary>As a concatinated string, the value of the previous meter or date</summary>
        public string Previous
        {
            get { return GetProperty(PreviousProperty); }
        }

        /// <summary>As a concatinated string, the value of the next meter or date due</summary>
        public string Next
        {
            get { return GetProperty(NextProperty); }
        }

        /// <summary>Identifies the type of cycle, either meter, date, or fuel cycle.</summary>
        public int PmCycleType
        {
            // Insert also treats this value as a meter type and matches it against the incoming
            // asset's meters.
            get { return GetProperty(PmCycleTypeProperty); }
            set { SetProperty(PmCycleTypeProperty, value); }
        }

        /// <summary>
        /// Registered property metadata backing the accessors above; the second argument is the
        /// friendly name CSLA shows in broken-rule messages.
        /// </summary>
        private static readonly PropertyInfo<int> AssetPmIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AssetPmID", "Asset Pm ID"));
        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AssetID", "Asset ID"));
        private static readonly PropertyInfo<string> PmProperty = RegisterProperty<string>(new PropertyInfo<string>("Pm", "Pm"));
        private static readonly PropertyInfo<int?> DateCycleIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("DateCycleID", "Date Cycle ID"));
        private static readonly PropertyInfo<int> PmLengthProperty = RegisterProperty<int>(new PropertyInfo<int>("PmLength", "Pm Length"));
        private static readonly PropertyInfo<DateTime?> PmDatePreviousDateProperty = RegisterProperty<DateTime?>(new PropertyInfo<DateTime?>("PmDatePreviousDate", "Pm Date Previous Date"));
        private static readonly PropertyInfo<int?> PmPreviousProperty = RegisterProperty<int?>(new PropertyInfo<int?>("PmPrevious", "Pm Previous"));
        private static readonly PropertyInfo<int?> AssetMeterIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("AssetMeterID", "Asset Meter ID"));
        private static readonly PropertyInfo<int?> FuelIDProperty = RegisterProperty<int?>(new PropertyInfo<int?>("FuelID", "Fuel ID"));
        private static readonly PropertyInfo<bool> IsPmFuelCycleDueProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsPmFuelCycleDue", "Is Pm Fuel Cycle Due"));
        private static readonly PropertyInfo<string> PmCycleTypeDescProperty = RegisterProperty<string>(new PropertyInfo<string>("PmCycleTypeDesc", "Pm Cycle Type Description"));
        private static readonly PropertyInfo<int> PmCycleLengthProperty = RegisterProperty<int>(new PropertyInfo<int>("PmCycleLength", "Pm Cycle Length"));
        private static readonly PropertyInfo<string> PreviousProperty = RegisterProperty<string>(new PropertyInfo<string>("Previous", "Previous"));
        private static readonly PropertyInfo<string> NextProperty = RegisterProperty<string>(new PropertyInfo<string>("Next", "Next"));
        private static readonly PropertyInfo<int> PmCycleTypeProperty = RegisterProperty<int>(new PropertyInfo<int>("PmCycleType", "Pm Cycle Type"));

        /// <summary>Add business rules to appear in the client</summary>
        protected override void AddBusinessRules()
        {
            base.AddBusinessRules();
            // Pm must be present and at most one character long. For objects made by the factories
            // these rules stay suppressed until Insert or Update turns checking back on.
            BusinessRules.AddRule(new Required(PmProperty));
            BusinessRules.AddRule(new MaxLength(PmProperty, 1));
        }

        #region Constructor

        /// <summary>
        /// The data portal factories need this parameterless constructor.
        /// </summary>
        private IncomingAssetPmCycle()
        {
        }

        /// <summary>
        /// Builds an existing child from the reader's current row. Calling MarkOld after Fetch
        /// leaves the object neither new nor dirty, so the list's Insert skips it and its Update
        /// reaches it only after a later edit.
        /// </summary>
        internal IncomingAssetPmCycle(NullableDataReader dr)
        {
            MarkAsChild();
            Fetch(dr);
            MarkOld();
        }

        /// <summary>  This is an override of the id</summary>
        protected override object GetIdValue()
        {
            // Identity is AssetPmID alone, so every object whose ID has not been loaded shares the
            // default value 0 and compares equal to the others.
            return ReadProperty(AssetPmIDProperty);
        }

        #endregion

        #region Private Methods

        /// <summary>Returns whether the user has an AssetPmCycle.Add() property</summary>
        public static bool CanAddObject()
        {
            // This and the other Can methods return true unconditionally, so the SecurityException
            // checks in the factories never throw.
            return true;
        }

        /// <summary>Returns whether the user has an AssetPmCycle.Get() property</summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>Returns whether the user has an AssetPmCycle.Delete() property</summary>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>Returns whether the user has an AssetPmCycle.Edit() property</summary>
        public static bool CanEditObject()
        {
            return true;
        }

        #endregion

        #region Factory Methods

        /// <summary>Special processing when the class is initiallized by the factory method on the list save process</summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // RunLocal keeps creation on the client. Rule checking is switched off so a blank Pm
            // is not reported as broken until the save path switches it back on.
            BusinessRules.SuppressRuleChecking = true;
        }

        [RunLocal]
        protected override void Child_Create()
        {
            // Does the same as DataPortal_Create for objects made through DataPortal.CreateChild.
            BusinessRules.SuppressRuleChecking = true;
        }

        public static IncomingAssetPmCycle NewAssetPmCycle()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAssetPmCycle"));
            // Creates the object through DataPortal.Create rather than as a child; the list's
            // AddPm uses this factory.
            return DataPortal.Create<IncomingAssetPmCycle>();
        }

        public static IncomingAssetPmCycle NewChildAssetPmCycle()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAssetPmCycle"));
            // Creates the object as a child through DataPortal.CreateChild, which runs
            // Child_Create.
            return DataPortal.CreateChild<IncomingAssetPmCycle>();
        }

        #endregion

        #region Data Access - Fetch

        /// <summary>Copies the values from the NullableDataReader to the object.</summary>
        private void Fetch(NullableDataReader rdr)
        {
            // Loads only the cycle type, length, ID, display strings and fuel-due flag. Previous
            // and Next use the nullable string getter because the row may hold null there; the
            // other columns use the plain getters.
            LoadProperty(PmCycleTypeProperty, rdr.GetInt32("PmCycleType"));
            LoadProperty(PmCycleLengthProperty, rdr.GetInt32("PmCycleLength"));
            LoadProperty(AssetPmIDProperty, rdr.GetInt32("AssetPmID"));
            LoadProperty(PreviousProperty, rdr.GetNullableString("Previous"));
            LoadProperty(NextProperty, rdr.GetNullableString("Next"));
            LoadProperty(PmCycleTypeDescProperty, rdr.GetString("PmCycleTypeDesc"));
            LoadProperty(IsPmFuelCycleDueProperty, rdr.GetBoolean("IsPmFuelCycleDue"));
        }

        #endregion

        #region Data Access - Insert

        /// <summary>Insert the object into the database</summary>
        internal void Insert(int incomingAssetID, int assetPmID, IncomingAssetMeterList incomingAssetMeterList)
        {
            // Saves a new cycle under the assetPmID supplied by the parent, not this object's own
            // AssetPmID. The connection stays open for the rule check and the single command
            // below.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Lifts the suppression set at creation so the object rules are evaluated before
                // anything is written.
                BusinessRules.SuppressRuleChecking = false;
                CheckObjectRules();

                // The branch order matters: meter is tried first, then fuel, then date, so only
                // one procedure runs even if several IDs are set. If none is set, no command runs,
                // but MarkOld still runs at the end.
                if (ReadProperty(AssetMeterIDProperty) != null)
                {
                    // The first meter whose MeterTypeID equals the cycle type gives its
                    // IncomingAssetMeterID to AssetMeterID. For example, a cycle of type 2 takes
                    // the ID of the first meter of type 2. If no meter matches, the existing
                    // AssetMeterID is sent.
                    int meterTypeID = ReadProperty(PmCycleTypeProperty);

                    foreach (IncomingAssetMeter iam in incomingAssetMeterList)
                    {
                        if (meterTypeID.Equals(iam.MeterTypeID))
                        {
                            LoadProperty(AssetMeterIDProperty, iam.IncomingAssetMeterID);
                            break;
                        }
                    }

                    using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetPmMeterCycleInsert"))
                    {
                        SetValues(ctx, cmd, assetPmID);
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", ReadProperty(AssetMeterIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PmPrevious", ReadProperty(PmPreviousProperty)));
                        // The next reading is previous plus length, for example 1000 + 250 = 1250.
                        // Because PmPrevious is nullable, a null previous gives a null next.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PmNext", ReadProperty(PmPreviousProperty) + ReadProperty(PmLengthProperty)));

                        // Passes the affected-row count from ExecuteNonQuery, this object and the
                        // meter-cycle insert message to Function.CheckRowsAffected.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetPmMeterCycleNew, this);
                    }
                }
                else if (ReadProperty(FuelIDProperty) != null)
                {
                    // Runs only when AssetMeterID is null and FuelID is set.
                    using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetPmFuelCycleInsert"))
                    {
                        SetValues(ctx, cmd, assetPmID);
                        cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", ReadProperty(FuelIDProperty)));
                        // Fuel cycles also carry the incoming asset ID and the fuel-due flag,
                        // which the meter and date procedures do not receive.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", incomingAssetID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PmPrevious", ReadProperty(PmPreviousProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PmNext", ReadProperty(PmPreviousProperty) + ReadProperty(PmLengthProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IsPmFuelCycleDue", ReadProperty(IsPmFuelCycleDueProperty)));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetPmFuelCycleNew, this);
                    }
                }
                else if (ReadProperty(DateCycleIDProperty) != null)
                {
                    // Reached only when neither a meter ID nor a fuel ID is set.
                    using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetPmDateCycleInsert"))
                    {
                        SetValues(ctx, cmd, assetPmID);
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", ReadProperty(DateCycleIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PmDatePreviousDate", ReadProperty(PmDatePreviousDateProperty)));
                        // With a previous date, the stored UTC value is turned into local time for
                        // CalculateNextDate and the result is converted back to UTC. Without one,
                        // CalculateNextDate receives null and its result is passed on unconverted.
                        if (ReadProperty(PmDatePreviousDateProperty) != null)
                            cmd.Parameters.Add(ctx.CreateParameter("@p_PmDateNextDate", Function.ToUtc(Convert.ToDateTime(Function.CalculateNextDate(ReadProperty(DateCycleIDProperty), Function.ToLocalTime(ReadProperty(PmDatePreviousDateProperty)), ReadProperty(PmLengthProperty))))));
                        else
                            cmd.Parameters.Add(ctx.CreateParameter("@p_PmDateNextDate", Function.CalculateNextDate(ReadProperty(DateCycleIDProperty), ReadProperty(PmDatePreviousDateProperty), ReadProperty(PmLengthProperty))));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetPmDateCycleNew, this);
                    }
                }
            }
            // This sits after the connection block, so MarkOld runs only once the command has
            // returned; an exception thrown above leaves the object new.
            MarkOld();
        }

        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd, int assetPmID)
        {
            // These parameters are shared by every cycle procedure: the current user's identity
            // name, the parent's assetPmID and PmLength.
            cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
            cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", assetPmID));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PmLength", ReadProperty(PmLengthProperty)));
        }

        #endregion

        #region Data Access - Update

        /// <summary>Update the object into the database.</summary>
        internal void Update(int incomingAssetID, int assetPmID)
        {
            // Uses the same branch order and parameters as Insert but calls the update procedures.
            // It skips the meter lookup, so AssetMeterID is sent as it is.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                BusinessRules.SuppressRuleChecking = false;
                CheckObjectRules();

                if (ReadProperty(AssetMeterIDProperty) != null)
                {
                    using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetPmMeterCycleUpdate"))
                    {
                        SetValues(ctx, cmd, assetPmID);
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", ReadProperty(AssetMeterIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PmPrevious", ReadProperty(PmPreviousProperty)));
                        // Uses the same next-reading sum as Insert: previous plus length, or null
                        // when previous is null.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PmNext", ReadProperty(PmPreviousProperty) + ReadProperty(PmLengthProperty)));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetPmMeterCycleUpdate, this);
                    }
                }
                else if (ReadProperty(FuelIDProperty) != null)
                {
                    using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetPmFuelCycleUpdate"))
                    {
                        SetValues(ctx, cmd, assetPmID);
                        cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", ReadProperty(FuelIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", incomingAssetID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PmPrevious", ReadProperty(PmPreviousProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PmNext", ReadProperty(PmPreviousProperty) + ReadProperty(PmLengthProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IsPmFuelCycleDue", ReadProperty(IsPmFuelCycleDueProperty)));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetPmFuelCycleUpdate, this);
                    }
                }
                else if (ReadProperty(DateCycleIDProperty) != null)
                {
                    using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetPmDateCycleUpdate"))
                    {
                        SetValues(ctx, cmd, assetPmID);
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", ReadProperty(DateCycleIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_PmDatePreviousDate", ReadProperty(PmDatePreviousDateProperty)));
                        // Handles dates the same way as Insert: the local-time round trip happens
                        // only when a previous date exists.
                        if (ReadProperty(PmDatePreviousDateProperty) != null)
                            cmd.Parameters.Add(ctx.CreateParameter("@p_PmDateNextDate", Function.ToUtc(Convert.ToDateTime(Function.CalculateNextDate(ReadProperty(DateCycleIDProperty), Function.ToLocalTime(ReadProperty(PmDatePreviousDateProperty)), ReadProperty(PmLengthProperty))))));
                        else
                            cmd.Parameters.Add(ctx.CreateParameter("@p_PmDateNextDate", Function.CalculateNextDate(ReadProperty(DateCycleIDProperty), ReadProperty(PmDatePreviousDateProperty), ReadProperty(PmLengthProperty))));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetPmDateCycleUpdate, this);
                    }
                }
            }
        }

        #endregion
    }
}
