/*
 * Pricing plan record as exchanged in JSON. Enum fields are written as member names, prices are
 * kept in a string-keyed map, and there is a general product ID plus separate Apple and Google
 * ones.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Renvevik.App.Core.Common.Enums;
using Newtonsoft.Json.Converters;

namespace Renvevik.App.Core.Models
{
    public class PricingPlan
    {
        public string ID { get; set; }
        public bool Active { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public ArtistType ArtistType { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public PricingPlanFrequency Frequency { get; set; }

        public Dictionary<string, decimal> Prices { get; set; }

        public string ProductID { get; set; }
        public string ProductIDApple { get; set; }
        public string ProductIDGoogle { get; set; }

        public DateTimeOffset Timestamp { get; set; }
    }
}
