using Xunit;

namespace BaseXamarinApp.Tests
{
    /// <summary>
    /// J1-J11, J18: the app's start, sign-in and frame.
    /// </summary>
    public class SignInTests
    {
        [Fact]
        public void J1_OpenTheApp()
        {
            using (var app = new AppSession())
            {
                Assert.Contains("== LoginPage", app.Screen);
            }
        }

        [Fact]
        public void J2_LogIn()
        {
            using (var app = new AppSession())
            {
                app.Do("type txtCustomerName jane@example.com", "type txtPassword Secret1!", "tap LOGIN");
                Assert.Contains("== ConfirmPinPage", app.Screen);
            }
        }
    }
}
