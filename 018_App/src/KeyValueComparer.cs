using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JalreTec;
using SharedUtils;

namespace App
{
    /// <summary>
    /// Orders tree entries with accounts, projects and folders ahead of other items, then by node
    /// text.
    /// </summary>
    internal sealed class KeyValueComparer : IComparer<KeyValuePair<TreeNode, Union3<Account, Tuple<Account, JalreTec.Project>, Tuple<Account, Project, Item>>>>
    {
        public int Compare(KeyValuePair<TreeNode, 
            Union3<Account, Tuple<Account, JalreTec.Project>, 
            Tuple<Account, Project, Item>>> x, KeyValuePair<TreeNode, 
            Union3<Account, Tuple<Account, JalreTec.Project>, 
            Tuple<Account, Project, Item>>> y)
        {
            // Accounts and projects always sort first; an item does so only when it is a folder.
            Func<Union3<Account, Tuple<Account, JalreTec.Project>, 
                 Tuple<Account, Project, Item>>, bool> sortsFirst = 
                value => value.Match(
                    (account) => true,
                    (tuple) => true,
                    (tuple2) => tuple2.Item3.Type == ItemType.Folder);

            var _acc1 = sortsFirst(x.Value);

            var _acc2 = sortsFirst(y.Value);
            
            if(_acc1 && !_acc2)
            {                
                return -1;
            }
            else
            {
                if (!_acc1 && _acc2)
                {
                    return 1;
                }
                else
                {
                    // Within the same group the order is by culture-sensitive, case-sensitive
                    // comparison of node text, so "a" and "B" compare by culture rules, not
                    // ordinal codes.
                    return string.Compare(x.Key.Text, y.Key.Text);
                }                
            }
        }
    }
}
