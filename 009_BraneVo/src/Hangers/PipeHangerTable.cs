/*
 * Builds a DataTable whose column set depends on the pipe hanger shape. Trapeze and Cantilieve
 * share one six-column layout, Clevis has eight columns and Riser has ten. The constructor that
 * takes only a shape creates the empty schema. The named constructors also store a table name, a
 * revision number and a custom flag, then call a shape-specific Load method that runs after the
 * columns exist. A shape that a constructor's switch does not handle leaves the table with no
 * columns and raises no error.
 */
using System;
using System.ComponentModel;
using System.Data;

namespace Hangers
{
    public sealed partial class PipeHangerTable:DataTable
    {
        /// <summary>
        /// Creates columns only: there are no rows and no table name, and iAddOrRevise, bDI and
        /// pStrutConfigSource keep their default values.
        /// </summary>
        public PipeHangerTable(PipeShapeKind StrutStyle)
        {
            switch (StrutStyle)
            {
                // Trapeze layout in order: Pipe Size, Water Spacing, Vapor Spacing and Rod Size as
                // doubles, then Hanger Style and Rod Style as strings.
                case PipeShapeKind.Trapeze:

                    DataColumn DTC_PipeSize=new DataColumn("Pipe Size", typeof(double));
                    DataColumn DTC_WaterSpacing = new DataColumn("Water Spacing", typeof(double));
                    DataColumn DTC_VaporSpacing = new DataColumn("Vapor Spacing", typeof(double));
                    DataColumn DTC_Rodsize = new DataColumn("Rod Size", typeof(double));
                    DataColumn DTC_HangerStyle = new DataColumn("Hanger Style", typeof(string));
                    DataColumn DTC_RodStyle = new DataColumn("Rod Style", typeof(string));
                    

                    this.Columns.Add(DTC_PipeSize);
                    this.Columns.Add(DTC_WaterSpacing);
                    this.Columns.Add(DTC_VaporSpacing);
                    this.Columns.Add(DTC_Rodsize);
                    this.Columns.Add(DTC_HangerStyle);
                    this.Columns.Add(DTC_RodStyle);

                    break;

                // Cantilieve uses the same names, types and order as Trapeze, so code that reads
                // columns by name or index works on either table.
                case PipeShapeKind.Cantilieve:


                    DataColumn DTC_PipeSize1 = new DataColumn("Pipe Size", typeof(double));
                    DataColumn DTC_WaterSpacing1 = new DataColumn("Water Spacing", typeof(double));
                    DataColumn DTC_VaporSpacing1 = new DataColumn("Vapor Spacing", typeof(double));
                    DataColumn DTC_Rodsize1 = new DataColumn("Rod Size", typeof(double));
                    DataColumn DTC_HangerStyle1 = new DataColumn("Hanger Style", typeof(string));
                    DataColumn DTC_RodStyle1 = new DataColumn("Rod Style", typeof(string));

                    this.Columns.Add(DTC_PipeSize1);
                    this.Columns.Add(DTC_WaterSpacing1);
                    this.Columns.Add(DTC_VaporSpacing1);
                    this.Columns.Add(DTC_Rodsize1);
                    this.Columns.Add(DTC_HangerStyle1);
                    this.Columns.Add(DTC_RodStyle1);
                    break;
                // Clevis layout: P/2, Strap Gauge, Strap Width and Wire/Rod Size as doubles, a
                // bool Trapeze flag, a double Spacing, then Strut Style and Rod Style as strings.
                case PipeShapeKind.Clevis:

                    DataColumn DTC_P_2 = new DataColumn("P/2", typeof(double));
                    DataColumn DTC_StrapGauge = new DataColumn("Strap Gauge", typeof(double));
                    DataColumn DTC_StrapWidth = new DataColumn("Strap Width", typeof(double));
                    DataColumn DTC_WireORRodSize = new DataColumn("Wire/Rod Size", typeof(double));
                    
                    DataColumn DTC_Trapeze = new DataColumn("Trapeze", typeof(bool));
                    DataColumn DTC_Spacing = new DataColumn("Spacing", typeof(double));
                    DataColumn DTC_styrutStyle = new DataColumn("Strut Style", typeof(string));
                    
                    DataColumn DTC_RodStyle3 = new DataColumn("Rod Style", typeof(string));

                    // Column names must be unique within a table, because DataColumnCollection.Add
                    // throws on a repeated name and ignores case when comparing. Each case adds
                    // each name once.
                    this.Columns.Add(DTC_P_2);
                    this.Columns.Add(DTC_StrapGauge);
                    this.Columns.Add(DTC_StrapWidth);
                    this.Columns.Add(DTC_WireORRodSize);
                    this.Columns.Add(DTC_Trapeze);
                    this.Columns.Add(DTC_Spacing);
                    this.Columns.Add(DTC_styrutStyle);
                    this.Columns.Add(DTC_RodStyle3);

                    
                    break;
                // Riser layout: Diameter, Strap Gauge, Strap Width, Wire Size and Rod Size as
                // doubles, Number Reqd as an int, Rod Reqd as a bool, Spacing as a double, then
                // Hanger Style and Rod Style as strings.
                case PipeShapeKind.Riser:

                    DataColumn DTC_Diameter = new DataColumn("Diameter", typeof(double));
                    DataColumn DTC_StrapGauge2= new DataColumn("Strap Gauge", typeof(double));
                    DataColumn DTC_StrapWidth2 = new DataColumn("Strap Width", typeof(double));
                    DataColumn DTC_WireSize = new DataColumn("Wire Size", typeof(double));
                    DataColumn DTC_RodSize2 = new DataColumn("Rod Size", typeof(double));
                    DataColumn DTC_Number2 = new DataColumn("Number Reqd", typeof(int));
                    DataColumn DTC_RodReqd = new DataColumn("Rod Reqd", typeof(bool));
                    DataColumn DTC_Spacing2 = new DataColumn("Spacing", typeof(double));
                    DataColumn DTC_styrutStyle2 = new DataColumn("Hanger Style", typeof(string));
                    DataColumn DTC_RodStyle2 = new DataColumn("Rod Style", typeof(string));

                    this.Columns.Add(DTC_Diameter);
                    this.Columns.Add(DTC_StrapGauge2);
                    this.Columns.Add(DTC_StrapWidth2);
                    this.Columns.Add(DTC_WireSize);
                    this.Columns.Add(DTC_RodSize2);
                    this.Columns.Add(DTC_Number2);
                    this.Columns.Add(DTC_RodReqd);
                    this.Columns.Add(DTC_Spacing2);
                    this.Columns.Add(DTC_styrutStyle2);
                    this.Columns.Add(DTC_RodStyle2);
                    
                    break;
                // Any other shape value falls through and leaves the table with no columns.
                default:
                    break;

            }

        }
        /// <summary>
        /// Handles only Trapeze and Cantilieve. All four fields are assigned before the switch, so
        /// they already hold the caller's values when LoadTrapezeTable or LoadCantileverTable runs.
        /// </summary>
        public PipeHangerTable(String pTableName, int pAddOrRevise, PipeShapeKind TrapezeOrCantileve, bool DI, PipeFlowKind pStrutConfigSource)
        {
            this.TableName = pTableName;
            this.iAddOrRevise = pAddOrRevise;
            this.bDI = DI;
            this.pStrutConfigSource = pStrutConfigSource;

                // Passing Clevis or Riser here takes the default branch. The table then has its
                // name and flags but no columns and no rows.
                switch (TrapezeOrCantileve)
            {
                case PipeShapeKind.Trapeze:
                    DataColumn DTC_PipeSize = new DataColumn("Pipe Size", typeof(double));
                    DataColumn DTC_WaterSpacing = new DataColumn("Water Spacing", typeof(double));
                    DataColumn DTC_VaporSpacing = new DataColumn("Vapor Spacing", typeof(double));
                    DataColumn DTC_Rodsize = new DataColumn("Rod Size", typeof(double));
                    DataColumn DTC_HangerStyle = new DataColumn("Hanger Style", typeof(string));
                    DataColumn DTC_RodStyle = new DataColumn("Rod Style", typeof(string));

                    this.Columns.Add(DTC_PipeSize);
                    this.Columns.Add(DTC_WaterSpacing);
                    this.Columns.Add(DTC_VaporSpacing);
                    this.Columns.Add(DTC_Rodsize);
                    this.Columns.Add(DTC_HangerStyle);
                    this.Columns.Add(DTC_RodStyle);

                    // The load is called only after all six columns have been added, so it runs
                    // against the complete Trapeze schema.
                    LoadTrapezeTable();

                    break;

                case PipeShapeKind.Cantilieve:

                    DataColumn DTC_PipeSize1 = new DataColumn("Pipe Size", typeof(double));
                    DataColumn DTC_WaterSpacing1 = new DataColumn("Water Spacing", typeof(double));
                    DataColumn DTC_VaporSpacing1 = new DataColumn("Vapor Spacing", typeof(double));
                    DataColumn DTC_Rodsize1 = new DataColumn("Rod Size", typeof(double));
                    DataColumn DTC_HangerStyle1 = new DataColumn("Hanger Style", typeof(string));
                    DataColumn DTC_RodStyle1 = new DataColumn("Rod Style", typeof(string));

                    this.Columns.Add(DTC_PipeSize1);
                    this.Columns.Add(DTC_WaterSpacing1);
                    this.Columns.Add(DTC_VaporSpacing1);
                    this.Columns.Add(DTC_Rodsize1);
                    this.Columns.Add(DTC_HangerStyle1);
                    this.Columns.Add(DTC_RodStyle1);

                    // Same order as the Trapeze branch: columns first, then the load.
                    LoadCantileverTable();
                    break;
                default:
                    break;

            }
            
        }

