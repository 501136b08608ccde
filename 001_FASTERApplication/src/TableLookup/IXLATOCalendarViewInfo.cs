using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Read-only calendar view, fetched by id or built from a list row.
    /// </summary>
    [Serializable()]
    public class IXLATOCalendarViewInfo : ReadOnlyBase<IXLATOCalendarViewInfo>
    {
        #region Business Methods

        private static readonly PropertyInfo<int> CalendarViewIDProperty = RegisterProperty<int>(c => c.CalendarViewID);
        public int CalendarViewID
        {
            get { return GetProperty(CalendarViewIDProperty); }
        }

        private static readonly PropertyInfo<string> CalendarViewDescProperty = RegisterProperty<string>(c => c.CalendarViewDesc);
        public string CalendarViewDesc
        {
            get { return GetProperty(CalendarViewDescProperty); }
        }

        #endregion

        #region Authorization Rules

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Since this business object is readonly, adding or removing this method doesn't matter
        /// This is the value of the identity field, used in Equals to determine if objects are the same
        /// </summary>
        /// <returns>Unique Identifier for object instance</returns>
        protected override Object GetIdValue()
        {
            // The calendar view id is the identity used for equality.
            return (ReadProperty(CalendarViewIDProperty));
        }
        #endregion

        #region Constructor & Factory Methods

        /// <summary>
        /// Hidden constructor to prevent inappropriate instantiation
        /// </summary>
        IXLATOCalendarViewInfo() { }

        /// <summary>
        /// Builds an item from the reader's current row for the list.
        /// </summary>
        internal IXLATOCalendarViewInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Factory method: Retrieves the IXLATOCalendarViewInfo object from the database
        /// </summary>
        /// <returns>IXLATOCalendarViewInfo</returns>
        public static IXLATOCalendarViewInfo GetInfo(int calendarViewID)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOCalendarViewInfo"));

            return DataPortal.Fetch<IXLATOCalendarViewInfo>(calendarViewID);
        }
        #endregion

        #region Data Access
        /// <summary>
        /// Called by the server-side DataPortal to retrieve information from the database
        /// </summary>
        /// <param name="criteria"></param>
        private void DataPortal_Fetch(int criteria)
        {
            using (var zennotiaManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cwrap = zennotiaManager.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOCalendarViewGet"))
                {
                    cwrap.Parameters.Add(zennotiaManager.CreateParameter("@p_CalendarViewID", criteria));

                    using (var dr = new NullableDataReader(cwrap.ExecuteReader()))
                    {
                        // Only the first row is used; an unknown id throws a DataPortalException
                        // instead of returning an empty object.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.IXLATOCalendarViewInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When overridden in a derived class, is called by the server-side DataPortal to retrieve information from the data source using the default data access stream.
        /// </summary>
        /// <param name="dr"></param>
        private void Fetch(NullableDataReader dr)
        {
            // Both columns are required, and a null value will not load through these getters.
            LoadProperty(CalendarViewIDProperty, dr.GetInt32("CalendarViewID"));
            LoadProperty(CalendarViewDescProperty, dr.GetString("CalendarViewDesc"));
        }
        #endregion
    }
}
