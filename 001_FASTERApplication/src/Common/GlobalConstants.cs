/*
 * Holds shared constants for an HTTPS prefix, deadlock retry limits and transaction timeouts;
 * being const, their values are compiled into each caller.
 */
namespace FASTER.Application.Common
{
    public static class GlobalConstants
    {
        public const string Https = "https://";

        public const short DEADLOCK_RETRY_LIMIT = 2;

        public const short DEADLOCK_RETRY_LIMIT_3 = 3;

        public const short DEFAULT_TRANSACTION_TIMEOUT = 300;

        public const short IMPORT_TRANSACTION_TIMEOUT = 120;

        /// <summary>
        /// SQL Server reports error 1205 for a deadlock victim.
        /// </summary>
        public const int SQL_SERVER_DEADLOCK_CODE = 1205;

        public const short TRANSACTION_TIMEOUT = 600;
    }
}
