/*
 * Loads one acquisition planning record into a read-only CSLA object, or fills one item per row
 * when a list is being built. GetInfo checks CanGetObject and then hands the id to DataPortal,
 * which calls the private DataPortal_Fetch(int). That method runs the
 * faster.AcquisitionPlanningGet stored procedure and passes the first row to Fetch. The internal
 * constructor reaches the same Fetch with a reader its caller has already advanced. Fetch copies
 * each column into a registered property and then builds two display strings from values it has
 * just loaded. The public getters only read those properties back.
 */
namespace FASTER.BusinessInfo.Asset
{
	using System;
	using Application.Common;
	using Csla;
	using System.Data;
	using System.Data.Common;

	/// <summary>
	/// Acquisition Planning Info
	/// </summary>
	[Serializable]
	public class AcquisitionPlanningInfo : ReadOnlyBase<AcquisitionPlanningInfo>
	{
		#region Public Constructors

		/// <summary>
		/// Private and parameterless, so callers outside the class cannot construct an empty
		/// instance. The data portal still uses it to create the object before
		/// DataPortal_Fetch(int) runs.
		/// </summary>
		private AcquisitionPlanningInfo()
		{ }

		/// <summary>
		/// The reader must already be positioned on a row, because Fetch reads the current row and
		/// never calls Read. AcquisitionPlanningInfoList calls this once per row inside its own
		/// while (dr.Read()) loop.
		/// </summary>
		internal AcquisitionPlanningInfo(NullableDataReader dr)
		{
			// Shares the column mapping with DataPortal_Fetch. A column added to Fetch therefore
			// shows up in both the single-record path and the list path.
			Fetch(dr);
		}

		#endregion

		#region Private Properties

		/// <summary>
		/// Acquisition ID
		/// </summary>
		private static readonly PropertyInfo<int> AcquisitionIDProperty = RegisterProperty<int>(typeof(AcquisitionPlanningInfo), new PropertyInfo<int>("AcquisitionID", "Acquisition ID"));

		/// <summary>
		/// Acquisition Number
		/// </summary>
		private static readonly PropertyInfo<string> AcquisitionNumberProperty = RegisterProperty<string>(typeof(AcquisitionPlanningInfo), new PropertyInfo<string>("AcquisitionNumber", "Acquisition Number"));

		/// <summary>
		/// Acquisition Organization
		/// </summary>
		private static readonly PropertyInfo<string> AcquisitionOrganizationProperty = RegisterProperty<string>(typeof(AcquisitionPlanningInfo), new PropertyInfo<string>("AcquisitionOrganization", "Acquisition Organization"));

		/// <summary>
		/// Acquisition Department
		/// </summary>
		private static readonly PropertyInfo<string> AcquisitionDepartmentProperty = RegisterProperty<string>(typeof(AcquisitionPlanningInfo), new PropertyInfo<string>("AcquisitionDepartment", "Acquisition Department"));

		/// <summary>
		/// Acquisition Status ID
		/// </summary>
		private static readonly PropertyInfo<int?> AcquisitionStatusIDProperty = RegisterProperty<int?>(typeof(AcquisitionPlanningInfo), new PropertyInfo<int?>("AcquisitionStatusID", "Acquisition Status ID"));

		/// <summary>
		/// Purchase Type ID
		/// </summary>
		private static readonly PropertyInfo<int?> PurchaseTypeIDProperty = RegisterProperty<int?>(typeof(AcquisitionPlanningInfo), new PropertyInfo<int?>("PurchaseTypeID", "Purchase Type ID"));

		/// <summary>
		/// Bid Number
		/// </summary>
		private static readonly PropertyInfo<string> BidNumberProperty = RegisterProperty<string>(typeof(AcquisitionPlanningInfo), new PropertyInfo<string>("BidNumber", "Bid Number"));

		/// <summary>
		/// Qty
		/// </summary>
		private static readonly PropertyInfo<decimal?> QtyProperty = RegisterProperty<decimal?>(typeof(AcquisitionPlanningInfo), new PropertyInfo<decimal?>("Qty", "Quantity"));

		/// <summary>
		/// Year
		/// </summary>
		private static readonly PropertyInfo<short?> YearProperty = RegisterProperty<short?>(typeof(AcquisitionPlanningInfo), new PropertyInfo<short?>("Year", "Year"));

		/// <summary>
		/// Model ID
		/// </summary>
		private static readonly PropertyInfo<int?> ModelIDProperty = RegisterProperty<int?>(typeof(AcquisitionPlanningInfo), new PropertyInfo<int?>("ModelID", "Model ID"));

