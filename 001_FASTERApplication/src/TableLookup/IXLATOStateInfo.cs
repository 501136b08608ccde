/*
 * Read-only lookup object for one state row: its numeric ID, its state text, the ID of the country
 * it belongs to, and a composed StateEx label. It can be fetched by ID or by state text through
 * two GetInfo overloads. The CSLA data portal routes each criteria to the DataPortal_Fetch
 * overload whose parameter type matches. Both overloads call faster.IXLATOStateGet, differing only
 * in which parameter they set, and both load the first row through Fetch. IXLATOStateInfoList
 * builds its items through the internal reader constructor, so they share the same mapping.
 */
using System;
using System.Data;
using System.Text;
using System.Security.Principal;
using Csla;
using System.Security;
using FASTER.Application.Common;
using Common = FASTER.Application.Common;
using System.Xml.Serialization;


namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Class StateInfo
    /// </summary>
    /// 
    [Serializable()]
    public class IXLATOStateInfo : ReadOnlyBase<IXLATOStateInfo>
    {

        #region Business Methods

        /// <summary>
        /// Registered with an explicit owning type and a name string instead of a lambda; the
        /// second string is the friendly name for the property.
        /// </summary>
        static readonly PropertyInfo<int> StateIDProperty = RegisterProperty<int>(typeof(IXLATOStateInfo), new PropertyInfo<int>("StateID", "State ID"));

        /// <summary>
        /// Gets the State ID
        /// </summary>
        /// <value>The State ID</value>
        public int StateID
        {
            get { return GetProperty(StateIDProperty); }
        }

        static readonly PropertyInfo<string> StateProperty = RegisterProperty<string>(typeof(IXLATOStateInfo), new PropertyInfo<string>("State", "State"));

        /// <summary>
        /// US State
        /// </summary>
        public string State
        {
            get { return GetProperty(StateProperty); }
        }

        static readonly PropertyInfo<int> CountryIDProperty = RegisterProperty<int>(typeof(IXLATOStateInfo), new PropertyInfo<int>("CountryID", "Country ID"));

        /// <summary>
        /// Gets the Country ID
        /// </summary>
        /// <value>The Country ID</value>
        public int CountryID
        {
            get { return GetProperty(CountryIDProperty); }
        }

        /// <summary>
        /// StateEx has no column of its own; Fetch composes it from StateID and State.
        /// </summary>
        static readonly PropertyInfo<string> StateExProperty = RegisterProperty<string>(typeof(IXLATOStateInfo), new PropertyInfo<string>("StateEx", "State Extended"));
        /// <summary>
        /// Gets the State 
        /// </summary>
        /// <value>The State </value>
        public string StateEx
        {
            get { return GetProperty(StateExProperty); }
        }

        /// <summary>
        /// Identity is the numeric StateID, not the state text.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(StateIDProperty);
        }
        #endregion

        #region Factory methods

        private IXLATOStateInfo()
        { /* Require use of factory methods */ }

        internal IXLATOStateInfo(NullableDataReader dr)
        {
            this.Fetch(dr);
        }


        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// The int criteria leads the data portal to DataPortal_Fetch(int).
        /// </summary>
        public static IXLATOStateInfo GetInfo(int stateID)
        {
            if (!IXLATOStateInfo.CanGetObject())
                throw new System.Security.SecurityException(string.Format(FASTER.Application.Common.ExceptionResources.ObjectViewNotAllowed, "IXLATOStateInfo"));


            return DataPortal.Fetch<IXLATOStateInfo>(stateID);
        }

        /// <summary>
        /// This overload goes straight to DataPortal.Fetch without calling CanGetObject; the string
        /// criteria selects DataPortal_Fetch(string).
        /// </summary>
        public static IXLATOStateInfo GetInfo(string state)
        {
            return DataPortal.Fetch<IXLATOStateInfo>(state);
        }

        #endregion

        #region Data Access - Create Read Update Delete
        [Csla.RunLocal]
        private void DataPortal_Fetch(int criteria)
        {

            using (ZennotiaConnectionManager cnm = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = cnm.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOStateGet"))
                {
                    // Only @p_StateID is sent here; the string overload sends @p_State to the same
                    // procedure instead.
                    cmd.Parameters.Add(cnm.CreateParameter("@p_StateID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {

                        // A missing ID ends in a DataPortalException rather than an empty object.
                        if (dr.Read())
                        {
                            this.Fetch(dr);
                        }
                        else
                        {//not found in select - raise error
                            throw new DataPortalException(FASTER.Application.Common.ExceptionResources.IXLATOStateInfoGet, this);
                        }

                    }

                }

            }

        }

        [RunLocal()]
        private void DataPortal_Fetch(string criteria)
        {

            using (ZennotiaConnectionManager cnm = ZennotiaConnectionManager.GetMultiTennantManager())
            {

                using (CommandWrapper cmd = cnm.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOStateGet"))
                {
                    cmd.Parameters.Add(cnm.CreateParameter("@p_State", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {

                        // As in the ID lookup, only the first matching row is used, and no row
                        // raises a DataPortalException.
                        if (dr.Read())
                        {
                            this.Fetch(dr);
                        }
                        else
                        {//not found in select - raise error
                            throw new DataPortalException(FASTER.Application.Common.ExceptionResources.IXLATOStateInfoGet, this);
                        }

                    }

                }

            }

        }


        /// <summary>
        /// Used by both fetch overloads and by the list's item constructor.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(IXLATOStateInfo.StateIDProperty, dr.GetInt32("StateID"));
            LoadProperty(IXLATOStateInfo.StateProperty, dr.GetString("State"));
            LoadProperty(IXLATOStateInfo.CountryIDProperty, dr.GetInt32("CountryID"));
            // This must run after StateID and State are loaded, because it reads them back:
            // StateID 12 with State "OH" gives "12 [OH]".
            LoadProperty(IXLATOStateInfo.StateExProperty, string.Format("{0} [{1}]", ReadProperty(StateIDProperty), ReadProperty<string>(StateProperty)));
        }
        #endregion

    }
}
