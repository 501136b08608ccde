/*
 * Holds one storeroom's receive counts, split into stock and non-stock quantities, as a read-only
 * CSLA object. PartReceiveCountInfoList runs the Maint.PartReceiveStockNonStockCountGet stored
 * procedure and, for each row it reads, calls the internal constructor, which loads the four
 * values from that row through Fetch. After that the values can only be read through their
 * getters.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Security.Principal;
using System.Security;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// Represents the read-only stock and non-stock receive counts of a storeroom.
    /// </summary>
    [Serializable]
    public class PartReceiveCountInfo : ReadOnlyBase<PartReceiveCountInfo>
    {
        #region Business Methods

        #region ===== PROPERTIES =====

        /// <summary>
        /// GetProperty and LoadProperty in this class go through these registered static
        /// PropertyInfo fields rather than through backing fields.
        /// </summary>
        private static readonly PropertyInfo<string> StoreroomProperty = RegisterProperty<string>(c => c.Storeroom);
        public string Storeroom
        {
            get
            {
                return GetProperty(StoreroomProperty);
            }
        }

        private static readonly PropertyInfo<string> StoreroomDescProperty = RegisterProperty<string>(c => c.StoreroomDesc);
        public string StoreroomDesc
        {
            get
            {
                return GetProperty(StoreroomDescProperty);
            }
        }

        private static readonly PropertyInfo<decimal> PartStockCountProperty = RegisterProperty<decimal>(c => c.PartStockCount);
        public decimal PartStockCount
        {
            get
            {
                return GetProperty(PartStockCountProperty);
            }
        }

         private static readonly PropertyInfo<decimal> PartNonStockCountProperty = RegisterProperty<decimal>(c => c.PartNonStockCount);
        public decimal PartNonStockCount
        {
            get
            {
                return GetProperty(PartNonStockCountProperty);
            }
        }

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Keeps callers from creating an empty instance; instances come from the reader-based
        /// constructor.
        /// </summary>
        private PartReceiveCountInfo() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="PartReceiveCountInfo"/> class.
        /// </summary>
        /// <param name="dr">The dr.</param>
        internal PartReceiveCountInfo(NullableDataReader dr)
        {
            // Loads from the reader's current row, so the caller must already have moved it onto a
            // row with Read.
            Fetch(dr);
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {
            // Always grants access; no rule or user right is checked here.
            return true;

        }

        #endregion

        #region Data Access

        /// <summary>
        /// Fetches the specified rdr.
        /// </summary>
        /// <param name="rdr">The rdr.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Storeroom name and description pass through
            // Function.RemoveSpecialCharacterFromString before storing, while the two counts are
            // stored as read.
            LoadProperty(StoreroomProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("Storeroom")));
            LoadProperty(StoreroomDescProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("StoreroomDesc")));
            // The counts come from columns named Stock and NonStock, which differ from the
            // property names, so a renamed column must be matched here.
            LoadProperty(PartStockCountProperty, rdr.GetDecimal("Stock"));
            LoadProperty(PartNonStockCountProperty, rdr.GetDecimal("NonStock"));
        }

        #endregion
    }
}
