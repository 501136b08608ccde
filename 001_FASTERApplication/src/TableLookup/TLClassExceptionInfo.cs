using System;
using Csla;
using Csla.Data;
using System.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Contains info for ExceptionClass.
    /// </summary>
    [Serializable]
    public class TLClassExceptionInfo : ReadOnlyBase<TLClassExceptionInfo>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="ClassExceptionID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> ClassExceptionIDProperty = RegisterProperty<int>(c => c.ClassExceptionID);

        /// <summary>
        /// Gets the Class Exception ID.
        /// </summary>
        /// <value>The Class Exception ID.</value>
        public int ClassExceptionID
        {
            get { return GetProperty(ClassExceptionIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ClassID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> ClassIDProperty = RegisterProperty<int>(c => c.ClassID);

        /// <summary>
        /// Gets the Class ID.
        /// </summary>
        /// <value>The Class ID.</value>
        public int ClassID
        {
            get { return GetProperty(ClassIDProperty); }
        }
        /// <summary>
        /// Maintains metadata about <see cref="MeterTypeID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int?> MeterTypeIDProperty = RegisterProperty<int?>(c => c.MeterTypeID);

        /// <summary> 
        /// Gets the Meter Type ID. 
        /// </summary>
        /// <value>The MeterType.</value>
        public int? MeterTypeID
        {
            // Declared nullable, but Fetch always loads it from GetInt32, so a fetched object
            // never holds null here.
            get { return GetProperty(MeterTypeIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="MeterDesc"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(c => c.MeterDesc);

        /// <summary>
        /// Gets the Meter Description.
        /// </summary>
        /// <value>The Meter Description.</value>
        public string MeterDesc
        {
            get { return GetProperty(MeterDescProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="MinValueMeter"/> property.
        /// </summary>
        private static readonly PropertyInfo<int?> MinValueMeterProperty = RegisterProperty<int?>(c => c.MinValueMeter);

        /// <summary>
        /// Gets the minimum meter value.
        /// </summary>
        /// <value>The minimum meter value.</value>
        public int? MinValueMeter
        {
            get { return GetProperty(MinValueMeterProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="MaxValueMeter"/> property.
        /// </summary>
        private static readonly PropertyInfo<int?> MaxValueMeterProperty = RegisterProperty<int?>(c => c.MaxValueMeter);

        /// <summary>
        /// Gets the maximum meter value.
        /// </summary>
        /// <value>The maximum meter value.</value>
        public int? MaxValueMeter
        {
            get { return GetProperty(MaxValueMeterProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="MinValueMPG"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal?> MinValueMPGProperty = RegisterProperty<decimal?>(c => c.MinValueMPG);

        /// <summary>
        /// Gets the minimum MPG value.
        /// </summary>
        /// <value>The minimum MPG value.</value>
        public decimal? MinValueMPG
        {
            get { return GetProperty(MinValueMPGProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="MaxValueMPG"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal?> MaxValueMPGProperty = RegisterProperty<decimal?>(c => c.MaxValueMPG);

        /// <summary>
        /// Gets the maximum MPG value.
        /// </summary>
        /// <value>The maximum MPG value.</value>
        public decimal? MaxValueMPG
        {
            get { return GetProperty(MaxValueMPGProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="MinValueCPM"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal?> MinValueCPMProperty = RegisterProperty<decimal?>(c => c.MinValueCPM);

        /// <summary>
        /// Gets the minimum CPM value.
        /// </summary>
        /// <value>The minimum CPM value.</value>
        public decimal? MinValueCPM
        {
            get { return GetProperty(MinValueCPMProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="MaxValueCPM"/> property.
        /// </summary>
        private static readonly PropertyInfo<decimal?> MaxValueCPMProperty = RegisterProperty<decimal?>(c => c.MaxValueCPM);

        /// <summary>
        /// Gets the MaxValueCPM.
        /// </summary>
        /// <value>The maximum CPM value.</value>
        public decimal? MaxValueCPM
        {
            get { return GetProperty(MaxValueCPMProperty); }
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Factory method
        /// </summary>
        private TLClassExceptionInfo() { }

        /// <summary>
        /// Returns a new class exception info
        /// </summary>
        public TLClassExceptionInfo(SafeDataReader dr)
        {
            // Used by TLClassExceptionInfoList to build one item per reader row without a separate
            // database call.
            Fetch(dr);
        }

        public static TLClassExceptionInfo GetExceptionInfo(int ClassExceptionID)
        {
            // Fetches one row by ClassExceptionID through DataPortal_Fetch(int).
            return DataPortal.Fetch<TLClassExceptionInfo>(ClassExceptionID);
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLClassExceptionGet"))
                {
                    // Sent as @p_ClassExceptionID, while the list classes call the same procedure
                    // with @p_ClassID.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ClassExceptionID", criteria));
                    using (var rdr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is read; if none come back, the object is returned
                        // with every property at its default.
                        if (rdr.Read())
                            Fetch(rdr);
                    }
                }
            }
        }
        private void Fetch(SafeDataReader rdr)
        {
            LoadProperty(ClassExceptionIDProperty, rdr.GetInt32("ClassExceptionID"));
            LoadProperty(ClassIDProperty, rdr.GetInt32("ClassID"));
            // GetInt32 loads a non-null int into the nullable property.
            LoadProperty(MeterTypeIDProperty, rdr.GetInt32("MeterTypeID"));
            LoadProperty(MeterDescProperty, rdr.GetString("MeterDesc"));
            if(!rdr.IsDBNull("MinValueMeter"))
                LoadProperty(MinValueMeterProperty, rdr.GetInt32("MinValueMeter"));
            if (!rdr.IsDBNull("MaxValueMeter"))
                LoadProperty(MaxValueMeterProperty, rdr.GetInt32("MaxValueMeter"));
            if (!rdr.IsDBNull("MinValueMPG"))
                LoadProperty(MinValueMPGProperty, Math.Round(rdr.GetDecimal("MinValueMPG"),3));
            if (!rdr.IsDBNull("MaxValueMPG"))
                LoadProperty(MaxValueMPGProperty, Math.Round(rdr.GetDecimal("MaxValueMPG"), 3));
            if (!rdr.IsDBNull("MinValueCPM"))
                LoadProperty(MinValueCPMProperty, Math.Round(rdr.GetDecimal("MinValueCPM"),3));
            if (!rdr.IsDBNull("MaxValueCPM"))
                LoadProperty(MaxValueCPMProperty, Math.Round(rdr.GetDecimal("MaxValueCPM"),3));
        }
        #endregion
    }
}
