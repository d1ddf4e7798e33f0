/*
 * Builds the plugin's AutoCAD context menus and ribbon buttons from entries in CmdList, and routes
 * each click back to a handler by its string id. CreateMenuItemFromCmdItem and
 * CreateRibbonBtnFromCommandItem look up an entry by its cmd field and copy its text, images and
 * tooltip. For menu items they also wire a Click that passes the id to ExecuteCommand, whose
 * switch calls either a GTPSCommands handler or a local handler that queues a typed command in the
 * active drawing. Attach2 registers the context menus and the ribbon tab, and Detach removes those
 * same shared instances, so Attach2 must run before Detach. OnActivate and OnDeactivate tie the
 * menus to ModuleSecurity's license state.
 */
using System;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.ApplicationServices;
using System.IO;
using System.Windows.Media.Imaging;
using Autodesk.Windows;
using System.Windows.Interop;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Forms;
using BraneVo;
using System.Threading.Tasks;
using System.Collections.Generic;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.GraphicsInterface;
using Autodesk.AutoCAD.Colors;
using MenuItem = Autodesk.AutoCAD.Windows.MenuItem;

namespace BraneVo
{
    // The module commands (global functions)

    public partial class GTPSCommands : IExtensionApplication
    {
        public partial class GTPmenu
        {
            #region MenuclickEvents
            /// <summary>
            /// Maps a command id to its handler. Ids are compared case-sensitively and must equal a
            /// CmdList cmd exactly, because every menu item built below forwards its own cmd here.
            /// Handlers reached this way are always called with a null sender and null event
            /// arguments, so they get no click data.
            /// </summary>
            static void ExecuteCommand(string Id)
            {
                // Several ids differ from the method they reach: "OnZoomObj" calls
                // GTPSCommands.OnZoom, "OnBom" calls OnBOM, and "OnABOUT" and "OnFORUM" call
                // OnAbout and OnForum. Renaming an id therefore means changing both the CmdList
                // entry and the case label here.
                switch (Id)
                {
                    case "OnVALRELIO":
                        GTPSCommands.OnVALRELIO(null, null);
                        return;
                    case "OnADD":
                        GTPSCommands.OnADD(null, null);
                        return;
                    case "OnEXP":
                        GTPSCommands.OnEXP(null, null);
                        return;
                    case "OnIMP":
                        GTPSCommands.OnIMP(null, null);
                        return;
                    case "OnBom":
                        GTPSCommands.OnBOM(null, null);
                        return;
                    case "OnADDCURVEPTS":
                        GTPSCommands.OnADDCURVEPTS(null, null);
                        return;
                    case "OnEditAutoMap":
                        GTPSCommands.OnEditAutoMap(null, null);
                        return;
                    case "OnEditCodeMap":
                        GTPSCommands.OnEditCodeMap(null, null);
                        return;
                    case "OnCenterOfPts":
                        GTPSCommands.OnCenterOfPts(null, null);
                        return;
                    case "OnAddPointPts":
                        GTPSCommands.OnAddPointPts(null, null);
                        return;
                    case "OnAltSettings":
                        GTPSCommands.OnAltSettings(null, null);
                        return;
                    case "OnADDNESTEDCURVEPTS":
                        GTPSCommands.OnADDNESTEDCURVEPTS(null, null);
                        return;
                    // This call and the other unqualified calls in the switch resolve to GTPmenu's
                    // own methods further down, which queue a typed command or handle activation,
                    // not to GTPSCommands.
                    case "OnLayerDimOverRides":
                        OnLayerDimOverRides(null, null);
                        return;
                    case "OnNUMB":
                        GTPSCommands.OnNUMB(null, null);
                        return;
                    case "OnBLDG":
                        GTPSCommands.OnBLDG(null, null);
                        return;
                    case "OnFIND":
                        GTPSCommands.OnFIND(null, null);
                        return;
                    case "OnHELP":
                        GTPSCommands.OnHELP(null, null);
                        return;
                    case "OnBomBlk":
                        GTPSCommands.OnBomBlk(null, null);
                        return;
                    case "OnSelPts":
                        GTPSCommands.OnSelPts(null, null);
                        return;
                    case "OnSHDesc":
                        GTPSCommands.OnSHDesc(null, null);
                        return;
                    case "OnGridOffRep":
                        GTPSCommands.OnGridOffRep(null, null);
                        return;
                    case "OnNumCustPts":
                        GTPSCommands.OnNumCustPts(null, null);
                        return;
                    case "OnImportBCPT":
                        GTPSCommands.OnImportBCPT(null, null);
                        return;
                    case "OnConnectPts":
                        GTPSCommands.OnConnectPts(null, null);
                        return;
                    case "OnComparePts":
                        GTPSCommands.OnComparePts(null, null);
                        return;
                    // OnDeactivate and OnActivate here are the license handlers defined in this
                    // class, reached through their menu ids like any other command.
                    case "OnDeactivate":
                        OnDeactivate(null, null);
                        return;
                    case "OnZoomObj":
                        GTPSCommands.OnZoom(null, null);
                        return;
                    case "OnCopyPts":
                        GTPSCommands.OnCopyPts(null, null);
                        return;
                    case "OnLocDupes":
                        GTPSCommands.OnLocDupes(null, null);
                        return;
                    case "OnSettings":
                        GTPSCommands.OnSettings(null, null);
                        return;
                    case "OnCivilPts":
                        OnCivilPts(null, null);
                        return;
                    case "OnTagElevs":
                        OnTagElevs(null, null);
                        return;
                    case "OnActivate":
                        OnActivate(null, null);
                        return;
                    case "OnABOUT":
                        GTPSCommands.OnAbout(null, null);
                        return;
                    case "OnFORUM":
                        GTPSCommands.OnForum(null, null);
                        return;
                    case "OnExcelList":
                        GTPSCommands.OnExcelList(null, null);
                        return;
                    case "OnAlignAnno":
                        GTPSCommands.OnAlignAnno(null, null);
                        return;
                    case "OnManagePts":
                        GTPSCommands.OnManagePts(null, null);
                        return;
                    case "OnCreateDXF":
                        OnCreateDXF(null, null);
                        return;
                    case "OnCADmepPts":
                        OnCADmepPts(null, null);
                        return;
                    case "OnSetValrelioBlkHeight":
                        GTPSCommands.OnSetValrelioBlkHeight(null, null);
                        return;
                    case "OnDescFindReplace":
                        OnDescFindReplace(null, null);
                        return;
                    case "OnConvFace2Poly":
                        GTPSCommands.OnConvFace2Poly(null, null);
                        return;
                    case "OnConvFace2Line":
                        GTPSCommands.OnConvFace2Line(null, null);
                        return;
                    case "OnAddBlkInsert":
                        GTPSCommands.OnAddBlkInsert(null, null);
                        return;
                    case "OnSelectionPts":
                        GTPSCommands.OnSelectionPts(null, null);
                        return;
                    case "OnCreateNewUCS":
                        OnCreateNewUCS(null, null);
                        return;
                    case "OnRemoveDimOverRides":
                        OnRemoveDimOverRides(null, null);
                        return;
                    case "OnListDimOverRides":
                        OnListDimOverRides(null, null);
                        return;
                    case "OnPointOffsetPts":
                        OnPointOffsetPts(null, null);
                        return;
                }
                // Reached only when no case matched, since every case returns. For example, Id
                // "OnZoom" (rather than "OnZoomObj") ends here, and the box shows the message
                // followed by "OnZoom" on a new line.
                MessageBox.Show("Command not properly implemented, please report this." + Environment.NewLine + Id);
            }
            /// <summary>
            /// Fills the given collection with the three short entries used by both context menus
            /// that Attach2 registers. In display order they are activate, help and forum.
            /// </summary>
            static void CreateRegMenus(MenuItemCollection cme)
            {
                try
                {
                    MenuItem menu = CreateMenuItemFromCmdItem("OnActivate");
                    cme.Add(menu);

                    MenuItem help = CreateMenuItemFromCmdItem("OnHELP");
                    MenuItem forum = CreateMenuItemFromCmdItem("OnFORUM");
                    cme.Add(help);
                    cme.Add(forum);
                }
                catch (System.SystemException ex)
                {
                    // Any system exception while building shows only its message. Whatever items
                    // were added to cme before the failure stay there.
                    DialogResult result = MessageBox.Show(ex.Message);
                }
            }
            /// <summary>
            /// Returns at once so the click does not block AutoCAD. The empty Task.Run only starts
            /// the chain, and the first continuation fetches license data on a thread-pool thread.
            /// The second runs SecurityCheck through ExecuteInApplicationContext, scheduled on the
            /// synchronization context captured when the handler ran. No TaskContinuationOptions
            /// are given, so the check runs whether or not the fetch completed normally.
            /// </summary>
            static void OnActivate(object o, EventArgs e)
            {
                //when users run the new license check it takes too long and times out autocad
                _ = Task.Run(() => { }).ContinueWith(t => ModuleSecurity.GetSecureInformation(), TaskScheduler.Default)
                    .ContinueWith(t => Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.ExecuteInApplicationContext(a => ModuleSecurity.SecurityCheck(), null), TaskScheduler.FromCurrentSynchronizationContext());
            }
            /// <summary>
            /// Unregisters from ModuleSecurity.Changed first, so a later license change cannot call
            /// this handler again. It then clears the security selection, unlocks catlock and
            /// removes the menus and ribbon tab through Detach.
            /// </summary>
            static void OnDeactivate(object o, EventArgs e)
            {
                try
                {
                    ModuleSecurity.Changed -= OnDeactivate;
                    ModuleSecurity.UnselectDetach();
                    catlock.Unlock();
                    Detach();
                }
                catch (System.Exception ex)
                {
                    // If any step throws, the steps after it are skipped and only the exception
                    // message is shown.
                    DialogResult result = MessageBox.Show(ex.Message);
                }
            }

