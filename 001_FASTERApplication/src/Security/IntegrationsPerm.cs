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
        WebApiCuAssetsAccess
    }
}
