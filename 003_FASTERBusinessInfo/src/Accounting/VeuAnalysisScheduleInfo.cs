/*
 * Reads one row of Veu analysis settings through the CSLA data portal from the stored procedure
 * accounting.VeuAnalysisSettingsGet, which takes no parameters. Get routes to DataPortal_Fetch,
 * which hands the first row to Fetch; the internal constructor reaches the same Fetch from a
 * reader that its caller has already positioned. Fetch loads each field through private setters,
 * converts NextRunDateTime with Function.ToLocalTime, and finishes by computing Crc32 from the
 * field manager. If the procedure returns no row, the object comes back with default values
 * instead of an error.
 */
using System;
using System.Text;
using Csla;
using System.Data;
using System.Security;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Accounting
{
    [Serializable]
    public class VeuAnalysisScheduleInfo : ReadOnlyBase<VeuAnalysisScheduleInfo>
    {
        #region Declaration

        /// <summary>
        /// The property infos are public, so other code can reference them. Each is registered from
        /// a lambda, so its name follows the property it points at.
        /// </summary>
        public static readonly PropertyInfo<int> VeuAnalysisSettingsIDProperty = RegisterProperty<int>(c => c.VeuAnalysisSettingsID);

        public static readonly PropertyInfo<string> VeuBasedOnProperty = RegisterProperty<string>(c => c.VeuBasedOn);

        public static readonly PropertyInfo<bool> IncludeClosedDisposedAssetsProperty = RegisterProperty<bool>(c => c.IncludeClosedDisposedAssets);

        public static readonly PropertyInfo<DateTime> NextRunDateTimeProperty = RegisterProperty<DateTime>(c => c.NextRunDateTime);

        public static readonly PropertyInfo<string> EmailFromProperty = RegisterProperty<string>(c => c.EmailFrom);

        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);

        public static readonly PropertyInfo<int> CreatedUserIdProperty = RegisterProperty<int>(c => c.CreatedUserId);

        public static readonly PropertyInfo<DateTime?> ModifiedDateProperty = RegisterProperty<DateTime?>(c => c.ModifiedDate);

        public static readonly PropertyInfo<int?> ModifiedUserIDProperty = RegisterProperty<int?>(c => c.ModifiedUserID);

        public static readonly PropertyInfo<string> UserNameProperty = RegisterProperty<string>(c => c.UserName);

        /// <summary>
        /// Crc32 is a registered property like the others, so its value also lives in the field
        /// manager.
        /// </summary>
        [NotUndoable]
        public static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(c => c.Crc32);

        /// <summary>
        /// Each setter is private and uses LoadProperty, so values are set only from inside the
        /// class and without rule or authorization checks.
        /// </summary>
        public int VeuAnalysisSettingsID
        {
            get { return GetProperty(VeuAnalysisSettingsIDProperty); }
            private set { LoadProperty(VeuAnalysisSettingsIDProperty, value); }
        }

        public string VeuBasedOn
        {
            get { return GetProperty(VeuBasedOnProperty); }
            private set { LoadProperty(VeuBasedOnProperty, value); }
        }

        public bool IncludeClosedDisposedAssets
        {
            get { return GetProperty(IncludeClosedDisposedAssetsProperty); }
            private set { LoadProperty(IncludeClosedDisposedAssetsProperty, value); }
        }

        public DateTime NextRunDateTime
        {
            get { return GetProperty(NextRunDateTimeProperty); }
            private set { LoadProperty(NextRunDateTimeProperty, value); }
        }

        public string EmailFrom
        {
            get { return GetProperty(EmailFromProperty); }
            private set { LoadProperty(EmailFromProperty, value); }
        }

        public DateTime CreatedDate
        {
            get { return GetProperty(CreatedDateProperty); }
            private set { LoadProperty(CreatedDateProperty, value); }
        }

        public int CreatedUserId
        {
            get { return GetProperty(CreatedUserIdProperty); }
            private set { LoadProperty(CreatedUserIdProperty, value); }
        }

        public DateTime? ModifiedDate
        {
            get { return GetProperty(ModifiedDateProperty); }
            private set { LoadProperty(ModifiedDateProperty, value); }
        }

        public int? ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
            private set { LoadProperty(ModifiedUserIDProperty, value); }
        }

        public string UserName
        {
            get { return GetProperty(UserNameProperty); }
            private set { LoadProperty(UserNameProperty, value); }
        }

        public uint Crc32
        {
            get { return GetProperty(Crc32Property); }
            private set { LoadProperty(Crc32Property, value); }
        }

        #endregion

        #region Constructor

        private VeuAnalysisScheduleInfo() { }

        internal VeuAnalysisScheduleInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        /// <summary>
        /// The base class uses this as the object's identity. It is 0 when no row was read, because
        /// the property then keeps its default.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(VeuAnalysisSettingsIDProperty);
        }

        #endregion

        #region Factory Methods
        public static bool CanGetObject()
        {
            return true;
        }

        public static VeuAnalysisScheduleInfo Get()
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(Application.Common.ExceptionResources.ObjectViewNotAllowed, "VehicleEquivalencyAnalysisSchedule"));

            return DataPortal.Fetch<VeuAnalysisScheduleInfo>();
        }

        /// <summary>
        /// There is no criteria: the procedure is called without parameters and only the first row
        /// it returns is used.
        /// </summary>
        private void DataPortal_Fetch()
        {

            using (ZennotiaConnectionManager connection = ZennotiaConnectionManager.GetMultiTennantManager())
            using (CommandWrapper command = connection.CreateCommand(CommandType.StoredProcedure, "accounting.VeuAnalysisSettingsGet"))
            using (NullableDataReader rdr = new NullableDataReader(command.ExecuteReader()))
            {
                // When no row comes back, nothing is loaded and no exception is raised, so callers
                // get an object whose ID is 0 and whose strings are null.
                if (rdr.Read())
                    Fetch(rdr);
            }
        }
        #endregion

        #region Data Access
        private void Fetch(NullableDataReader rdr)
        {
            VeuAnalysisSettingsID = rdr.GetInt32("VeuAnalysisSettingsID");
            VeuBasedOn = rdr.GetString("VeuBasedOn");
            IncludeClosedDisposedAssets = rdr.GetBoolean("IncludeClosedDisposedAssets");
            // Only NextRunDateTime is converted at load time; CreatedDate and ModifiedDate are
            // stored as read.
            NextRunDateTime = Function.ToLocalTime(rdr.GetDateTime("NextRunDateTime"));
            EmailFrom = rdr.GetString("EmailFrom");
            CreatedDate = rdr.GetDateTime("CreatedDate");
            CreatedUserId = rdr.GetInt32("CreatedUserId");
            // The nullable readers keep a missing modification as null rather than a default
            // value, which matches the nullable property types.
            ModifiedDate = rdr.GetNullableDateTime("ModifiedDate");
            ModifiedUserID = rdr.GetNullableInt32("ModifiedUserID");
            // UserName is the last column read. The checksum that follows runs after it, so the
            // field manager passed to Function.GetChecksum already holds every loaded value, and
            // the result becomes Crc32.
            UserName = rdr.GetString("UserName");

            // CRC
            Crc32 = Function.GetChecksum(FieldManager);
        }
        #endregion
    }
}
