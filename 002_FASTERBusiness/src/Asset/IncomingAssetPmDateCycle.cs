/*
 * Represents a date-based PM cycle of an incoming asset and inserts it through the date-cycle
 * insert procedure. NewAssetPmDateCycle creates new objects as children, with their rules checked
 * straight away. Insert then writes the cycle, including a next date computed from the previous
 * date and the length, and marks the object old. Dates are kept in UTC and read back in local
 * time.
 */
using System;
using System.Security;
using Csla;
using ExceptionResources = FASTER.Application.Common.ExceptionResources;
using Function = FASTER.Application.Common.Function;
using NullableDataReader = FASTER.Application.Common.NullableDataReader;
using ZennotiaConnectionManager = FASTER.Application.Common.ZennotiaConnectionManager;
using CommandWrapper = FASTER.Application.Common.CommandWrapper;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// This is the child item within the IncomingAssetPmDateCycleList. This class inherits from BusinessBase
    /// </summary>
    [Serializable]
    public class IncomingAssetPmDateCycle : BusinessBase<IncomingAssetPmDateCycle>
    {
        public int AssetPmID
        {
            get { return GetProperty(AssetPmIDProperty); }
            set { SetProperty(AssetPmIDProperty, value); }
        }

        public int DateCycleID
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

        public string DateCycleDesc
        {
            get { return GetProperty(DateCycleDescProperty); }
            set { SetProperty(DateCycleDescProperty, value); }
        }

        public DateTime? PmDatePreviousDate
        {
            // The value is stored in UTC and returned in local time; the setter converts to UTC.
            get { return Function.ToLocalTime(GetProperty(PmDatePreviousDateProperty)); }
            set { SetProperty(PmDatePreviousDateProperty, Function.ToUtc(value)); }
        }

        public DateTime? PmDateNextDate
        {
            get { return Function.ToLocalTime(GetProperty(PmDateNextDateProperty)); }
            // Uses the same UTC storage and local-time reading as PmDatePreviousDate.
            set { SetProperty(PmDateNextDateProperty, Function.ToUtc(value)); }
        }

        private static readonly PropertyInfo<int> AssetPmIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AssetPmID", "Asset Pm ID"));
        private static readonly PropertyInfo<int> DateCycleIDProperty = RegisterProperty<int>(new PropertyInfo<int>("DateCycleID", "Date Cycle ID"));
        private static readonly PropertyInfo<int> PmLengthProperty = RegisterProperty<int>(new PropertyInfo<int>("PmLength", "Pm Length"));
        private static readonly PropertyInfo<string> DateCycleDescProperty = RegisterProperty<string>(new PropertyInfo<string>("DateCycleDesc", "Date Cycle Description"));
        private static readonly PropertyInfo<DateTime?> PmDatePreviousDateProperty = RegisterProperty<DateTime?>(new PropertyInfo<DateTime?>("PmDatePreviousDate", "PmDate Previous Date"));
        private static readonly PropertyInfo<DateTime?> PmDateNextDateProperty = RegisterProperty<DateTime?>(new PropertyInfo<DateTime?>("PmDateNextDate", "PmDate Next Date"));

        #region Constructor

        private IncomingAssetPmDateCycle()
        {
        }

        /// <summary>
        /// Marks the object as a child that already exists in storage, so it counts as neither new
        /// nor dirty.
        /// </summary>
        internal IncomingAssetPmDateCycle(NullableDataReader rdr)
        {
            MarkAsChild();
            MarkOld();
        }

        /// <summary>  This is an override of the id</summary>
        protected override object GetIdValue()
        {
            // Identity combines both keys. For example, AssetPmID 12 and DateCycleID 3 give
            // "12:3", so two cycles of one PM differ by their date cycle.
            return string.Format("{0}:{1}", ReadProperty(AssetPmIDProperty), ReadProperty(DateCycleIDProperty));
        }

        #endregion

        #region Private Methods

        /// <summary>Returns whether the user has an AssetPmDateCycle.Add() property</summary>
        public static bool CanAddObject()
        {
            // Returns true unconditionally, so NewAssetPmDateCycle never throws SecurityException.
            return true;
        }

        /// <summary>Returns whether the user has an AssetPmDateCycle.Get() property</summary>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>Returns whether the user has an AssetPmDateCycle.Delete() property</summary>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>Returns whether the user has an AssetPmDateCycle.Edit() property</summary>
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
            // Unlike IncomingAssetPmCycle, rules are not suppressed here: they are checked as soon
            // as the object is created, on the client because of RunLocal.
            MarkAsChild();
            CheckObjectRules();
        }

        /// <summary>Creates a new AssetPmDateCycle to be added to the list</summary>
        public static IncomingAssetPmDateCycle NewAssetPmDateCycle()
        {
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAssetPmDateCycle"));
            return DataPortal.Create<IncomingAssetPmDateCycle>();
        }

        #endregion

        #region Data Access - Insert
        /// <summary>Insert the object into the database</summary>
        internal void Insert()
        {
            // Writes the cycle under this object's own AssetPmID, not one passed in by a parent.
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.AssetPmDateCycleInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", ReadProperty(DateCycleIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PmDatePreviousDate", ReadProperty(PmDatePreviousDateProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetPmID", ReadProperty(AssetPmIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PmLength", ReadProperty(PmLengthProperty)));
                    // The next date is computed from the previous date in local time, and the
                    // result is converted back to UTC before it is sent.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_PmDateNextDate", Function.ToUtc(Convert.ToDateTime(Function.CalculateNextDate(ReadProperty(DateCycleIDProperty), Function.ToLocalTime(ReadProperty(PmDatePreviousDateProperty)), ReadProperty(PmLengthProperty))))));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));

                    // MarkOld comes after the row-count check, so the object stays new if that
                    // check throws.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AssetPmDateCycleNew, this);
                    MarkOld();
                }
            }
        }

        #endregion

    }
}
