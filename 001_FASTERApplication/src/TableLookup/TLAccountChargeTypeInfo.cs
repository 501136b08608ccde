using System;
using SecurityException = System.Security.SecurityException;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// Provides easy access to read-only view on information of account charge type.
	/// </summary>
    [Serializable()]
	public class TLAccountChargeTypeInfo : ReadOnlyBase<TLAccountChargeTypeInfo>
	{
		#region Business Properties

		/// <summary>
		/// Registered with CSLA so the value is stored and serialized by the field manager. There
		/// is no setter, so the value is only ever set in Fetch.
		/// </summary>
		private static PropertyInfo<int> AccountChargeTypeIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AccountChargeTypeID", "Account Charge Type ID"));
		/// <summary>
		/// Gets the account charge type identifier.
		/// </summary>
		/// <value>The account charge type identifier.</value>
		public int AccountChargeTypeID
		{
			get 
			{
				return GetProperty(AccountChargeTypeIDProperty);
			}
		}

		private static PropertyInfo<string> ChargeTypeProperty = RegisterProperty<string>(new PropertyInfo<string>("ChargeType", "Charge Type"));
		/// <summary>
		/// Gets the charge type.
		/// </summary>
		/// <value>The charge type.</value>
		public string ChargeType
		{
			get 
			{
				return GetProperty(ChargeTypeProperty);
			}
		}

		private static PropertyInfo<string> ChargeTypeDescProperty = RegisterProperty<string>(new PropertyInfo<string>("ChargeTypeDesc", "Charge Type Description"));
		/// <summary>
		/// Gets the charge type desc.
		/// </summary>
		/// <value>The charge type desc.</value>
		public string ChargeTypeDesc
		{
			get 
			{
				return GetProperty(ChargeTypeDescProperty);
			}
		}

		private static PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
		/// <summary>
		/// Gets a value indicating whether this instance is obsolete.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is obsolete; otherwise, <c>false</c>.
		/// </value>
		public bool IsObsolete
		{
			get 
			{
				return GetProperty(IsObsoleteProperty);
			}
		}
		#endregion

		#region Constructors

		/// <summary>
		/// Private so instances come only from the GetInfo factories or from the internal reader
		/// constructor.
		/// </summary>
		private TLAccountChargeTypeInfo() { /* require use of factory method */ }

        /// <summary>
        /// Used by TLAccountChargeTypeInfoList for each row. The reader must already be positioned
        /// on a row because this constructor does not call Read.
        /// </summary>
        internal TLAccountChargeTypeInfo(NullableDataReader dr)
		{
			Fetch(dr);
		}

		#endregion

		#region Overrides

		#region GetIdValue
		/// <summary>
		/// Obtains the current value of the object's unique identifier. This value
		/// is used to enforce business rules regarding duplicate objects within
		/// an <see cref="T:Csla.Core.BusinessListBase`2" />
		/// or similar collection.
		/// </summary>
		protected override object GetIdValue()
		{
            // The database ID is the identity, so two instances with the same AccountChargeTypeID
            // count as the same object.
            return ReadProperty(AccountChargeTypeIDProperty);
		}
		#endregion

		#endregion

		#region Methods

		#region CanGetObject
		/// <summary>
		/// Determines whether the current client has
		/// permission to get (retrieve) an instance
		/// of this type.
		/// </summary>
		public static bool CanGetObject()
		{
			// Always returns true, so the permission checks in the factory methods as written
			// never throw.
			return true;
		}

		#endregion
		#region Factory Method

		/// <summary>
		/// Factory method. Loads a <see cref="TLAccountChargeTypeInfo" /> object based on given account charge type identifier parameter.
		/// </summary>
		/// <param name="accountChargeTypeID">The account charge type ID.</param>
		///<exception cref="System.Security.SecurityException">Thrown when user doesn't have permission to view.</exception>
		public static TLAccountChargeTypeInfo GetInfo(int accountChargeTypeID)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAccountChargeTypeInfo"));

			// The DataPortal routes an int criteria to the DataPortal_Fetch(int) overload.
			return DataPortal.Fetch<TLAccountChargeTypeInfo>(accountChargeTypeID);
		}

		/// <summary>
		/// Factory method. Loads a <see cref="TLAccountChargeTypeInfo" /> object based on given account charge type description.
		/// </summary>
		/// <param name="adjustmentChargeTypeDesc">Account Charge Type Description</param>
		/// <exception cref="System.Security.SecurityException">Thrown when user doesn't have permission to view.</exception>
		public static TLAccountChargeTypeInfo GetInfo(string adjustmentChargeTypeDesc)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAccountChargeTypeInfo"));

			// A string criteria goes to the DataPortal_Fetch(string) overload, which filters on
			// the description instead of the ID.
			return DataPortal.Fetch<TLAccountChargeTypeInfo>(adjustmentChargeTypeDesc);
		}

		#endregion
		#region Data Access

		/// <summary>
		/// Loads a <see cref="TLAccountChargeTypeInfo" />  object from the database, based on given criteria.
		/// </summary>
		/// <param name="criteria">The criteria.</param>
		private void DataPortal_Fetch(int criteria)
		{
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccountChargeTypeGet"))
                {
                    // Only the ID parameter is sent, so the procedure filters on it alone. No
                    // matching row raises DataPortalException.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AccountChargeTypeID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLAccountChargeTypeInfoGet, this);
                        }
                    }
                }
            }
		}

		/// <summary>
		/// Loads a <see cref="TLAccountChargeTypeInfo" />  object from the database, based on given criteria.
		/// </summary>
		/// <param name="adjustmentChargeTypeDesc">Adjustment Charge Type Description</param>
		private void DataPortal_Fetch(string adjustmentChargeTypeDesc)
		{
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccountChargeTypeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ChargeTypeDesc", adjustmentChargeTypeDesc));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read. If nothing matches, no exception is raised
                        // and the properties keep their defaults: 0, null and false.
                        if (dr.Read())
                            Fetch(dr);
                    }
                }
            }
		}

		/// <summary>
		/// Fetches the specified dr.
		/// </summary>
		/// <param name="dr">The dr.</param>
        private void Fetch(NullableDataReader dr)
		{
            // These column names must match the result set of TLAccountChargeTypeGet. The values
            // are read from the current row only.
            LoadProperty(AccountChargeTypeIDProperty, dr.GetInt32("AccountChargeTypeID"));
            LoadProperty(ChargeTypeProperty, dr.GetString("ChargeType"));
            LoadProperty(ChargeTypeDescProperty, dr.GetString("ChargeTypeDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
        }

		#endregion

		#endregion
    }
}
