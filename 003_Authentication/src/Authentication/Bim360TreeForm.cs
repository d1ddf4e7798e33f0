/*
 * Shows accounts, projects and folder contents as a tree that loads on demand, and records which
 * item the user selects. Every real node is entered in nodeMap with the account, project or item
 * path behind it. "Loading..." placeholders are left out of nodeMap, and BeforeExpand uses that
 * gap to tell an unfilled node from a filled one. Fill turns each browser result into sorted tree
 * nodes, and AfterSelect reads nodeMap to set selectedItem.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using System.Collections.Concurrent;
using SharedUtils;
using JalreTec;

using Newtonsoft.Json;
using System.IO.Compression;
using DRADATOR.Magnet;
using DRADATOR.Magnet.Models;
using System.Net.Http;
using System.Security.Policy;
using System.Net.Http.Headers;
using Authentication;
using Node = SharedUtils.Union3<JalreTec.Account, System.Tuple<JalreTec.Account, JalreTec.Project>, System.Tuple<JalreTec.Account, JalreTec.Project, JalreTec.Item>>;

namespace Authentication
{
    public sealed partial class Bim360TreeForm : Form
    {
        public Bim360Browser browser;
        /// <summary>
        /// Keys are TreeNode references. The shown code only adds entries, through Fill.
        /// </summary>
        public Dictionary<TreeNode, Union3<JalreTec.Account, Tuple<Account, Project>, Tuple<Account, Project, Item>>> nodeMap;
        private const string loadText = "Loading...";
        private IContainer components;
        public TreeView accountTree;
        private Button viewContentsBtn;
        private Button showInfoBtn;
        public Tuple<Account, Project, Item> selectedItem;

        public Bim360TreeForm(Bim360Browser bim360b)
        {
            InitializeComponent();
            this.browser = bim360b;
            SingletonHolder329.csf(this.viewContentsBtn, false);
            var loadingNode = this.accountTree.Nodes.Add(loadText);
            this.nodeMap = new Dictionary<TreeNode, Node>();
            // The root list loads once the form is first shown, and Fill's Clear removes the
            // initial placeholder added above.
            this.Shown += (s, e) => Fill(this.accountTree.Nodes, this.browser.GetAccounts());
            // A node's children are fetched the first time it is expanded, while its placeholder is
            // its only child.
            this.accountTree.BeforeExpand += (s, e) =>
            {
                // A failed load leaves the placeholder in place, so the next expand tries again.
                // After a successful load, the child is mapped or there are no children, so
                // nothing is fetched twice. Match picks the fetch by case: an account calls
                // GetProjects, a project path calls GetTopLevelFolders, and an item path calls
                // GetItems.
                if (this.nodeMap.ContainsKey(e.Node) && e.Node.Nodes.Count == 1 && !this.nodeMap.ContainsKey(e.Node.Nodes[0]))
                    Fill(e.Node.Nodes, this.nodeMap[e.Node].Match(this.browser.GetProjects, this.browser.GetTopLevelFolders, this.browser.GetItems));
            };
            // Only an item node is a selection; Open is enabled while one is chosen.
            this.accountTree.AfterSelect += (s, e) =>
            {
                // Placeholders are unmapped, and accounts and projects map to null. Folder items
                // still count as a selection.
                this.selectedItem = this.nodeMap.TryGetValue(e.Node, out var value) ? value.Match(a => null, p => null, i => i) : null;
                SingletonHolder329.csf(this.viewContentsBtn, this.selectedItem != null);
            };
        }

        /// <summary>
        /// Replaces the placeholder with the browser's nodes, containers first, each entered in
        /// nodeMap; containers get a placeholder child of their own. An error is shown and the
        /// placeholder stays.
        /// </summary>
        private void Fill(TreeNodeCollection nodes, Union2<IEnumerable<Node>, Exception> result)
        {
            result.Match<object>(values =>
            {
                // Each new TreeNode is labeled with the account Name, the project Name or the item
                // DisplayName.
                var entries = values.Select(v => new KeyValuePair<TreeNode, Node>(new TreeNode(v.Match(a => a.Name, p => p.Item2.Name, i => i.Item3.DisplayName)), v)).ToList();
                entries.Sort(new EvmeVo.NodeComp());
                // Here the collection holds only the unmapped placeholder, so nodeMap needs no
                // removals.
                nodes.Clear();
                foreach (var entry in entries)
                {
                    this.nodeMap[entry.Key] = entry.Value;
                    nodes.Add(entry.Key);
                    // Items that are not folders get no placeholder, so they show no expand arrow.
                    if (entry.Value.Match(a => true, p => true, i => i.Item3.Type == ItemType.Folder))
                        entry.Key.Nodes.Add(loadText);
                }
                // Match<object> needs a value from both branches; the error branch yields the
                // message box's DialogResult.
                return null;
            }, ex => MessageBox.Show(ex.Message, this.Text));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

    }
}
