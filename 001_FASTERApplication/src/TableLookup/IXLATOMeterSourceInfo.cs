using System;
using System.Linq;
using System.Text;
using Csla;
using FASTER.Application.Common;
namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// IXLATOMeterSourceInfo (read only object).<br/>
    /// This is a generated <see cref="IXLATOMeterSourceInfo"/> business object.
    /// </summary>
    /// <remarks>
    /// This class is an item of <see cref="IXLATOMeterSourceInfoList"/> collection.
    /// </remarks>
    [Serializable()]
    public class IXLATOMeterSourceInfo : ReadOnlyBase<IXLATOMeterSourceInfo>
    {
        #region Business Properties and Methods

        /// <summary>
        /// Maintains metadata about <see cref="MeterSourceID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> MeterSourceIDProperty = RegisterProperty<int>(typeof(IXLATOMeterSourceInfo), new PropertyInfo<int>("MeterSourceID", "Meter Source ID"));
        /// <summary>
        /// Gets the Meter Source ID.
        /// </summary>
        /// <value>The Meter Source ID.</value>
        public int MeterSourceID
        {
            
            // Read through GetProperty, so any property-level authorization configured for this
            // object applies to the ID as well.
            get { return GetProperty(MeterSourceIDProperty); }
           
        }

        /// <summary>
        /// Maintains metadata about <see cref="SourceDesc"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> SourceDescProperty = RegisterProperty<string>(typeof(IXLATOMeterSourceInfo), new PropertyInfo<string>("SourceDesc", "Source Desc"));
        /// <summary>
        /// Gets the Source Desc.
        /// </summary>
        /// <value>The Source Desc.</value>
        public string SourceDesc
        {
           
            get { return GetProperty(SourceDescProperty); }
           
        }

        #endregion

        #region Factory Methods

        private IXLATOMeterSourceInfo()
        {
        }

        /// <summary>
        /// Factory method. Loads a <see cref="IXLATOMeterSourceInfo"/> object from the passed <see cref="NullableDataReader"/>.
        /// </summary>
        /// <param name="dr">The NullableDataReader to use.</param>
        internal IXLATOMeterSourceInfo(NullableDataReader dr)
        {

            Fetch(dr);
        }
        #endregion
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
        /// Factory method. Loads a <see cref="IXLATOMeterSourceInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="meterSourceID">The MeterSourceID parameter of the IXLATOMeterSourceInfo to fetch.</param>
        /// <returns>A reference to the fetched <see cref="IXLATOMeterSourceInfo"/> object.</returns>
        public static IXLATOMeterSourceInfo GetInfo(int meterSourceID)
        {

            if (!CanGetObject())

                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOMeterSourceInfo"));

            return DataPortal.Fetch<IXLATOMeterSourceInfo>(meterSourceID);
        }
        /// <summary>
        /// Factory method. Loads a <see cref="IXLATOMeterSourceInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="sourceDesc">The SourceDesc parameter of the IXLATOMeterSourceInfo to fetch.</param>
        /// <returns>A reference to the fetched <see cref="IXLATOMeterSourceInfo"/> object.</returns>
        public static IXLATOMeterSourceInfo GetInfo(string sourceDesc)
        {

            if (!CanGetObject())

                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "IXLATOMeterSourceInfo"));

            // A description that matches no row throws from the data portal; GetMeterSourceID
            // below returns 0 instead, for callers that need only the ID.
            return DataPortal.Fetch<IXLATOMeterSourceInfo>(sourceDesc);
        }
        /// <summary>
        /// Loads a <see cref="IXLATOMeterSourceInfo"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Id criteria.</param>
        private void DataPortal_Fetch(int criteria)
        {


            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOMeterSourceGet"))
                {
                    // Only the ID parameter is sent; the string overload and
                    // GetMeterSourceIDCommand call the same procedure with only @p_SourceDesc.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_MeterSourceID",criteria));
                    using (var dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is read, and no row is reported as a
                        // DataPortalException.
                        if (dr.Read())
                        {

                            Fetch(dr);
                        }
                        else

                            // Fetch Error
                            throw new DataPortalException(ExceptionResources.IXLATOMeterSourceInfoGet, this);
                    }
                }

            }

        }

        /// <summary>
        /// Loads a <see cref="IXLATOMeterSourceInfo"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Src Desc criteria.</param>
        private void DataPortal_Fetch(string criteria)
        {


            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {

                using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOMeterSourceGet"))
                {
                    // Description lookup sends only @p_SourceDesc; the matching rule belongs to
                    // the stored procedure.
                    cmd.Parameters.Add(mgr.CreateParameter("@p_SourceDesc", criteria));
                    using (var dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {

                            Fetch(dr);
                        }
                        else

                            // Fetch Error
                            throw new DataPortalException(ExceptionResources.IXLATOMeterSourceInfoGet, this);
                    }
                }

            }

        }

        #endregion
        #region Data Access

        /// <summary>
        /// Loads a <see cref="IXLATOMeterSourceInfo"/> object from the passed <see cref="NullableDataReader"/>.
        /// </summary>
        /// <param name="rdr">The NullableDataReader to use.</param>
        private void Fetch(NullableDataReader rdr)
        {

            // Load properties.
            LoadProperty(MeterSourceIDProperty, rdr.GetInt32("MeterSourceID"));
            LoadProperty(SourceDescProperty, rdr.GetString("SourceDesc"));
        }

        

        /// <summary>
        /// Serializable because CSLA may carry the command across the data portal and back; the ID
        /// is read from the returned instance, not from the one created by the caller.
        /// </summary>
        [Serializable]
        private class GetMeterSourceIDCommand : CommandBase<GetMeterSourceIDCommand>
        {
            private int _meterSourceID;
            public int MeterSourceID { get { return _meterSourceID; } }

            private readonly string _meterSourceDesc = string.Empty;
            public GetMeterSourceIDCommand(string meterSourceDesc)
            {
                // The ID starts at 0 and is only replaced when a row is found, so 0 is the result
                // for an unknown description.
                _meterSourceID = 0;
                _meterSourceDesc = meterSourceDesc;
            }

            protected override void DataPortal_Execute()
            {
                using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cmd = mgr.CreateCommand(System.Data.CommandType.StoredProcedure, "faster.IXLATOMeterSourceGet"))
                    {
                        cmd.Parameters.Add(mgr.CreateParameter("@p_SourceDesc", _meterSourceDesc));
                        using (var dr = new FASTER.Application.Common.NullableDataReader(cmd.ExecuteReader(true)))
                        {
                            if (dr.Read())
                            {
                                // Only the ID column is read from the first row; further rows and
                                // the description column are ignored.
                                _meterSourceID = dr.GetInt32("MeterSourceID");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike GetInfo(string), this never throws for an unknown description: it returns 0, so
        /// callers must treat 0 as "not found". It also skips the CanGetObject check.
        /// </summary>
        public static int GetMeterSourceID(string meterSourceDesc)
        {
            return DataPortal.Execute<GetMeterSourceIDCommand>(new GetMeterSourceIDCommand(meterSourceDesc)).MeterSourceID;
        }

        #endregion
    }
}
