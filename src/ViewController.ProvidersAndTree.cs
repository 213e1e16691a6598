/*
 * Turns the source-provider choice on the first tab into an IMAP host, port and completed login
 * address, then starts a background connection attempt. It also manages the folder tree on the
 * second tab, collects the checked folders for export, and refreshes the export table and progress
 * bar on the fourth tab. Tab1LoginProc fills the shared fields Tab1SourceEmail, Tab1SourceHost and
 * Tab1SourcePort before the background worker starts. GetSelectedItems appends to inputListFin,
 * inputListFinRoot and TotEMailsPerFolderCountList together, so index i in each list names the
 * same folder, and UpdateExportStatus reads them back by that index. Each method except
 * Tab1LoginProc and OnExceptionRaisedInThread catches any exception and writes it to the error log
 * instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using AppKit;
using Foundation;

namespace MacMBoxExport
{
	public partial class ViewController : NSViewController
	{
		#region Tab1

		/// <summary>
		/// Resolves the connection settings for the provider named by selectedSource, then shows a
		/// busy state and hands the connection work to a BackgroundWorker. The switch only writes
		/// fields and has no try block, unlike the other methods here.
		/// </summary>
		public void Tab1LoginProc()
		{
			// Both values are trimmed before any domain suffix is appended, so " alice " becomes
			// "alice" and then gets the provider suffix with no stray spaces in between.
			Tab1SourceEmail = Tab1Email.StringValue.Trim();
			Tab1SourcePass = Tab1Pass.StringValue.Trim();
            
            
			// Case labels are compared with ordinary case-sensitive string equality, so a label
			// must match the selection text exactly. An unmatched label falls to default, which
			// leaves host and port holding whatever an earlier call stored.
			switch (selectedSource)
			{
			    case "1&1 Mail":
			        Tab1SourceHost = Constants.ONEAND1_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        // Only a name with no '@' gets the provider suffix constant appended. An entry
			        // that already contains '@' is kept as typed, even if its domain belongs to
			        // another provider. Most fixed-host cases below repeat this check, and it
			        // makes no difference whether the suffix step comes before or after the host
			        // and port assignments.
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)
			        {
			            Tab1SourceEmail += Constants.ONEAND1_ID;
			        }
			        break;
			    case "126":
			        Tab1SourceHost = Constants.ONE26_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)
			        {
			            Tab1SourceEmail += Constants.ONE26_ID;
			        }
			        break;
			    case "163":
			        Tab1SourceHost = Constants.ONE63_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.ONE63_ID;
			        }
			        break;
			    case "AIM":
			        Tab1SourceHost = Constants.AIM_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.AIM_ID;
			        }
			        break;
			    // No suffix step here, so the login name is used exactly as typed. The same holds
			    // for the IBM Verse, GoDaddy and NameCheap cases.
			    case "Amazon Workmail":
			        Tab1SourceHost = Constants.AMAZON_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "AOL":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)
			        {
			            Tab1SourceEmail += Constants.AOL_ID;
			        }
			        Tab1SourceHost = Constants.AOL_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "Arcor":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.ARCOR_ID;
			        }
			        Tab1SourceHost = Constants.ARCOR_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "Aruba":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.ARUBA_ID;
			        }
			        Tab1SourceHost = Constants.ARUBA_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "AT&T":
			        Tab1SourceHost = Constants.ATNT_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)
			        {
			            Tab1SourceEmail += Constants.ATNT_ID;
			        }
			        break;
			    case "BOL":
			        Tab1SourceHost = Constants.BOL_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)
			        {
			            Tab1SourceEmail += Constants.BOL_ID;
			        }
			        break;
			    case "BT Mail (btinternet)":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.BTMAIL_ID;
			        }
			        Tab1SourceHost = Constants.BTMAIL_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "BTOpenWorld Mail":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.BTOPENWORLDMAIL_ID;
			        }
			        Tab1SourceHost = Constants.BTOPENWORLDMAIL_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "Centurylink":
			        Tab1SourceHost = Constants.CENTURY_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)
			        {
			            Tab1SourceEmail += Constants.CENTURY_ID;
			        }
			        break;
			    case "Charter Mail":
			        Tab1SourceHost = Constants.CHARTER_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)
			        {
			            Tab1SourceEmail += Constants.CHARTER_ID;
			        }
			        break;
			    case "Comcast":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.COMCAST_ID;
			        }
			        Tab1SourceHost = Constants.COMCAST_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "Cox Mail":
			        Tab1SourceHost = Constants.COX_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)
			        {
			            Tab1SourceEmail += Constants.COX_ID;
			        }
			        break;
			    // These labels have no fixed host: the host is built from the domain part of the
			    // login address.
			    case "Axigen":
			    case "BlueHost":
			    case "DreamHost":
			    case "EarthLink":
			    case "Horde Webmail":
			    case "HostGator":
			    case "HostMonster":
			    case "IceWarp Cloud":
			    case "Network Solutions":
			    case "Roundcube Webmail":
			    case "SiteGround":
			    case "SmarterMail":
			    case "SquirrelMail Webmail":
			    case "Zimbra Cloud":
			        // Variables declared in one switch section share the whole switch block's
			        // scope, so the names index and serverName cannot be declared again in another
			        // case. This uses the first '@', unlike the LastIndexOf checks elsewhere.
			        var index = Tab1SourceEmail.IndexOf('@');
			        var serverName = "";
			        Tab1SourceHost = "";
			        Tab1SourcePort = Constants.IMAP_PORT;
			        if (index != -1)
			        {
			            serverName = Tab1SourceEmail.Substring(index + 1);
			            Tab1SourceHost = "mail." + serverName;
			        }
			        break;
			    case "FastMail":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.FASTMAIL_ID;
			        }
			        Tab1SourceHost = Constants.FASTMAIL_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "Fastweb Mail":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.FAST_WEBNET_ID;
			        }
			        Tab1SourceHost = Constants.FAST_WEBNET_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "IBM Verse":
			        Tab1SourceHost = Constants.IBMV_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "iCloud":
			        Tab1SourceHost = Constants.ICLOUD_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)
			        {
			            Tab1SourceEmail += Constants.ICLOUD_ID;
			        }
			        break;
			    // Manual entry: host and port come straight from the text fields, trimmed. The
			    // port stays a string like the constant used elsewhere, no suffix is appended, and
			    // neither value is checked here.
			    case "FTP Email Accounts":
			    case "ISP (Internet Service Provider)":
			    case "Webmail":
			    case "IMAP Server":
			    case "Pop3":
			        Tab1SourceHost = Tab1Host.StringValue.Trim();
			        Tab1SourcePort = Tab1Port.StringValue.Trim();
			        break;
			    case "Gmail":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.GMAIL_ID;
			        }
			        Tab1SourceHost = Constants.GMAIL_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "GMX":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.GMX_ID;
			        }
			        Tab1SourceHost = Constants.GMX_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "GoDaddy":
			        Tab1SourceHost = Constants.GODADDY_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    // Reuses the Gmail host and suffix constants, so an address without '@' is
			    // completed with the same domain as the Gmail case.
			    case "G Suite":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.GMAIL_ID;
			        }
			        Tab1SourceHost = Constants.GMAIL_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    // This case, Office 365 and Outlook.com all use the same OUTLOOK host and suffix
			    // constants.
			    case "Hotmail":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.OUTLOOK_ID;
			        }
			        Tab1SourceHost = Constants.OUTLOOK_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "KPN Mail":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.KPN_ID;
			        }
			        Tab1SourceHost = Constants.KPN_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "Libero Mail":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.LIBERO_ID;
			        }
			        Tab1SourceHost = Constants.LIBERO_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "Lycos Mail":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.LYCOS_ID;
			        }
			        Tab1SourceHost = Constants.LYCOS_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "Mail.ru":
			        Tab1SourceHost = Constants.MAILRU_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)
			        {
			            Tab1SourceEmail += Constants.MAILRU_ID;
			        }
			        break;
			    case "Mail2World":
			        Tab1SourceHost = Constants.MAIL2WORLD_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)
			        {
			            Tab1SourceEmail += Constants.MAIL2WORLD_ID;
			        }
			        break;
			    case "MWEB Webmail":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.MWEB_ID;
			        }
			        Tab1SourceHost = Constants.MWEB_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "NameCheap":
			        Tab1SourceHost = Constants.NAMECHEAP_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "NAVER":
			        Tab1SourceHost = Constants.NAVER_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)
			        {
			            Tab1SourceEmail += Constants.NAVER_ID;
			        }
			        break;
			    case "O2PL.com":
			        Tab1SourceHost = Constants.O2PL_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)
			        {
			            Tab1SourceEmail += Constants.O2PL_ID;
			        }
			        break;
			    case "Office 365":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.OUTLOOK_ID;
			        }
			        Tab1SourceHost = Constants.OUTLOOK_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "Outlook.com":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.OUTLOOK_ID;
			        }
			        Tab1SourceHost = Constants.OUTLOOK_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "QQ.com":
			        Tab1SourceHost = Constants.QQCOM_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)
			        {
			            Tab1SourceEmail += Constants.QQCOM_ID;
			        }
			        break;
			    case "Rackspace":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.RACKSPACE_ID;
			        }
			        Tab1SourceHost = Constants.RACKSPACE_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "Rediffmail":
			        Tab1SourceHost = Constants.REDIFF_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)
			        {
			            Tab1SourceEmail += Constants.REDIFF_ID;
			        }
			        break;
			    case "Sapo":
			        Tab1SourceHost = Constants.SAPO_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)
			        {
			            Tab1SourceEmail += Constants.SAPO_ID;
			        }
			        break;
			    case "Shaw Mail":
			        Tab1SourceHost = Constants.SHAW_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)
			        {
			            Tab1SourceEmail += Constants.SHAW_ID;
			        }
			        break;
			    case "Sky Mail":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.SKY_ID;
			        }
			        Tab1SourceHost = Constants.SKY_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "Stofa Mail":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.STOFA_ID;
			        }
			        Tab1SourceHost = Constants.STOFA_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "Swisscom Bluewin":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.SWISSCOM_ID;
			        }
			        Tab1SourceHost = Constants.SWISSCOM_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "Talk21 Mail":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.TALK21_ID;
			        }
			        Tab1SourceHost = Constants.TALK21_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "Telenet":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.TELENET_ID;
			        }
			        Tab1SourceHost = Constants.TELENET_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "Telstra Mail":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.TELSTRA_ID;
			        }
			        Tab1SourceHost = Constants.TELSTRA_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "Telus Mail":
			        Tab1SourceHost = Constants.TELUS_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)
			        {
			            Tab1SourceEmail += Constants.TELUS_ID;
			        }
			        break;
			    case "Tiscali":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.TISCALI_ID;
			        }
			        Tab1SourceHost = Constants.TISCALI_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "T-Online Mail":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.T_ONLINE_ID;
			        }
			        Tab1SourceHost = Constants.T_ONLINE_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "Verizon Mail (AOL Users)":
			        Tab1SourceHost = Constants.VAOL_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)
			        {
			            Tab1SourceEmail += Constants.VAOL_ID;
			        }
			        break;
			    case "Verizon Mail (Yahoo Users)":
			        Tab1SourceHost = Constants.VYAHOO_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)
			        {
			            Tab1SourceEmail += Constants.VYAHOO_ID;
			        }
			        break;
			    case "Videotron":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.VIDEOTRON_ID;
			        }
			        Tab1SourceHost = Constants.VIDEOTRON_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "Virgin Media":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.VIRGIN_ID;
			        }
			        Tab1SourceHost = Constants.VIRGIN_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "Wanadoo Mail":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.WANADOO_ID;
			        }
			        Tab1SourceHost = Constants.WANADOO_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "Web.de":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.WEB_DE_ID;
			        }
			        Tab1SourceHost = Constants.WEB_DE_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "WindStream":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.WINDSTREAM_ID;
			        }
			        Tab1SourceHost = Constants.WINDSTREAM_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "Yahoo Mail":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.YAHOO_ID;
			        }
			        Tab1SourceHost = Constants.YAHOO_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    // Shares the YAHOO host and suffix constants with the Yahoo Mail case.
			    case "Yahoo Small Business Mail":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.YAHOO_ID;
			        }
			        Tab1SourceHost = Constants.YAHOO_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "Yandex":
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)	
			        {
			            Tab1SourceEmail += Constants.YANDEX_ID;
			        }
			        Tab1SourceHost = Constants.YANDEX_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        break;
			    case "Yeah":
			        Tab1SourceHost = Constants.YEAH_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)
			        {
			            Tab1SourceEmail += Constants.YEAH_ID;
			        }
			        break;
			    case "Zoho Mail":
			        Tab1SourceHost = Constants.ZOHO_HOST;
			        Tab1SourcePort = Constants.IMAP_PORT;
			        if (Tab1SourceEmail.LastIndexOf("@") == -1)
			        {
			            Tab1SourceEmail += Constants.ZOHO_ID;
			        }
			        break;
			    // Any other label changes nothing, so only the trimmed login name and password are
			    // refreshed.
			    default:
			        break;
			}


			// The status flag is reset to false before the worker starts, so a success recorded by
			// an earlier attempt does not carry over into this one.
			Tab1ProgressBar.StartAnimation(this);
			Tab1ConnectionStatusText.StringValue = "Connecting. Please wait...";
			bTab1SourceConnectionStatus = false;

			// DoWork runs NextButtonClick_Tab1_Thread on a thread-pool thread, and the handler
			// must be attached before RunWorkerAsync is called. No RunWorkerCompleted or progress
			// handler is attached here.
			var thread = new BackgroundWorker();
			thread.DoWork += NextButtonClick_Tab1_Thread;
			thread.RunWorkerAsync();
		}
		#endregion
		#region Tab2
		/// <summary>
		/// Returns the path segments of file below root. It drops root plus one separator character
		/// and splits the remainder on '/'.
		/// </summary>
		public string[] getSubDirInfo(string root, string file)
		{
			try
			{
				// For root "/a/b" and file "/a/b/Inbox/Sub", Remove strips 5 characters, leaving
				// "Inbox/Sub", which splits into ["Inbox","Sub"]. A file no longer than root makes
				// Remove throw; the catch then returns null, so callers must handle null. The
				// prefix itself is not compared with root.
				var subLen = root.Length;
				return file.Remove(0, subLen + 1).Split('/');
			}
			catch (Exception ex)
			{
				string exp = string.Format("{0} exception caught", ex);
				Log.WriteErrorLog(" " + exp + " in VC.getSubDirInfo func");
				return null;
			}
		}

		/// <summary>
		/// Finishes the folder-scan UI. Tab2StopFlag equal to 1 reports an abort, and any other
		/// value reports completion. In both cases the spinner stops, the stop button is disabled
		/// and hidden, and the backup start button is enabled. As an AppKit control update, this
		/// belongs on the main thread.
		/// </summary>
		public void Tab2UIStatusUpdatePostOLMScan()
		{
			try
			{
				if (Tab2StopFlag == 1)
				{
					Tab2WaitMessage2.StringValue = "Folder analysis is aborted.";
				}
				else
				{
					Tab2WaitMessage2.StringValue = "Folder analysis is complete.";
				}
				Tab2WaitCursor.StopAnimation(this);
				Tab2StopButton.Enabled = false;
				Tab2StopButton.Hidden = true;
				Tab2StartBackup.Enabled = true;						

			}
			catch (Exception ex)
			{
				string exp = string.Format("{0} exception caught", ex);
				Log.WriteErrorLog(" " + exp + " in VC.Tab2UIStatusUpdatePostOLMScan func");
			}
		}

		/// <summary>
		/// Writes the running total iTotalMessages as decimal text into Tab4ItemCountStatusText.
		/// This is the only change it makes.
		/// </summary>
		public void Tab2ScanInProgressStatusUpdate()
		{
			try
			{
				Tab4ItemCountStatusText.StringValue = iTotalMessages.ToString();
			}
			catch (Exception ex)
			{
				string exp = string.Format("{0} exception caught", ex);
				Log.WriteErrorLog(" " + exp + " in VC.Tab2ScanInProgressStatusUpdate func");
			}
		}

		/// <summary>
		/// Only reloads the view: FillDataForTab2Tree clears the node list on the worker, and
		/// clearing it here too would drop the new Inbox when this runs after the fill.
		/// </summary>
		public void ClearTab2Tree()
		{
			try
			{
				// ReloadData makes the outline view ask its data source again for every row, so
				// whatever the node list holds at that moment is what appears.
				Tab2OutlineView.ReloadData();
			}
			catch (Exception ex)
			{
				string exp = string.Format("{0} exception caught", ex);
				Log.WriteErrorLog(" " + exp + " in VC.CT2T01");
			}
		}

		/// <summary>
		/// Rebuilds the outline and shows two levels: the root and its direct children. Passing
		/// false for expandChildren keeps grandchildren and deeper folders collapsed.
		/// </summary>
		public void RefreshTab2()
		{
			try
			{
				// Expansion must follow ReloadData, because the view only knows the items it
				// received in the latest reload.
				Tab2OutlineView.ReloadData();

				Tab2OutlineView.ExpandItem(nodeTree, false);
				// If nodeTree is null, reading HasChildren throws, and the catch logs it after the
				// reload has already happened.
				if (nodeTree.HasChildren)
				{
					foreach (var child in nodeTree.leaf)
					{
						Tab2OutlineView.ExpandItem(child, false);
					}
				}
			}
			catch (Exception ex)
			{
				string exp = string.Format("{0} exception caught", ex);
				Log.WriteErrorLog(" " + exp + " in VC.RefreshTab2 func");
			}
		}

		public void ShowAllNodes(Node node)
		{
			try
			{

				if (node.HasChildren && node.Parent != null)
				{
					foreach (var child in node.leaf)
					{
						ShowAllNodes(child);
					}
				}
			}
			catch (Exception ex)
			{
				string exp = string.Format("{0} exception caught", ex);
				Log.WriteErrorLog(" " + exp + " in VC.ShowAllNodes func");
			}
		}

		/// <summary>
		/// Locates the node that should hold folder, which is the match for its parent path. Each
		/// path segment except the last is searched depth-first, starting from the node found for
		/// the previous segment. It returns 1 with node set to the deepest match, or 0 otherwise.
		/// foundLevel reports how many segments matched.
		/// </summary>
		public int FindNode(ref Node node, string root, string folder, ref int foundLevel)
		{
			try
			{
				// Uses the same strip-and-split as getSubDirInfo. For root "/r" and folder
				// "/r/Inbox/Work/Mail" this gives ["Inbox","Work","Mail"], so the loop visits
				// Inbox and Work only.
				var subDir = folder.Remove(0, root.Length + 1).Split('/');
				var subLen = subDir.Length;
				 int found = 0;
				foundLevel = 0;

				Node tmpNode = null;
				// A single segment gives subLen-1 = 0, so the loop never runs, foundLevel stays 0
				// and the method returns 0 with node untouched.
				for (var ind = 0; ind < subLen-1; ind++)
				{
					found = 0;
					node = searchFolder(node, subDir[ind], ref found);
					// node is a ref parameter, so a miss on the first segment leaves the caller's
					// variable null while 0 is returned. A miss on a later segment is undone below
					// by restoring the last match.
					if (node == null)
					{
						found = 0;
						break;
					}
					tmpNode = node;
					foundLevel++;
				}
				// Tracing the example: if Inbox and Work both match, foundLevel is 2 and node is
				// the Work node. If only Inbox matches, foundLevel is 1 and node is the Inbox
				// node.
				if (foundLevel > 0)
				{
					node = tmpNode;
					return 1;
				}
				return 0;
			}
			catch (Exception ex)
			{
				string exp = string.Format("{0} exception caught", ex);
				Log.WriteErrorLog(" " + exp + " in VC.FindNode func");
				return 0;
			}
		}

		/// <summary>
		/// Depth-first, pre-order search that returns the first node whose Name equals folder,
		/// using case-sensitive ordinal comparison. The node itself is checked before its children.
		/// found is only ever set to 1, never cleared, so the caller must pass 0; FindNode resets
		/// it before each call.
		/// </summary>
		public Node searchFolder(Node node, string folder, ref int found)
		{
			try
			{
				if (node == null)
				{
					return null;
				}
				if (node.Name == folder)
				{
					found = 1;
					return node;
				}
				if (node.HasChildren)
				{
					foreach (var child in node.leaf)
					{
						var nextNode = searchFolder(child, folder, ref found);
						// If found were already 1 on entry, this would return the first child's
						// result, even null, without searching further.
						if (found == 1)
						{
							return nextNode;
						}
					}
				}
				return null;
			}
			catch (Exception ex)
			{
				string exp = string.Format("{0} exception caught", ex);
				Log.WriteErrorLog(" " + exp + " in VC.searchFolder func");
				return null;
			}
		}

		/// <summary>
		/// Walks the tree and appends each selected folder to three parallel lists. Nothing here
		/// clears those lists, so entries from repeated calls accumulate.
		/// </summary>
		public void GetSelectedItems(Node node)
		{
			try
			{
				// A root node, where Name equals root, is never added itself. State 1 skips the
				// whole tree, and state 2 on a childless root stops here. Otherwise the walk
				// continues into its children.
				if (node.Name == node.root)
				{
					if (node.State == 1)
					{
						return;
					}
					if (node.State == 2 && !node.HasChildren)
					{
						return;
					}
				}
				else if (node.HasChildren)
				{
					// An inner node in state 1 cuts off its whole subtree. In state 2 or 3 it is
					// added, and its children are still visited either way. Any other state adds
					// nothing but still descends into the children.
					if (node.State == 1)
					{
						return;
					}
					// A node whose FullName equals the login address is left out of the lists. Its
					// children are still visited.
					if ((node.State == 2 || node.State == 3) && node.FullName != Tab1SourceEmail)
					{
						// These three Add calls must stay together so that index i refers to the
						// same folder in inputListFin, inputListFinRoot and
						// TotEMailsPerFolderCountList. UpdateExportStatus depends on that
						// alignment.
						inputListFin.Add(node.FullName);
					    inputListFinRoot.Add(node.root);
						TotEMailsPerFolderCountList.Add(node.fileCount);
					}
				}
				else
				{
					// A leaf is added under the same state and address rules as an inner node, and
					// then the recursion stops at it.
					if (node.State == 2 || node.State == 3)
					{
						if (node.FullName != Tab1SourceEmail)
						{
							inputListFin.Add(node.FullName);
                            inputListFinRoot.Add(node.root);
							TotEMailsPerFolderCountList.Add(node.fileCount);
						}
					}
					return;
				}
				foreach (var child in node.leaf)
				{
					GetSelectedItems(child);
				}

			}
			catch (Exception ex)
			{
				string exp = string.Format("{0} exception caught", ex);
				Log.WriteErrorLog(" " + exp + " in VC.GetSelectedItems func");
			}
		}
		#endregion
		#region Tab4

		/// <summary>
		/// Rebuilds every row of the export table from the parallel per-folder lists, then
		/// redisplays it, scrolls to the last row and updates the file count.
		/// </summary>
		public void UpdateExportStatus()
		{
			try
			{
				Tab4DataSourceObj.Tab4TableList.Clear();
				// Before any folder has a converted count, a single row is shown for the first
				// selected folder with "0" converted and "0" failed. If inputListFin,
				// TotEMailsPerFolderCountList or ExportedStatusList is empty, indexing [0] throws,
				// and the catch leaves the table cleared.
				if (ConvertedEMailsPerFolderCountList.Count == 0)
				{
					Tab4DataSourceObj.Tab4TableList.Add(
						new Tab4Table(Tab1SourceEmail + "/" + inputListFin[0],
							TotEMailsPerFolderCountList[0].ToString(), "0", "0", ExportedStatusList[0]));
				}
				else
				{
					// Each row is labelled as the login address, then "/", then the folder name.
					for (int iVar = 0; iVar < iFileCountForDispaly; iVar++)
					{
						// An index is shown only if all five lists reach it. For example, with
						// iFileCountForDispaly 3 and two converted counts recorded, only rows 0
						// and 1 are added.
						if (inputListFin.Count >= iVar + 1 && TotEMailsPerFolderCountList.Count >= iVar + 1 &&
						    ConvertedEMailsPerFolderCountList.Count >= iVar + 1 &&
						    FailedEMailsPerFolderCountList.Count >= iVar + 1 && ExportedStatusList.Count >= iVar + 1)
						{
							Tab4DataSourceObj.Tab4TableList.Add(new Tab4Table(Tab1SourceEmail + "/" + inputListFin[iVar],
								TotEMailsPerFolderCountList[iVar].ToString(),
								ConvertedEMailsPerFolderCountList[iVar].ToString(),
								FailedEMailsPerFolderCountList[iVar].ToString(), ExportedStatusList[iVar]));
						}
					}
				}
				// A fresh delegate is created on every call, wrapping the same data source object.
				// ReloadData runs after both assignments so the table queries the new rows.
				Tab4Table.DataSource = Tab4DataSourceObj;
				Tab4Table.Delegate = new Tab4TableDelegate(Tab4DataSourceObj);

				
				Tab4Table.ReloadData();
				// Scrolls to the last expected row. For iFileCountForDispaly 3 that is row 2,
				// which may be past the rows actually added by the length check above.
				Tab4Table.ScrollRowToVisible(iFileCountForDispaly - 1);
				Tab4FileCount.DoubleValue = iCurMsgFilesCount;
			}
			catch (Exception ex)
			{
				string exp = string.Format("{0} exception caught", ex);
				Log.WriteErrorLog(" " + exp + " in UpdateExportStatus func");
			}
		}

		/// <summary>
		/// Sets the export bar to Progress. UpdateIntermediateProgressBar writes the same bar, so
		/// whichever of the two runs last decides what is shown.
		/// </summary>
		public void UpdateProgressBar()
		{
			try
			{
				// DoubleValue is read against the bar's MinValue and MaxValue, so Progress must
				// use that same scale.
				Tab4ProgressBar.DoubleValue = Progress;
			}
			catch (Exception ex)
			{
				string exp = string.Format("{0} exception caught", ex);
				Log.WriteErrorLog(" " + exp + " in UpdateProgressBar func");
			}
		}

		public void UpdateIntermediateProgressBar()
		{
			try
			{
				// Shares Tab4ProgressBar with UpdateProgressBar and writes IntermediateProgress to
				// it.
				Tab4ProgressBar.DoubleValue = IntermediateProgress;
			}
			catch (Exception ex)
			{
				string exp = string.Format("{0} exception caught", ex);
				Log.WriteErrorLog(" " + exp + " in UpdateIntermediateProgressBar func");
			}
		}
		#endregion

		#region Custom Functions
		/// <summary>
		/// Shows strExpString in a critical alert with the caution icon. RunModal blocks until the
		/// user dismisses it, and as an AppKit call it belongs on the main thread. Unlike the other
		/// methods, it has no catch around it.
		/// </summary>
		public void OnExceptionRaisedInThread()
		{
            var alert = new NSAlert
			{
			AlertStyle = NSAlertStyle.Critical,
			Icon = NSImage.ImageNamed(NSImageName.Caution),
			MessageText = strExpString
			};
			alert.RunModal();
		}


		#endregion
	}
}
