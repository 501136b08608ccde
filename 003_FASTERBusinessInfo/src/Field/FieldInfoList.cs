using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Field
{
    /// <summary>
    /// FieldInfoList object.
    /// FieldInfo List Info Business object. This type of collection is used for object databinding.
    /// </summary>
    /// <remarks>
    /// This class retrieve contains FieldInfo List object properties and methods.
    /// </remarks>
    [Serializable()]
    public class FieldInfoList : ReadOnlyListBase<FieldInfoList, FieldInfo>
    {
	#region Authorization Rules

		#region Show/Hide Authorization
		
		/// <summary>
		/// Always returns true, so GetInfoList never throws its SecurityException.
		/// </summary>
		public static bool CanGetObject()
		{
			return true;
		}

		#endregion

		#endregion

	#region Data Access

		#region Criteria


		#endregion

		#region Factory Methods

        public static FieldInfoList GetInfoList()
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "FieldInfoList"));

			return DataPortal.Fetch<FieldInfoList>();
		}

        #region Snippet



        #endregion

		private FieldInfoList() {}

		#endregion

		#region Server Side Data Access

        /// <summary>
        /// Loads a FieldInfoList collection from the database.
        /// </summary>
        private void DataPortal_Fetch()
        {
            // List-changed events are suppressed and the list is unlocked only for the load. Both
            // are switched back after the reader loop, so bound controls see the finished list
            // rather than one event per row.
            RaiseListChangedEvents = false;
            IsReadOnly = false;
            using (ZennotiaConnectionManager connection = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper command = connection.CreateCommand(CommandType.StoredProcedure, "Faster.FieldGet"))
                {

                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        while (dr.Read())
                        {
                            // Each row also triggers the control-list load inside FieldInfo.Fetch.
                            FieldInfo fi = new FieldInfo(dr);
                            this.Add(fi);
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
