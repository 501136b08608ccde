/*
 * Read-only view of a fuel lookup row (ID, name, description, obsolete flag and carbon output),
 * loaded through the faster.TLFuel_Get stored procedure. The data portal routes each GetInfo
 * overload to the DataPortal_Fetch overload whose parameter type matches the argument. An int
 * searches by ID, a string by name, a TLFuelInfoCriteria by description, and the private Criteria
 * by name with an optional obsolete filter. Each fetch reads only the first row and throws a
 * DataPortalException with the TLFuelInfoGet message when none qualifies. FuelDescExists runs a
 * separate portal command that only reports whether a description query returns a row.
 */
using System;
using System.Data;
using System.Security;
using System.Web;
using Csla;
using Csla.Core;
using Csla.Data;
using Csla.Rules;
using Csla.Rules.CommonRules;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// Properties have getters only; their values are set only by Fetch through LoadProperty.
	/// </summary>
	[Serializable()]
	public class TLFuelInfo : ReadOnlyBase<TLFuelInfo>
	{
		#region Business Methods

		private static readonly PropertyInfo<int> FuelIDProperty = RegisterProperty<int>(new PropertyInfo<int>("FuelID", "Fuel ID"));
		private static readonly PropertyInfo<string> FuelProperty = RegisterProperty<string>(new PropertyInfo<string>("Fuel", "Fuel"));
		private static readonly PropertyInfo<string> FuelDescProperty = RegisterProperty<string>(new PropertyInfo<string>("FuelDesc", "Fuel Description"));
		private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		private static readonly PropertyInfo<decimal?> CarbonOutputProperty = RegisterProperty<decimal?>(new PropertyInfo<decimal?>("CarbonOutput", "Carbon Output"));

		public int FuelID
		{
			get { return GetProperty(FuelIDProperty); }
		}

		public string Fuel
		{
			get { return GetProperty(FuelProperty); }
		}

		public string FuelDesc
		{
			get { return GetProperty(FuelDescProperty); }
		}

		public bool IsObsolete
		{
			get { return GetProperty(IsObsoleteProperty); }
		}

		public decimal? CarbonOutput
		{
			get { return GetProperty(CarbonOutputProperty); }
		}

		protected override object GetIdValue()
		{
			return (ReadProperty<int>(FuelIDProperty));
		}
		#endregion

		/// <summary>
		/// Criteria for fetch info operation.
		/// </summary>
		[Serializable()]
        private class Criteria : CriteriaBase<Criteria>
		{
			public static readonly PropertyInfo<string> FuelProperty = RegisterProperty<string>(c => c.Fuel);
			/// <summary>
			/// A null IsObsolete means no filter on the flag. True or false makes the fetch reject
			/// a row whose flag differs.
			/// </summary>
			public static readonly PropertyInfo<bool?> IsObsoleteProperty = RegisterProperty<bool?>(c => c.IsObsolete);

			public string Fuel
			{
				get { return ReadProperty(FuelProperty); }
				set { LoadProperty(FuelProperty, value); }
			}

			public bool? IsObsolete
			{
				get { return ReadProperty(IsObsoleteProperty); }
				set { LoadProperty(IsObsoleteProperty, value); }
			}
		}

		#region Factory Methods

		#region CanGetObject
		/// <summary>
		/// Returns true as written, so the SecurityException branches in the GetInfo overloads are
		/// not taken.
		/// </summary>
		public static bool CanGetObject()
		{
			return true;
		}
		#endregion

		#region GetInfo

		/// <summary>
		/// Factory method. Loads a <see cref="TLFuelInfo"/> object, based on given parameters.
		/// </summary>
		/// <param name="fuelID">The FuelID parameter of the TLFuel to fetch.</param>
		/// <returns>A reference to the fetched <see cref="TLFuelInfo"/> object.</returns>
		public static TLFuelInfo GetInfo(int fuelID)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLFuelInfo"));

			return DataPortal.Fetch<TLFuelInfo>(fuelID);
		}

		public static TLFuelInfo GetInfo(string fuel)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLFuelInfo"));

			return DataPortal.Fetch<TLFuelInfo>(fuel);
		}

		/// <summary>
		/// Wrapping the description in TLFuelInfoCriteria gives it its own type; a bare string
		/// would be routed to the name-based fetch instead.
		/// </summary>
		public static TLFuelInfo GetInfo(TLFuelInfoCriteria tlFuelInfoCriteria)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLFuelInfo"));

            return DataPortal.Fetch<TLFuelInfo>(tlFuelInfoCriteria);
        }

		/// <summary>
		/// Builds the private Criteria so the portal routes to DataPortal_Fetch(Criteria). A null
		/// isObsolete accepts the row whatever its flag.
		/// </summary>
		public static TLFuelInfo GetInfo(string fuel, bool? isObsolete)
		{
			return DataPortal.Fetch<TLFuelInfo>(new Criteria { Fuel = fuel, IsObsolete = isObsolete });
		}



		#endregion

		#endregion

		#region Constructors
		private TLFuelInfo() : base()
		{
			// prevent direct creation
		}

		/// <summary>
		/// Builds the object from a reader row the caller has already advanced.
		/// </summary>
		internal TLFuelInfo(FASTER.Application.Common.NullableDataReader dr)
		{
			Fetch(dr);
		}
		#endregion

		#region DataAccess_Portal

		/// <summary>
		/// Looks the row up by ID; if there is no row, it throws with the TLFuelInfoGet message.
		/// </summary>
		private void DataPortal_Fetch(int criteria)
		{
			// fetch a TLFuel
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFuel_Get"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_FuelID", criteria));
                    using (FASTER.Application.Common.NullableDataReader dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader()))
					{

						if (dr.Read())
							Fetch(dr);
						else
							throw new DataPortalException(ExceptionResources.TLFuelInfoGet, this);
					}
				}
			}
		}

		private void DataPortal_Fetch(string criteria)
		{
			// fetch a TLFuel
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFuel_Get"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_Fuel", criteria));
					using (FASTER.Application.Common.NullableDataReader dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader()))
					{

						if (dr.Read())
							Fetch(dr);
						else
							throw new DataPortalException(ExceptionResources.TLFuelInfoGet, this); 
					}
				}
			}
		}

		private void DataPortal_Fetch(TLFuelInfoCriteria tlFuelInfoCriteria)
		{
			// fetch a TLFuel
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFuel_Get"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_FuelDesc", tlFuelInfoCriteria.FuelDesc));
					using (FASTER.Application.Common.NullableDataReader dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader()))
					{
						if (dr.Read())
							Fetch(dr);
						else
							throw new DataPortalException(ExceptionResources.TLFuelInfoGet, this);
					}
				}
			}
		}

		/// <summary>
		/// The obsolete filter is applied in code after the row is read and is not sent to the
		/// procedure. Example: GetInfo("Diesel", false) against a row whose IsObsolete is true
		/// throws the same TLFuelInfoGet error as a missing row, before any field is loaded.
		/// GetInfo("Diesel", null) returns that row.
		/// </summary>
		private void DataPortal_Fetch(Criteria criteria)
		{
			// fetch a TLFuel
			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFuel_Get"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_Fuel", criteria.Fuel));
                    using (FASTER.Application.Common.NullableDataReader dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader()))
					{
						if (dr.Read())
						{
							if (criteria.IsObsolete.HasValue)
							{
								bool isObsolete = dr.GetBoolean("IsObsolete");
								if (!isObsolete.Equals(criteria.IsObsolete.Value))
									throw new DataPortalException(ExceptionResources.TLFuelInfoGet, this);
							}

							Fetch(dr);
						}
						else
						{
							throw new DataPortalException(ExceptionResources.TLFuelInfoGet, this);
						}
					}
				}
			}
		}

        /// <summary>
        /// Loads the five fields with LoadProperty. Unlike the editable TLFuel, it keeps no
        /// originals, special-use fields or checksum.
        /// </summary>
        private void Fetch(FASTER.Application.Common.NullableDataReader dr)
        {
			LoadProperty(FuelProperty, dr.GetString("Fuel"));
			LoadProperty(FuelDescProperty, dr.GetString("FuelDesc"));
			LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
			LoadProperty(FuelIDProperty, dr.GetInt32("FuelID"));
			LoadProperty(CarbonOutputProperty, dr.GetNullableDecimal("CarbonOutput"));
		}

		public static bool FuelDescExists(string fuelDesc)
		{
			// The data portal returns the executed command object, and its flag is read from that.
			// No TLFuelInfo needs to be loaded first.
			return DataPortal.Execute(new FuelDescExistsCommand(fuelDesc)).IsFuelDescExists;
		}

		/// <summary>
		/// A context-specific object used as part of the Execute() operation
		/// to determine whether a fuel description exists.
		/// </summary>
		[Serializable()]
        private class FuelDescExistsCommand : CommandBase<FuelDescExistsCommand>
		{
			/// <summary>
			/// The description is fixed at construction; _isFuelDescExists stays false until
			/// DataPortal_Execute runs.
			/// </summary>
			private readonly string _fuelDesc;
			private bool _isFuelDescExists;

			public bool IsFuelDescExists
			{
				get { return _isFuelDescExists; }
			}

			public FuelDescExistsCommand(string fuelDesc)
			{
				_fuelDesc = fuelDesc;
				_isFuelDescExists = false;
			}

			protected override void DataPortal_Execute()
			{
				using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
				{
                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFuel_Get"))
					{
						cmd.Parameters.Add(ctx.CreateParameter("@p_FuelDesc", _fuelDesc));

						// ExecuteScalar gives null only when TLFuel_Get returns no row, so any
						// returned value counts as existing, even a DBNull in the first column.
						_isFuelDescExists = !(object.Equals(cmd.ExecuteScalar(), null));
					}
				}
			}
		}

        #endregion
    }

    /// <summary>
    /// Carries a description for the description-based GetInfo overload, and the value is fixed at
    /// construction. It is marked Serializable so the data portal can pass it as fetch criteria.
    /// </summary>
    [Serializable]
    public class TLFuelInfoCriteria
    {
        private readonly string _fuelDesc;

        public string FuelDesc
        {
            get { return _fuelDesc; }
        }

        public TLFuelInfoCriteria(string fuelDesc)
        {
            _fuelDesc = fuelDesc;
        }
    }

}
