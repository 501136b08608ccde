/*
 * Read-only record of one time zone: a numeric ID, a base UTC offset held as a decimal, display,
 * standard, daylight and short names, a key name and a daylight-saving flag. Two GetInfo overloads
 * look it up by key name or by numeric ID. The CSLA data portal routes each to the
 * DataPortal_Fetch overload whose parameter type matches; both call faster.IXLATOTimeZoneGet with
 * a different parameter and load the first row through Fetch. GetInfoFromCache adds a third path
 * that uses CacheManager's sliding cache when a web context exists and falls back to GetInfo
 * otherwise. The internal reader constructor lets items be built from rows with the same mapping.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Security.Principal;
using Csla;
using System.Security;
using FASTER.Application.Common;
using Common = FASTER.Application.Common;
using System.Xml.Serialization;


namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Class TimeZoneInfo, which is a list of all the time zones supported within the computing world.  The TimeZoneID is a grouping of time zones,
    /// usually by state
    /// </summary>
    [Serializable()]
    public class IXLATOTimeZoneInfo : ReadOnlyBase<IXLATOTimeZoneInfo>
    {

        #region Business Methods

        [NotUndoable()]
        static readonly PropertyInfo<int> TimeZoneIDProperty = RegisterProperty<int>(c => c.TimeZoneID);

        /// <summary>
        /// Gets the TimezoneID
        /// </summary>
        /// <value>The TimeZoneID</value>
        public int TimeZoneID
        {
            get { return GetProperty(TimeZoneIDProperty); }
        }
        /// <summary>
        /// The offset is a decimal rather than a TimeSpan, so it is a bare number whose unit comes
        /// from the stored column.
        /// </summary>
        [NotUndoable()]
        static readonly PropertyInfo<decimal> BaseUtcOffsetProperty = RegisterProperty<decimal>(c => c.BaseUtcOffset);

        /// <summary>
        /// Gets the BaseUtcOffset 
        /// </summary>
        /// <value>The BaseUtcOffset</value>
        public decimal BaseUtcOffset
        {
            get { return GetProperty(BaseUtcOffsetProperty); }
        }
        [NotUndoable()]
        static readonly PropertyInfo<String> DaylightNameProperty = RegisterProperty<String>(c => c.DaylightName);

        /// <summary>
        /// Gets the DaylightName
        /// </summary>
        /// <value>The DaylightName</value>
        public String DaylightName
        {
            get { return GetProperty(DaylightNameProperty); }
        }
        [NotUndoable()]
        static readonly PropertyInfo<String> DisplayNameProperty = RegisterProperty<String>(c => c.DisplayName);

        /// <summary>
        /// Gets the DisplayName
        /// </summary>
        /// <value>The DisplayName</value>
        public String DisplayName
        {
            get { return GetProperty(DisplayNameProperty); }
        }
        [NotUndoable()]
        static readonly PropertyInfo<String> KeyNameProperty = RegisterProperty<String>(c => c.KeyName);

        /// <summary>
        /// Gets the KeyName
        /// </summary>
        /// <value>The KeyName</value>
        public String KeyName
        {
            get { return GetProperty(KeyNameProperty); }
        }
        [NotUndoable()]
        static readonly PropertyInfo<String> StandardNameProperty = RegisterProperty<String>(c => c.StandardName);

        /// <summary>
        /// Gets the StandardName
        /// </summary>
        /// <value>The StandardName</value>
        public String StandardName
        {
            get { return GetProperty(StandardNameProperty); }
        }
        [NotUndoable()]
        static readonly PropertyInfo<bool> SupportsDaylightSavingProperty = RegisterProperty<bool>(c => c.SupportsDaylightSaving);

        /// <summary>
        /// Gets the SupportsDaylightSaving
        /// </summary>
        /// <value>The SupportsDaylightSaving</value>
        public bool SupportsDaylightSaving
        {
            get { return GetProperty(SupportsDaylightSavingProperty); }
        }
        [NotUndoable()]
        static readonly PropertyInfo<string> ShortNameProperty = RegisterProperty<string>(c => c.ShortName);

        /// <summary>
        /// Gets the ShortName
        /// </summary>
        /// <value>The ShortName</value>
        public string ShortName
        {
            get { return GetProperty(ShortNameProperty); }
        }


        /// <summary>
        /// Identity is the key name string, not TimeZoneID, so two rows sharing a key name would
        /// report the same id.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty<String>(KeyNameProperty);
        }
        #endregion

        #region Factory methods

        private IXLATOTimeZoneInfo()
        { /* Require use of factory methods */ }

        /// <summary>
        /// The caller must already have called Read so the reader is on a row.
        /// </summary>
        internal IXLATOTimeZoneInfo(NullableDataReader dr)
        {
            this.Fetch(dr);
        }

        public static bool CanGetObject()
        {

            return true;

        }

        public static IXLATOTimeZoneInfo GetInfo(string timeZone)
        {
            if (!IXLATOTimeZoneInfo.CanGetObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "IXLATOTimeZoneInfo"));

            return DataPortal.Fetch<IXLATOTimeZoneInfo>(timeZone);

        }

        public static IXLATOTimeZoneInfo GetInfo(int timeZoneID)
        {

            if (!IXLATOTimeZoneInfo.CanGetObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "IXLATOTimeZoneInfo"));


            return DataPortal.Fetch<IXLATOTimeZoneInfo>(timeZoneID);

        }
        /// <summary>
        /// Gets a time zone by its ID, from the sliding cache when running in a web context.
        /// </summary>
        /// <returns></returns>
        public static IXLATOTimeZoneInfo GetInfoFromCache(int timeZoneID)
        {
            // The permission check comes first on every path, including the cached one.
            if (!IXLATOTimeZoneInfo.CanGetObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "IXLATOTimeZoneInfo"));

            // A non-null WebContextManager is taken to mean a web context, where lookups go
            // through the shared cache.
            if (ApplicationContext.WebContextManager != null)
            {
                if (CacheManager.Instance != null)
                {
                    // The cache is asked for this type using the "TimeZoneID" name, the ID value
                    // and the "GetInfo" name.
                    return CacheManager.Instance.
                        GetFromSlidingCache<IXLATOTimeZoneInfo>("TimeZoneID",
                            timeZoneID, "GetInfo");
                }
                // With a web context but no CacheManager instance, the result is null, so callers
                // must handle null here as well as the fetch exceptions.
                return null;
            }
            else
            {
                // Outside a web context no cache is used, and every call fetches from the database
                // through GetInfo.
                return GetInfo(timeZoneID);
            }
        }

        #endregion

        #region Data Access - Create Read Update Delete
        /// <summary>
        /// Both fetch overloads use the same procedure and mapping; they differ only in the
        /// parameter they send.
        /// </summary>
        [Csla.RunLocal]
        private void DataPortal_Fetch(string timeZone)
        {

            using (ZennotiaConnectionManager cnm = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = cnm.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOTimeZoneGet"))
                {
                    cmd.Parameters.Add(cnm.CreateParameter("@p_KeyName", timeZone));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {

                        // No matching key name raises a DataPortalException; only the first row is
                        // loaded.
                        if (dr.Read())
                        {
                            this.Fetch(dr);
                        }
                        else
                        {//not found in select - raise error
                            throw new DataPortalException(FASTER.Application.Common.ExceptionResources.IXLATOTimeZoneInfoGet, this);
                        }

                    }

                }

            }

        }
        [Csla.RunLocal]
        private void DataPortal_Fetch(int timeZoneID)
        {

            using (ZennotiaConnectionManager cnm = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = cnm.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOTimeZoneGet"))
                {
                    cmd.Parameters.Add(cnm.CreateParameter("@p_TimeZoneID", timeZoneID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {

                        // An unknown ID ends the same way as an unknown key name, in a
                        // DataPortalException.
                        if (dr.Read())
                        {
                            this.Fetch(dr);
                        }
                        else
                        {//not found in select - raise error
                            throw new DataPortalException(FASTER.Application.Common.ExceptionResources.IXLATOTimeZoneInfoGet, this);
                        }

                    }

                }

            }

        }

        /// <summary>
        /// The column names must match faster.IXLATOTimeZoneGet, and BaseUtcOffset must be a decimal
        /// column and SupportsDaylightSaving a bit column.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            // Fetch serves both lookups and the reader constructor, so renaming a column here
            // affects all three.
            LoadProperty(TimeZoneIDProperty, rdr.GetInt32("TimeZoneID"));
            LoadProperty(BaseUtcOffsetProperty, rdr.GetDecimal("BaseUtcOffset"));
            LoadProperty(DaylightNameProperty, rdr.GetString("DaylightName"));
            LoadProperty(DisplayNameProperty, rdr.GetString("DisplayName"));
            LoadProperty(KeyNameProperty, rdr.GetString("KeyName"));
            LoadProperty(StandardNameProperty, rdr.GetString("StandardName"));
            LoadProperty(ShortNameProperty, rdr.GetString("ShortName"));
            LoadProperty(SupportsDaylightSavingProperty, rdr.GetBoolean("SupportsDaylightSaving"));
        }
        #endregion
    }
}
