using System;
using System.Security.Permissions;
using System.Data;

using Csla;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// PackingSlip (read only object).<br/>
    /// </summary>
    [Serializable()]
    public class PackingSlipInfo : ReadOnlyBase<PackingSlipInfo>
    {
        #region Business Properties and Methods

        private static readonly PropertyInfo<int> PackingSlipIDProperty = RegisterProperty(typeof(PackingSlipInfo), new PropertyInfo<int>("PackingSlipID", "PackingSlipID"));
        /// <summary>
        /// Gets the Packing Slip ID.
        /// </summary>
        public int PackingSlipID
        {
            get { return GetProperty(PackingSlipIDProperty); }
        }

        private static readonly PropertyInfo<int> InvoiceIDProperty = RegisterProperty(typeof(PackingSlipInfo), new PropertyInfo<int>("InvoiceID", "InvoiceID"));
        /// <summary>
        /// Gets the Invoice ID.
        /// </summary>
        public int InvoiceID
        {
            get { return GetProperty(InvoiceIDProperty); }
        }

        private static readonly PropertyInfo<int> OrderReceiveStatusIDProperty = RegisterProperty(typeof(PackingSlipInfo), new PropertyInfo<int>("OrderReceiveStatusID", "OrderReceiveStatusID"));
        /// <summary>
        /// Gets the Order Receipt Status ID.
        /// </summary>
        public int OrderReceiveStatusID
        {
            get { return GetProperty(OrderReceiveStatusIDProperty); }
        }

        private static readonly PropertyInfo<string> OrderReceiveStatusProperty = RegisterProperty(typeof(PackingSlipInfo), new PropertyInfo<string>("OrderReceiveStatus", "OrderReceiveStatus"));
		/// <summary>
        /// Gets the Description.
        /// </summary>
        public string OrderReceiveStatus
        {
            get { return GetProperty(OrderReceiveStatusProperty); }
        }

        private static readonly PropertyInfo<string> PackingSlipNumberProperty = RegisterProperty(typeof(PackingSlipInfo), new PropertyInfo<string>("PackingSlipNumber", "PackingSlipNumber"));
        /// <summary>
        /// Gets the Packing Slip Name.
        /// </summary>
        public string PackingSlipNumber
        {
            get { return GetProperty(PackingSlipNumberProperty); }
        }

        private static readonly PropertyInfo<string> ReferenceNumberProperty = RegisterProperty(typeof(PackingSlipInfo), new PropertyInfo<string>("ReferenceNumber", "ReferenceNumber"));
        /// <summary>
        /// Gets the reference number.
        /// </summary>
        public string ReferenceNumber
        {
            get { return GetProperty(ReferenceNumberProperty); }
        }

        private static readonly PropertyInfo<DateTime> ReceiveDateProperty = RegisterProperty(typeof(PackingSlipInfo), new PropertyInfo<DateTime>("ReceiveDate", "ReceiveDate"));
        /// <summary>
        /// Gets Packing Slip Receive Date.
        /// </summary>
        public DateTime ReceiveDate
        {
            get { return Function.ToLocalTime(GetProperty(ReceiveDateProperty)); }
        }

        private static readonly PropertyInfo<DateTime?> InvoiceReceiveDateProperty = RegisterProperty<DateTime?>(c => c.InvoiceReceiveDate);
        /// <summary>
        /// Gets Invoice Receive Date.
        /// </summary>
        public DateTime? InvoiceReceiveDate
        {
            // The nullable date goes through the same ToLocalTime helper, so that helper has to
            // accept a null value.
            get { return Function.ToLocalTime(GetProperty(InvoiceReceiveDateProperty)); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty(typeof(PackingSlipInfo), new PropertyInfo<int>("CreatedUserID", "CreatedUserID"));
        /// <summary>
        /// Gets the Created User ID.
        /// </summary>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty(typeof(PackingSlipInfo), new PropertyInfo<int>("ModifiedUserID", "ModifiedUserID"));
        /// <summary>
        /// Gets the Modified User ID.
        /// </summary>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }

 
        #endregion

        #region Authorization Rules

        /// <summary>
        /// Adds the object authorization rules.
        /// </summary>
        private static void AddObjectAuthorizationRules()
        {
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Determines whether the current user can create a new object.
        /// </summary>
        /// <returns>A value indicating whether the current user can create the object.</returns>
        public static bool CanAddObject()
        {
            // All four permission checks always return true, and the GetInfo factories call none
            // of them.
            return true;
        }

        /// <summary>
        /// Determines whether the current user can retrieve the object
        /// </summary>
        /// <returns>A value indicating if the user can get the object</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can delete the object
        /// </summary>
        /// <returns>A value indicating if the user can delete the object</returns>
        public static bool CanDeleteObject()
        {
            return true;
        }

        /// <summary>
        /// Determines whether the current user can edit the object
        /// </summary>
        /// <returns>A value indicating if the user can edit the object</returns>
        public static bool CanEditObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Loads a <see cref="PackingSlipInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="packingSlipID">The PackingSlipID parameter of the PackingSlip to fetch.</param>
        /// <returns>A reference to the fetched <see cref="PackingSlipInfo"/> object.</returns>
        public static PackingSlipInfo GetInfo(int packingSlipID)
        {
            

            // FetchChild runs Child_Fetch locally, on the caller's side of the portal, and its int
            // argument selects the overload that looks the slip up by ID.
            return DataPortal.FetchChild<PackingSlipInfo>(packingSlipID);
        }

        public static PackingSlipInfo GetInfo(
            int vendorID, string packingSlipNumber)
        {

            // The vendor ID and number pair selects the Criteria overload; the slip number alone
            // is not used as a key.
            return DataPortal.FetchChild<PackingSlipInfo>(new Criteria(vendorID, packingSlipNumber));
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initialize a <see cref="PackingSlipInfo"/> object instance.
        /// </summary>
        private PackingSlipInfo()
        { /* Require use of factory methods */ }

        /// <summary>
        /// Initialize a <see cref="PackingSlipInfo"/> object based on the data source provided.
        /// </summary>
        /// <param name="rdr">A DataReader that can be used as a source.</param>
        internal PackingSlipInfo(NullableDataReader rdr)
        {
            Fetch(rdr);
        }

        #endregion

        #region Data Access

        #region Data Access - Fetch

        /// <summary>
        /// Loads a <see cref="PackingSlipInfo"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Packing Slip ID.</param>
        private void Child_Fetch(int criteria)
        {
            using (var com = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = com.CreateCommand(CommandType.StoredProcedure, "Inventory.PackingSlipGet"))
                {
                    cmd.Parameters.Add(com.CreateParameter("@p_PackingSlipID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read; any further rows are ignored.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.PackingSlipInfoGet, this);
                    }
                }
            }
        }

        private void Child_Fetch(Criteria criteria)
        {
            using (ZennotiaConnectionManager com = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = com.CreateCommand(CommandType.StoredProcedure, "Inventory.PackingSlipGet"))
                {
                    // The same stored procedure serves lookups by ID, by number and by invoice;
                    // which parameters are supplied decides the kind of search.
                    cmd.Parameters.Add(com.CreateParameter("@p_PackingSlipNumber", criteria.PackingSlipNumber));
                    cmd.Parameters.Add(com.CreateParameter("@p_VendorID", criteria.VendorID));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                            throw new DataPortalException(ExceptionResources.PackingSlipInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="PackingSlipInfo"/> object from the current data source.
        /// </summary>
        /// <param name="rdr">A DataReader that can be used as a source.</param>
        private void Fetch(NullableDataReader rdr)
        {
            // Value properties
            LoadProperty(PackingSlipIDProperty, rdr.GetInt32("PackingSlipID"));
            LoadProperty(InvoiceIDProperty, rdr.GetInt32("InvoiceID"));
            LoadProperty(ReferenceNumberProperty, rdr.GetNullableString("ReferenceNumber"));
		    LoadProperty(PackingSlipNumberProperty, rdr.GetString("PackingSlipNumber"));
            LoadProperty(ReceiveDateProperty, rdr.GetDateTime("ReceiveDate"));
            // The invoice receive date can be missing, unlike ReceiveDate, which is read with the
            // non-nullable GetDateTime.
            LoadProperty(InvoiceReceiveDateProperty, rdr.GetNullableDateTime("InvoiceReceiveDate"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
			LoadProperty(OrderReceiveStatusIDProperty, rdr.GetInt32("OrderReceiveStatusID"));
            LoadProperty(OrderReceiveStatusProperty, rdr.GetString("OrderReceiveStatus"));
        }

        #endregion

        #endregion
		#region Nested Classes

    

        /// <summary>
        /// Serializable lets the criteria travel through the data portal; its type is what picks
        /// the Child_Fetch(Criteria) overload.
        /// </summary>
        [Serializable()]
        private class Criteria
        {
            private readonly int _vendorID;
            public int VendorID { get { return _vendorID; } }

            private readonly string _packingSlipNumber = String.Empty;
            public string PackingSlipNumber { get { return _packingSlipNumber; } }

            public Criteria(
                int vendorID, string packingSlipNumber)
            {
                _vendorID = vendorID;
                _packingSlipNumber = packingSlipNumber;
            }
        }

        #endregion

	}
}
