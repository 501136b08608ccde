/*
 * Serializable control kinds numbered implicitly 0 to 4, with Label first at 0.
 */
using System;

namespace FASTER.Application.Common
{
    [Serializable()]
    public enum UXControl
    {
        Label,
        RadNumericTextBox,
        RadTextBox,
        RadDateTimePicker,
        CheckBox
    }
}
