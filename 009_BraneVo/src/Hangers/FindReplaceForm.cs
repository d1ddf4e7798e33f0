/*
 * Backs a find-and-replace dialog: it exposes the find and replace text and turns the user's
 * choices into a find-to-replace Hashtable. In filtered mode the pairs come from checked grid rows
 * bound to a data table. Otherwise a single pair comes from the two text boxes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Hangers
{
    public sealed partial class FindReplaceForm : Form
    {
        private DataTable replacementTable;
        private bool isFiltered;

        private IContainer components;
        private TextBox findTextBox;
        private TextBox replaceTextBox;
        private Label label1;
        private Label label2;
        private DataGridView replacementGrid;
        private Button button1;
        private Button button2;
        private CheckBox checkBox1;
        private CheckBox checkBox2;
        private Button button3;
        private Button button4;
        private Button button5;

        public List<string> ReplacementList = new List<string>();

        /// <summary>
        /// Reused on every read of Replacements, which clears and refills it, so a table obtained
        /// earlier changes on the next read.
        /// </summary>
        private Hashtable replacements = new Hashtable();

        public FindReplaceForm()
        {
            // InitializeForm runs only after the designer controls exist.
            this.InitializeComponent();

            this.InitializeForm();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BlockDataReader Data
        {
            get => this.data;
            set => this.data = value;
        }

        public bool IsFiltered => this.isFiltered;

        public string FindText => this.findTextBox.Text;
        public Hashtable Replacements
        {
            get
            {
                this.replacements.Clear();
                // When not filtered, a pair is added only if the two texts differ under ordinal
                // comparison, so find "ab" with replace "ab" returns an empty table.
                if (this.isFiltered)
                {
                    int index = 0;
                    while (index < this.replacementGrid.Rows.Count)
                    {
                        // Cell 0 is read as text and compared case-insensitively with "true", so a
                        // Boolean true ("True") matches, while false, null or empty values do not.
                        if (string.Compare(
                                Convert.ToString(this.replacementGrid.Rows[index].Cells[0].Value), "true", true) == 0)
                        {
                            // Each checked row must be bound to a DataRowView, whose DataRow
                            // supplies the Find and Replace columns; Hashtable.Add throws if the
                            // same Find value appears twice or is null.
                            DataRow row =
                                (this.replacementGrid.Rows[index].DataBoundItem as DataRowView).Row;
                            this.replacements.Add(row["Find"], row["Replace"]);
                        }

                        ++index;
                    }
                }
                else if (this.findTextBox.Text != this.replaceTextBox.Text)
                    this.replacements.Add(this.findTextBox.Text, this.replaceTextBox.Text);
                return this.replacements;
            }
        }

        public string ReplaceText => this.replaceTextBox.Text;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }
    }
}
