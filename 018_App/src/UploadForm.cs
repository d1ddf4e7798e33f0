/*
 * Uploads a job's pieces to a remote converter service and later downloads the resulting index
 * file, driving all of it from one WinForms form. UploadAll runs one of two paths chosen by the
 * start button's text: a bulk path that sends the title, an optional notify call, the main file,
 * each checked grid row and each checked attachment in that order, or a download path that fetches
 * the job model and hands it to DownloadIndexAsync. Each service call returns a union that is
 * matched against a success and an error delegate, and a false result ends the run. The form's
 * restApi, jobRecord and cancellation fields are shared by both paths.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DRADATOR.Magnet;
using SharedUtils;

namespace App
{
    public sealed partial class UploadForm
        : Form
    {
        /// <summary>
        /// Created on the first bulk run only and then kept, so later runs reuse this object and
        /// the handler it was built with.
        /// </summary>
        MAGNETDataConverterRESTAPI restApi;
        /// <summary>
        /// Its JobId is passed to every request after the title step and to each request in the
        /// download path.
        /// </summary>
        JobIdRecord jobRecord;
        /// <summary>
        /// A new source is made at the start of each UploadAll call and set back to null on the
        /// exit paths in this file. The file uploads and downloads take its token; the
        /// title-by-name, notify and final id requests get default(CancellationToken), so
        /// cancelling this source does not reach them.
        /// </summary>
        CancellationTokenSource cancellation;
        /// <summary>
        /// Holds designer-created components; released in Dispose.
        /// </summary>
        IContainer components;

        RadioButton titleRadioButton, fileRadioButton;

        Label modeLabel;

        Label sourceLabel;

        TextBox sourceTextBox;

        Button browseSourceButton, browseMainFileButton;
        TextBox mainFileTextBox;
        Label mainFileLabel;
        Button startButton;

        GroupBox sourceGroupBox;

        SplitContainer gridsSplitContainer;
        Button addRowButton;
        Button removeRowButton;
        Button addAttachmentButton;
        Button removeAttachmentButton;

        Label rowsLabel;
        DataGridView rowsGrid;
        Label attachmentsLabel;
        DataGridView attachmentsGrid;
        Panel gridsPanel;

        GroupBox skipGroupBox;
        /// <summary>
        /// Each checked box skips its step in the bulk path. UploadAll checks the rows box and the
        /// attachments box itself once those steps finish.
        /// </summary>
        CheckBox skipAttachmentsCheckBox, skipRowsCheckBox, skipMainFileCheckBox, skipTitleCheckBox;
        TextBox notesTextBox;

        GroupBox optionsGroupBox;
        RadioButton optionRadioButton1, optionRadioButton2, optionRadioButton3, optionRadioButton4, optionRadioButton5;

        Label outputLabel;
        CheckBox skipNotifyCheckBox;
        Button browseOutputButton;
        TextBox outputFolderTextBox;
        Label outputFolderLabel;
        Button skipButton;
        Panel outputPanel;
        DataGridViewTextBoxColumn rowFileColumn;
        DataGridViewComboBoxColumn rowTypeColumn;
        DataGridViewCheckBoxColumn rowUploadColumn;
        DataGridViewTextBoxColumn attachmentFileColumn;
        DataGridViewComboBoxColumn attachmentNameColumn;


        DataGridViewComboBoxColumn attachmentTypeColumn;
        DataGridViewCheckBoxColumn attachmentUploadColumn;

        public UploadForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The components container is released only when disposing is true, meaning Dispose() was
        /// called rather than the finalizer; the base class then releases the form's own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null) this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Each step awaits a service call and matches its result, and any step may end the whole
        /// run. Runs that end with the full bulk path or a caught exception restore the controls
        /// and clear the cancellation source.
        /// </summary>
        async void UploadAll()
        {
            Cursor.Current = Cursors.AppStarting;
            this.cancellation = new CancellationTokenSource();
            // The start button stays hidden while a run is active, and the skip button is shown in
            // its place.
            this.startButton.Visible = false;
            this.skipButton.Visible = true;
            var bulkText = "BULK";
            // A new client is made for each call. The 20-minute timeout applies to every request
            // sent with it, and the user agent is parsed from a resource string.
            var httpClient = new HttpClient();
            httpClient.Timeout = System.TimeSpan.FromMinutes(20d);
            httpClient.DefaultRequestHeaders.UserAgent.Add(
                ProductInfoHeaderValue.Parse(
                    EmbeddedResourceLoader.GetString(8927)));

            // The bulk upload path. While it runs, the source, grid, output and option controls
            // are disabled.
            if (this.startButton.Text == bulkText)
            {
                this.sourceGroupBox.Enabled = false;
                this.gridsPanel.Enabled = false;
                this.outputPanel.Enabled = false;
                this.optionsGroupBox.Enabled = false;

                // The REST API object is made lazily with a handler that decompresses gzip and
                // deflate and carries a fresh cookie container. The skip group box appears only
                // once this object exists.
                if (this.restApi == null)
                {
                    try
                    {
                        var testDataCookies = new CookieContainer();

                        var handler = new HttpClientHandler
                        {
                            AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
                            CookieContainer = testDataCookies
                        };

                        this.restApi = new MAGNETDataConverterRESTAPI(
                            handler);
                        this.skipGroupBox.Visible = true;
                    }
                    catch (Exception ex)
                    {
                        // If construction fails, every disabled control is re-enabled and the run
                        // is abandoned before any request is sent.
                        this.sourceGroupBox.Enabled = true;
                        this.gridsPanel.Enabled = true;
                        this.outputPanel.Enabled = true;
                        this.optionsGroupBox.Enabled = true;
                        Cursor.Current = Cursors.Default;
                        MessageBox.Show(ex.Message);
                        this.startButton.Visible = true;

                        this.cancellation = null;
                        return;
                    }
                }

                try
                {
                    if (!this.skipTitleCheckBox.Checked)
                    {
                        Union2<string, Exception> titleResult;
                        // In title mode, a record built from the source text is sent. In file
                        // mode, that text is treated as a path, and the file is opened and
                        // streamed under its file name.
                        if (this.titleRadioButton.Checked)
                        {
                            titleResult = await this.restApi.SendModelAsync(
                                httpClient,
                                new TitleRecord(this.sourceTextBox.Text),
                                default(CancellationToken));
                        }
                        else
                        {
                            try
                            {
                                using (var inputStream = File.Open(this.sourceTextBox.Text, FileMode.Open, FileAccess.Read))
                                {
                                    titleResult = await this.restApi.UploadStreamAsync(
                                        httpClient,
                                        Path.GetFileName(inputStream.Name),
                                        inputStream,
                                        this.cancellation.Token);
                                }
                            }
                            catch (Exception ex)
                            {
                                // The exception is stored as the union's Exception case, so an
                                // open or read failure reaches HandleTitleError just like a
                                // service failure.
                                titleResult = ex;
                            }
                        }

                        // Match calls one of the two delegates. A false return ends the run here
                        // without the end-of-run reset below.
                        if (!titleResult.Match<bool>(this.HandleTitleResult, this.HandleTitleError))
                            return;
                    }

                    if (!this.skipNotifyCheckBox.Checked)
                    {
                        // The options chosen on the form go with the notify call for this job.
                        var options = this.GetSelectedOptions();
                        var notifyError = await this.restApi.SendEmptyAsync(
                            httpClient,
                            this.jobRecord.JobId,
                            options,
                            default(CancellationToken));

                        if (!notifyError.Match<bool>(this.HandleNotifyError, this.HandleNotifySuccess))
                            return;
                    }

                    // Skipped both when its box is checked and when no main file path was entered.
                    if (!this.skipMainFileCheckBox.Checked && !String.IsNullOrEmpty(this.mainFileTextBox.Text))
                    {
                        try
                        {
                            using (var inputStream = File.Open(this.mainFileTextBox.Text, FileMode.Open, FileAccess.Read))
                            {
                                var mainFileResult = await this.restApi.UploadNamedFileAsync(
                                    httpClient,
                                    this.jobRecord.JobId,
                                    Path.GetFileName(inputStream.Name),
                                    inputStream,
                                    this.cancellation.Token);

                                if (!mainFileResult.Match<bool>(this.HandleMainFileUploaded, this.HandleMainFileError))
                                    return;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Catches a failure to open the main file as well as an exception from
                            // the upload. The message joins two resource strings around the path
                            // and the full exception text. Only the grids, output panel and start
                            // button are restored here.
                            MessageBox.Show(
                                String.Concat(
                                    EmbeddedResourceLoader.GetString(8960),
                                    this.mainFileTextBox.Text,
                                    EmbeddedResourceLoader.GetString(8777),
                                    ex.ToString()));
                            this.gridsPanel.Enabled = true;
                            this.outputPanel.Enabled = true;
                            this.skipButton.Visible = false;
                            Cursor.Current = Cursors.Default;
                            this.startButton.Visible = true;

                            this.cancellation = null;
                            return;
                        }
                    }

                    if (!this.skipRowsCheckBox.Checked)
                    {
                        foreach (DataGridViewRow row in this.rowsGrid.Rows)
                        {
                            // Cells are looked up by column name taken from resource strings. A
                            // row whose upload cell holds the false value is passed over.
                            var cellChecked =
                                row.Cells[EmbeddedResourceLoader.GetString(4412)] as DataGridViewCheckBoxCell;

                            if (cellChecked.Value == cellChecked.FalseValue)
                                continue;

                            Union2<Tuple<string, string>, Exception> rowResult;
                            try
                            {
                                // The path comes from one cell, and the document type is resolved
                                // from another cell's text.
                                using (var inputStream = File.Open(
                                           row.Cells[EmbeddedResourceLoader.GetString(2618)].Value.ToString(),
                                           FileMode.Open,
                                           FileAccess.Read))
                                {
                                    rowResult = await this.restApi.UploadFileWithOptionsAsync(
                                        httpClient,
                                        this.jobRecord.JobId,
                                        Path.GetFileName(inputStream.Name),
                                        inputStream,
                                        this.ResolveDocumentType(
                                            row.Cells[EmbeddedResourceLoader.GetString(948)].Value.ToString()),
                                        this.cancellation.Token);
                                }
                            }
                            catch (Exception ex)
                            {
                                // As with the title, a local exception becomes the union's error
                                // case and goes to HandleRowError.
                                rowResult = ex;
                            }

                            // On success, the row's check cell and the returned pair go to
                            // MarkRowUploaded.
                            if (!rowResult.Match<bool>(
                                    result => this.MarkRowUploaded(cellChecked, result),
                                    this.HandleRowError))
                                return;
                        }

                        // Once every row has been handled, the rows step is marked as skipped. A
                        // new run then starts after it, for example when an attachment failed
                        // partway through.
                        this.skipRowsCheckBox.Checked = true;
                    }

                    if (!this.skipAttachmentsCheckBox.Checked)
                    {
                        foreach (DataGridViewRow row in this.attachmentsGrid.Rows)
                        {
                            var cellChecked =
                                row.Cells[EmbeddedResourceLoader.GetString(4463)] as DataGridViewCheckBoxCell;

                            if (cellChecked.Value == cellChecked.FalseValue)
                                continue;

                            // Stays null when the path ends with neither recognised suffix.
                            Union2<Tuple<string, string>, Exception> attachmentResult = null;
                            // Unlike the row step, this open has no local catch, so a missing or
                            // locked file falls through to the outer catch.
                            using (var inputStream = File.Open(
                                       row.Cells[EmbeddedResourceLoader.GetString(1)].Value.ToString(),
                                       FileMode.Open,
                                       FileAccess.Read))
                            {
                                // The path is lowercased, and its ending picks PutFileAsync or
                                // PostFileAsync. Both calls receive the same arguments: job id,
                                // resolved attachment name, file name, stream, resolved document
                                // type and token.
                                if (row.Cells[EmbeddedResourceLoader.GetString(1)].Value.ToString().ToLower()
                                    .EndsWith(EmbeddedResourceLoader.GetString(9017)))
                                {
                                    attachmentResult = await this.restApi.PutFileAsync(
                                        httpClient,
                                        this.jobRecord.JobId,
                                        this.ResolveAttachmentName(
                                            row.Cells[EmbeddedResourceLoader.GetString(2586)].Value.ToString()),
                                        Path.GetFileName(inputStream.Name),
                                        inputStream,
                                        this.ResolveDocumentType(
                                            row.Cells[EmbeddedResourceLoader.GetString(2561)].Value.ToString()),
                                        this.cancellation.Token);
                                }
                                else if (row.Cells[EmbeddedResourceLoader.GetString(1)].Value.ToString().ToLower()
                                         .EndsWith(EmbeddedResourceLoader.GetString(9026)))
                                {
                                    attachmentResult = await this.restApi.PostFileAsync(
                                        httpClient,
                                        this.jobRecord.JobId,
                                        this.ResolveAttachmentName(
                                            row.Cells[EmbeddedResourceLoader.GetString(2586)].Value.ToString()),
                                        Path.GetFileName(inputStream.Name),
                                        inputStream,
                                        this.ResolveDocumentType(
                                            row.Cells[EmbeddedResourceLoader.GetString(2561)].Value.ToString()),
                                        this.cancellation.Token);
                                }
                            }

                            if (attachmentResult == null)
                            {
                                // A file with an unrecognised ending stops the run with a message
                                // naming the path. Here the source group box and output panel are
                                // re-enabled.
                                MessageBox.Show(
                                    String.Concat(
                                        EmbeddedResourceLoader.GetString(8575),
                                        Environment.NewLine,
                                        row.Cells[EmbeddedResourceLoader.GetString(1)].Value.ToString(),
                                        Environment.NewLine,
                                        EmbeddedResourceLoader.GetString(9035)));
                                this.sourceGroupBox.Enabled = true;
                                this.outputPanel.Enabled = true;
                                this.skipButton.Visible = false;
                                Cursor.Current = Cursors.Default;
                                this.startButton.Visible = true;

                                this.cancellation = null;
                                return;
                            }

                            if (!attachmentResult.Match<bool>(
                                    result => this.MarkAttachmentUploaded(cellChecked, result),
                                    this.HandleAttachmentError))
                                return;
                        }
                    }

                    // Reached after the attachment step runs or is skipped; the form
                    // is set up for the next run and the output folder can be chosen again.
                    this.skipButton.Visible = false;

                    this.outputPanel.Enabled = true;

                    // Marking attachments as done means a repeated bulk run sends neither the rows
                    // nor the attachments again.
                    this.skipAttachmentsCheckBox.Checked = true;

                    this.startButton.Text = bulkText;

                    this.skipButton.Text = "Skip Current Bulk";

                    Cursor.Current = Cursors.Default;
                    this.startButton.Visible = true;

                    this.cancellation = null;
                }
                catch (Exception ex)
                {
                    // Any exception not caught at a step restores all four control groups and
                    // shows only the exception message.
                    this.sourceGroupBox.Enabled = true;
                    this.gridsPanel.Enabled = true;
                    this.outputPanel.Enabled = true;
                    this.optionsGroupBox.Enabled = true;
                    this.skipButton.Visible = false;
                    this.startButton.Visible = true;
                    Cursor.Current = Cursors.Default;
                    this.cancellation = null;
                    MessageBox.Show(ex.Message);
                }

                return;
            }

            // The download path loads the job model by JobId. The awaited Match yields a
            // Task<bool> from either DownloadIndexAsync or HandleJobError, and its bool is not
            // used further.
            var access =
                await
                    this.restApi.GetModelAsync(httpClient, this.jobRecord.JobId,
                        this.cancellation.Token);

            await access.Match<Task<bool>>(
                job => this.DownloadIndexAsync(httpClient, job),
                this.HandleJobError);
        }

        /// <summary>
        /// Checks the job's tasks for failures, builds the output path, confirms any overwrite,
        /// then downloads and saves the index and sends the job id. It returns false on any
        /// failure, and each early exit restores the skip and start buttons and the output panel.
        /// </summary>
        async Task<bool> DownloadIndexAsync(HttpClient httpClient, JobInfo job)
        {
            var succeeded = true;
            var errorHistory = "";

            foreach (var task in job.Tasks)
            {
                // Every task whose status equals the failure string adds a block to errorHistory,
                // and any such task fails the whole download.
                if (task.Status == EmbeddedResourceLoader.GetString(10462))
                {
                    succeeded = false;
                    var newLine = Environment.NewLine;
                    // Each block is the name, a separator and the description, then a prefixed
                    // status line, then prefixed message and details lines only when these are
                    // non-empty, then a newline. A task with a message but no details yields three
                    // lines.
                    errorHistory = String.Concat(new[]
                    {
                        errorHistory,
                        task.Name,
                        EmbeddedResourceLoader.GetString(8777),
                        task.Description,
                        newLine,
                        EmbeddedResourceLoader.GetString(10481),
                        task.Status,
                        String.IsNullOrEmpty(task.Message)
                            ? ""
                            : String.Concat(newLine, EmbeddedResourceLoader.GetString(10481), task.Message),
                        String.IsNullOrEmpty(task.Details)
                            ? ""
                            : String.Concat(newLine, EmbeddedResourceLoader.GetString(10481), task.Details),
                        newLine
                    });
                }
            }

            if (!succeeded)
            {
                MessageBox.Show(
                    String.Concat("Test Data conversion to Index has failed:", Environment.NewLine, errorHistory));
                this.skipButton.Visible = false;

                this.outputPanel.Enabled = true;

                Cursor.Current = Cursors.Default;
                this.startButton.Visible = true;

                this.cancellation = null;

                return false;
            }

            // Despite its name, this starts as the chosen output folder and grows into the full
            // file path.
            var outputFileName = this.outputFolderTextBox.Text;

            // The folder must already exist; it is not created.
            if (!Directory.Exists(outputFileName))
            {
                MessageBox.Show(EmbeddedResourceLoader.GetString(10720));
                this.skipButton.Visible = false;

                this.outputPanel.Enabled = true;

                Cursor.Current = Cursors.Default;
                this.startButton.Visible = true;

                this.cancellation = null;
                return false;
            }

            // A separator is appended only if the folder text does not already end with it.
            if (!outputFileName.EndsWith(EmbeddedResourceLoader.GetString(477)))
                outputFileName =
                    String.Concat(
                        outputFileName,
                        EmbeddedResourceLoader.GetString(477));

            // In title mode, the whole source text becomes the file name. In file mode, only the
            // file-name part of the source path is used.
            if (this.titleRadioButton.Checked)
                outputFileName = String.Concat(outputFileName, this.sourceTextBox.Text);
            else
                outputFileName = String.Concat(outputFileName, Path.GetFileName(this.sourceTextBox.Text));

            // The suffix is added only when missing. With folder F, separator S, title T and
            // suffix X, the path becomes F + S + T + X, and a title already ending in X gives F +
            // S + T.
            if (!outputFileName.EndsWith(EmbeddedResourceLoader.GetString(10916)))
                outputFileName =
                    String.Concat(
                        outputFileName,
                        EmbeddedResourceLoader.GetString(10916));

            // The short-circuit means the Yes/No question appears only when the file exists. Any
            // answer other than Yes ends the download with nothing written.
            if (File.Exists(
                    outputFileName) &&
                MessageBox.Show(
                    EmbeddedResourceLoader.GetString(10931),
                    EmbeddedResourceLoader.GetString(11167),
                    MessageBoxButtons.YesNo) !=
                DialogResult.Yes)
            {
                this.skipButton.Visible = false;

                this.outputPanel.Enabled = true;

                Cursor.Current = Cursors.Default;
                this.startButton.Visible = true;

                this.cancellation = null;

                return false;
            }

            // The index is requested as a stream using the run's cancellation token.
            var stream =
                await
                    this.restApi.GetStreamAsync(
                        httpClient,
                        this.jobRecord.JobId,
                        this.cancellation.Token);

            // SaveDownloadedIndex writes the stream to the built path. If it or
            // HandleDownloadError returns false, the method returns false at once.
            if (!stream.Match<bool>(
                    inputStream => this.SaveDownloadedIndex(inputStream, outputFileName),
                    this.HandleDownloadError))
                return false;

            // Runs only after the index has been saved. Its failure is shown and the controls
            // restored before returning false.
            var action = await
                this.restApi.SendIdAsync(
                    httpClient,
                    this.jobRecord.JobId,
                    default(CancellationToken));

            // When the id request succeeds, the method's result is whatever FinishDownload returns
            // for the saved path.
            return action.Match<bool>(
                ex =>
                {
                    MessageBox.Show(ex.Message);
                    this.skipButton.Visible = false;
                    this.outputPanel.Enabled = true;
                    Cursor.Current = Cursors.Default;
                    this.startButton.Visible = true;
                    this.cancellation = null;
                    return false;
                },
                () => this.FinishDownload(outputFileName));
        }
    }
}
