/*
 * One read-only row of a paged labor grid. LaborGridInfoList builds one instance per result row
 * through the internal reader constructor, which copies the current row's columns into registered
 * properties. Values are fixed once loaded, since the class exposes only getters.
 */
using System;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Maintenance
{
    [Serializable]
    public class LaborGridInfo : ReadOnlyBase<LaborGridInfo>
    {
        #region Properties

        /// <summary>
        /// Each getter reads a registered property. Fetch fills these through LoadProperty, which
        /// stores values without going through a setter.
        /// </summary>
        internal static PropertyInfo<int> RepairIDProperty = RegisterProperty<int>(c => c.RepairID);
        public int RepairID
        {
            get { return GetProperty(RepairIDProperty); }
        }

        internal static PropertyInfo<int> LaborIDProperty = RegisterProperty<int>(c => c.LaborID);
        public int LaborID
        {
            get { return GetProperty(LaborIDProperty); }
        }

        internal static PropertyInfo<int> TechnicianIDProperty = RegisterProperty<int>(c => c.TechnicianID);
        public int TechnicianID
        {
            get { return GetProperty(TechnicianIDProperty); }
        }

        /// <summary>
        /// Holds the shop description and shop code combined into one display string, rather than
        /// either column alone.
        /// </summary>
        internal static PropertyInfo<string> MaintShopDescExProperty = RegisterProperty<string>(c => c.MaintShopDescEx);
        public string MaintShopDescEx
        {
            get { return GetProperty(MaintShopDescExProperty); }
        }

        internal static PropertyInfo<string> LaborShiftDescProperty = RegisterProperty<string>(c => c.LaborShiftDesc);
        public string LaborShiftDesc
        {
            get { return GetProperty(LaborShiftDescProperty); }
        }

        internal static PropertyInfo<decimal> LaborCostProperty = RegisterProperty<decimal>(c => c.LaborCost);
        public decimal LaborCost
        {
            get { return GetProperty(LaborCostProperty); }
        }

        internal static PropertyInfo<decimal> HoursProperty = RegisterProperty<decimal>(c => c.Hours);
        public decimal Hours
        {
            get { return GetProperty(HoursProperty); }
        }

        internal static PropertyInfo<string> RepairDescProperty = RegisterProperty<string>(c => c.RepairDesc);
        public string RepairDesc
        {
            get { return GetProperty(RepairDescProperty); }
        }

        private static readonly PropertyInfo<string> TechnicianNameProperty =
            RegisterProperty<string>(c => c.TechnicianName);

        public string TechnicianName
        {
            get { return GetProperty(TechnicianNameProperty); }
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// The private constructor keeps creation to the data portal and the reader constructor
        /// below.
        /// </summary>
        private LaborGridInfo()
        { /* prevent direct creation */ }

        /// <summary>
        /// Reads whatever row the caller has already advanced the reader to. It never calls Read
        /// itself.
        /// </summary>
        internal LaborGridInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }
        #endregion

        #region Data Access

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(RepairIDProperty, rdr.GetInt32("RepairID"));
            LoadProperty(TechnicianIDProperty, rdr.GetInt32("TechnicianID"));
            // Builds "description [code]" from two columns, so "Body Shop" and "B2" give "Body
            // Shop [B2]". String.Format treats a null argument as empty, so two null columns give
            // " []".
            LoadProperty(MaintShopDescExProperty,
                         String.Format("{0} [{1}]", rdr.GetNullableString("MaintShopDesc"), rdr.GetNullableString("MaintShop")));
            LoadProperty(LaborShiftDescProperty, rdr.GetNullableString("LaborShiftDesc"));
            LoadProperty(LaborCostProperty, rdr.GetDecimal("LaborCost"));
            LoadProperty(HoursProperty, rdr.GetDecimal("Hours"));
            LoadProperty(RepairDescProperty, rdr.GetNullableString("RepairDesc"));
            LoadProperty(TechnicianNameProperty, rdr.GetNullableString("TechnicianName"));
        }
        #endregion
    }
}
