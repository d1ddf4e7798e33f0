using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Hangers
{
	/// <summary>
	/// The add-in's per-drawing key/value store: one Xrecord per key in the "VALRELIO_DATA"
	/// dictionary of the drawing's named-objects dictionary. Whole numbers are kept under group
	/// code 90, reals under 40, text under 1 and name lists as repeated 300 entries.
	/// </summary>
	public sealed partial class BlockDataReader
	{
		public const string DictionaryName = "VALRELIO_DATA";
		private const int IntCode = 90, RealCode = 40, TextCode = 1, ListCode = 300;

		private readonly Document document;

		public BlockDataReader(Document doc)
		{
			document = doc;
		}

		/// <summary>Every key of the store with its values.</summary>
		private Dictionary<string, TypedValue[]> ReadAll()
		{
			var all = new Dictionary<string, TypedValue[]>();
			Database db = document.Database;
			using (Transaction t = db.TransactionManager.StartTransaction())
			{
				var nod = (DBDictionary)t.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
				if (nod.Contains(DictionaryName))
				{
					var store = (DBDictionary)t.GetObject(nod.GetAt(DictionaryName), OpenMode.ForRead);
					foreach (DBDictionaryEntry e in store)
					{
						var x = (Xrecord)t.GetObject(e.Value, OpenMode.ForRead);
						all[e.Key] = x.Data?.AsArray() ?? new TypedValue[0];
					}
				}
				t.Commit();
			}
			return all;
		}

		/// <summary>Writes (or replaces) the values of each key; the lock is taken because commands run in the session context.</summary>
		private void WriteAll(IEnumerable<KeyValuePair<string, TypedValue[]>> values)
		{
			Database db = document.Database;
			using (document.LockDocument())
			using (Transaction t = db.TransactionManager.StartTransaction())
			{
				var nod = (DBDictionary)t.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
				DBDictionary store;
				if (nod.Contains(DictionaryName))
				{
					store = (DBDictionary)t.GetObject(nod.GetAt(DictionaryName), OpenMode.ForWrite);
				}
				else
				{
					nod.UpgradeOpen();
					store = new DBDictionary();
					nod.SetAt(DictionaryName, store);
					t.AddNewlyCreatedDBObject(store, true);
				}
				foreach (KeyValuePair<string, TypedValue[]> kv in values)
				{
					if (store.Contains(kv.Key))
					{
						var old = (Xrecord)t.GetObject(store.GetAt(kv.Key), OpenMode.ForWrite);
						old.Data = new ResultBuffer(kv.Value);
					}
					else
					{
						var x = new Xrecord { Data = new ResultBuffer(kv.Value) };
						store.SetAt(kv.Key, x);
						t.AddNewlyCreatedDBObject(x, true);
					}
				}
				t.Commit();
			}
		}

		private Dictionary<string, T> ReadSingles<T>(int code)
		{
			var d = new Dictionary<string, T>();
			foreach (var kv in ReadAll())
			{
				if (kv.Value.Length == 1 && kv.Value[0].TypeCode == code)
				{
					d[kv.Key] = (T)Convert.ChangeType(kv.Value[0].Value, typeof(T));
				}
			}
			return d;
		}

		private void WriteSingles<T>(Dictionary<string, T> values, int code) =>
			WriteAll(values.Select(kv => new KeyValuePair<string, TypedValue[]>(kv.Key, new[] { new TypedValue(code, kv.Value) })));

		private List<string> ReadList(string key) =>
			ReadAll().TryGetValue(key, out TypedValue[] v) ? v.Where(x => x.TypeCode == ListCode).Select(x => (string)x.Value).ToList() : new List<string>();

		private void WriteLists(Dictionary<string, List<string>> lists) =>
			WriteAll(lists.Select(kv => new KeyValuePair<string, TypedValue[]>(kv.Key, kv.Value.Select(s => new TypedValue(ListCode, s)).ToArray())));

		/// <summary>The stored value of one key, or an empty value of the asked type when nothing was stored.</summary>
		public TypedValue ReadValue(string key, TypeCode type)
		{
			if (ReadAll().TryGetValue(key, out TypedValue[] v) && v.Length > 0)
			{
				return v[0];
			}
			switch (type)
			{
				case TypeCode.Int16:
				case TypeCode.Int32:
				case TypeCode.Int64:
					return new TypedValue(IntCode, 0);
				case TypeCode.Double:
					return new TypedValue(RealCode, 0.0);
				default:
					return new TypedValue(TextCode, "");
			}
		}

		public void WriteValue(string key, TypedValue value) =>
			WriteAll(new[] { new KeyValuePair<string, TypedValue[]>(key, new[] { value }) });
	}
}
