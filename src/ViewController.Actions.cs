/*
 * Handles the main view controller's button, list and checkbox actions for a mail backup tool:
 * choosing a mail source, logging in to it, starting and stopping an export, opening help pages
 * and switching filter options on and off. The handlers share state kept on the partial class.
 * SourceListViewClick sets selectedSource, which the help and login handlers read, and the two
 * stop handlers raise StopFlag and Tab2StopFlag. Login and export are handed off rather than done
 * inline: Tab1LoginClick queues CheckForInternetConnection, and Tab2StartBackupClick validates the
 * form and then starts Tab2_IMAPLoginThread or bkThreadTab4Next_DoWork on a BackgroundWorker.
 * Several handlers wrap their body in a try block and write any exception to the error log with a
 * short tag, instead of letting it escape the action.
 */
using System;
using Foundation;
using AppKit;
using System.Runtime.Versioning;
using Aspose.Email.Clients.Pop3;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Aspose.Email;
using Aspose.Email.Clients;
using System.ComponentModel;
using System.Diagnostics;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        #region Methods

        /// <summary>
        /// Stores the clicked source's title in selectedSource and adapts the first tab to it:
        /// whether the host box is shown, the text of the tutorial link and the password hint.
        /// Titles are matched as exact strings. A list entry whose title matches no case leaves the
        /// host box and the previous Tab1Help1 text as they were, and only the password hint is
        /// cleared.
        /// </summary>
        [Action("SourceListViewClick:")]
        void SourceListViewClick(NSObject sender)
        {
            try
            {
                var tableView = SourceList as NSTableView;
                // ClickedRow is -1 when the click lands outside any row. If ItemForRow throws for
                // that row, the catch below logs it, and selectedSource keeps its old value
                // because the assignment never happens.
                nint num = tableView.ClickedRow;

                selectedSource = SourceList.Data.ItemForRow((int)num).Title;

                // The hint is cleared first, so only the sources in the last case show it. Every
                // other match leaves it empty.
                Tab1Box1PassHelp.Title = "";
                Tab1Box1PassHelp.SizeToFit();

                switch (selectedSource)
                {
                    // This case and the two after it all hide the host box and set the same
                    // tutorial text; splitting them into separate cases changes nothing in
                    // behaviour.
                    case "1&1 Mail": case "126": case "163": case "AIM" : case "Amazon Workmail" : case "AOL" : case "Arcor" : case "Aruba" : case "AT&T" : case "Axigen" : case "BlueHost" : case "BOL" : case "BT Mail (btinternet)" : case "BTOpenWorld Mail" : case "DreamHost" : case "Centurylink" : case "Charter Mail" : case "Comcast" : case "Cox Mail" : case "EarthLink" : case "FastMail" : case "Fastweb Mail" : case "IBM Verse" : case "IceWarp Cloud" : case "iCloud" :
                        HideHostBox();
                        Tab1Help1.Title = "[ Visit settings and troubleshooting tutorial ]";
                        Tab1Help1.SizeToFit();
                        break;

                    // These generic sources show the host box, so the user has to type the server
                    // details.
                    case "FTP Email Accounts" : case "ISP (Internet Service Provider)" : case "Webmail" : case "IMAP Server" : case "Pop3" :
                        UnHideHostBox();
                        Tab1Help1.Title = "[ Visit settings and troubleshooting tutorial ]";
                        Tab1Help1.SizeToFit();
                        break;

                    case "Gmail" : case "GMX" : case "GoDaddy" : case "G Suite" : case "Horde Webmail" : case "HostGator" : case "HostMonster" : case "Hotmail" : case "KPN Mail" : case "Libero Mail" : case "Lycos Mail" : case "Mail.ru" : case "Mail2World" : case "MWEB Webmail" : case "NameCheap" : case "NAVER" : case "Network Solutions" : case "O2PL.com" : case "Office 365" : case "Outlook.com" : case "QQ.com" : case "Rackspace" : case "Rediffmail" : case "Roundcube Webmail" : case "Sapo" : case "Shaw Mail" : case "Sky Mail" : case "SiteGround" : case "SmarterMail" : case "SquirrelMail Webmail" : case "Stofa Mail" : case "Swisscom Bluewin" : case "Talk21 Mail" : case "Telenet" : case "Telstra Mail" : case "Telus Mail" : case "Tiscali" : case "T-Online Mail" : case "Verizon Mail (AOL Users)" : case "Verizon Mail (Yahoo Users)" : case "Videotron" : case "Virgin Media" : case "Wanadoo Mail" : case "Web.de" : case "Windstream" :
                        HideHostBox();
                        Tab1Help1.Title = "[ Visit settings and troubleshooting tutorial ]";
                        Tab1Help1.SizeToFit();
                        break;

                    case "Yeah" : case "Zimbra Cloud" : case "Zoho Mail" :
                        HideHostBox();
                        Tab1Help1.Title = "[ Visit settings and troubleshooting tutorial ]";
                        Tab1Help1.SizeToFit();
                        break;

                    // Only these three sources fill the password hint, which asks for a
                    // third-party app password. All three get the same Tab1Help1 and hint text.
                    case "Yahoo Mail" : case "Yahoo Small Business Mail" : case "Yandex" :
                        HideHostBox();
                        Tab1Help1.Title = "[ You need to create third party app password to backup Yandex emails ]";
                        Tab1Help1.SizeToFit();
                        Tab1Box1PassHelp.Title = "[ Your regular email account pass will not work. Please create third party app pass and use the same ]";
                        Tab1Box1PassHelp.SizeToFit();
                        break;
                }

                // After the switch, on every click, both titles are rebuilt as blue attributed
                // strings from whatever text the switch left in them. The range always covers the
                // whole title; for an empty hint it is the zero-length range (0, 0).
                var colorBlue = NSColor.Blue;

                var attrTitleBlue1 = new NSMutableAttributedString(Tab1Box1PassHelp.Cell.Title);
                var rangeTitleBlue1 = new NSRange(0, Tab1Box1PassHelp.Cell.Title.Length);

                attrTitleBlue1.AddAttribute(NSStringAttributeKey.ForegroundColor, colorBlue, rangeTitleBlue1);

                Tab1Box1PassHelp.Cell.AttributedTitle = attrTitleBlue1;

                var attrTitleBlue = new NSMutableAttributedString(Tab1Help1.Cell.Title);
                var rangeTitleBlue = new NSRange(0, Tab1Help1.Cell.Title.Length);

                attrTitleBlue.AddAttribute(NSStringAttributeKey.ForegroundColor, colorBlue, rangeTitleBlue);

                Tab1Help1.Cell.AttributedTitle = attrTitleBlue;

            }
            catch (Exception ex)
            {
                // Formatting the exception uses its ToString, so the logged line carries the type,
                // message and stack trace, followed by this handler's tag. The click is otherwise
                // ignored.
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.SLVC01");
            }
        }

        /// <summary>
        /// Marks the start-backup sidebar entry as selected: its border is removed and it gets a
        /// blue background, while the three other entries get their borders back. The first tab's
        /// left pane is then shown in place of the second's, and the tab view moves to its second
        /// item (index 1).
        /// </summary>
        [Action("StartEmailBackupClick:")]
        void StartEmailBackupClick(NSObject sender)
        {
            SelectEmailBkSource.Bordered = true;
            StartEmailBk.Bordered = false;
            FilterOptions.Bordered = true;
            EmailBkReports.Bordered = true;

            StartEmailBk.Cell.BackgroundColor = NSColor.FromCalibratedRgb(5, 122, 236);

            Tab2LeftPane.Hidden = true;
            Tab1LeftPane.Hidden = false;

            NSTabViewItem tabItem = TabView.Items[1];
            TabView.Select(tabItem);
        }

        /// <summary>
        /// The Stop button does one of two jobs, chosen by its title. With "Stop" it asks to abort
        /// a running export; with "Show Report" it opens the saving log. Any other title does
        /// nothing.
        /// </summary>
        [Action("StopButtonClick:")]
        void StopButtonClick(NSObject sender)
        {
            try
            {
                if (StopButton.Title == "Stop")
                {
                    // With a thread count of zero there is nothing to stop, so no dialog appears.
                    if (iCurThreadCount == 0)
                    {
                        return;
                    }

                    var alert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        InformativeText = "Are you sure, you want to stop ?",
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        MessageText = "Abort"
                    };

                    alert.AddButton("Ok");
                    alert.AddButton("Cancel");

                    var result = alert.RunModal();

                    // RunModal returns 1000 for the first button added, here "Ok". Cancel returns
                    // 1001 and leaves StopFlag unchanged. The handler only raises the flag and
                    // returns; it does not wait for anything to stop.
                    if (result == 1000)
                    {
                        StopFlag = true;
                    }
                    return;
                }

                if (StopButton.Title == "Show Report")
                {
                    // The log file lives in a fixed folder under the user's Desktop, and the path
                    // is joined with '/' separators. If opening it throws, the catch below logs
                    // the exception.
                    string FilePath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/TalsaTix/Pop3Backup/";
                    Process.Start(FilePath + "SavingLog.txt");
                }
            }
            catch (Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.T4StopButtonClick func");
            }
        }

        /// <summary>
        /// Opens the help page behind the password hint, chosen by selectedSource. Both Yahoo
        /// sources share one link and Yandex has its own. Every other value goes to the general
        /// IMAP help link, including null before any source is clicked, because a switch on a null
        /// string falls to default.
        /// </summary>
        [Action("Tab1Box1PassHelpClick:")]
        void Tab1Box1PassHelpClick(NSObject sender)
        {
            try
            {
                switch(selectedSource)
                {
                    case "Yahoo Mail" :
                        Process.Start(Constants.YAHOO_HELP_LINK);
                        break;
                    
                    case "Yahoo Small Business Mail" :
                        Process.Start(Constants.YAHOO_HELP_LINK);
                        break;
                    
                    case "Yandex" :
                        Process.Start(Constants.YANDEX_HELP_LINK);
                        break;

                    default :
                        Process.Start(Constants.IMAPHELPURL);
                        break;
                }
            }
            catch (Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.T1B1PHC01");
            }
        }

        /// <summary>
        /// Uses the same source-to-link mapping as Tab1Box1PassHelpClick, so a change to one
        /// mapping should be repeated in the other.
        /// </summary>
        [Action("Tab1Help1Click:")]
        void Tab1Help1Click(NSObject sender)
        {
            try
            {
                switch (selectedSource)
                {
                    case "Yahoo Mail":
                        Process.Start(Constants.YAHOO_HELP_LINK);
                        break;

                    case "Yahoo Small Business Mail":
                        Process.Start(Constants.YAHOO_HELP_LINK);
                        break;

                    case "Yandex":
                        Process.Start(Constants.YANDEX_HELP_LINK);
                        break;

                    default:
                        Process.Start(Constants.IMAPHELPURL);
                        break;
                }
            }
            catch (Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.T1H1C01");
            }
        }

        /// <summary>
        /// Opens the general IMAP help link whatever source is selected.
        /// </summary>
        [Action("Tab1HostClick:")]
        void Tab1HostClick(NSObject sender)
        {
            try
            {
                Process.Start(Constants.IMAPHELPURL);
            }
            catch (Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.T1HC01");
            }
        }

        /// <summary>
        /// Validates the first tab's login form in a fixed order: email, full address for certain
        /// hosts, password, then host and port when the host box is in use. It stops at the first
        /// failure with a warning. The login button is disabled on entry. Each failure path
        /// re-enables it, while the success path leaves it disabled and starts the connection
        /// check.
        /// </summary>
        [Action("Tab1LoginClick:")]
        void Tab1LoginClick(NSObject sender)
        {
            DisableTab1LoginButton();

            if (Tab1Email.StringValue.Length == 0)
            {
                var alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    InformativeText = "You have not entered email address.",
                    MessageText = "Email is missing"
                };
                alert.RunModal();

                // The re-enable is queued on the main thread, so it runs after this handler has
                // returned, once the modal alert has already closed.
                BeginInvokeOnMainThread(() =>
                {
                    EnableTab1LoginButton();
                });
                return;
            }

            // These sources need a full address as the login name. The test only looks for an '@'
            // anywhere in the text: "me" is rejected, while "me@" passes.
            if (selectedSource == "EarthLink" || selectedSource == "BlueHost" || selectedSource == "HostGator" || selectedSource == "HostMonster" || selectedSource == "DreamHost" || selectedSource == "SiteGround" || selectedSource == "IceWarp Cloud" || selectedSource == "Roundcube Webmail" || selectedSource == "SquirrelMail Webmail" || selectedSource == "Zimbra Cloud" || selectedSource == "Axigen" || selectedSource == "SmarterMail" || selectedSource == "Network Solutions" || selectedSource == "NameCheap")
            {
                if (Tab1Email.StringValue.LastIndexOf("@") == -1)
                {
                    var alert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "Please enter full email address along with domain name (@yourdomain.com).",
                        MessageText = "Incorrect Email"
                    };
                    alert.RunModal();

                    BeginInvokeOnMainThread(() =>
                    {
                        EnableTab1LoginButton();
                    });
                    return;
                }
            }

            if (Tab1Pass.StringValue.Length == 0)
            {
                var alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    InformativeText = "You have not entered password.",
                    MessageText = "Password is missing"
                };
                alert.RunModal();

                BeginInvokeOnMainThread(() =>
                {
                    EnableTab1LoginButton();
                });
                return;
            }

            // Host and port are required only while HostHideFlag is false. The port is checked
            // only for being non-empty, not for being a number.
            if (HostHideFlag == false)
            {
                if (Tab1Host.StringValue.Length == 0)
                {
                    var alert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "You have not entered host details.",
                        MessageText = "Host is missing"
                    };
                    alert.RunModal();

                    BeginInvokeOnMainThread(() =>
                    {
                        EnableTab1LoginButton();
                    });
                    return;
                }

                if (Tab1Port.StringValue.Length == 0)
                {
                    var alert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "You have not entered port details.",
                        MessageText = "Port is missing"
                    };
                    alert.RunModal();

                    BeginInvokeOnMainThread(() =>
                    {
                        EnableTab1LoginButton();
                    });
                    return;
                }
            }

            // Reaching this point means every check passed. This method does not hide the progress
            // bar or the status text again.
            Tab1ProgressBar.Hidden = false;
            Tab1ConnectionStatusText.Hidden = false;
            Tab1ConnectionStatusText.StringValue = "Connecting. Please wait...";
            Tab1ProgressBar.StartAnimation(this);

            // The connection check is queued on the main thread rather than called directly, so
            // this click handler returns before the check runs.
            BeginInvokeOnMainThread(() =>
                {
                    CheckForInternetConnection();
                });
        }

        /// <summary>
        /// Clears the email, password and host on the first tab, both in the text fields and in the
        /// Tab1Source values. The port field and selectedSource are left as they are.
        /// </summary>
        [Action("Tab1ResetClick:")]
        void Tab1ResetClick(NSObject sender)
        {
            try
            {
                Tab1Email.StringValue = "";
                Tab1Pass.StringValue = "";
                Tab1Host.StringValue = "";

                Tab1SourceEmail = "";
                Tab1SourcePass = "";
                Tab1SourceHost = "";
            }
            catch (Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.T1RC01");
            }
        }

        /// <summary>
        /// Opens the general IMAP help link from the second tab's host field. Its log tag is the
        /// same as Tab1Help1Click's, so a log line with that tag may come from either handler.
        /// </summary>
        [Action("Tab2Box3HostHelpClick:")]
        void Tab2Box3HostHelpClick(NSObject sender)
        {
            try
            {
                Process.Start(Constants.IMAPHELPURL);
            }
            catch (Exception ex)
            {
                string error = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + error + " in VC.T1H1C01");
            }
        }

        /// <summary>
        /// Starts an export of the items checked in nodeTree. For mail-server destinations it
        /// validates the account fields, fills in the server details and starts a login worker. For
        /// file destinations it requires a destination path, resets the report table and starts the
        /// export worker. The three lists are cleared first, so a second run does not add to the
        /// first run's items.
        /// </summary>
        [Action("Tab2StartBackupClick:")]
        void Tab2StartBackupClick(NSObject sender)
        {
            inputListFin.Clear();
            inputListFinRoot.Clear();
            TotEMailsPerFolderCountList.Clear();

            // GetSelectedItems fills inputListFin from the tree. An empty list means nothing was
            // checked, and the handler stops before the filters are read.
            GetSelectedItems(nodeTree);

            if (inputListFin.Count <= 0)
            {
                var alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    InformativeText = "You have not selected any files or folders.",
                    MessageText = "Missing User Input"
                };
                alert.RunModal();
                return;
            }

            // The filters are read here, before either export worker starts.
            GetTab3Filters();

            // The branches below choose the server from iExportType, which they read after this
            // call.
            GetSelectedExportType();

            // These combo titles name destinations reached over IMAP. Every path through this
            // block returns, either after a failed check or after starting the login worker, so
            // none of them reaches the file export below.
            if (Tab2Combo.SelectedItem.Title == "IMAP" || Tab2Combo.SelectedItem.Title == "Gmail" || Tab2Combo.SelectedItem.Title == "G Suite" || Tab2Combo.SelectedItem.Title == "Office365" || Tab2Combo.SelectedItem.Title == "Outlook" || Tab2Combo.SelectedItem.Title == "Rediffmail" || Tab2Combo.SelectedItem.Title == "Yahoo")
            {
                if (Tab2Box3EmailEdit.StringValue.Length == 0)
                {
                    var alert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " email address.",
                        MessageText = "Missing Email"
                    };
                    alert.RunModal();
                    return;
                }

                if (Tab2Box3PassEdit.StringValue.Length == 0)
                {
                    var alert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " password.",
                        MessageText = "Missing Password"
                    };
                    alert.RunModal();
                    return;
                }

                // Only the generic IMAP destination asks for a host and port; the named services
                // take theirs from Constants below.
                if (Tab2Combo.SelectedItem.Title == "IMAP")
                {
                    if (Tab2Box3HostEdit.StringValue.Length == 0)
                    {
                        var alert = new NSAlert()
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                            InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " host.",
                            MessageText = "Missing Host"
                        };
                        alert.RunModal();
                        return;
                    }

                    if (Tab2Box3PortEdit.StringValue.Length == 0)
                    {
                        var alert = new NSAlert()
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                            InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " port.",
                            MessageText = "Missing Port"
                        };
                        alert.RunModal();
                        return;
                    }
                }

                // The emptiness checks above use the untrimmed text, so a field holding only
                // spaces passes them and is stored here as an empty string. Trimming also drops
                // spaces at either end of the password.
                IMAPEmailDest = Tab2Box3EmailEdit.StringValue.Trim();
                IMAPPassDest = Tab2Box3PassEdit.StringValue.Trim();

                if (iExportType == Constants.const_isGMail)
                {
                    IMAPHostDest = Constants.GMAIL_HOST;
                    IMAPPortDest = Constants.IMAP_PORT;

                    if (IMAPEmailDest.LastIndexOf("@") == -1)
                    {
                        IMAPEmailDest = IMAPEmailDest + Constants.GMAIL_ID;
                    }
                }
                else if (iExportType == Constants.const_isGoogleApps)
                {
                    IMAPHostDest = Constants.GMAIL_HOST;
                    IMAPPortDest = Constants.IMAP_PORT;

                    if (IMAPEmailDest.LastIndexOf("@") == -1)
                    {
                        IMAPEmailDest = IMAPEmailDest + Constants.GMAIL_ID;
                    }
                }
                else if (iExportType == Constants.const_isOffice365)
                {
                    IMAPHostDest = Constants.OUTLOOK_HOST;
                    IMAPPortDest = Constants.IMAP_PORT;

                    if (IMAPEmailDest.LastIndexOf("@") == -1)
                    {
                        IMAPEmailDest = IMAPEmailDest + Constants.OUTLOOK_ID;
                    }
                }
                else if (iExportType == Constants.const_isLiveExchange)
                {
                    IMAPHostDest = Constants.OUTLOOK_HOST;
                    IMAPPortDest = Constants.IMAP_PORT;

                    if (IMAPEmailDest.LastIndexOf("@") == -1)
                    {
                        IMAPEmailDest = IMAPEmailDest + Constants.OUTLOOK_ID;
                    }
                }
                else if (iExportType == Constants.const_isRediffmail)
                {
                    IMAPHostDest = Constants.REDIFF_HOST;
                    IMAPPortDest = Constants.IMAP_PORT;

                    if (IMAPEmailDest.LastIndexOf("@") == -1)
                    {
                        IMAPEmailDest = IMAPEmailDest + Constants.REDIFF_ID;
                    }
                }
                else if (iExportType == Constants.const_isYahoo)
                {
                    IMAPHostDest = Constants.YAHOO_HOST;
                    IMAPPortDest = Constants.IMAP_PORT;

                    if (IMAPEmailDest.LastIndexOf("@") == -1)
                    {
                        IMAPEmailDest = IMAPEmailDest + Constants.YAHOO_ID;
                    }
                }
                else
                {
                    // Export types not listed above use the host and port typed in the form,
                    // trimmed.
                    IMAPHostDest = Tab2Box3HostEdit.StringValue.Trim();
                    IMAPPortDest = Tab2Box3PortEdit.StringValue.Trim();
                }

                Tab2WaitCursor.Hidden = false;
                Tab2WaitCursor.StartAnimation(this);

                Tab2WaitMessage2.StringValue = "Connecting to " + Tab2Combo.SelectedItem.Title + " server. Please wait...";
                Tab2WaitMessage.StringValue = "";
                Tab2WaitMessage.Hidden = true;

                // The second tab's stop button stays hidden while the login runs, and
                // SelectedNamingCon takes the index of the item chosen in Tab2Combo2.
                Tab2StopButton.Hidden = true;
                SelectedNamingCon = (int)Tab2Combo2.IndexOfSelectedItem;

                // StopFlag is lowered before the worker starts, so a stop raised during an earlier
                // run is not still set for this one.
                StopFlag = false;

                HideXButton();

                // Tab2_IMAPLoginThread runs on a thread-pool thread, not the main thread, so any
                // AppKit view changes it makes have to be sent back to the main thread. No
                // completion handler is attached here.
                BackgroundWorker bkThreadLogin = new BackgroundWorker();
                bkThreadLogin.DoWork += new DoWorkEventHandler(Tab2_IMAPLoginThread);
                bkThreadLogin.RunWorkerAsync();
                return;
            }

            // The remaining destinations write files, so they need a destination path.
            if (DestPathField.StringValue.Length == 0)
            {
                var alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    InformativeText = "You have not selected destination path.",
                    MessageText = "Missing Path"
                };
                alert.RunModal();
                return;
            }

            // Before the export starts filling them, the fourth tab's report table is emptied and
            // rebound with a fresh delegate, and its progress bar is set back to zero.
            Tab4DataSourceObj.Tab4TableList.Clear();
            Tab4Table.DataSource = Tab4DataSourceObj;
            Tab4Table.Delegate = new Tab4TableDelegate(Tab4DataSourceObj);
            Tab4Table.ReloadData();

            Tab4ProgressBar.DoubleValue = 0;

            GetSelectedExportType();

            SelectedNamingCon = (int)Tab2Combo2.IndexOfSelectedItem;

            // Titling the button "Stop" makes StopButtonClick treat the next click as an abort
            // request. EmailBackupReportsClick is then called as if the reports entry had been
            // clicked.
            StopButton.Title = "Stop";

            EmailBackupReportsClick(this);

            StopFlag = false;

            DateTime myDateTime = System.DateTime.Now;
            // Each run writes into its own subfolder named from the current time. Index 15 takes
            // one entry from the list GetDateTimeFormats returns, and that list follows the
            // current culture, so the folder name format can differ between machines.
            string sqlFormattedDate = myDateTime.GetDateTimeFormats()[15];
            strDestFilePath = strDestFilePathTab3 + "/" + sqlFormattedDate;

            // Of the titles tested here, only Thunderbird can reach this line, because the others
            // returned above. For Thunderbird the dated folder is therefore not created here,
            // although strDestFilePath still names it.
            if (Tab2Combo.SelectedItem.Title != "IMAP" && Tab2Combo.SelectedItem.Title != "Thunderbird" && Tab2Combo.SelectedItem.Title != "Gmail" && Tab2Combo.SelectedItem.Title != "G Suite" && Tab2Combo.SelectedItem.Title != "Office365" && Tab2Combo.SelectedItem.Title != "Outlook" && Tab2Combo.SelectedItem.Title != "Rediffmail" && Tab2Combo.SelectedItem.Title != "Yahoo")
            {
                try
                {
                    System.IO.Directory.CreateDirectory(strDestFilePath);
                }
                catch (Exception ex)
                {
                    string error = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + error + " in VC.NextButtonClick03 func");
                    // If the dated folder cannot be created, the export falls back to writing
                    // straight into the chosen destination folder.
                    strDestFilePath = strDestFilePathTab3;
                }
            }

            HideXButton();

            // The export itself runs in bkThreadTab4Next_DoWork on a BackgroundWorker, off the
            // main thread.
            BackgroundWorker bkThreadCreateFolders = new BackgroundWorker();
            bkThreadCreateFolders.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWork);
            bkThreadCreateFolders.RunWorkerAsync();
        }

        /// <summary>
        /// Asks for confirmation and, on "Ok" (RunModal result 1000), sets Tab2StopFlag to 1. It
        /// does not check whether a login is running, and Cancel leaves the flag as it was.
        /// </summary>
        [Action("Tab2StopButtonClick:")]
        void Tab2StopButtonClick(NSObject sender)
        {
            var alert = new NSAlert()
            {
                AlertStyle = NSAlertStyle.Informational,
                InformativeText = "Are you sure, you want to stop ?",
                Icon = NSImage.ImageNamed(NSImageName.Caution),
                MessageText = "Abort"
            };

            alert.AddButton("Ok");
            alert.AddButton("Cancel");

            var result = alert.RunModal();

            if (result == 1000)
            {
                Tab2StopFlag = 1;
            }
        }

        /// <summary>
        /// Enables or disables the nine controls of the first filter group (date range, dates,
        /// from, to and subject) to follow the checkbox. Only the On and Off states are handled; a
        /// mixed state leaves the controls as they are.
        /// </summary>
        [Action("Tab3Check1Click:")]
        void Tab3Check1Click(NSObject sender)
        {
            var check = Tab3Check1.State;

            if(check == NSCellStateValue.On)
            {
                Tab3Check1DateRangeCheck.Enabled = true;
                Tab3Check1FromCheck.Enabled = true;
                Tab3Check1FromText.Enabled = true;
                Tab3Check1Date1.Enabled = true;
                Tab3Check1Date2.Enabled = true;
                Tab3Check1ToCheck.Enabled = true;
                Tab3Check1ToText.Enabled = true;
                Tab3Check1SubCheck.Enabled = true;
                Tab3Check1SubText.Enabled = true;
            }

            if (check == NSCellStateValue.Off)
            {
                Tab3Check1DateRangeCheck.Enabled = false;
                Tab3Check1FromCheck.Enabled = false;
                Tab3Check1FromText.Enabled = false;
                Tab3Check1Date1.Enabled = false;
                Tab3Check1Date2.Enabled = false;
                Tab3Check1ToCheck.Enabled = false;
                Tab3Check1ToText.Enabled = false;
                Tab3Check1SubCheck.Enabled = false;
                Tab3Check1SubText.Enabled = false;
            }

        }

        [Action("Tab3Check1Date1Click:")]
        void Tab3Check1Date1Click(NSObject sender)
        {

        }

        /// <summary>
        /// Applies the same pattern to the second filter group: its two sub-options follow the
        /// checkbox's On or Off state, and a mixed state changes nothing.
        /// </summary>
        [Action("Tab3Check2Click:")]
        void Tab3Check2Click(NSObject sender)
        {
            var check = Tab3Check2.State;

            if (check == NSCellStateValue.On)
            {
                Tab3Check21.Enabled = true;
                Tab3Check22.Enabled = true;
            }

            if (check == NSCellStateValue.Off)
            {
                Tab3Check21.Enabled = false;
                Tab3Check22.Enabled = false;
            }
        }

        #endregion
    }
}
