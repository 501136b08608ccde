#region "Using statements"

using FASTER.Application.Common;
using System;
using Csla;
using System.Data;
using System.Security;

#endregion

namespace FASTER.Application.TableLookup
{
	/// <summary>
	///     Holds a simple list of TLDiversityCodeInfo items
	/// </summary>
	[Serializable]
	public class TLDiversityCodeInfoList : ReadOnlyListBase<TLDiversityCodeInfoList, TLDiversityCodeInfo>
	{
		#region "Constructors"

		/// <summary>
		///     Constructor.
		/// </summary>
		private TLDiversityCodeInfoList()
		{
			/* Force use of factory methods */
		}

		#endregion

		#region "Factory Methods"

		public static bool CanGetObject()
		{
			return true;
		}

		/// <summary>
		///     Gets an existing <see cref="TLDiversityCodeInfoList" />.
		/// </summary>
		/// <returns>A reference to the fetched object.</returns>
		public static TLDiversityCodeInfoList GetInfoList()
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLDiversityCodeInfoList"));

			return DataPortal.Fetch<TLDiversityCodeInfoList>();
		}

		/// <summary>
		///     Gets an existing <see cref="TLDiversityCodeInfoList" />.
		/// </summary>
		/// <returns>A reference to the fetched object.</returns>
		public static TLDiversityCodeInfoList GetInfoList(bool isObsolete)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLDiversityCodeInfoList"));

			return DataPortal.Fetch<TLDiversityCodeInfoList>(isObsolete);
		}

		#endregion

		#region "Data Access Methods"

		/// <summary>
		///     Factory method to fetch an existing <see cref="TLDiversityCodeInfoList" /> object.
		/// </summary>
		private void DataPortal_Fetch()
		{
			// Change events are suspended and the list unlocked while rows are added, then both
			// restored so callers get a locked list.
			RaiseListChangedEvents = false;
			IsReadOnly = false;
			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLDiversityCodeGet"))
				{
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(CommandBehavior.CloseConnection)))
					{
						// No rows give an empty list, not an error.
						while (dr.Read())
						{
							Add(new TLDiversityCodeInfo(dr));
						}
					}
				}
			}

			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		/// <summary>
		///     Factory method to fetch an existing <see cref="TLDiversityCodeInfoList" /> object.
		/// </summary>
		/// <param name="criteria">True if we only want obsolete, false otherwise</param>
		private void DataPortal_Fetch(bool criteria)
		{
			RaiseListChangedEvents = false;
			IsReadOnly = false;
			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "faster.TLDiversityCodeGet"))
				{
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(CommandBehavior.CloseConnection)))
					{
						while (dr.Read())
						{
							// Filtering happens here on the client: every row is read and only
							// those whose IsObsolete equals the criteria are kept, so true gives
							// obsolete codes and false active ones.
							if (dr.GetBoolean("IsObsolete").Equals(criteria))
							{
								Add(new TLDiversityCodeInfo(dr));
							}
						}
					}
				}
			}

			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		#endregion
	}
}
