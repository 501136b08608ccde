/*
 * Lists meter reading sources from 0 to 11; NotSet is 0, so it is the default, and Work_Order
 * aliases WorkOrder at 3.
 */
namespace FASTER.Application.Common
{
    using System;

    [Serializable]
    public enum MeterSource
    {
        AssetMeter = 1,
        Fuel = 2,
        GPS = 5,
        Repair = 4,
        WorkOrder = 3,
        MeterImport= 8,
        MotorPool = 7,
        NotSet = 0,
        OrgUtilization = 10,
        Portal =9,
        TWS = 6,
        Work_Order = WorkOrder,
        Manual = 11
    }
}
