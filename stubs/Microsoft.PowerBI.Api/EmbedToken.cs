// Stand-in for Microsoft.PowerBI.Api.Models.EmbedToken (package Microsoft.PowerBI.Api, not served
// here): the embed token a report page is given. No Power BI service is called; the project only
// carries this value (PowerBIFiles/EmbedReport.cs, ReportEmbedConfig.EmbedToken).
using System;

namespace Microsoft.PowerBI.Api.Models
{
    public class EmbedToken
    {
        public EmbedToken()
        {
        }

        public EmbedToken(string token, Guid tokenId, DateTime expiration)
        {
            this.Token = token;
            this.TokenId = tokenId;
            this.Expiration = expiration;
        }

        public string Token { get; set; }

        public Guid TokenId { get; set; }

        public DateTime Expiration { get; set; }
    }
}
