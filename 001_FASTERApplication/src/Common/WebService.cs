using System;

namespace FASTER.Application.Common
{
    [Serializable()]
    public enum WebService
    {
        /// <summary>
        /// Starts at 1; later members follow in order, ending with Asset at 7.
        /// </summary>
        MeterReadingAdd = 1,
        FuelTransactionAdd,
        DiagnosticTroubleCodeAdd,
        IdleHoursAdd ,
        Parts, // to acces vendor parts
        Accounting, // to receive fuel transactions
        Asset // to receive asset for vendor site management
    }
}
