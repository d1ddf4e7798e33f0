using System;
using System.Collections.Generic;
using JalreTec;

namespace DRADATOR.Presenter.FabricationData
{
	/// <summary>The rows of a hanger BOM table: one item per hanger type and spacing, counted in NoOfHanger.</summary>
	public class HangerBomList
	{
		protected readonly List<DuctHangerItem> items = new List<DuctHangerItem>();

		public void Add(DuctHangerItem item) => items.Add(item);
		public int GetCount() => items.Count;
		public void AddItem(int index, int count) => items[index].NoOfHanger += count;
		public void SetDistance(int index, double distance) => items[index].Spacing = distance;
		public List<DuctHangerItem> GetItems() => items;

		/// <summary>Orders the rows by one column of the table (Tables.Columns).</summary>
		public void Sort(int column) => items.Sort((a, b) => string.CompareOrdinal(Tables.Row(a)[column], Tables.Row(b)[column]));
	}

	public sealed class TrapezeHangerList : HangerBomList
	{
		public int GetItem(string serial, double distance) => items.FindIndex(x => x.serial == serial && x.Spacing == distance);
	}

	public sealed class StrapHangerList : HangerBomList
	{
		public int GetItem(string group, string serial, double distance) => items.FindIndex(x => x.group == group && x.serial == serial && x.Spacing == distance);
	}

	public sealed class RodHangerList : HangerBomList
	{
		public int GetItem(string group, string serial) => items.FindIndex(x => x.group == group && x.serial == serial);
	}

	public sealed class WireHangerList : HangerBomList
	{
		/// <summary>The row of the hanger whose HS-1-Hanger parameter has this value.</summary>
		public int GetItem(string hanger) => items.FindIndex(x => x.GetParameterValue("HS-1-Hanger") == hanger);
	}

	public sealed class GeneralPointList : HangerBomList
	{
		public int GetItem(string group) => items.FindIndex(x => x.group == group);
	}
}
