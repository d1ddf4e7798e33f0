extern alias revit;

using System;
using System.Collections.Generic;
using System.Linq;
using revit::Autodesk.Revit.DB;
using revit::Autodesk.Revit.DB.ExternalService;
using revit::Autodesk.Revit.UI;
using revit::PelviDex;
using revit::PelviDex.Utils;
using revit::Stubs.Revit;
using revit::Support;
using revit::VALRELIO_LayoutPoints;
using Stubs.Hosts;
using Xunit;

namespace Program.Tests.Revit
{
    /// <summary>The external event's requests and the hit test on the drawing servers.</summary>
    public class RequestHandlerTests
    {
        private readonly Document doc = ModelFile.Load(RevitStartTests.Data("tower.json"));
        private readonly UIApplication uiapp;

        public RequestHandlerTests()
        {
            uiapp = new UIApplication(new revit::Autodesk.Revit.ApplicationServices.Application());
            uiapp.ActiveUIDocument = new UIDocument(doc);
        }

        private double Deviation(long id) => doc.GetElement(new ElementId(id)).LookupParameter("PointDeviation").AsDouble();

        private void Run(RequestHandler h, GridSlot request, params string[] dialogLines)
        {
            Ui.Run(() =>
            {
                DialogDriver.Attach(new Queue<string>(dialogLines), s => { });
                try
                {
                    h.Request.Make(request);
                    ExternalEvent e = ExternalEvent.Create(h);
                    e.Raise();
                    ExternalEvent.RunPending(uiapp);
                }
                finally
                {
                    DialogDriver.Detach();
                }
            });
        }

        [Fact]
        public void SetAndClearDeviations_WritePointsOfTheListedType()
        {
            var h = new RequestHandler
            {
                deviationList = new List<List<string>> { new List<string> { "Wall Pt", "", "0.5", "0.1", "0.2", "0.3" } }
            };
            Run(h, GridSlot.SetDeviations);
            Assert.Equal(new[] { 0.5, 0.5, 0.0 }, new[] { Deviation(1001), Deviation(1002), Deviation(1003) });
            Assert.Equal(0.3, doc.GetElement(new ElementId(1002)).LookupParameter("PointDeviationZ").AsDouble());
            Assert.Equal(GridSlot.None, h.Request.Take());

            Run(h, GridSlot.ClearDeviations, "> click All");
            Assert.Equal(new[] { 0.0, 0.0 }, new[] { Deviation(1001), Deviation(1002) });
            Assert.Contains("transaction 'APL_ClearDeviations' committed", doc.Changes);
        }

        [Fact]
        public void ClearDeviations_EscAtTheFencePickChangesNothing()
        {
            revit::Autodesk.Revit.UI.Selection.Selection.Answer = p => null;
            Run(new RequestHandler(), GridSlot.ClearDeviations, "> click Fence");
            Assert.DoesNotContain("transaction 'APL_ClearDeviations' committed", doc.Changes);
        }

        [Fact]
        public void DrawingServers_AddedThenClearedAndHitTested()
        {
            RevitMainApp.m_servers.Clear();
            Element point = doc.GetElement(new ElementId(1001));
            var layout = new LayoutDrawingServer(point.Id);
            var server = new RevitElementDrawingServer(point, layout);
            var h = new RequestHandler { drawingServerList = new List<RevitElementDrawingServer> { server } };
            var mss = (MultiServerService)ExternalServiceRegistry.GetService(ExternalServices.BuiltInExternalServices.DrawingServer);

            Run(h, GridSlot.AddDrawingServers);
            Assert.Equal(new[] { server }, RevitMainApp.m_servers);
            Assert.Contains(server.GetServerId(), mss.GetActiveServerIds());

            // The view (0,0)-(100,75) fills the 800 x 600 window: pixel (80,0) is model point (10,0), where 1001 stands.
            var hits = new List<Guid>();
            RevitMainApp.HitTest(new System.Drawing.Point(80, 0), IntPtr.Zero, uiapp, hits.AddRange);
            Assert.Equal(new[] { server.GetDirectShapeId() }, hits);
            RevitMainApp.HitTest(new System.Drawing.Point(400, 300), IntPtr.Zero, uiapp, ids => hits.Add(Guid.Empty));
            Assert.Single(hits);

            Run(h, GridSlot.ClearDrawingServers);
            Assert.Empty(RevitMainApp.m_servers);
            Assert.Empty(mss.GetActiveServerIds());
            Assert.False(layout.IsLayoutPoint());
        }
    }
}
