/*
 * Stores the accounts for each service id as one JSON array in its own file. Reading a missing
 * file gives an empty list, and saving replaces any account with the same Username. Every method
 * reaches the file through FilePath, which also creates the folder. The Task-returning methods do
 * their file work synchronously and then return a completed task.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Renvevik.App.Core
{
    /// <summary>
    /// Keeps the signed-in Account under a service id. On a phone this is the device's secure
    /// storage; here it is a file in the app's data folder (APP_DATA_DIR).
    /// </summary>
    public static class SecureStorageAccountStore
    {
        private static string FilePath(string serviceId)
        {
            // APP_DATA_DIR is used when set; otherwise the folder is RenvevikApp under local
            // application data. For service id "main" the file is main.account.json in that
            // folder.
            var folder = Environment.GetEnvironmentVariable("APP_DATA_DIR") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RenvevikApp");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, serviceId + ".account.json");
        }

        public static Task SaveAsync(Account account, string serviceId)
        {
            // This reads, filters and rewrites the list. With stored users a and b, saving a new a
            // keeps b, drops the old a and appends the new one, leaving one account per Username.
            var accounts = Read(serviceId).Where(a => a.Username != account.Username).ToList();
            accounts.Add(account);
            File.WriteAllText(FilePath(serviceId), JsonConvert.SerializeObject(accounts));
            return Task.CompletedTask;
        }

        public static Task<List<Account>> FindAccountsForServiceAsync(string serviceId)
        {
            return Task.FromResult(Read(serviceId));
        }

        public static void Delete(string serviceId)
        {
            File.Delete(FilePath(serviceId));
        }

        private static List<Account> Read(string serviceId)
        {
            var path = FilePath(serviceId);
            // A missing file reads as an empty list, so the first save starts from nothing.
            return File.Exists(path) ? JsonConvert.DeserializeObject<List<Account>>(File.ReadAllText(path)) : new List<Account>();
        }
    }
}
