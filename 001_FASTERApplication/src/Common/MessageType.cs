/*
 * Lists request message kinds from 0 to 7; None is 0, so it is the default.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum MessageType
    {
        CancelRequest = 3,
        Release = 2,
        Reserve = 1,
        UpdateRequest = 4,
        None = 0,
        Fill = 5,
        OutSourced = 6,
        Remove = 7
    }
}
