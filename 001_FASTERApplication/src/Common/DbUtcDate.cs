/*
 * Fetches the current UTC time from the database through a CSLA command and offers a calendar
 * month difference helper.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Csla;

namespace FASTER.Application.Common
{
	/// <summary>
	/// Summary description for DbUtcDate.
	/// </summary>
	[Serializable]
	public class DbUtcDate : ReadOnlyBase<DbUtcDate>
	{
		protected override object GetIdValue()
		{
			return 0;
		}

        private DbUtcDate()
        { }

        #region Functions

	    public static DateTime GetUtcDate()
	    {
            // The command starts with the local clock converted to UTC and overwrites it with the
            // stored procedure's output parameter when it runs.
            var command = DataPortal.Execute(new DateTimeCommand());
            var date = command.DbUtcDate;
           
            // Subtracting the millisecond part truncates to whole seconds, e.g. 10:15:30.742
            // becomes 10:15:30.000.
            return date.AddMilliseconds(0 - command.DbUtcDate.Millisecond);
	    }

        public static long DateDiffMonths(DateTime begin, DateTime end)
		{
            // Days are ignored and only month and year count, so Jan 31 to Feb 1 gives 1, and an
            // end before the begin gives a negative count.
            return end.Month - begin.Month + 12 * (end.Year - begin.Year);
		}

        #endregion

        #region DateTimeCommand
        [Serializable]
		private class DateTimeCommand : CommandBase<DateTimeCommand>
		{
			DateTime _utcDate;

			public DateTime DbUtcDate {get { return _utcDate; }}

			public DateTimeCommand()
			{
				_utcDate = DateTime.Now.ToUniversalTime();
			}

			protected override void DataPortal_Execute()
			{
			    using (var ctm = ZennotiaConnectionManager.GetMultiTennantManager(null))
			    using (var cmd = ctm.CreateCommand(CommandType.StoredProcedure, "faster.DbUtcDateGet"))
			    {
			        cmd.Parameters.Add(ctm.CreateOutParameter("@p_UtcDate", DbType.DateTime));
			        cmd.ExecuteNonQuery(true);
			        _utcDate = (DateTime) cmd.Parameters["@p_UtcDate"].Value;
			    }
			}
		}
		#endregion
	}
}
