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
	public class TLAccountElementTypeInfoList : ReadOnlyListBase<TLAccountElementTypeInfoList, TLAccountElementTypeInfo>
	{
		#region Constructors

		/// <summary>
		/// Private so lists are built only through the GetInfoList factories.
		/// </summary>
		private TLAccountElementTypeInfoList() { /* require use of factory method */ }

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
		/// Factory method. Loads a list of <see cref="TLAccountElementTypeInfo" /> objects, based on given parameters.
		/// </summary>
		///<exception cref="SecurityException">Thrown when user doesn't have permission to view.</exception>
		public static TLAccountElementTypeInfoList GetInfoList()
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAccountElementTypeInfoList"));

			return DataPortal.Fetch<TLAccountElementTypeInfoList>();
		}
		/// <summary>
		/// Factory method. Loads a list of <see cref="TLAccountElementTypeInfo" /> objects, based on given parameters.
		/// </summary>
		/// <param name="isObsolete">CheckboxState of isObsolete</param>
		///<exception cref="SecurityException">Thrown when user doesn't have permission to view.</exception>
		public static TLAccountElementTypeInfoList GetInfoList(bool isObsolete)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAccountElementTypeInfoList"));

			// Unlike the charge type list, the filter here is a non-nullable bool, so this
			// overload always filters on the obsolete state.
			return DataPortal.Fetch<TLAccountElementTypeInfoList>(isObsolete);
		}
		#endregion

		#region Data Access

		/// <summary>
		/// Loads a collection of <see cref="TLAccountElementTypeInfo" />  objects from the database, based on given criteria.
		/// </summary>
		private void DataPortal_Fetch()
		{
			// Events are suppressed and the list is unlocked only while rows are added. Each Add
			// would otherwise fail on the read-only list or raise a change event.
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				// No parameters are added, so every element type is returned, obsolete or not.
				using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccountElementTypeGet"))
				{
					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						while (dr.Read())
						{
							Add(new TLAccountElementTypeInfo(dr));
						}
					}
				}
			}
			// The list is locked again and events are restored, so callers receive a read-only
			// list.
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		// called to retrieve data
		/// <summary>
		/// Loads a collection of <see cref="TLAccountElementTypeInfo" />  objects from the database, based on given criteria.
		/// </summary>
		/// <param name="criteria">IsObsolete</param>
		private void DataPortal_Fetch(bool criteria)
		{
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLAccountElementTypeGet"))
				{
					// The parameter is always sent, so only rows whose obsolete flag equals the
					// criteria are returned.
					cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria));
					
					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						while (dr.Read())
						{
							Add(new TLAccountElementTypeInfo(dr));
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