		/// <summary>
		/// Purchase Order ID
		/// </summary>
		private static readonly PropertyInfo<int?> PurchaseOrderIDProperty = RegisterProperty<int?>(typeof(AcquisitionPlanningInfo), new PropertyInfo<int?>("PurchaseOrderID", "Purchase Order ID"));

		/// <summary>
		/// Assets Received Date
		/// </summary>
		private static readonly PropertyInfo<DateTime?> AssetsReceivedDateProperty = RegisterProperty<DateTime?>(typeof(AcquisitionPlanningInfo), new PropertyInfo<DateTime?>("AssetsReceivedDate", "Assets Received Date"));

		/// <summary>
		/// Comment
		/// </summary>
		private static readonly PropertyInfo<string> CommentProperty = RegisterProperty<string>(typeof(AcquisitionPlanningInfo), new PropertyInfo<string>("Comment", "Comment"));

		/// <summary>
		/// Organization Description
		/// </summary>
		private static readonly PropertyInfo<string> OrganizationDescProperty = RegisterProperty<string>(typeof(AcquisitionPlanningInfo), new PropertyInfo<string>("OrganizationDesc", "Organization Description"));

		/// <summary>
		/// Department Description
		/// </summary>
		private static readonly PropertyInfo<string> DepartmentDescProperty = RegisterProperty<string>(typeof(AcquisitionPlanningInfo), new PropertyInfo<string>("DepartmentDesc", "Department Description"));

		/// <summary>
		/// Acquisition Status Description
		/// </summary>
		private static readonly PropertyInfo<string> AcquisitionStatusDescProperty = RegisterProperty<string>(typeof(AcquisitionPlanningInfo), new PropertyInfo<string>("AcquisitionStatusDesc", "Acquisition Status Description"));

		/// <summary>
		/// Model
		/// </summary>
		private static readonly PropertyInfo<string> ModelProperty = RegisterProperty<string>(typeof(AcquisitionPlanningInfo), new PropertyInfo<string>("Model", "Model"));

		/// <summary>
		/// Make ID
		/// </summary>
		private static readonly PropertyInfo<int?> MakeIDProperty = RegisterProperty<int?>(typeof(AcquisitionPlanningInfo), new PropertyInfo<int?>("MakeID", "Make ID"));

		/// <summary>
		/// Make
		/// </summary>
		private static readonly PropertyInfo<string> MakeProperty = RegisterProperty<string>(typeof(AcquisitionPlanningInfo), new PropertyInfo<string>("Make", "Make"));

		/// <summary>
		/// Purchase Order Number
		/// </summary>
		private static readonly PropertyInfo<string> PurchaseOrderNumberProperty = RegisterProperty<string>(typeof(AcquisitionPlanningInfo), new PropertyInfo<string>("PurchaseOrderNumber", "Purchase Order Number"));

		/// <summary>
		/// Vendor ID
		/// </summary>
		private static readonly PropertyInfo<int?> VendorIDProperty = RegisterProperty<int?>(typeof(AcquisitionPlanningInfo), new PropertyInfo<int?>("VendorID", "Vendor ID"));

		/// <summary>
		/// Vendor Code
		/// </summary>
		private static readonly PropertyInfo<string> VendorCodeProperty = RegisterProperty<string>(typeof(AcquisitionPlanningInfo), new PropertyInfo<string>("VendorCode", "Vendor Code"));

		/// <summary>
		/// Vendor Name
		/// </summary>
		private static readonly PropertyInfo<string> VendorNameProperty = RegisterProperty<string>(typeof(AcquisitionPlanningInfo), new PropertyInfo<string>("VendorName", "Vendor Name"));

		/// <summary>
		/// Purchase Type Description
		/// </summary>
		private static readonly PropertyInfo<string> PurchaseTypeDescProperty = RegisterProperty<string>(typeof(AcquisitionPlanningInfo), new PropertyInfo<string>("PurchaseTypeDesc", "Purchase Type Description"));

		/// <summary>
		/// Year Make Model
		/// </summary>
		private static readonly PropertyInfo<string> YearMakeModelProperty = RegisterProperty<string>(typeof(AcquisitionPlanningInfo), new PropertyInfo<string>("YearMakeModel", "Year Make Model"));

		/// <summary>
		/// Organization Department
		/// </summary>
		private static readonly PropertyInfo<string> OrganizationDepartmentProperty = RegisterProperty<string>(typeof(AcquisitionPlanningInfo), new PropertyInfo<string>("OrganizationDepartment", "Organization Department"));

		#endregion

		#region Overrides

