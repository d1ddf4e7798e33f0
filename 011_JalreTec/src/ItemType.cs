/*
 * Lists the three kinds an item can be: none, folder or document.
 */
using System;
using Newtonsoft.Json;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace JalreTec
{
    [Serializable]
    public enum ItemType
    {
        /// <summary>
        /// Value zero, so an unset ItemType reads as None.
        /// </summary>
        None,
        Folder,
        Document
    }
}
