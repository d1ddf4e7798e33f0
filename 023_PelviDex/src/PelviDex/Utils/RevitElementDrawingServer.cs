using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.DirectContext3D;
using VALRELIO_LayoutPoints;

namespace PelviDex.Utils
{
    /// <summary>
    /// Draws one element's point in the views as an external drawing server; HitTest picks it by the box
    /// it draws in. A layout point's server carries the LayoutDrawingServer that links it to its element.
    /// </summary>
    public class RevitElementDrawingServer : IDirectContext3DServer
    {
        private readonly Guid m_guid = Guid.NewGuid();
        private readonly Element m_element;
        private readonly LayoutDrawingServer m_layout;

        public RevitElementDrawingServer(Element element, LayoutDrawingServer layout = null)
        {
            m_element = element;
            m_layout = layout;
        }

        public ElementId GetId() => m_element.Id;
        public Guid GetServerId() => m_guid;
        public Guid GetDirectShapeId() => m_guid;
        public LayoutDrawingServer GetLayoutDrawingServer() => m_layout;

        public Outline GetBoundingBox(View dBView)
        {
            BoundingBoxXYZ box = m_element.get_BoundingBox(dBView);
            return box == null ? null : new Outline(box.Min, box.Max);
        }
    }
}