        /// <summary>
        /// Handles only Clevis and Riser. This constructor takes no PipeFlowKind, so
        /// pStrutConfigSource keeps the enum's zero value.
        /// </summary>
        public PipeHangerTable(String pTableName, int pAddOrRevise, PipeShapeKind ClevisOrRiser, bool DI)
        {
            this.TableName = pTableName;
            this.iAddOrRevise = pAddOrRevise;
            this.bDI = DI;

            // Passing Trapeze or Cantilieve here takes the default branch, which leaves a named
            // table with no columns and no rows.
            switch (ClevisOrRiser)
            {
                case PipeShapeKind.Clevis:

                    DataColumn DTC_P_2 = new DataColumn("P/2", typeof(double));
                    DataColumn DTC_StrapGauge = new DataColumn("Strap Gauge", typeof(double));
                    DataColumn DTC_StrapWidth = new DataColumn("Strap Width", typeof(double));
                    DataColumn DTC_WireORRodSize = new DataColumn("Wire/Rod Size", typeof(double));
                    DataColumn DTC_Trapeze = new DataColumn("Trapeze", typeof(bool));
                    DataColumn DTC_Spacing = new DataColumn("Spacing", typeof(double));
                    DataColumn DTC_styrutStyle = new DataColumn("Strut Style", typeof(string));
                    DataColumn DTC_RodStyle3 = new DataColumn("Rod Style", typeof(string));

                    this.Columns.Add(DTC_P_2);
                    this.Columns.Add(DTC_StrapGauge);
                    this.Columns.Add(DTC_StrapWidth);
                    this.Columns.Add(DTC_WireORRodSize);
                    this.Columns.Add(DTC_Trapeze);
                    this.Columns.Add(DTC_Spacing);
                    this.Columns.Add(DTC_styrutStyle);
                    this.Columns.Add(DTC_RodStyle3);

                    // Runs after the eight Clevis columns are in place.
                    LoadClevisTable();

                    break;
                case PipeShapeKind.Riser:

                    DataColumn DTC_Diameter = new DataColumn("Diameter", typeof(double));
                    DataColumn DTC_StrapGauge2 = new DataColumn("Strap Gauge", typeof(double));
                    DataColumn DTC_StrapWidth2 = new DataColumn("Strap Width", typeof(double));
                    DataColumn DTC_WireSize = new DataColumn("Wire Size", typeof(double));
                    DataColumn DTC_RodSize2 = new DataColumn("Rod Size", typeof(double));
                    DataColumn DTC_Number2 = new DataColumn("Number Reqd", typeof(int));
                    DataColumn DTC_RodReqd = new DataColumn("Rod Reqd", typeof(bool));
                    DataColumn DTC_Spacing2 = new DataColumn("Spacing", typeof(double));
                    DataColumn DTC_styrutStyle2 = new DataColumn("Hanger Style", typeof(string));
                    DataColumn DTC_RodStyle2 = new DataColumn("Rod Style", typeof(string));

                    this.Columns.Add(DTC_Diameter);
                    this.Columns.Add(DTC_StrapGauge2);
                    this.Columns.Add(DTC_StrapWidth2);
                    this.Columns.Add(DTC_WireSize);
                    this.Columns.Add(DTC_RodSize2);
                    this.Columns.Add(DTC_Number2);
                    this.Columns.Add(DTC_RodReqd);
                    this.Columns.Add(DTC_Spacing2);
                    this.Columns.Add(DTC_styrutStyle2);
                    this.Columns.Add(DTC_RodStyle2);

                    // Runs after the ten Riser columns are in place.
                    LoadRiserTable();

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only the five-argument constructor sets this field, and no property exposes it.
        /// </summary>
        PipeFlowKind pStrutConfigSource;
        /// <summary>
        /// Revision reads and writes this field. Both named constructors set it from pAddOrRevise;
        /// otherwise it is 0.
        /// </summary>
        int iAddOrRevise;
        /// <summary>
        /// IsCustom reads and writes this field. Both named constructors set it from their DI
        /// argument; otherwise it is false.
        /// </summary>
        bool bDI;
       

        /// <summary>
        /// Hidden keeps the designer from writing this property into generated code. Any int is
        /// accepted, with no range check.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Revision
        {
            get
            {
                return this.iAddOrRevise;
            }
            set
            {
                this.iAddOrRevise = value;
            }
        }
        /// <summary>
        /// Hidden for the designer in the same way as Revision. The setter changes only the flag,
        /// and the table's columns and rows stay as they are.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsCustom
        {
            get
            {
                return this.bDI;
            }
            set
            {
                this.bDI = value;
            }
        }
            
        }
}
