/*
 * Builds a read-only collection of PartCustomSpecInfo objects from one of three stored-procedure
 * queries: all specifications, those for a part, or those for a part within one category. Each
 * public GetInfoList overload checks permission and hands the data portal a criteria of a
 * different type, and the portal calls the DataPortal_Fetch overload that matches it. Every fetch
 * unlocks the list, adds one child for each reader row through the child's reader constructor, and
 * then locks the list again.
 */
using System;
using System.Security;
using System.Data;

using Csla;
using Csla.Core;
using Csla.Data;

using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
	[Serializable]
	public class PartCustomSpecInfoList : ReadOnlyListBase<PartCustomSpecInfoList, PartCustomSpecInfo>
	{
		#region Constructor 

		private PartCustomSpecInfoList() { }

		#endregion
		
		#region Factory Methods

		public static bool CanGetObject() { return true; }

		/// <summary>
		/// Passes no criteria, so the parameterless DataPortal_Fetch runs.
		/// </summary>
		public static PartCustomSpecInfoList GetInfoList()
		{
			if (!CanGetObject()) throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartCustomSpecInfoList"));
			return DataPortal.Fetch<PartCustomSpecInfoList>();
		}

		public static PartCustomSpecInfoList GetInfoList(int partID, int partCustomSpecCategoryID)
		{
			if (!CanGetObject()) throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartCustomSpecInfoList"));
			return DataPortal.Fetch<PartCustomSpecInfoList>(new CriteriaCategory(partID, partCustomSpecCategoryID));
		}

		/// <summary>
		/// A bare int criteria selects the DataPortal_Fetch(int) overload, which filters by part.
		/// </summary>
		public static PartCustomSpecInfoList GetInfoList(int partID)
		{
			if (!CanGetObject()) throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "PartCustomSpecInfoList"));
			return DataPortal.Fetch<PartCustomSpecInfoList>(partID);
		}

		#endregion

		#region Data Access

		private void DataPortal_Fetch()
		{
			// Turning off change events stops a ListChanged notification for every row added
			// during the load.
			RaiseListChangedEvents = false;
			// The read-only base list rejects Add while IsReadOnly is true, so the flag must be
			// cleared before the loop and set again afterwards.
			IsReadOnly = false;

			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// Runs the procedure with no parameters and adds every row it returns. An empty
				// result leaves the list empty and raises no error.
				using (CommandWrapper cw = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.PartCustomSpecGet"))
				{
					using (NullableDataReader dr = new NullableDataReader(cw.ExecuteReader()))
					{
						while (dr.Read())
						{
							this.Add(new PartCustomSpecInfo(dr));
						}
					}
				}
			}

			// The flags are restored in reverse order, so the list is read-only again before
			// change events resume.
			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		/// <summary>
		/// Same load pattern as above, with the results filtered by a single part ID.
		/// </summary>
		private void DataPortal_Fetch(int criteria)
		{
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cw = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.PartCustomSpecGetAllByPartID"))
				{
					cw.Parameters.Add(cm.CreateParameter("@p_PartID", criteria));

					using (NullableDataReader dr = new NullableDataReader(cw.ExecuteReader()))
					{
						while (dr.Read())
						{
							this.Add(new PartCustomSpecInfo(dr));
						}
					}
				}
			}

			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		/// <summary>
		/// Needs both IDs, so they travel together in one criteria object.
		/// </summary>
		private void DataPortal_Fetch(CriteriaCategory criteria)
		{
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cw = cm.CreateCommand(CommandType.StoredProcedure, "Inventory.PartCustomSpecGetAllByCategory"))
				{
					cw.Parameters.Add(cm.CreateParameter("@p_PartID", criteria.PartID));
					cw.Parameters.Add(cm.CreateParameter("@p_PartCustomSpecCategoryID", criteria.PartCustomSpecCategoryID));

					using (NullableDataReader dr = new NullableDataReader(cw.ExecuteReader()))
					{
						while (dr.Read())
						{
							this.Add(new PartCustomSpecInfo(dr));
						}
					}
				}
			}

			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		#endregion

		#region Criteria

		/// <summary>
		/// Marked serializable because the data portal may carry the criteria to another process.
		/// Its type alone selects the category fetch overload.
		/// </summary>
		[Serializable()]
		private class CriteriaCategory
		{
			private readonly int _partID;
			private readonly int _partCustomSpecCategoryID;

			public int PartID { get { return _partID; } }
			public int PartCustomSpecCategoryID { get { return _partCustomSpecCategoryID; } }

			/// <summary>
			/// The parameterless constructor leaves both IDs at zero.
			/// </summary>
			public CriteriaCategory() { }

			public CriteriaCategory(int partID, int partCustomSpecCategoryID)
			{
				this._partID = partID;
				this._partCustomSpecCategoryID = partCustomSpecCategoryID;
			}
		}

		#endregion
	}
}
