using System;
using SecurityException = System.Security.SecurityException;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// Provides easy access to read-only view on account charge type.
	/// </summary>
	[Serializable()]
	public class TLAccountChargeTypeInfoList : ReadOnlyListBase<TLAccountChargeTypeInfoList, TLAccountChargeTypeInfo>
	{
		#region Constructors

		/// <summary>
		/// Private so lists are built only through the GetInfoList factories.
		/// </summary>
		private TLAccountChargeTypeInfoList() { /* require use of factory method */ }

		#endregion

		#region Methods

		#region CanGetObject

		/// <summary>
		/// Determines whether this instance can get object.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance this instance can get object; otherwise, <c>false</c>.
		/// </returns>
		public static bool CanGetObject()
		{
			// Always returns true, so the factory permission checks never throw as written.
			return true;
		}

		#endregion

		#region Factory Method

		/// <summary>
		/// Factory method. Loads a list of <see cref="TLAccountChargeTypeInfo" /> objects, based on given parameters.
		/// </summary>
		///<exception cref="SecurityException">Thrown when user doesn't have permission to view.</exception>
		public static TLAccountChargeTypeInfoList GetInfoList()
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAccountChargeTypeInfoList"));

			return DataPortal.Fetch<TLAccountChargeTypeInfoList>();
		}

		/// <summary>
		/// Factory method. Loads a list of <see cref="TLAccountChargeTypeInfo" /> objects, based on given parameters.
		/// </summary>
		/// <param name="isObsolete">CheckboxState of isObsolete</param>
		///<exception cref="SecurityException">Thrown when user doesn't have permission to view.</exception>
		public static TLAccountChargeTypeInfoList GetInfoList(bool? isObsolete)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAccountChargeTypeInfoList"));

			return DataPortal.Fetch<TLAccountChargeTypeInfoList>(isObsolete);
		}
		#endregion

		#region Data Access

		// called to retrieve data
		/// <summary>
		/// Loads a collection of <see cref="TLAccountChargeTypeInfo" />  objects from the database, based on given criteria.
		/// </summary>
		private void DataPortal_Fetch()
		{
			// Events are off and the list is writable only while loading, so each Add neither
			// fails on a read-only list nor raises a change event.
			RaiseListChangedEvents = false;
			IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // No parameters are added, so the procedure returns every charge type, obsolete or
                // not.
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccountChargeTypeGet"))
                {
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new TLAccountChargeTypeInfo(dr));
                        }
                    }
                }
            }
			// Restored after loading so callers receive a read-only list that raises events
			// normally.
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		/// <summary>
		/// Loads a collection of <see cref="TLAccountChargeTypeInfo" />  objects from the database, based on given criteria.
		/// </summary>
		/// <param name="criteria">IsObsolete</param>
		private void DataPortal_Fetch(bool? criteria)
		{
			RaiseListChangedEvents = false;
			IsReadOnly = false;

            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccountChargeTypeGet"))
                {
                    // A null filter adds no parameter and returns all rows, like GetInfoList().
                    // True or false limits the rows to that obsolete state.
                    if (criteria.HasValue)
                        cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria.Value));

                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            Add(new TLAccountChargeTypeInfo(dr));
                        }
                    }
                }
            }
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}
		#endregion

		#endregion
    }
}
