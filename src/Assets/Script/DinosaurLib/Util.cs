/*
 * Static helpers: deep copying through a binary round-trip, line splitting, a platform code, colon
 * escaping, GZip compression and decompression with SharpZipLib, and list-to-JSON conversion with
 * LitJson.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using ICSharpCode.SharpZipLib.GZip;
using UnityEngine;

namespace DinosaurLib
{
	public static class Util
	{
		private static string COLON_R_CHAR = ";058;";
		private static string BR = "<br>";

		/// <summary>
		/// Serializes target into memory and reads it back, which yields a new object graph. Every
		/// type in that graph must be serializable or Serialize throws.
		/// </summary>
		public static T CloneDeep<T>(T target)
		{
			object result = null;
			using (MemoryStream stream = new MemoryStream())
			{
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Serialize(stream, target);
				// The stream is rewound so that Deserialize reads from the first byte written.
				stream.Position = 0L;
				result = formatter.Deserialize(stream);
			}
			return (T)result;
		}

		public static string[] GetArrayTipsInfo(string rawData)
		{
			// Splits only on the current platform's newline. None keeps empty entries, so text
			// that ends in a newline gives an empty last element.
			string[] lines = rawData.Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
			return lines;
		}

		/// <summary>
		/// Returns 2 on Android and 1 on any other platform.
		/// </summary>
		public static int osJudgment()
		{
			int os;
			if (Application.platform == RuntimePlatform.Android)
			{
				os = 2;
			}
			else
			{
				os = 1;
			}
			return os;
		}

		public static string DColonReplace(string rawData)
		{
			// For example, "a:b" becomes "a;058;b".
			string replaced = rawData.Replace(":", COLON_R_CHAR);
			return replaced;
		}

		public static byte[] CompressGZip(byte[] source)
		{
			byte[] compressed = null;
			using (MemoryStream output = new MemoryStream())
			{
				GZipOutputStream gzip = new GZipOutputStream(output);
				gzip.Write(source, 0, source.Length);
				// Close writes the GZip trailer before the bytes are taken, and
				// MemoryStream.ToArray still works after the stream is closed.
				gzip.Close();
				compressed = output.ToArray();
			}
			return compressed;
		}

		public static byte[] UnGZip(byte[] source)
		{
			byte[] decompressed = null;
			MemoryStream input = new MemoryStream(source);
			MemoryStream output = new MemoryStream();
			using (GZipInputStream gzip = new GZipInputStream(input))
			{
				byte[] buffer = new byte[100];
				int readSize = -1;
				// Copies 100 bytes at a time until Read returns 0 at the end of the data.
				while ((readSize = gzip.Read(buffer, 0, buffer.Length)) != 0)
				{
					output.Write(buffer, 0, readSize);
				}
				decompressed = output.ToArray();
			}
			return decompressed;
		}

		public static string ListConvertJson<T>(object source)
		{
			string json = string.Empty;
			// source must be a constructed generic type, or GetGenericTypeDefinition throws. An
			// empty list yields string.Empty rather than "[]".
			if (typeof(List<>).IsAssignableFrom(source.GetType().GetGenericTypeDefinition()))
			{
				List<T> list = (List<T>)source;
				if (list.Count > 0)
				{
					json = LitJson.JsonMapper.ToJson(source);
				}
			}
			return json;
		}

		public static string ReplaceNewLine(string source)
		{
			string result = source;
			return result;
		}
	}
}
