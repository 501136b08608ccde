/*
 * Carries three nullable IDs for a fuel import transformation query. Unlike the other criteria
 * types, it keeps them in ordinary private fields rather than in registered managed properties.
 */
using Csla;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.SqlTypes;
using System.Security.Principal;

using Csla.Data;
using Csla.Core;
using Csla.Rules;


namespace FASTER.Application.Common
{
	[Serializable]
	public class FuelImportTransformationCriteria : CriteriaBase<FuelImportTransformationCriteria>
    {
		/// <summary>
		/// The 0 initializers never survive construction, because the only constructor overwrites
		/// all three fields, so passing null for an argument leaves that field null.
		/// </summary>
		private int? _fuelImportConfigurationID = 0;
		private int? _fuelImportLayoutTransformationID = 0;
		private int? _fuelImportLayoutID = 0;

		public int? FuelImportConfigurationID
		{
			get { return _fuelImportConfigurationID; }
			set { _fuelImportConfigurationID = value; }
		}

		public int? FuelImportLayoutTransformationID
		{
			get { return _fuelImportLayoutTransformationID; }
			set { _fuelImportLayoutTransformationID = value; }
		}

		public int? FuelImportLayoutID
		{
			get { return _fuelImportLayoutID; }
			set { _fuelImportLayoutID = value; }
		}

		/// <summary>
		/// Callers must supply all three IDs, because no parameterless constructor is declared.
		/// </summary>
		public FuelImportTransformationCriteria(int ?  fuelImportConfigurationID, int? fuelImportLayoutTransformationID, int? fuelImportLayoutID)
		{
			_fuelImportConfigurationID = fuelImportConfigurationID;
			_fuelImportLayoutTransformationID = fuelImportLayoutTransformationID;
			_fuelImportLayoutID = fuelImportLayoutID;
		}
	}
}
