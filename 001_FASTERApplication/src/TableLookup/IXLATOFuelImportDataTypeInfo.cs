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
	/// IXLATOFuelImportDataTypeInfo (read only object).<br />
	/// This is a generated base class of <see cref="IXLATOFuelImportDataTypeInfo"/> business object.
	/// </summary>
	/// <remarks>
	/// This class is an item of <see cref="IXLATOFuelImportDataTypeInfoList"/> collection.
	/// </remarks>
  [Serializable]
  public class IXLATOFuelImportDataTypeInfo : ReadOnlyBase<IXLATOFuelImportDataTypeInfo>
	{
		#region Business Properties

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
			get { return GetProperty(DataTypeDescProperty); }
		}

		#endregion

		#region Factory Methods

        /// <summary>
        /// Factory method. Constructs a <see cref="IXLATOFuelImportDataTypeInfo"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="dr">The NullableDataReader to use.</param>
		private IXLATOFuelImportDataTypeInfo()
		{ /* Require use of factory methods */ }
		/// <summary>
		/// Unlike the SafeDataReader-based types, this one reads through NullableDataReader. List
		/// fetches must therefore build items with that reader type.
		/// </summary>
		internal IXLATOFuelImportDataTypeInfo(NullableDataReader rdr)
		{
			Fetch(rdr);
		}
	  public static IXLATOFuelImportDataTypeInfo GetInfo(int FuelImportDataTypeID)
	  {
	    // The int overload goes to DataPortal_Fetch(int). The DataPortal picks the fetch overload
	    // by the runtime type of the criteria.
	    return DataPortal.Fetch<IXLATOFuelImportDataTypeInfo>(FuelImportDataTypeID);
	  }
	  public static IXLATOFuelImportDataTypeInfo GetInfo(string DataTypeDesc)
	  {
	    // The string overload goes to DataPortal_Fetch(string) and looks the row up by its
	    // description, not by its ID.
	    return DataPortal.Fetch<IXLATOFuelImportDataTypeInfo>(DataTypeDesc);
	  }

	    #endregion

		#region Data Access


	  /// <summary>
	  /// Looks up one data type by ID. The same procedure also serves the lookup by description,
	  /// using a different parameter name.
	  /// </summary>
	  private void DataPortal_Fetch(int criteria)
	  {
	    using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
	    {
	      using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOFuelImportDataTypeGet"))
	      {
	        cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportDataTypeID", criteria));
	        using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
	        {
	          // Only the first row is used; any extra rows are ignored.
	          if (dr.Read())
	          {
	            Fetch(dr);
	          }
	          else
	          {
	            // A missing row is an error here, so callers never get a default-filled object.
	            throw new DataPortalException(ExceptionResources.IXLATOFuelImportDataTypeInfoGet, this);
	          }
	        }
	      }
	    }
	  }


    private void DataPortal_Fetch(string criteria)
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOFuelImportDataTypeGet"))
        {
          // Only @p_DataTypeDesc is sent, so the procedure must handle @p_FuelImportDataTypeID
          // being absent.
          cmd.Parameters.Add(ctx.CreateParameter("@p_DataTypeDesc", criteria));
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
          {
            if (dr.Read())
            {
              Fetch(dr);
            }
            else
            {
              // This throws just as the ID lookup does when no row matches.
              throw new DataPortalException(ExceptionResources.IXLATOFuelImportDataTypeInfoGet, this);
            }
          }
        }
      }
    }

    private void Fetch(NullableDataReader rdr)
		{
			// A null in either column is left to NullableDataReader, which may pass the null
			// through rather than substituting a default.
			LoadProperty(FuelImportDataTypeIDProperty, rdr.GetInt32("FuelImportDataTypeID"));
			LoadProperty(DataTypeDescProperty, rdr.GetString("DataTypeDesc"));
		}

		#endregion
	}
}
