using System;
using System.Reflection;

namespace App.Singletons
{
    public sealed partial class DataViewerForm
    {
        /// <summary>
        /// One row per property of each stored item: its name and its value.
        /// </summary>
        protected override void OnLoad(EventArgs e)
            {
            foreach (object item in m_store)
                {
                foreach (PropertyInfo property in item.GetType().GetProperties())
                    {
                    dataGridView1.Rows.Add(property.Name, property.GetValue(item));
                    }
                }
            base.OnLoad(e);
            }
    }
}
