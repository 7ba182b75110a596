/*
 * Checks that a launch opens through SplashActivity into MainActivity, and that MainActivity
 * pushes LoadingPage and then LoginPage.
 */
using Xunit;

namespace IntranetAlvatec.Tests
{
    public class StartTests : AppTest
    {
        [Fact]
        public void LaunchGoesThroughSplashAndMainActivityToTheLoginPage()
        {
            Phone.Launch();
            var screen = Phone.WaitFor("Iniciar sesión");
            Assert.Equal("SplashActivity", Phone.Launcher.Name);
            Assert.Equal("MainActivity", Android.App.Activity.Current.GetType().Name);
            // The whole page stack is compared, so any extra page pushed at start-up fails the
            // test.
            Assert.Equal(new[] { "LoadingPage", "LoginPage" }, Phone.Pages);
            Assert.Contains("Iniciar sesión", screen);
        }
    }
}
