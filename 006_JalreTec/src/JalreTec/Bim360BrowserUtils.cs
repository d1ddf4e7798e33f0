/*
 * Reads paged JSON listings of hubs, projects, top folders and folder contents over HttpClient and
 * turns them into id-to-name maps or typed objects. Each loop requests a URL with a bearer token,
 * parses the page into a next link plus entries, adds those entries to a running dictionary, and
 * repeats until a page has no next link. Any exception raised while paging is caught and returned
 * as the failure arm of a Union2, so callers branch with Match instead of catching. Accounts,
 * Projects and TopLevelFolders share FetchData and AccountsOrProjectsFromJson, while
 * FolderContents runs its own loop that keeps folders apart from items.
 */
using System;
using System.Net;
using System.Web;
using System.Linq;
using System.Collections.Generic;
using SharedUtils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Net.Http.Headers;

namespace JalreTec
{
	public class Bim360BrowserUtils
	{
		public static Tuple<string, Dictionary<string, string>> AccountsOrProjectsFromJson(string content)
		{
			dynamic json = JsonConvert.DeserializeObject(content);

			// A missing links.next.href gives null, and UrlDecode passes null through, which is
			// what ends the paging loop in FetchData.
			string next_link = HttpUtility.UrlDecode(json.SelectToken("links.next.href")?.ToString());

			IEnumerable<JToken> entries = json.SelectTokens("data[*]");

			return new Tuple<string, Dictionary<string, string>>
			(
				next_link,
				EntriesToDict
				(
					entries,
					tok => tok["id"].ToString(),
					tok => tok["attributes"].Value<string>("name")
				)
			);
		}

		public static Union2<Dictionary<string, string>, Exception> FetchData
		(
			Func<string, Tuple<string, Dictionary<string, string>>> process_json,
			HttpClient http_client,
			string url,
			string token
		)
		{
			var data = new Dictionary<string, string>();

			var fetch_url = url;

			try
			{
				do
				{
					// Rethrowing the failure arm lets the catch below turn it into the returned
					// exception, so pages merged before the failure are dropped.
					var json = Web.Fetch(http_client, HttpMethod.Get, fetch_url, token).Match
					(
						s => s,
						exc => { throw exc; }
					);

					var tuple = process_json(json);

					data = DictionaryUtils<string, string>.Merge(data, tuple.Item2);

					// The decoded next link becomes the next request; for example, three pages
					// where only the last lacks a next link give three requests.
					fetch_url = tuple.Item1;
				} while (fetch_url != null);

				return new Union2<Dictionary<string, string>, Exception>(data);
			}
			catch (Exception exc)
			{
				return new Union2<Dictionary<string, string>, Exception>(exc);
			}
		}

		public static Union2<IEnumerable<Account>, Exception> Accounts
		(
			HttpClient http_client,
			string host,
			string token
		)
		{
			return FetchData
			(
				AccountsOrProjectsFromJson,
				http_client,
				host + "/project/v1/hubs",
				token
			)
			.Match
			(
				accounts => new Union2<IEnumerable<Account>, Exception>
				(
					accounts.ToList().Select
					(
						kvp => new Account
						{
							Id = kvp.Key,
							Name = kvp.Value
						}
					)
				),
				exc => new Union2<IEnumerable<Account>, Exception>(exc)
			);
		}

		public static Union2<IEnumerable<Project>, Exception> Projects
		(
			HttpClient http_client,
			string host,
			string token,
			string hub_id
		)
		{
			return FetchData
			(
				AccountsOrProjectsFromJson,
				http_client,
				host + "/project/v1/hubs/" + hub_id + "/projects",
				token
			)
			.Match
			(
				projects => new Union2<IEnumerable<Project>, Exception>
				(
					projects.ToList().Select
					(
						kvp => new Project
						{
							Id = kvp.Key,
							Name = kvp.Value
						}
					)
				),
				exc => new Union2<IEnumerable<Project>, Exception>(exc)
			);
		}

