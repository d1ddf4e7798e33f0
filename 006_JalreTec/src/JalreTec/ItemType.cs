/*
 * Defines three item kinds; None is zero, so it is the default value.
 */
using System;
using System.Windows.Forms;

namespace JalreTec
{
    [Serializable]
    public enum ItemType
    {
        None = 0,

        Folder = 1,

        Document = 2
    }
}
