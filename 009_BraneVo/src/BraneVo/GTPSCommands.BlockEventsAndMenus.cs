/*
 * Keeps block attributes and block explosions in step with the drawing, and builds the plug-in's
 * context menus and ribbon tab. OnBlockMoved writes a moved block's X and Y into its EASTING and
 * NORTHING attributes. The three explode handlers share _blkConts, _blkRefs and the _exploding
 * flag. OnBlockContentsExploding raises the flag while it edits the explode id mapping, and
 * OnExplodeCommand then un-erases the block references and clears it. GTPmenu keeps static state:
 * CmdList, which BuildCommandList fills, and the ribbon tab, which CreateRibbon1 or CreateRibbon2
 * assigns and which Attach, ComponentManager_ItemInitialized and ReAddRibbon place on the
 * application ribbon.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices.Core;

using Autodesk.AutoCAD.Windows;

using ADS = Autodesk.AutoCAD.ApplicationServices;
using ACW = Autodesk.AutoCAD.Windows;
using ACWMI = Autodesk.AutoCAD.Windows.MenuItem;

namespace BraneVo
{
    public partial class GTPSCommands : IExtensionApplication
    {
        /// <summary>
        /// Plain holder with public fields and no behaviour. It carries a location point, two Line
        /// entities each paired with a name string, and two points each paired with a double
        /// distance. The pairs are matched only by their numeric suffix, so code that fills it must
        /// keep G1 with G1n and IR1 with IR1dist, and likewise for the second pair.
        /// </summary>
        sealed class GridOffResult
        {
            public DRADATOR.Model.LocationPoint LP;
            public Autodesk.AutoCAD.DatabaseServices.Line G1;
            public string G1n;
            public Autodesk.AutoCAD.DatabaseServices.Line G2;
            public string G2n;
            public Point3d IR1;
            public double IR1dist;
            public Point3d IR2;
            public double IR2dist;
        }

        /// <summary>
        /// Anything that is not a BlockReference is ignored. So is any reference whose
        /// BlockTableRecord id is not in _blkDefs, so _blkDefs alone decides which block
        /// definitions get their coordinates tracked.
        /// </summary>
        private void OnBlockMoved(object sender, ObjectEventArgs e)
        {
            BlockReference blk = e.DBObject as BlockReference;
            if (blk != null)
            {
                if (_blkDefs.Contains(blk.BlockTableRecord))
                {
                    // A block was moved - get it's location and save it
                    Point3d pt = blk.Position;
                    // The message is printed on every qualifying event, even when the attribute
                    // update below is skipped.
                    curDoc_.Editor.WriteMessage("\nBlock moved " + pt.ToString() + " !!!");

                    // The attribute update runs only when no transaction is active on the current
                    // document's database. If the event fires while another transaction is
                    // running, the message still appears but the NORTHING and EASTING text keeps
                    // its old value.
                    if (curDoc_.Database.TransactionManager.NumberOfActiveTransactions < 1)
                    {
                        using (Transaction t = curDoc_.Database.TransactionManager.StartTransaction())
                        {
                            // Each attribute is opened through t, so its write is saved only by
                            // the Commit at the end of this block.
                            foreach (ObjectId id in blk.AttributeCollection)
                            {
                                AttributeReference ar = (AttributeReference)t.GetObject(id, OpenMode.ForRead);
                                // CompareTo is case-sensitive, so a tag spelled "Northing" or
                                // "easting" is not matched and keeps its text.
                                if (ar.Tag.CompareTo("NORTHING") == 0)
                                {
                                    // The attribute is opened for write only when its text differs
                                    // from the formatted coordinate. Example: a block at X=1250.5,
                                    // Y=830.25 gives NORTHING "830.25" and EASTING "1250.5". An
                                    // attribute already holding "830.250" differs as a string and
                                    // is rewritten. ToString uses the current culture, so the
                                    // decimal separator follows the machine's settings.
                                    if (ar.TextString.CompareTo(pt.Y.ToString()) != 0)
                                    {
                                        // The attribute was opened ForRead, so it has to be
                                        // upgraded before TextString can be assigned.
                                        ar.UpgradeOpen();
                                        ar.TextString = pt.Y.ToString();
                                    }
                                }
                                else if (ar.Tag.CompareTo("EASTING") == 0)
                                {
                                    if (ar.TextString.CompareTo(pt.X.ToString()) != 0)
                                    {
                                        ar.UpgradeOpen();
                                        ar.TextString = pt.X.ToString();
                                    }
                                }
                            }
                            // Without Commit, disposing the transaction would abort it and discard
                            // both attribute changes.
                            t.Commit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Acts only during an explode deep clone and returns at once for every other clone
        /// context.
        /// </summary>
        private void OnBlockContentsCloned(object sender, IdMappingEventArgs e)
        {

            if (e.IdMapping.DeepCloneContext != Autodesk.AutoCAD.DatabaseServices.DeepCloneType.Explode)
                    return;

            // Each id in _blkConts is added as a pair mapping the id to itself, flagged as cloned,
            // primary and owner-translated. The explode mapping therefore records those objects as
            // already cloned onto themselves.
            foreach (ObjectId id in _blkConts)
                e.IdMapping.Add(new IdPair(id, id, true, true, true));
        }

        /// <summary>
        /// Like the cloned handler, this works only for explode clones. It is the only place that
        /// sets _exploding, so OnExplodeCommand does its restore work only after this handler has
        /// run.
        /// </summary>
        private void OnBlockContentsExploding(object sender, IdMappingEventArgs e)
        {
            if (e.IdMapping.DeepCloneContext != Autodesk.AutoCAD.DatabaseServices.DeepCloneType.Explode)
                return;

            _exploding = true;
            // Removes from the mapping the same ids that OnBlockContentsCloned mapped to
            // themselves.
            foreach (ObjectId id in _blkConts) e.IdMapping.Delete(id);
        }

        /// <summary>
        /// GlobalCommandName is compared with an exact, case-sensitive Equals against "EXPLODE".
        /// Any other command leaves _exploding untouched, so the flag carries over until an EXPLODE
        /// event arrives.
        /// </summary>
        private void OnExplodeCommand(object sender, CommandEventArgs e)
        {
            if (e.GlobalCommandName.Equals("EXPLODE"))
            {
                if (_exploding)
                {
                    // The transaction is started on _db, whereas OnBlockMoved uses
                    // curDoc_.Database.
                    using (Transaction t = _db.TransactionManager.StartTransaction())
                    {
                        // Restore the erased block references
                        foreach (ObjectId id in _blkRefs)
                        {
                            // The third argument allows erased objects to be opened. Without it,
                            // GetObject refuses an erased id, and the references this loop must
                            // restore are exactly the erased ones.
                            DBObject obj = t.GetObject(id, OpenMode.ForRead, true);
                            // References that are not erased are left alone, so running the
                            // restore again on the same ids changes nothing.
                            if (obj.IsErased)
                            {
                                obj.UpgradeOpen();
                                // Erase(false) un-erases the object and brings the block reference
                                // back into the drawing.
                                obj.Erase(false);
                            }
                        }
                        t.Commit();
                    }
                    // The flag is cleared only after the restore has been committed. A later
                    // EXPLODE that did not pass through OnBlockContentsExploding therefore
                    // restores nothing.
                    _exploding = false;
                }
            }
        }

        public partial class GTPmenu
        {
            /// <summary>
            /// Context menu extension registered as the default menu, with no items added here.
            /// </summary>
            static ACW.ContextMenuExtension PointLayoutContextMenu;
            /// <summary>
            /// Context menu extension registered for every Entity; it holds one submenu item.
            /// </summary>
            static ACW.ContextMenuExtension EntityContextMenu;
            /// <summary>
            /// Command descriptors keyed by a name string; the ribbon code requests buttons by
            /// these same names.
            /// </summary>
            static List<CommandItem> CmdList;
            /// <summary>
            /// The single ribbon tab object shared by CreateRibbon1, CreateRibbon2, Attach,
            /// ComponentManager_ItemInitialized and ReAddRibbon. Each Create method replaces it
            /// with a new tab.
            /// </summary>
            private static Autodesk.Windows.RibbonTab ribbon;
            private const string RibbonName = "Autodesk Point Layout";
            /// <summary>
            /// Creates the empty list once per type, before any static member runs, so
            /// BuildCommandList can add entries without a null check.
            /// </summary>
            static GTPmenu()
            {

                CmdList = new List<CommandItem>();
            }

            /// <summary>
            /// Appends one CommandItem per command name along with its resource images. It does not
            /// clear CmdList first, so a second call stores every name twice. The first argument of
            /// each entry is the name later passed to CreateRibbonBtnFromCommandItem.
            /// </summary>
            public static void BuildCommandList()
            {
                CmdList.Add(new CommandItem("OnVALRELIO", Resources.rOnVALRELIO, "Automate point creation", Resources.rOnVALRELIO, Resources.rOnVALRELIO_scale, Resources.rOnVALRELIO_large));
                CmdList.Add(new CommandItem("OnADD", Resources.rOnADD, "", Resources.rOnADD_scale, Resources.rOnADD_scale, Resources.rOnADD_large));
                CmdList.Add(new CommandItem("OnADDCURVEPTS", Resources.rOnADDCURVEPTS, "", Resources.rOnADDCURVEPTS_scale, Resources.rOnADDCURVEPTS_scale, Resources.rOnADDCURVEPTS_large));
                CmdList.Add(new CommandItem("OnADDNESTEDCURVEPTS", Resources.rOnADDNESTEDCURVEPTS, "", Resources.rOnADDNESTEDCURVEPTS_scale, Resources.rOnADDNESTEDCURVEPTS_scale, Resources.rOnADDNESTEDCURVEPTS_large));
                CmdList.Add(new CommandItem("OnNUMB", Resources.rOnNUMB, "", Resources.rOnNUMB_scale, Resources.rOnNUMB_scale, Resources.rOnNUMB_large));
                CmdList.Add(new CommandItem("OnBLDG", Resources.rOnBLDG, "", Resources.rOnBLDG_scale, Resources.rOnBLDG_scale, Resources.rOnBLDG_large));
                CmdList.Add(new CommandItem("OnEXP", Resources.rOnEXP, "", Resources.rOnEXP_scale, Resources.rOnEXP_scale, Resources.rOnEXP_large));
                CmdList.Add(new CommandItem("OnIMP", Resources.rOnIMP, "", Resources.rOnIMP_scale, Resources.rOnIMP_scale, Resources.rOnIMP_large));
                CmdList.Add(new CommandItem("OnFIND", Resources.rOnFIND, "", Resources.rOnFIND_scale, Resources.rOnFIND_scale, Resources.rOnFIND_large));
                CmdList.Add(new CommandItem("OnBom", Resources.rOnBOM, "", Resources.rOnBOM_scale, Resources.rOnBOM_scale, Resources.rOnBOM_large));
                // OnBomBlk reuses every OnBom resource, so its button looks the same as the OnBom
                // button.
                CmdList.Add(new CommandItem("OnBomBlk", Resources.rOnBOM, "", Resources.rOnBOM_scale, Resources.rOnBOM_scale, Resources.rOnBOM_large));
                CmdList.Add(new CommandItem("OnGridOffRep", Resources.rOnGRIDOFFREP, "", Resources.rOnGRIDOFFREP_scale, Resources.rOnGRIDOFFREP_scale, Resources.rOnGRIDOFFREP_large));
                CmdList.Add(new CommandItem("OnZoomObj", Resources.rOnZOOMOBJ, "", Resources.rOnZOOMOBJ_scale, Resources.rOnZOOMOBJ_scale, Resources.rOnZOOMOBJ_large));
                CmdList.Add(new CommandItem("OnLocDupes", Resources.rOnLOCDUPES, "", Resources.rOnLOCDUPES_scale, Resources.rOnLOCDUPES_scale, Resources.rOnLOCDUPES_large));
                CmdList.Add(new CommandItem("OnSelPts", Resources.rOnSELPTS, "", Resources.rOnSELPTS_scale, Resources.rOnSELPTS_scale, Resources.rOnSELPTS_large));
                CmdList.Add(new CommandItem("OnNumCustPts", Resources.rOnNUMCUSTPTS, "", Resources.rOnNUMCUSTPTS_scale, Resources.rOnNUMCUSTPTS_scale, Resources.rOnNUMCUSTPTS_large));
                CmdList.Add(new CommandItem("OnImportBCPT", Resources.rOnIMPORTBCPT, "", Resources.rOnIMPORTBCPT_scale, Resources.rOnIMPORTBCPT_scale, Resources.rOnIMPORTBCPT_large));
                CmdList.Add(new CommandItem("OnCopyPts", Resources.rOnCOPYPTS, "", Resources.rOnCOPYPTS_scale, Resources.rOnCOPYPTS_scale, Resources.rOnCOPYPTS_large));
                // The about, forum and help entries use the four-argument form, with a single
                // resource after the empty string.
                CmdList.Add(new CommandItem("OnABOUT", Resources.rOnABOUT, "", Resources.rOnABOUT));
                CmdList.Add(new CommandItem("OnFORUM", Resources.rOnFORUM, "", Resources.rOnFORUM));
                CmdList.Add(new CommandItem("OnHELP", Resources.rOnHELP, "", Resources.rOnHELP));
                CmdList.Add(new CommandItem("OnSHDesc", Resources.rOnSHDESC, "", Resources.rOnSHDESC_scale, Resources.rOnSHDESC_scale, Resources.rOnSHDESC_large));
                CmdList.Add(new CommandItem("OnExcelList", Resources.rOnEXCELLIST, "", Resources.rOnEXCELLIST_scale, Resources.rOnEXCELLIST_scale, Resources.rOnEXCELLIST_large));
                CmdList.Add(new CommandItem("OnSettings", Resources.rOnSETTINGS, "", Resources.rOnSETTINGS_scale, Resources.rOnSETTINGS_scale, Resources.rOnSETTINGS_large));
                CmdList.Add(new CommandItem("OnEditAutoMap", Resources.rOnEDITAUTOMAP, "", Resources.rOnEDITAUTOMAP_scale, Resources.rOnEDITAUTOMAP_scale, Resources.rOnEDITAUTOMAP_large));
                CmdList.Add(new CommandItem("OnEditCodeMap", Resources.rOnEDITCODEMAP, "", Resources.rOnEDITCODEMAP_scale, Resources.rOnEDITCODEMAP_scale, Resources.rOnEDITCODEMAP_large));
                CmdList.Add(new CommandItem("OnConnectPts", Resources.rOnCONNECTPTS, "", Resources.rOnCONNECTPTS_scale, Resources.rOnCONNECTPTS_scale, Resources.rOnCONNECTPTS_large));
                CmdList.Add(new CommandItem("OnCenterOfPts", Resources.rOnCENTEROFPTS, "", Resources.rOnCENTEROFPTS_scale, Resources.rOnCENTEROFPTS_scale, Resources.rOnCENTEROFPTS_large));
                CmdList.Add(new CommandItem("OnAlignAnno", Resources.rOnALIGNANNO, "", Resources.rOnALIGNANNO_scale, Resources.rOnALIGNANNO_scale, Resources.rOnALIGNANNO_large));
                CmdList.Add(new CommandItem("OnSetValrelioBlkHeight", Resources.rOnSETBLKHEIGHT, "", Resources.rOnSETBLKHEIGHT_scale, Resources.rOnSETBLKHEIGHT_scale, Resources.rOnSETBLKHEIGHT_large));
                CmdList.Add(new CommandItem("OnConvFace2Poly", Resources.rOnCONV3DFACE2POLY, "", Resources.rOnCONV3DFACE2POLY_scale, Resources.rOnCONV3DFACE2POLY_scale, Resources.rOnCONV3DFACE2POLY_large));
                CmdList.Add(new CommandItem("OnConvFace2Line", Resources.rOnCONV3DFACE2LINE, "", Resources.rOnCONV3DFACE2LINE_scale, Resources.rOnCONV3DFACE2LINE_scale, Resources.rOnCONV3DFACE2LINE_large));

                CmdList.Add(new CommandItem("OnAddBlkInsert", Resources.rOnADDBLKINSERT, "", Resources.rOnADDBLKINSERT_scale, Resources.rOnADDBLKINSERT_scale, Resources.rOnADDBLKINSERT_large));
                CmdList.Add(new CommandItem("OnAddPointPts", Resources.rOnADDPOINTPTS, "", Resources.rOnADDPOINTPTS_scale, Resources.rOnADDPOINTPTS_scale, Resources.rOnADDPOINTPTS_large));
                CmdList.Add(new CommandItem("OnComparePts", Resources.rOnBOMCOMPARE, "", Resources.rOnBOMCOMPARE_scale, Resources.rOnBOMCOMPARE_scale, Resources.rOnBOMCOMPARE_large));
                CmdList.Add(new CommandItem("OnSelectionPts", Resources.rOnSELECTIONPTS, "", Resources.rOnSELECTIONPTS_scale, Resources.rOnSELECTIONPTS_scale, Resources.rOnSELECTIONPTS_large));
                // OnAltSettings passes null in place of an image resource.
                CmdList.Add(new CommandItem("OnAltSettings", Resources.rOnALTSETTINGS, "", null));

                //custom ribbon
                CmdList.Add(new CommandItem("OnManagePts", Resources.rOnMANAGEPTS, "", Resources.rOnMANAGEPTS_scale, Resources.rOnMANAGEPTS_scale, Resources.rOnMANAGEPTS_large));
                // From here on, several entries mix their own resources with the OnSHDESC images
                // in the later slots.
                CmdList.Add(new CommandItem("OnDescFindReplace", Resources.rOnDESCFINDREPLACE_small, "", Resources.rOnSHDESC_scale, Resources.rOnSHDESC_scale, Resources.rOnSHDESC_large));
                CmdList.Add(new CommandItem("OnCreateDXF", Resources.rOnCREATEDXF, "", Resources.rOnCREATEDXF_scale, Resources.rOnCREATEDXF_scale, Resources.rOnCREATEDXF_large));

                // The three dimension override commands each take rOnSHDESC_scale in the fourth
                // slot and their own images after it.
                CmdList.Add(new CommandItem("OnRemoveDimOverRides", Resources.rOnREMOVEDIMOVRD_large, "", Resources.rOnSHDESC_scale, Resources.rOnREMOVEDIMOVRD_scale, Resources.rOnREMOVEDIMOVRD_large));
                CmdList.Add(new CommandItem("OnLayerDimOverRides", Resources.rOnSETDIMMING_large, "", Resources.rOnSHDESC_scale, Resources.rOnSETDIMMING_scale, Resources.rOnSETDIMMING_large));
                CmdList.Add(new CommandItem("OnListDimOverRides", Resources.rOnLISTDIMMING_large, "", Resources.rOnSHDESC_scale, Resources.rOnLISTDIMMING_scale, Resources.rOnLISTDIMMING_large));

                CmdList.Add(new CommandItem("OnCivilPts", Resources.rOnCONVERTTOCIVIL_small, "", Resources.rOnCONVERTTOCIVIL_scale, Resources.rOnCONVERTTOCIVIL_scale, Resources.rOnCONVERTTOCIVIL_large));
                CmdList.Add(new CommandItem("OnCADmepPts", Resources.rOnCONVERTTOCADMEP_small, "", Resources.rOnCONVERTTOCADMEP_scale, Resources.rOnCONVERTTOCADMEP_scale, Resources.rOnCONVERTTOCADMEP_large));

                CmdList.Add(new CommandItem("OnTagElevs", Resources.rOnTAGELEVS, "", Resources.rOnTAGELEVS_scale, Resources.rOnTAGELEVS_scale, Resources.rOnTAGELEVS_large));

                CmdList.Add(new CommandItem("OnPointOffsetPts", Resources.rOnPOINTOFFSET_small, "", Resources.rOnPOINTOFFSET_scale, Resources.rOnPOINTOFFSET_scale, Resources.rOnPOINTOFFSET_large));
               
                CmdList.Add(new CommandItem("OnCreateNewUCS", Resources.rOnCREATENEWUCS_small, "", Resources.rOnCREATENEWUCS_scale, Resources.rOnCREATENEWUCS_scale, Resources.rOnCREATENEWUCS_large));

                // Deactivate and Activate use the four-argument form with rOnSHDESC_scale as their
                // only image.
                CmdList.Add(new CommandItem("OnDeactivate", Resources.rOnDEACTIVATE, "", Resources.rOnSHDESC_scale));
                CmdList.Add(new CommandItem("OnActivate", Resources.rOnACTIVATE, "", Resources.rOnSHDESC_scale));
            }

            /// <summary>
            /// Puts the tab back on the application ribbon only when the tab has been created, the
            /// ribbon exists and the tab is missing from it. The nested checks avoid dereferencing
            /// a null ribbon. Any exception from Add is swallowed, so a failure leaves the ribbon
            /// unchanged and shows no message.
            /// </summary>
            public static void ReAddRibbon()
            {
                if (ribbon != null)
                {
                    if (Autodesk.Windows.ComponentManager.Ribbon != null)
                    {
                        if (!Autodesk.Windows.ComponentManager.Ribbon.Tabs.Contains(ribbon))
                        {
                            try
                            {
                                Autodesk.Windows.ComponentManager.Ribbon.Tabs.Add(ribbon);
                            }
                            catch { }
                        }
                    }
                }
            }

            /// <summary>
            /// Registers both context menus, calls AddRibbon, and then puts the tab on the ribbon
            /// either at once or later through ItemInitialized.
            /// </summary>
            public static void Attach()
            {
                // this adds a context menu to a drawing window
                PointLayoutContextMenu = new ACW.ContextMenuExtension();
                PointLayoutContextMenu.Title = "Point Layout";
                // The extension is new, so Clear finds no items; the default menu is registered
                // with only its title.
                PointLayoutContextMenu.MenuItems.Clear();
                ADS.Application.AddDefaultContextMenuExtension(PointLayoutContextMenu);

                EntityContextMenu = new ACW.ContextMenuExtension();
                EntityContextMenu.Title = "Point Layout";
                // One "Point Layout" submenu item is added with no child items, so the entity menu
                // shows a single empty submenu.
                Autodesk.AutoCAD.Windows.MenuItem mii = new Autodesk.AutoCAD.Windows.MenuItem("Point Layout");
                mii.MenuItems.Clear();
                int i = EntityContextMenu.MenuItems.Add(mii);
                // The extension is registered for the Entity class, which every drawing entity
                // derives from, so it applies to any selected entity.
                ADS.Application.AddObjectContextMenuExtension(RXObject.GetClass(typeof(Entity)), EntityContextMenu);

                // AddRibbon runs before either branch below adds the tab to the ribbon.
                AddRibbon();

                // When the ribbon control does not exist yet, the tab cannot be added now, so
                // adding it is deferred to ComponentManager_ItemInitialized.
                if (Autodesk.Windows.ComponentManager.Ribbon == null)
                {
                    Autodesk.Windows.ComponentManager.ItemInitialized += new EventHandler<Autodesk.Windows.RibbonItemEventArgs>(ComponentManager_ItemInitialized);
                }
                else
                {
                    Autodesk.Windows.ComponentManager.Ribbon.Tabs.Add(ribbon);
                }
            }

            /// <summary>
            /// ItemInitialized may fire several times. The handler waits until the ribbon exists,
            /// adds the tab once, and then unsubscribes. Removing a freshly built delegate works
            /// because delegates for the same static method compare equal.
            /// </summary>
            static void ComponentManager_ItemInitialized(object sender, Autodesk.Windows.RibbonItemEventArgs e)
            {
                if (Autodesk.Windows.ComponentManager.Ribbon != null)
                {
                    Autodesk.Windows.ComponentManager.Ribbon.Tabs.Add(ribbon);
                    Autodesk.Windows.ComponentManager.ItemInitialized -= new EventHandler<Autodesk.Windows.RibbonItemEventArgs>(ComponentManager_ItemInitialized);
                }
            }

            /// <summary>
            /// Builds a small tab with two panels. The first holds the Activate button, and the
            /// second, titled from the about resource, holds one row with Help and Forum.
            /// </summary>
            private static void CreateRibbon1()
            {
                ribbon = new Autodesk.Windows.RibbonTab();
                ribbon.Title = RibbonName;
                ribbon.Id = "Point_Layout";
                Autodesk.Windows.RibbonPanelSource bsce = new Autodesk.Windows.RibbonPanelSource();
                bsce.Title = "Point Layout";
                Autodesk.Windows.RibbonPanel bsc = new Autodesk.Windows.RibbonPanel();
                // The panel displays whatever its source holds, so items added to bsce afterwards
                // still appear in it.
                bsc.Source = bsce;
                ribbon.Panels.Add(bsc);

                Autodesk.Windows.RibbonButton raboutbutton = CreateRibbonBtnFromCommandItem("OnActivate");
                bsce.Items.Add(raboutbutton);

                Autodesk.Windows.RibbonPanelSource basic = new Autodesk.Windows.RibbonPanelSource();
                basic.Title = Properties.Resources.about;

                Autodesk.Windows.RibbonButton raboutforumbutton = CreateRibbonBtnFromCommandItem("OnFORUM");
                Autodesk.Windows.RibbonButton raboutSupportbutton = CreateRibbonBtnFromCommandItem("OnHELP");

                // The empty first slot makes the row start with a separator, followed by Help, a
                // separator and Forum.
                AddButtonsToRibbonRowPanel(null, raboutSupportbutton, raboutforumbutton, basic);

                Autodesk.Windows.RibbonPanel p3 = new Autodesk.Windows.RibbonPanel();
                p3.Source = basic;
                ribbon.Panels.Add(p3);

            }

            /// <summary>
            /// Builds the full tab with ten panels and replaces any tab object assigned earlier.
            /// Buttons are created by their CmdList names, and then each panel source gets its
            /// large buttons and its row panels in display order.
            /// </summary>
            private static void CreateRibbon2()
            {
                // Create a Ribbon tab
                ribbon = new Autodesk.Windows.RibbonTab();
                ribbon.Title = RibbonName;
                ribbon.Id = "Point_Layout";

                try
                {
                    Autodesk.Windows.RibbonButton bgtp = CreateRibbonBtnFromCommandItem("OnVALRELIO");
                    Autodesk.Windows.RibbonButton badd = CreateRibbonBtnFromCommandItem("OnADD");
                    Autodesk.Windows.RibbonButton bcurvept = CreateRibbonBtnFromCommandItem("OnADDCURVEPTS");
                    Autodesk.Windows.RibbonButton bnumb = CreateRibbonBtnFromCommandItem("OnNUMB");
                    Autodesk.Windows.RibbonButton bbldg = CreateRibbonBtnFromCommandItem("OnBLDG");
                    Autodesk.Windows.RibbonButton bexp = CreateRibbonBtnFromCommandItem("OnEXP");
                    Autodesk.Windows.RibbonButton bimp = CreateRibbonBtnFromCommandItem("OnIMP");
                    Autodesk.Windows.RibbonButton bfind = CreateRibbonBtnFromCommandItem("OnFIND");
                    Autodesk.Windows.RibbonButton bbom = CreateRibbonBtnFromCommandItem("OnBom");
                    Autodesk.Windows.RibbonButton bbombkl = CreateRibbonBtnFromCommandItem("OnBomBlk");
                    Autodesk.Windows.RibbonButton bgridoff = CreateRibbonBtnFromCommandItem("OnGridOffRep");
                    Autodesk.Windows.RibbonButton bzoom_obj = CreateRibbonBtnFromCommandItem("OnZoomObj");
                    Autodesk.Windows.RibbonButton brem_dup_pts = CreateRibbonBtnFromCommandItem("OnLocDupes");
                    Autodesk.Windows.RibbonButton bselpts = CreateRibbonBtnFromCommandItem("OnSelPts");
                    Autodesk.Windows.RibbonButton bnumcustpt = CreateRibbonBtnFromCommandItem("OnNumCustPts");
                    Autodesk.Windows.RibbonButton bimportbcpt = CreateRibbonBtnFromCommandItem("OnImportBCPT");
                    Autodesk.Windows.RibbonButton bcopypts = CreateRibbonBtnFromCommandItem("OnCopyPts");
                    Autodesk.Windows.RibbonButton babout = CreateRibbonBtnFromCommandItem("OnABOUT");
                    Autodesk.Windows.RibbonButton bshdesc = CreateRibbonBtnFromCommandItem("OnSHDesc");
                    Autodesk.Windows.RibbonButton bexeclist = CreateRibbonBtnFromCommandItem("OnExcelList");
                    Autodesk.Windows.RibbonButton bsettings = CreateRibbonBtnFromCommandItem("OnSettings");
                    Autodesk.Windows.RibbonButton bedmap = CreateRibbonBtnFromCommandItem("OnEditAutoMap");
                    Autodesk.Windows.RibbonButton bedmapcode = CreateRibbonBtnFromCommandItem("OnEditCodeMap");
                    Autodesk.Windows.RibbonButton bconnectpts = CreateRibbonBtnFromCommandItem("OnConnectPts");
                    Autodesk.Windows.RibbonButton bcenterofpts = CreateRibbonBtnFromCommandItem("OnCenterOfPts");
                    Autodesk.Windows.RibbonButton baligndesc = CreateRibbonBtnFromCommandItem("OnAlignAnno");
                    Autodesk.Windows.RibbonButton blank1 = CreateRibbonBtnFromCommandItem("");
                    Autodesk.Windows.RibbonButton bconvface2poly = CreateRibbonBtnFromCommandItem("OnConvFace2Poly");
                    Autodesk.Windows.RibbonButton badd2 = CreateRibbonBtnFromCommandItem("OnAddBlkInsert");
                    Autodesk.Windows.RibbonButton baddpoint = CreateRibbonBtnFromCommandItem("OnAddPointPts");
                    Autodesk.Windows.RibbonButton bcompare = CreateRibbonBtnFromCommandItem("OnComparePts");
                    Autodesk.Windows.RibbonButton bsel = CreateRibbonBtnFromCommandItem("OnSelectionPts");
                    Autodesk.Windows.RibbonButton baltsettings = CreateRibbonBtnFromCommandItem("OnAltSettings");
                    //custom ribbon
                    Autodesk.Windows.RibbonButton b_manage_pts = CreateRibbonBtnFromCommandItem("OnManagePts");
                    Autodesk.Windows.RibbonButton b_desc_find_and_replace = CreateRibbonBtnFromCommandItem("OnDescFindReplace");
                    Autodesk.Windows.RibbonButton b_create_dxf = CreateRibbonBtnFromCommandItem("OnCreateDXF");

                    Autodesk.Windows.RibbonButton BtnRemoveDimOverRides = CreateRibbonBtnFromCommandItem("OnRemoveDimOverRides");
                    Autodesk.Windows.RibbonButton BtnSetDimMethod = CreateRibbonBtnFromCommandItem("OnLayerDimOverRides");
                    Autodesk.Windows.RibbonButton BtnListDimSettings = CreateRibbonBtnFromCommandItem("OnListDimOverRides");

                    Autodesk.Windows.RibbonButton BtnConvertToCIVIL = CreateRibbonBtnFromCommandItem("OnCivilPts");
                    Autodesk.Windows.RibbonButton BtnConvertToCADmep = CreateRibbonBtnFromCommandItem("OnCADmepPts");

                    Autodesk.Windows.RibbonButton bTAGELEVATIONS = CreateRibbonBtnFromCommandItem("OnTagElevs");

                    Autodesk.Windows.RibbonButton BtnPointOffset = CreateRibbonBtnFromCommandItem("OnPointOffsetPts");

                    Autodesk.Windows.RibbonButton BtnNewUCS = CreateRibbonBtnFromCommandItem("OnCreateNewUCS");

                    Autodesk.Windows.RibbonButton BtnDeactivate = CreateRibbonBtnFromCommandItem("OnDeactivate");

                    Autodesk.Windows.RibbonButton raboutforumbutton = CreateRibbonBtnFromCommandItem("OnFORUM");
                    Autodesk.Windows.RibbonButton raboutSupportbutton = CreateRibbonBtnFromCommandItem("OnHELP");

                    // Panels are collected here and added to the tab only at the end. An exception
                    // before the final loop therefore leaves the tab with its title and id but no
                    // panels.
                    List<Autodesk.Windows.RibbonPanel> Panels = new List<Autodesk.Windows.RibbonPanel>();

                    Autodesk.Windows.RibbonPanelSource Row1_Panel1_Source = new Autodesk.Windows.RibbonPanelSource();
                    Row1_Panel1_Source.Title = Properties.Resources.canpanel;

                    // A large button with vertical orientation is added before the rows, so it
                    // appears first in its panel, ahead of the row panels added after it.
                    BtnNewUCS.Size = Autodesk.Windows.RibbonItemSize.Large;
                    BtnNewUCS.Orientation = System.Windows.Controls.Orientation.Vertical;
                    Row1_Panel1_Source.Items.Add(BtnNewUCS);

                    // The panel is listed before its row is added. This works because the panel
                    // refers to the same source object, so the later row still shows.
                    Panels.Add(new Autodesk.Windows.RibbonPanel { Source = Row1_Panel1_Source });

                    AddButtonsToRibbonRowPanel(bbldg, BtnConvertToCIVIL, bimportbcpt, Row1_Panel1_Source);

                    Autodesk.Windows.RibbonPanelSource Row1_Panel2_Source = new Autodesk.Windows.RibbonPanelSource();
                    Row1_Panel2_Source.Title = Properties.Resources.customizepanel;

                    bgtp.Size = Autodesk.Windows.RibbonItemSize.Large;
                    bgtp.Orientation = System.Windows.Controls.Orientation.Vertical;
                    Row1_Panel2_Source.Items.Add(bgtp);

                    AddButtonsToRibbonRowPanel(badd, bcurvept, bsel, Row1_Panel2_Source);
                    AddButtonsToRibbonRowPanel(baddpoint, bfind, BtnConvertToCADmep, Row1_Panel2_Source);

                    Panels.Add(new Autodesk.Windows.RibbonPanel { Source = Row1_Panel2_Source });

                    Autodesk.Windows.RibbonPanelSource Row2_Panel3_source = new Autodesk.Windows.RibbonPanelSource();
                    Row2_Panel3_source.Title = Properties.Resources.zoompanel;

                    // The empty third slot gives zoom, a separator, remove-duplicates and a
                    // trailing separator.
                    AddButtonsToRibbonRowPanel(bzoom_obj, brem_dup_pts, null, Row2_Panel3_source);

                    Panels.Add(new Autodesk.Windows.RibbonPanel { Source = Row2_Panel3_source });

                    Autodesk.Windows.RibbonPanelSource Row1_Panel4_source = new Autodesk.Windows.RibbonPanelSource();
                    Row1_Panel4_source.Title = Properties.Resources.datapanel;

                    bcompare.Size = Autodesk.Windows.RibbonItemSize.Large;
                    bcompare.Orientation = System.Windows.Controls.Orientation.Vertical;
                    Row1_Panel4_source.Items.Add(bcompare);
                    AddButtonsToRibbonRowPanel(bimp, bexp, b_create_dxf, Row1_Panel4_source);
                    Panels.Add(new Autodesk.Windows.RibbonPanel { Source = Row1_Panel4_source });

                    Autodesk.Windows.RibbonPanelSource Row1_Panel8_source = new Autodesk.Windows.RibbonPanelSource();
                    Row1_Panel8_source.Title = Properties.Resources.descriptionpanel;

                    b_manage_pts.Size = Autodesk.Windows.RibbonItemSize.Large;
                    b_manage_pts.Orientation = System.Windows.Controls.Orientation.Vertical;
                    Row1_Panel8_source.Items.Add(b_manage_pts);

                    // The description panel gets one large button and five rows. The fourth row
                    // starts with blank1, which was requested with an empty name.
                    AddButtonsToRibbonRowPanel(bnumb, baligndesc, bTAGELEVATIONS, Row1_Panel8_source);
                    AddButtonsToRibbonRowPanel(bselpts, b_desc_find_and_replace, bshdesc, Row1_Panel8_source);
                    AddButtonsToRibbonRowPanel(bcopypts, BtnPointOffset, bconvface2poly, Row1_Panel8_source);
                    AddButtonsToRibbonRowPanel(blank1, badd2, bnumcustpt, Row1_Panel8_source);

                    // The last row of this panel has two buttons and a trailing separator.
                    AddButtonsToRibbonRowPanel(bedmap, bedmapcode, null, Row1_Panel8_source);

                    Panels.Add(new Autodesk.Windows.RibbonPanel { Source = Row1_Panel8_source });

                    Autodesk.Windows.RibbonPanelSource Row1_Panel9_source = new Autodesk.Windows.RibbonPanelSource();
                    Row1_Panel9_source.Title = Properties.Resources.mdppanel;

                    // This panel holds just two large vertical buttons, side by side, with no
                    // rows.
                    bconnectpts.Size = Autodesk.Windows.RibbonItemSize.Large;
                    bcenterofpts.Size = Autodesk.Windows.RibbonItemSize.Large;

                    bconnectpts.Orientation = System.Windows.Controls.Orientation.Vertical;
                    bcenterofpts.Orientation = System.Windows.Controls.Orientation.Vertical;

                    Row1_Panel9_source.Items.Add(bconnectpts);
                    Row1_Panel9_source.Items.Add(bcenterofpts);

                    Panels.Add(new Autodesk.Windows.RibbonPanel { Source = Row1_Panel9_source });

                    Autodesk.Windows.RibbonPanelSource Row1_Panel10_source = new Autodesk.Windows.RibbonPanelSource();
                    Row1_Panel10_source.Title = Properties.Resources.bom;

                    bgridoff.Size = Autodesk.Windows.RibbonItemSize.Large;
                    bgridoff.Orientation = System.Windows.Controls.Orientation.Vertical;
                    Row1_Panel10_source.Items.Add(bgridoff);

                    AddButtonsToRibbonRowPanel(bbom, bbombkl, bexeclist, Row1_Panel10_source);

                    Panels.Add(new Autodesk.Windows.RibbonPanel { Source = Row1_Panel10_source });

                    Autodesk.Windows.RibbonPanelSource Row1_dims_Source = new Autodesk.Windows.RibbonPanelSource();
                    Row1_dims_Source.Title = Properties.Resources.dimspanel;

                    AddButtonsToRibbonRowPanel(BtnRemoveDimOverRides, BtnListDimSettings, BtnSetDimMethod, Row1_dims_Source);

                    Panels.Add(new Autodesk.Windows.RibbonPanel { Source = Row1_dims_Source });

                    Autodesk.Windows.RibbonPanelSource Row1_Panel11_source = new Autodesk.Windows.RibbonPanelSource();
                    Row1_Panel11_source.Title = Properties.Resources.settngsPnel;

                    bsettings.Size = Autodesk.Windows.RibbonItemSize.Large;
                    bsettings.Orientation = System.Windows.Controls.Orientation.Vertical;

                    Row1_Panel11_source.Items.Add(bsettings);

                    Panels.Add(new Autodesk.Windows.RibbonPanel { Source = Row1_Panel11_source });

                    Autodesk.Windows.RibbonPanelSource Row1_Panel12_source = new Autodesk.Windows.RibbonPanelSource();
                    Row1_Panel12_source.Title = Properties.Resources.about;

                    // The Deactivate row is added only when CheckLicensed returns false. That row
                    // is Deactivate followed by two separators, and it comes before the Help,
                    // About and Forum row.
                    if (!GTPSCommands.ModuleSecurity.CheckLicensed())
                    {
                        AddButtonsToRibbonRowPanel(BtnDeactivate, null, null, Row1_Panel12_source);
                    }


                    AddButtonsToRibbonRowPanel(raboutSupportbutton, babout, raboutforumbutton, Row1_Panel12_source);

                    Panels.Add(new Autodesk.Windows.RibbonPanel { Source = Row1_Panel12_source });


                    // Panels reach the tab in the order they were added to the list, so reordering
                    // the Panels.Add calls reorders the tab.
                    foreach (Autodesk.Windows.RibbonPanel rp in Panels) ribbon.Panels.Add(rp);
                }
                catch (System.SystemException autoCADe_)
                {
                    DialogResult rslt = MessageBox.Show(autoCADe_.ToString());
                }

            }

            /// <summary>
            /// Builds one row panel holding up to three buttons in the given order and appends it
            /// after the items already in ps. Separators are added whether or not a slot is null:
            /// (A, null, null) yields A, separator, separator, and (null, B, C) yields separator,
            /// B, separator, C.
            /// </summary>
            private static void AddButtonsToRibbonRowPanel(Autodesk.Windows.RibbonButton b1,
                Autodesk.Windows.RibbonButton b2,
                Autodesk.Windows.RibbonButton b3,
                Autodesk.Windows.RibbonPanelSource ps)
            {
                Autodesk.Windows.RibbonRowPanel row1 = new Autodesk.Windows.RibbonRowPanel();
                if (b1 != null) row1.Items.Add(b1);
                row1.Items.Add(new Autodesk.Windows.RibbonSeparator());

                if (b2 != null) row1.Items.Add(b2);
                row1.Items.Add(new Autodesk.Windows.RibbonSeparator());

                if (b3 != null) row1.Items.Add(b3);

                ps.Items.Add(row1);
            }
        }
    }

}
