/*
 * Implements the main window's navigation and export-format handlers, a PDF watermarking helper,
 * and the Interface Builder outlet and action declarations they rely on. The navigation handlers
 * mark one sidebar button as selected, swap which left pane is visible and select a page of
 * TabView by index. The format handler reads the title chosen in Tab2Combo, shows or hides the
 * credential and destination-path controls to suit it, then resets the destination path. Both that
 * handler and the browse handler write the chosen folder to DestPathField and to
 * strDestFilePathTab3 together, so the two always hold the same path. WaterMarkPdf works on its
 * own: it rewrites a PDF file in place through iText.
 */
using Foundation;
using System;
using System.IO;
using System.Security.Policy;
using System.Timers;
using AppKit;
using System.Collections.Generic;
using System.Runtime.ConstrainedExecution;
using System.Drawing;
using Aspose.Email;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Clients.Pop3;
using Aspose.Email.Storage.Pst;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// This event handler fires after browsing destination folder
        /// from convert tab 
        /// </summary>
        partial void BrowseButtonClick(Foundation.NSObject sender)
        {
            // Any failure while the panel is built or run falls through to the catch below, which
            // logs it, warns the user and puts the Desktop in as the destination.
            try
            {
                // The panel allows one directory and no files, so Url always refers to a single
                // folder.
                var dlg = NSOpenPanel.OpenPanel;
                dlg.CanChooseFiles = false;
                dlg.AllowsMultipleSelection = false;
                dlg.CanChooseDirectories = true;

                // RunModal returns 1 when the user confirms; if the panel is cancelled, the
                // previous destination stays in both the field and the backing string.
                if (dlg.RunModal() == 1)
                {
                    var result = dlg.Url;
                    string folderName = result.Path;
                    // The text field and strDestFilePathTab3 are set together so that what the
                    // user sees matches the path the export code reads.
                    DestPathField.StringValue = folderName;
                    strDestFilePathTab3 = folderName;
                }
            }
            catch (Exception exception)
            {
                // Formatting the exception object itself puts its type, message and stack trace
                // into the log line and the alert text.
                string errorMessage = string.Format("{0} exception caught", exception);
                Log.WriteErrorLog(" " + errorMessage + " in BrowseButtonClick func");

                var dlg = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = "Error003: Error occured during destination folder selection. " + errorMessage + " Desktop has been set as a destination folder.",
                    Icon = NSImage.ImageNamed(NSImageName.Info),
                };
                dlg.RunModal();

                // The fallback writes the Desktop path into both places, as the success path does,
                // so the export always has a folder to write to.
                DestPathField.StringValue = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                strDestFilePathTab3 = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }
        }

        #region Events
        /// <summary>
        /// This event handler fires Email Backup Reports Button Click Event
        /// and swithc tab to email backup reports view on main window
        /// </summary>
        partial void EmailBackupReportsClick(Foundation.NSObject sender)
        {
            //To select button bg color
            SelectEmailBkSource.Bordered = true;
            // Only the button being activated loses its border and takes the highlight colour; the
            // other three sidebar buttons get their borders back so they look unselected.
            StartEmailBk.Bordered = true;
            FilterOptions.Bordered = true;
            EmailBkReports.Bordered = false;
            // This is the same highlight colour the other navigation handlers use for their
            // selected button.
            EmailBkReports.Cell.BackgroundColor = NSColor.FromCalibratedRgb(5, 122, 236);
            // The reports, filter and source pages share Tab1LeftPane; only the source-selection
            // handler shows Tab2LeftPane.
            Tab2LeftPane.Hidden = true;
            Tab1LeftPane.Hidden = false;
            // Tab pages are chosen by position, so reordering the tabs in the storyboard would
            // route this button to the wrong page.
            NSTabViewItem tabView1Option = TabView.Item(3);
            TabView.Select(tabView1Option);
        }

        /// <summary>
        /// This event handler fires Filter Options Button Click Event
        /// and swithc tab to Filter Email view on main window
        /// </summary>
        partial void FilterOptionsClick(Foundation.NSObject sender)
        {
            //To select button bg color
            SelectEmailBkSource.Bordered = true;
            // Same selection pattern as the reports handler, with FilterOptions as the highlighted
            // button.
            StartEmailBk.Bordered = true;
            FilterOptions.Bordered = false;
            EmailBkReports.Bordered = true;
            FilterOptions.Cell.BackgroundColor = NSColor.FromCalibratedRgb(5, 122, 236);
            Tab2LeftPane.Hidden = true;
            Tab1LeftPane.Hidden = false;
            // Index 2 is the filter page; the reports handler uses 3 and the source handler uses
            // 0.
            NSTabViewItem tabView2Option = TabView.Item(2);
            TabView.Select(tabView2Option);
        }

        /// <summary>
        /// This event handler fires after changing conversion format from convert tab 
        /// and changes settings of convert tab view according to it
        /// </summary>
        partial void PopupExportTypeClick(Foundation.NSObject sender)
        {
            // The outer catch only logs, so an exception here can leave the controls partly
            // updated for the new format.
            try
            {
                // Every call first restores a baseline layout: format options visible,
                // online-account credentials hidden, local destination path visible. The branches
                // below then change only what differs from that baseline, so the result depends
                // only on the current selection and not on the one before.
                Tab2Box2.Hidden = false;
                Tab2Combo2.Hidden = false;
                Tab2Combo2Label.Hidden = false;
                Tab2Box3.Hidden = true;
                Tab2Box3EmailText.Hidden = true;
                Tab2Box3PassText.Hidden = true;
                Tab2Box3PassEdit.Hidden = true;
                Tab2Box3EmailEdit.Hidden = true;
                Tab2Box3HostText.Hidden = true;
                Tab2Box3HostEdit.Hidden = true;
                Tab2Box3PortText.Hidden = true;
                Tab2Box3PortEdit.Hidden = true;
                Tab2Box3HostHelp.Hidden = true;

                Tab2Box1DestPathText.Hidden = false;
                Tab2Box1DestPathEdit.Hidden = false;
                Tab2Box1DestPathHelp.Hidden = false;
                Tab2Box1DestPathBrowseBT.Hidden = false;

                // Formats are matched by exact menu-item title, so renaming an item in the
                // storyboard silently drops it into the final else branch.
                if (Tab2Combo.SelectedItem.Title == "PST" || Tab2Combo.SelectedItem.Title == "OLM")
                {
                    // File-based formats such as PST and OLM only hide the extra options box and
                    // keep the destination-path controls from the baseline.
                    Tab2Box2.Hidden = true;
                }
                else if (Tab2Combo.SelectedItem.Title == "CSV" || Tab2Combo.SelectedItem.Title == "MBOX")
                {
                    Tab2Box2.Hidden = true;
                }
                else if (Tab2Combo.SelectedItem.Title == "Thunderbird")
                {
                    Tab2Box2.Hidden = true;
                }
                else if (Tab2Combo.SelectedItem.Title == "IMAP")
                {
                    // IMAP is the only target that also asks for host and port, because every
                    // Tab2Box3 control is made visible here.
                    Tab2Box2.Hidden = true;
                    Tab2Combo2.Hidden = true;
                    Tab2Combo2Label.Hidden=true;

                    Tab2Box3.Hidden = false;
                    Tab2Box3EmailText.Hidden = false;
                    Tab2Box3PassText.Hidden = false;
                    Tab2Box3PassEdit.Hidden = false;
                    Tab2Box3EmailEdit.Hidden = false;
                    Tab2Box3HostText.Hidden = false;
                    Tab2Box3HostEdit.Hidden = false;
                    Tab2Box3PortText.Hidden = false;
                    Tab2Box3PortEdit.Hidden = false;
                    Tab2Box3HostHelp.Hidden = false;

                    // Account-based targets upload rather than write files, so the local
                    // destination-path row is hidden.
                    Tab2Box1DestPathText.Hidden = true;
                    Tab2Box1DestPathEdit.Hidden = true;
                    Tab2Box1DestPathHelp.Hidden = true;
                    Tab2Box1DestPathBrowseBT.Hidden = true;

                    // The label is reset to plain "Email", overwriting any provider-specific text
                    // left by the branch below.
                    this.Tab2Box3EmailText.StringValue = "Email";
                }
                else if (Tab2Combo.SelectedItem.Title == "Gmail" || Tab2Combo.SelectedItem.Title == "G Suite" || Tab2Combo.SelectedItem.Title == "Yahoo" || Tab2Combo.SelectedItem.Title == "Rediffmail" || Tab2Combo.SelectedItem.Title == "Office365" || Tab2Combo.SelectedItem.Title == "Outlook")
                {
                    // Named webmail providers need only an address and a password; host and port
                    // stay hidden.
                    Tab2Box2.Hidden = true;
                    Tab2Combo2.Hidden = true;
                    Tab2Combo2Label.Hidden = true;

                    Tab2Box3.Hidden = false;
                    Tab2Box3EmailText.Hidden = false;
                    Tab2Box3PassText.Hidden = false;
                    // The label is built from the menu title, so choosing Gmail shows "Gmail
                    // Email".
                    this.Tab2Box3EmailText.StringValue = Tab2Combo.SelectedItem.Title + " Email";
                    Tab2Box3PassEdit.Hidden = false;
                    Tab2Box3EmailEdit.Hidden = false;
                    Tab2Box3HostText.Hidden = true;
                    Tab2Box3HostEdit.Hidden = true;
                    Tab2Box3PortText.Hidden = true;
                    Tab2Box3PortEdit.Hidden = true;
                    Tab2Box3HostHelp.Hidden = true;

                    Tab2Box1DestPathText.Hidden = true;
                    Tab2Box1DestPathEdit.Hidden = true;
                    Tab2Box1DestPathHelp.Hidden = true;
                    Tab2Box1DestPathBrowseBT.Hidden = true;

                }
                else
                {
                    // Any title not listed above keeps Tab2Box2 visible with its extra options.
                    Tab2Box2.Hidden = false;
                }
                    // This second stage sets the destination path and is separate from the layout
                    // chain: Thunderbird looks up its profile location, and every other format,
                    // IMAP and webmail included, falls back to the Desktop.
                    if (Tab2Combo.SelectedItem.Title == "Thunderbird")
                    { //"Not Found"
                        try
                        {
                            string tbpath = FindThunderbirdPath();
                            // FindThunderbirdPath reports failure with the literal sentinel "Not
                            // Found" rather than null, so the comparison must use that exact text.
                            if (tbpath != "Not Found")
                            {
                                strDestFilePathTab3 = tbpath;
                                DestPathField.StringValue = tbpath;
                                // The help button is hidden only once a profile path has been
                                // found, and shown again otherwise so the user can get
                                // instructions.
                                Tab2Box1DestPathHelp.Hidden = true;
                            }
                            else
                            {
                                // The field is cleared but strDestFilePathTab3 is not reset, so it
                                // keeps whatever value it held before.
                                DestPathField.StringValue = "";
                                Tab2Box1DestPathHelp.Hidden = false;
                                var dlg = new NSAlert()
                                {
                                    AlertStyle = NSAlertStyle.Warning,
                                    Icon = NSImage.ImageNamed(NSImageName.Info),
                                    MessageText = Constants.TAB3_TB_HELP_TEXT
                                };
                                dlg.RunModal();
                            }
                        }
                        catch (Exception exception)
                        {
                            string errorMessage = string.Format("{0} exception caught", exception);
                            Log.WriteErrorLog(" " + errorMessage + " in VC.FindFileInInputList func");

                            // If the lookup throws, the Desktop is used as the destination, the
                            // same as for non-Thunderbird formats.
                            strDestFilePathTab3 = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                            DestPathField.StringValue = strDestFilePathTab3;
                        }
                    }
                else
                {
                    Tab2Box1DestPathHelp.Hidden = true;
                    // Each change to a non-Thunderbird format overwrites any folder picked earlier
                    // with the Desktop path.
                    strDestFilePathTab3 = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    DestPathField.StringValue = strDestFilePathTab3;
                }
            }
            catch (Exception exception)
            {
                string errorMessage = string.Format("{0} exception caught", exception);
                Log.WriteErrorLog(" " + errorMessage + " in PopupExportTypeClick func");
            }
        }

        /// <summary>
        /// This event handler fires Select Email Back up Button Click Event
        /// and swithc tab to select email back up view on main window
        /// </summary>
        partial void SelectEmailBackUpClick(Foundation.NSObject sender)
        {
            //To select button bg color
            SelectEmailBkSource.Bordered = false;
            StartEmailBk.Bordered = true;
            FilterOptions.Bordered = true;
            EmailBkReports.Bordered = true;
            SelectEmailBkSource.Cell.BackgroundColor = NSColor.FromCalibratedRgb(5, 122, 236);

            Tab2LeftPane.Hidden = false;
            Tab1LeftPane.Hidden = true;
            NSTabViewItem tabView0Option = TabView.Item(0);
            TabView.Select(tabView0Option);
        }
        #endregion
        /// <summary>
        /// This function actually does the WaterMarking of a PDF file
        /// </summary>
        ///
        protected void WaterMarkPdf(string strFile)
        {

            // Remove drops the last four characters, which assumes a four-character extension. For
            // example, "/out/a.pdf" becomes "/out/a", and the temporary output is "/out/a1.pdf".
            string fName = strFile.Remove(strFile.Length - 4);
            fName = fName + "1.pdf";
            // iText cannot write to the file it is reading, so the stamped copy goes to the
            // temporary name and replaces the source at the end.
            iText.Kernel.Pdf.PdfDocument pdfDoc = new iText.Kernel.Pdf.PdfDocument(new iText.Kernel.Pdf.PdfReader(strFile),
                   new iText.Kernel.Pdf.PdfWriter(fName));

            var content = new iText.Kernel.Pdf.Canvas.PdfCanvas(pdfDoc.GetFirstPage().NewContentStreamBefore(),
                                          new iText.Kernel.Pdf.PdfResources(),
                   pdfDoc);


            // One standard Helvetica font instance is created and shared across all pages.
            iText.Kernel.Font.PdfFont font = iText.Kernel.Font.PdfFontFactory.CreateFont(
                iText.IO.Font.FontProgramFactory.CreateFont(iText.IO.Font.Constants.StandardFonts.HELVETICA));
            int numberOfPages = pdfDoc.GetNumberOfPages();
            // iText numbers pages from 1, so the loop runs from 1 to numberOfPages inclusive.
            for (int i = 1; i <= numberOfPages; i++)
            {
                // A new canvas over page i draws on top of that page's existing content.
                iText.Kernel.Pdf.Canvas.PdfCanvas p = new iText.Kernel.Pdf.Canvas.PdfCanvas(pdfDoc.GetPage(i));
                p.SetFillColor(iText.Kernel.Colors.ColorConstants.RED);
                // The watermark is a fixed text string drawn at 30 points in Helvetica.
                var ph = new iText.Layout.Element.Paragraph("www.talsatix.com")


                  .SetFont(font)
                .SetFontSize(30);





                // The graphics state is saved before the 50% fill opacity is applied, and
                // RestoreState below undoes it, so the transparency covers only the watermark
                // text.
                p.SaveState();

                iText.Kernel.Pdf.Extgstate.PdfExtGState gs1 = new iText.Kernel.Pdf.Extgstate.PdfExtGState();
                gs1.SetFillOpacity(0.5f);
                p.SetExtGState(gs1);

                // The layout canvas is sized from the document's default page size, not from page
                // i's own dimensions.
                iText.Layout.Canvas canvas = new iText.Layout.Canvas(p, pdfDoc, pdfDoc.GetDefaultPageSize());
                // The text is centred at fixed coordinates (297, 450) in PDF units, top-aligned
                // and drawn with zero rotation.
                canvas.ShowTextAligned(ph, 297, 450,
                        1,
                      iText.Layout.Properties.TextAlignment.CENTER,
                        iText.Layout.Properties.VerticalAlignment.TOP
                        , 0);

                p.RestoreState();

            }

            // Close flushes the writer and releases both file handles; the file moves below need
            // this to happen first.
            pdfDoc.Close();

            // The original is deleted and the stamped copy is moved into its place, so callers
            // keep using the same path afterwards.
            System.IO.File.Delete(strFile);
            System.IO.File.Move(fName, strFile);
            System.IO.File.Delete(fName);
        }

        /// <summary>
        /// Each [Outlet] property is filled in by Xamarin.Mac from the storyboard connection with
        /// the same name when the view loads; renaming one without changing the storyboard leaves
        /// it null at run time.
        /// </summary>
        [Outlet]
        AppKit.NSButton ActLic { get; set; }

        [Outlet]
        AppKit.NSButton BackButton { get; set; }

        [Outlet]
        AppKit.NSButton CheckPST1 { get; set; }

        [Outlet]
        AppKit.NSButton CheckPst2 { get; set; }

        [Outlet]
        AppKit.NSPopUpButton CheckPST3 { get; set; }

        [Outlet]
        AppKit.NSComboBox ComboExportType { get; set; }

        [Outlet]
        AppKit.NSComboBox ComboNameCon { get; set; }

        /// <summary>
        /// Holds the visible destination folder; it is updated together with strDestFilePathTab3 by
        /// the browse and format handlers.
        /// </summary>
        [Outlet]
        AppKit.NSTextField DestPathField { get; set; }

        [Outlet]
        AppKit.NSButton EmailBkReports { get; set; }

        [Outlet]
        AppKit.NSButton FilterOptions { get; set; }

        [Outlet]
        AppKit.NSProgressIndicator FirstProgressBar { get; set; }

        [Outlet]
        AppKit.NSButton NextButton { get; set; }

        [Outlet]
        AppKit.NSPopUpButtonCell PopupCellExportType { get; set; }

        [Outlet]
        AppKit.NSPopUpButton PopupExportType { get; set; }

        [Outlet]
        AppKit.NSPopUpButton PopupNameCon { get; set; }

        [Outlet]
        AppKit.NSTextField ProdNameLabelText1 { get; set; }

        [Outlet]
        AppKit.NSTextField ProdNameLabelText2 { get; set; }

        /// <summary>
        /// SelectEmailBkSource, StartEmailBk, FilterOptions and EmailBkReports form the sidebar
        /// whose Bordered state the navigation handlers use to mark the current selection.
        /// </summary>
        [Outlet]
        AppKit.NSButton SelectEmailBkSource { get; set; }

        [Outlet]
        SourceListView SourceList { get; set; }

        [Outlet]
        AppKit.NSButton StartEmailBk { get; set; }

        [Outlet]
        AppKit.NSButton StopButton { get; set; }

        [Outlet]
        AppKit.NSTabViewItem Tab1 { get; set; }

        [Outlet]
        AppKit.NSButton Tab1AddFiles { get; set; }

        [Outlet]
        AppKit.NSButton Tab1AddFolder { get; set; }

        [Outlet]
        AppKit.NSBox Tab1Box1 { get; set; }

        [Outlet]
        AppKit.NSButton Tab1Box1PassHelp { get; set; }

        [Outlet]
        AppKit.NSTextField Tab1Box2HostText { get; set; }

        [Outlet]
        AppKit.NSTextField Tab1Box2PortText { get; set; }

        [Outlet]
        AppKit.NSProgressIndicator Tab1BusyCursor { get; set; }

        [Outlet]
        AppKit.NSTextField Tab1ConnectionStatusText { get; set; }

        [Outlet]
        AppKit.NSTextField Tab1Email { get; set; }

        [Outlet]
        AppKit.NSButton Tab1Help1 { get; set; }

        [Outlet]
        AppKit.NSTextField Tab1Host { get; set; }

        [Outlet]
        AppKit.NSBox Tab1HostBox { get; set; }

        [Outlet]
        AppKit.NSButton Tab1HostHelp { get; set; }

        /// <summary>
        /// Tab1LeftPane and Tab2LeftPane take turns being visible; only the source-selection
        /// handler shows Tab2LeftPane.
        /// </summary>
        [Outlet]
        AppKit.NSScrollView Tab1LeftPane { get; set; }

        [Outlet]
        AppKit.NSButton Tab1LoginButton { get; set; }

        [Outlet]
        AppKit.NSTextField Tab1Pass { get; set; }

        [Outlet]
        AppKit.NSTextField Tab1Port { get; set; }

        [Outlet]
        AppKit.NSProgressIndicator Tab1ProgressBar { get; set; }

        [Outlet]
        AppKit.NSButton Tab1Remove { get; set; }

        [Outlet]
        AppKit.NSButton Tab1RemoveAll { get; set; }

        [Outlet]
        AppKit.NSButton Tab1ResetButton { get; set; }

        [Outlet]
        AppKit.NSView Tab1RightPAne { get; set; }

        [Outlet]
        AppKit.NSSplitView Tab1SplitView { get; set; }

        [Outlet]
        AppKit.NSTableView Tab1Table { get; set; }

        [Outlet]
        AppKit.NSTableColumn Tab1TableColumn1 { get; set; }

        [Outlet]
        AppKit.NSTabViewItem Tab2 { get; set; }

        [Outlet]
        AppKit.NSButton Tab2Box1DestPathBrowseBT { get; set; }

        [Outlet]
        AppKit.NSTextField Tab2Box1DestPathEdit { get; set; }

        [Outlet]
        AppKit.NSButton Tab2Box1DestPathHelp { get; set; }

        [Outlet]
        AppKit.NSTextField Tab2Box1DestPathText { get; set; }

        [Outlet]
        AppKit.NSBox Tab2Box2 { get; set; }

        [Outlet]
        AppKit.NSBox Tab2Box3 { get; set; }

        [Outlet]
        AppKit.NSTextField Tab2Box3EmailEdit { get; set; }

        [Outlet]
        AppKit.NSTextField Tab2Box3EmailText { get; set; }

        [Outlet]
        AppKit.NSTextField Tab2Box3HostEdit { get; set; }

        [Outlet]
        AppKit.NSButton Tab2Box3HostHelp { get; set; }

        [Outlet]
        AppKit.NSTextField Tab2Box3HostText { get; set; }

        /// <summary>
        /// A secure text field, so the account password typed for IMAP or webmail targets is masked
        /// on screen.
        /// </summary>
        [Outlet]
        AppKit.NSSecureTextField Tab2Box3PassEdit { get; set; }

        [Outlet]
        AppKit.NSTextField Tab2Box3PassText { get; set; }

        [Outlet]
        AppKit.NSTextField Tab2Box3PortEdit { get; set; }

        [Outlet]
        AppKit.NSTextField Tab2Box3PortText { get; set; }

        /// <summary>
        /// The export-format pop-up whose selected item title drives PopupExportTypeClick.
        /// </summary>
        [Outlet]
        AppKit.NSPopUpButton Tab2Combo { get; set; }

        [Outlet]
        AppKit.NSPopUpButton Tab2Combo2 { get; set; }

        [Outlet]
        AppKit.NSBox Tab2Combo2Label { get; set; }

        [Outlet]
        AppKit.NSScrollView Tab2LeftPane { get; set; }

        [Outlet]
        AppKit.NSOutlineView Tab2OutlineView { get; set; }

        [Outlet]
        AppKit.NSSplitView Tab2SplitView { get; set; }

        [Outlet]
        AppKit.NSButton Tab2StartBackup { get; set; }

        [Outlet]
        AppKit.NSButton Tab2StopButton { get; set; }

        [Outlet]
        AppKit.NSOutlineView Tab2Table { get; set; }

        [Outlet]
        AppKit.NSTableColumn Tab2TableColumn1 { get; set; }

        [Outlet]
        AppKit.NSProgressIndicator Tab2WaitCursor { get; set; }

        [Outlet]
        AppKit.NSTextField Tab2WaitMessage { get; set; }

        [Outlet]
        AppKit.NSTextField Tab2WaitMessage2 { get; set; }

        [Outlet]
        AppKit.NSTabViewItem Tab3 { get; set; }

        [Outlet]
        AppKit.NSBox Tab3Box1 { get; set; }

        [Outlet]
        AppKit.NSBox Tab3Box2 { get; set; }

        [Outlet]
        AppKit.NSButton Tab3Box2DestBrowseButton { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Box2DestEdit { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Box2DestText { get; set; }

        [Outlet]
        AppKit.NSButton Tab3Box2THelp { get; set; }

        [Outlet]
        AppKit.NSBox Tab3Box3 { get; set; }

        [Outlet]
        AppKit.NSPopUpButton Tab3Box3C2 { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Box3Text { get; set; }

        [Outlet]
        AppKit.NSBox Tab3Box4 { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Box4EditEmail { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Box4EditHost { get; set; }

        [Outlet]
        AppKit.NSSecureTextField Tab3Box4EditPassword { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Box4EditPort { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Box4TeaxPass { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Box4Text { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Box4TextEmail { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Box4TextHost { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Box4TextPort { get; set; }

        [Outlet]
        AppKit.NSButton Tab3Check1 { get; set; }

        [Outlet]
        AppKit.NSDatePicker Tab3Check1Date1 { get; set; }

        [Outlet]
        AppKit.NSDatePicker Tab3Check1Date2 { get; set; }

        [Outlet]
        AppKit.NSButton Tab3Check1DateRangeCheck { get; set; }

        [Outlet]
        AppKit.NSButton Tab3Check1FromCheck { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Check1FromText { get; set; }

        [Outlet]
        AppKit.NSButton Tab3Check1SubCheck { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Check1SubText { get; set; }

        [Outlet]
        AppKit.NSButton Tab3Check1ToCheck { get; set; }

        [Outlet]
        AppKit.NSTextField Tab3Check1ToText { get; set; }

        [Outlet]
        AppKit.NSButton Tab3Check2 { get; set; }

        [Outlet]
        AppKit.NSButton Tab3Check21 { get; set; }

        [Outlet]
        AppKit.NSButton Tab3Check22 { get; set; }

        [Outlet]
        AppKit.NSButton Tab3SingleVCF { get; set; }

        [Outlet]
        AppKit.NSTabViewItem Tab4 { get; set; }

        [Outlet]
        AppKit.NSTextField Tab4FileCount { get; set; }

        [Outlet]
        AppKit.NSTextField Tab4FileCountStatusText { get; set; }

        [Outlet]
        AppKit.NSTextField Tab4FolderCountStatusText { get; set; }

        [Outlet]
        AppKit.NSTextField Tab4ItemCountStatusText { get; set; }

        [Outlet]
        AppKit.NSProgressIndicator Tab4ProgressBar { get; set; }

        [Outlet]
        AppKit.NSTextField Tab4StatusText { get; set; }

        [Outlet]
        AppKit.NSTextField Tab4StatusText2 { get; set; }

        [Outlet]
        AppKit.NSTextField Tab4StatusText3 { get; set; }

        [Outlet]
        AppKit.NSTableView Tab4Table { get; set; }

        [Outlet]
        AppKit.NSTableColumn Tab4TableColumn1 { get; set; }

        [Outlet]
        AppKit.NSTableColumn Tab4TableColumn2 { get; set; }

        [Outlet]
        AppKit.NSTableColumn Tab4TableColumn3 { get; set; }

        [Outlet]
        AppKit.NSTableColumn Tab4TableColumn4 { get; set; }

        [Outlet]
        Foundation.NSObject TabNew { get; set; }

        [Outlet]
        AppKit.NSTabView TabObj { get; set; }

        /// <summary>
        /// The tab view whose pages the navigation handlers select by index: 0 for the source, 2
        /// for the filters, 3 for the reports.
        /// </summary>
        [Outlet]
        AppKit.NSTabView TabView { get; set; }

        /// <summary>
        /// The selector strings, each with a trailing colon for the sender argument, must match the
        /// actions connected in the storyboard; the partial declarations are implemented by the
        /// handlers above.
        /// </summary>
        [Action("BrowseButtonClick:")]
        partial void BrowseButtonClick(Foundation.NSObject sender);

        [Action("EmailBackupReportsClick:")]
        partial void EmailBackupReportsClick(Foundation.NSObject sender);

        [Action("FilterOptionsClick:")]
        partial void FilterOptionsClick(Foundation.NSObject sender);

        [Action("PopupExportTypeClick:")]
        partial void PopupExportTypeClick(Foundation.NSObject sender);

        [Action("SelectEmailBackUpClick:")]
        partial void SelectEmailBackUpClick(Foundation.NSObject sender);
    }
}
