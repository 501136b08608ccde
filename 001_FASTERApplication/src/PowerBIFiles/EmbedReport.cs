using Microsoft.PowerBI.Api.Models;
using System;
using System.Collections.Generic;


namespace FASTER.Application.PowerBIFiles
{
    /// <summary>
    /// This describes one report to embed. ReportId is a Guid, while DatasetId is kept as a string.
    /// </summary>
    public class EmbedReport
    {
        public Guid ReportId { get; set; }
        public string ReportName { get; set; }
        public string EmbedUrl { get; set; }
        public string DatasetId { get; set; }
    }

    public class ReportEmbedConfig
    {
        //  Collection of report names and URLs to be embedded.
        public List<EmbedReport> EmbedReports { get; set; }

        //  Embed token for single report, multiple reports, or single report with RLS.
        public EmbedToken EmbedToken { get; set; }

        //  Error message.
        public string ErrorMessage { get; internal set; }

        public string ReturnToken { get; set; }
    }
}
