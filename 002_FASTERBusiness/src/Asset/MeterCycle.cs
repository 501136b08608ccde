/*
 * Holds the shared state of a meter-based cycle: an asset meter key, a cycle length, and the
 * previous and next due readings. These are CSLA managed properties, so derived types get field
 * storage, change tracking and rule hooks from the base. The generic parameter is the concrete
 * derived type, and every property is registered against typeof(T), so each closed type keeps its
 * own set of static PropertyInfo fields. The constructor and OnDeserialized both write _forceInit,
 * a static field of the class. That makes the runtime run the class's static initializers, which
 * register the properties before an instance reads them.
 */
using System;
using FASTER.Application;
using FASTER.Application.Common;
using Csla;

namespace FASTER.Business.Asset
{
    [Serializable]
    public abstract class MeterCycle<T> : DeadlockRetryBusinessBase<T>
        where T : MeterCycle<T>
    {
        #region Business Methods
        
        public static readonly PropertyInfo<int> AssetMeterIDProperty = RegisterProperty<int>(
            typeof(T), new PropertyInfo<int>("AssetMeterID", "Asset Meter ID"));

        public int AssetMeterID
        {
            get
            {
                return GetProperty(AssetMeterIDProperty);
            }
            set
            {
                SetProperty(AssetMeterIDProperty, value);
            }
        }

        public static readonly PropertyInfo<int> CycleLengthProperty = RegisterProperty<int>(
            typeof(T), new PropertyInfo<int>("CycleLength", "Cycle Length"));

        public int CycleLength
        {
            get
            {
                return GetProperty(CycleLengthProperty);
            }
            set
            {
                SetProperty(CycleLengthProperty, value);
            }
        }

        public static readonly PropertyInfo<Nullable<int>> PreviousDueProperty = RegisterProperty<Nullable<int>>(
            typeof(T), new PropertyInfo<Nullable<int>>("PreviousDue", "Previous Due"));

        /// <summary>
        /// The only nullable reading here; NextDue is a plain int and so always holds a value.
        /// </summary>
        public Nullable<int> PreviousDue
        {
            get
            {
                return GetProperty(PreviousDueProperty);
            }
            set
            {
                SetProperty(PreviousDueProperty, value);
            }
        }

        public static readonly PropertyInfo<int> NextDueProperty = RegisterProperty<int>(
            typeof(T), new PropertyInfo<int>("NextDue", "Next Due"));

        public int NextDue
        {
            get
            {
                return GetProperty(NextDueProperty);
            }
            set
            {
                SetProperty(NextDueProperty, value);
            }
        }
        #endregion

        #region Business Rules

        private static int _forceInit;
        protected override void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            _forceInit = 0;
        }
        #endregion

        #region Factory Methods
        protected MeterCycle() 
        {
            _forceInit = 0;

        }
        #endregion
    }
}
