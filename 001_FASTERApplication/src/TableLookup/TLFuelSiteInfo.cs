/*
 * Read-only snapshot of one fuel site: its code, description, obsolete flag and a combined display
 * text. GetInfo loads it by code through faster.TLFuelSiteGet, and TLFuelSiteInfoList builds one
 * from each reader row through the internal constructor. Values live in private fields that are
 * set once in Fetch. Each getter calls CanReadProperty in throwing mode before returning its
 * field. GetIdValue supplies the code as the object's identity.
 */
using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    [Serializable()]
    public class TLFuelSiteInfo : ReadOnlyBase<TLFuelSiteInfo>
    {
        #region Business Methods

        /// <summary>
        /// The registered property is used only for the authorization check in the getter. The
        /// value itself is kept in _fuelSite.
        /// </summary>
        private static readonly PropertyInfo<string> FuelSiteProperty = RegisterProperty<string>(c => c.FuelSite);
        private string _fuelSite = string.Empty;
        /// <summary>
        /// The DataObjectField arguments mark the property as not a primary key, not an identity
        /// and not nullable, with length 3. This is metadata for data-bound tools; it is not
        /// enforced here.
        /// </summary>
        [System.ComponentModel.DataObjectField(false, false, false, 3)]
        public string FuelSite
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                // Passing true makes CanReadProperty throw a SecurityException when reading is
                // denied, instead of returning false.
                CanReadProperty(FuelSiteProperty, true);
                return _fuelSite;
            }
        }

        private static readonly PropertyInfo<string> FuelSiteDescProperty = RegisterProperty<string>(c => c.FuelSiteDesc);
        private string _fuelSiteDesc = string.Empty;
        [System.ComponentModel.DataObjectField(false, false, false, 60)]
        public string FuelSiteDesc
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                CanReadProperty(FuelSiteDescProperty, true);
                return _fuelSiteDesc;
            }
        }


        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(c => c.IsObsolete);
        private bool _isObsolete;
        [System.ComponentModel.DataObjectField(false, false, false)]
        public bool IsObsolete
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                CanReadProperty(IsObsoleteProperty, true);
                return _isObsolete;
            }
        }

        /// <summary>
        /// Not a database column: the value is built in Fetch from the code and the description.
        /// </summary>
        private static readonly PropertyInfo<string> FuelSiteDescExProperty = RegisterProperty<string>(c => c.FuelSiteDescEx);
        private string _fuelSiteDescEx = string.Empty;
        [System.ComponentModel.DataObjectField(false, false, false, 60)]
        public string FuelSiteDescEx
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                CanReadProperty(FuelSiteDescExProperty, true);
                return _fuelSiteDescEx;
            }
        }

        #endregion
        #region Constructors

        private TLFuelSiteInfo() { }

        /// <summary>
        /// Used by TLFuelSiteInfoList for each row, so the reader must already be positioned on a
        /// row.
        /// </summary>
        internal TLFuelSiteInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        #endregion
        #region Authorization Rules

        public static bool CanGetObject()
        {
            return true;
        }

        #endregion
        #region Retrieve Data

        /// <summary>
        /// CanGetObject always returns true, so the SecurityException branch is not reached with
        /// the code as it stands.
        /// </summary>
        public static TLFuelSiteInfo GetInfo(string fuelSite)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(String.Format(ExceptionResources.ObjectViewNotAllowed,"TLFuelSiteInfo"));
            return DataPortal.Fetch<TLFuelSiteInfo>(fuelSite);
        }

        private void DataPortal_Fetch(string criteria)
        {
            using (var ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var command = ctx.CreateCommand(CommandType.StoredProcedure, "faster.TLFuelSiteGet"))
                {
                    // Passes the code as @p_FuelSite, the same parameter that TLFuelSite uses for
                    // its single-site fetch.
                    command.Parameters.Add(ctx.CreateParameter("@p_FuelSite", criteria));
                    using (var rdr = new NullableDataReader(command.ExecuteReader(true)))
                    {
                        // Only the first row is read. No row raises DataPortalException with the
                        // TLFuelSiteInfoGet resource message.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            throw new DataPortalException(ExceptionResources.TLFuelSiteInfoGet, this);
                        }
                    }
                }
            }
        }
        private void Fetch(NullableDataReader dr)
        {
            _fuelSite = dr.GetString("FuelSite");
            _fuelSiteDesc = dr.GetString("FuelSiteDesc");
            _isObsolete = dr.GetBoolean("IsObsolete");
            // Example: code D01 with description Main depot gives "D01 [Main depot]". The value is
            // computed once at load and stays the same afterwards.
            _fuelSiteDescEx = string.Format("{0} [{1}]", _fuelSite, _fuelSiteDesc);
        }

        #endregion

        /// <summary>
        /// The code serves as the identity value, so two snapshots of the same site share one
        /// identity.
        /// </summary>
        protected override object GetIdValue()
        {
            return _fuelSite;
        }
    }




}
