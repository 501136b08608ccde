using System;
using System.Data;
using System.Security.Principal;
using SqlDbType = System.Data.SqlDbType;
using DataPortal = Csla.DataPortal;
using FASTER.Application.Common;
using Csla;


namespace FASTER.BusinessInfo.Asset
{
	/// <summary>
	/// Represents a list of WarrantyClaimInfo objects.
	/// <br/>
	/// Types: Info
	/// </summary>
	[Serializable()]
	public class WarrantyClaimInfoList : ReadOnlyListBase<WarrantyClaimInfoList, WarrantyClaimInfo>
	{
		#region Security

		/// <summary>
		/// Determines whether this instance can get object.
		/// </summary>
		/// <returns><c>true</c> if this instance can get object; otherwise, <c>false</c>.</returns>
		public static bool CanGetObject()
		{
            return true;
		}

		#endregion

		#region Factory Methods

		/// <summary>
		/// Gets a WarrantyClaim info generic list.
		/// </summary>
		/// <returns>a WarrantyClaim info generic list object</returns>
		public static WarrantyClaimInfoList GetInfoList()
		{
            // The view check comes first, so no query runs for a caller who may not view the list.
            if (!CanGetObject()) throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "WarrantyClaimInfoList"));
            return DataPortal.Fetch<WarrantyClaimInfoList>();
		}

		#endregion

        #region Data Access
        private WarrantyClaimInfoList()
        {
        }

        private void DataPortal_Fetch()
        {
            // Change events are muted and the list is unlocked only while rows are added; both are
            // restored afterwards.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager cm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // No claim ID is passed, so the procedure returns all claims; the single-claim
                // fetch uses the same procedure with a parameter.
                using (CommandWrapper cmd = cm.CreateCommand(CommandType.StoredProcedure, "Asset.WarrantyClaimGet"))
                {
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            Add(new WarrantyClaimInfo(dr));
                        }
                    }
                }

            }
            // If a read throws, these lines are skipped; the failed fetch does not return the list
            // to the caller.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion
    }

}
