using FASTER.Application.TableLookup;



namespace FASTER.Business.Asset
{
	/// <summary>
	/// Lookup values that a vehicle ID decode can fill in; none of them carry validation
	/// attributes.
	/// </summary>
	interface IVinDecoderCriteria
	{
		TLMake Make { get; set; }                  // No ValidationAttribute

		TLModel Model { get; set; }                // No ValidationAttribute

		TLDriveTrain DriveTrain { get; set; }    // No ValidationAttribute

		TLEngine Engine { get; set; }    // No ValidationAttribute


	}
}
