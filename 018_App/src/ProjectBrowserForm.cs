using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JalreTec;
using SharedUtils;
using NodeValue = SharedUtils.Union3<JalreTec.Account, System.Tuple<JalreTec.Account, JalreTec.Project>, System.Tuple<JalreTec.Account, JalreTec.Project, JalreTec.Item>>;

namespace App
{
    public sealed partial class ProjectBrowserForm : Form
    {
        public Bim360Browser browser;

        public ProjectBrowserForm(Bim360Browser Bim360Browser)
        {
            // Controls must be created before firstButton and projectTree are used below.
            amy();

            this.browser = Bim360Browser;
            
            // Disabled until a selection is made, so the button cannot act with no item chosen.
            this.firstButton.Enabled = false;

            TreeNode TreeRootSite = this.projectTree.Nodes.Add(
                                             EmbeddedResourceLoader.aki(5605));
        }
        
        private const string LoadingText = "Loading...";

        /// <summary>
        /// Maps each tree node to the account, account-project pair or account-project-item triple
        /// it shows.
        /// </summary>
        public Dictionary<TreeNode, Union3<Account, Tuple<Account, 
                                        JalreTec.Project>, Tuple<Account, 
                                        Project, Item>>> 
                                        nodeMap;

        public Tuple<Account, JalreTec.Project, Item> selectedItem;

        [System.Serializable]
        internal sealed class SelectionCallbacks
        {
            public static readonly SelectionCallbacks Instance = 
                                                    new SelectionCallbacks();

            /// <summary>
            /// Static delegate slots filled from the Instance methods below, so each lambda is
            /// allocated only once.
            /// </summary>
            public static Func<Tuple<TreeNode, NodeValue>, TreeNode> 
                                                            PairToNodeFunc;

            public static Func<Tuple<TreeNode, NodeValue>, NodeValue> 
                                                            PairToUnionFunc;

            public static Func<Exception, Union2<Dictionary<TreeNode, 
                                       NodeValue>, Exception>> 
                                                      ErrorToDictionaryFunc;

            public static Func<TreeNode, string> NodeToTextFunc;

            public static Func<Exception, bool> IsErrorFatalFunc;

            public static Func<Tuple<TreeNode, NodeValue>, TreeNode> 
                                                            PairToNodeAltFunc;

            public static Func<Tuple<TreeNode, NodeValue>, NodeValue> 
                                                            PairToUnionAltFunc;

            public static Func<Exception, Union2<Dictionary<TreeNode, 
                                       NodeValue>, Exception>> 
                                                   ErrorToDictionaryAltFunc;

            public static Func<KeyValuePair<TreeNode, NodeValue>, 
                               KeyValuePair<TreeNode, NodeValue>> 
                                                            PairToPairFunc;

            public static Func<KeyValuePair<TreeNode, NodeValue>, TreeNode> 
                                                      PairToNodeFromKeyFunc;

            public static Func<Exception, bool> IsErrorIgnoredFunc;

            public static Func<Account, Tuple<Account, Project, Item>> 
                                                          AccountToItemFunc;

            public static Func<Tuple<Account, Project>, 
                               Tuple<Account, Project, Item>> 
                                                          ProjectToItemFunc;

            public static Func<Tuple<Account, Project, Item>, 
                               Tuple<Account, Project, Item>> 
                                                             ItemToItemFunc;

            internal TreeNode ToTreeNode(Tuple<TreeNode, NodeValue> pair)
            {
                return pair.Item1;
            }

            internal NodeValue ToUnionValue(Tuple<TreeNode, NodeValue> pair)
            {
                return pair.Item2;
            }

            internal Union2<Dictionary<TreeNode, NodeValue>, Exception> 
                                         ToErrorOrDictionary(Exception error)
            {
                return new Union2<Dictionary<TreeNode, NodeValue>, 
                                                          Exception>(error);
            }

            internal string GetNodeText(TreeNode node)
            {
                return node.Text;
            }

            /// <summary>
            /// Returns true after telling the user, marking the error as handled; SuppressError
            /// below returns false instead.
            /// </summary>
            internal bool ShowLoadError(Exception error)
            {
                MessageBox.Show(EmbeddedResourceLoader.aki(9249) 
                                    + ExceptionPrint.Print(error), 
                                EmbeddedResourceLoader.aki(9326), 
                                MessageBoxButtons.OK);
                return true;
            }

            internal TreeNode ToTreeNodeAlt(Tuple<TreeNode, NodeValue> pair)
            {
                return pair.Item1;
            }

            internal NodeValue ToUnionValueAlt(Tuple<TreeNode, NodeValue> pair)
            {
                return pair.Item2;
            }

            internal Union2<Dictionary<TreeNode, NodeValue>, Exception> 
                                      ToErrorOrDictionaryAlt(Exception error)
            {
                return new Union2<Dictionary<TreeNode, NodeValue>, 
                                                          Exception>(error);
            }

            internal KeyValuePair<TreeNode, NodeValue> PassThroughPair(
                                        KeyValuePair<TreeNode, NodeValue> pair)
            {
                return pair;
            }

            internal TreeNode NodeFromKeyValue(
                                        KeyValuePair<TreeNode, NodeValue> pair)
            {
                return pair.Key;
            }

            internal bool SuppressError(Exception error)
            {
                MessageBox.Show(EmbeddedResourceLoader.aki(9337), 
                                EmbeddedResourceLoader.aki(9326), 
                                MessageBoxButtons.OK);
                return false;
            }

            /// <summary>
            /// An account or project node has no item, so these map it to null rather than to a
            /// selection.
            /// </summary>
            internal Tuple<Account, Project, Item> NoItemForAccount(
                                                             Account account)
            {
                return null;
            }

            internal Tuple<Account, Project, Item> NoItemForProject(
                                              Tuple<Account, Project> project)
            {
                return null;
            }

            /// <summary>
            /// An item node is passed through unchanged as the selection.
            /// </summary>
            internal Tuple<Account, Project, Item> PassThroughItem(
                                           Tuple<Account, Project, Item> item)
            {
                return item;
            }
        }
    }
}
