// Stand-in for the Parse SDK and its server: each class is <Class>.json in a folder that the host names once,
// a list of rows; a file field names a file in that folder and is handed out as a file: URL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Parse
{
	public static class ParseClient
	{
		internal static string folder;

		/// <summary>Host side: the folder that holds the classes.</summary>
		public static void Initialize(string dataFolder)
		{
			folder = dataFolder;
		}
	}

	public class ParseObject
	{
		private readonly JsonElement row;

		internal ParseObject(JsonElement row)
		{
			this.row = row;
		}

		public static ParseQuery<ParseObject> GetQuery(string className)
		{
			return new ParseQuery<ParseObject>(className);
		}

		public T Get<T>(string key)
		{
			JsonElement value = row.GetProperty(key);
			if (typeof(T) == typeof(ParseFile))
				return (T)(object)new ParseFile(new Uri(Path.Combine(ParseClient.folder, value.GetString())));
			return value.Deserialize<T>();
		}
	}

	public sealed class ParseFile
	{
		internal ParseFile(Uri url)
		{
			Url = url;
		}

		public Uri Url { get; }
	}

	public sealed class ParseQuery<T> where T : ParseObject
	{
		private readonly string className;
		private readonly List<KeyValuePair<string, string>> equalTo = new List<KeyValuePair<string, string>>();
		private string orderKey;

		internal ParseQuery(string className)
		{
			this.className = className;
		}

		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			equalTo.Add(new KeyValuePair<string, string>(key, value.ToString()));
			return this;
		}

		public ParseQuery<T> OrderBy(string key)
		{
			orderKey = key;
			return this;
		}

		/// <summary>Fails when no folder was named.</summary>
		public Task<IEnumerable<T>> FindAsync()
		{
			Console.WriteLine("[Parse] FindAsync(" + className + ")");
			if (ParseClient.folder == null)
				return Task.FromException<IEnumerable<T>>(new InvalidOperationException("Parse has no server"));
			JsonElement rows = JsonDocument.Parse(File.ReadAllText(Path.Combine(ParseClient.folder, className + ".json"))).RootElement;
			IEnumerable<JsonElement> found = rows.EnumerateArray().Where(r => equalTo.All(w => r.TryGetProperty(w.Key, out JsonElement v) && v.ToString() == w.Value));
			if (orderKey != null)
				found = found.OrderBy(r => r.GetProperty(orderKey).GetDouble());
			return Task.FromResult(found.Select(r => (T)new ParseObject(r)).ToList().AsEnumerable());
		}
	}
}
