/*
 * Read-only pump record, filled either by GetInfo through the data portal for one code, or by the
 * internal reader constructor when TLPumpInfoList builds its rows. Both paths share Fetch, which
 * copies the reader's columns into fields and derives the display string PumpDescEx. Unlike TLPump
 * it also carries FuelSite and has no setters, Original snapshots or save path.
 */
namespace FASTER.Application.TableLookup
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Runtime.CompilerServices;
    using System.Security;
    using Csla;
    using Csla.Security;
    using Common;

    /// <summary>
    /// Read-only object representing a simple child object.
    /// </summary>
    [Serializable]
    public class TLPumpInfo : ReadOnlyBase<TLPumpInfo>
    {
        #region Properties

        private static readonly PropertyInfo<String> PumpProperty = RegisterProperty<String>(c => c.Pump);
        [DataObjectField(false, false, false, 6)]
        public String Pump
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Passing true makes a denied read throw instead of returning false; every getter
                // here follows this pattern.
                CanReadProperty(PumpProperty, true);
                return _pump;
            }
        }

        private static readonly PropertyInfo<String> PumpDescProperty = RegisterProperty<String>(c => c.PumpDesc);
        [DataObjectField(false, false, false, 50)]
        public String PumpDesc
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                CanReadProperty(PumpDescProperty, true);
                return _pumpDesc;
            }
        }

        private static readonly PropertyInfo<String> VendorPumpProperty = RegisterProperty<String>(c => c.VendorPump);
        /// <summary>
        /// Nullable per its DataObjectField flag; Fetch leaves it null when the column is null.
        /// </summary>
        [DataObjectField(false, false, true, 6)]
        public String VendorPump
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                CanReadProperty(VendorPumpProperty, true);
                return _vendorPump;
            }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<Boolean>(c => c.IsObsolete);
        [DataObjectField(false, false, false)]
        public Boolean IsObsolete
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                CanReadProperty(IsObsoleteProperty, true);
                return _isObsolete;
            }
        }

        /// <summary>
        /// Computed rather than read from a column: Fetch sets it to the code followed by the
        /// description in brackets.
        /// </summary>
        private static readonly PropertyInfo<String> PumpDescExProperty = RegisterProperty<String>(c => c.PumpDescEx);
        [DataObjectField(false, false, false, 50)]
        public String PumpDescEx
        {
            [MethodImpl(MethodImplOptions.NoInlining)]

            get
            {
                CanReadProperty(PumpDescExProperty, true);
                return _pumpDescEx;
            }
        }

        /// <summary>
        /// Filled with GetNullableString, so it can be null despite the empty-string initializer.
        /// </summary>
        private static readonly PropertyInfo<String> FuelSiteProperty = RegisterProperty<String>(c => c.FuelSite);
        [DataObjectField(false, false, false, 3)]
        public String FuelSite
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                CanReadProperty(FuelSiteProperty, true);
                return _fuelSite;
            }
        }

        #endregion

        #region Constructor & Initialization

        private string _pump = string.Empty;
        private string _pumpDesc = string.Empty;
        private string _pumpDescEx = string.Empty;
        private string _fuelSite = string.Empty;

        private string _vendorPump;
        private bool _isObsolete;

        private TLPumpInfo()
        {
            /* require use of factory method */
        }

        /// <summary>
        /// Used by TLPumpInfoList; the reader must already be positioned on a row, because this
        /// constructor calls Fetch without calling Read.
        /// </summary>
        internal TLPumpInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        #region Factory Methods
        public static bool CanGetObject()
        {
            return true;
        }

        public static TLPumpInfo GetInfo(string pump)
        {
            if (!CanGetObject())
                throw new SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed, "TLPumpInfo"));
            // The code string selects DataPortal_Fetch(string) below.
            return DataPortal.Fetch<TLPumpInfo>(pump);
        }
        #endregion

        #region Data Access

        private void DataPortal_Fetch(string criteria)
        {
            using (ZennotiaConnectionManager mgr = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = mgr.CreateCommand(CommandType.StoredProcedure, "faster.TLPumpGet"))
                {
                    cmd.Parameters.Add(mgr.CreateParameter("@p_Pump", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is kept; an empty result throws with the
                        // TLPumpInfoGet message.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLPumpInfoGet, this);
                        }
                    }
                }
            }
        }

        private void Fetch(NullableDataReader dr)
        {
            _pump = dr.GetString("Pump");
            _pumpDesc = dr.GetString("PumpDesc");
            _vendorPump = dr.GetNullableString("VendorPump");
            _fuelSite = dr.GetNullableString("FuelSite");
            _isObsolete = dr.GetBoolean("IsObsolete");
            // Example: Pump "P1" and PumpDesc "North" give "P1 [North]".
            _pumpDescEx = String.Format("{0} [{1}]", _pump, _pumpDesc);
        }
        #endregion

        #region Override methods

        /// <summary>
        /// The pump code is the identity used by the base class.
        /// </summary>
        protected override object GetIdValue()
        {
            return _pump;
        }
        #endregion
    }
}
