// Stands in for Microcharts.Droid (Android is not on this machine): imported by the head with nothing used from it.
namespace Microcharts.Droid { internal static class Placeholder { } }
