/*
 * A read-only view of one tire position row for display and lists. It is fetched by ID through the
 * faster.TLTirePositionGet procedure, or built straight from a data reader row by
 * TLTirePositionInfoList. Besides the stored columns it derives TirePositionEx, a display label
 * joining name and ID.
 */
using System;
using Csla;
using FASTER.Application.Common;
using CoreObjects = global::Csla.Core;
using DataAnnotations = global::System.ComponentModel.DataAnnotations;
using Serialization = global::System.Runtime.Serialization;


namespace FASTER.Application.TableLookup
{
    #region ReadOnlyObject

    [global::System.Serializable()]
    public class TLTirePositionInfo : ReadOnlyBase<TLTirePositionInfo>
    {
        #region Private Default Constructor
        private TLTirePositionInfo() { /* required by .NET serialization engine */ }
        #endregion

        #region Private Constructor
        /// <summary>
        /// Internal so the list class can build one item per reader row; it reads only the current
        /// row and never advances the reader.
        /// </summary>
        internal TLTirePositionInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        #region User Code

        /// <summary>
        /// Returns the name rather than the ID, unlike the editable class.
        /// </summary>
        protected override object GetIdValue()
        {
            return (this.ReadProperty(TirePositionProperty));
        }
        #endregion

        #region Factory Methods

        public static bool CanGetObject()
        {
            return true;
        }

        public static TLTirePositionInfo GetInfo(int tirePositionID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLTirePositionInfo")); ;
            // A missing ID ends in the TLTirePositionInfoGet DataPortalException from
            // DataPortal_Fetch, not in a null result.
            return DataPortal.Fetch<TLTirePositionInfo>(tirePositionID);
        }

        #endregion

        #region Data Access


        /// <summary>
        /// Exactly one row is expected; none throws, and only the first row is read.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(global::System.Data.CommandType.StoredProcedure, "faster.TLTirePositionGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TirePositionID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLTirePositionInfoGet, this);
                        }
                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
        LoadProperty(TirePositionIDProperty, dr.GetInt32("TirePositionID"));
        LoadProperty(TirePositionProperty, dr.GetString("TirePosition"));
        LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
        // Built after the name and ID are loaded, because it reads them back; for name "Front
        // Left" and ID 3 the label is "Front Left [3]".
        LoadProperty(TirePositionExProperty, string.Format("{0} [{1}]", ReadProperty(TirePositionProperty), ReadProperty(TirePositionIDProperty)));
        }
        #endregion

        #region Business Properties

        public int TirePositionID
        {
            get { return GetProperty(TirePositionIDProperty); }
        }

        public string TirePosition
        {
            get { return GetProperty(TirePositionProperty); }
        }

        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        public string TirePositionEx
        {
            get { return GetProperty(TirePositionExProperty); }
        }

        private static readonly PropertyInfo<int> TirePositionIDProperty = RegisterProperty<int>(typeof(TLTirePositionInfo), new PropertyInfo<int>("TirePositionID", "Tire Position ID"));
        private static readonly PropertyInfo<string> TirePositionProperty = RegisterProperty<string>(typeof(TLTirePositionInfo), new PropertyInfo<string>("TirePosition", "Tire Position"));
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLTirePositionInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        private static readonly PropertyInfo<string> TirePositionExProperty = RegisterProperty<string>(typeof(TLTirePositionInfo), new PropertyInfo<string>("TirePositionEx", "Tire Position Extended"));

        #endregion
    }
    #endregion
}