            /// <summary>
            /// Each handler in this group queues a command string in the active drawing instead of
            /// calling code directly. The leading dot asks AutoCAD for the command's built-in
            /// definition, and the trailing space acts as Enter. The flags activate the document,
            /// do not wrap up an inactive one and do not echo the command. The queued command runs
            /// only after the current handler returns.
            /// </summary>
            static void OnCreateNewUCS(object o, EventArgs e)
            {
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute(".GTPS_CreateNewUCS ", true, false, false);
            }
            static void OnPointOffsetPts(object o, EventArgs e)
            {
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute(".GTPS_PointOffsetPts ", true, false, false);
            }
            static void OnTagElevs(object o, EventArgs e)
            {
                // The id OnTagElevs queues GTPS_TagElev, singular, so the menu id and the command
                // name are not the same text.
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute(".GTPS_TagElev ", true, false, false);
            }
            static void OnCivilPts(object o, EventArgs e)
            {
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute(".GTPS_AddCivilPts ", true, false, false);
            }
            static void OnCADmepPts(object o, EventArgs e)
            {
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute(".GTPS_AddCADmepPts ", true, false, false);
            }
            static void OnListDimOverRides(object o, EventArgs e)
            {
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute(".GTPS_DimListOverRides ", true, false, false);
            }
            static void OnRemoveDimOverRides(object o, EventArgs e)
            {
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute(".GTPS_RemoveDimOverRides ", true, false, false);
            }
            static void OnLayerDimOverRides(object o, EventArgs e)
            {
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute(".GTPS_DimLayerOverRides ", true, false, false);
            }
            static void OnDescFindReplace(object o, EventArgs e)
            {
                // Unlike its neighbours, this handler queues a command with the LORLENEX_ prefix
                // rather than GTPS_.
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute(".LORLENEX_FindAndReplace ", true, false, false);
            }
            static void OnCreateDXF(object o, EventArgs e)
            {
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.SendStringToExecute(".GTPS_CreateDXF ", true, false, false);
            }


