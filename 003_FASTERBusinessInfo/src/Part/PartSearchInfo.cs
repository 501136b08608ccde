/*
 * Holds one read-only row of a part search result, filled from a NullableDataReader through the
 * internal constructor, which calls Fetch. Fetch copies columns into the registered properties and
 * builds two display strings, StoreroomDescEx and PartNameDesc, from values it has already loaded,
 * so those steps must stay after the loads they read. The public properties have no setters and
 * only expose what Fetch loaded. The part number serves as the identity value, and BarcodeDivisor
 * is read only when the caller asks for it.
 */
using System;
using FASTER.Application.Common;
using Csla;

namespace FASTER.BusinessInfo.Part
{
    [Serializable()]
    public class PartSearchInfo : ReadOnlyBase<PartSearchInfo>
    {
        #region Declare Properties
        public int PartID { get { return GetProperty<int>(PartIDProperty); } }
        public string PartNumber { get { return GetProperty<string>(PartNumberProperty); } }
        public string Storeroom { get { return GetProperty<string>(StoreroomProperty); } }
        public string StoreroomDesc { get { return GetProperty<string>(StoreroomDescProperty); } }
        public string PartCategoryDesc { get { return GetProperty<string>(PartCategoryDescProperty); } }
        public string PartTypeDesc { get { return GetProperty<string>(PartTypeDescProperty); } }
        /// <summary>
        /// Derived in Fetch from Storeroom and StoreroomDesc rather than read from a column.
        /// </summary>
        public string StoreroomDescEx { get { return GetProperty<string>(StoreroomDescExProperty); } }
        public string PartName { get { return GetProperty<string>(PartNameProperty); } }
        public string PartStatus { get { return GetProperty<string>(PartStatusProperty); } }
        public string PartDesc { get { return GetProperty<string>(PartDescProperty); } }
        public string BinLocation { get { return GetProperty<string>(BinLocationProperty); } }
        public string UnitOfIssueDesc { get { return GetProperty<string>(UnitOfIssueDescProperty); } }
        /// <summary>
        /// Derived in Fetch from PartName and PartDesc, always with a leading space.
        /// </summary>
        public string PartNameDesc { get { return GetProperty<string>(PartNameDescProperty); } }
        public decimal SumQtyLeft { get { return GetProperty<decimal>(SumQtyLeftProperty); } }
        public decimal UnitCost { get { return GetProperty<decimal>(UnitCostProperty); } }
        /// <summary>
        /// Stays at its unloaded default when Fetch runs with isBarcodeDivisorNeeded false, so a
        /// null here does not show whether the column was read.
        /// </summary>
        public int? BarcodeDivisor { get { return GetProperty<int?>(BarcodeDivisorProperty); } }


        #endregion
        #region PropertyInfos

        //PartID
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(c => c.PartID);
        //PartNumber
        private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(c => c.PartNumber);
        //Storeroom
        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(typeof(PartSearchInfo), new PropertyInfo<string>("Storeroom", "Storeroom"));
        //StoreroomDesc
        private static readonly PropertyInfo<string> StoreroomDescProperty = RegisterProperty<string>(typeof(PartSearchInfo), new PropertyInfo<string>("StoreroomDesc", "Storeroom Description"));
        //PartCategoryDesc
        private static readonly PropertyInfo<string> PartCategoryDescProperty = RegisterProperty<string>(c => c.PartCategoryDesc);
        //PartTypeDesc
        private static readonly PropertyInfo<string> PartTypeDescProperty = RegisterProperty<string>(c => c.PartTypeDesc);
        //StoreroomDescEx
        private static readonly PropertyInfo<string> StoreroomDescExProperty = RegisterProperty<string>(c => c.StoreroomDescEx);
        //PartName
        private static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(c => c.PartName);
        //PartStatus
        private static readonly PropertyInfo<string> PartStatusProperty = RegisterProperty<string>(c => c.PartStatus);
        //PartDesc
        private static readonly PropertyInfo<string> PartDescProperty = RegisterProperty<string>(c => c.PartDesc);
        //BinLocation
        private static readonly PropertyInfo<string> BinLocationProperty = RegisterProperty<string>(c => c.BinLocation);
        //UnitOfIssueDesc
        private static readonly PropertyInfo<string> UnitOfIssueDescProperty = RegisterProperty<string>(c => c.UnitOfIssueDesc);
        //PartNameDesc
        private static readonly PropertyInfo<string> PartNameDescProperty = RegisterProperty<string>(c => c.PartNameDesc);
        //SumQtyLeft
        private static readonly PropertyInfo<decimal> SumQtyLeftProperty = RegisterProperty<decimal>(c => c.SumQtyLeft);
        //UnitCost
        private static readonly PropertyInfo<decimal> UnitCostProperty = RegisterProperty<decimal>(c => c.UnitCost);
        //BarcodeDivisor
        private static readonly PropertyInfo<int?> BarcodeDivisorProperty = RegisterProperty<int?>(c => c.BarcodeDivisor);


