namespace FASTER.Application.Common
{
    using System;

    /// <summary>
    /// Summary is 1 and Detail is 2; 0 is not a defined type.
    /// </summary>
    [Serializable]
    public enum IntegrationLogMessageType
    {
        Detail = 2,
        Summary = 1
    }
}