            #endregion
            #region attachdetach

            /// <summary>
            /// This attach must be done from a command in the module
            /// </summary>
            public static void Attach2()
            {
                #region MenusAndRibbons
                // Create the context menu for the Editor window.
                PointLayoutContextMenu = new ContextMenuExtension();
                // AddDefaultContextMenuExtension adds these items to the drawing-area right-click
                // menu. CreateRegMenus places them directly under this title.
                PointLayoutContextMenu.Title = "Point Layout";
                CreateRegMenus(PointLayoutContextMenu.MenuItems);
                Autodesk.AutoCAD.ApplicationServices.Application.AddDefaultContextMenuExtension(PointLayoutContextMenu);

                // Create the context menu for entities.
                EntityContextMenu = new ContextMenuExtension();
                EntityContextMenu.Title = "Point Layout";

                // For entities, the same three entries are nested inside one "Point Layout"
                // submenu instead of sitting at the top level of the extension.
                MenuItem menu = new MenuItem("Point Layout");
                CreateRegMenus(menu.MenuItems);
                EntityContextMenu.MenuItems.Add(menu);

                // Add the context menu for a specific class, in this case
                // only apply it to Entity classes.
                RXClass rxc = RXObject.GetClass(typeof(Autodesk.AutoCAD.DatabaseServices.Entity));
                // Registering on the Entity RXClass offers this menu for selected entities. Detach
                // must pass the same RXClass and the same EntityContextMenu instance to remove it.
                Autodesk.AutoCAD.ApplicationServices.Application.AddObjectContextMenuExtension(rxc, EntityContextMenu);

                ModuleSecurity.SetDeactivateEvent();

                #endregion //MenusAndRibbons

                // The ribbon may not exist yet when this runs, in which case adding the tab is
                // deferred to ComponentManager_ItemInitialized. Removing the handler before adding
                // it keeps a repeated Attach2 from subscribing it twice.
                if (Autodesk.Windows.ComponentManager.Ribbon == null)
                {
                    Autodesk.Windows.ComponentManager.ItemInitialized -= ComponentManager_ItemInitialized;
                    Autodesk.Windows.ComponentManager.ItemInitialized += ComponentManager_ItemInitialized;
                }
                else
                {
                    // Adds the shared ribbon tab instance, the one Detach later removes.
                    Autodesk.Windows.ComponentManager.Ribbon.Tabs.Add(ribbon);
                }
            }