		/// <summary>
		/// Returns the value used to uniquely identify the object.
		/// </summary>
		/// <returns></returns>
		protected override object GetIdValue()
		{
			// The key is AcquisitionID alone, so two instances loaded for the same id yield the
			// same identity value even if other columns differ.
			return ReadProperty(AcquisitionIDProperty);
		}

		#endregion

		#region Authorization Rules
		
		/// <summary>
		/// Can the Obj be Retrieved?
		/// </summary>
		public static bool CanGetObject()
		{
			// Returns true with no condition, so GetInfo always goes on to the fetch.
			return true;
		}

		#endregion

		#region Factory Methods

		/// <summary>
		/// Factory method. Gets the acquisition planning record with the given id.
		/// </summary>
		public static AcquisitionPlanningInfo GetInfo(int acquisitionID)
		{
			if (!CanGetObject())
			{
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AcquisitionPlanningInfo"));
			}

			// The boxed int is the criteria. The data portal routes it to the DataPortal_Fetch
			// overload whose parameter type matches, here DataPortal_Fetch(int criteria).
			return DataPortal.Fetch<AcquisitionPlanningInfo>(acquisitionID);
		}

		private void DataPortal_Fetch(int criteria)
		{
			using (var cn = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cm = cn.CreateCommand(CommandType.StoredProcedure, "faster.AcquisitionPlanningGet"))
				{
					// The id is the only parameter sent. For the procedure to return the requested
					// record, it must filter on @p_AcquisitionID.
					cm.Parameters.Add(cn.CreateParameter("@p_AcquisitionID", criteria));

					using (var dr = new NullableDataReader(cm.ExecuteReader()))
					{
						// Only the first row is read, and any further rows are ignored. If there
						// are no rows at all, the method throws instead of leaving a half-filled
						// object, so an unknown id surfaces to the GetInfo caller as a
						// DataPortalException.
						if (dr.Read())
						{
							Fetch(dr);
						}
						else
							throw new DataPortalException(ExceptionResources.AcquisitionPlanningInfoGet, this);
					}
				}
			}
		}

		/// <summary>
		/// Maps columns by name. AcquisitionID, AcquisitionNumber and AcquisitionOrganization use
		/// the plain getters, while every other column uses a nullable getter, so only those others
		/// are modelled as optional. The two composite strings at the end must stay after the loads
		/// they read, or they would format unloaded defaults.
		/// </summary>
		private void Fetch(NullableDataReader rdr)
		{
			LoadProperty(AcquisitionIDProperty, rdr.GetInt32("AcquisitionID"));
			LoadProperty(AcquisitionNumberProperty, rdr.GetString("AcquisitionNumber"));
			LoadProperty(AcquisitionOrganizationProperty, rdr.GetString("AcquisitionOrganization"));
			LoadProperty(AcquisitionDepartmentProperty, rdr.GetNullableString("AcquisitionDepartment"));
			LoadProperty(AcquisitionStatusIDProperty, rdr.GetNullableInt32("AcquisitionStatusID"));
			LoadProperty(PurchaseTypeIDProperty, rdr.GetNullableInt32("PurchaseTypeID"));
			LoadProperty(BidNumberProperty, rdr.GetNullableString("BidNumber"));
			LoadProperty(QtyProperty, rdr.GetNullableDecimal("Qty"));
			// Year is read as a nullable Int16, so the column's values must fit a short.
			LoadProperty(YearProperty, rdr.GetNullableInt16("Year"));
			LoadProperty(ModelIDProperty, rdr.GetNullableInt32("ModelID"));
			LoadProperty(PurchaseOrderIDProperty, rdr.GetNullableInt32("PurchaseOrderID"));
			// Stored as loaded. The conversion to local time happens only in the
			// AssetsReceivedDate getter.
			LoadProperty(AssetsReceivedDateProperty, rdr.GetNullableDateTime("AssetsReceivedDate"));
			LoadProperty(CommentProperty, rdr.GetNullableString("Comment"));
			LoadProperty(OrganizationDescProperty, rdr.GetNullableString("OrganizationDesc"));
			LoadProperty(DepartmentDescProperty, rdr.GetNullableString("DepartmentDesc"));
			LoadProperty(AcquisitionStatusDescProperty, rdr.GetNullableString("AcquisitionStatusDesc"));
			LoadProperty(ModelProperty, rdr.GetNullableString("Model"));
			LoadProperty(MakeIDProperty, rdr.GetNullableInt32("MakeID"));
			LoadProperty(MakeProperty, rdr.GetNullableString("Make"));
			LoadProperty(PurchaseOrderNumberProperty, rdr.GetNullableString("PurchaseOrderNumber"));
			LoadProperty(VendorIDProperty, rdr.GetNullableInt32("VendorID"));
			LoadProperty(VendorCodeProperty, rdr.GetNullableString("VendorCode"));
			LoadProperty(VendorNameProperty, rdr.GetNullableString("VendorName"));
			LoadProperty(PurchaseTypeDescProperty, rdr.GetNullableString("PurchaseTypeDesc"));
			// The string is built once at load time from the three properties just set. Example:
			// Year 2015, Make "Ford", Model "F-150" gives "2015 - Ford - F-150". string.Format
			// writes a null argument as empty text, so a missing year gives " - Ford - F-150". The
			// separators stay even when all three are null.
			LoadProperty(YearMakeModelProperty, string.Format("{0} - {1} - {2}", ReadProperty(YearProperty), ReadProperty(MakeProperty), ReadProperty(ModelProperty)));
			// Same pattern with two parts. OrganizationDesc "North" and DepartmentDesc "Roads"
			// give "North - Roads", and both null give " - ".
			LoadProperty(OrganizationDepartmentProperty, string.Format("{0} - {1}", ReadProperty(OrganizationDescProperty), ReadProperty(DepartmentDescProperty)));
		}

