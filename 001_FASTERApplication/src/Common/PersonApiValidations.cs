namespace FASTER.Application.Common
{
    /// <summary>
    /// Lists API validation choices; None aliases NoValidations at 0, which is the default.
    /// </summary>
    public enum PersonApiValidations
    {
        EmployeeNumber = 1,
        NoValidations = 0,
        VendorEmployeeNumber = 2,
        None = NoValidations
    }
}
