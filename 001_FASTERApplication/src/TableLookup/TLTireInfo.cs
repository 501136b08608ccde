/*
 * Provides a read-only view of one tire row, loaded by ID or by name through the
 * `faster.TLTireGet` procedure. Both lookups fill the same fields and also compose a display
 * string of name and ID. The list class builds items from its own reader rows through the internal
 * constructor.
 */
using System;
using System.Text;
using System.Security;
using Csla;
using Csla.Serialization;
using System.Data;
using Csla.Data;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLTireInfo : ReadOnlyBase<TLTireInfo>
    {
        #region Business Methods

        #region Property Definitions

        private static readonly PropertyInfo<int> TireIDProperty
            = RegisterProperty<int>(typeof(TLTireInfo), new PropertyInfo<int>("TireID", "Tire ID"));
        public int TireID
        {
            get { return this.GetProperty(TireIDProperty); }
        }

        private static readonly PropertyInfo<string> TireProperty
            = RegisterProperty<string>(typeof(TLTireInfo), new PropertyInfo<string>("Tire", "Tire"));
        public string Tire
        {
            get { return GetProperty(TireProperty); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty
            = RegisterProperty<bool>(typeof(TLTireInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        public bool IsObsolete
        {
            get { return this.GetProperty(IsObsoleteProperty); }
        }

        private static readonly PropertyInfo<string> TireExProperty
            = RegisterProperty<string>(typeof(TLTireInfo), new PropertyInfo<string>("TireEx", "Tire Extended"));
        public string TireEx
        {
            get { return this.GetProperty(TireExProperty); }
        }

        #endregion Property Definitions

        /// <summary>
        /// The identity here is the tire name, not the numeric ID used by the editable class.
        /// </summary>
        protected override object GetIdValue()
        {
            return this.ReadProperty(TireProperty);
        }

        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// The int criteria is routed to `DataPortal_Fetch(int)`, which throws when no row matches.
        /// </summary>
        public static TLTireInfo GetInfo(int tireID)
        {
            if (!CanGetObject())
                throw new SecurityException(string.Format(Common.ExceptionResources.ObjectViewNotAllowed, "TLTireInfo"));

            return DataPortal.Fetch<TLTireInfo>(tireID);
        }

        /// <summary>
        /// Unlike the ID overload, this one calls no `CanGetObject` check before fetching by name.
        /// </summary>
        public static TLTireInfo GetInfo(string tire)
        {
            /* No Server-side Security */
            return DataPortal.Fetch<TLTireInfo>(tire);
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTireGet"))
                {
                    // Parameters.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_TireID", criteria));

                    // Call Stored Procedure.
                    using (Common.NullableDataReader dr = new Common.NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            this.Fetch(dr);
                        }
                        else
                            throw new DataPortalException(Common.ExceptionResources.TLTireInfoGet, this);
                    }
                }
            }
        }

        private void DataPortal_Fetch(string criteria)
        {
            using (Common.ZennotiaConnectionManager ctx = Common.ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (Common.CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLTireGet"))
                {
                    // Parameters.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_Tire", criteria));

                    // Call Stored Procedure.
                    using (Common.NullableDataReader dr = new Common.NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (dr.Read())
                        {
                            this.Fetch(dr);
                        }
                        else
                            throw new DataPortalException(Common.ExceptionResources.TLTireInfoGet, this);
                    }
                }
            }
        }

        private void Fetch(Common.NullableDataReader dr)
        {
            this.LoadProperty(TireIDProperty, dr.GetInt32("TireID"));
            this.LoadProperty(TireProperty, dr.GetString("Tire"));
            this.LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            // The display text is the name followed by the ID in square brackets; for example,
            // "Radial" with ID 7 gives "Radial [7]". It is built after both values are loaded,
            // because it reads them back.
            this.LoadProperty(TireExProperty, String.Format("{0} [{1}]", this.ReadProperty(TireProperty), this.ReadProperty(TireIDProperty)));
        }

        private TLTireInfo() { }

        /// <summary>
        /// Does not call `Read` itself, so the caller must have already moved the reader onto a
        /// row.
        /// </summary>
        internal TLTireInfo(Common.NullableDataReader dr) { this.Fetch(dr); }

        #endregion Business Methods
    }
}
