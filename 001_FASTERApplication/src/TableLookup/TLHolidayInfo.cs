using System;
using System.Data;
using System.Security;

using Csla;
using Csla.Data;
using FASTER.Application.Security;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
	/// <summary>
    /// TLHolidayInfo (read only object).<br/>
	/// This class is an item of <see cref="TLHolidayInfoList"/> collection.
	/// </summary>
	[Serializable]
    public class TLHolidayInfo : ReadOnlyBase<TLHolidayInfo>
    {
        #region Business Methods

		/// <summary>
		/// Maintains metadata about <see cref="HolidayID"/> property.
		/// </summary>
		private static readonly PropertyInfo<int> HolidayIDProperty = RegisterProperty<int>(new PropertyInfo<int>("HolidayID", "Holiday ID"));
		/// <summary>
		/// Gets the Holiday ID value.
		/// </summary>
		/// <value>The Holiday ID.</value>
		public int HolidayID
		{
            get { return GetProperty(HolidayIDProperty); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="Holiday"/> property.
		/// </summary>
		private static readonly PropertyInfo<DateTime> HolidayProperty = RegisterProperty<DateTime>(new PropertyInfo<DateTime>("Holiday", "Holiday"));
		/// <summary>
		/// Gets the Holiday date.
		/// </summary>
		/// <value>The Holiday date.</value>
        public DateTime Holiday
		{
            // Stored as UTC and returned in local time, as in TLHoliday.
            get { return FASTER.Application.Common.Function.ToLocalTime(GetProperty(HolidayProperty)); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="HolidayDesc"/> property.
		/// </summary>
		private static readonly PropertyInfo<string> HolidayDescProperty = RegisterProperty<string>(new PropertyInfo<string>("HolidayDesc", "Holiday Description"));
		/// <summary>
		/// Gets the Holiday Desc.
		/// </summary>
		/// <value>The Holiday description.</value>
		public string HolidayDesc
		{
			get { return GetProperty(HolidayDescProperty); }
		}

        /// <summary>
        /// Maintains metadata about <see cref="IsObsolete"/> property.
        /// </summary>
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Gets the Is Obsolete.
        /// </summary>
        /// <value>Whether the Holiday is obsolete.</value>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }


        private static readonly PropertyInfo<DateTime> ShopHolidayProperty = RegisterProperty<DateTime>(p => p.ShopHoliday);
        /// <summary>
        /// Gets the Shop Holiday.
        /// </summary>
        /// <value>The Holiday date as stored.</value>
        public DateTime ShopHoliday
        {
            // Returns the raw date as read from the database, without the local-time conversion
            // applied by Holiday.
            get { return GetProperty(ShopHolidayProperty); }
        }

		/// <summary>
		/// Gets the ID value for this object.
		/// </summary>
		/// <returns>The unique ID for this object.</returns>
		protected override object GetIdValue()
		{
            // Identity is the local holiday date, matching TLHoliday rather than HolidayID.
            return FASTER.Application.Common.Function.ToLocalTime(GetProperty(HolidayProperty));
		}

		#endregion

        #region Factory Methods
        
        private TLHolidayInfo() { /* require use of factory methods */ }

        /// <summary>
        /// Used by TLHolidayInfoList to build one item per reader row.
        /// </summary>
        internal TLHolidayInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

         public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Looks up a single holiday by its date and throws if no row is found.
        /// </summary>
        public static TLHolidayInfo GetInfo( DateTime holiday)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLHolidayInfo"));
            return DataPortal.Fetch<TLHolidayInfo>(holiday);
        }

        #endregion

        #region Data Access
        
        private void DataPortal_Fetch(DateTime criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLHolidayGet"))
                {
                    // The criteria date is sent to the procedure exactly as passed in by the
                    // caller.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Holiday", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row returned is loaded.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.TLHolidayInfoGet, this);
                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(HolidayIDProperty, dr.GetInt32("HolidayID"));
            LoadProperty(HolidayProperty, dr.GetDateTime("Holiday"));
            LoadProperty(HolidayDescProperty, dr.GetString("HolidayDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // Loaded from the same column as HolidayProperty, so ShopHoliday and Holiday differ
            // only by the time-zone conversion.
            LoadProperty(ShopHolidayProperty, dr.GetDateTime("Holiday"));
        }

        #endregion
    }
}
