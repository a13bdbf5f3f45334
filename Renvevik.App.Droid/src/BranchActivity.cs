/*
 * Activity that reads a JSON string extra named BranchData and deserializes it into a dictionary.
 * It writes each key and value to the console and appends timestamped copies to an in-memory log
 * string.
 */
using Android.App;
using Android.OS;
using Android.Content.PM;
using Android.Runtime;
using Android.Widget;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Renvevik.App.Droid
{
    [Activity(Label = "BranchActivity")]
    public class BranchActivity : Activity
    {
        private string logString = "";

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
            LogMessage($"Branch initialization completed: ");

            // Expects the launching intent to carry BranchData as a JSON object string.
            var branchDictionary = JsonConvert.DeserializeObject<Dictionary<string, object>>(Intent.GetStringExtra("BranchData"));

            foreach (var key in branchDictionary.Keys)
            {
                LogMessage($"{key} : {branchDictionary[key]}");
            }
        }

        private void LogMessage(string message) {
            System.Console.WriteLine(message);
            // Each entry is prefixed with the local long time and "> " and ends with a newline.
            this.logString = this.logString + System.DateTime.Now.ToLongTimeString() + "> " + message + "\n";
        }
    }
}
