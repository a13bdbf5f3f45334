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
            var intro = _App.Next<IntroViewModel>();

            Assert.Contains(_App.Shown, s => s.ViewName == "IntroView" && s.ViewModel == intro);
        }
    }
}
