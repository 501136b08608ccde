using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Permissions;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.Application.TableLookup
{
    /// <summary>
    /// IXLATOFuelImportDataTypeOperatorInfo (read only object).<br />
    /// This is a generated base class of <see cref="IXLATOFuelImportDataTypeOperatorInfo"/> business object.
    /// </summary>
    /// <remarks>
    /// This class is a member of <see cref="IXLATOFuelImportDataTypeOperatorInfoList"/> collection.
    /// </remarks>
    [Serializable]
    public class IXLATOFuelImportDataTypeOperatorInfo : ReadOnlyBase<IXLATOFuelImportDataTypeOperatorInfo>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="FuelImportDataTypeOperatorID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> FuelImportDataTypeOperatorIDProperty = RegisterProperty<int>(c => c.FuelImportDataTypeOperatorID);
        /// <summary>
        /// Gets the Fuel Import Data Type Operator I D value.
        /// </summary>
        /// <value>The Fuel Import Data Type Operator I D.</value>
        public int FuelImportDataTypeOperatorID
        {
            // Serves as the identity value through GetIdValue, so equality between items follows
            // this ID.
            get { return GetProperty(FuelImportDataTypeOperatorIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="FuelImportDataTypeID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> FuelImportDataTypeIDProperty = RegisterProperty<int>(c => c.FuelImportDataTypeID);
        /// <summary>
        /// Gets the Fuel Import Data Type I D value.
        /// </summary>
        /// <value>The Fuel Import Data Type I D.</value>
        public int FuelImportDataTypeID
        {
            // This is the parent data-type ID, the same key the list filters on.
            get { return GetProperty(FuelImportDataTypeIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="DataTypeDesc"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> DataTypeDescProperty = RegisterProperty<string>(c => c.DataTypeDesc);
        /// <summary>
        /// Gets the Data Type Desc value.
        /// </summary>
        /// <value>The Data Type Desc.</value>
        public string DataTypeDesc
        {
            // Carried on each row so the operator list can show the type's description without a
            // second lookup.
            get { return GetProperty(DataTypeDescProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="FuelImportOperatorID"/> property.
        /// </summary>
        private static readonly PropertyInfo<int> FuelImportOperatorIDProperty = RegisterProperty<int>(c => c.FuelImportOperatorID);
        /// <summary>
        /// Gets the Fuel Import Operator I D value.
        /// </summary>
        /// <value>The Fuel Import Operator I D.</value>
        public int FuelImportOperatorID
        {
            get { return GetProperty(FuelImportOperatorIDProperty); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="OperatorDesc"/> property.
        /// </summary>
        private static readonly PropertyInfo<string> OperatorDescProperty = RegisterProperty<string>(c => c.OperatorDesc);
        /// <summary>
        /// Gets the Operator Desc value.
        /// </summary>
        /// <value>The Operator Desc.</value>
        public string OperatorDesc
        {
            get { return GetProperty(OperatorDescProperty); }
        }

        #endregion

        #region Factory Methods

        /// <summary>
        /// Prevents direct creation of <see cref="IXLATOFuelImportDataTypeOperatorInfo"/> instances.
        /// </summary>
        private IXLATOFuelImportDataTypeOperatorInfo()
        { /* Require use of factory methods */ }

        /// <summary>
        /// Factory method. Loads a <see cref="IXLATOFuelImportDataTypeOperatorInfo"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="dr">The NullableDataReader to use.</param>
        internal IXLATOFuelImportDataTypeOperatorInfo(NullableDataReader dr)
        {
            // This constructor copies the reader's current row and does not advance it. The list
            // loop controls the reading.
            Fetch(dr);
        }

        /// <summary>
        /// Returns the identifying value of this object.
        /// </summary>
        protected override object GetIdValue()
        {
            // Identity is based on the operator-link ID alone. Two rows that share the same data
            // type and operator but have different link IDs are therefore treated as different.
            return ReadProperty(FuelImportDataTypeOperatorIDProperty);
        }

        /// <summary>
        /// Factory method. Loads a <see cref="IXLATOFuelImportDataTypeOperatorInfo"/> object, based on given parameters.
        /// </summary>
        /// <param name="fuelImportDataTypeOperatorID">The FuelImportDataTypeOperatorID parameter of the IXLATOFuelImportDataTypeOperatorInfo to fetch.</param>
        /// <returns>A reference to the fetched <see cref="IXLATOFuelImportDataTypeOperatorInfo"/> object.</returns>
        public static IXLATOFuelImportDataTypeOperatorInfo GetInfo(int fuelImportDataTypeOperatorID)
        {
          // Looks up one link by its own ID. This uses the same procedure the list calls with
          // @p_FuelImportDataTypeID instead.
          return DataPortal.Fetch<IXLATOFuelImportDataTypeOperatorInfo>(fuelImportDataTypeOperatorID);
        }

        #endregion

        #region Data Access

        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // The procedure must return all five columns read in Fetch for both the single
                // lookup and the list lookup.
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOFuelImportDataTypeOperatorGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportDataTypeOperatorID", criteria));
                    using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // Only the first row is used.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                        else
                        {
                            // Throws when no row matches, so the caller always gets a fully loaded
                            // object or an exception.
                            throw new DataPortalException(ExceptionResources.IXLATOFuelImportDataTypeOperatorInfoGet, this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Five columns are read, all of them required. A column missing from the procedure result
        /// makes the reader throw before the object is returned.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(FuelImportDataTypeOperatorIDProperty, dr.GetInt32("FuelImportDataTypeOperatorID"));
            LoadProperty(FuelImportDataTypeIDProperty, dr.GetInt32("FuelImportDataTypeID"));
            LoadProperty(DataTypeDescProperty, dr.GetString("DataTypeDesc"));
            LoadProperty(FuelImportOperatorIDProperty, dr.GetInt32("FuelImportOperatorID"));
            LoadProperty(OperatorDescProperty, dr.GetString("OperatorDesc"));
        }

        #endregion
    }
}