		#endregion

		#region Properties

		/// <summary>
		/// All public properties are getters only. Values change only through Fetch, which matches
		/// the read-only base class.
		/// </summary>
		public int AcquisitionID
		{
			get { return GetProperty(AcquisitionIDProperty); }
		}

		public string AcquisitionNumber
		{
			get { return GetProperty(AcquisitionNumberProperty); }
		}

		public string AcquisitionOrganization
		{
			get { return GetProperty(AcquisitionOrganizationProperty); }
		}

		public string AcquisitionDepartment
		{
			get { return GetProperty(AcquisitionDepartmentProperty); }
		}

		public int? AcquisitionStatusID
		{
			get { return GetProperty(AcquisitionStatusIDProperty); }
		}

		public int? PurchaseTypeID
		{
			get { return GetProperty(PurchaseTypeIDProperty); }
		}

		public string BidNumber
		{
			get { return GetProperty(BidNumberProperty); }
		}

		public decimal? Qty
		{
			get { return GetProperty(QtyProperty); }
		}

		public short? Year
		{
			get { return GetProperty(YearProperty); }
		}

		public int? ModelID
		{
			get { return GetProperty(ModelIDProperty); }
		}

		public int? PurchaseOrderID
		{
			get { return GetProperty(PurchaseOrderIDProperty); }
		}

		public DateTime? AssetsReceivedDate
		{
			// This is the one getter that transforms its value. It passes the nullable DateTime
			// through a ToLocalTime extension, since Nullable<DateTime> has no such member of its
			// own. Every other getter returns exactly what Fetch loaded.
			get { return GetProperty(AssetsReceivedDateProperty).ToLocalTime(); }
		}

		public string Comment
		{
			get { return GetProperty(CommentProperty); }
		}

		public string OrganizationDesc
		{
			get { return GetProperty(OrganizationDescProperty); }
		}

		public string DepartmentDesc
		{
			get { return GetProperty(DepartmentDescProperty); }
		}

		public string AcquisitionStatusDesc
		{
			get { return GetProperty(AcquisitionStatusDescProperty); }
		}

		public string Model
		{
			get { return GetProperty(ModelProperty); }
		}

		public int? MakeID
		{
			get { return GetProperty(MakeIDProperty); }
		}

		public string Make
		{
			get { return GetProperty(MakeProperty); }
		}

		public string PurchaseOrderNumber
		{
			get { return GetProperty(PurchaseOrderNumberProperty); }
		}

		public int? VendorID
		{
			get { return GetProperty(VendorIDProperty); }
		}

		public string VendorCode
		{
			get { return GetProperty(VendorCodeProperty); }
		}

		public string VendorName
		{
			get { return GetProperty(VendorNameProperty); }
		}

		public string PurchaseTypeDesc
		{
			get { return GetProperty(PurchaseTypeDescProperty); }
		}

		/// <summary>
		/// This getter returns the string stored by Fetch rather than recomputing it from Year,
		/// Make and Model. OrganizationDepartment below is stored and returned the same way.
		/// </summary>
		public string YearMakeModel
		{
			get { return GetProperty(YearMakeModelProperty); }
		}

		public string OrganizationDepartment
		{
			get { return GetProperty(OrganizationDepartmentProperty); }
		}

		#endregion
	}
}
