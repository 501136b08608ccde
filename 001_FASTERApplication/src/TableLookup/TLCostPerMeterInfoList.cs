using System;
using Csla;
using Security = FASTER.Application.Security;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
	/// <summary>
	/// TLCostPerMeterInfoList (read only root list).<br />
	/// This is a generated <see cref="TLCostPerMeterInfoList"/> business object.<br />
	/// This class contains one or more TLCostPerMeterInfo read only child objects.<br />
	/// </summary>
	[Serializable]
	#pragma warning disable CA1001 // Types that own disposable fields should be disposable
	public class TLCostPerMeterInfoList : ReadOnlyListBase<TLCostPerMeterInfoList, TLCostPerMeterInfo>
	#pragma warning restore CA1001 // Types that own disposable fields should be disposable
	{
		#region Constructor

		/// <summary>
		/// Prevent direct creation of the object using the new keyword.
		/// </summary>
		private TLCostPerMeterInfoList()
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
		/// Factory method. Loads a <see cref="TLCostPerMeterInfoList"/> collection.
		/// </summary>
		/// <returns>A reference to the fetched <see cref="TLCostPerMeterInfoList"/> collection.</returns>
		public static TLCostPerMeterInfoList GetInfoList()
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCostPerMeterInfoList"));
			return Csla.DataPortal.Fetch<TLCostPerMeterInfoList>();
		}

		/// <summary>
		/// Loads the <see cref="TLCostPerMeterInfoList" /> collection.
		/// </summary>
		private void DataPortal_Fetch()
		{
			// ReadOnlyListBase rejects Add while IsReadOnly is true, so the list is opened for
			// loading and list-change events are held back until every row is in.
			this.RaiseListChangedEvents = false;
			this.IsReadOnly = false;

			using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
				// The same procedure as the single fetch, but with no ID parameter, so it returns
				// every row for the tenant.
				using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCostPerMeterGet"))
				{
					using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						// An empty result leaves an empty list and raises no error.
						while (dr.Read())
						{
							this.Add(new TLCostPerMeterInfo(dr));
						}
					}
				}
			}

			// Restores the read-only state and events in the reverse order they were switched off.
			// If a read throws, this line is skipped.
			this.IsReadOnly = true;
			this.RaiseListChangedEvents = true;
		}

		#endregion

	}
}
