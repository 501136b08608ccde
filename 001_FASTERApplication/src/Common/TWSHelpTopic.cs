/*
 * Help topics numbered 0 through 11 with no gaps; SigningIn, at 0, is what an unset or default
 * value of this enum reads as.
 */
namespace FASTER.Application.Common
{
    public enum TWSHelpTopic
    {
        SigningIn = 0,
        ViewingModifyingTaskList = 1,
        AddNewRepair_WorkOrder = 2,
        ViewMessages = 3,
        BeginQuickAssist_SignIn = 4,
        ViewWorkOrderFromPreviousRepair = 5,
        ViewEditDeleteNotes = 6,
        ChangeWorkOrderStatus = 7,
        BeginWorkOn_ExisitngRepair = 8,
        BackToTWSSignIn = 9,
        SearchRepairs_FromWorkOrder = 10,
        AddNewRepair_SignIn = 11
    }
}
