using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;
using Common = FASTER.Application.Common;


namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Summary description for IXLATOTimeFormatInfoList.
    /// </summary>
    [Serializable()]
    public class IXLATOTimeFormatInfoList : ReadOnlyListBase<IXLATOTimeFormatInfoList, IXLATOTimeFormatInfo>
    {
        #region Factory Methods
        private IXLATOTimeFormatInfoList(){}

        /// <summary>
        /// Factory method. Loads a <see cref="IXLATOTimeFormatInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="IXLATOTimeFormatInfoList"/> collection.</returns>
        public static IXLATOTimeFormatInfoList GetInfoList()
        {
            // No CanGetObject check and no cache, so every call goes to the database.
            return DataPortal.Fetch<IXLATOTimeFormatInfoList>();
        }

        /// <summary>
        /// Loads a <see cref="IXLATOTimeFormatInfoList"/> collection from the database.
        /// </summary>
        [RunLocal()]
        private void DataPortal_Fetch()
        {
            // Events are off and the list is writable only while rows are added.
            this.RaiseListChangedEvents = false;
            this.IsReadOnly = false;
            using (ZennotiaConnectionManager cnm = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = cnm.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOTimeFormatGet"))
                {
                    // SafeDataReader is used here because IXLATOTimeFormatInfo's constructor requires
                    // it.
                    using (SafeDataReader dr = new SafeDataReader(cmd.ExecuteReader()))
                    {
                        while (dr.Read())
                        {
                            this.Add(new IXLATOTimeFormatInfo(dr));
                        }
                    }
                }
            }
            // The list is locked again only after a successful load.
            this.IsReadOnly = true;
            this.RaiseListChangedEvents = true;
        }

        #endregion
    }
}
