/*
 * Read-only view of one fluid lookup row, filled from a TLFluidGet reader row either through its
 * own data-portal fetch by ID or by the list's loop through the internal constructor. Alongside
 * the raw columns, it builds a display string that joins the name and the ID.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable]
    public class TLFluidInfo : ReadOnlyBase<TLFluidInfo>
    {
        #region " Attributes "
        private static readonly PropertyInfo<int> FluidIDProperty = RegisterProperty<int>(typeof(TLFluidInfo), new PropertyInfo<int>("FluidID", "Fluid ID"));
        private static readonly PropertyInfo<string> FluidProperty = RegisterProperty<string>(typeof(TLFluidInfo), new PropertyInfo<string>("Fluid", "Fluid"));
        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLFluidInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Derived display value with the form "name [id]", built in Fetch rather than read from
        /// the reader.
        /// </summary>
        private static readonly PropertyInfo<string> FluidExProperty = RegisterProperty<string>(typeof(TLFluidInfo), new PropertyInfo<string>("FluidEx", "Fluid Extended"));
        #endregion

        #region " Business Properties "
        public int FluidID
        {
            get { return GetProperty(FluidIDProperty); }
        }

        public string Fluid
        {
            get { return GetProperty(FluidProperty); }
        }

        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        public string FluidEx
        {
            get { return GetProperty(FluidExProperty); }
        }
        #endregion

        #region " Constructors "
        private TLFluidInfo()
        { /* Require use of factory methods */ }

        /// <summary>
        /// Internal so that TLFluidInfoList can build items straight from its open reader row, with
        /// no extra data-portal call for each item.
        /// </summary>
        internal TLFluidInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        #region  " Common Property & Methods "
        /// <summary>
        /// The identity value is the fluid name, not FluidID.
        /// </summary>
        protected override object GetIdValue()
        {
            return ReadProperty(FluidProperty);
        }
        #endregion

        #region " Authorization Rules "
        /// <summary>
        /// Always returns true, so GetInfo never throws the SecurityException.
        /// </summary>
        public static bool CanGetObject()
        {
            return true;
        }
        #endregion

        #region " Factory Methods "
        public static TLFluidInfo GetInfo(int fluidID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLFluidInfo"));
            return DataPortal.Fetch<TLFluidInfo>(fluidID);
        }
        #endregion

        #region " Data Portal Methods "
        private void DataPortal_Fetch(int criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFluidGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FluidID", criteria));
                    using (var dr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // An ID that matches no row raises DataPortalException rather than
                            // returning an empty object.
                            throw new DataPortalException(ExceptionResources.TLFluidInfoGet, this);
                        }
                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(FluidIDProperty, dr.GetInt32("FluidID"));
            LoadProperty(FluidProperty, dr.GetString("Fluid"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // Computed after the ID and name are loaded because it reads both back; for Fluid
            // "Water" and FluidID 7, FluidEx becomes "Water [7]".
            LoadProperty(FluidExProperty, string.Format("{0} [{1}]", ReadProperty(FluidProperty), ReadProperty(FluidIDProperty)));
        }
        #endregion
    }
}