		public static Union2<IEnumerable<Item>, Exception> TopLevelFolders
		(
			HttpClient http_client,
			string host,
			string token,
			string hub_id,
			string project_id
		)
		{
			// Top folders are parsed with the same id and name extraction, and every entry is
			// tagged as a folder with its id stored as the Urn.
			return FetchData
			(
				AccountsOrProjectsFromJson,
				http_client,
				host + "/project/v1/hubs/" + hub_id + "/projects/" + project_id + "/topFolders",
				token
			)
			.Match
			(
				folders => new Union2<IEnumerable<Item>, Exception>
				(
					folders.ToList().Select
					(
						kvp => new Item
						{
							Urn = kvp.Key,
							DisplayName = kvp.Value,
							Type = ItemType.Folder
						}
					)
				),
				exc => new Union2<IEnumerable<Item>, Exception>(exc)
			);
		}

		public static Dictionary<string, string> EntriesToDict
		(
			IEnumerable<JToken> tokens,
			Func<JToken, string> key_func,
			Func<JToken, string> value_func
		)
		{
			return tokens.Aggregate
			(
				new Dictionary<string, string>(),
				(d, t) =>
				{
					// Indexer assignment overwrites rather than throwing on a repeated key, so ids
					// a, a with names X, Y yield {a: Y}.
					d[key_func(t)] = value_func(t);
					return d;
				}
			);
		}

		public static Tuple<string, Dictionary<string, string>, Dictionary<string, string>> ItemsFromJson
		(
			string content
		)
		{
			dynamic json = JsonConvert.DeserializeObject(content);

			var next_link = HttpUtility.UrlDecode(json.SelectToken("links.next.href")?.ToString());

			// The type filter splits the page in two; entries of any other type are ignored,
			// folders are named by attributes.name and items by attributes.displayName.
			IEnumerable<JToken> folders = json.SelectTokens("data[?(@.type=='folders')]");
			IEnumerable<JToken> items = json.SelectTokens("data[?(@.type=='items')]");

			return new Tuple<string, Dictionary<string, string>, Dictionary<string, string>>
			(
				next_link,
				EntriesToDict
				(
					folders,
					tok => tok["id"].ToString(),
					tok => tok["attributes"].Value<string>("name")
				),
				EntriesToDict
				(
					items,
					tok => tok["id"].ToString(),
					tok => tok["attributes"].Value<string>("displayName")
				)
			);
		}

		public static Union2<Tuple<Dictionary<string, string>, Dictionary<string, string>>, Exception> FolderContents
		(
			HttpClient http_client,
			string host,
			string token,
			string project_id,
			string folder_id
		)
		{
			var folders = new Dictionary<string, string>();
			var items = new Dictionary<string, string>();

			var url = host + "/data/v1/projects/" + project_id + "/folders/" + folder_id + "/contents";

			try
			{
				do
				{
					// A fresh request is built on every pass because an HttpRequestMessage cannot
					// be sent twice.
					var req = new HttpRequestMessage(HttpMethod.Get, url);
					req.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);

					var res = http_client.SendAsync(req).Result;

					// A non-success status is thrown with the response description so the catch
					// returns it as the failure arm.
					if (!res.IsSuccessStatusCode)
						throw new Exception(res.ToString());

					var tuple = ItemsFromJson(res.Content.ReadAsStringAsync().Result);

					folders = DictionaryUtils<string, string>.Merge(folders, tuple.Item2);
					items = DictionaryUtils<string, string>.Merge(items, tuple.Item3);

					// Paging follows the same rule as FetchData: a page without a next link stops
					// the loop.
					url = tuple.Item1;
				} while (url != null);

				return new Union2<Tuple<Dictionary<string, string>, Dictionary<string, string>>, Exception>
				(
					new Tuple<Dictionary<string, string>, Dictionary<string, string>>(folders, items)
				);
			}
			catch (Exception exc)
			{
				return new Union2<Tuple<Dictionary<string, string>, Dictionary<string, string>>, Exception>(exc);
			}
		}
	}
}