            /// <summary>
            /// Reverses Attach2 on the same PointLayoutContextMenu, EntityContextMenu and ribbon
            /// instances. The tab is removed only when the ribbon exists; otherwise that step is
            /// skipped.
            /// </summary>
            public static void Detach()
            {
                Autodesk.AutoCAD.ApplicationServices.Application.RemoveDefaultContextMenuExtension(PointLayoutContextMenu);
                RXClass rxc = RXObject.GetClass(typeof(Autodesk.AutoCAD.DatabaseServices.Entity));
                Autodesk.AutoCAD.ApplicationServices.Application.RemoveObjectContextMenuExtension(rxc, EntityContextMenu);
                if (Autodesk.Windows.ComponentManager.Ribbon != null)
                {
                    Autodesk.Windows.ComponentManager.Ribbon.Tabs.Remove(ribbon);
                }
            }

            // The event handler for the menu events
            static void MenuCommandHandler(object o, System.EventArgs e, string Id)
            {
                // Takes the id as an extra third parameter, so it can be hooked to an event only
                // through a lambda that supplies it. It forwards the id unchanged to
                // ExecuteCommand.
                ExecuteCommand(Id);
            }

            static Autodesk.Windows.RibbonButton CreateRibbonBtnFromCommandItem(string cmd)
            {
                // List.Find returns the first entry whose cmd equals the given id, or null when
                // none matches. In that case this method returns null instead of a button.
                GTPSCommands.GTPmenu.CommandItem cmdItem = CmdList.Find(item => item.cmd == cmd);
                if (cmdItem != null)
                {
                    Autodesk.Windows.RibbonButton rBtn = new RibbonButton();
                    rBtn.Text = cmdItem.text1;
                    // Small and large images are each set only when present. ShowImage becomes
                    // true if either one exists and otherwise stays at its default.
                    if (cmdItem.bmp != null)
                    {
                        rBtn.Image = BitmapImageFromBmp(cmdItem.bmp);
                        rBtn.ShowImage = true;
                    }
                    if (cmdItem.bmplrg != null)
                    {
                        rBtn.LargeImage = BitmapImageFromBmp(cmdItem.bmplrg);
                        rBtn.ShowImage = true;
                    }
                    // The id is stored as CommandParameter, which is the button's only link back
                    // to its command entry.
                    rBtn.CommandParameter = cmdItem.cmd;
                    rBtn.ShowText = true;
                    RibbonToolTip rTip = new RibbonToolTip();
                    // Falls back to the button text when the tooltip is null or empty. For
                    // example, tooltip "" with text1 "Add Points" gives the tooltip "Add Points".
                    if (!String.IsNullOrEmpty(cmdItem.tooltip))
                    {
                        rTip.Content = cmdItem.tooltip;
                    }
                    else
                    {
                        rTip.Content = cmdItem.text1;
                    }
                    rTip.IsHelpEnabled = false;
                    rBtn.ToolTip = rTip;
                    // Vertical orientation stacks the image above the text on the button.
                    rBtn.Orientation = System.Windows.Controls.Orientation.Vertical;

                    return rBtn;
                }
                return null;
            }
            /// <summary>
            /// Turns a GDI+ bitmap into the WPF BitmapImage type that RibbonButton images need. It
            /// encodes the bitmap as PNG into a memory stream and hands that stream to the image
            /// between BeginInit and EndInit.
            /// </summary>
            static BitmapImage BitmapImageFromBmp(System.Drawing.Bitmap image)
            {
                MemoryStream memStream = new MemoryStream();
                image.Save(memStream, System.Drawing.Imaging.ImageFormat.Png);

                BitmapImage itmp = new BitmapImage();
                itmp.BeginInit();
                itmp.StreamSource = memStream;
                itmp.EndInit();

                return itmp;
            }

