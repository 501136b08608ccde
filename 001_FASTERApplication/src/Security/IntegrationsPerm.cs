namespace FASTER.Application.Security
{
    public enum IntegrationsPerm
    {
        /// <summary>
        /// Integration codes number in order from 110001; WebApiCuAssetsAccess is 110006.
        /// </summary>
        IntegrationExecute = 110001,
        IntegrationSchedule,
        IntegrationLogView,
        IntegrationSetup,
        IntegrationDocumentationView,
        WebApiCuAssetsAccess,

        /// <summary>
        /// Codes the business objects of parts 002 and 003 check; each has its own value, on from 110007.
        /// </summary>
        SeeCuSystemFullSerialNumber = 110007,
        ViewCUUsage = 110008
    }
}
