/*
 * Converts between objects and JSON with Newtonsoft.Json through two fixed settings objects. The
 * writing settings format DateTime and ServerTimeStamp values as strings and write nulls, and the
 * reading settings parse the same DateTime format and skip JSON nulls. ServerTimeStamp wraps a
 * DateTime and exposes it as whole seconds plus nanoseconds counted from DateTime.MinValue. The
 * clone helpers round-trip a value through both settings, and TSVToJson turns header-led
 * tab-separated text into a JSON array.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace Utilities
{
    [Serializable]
    public class ServerTimeStamp
    {
        [JsonIgnore]
        public DateTime dateTime;

        /// <summary>
        /// Gives the whole seconds since DateTime.MinValue, truncated. The setter rebuilds dateTime
        /// from the new seconds and the current nanosecond part, and the _nanoseconds setter does
        /// the reverse, so either can be assigned first without losing the other. Example: 10.25 s
        /// gives _seconds 10 and _nanoseconds 250,000,000; setting _nanoseconds to 500,000,000 then
        /// adds 500 ms, giving 10.5 s.
        /// </summary>
        public long _seconds
        {
            get
            {
                return (long)(dateTime - DateTime.MinValue).TotalSeconds;
            }
            set
            {
                dateTime = DateTime.MinValue.AddSeconds(value).AddMilliseconds(_nanoseconds / 1000000f);
            }
        }

        public int _nanoseconds
        {
            get
            {
                return (int)(((dateTime - DateTime.MinValue).TotalSeconds - _seconds) * 1000000000f);
            }
            set
            {
                dateTime = DateTime.MinValue.AddSeconds(_seconds).AddMilliseconds(value / 1000000f);
            }
        }

        [JsonIgnore]
        public string DateTimeString
        {
            get
            {
                // In a custom format the slash is the date separator, so the current culture
                // decides which character is written, and fractions of a second are dropped.
                return dateTime.ToString("yyyy/MM/dd HH:mm:ss");
            }
        }

        public static implicit operator DateTime(ServerTimeStamp value)
        {
            return value.dateTime;
        }

        public static explicit operator ServerTimeStamp(DateTime value)
        {
            return new ServerTimeStamp()
            {
                dateTime = value
            };
        }

        public static explicit operator ServerTimeStamp(string value)
        {
            return (ServerTimeStamp)DateTime.Parse(value);
        }
    }

    public static class JsonDataUtility
    {
        public class DateFormatConverter : IsoDateTimeConverter
        {
            public DateFormatConverter(string format)
            {
                DateTimeFormat = format;
            }
        }

        public class ServerTimeStampConverter : JsonConverter<ServerTimeStamp>
        {
            public override void WriteJson(JsonWriter writer, ServerTimeStamp value, JsonSerializer serializer)
            {
                writer.WriteValue(value.DateTimeString);
            }
            public override ServerTimeStamp ReadJson(JsonReader reader, Type objectType, ServerTimeStamp existingValue, bool hasExistingValue, JsonSerializer serializer)
            {
                return existingValue;
            }
        }

        /// <summary>
        /// SerializeObject uses these settings. DateTime values are written as
        /// year-month-day-hour-minute-second with only the day padded to two digits, and fractions
        /// of a second are lost.
        /// </summary>
        public static readonly JsonSerializerSettings jsonSerializerSettings = new()
        {
            Converters =
            {
                new DateFormatConverter("yyyy-M-dd-H-m-s"),
                new ServerTimeStampConverter()
            },
            NullValueHandling = NullValueHandling.Include,
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        /// <summary>
        /// JSON nulls are skipped rather than assigned, so PopulateObject keeps a target's existing
        /// value wherever the JSON holds null.
        /// </summary>
        public static readonly JsonSerializerSettings jsondeserializerSettings = new()
        {
            Converters =
            {
                new DateFormatConverter("yyyy-M-dd-H-m-s")
            },
            NullValueHandling = NullValueHandling.Ignore
        };

        public static T DeserializeObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, JsonDataUtility.jsondeserializerSettings);
        }

        public static string SerializeObject<T>(T data)
        {
            return JsonConvert.SerializeObject(data, JsonDataUtility.jsonSerializerSettings);
        }

        public static void PopulateObject<T>(string json, T target)
        {
            JsonConvert.PopulateObject(json, target, JsonDataUtility.jsondeserializerSettings);
        }

        /// <summary>
        /// Makes a deep copy through JSON, so only members that Newtonsoft writes survive, and
        /// DateTime members come back without their fractional seconds.
        /// </summary>
        public static T CreateClone<T>(T target)
        {
            return DeserializeObject<T>(SerializeObject(target));
        }

        public static Dictionary<string, object> CreateCloneDictionary<T>(T target)
        {
            // Nested objects and arrays come back as JObject and JArray values, not as
            // dictionaries or lists.
            return DeserializeObject<Dictionary<string, object>>(SerializeObject(target));
        }

        /// <summary>
        /// The first row is the header. Rows must be separated by CRLF; a trailing line break adds no
        /// row. A row with more cells than the header, or a repeated header name, throws.
        /// </summary>
        public static string TSVToJson(string tsv)
        {
            // Example: a header of a and b followed by one row of 1 and 2 gives
            // [{"a":"1","b":"2"}], and header-only input gives [].
            var rows = tsv.TrimEnd('\r', '\n').Split("\r\n");
            if (rows.Length == 0)
            {
                return null;
            }

            var list = new List<Dictionary<string, string>>();
            var header = rows[0].Split('\t');
            for (int i = 1; i < rows.Length; i++)
            {
                var dic = new Dictionary<string, string>();
                var values = rows[i].Split('\t');
                // Loops over the row's own cells, so a row with fewer cells than the header simply
                // lacks the later keys, and every value stays a string.
                for (int j = 0; j < values.Length; j++)
                {
                    dic.Add(header[j], values[j]);
                }
                list.Add(dic);
            }

            return JsonConvert.SerializeObject(list);
        }
    }
}
