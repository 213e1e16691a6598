/*
 * Supplies the view controller's export-workflow helpers: finishing dialogs, mapping between
 * export-type labels and constants, progress and busy indicators, IMAP login and folder creation,
 * Thunderbird profile lookup, and per-folder logging. Background workers such as
 * Tab2_IMAPLoginThread and ShowTab1ProgressBar do their work off the main thread and queue every
 * AppKit change through BeginInvokeOnMainThread. A successful destination login switches the UI to
 * the fourth tab and starts a further worker. Shared controller state (iExportType, the
 * destination paths, StopFlag and the per-folder count lists) is read or reset here and filled
 * elsewhere in the class. Each failure is caught and written to the error log with a short tag
 * naming the method and the spot.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using AppKit;
using Foundation;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Imap;
using System.Diagnostics;

namespace MacMBoxExport
{
	public partial class ViewController : NSViewController
	{
		/// <summary>
		/// Final dialog after an export run. It restores the close button, relabels the stop
		/// button, and fills the progress bar. StopFlag picks an "aborted" or "complete" message,
		/// and both name strDestFilePath. Must run on the main thread because it touches controls
		/// and runs modal alerts.
		/// </summary>
		public void OnExportComplete()
		{
			try
			{
				ShowXButton();
				StopButton.Title = "Show Report";
				Tab4ProgressBar.DoubleValue = 100;
				NSAlert alert;
				if (StopFlag)
				{
					alert = new NSAlert
					{
						AlertStyle = NSAlertStyle.Informational,
						InformativeText = "Email backup conversion aborted. Please check destination folder " + strDestFilePath,
						Icon = NSImage.ImageNamed(NSImageName.Caution),
						MessageText = "Conversion Aborted"
					};
				}
				else
				{
					alert = new NSAlert
					{
						AlertStyle = NSAlertStyle.Informational,
						InformativeText = "Email backup is completed successfully. Please check destination folder " + strDestFilePath,
						Icon = NSImage.ImageNamed(NSImageName.StatusAvailable),
						MessageText = "Conversion Complete"
					};
				}

				alert.AddButton("Ok");
				alert.AddButton("Cancel");
				// RunModal blocks until the user answers. AppKit numbers the buttons from 1000 in
				// the order they were added, so 1000 means "Ok" and "Cancel" returns 1001.
				nint res = alert.RunModal();
				// When the product type is "1", a second modal notice about the trial limit
				// follows, whichever button was pressed.
				if (strProductType == "1")
				{
					new NSAlert
					{
						AlertStyle = NSAlertStyle.Informational,
						InformativeText = "This will convert first 25 items in trial edition. Purchase licensed edition for converting all data.",
						Icon = NSImage.ImageNamed(NSImageName.StatusAvailable),
						MessageText = "Trial version"
					}.RunModal();
				}
				// Only "Ok" opens the saving log from its fixed place under the Desktop folder. A
				// failure there is logged and does not stop the steps after it.
				if (res == 1000)
				{
					string fileDestName = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
					fileDestName += "/TalsaTix/Pop3Backup/SavingLog.txt";
					try
					{
						Process.Start(fileDestName);
					}
					catch (Exception ex)
					{
						string strError = $"{ex} exception caught";
						Log.WriteErrorLog(" " + strError + " in OEC01");
					}
				}
				// Opens the destination only for export types whose constant sorts below
				// const_isImap. Types at or above it write nowhere local to open.
				if (iExportType < Constants.const_isImap)
				{
					Process.Start(strDestFilePath);
				}
			}
			catch (Exception e)
			{
				string strError2 = $"{e} exception caught";
				Log.WriteErrorLog(" " + strError2 + " in OEC02");
			}
		}

		/// <summary>
		/// Same flow as OnExportComplete for a run that ended on an error. The message is always
		/// the aborted one, whatever StopFlag holds. For local export types it also runs `open` on
		/// strDestFilePathTab3, wrapped in quotes so a path with spaces stays one argument.
		/// </summary>
		public void OnExportCompleteInCaseOfError()
		{
			try
			{
				ShowXButton();
				StopButton.Title = "Show Report";
				Tab4ProgressBar.DoubleValue = 100;
				NSAlert alert = new NSAlert
				{
					AlertStyle = NSAlertStyle.Informational,
					InformativeText = "Email backup is not complete due to some error. Please check destination folder " + strDestFilePath,
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					MessageText = "Aborted"
				};
				alert.AddButton("Ok");
				alert.AddButton("Cancel");
				nint res = alert.RunModal();
				if (strProductType == "1")
				{
					new NSAlert
					{
						AlertStyle = NSAlertStyle.Informational,
						InformativeText = "This will convert first 25 items in trial edition. Purchase licensed edition for converting all data.",
						Icon = NSImage.ImageNamed(NSImageName.StatusAvailable),
						MessageText = "Trial version"
					}.RunModal();
				}
				// 1000 is the first added button, "Ok". Only that choice tries to open the saving
				// log, and a failure is logged under its own tag.
				if (res == 1000)
				{
					string fileDestName = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
					fileDestName += "/TalsaTix/Pop3Backup/SavingLog.txt";
					try
					{
						Process.Start(fileDestName);
					}
					catch (Exception ex)
					{
						string strError = $"{ex} exception caught";
						Log.WriteErrorLog(" " + strError + " in OECICOE01");
					}
				}
				if (iExportType < Constants.const_isImap)
				{
					Process.Start(strDestFilePath);
					Process.Start("open", "\"" + strDestFilePathTab3 + "\"");
				}
			}
			catch (Exception e)
			{
				string strError2 = $"{e} exception caught";
				Log.WriteErrorLog(" " + strError2 + " in OECICOE02");
			}
		}

		/// <summary>
		/// Sets iExportType from the title of the Tab2Combo item the user chose. A null title, or a
		/// title that no case matches, leaves the earlier iExportType in place, so a later step
		/// works with the last type set.
		/// </summary>
		public void GetSelectedExportType()
		{
			string selectedText = Tab2Combo.SelectedItem.Title;
			if (selectedText == null)
			{
				return;
			}
			// These labels must match the combo item titles exactly, including case and spaces ("G
			// Suite", "Office365"). Renaming an item without updating its case silently keeps the
			// old type.
			switch (selectedText)
			{
			case "EML":
				iExportType = Constants.const_isEML;
				break;
			case "EMLX":
				iExportType = Constants.Const_eml_x;
				break;
			case "HTML":
				iExportType = Constants.const_isHTML;
				break;
			case "MSG":
				iExportType = Constants.const_isMSG;
				break;
			case "DOC":
				iExportType = Constants.const_isDOC;
				break;
			case "MBOX":
				iExportType = Constants.const_isMBOX;
				break;
			case "Gmail":
				iExportType = Constants.const_isGMail;
				break;
			case "Thunderbird":
				iExportType = Constants.const_isTB;
				break;
			case "OLM":
				iExportType = Constants.const_isOLM;
				break;
			case "MHT":
				iExportType = Constants.const_isMHT;
				break;
			case "CSV":
				iExportType = Constants.Const_csv;
				break;
			case "G Suite":
				iExportType = Constants.const_isGoogleApps;
				break;
			case "Outlook":
				iExportType = Constants.const_isLiveExchange;
				break;
			case "IMAP":
				iExportType = Constants.const_isImap;
				break;
			case "PDF":
				iExportType = Constants.const_isPDF;
				break;
			case "TXT":
				iExportType = Constants.const_isTXT;
				break;
			case "Rediffmail":
				iExportType = Constants.const_isRediffmail;
				break;
			case "Office365":
				iExportType = Constants.const_isOffice365;
				break;
			case "Yahoo":
				iExportType = Constants.const_isYahoo;
				break;
			case "PST":
				iExportType = Constants.Const_PST;
				break;
			}
		}

		/// <summary>
		/// The reverse of GetSelectedExportType: each label matched there comes back here as the
		/// same text for its constant. An unknown constant returns a single space, never null, so
		/// callers can concatenate the result without a check.
		/// </summary>
		public string GetExportTypeString(int ExportType)
		{
			string iExportTypeString = " ";
			switch (ExportType)
			{
			case Constants.Const_PST:
				iExportTypeString = "PST";
				break;
			case Constants.const_isEML:
				iExportTypeString = "EML";
				break;
			case Constants.Const_eml_x:
				iExportTypeString = "EMLX";
				break;
			case Constants.const_isMSG:
				iExportTypeString = "MSG";
				break;
			case Constants.const_isMBOX:
				iExportTypeString = "MBOX";
				break;
			case Constants.const_isHTML:
				iExportTypeString = "HTML";
				break;
			case Constants.const_isMHT:
				iExportTypeString = "MHT";
				break;
			case Constants.Const_csv:
				iExportTypeString = "CSV";
				break;
			case Constants.const_isTB:
				iExportTypeString = "Thunderbird";
				break;
			case Constants.const_isOLM:
				iExportTypeString = "OLM";
				break;
			case Constants.const_isDOC:
				iExportTypeString = "DOC";
				break;
			case Constants.const_isTXT:
				iExportTypeString = "TXT";
				break;
			case Constants.const_isPDF:
				iExportTypeString = "PDF";
				break;
			case Constants.const_isImap:
				iExportTypeString = "IMAP";
				break;
			case Constants.const_isGMail:
				iExportTypeString = "Gmail";
				break;
			case Constants.const_isGoogleApps:
				iExportTypeString = "G Suite";
				break;
			case Constants.const_isOffice365:
				iExportTypeString = "Office365";
				break;
			case Constants.const_isLiveExchange:
				iExportTypeString = "Outlook";
				break;
			case Constants.const_isRediffmail:
				iExportTypeString = "Rediffmail";
				break;
			case Constants.const_isYahoo:
				iExportTypeString = "Yahoo";
				break;
			}
			return iExportTypeString;
		}

		/// <summary>
		/// Shows and animates the Tab2 spinner. It must be called on the main thread.
		/// </summary>
		public void Tab2ShowBusyCursor()
		{
			Tab2WaitCursor.Hidden = false;
			Tab2WaitCursor.StartAnimation(this);
		}

		public void Tab2StopBusyCursor()
		{
			Tab2WaitCursor.StopAnimation(this);
		}

		/// <summary>
		/// Shows and animates FirstProgressBar. HideFirstProgressBar stops the animation and hides
		/// the bar again.
		/// </summary>
		public void ShowFirstProgressBar()
		{
			FirstProgressBar.Hidden = false;
			FirstProgressBar.StartAnimation(this);
		}

		public void HideFirstProgressBar()
		{
			FirstProgressBar.StopAnimation(this);
			FirstProgressBar.Hidden = true;
		}

		/// <summary>
		/// BackgroundWorker DoWork handler. It runs off the main thread, so it only queues
		/// ShowTab1ProgressBar1 onto the main thread and returns at once.
		/// </summary>
		private void ShowTab1ProgressBar(object sender, DoWorkEventArgs e)
		{
			this.BeginInvokeOnMainThread(delegate
			{
				ShowTab1ProgressBar1();
			});
		}

		/// <summary>
		/// Reveals and animates the Tab1 bar and sets the connecting status text. Main thread only.
		/// </summary>
		public void ShowTab1ProgressBar1()
		{
			Tab1ProgressBar.Hidden = false;
			Tab1ProgressBar.StartAnimation(this);
			Tab1ConnectionStatusText.StringValue = "Connecting0. Please wait...";
		}

		public void HideTab1ProgressBar()
		{
			Tab1ProgressBar.StopAnimation(this);
			Tab1ProgressBar.Hidden = true;
		}

		/// <summary>
		/// Hides the window's standard close button. It needs View.Window, so the view must already
		/// be in a window.
		/// </summary>
		public void HideXButton()
		{
			View.Window.StandardWindowButton(NSWindowButton.CloseButton).Hidden = true;
		}

		public void ShowXButton()
		{
			View.Window.StandardWindowButton(NSWindowButton.CloseButton).Hidden = false;
		}

		/// <summary>
		/// Resets the run counters and clears the per-folder and input lists before a new export.
		/// Any list the new run indexes by folder must be cleared here, or entries from the earlier
		/// run stay at the front.
		/// </summary>
		public void ThreadInitializaion()
		{
			iFileCountForDispaly = 0;
			MainThreadCompleteFlag = 0;
			TotOtherCountList.Clear();
			ExportedStatusList.Clear();
			ConvertedEMailsPerFolderCountList.Clear();
			FailedEMailsPerFolderCountList.Clear();
			inputListFinPSTFolderInfo.Clear();
			inputListFinOLMFolderInfo.Clear();
			inputListFinMBOXFileInfo.Clear();
			inputListFinCSVFolderInfo.Clear();
			inputListFinCSVAttFolderInfo.Clear();
			inputListFinTBFileInfo.Clear();
			iCurConvertedEMailsPerFolder = 0;
			bMainThreadComplete = false;
			iTotConvertedEmailsCount = 0;
			iTotFailedEmailsCount = 0;
			iTotFoldersSkippedCount = 0;
		}

		/// <summary>
		/// Modal warning for a rejected email or password. Tab2IMAP_Login queues it onto the main
		/// thread when the exception text contains "Invalid Credentials".
		/// </summary>
		public void IMAPLoginAlert()
		{
			try
			{
				new NSAlert
				{
					AlertStyle = NSAlertStyle.Warning,
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					InformativeText = "Email or password is wrong. Please enter valid Email Address or Password.",
					MessageText = "Authentication failed"
				}.RunModal();
			}
			catch (Exception ex)
			{
				string strError = $"{ex} exception caught";
				Log.WriteErrorLog(" " + strError + " in VC.ILA01");
			}
		}

		/// <summary>
		/// Modal warning asking for a valid host. It is chosen when the login exception text
		/// contains "TimeoutException".
		/// </summary>
		public void IMAPTimeOutAlert()
		{
			try
			{
				new NSAlert
				{
					AlertStyle = NSAlertStyle.Warning,
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					InformativeText = "Please enter valid host address.",
					MessageText = "Authentication failed"
				}.RunModal();
			}
			catch (Exception ex)
			{
				string strError = $"{ex} exception caught";
				Log.WriteErrorLog(" " + strError + " in VC.ITOA01");
			}
		}

		/// <summary>
		/// Fallback warning for any other login failure, pointing the user at the connection or
		/// host address.
		/// </summary>
		public void IMAPAlert()
		{
			try
			{
				new NSAlert
				{
					AlertStyle = NSAlertStyle.Warning,
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					InformativeText = "Please check your internet connection or host address.",
					MessageText = "Authentication failed"
				}.RunModal();
			}
			catch (Exception ex)
			{
				string strError = $"{ex} exception caught";
				Log.WriteErrorLog(" " + strError + " in VC.IA01");
			}
		}

		/// <summary>
		/// Modal warning with extended advice on the full address and IMAP setting.
		/// </summary>
		public void IMAPLoginError()
		{
			try
			{
				new NSAlert
				{
					AlertStyle = NSAlertStyle.Warning,
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					InformativeText = "Error in authenticating. Please enter full email address along with domain name (@yourdomain.com) and its password. Make sure its IMAP setting should be turn on.",
					MessageText = "Authentication failed"
				}.RunModal();
			}
			catch (Exception ex)
			{
				string strError = $"{ex} exception caught";
				Log.WriteErrorLog(" " + strError + " in VC.ILE01");
			}
		}

		public void EnableTab4BackButton()
		{
		}

		/// <summary>
		/// Creates every level of a '/'-separated folder path on the IMAP server. Each prefix is
		/// rebuilt with the server's own Delimiter, and only missing ones are created. With
		/// delimiter "." and dir "A/B/C", it checks or creates "A", then "A.B", then "A.B.C".
		/// Returns 0 on success and 1 when any check or create throws.
		/// </summary>
		public int CreateIMAPFolder(string dir, ImapClient imapClient)
		{
			int firstIndex = 0;
			string dirLeft = dir;
			string dirName = "";
			try
			{
				do
				{
					// No further '/' means dirLeft is the last segment. That branch always ends
					// the loop, by break or by return.
					firstIndex = dirLeft.IndexOf('/');
					if (firstIndex == -1)
					{
						if (dirName.Length <= 0)
						{
							dirName = dirLeft;
						}
						else
						{
							dirName = dirName + imapClient.Delimiter + dirLeft;
						}
						if (imapClient.ExistFolder(dirName))
						{
							break;
						}
						try
						{
							imapClient.CreateFolder(dirName);
							break;
						}
						catch (Exception ex2)
						{
							string strError2 = $"{ex2} exception caught";
							Log.WriteErrorLog(" " + strError2 + " in VC.CIF02");
							return 1;
						}
					}
					// Middle segment: appends it to the prefix built so far, creates that folder
					// if it is missing, then drops the segment and its '/' from dirLeft.
					string dirLeftName = dirLeft.Substring(0, firstIndex);
					if (dirName.Length <= 0)
					{
						dirName = dirLeftName;
					}
					else
					{
						dirName = dirName + imapClient.Delimiter + dirLeftName;
					}
					// Reads CurrentFolder and throws the value away. Any exception it raises goes
					// to the outer catch and yields 1.
					_ = imapClient.CurrentFolder;
					if (!imapClient.ExistFolder(dirName))
					{
						try
						{
							imapClient.CreateFolder(dirName);
						}
						catch (Exception ex3)
						{
							string strError3 = string.Format("{0} exception caught", ex3);
							Log.WriteErrorLog(" " + strError3 + " in VC.CIF01");
							return 1;
						}
					}
					// Removes the segment and its trailing '/'. For "A/B/C" after the first pass,
					// dirLeft becomes "B/C".
					dirLeft = dirLeft.Remove(0, firstIndex + 1);
				}
				while (firstIndex != -1);
			}
			catch (Exception ex)
			{
				string strError = string.Format("{0} exception caught", ex);
				Log.WriteErrorLog(" " + strError + " in VC.CIF03");
				return 1;
			}
			return 0;
		}

		public void MboxErrorAlert()
		{
			try
			{
				new NSAlert
				{
					AlertStyle = NSAlertStyle.Warning,
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					MessageText = "Error in creating mbox file."
				}.RunModal();
			}
			catch (Exception ex)
			{
				string strError = string.Format("{0} exception caught", ex);
				Log.WriteErrorLog(" " + strError + " in VC.MEA01");
			}
		}

		/// <summary>
		/// Splits a path on '/' and keeps empty entries. "/a//b" gives "", "a", "", "b". On an
		/// exception, such as a null dir, it logs and returns null.
		/// </summary>
		public string[] getSubDirInfo(string dir)
		{
			try
			{
				string[] subDirArray = dir.Split(new char[1] { '/' }, StringSplitOptions.None);
				return subDirArray;
			}
			catch (Exception ex)
			{
				string strError = string.Format("{0} exception caught", ex);
				Log.WriteErrorLog(" " + strError + " in VC.GSDI01");
				return null;
			}
		}

		/// <summary>
		/// Finds the Thunderbird "Local Folders" mail directory for the current user, or returns
		/// "Not Found". It first tries the profile named on the second line of profiles.ini, with
		/// the "Default=Profiles/" prefix removed. If that folder is missing, or the name is empty,
		/// it takes the first folder under Profiles whose name ends in ".default".
		/// </summary>
		public string FindThunderbirdPath()
		{
			string tbInfo = "Not Found";
			try
			{
				string thunderbirdProfilesPath;
				string profileName = string.Empty;
				string profileDirPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
				thunderbirdProfilesPath = profileDirPath + "/Library/Thunderbird/Profiles";
				// A missing or unreadable profiles.ini is ignored on purpose. profileName then
				// stays empty, and the directory scan below decides.
				try
				{
					profileDirPath += "/Library/Thunderbird/profiles.ini";
					using (StreamReader strReader = new StreamReader(profileDirPath))
					{
						strReader.ReadLine();
						profileName = strReader.ReadLine();
						profileName = profileName.Replace("Default=Profiles/", "");
					}
				}
				catch
				{
				}
				// If the Profiles folder does not exist, EnumerateDirectories throws. The outer
				// catch then returns "Not Found".
				DirectoryInfo profileDir = new DirectoryInfo(thunderbirdProfilesPath);
				string profileInfoPath = string.Empty;
				if (Directory.Exists(thunderbirdProfilesPath + "/" + profileName) && profileName.Length > 0)
				{
					profileInfoPath = thunderbirdProfilesPath + "/" + profileName;
				}
				else
				{
					foreach (DirectoryInfo subFolder in profileDir.EnumerateDirectories())
					{
						if (subFolder.Name.EndsWith(".default"))
						{
							profileInfoPath = subFolder.FullName;
							break;
						}
					}
				}
				if (profileInfoPath.Length > 0)
				{
					profileInfoPath += "/Mail/Local Folders";
					tbInfo = profileInfoPath;
				}
				return tbInfo;
			}
			catch (Exception ex)
			{
				string strError = string.Format("{0} exception caught", ex);
				Log.WriteErrorLog(" " + strError + " in VC.FTBP01");
				return tbInfo;
			}
		}

		/// <summary>
		/// Hides the Tab2 pane, shows the Tab1 pane, refreshes the reports view through
		/// EmailBackupReportsClick, and selects tab index 3, which is the fourth tab because
		/// TabView.Item counts from zero.
		/// </summary>
		public void CallTab4()
		{
			Tab2LeftPane.Hidden = true;
			Tab1LeftPane.Hidden = false;
			EmailBackupReportsClick(this);
			NSTabViewItem tab4 = TabView.Item(3);
			TabView.Select(tab4);
		}

		public void StopTab2ProgressBar()
		{
			Tab2WaitCursor.StopAnimation(this);
		}

		public void ChangeTab2StatusTextFailure()
		{
			Tab2WaitMessage2.StringValue = "Unable to connect.";
		}

		public void ChangeTab2StatusTextSuccess()
		{
			Tab2WaitMessage2.StringValue = "Connected";
		}

		/// <summary>
		/// Connects to the destination IMAP server with the host, port, address and password
		/// fields. Returns 0 when a client exists and 1 on any failure. It runs on a worker thread,
		/// so each alert is queued onto the main thread and the method never shows UI directly.
		/// </summary>
		public int Tab2IMAP_Login()
		{
			try
			{
				int iPortNum = 993;
				// 993 is overwritten at once. A non-numeric IMAPPortDest makes int.Parse throw,
				// which the outer catch turns into 1 with the generic alert.
				iPortNum = int.Parse(IMAPPortDest);
				try
				{
					imapClientDest = new ImapClient(IMAPHostDest, iPortNum, IMAPEmailDest, IMAPPassDest);
					// SecurityOptions.Auto lets the library choose the connection security itself.
					imapClientDest.SecurityOptions = SecurityOptions.Auto;
				}
				catch (Exception ex2)
				{
					string strError = $"{ex2} exception caught";
					Log.WriteErrorLog(" " + strError + " in VC.T1NT_L01");
					// The alert is picked by searching the logged exception text, ignoring case.
					// "Invalid Credentials" shows the password alert, "TimeoutException" the host
					// alert, and anything else the general alert.
					if (strError.IndexOf("Invalid Credentials", StringComparison.CurrentCultureIgnoreCase) != -1)
					{
						this.BeginInvokeOnMainThread(delegate
						{
							IMAPLoginAlert();
						});
					}
					else if (strError.IndexOf("TimeoutException", StringComparison.CurrentCultureIgnoreCase) != -1)
					{
						this.BeginInvokeOnMainThread(delegate
						{
							IMAPTimeOutAlert();
						});
					}
					else
					{
						this.BeginInvokeOnMainThread(delegate
						{
							IMAPAlert();
						});
					}
					return 1;
				}
				// Reads AccessToken and CurrentConnection and discards both values. Any exception
				// from these reads lands in the outer catch and returns 1.
				_ = imapClientDest.AccessToken;
				_ = imapClientDest.CurrentConnection;
				if (imapClientDest == null)
				{
					Log.WriteErrorLog("imapclient is null in VC.T1NT_L02");
					return 1;
				}
				return 0;
			}
			catch (Exception e)
			{
				string strError2 = $"{e} exception caught";
				Log.WriteErrorLog(" " + strError2 + " in VC.T1NT_L03");
				if (strError2.IndexOf("Invalid Credentials", StringComparison.CurrentCultureIgnoreCase) != -1)
				{
					this.BeginInvokeOnMainThread(delegate
					{
						IMAPLoginAlert();
					});
				}
				else if (strError2.IndexOf("TimeoutException", StringComparison.CurrentCultureIgnoreCase) != -1)
				{
					this.BeginInvokeOnMainThread(delegate
					{
						IMAPTimeOutAlert();
					});
				}
				else
				{
					this.BeginInvokeOnMainThread(delegate
					{
						IMAPAlert();
					});
				}
				return 1;
			}
		}

		/// <summary>
		/// DoWork handler for the destination login. Results reach the UI only through blocks
		/// queued to the main thread, which run there in the order queued. On success it also
		/// starts bkThreadTab4Next at once from this worker thread, without waiting for the queued
		/// CallTab4 to finish.
		/// </summary>
		private void Tab2_IMAPLoginThread(object sender, DoWorkEventArgs e)
		{
			if (Tab2IMAP_Login() == 1)
			{
				// Failure path: shows "Unable to connect", stops the spinner, and gives back the
				// close button so the user can leave the window.
				this.BeginInvokeOnMainThread(delegate
				{
					ChangeTab2StatusTextFailure();
				});
				this.BeginInvokeOnMainThread(delegate
				{
					StopTab2ProgressBar();
				});
				this.BeginInvokeOnMainThread(delegate
				{
					ShowXButton();
				});
			}
			else
			{
				// Success path: shows "Connected", stops the spinner, relabels the button to
				// "Stop", and moves to the reports tab.
				this.BeginInvokeOnMainThread(delegate
				{
					ChangeTab2StatusTextSuccess();
				});
				this.BeginInvokeOnMainThread(delegate
				{
					StopTab2ProgressBar();
				});
				this.BeginInvokeOnMainThread(delegate
				{
					ShowStopButton();
				});
				this.BeginInvokeOnMainThread(delegate
				{
					CallTab4();
				});
				BackgroundWorker bkThreadTab4Next = new BackgroundWorker();
				bkThreadTab4Next.DoWork += bkThreadTab4Next_DoWork;
				bkThreadTab4Next.RunWorkerAsync();
			}
		}

		public void ShowStopButton()
		{
			StopButton.Title = "Stop";
		}

		/// <summary>
		/// BackgroundWorker DoWork handler that writes one folder's summary to the log. The index
		/// comes from a ThreadParam passed as the worker argument. inputListFin and the three count
		/// lists must all hold an entry at that index, or the indexer throws.
		/// </summary>
		public void UpdateLog(object data, DoWorkEventArgs eArgs)
		{
			int iIndex = ((ThreadParam)eArgs.Argument).index;
			Log.WriteLog("Folder: " + inputListFin[iIndex]);
			Log.WriteLog("Converted Messages Count: " + ConvertedEMailsPerFolderCountList[iIndex].ToString());
			Log.WriteLog("Failed Messages Count: " + FailedEMailsPerFolderCountList[iIndex].ToString());
			Log.WriteLog("Total Messages: " + TotEMailsPerFolderCountList[iIndex].ToString());
			Log.WriteLog("\n");
		}
	}
}
