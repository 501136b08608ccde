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
	/// IXLATOFuelImportOperatorInfo (read only object).<br />
	/// This is a generated base class of <see cref="IXLATOFuelImportOperatorInfo"/> business object.
	/// </summary>
	/// <remarks>
	/// This class is an item of <see cref="IXLATOFuelImportOperatorInfoList"/> collection.
	/// </remarks>
  [Serializable]
  public class IXLATOFuelImportOperatorInfo : ReadOnlyBase<IXLATOFuelImportOperatorInfo>
	{
		#region Business Properties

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
        /// Factory method. Constructs a <see cref="IXLATOFuelImportOperatorInfo"/> object from the given NullableDataReader.
        /// </summary>
        /// <param name="dr">The NullableDataReader to use.</param>
		private IXLATOFuelImportOperatorInfo()
		{ /* Require use of factory methods */ }
		internal IXLATOFuelImportOperatorInfo(NullableDataReader rdr)
		{
			Fetch(rdr);
		}
	  /// <summary>
	  /// Calls DataPortal_Fetch(int), which looks the operator up by its ID.
	  /// </summary>
	  public static IXLATOFuelImportOperatorInfo GetInfo(int FuelImportOperatorID)
	  {
	    // A missing ID causes DataPortal_Fetch to throw, so the result is never null.
	    return DataPortal.Fetch<IXLATOFuelImportOperatorInfo>(FuelImportOperatorID);
	  }
	  public static IXLATOFuelImportOperatorInfo GetInfo(string OperatorDesc)
	  {
	    // Looks the operator up by its description text, passed as @p_OperatorDesc.
	    return DataPortal.Fetch<IXLATOFuelImportOperatorInfo>(OperatorDesc);
	  }

	    #endregion

		#region Data Access


	  /// <summary>
	  /// One procedure serves the ID lookup, the description lookup and the full list. Only the
	  /// parameter sent differs.
	  /// </summary>
	  private void DataPortal_Fetch(int criteria)
	  {
	    using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
	    {
	      using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOFuelImportOperatorGet"))
	      {
	        cmd.Parameters.Add(ctx.CreateParameter("@p_FuelImportOperatorID", criteria));
	        using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
	        {
	          // Only the first matching row is read.
	          if (dr.Read())
	          {
	            Fetch(dr);
	          }
	          else
	          {
	            // A lookup that finds nothing throws instead of returning an empty object.
	            throw new DataPortalException(ExceptionResources.IXLATOFuelImportOperatorInfoGet, this);
	          }
	        }
	      }
	    }
	  }


    private void DataPortal_Fetch(string criteria)
    {
      using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
      {
        using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "faster.IXLATOFuelImportOperatorGet"))
        {
          // Only @p_OperatorDesc is sent; the ID parameter is left absent.
          cmd.Parameters.Add(ctx.CreateParameter("@p_OperatorDesc", criteria));
          using (NullableDataReader dr = new NullableDataReader(cmd.ExecuteReader()))
          {
            if (dr.Read())
            {
              Fetch(dr);
            }
            else
            {
              throw new DataPortalException(ExceptionResources.IXLATOFuelImportOperatorInfoGet, this);
            }
          }
        }
      }
    }

    private void Fetch(NullableDataReader rdr)
		{
			// A null in either column is left to NullableDataReader's handling rather than
			// replaced with a default here.
			LoadProperty(FuelImportOperatorIDProperty, rdr.GetInt32("FuelImportOperatorID"));
			LoadProperty(OperatorDescProperty, rdr.GetString("OperatorDesc"));
		}

		#endregion
	}
}
