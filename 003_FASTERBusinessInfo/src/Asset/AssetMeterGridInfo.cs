/*
 * Holds one read-only row of an asset's meter data (reading counts, life and year totals, a status
 * and a description) for a grid. AssetMeterGridInfoList builds one instance per row that the
 * Faster.AssetMeterGridGet stored procedure returns, through the internal reader constructor. That
 * constructor fills every registered property once through Fetch. The public properties only read
 * those stored values back and have no setters, so the object stays as loaded.
 */
using System;
using System.Security;
using FASTER.Application.Common;
using Csla;

namespace FASTER.BusinessInfo.Asset
{
	/// <summary>
	/// AssetMeterGridInfo (read only object).<br/>
	/// This is a generated base class of <see cref="AssetMeterGridInfo"/> business object.
	/// </summary>
	[Serializable]
	public class AssetMeterGridInfo : ReadOnlyBase<AssetMeterGridInfo>
	{
       #region Business Properties
		/// <summary>
		/// RegisterProperty ties this static PropertyInfo to the AssetID property through the
		/// lambda, and GetProperty and LoadProperty both use it as the key to the stored value;
		/// each property below follows the same pattern.
		/// </summary>
		public static readonly PropertyInfo<int> AssetIDProperty = RegisterProperty<int>(c => c.AssetID);
		public int AssetID
		{
		    // Returns the value that Fetch stored with LoadProperty; with no setter, Fetch is the
		    // only place in this class that assigns it.
		    get { return GetProperty(AssetIDProperty); }
		}

		public static readonly PropertyInfo<int> MeterIDProperty = RegisterProperty<int>(c => c.MeterID);
		public int MeterID
		{
			get { return GetProperty(MeterIDProperty); }
		}

		public static readonly PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(c => c.MeterDesc);
		public string MeterDesc
		{
			get { return GetProperty(MeterDescProperty); }
		}
		public static readonly PropertyInfo<int> DigitProperty = RegisterProperty<int>(c => c.Digit);
		public int Digit
		{
			get { return GetProperty(DigitProperty); }
		}
		public static readonly PropertyInfo<int> ActualReadingProperty = RegisterProperty<int>(c => c.ActualReading);
		public int ActualReading
		{
			get { return GetProperty(ActualReadingProperty); }
		}
		public static readonly PropertyInfo<int> AcquireReadingProperty = RegisterProperty<int>(c => c.AcquireReading);
		public int AcquireReading
		{
			get { return GetProperty(AcquireReadingProperty); }
		}
		public static readonly PropertyInfo<int> BeginFYReadingProperty = RegisterProperty<int>(c => c.BeginFYReading);
		public int BeginFYReading
		{
			get { return GetProperty(BeginFYReadingProperty); }
		}
		public static readonly PropertyInfo<int> LifeExpectancyProperty = RegisterProperty<int>(c => c.LifeExpectancy);
		public int LifeExpectancy
		{
			get { return GetProperty(LifeExpectancyProperty); }
		}
		public static readonly PropertyInfo<int> OffsetProperty = RegisterProperty<int>(c => c.Offset);
		public int Offset
		{
			get { return GetProperty(OffsetProperty); }
		}
		public static readonly PropertyInfo<int> LifeToDateProperty = RegisterProperty<int>(c => c.LifeToDate);
		public int LifeToDate
		{
			get { return GetProperty(LifeToDateProperty); }
		}
		public static readonly PropertyInfo<int> YearToDateProperty = RegisterProperty<int>(c => c.YearToDate);
		public int YearToDate
		{
			get { return GetProperty(YearToDateProperty); }
		}
		public static readonly PropertyInfo<int> FleetToDateProperty = RegisterProperty<int>(c => c.FleetToDate);
		public int FleetToDate
		{
			get { return GetProperty(FleetToDateProperty); }
		}
		public static readonly PropertyInfo<string> StatusProperty = RegisterProperty<string>(c => c.Status);
		public string Status
		{
			get { return GetProperty(StatusProperty); }
		}

		#endregion

		#region Constructor
		/// <summary>
		/// Creates an instance of the <see cref="AssetMeterGridInfo"/> object.
		/// </summary>
		private AssetMeterGridInfo()
		{}

		/// <summary>
		/// Creates an instance of the <see cref="AssetMeterGridInfo"/> object from reader.
		/// </summary>
		/// <param name="rdr">reader that contains the values to initialize an instance of <see cref="AssetMeterGridInfo"/>.</param>
		internal AssetMeterGridInfo(NullableDataReader rdr)
		{
			// The list's fetch calls this only after the reader's Read has returned true, so the
			// reader is already on the row to copy.
			Fetch(rdr);
		}

		#endregion

		#region Data Access


        /// <summary>
        /// Loads the property values from the reader.
        /// </summary>
		private void Fetch(NullableDataReader rdr)
		{
			// Load data from reader

            LoadProperty<int>(MeterIDProperty, rdr.GetInt32("MeterID"));
            // Each value is read by column name, so the order of these calls does not matter, but
            // each name must match a column in the stored procedure's result set. LoadProperty
            // writes the field directly, which suits a read-only object that exposes no setters.
            LoadProperty<int>(AssetIDProperty, rdr.GetInt32("AssetID"));
            LoadProperty<int>(ActualReadingProperty, rdr.GetInt32("ActualReading"));
            LoadProperty<int>(AcquireReadingProperty, rdr.GetInt32("AcquireReading"));
            LoadProperty<int>(DigitProperty, rdr.GetInt32("Digit"));
            LoadProperty<int>(LifeExpectancyProperty, rdr.GetInt32("LifeExpectancy"));
            LoadProperty<int>(OffsetProperty, rdr.GetInt32("Offset"));
            LoadProperty<int>(BeginFYReadingProperty, rdr.GetInt32("BeginFYReading"));
            LoadProperty<int>(LifeToDateProperty, rdr.GetInt32("LifeToDate"));
            LoadProperty<int>(FleetToDateProperty, rdr.GetInt32("FleetToDate"));
            LoadProperty<int>(YearToDateProperty, rdr.GetInt32("YearToDate"));
            // The two string columns go through GetString, while all the other columns are read as
            // 32-bit integers.
            LoadProperty<string>(StatusProperty, rdr.GetString("Status"));
            LoadProperty<string>(MeterDescProperty, rdr.GetString("MeterDesc"));

        }

		#endregion
	}
}
