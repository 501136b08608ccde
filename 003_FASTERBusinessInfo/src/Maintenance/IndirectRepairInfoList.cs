/*
 * Loads read-only lists of IndirectRepairInfo objects through the data portal. A list holds either
 * the rows matching one repair ID or every row from Maint.IndirectRepairNotDefaultGet. Each fetch
 * unlocks the list, adds one item per returned row through the internal IndirectRepairInfo reader
 * constructor, then locks it again.
 */
using System;
using System.Data;
using FASTER.Application.Common;
using Csla;
using System.Security;
using Csla.Server;
using Csla.DataPortalClient;

namespace FASTER.BusinessInfo.Maintenance
{
	[Serializable]
	public class IndirectRepairInfoList : ReadOnlyListBase<IndirectRepairInfoList, IndirectRepairInfo>
	{
		#region Constructors

		private IndirectRepairInfoList()
        { /* require use of factory methods */ }
        #endregion Constructors

        #region Helper Methods

        public static bool CanGetObject()
        {
            return true;
        }

        public static IndirectRepairInfoList GetInfoList(int indirectRepairID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IndirectRepairInfoList"));
            }
            // Unlike IndirectRepairInfo.GetInfo(int), an ID with no matching row gives an empty
            // list rather than an exception.
            return DataPortal.Fetch<IndirectRepairInfoList>(indirectRepairID);
        }

        public static IndirectRepairInfoList GetInfoList()
        {
            if (!CanGetObject())
            {
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IndirectRepairInfoList"));
            }
            // Calling Fetch with no criteria makes the data portal run the parameterless
            // DataPortal_Fetch.
            return DataPortal.Fetch<IndirectRepairInfoList>();
        }
		#endregion Helper Methods

		#region Data Access - Retrieve

		// ----- DATA ACCESS -----

        private void DataPortal_Fetch(int criteria)
        {
            // Events are suppressed and IsReadOnly is lifted so Add can fill the list. Both are
            // restored once the reader is disposed.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.IndirectRepairGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_IndirectRepairID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            Add(new IndirectRepairInfo(rdr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        private void DataPortal_Fetch()
        {
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "Maint.IndirectRepairNotDefaultGet"))
                {
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (rdr.Read())
                        {
                            Add(new IndirectRepairInfo(rdr));
                        }
                    }
                }
            }
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }
        #endregion Data Access - Retrieve
    }
}
