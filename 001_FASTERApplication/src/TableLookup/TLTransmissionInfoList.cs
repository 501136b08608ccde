/*
 * Read-only list of transmission entries, filled by calling the lookup stored procedure with no
 * parameters and wrapping each row in TLTransmissionInfo. One factory returns every row; the other
 * keeps only rows whose obsolete flag matches while reading.
 */
using System;
using System.Data;
using System.Security;
using FASTER.Application.Common;
using FASTER.Application.Security;
using Csla;
using Csla.Rules;
using Common = FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
	[Serializable]
	public class TLTransmissionInfoList : ReadOnlyListBase<TLTransmissionInfoList, TLTransmissionInfo>
	{
		#region Business Methods

		private TLTransmissionInfoList()
		/* Require use of factory methods */
		{ }

		#region Factory Methods

		public static bool CanGetObject()
		{
			return true;
		}

		public static TLTransmissionInfoList GetInfoList()
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLTransmissionInfoList"));

			return DataPortal.Fetch<TLTransmissionInfoList>();
		}

		public static TLTransmissionInfoList GetInfoList(bool isObsolete)
		{
			if (!CanGetObject())
				throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLTransmissionInfoList"));

			return DataPortal.Fetch<TLTransmissionInfoList>(isObsolete);
		}

		#endregion

		#region Data Access

		/// <summary>
		/// Change notifications and the read-only lock are lifted only while items are added, since
		/// Add is refused on a read-only list, and both are restored once the reader is done.
		/// </summary>
		private void DataPortal_Fetch()
		{
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTransmissionGet"))
				{
					using (var dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						while (dr.Read())
						{
							Add(new TLTransmissionInfo(dr));
						}
					}
				}
			}

			IsReadOnly = true;
			RaiseListChangedEvents = true;
		}

		private void DataPortal_Fetch(bool criteria)
		{
			RaiseListChangedEvents = false;
			IsReadOnly = false;

			using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTransmissionGet"))
				{
					using (var dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						while (dr.Read())
						{
							// The flag filter runs in memory after the procedure returns all rows:
							// with criteria false, only rows whose IsObsolete is false are added.
							if (dr.GetBoolean("IsObsolete").Equals(criteria))
							{
								Add(new TLTransmissionInfo(dr));
							}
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
