/*
 * Holds one read-only fuel import configuration row, including vendor, delimiter and disbursement
 * details. GetInfo(int) and GetInfo(int?, int?) both go through the CSLA data portal to a
 * DataPortal_Fetch overload. Each overload calls "faster.FuelImportConfigurationGet" and copies
 * the first row into the registered properties through Fetch(NullableDataReader). The internal
 * reader constructor lets the list class build items from rows it has already read. The created,
 * modified and max-modified dates are stored as read from the database, and each getter converts
 * them with Function.ToLocalTime.
 */
using System;
using System.Data;
using System.Security;
using Csla;
using FASTER.Application.Common;
using System.Linq.Expressions;

namespace FASTER.BusinessInfo.Fuel
{
	/// <summary>
	/// Summary description for FuelImportConfigurationInfo.
	/// </summary>
	[Serializable]
	public class FuelImportConfigurationInfo : ReadOnlyBase<FuelImportConfigurationInfo>
	{
		/// <summary>
		/// The properties from here through ModifiedUserID are registered with an explicit name and
		/// a friendly display label. The lambda form further down takes the name from the property
		/// itself.
		/// </summary>
		private static readonly PropertyInfo<int> FuelImportConfigurationIDProperty = RegisterProperty<int>(typeof(FuelImportConfigurationInfo), new PropertyInfo<int>("FuelImportConfigurationID", "Fuel Import Configuration ID"));
		private static readonly PropertyInfo<string> FuelImportConfigurationDescProperty = RegisterProperty<string>(typeof(FuelImportConfigurationInfo), new PropertyInfo<string>("FuelImportConfigurationDesc", "Fuel Import Configuration Description"));
		private static readonly PropertyInfo<int> VendorIDProperty = RegisterProperty<int>(typeof(FuelImportConfigurationInfo), new PropertyInfo<int>("VendorID", "Vendor ID"));
		private static readonly PropertyInfo<bool> IsColumnFixedProperty = RegisterProperty<bool>(typeof(FuelImportConfigurationInfo), new PropertyInfo<bool>("IsColumnFixed", "Is Column Fixed"));
		/// <summary>
		/// These two ids are nullable because Fetch reads them with GetNullableInt32, so a database
		/// null stays null instead of becoming 0.
		/// </summary>
		private static readonly PropertyInfo<int?> DelimeterIDProperty = RegisterProperty<int?>(typeof(FuelImportConfigurationInfo), new PropertyInfo<int?>("DelimeterID", "Delimeter ID"));
		private static readonly PropertyInfo<int?> DisbursementIDProperty = RegisterProperty<int?>(typeof(FuelImportConfigurationInfo), new PropertyInfo<int?>("DisbursementID", "Disbursement ID"));
		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(FuelImportConfigurationInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		/// <summary>
		/// The raw database value is stored here. Only the public getter applies the local-time
		/// conversion.
		/// </summary>
		private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(typeof(FuelImportConfigurationInfo), new PropertyInfo<DateTime>("CreatedDate", "Created Date"));
		private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(typeof(FuelImportConfigurationInfo), new PropertyInfo<DateTime>("ModifiedDate", "Modified Date"));
		private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(typeof(FuelImportConfigurationInfo), new PropertyInfo<int>("CreatedUserID", "Creatred User ID"));
		private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(typeof(FuelImportConfigurationInfo), new PropertyInfo<int>("ModifiedUserID", "Modified By User ID"));
		/// <summary>
		/// Fetch fills this property from the column "MaxFuelImportConfigurationModifiedDate", not
		/// from a column matching the property name.
		/// </summary>
		private static readonly PropertyInfo<DateTime?> MaxModifiedDateProperty = RegisterProperty<DateTime?>(c => c.MaxModifiedDate);
		private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(c => c.VendorName);
		private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(c => c.VendorCode);
		private static readonly PropertyInfo<string> DisbursementDescProperty = RegisterProperty<string>(c => c.DisbursementDesc);
		private static readonly PropertyInfo<string> DelimeterDescProperty = RegisterProperty<string>(c => c.DelimeterDesc);
		private static readonly PropertyInfo<bool> IsValidateEmployeeNumberProperty = RegisterProperty<bool>(c => c.IsValidateEmployeeNumber);
		#region Properties

	

		public int FuelImportConfigurationID
		{
			get{ return GetProperty(FuelImportConfigurationIDProperty); }
		}


		public string FuelImportConfigurationDesc
		{
			get{ return GetProperty(FuelImportConfigurationDescProperty); }
		}

		public int VendorID
		{
			get{ return GetProperty(VendorIDProperty); }
		}

		public bool IsColumnFixed
		{
			get{ return GetProperty(IsColumnFixedProperty); }
		}

		public int? DelimeterID
		{
			get{ return GetProperty(DelimeterIDProperty); }
		}

		public int? DisbursementID
		{
			get{ return GetProperty(DisbursementIDProperty); }
		}

		public bool IsObsolete
		{
			get{ return GetProperty(IsObsoleteProperty); }
		}

		public DateTime CreatedDate
		{
			// The conversion runs on every read, so a caller always sees the converted value and
			// never the stored one.
			get{ return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
		}

		public DateTime ModifiedDate
		{
			get{ return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
		}

		public int CreatedUserID
		{
			get{ return GetProperty(CreatedUserIDProperty); }
		}

		public int ModifiedUserID
		{
			get{ return GetProperty(ModifiedUserIDProperty); }
		}
		public DateTime? MaxModifiedDate
        {
            // The nullable value is handed to Function.ToLocalTime as is, so a null
            // MaxModifiedDate reaches that method unchanged.
            get { return Function.ToLocalTime(GetProperty(MaxModifiedDateProperty)); }
		}
		public string VendorName
		{
			get{ return GetProperty(VendorNameProperty); }
		}
		public string VendorCode
        {
            get { return GetProperty(VendorCodeProperty); }
		}
		public string DisbursementDesc {
            get { return GetProperty(DisbursementDescProperty); }
		}
		public string DelimeterDesc
		{
            get { return GetProperty(DelimeterDescProperty); }
		}
        public bool IsValidateEmployeeNumber
        {
            get { return GetProperty(IsValidateEmployeeNumberProperty); }
        }
        /// <summary>
        /// Unlike the other property fields, this one is public.
        /// </summary>
        public static readonly PropertyInfo<bool> SupportQuotedValueProperty = RegisterProperty<bool>(c => c.SupportQuotedValue);
        public bool SupportQuotedValue
        {
            get { return GetProperty(SupportQuotedValueProperty); }
            // The private setter goes through LoadProperty, which stores the value without running
            // CSLA authorization or business rules. Fetch uses this setter.
            private set { LoadProperty(SupportQuotedValueProperty, value); }
        }
		#endregion
		#region Constructor
		private FuelImportConfigurationInfo()
		{
			/* force use of factory methods */
		}
        /// <summary>
        /// Fills the object from the reader's current row and does not advance the reader.
        /// FuelImportConfigurationInfoList calls this once per row.
        /// </summary>
        internal FuelImportConfigurationInfo(NullableDataReader dr)
        {
            this.Fetch(dr);
        }


        #endregion

        #region Criteria
        /// <summary>
        /// Marked serializable because the data portal may serialize the criteria it passes to
        /// DataPortal_Fetch. Both values are nullable, so either filter can be left null.
        /// </summary>
        [Serializable]
		private class Criteria
		{
			private readonly int? _fuelImportConfigurationID;
			public int? FuelImportConfigurationID
			{
				get{return _fuelImportConfigurationID;}
			}

			private readonly int? _vendorID;
			public int? VendorID
			{
				get{return _vendorID;}
			}

			public Criteria(int? fuelImportConfigurationID, int? vendorID)
			{
				_fuelImportConfigurationID = fuelImportConfigurationID;
				_vendorID = vendorID;

			}

		}
		#endregion
		#region Factory Methods

		public static bool CanGetObject()
		{
			return true;
		}

		/// <summary>
		/// Takes a single configuration id, which the data portal sends to DataPortal_Fetch(int).
		/// </summary>
		public static FuelImportConfigurationInfo GetInfo(int fuelImportConfigurationID)
		{
			if (!CanGetObject())
				throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "FuelImportConfigurationInfo"));

			return DataPortal.Fetch<FuelImportConfigurationInfo>(fuelImportConfigurationID);
		}

		/// <summary>
		/// Packs both optional filters into a Criteria, which selects the
		/// DataPortal_Fetch(Criteria) overload.
		/// </summary>
		public static FuelImportConfigurationInfo GetInfo(int? fuelImportConfigurationID, int? vendorID)
		{
			if (!CanGetObject())
				throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "FuelImportConfigurationInfo"));
            return DataPortal.Fetch<FuelImportConfigurationInfo>(new Criteria(fuelImportConfigurationID,vendorID));
		}
		#endregion
		#region Data Access

