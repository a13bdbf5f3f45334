namespace Renvevik.App.Core.Services
{
    /// <summary>
    /// Shows the alerts published on the messenger; resolved once at start so it subscribes.
    /// </summary>
    public interface IAlertService
    {
    }
}
