/*
 * Gives three fuel rejection reasons codes from 1 to 3.
 */
namespace FASTER.Application.Common
{
    public enum RejectedReason
    {
        FuelConfigurationValidation = 2,
        FuelRejectedTransactions = 1,
        IncompleteTransaction = 3
    }
}
