/*
 * Each member carries a relative API path in a Description attribute, which can only be read back
 * through reflection.
 */
using System.ComponentModel;

namespace FASTER.Application.Common
{
    public enum UserOperationEndPoints
    {
        [Description("api/users")]
        CreateUser,
        [Description("api/user_invitations")]
        ResendInviteMail
    }
}
