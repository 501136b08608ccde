using System;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// Note that all Property names must be unique
    /// if to be used in the GridManager
    /// See status.aspx for example
    /// </summary>
    [Serializable()]
    public class IXLATOReportApplicationInfo : ReadOnlyBase<IXLATOReportApplicationInfo>
    {
        // declare members
        private static readonly PropertyInfo<int> ReportApplicationIDProperty
            = RegisterProperty<int>(c => c.ReportApplicationID);

        /// <summary>
        /// Registered with lambda expressions, so the property names follow the C# members
        /// automatically.
        /// </summary>
        private static readonly PropertyInfo<string> ReportApplicationNameProperty
            = RegisterProperty<string>(c => c.ReportApplicationName);

        // public properties

        /// <summary>
        /// gets the Report Application ID
        /// </summary>
        public int ReportApplicationID
        {
            get { return GetProperty(ReportApplicationIDProperty); }
        }
        
        /// <summary>
        /// gets the Report Application Name
        /// </summary>
        public string ReportApplicationName
        {
            get { return GetProperty(ReportApplicationNameProperty); }
        }


        // constructors
        private IXLATOReportApplicationInfo()
        { /* must use factory methods */ }

        /// <summary>
        /// for internal use only
        /// </summary>
        /// <param name="dr"></param>
        internal IXLATOReportApplicationInfo(SafeDataReader dr)
        {
            // Takes a CSLA SafeDataReader, not the NullableDataReader used by the other lookup
            // classes here.
            Fetch(dr);
        }

        protected override object GetIdValue()
        {
            // The boxed ID is returned as the CSLA identity value.
            return this.ReadProperty(ReportApplicationIDProperty);
        }

        /// <summary>
        /// There is no CanGetObject check. Each call goes to the database without caching.
        /// </summary>
        public static IXLATOReportApplicationInfo GetInfo(int reportApplicationID)
        {
            return DataPortal.Fetch<IXLATOReportApplicationInfo>(reportApplicationID);
        }

        /// <summary>
        /// Fetches the data
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (var cmd = ctx.CreateCommand(System.Data.CommandType.StoredProcedure, "report.IXLATOReportApplicationGet"))
                {
                    // The ID is only sent when it is positive. For 0 or a negative value the
                    // procedure runs unfiltered and the first row it returns is loaded.
                    if (criteria > 0)
                        cmd.Parameters.Add(ctx.CreateParameter("@p_ReportApplicationID", criteria));
                    using (var dr = new Csla.Data.SafeDataReader(cmd.ExecuteReader()))
                    {
                        // An empty result throws a DataPortalException, so callers never get an
                        // unloaded object.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.IXLATOReportApplicationGet,
                                                      this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a data record into the properties.
        /// </summary>
        private void Fetch(SafeDataReader dr)
        {
            // SafeDataReader turns DB nulls into defaults, so a null name loads as an empty string
            // and a null ID as 0.
            LoadProperty(ReportApplicationIDProperty, dr.GetInt32("ReportApplicationID"));
            LoadProperty(ReportApplicationNameProperty, dr.GetString("ReportApplicationName"));
        }
    }
}
