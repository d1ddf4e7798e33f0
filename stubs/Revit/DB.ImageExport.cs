// Stand-in for the Revit API image export (Autodesk.Revit.DB.ImageExportOptions, Document.ExportImage)
// and the cloud-model flag: the export writes a small placeholder PNG of the requested width.
using System.IO;

namespace Autodesk.Revit.DB
{
    public enum ExportRange { VisibleRegionOfCurrentView = 0, CurrentView = 1, SetOfViews = 2 }
    public enum FitDirectionType { Horizontal = 0, Vertical = 1 }
    public enum ImageResolution { DPI_72 = 0, DPI_150 = 1, DPI_300 = 2, DPI_600 = 3 }
    public enum ImageFileType { BMP = 0, JPEGLossless = 1, JPEGMedium = 2, JPEGSmallest = 3, PNG = 4, TARGA = 5, TIFF = 6 }
    public enum ZoomFitType { FitToPage = 0, Zoom = 1 }

    public partial class ImageExportOptions
    {
        public ExportRange ExportRange { get; set; }
        public string FilePath { get; set; }
        public FitDirectionType FitDirection { get; set; }
        public ImageResolution ImageResolution { get; set; }
        public int PixelSize { get; set; } = 512;
        public bool ShouldCreateWebSite { get; set; }
        public string ViewName { get; set; }
        public ImageFileType HLRandWFViewsFileType { get; set; }
        public ImageFileType ShadowViewsFileType { get; set; }
        public ZoomFitType ZoomType { get; set; }
    }

    public partial class Document
    {
        /// <summary>Whether the model is kept in the cloud (model building).</summary>
        public bool IsModelInCloud { get; set; }

        /// <summary>Writes a blank image of the requested width (the view is not rendered here).</summary>
        public void ExportImage(ImageExportOptions options)
        {
            using (var bmp = new System.Drawing.Bitmap(System.Math.Max(1, options.PixelSize), System.Math.Max(1, options.PixelSize * 3 / 4)))
                bmp.Save(Path.ChangeExtension(options.FilePath, ".png"), System.Drawing.Imaging.ImageFormat.Png);
            Log($"view '{options.ViewName}' exported to {Path.ChangeExtension(options.FilePath, ".png")}");
        }
    }
}
