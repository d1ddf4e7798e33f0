using System;
using System.Drawing;
using System.IO;
using System.Linq;
using SharedUtils;

namespace Hangers
{
	/// <summary>What one GTPS_Export run shares between its dialogs: the export dialog, the job-image writer and how the job images are made.</summary>
	public sealed partial class ExportContext
	{
		public ExportDialog dlg;
		public JobImageWriter imageWriter;
		public Func<string, uint, uint, bool> createJobThumbnailImageFn;

		/// <summary>Draws the exported points (location points black, control points red) fitted into a white image of that size, saved as PNG.</summary>
		public bool CreateJobThumbnailImage(string file, uint width, uint height)
		{
			var pts = dlg.pVariables.LocationPoints.Select(p => (p.Easting, p.Northing, Brushes.Black))
				.Concat(dlg.pVariables.ControlPoints.Select(p => (p.Easting, p.Northing, Brushes.Red))).ToList();
			if (pts.Count == 0) return false;
			double minX = pts.Min(p => p.Item1), maxX = pts.Max(p => p.Item1), minY = pts.Min(p => p.Item2), maxY = pts.Max(p => p.Item2);
			double scale = Math.Min((width - 10) / Math.Max(maxX - minX, 1e-9), (height - 10) / Math.Max(maxY - minY, 1e-9));
			using (var bmp = new Bitmap((int)width, (int)height))
			using (Graphics g = Graphics.FromImage(bmp))
			{
				g.Clear(Color.White);
				foreach (var p in pts)
				{
					g.FillRectangle(p.Item3, (float)(5 + (p.Item1 - minX) * scale) - 2, (float)(height - 5 - (p.Item2 - minY) * scale) - 2, 4, 4);
				}
				bmp.Save(file, System.Drawing.Imaging.ImageFormat.Png);
			}
			return true;
		}

		/// <summary>The job image: the chosen file, else the proposed one, drawn at 1024 x 768; nothing when there are no points; the error when it can't be written.</summary>
		public Union2<Maybe<FileInfo>, Exception> ResolveImageFile(string jobName, Maybe<FileInfo> chosen, FileInfo proposed) => Create(chosen.GetOrElse(proposed), 1024, 768);

		/// <summary>The job thumbnail, as the image at 256 x 192.</summary>
		public Union2<Maybe<FileInfo>, Exception> ResolveThumbnailFile(string jobName, Maybe<FileInfo> chosen, FileInfo proposed) => Create(chosen.GetOrElse(proposed), 256, 192);

		private Union2<Maybe<FileInfo>, Exception> Create(FileInfo file, uint width, uint height)
		{
			try
			{
				return createJobThumbnailImageFn(file.FullName, width, height) ? Maybe<FileInfo>.From(file) : new Maybe<FileInfo>();
			}
			catch (Exception e)
			{
				return e;
			}
		}
	}
}
