using System;
using Csla;

namespace FASTER.Business.TMI
{
    /// <summary>
    /// Typed result of one import row, built from the string fields of MeterImport. Ids stay 0 when
    /// a lookup fails, and ValidateFieldsInDB reads 0 as "not found".
    /// </summary>
    [Serializable]
    public class Meter : BusinessBase<Meter>
    {
        /// <summary>
        /// Gets or sets the value of Is Rejected
        /// </summary>
        public bool IsRejected
        {
            // Set by InsertMeterTransaction when the save is refused, so the caller can keep this
            // row apart from the saved ones.
            get { return GetProperty(IsRejectedProperty); }
            set { SetProperty(IsRejectedProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of Asset Number
        /// </summary>
        public string AssetNumber
        {
            // Copied as given from the import row. In serial mode it may be empty, since the asset
            // is then found by serial.
            get { return GetProperty(AssetNumberProperty); }
            set { SetProperty(AssetNumberProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of organization
        /// </summary>
        public string Organization
        {
            // An empty value makes ValidateFieldsInDB report an organization error, unless serial
            // lookup is in use.
            get { return GetProperty(OrganizationProperty); }
            set { SetProperty(OrganizationProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of Meter Type
        /// </summary>
        public string MeterType
        {
            get { return GetProperty(MeterTypeProperty); }
            set { SetProperty(MeterTypeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of Reading
        /// </summary>
        public int Reading
        {
            // Parsed from the row's text with Convert.ToInt32, so it only holds a valid number
            // after field validation has passed.
            get { return GetProperty(ReadingProperty); }
            set { SetProperty(ReadingProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of Transaction Date
        /// </summary>
        public DateTime TransactionDate
        {
            get { return GetProperty(TransactionDateProperty); }
            set { SetProperty(TransactionDateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of Error Message
        /// </summary>
        public string ErrorMessage
        {
            get { return GetProperty(ErrorMessageProperty); }
            set { SetProperty(ErrorMessageProperty, value); }
        }
        /// <summary>
        /// Gets or sets the value of Asset ID
        /// </summary>
        public int AssetID
        {
            // Zero means no open asset matched the row. Closed and void assets are never returned.
            get { return GetProperty(AssetIDProperty); }
            set { SetProperty(AssetIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of Meter ID
        /// </summary>
        public int MeterID
        {
            // Stays 0 unless an active meter of the given type exists on the asset.
            // ValidateFieldsInDB then reports the meter type as inactive.
            get { return GetProperty(MeterIDProperty); }
            set { SetProperty(MeterIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of Meter Type ID
        /// </summary>
        public int MeterTypeID
        {
            get { return GetProperty(MeterTypeIDProperty); }
            set { SetProperty(MeterTypeIDProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of Department ID
        /// </summary>
        public int DepartmentID
        {
            // Taken from the asset meter along with MeterID. A zero value with a non-zero MeterID
            // is rejected with a department error.
            get { return GetProperty(DepartmentIDProperty); }
            set { SetProperty(DepartmentIDProperty, value); }
        }

        /// <summary>
        /// A private constructor forces callers through NewMeter, so CSLA's data portal creates
        /// each instance.
        /// </summary>
        private Meter()
        { /* Require use of factory methods */ }

        private static readonly PropertyInfo<bool> IsRejectedProperty = RegisterProperty<bool>(c => c.IsRejected);

        private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(c => c.AssetNumber);

        private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);

        private static readonly PropertyInfo<string> MeterTypeProperty = RegisterProperty<string>(c => c.MeterType);

        private static readonly PropertyInfo<int> ReadingProperty = RegisterProperty<int>(c => c.Reading);

        private static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty<DateTime>(c => c.TransactionDate);

        private static readonly PropertyInfo<string> ErrorMessageProperty = RegisterProperty<string>(c => c.ErrorMessage);

        private static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);

        private static readonly PropertyInfo<int> MeterIDProperty = RegisterProperty<int>(c => c.MeterID);

        private static readonly PropertyInfo<int> MeterTypeIDProperty = RegisterProperty<int>(c => c.MeterTypeID);

        private static readonly PropertyInfo<int> DepartmentIDProperty = RegisterProperty<int>(c => c.DepartmentID);


        /// <summary>
        /// Internal, so only code in this assembly, such as MeterImport.GetMeter, builds Meter
        /// objects.
        /// </summary>
        internal static Meter NewMeter()
        {
            return DataPortal.Create<Meter>();
        }
    }
}
