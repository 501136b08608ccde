using System;
using System.Data;
using Csla;
using System.Security;

using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// Read only business object that handle reading multiple rows from the table ([faster].[TLAcquisitionStatusInfoList])
	/// </summary>
	[Serializable()]
	public class TLAcquisitionStatusInfoList : ReadOnlyListBase<TLAcquisitionStatusInfoList, TLAcquisitionStatusInfo>
	{
		#region Constructor

		private TLAcquisitionStatusInfoList()
		{
		}

		#endregion

		#region Authorization Rules

		public static bool CanGetObject()
		{
			return true;
		}

		#endregion

		#region Factory Methods

		/// <summary>
		/// Retrieves a non-filtered read only list of <see cref="TLAcquisitionStatusInfo"/> value.
		/// </summary>
		/// <remarks>
		/// This method defers retrieval of the object from a server so that the actual implementation of the type
		/// can be hidden and loaded dynamically. This also allows for the enforcement of security checks on the type.
		/// </remarks>
		public static TLAcquisitionStatusInfoList GetInfoList()
		{
			if(CanGetObject() == false)
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAcquisitionStatusInfoList"));

			return Csla.DataPortal.Fetch<TLAcquisitionStatusInfoList>();
		}

		/// <summary>
		/// Retrieves a read only list of <see cref="TLAcquisitionStatusInfo"/> value based on the provided is obsolete criteria.
		/// </summary>
		/// <param name="isObsolete">Is Obsolete criteria</param>
		/// <remarks>
		/// This method defers retrieval of the object from a server so that the actual implementation of the type
		/// can be hidden and loaded dynamically. This also allows for the enforcement of security checks on the type.
		/// </remarks>
		public static TLAcquisitionStatusInfoList GetInfoList(bool isObsolete)
		{
			if(CanGetObject() == false)
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLAcquisitionStatusInfoList"));

			return Csla.DataPortal.Fetch<TLAcquisitionStatusInfoList>(isObsolete);
		}

		#endregion

		#region Csla Data Portal Methods

		#region Fetch

		/// <summary>
		/// Loads all <see cref="TLAcquisitionStatusInfo"/> collection items from the database.
		/// </summary>
		private void DataPortal_Fetch()
		{
			// List events are paused and the read-only flag lifted so items can be added during
			// loading; both are restored at the end.
			this.RaiseListChangedEvents = false;
			this.IsReadOnly = false;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAcquisitionStatusGet"))
				{
				// With no filter parameter the lookup returns every status row; an empty table
				// gives an empty list.
				using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
				{
					while (rdr.Read())
					{
						this.Add(new TLAcquisitionStatusInfo(rdr));
					}
				}
			}
			}

			// The list is read only again once loading finishes, so callers cannot add or remove
			// items.
			this.IsReadOnly = true;
			this.RaiseListChangedEvents = true;
		}

		/// <summary>
		/// Loads <see cref="TLAcquisitionStatusInfo"/> collection items with the specified criteria from the database.
		/// </summary>
		private void DataPortal_Fetch(bool criteria)
		{
			this.RaiseListChangedEvents = false;
			this.IsReadOnly = false;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
			{
				using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLAcquisitionStatusGet"))
				{
				using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
				{
					while (rdr.Read())
					{
						// The obsolete filter is applied in memory: all rows are read and only
						// those whose flag equals the criteria are kept.
						if (rdr.GetBoolean("IsObsolete").Equals(criteria))
						{
							this.Add(new TLAcquisitionStatusInfo(rdr));
						}
					}
				}
			}
			}

			this.IsReadOnly = true;
			this.RaiseListChangedEvents = true;
		}
		#endregion

		#endregion

	}
}
