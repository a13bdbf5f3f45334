// Stands in for Xamarin.CommunityToolkit (not served here): XCT.Init, which has nothing to set up here.
namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        public static void Init()
        {
        }
    }
}
