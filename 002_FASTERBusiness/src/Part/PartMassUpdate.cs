/*
 * Holds one part's data for a mass update screen, built as a child object from a row of a data
 * reader. Fetch copies the columns into registered properties while bypassing property checks.
 * Some properties are built display strings rather than raw columns. The static _forceInit field
 * is written when an instance is constructed or deserialized.
 */
using System;
using Csla;
using System.Data;
using FASTER.Application.Common;
using System.Security;
using Csla.Validation;
using System.Reflection;

namespace FASTER.Business.Part
{
    [Serializable]
    public class PartMassUpdate : DeadlockRetryBusinessBase<PartMassUpdate>
    {
        #region Business Properties


        public static readonly PropertyInfo<Int32> PartIDProperty = RegisterProperty<Int32>(c => c.PartID);
        public Int32 PartID
        {
            get { return GetProperty(PartIDProperty); }
            set { SetProperty(PartIDProperty, value); }
        }

        /// <summary>
        /// Nullable because Fetch reads it with GetNullableDecimal; UnitPrice below is read with
        /// GetDecimal and has no null state.
        /// </summary>
        public static readonly PropertyInfo<decimal?> AvailableQtyProperty = RegisterProperty<decimal?>(c => c.AvailableQty);
        public decimal? AvailableQty
        {
            get { return GetProperty(AvailableQtyProperty); }
            set { SetProperty(AvailableQtyProperty, value); }
        }

        public static readonly PropertyInfo<String> IssueUnitProperty = RegisterProperty<String>(c => c.IssueUnit);
        public String IssueUnit
        {
            get { return GetProperty(IssueUnitProperty); }
            set { SetProperty(IssueUnitProperty, value); }
        }

        public static readonly PropertyInfo<String> PartNameDescProperty = RegisterProperty<String>(c => c.PartNameDesc);
        public String PartNameDesc
        {
            get { return GetProperty(PartNameDescProperty); }
            set { SetProperty(PartNameDescProperty, value); }
        }

        public static readonly PropertyInfo<String> PartNumberProperty = RegisterProperty<String>(c => c.PartNumber);
        public String PartNumber
        {
            get { return GetProperty(PartNumberProperty); }
            set { SetProperty(PartNumberProperty, value); }
        }

        public static readonly PropertyInfo<String> StoreroomProperty = RegisterProperty<String>(c => c.Storeroom);
        public String Storeroom
        {
            get { return GetProperty(StoreroomProperty); }
            set { SetProperty(StoreroomProperty, value); }
        }

        public static readonly PropertyInfo<String> BinLocationProperty = RegisterProperty<String>(c => c.BinLocation);
        public String BinLocation
        {
            get { return GetProperty(BinLocationProperty); }
            set { SetProperty(BinLocationProperty, value); }
        }

        public static readonly PropertyInfo<decimal> UnitPriceProperty = RegisterProperty<decimal>(c => c.UnitPrice);
        public decimal UnitPrice
        {
            get { return GetProperty(UnitPriceProperty); }
            set { SetProperty(UnitPriceProperty, value); }
        }

        /// <summary>
        /// The lead time and mean time failure values each come with a matching DateCycleID column,
        /// and both of each pair are read as nullable ints.
        /// </summary>
        public static readonly PropertyInfo<Int32?> OrderLeadTimeProperty = RegisterProperty<Int32?>(c => c.OrderLeadTime);
        public Int32? OrderLeadTime
        {
            get { return GetProperty(OrderLeadTimeProperty); }
            set { SetProperty(OrderLeadTimeProperty, value); }
        }

        public static readonly PropertyInfo<Int32?> OrderLeadTimeDateCycleIDProperty = RegisterProperty<Int32?>(c => c.OrderLeadTimeDateCycleID);
        public Int32? OrderLeadTimeDateCycleID
        {
            get { return GetProperty(OrderLeadTimeDateCycleIDProperty); }
            set { SetProperty(OrderLeadTimeDateCycleIDProperty, value); }
        }

        public static readonly PropertyInfo<Int32?> MeanTimeFailureProperty = RegisterProperty<Int32?>(c => c.MeanTimeFailure);
        public Int32? MeanTimeFailure
        {
            get { return GetProperty(MeanTimeFailureProperty); }
            set { SetProperty(MeanTimeFailureProperty, value); }
        }

        public static readonly PropertyInfo<Int32?> MeanTimeFailureDateCycleIDProperty = RegisterProperty<Int32?>(c => c.MeanTimeFailureDateCycleID);
        public Int32? MeanTimeFailureDateCycleID
        {
            get { return GetProperty(MeanTimeFailureDateCycleIDProperty); }
            set { SetProperty(MeanTimeFailureDateCycleIDProperty, value); }
        }

        public static readonly PropertyInfo<bool> IsUpdatedPartProperty = RegisterProperty<Boolean>(c => c.IsUpdatedPart);
        public bool IsUpdatedPart
        {
            get { return GetProperty(IsUpdatedPartProperty); }
            set { SetProperty(IsUpdatedPartProperty, value); }
        }

        #endregion
        #region Factory Methods

        /// <summary>
        /// Writing this static field from the constructor and from OnDeserialized makes the runtime
        /// run the class's static initializers. Those initializers register the PropertyInfo fields
        /// before any property is read, including on an instance that was just deserialized.
        /// </summary>
        private static int _forceInit;
        protected override void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            _forceInit = 0;
        }

        private PartMassUpdate()
        {
            _forceInit = 0;
        }

        /// <summary>
        /// Marks the object as a child so it is managed and saved through its parent rather than on
        /// its own. The private parameterless constructor does not do this.
        /// </summary>
        internal PartMassUpdate(NullableDataReader dr)
        {
            MarkAsChild();
            Fetch(dr);
        }

        #endregion
        #region Data Access

        private void Fetch(NullableDataReader dr)
        {
            // BypassPropertyChecks lets the public setters skip authorization and validation rules
            // while loading, so each column can be assigned through its property.
            using (BypassPropertyChecks)
            {
                PartID = dr.GetInt32("PartID");
                PartNumber = dr.GetString("PartNumber");
                // Joins name and description with a comma: "Valve" and "Brass" give "Valve,Brass".
                // A null description renders as empty in string.Format, giving "Valve,".
                PartNameDesc = string.Format("{0},{1}", dr.GetString("PartName"), dr.GetNullableString("PartDesc"));
                // Stores display text, not the raw storeroom value: "Main" and "North wing" give
                // "Main[North wing]".
                Storeroom = string.Format("{0}[{1}]", dr.GetString("Storeroom"), dr.GetString("StoreroomDesc"));
                // The nullable reads keep database nulls as null in the matching nullable
                // properties. The plain GetString, GetDecimal, GetInt32 and GetBoolean reads fill
                // properties that have no null state or are always formatted.
                AvailableQty = dr.GetNullableDecimal("AvailableQty");
                BinLocation = dr.GetNullableString("BinLocation");
                UnitPrice = dr.GetDecimal("UnitPrice");
                IssueUnit = dr.GetNullableString("UnitMeasure");
                OrderLeadTime = dr.GetNullableInt32("OrderLeadTime");
                OrderLeadTimeDateCycleID = dr.GetNullableInt32("OrderLeadTimeDateCycleID");
                MeanTimeFailure = dr.GetNullableInt32("MeanTimeFailure");
                MeanTimeFailureDateCycleID = dr.GetNullableInt32("MeanTimeFailureDateCycleID");
                IsUpdatedPart = dr.GetBoolean("IsUpdatedPart");
            }
        }

        #endregion
    }
}
