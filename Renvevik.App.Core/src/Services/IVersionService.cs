/*
 * Declares a single call that returns a version number as a string.
 */
namespace Renvevik.App.Core.Services
{
    public interface IVersionService
    {
        string GetVersionNumber();
    }
}
