using System;
using Csla;
using Csla.Rules;
using Csla.Serialization;
using Security = FASTER.Application.Security;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// TLCostPerMeterInfo (read only object).<br />
	/// This is a generated <see cref="TLCostPerMeterInfo"/> business object.<br />
	/// This class has 11 properties.<br />
	/// This class is a read only object of <see cref="TLCostPerMeterInfoList"/> collection.
	/// </summary>
	[Serializable]
	#pragma warning disable CA1001 // Types that own disposable fields should be disposable
	public class TLCostPerMeterInfo : ReadOnlyBase<TLCostPerMeterInfo>
	#pragma warning restore CA1001 // Types that own disposable fields should be disposable
	{
		#region Business Properties
		/// <summary>
		/// <value>The CostPerMeter type ID.</value>
		/// </summary>
		private static readonly PropertyInfo<int> CostPerMeterIDProperty = RegisterProperty<int>(c => c.CostPerMeterID);
		public int CostPerMeterID
		{
			get { return GetProperty(CostPerMeterIDProperty); }
		}

		/// <summary>
		/// <value>The CostPerMeter type.</value>
		/// </summary>
		private static readonly PropertyInfo<string> CostPerMeterDescProperty = RegisterProperty<string>(c => c.CostPerMeterDesc);
		public string CostPerMeterDesc
		{
			get { return GetProperty(CostPerMeterDescProperty); }
		}

		/// <summary>
		/// <value>The Organization ID.</value>
		/// </summary>
		private static readonly PropertyInfo<string> OrganizationProperty = RegisterProperty<string>(c => c.Organization);
		public string Organization
		{
			get { return GetProperty(OrganizationProperty); }
		}

		/// <summary>
		/// <value>The Meter Type.</value>
		/// </summary>
		private static readonly PropertyInfo<string> MeterDescProperty = RegisterProperty<string>(c => c.MeterDesc);
		public string MeterDesc
		{
			get { return GetProperty(MeterDescProperty); }
		}

		/// <summary>
		/// <value>FreeMinimumMeters</value>
		/// </summary>
		private static readonly PropertyInfo<int?> FreeMinimumMetersProperty = RegisterProperty<int?>(c => c.FreeMinimumMeters);
		public int? FreeMinimumMeters
		{
			get { return GetProperty(FreeMinimumMetersProperty); }
		}

		/// <summary>
		/// <value>MaximumMeters</value>
		/// </summary>
		private static readonly PropertyInfo<int?> MaximumMetersProperty = RegisterProperty<int?>(c => c.MaximumMeters);
		public int? MaximumMeters
		{
			get { return GetProperty(MaximumMetersProperty); }
		}

		/// <summary>
		/// <value>CostPerMeter</value>
		/// </summary>
		private static readonly PropertyInfo<decimal> CostPerMeterProperty = RegisterProperty<decimal>(c => c.CostPerMeter);
		/// <summary>
		/// Held as decimal so the rate keeps exact fractional values. FreeMinimumMeters and
		/// MaximumMeters beside it are nullable and may be absent.
		/// </summary>
		public decimal CostPerMeter
		{
			get { return GetProperty(CostPerMeterProperty); }
		}

		/// <summary>
		/// <value>Indicates the record is obsolete.</value>
		/// </summary>
		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
		public bool IsObsolete
		{
			get { return GetProperty(IsObsoleteProperty); }
		}

		/// <summary>
		/// <value>OrganizationDesc</value>
		/// </summary>
		private static readonly PropertyInfo<string> OrganizationDescProperty = RegisterProperty<string>(c => c.OrganizationDesc);
		public string OrganizationDesc
		{
			get { return GetProperty(OrganizationDescProperty); }
		}

		/// <summary>
		/// <value>Class</value>
		/// </summary>
		private static readonly PropertyInfo<string> ClassProperty = RegisterProperty<string>(c => c.Class);
		public string Class
		{
			get { return GetProperty(ClassProperty); }
		}

		/// <summary>
		/// <value>ClassDesc</value>
		/// </summary>
		private static readonly PropertyInfo<string> ClassDescProperty = RegisterProperty<string>(c => c.ClassDesc);
		public string ClassDesc
		{
			get { return GetProperty(ClassDescProperty); }
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Prevent direct creation of the object using the new keyword.
		/// </summary>
		private TLCostPerMeterInfo()
		{
		}

		/// <summary>
		/// Constructor that takes a NullableDataReader
		/// </summary>
		internal TLCostPerMeterInfo(NullableDataReader dr)
		{
			Fetch(dr);
		}

		#endregion

		#region Authorization Rules

		/// <summary>
		/// Always allows viewing, so the SecurityException in GetInfo is never raised while this
		/// returns true.
		/// </summary>
		public static bool CanGetObject()
		{
			return true;
		}

		#endregion

		#region Factory Methods

		/// <summary>
		/// Factory method. Creates a new <see cref="TLCostPerMeterInfo"/> object, based on given parameters of CostPerMeterInfo.
		/// </summary>
		/// <param name="CostPerMeterID">The CostPerMeter ID parameter of the KeyValueInfo to fetch.</param>
		/// <returns>A reference to the created <see cref="TLCostPerMeterInfo"/> object.</returns>
		public static TLCostPerMeterInfo GetInfo(int CostPerMeterID)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCostPerMeterInfo"));
			// The data portal routes this to DataPortal_Fetch(int).
			return Csla.DataPortal.Fetch<TLCostPerMeterInfo>(CostPerMeterID);
		}

		//Fetch method
		private void DataPortal_Fetch(int criteria)
		{
			// The multi-tenant manager supplies the connection, so the rows returned depend on the
			// current tenant context.
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCostPerMeterGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_CostPerMeterID", criteria));

					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						// Only the first row is used. When no row comes back, control falls
						// through to the exception below.
						if (dr.Read())
						{
							Fetch(dr);
							return;
						}
					}
				}
			}
			// Reached only when no row matched the ID, so a missing rate surfaces as a
			// DataPortalException and never as an empty object.
			throw new DataPortalException(ExceptionResources.TLCostPerMeterInfoGet, this);
		}

		/// <summary>
		/// Shared by the data portal fetch and the reader constructor used by
		/// TLCostPerMeterInfoList, so the column names here must match both result sets.
		/// </summary>
		private void Fetch(NullableDataReader rdr)
		{
			// Value properties
			LoadProperty(CostPerMeterIDProperty, rdr.GetInt32("CostPerMeterID"));
			LoadProperty(CostPerMeterDescProperty, rdr.GetString("CostPerMeterDesc"));
			LoadProperty(OrganizationProperty, rdr.GetString("Organization"));
			LoadProperty(MeterDescProperty, rdr.GetString("MeterDesc"));
			// The reader columns are FreeMinMeters and MaxMeters; they map to the
			// FreeMinimumMeters and MaximumMeters properties and stay null when the column is
			// null.
			LoadProperty(FreeMinimumMetersProperty, rdr.GetNullableInt32("FreeMinMeters"));
			LoadProperty(MaximumMetersProperty, rdr.GetNullableInt32("MaxMeters"));
			LoadProperty(CostPerMeterProperty, rdr.GetDecimal("CostPerMeter"));
			LoadProperty(IsObsoleteProperty, rdr.GetBoolean("IsObsolete"));
			// Reads Organization back after it is loaded above, so this line must stay after line
			// 196. For example, description "North" and code "N1" give "North[N1]", with no space
			// before the bracket.
			LoadProperty(OrganizationDescProperty, string.Format("{0}[{1}]", rdr.GetString("OrganizationDesc"), ReadProperty(OrganizationProperty)));
			LoadProperty(ClassProperty, rdr.GetString("Class"));
			// Same label pattern as the organization: the class description followed by its code
			// in brackets, such as "Light[LV]".
			LoadProperty(ClassDescProperty, string.Format("{0}[{1}]", rdr.GetString("ClassDesc"), rdr.GetString("Class")));
		}

		#endregion

	}
}
