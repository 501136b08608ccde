/*
 * Loads read-only lists of vendor purchase orders through the CSLA data portal, which routes each
 * static factory's criteria to the private DataPortal_Fetch overload whose parameter type matches:
 * a vendor ID, a VendorPurchaseOrderSearchCriteria, or the nested VendorCriteria built from vendor
 * name, code and purchase order number. Every fetch runs the same Vendor.VendorPurchaseOrderGet
 * stored procedure with a different parameter set, turns each result row into a
 * VendorPurchaseOrderInfo, and appends it while the list is temporarily unlocked. The
 * VendorCriteria path first validates its fields and resolves the vendor ID through Validate
 * before the command is built.
 */
namespace FASTER.BusinessInfo.Vendor
{
	using System;
	using System.Data;
	using System.Security;

	using Csla;
	using FASTER.Application.Common;
	using FASTER.Data.Caching;

	[Serializable]
	public class VendorPurchaseOrderInfoList : ReadOnlyListBase<VendorPurchaseOrderInfoList, VendorPurchaseOrderInfo>
	{
		/// <summary>
		/// Determines whether the list can be retrieved.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if the list can be retrieved; otherwise, <c>false</c>.
		/// </returns>
		public static bool CanGetObject()
		{
			return true;
		}
        
		/// <summary>
		/// Gets the info list.
		/// </summary>
		/// <param name="vendorID">The vendor ID.</param>
		/// <returns></returns>
		public static VendorPurchaseOrderInfoList GetInfoList(int vendorID)
		{
			if ( !CanGetObject() )
			{
				string message = string.Format( ExceptionResources.ObjectViewNotAllowed, "VendorPurchaseOrderInfoList" );
				throw new SecurityException( message ); 
			}
			
			return DataPortal.Fetch<VendorPurchaseOrderInfoList>(vendorID);
		}

		/// <summary>
		/// Gets the info list.
		/// </summary>
		/// <param name="vendorPurchaseOrderSearchCriteria">The vendor purchase order search criteria.</param>
		/// <returns></returns>
		public static VendorPurchaseOrderInfoList GetInfoList( VendorPurchaseOrderSearchCriteria vendorPurchaseOrderSearchCriteria )
		{
			if ( !CanGetObject() )
			{
				string message = string.Format( ExceptionResources.ObjectViewNotAllowed, "VendorPurchaseOrderInfoList" );
				throw new SecurityException( message ); 
			}

			return DataPortal.Fetch<VendorPurchaseOrderInfoList>( vendorPurchaseOrderSearchCriteria );
		}

