/*
 * Hosts an AutoCAD extension application and several drawing commands for hanger blocks and
 * location points. Initialize runs its setup once per process: it sets licensing and path details,
 * registers a system-variable listener, prepares shared services, reads the project parameter file
 * if one exists and attaches the menu. The first system variable change after that may start an
 * asynchronous licensing check. The constructor stores the active document and database for
 * commands to use, and path_ carries a six-character prefix that later code strips with
 * Substring(6). Every command shown here except GTPS_AltSettingsFrm returns silently unless
 * ModuleSecurity reports a full license.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Internal;
using System.Threading.Tasks;
using ClicLicensing;
using Autodesk.AutoCAD.GraphicsInterface;
using DRADATOR.Model;
using DRADATOR.DataAccess;
using JalreTec;
using Hangers;
using Application = Autodesk.AutoCAD.ApplicationServices.Application;

namespace BraneVo
{
    public partial class GTPSCommands : Autodesk.AutoCAD.Runtime.IExtensionApplication
    {
        public GTPSCommands()
        {
            // The path starts with the six-character "file:\" prefix, which LoadLisp, Initialize
            // and SetPoints strip with Substring(6). For example, folder C:\Apps\Bv becomes
            // "file:\C:\Apps\Bv", and Substring(6) turns it back into C:\Apps\Bv.
            path_ = "file:\\" + System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            // SetValrelioHangerBlockHeights and SetPoints work on this document as it was at
            // construction, while AlignBlockText reads the active document each time it runs.
            curDoc_ = Application.DocumentManager.MdiActiveDocument;
            _db = curDoc_.Database;
            // Wraps the main AutoCAD window handle as an IWin32Window for use as a dialog owner.
            AppWinIntPtr = new DRADATOR.WinHndl(Application.MainWindow.Handle);
        }

        public static bool MEPmode = false;
        public static bool LispLoaded;
        /// <summary>
        /// This licensing host is shared by the whole process, and the commands check it before
        /// doing any work.
        /// </summary>
        public static AppHost ModuleSecurity = new AppHost();
        public static string path_;
        public static IWin32Window AppWinIntPtr;
        /// <summary>
        /// This static guard makes the body of Initialize run only once per process, even if
        /// Initialize is called again.
        /// </summary>
        private static bool ValrelioInitialized;
        /// <summary>
        /// This flag limits the licensing check in SystemVariableChangedMonitor to the first system
        /// variable change event.
        /// </summary>
        private static bool firstrun = true;
        Autodesk.AutoCAD.ApplicationServices.Document curDoc_;
        private Autodesk.AutoCAD.DatabaseServices.Database _db; 
        private bool _exploding;
        private static Bim360Browser m_browser = null;
        ObjectIdCollection _blkDefs = new ObjectIdCollection();
        ObjectIdCollection _blkRefs = new ObjectIdCollection();
        ObjectIdCollection _blkConts = new ObjectIdCollection();
        private bool DupesResolved;

        public static void LoadLisp()
        {
            //only attempt to load routine once per session
			if (!LispLoaded)
			{
				try
				{
					// The LISP path must use forward slashes. C:\Apps\Bv becomes
					// C:/Apps/Bv/VALRELIO.VLX after the prefix is stripped and the file name
					// appended.
					string f = path_.Substring(6).Replace("\\", "/");
					f = f + "/VALRELIO.VLX";
					// SendStringToExecute only queues the expression, so LispLoaded means the load
					// was queued, not that it finished. If queuing throws, the flag stays false
					// and a later call tries again.
					Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute(string.Format("(vl-load-all \"{0}\") ", f), true, false, false);
					LispLoaded = true;
				}
				catch
				{
				}
			}
        }

        public void Initialize()
        {
			if (!ValrelioInitialized)
			{
				// The flag is set before any setup work, so an exception later in this block still
				// stops a second attempt.
				ValrelioInitialized = true;

				//set path 
				string f = path_.Substring(6);
				// The owner name is the assembly folder with backslashes and a trailing backslash,
				// for example C:\Apps\Bv\.
				f = f.Replace("/", "\\");
				f = f + "\\";
				ModuleSecurity.Phase = 16383;
				ModuleSecurity.ownerName = f;
				setGlobalPreferences();

                // This sets the TLS 1.2 protocol process-wide for .NET web requests made
                // afterwards.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

				// The handler is registered here, so the first-run licensing check can start only
				// after Initialize.
				Application.SystemVariableChanged += new SystemVariableChangedEventHandler(SystemVariableChangedMonitor);

				string serial = (string)Application.GetSystemVariable("_PKSER");
				ValueConverter.Initialize();
				GTPSCommands.GetClicSaves();
				ProductInitializer.Initialize();
				m_browser = new Bim360Browser();
				// The browser gets delegates instead of values, so the token and user name are
				// read each time it needs them. The last argument is true only when not in offline
				// mode.
				m_browser.Setup(() => Calveto_IdSDK.IdSDK.OAuth2AccessToken, () => Calveto_IdSDK.IdSDK.UserName, !CommandUtils.IsOfflineMode());

				try
				{
					// The project parameter file is optional. When it exists, its values are
					// loaded, and in flat-file mode DBOperations gets the configured connection
					// string.
					if (System.IO.File.Exists(valrelio_Core.Settings.PPP_FILE_LOC))
					{
						VALRELIO_Common.SelectionSetUtils.SetPPPRbVariableMode(valrelio_Core.Settings.PPP_FILE_LOC);
						valrelio_Core.FileUtils.DXMLProjectParameters.ReadPPPXmlFile(valrelio_Core.Settings.PPP_FILE_LOC, false);
						if (UPKDataStore.CurrentMode == DataStoreModes.FlatFile)
						{
							DBOperations.Instance.FlatfileCnnString = Properties.Settings.Default.FlatFileConnectionString;
						}
					}
				}
				catch (System.SystemException Ex)
				{
					// The full exception text is shown in a message box, and setup then continues.
					System.Windows.Forms.DialogResult retry = MessageBox.Show(Ex.ToString());
				}
				// The menu is attached whether or not reading the parameter file succeeded.
				GTPmenu.AttachAtStart();
			}
        }

        public void Terminate()
        {
            // Settings are saved when AutoCAD unloads the extension.
            WELCOME.WELCOME.savesettings();
        }

        private void SystemVariableChangedMonitor(object sender, Autodesk.AutoCAD.ApplicationServices.SystemVariableChangedEventArgs e)
        {
			if (firstrun)
			{
				string serial = (string)Application.GetSystemVariable("_PKSER");
				// The check starts only for a pre-licensed host whose serial equals this fixed
				// value. The handler runs on a thread-pool thread, and its result is passed to
				// OnLicensingChecked.
				if (ModuleSecurity.IsPreLicensed() && serial == "000-00000000")
				{
					Task.Run(() =>
					{
						return ModuleSecurity.ClicLicensingHandler();
					}).ContinueWith(OnLicensingChecked);
				}
				// firstrun is cleared whether or not the check was started, so later events never
				// start it.
				firstrun = false;
			}
			// A workspace change (WSCURRENT) triggers the spacing/scale update.
			if (e.Name == "WSCURRENT")
			{
				//check for spacing change
				WELCOME.WELCOME.scalechange();
			}
		}

		#region Menu Entry Commands

		[CommandMethod("GTPS_AltSettingsFrm", CommandFlags.Session | CommandFlags.NoBlockEditor)]
        public void AltSettingsFrm()
        {
            AltSettingsForm altSettingsFrm = new AltSettingsForm();
            DialogResult rt = Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(altSettingsFrm);
        }

        [CommandMethod("GTPS_SetValrelioHangerBlockHeights", CommandFlags.Session | CommandFlags.NoBlockEditor)]
		public void SetValrelioHangerBlockHeights()
		{
            if (!ModuleSecurity.IsFullyLicensed()) { return; }

			BlockCatalog _frm = new BlockCatalog();

			// The default is a single empty layer name, and it is replaced only if the user
			// answers Yes.
			string[] selectedLayers=new string[] { "" };
			bool doLayers = false;
			DialogResult rt = MessageBox.Show("Select Hanger Blocks only on Specific Layers?","", MessageBoxButtons.YesNoCancel,
				MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
			if (rt == DialogResult.Cancel) return;
			else if (rt == DialogResult.Yes)
			{
				OffsetPointsDialog _frmlyrs = new OffsetPointsDialog(curDoc_);
				Application.ShowModalDialog(_frmlyrs);
				selectedLayers = _frmlyrs.ucPopupLayer1.selectedLayers;
				// If the layer dialog returns no layers, the filter stays a plain INSERT filter
				// over the whole drawing.
				if (selectedLayers.Length != 0) doLayers = true;
			}
			using (Transaction t_ = curDoc_.Database.TransactionManager.StartTransaction())
			{
				TypedValue[] filterlist = new TypedValue[1] { new TypedValue((int)DxfCode.Start, "INSERT") };
				if (doLayers)
				{
					// The array holds one entry per layer, the single INSERT entry and four
					// operators. With layers A and B that is 2+1+4=7 entries: <and, INSERT, <or,
					// A, B, or>, and>.
					TypedValue[] NlayerFilter = new TypedValue[selectedLayers.Length + filterlist.Length + 4];
					int ipos = 0;
					NlayerFilter.SetValue(new TypedValue((int)DxfCode.Operator, "<and"), ipos); ipos++;

					Array.Copy(filterlist, 0, NlayerFilter, ipos, filterlist.Length);
					ipos += filterlist.Length;
					 // filterlist now refers to the larger array, so the writes below fill the
					 // same array that the SelectionFilter receives.
					 filterlist = NlayerFilter;
					filterlist.SetValue(new TypedValue((int)DxfCode.Operator, "<or"), ipos); ipos++;

					foreach (string layer in selectedLayers)
					{
						filterlist.SetValue(new TypedValue((int)DxfCode.LayerName, layer.ToUpper()), ipos); ipos++;
					}
					filterlist.SetValue(new TypedValue((int)DxfCode.Operator, "or>"), ipos); ipos++;
					filterlist.SetValue(new TypedValue((int)DxfCode.Operator, "and>"), ipos); ipos++;
				}
				SelectionFilter selectionFilter = new SelectionFilter(filterlist);
				// SelectAll searches the whole drawing without prompting the user, and Value is
				// null when nothing matches.
				SelectionSet ss = curDoc_.Editor.SelectAll(selectionFilter).Value;
				if (ss == null || ss.Count<1)
				{
					// Returning here disposes the transaction without committing it. Nothing has
					// been modified at this point.
					return;
				}
				foreach (ObjectId bObjId in ss.GetObjectIds())
				{
					try
					{
						BlockReference blk = (BlockReference)t_.GetObject(bObjId, OpenMode.ForRead);
						string blkName = "";
						// References whose names contain "*" are anonymous. The readable name
						// comes from the dynamic block's definition record.
						if (blk.Name.Contains("*"))
						{
							BlockTableRecord bBTR = t_.GetObject(blk.DynamicBlockTableRecord, OpenMode.ForRead) as BlockTableRecord;
							if (bBTR != null)
							{
								blkName = bBTR.Name;
							}
						}
						else
						{
							blkName = blk.Name;
						}
						for (int i = 0; i < _frm.Templates.Count; i++)
						{
							// Template names are compared case-sensitively with the upper-cased
							// block name, and the reference goes only to the first template that
							// matches. References with no matching template are ignored.
							if (string.Compare(_frm.Templates[i].Name, blkName.ToUpper()) == 0)
							{
								_frm.Templates[i].BlockRefs.Add(blk);
								break;
							}
						}
					}
					catch (System.Exception Ex) {
                        curDoc_.Editor.WriteMessage("\nError Occured:" + Ex.ToString());
                    }
				}
				if (_frm.TotalSelected() > 0)
				{
					try
					{
						// The document is locked only while EditHeights changes the collected
						// references.
						DocumentLock Lock = Application.DocumentManager.MdiActiveDocument.LockDocument();
						_frm.EditHeights(Application.DocumentManager.MdiActiveDocument);
						Lock.Dispose();
					}
					catch (System.Exception Ex)
					{
						curDoc_.Editor.WriteMessage("\nError Occured:" + Ex.ToString());
					}
				}
				else
				{
					curDoc_.Editor.WriteMessage("\nNo hanger blocks were selected.");
				}
				t_.Commit();
			}
		}

		[CommandMethod("GTPS_AlignAnnotations", CommandFlags.Session | CommandFlags.NoBlockEditor)]
		public void AlignBlockText()
		{
            if (!ModuleSecurity.IsFullyLicensed()) { return; }
            Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			PromptEntityOptions peo = new PromptEntityOptions("\nSelect Locationpoint to copy text positioning from:");
			PromptEntityResult per = null;
			try
			{
				per = doc.Editor.GetEntity(peo);
			}
			catch
			{
				MessageBox.Show("\nYou did not select a valid entity");
				return;
			}
			if (per.Status != PromptStatus.OK) { return; }//canceled
			List<LocationPoint> basepoint = Module_.ObjectRef.GetLocationPointsFromSelection(new ObjectId[1] { per.ObjectId }, true);
			if (basepoint.Count == 0)
			{
				DialogResult retry = MessageBox.Show("No valid base Location point selected.");
				return;
			}
			TypedValue[] filterlist = new TypedValue[1] { new TypedValue((int)DxfCode.Start, "INSERT") };
			SelectionFilter selectionFilter = new SelectionFilter(filterlist);
			PromptSelectionOptions psO = new PromptSelectionOptions();
			psO.MessageForAdding = "\nSelect Location Points to copy";
			SelectionSet ss = doc.Editor.GetSelection(psO, selectionFilter).Value;
			if (ss== null || ss.Count < 1)
			{
				return;
			}
			List<LocationPoint> lPs = Module_.ObjectRef.GetLocationPointsFromSelection(ss.GetObjectIds(), true);
            if (lPs.Count == 0)
			{
				DialogResult retry = MessageBox.Show("No valid Location points selected.");
				return;
			}
			using (Transaction t_ = doc.Database.TransactionManager.StartTransaction())
			{
				// The two lists are parallel: the name at index i pairs with the value at index i.
				// Only writable properties named VISIBILITY, in any case, are captured.
				List<string> _CheckNames = new List<string>();
				List<object> _CheckValues = new List<object>();
				BlockReference baseblk = (BlockReference)t_.GetObject(basepoint[0].BlockId_, OpenMode.ForRead);
				if (baseblk != null)
				{
					//capture the dynamic properties
					System.Collections.IEnumerator pEnum = baseblk.DynamicBlockReferenceProperties.GetEnumerator();
					while (pEnum.MoveNext())
					{
						DynamicBlockReferenceProperty pProp = (DynamicBlockReferenceProperty)pEnum.Current;
						if (pProp.ReadOnly == false)
						{
							//add visibility props
							if (string.Compare(pProp.PropertyName.ToUpper(), "VISIBILITY") == 0)
							{
								_CheckNames.Add(pProp.PropertyName.ToUpper());
								_CheckValues.Add(pProp.Value);
							}
						}
					}
					baseblk.Dispose();
				}

				// If the base block has no writable visibility property, no target is changed, but
				// the transaction is still committed.
				if (_CheckNames.Count > 0)
				{
					// The document is locked while target references are opened for write.
					DocumentLock Lock = doc.LockDocument();
					foreach (LocationPoint lp in lPs)
					{
						// The base reference is skipped if the user also selected it as a target.
						if (!(lp.BlockId_ == basepoint[0].BlockId_))
						{
							BlockReference ExtendedBlock = (BlockReference)t_.GetObject(lp.BlockId_, OpenMode.ForWrite);
							if (ExtendedBlock != null)
							{
								for (int i = ExtendedBlock.DynamicBlockReferenceProperties.Count - 1; i >= 0; i--)
								{
									DynamicBlockReferenceProperty pProp = ExtendedBlock.DynamicBlockReferenceProperties[i];
									if (pProp.ReadOnly == false)
									{
										if (string.Compare(pProp.PropertyName.ToUpper(), "VISIBILITY") == 0)
										{
											// The target receives the base value stored under the
											// same upper-cased property name.
											int iIndex = _CheckNames.IndexOf(pProp.PropertyName.ToUpper());
											if (iIndex >= 0)
												pProp.Value = _CheckValues[iIndex];
										}
									}
								}
							}
						}
					}
					Lock.Dispose();
				}
				t_.Commit();
			}

		}

		[CommandMethod("GTPS_GetPts", CommandFlags.Session | CommandFlags.NoBlockEditor)]
		public void SetPoints()
		{
            if (!ModuleSecurity.IsFullyLicensed()) { return; }
            // This is the assembly folder with a trailing backslash, passed later as the
            // TemplateName.
            string f_ = path_.Substring(6).Replace("/", "\\") + "\\";
            HangerSpacingForm _frmGetPt = new HangerSpacingForm(curDoc_, (int)curDoc_.Database.Insunits);
            string _dwgName = CommandUtils.CheckDwgNameToSaveLicense(curDoc_);
            _frmGetPt.Settings.GetClicDataCMD = new ProgressLogger(_dwgName);
			// The lock is held through the dialog and the placement. It is released on cancel and
			// after placement.
			Autodesk.AutoCAD.ApplicationServices.DocumentLock Lock = curDoc_.LockDocument();

			// These five hanger table layers are updated before the form is shown.
			_frmGetPt.DrawingHelper.UpdateLayers("Pipe Hanger Table");
			_frmGetPt.DrawingHelper.UpdateLayers("Copper Hanger Table");
			_frmGetPt.DrawingHelper.UpdateLayers("PVC40 Hanger Table");
			_frmGetPt.DrawingHelper.UpdateLayers("PVC80 Hanger Table");
			_frmGetPt.DrawingHelper.UpdateLayers("PEX Hanger Table");
			_frmGetPt.DrawingHelper.Setpopuplocation();
			_frmGetPt.DrawingHelper.FillListText();
			_frmGetPt.DrawingHelper.setSelection();

			BlockDataReader GSForm = new BlockDataReader(curDoc_);
			// Integer index values are turned into text for the title fields. Keys that are
			// missing leave the form's own values.
			Dictionary<string, int> indexes = GSForm.GetIndex();

			if (indexes.Count > 0)
			{
				if (indexes.ContainsKey(BlockDataReader.CheckerNameKey))
				{
					_frmGetPt.CheckerName = indexes[BlockDataReader.CheckerNameKey].ToString();
				}
				if (indexes.ContainsKey(BlockDataReader.ApprovalNameKey))
				{
					_frmGetPt.ApprovalName = indexes[BlockDataReader.ApprovalNameKey].ToString();
				}
				if (indexes.ContainsKey(BlockDataReader.SheetTitleKey))
				{
					_frmGetPt.SheetTitle = indexes[BlockDataReader.SheetTitleKey].ToString();
				}
				if (indexes.ContainsKey(BlockDataReader.SheetNumberKey))
				{
					_frmGetPt.SheetNumber = indexes[BlockDataReader.SheetNumberKey].ToString();
				}
				if (indexes.ContainsKey(BlockDataReader.ScaleTextKey))
				{
					_frmGetPt.ScaleText = indexes[BlockDataReader.ScaleTextKey].ToString();
				}
				if (indexes.ContainsKey(BlockDataReader.DateTextKey))
				{
					_frmGetPt.DateText = indexes[BlockDataReader.DateTextKey].ToString();
				}
			}
			// These reads fill the name lists on GSForm that the AddRange calls below copy into
			// the form.
			GSForm.ReadSizes();
			GSForm.ReadMaterials();
			GSForm.ReadSystems();
			GSForm.ReadSpacings();
			GSForm.ReadInsulations();
			GSForm.ReadLoads();
			// Text values are stored upper-cased in the form.
			Dictionary<string, string> texts = GSForm.GetTextValues();
			if (texts.Count > 0)
			{
				if (texts.ContainsKey(BlockDataReader.ProjectNumberKey))
				{
					_frmGetPt.ProjectNumber = texts[BlockDataReader.ProjectNumberKey].ToUpper();
				}
				if (texts.ContainsKey(BlockDataReader.ProjectNameKey))
				{
					_frmGetPt.ProjectName = texts[BlockDataReader.ProjectNameKey].ToUpper();
				}
				if (texts.ContainsKey(BlockDataReader.ClientNameKey))
				{
					_frmGetPt.ClientName = texts[BlockDataReader.ClientNameKey].ToUpper();
				}
				if (texts.ContainsKey(BlockDataReader.DrawingNumberKey))
				{
					_frmGetPt.DrawingNumber = texts[BlockDataReader.DrawingNumberKey].ToUpper();
				}
				if (texts.ContainsKey(BlockDataReader.RevisionCodeKey))
				{
					_frmGetPt.RevisionCode = texts[BlockDataReader.RevisionCodeKey].ToUpper();
				}
				if (texts.ContainsKey(BlockDataReader.DesignerNameKey))
				{
					_frmGetPt.DesignerName = texts[BlockDataReader.DesignerNameKey].ToUpper();
				}
			}
			// Each list combines names from the drawing with names from the project parameter
			// file, when the file yields any.
			_frmGetPt.SystemNames.AddRange(GSForm.systemNames);
			if (valrelio_Core.FileUtils.DXMLProjectParameters.ReadSystemNames(valrelio_Core.Settings.PPP_FILE_LOC) != null)
			{
				_frmGetPt.SystemNames.AddRange(ValueConverter.ToNames(valrelio_Core.FileUtils.DXMLProjectParameters.ReadSystemNames(valrelio_Core.Settings.PPP_FILE_LOC)));
			}
			_frmGetPt.SpacingNames.AddRange(GSForm.spacingNames);
			if (valrelio_Core.FileUtils.DXMLProjectParameters.ReadSpacingNames(valrelio_Core.Settings.PPP_FILE_LOC) != null)
			{
				_frmGetPt.SpacingNames.AddRange(ValueConverter.ToNames(valrelio_Core.FileUtils.DXMLProjectParameters.ReadSpacingNames(valrelio_Core.Settings.PPP_FILE_LOC)));
			}
			_frmGetPt.MaterialNames.AddRange(GSForm.materialNames);
			if (valrelio_Core.FileUtils.DXMLProjectParameters.ReadMaterialNames(valrelio_Core.Settings.PPP_FILE_LOC) != null)
			{
				_frmGetPt.MaterialNames.AddRange(ValueConverter.ToNames(valrelio_Core.FileUtils.DXMLProjectParameters.ReadMaterialNames(valrelio_Core.Settings.PPP_FILE_LOC)));
			}
			_frmGetPt.SizeNames.AddRange(GSForm.sizeNames);
			if (valrelio_Core.FileUtils.DXMLProjectParameters.ReadSizeNames(valrelio_Core.Settings.PPP_FILE_LOC) != null)
			{
				_frmGetPt.SizeNames.AddRange(ValueConverter.ToNames(valrelio_Core.FileUtils.DXMLProjectParameters.ReadSizeNames(valrelio_Core.Settings.PPP_FILE_LOC)));
			}
			_frmGetPt.InsulationNames.AddRange(GSForm.insulationNames);
			if (valrelio_Core.FileUtils.DXMLProjectParameters.ReadInsulationNames(valrelio_Core.Settings.PPP_FILE_LOC) != null)
			{
				_frmGetPt.InsulationNames.AddRange(ValueConverter.ToNames(valrelio_Core.FileUtils.DXMLProjectParameters.ReadInsulationNames(valrelio_Core.Settings.PPP_FILE_LOC)));
			}
			// Load names come only from the drawing, and unlike the other five lists they are not
			// sorted.
			_frmGetPt.LoadNames.AddRange(GSForm.loadNames);
			_frmGetPt.SizeNames.Sort();
			_frmGetPt.MaterialNames.Sort();
			_frmGetPt.SystemNames.Sort();
			_frmGetPt.SpacingNames.Sort();
			_frmGetPt.InsulationNames.Sort();
			_frmGetPt.ProjectData = GSForm;
			Dictionary<string, double> numbers = GSForm.GetNumericValues();
			if (numbers.Count > 0)
			{
				if (numbers.ContainsKey(BlockDataReader.StatusTextKey))
				{
					_frmGetPt.StatusText = numbers[BlockDataReader.StatusTextKey].ToString();
				}
				if (numbers.ContainsKey(BlockDataReader.NotesTextKey))
				{
					_frmGetPt.NotesText = numbers[BlockDataReader.NotesTextKey].ToString();
				}
			}
			// If the dialog is cancelled, the lock is released and nothing is saved or placed.
			if (Application.ShowModalDialog(_frmGetPt) != DialogResult.OK)
			{
				Lock.Dispose();
				return;
			}
			// The key/value pairs are saved before the placement options are built.
			_frmGetPt.ProjectData.SaveAllKeyValuePair();
			PlacementOptions _sargs = _frmGetPt.Settings;
			_sargs.ActiveDocument = curDoc_;
			_sargs.TemplateName = f_;
			_sargs.IsBusy = _frmGetPt.ShowHangers.Checked;
			_sargs.saved = _frmGetPt.IsModified;

			if (_sargs.saved)
			{
				// Selected ids are taken from the result table only when the form reports changes.
				_sargs.selectedIds = _sargs.resultTable.GetSelectedIds();
			}
			PointEntry pAction = new PointEntry(_sargs, _frmGetPt.ProjectData);
			// IsReady decides whether the points are updated or exported.
			if (_sargs.IsReady)
			{
				pAction.updatePt();
			}
			else
			{
				pAction.exportPt();
			}
			Lock.Dispose();
		}

		/// <summary>
		/// This transparent command can run inside another command. It and GTPS_AddBlkInsert both
		/// call AddManualPts and differ only in the boolean argument, false here and true there.
		/// </summary>
		[CommandMethod("GTPS_AddPt", CommandFlags.Transparent)]
		public void AddManualPt()
        {
            if (!ModuleSecurity.IsFullyLicensed()) { return; }
            AddManualPts(false);

		}

        [CommandMethod("GTPS_AddBlkInsert", CommandFlags.Transparent)]
		public void AddBlockInsert()
        {
            if (!ModuleSecurity.IsFullyLicensed()) { return; }
            AddManualPts(true);

		}

        #endregion

    }
}
