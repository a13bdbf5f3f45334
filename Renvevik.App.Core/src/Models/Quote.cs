/*
 * Plain quote record with an ID, text and author.
 */
using System.Net.Http;
using Newtonsoft.Json;

namespace Renvevik.App.Core.Models
{
    public class Quote
    {
        public string ID { get; set; }
        public string Text { get; set; }
        public string Author { get; set; }
    }
}
