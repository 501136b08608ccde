using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Business.Asset
{
    /// <summary>
    /// A simple child with commands demonstrating the code expected for an
    /// all-Incoming class (one without children).
    /// </summary>
    [Serializable()]
    public class IncomingAssetWarrantyDateCycle : BusinessBase<IncomingAssetWarrantyDateCycle>
    {
        #region Attribute Properties


        #region AssetWarrantyID
        /// <summary>
        /// Gets or sets the AssetWarrantyID for this class.
        /// </summary>
        /// <value>The AssetWarrantyID.</value>
        public int AssetWarrantyID
        {
            get { return GetProperty(AssetWarrantyIDProperty); }
            set { SetProperty(AssetWarrantyIDProperty, value); }
        }

        /// <summary>
        /// Backing field for <see cref="AssetWarrantyID">AssetWarrantyID</see> property.
        /// </summary>
        /// <returns><c>PropertyInfo{System.Int32}</c>.</returns>
        private static readonly PropertyInfo<int> AssetWarrantyIDProperty = RegisterProperty<int>(typeof(IncomingAssetWarrantyDateCycle), new PropertyInfo<int>("AssetWarrantyID", "Asset Warranty ID"));
        #endregion  AssetWarrantyID

        #region DateCycleID
        /// <summary>
        /// Gets or sets the DateCycleID for this class.
        /// </summary>
        /// <value>The DateCycleID.</value>
        public int DateCycleID
        {
            get { return GetProperty(DateCycleIDProperty); }
            set { SetProperty(DateCycleIDProperty, value); }
        }

        /// <summary>
        /// Backing field for <see cref="DateCycleID">DateCycleID</see> property.
        /// </summary>
        /// <returns><c>PropertyInfo{System.Int32}</c>.</returns>
        private static readonly PropertyInfo<int> DateCycleIDProperty = RegisterProperty<int>(typeof(IncomingAssetWarrantyDateCycle), new PropertyInfo<int>("DateCycleID", "Date Cycle ID"));
        #endregion  DateCycleID

        #region WarrantyLength
        /// <summary>
        /// Gets or sets the WarrantyLength for this class.
        /// </summary>
        /// <value>The WarrantyLength.</value>
        public int WarrantyLength
        {
            get { return GetProperty(WarrantyLengthProperty); }
            set { SetProperty(WarrantyLengthProperty, value); }
        }

        /// <summary>
        /// Backing field for <see cref="WarrantyLength">WarrantyLength</see> property.
        /// </summary>
        /// <returns><c>PropertyInfo{System.Int32}</c>.</returns>
        private static readonly PropertyInfo<int> WarrantyLengthProperty = RegisterProperty<int>(typeof(IncomingAssetWarrantyDateCycle), new PropertyInfo<int>("WarrantyLength", "Warranty Length"));
        #endregion  WarrantyLength

        #region WarrantyDateStartDate
        /// <summary>
        /// Gets the WarrantyDateStartDate for this class.
        /// </summary>
        /// <value>The WarrantyDateStartDate.</value>
        public DateTime? WarrantyDateStartDate
        {
            // Read-only: the start date is set only by Insert from the stored procedure output.
            get { return Function.ToLocalTime(GetProperty(WarrantyDateStartDateProperty)); }
        }

        /// <summary>
        /// Backing field for <see cref="WarrantyDateStartDate">WarrantyDateStartDate</see> property.
        /// </summary>
        /// <returns><c>PropertyInfo{Nullable{System.DateTime}}</c>.</returns>
        private static readonly PropertyInfo<DateTime?> WarrantyDateStartDateProperty = RegisterProperty<DateTime?>(typeof(IncomingAssetWarrantyDateCycle), new PropertyInfo<DateTime?>("WarrantyDateStartDate", "Warranty Date Start Date"));
        #endregion  WarrantyDateStartDate

        #region WarrantyDateExpireDate
        /// <summary>
        /// Gets or sets the WarrantyDateExpireDate for this class.
        /// </summary>
        /// <value>The WarrantyDateExpireDate.</value>
        public DateTime? WarrantyDateExpireDate
        {
            get { return Function.ToLocalTime(GetProperty(WarrantyDateExpireDateProperty)); }
            // Stored in UTC and returned in local time.
            set { SetProperty(WarrantyDateExpireDateProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// Backing field for <see cref="WarrantyDateExpireDate">WarrantyDateExpireDate</see> property.
        /// </summary>
        /// <returns><c>PropertyInfo{Nullable{System.DateTime}}</c>.</returns>
        private static readonly PropertyInfo<DateTime?> WarrantyDateExpireDateProperty = RegisterProperty<DateTime?>(typeof(IncomingAssetWarrantyDateCycle), new PropertyInfo<DateTime?>("WarrantyDateExpireDate", "Warranty Date Expire Date"));
        #endregion  WarrantyDateExpireDate

        #region DateCycleDesc
        /// <summary>
        /// Gets or sets the DateCycleDesc for this class.
        /// </summary>
        /// <value>The DateCycleDesc.</value>
        public string DateCycleDesc
        {
            get { return GetProperty(DateCycleDescProperty); }
            set { SetProperty(DateCycleDescProperty, value); }
        }

        /// <summary>
        /// Backing field for <see cref="DateCycleDesc">DateCycleDesc</see> property.
        /// </summary>
        /// <returns><c>PropertyInfo{System.String}</c>.</returns>
        private static readonly PropertyInfo<string> DateCycleDescProperty = RegisterProperty<string>(typeof(IncomingAssetWarrantyDateCycle), new PropertyInfo<string>("DateCycleDesc", "Date Cycle Description"));
        #endregion  DateCycleDesc

        #endregion  Attribute Properties


        #region Constructors


        /// <summary>
        /// Initialize a new instance of <see cref="IncomingAssetWarrantyDateCycle"/>.
        /// </summary>
        /// <remarks>Do not use to create a Csla object. Use factory methods instead.</remarks>
        private IncomingAssetWarrantyDateCycle() { /* Require use of factory methods */ }

        /// <summary>
        /// Initialize a new instance of <see cref="IncomingAssetWarrantyDateCycle"/>.
        /// </summary>
        /// <remarks>Do not use to create a Csla object. Use factory methods instead.</remarks>
        /// <param name="rdr">Datareader to initialize instance from.</param>
        internal IncomingAssetWarrantyDateCycle(NullableDataReader rdr)
        {
            // The reader is not read here, so objects built this way keep default values while
            // being marked as old children.
            MarkAsChild();
          
            MarkOld();
        } //NewAssetWarrantyDateCycle

        #endregion
        #region Overrides

        protected override object GetIdValue()
        {
            // Identity combines warranty and date cycle ID, for example 12:3, so two cycles under
            // one warranty differ only when their date cycle IDs differ.
            return string.Format("{0}:{1}", ReadProperty(AssetWarrantyIDProperty), ReadProperty(DateCycleIDProperty));
        } //GetIdValue

        #endregion

        #region Factory Methods


        /// <summary>
        /// Determines whether this instance [can add object].
        /// </summary>
        /// <returns><c>true</c> if this instance [can add object]; otherwise, <c>false</c>.</returns>
        public static bool CanAddObject()
        {
            return true;
        } //CanAddObject


        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns><c>true</c> if this instance [can get object]; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            return true;
        } //CanGetObject


        /// <summary>
        /// Determines whether this instance [can delete object].
        /// </summary>
        /// <returns><c>true</c> if this instance [can delete object]; otherwise, <c>false</c>.</returns>
        public static bool CanDeleteObject()
        {
            return true;
        } //CanDeleteObject


        /// <summary>
        /// Determines whether this instance [can edit object].
        /// </summary>
        /// <returns><c>true</c> if this instance [can edit object]; otherwise, <c>false</c>.</returns>
        public static bool CanEditObject()
        {
            return true;
        } //CanEditObject


        /// <summary>
        /// Factory method. Creates a new <see cref="IncomingAssetWarrantyDateCycle"/> Object.
        /// </summary>
        /// <returns>A reference to the created <see cref="IncomingAssetWarrantyDateCycle"/>.</returns>
        public static IncomingAssetWarrantyDateCycle NewAssetWarrantyDateCycle()
        {
            if (!CanAddObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAssetWarrantyDateCycle"));
            return DataPortal.Create<IncomingAssetWarrantyDateCycle>();
        } //NewIncomingAssetWarrantyDateCycle

  

        #endregion

        #region Data Access

        /// <summary>
        /// Called when [create].
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            // Rules are checked straight away on create, unlike the other cycle class, which
            // suppresses them.
            CheckObjectRules();
        }




     
        /// <summary>
        /// Inserts this date cycle and loads its start date.
        /// </summary>
        internal void Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Date cycle
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.AssetWarrantyDateCycleInsert"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_DateCycleID", ReadProperty(DateCycleIDProperty)));
                    // The start date comes back from the procedure as an output parameter instead
                    // of being sent.
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_WarrantyDateStartDate", DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AssetWarrantyID", ReadProperty(AssetWarrantyIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_WarrantyLength", ReadProperty(WarrantyLengthProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), true, ExceptionResources.AssetWarrantyDateCycleNew, this);

                    // The cast throws if the procedure returns a database null for the start date;
                    // the value is loaded as returned, without the UTC conversion the setter of
                    // the other dates applies.
                    LoadProperty(WarrantyDateStartDateProperty, (DateTime)cmd.Parameters["@p_WarrantyDateStartDate"].Value);
                    MarkOld();

                } //using
            } //using
        } //Insert


        #endregion
    } //IncomingAssetWarrantyDateCycle
} //Asset
