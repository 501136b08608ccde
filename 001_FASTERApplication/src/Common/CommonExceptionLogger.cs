using System;

namespace FASTER.Application.Common
{
    /// <summary>
    /// Logger under the name some lookup classes import it by (as an alias named Logger); it
    /// writes through <see cref="Logger"/>.
    /// </summary>
    public static class CommonExceptionLogger
    {
        public static void Error(Exception exception)
        {
            Logger.Error(exception);
        }

        public static void Info(string message, params object[] args)
        {
            Logger.Info(message, args);
        }
    }
}
