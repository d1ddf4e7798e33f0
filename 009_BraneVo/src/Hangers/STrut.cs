/*
 * Holds a catalog of dynamic block templates, together with plain data classes for drawing
 * parameters and hanger specifications. The BlockCatalog constructor fills Templates with eight
 * entries in a fixed order. Each entry records a block name, the dynamic property names that carry
 * heights, a height formula string, and the style property keys that apply. Nothing here reads a
 * block, evaluates a formula or fills the parameter lists; these types only carry values.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.DatabaseServices.Filters;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Windows;
namespace Hangers
{
	#region List
	internal sealed partial class BlockCatalog
	{
		/// <summary>
		/// Style property keys shared by several templates, so each key is spelled once and reused
		/// in the StyleKeys lists below.
		/// </summary>
		private const string myName1 = "STRUTSTYLE";
		private const string myName2 = "ANGLEIRONSTYLE";
		private const string myName3 = "RODSTYLE";
		private const string myName4 = "STRAPGAUGE"; // Strap Gauge
		private const string myName5 = "HANGERSTYLE";

		/// <summary>
		/// Starts out null and is created at the top of the constructor; the parameter lists below
		/// start empty and are not filled here.
		/// </summary>
		public List<BlockTemplate> Templates;
		public List<LengthParameter> LengthParams = new List<LengthParameter>();
		public List<PointParameter> PointParams = new List<PointParameter>();
		public List<DimensionParameter> DimensionParams = new List<DimensionParameter>();
		public List<RectangleParameter> RectangleParams = new List<RectangleParameter>();
		public List<OffsetParameter> OffsetParams = new List<OffsetParameter>();

		public BlockCatalog()
		{
			#region GTP_TRAPEZE_2LVL
			Templates = new List<BlockTemplate>();

			Templates.Add(new BlockTemplate("GTP_TRAPEZE_2LVL"));
			// Templates[Templates.Count - 1] is the template added on the line above, so each
			// region configures only its own entry as long as its Add comes first.
			Templates[Templates.Count - 1].HeightKeys.AddRange(new List<String> { "RODHEIGHT1", "RODHEIGHT2" });
			// Formula strings are stored as given, whether a bare number, "@HEIGHT" or a
			// comma-separated list; nothing in this catalog parses them.
			Templates[Templates.Count - 1].HeightFormula = ".7234";
			Templates[Templates.Count - 1].StyleKeys.AddRange(new List<String> { myName1, myName2, myName3 });
			#endregion

			#region GTP_TRAPEZE
			Templates.Add(new BlockTemplate("GTP_TRAPEZE"));
			Templates[Templates.Count - 1].HeightKeys.AddRange(new List<String> { "RODHEIGHT1", "RODHEIGHT2" });
			Templates[Templates.Count - 1].HeightFormula = ".7234";
			Templates[Templates.Count - 1].StyleKeys.AddRange(new List<String> { myName1, myName2, myName3 });
			#endregion

			#region GTP_STRAP
			Templates.Add(new BlockTemplate("GTP_STRAP"));
			Templates[Templates.Count - 1].HeightKeys.AddRange(new List<String> { "STRAPHEIGHT" });
			Templates[Templates.Count - 1].HeightFormula = "@HEIGHT";
			Templates[Templates.Count - 1].StyleKeys.AddRange(new List<String> { myName4 });
			#endregion

			#region GTP_STRAP_RECT1
			Templates.Add(new BlockTemplate("GTP_STRAP_RECT1"));
			Templates[Templates.Count - 1].HeightKeys.AddRange(new List<String> { "STRAPHEIGHT" });
			Templates[Templates.Count - 1].HeightFormula = "@HEIGHT";
			Templates[Templates.Count - 1].StyleKeys.AddRange(new List<String> { myName4 });
			#endregion

			#region GTP_STRAP_RECT2
			Templates.Add(new BlockTemplate("GTP_STRAP_RECT2"));
			Templates[Templates.Count - 1].HeightKeys.AddRange(new List<String> { "STRAPHEIGHT" });
			Templates[Templates.Count - 1].HeightFormula = "@HEIGHT";
			Templates[Templates.Count - 1].StyleKeys.AddRange(new List<String> { myName4 });
			#endregion

			#region GTP_STRAP_RND
			Templates.Add(new BlockTemplate("GTP_STRAP_RND"));
			Templates[Templates.Count - 1].HeightKeys.AddRange(new List<String> { "STRAPHEIGHT" });
			Templates[Templates.Count - 1].HeightFormula = "@HEIGHT";
			Templates[Templates.Count - 1].StyleKeys.AddRange(new List<String> { myName4 });
			#endregion

			#region GTP_CLEVIS
			Templates.Add(new BlockTemplate("GTP_CLEVIS"));
			Templates[Templates.Count - 1].HeightKeys.AddRange(new List<String> { "RODHEIGHT" });
			// This formula has three comma-separated parts, unlike the single-value formulas of
			// the other templates.
			Templates[Templates.Count - 1].HeightFormula = "1.0625,@HEIGHT,2.8480";
			Templates[Templates.Count - 1].StyleKeys.AddRange(new List<String> { myName5, myName3 });
			#endregion

			#region GTP_RODSTRAP
			Templates.Add(new BlockTemplate("GTP_RODSTRAP"));
			Templates[Templates.Count - 1].HeightKeys.AddRange(new List<String> { "RODHEIGHT1", "RODHEIGHT2" });
			Templates[Templates.Count - 1].HeightFormula = ".7231";
			Templates[Templates.Count - 1].StyleKeys.AddRange(new List<String> { myName5, myName3 });
			#endregion
		}
	}

	/// <summary>
	/// The constructor creates every list empty, so callers can AddRange or Add without null
	/// checks; no catalog entry adds anything to SpareKeys.
	/// </summary>
	internal sealed class BlockTemplate
	{
		public string Name; // Block name
		public List<BlockReference> BlockRefs; // Block references of this block

		public List<String> HeightKeys; // Names of the Dynamic Properties in these Blocks
		public List<String> SpareKeys;
		public List<String> StyleKeys;

		public string HeightFormula;

		public BlockTemplate(String name)
		{
			Name = name;
			BlockRefs = new List<BlockReference>();
			HeightKeys = new List<String>();
			SpareKeys = new List<String>();
			StyleKeys = new List<String>();
		}
	}

	/// <summary>
	/// Label defaults to an empty string and Scale to 1 for every parameter kind that derives from
	/// this class.
	/// </summary>
	internal class ParameterBase
	{
		public String Label = "";
		public int Scale = 1;
	}

	internal sealed class LengthParameter : ParameterBase
	{
		public double Length;
	}

	internal sealed class PointParameter : ParameterBase
	{
		public double X;
		public double Y;
		public double Z;
	}

	internal sealed class DimensionParameter : ParameterBase
	{
		public double Primary;
		public double Secondary;
		public double Tertiary;
	}

	internal sealed class RectangleParameter : ParameterBase
	{
		public double FirstEdge;
		public double SecondEdge;
		public double ThirdEdge;
		public double FourthEdge;
	}

	internal sealed class OffsetParameter : ParameterBase
	{
		public double Offset;
	}

	internal sealed class RangeParameter : ParameterBase
	{
		public double Start;
		public double End;
	}
	#endregion

	/// <summary>
	/// A named list of HangerSpec that adds no members of its own.
	/// </summary>
	public sealed class ThreadSpecList : List<HangerSpec>
	{
	}

	/// <summary>
	/// A mutable hanger description whose properties are straight pass-throughs to backing fields
	/// with no validation. A new instance has zero size and elevation, is not rotated, has spacing
	/// 2, and carries the thread name "AllThread Rod" and kind "Hanger". Clearance stays 0 by
	/// default and Profile stays null until a caller assigns them.
	/// </summary>
	public class HangerSpec
	{
		private double elevation;

		private double spacing;

		private bool isRotated;

		private double width;
		private double depth;
		private double clearance;
		private double length;

		private String threadName;

		private String kind;

		public PipeHangerTable Profile;

		public HangerSpec()
		{
			width = 0D;
			length = 0D;
			depth = 0D;

			isRotated = false;

			spacing = 2;

			// These three go through their properties instead of the fields, which has the same
			// effect because the setters only store the value.
			Elevation = 0D;
			ThreadName = "AllThread Rod";

			Kind = "Hanger";
		}

		public double Elevation { get => elevation; set => elevation = value; }
		public double Spacing { get => spacing; set => spacing = value; }
		public bool IsRotated { get => isRotated; set => isRotated = value; }
		public double Width { get => width; set => width = value; }
		public double Depth { get => depth; set => depth = value; }
		public double Clearance { get => clearance; set => clearance = value; }
		public double Length { get => length; set => length = value; }
		public string ThreadName { get => threadName; set => threadName = value; }
		public string Kind { get => kind; set => kind = value; }
	}
}
