using System;
using System.IO;
using System.Windows.Forms;
using SharedUtils;

namespace Hangers
{
	/// <summary>Asks where the job image and its thumbnail go ("&lt;job&gt;.png" and "&lt;job&gt;_thumb.png" in the current
	/// folder unless typed) and has the handlers write them; the result of each is shown.</summary>
	public sealed partial class JobImageWriter : Form
	{
		public Func<string, Maybe<FileInfo>, FileInfo, Union2<Maybe<FileInfo>, Exception>> ImageFileHandler;
		public Func<string, Maybe<FileInfo>, FileInfo, Union2<Maybe<FileInfo>, Exception>> ThumbnailFileHandler;
		private string jobName = "";
		private TextBox textImage, textThumbnail;
		private Label labelResult;
		private Button buttonOK, buttonCancel;

		public JobImageWriter()
		{
			this.textImage = new TextBox { Name = "textImage", Bounds = new System.Drawing.Rectangle(120, 12, 250, 20) };
			this.textThumbnail = new TextBox { Name = "textThumbnail", Bounds = new System.Drawing.Rectangle(120, 40, 250, 20) };
			this.labelResult = new Label { Name = "labelResult", Bounds = new System.Drawing.Rectangle(12, 68, 358, 40) };
			this.buttonOK = new Button { Name = "buttonOK", Text = "Write", Bounds = new System.Drawing.Rectangle(214, 114, 75, 23) };
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			this.buttonCancel = new Button { Name = "buttonCancel", Text = "Close", DialogResult = DialogResult.Cancel, Bounds = new System.Drawing.Rectangle(295, 114, 75, 23) };
			this.Controls.AddRange(new Control[] { new Label { Text = "Image", Bounds = new System.Drawing.Rectangle(12, 15, 100, 20) }, this.textImage,
				new Label { Text = "Thumbnail", Bounds = new System.Drawing.Rectangle(12, 43, 100, 20) }, this.textThumbnail, this.labelResult, this.buttonOK, this.buttonCancel });
			this.ClientSize = new System.Drawing.Size(384, 149);
			this.CancelButton = this.buttonCancel;
			this.Name = "JobImageWriter";
			this.Text = "Job Image";
		}

		public void SetJobName(string name) => jobName = name ?? "";

		private static Maybe<FileInfo> Typed(TextBox box) => string.IsNullOrWhiteSpace(box.Text) ? new Maybe<FileInfo>() : Maybe<FileInfo>.From(new FileInfo(box.Text));

		private static string Describe(Union2<Maybe<FileInfo>, Exception> r) =>
			r.Match(m => m.Match(f => "written: " + f.FullName, () => "nothing to draw"), e => "failed: " + e.Message);

		private void buttonOK_Click(object sender, EventArgs e)
		{
			labelResult.Text = "Image " + Describe(ImageFileHandler(jobName, Typed(textImage), new FileInfo(jobName + ".png")))
				+ "\nThumbnail " + Describe(ThumbnailFileHandler(jobName, Typed(textThumbnail), new FileInfo(jobName + "_thumb.png")));
		}
	}
}
