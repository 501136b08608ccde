/*
 * Loads one account charge type level into a read-only CSLA object, looked up either by integer
 * LevelID or by the Level string. The two GetInfo overloads pass their argument to the data
 * portal, whose criteria type selects DataPortal_Fetch(int) or DataPortal_Fetch(string). Both run
 * faster.IXLATOAccountChargeTypeLevelGet with a different parameter and copy the row through
 * Fetch. IXLATOAccountChargeTypeLevelInfoList builds its entries with the internal reader
 * constructor, which uses that same Fetch.
 */
using System;
using System.Data;
using System.Linq;
using System.Security.Permissions;
using System.Text;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class IXLATOAccountChargeTypeLevelInfo : ReadOnlyBase<IXLATOAccountChargeTypeLevelInfo>
    {
        #region Properities

        /// <summary>
        /// Properties are registered with explicit names and labels. LevelID is the value used as
        /// identity, Level is the text the string lookup matches on, and IsObsolete is a flag
        /// filled from the row.
        /// </summary>
        private static readonly PropertyInfo<int> LevelIDProperty = RegisterProperty<int>(typeof(IXLATOAccountChargeTypeLevelInfo), new PropertyInfo<int>("LevelID", "Level ID"));
        public Int32 LevelID
        {
            get { return GetProperty(LevelIDProperty); }
        }
        private static readonly PropertyInfo<string> LevelProperty = RegisterProperty<string>(typeof(IXLATOAccountChargeTypeLevelInfo), new PropertyInfo<string>("Level", "Level"));
        public string Level
        {
            get { return GetProperty(LevelProperty); }
        }
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(IXLATOAccountChargeTypeLevelInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Identity is LevelID even when the object was fetched by Level, so both lookups of the
        /// same row give equal id values.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(LevelIDProperty);
        }

        #endregion

        #region Constructors

        private IXLATOAccountChargeTypeLevelInfo()
        { /* require use of factory methods */ }

        /// <summary>
        /// This reads the reader's current row, so the list must call it only after a Read that
        /// returned true.
        /// </summary>
        internal IXLATOAccountChargeTypeLevelInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        #region Authorization Rules

        #endregion

        #region Factory Methods
        /// <summary>
        /// Determines whether the current user can get an object.
        /// </summary>
        public static Boolean CanGetObject()
        {
            // This always returns true, so the checks in both GetInfo overloads pass.
            return true;

        }

        /// <summary>
        /// Gets a AccountChargeTypeLevel by LevelID 
        /// </summary>
        /// <param Name="levelID">LevelID</param>
        /// <returns>IXLATOAccountChargeTypeLevelInfo</returns>
        public static IXLATOAccountChargeTypeLevelInfo GetInfo(int levelID)
        {

            if (!CanGetObject()) throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOAccountChargeTypeLevelInfo"));

            // An int argument routes to DataPortal_Fetch(int). For example, GetInfo(3) sends 3
            // through the @p_LevelID parameter.
            return DataPortal.Fetch<IXLATOAccountChargeTypeLevelInfo>(levelID);
        }
        public static IXLATOAccountChargeTypeLevelInfo GetInfo(string level)
        {

            if (!CanGetObject()) throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOAccountChargeTypeLevelInfo"));

            // A string argument routes instead to DataPortal_Fetch(string) and the @p_Level
            // parameter.
            return DataPortal.Fetch<IXLATOAccountChargeTypeLevelInfo>(level);
        }

        #endregion

        #region Server-side Code


        /// <summary>
        /// Load by AccountChargeTypeLevelID.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOAccountChargeTypeLevelGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_LevelID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Both lookups share this pattern: the first row is loaded, and an empty
                        // result throws IXLATOAccountChargeTypeLevelInfoGet.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.IXLATOAccountChargeTypeLevelInfoGet, this);
                        }
                    }
                }
            }
        }

        private void DataPortal_Fetch(string criteria)
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOAccountChargeTypeLevelGet"))
                {
                    // Only @p_Level is set here, so the procedure receives the text and no
                    // LevelID.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_Level", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.IXLATOAccountChargeTypeLevelInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Load a IXLATOAccountChargeTypeLevelInfo object from the datastore.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            // The same three columns are read whichever parameter selected the row, and the list
            // class relies on these names too.
            LoadProperty<Int32>(LevelIDProperty, dr.GetInt32("LevelID"));
            LoadProperty<string>(LevelProperty, dr.GetString("Level"));
            LoadProperty<bool>(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
        }
        #endregion
    }
}
