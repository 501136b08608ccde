using System;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using FASTER.Application.Security;
using FASTER.MembershipProvider;
using Xunit;

namespace FASTER.Tests
{
    /// <summary>
    /// Password self-service through the membership provider, ZENNOTIAPrincipal and User
    /// against the database, on a user each test creates (admin keeps its password). The provider
    /// hashes passwords and answers (passwordFormat="Hashed"), so answers are compared hashed.
    /// </summary>
    [Collection("Database")]
    public class PasswordTests : IDisposable
    {
        private const string Password = "Start123!";
        private const string Question = "Favourite colour?";
        private const string Answer = "blue";

        private readonly ZENNOTIAMembershipProvider _provider = TestConfiguration.Provider();
        private readonly string _userName = "pw-" + Guid.NewGuid().ToString("N").Substring(0, 12);

        /// <summary>
        /// Creates the test's user as the Maintain User page does, with its question and answer.
        /// The provider registers its password rule through Membership.ValidatingPassword, which in
        /// the site is this provider; outside a web application Mono's Membership has another
        /// provider, so the rule is put on this one as the site has it.
        /// </summary>
        public PasswordTests()
        {
            TestConfiguration.SignInAsAdmin();
            _provider.ValidatingPassword += _provider.OnValidatePassword;
            _provider.PersonID = 1;
            _provider.CreateUser(_userName, Password, null, null, null, true, null, out MembershipCreateStatus status);
            Assert.Equal(MembershipCreateStatus.Success, status);
            Assert.True(_provider.ChangePasswordQuestionAndAnswer(_userName, Password, Question, Answer));
        }

        public void Dispose()
        {
            HttpContext.Current = null;
            ZENNOTIAPrincipal.Logout();
        }

        [Fact]
        public void PasswordIsChangedThenResetWithTheAnswer()
        {
            Assert.Equal(Question, UserInfo.GetUserInfo(_userName).PasswordQuestion);
            Assert.True(_provider.ChangePassword(_userName, Password, "Changed123!"));
            Assert.False(_provider.ValidateUser(_userName, Password));
            Assert.True(_provider.ValidateUser(_userName, "Changed123!"));

            string reset = _provider.ResetPassword(_userName, Answer);

            Assert.False(_provider.ValidateUser(_userName, "Changed123!"));
            Assert.True(_provider.ValidateUser(_userName, reset));
        }

        [Theory]
        [InlineData("wrong-password", "Changed123!")]
        [InlineData(Password, "abc")]
        public void ChangeIsRefusedForAWrongCurrentOrWeakNewPassword(string oldPassword, string newPassword)
        {
            Assert.False(_provider.ChangePassword(_userName, oldPassword, newPassword));
            Assert.True(_provider.ValidateUser(_userName, Password));
        }

        [Fact]
        public void QuestionAndAnswerChangeNeedsThePassword()
        {
            Assert.False(_provider.ChangePasswordQuestionAndAnswer(_userName, "wrong-password", "Pet?", "cat"));
            var ex = Assert.Throws<MembershipPasswordException>(() => _provider.ResetPassword(_userName, "cat"));
            Assert.Equal("Incorrect password answer.", ex.Message);
            Assert.True(_provider.ValidateUser(_userName, Password));
        }

        [Fact]
        public void FailedSignInsLockTheUserOutUntilUnlocked()
        {
            UseWebRequest();
            for (int i = 0; i < _provider.MaxInvalidPasswordAttempts; i++)
            {
                Assert.False(_provider.ValidateUser(_userName, "wrong-password"));
            }

            Assert.True(_provider.IsLocked(_userName));
            Assert.False(_provider.ValidateUser(_userName, Password));
            var ex = Assert.Throws<MembershipPasswordException>(() => _provider.ResetPassword(_userName, Answer));
            Assert.Equal("The supplied user is locked out.", ex.Message);

            Assert.True(_provider.UnlockUser(_userName));
            Assert.True(_provider.ValidateUser(_userName, Password));
        }

        /// <summary>The provider counts failed sign-ins for a web request, with its session.</summary>
        private static void UseWebRequest()
        {
            var context = new HttpContext(new HttpRequest("Default.aspx", "http://127.0.0.1/Login/Default.aspx", string.Empty), new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("test", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = context;
        }
    }
}
