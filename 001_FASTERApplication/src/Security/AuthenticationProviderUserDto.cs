/*
 * Carries a user's email and organization identifier as plain settable strings.
 */
namespace FASTER.Application.Security
{
    public class AuthenticationProviderUserDto
    {
        public string Email { get; set; }

        public string OrganizationID { get; set; }
    }
}
