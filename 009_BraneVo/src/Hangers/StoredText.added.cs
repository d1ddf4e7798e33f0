using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;

namespace Hangers
{
	/// <summary>A text value of the drawing's store as a one-name list; null when none is stored.</summary>
	internal static class StoredText
	{
		public static List<string> Read(Document doc, string key)
		{
			new BlockDataReader(doc).GetTextValues().TryGetValue(key, out string value);
			return string.IsNullOrEmpty(value) ? null : new List<string> { value };
		}
	}

	/// <summary>The point descriptions kept in the drawing's store; null when none are stored.</summary>
	public static class DescriptionTextReader
	{
		public static List<string> Read(Document doc)
		{
			List<string> list = new BlockDataReader(doc).DescriptionList;
			return list.Count == 0 ? null : list;
		}
	}

	/// <summary>The sheet title kept in the drawing's store.</summary>
	public static class SheetTextReader
	{
		public static List<string> Read(Document doc) => StoredText.Read(doc, BlockDataReader.SheetTitleKey);
	}

	/// <summary>The client name kept in the drawing's store.</summary>
	public static class ClientTextReader
	{
		public static List<string> Read(Document doc) => StoredText.Read(doc, BlockDataReader.ClientNameKey);
	}

	/// <summary>The contract (project number) kept in the drawing's store.</summary>
	public static class ContractTextReader
	{
		public static List<string> Read(Document doc) => StoredText.Read(doc, BlockDataReader.ProjectNumberKey);
	}
}
