using System.Collections.Generic;

namespace Hangers
{
	/// <summary>The drawing side of the hanger-spacing dialog: the table layers and the table list.</summary>
	public sealed partial class HangerProject
	{
		private ProgressLogger _logger;

		/// <summary>The support-table names the dialog lists.</summary>
		public List<string> TableNames = new List<string>();

		/// <summary>Creates the table's layer in the drawing when it is missing.</summary>
		public void UpdateLayers(string tableName)
		{
			BlockInserter.EnsureLayer(_document, tableName);
			_logger.Log("Layer ready: " + tableName);
		}

		/// <summary>Starts the table choice at the first table and its first variant.</summary>
		public void Setpopuplocation()
		{
			_tableIndex = 0;
			_tableVariant = 0;
		}

		public void FillListText()
		{
			TableNames = new List<string> { PipeHangerTable, CopperHangerTable, Pvc40HangerTable, Pvc80HangerTable, PexHangerTable, RectHangerTable, RoundHangerTable, OvalHangerTable };
		}

		/// <summary>Keeps the chosen table inside the list.</summary>
		public void setSelection()
		{
			if (_tableIndex < 0 || _tableIndex >= TableNames.Count) _tableIndex = 0;
		}
	}
}
