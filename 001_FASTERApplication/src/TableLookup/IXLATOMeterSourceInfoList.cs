using System;
using System.Linq;
using Csla;
using FASTER.Application.Common;
namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// IXLATOMeterSourceInfoList (read only list).<br/>
    /// This is a generated <see cref="IXLATOMeterSourceInfoList"/> business object.
    /// </summary>
    [Serializable()]
    public class IXLATOMeterSourceInfoList : ReadOnlyListBase<IXLATOMeterSourceInfoList, IXLATOMeterSourceInfo>
    {

        private IXLATOMeterSourceInfoList()
        {
        }

        #region Authorization Rules

        /// <summary>
        /// Determines whether this instance [can get object].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance [can get object]; otherwise, <c>false</c>.
        /// </returns>
        public static bool CanGetObject()
        {

            return true;

        }

        #endregion
        #region Factory Methods

        /// <summary>
        /// Factory method. Loads a <see cref="IXLATOMeterSourceInfoList"/> collection.
        /// </summary>
        /// <returns>A reference to the fetched <see cref="IXLATOMeterSourceInfoList"/> collection.</returns>
        public static IXLATOMeterSourceInfoList GetInfoList()
        {

            if (!CanGetObject())

                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOMeterSourceInfoList"));

            // Unlike the other lookup lists, this one calls DataPortal.Fetch directly, so every
            // call goes to the database and no cached instance is shared.
            return DataPortal.Fetch<IXLATOMeterSourceInfoList>();
        }
        #endregion
        #region Data Access

        /// <summary>
        /// Loads a <see cref="IXLATOMeterSourceInfoList"/> collection from the database.
        /// </summary>
        private void DataPortal_Fetch()
        {

            // Events and the read-only flag are turned off so rows can be added; they are turned
            // back on after the load so the caller gets a read-only list.
            RaiseListChangedEvents = false;
            IsReadOnly = false;

            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                // No parameters are sent, so the procedure must return every meter source; zero
                // rows yields an empty list.
                using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOMeterSourceGet"))
                {

                    using (var dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {

                            IXLATOMeterSourceInfo ixlatoMeterSourcInfo = new IXLATOMeterSourceInfo(dr);
                            this.Add(ixlatoMeterSourcInfo);

                        }

                    }

                }

            }

            // Restored only after a successful load; a failed fetch discards the list, so no
            // half-filled list reaches callers.
            IsReadOnly = true;
            RaiseListChangedEvents = true;
        }

        #endregion

    }
}
