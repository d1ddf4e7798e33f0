/*
 * Shows a modal progress dialog while a work function is polled in a loop on a thread-pool thread.
 * Each call returns either an Exception or a (current, maximum, caption) state, and the progress
 * bar updates are posted to the UI scheduler. Closing the dialog or pressing Cancel only sets a
 * flag. The worker then stops and closes the form itself. Run returns a completed task whose value
 * is true when the run was cancelled.
 */
using SharedUtils;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace JalreTec
{
	public class ProgressBarForm : Form
	{
		/// <summary>
		/// Reset to null at the end of every run, so it must be set before each Run call; otherwise
		/// the current synchronization context is used.
		/// </summary>
		static public TaskScheduler m_uiScheduler = null;  // should be the same as Revit's UI thread

		private System.ComponentModel.IContainer components = null;
		public ProgressBar progressBarControl;
		private Button CancelBtn;

		static public Task<bool> Run(string title, Func<bool, Union2<Exception, Tuple<int, int, string>>> workFn)
		{
			bool isCancelled = false;

			void formCancel(object? sender, FormClosingEventArgs e)
			{
				// Vetoing the close keeps the dialog open until the worker loop sees the flag, and
				// disabling the form blocks further input.
				e.Cancel = true;
				(sender as ProgressBarForm)!.Enabled = false;
				isCancelled = true;
			}
			
			var closingEventHandler = new FormClosingEventHandler(formCancel);
			var form = new ProgressBarForm();
			var formUiScheduler = m_uiScheduler is not null ? m_uiScheduler : TaskScheduler.FromCurrentSynchronizationContext();

			void formShown(object? sender, EventArgs e)
			{
				var form = sender as ProgressBarForm;
				bool finished = false;

				Task.Run<bool>(() =>
				{
					// update the UI
					while (!isCancelled && !finished)
					{
						finished = workFn(isCancelled).Match(
							exc => true,
							state =>
							{
								Task.Run(() => {}).ContinueWith((t) =>
								{
									form!.progressBarControl.Maximum = state.Item2;
									form!.progressBarControl.Value = state.Item1;
									form!.Text = state.Item3;
								}, formUiScheduler);

								// For example, (10, 10, "x") ends the loop, while (5, 10, "x")
								// keeps it polling. An Exception result also ends the loop, but it
								// is reported as not cancelled.
								return state.Item1 >= state.Item2;
							});
					}

					return isCancelled;
				}).ContinueWith((cancelled) =>
				{
					// Removed first so that formCancel does not veto this Close.
					form!.FormClosing -= closingEventHandler;
					form.Close();
					form.DialogResult = cancelled.Result ? DialogResult.Cancel : DialogResult.OK;

					ProgressBarForm.m_uiScheduler = null;

					return cancelled.Result;
				}, formUiScheduler);
			}

			form.Text = title;
			form.FormClosing += closingEventHandler;
			form.Shown += formShown;
			return Task.FromResult<bool>((form.ShowDialog() == DialogResult.Cancel));
		}

		public ProgressBarForm()
		{
			this.InitializeComponent();
		}

		private void ProgressBarForm_FormClosing(object? sender, FormClosingEventArgs e)
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.progressBarControl = new ProgressBar();
			this.CancelBtn = new Button();
			this.SuspendLayout();
			// 
			// progressBarControl
			// 
			this.progressBarControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.progressBarControl.Location = new System.Drawing.Point(8, 8);
			this.progressBarControl.Margin = new Padding(2);
			this.progressBarControl.Name = "progressBarControl";
			this.progressBarControl.Size = new System.Drawing.Size(315, 28);
			this.progressBarControl.TabIndex = 1;
			this.progressBarControl.UseWaitCursor = true;
			// 
			// CancelBtn
			// 
			this.CancelBtn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.CancelBtn.DialogResult = DialogResult.Cancel;
			this.CancelBtn.Location = new System.Drawing.Point(327, 8);
			this.CancelBtn.Margin = new Padding(2);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(92, 28);
			this.CancelBtn.TabIndex = 2;
			this.CancelBtn.Text = "Cancel";
			this.CancelBtn.UseVisualStyleBackColor = true;
			this.CancelBtn.UseWaitCursor = true;
			// 
			// ProgressBarForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(427, 44);
			this.ControlBox = false;
			this.Controls.Add(this.CancelBtn);
			this.Controls.Add(this.progressBarControl);
			this.Cursor = Cursors.Default;
			this.DoubleBuffered = true;
			this.Margin = new Padding(2);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressBarForm";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = SizeGripStyle.Hide;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "ProgressBar";
			this.TopMost = true;
			this.UseWaitCursor = true;
			this.FormClosing += new FormClosingEventHandler(this.ProgressBarForm_FormClosing);
			this.ResumeLayout(false);
		}
	}
}