		/// <summary>
		/// Sends only the configuration id parameter to the procedure.
		/// </summary>
		private void DataPortal_Fetch(int criteria)
		{

			using(ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using(CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportConfigurationGet"))
				{

					cmd.Parameters.Add(cm.CreateParameter("@p_FuelImportConfigurationID", criteria));
					using(NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
					{

						// Only the first row is used, and any further rows are ignored. An empty
						// result falls through to the DataPortalException below.
						if (dr.Read())
						{
							Fetch(dr);

							// Returning from inside the using blocks still disposes the reader,
							// the command and the connection manager.
							return;
						}

						throw new DataPortalException(ExceptionResources.FuelImportConfigurationInfoGet, this);
					}
				}
			}
		}
        /// <summary>
        /// Sends both the configuration id and the vendor id, even when either one is null.
        /// </summary>
        private void DataPortal_Fetch(Criteria criteria)
        {

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.FuelImportConfigurationGet"))
                {

                    cmd.Parameters.Add(cm.CreateParameter("@p_FuelImportConfigurationID", criteria.FuelImportConfigurationID));
                    cmd.Parameters.Add(cm.CreateParameter("@p_VendorID", criteria.VendorID));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {

                        if (dr.Read())
                        {
                            Fetch(dr);

                            return;
                        }

                        throw new DataPortalException(ExceptionResources.FuelImportConfigurationInfoGet, this);
                    }
                }
            }
        }
		/// <summary>
		/// Columns are looked up by name, so the order of these loads does not matter. Each column
		/// named here must exist in the procedure's result.
		/// </summary>
		private void Fetch(NullableDataReader dr)
		{
            LoadProperty(FuelImportConfigurationIDProperty, dr.GetInt32("FuelImportConfigurationID"));
            LoadProperty(FuelImportConfigurationDescProperty, dr.GetString("FuelImportConfigurationDesc"));
            LoadProperty(VendorIDProperty, dr.GetInt32("VendorID"));
            LoadProperty(VendorCodeProperty, dr.GetString("VendorCode"));
            LoadProperty(DelimeterIDProperty, dr.GetNullableInt32("DelimeterID"));
            LoadProperty(DisbursementIDProperty, dr.GetNullableInt32("DisbursementID"));
			LoadProperty(IsColumnFixedProperty, dr.GetBoolean("IsColumnFixed"));
			LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
			LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
			LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
			LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
			LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
			LoadProperty(MaxModifiedDateProperty, dr.GetNullableDateTime("MaxFuelImportConfigurationModifiedDate"));
			LoadProperty(VendorNameProperty, dr.GetString("VendorName"));
            // The descriptions are read with GetNullableString because their ids above are
            // nullable. VendorName and VendorCode use GetString.
            LoadProperty(DelimeterDescProperty, dr.GetNullableString("DelimeterDesc"));
            LoadProperty(DisbursementDescProperty, dr.GetNullableString("DisbursementDesc"));
            LoadProperty(IsValidateEmployeeNumberProperty, dr.GetBoolean("IsValidateEmployeeNumber"));
            // Set through the property's private setter instead of a direct LoadProperty call.
            // Both paths store the value the same way.
            this.SupportQuotedValue = dr.GetBoolean("SupportQuotedValue");

		}
		#endregion
	}
}
