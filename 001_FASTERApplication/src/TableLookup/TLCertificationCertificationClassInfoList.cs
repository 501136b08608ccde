/*
 * Read-only list of the class links for one certification, filled by a single query that adds one
 * info item per returned row.
 */
using System;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup {
	[Serializable()]
	public class TLCertificationCertificationClassInfoList : Csla.ReadOnlyListBase<TLCertificationCertificationClassInfoList, TLCertificationCertificationClassInfo>
	{
		private TLCertificationCertificationClassInfoList()
		{ /* require use of factory method */
		}
		public static bool CanGetObject()
		{
			return true;
		}

		public static TLCertificationCertificationClassInfoList GetInfoList(int certificationID)
		{
			if (!CanGetObject())
				throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLCertificationCertificationClassInfoList"));

			return Csla.DataPortal.Fetch<TLCertificationCertificationClassInfoList>(certificationID);
		}
		/// <summary>
		/// The list is unlocked and its change events muted while rows are added, then both are
		/// restored so callers get a locked list; a query with no rows gives an empty list.
		/// </summary>
		private void DataPortal_Fetch(int criteria)
		{
		    RaiseListChangedEvents = false;
			IsReadOnly = false;
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
			{
                using (CommandWrapper cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.TLCertificationCertificationClassGet"))
				{
					cmd.Parameters.Add(ctx.CreateParameter("@p_CertificationID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
					{
						while (dr.Read())
							this.Add(new TLCertificationCertificationClassInfo(dr));
  					}
				}
			}
			RaiseListChangedEvents = true;
            this.IsReadOnly = true;
		}
	}
}