            static MenuItem CreateMenuItemFromCmdItem(string cmd)
            {
                // Uses the same lookup as the ribbon version and returns null for an id not found
                // in CmdList.
                GTPSCommands.GTPmenu.CommandItem cmdItem = CmdList.Find(item => item.cmd == cmd);
                if (cmdItem != null)
                {
                    MenuItem menuItem = new MenuItem(cmdItem.text1);

                    // A ready icon is preferred. Without one, the small bitmap is converted to an
                    // icon through an HICON handle, and with neither the item gets no icon.
                    if (cmdItem.ico != null)
                    {
                        menuItem.Icon = cmdItem.ico;
                    }
                    else if (cmdItem.bmp != null)
                    {
                        IntPtr hIcon = cmdItem.bmp.GetHicon();
                        menuItem.Icon = System.Drawing.Icon.FromHandle(hIcon);
                    }

                    // The click captures the found entry and sends its cmd to ExecuteCommand.
                    // Every CmdList id used for a menu item therefore needs a matching case there,
                    // or the click shows the not-implemented message.
                    menuItem.Click += (o, e) => { ExecuteCommand(cmdItem.cmd); };

                    return menuItem;
                }
                return null;
            }
            #endregion
            #region CreateMenus
            /// <summary>
            /// Builds the full menu in two phases: every item is created first and then added in
            /// display order. The Edit, Zoom and Dims submenus group some of the items.
            /// </summary>
            static void CreateMenus(MenuItemCollection cme)
            {
                try
                {
                    MenuItem valrelio = CreateMenuItemFromCmdItem("OnVALRELIO");
                    MenuItem add = CreateMenuItemFromCmdItem("OnADD");
                    MenuItem addCurvePts = CreateMenuItemFromCmdItem("OnADDCURVEPTS");
                    MenuItem addNestedCurvePts = CreateMenuItemFromCmdItem("OnADDNESTEDCURVEPTS");
                    MenuItem numb = CreateMenuItemFromCmdItem("OnNUMB");
                    MenuItem bldg = CreateMenuItemFromCmdItem("OnBLDG");
                    MenuItem exp = CreateMenuItemFromCmdItem("OnEXP");
                    MenuItem imp = CreateMenuItemFromCmdItem("OnIMP");
                    MenuItem find = CreateMenuItemFromCmdItem("OnFIND");
                    MenuItem bom = CreateMenuItemFromCmdItem("OnBom");
                    MenuItem bomBlk = CreateMenuItemFromCmdItem("OnBomBlk");
                    MenuItem gridOffRep = CreateMenuItemFromCmdItem("OnGridOffRep");
                    MenuItem zoom = CreateMenuItemFromCmdItem("OnZoomObj");
                    MenuItem locDupes = CreateMenuItemFromCmdItem("OnLocDupes");
                    MenuItem sel = CreateMenuItemFromCmdItem("OnSelPts");
                    MenuItem numCustPts = CreateMenuItemFromCmdItem("OnNumCustPts");
                    MenuItem importBCPT = CreateMenuItemFromCmdItem("OnImportBCPT");
                    MenuItem copyPts = CreateMenuItemFromCmdItem("OnCopyPts");
                    MenuItem about = CreateMenuItemFromCmdItem("OnABOUT");
                    MenuItem shDesc = CreateMenuItemFromCmdItem("OnSHDesc");
                    MenuItem excelList = CreateMenuItemFromCmdItem("OnExcelList");
                    MenuItem settings = CreateMenuItemFromCmdItem("OnSettings");
                    MenuItem editAutoMap = CreateMenuItemFromCmdItem("OnEditAutoMap");
                    MenuItem editCodeMap = CreateMenuItemFromCmdItem("OnEditCodeMap");
                    MenuItem connectPts = CreateMenuItemFromCmdItem("OnConnectPts");
                    MenuItem centerOfPts = CreateMenuItemFromCmdItem("OnCenterOfPts");
                    MenuItem alignAnno = CreateMenuItemFromCmdItem("OnAlignAnno");
                    // The separator is looked up in CmdList like any command, under the id "-".
                    MenuItem separator = CreateMenuItemFromCmdItem("-");

                    MenuItem convFace2Poly = CreateMenuItemFromCmdItem("OnConvFace2Poly");
                    MenuItem convFace2Line = CreateMenuItemFromCmdItem("OnConvFace2Line");

                    MenuItem addBlkInsertPts = CreateMenuItemFromCmdItem("OnAddBlkInsert");
                    MenuItem addPointPts = CreateMenuItemFromCmdItem("OnAddPointPts");

                    MenuItem comparePts = CreateMenuItemFromCmdItem("OnComparePts");
                    MenuItem selectionPts = CreateMenuItemFromCmdItem("OnSelectionPts");
                    MenuItem altSettings = CreateMenuItemFromCmdItem("OnAltSettings");
                    MenuItem managePts = CreateMenuItemFromCmdItem("OnManagePts");
                    MenuItem descFindReplace = CreateMenuItemFromCmdItem("OnDescFindReplace");
                    MenuItem dxfCreation = CreateMenuItemFromCmdItem("OnCreateDXF");
                    MenuItem deleteall = CreateMenuItemFromCmdItem("OnRemoveDimOverRides");
                    MenuItem layerOverrides = CreateMenuItemFromCmdItem("OnLayerDimOverRides");
                    MenuItem listall = CreateMenuItemFromCmdItem("OnListDimOverRides");
                    MenuItem civilPts = CreateMenuItemFromCmdItem("OnCivilPts");
                    MenuItem cadmepPts = CreateMenuItemFromCmdItem("OnCADmepPts");
                    MenuItem elevTag = CreateMenuItemFromCmdItem("OnTagElevs");
                    MenuItem pointOffsetPts = CreateMenuItemFromCmdItem("OnPointOffsetPts");
                    MenuItem createNewUCS = CreateMenuItemFromCmdItem("OnCreateNewUCS");

                    MenuItem deactivate = CreateMenuItemFromCmdItem("OnDeactivate");
                    MenuItem forum = CreateMenuItemFromCmdItem("OnFORUM");
                    MenuItem help = CreateMenuItemFromCmdItem("OnHELP");

                    // The Zoom and Edit submenu titles come from Globals.Zoom and Globals.Edit,
                    // while Dims uses a fixed title.
                    MenuItem Zoom = new MenuItem(Globals.Zoom);
                    MenuItem Edit = new MenuItem(Globals.Edit);
                    MenuItem Dims = new MenuItem("Dims");
                    // Dims groups the remove, layer and list dimension override entries. Its
                    // handlers are the local methods that queue the GTPS_ dimension commands.
                    Dims.MenuItems.Add(deleteall);
                    Dims.MenuItems.Add(layerOverrides);
                    Dims.MenuItems.Add(listall);

                    // Add these menus to the menu collection
                    cme.Add(valrelio);
                    cme.Add(add);
                    cme.Add(addCurvePts);
                    cme.Add(addNestedCurvePts);
                    cme.Add(addPointPts);
                    cme.Add(selectionPts);
                    cme.Add(bldg);
                    cme.Add(find);
                    cme.Add(exp);
                    cme.Add(imp);
                    // Edit holds the bom, bomBlk, excelList and gridOffRep items. It is added to
                    // cme right after imp, so it appears after the import entry.
                    Edit.MenuItems.Add(bom);
                    Edit.MenuItems.Add(bomBlk);
                    Edit.MenuItems.Add(excelList);
                    Edit.MenuItems.Add(gridOffRep);
                    cme.Add(Edit);


                    // The Zoom submenu holds thirteen items, then the separator, then eleven more
                    // that start with the face conversion entries. The order of these Add calls is
                    // the order shown.
                    Zoom.MenuItems.Add(zoom);
                    Zoom.MenuItems.Add(locDupes);
                    Zoom.MenuItems.Add(sel);
                    Zoom.MenuItems.Add(copyPts);
                    Zoom.MenuItems.Add(numb);
                    Zoom.MenuItems.Add(numCustPts);
                    Zoom.MenuItems.Add(importBCPT);
                    Zoom.MenuItems.Add(shDesc);
                    Zoom.MenuItems.Add(editAutoMap);
                    Zoom.MenuItems.Add(editCodeMap);
                    Zoom.MenuItems.Add(connectPts);
                    Zoom.MenuItems.Add(centerOfPts);
                    Zoom.MenuItems.Add(alignAnno);

                    Zoom.MenuItems.Add(separator);
                    Zoom.MenuItems.Add(convFace2Poly);
                    Zoom.MenuItems.Add(convFace2Line);
                    Zoom.MenuItems.Add(addBlkInsertPts);
                    Zoom.MenuItems.Add(altSettings);
                    Zoom.MenuItems.Add(descFindReplace);
                    Zoom.MenuItems.Add(dxfCreation);
                    Zoom.MenuItems.Add(civilPts);
                    Zoom.MenuItems.Add(cadmepPts);
                    Zoom.MenuItems.Add(elevTag);
                    Zoom.MenuItems.Add(pointOffsetPts);
                    Zoom.MenuItems.Add(createNewUCS);
                    cme.Add(Zoom);

                    // Dims, already filled above, follows Zoom at the top level. It is followed by
                    // compare, manage, settings, help, about and forum in that order.
                    cme.Add(Dims);
                    cme.Add(comparePts);
                    cme.Add(managePts);
                    cme.Add(settings);
                    cme.Add(help);
                    cme.Add(about);
                    cme.Add(forum);
                    // The deactivate entry is appended last, and only when
                    // ModuleSecurity.IsLicensed returns false.
                    if (!ModuleSecurity.IsLicensed())
                    {
                        cme.Add(deactivate);
                    }

                }
                catch (SystemException ex)
                {
                    // A failure partway through leaves cme holding the items added before it. Only
                    // the exception message is shown.
                    DialogResult result = MessageBox.Show(ex.Message);
                }
            }
            #endregion
        }
    }
}
