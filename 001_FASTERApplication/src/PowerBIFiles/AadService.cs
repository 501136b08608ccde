using System;
using System.Threading.Tasks;
using Microsoft.Identity.Client;
using FASTER.Application.FieldConfiguration;
using FASTER.Application.Common;

namespace FASTER.Application.PowerBIFiles
{
    /// <summary>
    /// The class holds no state. Settings are read and a new client is built on every call.
    /// </summary>
    public static class AadService
    {
        /// <summary>
        /// Get Azure AD token for use in Authorization Header in call to PowerBI Service (POST EmbedConfig)
        /// </summary>
        /// <returns>Access token</returns>
        public static async Task<string> GetAccessToken()
        {
            // The tenant ID replaces "organizations" in the authority URL, so the token is issued
            // by that tenant rather than by the multi-tenant endpoint.
            var TenantID = ApplicationSettingsInfo.GetInfo(ApplicationSetting.PowerBITenantID);
            var ApplicationID = ApplicationSettingsInfo.GetInfo(ApplicationSetting.PowerBIApplicationID);
            var ApplicationSecret = ApplicationSettingsInfo.GetInfo(ApplicationSetting.PowerBIApplicationSecret);

            //Authority form the Tenant ID
            string Authority = StringResources.PowerBiAuthorityUrl.Replace("organizations", TenantID.Value);

            //Client ID (Application ID)
            string ClientID = ApplicationID.Value;

           //Client secret (Application secret).
            string ClientSecret = ApplicationSecret.Value;

            // Create a confidential client to authorize the app with the AAD app
            IConfidentialClientApplication clientApp = ConfidentialClientApplicationBuilder
                                                                                         .Create(ClientID)
                                                                                         .WithClientSecret(ClientSecret)
                                                                                         .WithAuthority(Authority, true)
                                                                                         .Build();

            // This uses the client-credentials flow, with no user involved. The scope resource can
            // hold several scopes separated by ';'.
            var AuthResult = await clientApp.AcquireTokenForClient(StringResources.PowerBiScope.Split(';')).ExecuteAsync();

            return AuthResult.AccessToken;
        }
    }
}
