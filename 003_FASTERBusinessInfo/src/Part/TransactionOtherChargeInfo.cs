using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
	/// <summary>
	/// TransactionOtherCharge (read only object).
	/// </summary>
	[Serializable]
	public class TransactionOtherChargeInfo : ReadOnlyBase<TransactionOtherChargeInfo>
	{
		#region Private Fields

        private static PropertyInfo<int> _transactionOtherChargeIDProperty
            = RegisterProperty<int>(c => c.TransactionOtherChargeID);

        private static PropertyInfo<int> _transactionIDProperty
            = RegisterProperty<int>(c => c.TransactionID);

        private static PropertyInfo<int> _otherChargeTypeIDProperty
            = RegisterProperty<int>(c => c.OtherChargeTypeID);

        private static PropertyInfo<decimal> _unitCostProperty
            = RegisterProperty<decimal>(c => c.UnitCost);

        private static PropertyInfo<decimal> _taxCostProperty
            = RegisterProperty<decimal>(c => c.TaxCost);

        private static PropertyInfo<DateTime> _createdDateProperty
            = RegisterProperty<DateTime>(c => c.CreatedDate);

        private static PropertyInfo<int> _createdUserIDProperty
            = RegisterProperty<int>(c => c.CreatedUserID);

        private static PropertyInfo<DateTime> _modifiedDateProperty
            = RegisterProperty<DateTime>(c => c.ModifiedDate);

        private static PropertyInfo<int> _modifiedUserIDProperty
            = RegisterProperty<int>(c => c.ModifiedUserID);

        private static PropertyInfo<decimal> _qtyProperty
            = RegisterProperty<decimal>(c => c.Qty);

        private static PropertyInfo<string> _otherChargeTypeProperty
            = RegisterProperty<string>(c => c.OtherChargeType);

        private static PropertyInfo<Boolean> _isCoreDepositProperty
            = RegisterProperty<Boolean>(c => c.IsCoreDeposit);

        #endregion

        #region Constructors

		private TransactionOtherChargeInfo()
		{}

        /// <summary>
        /// Used when a list fetch already holds a reader positioned on a row. The constructor reads
        /// only that current row and does not advance the reader.
        /// </summary>
        internal TransactionOtherChargeInfo(NullableDataReader rdr)
		{
			Fetch(rdr);
		}

		#endregion

        #region Properties

        #region TransactionOtherChargeID

        /// <summary>
        /// Gets the TransactionOtherChargeID.
        /// </summary> 
        public int TransactionOtherChargeID
		{
			get { return GetProperty<int>(_transactionOtherChargeIDProperty); }
		}

		#endregion

		#region TransactionID

		/// <summary>
		/// Gets the TransactionID.
		/// </summary>
		 
		public int TransactionID
		{
			get { return GetProperty<int>(_transactionIDProperty); }
		}

		#endregion

		#region OtherChargeTypeID

		/// <summary>
		/// Gets the OtherChargeTypeID.
		/// </summary>
		 
		public int OtherChargeTypeID
		{
			get { return GetProperty<int>(_otherChargeTypeIDProperty); }
		}

		#endregion

		#region UnitCost

		/// <summary>
		/// Gets the UnitCost.
		/// </summary>
		 
		public decimal UnitCost
		{
			get { return GetProperty<decimal>(_unitCostProperty); }
		}

		#endregion

		#region TaxCost

		/// <summary>
		/// Gets the TaxCost.
		/// </summary>
		 
		public decimal TaxCost
		{
			get { return GetProperty<decimal>(_taxCostProperty); }
		}

		#endregion

		#region CreatedDate

		/// <summary>
		/// Gets the CreatedDate.
		/// </summary>
		 
		public DateTime CreatedDate
		{
            // Stored dates are converted on every read through Function.ToLocalTime, so the raw
            // loaded value and the returned value can differ.
            get { return Function.ToLocalTime(GetProperty<DateTime>(_createdDateProperty)); }
		}

		#endregion

		#region CreatedUserID

		/// <summary>
		/// Gets the CreatedUserID.
		/// </summary>
		 
		public int CreatedUserID
		{
			get { return GetProperty<int>(_createdUserIDProperty); }
		}

		#endregion

		#region ModifiedDate

		/// <summary>
		/// Gets the ModifiedDate.
		/// </summary>
		 
		public DateTime ModifiedDate
		{
            // Converted the same way as CreatedDate on every read.
            get { return Function.ToLocalTime(GetProperty<DateTime>(_modifiedDateProperty)); }
		}

		#endregion

		#region ModifiedUserID

		/// <summary>
		/// Gets the ModifiedUserID.
		/// </summary>
		 
		public int ModifiedUserID
		{
			get { return GetProperty<int>(_modifiedUserIDProperty); }
		}

		#endregion

        #region Qty

        /// <summary>
        /// Gets the Qty.
        /// </summary>

        public decimal Qty
        {
            get { return GetProperty<decimal>(_qtyProperty); }
        }

        #endregion

        #region OtherChargeType

        /// <summary>
        /// Gets the OtherChargeType.
        /// </summary>

        public string OtherChargeType
        {
            get { return GetProperty<string>(_otherChargeTypeProperty); }
        }

        #endregion

        #region IsCoreDeposit

        /// <summary>
        /// Gets the IsCoreDeposit.
        /// </summary>

        public Boolean IsCoreDeposit
        {
            get { return GetProperty<Boolean>(_isCoreDepositProperty); }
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

		#region GetInfo

		/// <summary>
		/// Loads a TransactionOtherChargeInfo read-only object from the database.
		/// </summary>
		/// <param name="transactionOtherChargeID">The id of the Other Charge to be retrieved.</param>
		/// <returns>A reference to the fetched TransactionOtherChargeInfo object.</returns>
		public static TransactionOtherChargeInfo GetInfo(int transactionOtherChargeID)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TransactionOtherChargeInfo"));

			// An int criteria routes to DataPortal_Fetch(int) below, which looks up a single
			// charge by its own ID.
			return DataPortal.Fetch<TransactionOtherChargeInfo>(transactionOtherChargeID);
		}

		#endregion
		
		#endregion

		#region Data Access

		#region Fetch

		/// <summary>
		/// Loads a <see cref="TransactionOtherChargeInfo"/> object from the database.
		/// </summary>
        private void DataPortal_Fetch(int transactionOtherChargeID)
        {
            using (var zennotiaDB = ZennotiaConnectionManager.GetMultiTennantManager(null))
            using (var cmd = zennotiaDB.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionOtherChargeGet"))
                {
                    // Add parameters.
                    cmd.Parameters.Add(zennotiaDB.CreateParameter("@p_TransactionOtherChargeID", transactionOtherChargeID));

                    // Fetch result
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read. An ID with no row throws DataPortalException
                        // instead of returning an empty object.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TransactionOtherChargeInfoGet, this);
                        }
                    }
                }
        }

		/// <summary>
		/// Loads a <see cref="TransactionOtherChargeInfo"/> object from the database.
		/// Executed on web server when an IDataReader is available.
		/// </summary>
		/// <param name="rdr">The initialized DataReader with the 
        /// details of the IDataReader object to be fetched</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Column names must match the procedure's result set exactly. The same procedure is
            // also called by TransactionID from the list class, so both result shapes must carry
            // all twelve columns.
            LoadProperty(_transactionOtherChargeIDProperty, rdr.GetInt32("TransactionOtherChargeID"));
            LoadProperty(_transactionIDProperty, rdr.GetInt32("TransactionID"));
            LoadProperty(_otherChargeTypeIDProperty, rdr.GetInt32("OtherChargeTypeID"));
            LoadProperty(_unitCostProperty, rdr.GetDecimal("UnitCost"));
            LoadProperty(_taxCostProperty, rdr.GetDecimal("TaxCost"));
            // Loaded as stored; conversion to local time happens in the property getter.
            LoadProperty(_createdDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(_createdUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(_modifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            LoadProperty(_modifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));

            LoadProperty(_qtyProperty, rdr.GetDecimal("Qty"));
            // OtherChargeType is the type's text, kept next to OtherChargeTypeID, so display needs
            // no second lookup.
            LoadProperty(_otherChargeTypeProperty, rdr.GetString("OtherChargeType"));
            LoadProperty(_isCoreDepositProperty, rdr.GetBoolean("IsCoreDeposit"));
        }
		#endregion

		#endregion
	}
}
