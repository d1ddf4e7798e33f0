using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using DRADATOR.Model;

namespace Hangers
{
	/// <summary>A filter column of the point table: the field's name and the values offered for it.</summary>
	public sealed class TableField
	{
		public enum FieldType { LIST, ALPHANUMERIC, NUMBER }

		public string Name;
		public List<string> Values;
		public FieldType CbType = FieldType.LIST;

		public static TableField Create(string name, List<string> values) => new TableField { Name = name, Values = values.OrderBy(v => v).ToList() };
	}

	/// <summary>
	/// The point-management panel: a grid of the points (bound to the binding list) with one filter
	/// box per field; a list field offers its values, an alphanumeric or number field takes typed text.
	/// </summary>
	public sealed class PointTableBuilder : UserControl
	{
		private readonly BindingSource source;
		private IList items = new List<object>();
		public List<TableField> Fields = new List<TableField>();
		public DataGridView Grid;
		private readonly FlowLayoutPanel filters = new FlowLayoutPanel { Name = "filters", Dock = DockStyle.Top, Height = 56 };

		public PointTableBuilder(BindingSource points)
		{
			source = points;
			Name = "PointTableBuilder";
			Grid = new DataGridView { Name = "Grid", Dock = DockStyle.Fill, ReadOnly = true, DataSource = source };
		}

		public IList Items => items;

		public void SetItems<T>(List<T> list) => items = list;

		/// <summary>Builds the filter boxes and lays the panel out.</summary>
		public void FINALIZE_CONTROLS()
		{
			foreach (TableField field in Fields)
			{
				var box = new ComboBox { Name = "filter" + field.Name, Width = 110, DropDownStyle = field.CbType == TableField.FieldType.LIST ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown };
				box.Items.Add("");
				box.Items.AddRange(field.Values.Cast<object>().ToArray());
				TableField f = field;
				box.TextChanged += (s, e) => ApplyFilters();
				box.SelectedIndexChanged += (s, e) => ApplyFilters();
				filters.Controls.Add(new Label { Text = field.Name, AutoSize = true });
				filters.Controls.Add(box);
			}
			Controls.Add(Grid);
			Controls.Add(filters);
		}

		/// <summary>Keeps the points whose fields start with every filter's text.</summary>
		private void ApplyFilters()
		{
			IEnumerable<object> shown = items.Cast<object>();
			foreach (ComboBox box in filters.Controls.OfType<ComboBox>())
			{
				string text = box.Text;
				if (string.IsNullOrEmpty(text)) continue;
				string name = box.Name.Substring("filter".Length);
				shown = shown.Where(o => Convert.ToString(o.GetType().GetProperty(name)?.GetValue(o))?.StartsWith(text, StringComparison.OrdinalIgnoreCase) ?? false);
			}
			source.DataSource = new BindingList<object>(shown.ToList());
		}
	}

	public static class GTPSUtilityCommands
	{
		/// <summary>The drawing's blocks that carry a POINTNUMBER attribute; null when there are none.</summary>
		public static SelectionSet GetSelectionSet(Document doc)
		{
			PromptSelectionResult all = doc.Editor.SelectAll(new SelectionFilter(new[] { new TypedValue((int)DxfCode.Start, "INSERT") }));
			if (all.Status != PromptStatus.OK) return null;
			var ids = new List<ObjectId>();
			using (Transaction t = doc.TransactionManager.StartTransaction())
			{
				foreach (ObjectId id in all.Value.GetObjectIds())
				{
					var br = (BlockReference)t.GetObject(id, OpenMode.ForRead);
					if (br.AttributeCollection.Cast<ObjectId>().Any(a => ((AttributeReference)t.GetObject(a, OpenMode.ForRead)).Tag.ToUpperInvariant().Contains("POINTNUMBER")))
					{
						ids.Add(id);
					}
				}
				t.Commit();
			}
			return ids.Count == 0 ? null : SelectionSet.FromObjectIds(ids.ToArray());
		}

		/// <summary>The prefix and the trailing number of a point number.</summary>
		public static List<string> SplitPointNumber(string pointNumber) => LocationPoint.ParsePointString(pointNumber);

		/// <summary>Shows the panel in a palette window beside the drawing.</summary>
		public static void ShowPalette(PointTableBuilder panel)
		{
			var palette = new Form { Name = "PointPalette", Text = "Location Points", Width = 900, Height = 500, ShowInTaskbar = false };
			panel.Dock = DockStyle.Fill;
			palette.Controls.Add(panel);
			palette.Show();
		}
	}
}

namespace DRADATOR.Library
{
	public static class GTPLBINDINGLIBRARY
	{
		public static class gtplLibraryManager
		{
			/// <summary>A binding source over the points, for the point table.</summary>
			public static BindingSource BindingPoints(Document doc, List<LocationPoint> points) =>
				new BindingSource { DataSource = new BindingList<LocationPoint>(points) };
		}
	}
}

namespace DRADATOR.Models
{
	public static class GTPLMANUALC
	{
		public static string GTPLC_BUTTON_CHOICE_TEXT() => "Manual";
	}

	public static class GTPLAUTOC
	{
		public static string GTPLC_BUTTON_CHOICE_TEXT() => "Automated";
	}

	public static class GTPLQUESTIONYESNO
	{
		/// <summary>Asks the question with one button per choice; the chosen index, -1 when cancelled.</summary>
		public static int ANSWER_QUESTION(string question, string title, List<string> choices) =>
			Hangers.BlockSelectionDialogRunner.getKeyWordUsingWindowsForms(question, title, choices);
	}
}
