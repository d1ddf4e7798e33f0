/*
 * Defines a DataTable whose columns depend on a hanger kind, and a list type whose static getters
 * read embedded XML resources into rows of pipe size, water spacing, vapor spacing and rod size.
 * PipeHangerTable picks one of four column layouts from HangerTableKind, sets the table name and
 * two flags, and then calls a matching LoadSteel method. Each PipeHangerCatalog getter checks its
 * own static field. When that field is null, it parses the named resource into a new catalog and
 * returns it. If reading or parsing throws, it returns the field's current value instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Xml;
using VALRELIO_Library;

namespace ValrelioData
{
	public sealed partial class PipeHangerTable : DataTable
	{
		/// <summary>
		/// Context passed to the STEEL0/STEEL1 constructor. The other two constructors never set
		/// it, so it stays null for tables built through them.
		/// </summary>
		private HangerTableContext fieldContext;
		/// <summary>
		/// Integer passed as HangerRating and exposed through the Revision property.
		/// </summary>
		private int fieldHangerRating;
		/// <summary>
		/// Flag passed as PipeSelection and exposed through the IsActive property.
		/// </summary>
		private bool fieldSel;

		/// <summary>
		/// Builds only the column layout for the given kind, with no table name, flags, context or
		/// rows. This covers all four kinds, so it is the one constructor that gives any kind its
		/// columns.
		/// </summary>
		public PipeHangerTable(HangerTableKind HangerType)
		{
			// A kind outside these four cases matches no branch and leaves the table with no
			// columns. STEEL0 and STEEL1 share the same six-column layout.
			switch (HangerType)
			{
				case HangerTableKind.STEEL0:
					this.Columns.Add("Pipe Size", typeof(double));
					this.Columns.Add("Water Spacing", typeof(double));
					this.Columns.Add("Vapor Spacing", typeof(double));
					this.Columns.Add("Rod Size", typeof(double));
					this.Columns.Add("Hanger Style", typeof(string));
					this.Columns.Add("Rod Style", typeof(string));
					break;
				case HangerTableKind.STEEL1:
					this.Columns.Add("Pipe Size", typeof(double));
					this.Columns.Add("Water Spacing", typeof(double));
					this.Columns.Add("Vapor Spacing", typeof(double));
					this.Columns.Add("Rod Size", typeof(double));
					this.Columns.Add("Hanger Style", typeof(string));
					this.Columns.Add("Rod Style", typeof(string));
					break;
				case HangerTableKind.STEEL2:
					// STEEL2 keys on a "P/2" column instead of a pipe size. It has one Spacing
					// column and a boolean Trapeze column, and names the style column "Strut
					// Style".
					this.Columns.Add("P/2", typeof(double));
					this.Columns.Add("Strap Gauge", typeof(double));
					this.Columns.Add("Strap Width", typeof(double));
					this.Columns.Add("Wire/Rod Size", typeof(double));
					this.Columns.Add("Trapeze", typeof(bool));
					this.Columns.Add("Spacing", typeof(double));
					this.Columns.Add("Strut Style", typeof(string));
					this.Columns.Add("Rod Style", typeof(string));
					break;
				case HangerTableKind.STEEL3:
					// STEEL3 is the widest layout at ten columns. It has an int "Number Reqd" and
					// a boolean "Rod Reqd", so rows added to it must supply values that convert to
					// those types.
					this.Columns.Add("Diameter", typeof(double));
					this.Columns.Add("Strap Gauge", typeof(double));
					this.Columns.Add("Strap Width", typeof(double));
					this.Columns.Add("Wire Size", typeof(double));
					this.Columns.Add("Rod Size", typeof(double));
					this.Columns.Add("Number Reqd", typeof(int));
					this.Columns.Add("Rod Reqd", typeof(bool));
					this.Columns.Add("Spacing", typeof(double));
					this.Columns.Add("Hanger Style", typeof(string));
					this.Columns.Add("Rod Style", typeof(string));
					break;
			}
		}

		/// <summary>
		/// Sets the name, rating, selection flag and context, then builds columns and loads rows
		/// for STEEL0 or STEEL1 only. Passing STEEL2 or STEEL3 here leaves the table named but with
		/// no columns and no rows.
		/// </summary>
		public PipeHangerTable(string Name, int HangerRating, HangerTableKind HangerType, bool PipeSelection, HangerTableContext Context)
		{
			this.TableName = Name;
			this.fieldHangerRating = HangerRating;
			this.fieldSel = PipeSelection;
			this.fieldContext = Context;
			// Columns are added before the Load call in each branch, so any rows that method adds
			// can be matched to the column names and types already defined.
			switch (HangerType)
			{
				case HangerTableKind.STEEL0:
					this.Columns.Add("Pipe Size", typeof(double));
					this.Columns.Add("Water Spacing", typeof(double));
					this.Columns.Add("Vapor Spacing", typeof(double));
					this.Columns.Add("Rod Size", typeof(double));
					this.Columns.Add("Hanger Style", typeof(string));
					this.Columns.Add("Rod Style", typeof(string));
					// The break here and the return in the STEEL1 branch both end the constructor,
					// because nothing follows the switch.
					this.LoadSteel0();
					break;
				case HangerTableKind.STEEL1:
					this.Columns.Add("Pipe Size", typeof(double));
					this.Columns.Add("Water Spacing", typeof(double));
					this.Columns.Add("Vapor Spacing", typeof(double));
					this.Columns.Add("Rod Size", typeof(double));
					this.Columns.Add("Hanger Style", typeof(string));
					this.Columns.Add("Rod Style", typeof(string));
					// LoadSteel1 runs with fieldContext already assigned, since the context is
					// stored before the switch.
					this.LoadSteel1();
					return;
			}
		}

		/// <summary>
		/// Counterpart for STEEL2 and STEEL3, with no context argument, so fieldContext keeps its
		/// default of null. STEEL0 or STEEL1 passed here match no case and give a named table with
		/// no columns.
		/// </summary>
		public PipeHangerTable(string Name, int HangerRating, HangerTableKind HangerType, bool PipeSelection)
		{
			this.TableName = Name;
			this.fieldHangerRating = HangerRating;
			this.fieldSel = PipeSelection;
			switch (HangerType)
			{
				case HangerTableKind.STEEL2:
					this.Columns.Add("P/2", typeof(double));
					this.Columns.Add("Strap Gauge", typeof(double));
					this.Columns.Add("Strap Width", typeof(double));
					this.Columns.Add("Wire/Rod Size", typeof(double));
					this.Columns.Add("Trapeze", typeof(bool));
					this.Columns.Add("Spacing", typeof(double));
					this.Columns.Add("Strut Style", typeof(string));
					this.Columns.Add("Rod Style", typeof(string));
					// Called only after all eight STEEL2 columns exist.
					this.LoadSteel2();
					return;
				case HangerTableKind.STEEL3:
					this.Columns.Add("Diameter", typeof(double));
					this.Columns.Add("Strap Gauge", typeof(double));
					this.Columns.Add("Strap Width", typeof(double));
					this.Columns.Add("Wire Size", typeof(double));
					this.Columns.Add("Rod Size", typeof(double));
					this.Columns.Add("Number Reqd", typeof(int));
					this.Columns.Add("Rod Reqd", typeof(bool));
					this.Columns.Add("Spacing", typeof(double));
					this.Columns.Add("Hanger Style", typeof(string));
					this.Columns.Add("Rod Style", typeof(string));
					// Called only after all ten STEEL3 columns exist, in the same order as the
					// schema-only constructor.
					this.LoadSteel3();
					return;
			}
		}

		/// <summary>
		/// Hidden keeps the Windows Forms designer from writing this property into generated
		/// initialisation code. Its value comes only from the constructors or from code that sets
		/// it at run time.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Revision
		{
			get
			{
				return this.fieldHangerRating;
			}
			set
			{
				this.fieldHangerRating = value;
			}
		}

		/// <summary>
		/// Hidden for the same reason as Revision. The flag has no effect inside this class beyond
		/// being stored and read back.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsActive
		{
			get
			{
				return this.fieldSel;
			}
			set
			{
				this.fieldSel = value;
			}
		}
	}

	/// <summary>
	/// Typed list of PipeHangerRow. Instances come only from the static getters below, because the
	/// constructor is private.
	/// </summary>
	public sealed class PipeHangerCatalog : List<PipeHangerRow>
	{
		/// <summary>
		/// Private, so code outside this class cannot create an empty catalog and must go through a
		/// getter.
		/// </summary>
		private PipeHangerCatalog()
		{
		}

		/// <summary>
		/// Reads the STEEL0 resource into a new catalog whenever _STEEL0List is null. Each such
		/// call parses the XML again and returns a separate list, so a caller that changes the
		/// returned list does not affect later calls.
		/// </summary>
		public static PipeHangerCatalog Steel0Hangers
		{
			get
			{
				// Only a null field triggers loading. If the field held a list, it would be
				// returned as is without reading the resource.
				bool flag = PipeHangerCatalog._STEEL0List == null;
				if (flag)
				{
					try
					{
						// XmlDocument.Load throws XmlException on malformed XML. The catch below
						// absorbs that, so a bad resource shows up to callers as the field's
						// value, not as an exception.
						XmlDocument xmlDocument = new XmlDocument();
						xmlDocument.Load(PipeHangerCatalog._ResTable.GetManifestResourceStream("VALRELIO_Library.DataTables.STEEL0.xml"));
						PipeHangerCatalog empty = new PipeHangerCatalog();
						// The XPath selects PipeHanger elements directly under a PipeHangers root.
						// A document with another root or no such elements gives an empty catalog,
						// not null.
						foreach (XmlNode xmlNode in xmlDocument.SelectNodes("/PipeHangers/PipeHanger"))
						{
							// Only the four numeric members are filled from XML. Any other members
							// of PipeHangerRow keep their defaults.
							PipeHangerRow item = new PipeHangerRow();
							double num;
							// TryParse uses the invariant culture and leaves num at 0 when the text
							// does not parse, so a malformed value becomes a 0 entry rather than
							// an error.
							double.TryParse(xmlNode.SelectSingleNode("Pipe_Size").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							// SelectSingleNode returns null when the child element is missing, and
							// reading InnerText on null throws NullReferenceException. One
							// PipeHanger without Pipe_Size, Water, Vapor or Rod_Size therefore
							// abandons the whole load, including rows already added.
							item.Pipe_Size = num;
							// With Float plus AllowThousands, text like "1,250.5" parses to
							// 1250.5, and an exponent like "2.5E1" gives 25. A comma used as a
							// decimal separator is read as a group separator, so "2,5" parses to
							// 25.
							double.TryParse(xmlNode.SelectSingleNode("Water").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Water = num;
							double.TryParse(xmlNode.SelectSingleNode("Vapor").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Vapor = num;
							double.TryParse(xmlNode.SelectSingleNode("Rod_Size").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Rod_Size = num;
							// Rows keep the document order of the PipeHanger elements. Nothing
							// here sorts them or drops duplicate pipe sizes.
							empty.Add(item);
						}
						return empty;
					}
					catch (Exception ex)
					{
					}
				}
				// Reached only when the field was not null, or after the try block threw. In the
				// second case the result is whatever the field holds, null while it is unset.
				return PipeHangerCatalog._STEEL0List;
			}
		}

		/// <summary>
		/// Checks _STEEL1List but reads the STEEL2 resource. Its result therefore depends on the
		/// STEEL1 field and the STEEL2 file together.
		/// </summary>
		public static PipeHangerCatalog Steel2Hangers
		{
			get
			{
				// When _STEEL1List holds a list, that list is returned and the STEEL2 resource is
				// not opened.
				bool flag = PipeHangerCatalog._STEEL1List == null;
				if (flag)
				{
					try
					{
						XmlDocument xmlDocument = new XmlDocument();
						xmlDocument.Load(PipeHangerCatalog._ResTable.GetManifestResourceStream("VALRELIO_Library.DataTables.STEEL2.xml"));
						PipeHangerCatalog empty = new PipeHangerCatalog();
						foreach (XmlNode xmlNode in xmlDocument.SelectNodes("/PipeHangers/PipeHanger"))
						{
							PipeHangerRow item = new PipeHangerRow();
							double num;
							double.TryParse(xmlNode.SelectSingleNode("Pipe_Size").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Pipe_Size = num;
							double.TryParse(xmlNode.SelectSingleNode("Water").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Water = num;
							double.TryParse(xmlNode.SelectSingleNode("Vapor").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Vapor = num;
							double.TryParse(xmlNode.SelectSingleNode("Rod_Size").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Rod_Size = num;
							empty.Add(item);
						}
						return empty;
					}
					catch (Exception ex)
					{
					}
				}
				// After a load failure this returns _STEEL1List, which is null unless it has been
				// assigned.
				return PipeHangerCatalog._STEEL1List;
			}
		}

		/// <summary>
		/// Reads the same STEEL2 resource as Steel2Hangers but is gated on _STEEL2List. While both
		/// fields are null, the two getters produce separate lists with the same content.
		/// </summary>
		public static PipeHangerCatalog Steel2AltHangers
		{
			get
			{
				bool flag = PipeHangerCatalog._STEEL2List == null;
				if (flag)
				{
					try
					{
						XmlDocument xmlDocument = new XmlDocument();
						// The resource name has to match the embedded name exactly. A mismatch
						// makes the load fail, and the getter falls back to the field value.
						xmlDocument.Load(PipeHangerCatalog._ResTable.GetManifestResourceStream("VALRELIO_Library.DataTables.STEEL2.xml"));
						PipeHangerCatalog empty = new PipeHangerCatalog();
						foreach (XmlNode xmlNode in xmlDocument.SelectNodes("/PipeHangers/PipeHanger"))
						{
							PipeHangerRow item = new PipeHangerRow();
							double num;
							double.TryParse(xmlNode.SelectSingleNode("Pipe_Size").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Pipe_Size = num;
							double.TryParse(xmlNode.SelectSingleNode("Water").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Water = num;
							double.TryParse(xmlNode.SelectSingleNode("Vapor").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Vapor = num;
							double.TryParse(xmlNode.SelectSingleNode("Rod_Size").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Rod_Size = num;
							empty.Add(item);
						}
						return empty;
					}
					catch (Exception ex)
					{
					}
				}
				// Returns _STEEL2List after a failed load, which is null while unset.
				return PipeHangerCatalog._STEEL2List;
			}
		}

		/// <summary>
		/// Same parsing steps over the STEEL3 resource, gated on _STEEL3List. The rows carry only
		/// the four shared numeric values, not the ten-column STEEL3 layout that PipeHangerTable
		/// defines.
		/// </summary>
		public static PipeHangerCatalog Steel3Hangers
		{
			get
			{
				bool flag = PipeHangerCatalog._STEEL3List == null;
				if (flag)
				{
					try
					{
						XmlDocument xmlDocument = new XmlDocument();
						// A resource without the /PipeHangers/PipeHanger structure still loads,
						// but it yields an empty catalog.
						xmlDocument.Load(PipeHangerCatalog._ResTable.GetManifestResourceStream("VALRELIO_Library.DataTables.STEEL3.xml"));
						PipeHangerCatalog empty = new PipeHangerCatalog();
						foreach (XmlNode xmlNode in xmlDocument.SelectNodes("/PipeHangers/PipeHanger"))
						{
							PipeHangerRow item = new PipeHangerRow();
							double num;
							double.TryParse(xmlNode.SelectSingleNode("Pipe_Size").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Pipe_Size = num;
							double.TryParse(xmlNode.SelectSingleNode("Water").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Water = num;
							double.TryParse(xmlNode.SelectSingleNode("Vapor").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Vapor = num;
							double.TryParse(xmlNode.SelectSingleNode("Rod_Size").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Rod_Size = num;
							empty.Add(item);
						}
						return empty;
					}
					catch (Exception e)
					{
					}
				}
				// Null after a failed load while _STEEL3List is unset.
				return PipeHangerCatalog._STEEL3List;
			}
		}

		/// <summary>
		/// Parses the COPPER0 resource into a new catalog while _COPPER0List is null. The element
		/// names and parse rules are the same as for the steel getters.
		/// </summary>
		public static PipeHangerCatalog Copper0Hangers
		{
			get
			{
				bool flag = PipeHangerCatalog._COPPER0List == null;
				if (flag)
				{
					try
					{
						XmlDocument xmlDocument = new XmlDocument();
						xmlDocument.Load(PipeHangerCatalog._ResTable.GetManifestResourceStream("VALRELIO_Library.DataTables.COPPER0.xml"));
						PipeHangerCatalog empty = new PipeHangerCatalog();
						foreach (XmlNode xmlNode in xmlDocument.SelectNodes("/PipeHangers/PipeHanger"))
						{
							PipeHangerRow item = new PipeHangerRow();
							double num;
							double.TryParse(xmlNode.SelectSingleNode("Pipe_Size").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Pipe_Size = num;
							// An empty Water element trims to an empty string, which TryParse
							// rejects, so that row gets 0 for Water and the load goes on.
							double.TryParse(xmlNode.SelectSingleNode("Water").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Water = num;
							double.TryParse(xmlNode.SelectSingleNode("Vapor").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Vapor = num;
							double.TryParse(xmlNode.SelectSingleNode("Rod_Size").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Rod_Size = num;
							empty.Add(item);
						}
						return empty;
					}
					catch (Exception ex)
					{
					}
				}
				return PipeHangerCatalog._COPPER0List;
			}
		}

		/// <summary>
		/// Same process over the COPPER1 resource, gated on _COPPER1List.
		/// </summary>
		public static PipeHangerCatalog Copper1Hangers
		{
			get
			{
				bool flag = PipeHangerCatalog._COPPER1List == null;
				if (flag)
				{
					try
					{
						XmlDocument xmlDocument = new XmlDocument();
						xmlDocument.Load(PipeHangerCatalog._ResTable.GetManifestResourceStream("VALRELIO_Library.DataTables.COPPER1.xml"));
						PipeHangerCatalog empty = new PipeHangerCatalog();
						foreach (XmlNode xmlNode in xmlDocument.SelectNodes("/PipeHangers/PipeHanger"))
						{
							PipeHangerRow item = new PipeHangerRow();
							double num;
							double.TryParse(xmlNode.SelectSingleNode("Pipe_Size").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Pipe_Size = num;
							double.TryParse(xmlNode.SelectSingleNode("Water").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Water = num;
							double.TryParse(xmlNode.SelectSingleNode("Vapor").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Vapor = num;
							double.TryParse(xmlNode.SelectSingleNode("Rod_Size").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Rod_Size = num;
							// Each successfully parsed element adds exactly one row. For example,
							// three PipeHanger elements give a catalog of three rows.
							empty.Add(item);
						}
						return empty;
					}
					catch (Exception ex)
					{
					}
				}
				return PipeHangerCatalog._COPPER1List;
			}
		}

		/// <summary>
		/// Same process over the COPPER2 resource, gated on _COPPER2List.
		/// </summary>
		public static PipeHangerCatalog Copper2Hangers
		{
			get
			{
				bool flag = PipeHangerCatalog._COPPER2List == null;
				if (flag)
				{
					try
					{
						XmlDocument xmlDocument = new XmlDocument();
						xmlDocument.Load(PipeHangerCatalog._ResTable.GetManifestResourceStream("VALRELIO_Library.DataTables.COPPER2.xml"));
						PipeHangerCatalog empty = new PipeHangerCatalog();
						foreach (XmlNode xmlNode in xmlDocument.SelectNodes("/PipeHangers/PipeHanger"))
						{
							PipeHangerRow item = new PipeHangerRow();
							double num;
							double.TryParse(xmlNode.SelectSingleNode("Pipe_Size").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Pipe_Size = num;
							double.TryParse(xmlNode.SelectSingleNode("Water").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Water = num;
							double.TryParse(xmlNode.SelectSingleNode("Vapor").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Vapor = num;
							double.TryParse(xmlNode.SelectSingleNode("Rod_Size").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Rod_Size = num;
							empty.Add(item);
						}
						return empty;
					}
					catch (Exception ex)
					{
					}
				}
				// Returns null after a failure while _COPPER2List is unset, so callers iterating
				// the result must allow for null.
				return PipeHangerCatalog._COPPER2List;
			}
		}

		/// <summary>
		/// Reads the PVC40 resource while _PVC40List is null. The returned list is a fresh instance
		/// on each such call.
		/// </summary>
		public static PipeHangerCatalog Pvc40Hangers
		{
			get
			{
				bool flag = PipeHangerCatalog._PVC40List == null;
				if (flag)
				{
					try
					{
						XmlDocument xmlDocument = new XmlDocument();
						xmlDocument.Load(PipeHangerCatalog._ResTable.GetManifestResourceStream("VALRELIO_Library.DataTables.PVC40.xml"));
						PipeHangerCatalog empty = new PipeHangerCatalog();
						foreach (XmlNode xmlNode in xmlDocument.SelectNodes("/PipeHangers/PipeHanger"))
						{
							PipeHangerRow item = new PipeHangerRow();
							double num;
							double.TryParse(xmlNode.SelectSingleNode("Pipe_Size").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Pipe_Size = num;
							double.TryParse(xmlNode.SelectSingleNode("Water").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Water = num;
							double.TryParse(xmlNode.SelectSingleNode("Vapor").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Vapor = num;
							// Rod_Size is parsed last, so a row missing only this element still
							// throws and discards the whole catalog built so far.
							double.TryParse(xmlNode.SelectSingleNode("Rod_Size").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Rod_Size = num;
							empty.Add(item);
						}
						return empty;
					}
					catch (Exception ex)
					{
					}
				}
				return PipeHangerCatalog._PVC40List;
			}
		}

		/// <summary>
		/// Reads the PVC80 resource while _PVC80List is null, using the same four-field mapping.
		/// </summary>
		public static PipeHangerCatalog Pvc80Hangers
		{
			get
			{
				bool flag = PipeHangerCatalog._PVC80List == null;
				if (flag)
				{
					try
					{
						XmlDocument xmlDocument = new XmlDocument();
						xmlDocument.Load(PipeHangerCatalog._ResTable.GetManifestResourceStream("VALRELIO_Library.DataTables.PVC80.xml"));
						PipeHangerCatalog empty = new PipeHangerCatalog();
						foreach (XmlNode xmlNode in xmlDocument.SelectNodes("/PipeHangers/PipeHanger"))
						{
							PipeHangerRow item = new PipeHangerRow();
							double num;
							double.TryParse(xmlNode.SelectSingleNode("Pipe_Size").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Pipe_Size = num;
							double.TryParse(xmlNode.SelectSingleNode("Water").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Water = num;
							double.TryParse(xmlNode.SelectSingleNode("Vapor").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Vapor = num;
							double.TryParse(xmlNode.SelectSingleNode("Rod_Size").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Rod_Size = num;
							empty.Add(item);
						}
						return empty;
					}
					catch (Exception ex)
					{
					}
				}
				// Null after a failure while _PVC80List is unset.
				return PipeHangerCatalog._PVC80List;
			}
		}

		/// <summary>
		/// Reads the PEX0 resource while _PEX0List is null. Like every getter here, it depends on
		/// the row elements being named exactly Pipe_Size, Water, Vapor and Rod_Size.
		/// </summary>
		public static PipeHangerCatalog Pex0Hangers
		{
			get
			{
				bool flag = PipeHangerCatalog._PEX0List == null;
				if (flag)
				{
					try
					{
						XmlDocument xmlDocument = new XmlDocument();
						xmlDocument.Load(PipeHangerCatalog._ResTable.GetManifestResourceStream("VALRELIO_Library.DataTables.PEX0.xml"));
						PipeHangerCatalog empty = new PipeHangerCatalog();
						foreach (XmlNode xmlNode in xmlDocument.SelectNodes("/PipeHangers/PipeHanger"))
						{
							PipeHangerRow item = new PipeHangerRow();
							double num;
							double.TryParse(xmlNode.SelectSingleNode("Pipe_Size").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Pipe_Size = num;
							double.TryParse(xmlNode.SelectSingleNode("Water").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Water = num;
							double.TryParse(xmlNode.SelectSingleNode("Vapor").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Vapor = num;
							double.TryParse(xmlNode.SelectSingleNode("Rod_Size").InnerText.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out num);
							item.Rod_Size = num;
							empty.Add(item);
						}
						return empty;
					}
					catch (Exception ex)
					{
					}
				}
				// Null after a failure while _PEX0List is unset.
				return PipeHangerCatalog._PEX0List;
			}
		}

		/// <summary>
		/// Resource names passed to GetManifestResourceStream must match the embedded names in this
		/// assembly exactly, including the VALRELIO_Library.DataTables prefix and case.
		/// </summary>
		private static System.Reflection.Assembly _ResTable = System.Reflection.Assembly.GetAssembly(typeof(ResTableClass));

		/// <summary>
		/// Each getter checks one of these static fields, and all of them start as null. While a
		/// field is null, its getter re-reads the resource on every call. A non-null value would be
		/// returned directly and would also be the fallback after a failed load.
		/// </summary>
		private static PipeHangerCatalog _STEEL0List = null;

		private static PipeHangerCatalog _STEEL1List = null;

		private static PipeHangerCatalog _STEEL2List = null;

		private static PipeHangerCatalog _STEEL3List = null;

		private static PipeHangerCatalog _COPPER0List = null;

		private static PipeHangerCatalog _COPPER1List = null;

		private static PipeHangerCatalog _COPPER2List = null;

		private static PipeHangerCatalog _PVC40List = null;

		private static PipeHangerCatalog _PVC80List = null;

		/// <summary>
		/// Checked and returned by Pex0Hangers.
		/// </summary>
		private static PipeHangerCatalog _PEX0List = null;
	}
}
