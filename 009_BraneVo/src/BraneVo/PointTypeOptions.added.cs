using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BraneVo
{
	/// <summary>A dialog of one button per text (each wide enough for txt_MaxWords characters); the picked
	/// button's text is added to selectedBtn_txt and the dialog closes. Closed otherwise, nothing is picked.</summary>
	public class PointTypeOptions : Form
	{
		public int txt_MaxWords = 10;
		public List<string> btn_Texts = new List<string>();
		public List<string> selectedBtn_txt = new List<string>();

		public PointTypeOptions()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MaximizeBox = false;
			MinimizeBox = false;
		}

		protected override void OnLoad(EventArgs e)
		{
			int width = Math.Max(80, txt_MaxWords * 8), top = 10;
			foreach (string text in btn_Texts)
			{
				var button = new Button { Name = text, Text = text, Location = new Point(10, top), Size = new Size(width, 28) };
				button.Click += (s, a) => { selectedBtn_txt.Add(text); DialogResult = DialogResult.OK; };
				Controls.Add(button);
				top += 34;
			}
			ClientSize = new Size(width + 20, top + 6);
			base.OnLoad(e);
		}
	}
}
