using System;
using System.Collections.Generic;
using System.ComponentModel;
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

namespace Authentication
{
    public sealed partial class Bim360TreeForm : Form
    {
        public Bim360Browser browser;
        /// <summary>
        /// Maps each tree node to the level it stands for: an account, a project within an account,
        /// or an item within a project.
        /// </summary>
        public Dictionary<TreeNode, Union3<JalreTec.Account, Tuple<Account, Project>, Tuple<Account, Project, Item>>> nodeMap;
        /// <summary>
        /// Text of the placeholder node shown until real nodes replace it.
        /// </summary>
        private const string loadText = "Loading...";
        private IContainer components;
        public TreeView accountTree;
        private Button viewContentsBtn;
        private Button showInfoBtn;
        /// <summary>
        /// Set from the tree; it stays null until an item node has been chosen.
        /// </summary>
        public Tuple<Account, Project, Item> selectedItem;

        public Bim360TreeForm(Bim360Browser bim360b)
        {
            InitializeComponent();
            this.browser = bim360b;
            // Contents cannot be viewed before a node is selected, so the button starts disabled.
            SingletonHolder329.csf(this.viewContentsBtn, false);
            // A placeholder so the tree is not blank while accounts are fetched; it has no nodeMap
            // entry.
            var loadingNode = this.accountTree.Nodes.Add(loadText);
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
