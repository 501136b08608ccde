using System;
using System.Linq;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Asset
{
	/// <summary>
	/// MeterTransactionInfo (read only object).
	/// </summary>
	[Serializable]
	public class MeterTransactionInfo : ReadOnlyBase<MeterTransactionInfo>
	{
		#region Business Properties

		/// <summary>
		/// Maintains metadata about <see cref="VinSerial"/> property.
		/// </summary>
		private static readonly PropertyInfo<string> VinSerialProperty = RegisterProperty<string>(p => p.VinSerial);
		/// <summary>
		/// Gets the Vin Serial.
		/// </summary>
		/// <value>The Vin Serial.</value>
		public string VinSerial
		{
			get { return GetProperty(VinSerialProperty); }
            // Setters are private and only used by Fetch, so the object stays read-only after
            // loading.
            private set { LoadProperty(VinSerialProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="AssetNumber"/> property.
		/// </summary>
		private static readonly PropertyInfo<string> AssetNumberProperty = RegisterProperty<string>(p => p.AssetNumber);
		/// <summary>
		/// Gets the Asset Number.
		/// </summary>
		/// <value>The Asset Number.</value>
		public string AssetNumber
		{
			get { return GetProperty(AssetNumberProperty); }
            private set { LoadProperty(AssetNumberProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="AssetOrganization"/> property.
		/// </summary>
		private static readonly PropertyInfo<string> AssetOrganizationProperty = RegisterProperty<string>(p => p.AssetOrganization);
		/// <summary>
		/// Gets the Asset Organization.
		/// </summary>
		/// <value>The Asset Organization.</value>
		public string AssetOrganization
		{
			get { return GetProperty(AssetOrganizationProperty); }
            private set { LoadProperty(AssetOrganizationProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="MeterDesc"/> property.
		/// </summary>
		private static readonly PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(p => p.MeterDesc);
		/// <summary>
		/// Gets the Meter Desc.
		/// </summary>
		/// <value>The Meter Desc.</value>
		public string MeterDesc
		{
			get { return GetProperty(MeterDescProperty); }
            private set { LoadProperty(MeterDescProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="MaxLimit"/> property.
		/// </summary>
		private static readonly PropertyInfo<int> MaxLimitProperty = RegisterProperty<int>(p => p.MaxLimit);
		/// <summary>
		/// Gets the Max Limit.
		/// </summary>
		/// <value>The Max Limit.</value>
		public int MaxLimit
		{
			get { return GetProperty(MaxLimitProperty); }
            private set { LoadProperty(MaxLimitProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="IsObsolete"/> property.
		/// </summary>
		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(p => p.IsObsolete);
		/// <summary>
		/// Gets the Is Obsolete.
		/// </summary>
		/// <value>The Is Obsolete.</value>
		public bool IsObsolete
		{
			get { return GetProperty(IsObsoleteProperty); }
            private set { LoadProperty(IsObsoleteProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="Digit"/> property.
		/// </summary>
		private static readonly PropertyInfo<int> DigitProperty = RegisterProperty<int>(p => p.Digit);
		/// <summary>
		/// Gets the Digit.
		/// </summary>
		/// <value>The Digit.</value>
		public int Digit
		{
			get { return GetProperty(DigitProperty); }
            private set { LoadProperty(DigitProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="Offset"/> property.
		/// </summary>
		private static readonly PropertyInfo<int> OffsetProperty = RegisterProperty<int>(p => p.Offset);
		/// <summary>
		/// Gets the Offset.
		/// </summary>
		/// <value>The Offset.</value>
		public int Offset
		{
			get { return GetProperty(OffsetProperty); }
            private set { LoadProperty(OffsetProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="LifeExpectancy"/> property.
		/// </summary>
		private static readonly PropertyInfo<int> LifeExpectancyProperty = RegisterProperty<int>(p => p.LifeExpectancy);
		/// <summary>
		/// Gets the Life Expectancy.
		/// </summary>
		/// <value>The Life Expectancy.</value>
		public int LifeExpectancy
		{
			get { return GetProperty(LifeExpectancyProperty); }
            private set { LoadProperty(LifeExpectancyProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="AcquireReading"/> property.
		/// </summary>
		private static readonly PropertyInfo<int> AcquireReadingProperty = RegisterProperty<int>(p => p.AcquireReading);
		/// <summary>
		/// Gets the Acquire Reading.
		/// </summary>
		/// <value>The Acquire Reading.</value>
		public int AcquireReading
		{
			get { return GetProperty(AcquireReadingProperty); }
            private set { LoadProperty(AcquireReadingProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="BeginFYReading"/> property.
		/// </summary>
		private static readonly PropertyInfo<int> BeginFYReadingProperty = RegisterProperty<int>(p => p.BeginFYReading);
		/// <summary>
		/// Gets the Begin Fy Reading.
		/// </summary>
		/// <value>The Begin Fy Reading.</value>
		public int BeginFYReading
		{
			get { return GetProperty(BeginFYReadingProperty); }
            private set { LoadProperty(BeginFYReadingProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="IsRequiredWorkOrder"/> property.
		/// </summary>
		private static readonly PropertyInfo<bool> IsRequiredWorkOrderProperty = RegisterProperty<bool>(p => p.IsRequiredWorkOrder);
		/// <summary>
		/// Gets the Is Required Work Order.
		/// </summary>
		/// <value>The Is Required Work Order.</value>
		public bool IsRequiredWorkOrder
		{
			get { return GetProperty(IsRequiredWorkOrderProperty); }
            private set { LoadProperty(IsRequiredWorkOrderProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="IsRequiredFuel"/> property.
		/// </summary>
		private static readonly PropertyInfo<bool> IsRequiredFuelProperty = RegisterProperty<bool>(p => p.IsRequiredFuel);
		/// <summary>
		/// Gets the Is Required Fuel.
		/// </summary>
		/// <value>The Is Required Fuel.</value>
		public bool IsRequiredFuel
		{
			get { return GetProperty(IsRequiredFuelProperty); }
            private set { LoadProperty(IsRequiredFuelProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="ValidateOnImport"/> property.
		/// </summary>
		private static readonly PropertyInfo<bool> ValidateOnImportProperty = RegisterProperty<bool>(p => p.ValidateOnImport);
		/// <summary>
		/// Gets the Validate On Import.
		/// </summary>
		/// <value>The Validate On Import.</value>
		public bool ValidateOnImport
		{
			get { return GetProperty(ValidateOnImportProperty); }
            private set { LoadProperty(ValidateOnImportProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="Reading"/> property.
		/// </summary>
		private static readonly PropertyInfo<int> ReadingProperty = RegisterProperty<int>(p => p.Reading);
		/// <summary>
		/// Gets the Reading.
		/// </summary>
		/// <value>The Reading.</value>
		public int Reading
		{
			get { return GetProperty(ReadingProperty); }
            private set { LoadProperty(ReadingProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="ReadingDate"/> property.
		/// </summary>
		private static readonly PropertyInfo<DateTime> ReadingDateProperty = RegisterProperty<DateTime>(p => p.ReadingDate);
		/// <summary>
		/// Gets the Reading Date.
		/// </summary>
		/// <value>The Reading Date.</value>
		public DateTime ReadingDate
		{
			get { return GetProperty(ReadingDateProperty); }
            private set { LoadProperty(ReadingDateProperty, value); }
		}

		/// <summary>
		/// Maintains metadata about <see cref="Source"/> property.
		/// </summary>
		private static readonly PropertyInfo<string> SourceProperty = RegisterProperty<string>(p => p.Source);
		/// <summary>
		/// Gets the Source.
		/// </summary>
		/// <value>The Source.</value>
		public string Source
		{
			get { return GetProperty(SourceProperty); }
            private set { LoadProperty(SourceProperty, value); }
		}
		#endregion

		#region Data Access

		/// <summary>
		/// Loads a <see cref="MeterTransactionInfo"/> object from the given SafeDataReader.
		/// </summary>
		/// <param name="dr">The SafeDataReader to use.</param>
		internal MeterTransactionInfo(SafeDataReader dr)
		{
			// This constructor is the only way an instance gets its values, so a row must already
			// be positioned on the reader before construction; the object reads the current row
			// and does not advance the reader.
			Fetch(dr);
		}

        /// <summary>
        /// Loads a <see cref="MeterTransactionInfo"/> object from the given SafeDataReader.
        /// </summary>
        /// <param name="dr">The SafeDataReader to use.</param>
		private void Fetch(SafeDataReader dr)
		{
			// Value properties
            this.VinSerial = dr.GetString("VinSerial");
            // Each column name must match the result set exactly; SafeDataReader maps DB nulls to
            // defaults (empty string, zero, false) rather than throwing, so a missing value and a
            // genuine zero or false look the same here.
            this.AssetNumber = dr.GetString("AssetNumber");
            this.AssetOrganization = dr.GetString("AssetOrganization");
            this.MeterDesc = dr.GetString("MeterDesc");
            // MaxLimit, Digit, Offset, LifeExpectancy, AcquireReading and BeginFYReading are read
            // as 32-bit integers, so the source columns must fit an int.
            this.MaxLimit = dr.GetInt32("MaxLimit");
            this.IsObsolete = dr.GetBoolean("IsObsolete");
            this.Digit = dr.GetInt32("Digit");
            this.Offset = dr.GetInt32("Offset");
            this.LifeExpectancy = dr.GetInt32("LifeExpectancy");
            this.AcquireReading = dr.GetInt32("AcquireReading");
            this.BeginFYReading = dr.GetInt32("BeginFYReading");
            // The three flags below come straight from the row and are only carried by this
            // object; nothing in this class acts on them.
            this.IsRequiredWorkOrder = dr.GetBoolean("IsRequiredWorkOrder");
            this.IsRequiredFuel = dr.GetBoolean("IsRequiredFuel");
            this.ValidateOnImport = dr.GetBoolean("ValidateOnImport");
            // Reading is stored as read, with no Offset or Digit applied, so any adjusted value
            // must be computed by the caller.
            this.Reading = dr.GetInt32("Reading");
            // ReadingDate is the only value converted on load; it is passed through
            // Function.ToLocalTime, so callers get local time and must not convert it again.
            this.ReadingDate = Function.ToLocalTime(dr.GetDateTime("ReadingDate"));
            this.Source = dr.GetString("Source");
		}

		#endregion
    }
}
