/*
 * Loads one read-only row of import settings for a vendor security ID. GetInfo hands the bare int
 * to the data portal, which calls DataPortal_Fetch(int). That method runs
 * WebService.PartsSettingsGet and passes the first row to Fetch, which loads the ID, the vendor
 * security ID and three boolean flags. A missing row raises DataPortalException, and the internal
 * reader constructor reuses Fetch for rows read elsewhere.
 */
namespace FASTER.BusinessInfo.Services
{
    using System;
    using Csla;
    using Csla.Data;
    using FASTER.Application.Common;

    [Serializable]
    public class PartsSettingsInfo : ReadOnlyBase<PartsSettingsInfo>
    {
        #region get-set

        private static readonly PropertyInfo<int> PartsSettingsIDProperty = RegisterProperty<int>(c => c.PartsSettingsID);
        public int PartsSettingsID
        {
            get { return GetProperty(PartsSettingsIDProperty); }
        }

        private static readonly PropertyInfo<int> VendorSecurityIDProperty = RegisterProperty<int>(c => c.VendorSecurityID);
        public int VendorSecurityID
        {
            get { return GetProperty(VendorSecurityIDProperty); }
        }

        private static readonly PropertyInfo<bool> DoNotImportIfMappingNotFoundProperty = RegisterProperty<bool>(c => c.DoNotImportIfMappingNotFound);
        public bool DoNotImportIfMappingNotFound
        {
            get { return GetProperty(DoNotImportIfMappingNotFoundProperty); }
        }

        /// <summary>
        /// The two field-length flags come from separate columns and are loaded independently, so
        /// nothing in this class prevents both from being true.
        /// </summary>
        private static readonly PropertyInfo<bool> DoNotImportIfMoreFieldLengthProperty = RegisterProperty<bool>(c => c.DoNotImportIfMoreFieldLength);
        public bool DoNotImportIfMoreFieldLength
        {
            get { return GetProperty(DoNotImportIfMoreFieldLengthProperty); }
        }

        private static readonly PropertyInfo<bool> TruncateIfMoreFieldLengthProperty = RegisterProperty<bool>(c => c.TruncateIfMoreFieldLength);
        public bool TruncateIfMoreFieldLength
        {
            get { return GetProperty(TruncateIfMoreFieldLengthProperty); }
        }
        #endregion

        #region constructor

        private PartsSettingsInfo()
        {
            /* require use of factory method */
        }

        /// <summary>
        /// For same-assembly callers that already hold a reader positioned on a settings row; Fetch
        /// reads from the current row without advancing it.
        /// </summary>
        internal PartsSettingsInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion

        #region factory methods

        /// <summary>
        /// Determines whether the user can retrieve a PartsSettingsInfo.
        /// </summary>
        public static bool CanGetObject()
        {
            // Always returns true, so GetInfo never throws its SecurityException as the code
            // stands.
            return true;
        }

        /// <summary>
        /// retrieves an info object for a PartsSettingsInfo
        /// </summary>
        public static PartsSettingsInfo GetInfo(int vendorSecurityID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "partsSettingsInfo"));
            // Passing the int directly, with no criteria class, is what selects
            // DataPortal_Fetch(int) below.
            return DataPortal.Fetch<PartsSettingsInfo>(vendorSecurityID);
        }

        #endregion

        #region private fetch methods

        private void DataPortal_Fetch(int criteria)
        {
            using (var connection = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var command = connection.CreateCommand(System.Data.CommandType.StoredProcedure, "WebService.PartsSettingsGet"))
                {
                    command.Parameters.Add(connection.CreateParameter("@p_VendorSecurityID", criteria));

                    using (var reader = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Only the first returned row is used; an empty result raises
                        // DataPortalException instead of returning default flags.
                        if (reader.Read())
                        {
                            Fetch(reader);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.PartsSettingsInfoGet, this);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Column names must match the WebService.PartsSettingsGet result set, since this method
        /// also serves the internal reader constructor.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(PartsSettingsIDProperty, dr.GetInt32("PartsSettingsID"));
            LoadProperty(VendorSecurityIDProperty, dr.GetInt32("VendorSecurityID"));
            LoadProperty(DoNotImportIfMappingNotFoundProperty, dr.GetBoolean("DoNotImportIfMappingNotFound"));
            LoadProperty(DoNotImportIfMoreFieldLengthProperty, dr.GetBoolean("DoNotImportIfMoreFieldLength"));
            LoadProperty(TruncateIfMoreFieldLengthProperty, dr.GetBoolean("TruncateIfMoreFieldLength"));
        }
        #endregion
    }

}
