using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Hangers
{
	/// <summary>Calls an AutoLISP function: the function name first, then its arguments as LISP values
	/// (5005 text, 5006 entity name, 5010 integer, 5001 real).</summary>
	public static partial class ObjectInfoQuery
	{
		public static ResultBuffer Invoke(object[] args)
		{
			var rb = new ResultBuffer();
			foreach (object a in args)
			{
				if (a is ObjectId id) rb.Add(new TypedValue(5006, id));
				else if (a is int i) rb.Add(new TypedValue(5010, i));
				else if (a is double d) rb.Add(new TypedValue(5001, d));
				else rb.Add(new TypedValue(5005, Convert.ToString(a)));
			}
			return Application.Invoke(rb);
		}
	}
}
