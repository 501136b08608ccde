using System;
using System.Data;
using System.Security;
using FASTER.Application.Common;
using Csla;

namespace FASTER.Business.Asset
{
    [Serializable]
    public class IncomingAssetPmMeterCycle : Csla.BusinessBase<IncomingAssetPmMeterCycle>
    {
        #region Properties

        /// <summary>
        /// Gets and sets the Asset Pm ID value.
        /// </summary>
        public int AssetPmID
        {
            get { return GetProperty<int>(AssetPmIDProperty); }
            set { SetProperty<int>(AssetPmIDProperty, value); }
        }

        /// <summary>
        /// Gets and sets the Pm Length value.
        /// </summary>
        public int PmLength
        {
            get { return GetProperty<int>(PmLengthProperty); }
            set { SetProperty<int>(PmLengthProperty, value); }
        }

        /// <summary>
        /// Gets and sets the Pm Previous value.
        /// </summary>
        public int? PmPrevious
        {
            get { return GetProperty<int?>(PmPreviousProperty); }
            set { SetProperty<int?>(PmPreviousProperty, value); }
        }

        /// <summary>
        /// Gets and sets the Asset Meter ID value.
        /// </summary>
        public int AssetMeterID
        {
            get { return GetProperty<int>(AssetMeterIDProperty); }
            set { SetProperty<int>(AssetMeterIDProperty, value); }
        }

        /// <summary>
        /// Gets and sets the Pm Next value.
        /// </summary>
        public int? PmNext
        {
            get { return GetProperty<int?>(PmNextProperty); }
            set { SetProperty<int?>(PmNextProperty, value); }
        }

        /// <summary>
        /// Gets and sets the Meter Desc value.
        /// </summary>
        public string MeterDesc
        {
            get { return GetProperty<string>(MeterDescProperty); }
            set { SetProperty<string>(MeterDescProperty, value); }
        }

        #endregion

        #region Business Methods

        #region Private Fields

        private static readonly PropertyInfo<int> AssetPmIDProperty =
            RegisterProperty<int>(typeof(IncomingAssetPmMeterCycle), new PropertyInfo<int>("AssetPmID", "Asset Pm ID"));

        private static readonly PropertyInfo<int> PmLengthProperty =
            RegisterProperty<int>(typeof(IncomingAssetPmMeterCycle), new PropertyInfo<int>("PmLength", "Pm Length"));

        private static readonly PropertyInfo<int?> PmPreviousProperty =
            RegisterProperty<int?>(typeof(IncomingAssetPmMeterCycle),
                                   new PropertyInfo<int?>("PmPrevious", "Pm Previous"));

        private static readonly PropertyInfo<int> AssetMeterIDProperty =
            RegisterProperty<int>(typeof(IncomingAssetPmMeterCycle),
                                  new PropertyInfo<int>("AssetMeterID", "Asset Meter ID"));

        private static readonly PropertyInfo<int?> PmNextProperty =
            RegisterProperty<int?>(typeof(IncomingAssetPmMeterCycle),
                                   new PropertyInfo<int?>("PmNext", "Pm Next"));

        private static readonly PropertyInfo<string> MeterDescProperty =
            RegisterProperty<string>(typeof(IncomingAssetPmMeterCycle),
                                     new PropertyInfo<string>("MeterDesc", "Meter Description"));

        #endregion

        #region Constructors

        private IncomingAssetPmMeterCycle()
        {
            // Prevent direct creation
        }

        #endregion

        #region Data Access

        /// <summary>
        /// Gets the unique id for this object.
        /// </summary>
        protected override object GetIdValue()
        {
            // The identity is "AssetPmID:AssetMeterID". For example, 5 and 7 give "5:7". List
            // equality and Contains depend on this key.
            return
                string.Format("{0}:{1}", ReadProperty<int>(AssetPmIDProperty), ReadProperty<int>(AssetMeterIDProperty));
        }

        /// <summary>
        /// Returns true if the current user is allowed to add a <see cref="IncomingAssetPmMeterCycle" /> object.
        /// </summary>
        /// <returns>True to allow, False to deny</returns>
        public static bool CanAddObject()
        {
            return true;
        }

        /// <summary>
        /// Returns true if the current user is allowed to retrieve a <see cref="IncomingAssetPmMeterCycle" /> object.
        /// </summary>
        /// <returns>True to allow, False to deny</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Returns true if the current user is allowed to delete a <see cref="IncomingAssetPmMeterCycle" /> object.
        /// </summary>
        /// <returns>True to allow, False to deny</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Returns true if the current user is allowed to change a <see cref="IncomingAssetPmMeterCycle" /> object.
        /// </summary>
        /// <returns>True to allow, False to deny</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Creates a new <see cref="IncomingAssetPmMeterCycle" /> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="IncomingAssetPmMeterCycle" /> object.</returns>
        public static IncomingAssetPmMeterCycle NewAssetPmMeterCycle()
        {
            // CanAddObject always returns true, so this throw is never reached as written.
            if (!CanAddObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "IncomingAssetPmMeterCycle"));

            return DataPortal.Create<IncomingAssetPmMeterCycle>();
        }

        /// <summary>
        /// Creates an existing child <see cref="IncomingAssetPmMeterCycle" /> object.
        /// </summary>
        internal IncomingAssetPmMeterCycle(NullableDataReader rdr)
        {
            // Marks the object as an existing child without reading any column from the reader, so
            // the properties stay at their defaults.
            MarkAsChild();
            MarkOld();
        }


        [RunLocal]
        protected override void DataPortal_Create()
        {
            MarkAsChild();
            CheckObjectRules();
        }


        /// <summary>
        /// Inserts one meter cycle row through a stored procedure. Unlike the fuel cycle insert,
        /// this one passes no user context parameter.
        /// </summary>
        internal void Insert()
        {
            // Connection Manager gets the connection
            using (var vCm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var vCmd = vCm.CreateCommand(CommandType.StoredProcedure, "faster.AssetPmMeterCycleInsert"))
                {
                    vCmd.Parameters.Add(vCm.CreateParameter("@p_AssetMeterID", ReadProperty(AssetMeterIDProperty)));
                    vCmd.Parameters.Add(vCm.CreateParameter("@p_PmPrevious", ReadProperty<int?>(PmPreviousProperty)));
                    vCmd.Parameters.Add(vCm.CreateParameter("@p_AssetPmID", ReadProperty(AssetPmIDProperty)));
                    vCmd.Parameters.Add(vCm.CreateParameter("@p_PmLength", ReadProperty(PmLengthProperty)));
                    // PmNext is sent as PmPrevious plus PmLength. For example, previous 30000 and
                    // length 5000 send 35000. A null PmPrevious sends null.
                    vCmd.Parameters.Add(vCm.CreateParameter("@p_PmNext", ReadProperty<int?>(PmPreviousProperty) + ReadProperty(PmLengthProperty)));

                    Function.CheckRowsAffected(vCmd.ExecuteNonQuery(), true, ExceptionResources.AssetPmMeterCycleNew, this);
                    MarkOld();
                }
            }
                
        }
        #endregion
        #endregion
    }
}
