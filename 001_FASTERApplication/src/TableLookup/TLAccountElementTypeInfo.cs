using System;
using SecurityException = System.Security.SecurityException;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// Provides easy access to read-only view on account element type information.
	/// </summary>
    [Serializable()]
	public class TLAccountElementTypeInfo : ReadOnlyBase<TLAccountElementTypeInfo>
	{
		#region Business Properties

		/// <summary>
		/// Registered with CSLA and exposed without a setter, so values come only from Fetch.
		/// </summary>
		private static PropertyInfo<int> AccountElementTypeIDProperty = RegisterProperty<int>(new PropertyInfo<int>("AccountElementTypeID", "Account Element Type ID"));
		/// <summary>
		/// Gets account element type identifier.
		/// </summary>
		/// <value>The account element type identifier.</value>
		public int AccountElementTypeID
		{
			get 
			{
				return GetProperty(AccountElementTypeIDProperty);
			}
		}

		private static PropertyInfo<string> ElementTypeProperty = RegisterProperty<string>(new PropertyInfo<string>("ElementType", "Element Type"));
		/// <summary>
		/// Gets the element type.
		/// </summary>
		/// <value>The element type.</value>
		public string ElementType
		{
			get 
			{
				return GetProperty(ElementTypeProperty);
			}
		}

		private static PropertyInfo<string> ElementTypeDescProperty = RegisterProperty<string>(new PropertyInfo<string>("ElementTypeDesc", "Element Type Description"));
		/// <summary>
		/// Gets the element type desc.
		/// </summary>
		/// <value>The element type desc.</value>
		public string ElementTypeDesc
		{
			get 
			{
				return GetProperty(ElementTypeDescProperty);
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
		/// Private so instances come only from GetInfo or from the internal reader constructor.
		/// </summary>
		private TLAccountElementTypeInfo() { /* require use of factory method */ }

		/// <summary>
		/// Called by TLAccountElementTypeInfoList for each row. The reader must already be
		/// positioned on a row.
		/// </summary>
		internal TLAccountElementTypeInfo(NullableDataReader dr)
		{
			Fetch(dr);
		}

		#endregion

		#region Overrides

		#region GetIdValue
		/// <summary>
		/// Obtains the current value of the object's unique identifier. This value
		/// is used to enforce business rules regarding duplicate objects within
		/// an <see cref="Csla.Core.BusinessListBase" />
		/// or similar collection.
		/// </summary>
		protected override object GetIdValue()
		{
            // Items with the same AccountElementTypeID are treated as the same object.
            return ReadProperty(AccountElementTypeIDProperty);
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
            // Always returns true, so GetInfo never throws SecurityException as written.
            return true;
		}
		#endregion

		#region Factory Methods

		/// <summary>
		/// Factory method. Retrieves a <see cref="TLAccountElementTypeInfo" /> object, based on given account element type identifier parameter.
		/// </summary>
		/// <param name="accountElementTypeID">The account element type ID.</param>
		///<exception cref="SecurityException">Thrown when user doesn't have permission to view.</exception>
		public static TLAccountElementTypeInfo GetInfo(int accountElementTypeID)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAccountElementTypeInfo"));

			// The DataPortal routes the int criteria to DataPortal_Fetch(int).
			return DataPortal.Fetch<TLAccountElementTypeInfo>(accountElementTypeID);
		}
		#endregion

		#region Data Access

		/// <summary>
		/// Loads a <see cref="TLAccountElementTypeInfo" />  object from the database, based on given criteria.
		/// </summary>
		/// <param name="criteria">The criteria.</param>
		private void DataPortal_Fetch(int criteria)
		{
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccountElementTypeGet"))
                {
                    // The procedure is filtered on the ID only. If no row comes back, a
                    // DataPortalException is raised instead of returning an empty object.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AccountElementTypeID", criteria));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLAccountElementTypeInfoGet, this);
                        }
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
            // These column names must match the result set of TLAccountElementTypeGet. Unlike the
            // editable class, no checksum or original description is kept here.
            LoadProperty(AccountElementTypeIDProperty, dr.GetInt32("AccountElementTypeID"));
            LoadProperty(ElementTypeProperty, dr.GetString("ElementType"));
            LoadProperty(ElementTypeDescProperty, dr.GetString("ElementTypeDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
		}

		#endregion // Data Access

		#endregion // Methods
	}
}