		/// <summary>
		/// Unlike the two GetInfoList overloads, this factory has no CanGetObject check; the three
		/// strings go into a VendorCriteria so the portal picks the VendorCriteria fetch overload,
		/// which validates them before querying.
		/// </summary>
		public static VendorPurchaseOrderInfoList GetInfo(string vendorName, string vendorCode, string purchaserOrderNumber)
		{
			VendorCriteria vendorCriteria = new VendorCriteria();

			vendorCriteria.VendorName = vendorName;
			vendorCriteria.VendorCode = vendorCode;
			vendorCriteria.PurchaseOrderNumber = purchaserOrderNumber;

			return DataPortal.Fetch<VendorPurchaseOrderInfoList>(vendorCriteria);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="VendorPurchaseOrderInfoList" /> class.
		/// </summary>
		private VendorPurchaseOrderInfoList()
		{
			// require use of factory methods
		}

		private void DataPortal_Fetch( int criteria )
		{
			// Loading needs the list writable and quiet: CSLA's read-only list refuses Add while
			// IsReadOnly is true, and turning off ListChanged avoids one event per added row; both
			// flags are restored after the reader is drained.
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using ( ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager() )
			using ( CommandWrapper command = cm.CreateCommand( CommandType.StoredProcedure, "Vendor.VendorPurchaseOrderGet" ) )
			{
				command.Parameters.Add( cm.CreateParameter( "@p_VendorID", criteria ) );

				using ( NullableDataReader dr = new NullableDataReader( command.ExecuteReader( true ) ) )
				{
					while ( dr.Read() )
					{
						Add( new VendorPurchaseOrderInfo( dr ) );
					}
				}
			}

			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}


		private void DataPortal_Fetch(VendorPurchaseOrderSearchCriteria vendorPurchaseOrderSearchCriteria)
		{
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
			using (CommandWrapper command = cm.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorPurchaseOrderGet"))
			{
				command.Parameters.Add(cm.CreateParameter("@p_VendorID", vendorPurchaseOrderSearchCriteria.VendorID));
				command.Parameters.Add(
                    cm.CreateParameter("@p_ExactMatchFlag", vendorPurchaseOrderSearchCriteria.ExactMatchFlag));
				command.Parameters.Add(
                    cm.CreateParameter(
                        "@p_PurchaseOrderNumber", vendorPurchaseOrderSearchCriteria.PurchaseOrderNumber));
				// EndDate must have a value, since .Value throws InvalidOperationException when it
				// is null. The UTC parameter is the end date moved back one day plus one second,
				// so an end date at midnight starting day D becomes 00:00:01 on day D-1 before
				// Function.ToUtc; the unshifted end date goes separately as @p_LocalEndDate.
				command.Parameters.Add(
                    cm.CreateParameter(
                        "@p_EndDate", 
                        Function.ToUtc(vendorPurchaseOrderSearchCriteria.EndDate.Value.AddDays(-1).AddSeconds(1))));
                command.Parameters.Add(
                    cm.CreateParameter("@p_LocalEndDate", vendorPurchaseOrderSearchCriteria.EndDate));
				
				using (NullableDataReader reader = new NullableDataReader(command.ExecuteReader(true)))
				{
					while (reader.Read())
					{
						// Rows on this path use the two-argument VendorPurchaseOrderInfo
						// constructor with true, while the other two fetches use the
						// single-argument one.
						this.Add(new VendorPurchaseOrderInfo(reader, true));
					}
				}
			}

			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		private void DataPortal_Fetch(VendorCriteria vendorCriteria)
		{
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// Validation runs before the command is created and throws on bad input, so no
				// query runs unless the criteria pass; the using block still disposes the
				// connection manager on that exception.
				int vendorID = this.Validate(vendorCriteria);

				using (CommandWrapper command = cm.CreateCommand(CommandType.StoredProcedure, "Vendor.VendorPurchaseOrderGet"))
				{
					// Parameters are added only when present: the purchase order number when
					// non-empty and the vendor ID when not zero, while exact matching is always
					// off on this path.
					if (!string.IsNullOrEmpty(vendorCriteria.PurchaseOrderNumber))
						command.Parameters.Add(cm.CreateParameter("@p_PurchaseOrderNumber",vendorCriteria.PurchaseOrderNumber));

					if (vendorID != 0)
						command.Parameters.Add(cm.CreateParameter("@p_VendorID", vendorID));

					command.Parameters.Add(cm.CreateParameter("@p_ExactMatchFlag", false));
                    					
					using (NullableDataReader reader = new NullableDataReader(command.ExecuteReader(true)))
					{
						while (reader.Read())
						{
							this.Add(new VendorPurchaseOrderInfo(reader));
						}
					}
				}
			}

			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		/// <summary>
		/// Checks run in a fixed order and the first failure throws a plain Exception: required
		/// vendor code, vendor name and purchase order number, then maximum lengths of 25, 40 and
		/// 15 characters. For example, a 26-character code with an empty name reports the missing
		/// name, not the code length. It then looks up the vendor by code and name, calls
		/// VendorPurchaseOrderInfo.GetInfo with the purchase order number and that vendor's ID, and
		/// returns that ID.
		/// </summary>
		private int Validate(VendorCriteria vendorCriteria)
		{
			if (string.IsNullOrEmpty(vendorCriteria.VendorCode))
			{
				throw new Exception(string.Format(StringResources.RequiredFieldValidationMessage, "VendorCode"));
			}
			if (string.IsNullOrEmpty(vendorCriteria.VendorName))
			{
				throw new Exception(
					string.Format(StringResources.RequiredFieldValidationMessage, "VendorName"));
			}

			if (string.IsNullOrEmpty(vendorCriteria.PurchaseOrderNumber))
			{
				throw new Exception(string.Format(StringResources.RequiredFieldValidationMessage, "PurchaseOrderNumber"));
			}

			if (vendorCriteria.VendorCode.Length > 25)
			{
				throw new Exception(string.Format(StringResources.MaxLengthValidationMessage, "VendorCode", 25));
			}

			if (vendorCriteria.VendorName.Length > 40)
			{
				throw new Exception(string.Format(StringResources.MaxLengthValidationMessage, "VendorName", 40));
			}

			if (!string.IsNullOrEmpty(vendorCriteria.PurchaseOrderNumber) && vendorCriteria.PurchaseOrderNumber.Length > 15)
			{
				throw new Exception(string.Format(StringResources.MaxLengthValidationMessage, "PurchaseOrderNumber", 15));
			}

			VendorInfo vendor = VendorInfo.GetInfo(vendorCriteria.VendorCode, vendorCriteria.VendorName);
			VendorPurchaseOrderInfo.GetInfo(vendorCriteria.PurchaseOrderNumber, vendor.VendorID);

			return vendor.VendorID;
		}

		/// <summary>
		/// Criteria for the name, code and purchase order lookup; its registered properties are
		/// null until set and are accessed through ReadProperty and LoadProperty, which skip CSLA
		/// property authorization.
		/// </summary>
		[Serializable]
		private class VendorCriteria : CriteriaBase<VendorCriteria>
		{
			public VendorCriteria() { }

		    public static readonly PropertyInfo<string> VendorNameProperty =
					RegisterProperty<string>(c => c.VendorName);
			public string VendorName
			{
				get { return ReadProperty(VendorNameProperty); }
				set { LoadProperty(VendorNameProperty, value); }
			}

		    public static readonly PropertyInfo<string> PurchaseOrderNumberProperty =
					RegisterProperty<string>(c => c.PurchaseOrderNumber);
			public string PurchaseOrderNumber
			{
				get { return ReadProperty(PurchaseOrderNumberProperty); }
				set { LoadProperty(PurchaseOrderNumberProperty, value); }
			}

		    public static readonly PropertyInfo<string> VendorCodeProperty =
					RegisterProperty<string>(c => c.VendorCode);
			public string VendorCode
			{
				get { return ReadProperty(VendorCodeProperty); }
				set { LoadProperty(VendorCodeProperty, value); }
			}
		}
	}
}
