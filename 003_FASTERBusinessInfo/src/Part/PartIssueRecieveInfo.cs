/*
 * Holds one read-only row of a part issue or receive listing: part ID, name, number, description,
 * quantity and amount. PartIssueRecieveInfoList builds each item through the internal constructor,
 * passing a reader positioned on a row. That constructor calls Fetch, which copies the row's
 * columns into CSLA-registered properties with LoadProperty. Each public getter only reads its
 * registered property.
 */
using System;

using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    [Serializable]
    public class PartIssueRecieveInfo : ReadOnlyBase<PartIssueRecieveInfo>
    {
        /// <summary>
        /// Each static PropertyInfo registers a managed property with CSLA. The matching getter
        /// reads its value through GetProperty.
        /// </summary>
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(c => c.PartID);

        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
        }

        private static readonly PropertyInfo<string> PartNameProperty = RegisterProperty<string>(c => c.PartName);


        public string PartName
        {
            get { return GetProperty(PartNameProperty); }
        }

        private static readonly PropertyInfo<string> PartNumberProperty = RegisterProperty<string>(c => c.PartNumber);

        public string PartNumber
        {
            get { return GetProperty(PartNumberProperty); }
        }

        private static readonly PropertyInfo<string> PartDescProperty = RegisterProperty<string>(c => c.PartDesc);

        public string PartDesc
        {
            get { return GetProperty(PartDescProperty); }
        }

        private static readonly PropertyInfo<decimal> QuantityProperty = RegisterProperty<decimal>(c => c.Quantity);

        public decimal Quantity
        {
            get { return GetProperty(QuantityProperty); }
        }

        private static readonly PropertyInfo<decimal> AmountProperty = RegisterProperty<decimal>(c => c.Amount);

        public decimal Amount
        {
            get { return GetProperty(AmountProperty); }
        }

        /// <summary>
        /// The private parameterless constructor leaves the type to CSLA's own creation and
        /// serialization. Code outside the class builds items only from a reader.
        /// </summary>
        private PartIssueRecieveInfo()
        { }

        internal PartIssueRecieveInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        public static bool CanGetObject()
        {
            return true;
        }


        /// <summary>
        /// The reader must already be on a row; Fetch does not call Read itself.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {

            LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));
            LoadProperty(PartNameProperty, rdr.GetString("PartName"));
            LoadProperty(PartNumberProperty, rdr.GetString("PartNumber"));
            // PartDesc is the only column read with GetNullableString, so a NULL description is
            // allowed. The other string columns use GetString.
            LoadProperty(PartDescProperty, rdr.GetNullableString("PartDesc"));
            // The Quantity property is filled from the column named "Qty", not "Quantity".
            LoadProperty(QuantityProperty, rdr.GetDecimal("Qty"));
            LoadProperty(AmountProperty, rdr.GetDecimal("Amount"));
        }
    }
}
