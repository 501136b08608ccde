/*
 * Holds one Sa record of an incoming asset as a CSLA business object and writes it to the database
 * through stored procedures. An instance comes from the factory methods, which leave an empty
 * cycle list. It can also come from the internal constructor, which loads a reader row and then
 * fills the cycle list by AssetID. Insert and Update each open their own connection context. They
 * pick one procedure by testing AssetMeterID, then FuelID, then DateCycleID, in that order. Dates
 * are kept in UTC inside the field manager and shown in local time through the public properties.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Net;
using System.Security;
using System.Collections.Generic;
using System.Text;

using Csla;
using Csla.Data;

using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// Serializable so CSLA can copy it across the data portal; GetIdValue keys it by AssetSaID.
    /// </summary>
    [Serializable()]
    public class IncomingAssetSa : BusinessBase<IncomingAssetSa>
    {
        #region Fields

        /// <summary>
        /// AssetSaID has only a getter; it is set only by Fetch or from the insert procedure's
        /// output parameter.
        /// </summary>
        private static PropertyInfo<int> AssetSaIDProperty = RegisterProperty<int>(typeof(IncomingAssetSa), new PropertyInfo<int>("AssetSaID", "Asset Sa ID"));
        private static PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(typeof(IncomingAssetSa), new PropertyInfo<int>("AssetID", "Asset ID"));
        private static PropertyInfo<int> SaIDProperty = RegisterProperty<int>(typeof(IncomingAssetSa), new PropertyInfo<int>("SaID", "Sa ID"));
        private static PropertyInfo<string> SaProperty = RegisterProperty<string>(typeof(IncomingAssetSa), new PropertyInfo<string>("Sa", "Sa"));
        /// <summary>
        /// DateCycleID, FuelID and AssetMeterID are nullable, and which one is non-null decides the
        /// procedure Insert and Update call.
        /// </summary>
        private static PropertyInfo<int?> DateCycleIDProperty = RegisterProperty<int?>(typeof(IncomingAssetSa), new PropertyInfo<int?>("DateCycleID", "Date Cycle ID"));
        private static PropertyInfo<int> SaLengthProperty = RegisterProperty<int>(typeof(IncomingAssetSa), new PropertyInfo<int>("SaLength", "Sa Length"));
        /// <summary>
        /// Holds the previous date in UTC; the public property converts on each get and set, while
        /// ReadProperty in this class sees the raw UTC value.
        /// </summary>
        private static PropertyInfo<DateTime?> SaDatePreviousDateProperty = RegisterProperty<DateTime?>(typeof(IncomingAssetSa), new PropertyInfo<DateTime?>("SaDatePreviousDate", "SaDate Previous Date"));
        private static PropertyInfo<int?> SaPreviousProperty = RegisterProperty<int?>(typeof(IncomingAssetSa), new PropertyInfo<int?>("SaPrevious", "Sa Previous"));
        private static PropertyInfo<int?> AssetMeterIDProperty = RegisterProperty<int?>(typeof(IncomingAssetSa), new PropertyInfo<int?>("AssetMeterID", "Asset Meter ID"));
        /// <summary>
        /// Registered through a lambda, so the property name comes from MeterTypeID itself instead
        /// of a string literal.
        /// </summary>
        private static PropertyInfo<int> MeterTypeIDProperty = RegisterProperty<int>(c => c.MeterTypeID);
        private static PropertyInfo<int?> FuelIDProperty = RegisterProperty<int?>(typeof(IncomingAssetSa), new PropertyInfo<int?>("FuelID", "Fuel ID"));
        private static PropertyInfo<DateTime?> SaDateNextDateProperty = RegisterProperty<DateTime?>(typeof(IncomingAssetSa), new PropertyInfo<DateTime?>("SaDateNextDate", "SaDate Next Date"));
        private static PropertyInfo<int?> SaNextProperty = RegisterProperty<int?>(typeof(IncomingAssetSa), new PropertyInfo<int?>("SaNext", "Sa Next"));
        private static PropertyInfo<string> DateCycleDescProperty = RegisterProperty<string>(typeof(IncomingAssetSa), new PropertyInfo<string>("DateCycleDesc", "Date Cycle Description"));
        private static PropertyInfo<string> FuelDescProperty = RegisterProperty<string>(typeof(IncomingAssetSa), new PropertyInfo<string>("FuelDesc", "Fuel Description"));
        private static PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(typeof(IncomingAssetSa), new PropertyInfo<string>("MeterDesc", "Meter Description"));
        /// <summary>
        /// Child list of cycle rows, created empty by both create methods or by Fetch, then filled
        /// by Fetch; the public property is read-only.
        /// </summary>
        private static PropertyInfo<IncomingAssetSaCycleList> AssetSaCycleListProperty = RegisterProperty<IncomingAssetSaCycleList>(typeof(IncomingAssetSa), new PropertyInfo<IncomingAssetSaCycleList>("AssetSaCycleList", "Asset Sa Cycle List"));
        #endregion
        #region Business Methods

        public int AssetSaID
        {
            get { return GetProperty(AssetSaIDProperty); }
        }

        public int AssetID
        {
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        public int SaID
        {
            get { return GetProperty(SaIDProperty); }
            set { SetProperty(SaIDProperty, value); }
        }

        public string Sa
        {
            get { return GetProperty(SaProperty); }
            set { SetProperty(SaProperty, value); }
        }

        public int? DateCycleID
        {
            get { return GetProperty(DateCycleIDProperty); }
            set { SetProperty(DateCycleIDProperty, value); }
        }

        public int SaLength
        {
            get { return GetProperty(SaLengthProperty); }
            set { SetProperty(SaLengthProperty, value); }
        }

        public DateTime? SaDatePreviousDate
        {
            // Converts stored UTC to local time on read and local to UTC on write, so callers work
            // in local time.
            get { return Function.ToLocalTime(GetProperty(SaDatePreviousDateProperty)); }
            set { SetProperty(SaDatePreviousDateProperty, Function.ToUtc(value)); }
        }

        public int? SaPrevious
        {
            get { return GetProperty(SaPreviousProperty); }
            set { SetProperty(SaPreviousProperty, value); }
        }

        public int? AssetMeterID
        {
            get { return GetProperty(AssetMeterIDProperty); }
            set { SetProperty(AssetMeterIDProperty, value); }
        }

        public int MeterTypeID
        {
            get { return GetProperty(MeterTypeIDProperty); }
            set { SetProperty(MeterTypeIDProperty, value); }
        }

        public int? FuelID
        {
            get { return GetProperty(FuelIDProperty); }
            set { SetProperty(FuelIDProperty, value); }
        }

        public DateTime? SaDateNextDate
        {
            get { return Function.ToLocalTime(GetProperty(SaDateNextDateProperty)); }
            set { SetProperty(SaDateNextDateProperty, Function.ToUtc(value)); }
        }

        public int? SaNext
        {
            get { return GetProperty(SaNextProperty); }
            set { SetProperty(SaNextProperty, value); }
        }

        public string DateCycleDesc
        {
            get { return GetProperty(DateCycleDescProperty); }
            set { SetProperty(DateCycleDescProperty, value); }
        }

        public string FuelDesc
        {
            get { return GetProperty(FuelDescProperty); }
            set { SetProperty(FuelDescProperty, value); }
        }

        public string MeterDesc
        {
            get { return GetProperty(MeterDescProperty); }
            set { SetProperty(MeterDescProperty, value); }
        }

        public IncomingAssetSaCycleList AssetSaCycleList
        {
            get { return GetProperty(AssetSaCycleListProperty); }
        }

        #endregion

        #region Constructor
        private IncomingAssetSa()
        { /* require use of factory methods */ }

        /// <summary>
        /// Builds an existing child from the reader's current row: MarkAsChild ties it to a parent,
        /// Fetch loads the fields, and MarkOld last makes it report as not new and unchanged.
        /// </summary>
        internal IncomingAssetSa(NullableDataReader dr)
        {
            MarkAsChild();
            Fetch(dr);
            MarkOld();
        }
        #endregion

        #region Overrides
        /// <summary>
        /// CSLA uses this value as the object's identity; a created, unsaved object reports 0
        /// because AssetSaID is never loaded until insert.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(AssetSaIDProperty);
        }
        #endregion

        #region Authorization Rules

        #region CanGetObject

        /// <summary>
        /// All four authorization checks return true, so every caller may add, get, delete and
        /// edit.
        /// </summary>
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
        #endregion

        #endregion

        #region Factory Methods

        /// <summary>
        /// Creates a root instance through the data portal, which runs DataPortal_Create on the
        /// calling side because of RunLocal.
        /// </summary>
        public static IncomingAssetSa NewAssetSa()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAssetSa"));
            return DataPortal.Create<IncomingAssetSa>();
        }

        /// <summary>
        /// Child variant: DataPortal.CreateChild runs Child_Create instead, for objects held in a
        /// parent's collection.
        /// </summary>
        public static IncomingAssetSa NewChildAssetSa()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAssetSa"));
            return DataPortal.CreateChild<IncomingAssetSa>();
        }



        #region Data Access

        #region DataPortal Methods

        /// <summary>
        /// Gives the object an empty cycle list so AssetSaCycleList is not null after creation,
        /// then runs object-level rules.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            LoadProperty(AssetSaCycleListProperty, IncomingAssetSaCycleList.NewAssetSaCycleList());
            CheckObjectRules();
        }

        /// <summary>
        /// Same setup as DataPortal_Create, reached through the CreateChild path.
        /// </summary>
        [RunLocal]
        protected override void Child_Create()
        {
            LoadProperty(AssetSaCycleListProperty, IncomingAssetSaCycleList.NewAssetSaCycleList());
            CheckObjectRules();
        }


        #endregion

        #region Fetch
        /// <summary>
        /// Loads only the four key columns; meter, fuel, date and description properties keep their
        /// defaults, null or 0.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AssetSaIDProperty, rdr.GetInt32("AssetSaID"));
            LoadProperty(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty(SaIDProperty, rdr.GetInt32("SaID"));
            LoadProperty(SaProperty, rdr.GetString("Sa"));
            // The constructor path runs no create method, so the list is made here before it is
            // filled.
            if (ReadProperty(AssetSaCycleListProperty) == null)
                LoadProperty(AssetSaCycleListProperty, IncomingAssetSaCycleList.NewAssetSaCycleList());
            // The list is queried by AssetID, not AssetSaID; the rows returned are appended to
            // what the list already holds.
            ReadProperty(AssetSaCycleListProperty).Fetch(ReadProperty(AssetIDProperty));

        }

        #endregion

        #region Insert
        /// <summary>
        /// Inserts under incomingAssetID using one of three procedures; if AssetMeterID, FuelID and
        /// DateCycleID are all null, nothing is written and AssetSaID stays 0.
        /// </summary>
        internal void Insert(int incomingAssetID, IncomingAssetMeterList incomingAssetMeterList)
        {
            // GetMultiTennantManager supplies the connection context for this call, and the using
            // block disposes it when the insert ends.
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                if (ReadProperty(AssetMeterIDProperty) != null)
                {
                    // Replaces AssetMeterID with the IncomingAssetMeterID of the first listed
                    // meter whose MeterTypeID matches. For example, type 2 with meters (type 1, id
                    // 40) and (type 2, id 41) gives 41. If nothing matches, the current value is
                    // kept.
                    int meterTypeID = ReadProperty(MeterTypeIDProperty);
                    foreach (IncomingAssetMeter item in incomingAssetMeterList)
                        if (meterTypeID.Equals(item.MeterTypeID))
                        {
                            LoadProperty(AssetMeterIDProperty, item.IncomingAssetMeterID);
                            break;
                        }

                    // SetValues adds @p_SaID and @p_SaLength; the branch then adds its own
                    // parameters by name.
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaWithMeterCycleInsert"))
                    {
                        SetValues(ctx, cmd);
                        // Output parameter the procedure fills with the new row's ID, read back
                        // after ExecuteNonQuery.
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetSaID", DbType.Int32));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", incomingAssetID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", ReadProperty(AssetMeterIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SaPrevious", ReadProperty(SaPreviousProperty)));
                        // The next value is previous plus length, e.g. 1000 + 250 = 1250; if
                        // SaPrevious is null, the lifted int? addition gives null.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SaNext", ReadProperty(SaPreviousProperty) + ReadProperty(SaLengthProperty)));

                        // Hands the affected-row count, the meter-insert message resource and this
                        // object to CheckRowsAffected.
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.AssetSaMeterCycleNew, this);

                        // The unboxing cast needs the procedure to have set the output; a DBNull
                        // value would throw InvalidCastException.
                        LoadProperty(AssetSaIDProperty, (int)cmd.Parameters["@p_AssetSaID"].Value);
                    }
                }
                else if (ReadProperty(FuelIDProperty) != null)
                {
                    // Reached only when no meter ID is set; SaNext is computed the same way as in
                    // the meter branch.
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaWithFuelCycleInsert"))
                    {
                        SetValues(ctx, cmd);
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetSaID", DbType.Int32));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", incomingAssetID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", ReadProperty(FuelIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SaPrevious", ReadProperty(SaPreviousProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SaNext", ReadProperty(SaPreviousProperty) + ReadProperty(SaLengthProperty)));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.AssetSaFuelCycleNew, this);

                        LoadProperty(AssetSaIDProperty, (int)cmd.Parameters["@p_AssetSaID"].Value);
                    }
                }
                else if (ReadProperty(DateCycleIDProperty) != null)
                {
                    // Reached only when neither a meter nor a fuel ID is set.
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaWithDateCycleInsert"))
                    {
                        SetValues(ctx, cmd);
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_AssetSaID", DbType.Int32));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", incomingAssetID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", ReadProperty(DateCycleIDProperty)));
                        // The previous date is passed as stored, in UTC.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SaDatePreviousDate", ReadProperty(SaDatePreviousDateProperty)));
                        // With a previous date, the next date is computed in local time from
                        // cycle, previous date and length, then converted back to UTC to match the
                        // previous date. With none, CalculateNextDate receives null and its result
                        // is passed unconverted.
                        if(ReadProperty(SaDatePreviousDateProperty) != null) 
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SaDateNextDate", Function.ToUtc(Convert.ToDateTime(Function.CalculateNextDate(ReadProperty(DateCycleIDProperty), Function.ToLocalTime(ReadProperty(SaDatePreviousDateProperty)), ReadProperty(SaLengthProperty))))));
                        else cmd.Parameters.Add(ctx.CreateParameter("@p_SaDateNextDate", Function.CalculateNextDate(ReadProperty(DateCycleIDProperty), ReadProperty(SaDatePreviousDateProperty), ReadProperty(SaLengthProperty))));
                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.AssetSaDateCycleNew, this);

                        LoadProperty(AssetSaIDProperty, (int)cmd.Parameters["@p_AssetSaID"].Value);
                    }
                }


            }

        }

        /// <summary>
        /// Adds the two parameters that every insert and update procedure shares.
        /// </summary>
        private void SetValues(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {

            cmd.Parameters.Add(ctx.CreateParameter("@p_SaID", ReadProperty(SaIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_SaLength", ReadProperty(SaLengthProperty)));

        }
        #endregion

        #region Update
        /// <summary>
        /// Uses the same meter, fuel, date order as Insert, keyed by the existing AssetSaID, but
        /// takes AssetMeterID as held without matching it against a meter list.
        /// </summary>
        internal void Update(int incomingAssetID)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                if (ReadProperty(AssetMeterIDProperty) != null)
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaWithMeterCycleUpdate"))
                    {
                        SetValues(ctx, cmd);
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetSaID", ReadProperty(AssetSaIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetMeterID", ReadProperty(AssetMeterIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SaPrevious", ReadProperty(SaPreviousProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SaNext", ReadProperty(SaPreviousProperty) + ReadProperty(SaLengthProperty)));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.AssetSaMeterCycleUpdate, this);

                    }
                }
                else if (ReadProperty(FuelIDProperty) != null)
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaWithFuelCycleUpdate"))
                    {
                        SetValues(ctx, cmd);
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetSaID", ReadProperty(AssetSaIDProperty)));
                        // Of the three update procedures, only the fuel one receives @p_AssetID.
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetID", incomingAssetID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SaPrevious", ReadProperty(SaPreviousProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", ReadProperty(FuelIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SaNext", ReadProperty(SaPreviousProperty) + ReadProperty(SaLengthProperty)));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.AssetSaFuelCycleUpdate, this);
                    }
                }
                else if (ReadProperty(DateCycleIDProperty) != null)
                {
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaWithDateCycleUpdate"))
                    {
                        SetValues(ctx, cmd);
                        cmd.Parameters.Add(ctx.CreateParameter("@p_AssetSaID", ReadProperty(AssetSaIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", ReadProperty(DateCycleIDProperty)));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_SaDatePreviousDate", ReadProperty(SaDatePreviousDateProperty)));
                        // Same local-time next-date calculation, converted back to UTC, as in
                        // Insert.
                        if (ReadProperty(SaDatePreviousDateProperty) != null) cmd.Parameters.Add(ctx.CreateParameter("@p_SaDateNextDate", Function.ToUtc(Convert.ToDateTime(Function.CalculateNextDate(ReadProperty(DateCycleIDProperty), Function.ToLocalTime(ReadProperty(SaDatePreviousDateProperty)), ReadProperty(SaLengthProperty))))));
                        else cmd.Parameters.Add(ctx.CreateParameter("@p_SaDateNextDate", Function.CalculateNextDate(ReadProperty(DateCycleIDProperty), ReadProperty(SaDatePreviousDateProperty), ReadProperty(SaLengthProperty))));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(), false, ExceptionResources.AssetSaDateCycleUpdate, this);
                    }
                }
            }

        }
        #endregion

        #region Delete

        /// <summary>
        /// Deletes by the ID passed in rather than this object's AssetSaID; CheckRowsAffected gets
        /// true here where insert and update pass false.
        /// </summary>
        internal void Delete(int assetSaID)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetSaDelete"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetSaID", assetSaID));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetSaDelete, this);
                }
            }

        }

        #endregion

        #endregion

        #endregion
    }
}
