/*
 * Checks that the first view recorded in the fixture's Shown list is named "IntroView" and carries
 * an IntroViewModel.
 */
using Renvevik.App.Core.ViewModels;
using Xunit;

namespace Renvevik.Tests
{
    [Collection("App")]
    public class StartTests
    {
        private readonly AppFixture _App;

        public StartTests(AppFixture app)
        {
            _App = app;
        }

        [Fact]
        public void AFreshDataFolderShowsIntro()
        {
            Assert.Equal("IntroView", _App.Shown[0].ViewName);
            Assert.IsType<IntroViewModel>(_App.Shown[0].ViewModel);
        }
    }
}
