/*
 * Holds one read-only row of per-storeroom counts: a storeroom code and description plus stock and
 * non-stock decimal counts. Instances come only from the internal reader constructor, which calls
 * Fetch to copy the reader's current row into the registered CSLA properties. The public
 * properties are getters over those stored values, and CanGetObject grants access in every case.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
	/// <summary>
	/// PartIssueCountInfo (read only object).
	/// </summary>
	[Serializable]
	public class PartIssueCountInfo : ReadOnlyBase<PartIssueCountInfo>
	{
        #region Private Fields

        /// <summary>
        /// Registered CSLA property metadata. Each field ties a property to the backing store that
        /// LoadProperty fills in Fetch and GetProperty reads in the getters.
        /// </summary>
        private static PropertyInfo<string> _storeroomProperty
            = RegisterProperty<string>(c => c.Storeroom);

        private static PropertyInfo<string> _storeroomDescProperty
            = RegisterProperty<string>(c => c.StoreroomDesc);

        private static PropertyInfo<decimal> _partStockCountProperty
            = RegisterProperty<decimal>(c => c.PartStockCount);

        private static PropertyInfo<decimal> _partNonStockCountProperty
            = RegisterProperty<decimal>(c => c.PartNonStockCount);

        #endregion

        #region Constructors

		/// <summary>
		/// Private, so code outside the type cannot create an empty instance.
		/// </summary>
		private PartIssueCountInfo()
		{}

        /// <summary>
        /// Reads whatever row the reader is on. The caller must already have called Read, because
        /// nothing here advances the reader.
        /// </summary>
        internal PartIssueCountInfo(NullableDataReader dr)
		{
			Fetch(dr);
		}

		#endregion

        #region Properties

        #region Storeroom
        /// <summary>
        /// gets the Storeroom code
        /// </summary>

        public string Storeroom
        {
            get { return GetProperty<string>(_storeroomProperty); ; }
        }
        #endregion

        #region Storeroom Desc
        /// <summary>
        /// gets the Storeroom description
        /// </summary>

        public string StoreroomDesc
        {
            get { return GetProperty<string>(_storeroomDescProperty); ; }
        }
        #endregion

        #region PartStockCount
        /// <summary>
        /// gets the PartStockCount
        /// </summary>

        public decimal PartStockCount
        {
            get { return GetProperty<decimal>(_partStockCountProperty); }
        }
        #endregion
        #region PartNonStockCount
        /// <summary>
        /// gets the PartNonStockCount
        /// </summary>

        public decimal PartNonStockCount
        {
            get { return GetProperty<decimal>(_partNonStockCountProperty); }
        }
        #endregion
		#endregion
        #region Factory Methods

		#region CanGetObject

		/// <summary>
		/// Determines whether the caller is allowed to CanGetObject this instance.
		/// </summary>
		public static bool CanGetObject()
		{
			return true;
		}

		#endregion

		#endregion

		#region Data Access

        /// <summary>
        /// Loads a <see cref="PartIssueCountInfo"/> object from the datareader.
        /// </summary>
        /// <param name="rdr">The datareader record.</param>
		private void Fetch(NullableDataReader rdr)
		{
		    // Both text columns go through Function.RemoveSpecialCharacterFromString before they
		    // are stored, so the getters return the filtered text, not the raw column.
		    LoadProperty(_storeroomProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("Storeroom")));
		    LoadProperty(_storeroomDescProperty, Function.RemoveSpecialCharacterFromString(rdr.GetString("StoreroomDesc")));
		    // The Stock and NonStock columns feed PartStockCount and PartNonStockCount; the column
		    // names differ from the property names.
		    LoadProperty(_partStockCountProperty, rdr.GetDecimal("Stock"));
		    LoadProperty(_partNonStockCountProperty, rdr.GetDecimal("NonStock"));
		}
		#endregion
	}
}
