/*
 * Builds a step-by-step browser over BIM 360 accounts, projects, folders and documents by wrapping
 * the Bim360BrowserUtils calls. Every Get method returns either an Exception or a sequence of
 * nodes, and each node carries its full path: an Account, an (Account, Project) pair, or an
 * (Account, Project, Item) triple. A caller passes a node from one level to the next method to go
 * one level deeper. Setup must run first, because every Get method uses the HttpClient and host it
 * sets.
 */
using SharedUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;

namespace JalreTec
{
    public class Bim360Browser
    {
        /// <summary>
        /// The getter is called on each request rather than read once, so every call uses whatever
        /// token it returns at that moment.
        /// </summary>
        public Func<String> m_token_getter = null;
        public Func<String> m_username_getter = null;
        public String m_host = null;

        HttpClient m_http_client = null;

        public Bim360Browser()
        {
        }

        /// <summary>
        /// Calling Setup again replaces the HttpClient, the getters and the host.
        /// </summary>
        public void Setup(Func<String> token_getter, Func<String> username_getter, bool use_staging = false)
        {
            m_http_client = new HttpClient();
            m_token_getter = token_getter;
            m_username_getter = username_getter;
            // JALRETEC_CLOUD_HOST, when set, points the browser at another host (the local stand-in on
            // 127.0.0.1). Hosts carry no trailing "/", as every path starts with one.
            m_host = Environment.GetEnvironmentVariable("JALRETEC_CLOUD_HOST")?.TrimEnd('/') ?? (use_staging ? "https://developer-stg.api.autodesk.com" : "https://developer.api.autodesk.com");
        }

        public Union2<IEnumerable<Union3<Account, Tuple<Account, Project>, Tuple<Account, Project, Item>>>, Exception> GetAccounts()
        {
            // Only GetAccounts checks the token. A null or empty token gives the "No token"
            // exception without sending any request.
            if (!String.IsNullOrEmpty(m_token_getter()))
            {
                return Bim360BrowserUtils.Accounts(m_http_client, m_host, m_token_getter()).Match<Union2<IEnumerable<Union3<Account, Tuple<Account, Project>, Tuple<Account, Project, Item>>>, Exception>>(
                    (accounts) => new(accounts.Select(a => new Union3<Account, Tuple<Account, Project>, Tuple<Account, Project, Item>>(a))),
                    (exc) => new(exc)
                );
            }

            return new(new Exception("No token"));
        }

        public Union2<IEnumerable<Union3<Account, Tuple<Account, Project>, Tuple<Account, Project, Item>>>, Exception> GetProjects(Account account)
        {
            // Each project is paired with the account passed in, so the node can be handed
            // straight to GetTopLevelFolders.
            return Bim360BrowserUtils.Projects(m_http_client, m_host, m_token_getter(), account.Id).Match<Union2<IEnumerable<Union3<Account, Tuple<Account, Project>, Tuple<Account, Project, Item>>>, Exception>>(
                (projects) => new(projects.Select(p => new Union3<Account, Tuple<Account, Project>, Tuple<Account, Project, Item>>(new Tuple<Account, Project>(account, p)))),
                (exc) => new(exc)
            );
        }

        public Union2<IEnumerable<Union3<Account, Tuple<Account, Project>, Tuple<Account, Project, Item>>>, Exception> GetTopLevelFolders(Tuple<Account, Project> project_path)
        {
            // Needs both the account id and the project id. Each folder becomes the Item at the
            // end of a three-part path.
            return Bim360BrowserUtils.TopLevelFolders(m_http_client, m_host, m_token_getter(), project_path.Item1.Id, project_path.Item2.Id).Match<Union2<IEnumerable<Union3<Account, Tuple<Account, Project>, Tuple<Account, Project, Item>>>, Exception>>(
                (folders) => new(folders.Select(f => new Union3<Account, Tuple<Account, Project>, Tuple<Account, Project, Item>>(new Tuple<Account, Project, Item>(project_path.Item1, project_path.Item2, f)))),
                (exc) => new(exc)
            );
        }

        public Union2<IEnumerable<Union3<Account, Tuple<Account, Project>, Tuple<Account, Project, Item>>>, Exception> GetItems(Tuple<Account, Project, Item> item_path)
        {
            // Lists a folder by project id and the folder's Urn. The account is not sent and is
            // only carried along in the path. Folder entries (Item1) come before documents
            // (Item2), and each Key/Value pair becomes an Item's Urn and DisplayName.
            return Bim360BrowserUtils.FolderContents(m_http_client, m_host, m_token_getter(), item_path.Item2.Id, item_path.Item3.Urn).Match<Union2<IEnumerable<Union3<Account, Tuple<Account, Project>, Tuple<Account, Project, Item>>>, Exception>>(
                (folders_documents) => new(folders_documents.Item1.Select(f => new Union3<Account, Tuple<Account, Project>, Tuple<Account, Project, Item>>(new Tuple<Account, Project, Item>(item_path.Item1, item_path.Item2, new() { Urn = f.Key, DisplayName = f.Value, Type = ItemType.Folder }))).Concat(
                                           folders_documents.Item2.Select(d => new Union3<Account, Tuple<Account, Project>, Tuple<Account, Project, Item>>(new Tuple<Account, Project, Item>(item_path.Item1, item_path.Item2, new() { Urn = d.Key, DisplayName = d.Value, Type = ItemType.Document }))))
                ),
                (exc) => new(exc)
            );
        }
    }
}
