/*
 * Read-only collection of IXLATOStatementTypeInfo items, filled from faster.IXLATOStatementTypeGet
 * called with no parameter. GetInfoList checks CanGetObject and fetches through
 * Common.DataPortalCache. The resulting DataPortal_Fetch turns each row into an item through the
 * item's internal reader constructor.
 */
using System;
using System.Security.Principal;
using Csla;
using System.Security;
using System.Data.SqlClient;
using System.Data;
using System.Xml.Serialization;
using Common = FASTER.Application.Common;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class IXLATOStatementTypeInfoList : ReadOnlyListBase<IXLATOStatementTypeInfoList, IXLATOStatementTypeInfo>
    {
        #region Factory methods

        private IXLATOStatementTypeInfoList()
        { /* Require use of factory methods */ }

        public static bool CanGetObject()
        {
            return true;

        }

        public static IXLATOStatementTypeInfoList GetInfoList()
        {

            if (!IXLATOStatementTypeInfoList.CanGetObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "IXLATOStatementTypeInfoList"));


            // Fetched through Common.DataPortalCache with no criteria, so the parameterless
            // DataPortal_Fetch builds the list.
            return Common.DataPortalCache.DataPortalFetch<IXLATOStatementTypeInfoList>();
        }

        #endregion

        #region Data Access - Create Read Update Delete

        [Csla.RunLocal]
        private void DataPortal_Fetch()
        {

            // Add is only allowed while IsReadOnly is false, and change events are held back
            // during loading.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager cnm = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = cnm.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOStatementTypeGet"))
                {

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // One item is added per row; no rows gives an empty list.
                        while (dr.Read())
                        {
                            Add(new IXLATOStatementTypeInfo(dr));
                        }

                    }

                }

            }

            // Read-only mode returns once loading ends, and then change events resume.
            IsReadOnly = true;
            RaiseListChangedEvents = true;

        }


        #endregion

    }
}
