/*
 * Describes speech recognition that hands results back through settable text and error callbacks,
 * with start, stop, support and permission checks.
 */
using System;
using System.Threading.Tasks;

namespace Renvevik.App.Core.Services
{
    public interface ISpeechToTextService
    {
        bool IsSupported { get; }

        Action<string, bool> TextRecognised { get; set; }

        Action<string> ErrorAction { get; set; }

        Task StartSpeechToText();

        void StopSpeechToText();

        Task<bool> HavePermission();
    }
}
