/*
 * Read-only list of account-table lookup rows, filled from faster.TLAccountTableGet either with no
 * parameter or with an IsObsolete filter. Each factory call goes through the DataPortal, which
 * picks the fetch overload by the type of the criteria, and each reader row becomes a
 * TLAccountTableInfo.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;


namespace FASTER.Application.TableLookup
{
	[Serializable]
	public class TLAccountTableInfoList : ReadOnlyListBase<TLAccountTableInfoList, TLAccountTableInfo>
	{


		#region Constructor

		//constructor class
		private TLAccountTableInfoList()
		{
		}

		#endregion
		
		#region Object Authorization

		public static bool CanGetObject()
		{
			return true;
		}

		#endregion
		#region Factory Methods
		
		//retrieved all objects
		public static TLAccountTableInfoList GetInfoList()
		{
			if (!CanGetObject())
			{
				throw new System.Security.SecurityException(
					string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAccountTableInfoList"));
			}
			// With no criteria, the DataPortal runs the parameterless DataPortal_Fetch.
			return DataPortal.Fetch<TLAccountTableInfoList>();
		}
		
		//retrieved all objects by criteria
		public static TLAccountTableInfoList GetInfoList(bool isObsolete)
		{
			if (!CanGetObject())
			{
				throw new System.Security.SecurityException(
					string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAccountTableInfoList"));
			}
			// A bool criteria routes to DataPortal_Fetch(bool), which passes it on as
			// @p_IsObsolete.
			return DataPortal.Fetch<TLAccountTableInfoList>(isObsolete);
		}
		#endregion
		
		#region Data Access

		//populate all object from database
		private void DataPortal_Fetch()
		{
			// The list is opened for adding and change notifications are paused while the rows
			// load; both are restored at the end so callers receive a read-only list, and a result
			// with no rows leaves the list empty.
			this.RaiseListChangedEvents = false;
			this.IsReadOnly = false;
			
			using (FASTER.Application.Common.ZennotiaConnectionManager ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAccountTableGet"))
				{
					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						while (dr.Read())
							this.Add(new TLAccountTableInfo(dr));
					}
				}
			}
			this.IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		//populate object by criteria to database
		private void DataPortal_Fetch(bool criteria)
		{
			this.RaiseListChangedEvents = false;
			this.IsReadOnly = false;
			
			using (FASTER.Application.Common.ZennotiaConnectionManager ctx = FASTER.Application.Common.ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAccountTableGet"))
				{
					// Only the obsolete filter is sent, and the procedure decides which rows it
					// selects.
					cmd.Parameters.Add(ctx.CreateParameter("@p_IsObsolete", criteria));
					using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
					{
						while (dr.Read())
							this.Add(new TLAccountTableInfo(dr));
					}
				}
			}
			this.IsReadOnly = true;
			RaiseListChangedEvents = true;
		}
		#endregion
	}
}
