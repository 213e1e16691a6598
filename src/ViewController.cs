/*
 * Runs the main window of a macOS mail backup tool, which takes POP3 as its source and offers a
 * list of export formats. AppKit calls AwakeFromNib, then ViewDidLoad, then ViewWillAppear.
 * AwakeFromNib styles the help labels and fills the source list. ViewDidLoad builds the root of
 * the folder tree that the Tab2 outline shows. ViewWillAppear applies the library licences, reads
 * the product type from the config file, fills the export-format list and then calls initFunc to
 * reset every field and control. The downButton flag links the two view events: ViewWillDisappear
 * sets it so that the next ViewWillAppear skips this reset, and GetTab3Filters copies the filter
 * controls into the T3C* fields.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Aspose.Email;
using Aspose.Email.Storage.Pst;
using System.Diagnostics;
using Aspose.Email.Mapi;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Pop3;
using AppKit;
using Foundation;
using Aspose.Email.Storage.Mbox;
using Aspose.Words;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using System.Security.Principal;

namespace MacMBoxExport
{
    [Register("ViewController")]
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Created fresh on each full reset in initFunc, so any rows added before that reset are
        /// dropped.
        /// </summary>
        Tab1TableDataSource Tab1DataSourceObj;
        Tab2TableDataSource Tab2DataSourceObj;

        /// <summary>
        /// Also replaced by a new instance in initFunc each time the view is fully reset.
        /// </summary>
        private Tab4TableDataSource Tab4DataSourceObj;
        private string strDestFilePath;
        private bool StopFlag;
        private double Progress;
        private double IntermediateProgress;
        private double ProgressValue;
        /// <summary>
        /// Reset to Constants.Const_PST in initFunc, in step with the PST entry that initFunc
        /// selects as item 0 of Tab2Combo.
        /// </summary>
        private int iExportType;
        /// <summary>
        /// Index into the naming-convention list in Tab2Combo2; initFunc resets it to 0, the
        /// "Subject + Date (dd-mm-yyyy)" entry it selects there.
        /// </summary>
        private int SelectedNamingCon;
        private int iFileCountForDispaly;
        /// <summary>
        /// Value of the "PType:" config entry; "2" and "3" each pick their own title and format
        /// list, and any other value gets the demo title.
        /// </summary>
        private string strProductType;
        private string strDestFilePathTab3;

        /// <summary>
        /// The base is the user profile folder; the product folder and config file name are
        /// appended to it in ViewWillAppear.
        /// </summary>
        private string strConfigBasePath;
        private string CONFIGFILEPATH;
        private string CONFIGFILENAMEWITHPATH;
        private string strExpString;
        /// <summary>
        /// Set to the Desktop folder in initFunc, and its length is cached in iTempFolderLen at the
        /// same time.
        /// </summary>
        private string strTempFolder;
        //STUFF FOR TAB2
        protected Node nodeTree;
        /// <summary>
        /// Holds the same Node object as nodeTree when ViewDidLoad runs.
        /// </summary>
        protected Node nodeTreeRoot;
        public List<String> inputList = new List<String>();
        public List<String> inputListTab2 = new List<String>();
        public List<String> inputListFin = new List<String>();
        public List<String> inputListFinRoot = new List<String>();
        public List<int> TotEMailsPerFolderCountList = new List<int>();
        public List<FolderInfo> inputListFinPSTFolderInfo = new List<FolderInfo>();
        public List<String> inputListFinOLMFolderInfo = new List<String>();
        public List<MboxrdStorageWriter> inputListFinMBOXFileInfo = new List<MboxrdStorageWriter>();
        public List<String> inputListFinCSVFolderInfo = new List<String>();
        public List<String> inputListFinCSVAttFolderInfo = new List<String>();
        public List<MboxrdStorageWriter> inputListFinTBFileInfo = new List<MboxrdStorageWriter>();
        public List<string> curFolderList = new List<String>();
        public List<int> TotExportedCountList = new List<int>();
        public List<int> TotOtherCountList = new List<int>();
        public List<int> ConvertedEMailsPerFolderCountList = new List<int>();
        public List<int> FailedEMailsPerFolderCountList = new List<int>();
        public List<string> ExportedStatusList = new List<string>();
        private string strCsvAttDir = string.Empty;
        private string strCsvFileName = string.Empty;
        private int Tab2StopFlag;
        private int iTempFolderLen;
        private int iTotMsgFilesCount;
        private int iCurMsgFilesCount;
        private int iTotConvertedEmailsCount;
        private int iTotFailedEmailsCount;
        private int iCurConvertedEMailsPerFolder;
        /// <summary>
        /// Set by ViewWillDisappear and cleared by the next ViewWillAppear, which then returns
        /// before reloading the config or calling initFunc.
        /// </summary>
        bool downButton;

        private string Tab1SourceEmail;
        private string Tab1SourcePass;
        private string Tab1SourceHost;
        private string Tab1SourcePort;
        /// <summary>
        /// Cleared to null in initFunc, so no client object is carried over from a previous session
        /// after a full reset.
        /// </summary>
        private Pop3Client pop3Client;
        private int IMAPAppendAlertReturnFlag;
        private int NoTBProfileFlag;
        string TBProfilePath;
        string strDestFilePathForDisplay;
        Boolean bTab1SourceConnectionStatus;
        private string Tab2StatusText;

        /// <summary>
        /// Filter flags filled only by GetTab3Filters; the sub-flags T3C11..T3C14 and T3C21..T3C22
        /// mean something only while their parent flag T3C1 or T3C2 is true.
        /// </summary>
        private bool T3C1;
        private bool T3C11;
        private bool T3C12;
        private bool T3C13;
        private bool T3C14;
        private bool T3C2;
        private bool T3C21;
        private bool T3C22;

        /// <summary>
        /// Copied from the date pickers only while the date-range check is on; otherwise they keep
        /// whatever values were captured earlier.
        /// </summary>
        private NSDate nsDate1;
        private NSDate nsDate2;
        private string strFrom;
        private string strTo;
        private string strSub;
        private int iTotalMessages;

        private int num;
        private FolderInfo folderInfo_Write;
        int iCurThreadCount;
        int iForIndex;
        MboxrdStorageWriter mboxrdStorageWriter;
        System.IO.FileStream writeStream;
        string curFolder;

        MboxrdStorageWriter mboxrdStorageWriterTB;
        System.IO.FileStream writeStreamTB;
        string IMAPEmailDest;
        string IMAPPassDest;
        string IMAPHostDest;
        string IMAPPortDest;
        ImapClient imapClientDest;
        string IMAPDestPath;
        string OLMDestPath;
        bool bMainThreadComplete;
        int iTotFoldersSkippedCount;
        /// <summary>
        /// Starts false on every full reset in initFunc.
        /// </summary>
        Boolean HostHideFlag;
        /// <summary>
        /// Set in initFunc to the title of outline row 1, the first source under the group header.
        /// </summary>
        string selectedSource;
        private int MainThreadCompleteFlag;
        public ViewController(IntPtr handle) : base(handle)
        {
        }
        /// <summary>
        /// This styles the help labels and fills the source list.
        /// Each part is wrapped separately so a failure in one does not block the others.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            try
            {
                NSColor helpColor = NSColor.Blue;

                // Each help label gets the same treatment: its current title is wrapped in an
                // attributed string and coloured over its full length (0 to Title.Length), so the
                // text stays the same and only the colour changes.
                var link = new NSMutableAttributedString(Tab1Help1.Cell.Title);
                NSRange stringRang = new NSRange(0, Tab1Help1.Cell.Title.Length);
                link.AddAttribute(NSStringAttributeKey.ForegroundColor, helpColor, stringRang);
                Tab1Help1.Cell.AttributedTitle = link;

                var link2 = new NSMutableAttributedString(Tab1Box1PassHelp.Cell.Title);
                NSRange stringRang1 = new NSRange(0, Tab1Box1PassHelp.Cell.Title.Length);
                link2.AddAttribute(NSStringAttributeKey.ForegroundColor, helpColor, stringRang1);
                Tab1Box1PassHelp.Cell.AttributedTitle = link2;

                var link3 = new NSMutableAttributedString(Tab1HostHelp.Cell.Title);
                NSRange stringRang2 = new NSRange(0, Tab1HostHelp.Cell.Title.Length);
                link3.AddAttribute(NSStringAttributeKey.ForegroundColor, helpColor, stringRang2);
                Tab1HostHelp.Cell.AttributedTitle = link3;

                var link4 = new NSMutableAttributedString(Tab2Box3HostHelp.Cell.Title);
                NSRange stringRang3 = new NSRange(0, Tab2Box3HostHelp.Cell.Title.Length);
                link4.AddAttribute(NSStringAttributeKey.ForegroundColor, helpColor, stringRang3);
                Tab2Box3HostHelp.Cell.AttributedTitle = link4;

                NSColor paraColor = NSColor.Red;

                var link5 = new NSMutableAttributedString(Tab2Box1DestPathHelp.Cell.Title);
                NSRange stringRang4 = new NSRange(0, Tab2Box1DestPathHelp.Cell.Title.Length);
                link5.AddAttribute(NSStringAttributeKey.ForegroundColor, helpColor, stringRang4);
                Tab2Box1DestPathHelp.Cell.AttributedTitle = link5;
            }
            catch (Exception Ex)
            {
                // Each catch writes its own tag (AFN02, AFN03, and so on) so a log line can be
                // traced to one block.
                string msg = string.Format("{0} exception caught", Ex);
                Log.WriteErrorLog(" " + msg + " in VC.AFN02");
            }
            try
            {
                SelectEmailBkSource.Bordered = false;
                StartEmailBk.Bordered = true;
                FilterOptions.Bordered = true;
                EmailBkReports.Bordered = true;

                SelectEmailBkSource.Cell.BackgroundColor = NSColor.FromCalibratedRgb(5, 122, 236);

                // The outline gets a single group, "Email Source", with one child, "Pop3". Row 0
                // is the group header and row 1 is "Pop3", but only after expansion.
                SourceList.Initialize();
                var import = new SourceListItem("Email Source");
                import.AddItem("Pop3", "imap.png");
                SourceList.AddItem(import);
                SourceList.ReloadData();

                // Passing null with true expands every item from the top, so row 1 exists before
                // it is selected and scrolled to.
                SourceList.ExpandItem(null, true);
                SourceList.SelectRow(1, true);
                SourceList.ScrollRowToVisible(1);
            }
            catch (Exception Ex)
            {
                string msg = string.Format("{0} exception caught", Ex);
                Log.WriteErrorLog(" " + msg + " in VC.AFN03");
            }

        }
        /// <summary>
        /// Copies the filter controls into fields. Each parent checkbox (Tab3Check1, Tab3Check2)
        /// gates its children: when a parent is off, only its own flag is set false and its child
        /// flags keep their old values. Readers must therefore check T3C1 or T3C2 first.
        /// </summary>
        public void GetTab3Filters()
        {
            if (Tab3Check1.State == NSCellStateValue.On)
            {
                T3C1 = true;
                if (Tab3Check1DateRangeCheck.State == NSCellStateValue.On)
                {
                    T3C11 = true;
                    // Both dates are read together, so a range is always captured as a pair.
                    nsDate1 = Tab3Check1Date1.DateValue;
                    nsDate2 = Tab3Check1Date2.DateValue;
                }
                else
                    T3C11 = false;
                if (Tab3Check1FromCheck.State == NSCellStateValue.On)
                {
                    T3C12 = true;
                    // The text is stored only while its check is on. For example, turning From off
                    // leaves the last captured strFrom in place, with T3C12 false.
                    strFrom = Tab3Check1FromText.StringValue;
                }
                else
                    T3C12 = false;
                if (Tab3Check1ToCheck.State == NSCellStateValue.On)
                {
                    T3C13 = true;
                    strTo = Tab3Check1ToText.StringValue;
                }
                else
                    T3C13 = false;
                if (Tab3Check1SubCheck.State == NSCellStateValue.On)
                {
                    T3C14 = true;
                    strSub = Tab3Check1SubText.StringValue;
                }
                else
                    T3C14 = false;
            }
            else
                T3C1 = false;

            if (Tab3Check2.State == NSCellStateValue.On)
            {
                T3C2 = true;
                // Tab3Check21 and Tab3Check22 are read only when Tab3Check2 is on; they carry no
                // text or date values.
                if (Tab3Check21.State == NSCellStateValue.On)
                    T3C21 = true;
                else
                    T3C21 = false;
                if (Tab3Check22.State == NSCellStateValue.On)
                    T3C22 = true;
                else
                    T3C22 = false;
            }
            else
                T3C2 = false;
        }


        /// <summary>
        /// This override does not call base.ViewWillDisappear.
        /// </summary>
        public override void ViewWillDisappear()
        {
            // If the window's close button reports the On state, the whole process is ended at
            // once, and nothing after this line runs.
            if (View.Window.StandardWindowButton(NSWindowButton.CloseButton).State == NSCellStateValue.On)
            {
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
            // Marks the disappearance so that the next ViewWillAppear keeps the current state
            // instead of running initFunc again.
            downButton = true;
        }

        /// <summary>
        /// Hashes the bytes with MD5 and writes each of the 16 digest bytes as two upper-case hex
        /// digits, giving 32 characters; for example, a byte of 0x0A becomes "0A". Any exception,
        /// such as from null input, is logged and the method returns an empty string.
        /// </summary>
        public string GetMD5Hash(byte[] byteInput)
        {
            try
            {
                MD5 md5 = new MD5CryptoServiceProvider();
                byte[] res = md5.ComputeHash(byteInput);
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < res.Length; i++)
                {
                    sb.Append(res[i].ToString("X2"));
                }
                return sb.ToString();
            }
            catch (Exception Ex)
            {
                string msg = string.Format("{0} exception caught", Ex);
                Log.WriteErrorLog(" " + msg + " in VC.GetMD5Hash func");
                return "";
            }
        }

        /// <summary>
        /// Applies licences to two libraries, Aspose.Email and then Aspose.Words, from the same
        /// encoded text. Each sits in its own try, so a failure with one does not stop the other.
        /// Any exception is dropped without being logged.
        /// </summary>
        private void ReadEncodedLicenceRead()
        {
            try
            {
                string strcmpLicFilecont = "BASE64_ENCODED_LICENSE_PLACEHOLDER";
                // The Base64 text is decoded to UTF-8, and that string is turned back into bytes
                // to form the licence stream passed to SetLicense.
                var encodedStrBytes = Convert.FromBase64String(strcmpLicFilecont);
                string encodedStr = System.Text.Encoding.UTF8.GetString(encodedStrBytes);

                MemoryStream strlicstream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(encodedStr));
                Aspose.Email.License lice = new Aspose.Email.License();
                lice.SetLicense(strlicstream);
            }
            catch
            {

            }
            try
            {
                string strcmpLicFilecont = "BASE64_ENCODED_LICENSE_PLACEHOLDER";
                var encodedStrBytes = Convert.FromBase64String(strcmpLicFilecont);
                string encodedStr = System.Text.Encoding.UTF8.GetString(encodedStrBytes);

                MemoryStream strlicstream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(encodedStr));
                Aspose.Words.License lice = new Aspose.Words.License();
                lice.SetLicense(strlicstream);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Runs every time the view appears. The licence call, the label sizing and the source-row
        /// selection happen even when the early return below is taken.
        /// </summary>
        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            try
            {
                ReadEncodedLicenceRead();
                // The password help label's title is cleared before SizeToFit, so it shrinks to an
                // empty size.
                Tab1Box1PassHelp.Title = "";
                Tab1Box1PassHelp.SizeToFit();
                Tab1Help1.SizeToFit();
                SourceList.SelectRow(1, true);
                SourceList.ScrollRowToVisible(1);
                // A true flag means the view is coming back after ViewWillDisappear. The flag is
                // cleared and the method returns, so the config and the format list are not
                // reloaded.
                if (downButton == true)
                {
                    downButton = false;
                    return;
                }

                // The config paths are set before ReadEntryFromConfigFile is called with the bare
                // file name.
                strConfigBasePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
                CONFIGFILEPATH = strConfigBasePath + "/" + Constants.PRODUCTNAMEDIR + "";
                CONFIGFILENAMEWITHPATH = CONFIGFILEPATH + "/" + Constants.CONFIGFILE;
                strProductType = ReadEntryFromConfigFile(Constants.CONFIGFILE, "PType:");
                // Product type "2" gets the standard title and 12 file formats. Type "3" gets the
                // pro title and the same 12 plus PDF and 7 mail-service destinations, 20 in all.
                // Any other value gets the demo title and the same 20-entry list as type "3". The
                // list always starts with PST, which initFunc selects.
                if (strProductType == "2")
                {
                    SetWindowTitle(Constants.STANDARD_PRODUCTNAME);
                    Tab2Combo.RemoveAllItems();
                    Tab2Combo.AddItem("PST");
                    Tab2Combo.AddItem("EML");
                    Tab2Combo.AddItem("EMLX");
                    Tab2Combo.AddItem("MSG");
                    Tab2Combo.AddItem("MBOX");
                    Tab2Combo.AddItem("HTML");
                    Tab2Combo.AddItem("MHT");
                    Tab2Combo.AddItem("CSV");
                    Tab2Combo.AddItem("Thunderbird");
                    Tab2Combo.AddItem("OLM");
                    Tab2Combo.AddItem("DOC");
                    Tab2Combo.AddItem("TXT");
                }
                else if (strProductType == "3")
                {
                    SetWindowTitle(Constants.PRO_PRODUCTNAME);
                    Tab2Combo.RemoveAllItems();
                    Tab2Combo.AddItem("PST");
                    Tab2Combo.AddItem("EML");
                    Tab2Combo.AddItem("EMLX");
                    Tab2Combo.AddItem("MSG");
                    Tab2Combo.AddItem("MBOX");
                    Tab2Combo.AddItem("HTML");
                    Tab2Combo.AddItem("MHT");
                    Tab2Combo.AddItem("CSV");
                    Tab2Combo.AddItem("Thunderbird");
                    Tab2Combo.AddItem("OLM");
                    Tab2Combo.AddItem("DOC");
                    Tab2Combo.AddItem("TXT");
                    Tab2Combo.AddItem("PDF");
                    Tab2Combo.AddItem("IMAP");
                    Tab2Combo.AddItem("Gmail");
                    Tab2Combo.AddItem("G Suite");
                    Tab2Combo.AddItem("Office365");
                    Tab2Combo.AddItem("Outlook");
                    Tab2Combo.AddItem("Rediffmail");
                    Tab2Combo.AddItem("Yahoo");
                }
                else
                {
                    SetWindowTitle(Constants.PRODUCTNAMEDEMO);
                    Tab2Combo.RemoveAllItems();
                    Tab2Combo.AddItem("PST");
                    Tab2Combo.AddItem("EML");
                    Tab2Combo.AddItem("EMLX");
                    Tab2Combo.AddItem("MSG");
                    Tab2Combo.AddItem("MBOX");
                    Tab2Combo.AddItem("HTML");
                    Tab2Combo.AddItem("MHT");
                    Tab2Combo.AddItem("CSV");
                    Tab2Combo.AddItem("Thunderbird");
                    Tab2Combo.AddItem("OLM");
                    Tab2Combo.AddItem("DOC");
                    Tab2Combo.AddItem("TXT");
                    Tab2Combo.AddItem("PDF");
                    Tab2Combo.AddItem("IMAP");
                    Tab2Combo.AddItem("Gmail");
                    Tab2Combo.AddItem("G Suite");
                    Tab2Combo.AddItem("Office365");
                    Tab2Combo.AddItem("Outlook");
                    Tab2Combo.AddItem("Rediffmail");
                    Tab2Combo.AddItem("Yahoo");
                }
                // Reached only on the first appearance or after a reset of downButton; it puts
                // every control and counter into its starting state.
                initFunc();
            }
            catch (Exception Ex)
            {
                string msg = string.Format("{0} exception caught", Ex);
                Log.WriteErrorLog(" " + msg + " in VC.ViewWillAppear func");
                // Any failure in this method leaves the ActLic button enabled and visible.
                ActLic.Enabled = true;
                ActLic.Hidden = false;
            }
        }
        /// <summary>
        /// Resets the window to its starting state in stages. The folder creation, control reset
        /// and client reset each sit in their own try, so a failure in one is logged and the next
        /// still runs. Everything from the selectedSource line on shares only the outer try, so one
        /// exception there skips the rest of the counters.
        /// </summary>
        public void initFunc()
        {
            try
            {
		        NSTabViewItem newItem2;
                try
                {
                    string strAppDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                    // Builds a two-level output folder under the Desktop. CreateDirectory also
                    // makes the parent folder if it does not exist yet.
                    strAppDir += "/TalsaTix/Pop3Backup";
                    if (!System.IO.Directory.Exists(strAppDir))
                    {
                        System.IO.Directory.CreateDirectory(strAppDir);
                    }
                }
                catch (Exception Ex)
                {
                    string msg = string.Format("{0} exception caught", Ex);
                    Log.WriteErrorLog(" " + msg + " in VC.IF01");
                }
                try
                {
                    // Shows the Tab2 left pane and hides the Tab1 one. Start and Stop are
                    // disabled.
                    Tab2LeftPane.Hidden = false;
                    Tab1LeftPane.Hidden = true;
                    Tab2StartBackup.Enabled = false;
                    Tab2StopButton.Enabled = false;
                    // Every filter checkbox is turned off and its child controls are disabled,
                    // which matches the all-false state that GetTab3Filters would then read.
                    Tab3Check1.State = NSCellStateValue.Off;
                    Tab3Check1DateRangeCheck.State = NSCellStateValue.Off;
                    Tab3Check1FromCheck.State = NSCellStateValue.Off;
                    Tab3Check1ToCheck.State = NSCellStateValue.Off;
                    Tab3Check1SubCheck.State = NSCellStateValue.Off;
                    Tab3Check2.State = NSCellStateValue.Off;
                    Tab3Check21.State = NSCellStateValue.Off;
                    Tab3Check22.State = NSCellStateValue.Off;
                    Tab2Box2.Hidden = false;
                    Tab2Combo2.Hidden = false;
                    Tab2Combo2Label.Hidden = false;
                    // The Box3 email, password, host and port fields begin hidden.
                    Tab2Box3.Hidden = true;
                    Tab2Box3EmailText.Hidden = true;
                    Tab2Box3PassText.Hidden = true;
                    Tab2Box3PassEdit.Hidden = true;
                    Tab2Box3EmailEdit.Hidden = true;
                    Tab2Box3HostText.Hidden = true;
                    Tab2Box3HostEdit.Hidden = true;
                    Tab2Box3PortText.Hidden = true;
                    Tab2Box3PortEdit.Hidden = true;
                    Tab3Check1DateRangeCheck.Enabled = false;
                    Tab3Check1FromCheck.Enabled = false;
                    Tab3Check1FromText.Enabled = false;
                    Tab3Check1Date1.Enabled = false;
                    Tab3Check1Date2.Enabled = false;
                    Tab3Check1ToCheck.Enabled = false;
                    Tab3Check1ToText.Enabled = false;
                    Tab3Check1SubCheck.Enabled = false;
                    Tab3Check1SubText.Enabled = false;
                    Tab3Check21.Enabled = false;
                    Tab3Check22.Enabled = false;
                    HideTab2TreeStatusUI();


                }
                catch (Exception Ex)
                {
                    string msg = string.Format("{0} exception caught", Ex);
                    Log.WriteErrorLog(" " + msg + " in VC.IF02-02");
                }

                try
                {
                    Tab2Box1DestPathHelp.Hidden = true;
                    Tab2Box1DestPathHelp.ToolTip = Constants.TAB3_TB_HELP_TEXT;

                    // Dropping both client references means any later connection starts from a new
                    // client.
                    pop3Client = null;
                    imapClientDest = null;
                }
                catch (Exception Ex)
                {
                    string msg = string.Format("{0} exception caught", Ex);
                    Log.WriteErrorLog(" " + msg + " in VC.IF03");
                }

                // Depends on AwakeFromNib having filled and expanded the source list. If row 1 is
                // missing, the exception skips everything below and goes to the outer catch.
                selectedSource = SourceList.Data.ItemForRow(1).Title;
                HostHideFlag = false;


                Tab1DataSourceObj = new Tab1TableDataSource();
                // Selects the first tab and the first export format, PST.
                newItem2 = TabView.Item(0);
                TabView.Select(newItem2);
                Tab2Combo.SelectItem(0);
                // Fills the ten file-naming choices. Item 0 is selected, in step with
                // SelectedNamingCon being reset to 0 below.
                Tab2Combo2.RemoveAllItems();
                Tab2Combo2.AddItem("Subject + Date (dd-mm-yyyy)");
                Tab2Combo2.AddItem("From + Subject + Date (yyyy-mm-dd)");
                Tab2Combo2.AddItem("From + Subject + Date (dd-mm-yyyy)");
                Tab2Combo2.AddItem("Date (dd-mm-yyyy) + From + Subject");
                Tab2Combo2.AddItem("Date (yyyy-mm-dd hh:mm:ss) + From + Subject");
                Tab2Combo2.AddItem("Date (yyyy-mm-dd-hhmm)");
                Tab2Combo2.AddItem("From + Date(yyyy-mm-dd-hhmm)");
                Tab2Combo2.AddItem("Date (mm-dd-yyyy) + Subject + From");
                Tab2Combo2.AddItem("Date(yyyy-mm-dd) + From + Subject");
                Tab2Combo2.AddItem("Auto Increment");
                Tab2Combo2.SelectItem(0);
                // Tab2Box2 was shown in the control reset above; this later line leaves it hidden
                // after initFunc.
                Tab2Box2.Hidden = true;
                Tab4DataSourceObj = new Tab4TableDataSource();
                StopFlag = false;
                Tab1ProgressBar.Hidden = true;
                Tab1SplitView.LayoutSubtreeIfNeeded();
                Tab1ConnectionStatusText.Hidden = true;
                Tab2WaitCursor.Hidden = true;
                ProgressValue = 0;
                Progress = 0;
                iExportType = Constants.Const_PST;
                SelectedNamingCon = 0;
                iFileCountForDispaly = 0;
                IntermediateProgress = 0;
                // The destination shown to the user and the Tab3 destination both start at the
                // Desktop folder.
                DestPathField.StringValue = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                strDestFilePathTab3 = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                strExpString = " ";
                Tab2StopFlag = 0;
                strTempFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                // Cached together with strTempFolder, so the two must be updated as a pair.
                iTempFolderLen = strTempFolder.Length;
                iTotMsgFilesCount = 0;
                iCurConvertedEMailsPerFolder = 0;
                downButton = false;
                bTab1SourceConnectionStatus = false;
            }
            catch (Exception Ex)
            {
                string msg = string.Format("{0} exception caught", Ex);
                Log.WriteErrorLog(" " + msg + " in VC.initFunc2 func");
            }
        }
        /// <summary>
        /// The tree root is created before the base call. It has no parent and is marked with State
        /// 2. The outline's data source is built on it here, since AwakeFromNib runs first.
        /// </summary>
        public override void ViewDidLoad()
        {
            try
            {
                // nodeTree and nodeTreeRoot point to the same node. The root has no parent, and
                // State is set to 2 before anything is attached.
                nodeTree = new Node("Root", "Root", "Root", 101, 0, 0, 0, 0);
                nodeTreeRoot = nodeTree;
                nodeTree.Parent = null;
                nodeTree.State = 2;
                // The base call shares this try with the node creation, so an exception while
                // creating the root skips base.ViewDidLoad.
                base.ViewDidLoad();
            }
            catch (Exception Ex)
            {
                string msg = string.Format("{0} exception caught", Ex);
                Log.WriteErrorLog(" " + msg + " in VC.ViewDidLoad func");
            }
            try
            {
                // The data source is built from the nodeTree made above.
                Tab2DataSourceObj = new Tab2TableDataSource(nodeTree);
                Tab2Table.DataSource = Tab2DataSourceObj;
                // The delegate is built on the same data source object, so the outline's data and
                // its delegate read one shared tree.
                Tab2Table.Delegate = new Tab2TableDelegate(Tab2DataSourceObj);
            }
            catch (Exception Ex)
            {
                string msg = string.Format("{0} exception caught", Ex);
                Log.WriteErrorLog(" " + msg + " in VC.AFN01");
            }
        }
        /// <summary>
        /// If the view is not yet in a window, View.Window is null. The exception is logged and the
        /// title is left unchanged.
        /// </summary>
        public void SetWindowTitle(string strTitle)
        {
            try
            {
                View.Window.Title = strTitle;
            }
            catch (Exception Ex)
            {
                string msg = string.Format("{0} exception caught", Ex);
                Log.WriteErrorLog(" " + msg + " in VC.SetWindowTitle func");
            }
        }
        /// <summary>
        /// Hides the four Tab2 status controls as a group. initFunc calls this during its reset,
        /// and UnHideTab2TreeStatusUI shows the same four again.
        /// </summary>
        public void HideTab2TreeStatusUI()
        {
            Tab2StopButton.Hidden = true;
            Tab2WaitCursor.Hidden = true;
            Tab2WaitMessage.Hidden = true;
            Tab2WaitMessage2.Hidden = true;
        }
        public void UnHideTab2TreeStatusUI()
        {
            Tab2StopButton.Hidden = false;
            Tab2WaitCursor.Hidden = false;
            Tab2WaitMessage.Hidden = false;
            Tab2WaitMessage2.Hidden = false;
        }
    }
}
