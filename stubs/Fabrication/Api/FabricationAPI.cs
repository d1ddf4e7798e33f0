// Stand-in for the Fabrication API module (FabricationAPI.dll) that CADmep loads beside its core. The add-in calls
// nothing in it: GTPS_AddCADmepPts only looks for it among the host's loaded modules (or loads it from the core's folder).
[assembly: System.Reflection.AssemblyTitle("FabricationAPI")]
