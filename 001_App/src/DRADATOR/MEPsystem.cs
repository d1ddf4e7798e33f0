/*
 * Declares MEPsystem, the set of element kinds, from DUCT and PIPE through WALL and HANGER, that
 * the drawing code tells apart.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using System.Windows.Forms;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.EditorInput;
using DBObject = Autodesk.AutoCAD.DatabaseServices.DBObject;
using VALRELIO_Hanger;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.LayerManager;
using Autodesk.AutoCAD.PlottingServices;
using Autodesk.Windows;
using Autodesk.AutoCAD.Colors;
using Microsoft.Office.Interop.Excel;
using Line = Autodesk.AutoCAD.DatabaseServices.Line;
using Application_1_0_1.GTPS_Forms;
using System.Runtime.CompilerServices;
using App.Singletons;

namespace DRADATOR
{
    public enum MEPsystem
    {
        /// <summary>
        /// Values run from 0 to 10 with no gaps, with NONE last. Casting an int outside that range
        /// still compiles but yields an unnamed value.
        /// </summary>
        DUCT = 0, PIPE = 1, SLEEVE = 2, CHASE = 3, ELEC = 4, ESLEEVE = 5, SPRINK = 6, FSLEEVE = 7, WALL = 8, HANGER = 9, NONE = 10
    }
}
