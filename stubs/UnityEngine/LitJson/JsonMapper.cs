// Stand-in for LitJSON's JsonMapper (namespace LitJson), handing on to Newtonsoft.Json with LitJSON's conventions:
// public fields and properties by name, enums as numbers, DateTime written in the invariant "G" form
// (MM/dd/yyyy HH:mm:ss) and read with Convert.ToDateTime(string, InvariantInfo); strings are never reread as dates.
using System;
using System.Globalization;
using Newtonsoft.Json;

namespace LitJson
{
	public static class JsonMapper
	{
		static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			DateParseHandling = DateParseHandling.None,
			Culture = CultureInfo.InvariantCulture,
			Converters = { new LitJsonDateTimeConverter() },
		};

		public static T ToObject<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json, Settings);
		}

		public static string ToJson(object obj)
		{
			return JsonConvert.SerializeObject(obj, Settings);
		}

		class LitJsonDateTimeConverter : JsonConverter<DateTime>
		{
			public override DateTime ReadJson(JsonReader reader, Type objectType, DateTime existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				return Convert.ToDateTime((string)reader.Value, DateTimeFormatInfo.InvariantInfo);
			}

			public override void WriteJson(JsonWriter writer, DateTime value, JsonSerializer serializer)
			{
				writer.WriteValue(Convert.ToString(value, DateTimeFormatInfo.InvariantInfo));
			}
		}
	}
}
