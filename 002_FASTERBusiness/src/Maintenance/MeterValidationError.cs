using System;

namespace FASTER.Business.Maintenance
{
    /// <summary>
    /// Holds invalid meter origin/destination reading errors
    /// </summary>
    [Serializable]
    public class MeterValidationError
    {
        /// <summary>
        /// Meter ID that contain invalid origin/destination reading
        /// </summary>
        public int MeterID { get => _meterID; }

        /// <summary>
        /// Error message of invalid origin/destination reading
        /// </summary>
        public string ErrorMessage { get => _errorMessage; }
        /// <summary>
        /// Both fields are set only in the constructor and never change afterwards.
        /// </summary>
        private readonly int _meterID;
        /// <summary>
        /// Starts empty, but the constructor stores whatever it is given, so the message can still
        /// be null.
        /// </summary>
        private readonly string _errorMessage = string.Empty;

        /// <summary>
        /// Creates a new instance of <see cref="MeterValidationError"/>
        /// </summary>
        /// <param name="meterID">Meter ID</param>
        /// <param name="errorMessage">Error message for invalid reading</param>
        public MeterValidationError(int meterID, string errorMessage)
        {
            // The meter ID identifies which reading failed, so errors can be matched back to their
            // meters.
            _meterID = meterID;
            _errorMessage = errorMessage;
        }
    }
}
