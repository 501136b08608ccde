/*
 * Gives twelve integration application kinds codes from 1 to 12, each value used once; none is 0,
 * so an unset value has no name.
 */
namespace FASTER.Application.Common
{
    using System;

    public enum IntegrationApplicationType
    {
        AutomaticManualExecution = 6,
        Clover = 4,
        Console = 3,
        Customization_Console = 8,
        Customization_SSIS = 9,
        Customization_Web = 10,
        CustomExport = 12,
        InProduct = 1,
        REST = 5,
        SSIS = 7,
        Web = 2,
        WindowsService = 11
    }
     
}
