using System;
using Csla;
using Csla.Core;
using Csla.Rules;
using Csla.Rules.CommonRules;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Security;
using System.Data;
using FASTER.Application.Common;
using FASTER.Application.Security;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// TLVehicleTypeInfo (read only object).
    /// </summary>
    [Serializable()]
    public class TLVehicleTypeInfo : ReadOnlyBase<TLVehicleTypeInfo>
    {
        #region Properties



        /// <summary>
        /// A read-only view of one vehicle type. It adds the class description, which the editable
        /// object does not carry.
        /// </summary>
        private static readonly PropertyInfo<int> VehicleTypeIDProperty = RegisterProperty<int>(typeof(TLVehicleTypeInfo), new PropertyInfo<int>("VehicleTypeID", "Vehicle Type ID"));
        /// <summary>
        /// Gets the Vehicle Type ID.
        /// </summary>
        /// <value>The Vehicle Type ID.</value>
        public int VehicleTypeID
        {
            get { return GetProperty(VehicleTypeIDProperty); }
        }

        private static readonly PropertyInfo<string> VehicleTypeDescProperty = RegisterProperty<string>(typeof(TLVehicleTypeInfo), new PropertyInfo<string>("VehicleTypeDesc", "Vehicle Type Description"));
        /// <summary>
        /// Gets the Vehicle Type Desc.
        /// </summary>
        /// <value>The Vehicle Type Desc.</value>
        public string VehicleTypeDesc
        {
            get { return GetProperty(VehicleTypeDescProperty); }
        }

        private static readonly PropertyInfo<bool> IsObsoleteProperty = RegisterProperty<bool>(typeof(TLVehicleTypeInfo), new PropertyInfo<bool>("IsObsolete", "Is Obsolete"));
        /// <summary>
        /// Gets the Is Obselete.
        /// </summary>
        /// <value>The Is Obselete.</value>
        public bool IsObsolete
        {
            get { return GetProperty(IsObsoleteProperty); }
        }

        private static readonly PropertyInfo<int> ClassIDProperty = RegisterProperty<int>(typeof(TLVehicleTypeInfo), new PropertyInfo<int>("ClassID", "Class ID"));
        /// <summary>
        /// Gets the Class ID.
        /// </summary>
        /// <value>The Class ID.</value>
        public int ClassID
        {
            get { return GetProperty(ClassIDProperty); }
        }

        /// <summary>
        /// ClassDesc must be a column returned by TLVehicleTypeGet; the reader is expected to throw
        /// if the column is missing.
        /// </summary>
        private static readonly PropertyInfo<string> ClassDescProperty = RegisterProperty<string>(typeof(TLVehicleTypeInfo), new PropertyInfo<string>("ClassDesc", "Class Description"));
        /// <summary>
        /// Gets the Class Description.
        /// </summary>
        /// <value>The Class Description.</value>
        public string ClassDesc
        {
            get { return GetProperty(ClassDescProperty); }
        }

        #endregion // Properties   

        #region Authorization Rules

        /// <summary>
        /// Determines whether the current user can read the TLVehicleTypeInfo object.
        /// </summary>
        /// <returns>A value indicating whether the current user has permission to perform the action.</returns>
        public static bool CanGetObject()
        {
            // Always true, so the check in GetInfo never throws as written.
            return true;
        }


        #endregion // Authorization Rules

        #region Factory Methods

        /// <summary>
        /// Returns a <see cref="TLVehicleTypeInfo"/> object of the specified VehicleTypeID.
        /// </summary>
        /// <param name="vehicleTypeID">The VehicleTypeID.</param>
        /// <returns>A reference to the fetched <see cref="TLVehicleTypeInfo"/> object.</returns>
        public static TLVehicleTypeInfo GetInfo(int vehicleTypeID)
        {
            if (!CanGetObject()) { throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TLVehicleTypeInfo")); }
            // Fetches by ID; DataPortal_Fetch throws when no row matches, so a missing ID is never
            // returned as an empty object.
            return DataPortal.Fetch<TLVehicleTypeInfo>(vehicleTypeID);
        }

        #endregion // Factory Methods

        #region [CRU] Database Operations

        /// <summary>
        /// Loads a <see cref="TLVehicleTypeInfo"/> object from the database.
        /// </summary>
        /// <param name="criteria">The VehicleTypeID.</param>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "FAST.TLVehicleTypeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_VehicleTypeID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                        }
                        else
                        {
                            // A missing row throws instead of leaving a blank object with ID 0.
                            throw new DataPortalException(ExceptionResources.TLVehicleTypeInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="TLVehicleTypeInfo"/> object from the given <see cref="NullableDataReader"/>.
        /// </summary>
        /// <param name="dr">The <see cref="NullableDataReader"/> to use.</param>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(VehicleTypeIDProperty, dr.GetInt32("VehicleTypeID"));
            LoadProperty(VehicleTypeDescProperty, dr.GetString("VehicleTypeDesc"));
            LoadProperty(IsObsoleteProperty, dr.GetBoolean("IsObsolete"));
            LoadProperty(ClassIDProperty, dr.GetInt32("ClassID"));
            LoadProperty(ClassDescProperty, dr.GetString("ClassDesc"));
        }

        #endregion // [CRU] Database Operations

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TLVehicleTypeInfo"/> class.
        /// </summary>
        private TLVehicleTypeInfo()
        {
            /* force use of factory methods */
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TLVehicleTypeInfo"/> class.
        /// </summary>
        /// <param name="dr">The data reader.</param>
        internal TLVehicleTypeInfo(NullableDataReader dr)
        {
            // Used by the list to build one item for each reader row without another trip to the
            // database.
            Fetch(dr);
        }

        #endregion // Constructors
    }
}
