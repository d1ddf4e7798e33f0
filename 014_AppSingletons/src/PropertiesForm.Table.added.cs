using Autodesk.Navisworks.Api;

namespace App.Singletons
{
    public sealed partial class PropertiesForm
    {
        /// <summary>
        /// m_table holds the document's properties, one row each, shown in dataGridView1.
        /// </summary>
        public PropertiesForm(Document doc) : this()
            {
            m_table = new System.Data.DataTable();
            m_table.Columns.Add("Name");
            m_table.Columns.Add("Value");
            m_table.Rows.Add("File", doc.FileName);
            m_table.Rows.Add("Units", doc.Units);
            m_table.Rows.Add("Models", doc.Models.Count);
            dataGridView1.DataSource = m_table;
            }
    }
}
