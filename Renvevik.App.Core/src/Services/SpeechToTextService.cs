/*
 * Base for platform speech recognition. Subclasses report support and start or stop recognition,
 * passing recognised text through TextRecognised and problems through ErrorAction. This class
 * checks the microphone and speech permissions.
 */
using System;
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace Renvevik.App.Core.Services
{
    public abstract class SpeechToTextService : ISpeechToTextService
    {
        #region ISpeechToTextService Methods

        public abstract bool IsSupported { get; }

        public Action<string, bool> TextRecognised { get; set; }

        public Action<string> ErrorAction { get; set; }

        public abstract Task StartSpeechToText();

        public abstract void StopSpeechToText();

        #endregion
        
        /// <summary>
        /// Checks both permissions and, if either is not granted, requests both together. For
        /// example, with the microphone granted and speech denied, both are requested and the new
        /// statuses decide the result. Returns true only when both end up granted.
        /// </summary>
        public async Task<bool> HavePermission()
        {
            PermissionStatus micStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Microphone);
            PermissionStatus speechStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Speech);

            if (micStatus != PermissionStatus.Granted || speechStatus != PermissionStatus.Granted)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Microphone, Permission.Speech);

                micStatus = results[Permission.Microphone];
                speechStatus = results[Permission.Speech];
            }

            return (micStatus == PermissionStatus.Granted && speechStatus == PermissionStatus.Granted);
        }
    }
}
