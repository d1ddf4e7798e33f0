// Stand-in for Fabrication CADmep's core module (FabricationCore.dll), which AutoCAD holds loaded while CADmep
// runs. The add-in calls nothing in it: GTPS_AddCADmepPts only looks for it among the host's loaded modules.
[assembly: System.Reflection.AssemblyTitle("FabricationCore")]