        #endregion

        #region Constructors
        /// <summary>
        /// Keeps outside code from creating an instance with no row data loaded.
        /// </summary>
        private PartSearchInfo()
        { /* require use of factory method */
        }
        /// <summary>
        /// The reader must already be on a row, because Fetch reads every column from its current
        /// position; being internal, only code in this assembly can build instances.
        /// </summary>
        internal PartSearchInfo(NullableDataReader dr, bool isBarcodeDivisorNeeded)
        {
            Fetch(dr, isBarcodeDivisorNeeded);
        }
        /// <summary>
        /// Only the part number is returned, so two rows with the same PartNumber in different
        /// storerooms give the same id value.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty<string>(PartNumberProperty);
        }
        #endregion

        /// <summary>
        /// Returns true unconditionally, so no permission check limits retrieval.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }

        private void Fetch(NullableDataReader dr, bool isBarcodeDivisorNeeded)
        {
            LoadProperty<int>(PartIDProperty, dr.GetInt32("PartID"));
            LoadProperty<string>(PartNumberProperty, dr.GetString("PartNumber"));
            LoadProperty<string>(StoreroomProperty, dr.GetString("Storeroom"));
            LoadProperty<string>(StoreroomDescProperty, dr.GetString("StoreroomDesc"));
            LoadProperty<string>(PartCategoryDescProperty, dr.GetNullableString("PartCategoryDesc"));
            LoadProperty<string>(PartTypeDescProperty, dr.GetNullableString("PartTypeDesc"));
            // Reads the storeroom values loaded just above; for example, Storeroom "MAIN" and
            // StoreroomDesc "Main Store" give "MAIN [Main Store]".
            LoadProperty<string>(StoreroomDescExProperty, String.Format("{0} [{1}]", ReadProperty<string>(StoreroomProperty), ReadProperty<string>(StoreroomDescProperty)));
            LoadProperty<string>(PartNameProperty, dr.GetString("PartName"));
            LoadProperty<string>(PartDescProperty, dr.GetNullableString("PartDesc"));
            // Only the empty string takes the else branch; any other PartDesc value is appended
            // after a comma.
            if (ReadProperty<string>(PartDescProperty) != string.Empty)
            {
                // For example, PartName "Bolt" and PartDesc "M6" give " Bolt, M6".
                LoadProperty<string>(PartNameDescProperty, String.Format(" {0}, {1}", ReadProperty<string>(PartNameProperty), ReadProperty<string>(PartDescProperty)));
            }
            else
            {
                // For example, PartName "Bolt" with an empty PartDesc gives " Bolt".
                LoadProperty<string>(PartNameDescProperty, String.Format(" {0}", ReadProperty<string>(PartNameProperty)));
            }
            LoadProperty<string>(BinLocationProperty, dr.GetNullableString("BinLocation"));
            // The value comes from the UnitMeasure column, not a column named after the property.
            LoadProperty<string>(UnitOfIssueDescProperty, dr.GetNullableString("UnitMeasure"));
            LoadProperty<string>(PartStatusProperty, dr.GetString("PartStatus"));
            LoadProperty<decimal>(SumQtyLeftProperty, dr.GetDecimal("SumQtyLeft"));
            LoadProperty<decimal>(UnitCostProperty, dr.GetDecimal("UnitCost"));

            // When false, the BarcodeDivisor column is never read, so a result set without that
            // column can still be loaded.
            if (isBarcodeDivisorNeeded)
            {
                LoadProperty<int?>(BarcodeDivisorProperty, dr.GetNullableInt32("BarcodeDivisor"));
            }
            
        }
    }
}
