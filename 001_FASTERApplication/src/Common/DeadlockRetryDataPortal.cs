using System;
using System.Data.SqlClient;

namespace FASTER.Application.Common
{
    /// <summary>
    /// Runs data portal operations under the "Deadlock Victim Retry" policy that
    /// <see cref="DeadlockRetryBusinessBase{T}"/> objects use when saving.
    /// </summary>
    public static class DeadlockRetryDataPortal
    {
        /// <summary>
        /// Attempts a command runs at most before the deadlock is reported.
        /// </summary>
        private const int MaximumAttempts = 3;

        /// <summary>
        /// Runs the command's DataPortal_Execute and returns the command. A run chosen as deadlock
        /// victim (SQL Server error 1205) is run again at once; the third deadlock throws. Any
        /// other error propagates unchanged.
        /// </summary>
        /// <typeparam name="T">The command object type.</typeparam>
        /// <param name="command">The command object to execute.</param>
        /// <returns>The executed command object.</returns>
        public static T Execute<T>(T command)
        {
            var attempt = 0;

            while (true)
            {
                try
                {
                    return Csla.DataPortal.Execute(command);
                }
                catch (Exception ex) when (IsDeadlock(ex))
                {
                    attempt++;

                    if (attempt >= MaximumAttempts) { throw new Csla.DataPortalException(StringResources.DeadlockErrorMessage, ex, command); }
                }
            }
        }

        /// <summary>
        /// True when the exception, or one it wraps, is a SQL Server deadlock (error 1205).
        /// </summary>
        private static bool IsDeadlock(Exception ex)
        {
            for (var current = ex; current != null; current = current.InnerException)
            {
                var sqlEx = current as SqlException;
                if (sqlEx != null && sqlEx.Number == GlobalConstants.SQL_SERVER_DEADLOCK_CODE)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
