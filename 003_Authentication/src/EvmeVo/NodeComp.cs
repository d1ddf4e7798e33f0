/*
 * Orders (TreeNode, path) pairs for Fill: containers come before plain items, then each group is
 * sorted by node text.
 */
using JalreTec;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SharedUtils;

// Comparator used for sorting TreeNodes
namespace EvmeVo
{
    class NodeComp : IComparer<KeyValuePair<TreeNode, Union3<Account, Tuple<Account, Project>, Tuple<Account, Project, Item>>>>
    {
        public int Compare(KeyValuePair<TreeNode, Union3<Account, Tuple<Account, Project>, Tuple<Account, Project, Item>>> one,
            KeyValuePair<TreeNode, Union3<Account, Tuple<Account, Project>, Tuple<Account, Project, Item>>> two)
        {
            // Accounts and projects count as containers; items count only when their type is
            // Folder.
            bool f1 = one.Value.Match(
                acc => true,
                path => true,
                item => item.Item3.Type == ItemType.Folder);
            bool f2 = two.Value.Match(
                acc => true,
                path => true,
                item => item.Item3.Type == ItemType.Folder);

            // For example, a folder labeled "Zeta" against an item labeled "Alpha" gives f1 true
            // and f2 false, so the result is -1 and the folder sorts first despite its label.
            if (f1 && !f2)
            {
                return -1;
            } else if (!f1 && f2)
            {
                return 1;
            } else
            {
                // When both sides are the same kind, string.CompareTo compares the labels
                // culture-sensitively, and equal labels return 0.
                return one.Key.Text.CompareTo(two.Key.Text);
            }
        }
    }
}
