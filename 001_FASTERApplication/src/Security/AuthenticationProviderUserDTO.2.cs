/*
 * Holds an email and organization ID as two unvalidated settable strings.
 */
namespace FASTER.Application.Security {
    public class AuthenticationProviderUserDTO {
        #region properties

        public string Email { get; set; }
        public string OrganizationID { get; set; }

        #endregion
    }
}
