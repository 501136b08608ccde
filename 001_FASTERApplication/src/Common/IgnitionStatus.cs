/*
 * Lists ignition states: On is 1, Off is 2 and NotAvailable is 3; no member is 0.
 */
namespace FASTER.Application.Common
{
    public enum IgnitionStatus
    {
        NotAvailable = 3,
        Off = 2,
        On = 1
    }
}
