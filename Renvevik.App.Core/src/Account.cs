/*
 * Holds a username, which can be changed after construction, and a property dictionary kept as the
 * reference passed in.
 */
using System.Collections.Generic;

namespace Renvevik.App.Core
{
    public class Account
    {
        public string Username { get; set; }
        public Dictionary<string, string> Properties { get; }

        public Account(string username, Dictionary<string, string> properties)
        {
            Username = username;
            Properties = properties;
        }
    }
}
