/*
 * Exports mail read through pop3Client into the format chosen by iExportType, working through
 * inputListFin one folder at a time. Before the folder loop it prepares one run-wide destination
 * from a single timestamp: a new PST store, a top IMAP folder, or a TB mbox file with its .sbd
 * directory. For each folder it creates the per-type target and records it, with zero counts and a
 * status, in lists that share the index iForIndex. The message loop then reads every message by
 * number, filters and converts it, and hands it to the branch for the type. Counts and status
 * change on this thread, while UpdateExportStatus, UpdateProgressBar, the alerts and the final
 * MainThreadCompleteProc are queued with BeginInvokeOnMainThread; StopFlag is checked before each
 * folder and after each message header.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.ComponentModel;

using Foundation;
using AppKit;

using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using Aspose.Email.Storage.Mbox;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {

        /// <summary>
        /// Every UI change is posted through BeginInvokeOnMainThread, so this body can run on a
        /// worker while the interface stays live. State shared with the UI methods, such as the
        /// per-folder lists, the run totals and StopFlag, is read and written here directly. Nearly
        /// every step sits in its own try, so one failed file, folder or message is logged and
        /// counted and the run goes on.
        /// </summary>
        private void bkThreadTab4Next_DoWork(Object sender, DoWorkEventArgs eArgs)
        {
            // The start banner has its own try, so a logging problem cannot keep the export from
            // starting; it records the local time at which this run began.
            try
            {
                Log.WriteLog("\n\n");
                Log.WriteLog("----------------------------------------------");
                Log.WriteLog("Start Date & Time : " + DateTime.Now.ToString());
                Log.WriteLog("----------------------------------------------");
                Log.WriteLog("\n");
            }
            catch (Exception exLog1)
            {
                // This handler pattern repeats through the method: the exception's ToString, which
                // carries its type, message and stack trace, is logged with a short tag marking
                // where it was caught, so a log line can be matched to its handler.
                string msg1 = String.Format("{0} exception caught", exLog1);
                Log.WriteErrorLog(" " + msg1 + " in VC.Thread01");
            }

            try
            {
                // iExportType is only read in this method. It picks the setup block before the
                // folder loop, the folder step and the message branch, so one run writes a single
                // format.
                string exportType = GetExportTypeString(iExportType);
                Log.WriteLog("Saving Type : " + exportType);
                Log.WriteLog("\n");

                ThreadInitializaion();

                // One DateTime is taken here and reused for the PST, IMAP and TB names, so every
                // name made in one run carries the same date text, even if the run goes past
                // midnight.
                DateTime date = DateTime.Now;

                string[] info = null;

                // personalStorage and mainFolder stay null except for PST. folderInfo_Write is a
                // field reset here, and mainFolder will keep the store's root so each folder's
                // path walk can restart from the top.
                PersonalStorage personalStorage = null;
                folderInfo_Write = null;
                FolderInfo mainFolder = null;

                //get file name and path
                if (iExportType == Constants.Const_PST)
                {
                    // GetDateTimeFormats returns the date written in every standard pattern of the
                    // current culture, and entry 15 of that array is used as the name part. The
                    // text therefore follows the machine's culture settings and may hold
                    // characters such as "." that the IMAP setup below treats specially.
                    info = date.GetDateTimeFormats();
                    string modifiedDate = info[15];
                    // The PST name gets a numeric suffix until it is unused, so an earlier backup
                    // is never overwritten. For example, if X_TalsaTix.pst exists, X_TalsaTix_1.pst
                    // is tried, then X_TalsaTix_2.pst.
                    string curFilePath = strDestFilePath + "/" + modifiedDate + "_TalsaTix.pst";
                    int iIndexForFileName = 1;
                    while (File.Exists(curFilePath))
                    {
                        curFilePath = strDestFilePath + "/" + modifiedDate + "_TalsaTix_" + iIndexForFileName + ".pst";
                        iIndexForFileName = iIndexForFileName + 1;
                    }
                    try
                    {
                        // The store is created at the first unused path in Unicode format;
                        // personalStorage holds it while folders and messages are added through
                        // the FolderInfo objects taken from it.
                        personalStorage = PersonalStorage.Create(curFilePath, FileFormatVersion.Unicode);

                        // The root is kept twice: folderInfo_Write moves down during each folder's
                        // walk, while mainFolder stays at the root so the next walk can start
                        // there again.
                        folderInfo_Write = personalStorage.RootFolder;
                        mainFolder = folderInfo_Write;

                        // The display name leaves out the numeric suffix, so a store saved with
                        // "_1" in its file name shows the same date text and fixed suffix as the
                        // first store of that date.
                        personalStorage.Store.ChangeDisplayName(modifiedDate + "_TalsaTix");
                    }
                    catch (Exception exSavePST1)
                    {
                        string msg1 = String.Format("{0} exception caught", exSavePST1);
                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread02");
                        // Without a store there is nothing to write into, so
                        // OnExportCompleteInCaseOfError is queued on the main thread and the
                        // method returns before the folder loop; bMainThreadComplete and
                        // MainThreadCompleteProc are not reached on this path.
                        BeginInvokeOnMainThread(() =>
                        {
                            this.OnExportCompleteInCaseOfError();
                        });
                        return;
                    }
                }

                // The seven IMAP-style export types share this setup. strDestFilePath is
                // overwritten with a server folder name made from a fixed prefix and the date
                // text, and each source folder is created beneath it later.
                if (iExportType == Constants.const_isImap || iExportType == Constants.const_isGMail || iExportType == Constants.const_isRediffmail || iExportType == Constants.const_isYahoo || iExportType == Constants.const_isGoogleApps || iExportType == Constants.const_isLiveExchange || iExportType == Constants.const_isOffice365)
                {
                    info = date.GetDateTimeFormats();
                    string modifiedDate = info[15];
                    // strDestFilePath is replaced rather than extended, so any local directory it
                    // held is not used by these types from here on.
                    strDestFilePath = "TalsaTix_" + modifiedDate;
                    try
                    {
                        // const_isOffice365 uses the bare date text without the prefix, and
                        // nothing is created on the server at this point; its folders are made one
                        // by one in the folder step.
                        if (iExportType == Constants.const_isOffice365)
                        {
                            strDestFilePath = modifiedDate;
                        }
                        else if (iExportType == Constants.const_isImap)
                        {
                            // With "." as the server's hierarchy delimiter, dots in the date text
                            // would split the name into levels, so each becomes "-" first: a date
                            // text "1.2.3" would give one top folder ending in "1-2-3".
                            if (imapClientDest.Delimiter == ".")
                            {
                                strDestFilePath = strDestFilePath.Replace(".", "-");
                            }
                            // When CreateIMAPFolder returns 1, the same name is created again with
                            // "INBOX." in front and strDestFilePath keeps that longer name, so
                            // later folder paths start from it; any other return value keeps the
                            // plain name.
                            int retValInbox = CreateIMAPFolder(strDestFilePath, imapClientDest);
                            if (retValInbox == 1)
                            {
                                strDestFilePath = "INBOX." + strDestFilePath;
                                CreateIMAPFolder(strDestFilePath, imapClientDest);
                            }
                        }
                        else
                        {
                            // The remaining provider types create the top folder by its plain
                            // name, with neither the delimiter change nor the INBOX retry.
                            CreateIMAPFolder(strDestFilePath, imapClientDest);
                        }
                    }
                    catch (Exception exIMAP1)
                    {
                        // A failure while creating the top folder is only logged; strDestFilePath
                        // keeps the name chosen so far and the folder loop still runs.
                        string msg1 = String.Format("{0} exception caught", exIMAP1);
                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread03");
                    }
                }

                //create file .sbd 
                MboxrdStorageWriter mboxrdStorageWriterTBRoot = null;
                // For const_isTB a folder is stored as an mbox file next to a directory of the
                // same name plus ".sbd" that holds its subfolders. This block makes that pair for
                // the run itself, under the path from FindThunderbirdPath or, when none is found,
                // under strDestFilePath.
                if (iExportType == Constants.const_isTB)
                {
                    string destTBPath = this.FindThunderbirdPath();
                    // FindThunderbirdPath reports a missing profile with the text "Not Found",
                    // which is swapped for strDestFilePath so the export still has a place to go.
                    if (destTBPath == "Not Found")
                    {
                        destTBPath = strDestFilePath;
                    }

                    try
                    {
                        // An empty path from either source sets NoTBProfileFlag without creating
                        // anything, and the folder step then builds each folder under
                        // strDestFilePath.
                        if (destTBPath.Length > 0)
                        {
                            // TBProfilePath takes the chosen base path, and the folder step later
                            // picks between it and strDestFilePath through NoTBProfileFlag.
                            TBProfilePath = destTBPath;
                            if (TBProfilePath.Length <= 0)
                            {
                                // NoTBProfileFlag = 1 tells the per-folder step to fall back to
                                // strDestFilePath instead of TBProfilePath.
                                this.NoTBProfileFlag = 1;
                            }
                            else
                            {
                                info = date.GetDateTimeFormats();
                                string modifiedDate = info[15];
                                string strPath = TBProfilePath;
                                // From here TBProfilePath, strDestFilePath and
                                // strDestFilePathForDisplay all name the new directory: profile P
                                // becomes P + "/" + prefix + date text + ".sbd", so each folder
                                // built later nests inside it.
                                TBProfilePath = TBProfilePath + "/" + "TalsaTix_" + modifiedDate + ".sbd";
                                this.strDestFilePathForDisplay = this.TBProfilePath;
                                this.strDestFilePath = this.TBProfilePath;
                                try
                                {
                                    // Create the subdirectory.
                                    Directory.CreateDirectory(TBProfilePath);
                                }
                                catch (Exception exTB1)
                                {
                                    string msg1 = String.Format("{0} exception caught", exTB1);
                                    Log.WriteErrorLog(" " + msg1 + " in VC.Thread04");
                                }

                                // The top mbox file is opened only if the .sbd directory now
                                // exists. It is made in that directory's parent under the same
                                // name without ".sbd", following the file-beside-directory layout.
                                if (Directory.Exists(TBProfilePath))
                                {
                                    try
                                    {
                                        string tbMBoxPath = strPath + "/" + "TalsaTix_" + modifiedDate;
                                        try
                                        {
                                            // FileMode.Create truncates a file that already has
                                            // this name, so a second run with the same date text
                                            // starts the top mbox empty.
                                            mboxrdStorageWriterTBRoot = new MboxrdStorageWriter(new FileStream(tbMBoxPath, FileMode.Create, FileAccess.Write), false);
                                        }
                                        catch (Exception exTB2)
                                        {
                                            string msg1 = String.Format("{0} exception caught", exTB2);
                                            Log.WriteErrorLog(" " + msg1 + " in VC.Thread05");
                                            if (mboxrdStorageWriterTBRoot != null)
                                            {
                                                mboxrdStorageWriterTBRoot.Dispose();
                                            }

                                            // If the top mbox cannot be opened, MboxErrorAlert is
                                            // queued for the user and the export goes on; folder
                                            // mbox files are still attempted in the folder step.
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                this.MboxErrorAlert();
                                            });
                                        }
                                    }
                                    catch (Exception exTB3)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exTB3);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread06");
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Reached when destTBPath is empty: FindThunderbirdPath returned an
                            // empty path, or it returned "Not Found" and strDestFilePath was empty
                            // as well.
                            this.NoTBProfileFlag = 1;
                        }
                    }
                    catch (Exception exTB4)
                    {
                        string msg1 = String.Format("{0} exception caught", exTB4);
                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread07");
                    }
                }

                //for the export of mbox, tb file
                mboxrdStorageWriter = null;
                // The MBOX writer fields and per-run counters start fresh. iForIndex is both the
                // position in inputListFin and the index shared by TotEMailsPerFolderCountList,
                // curFolderList and every result list filled below.
                writeStream = null;
                iForIndex = 0;
                // Progress and ProgressValue are reset per folder before its message loop;
                // IntermediateProgress is reset only here, once per run.
                IntermediateProgress = 0;

                // iCurMsgFilesCount counts folders that reach the end of the loop body, and
                // iFileCountForDispaly counts folders started, skipped ones included; both begin
                // at zero for the run.
                iCurMsgFilesCount = 0;
                iFileCountForDispaly = 0;
                // This export is the one running thread that Stop can end.
                iCurThreadCount = 1;

                //folder name list
                string strDestFilePathForFldr = strDestFilePath;
                // Folders are handled in the order of inputListFin. Every path through the body
                // either reaches the bottom, where iForIndex is raised once, or raises it itself
                // before its continue, so each folder that is not interrupted moves the index by
                // exactly one.
                foreach (string strCurFolder in inputListFin)
                {
                    // StopFlag is checked before each folder. Breaking here skips the rest of
                    // inputListFin, so those folders get no entries at all, and control goes to
                    // the completion code after the loop.
                    if (StopFlag == true)
                    {
                        break;
                    }

                    curFolder = strCurFolder;
                    // curFolderList receives the name at this index before the empty check, so
                    // every folder reached has its name there; the per-message file paths read it
                    // back by iForIndex.
                    curFolderList.Insert(iForIndex, strCurFolder);
                    // The source account and folder path are logged once per folder, before the
                    // skip decision, so the log shows every folder that was reached.
                    Log.WriteLog("Source Folder : " + Tab1SourceEmail + " / " + strCurFolder);
                    Log.WriteLog("\n");
                    // A folder that TotEMailsPerFolderCountList reports as empty is not exported.
                    // It still gets zero counts, the status "Skipped" and a placeholder in the
                    // list for the chosen type, so each list keeps one entry per folder at
                    // matching indexes.
                    if (TotEMailsPerFolderCountList[iForIndex] == 0)
                    {
                        ConvertedEMailsPerFolderCountList.Insert(iForIndex, 0);
                        FailedEMailsPerFolderCountList.Insert(iForIndex, 0);
                        ExportedStatusList.Insert(iForIndex, "Skipped");

                        if (iExportType == Constants.Const_PST)
                        {
                            // Placeholders match each list's element type: null for the PST, MBOX
                            // and TB lists, and an empty string for OLM and for both CSV lists.
                            inputListFinPSTFolderInfo.Insert(iForIndex, null);
                        }
                        if (iExportType == Constants.const_isOLM)
                        {
                            inputListFinOLMFolderInfo.Insert(iForIndex, "");
                        }
                        if (iExportType == Constants.const_isMBOX)
                        {
                            inputListFinMBOXFileInfo.Insert(iForIndex, null);
                        }
                        if (iExportType == Constants.Const_csv)
                        {
                            inputListFinCSVFolderInfo.Insert(iForIndex, "");
                            inputListFinCSVAttFolderInfo.Insert(iForIndex, "");
                        }
                        if (iExportType == Constants.const_isTB)
                        {
                            inputListFinTBFileInfo.Insert(iForIndex, null);
                        }

                        // The skipped folder's report goes to the log here, since the UpdateLog
                        // call at the end of the loop body is not reached on this path.
                        Log.WriteLog("Folder: " + inputListFin[iForIndex]);
                        Log.WriteLog("Converted Messages Count: " + 0);
                        Log.WriteLog("Failed Messages Count: " + 0);
                        Log.WriteLog("Status: " + "Skipped");
                        Log.WriteLog("\n");
                        // The continue skips the bottom of the loop, so this branch moves
                        // iForIndex itself and counts the folder in iFileCountForDispaly and
                        // iTotFoldersSkippedCount; iCurMsgFilesCount is not raised.
                        iTotFoldersSkippedCount += 1;
                        iFileCountForDispaly += 1;
                        iForIndex = iForIndex + 1;
                        continue;
                    }
                    else // 1 or more than 1 emails
                    {
                        // folderInfo_Write is reset to the PST root for each exported folder, so
                        // every path is resolved from the top and not relative to the previous
                        // folder. For other types mainFolder is null and this field is not read.
                        folderInfo_Write = mainFolder; // has PST

                        if (iExportType == Constants.Const_PST)
                        {
                            try
                            {
                                string temp = strCurFolder;
                                // The walk splits the folder path at each "/" and descends one
                                // level per segment, reusing an existing subfolder or adding a new
                                // one. For "Inbox/Work/Old", "Inbox" and then "Work" pass through
                                // the first branch and "Old" through the last, which leaves
                                // folderInfo_Write at that deepest folder. retIndex starts at 1 so
                                // the loop is entered.
                                int retIndex = 1;
                                while (retIndex != -1)
                                {
                                    // IndexOf finds the first "/" in what is left; -1 means only
                                    // the last segment remains, and the else branch then ends the
                                    // walk.
                                    retIndex = temp.IndexOf('/');
                                    if (retIndex != -1)
                                    {
                                        string searchString = temp.Substring(0, retIndex);
                                        // GetSubFolder looks the segment up under the current
                                        // level and a subfolder is added only when it returns
                                        // null, so source folders that share a parent, such as
                                        // Inbox/Work and Inbox/Home, share one Inbox in the store.
                                        FolderInfo retFolder = folderInfo_Write.GetSubFolder(searchString);
                                        if (retFolder == null)
                                        {
                                            folderInfo_Write = folderInfo_Write.AddSubFolder(searchString);
                                        }
                                        else
                                        {
                                            folderInfo_Write = retFolder;
                                        }

                                        // Removing the segment and its "/" lets the next IndexOf
                                        // find the following separator: "Inbox/Work/Old" becomes
                                        // "Work/Old", then "Old".
                                        temp = temp.Remove(0, retIndex + 1);
                                    }
                                    else
                                    {
                                        // The last segment, or the whole name when it has no "/",
                                        // is the folder that receives this source folder's
                                        // messages, and break ends the walk with folderInfo_Write
                                        // on it.
                                        FolderInfo retfolder1 = folderInfo_Write.GetSubFolder(temp);
                                        if (retfolder1 == null)
                                        {
                                            folderInfo_Write = folderInfo_Write.AddSubFolder(temp);
                                        }
                                        else
                                        {
                                            folderInfo_Write = retfolder1;
                                        }
                                        break;
                                    }
                                }
                            }
                            catch (Exception exPST1)
                            {
                                string msg1 = String.Format("{0} exception caught", exPST1);
                                Log.WriteErrorLog(" " + msg1 + " in VC.Thread08");
                                // The folder is skipped with the placeholder entries of an empty
                                // one, and iForIndex is advanced like on the skipped-folder path.
                                ConvertedEMailsPerFolderCountList.Insert(iForIndex, 0);
                                FailedEMailsPerFolderCountList.Insert(iForIndex, 0);
                                ExportedStatusList.Insert(iForIndex, "Skipped");
                                inputListFinPSTFolderInfo.Insert(iForIndex, null);
                                iTotFoldersSkippedCount += 1;
                                iFileCountForDispaly += 1;
                                iForIndex = iForIndex + 1;
                                continue;
                            }
                        }// isPST
                        //for Mbox
                        else if (iExportType == Constants.const_isMBOX)
                        {
                            // Each source folder gets a directory under strDestFilePath that
                            // mirrors its path, with an mbox file named after the last segment
                            // inside it: "Inbox/Work" gives dest/Inbox/Work/Work.mbox and "Inbox"
                            // gives dest/Inbox/Inbox.mbox.
                            string DirDest = string.Empty;

                            try
                            {
                                int foldSep = -1;
                                foldSep = strCurFolder.LastIndexOf("/");
                                if (foldSep != -1)
                                {
                                    //in subfolder
                                    string strCurFolderName = strCurFolder.Substring(foldSep + 1);
                                    // strCurFolderName is the last segment: for "Inbox/Work/Old"
                                    // it is "Old", giving dest/Inbox/Work/Old/Old.mbox.
                                    DirDest = strDestFilePath + "/" + strCurFolder + "/" + strCurFolderName + ".mbox";
                                }
                                else
                                {
                                    // in the inbox
                                    DirDest = strDestFilePath + "/" + strCurFolder + "/" + strCurFolder + ".mbox";
                                }
                                // Directory.CreateDirectory makes any missing parent directories
                                // too, so a nested path such as Inbox/Work needs only this one
                                // call.
                                if (!Directory.Exists(strDestFilePath + "/" + strCurFolder))
                                {
                                    Directory.CreateDirectory(strDestFilePath + "/" + strCurFolder);
                                }
                            }
                            catch (Exception e)
                            {
                                // If the name or directory step throws, the mbox file goes next to
                                // the folder's directory instead of inside it: "Inbox/Work" then
                                // gives dest/Inbox/Work.mbox.
                                string msg1 = String.Format("{0} exception caught", e);
                                Log.WriteErrorLog(" " + msg1 + " in VC.Thread09");
                                // exception in the destination path
                                DirDest = strDestFilePath + "/" + strCurFolder + ".mbox";
                            }
                            try
                            {
                                int iFileNameIndex = 0;
                                // A path longer than 250 characters keeps its first 250 and gets
                                // ".mbox" again, with _0, _1 and so on tried while that name is
                                // taken. A 300-character path becomes 255 characters long, or 257
                                // with "_0".
                                if (DirDest.Length > 250)
                                {
                                    string tempFileName = "";
                                    tempFileName = DirDest.Remove(250, DirDest.Length - 250);
                                    DirDest = tempFileName;
                                    DirDest = DirDest + ".mbox";
                                    iFileNameIndex = 0;
                                    while (File.Exists(DirDest))
                                    {
                                        DirDest = tempFileName + "_" + iFileNameIndex + ".mbox";
                                        iFileNameIndex = iFileNameIndex + 1;
                                    }
                                }

                                // The empty file tests that the path can be written and is deleted
                                // straight after. A failure here is only logged; MBOX has no
                                // fallback name, and the FileStream below opens the same path
                                // anyway.
                                System.IO.FileStream fs = System.IO.File.Create(DirDest);
                                fs.Close();

                                if (System.IO.File.Exists(DirDest))
                                {
                                    // Deleting the probe leaves the path free for the FileStream
                                    // opened below.
                                    System.IO.File.Delete(DirDest);
                                }
                            }
                            catch (Exception exRest1)
                            {
                                string msg1 = String.Format("{0} exception caught", exRest1);
                                Log.WriteErrorLog(" " + msg1 + " in VC.Thread10");
                            }

                            try
                            {
                                // writeStream and mboxrdStorageWriter are fields that each
                                // exported MBOX folder replaces. The writer is also stored in
                                // inputListFinMBOXFileInfo at this folder's index after the folder
                                // step, and the message loop writes through that list entry.
                                writeStream = new FileStream(DirDest, FileMode.Create, FileAccess.Write);
                                mboxrdStorageWriter = new MboxrdStorageWriter(writeStream, false);
                            }
                            catch (Exception exRest2)
                            {
                                string msg1 = String.Format("{0} exception caught", exRest2);
                                Log.WriteErrorLog(" " + msg1 + " in VC.Thread11");

                                if (mboxrdStorageWriter != null)
                                {
                                    mboxrdStorageWriter.Dispose();
                                }
                                // MboxErrorAlert is queued for the user and this thread goes on to
                                // the placeholder entries without waiting for the alert.
                                BeginInvokeOnMainThread(() =>
                                {
                                    this.MboxErrorAlert();
                                });
                                // When the mailbox writer cannot be opened, the folder's messages
                                // are not processed. It gets the placeholder entries of an empty
                                // folder, and iForIndex is advanced like on the skipped-folder path.
                                ConvertedEMailsPerFolderCountList.Insert(iForIndex, 0);
                                FailedEMailsPerFolderCountList.Insert(iForIndex, 0);
                                ExportedStatusList.Insert(iForIndex, "Skipped");
                                inputListFinMBOXFileInfo.Insert(iForIndex, null);
                                iTotFoldersSkippedCount += 1;
                                iFileCountForDispaly += 1;
                                iForIndex = iForIndex + 1;
                                continue;
                            }

                        }// if Mbox
                        //for csv file
                        else if (iExportType == Constants.Const_csv)
                        {
                            // CSV keeps one file per folder in a directory that mirrors the folder
                            // path, named after the last segment, with an Attachments directory
                            // beside it: "Inbox/Work" gives dest/Inbox/Work/Work.csv and
                            // dest/Inbox/Work/Attachments.
                            try
                            {
                                int foldSep = -1;
                                foldSep = strCurFolder.LastIndexOf("/");
                                if (foldSep != -1)
                                {
                                    //in subfolder
                                    string strCurFolderName = strCurFolder.Substring(foldSep + 1);
                                    // For "Inbox/Work/Old" the last segment is "Old", so the rows
                                    // go to dest/Inbox/Work/Old/Old.csv.
                                    strCsvFileName = strDestFilePath + "/" + strCurFolder + "/" + strCurFolderName + ".csv";
                                }
                                else
                                {
                                    //in inbox
                                    strCsvFileName = strDestFilePath + "/" + strCurFolder + "/" + strCurFolder + ".csv";
                                }
                                try
                                {
                                    strCsvAttDir = strDestFilePath + "/" + strCurFolder + "/" + "Attachments";
                                    // Creating the Attachments directory also creates the folder's
                                    // own directory, where the CSV file will be written; the file
                                    // itself is made only when the first message reaches the CSV
                                    // branch.
                                    Directory.CreateDirectory(strCsvAttDir);
                                }
                                catch (Exception excsv1)
                                {
                                    string msg1 = String.Format("{0} exception caught", excsv1);
                                    Log.WriteErrorLog(" " + msg1 + " in VC.Thread12");
                                    // If the directories cannot be made, attachments go straight
                                    // into strDestFilePath and rows go into one fixed-name CSV
                                    // file there, which every folder failing this way appends to.
                                    strCsvAttDir = strDestFilePath;
                                    strCsvFileName = strDestFilePath + "/" + "TalsaTix.csv";
                                }
                            }
                            catch (Exception exCSV2)
                            {
                                string msg1 = String.Format("{0} exception caught", exCSV2);
                                Log.WriteErrorLog(" " + msg1 + " in VC.Thread13");
                            }
                        }
                        else if (iExportType == Constants.const_isTB)
                        {
                            string strTBFilePath = "";
                            try
                            {
                                // NoTBProfileFlag marks a run with no usable profile path. Folders are then
                                // placed under the plain destination.
                                if (NoTBProfileFlag == 1)
                                {
                                    strTBFilePath = strDestFilePath;
                                }
                                else
                                {
                                    strTBFilePath = TBProfilePath;
                                }

                                string curTBPath = strTBFilePath;
                                string strParentDirPath = "";

                                // The folder is built one level at a time from getSubDirInfo's
                                // result. If that is {"Inbox","Work"} under root R, the first pass
                                // makes R/Inbox.sbd and an empty file R/Inbox, and the last pass
                                // makes R/Inbox.sbd/Work.sbd and opens R/Inbox.sbd/Work for
                                // writing. A null result creates nothing.
                                string[] strSubDirInfo = getSubDirInfo(strCurFolder);

                                if (strSubDirInfo != null)
                                {
                                    for (int iCurLen = 0; iCurLen < strSubDirInfo.Length; iCurLen++)
                                    {
                                        string strCurDir = strSubDirInfo[iCurLen];
                                        // strParentDirPath keeps the level above, because a
                                        // folder's mbox file lives beside its .sbd directory, not
                                        // inside it.
                                        strParentDirPath = curTBPath;
                                        // Each pass adds one level with the .sbd suffix: R becomes
                                        // R/Inbox.sbd, then R/Inbox.sbd/Work.sbd.
                                        curTBPath = curTBPath + "/" + strCurDir + ".sbd";
                                        if (!Directory.Exists(curTBPath))
                                        {
                                            Directory.CreateDirectory(curTBPath);
                                        }
                                        if (Directory.Exists(curTBPath))
                                        {
                                            try
                                            {
                                                string tbMBoxPath = strParentDirPath + "/" + strCurDir;
                                                // A level whose mbox file already exists is left
                                                // alone, so parents shared by several source folders
                                                // are made once and never truncated.
                                                if (!File.Exists(tbMBoxPath))
                                                {
                                                    // Only the deepest level gets a writer.
                                                    // writeStreamTB and mboxrdStorageWriterTB are fields
                                                    // replaced for each folder, and the writer is stored
                                                    // in inputListFinTBFileInfo at this folder's index
                                                    // after the folder step.
                                                    if (iCurLen == (strSubDirInfo.Length - 1)) // the last one  // create MBox file
                                                    {
                                                        try
                                                        {
                                                            writeStreamTB = new FileStream(tbMBoxPath, FileMode.Create, FileAccess.Write);
                                                            mboxrdStorageWriterTB = new MboxrdStorageWriter(writeStreamTB, false);
                                                            // This continue moves to the next level of the for
                                                            // loop; as this is the last level, the walk ends
                                                            // with the writer open.
                                                            continue;
                                                        }
                                                        catch (Exception exTB2)
                                                        {
                                                            string msg1 = String.Format("{0} exception caught", exTB2);
                                                            Log.WriteErrorLog(" " + msg1 + " in VC.Thread14");
                                                            if (mboxrdStorageWriterTB != null)
                                                            {
                                                                mboxrdStorageWriterTB.Dispose();
                                                            }

                                                            BeginInvokeOnMainThread(() =>
                                                            {
                                                                this.MboxErrorAlert();
                                                            });
                                                            // The iteration goes on to the message loop and the
                                                            // increment at the end of the body, which advance
                                                            // the index once.
                                                            continue;
                                                        }
                                                    }
                                                    else // create empty file
                                                    {
                                                        // Intermediate levels get an empty mbox file, so
                                                        // each parent appears as a folder next to its .sbd
                                                        // directory.
                                                        System.IO.FileStream fs = System.IO.File.Create(tbMBoxPath);
                                                        fs.Close();
                                                    }
                                                }
                                            }
                                            catch (Exception exTB3)
                                            {
                                                string msg1 = String.Format("{0} exception caught", exTB3);
                                                Log.WriteErrorLog(" " + msg1 + " in VC.Thread15");
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception exTB4)
                            {
                                string msg1 = String.Format("{0} exception caught", exTB4);
                                Log.WriteErrorLog(" " + msg1 + " in VC.Thread16");
                                // This folder gets no list entries; the index and display count
                                // are raised and the next folder starts without running the
                                // message loop.
                                iForIndex += 1;
                                iFileCountForDispaly += 1;
                                continue;
                            }
                        }
                        else if (iExportType == Constants.const_isImap || iExportType == Constants.const_isGMail || iExportType == Constants.const_isRediffmail || iExportType == Constants.const_isYahoo || iExportType == Constants.const_isGoogleApps || iExportType == Constants.const_isLiveExchange || iExportType == Constants.const_isOffice365)
                        {
                            // The IMAP destination path is the run's top-level folder plus the
                            // source path, for example "TalsaTix_X/Inbox/Work".
                            string strIMAPDestPath = strDestFilePath;

                            strIMAPDestPath = strIMAPDestPath + "/" + strCurFolder;

                            try
                            {
                                // const_isOffice365 flattens the path into one name: "/" becomes
                                // "_", and names over 20 characters are cut to 20. If the cut name
                                // exists, its first 17 characters plus "_" and a number from 1 to
                                // 99 are tried until one is free. "D/Inbox/Projects/Archive" gives
                                // "D_Inbox_Projects_Arc", then "D_Inbox_Projects__1". If all 99
                                // are taken, the 20-character name stays.
                                if (iExportType == Constants.const_isOffice365)
                                {
                                    strIMAPDestPath = strIMAPDestPath.Replace("/", "_");
                                    if (strIMAPDestPath.Length > 20)
                                    {
                                        strIMAPDestPath = strIMAPDestPath.Substring(0, 20);
                                        if (imapClientDest.ExistFolder(strIMAPDestPath))
                                        {
                                            for (int iMyIndex = 1; iMyIndex < 100; iMyIndex++)
                                            {
                                                string strTemp = strIMAPDestPath.Substring(0, 17);
                                                strTemp = strTemp + '_' + iMyIndex.ToString();
                                                if (!imapClientDest.ExistFolder(strTemp))
                                                {
                                                    // Only a free numbered name is created, and
                                                    // strIMAPDestPath takes it so the folder's messages
                                                    // are appended there.
                                                    imapClientDest.CreateFolder(strTemp);
                                                    strIMAPDestPath = strTemp;
                                                    break;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A cut name that is still free is created as it
                                            // stands.
                                            imapClientDest.CreateFolder(strIMAPDestPath);
                                        }
                                    }
                                }
                                else if (iExportType == Constants.const_isImap)
                                {
                                    string strIMAPSplitter = string.Empty; //will be replaced the original splitter of folder path                                        
                                    // For const_isImap the path is rebuilt from strDestFilePath,
                                    // repeating the dot-to-dash change made to the top folder
                                    // name, and the source folder path is then appended after a
                                    // "/".
                                    strIMAPDestPath = strDestFilePath;
                                    if (imapClientDest.Delimiter == ".")
                                    {
                                        strIMAPDestPath = strIMAPDestPath.Replace(".", "-");
                                    }

                                    strIMAPDestPath = strIMAPDestPath + "/" + strCurFolder;

                                    #region check_splitter
                                    // This converts "/"-separated paths to the server's own
                                    // delimiter. Delimiter characters already in a name are first
                                    // changed to a substitute, so they do not create extra levels.
                                    // With delimiter ".", "TalsaTix_X/Inbox/Sub.A" becomes
                                    // "TalsaTix_X/Inbox/Sub_A" and then "TalsaTix_X.Inbox.Sub_A".
                                    if (imapClientDest.Delimiter != "/")
                                    {
                                        // The substitute is "." when the delimiter is "_", and "_"
                                        // for each other listed character. For a delimiter not
                                        // listed the substitute stays empty, so String.Replace
                                        // removes that character from names instead of replacing
                                        // it.
                                        switch (imapClientDest.Delimiter)
                                        {
                                            case "`":
                                            case "~":
                                            case "!":
                                            case "@":
                                            case "#":
                                            case "$":
                                            case "%":
                                            case "^":
                                            case "&":
                                            case "(":
                                            case ")":
                                            case "-":
                                                strIMAPSplitter = "_";
                                                break;
                                            case "_":
                                                strIMAPSplitter = ".";
                                                break;
                                            case "+":
                                            case "=":
                                            case "[":
                                            case "{":
                                            case "}":
                                            case "]":
                                            case "'":
                                            case ";":
                                            case ".":
                                            case ",":
                                                strIMAPSplitter = "_";
                                                break;
                                        }
                                        // Order matters: characters equal to the delimiter inside
                                        // names are replaced first, and only then are the "/"
                                        // separators turned into the delimiter. Swapping these two
                                        // lines would turn the new separators into substitutes as
                                        // well.
                                        strIMAPDestPath = strIMAPDestPath.Replace(imapClientDest.Delimiter, strIMAPSplitter);
                                        strIMAPDestPath = strIMAPDestPath.Replace("/", imapClientDest.Delimiter);
                                    }
                                    #endregion
                                    // As for the top folder, a return value of 1 makes the folder
                                    // again with "INBOX." in front, and that prefixed path is the
                                    // one messages are appended to.
                                    int retValInbox1 = CreateIMAPFolder(strIMAPDestPath, imapClientDest);
                                    if (retValInbox1 == 1)
                                    {
                                        strIMAPDestPath = "INBOX." + strIMAPDestPath;
                                        CreateIMAPFolder(strIMAPDestPath, imapClientDest);
                                    }
                                }
                                else
                                {
                                    // The other provider types keep "/" as the separator and
                                    // create the path as built, for example top/Inbox/Work.
                                    CreateIMAPFolder(strIMAPDestPath, imapClientDest);
                                }
                                // IMAPDestPath is the field the message loop appends to; it is
                                // assigned only after the create steps above finish without an
                                // exception.
                                IMAPDestPath = strIMAPDestPath;
                            }
                            catch (Exception exIMAP1)
                            {
                                string msg1 = String.Format("{0} exception caught", exIMAP1);
                                Log.WriteErrorLog(" " + msg1 + " in VC.Thread17");
                            }
                        }
                        // for OLM
                        else if (iExportType == Constants.const_isOLM)
                        {
                            try
                            {
                                string fullOLMFolderPath = "";
                                //To save OLM EMLs, we must create a folder - Local and create sub-folder - \Local\com.microsoft.__Messages, 
                                //the selected folder will put to this.
                                fullOLMFolderPath = strDestFilePath + "/Local/com.microsoft.__Messages/" + strCurFolder;

                                // A directory left by an earlier run is not reused: _1, _2 and so
                                // on are appended until a free name is found, so "Inbox" becomes
                                // "Inbox_1", then "Inbox_2". CreateDirectory also makes the Local
                                // and message parent directories on first use.
                                int matchFolderCount = 1;
                                string fullOLMFolderTempPath = fullOLMFolderPath;
                                while (Directory.Exists(fullOLMFolderPath))
                                {
                                    fullOLMFolderPath = fullOLMFolderTempPath + "_" + matchFolderCount;
                                    matchFolderCount++;
                                }
                                Directory.CreateDirectory(fullOLMFolderPath);
                                // OLMDestPath carries this directory into
                                // inputListFinOLMFolderInfo after the branch, where the message
                                // loop reads it.
                                OLMDestPath = fullOLMFolderPath;
                            }
                            catch (Exception exOLM1)
                            {
                                string msg1 = String.Format("{0} exception caught", exOLM1);
                                Log.WriteErrorLog(" " + msg1 + " in VC.Thread17-01");
                            }
                        }
                        else
                        {
                            // All other types get a plain folder: eml, msg, mht, html, pdf, doc, txt
                            string dirPath = strDestFilePath;
                            // The per-message file types only need the mirrored directory
                            // dest/folder path. A failure is logged, and most of these types then
                            // fall back to a numbered name directly in strDestFilePath when their
                            // probe file cannot be created.
                            dirPath = dirPath + "/" + strCurFolder;
                            try
                            {
                                Directory.CreateDirectory(dirPath);
                            }
                            catch (Exception eFolder1)
                            {
                                string msg1 = String.Format("{0} exception caught", eFolder1);
                                Log.WriteErrorLog(" " + msg1 + " in VC.Thread18");
                            }
                        }
                    }

                    // From here the folder is being exported: it is counted once in
                    // iFileCountForDispaly and its target is recorded at iForIndex.
                    iFileCountForDispaly += 1;

                    iCurConvertedEMailsPerFolder = 0;
                    if (iExportType == Constants.Const_PST)
                    {
                        // The message loop reads these list entries, not the fields: PST messages
                        // go to the FolderInfo stored here, MBOX and TB messages to the writers
                        // stored here, and CSV rows to the stored file name and attachment
                        // directory.
                        inputListFinPSTFolderInfo.Insert(iForIndex, folderInfo_Write);
                    }
                    if (iExportType == Constants.const_isOLM)
                    {
                        inputListFinOLMFolderInfo.Insert(iForIndex, OLMDestPath);
                    }
                    if (iExportType == Constants.const_isMBOX)
                    {
                        inputListFinMBOXFileInfo.Insert(iForIndex, mboxrdStorageWriter);
                    }
                    if (iExportType == Constants.Const_csv)
                    {
                        inputListFinCSVFolderInfo.Insert(iForIndex, strCsvFileName);
                        inputListFinCSVAttFolderInfo.Insert(iForIndex, strCsvAttDir);
                    }
                    if (iExportType == Constants.const_isTB)
                    {
                        inputListFinTBFileInfo.Insert(iForIndex, mboxrdStorageWriterTB);
                    }

                    // The folder starts at zero converted and zero failed with the status "in
                    // progress", and UpdateExportStatus is queued so the UI shows it before its
                    // first message.
                    ConvertedEMailsPerFolderCountList.Insert(iForIndex, 0);
                    FailedEMailsPerFolderCountList.Insert(iForIndex, 0);
                    ExportedStatusList.Insert(iForIndex, "in progress");
                    try
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            this.UpdateExportStatus();
                        });
                    }
                    catch (Exception exLog11)
                    {
                        string msg1 = String.Format("{0} exception caught", exLog11);
                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread19");
                    }

                    iTotalMessages = 0;
                    num = 0;
                    int listCountNum = pop3Client.GetMessageCount();

                    // ProgressValue is one message's share of 100: with 4 messages each adds 25,
                    // so Progress reaches 100 after the last. With 0 messages the double division
                    // gives positive infinity instead of throwing, and the loop body never runs.
                    ProgressValue = 100d / listCountNum;
                    Progress = 0;
                    // Messages are read from pop3Client by number, from 1 to GetMessageCount(),
                    // which is called again at each check. Every continue inside this loop moves
                    // to the next message, not to the next folder.
                    for (int listIndexJ = 1; listIndexJ <= pop3Client.GetMessageCount(); listIndexJ++)
                    {
                        string selAttachName = string.Empty;
                        string selAttachPath = string.Empty;
                        Aspose.Email.Clients.Pop3.Pop3MessageInfo messageInfo = null;
                        // iCurConvertedEMailsPerFolder is this folder's converted count before the
                        // current message, and several branches use it for fallback and suffix
                        // numbers. It grows only on success, so after a failure the next message
                        // sees the same number.
                        iCurConvertedEMailsPerFolder = ConvertedEMailsPerFolderCountList[iForIndex];
                        // Progress advances before anything else, so failed, filtered and stopped
                        // messages still move the bar.
                        Progress = Progress + ProgressValue;
                        BeginInvokeOnMainThread(() =>
                        {
                            this.UpdateProgressBar();
                        });

                        /*** MESSAGE INFO EXTRACTED ***/
                        try
                        {
                            // Only the header info is read at first. If that fails, the message
                            // counts as failed and the loop moves on without fetching the body or
                            // checking the stop conditions.
                            messageInfo = pop3Client.GetMessageInfo(listIndexJ);
                        }
                        catch (Exception exMessage1)
                        {
                            string msg1 = String.Format("{0} exception caught", exMessage1);
                            Log.WriteErrorLog(" " + msg1 + " in VC.Thread20");
                            // fail index value and go next
                            try
                            {
                                // The failed count is raised through iForIndex, so it lands on
                                // this folder's entry, which was added with a zero before the
                                // loop.
                                FailedEMailsPerFolderCountList[iForIndex] = FailedEMailsPerFolderCountList[iForIndex] + 1;
                                iTotFailedEmailsCount += 1;
                                BeginInvokeOnMainThread(() =>
                                {
                                    this.UpdateExportStatus();
                                });
                                continue;
                            }
                            catch (Exception exLog2)
                            {
                                string msg2 = String.Format("{0} exception caught", exLog2);
                                Log.WriteErrorLog(" " + msg2 + " in VC.Thread20-01");
                                continue;
                            }
                        }

                        // Checked after the header is read. StopFlag ends the message loop; when
                        // strProductType is "1", so does reaching 25 converted messages in the
                        // whole run. In that second case the folder is marked "Completed", and
                        // each later folder stops the same way after reading one header.
                        if (StopFlag == true || (strProductType == "1" && iTotConvertedEmailsCount >= 25))
                        {
                            break;
                        }

                        try
                        {
                            string strLog1 = iTotalMessages.ToString() + "\t" + messageInfo.Subject + "_" + messageInfo.From + "_" + messageInfo.Date.ToString();
                        }
                        catch (Exception exLog1)
                        {
                            string msg1 = String.Format("{0} exception caught", exLog1);
                            Log.WriteErrorLog(" " + msg1 + " in VC.Thread20-02");
                        }
                        bool bIsSave = true;
                        // With T3C1 set, CheckMessageSave decides from From, To, Subject and Date
                        // whether to keep the message. A rejected message is never fetched and
                        // counts as neither converted nor failed.
                        if (T3C1 == true)
                        {
                            bIsSave = CheckMessageSave(messageInfo.From.ToString(), messageInfo.To.ToString(), messageInfo.Subject.ToString(), messageInfo.Date);
                        }

                        if (bIsSave == true)
                        {
                            // The full message is fetched only after the filter passes, so
                            // filtered messages cost only a header read. A message that cannot be
                            // fetched counts as failed, and the loop goes on to the next one.
                            MailMessage mailMessage = null;
                            try
                            {
                                mailMessage = pop3Client.FetchMessage(listIndexJ);
                            }
                            catch (Exception exMessage2)
                            {
                                string msg1 = String.Format("{0} exception caught", exMessage2);
                                Log.WriteErrorLog(" " + msg1 + " in VC.Thread20-03");
                                FailedEMailsPerFolderCountList[iForIndex] = FailedEMailsPerFolderCountList[iForIndex] + 1;
                                iTotFailedEmailsCount += 1;
                                BeginInvokeOnMainThread(() =>
                                {
                                    this.UpdateExportStatus();
                                });
                                continue;
                            }

                            try
                            {
                                // UTF-8 is set as the body encoding right after the fetch, before
                                // any branch saves the message; a failure here is only logged and
                                // the message goes on.
                                mailMessage.BodyEncoding = System.Text.Encoding.UTF8;
                            }
                            catch (Exception exMailMessageFetch1)
                            {
                                string msg1 = String.Format("{0} exception caught", exMailMessageFetch1);
                                Log.WriteErrorLog(" " + msg1 + " in VC.Thread21");
                            }

                            if (T3C2 == true && T3C22 == true)
                            {
                                // With T3C2 and T3C22 both set, body, HTML body, attachments and
                                // linked resources are removed before conversion, so the chosen
                                // format receives only the headers. Each removal has its own try,
                                // so one failure does not stop the others.
                                try
                                {
                                    mailMessage.Body = "";
                                    mailMessage.HtmlBody = "";
                                }
                                catch (Exception exMailMessageDel1)
                                {
                                    string msg1 = String.Format("{0} exception caught", exMailMessageDel1);
                                    Log.WriteErrorLog(" " + msg1 + " in VC.Thread22");
                                }

                                try
                                {
                                    if (mailMessage.Attachments != null)
                                    {
                                        if (mailMessage.Attachments.Count > 0)
                                        {
                                            mailMessage.Attachments.Clear();
                                        }
                                    }
                                }
                                catch (Exception exMailMessageDel2)
                                {
                                    string msg1 = String.Format("{0} exception caught", exMailMessageDel2);
                                    Log.WriteErrorLog(" " + msg1 + " in VC.Thread23");
                                }
                                try
                                {
                                    if (mailMessage.LinkedResources != null)
                                    {
                                        if (mailMessage.LinkedResources.Count > 0)
                                        {
                                            mailMessage.LinkedResources.Clear();
                                        }
                                    }
                                }
                                catch (Exception exMailMessageDel3)
                                {
                                    string msg1 = String.Format("{0} exception caught", exMailMessageDel3);
                                    Log.WriteErrorLog(" " + msg1 + " in VC.Thread24");
                                }
                            }

                            MapiMessage mapiMessage = null;
                            try
                            {
                                // Every kept message becomes a MapiMessage in Unicode form,
                                // whatever the export type. PST stores it, and GetSavingName,
                                // CreateXMLFile, GetCSVStringFromEmail and the date lines also use
                                // it. A null result or an exception counts the message as failed
                                // and skips it.
                                mapiMessage = MapiMessage.FromMailMessage(mailMessage, MapiConversionOptions.UnicodeFormat);
                                if (mapiMessage == null)
                                {
                                    try
                                    {
                                        FailedEMailsPerFolderCountList[iForIndex] = FailedEMailsPerFolderCountList[iForIndex] + 1;
                                        iTotFailedEmailsCount += 1;
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            this.UpdateExportStatus();
                                        });
                                    }
                                    catch (Exception exMapi2)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exMapi2);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread24-01");
                                    }
                                    continue;
                                }
                            }
                            catch (Exception exMapi1)
                            {
                                string msg1 = String.Format("{0} exception caught", exMapi1);
                                Log.WriteErrorLog(" " + msg1 + " in VC.Thread25");
                                try
                                {
                                    FailedEMailsPerFolderCountList[iForIndex] = FailedEMailsPerFolderCountList[iForIndex] + 1;
                                    iTotFailedEmailsCount += 1;
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        this.UpdateExportStatus();
                                    });
                                }
                                catch (Exception exLog2)
                                {
                                    string msg2 = String.Format("{0} exception caught", exLog2);
                                    Log.WriteErrorLog(" " + msg2 + " in VC.Thread25-01");
                                }
                                continue;
                            }

                            if (iExportType == Constants.Const_PST)
                            {
                                try
                                {
                                    // AddMessage stores the converted message in the PST folder
                                    // recorded for this source folder at iForIndex.
                                    inputListFinPSTFolderInfo[iForIndex].AddMessage(mapiMessage);
                                }
                                catch (Exception ePST2)
                                {
                                    string msg1 = String.Format("{0} exception caught", ePST2);
                                    Log.WriteErrorLog(" " + msg1 + " in VCThread26");
                                    try
                                    {
                                        //if one email in one folder fails to convert, always move on to the next email,
                                        //because the envelope building fails for a corrupted email.
                                        FailedEMailsPerFolderCountList[iForIndex] = FailedEMailsPerFolderCountList[iForIndex] + 1;
                                        iTotFailedEmailsCount += 1;
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            this.UpdateExportStatus();
                                        });
                                    }
                                    catch (Exception exePsT27)
                                    {
                                        string msg2 = String.Format("{0} exception caught", exePsT27);
                                        Log.WriteErrorLog(" " + msg2 + " in VC.Thread27");
                                    }

                                    continue;
                                }

                                try
                                {
                                    // The counts change only after AddMessage has returned, so
                                    // ConvertedEMailsPerFolderCountList and
                                    // iTotConvertedEmailsCount reflect messages actually stored.
                                    ConvertedEMailsPerFolderCountList[iForIndex] = ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                    iTotConvertedEmailsCount += 1;
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        this.UpdateExportStatus();
                                    });
                                    continue;
                                }
                                catch (Exception exePST29)
                                {
                                    string msg1 = String.Format("{0} exception caught", exePST29);
                                    Log.WriteErrorLog(" " + msg1 + " in VC.Thread29");
                                    continue;
                                }
                            }

                            else if (iExportType == Constants.const_isEML || iExportType == Constants.Const_eml_x)
                            {
                                // const_isEML and Const_eml_x share this path and differ only in
                                // the final extension.
                                string strFileName = string.Empty;

                                try
                                {
                                    // GetSavingName picks the base name from the message and the
                                    // folder's converted count; if it throws, that count alone is
                                    // the name, so with two messages already converted the file is
                                    // named "2".
                                    strFileName = this.GetSavingName(mapiMessage, mailMessage, ConvertedEMailsPerFolderCountList[iForIndex]);
                                }
                                catch (Exception exEML1)
                                {
                                    string msg1 = String.Format("{0} exception caught", exEML1);
                                    Log.WriteErrorLog(" " + msg1 + " in VC.Thread30");
                                    strFileName = iCurConvertedEMailsPerFolder.ToString();
                                }

                                string strEmlPath = string.Empty;

                                strEmlPath = strDestFilePath + "/" + curFolderList[iForIndex] + "/" + strFileName + ".eml";
                                // A name already used as .eml or .emlx gets the converted count
                                // appended: if "Hello.eml" exists and 3 messages are done,
                                // "Hello_3.eml" is used. Both extensions are checked because the
                                // "x" is added only at the end.
                                if (File.Exists(strEmlPath) || File.Exists(strEmlPath + "x"))
                                {
                                    strEmlPath = string.Empty;
                                    strEmlPath = strDestFilePath + "/" + curFolderList[iForIndex] + "/" + strFileName + "_" + ConvertedEMailsPerFolderCountList[iForIndex] + ".eml";
                                }

                                try
                                {
                                    int iFileNameIndex = 0;
                                    // Over 250 characters the path keeps its first 250, gets
                                    // ".eml" back, and _0, _1 and so on are tried while the name
                                    // is taken.
                                    if (strEmlPath.Length > 250)
                                    {
                                        string tempFileName = "";
                                        tempFileName = strEmlPath.Remove(250, strEmlPath.Length - 250);
                                        strEmlPath = tempFileName;
                                        strEmlPath = strEmlPath + ".eml";
                                        iFileNameIndex = 0;
                                        while (File.Exists(strEmlPath))
                                        {
                                            strEmlPath = tempFileName + "_" + iFileNameIndex + ".eml";
                                            iFileNameIndex = iFileNameIndex + 1;
                                        }
                                    }
                                    // The empty file is a probe. If it exists afterwards it is
                                    // deleted and the path is used; if it was never created, the
                                    // message goes to strDestFilePath named by the converted
                                    // count, for example dest/3.eml.
                                    FileStream fs = System.IO.File.Create(strEmlPath);
                                    fs.Close();
                                }
                                catch (Exception exEml2)
                                {
                                    string msg1 = String.Format("{0} exception caught", exEml2);
                                    Log.WriteErrorLog(" " + msg1 + " in VC.Thread31");
                                }
                                if (System.IO.File.Exists(strEmlPath))
                                {
                                    try
                                    {
                                        System.IO.File.Delete(strEmlPath);
                                    }
                                    catch (Exception exEml4)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exEml4);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread32");
                                        // When the probe cannot be deleted, the numbered fallback
                                        // in strDestFilePath is used instead of the probed path.
                                        strEmlPath = strDestFilePath + "/" + ConvertedEMailsPerFolderCountList[iForIndex] + ".eml";
                                    }
                                }
                                else
                                {
                                    strEmlPath = strDestFilePath + "/" + ConvertedEMailsPerFolderCountList[iForIndex] + ".eml";
                                }

                                // The "x" is added after every path decision, so the fallback
                                // dest/3.eml becomes dest/3.emlx; the collision checks above ran
                                // on the .eml form.
                                if (iExportType == Constants.Const_eml_x)
                                {
                                    strEmlPath = strEmlPath + "x";
                                }

                                try
                                {
                                    // SaveOptions.DefaultEml writes the whole message; EMLX output
                                    // uses the same content and only the extension differs.
                                    mailMessage.Save(strEmlPath, SaveOptions.DefaultEml);
                                }
                                catch (Exception exEml3)
                                {
                                    string msg1 = String.Format("{0} exception caught", exEml3);
                                    Log.WriteErrorLog(" " + msg1 + " in VC.Thread33");
                                    try
                                    {
                                        // A failed save adds one to the folder's failed count and
                                        // to iTotFailedEmailsCount, and UpdateExportStatus is
                                        // queued so the UI shows the change.
                                        FailedEMailsPerFolderCountList[iForIndex] = FailedEMailsPerFolderCountList[iForIndex] + 1;
                                        iTotFailedEmailsCount += 1;
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            this.UpdateExportStatus();
                                        });
                                    }
                                    catch (Exception exLog2)
                                    {
                                        string msg2 = String.Format("{0} exception caught", exLog2);
                                        Log.WriteErrorLog(" " + msg2 + " in VC.Thread34");
                                    }

                                    continue;
                                }

                                try
                                {
                                    // The message counts as converted only after Save has returned
                                    // without an exception.
                                    ConvertedEMailsPerFolderCountList[iForIndex] = ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                    iTotConvertedEmailsCount += 1;
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        this.UpdateExportStatus();
                                    });
                                    continue;
                                }
                                catch (Exception exLog1)
                                {
                                    string msg1 = String.Format("{0} exception caught", exLog1);
                                    Log.WriteErrorLog(" " + msg1 + " in VC.Thread35");
                                    continue;
                                }
                            }

                            else if (iExportType == Constants.const_isMSG)
                            {
                                string strFileName = string.Empty;
                                try
                                {
                                    // MSG names use iCurConvertedEMailsPerFolder, which at this
                                    // point holds the same value as
                                    // ConvertedEMailsPerFolderCountList[iForIndex], read at the
                                    // top of the message.
                                    strFileName = this.GetSavingName(mapiMessage, mailMessage, iCurConvertedEMailsPerFolder);
                                }
                                catch (Exception exMSG1)
                                {
                                    string msg1 = String.Format("{0} exception caught", exMSG1);
                                    Log.WriteErrorLog(" " + msg1 + " in VC.Thread36");
                                    strFileName = iCurConvertedEMailsPerFolder.ToString();
                                }

                                string strMsgPath = string.Empty;
                                strMsgPath = strDestFilePath + "/" + curFolderList[iForIndex] + "/" + strFileName + ".msg";
                                // Only .msg names are checked: "Hello.msg" existing with 3
                                // messages done gives "Hello_3.msg", and the probe fallback is
                                // dest/3.msg.
                                if (File.Exists(strMsgPath))
                                {
                                    strMsgPath = string.Empty;
                                    strMsgPath = strDestFilePath + "/" + curFolderList[iForIndex] + "/" + strFileName + "_" + iCurConvertedEMailsPerFolder + ".msg";
                                }
                                try
                                {
                                    int iFileNameIndex = 0;
                                    if (strMsgPath.Length > 250)
                                    {
                                        string tempFileName = "";
                                        tempFileName = strMsgPath.Remove(250, strMsgPath.Length - 250);
                                        strMsgPath = tempFileName;
                                        strMsgPath = strMsgPath + ".msg";
                                        iFileNameIndex = 0;
                                        while (File.Exists(strMsgPath))
                                        {
                                            strMsgPath = tempFileName + "_" + iFileNameIndex + ".msg";
                                            iFileNameIndex = iFileNameIndex + 1;
                                        }
                                    }

                                    FileStream fs = System.IO.File.Create(strMsgPath);
                                    fs.Close();
                                }
                                catch (Exception exMSG2)
                                {
                                    string msg1 = String.Format("{0} exception caught", exMSG2);
                                    Log.WriteErrorLog(" " + msg1 + " in VC.Thread37");
                                }
                                if (System.IO.File.Exists(strMsgPath))
                                {
                                    try
                                    {
                                        System.IO.File.Delete(strMsgPath);
                                    }
                                    catch (Exception exMSG3)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exMSG3);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread38");
                                        strMsgPath = strDestFilePath + "/" + iCurConvertedEMailsPerFolder + ".msg";
                                    }
                                }
                                else
                                {
                                    strMsgPath = strDestFilePath + "/" + iCurConvertedEMailsPerFolder + ".msg";
                                }

                                try
                                {
                                    // MsgSaveOptions selects the Unicode variant of the MSG
                                    // format, and PreserveOriginalDates is set on it before the
                                    // message is saved.
                                    MsgSaveOptions options = new MsgSaveOptions(MailMessageSaveType.OutlookMessageFormatUnicode) { PreserveOriginalDates = true };

                                    mailMessage.Save(strMsgPath, options);
                                }
                                catch (Exception exMSG4)
                                {
                                    string msg1 = String.Format("{0} exception caught", exMSG4);
                                    Log.WriteErrorLog(" " + msg1 + " in VC.Thread39");
                                    try
                                    {
                                        FailedEMailsPerFolderCountList[iForIndex] = FailedEMailsPerFolderCountList[iForIndex] + 1;
                                        iTotFailedEmailsCount += 1;
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            this.UpdateExportStatus();
                                        });
                                    }
                                    catch (Exception exLog2)
                                    {
                                        string msg2 = String.Format("{0} exception caught", exLog2);
                                        Log.WriteErrorLog(" " + msg2 + " in VC.Thread40");
                                    }
                                    continue;
                                }

                                try
                                {
                                    // Counted as converted only after the MSG file was written;
                                    // the failure path above counts it as failed instead.
                                    ConvertedEMailsPerFolderCountList[iForIndex] = ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                    iTotConvertedEmailsCount += 1;
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        this.UpdateExportStatus();
                                    });
                                    continue;
                                }
                                catch (Exception exLog1)
                                {
                                    string msg1 = String.Format("{0} exception caught", exLog1);
                                    Log.WriteErrorLog(" " + msg1 + " in VC.Thread41");
                                    continue;
                                }
                            }

                            else if (iExportType == Constants.const_isMBOX)
                            {
                                try
                                {
                                    // The message is appended to the mbox file opened for this
                                    // folder, through the writer stored at iForIndex, in the order
                                    // the messages are read.
                                    inputListFinMBOXFileInfo[iForIndex].WriteMessage(mailMessage);
                                }
                                catch (Exception exMbox1)
                                {
                                    string msg1 = String.Format("{0} exception caught", exMbox1);
                                    Log.WriteErrorLog(" " + msg1 + " in VC.Thread42");
                                    try
                                    {
                                        FailedEMailsPerFolderCountList[iForIndex] = FailedEMailsPerFolderCountList[iForIndex] + 1;
                                        iTotFailedEmailsCount += 1;
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            this.UpdateExportStatus();
                                        });
                                    }
                                    catch (Exception exLog2)
                                    {
                                        string msg2 = String.Format("{0} exception caught", exLog2);
                                        Log.WriteErrorLog(" " + msg2 + " in VC.Thread43");
                                    }
                                    continue;
                                }
                                try
                                {
                                    ConvertedEMailsPerFolderCountList[iForIndex] = ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                    iTotConvertedEmailsCount += 1;
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        this.UpdateExportStatus();
                                    });
                                    continue;
                                }
                                catch (Exception exLog1)
                                {
                                    string msg1 = String.Format("{0} exception caught", exLog1);
                                    Log.WriteErrorLog(" " + msg1 + " in VC.Thread44");
                                    continue;
                                }
                            }
                            else if (iExportType == Constants.const_isMHT || iExportType == Constants.const_isHTML)
                            {
                                // MHT is written in one Save call with SaveOptions.DefaultMhtml;
                                // HTML instead saves the message and then rewrites the file with a
                                // header block.
                                if (iExportType == Constants.const_isMHT)
                                {
                                    string strFileName = string.Empty;
                                    try
                                    {
                                        strFileName = this.GetSavingName(mapiMessage, mailMessage, iCurConvertedEMailsPerFolder);
                                    }
                                    catch (Exception exMHT1)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exMHT1);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.TP28");
                                        strFileName = iCurConvertedEMailsPerFolder.ToString();
                                    }

                                    string strMhtPath = string.Empty;
                                    strMhtPath = strDestFilePath + "/" + curFolderList[iForIndex] + "/" + strFileName + ".mht";
                                    // MHT follows the MSG naming: "Hello.mht" existing with 3 done
                                    // gives "Hello_3.mht", and when the probe cannot be made or
                                    // removed the message goes to dest/3.mht.
                                    if (File.Exists(strMhtPath))
                                    {
                                        strMhtPath = string.Empty;
                                        strMhtPath = strDestFilePath + "/" + curFolderList[iForIndex] + "/" + strFileName + "_" + iCurConvertedEMailsPerFolder + ".mht";
                                    }
                                    try
                                    {
                                        int iFileNameIndex = 0;
                                        if (strMhtPath.Length > 250)
                                        {
                                            string tempFileName = "";
                                            tempFileName = strMhtPath.Remove(250, strMhtPath.Length - 250);
                                            strMhtPath = tempFileName;
                                            strMhtPath = strMhtPath + ".mht";
                                            iFileNameIndex = 0;
                                            while (File.Exists(strMhtPath))
                                            {
                                                strMhtPath = tempFileName + "_" + iFileNameIndex + ".mht";
                                                iFileNameIndex = iFileNameIndex + 1;
                                            }
                                        }
                                        System.IO.FileStream fs = System.IO.File.Create(strMhtPath);
                                        fs.Close();
                                    }
                                    catch (Exception exMHT2)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exMHT2);
                                        Log.WriteErrorLog(" " + msg1 + " VC.TP29");
                                    }
                                    if (System.IO.File.Exists(strMhtPath))
                                    {
                                        try
                                        {
                                            System.IO.File.Delete(strMhtPath);
                                        }
                                        catch (Exception exMHT3)
                                        {
                                            string msg1 = String.Format("{0} exception caught", exMHT3);
                                            Log.WriteErrorLog(" " + msg1 + " in VC.TP30");
                                            strMhtPath = strDestFilePath + "/" + iCurConvertedEMailsPerFolder + ".mht";
                                        }
                                    }
                                    else
                                    {
                                        strMhtPath = strDestFilePath + "/" + iCurConvertedEMailsPerFolder + ".mht";
                                    }
                                    try
                                    {
                                        mailMessage.BodyEncoding = System.Text.Encoding.UTF8;
                                        // Setting BodyEncoding and saving share one try, so a
                                        // failure in either counts the message as failed.
                                        mailMessage.Save(strMhtPath, SaveOptions.DefaultMhtml);
                                    }
                                    catch (Exception exMHT4)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exMHT4);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.TP31");
                                        try
                                        {
                                            FailedEMailsPerFolderCountList[iForIndex] = FailedEMailsPerFolderCountList[iForIndex] + 1;
                                            iTotFailedEmailsCount += 1;
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                this.UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception exLog2)
                                        {
                                            string msg2 = String.Format("{0} exception caught", exLog2);
                                            Log.WriteErrorLog(" " + msg2 + " in VC.TP32");
                                        }

                                        continue;
                                    }

                                    try
                                    {
                                        ConvertedEMailsPerFolderCountList[iForIndex] = ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                        iTotConvertedEmailsCount += 1;
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            this.UpdateExportStatus();
                                        });
                                        continue;
                                    }
                                    catch (Exception exLog1)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exLog1);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.TP33");
                                        continue;
                                    }
                                }

                                else
                                {
                                    try
                                    {
                                        // HTML export saves the message with
                                        // SaveOptions.DefaultHtml, saves its attachments into the
                                        // folder's Attachments directory, and then rewrites the
                                        // file with a header block of date, sender, recipients,
                                        // subject and attachment names above the saved HTML.
                                        string strFileName = string.Empty;
                                        string strHtmlPath = string.Empty;
                                        try
                                        {
                                            strFileName = this.GetSavingName(mapiMessage, mailMessage, iCurConvertedEMailsPerFolder);
                                        }
                                        catch (Exception exHTML1)
                                        {
                                            string msg1 = String.Format("{0} exception caught", exHTML1);
                                            Log.WriteErrorLog(" " + msg1 + " in VC.TP34");
                                            strFileName = iCurConvertedEMailsPerFolder.ToString();
                                        }
                                        //Save Attachment
                                        string attachmentPath = strDestFilePath;
                                        // The HTML file mirrors the folder path, for example
                                        // dest/Inbox/Work/Hello.html, with its attachments beside
                                        // it in dest/Inbox/Work/Attachments.
                                        strHtmlPath = strDestFilePath + "/" + curFolderList[iForIndex] + "/" + strFileName + ".html";

                                        try
                                        {
                                            // Attachments go to dest/folder/Attachments when
                                            // strDestFilePath exists; if it does not, or that
                                            // directory cannot be made, they go straight into
                                            // strDestFilePath.
                                            if (Directory.Exists(attachmentPath))
                                            {
                                                attachmentPath = attachmentPath + "/" + curFolderList[iForIndex] + "/" + "Attachments";

                                                try
                                                {
                                                    Directory.CreateDirectory(attachmentPath);
                                                }
                                                catch (Exception exHtml1)
                                                {
                                                    string msg1 = String.Format("{0} exception caught", exHtml1);
                                                    Log.WriteErrorLog(" " + msg1 + " in VC.TP35");
                                                    attachmentPath = strDestFilePath;
                                                }
                                            }
                                            else
                                            {
                                                attachmentPath = strDestFilePath;
                                            }
                                        }
                                        catch (Exception exHTML2)
                                        {
                                            string msg1 = String.Format("{0} exception caught", exHTML2);
                                            Log.WriteErrorLog(" " + msg1 + " in VC.TP36");
                                            attachmentPath = strDestFilePath;
                                        }

                                        // The collision suffix is the converted count, for example
                                        // "Hello_3.html", and the probe fallback is dest/3.html,
                                        // as for MHT.
                                        if (File.Exists(strHtmlPath))
                                        {
                                            strHtmlPath = string.Empty;
                                            strHtmlPath = strDestFilePath + "/" + curFolderList[iForIndex] + "/" + strFileName + "_" + iCurConvertedEMailsPerFolder + ".html";
                                        }

                                        try
                                        {
                                            int iFileNameIndex = 0;
                                            if (strHtmlPath.Length > 250)
                                            {
                                                string tempFileName = "";
                                                tempFileName = strHtmlPath.Remove(250, strHtmlPath.Length - 250);
                                                strHtmlPath = tempFileName;
                                                strHtmlPath = strHtmlPath + ".html";
                                                iFileNameIndex = 0;
                                                while (File.Exists(strHtmlPath))
                                                {
                                                    strHtmlPath = tempFileName + "_" + iFileNameIndex + ".html";
                                                    iFileNameIndex = iFileNameIndex + 1;
                                                }
                                            }
                                            FileStream fs = System.IO.File.Create(strHtmlPath);
                                            fs.Close();
                                        }
                                        catch (Exception exHtmlCreate)
                                        {
                                            string msg1 = String.Format("{0} exception caught", exHtmlCreate);
                                            Log.WriteErrorLog(" " + msg1 + " in VC.TP37");
                                        }
                                        if (System.IO.File.Exists(strHtmlPath))
                                        {
                                            try
                                            {
                                                System.IO.File.Delete(strHtmlPath);
                                            }
                                            catch (Exception exHTMLDelete)
                                            {
                                                string msg1 = String.Format("{0} exception caught", exHTMLDelete);
                                                Log.WriteErrorLog(" " + msg1 + " in VC.TP38");
                                                strHtmlPath = strDestFilePath + "/" + iCurConvertedEMailsPerFolder + ".html";
                                            }
                                        }
                                        else
                                        {
                                            strHtmlPath = strDestFilePath + "/" + iCurConvertedEMailsPerFolder + ".html";
                                        }

                                        string strSaveOption = strHtmlPath;
                                        try
                                        {
                                            mailMessage.BodyEncoding = System.Text.Encoding.UTF8;
                                            // A failed HTML save counts the message as failed and
                                            // skips the attachment and header steps.
                                            mailMessage.Save(strSaveOption, SaveOptions.DefaultHtml);
                                        }
                                        catch (Exception exHTML4)
                                        {
                                            string msg1 = String.Format("{0} exception caught", exHTML4);
                                            Log.WriteErrorLog(" " + msg1 + " in VC.TP39");
                                            try
                                            {
                                                FailedEMailsPerFolderCountList[iForIndex] = FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                iTotFailedEmailsCount += 1;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    this.UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception exLog2)
                                            {
                                                string msg2 = String.Format("{0} exception caught", exLog2);
                                                Log.WriteErrorLog(" " + msg2 + " in VC.TP40");
                                            }
                                            continue;
                                        }

                                        try
                                        {
                                            // The message counts as converted as soon as the HTML
                                            // is saved. The attachment and header steps that
                                            // follow change no counters, and their failures are
                                            // only logged.
                                            ConvertedEMailsPerFolderCountList[iForIndex] = ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                            iTotConvertedEmailsCount += 1;
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                this.UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception exLog1)
                                        {
                                            string msg1 = String.Format("{0} exception caught", exLog1);
                                            Log.WriteErrorLog(" " + msg1 + " in VC.TP41");
                                        }

                                        // The saved HTML is read back as bytes so it can be placed
                                        // after the header block when the file is rewritten.
                                        byte[] htmlFileByte = File.ReadAllBytes(strSaveOption);

                                        MapiMessage mapiMessageForHtml = null;

                                        try
                                        {
                                            // A second MapiMessage is made only for the attachment
                                            // list. If this fails it stays null, the foreach below
                                            // throws into its own catch, and the header gets no
                                            // attachment line.
                                            mapiMessageForHtml = MapiMessage.FromMailMessage(mailMessage, MapiConversionOptions.UnicodeFormat);
                                        }
                                        catch (Exception exHTML3)
                                        {
                                            string msg1 = String.Format("{0} exception caught", exHTML3);
                                            Log.WriteErrorLog(" " + msg1 + " in VC.TP42");
                                        }

                                        string textname1 = string.Empty;
                                        try
                                        {
                                            textname1 = mailMessage.Date.ToString();
                                        }
                                        catch (Exception exHTML5)
                                        {
                                            string msg1 = String.Format("{0} exception caught", exHTML5);
                                            Log.WriteErrorLog(" " + msg1 + " in VC.TP43");
                                        }
                                        string strCC = string.Empty;
                                        try
                                        {
                                            if (mailMessage.CC.Count > 0)
                                            {
                                                textname1 = mailMessage.CC.ToString();
                                            }
                                        }
                                        catch (Exception exHTML6)
                                        {
                                            string msg1 = String.Format("{0} exception caught", exHTML6);
                                            Log.WriteErrorLog(" " + msg1 + " in VC.TP44");
                                        }
                                        string strAttachments = string.Empty;
                                        try
                                        {
                                            foreach (MapiAttachment att in mapiMessageForHtml.Attachments)
                                            {
                                                string attachName = string.Empty;

                                                // The name comes from LongFileName, else
                                                // DisplayName, else FileName. Each non-empty name is
                                                // added to strAttachments followed by ";", so two
                                                // files give "a.pdf;b.png;".
                                                if (att.LongFileName != null)
                                                {
                                                    attachName = att.LongFileName;
                                                }
                                                else if (att.DisplayName != null)
                                                {
                                                    attachName = att.DisplayName;
                                                }
                                                else if (att.FileName != null)
                                                {
                                                    attachName = att.FileName;
                                                }

                                                if (attachName.Length > 0)
                                                {
                                                    strAttachments = strAttachments + attachName;
                                                    strAttachments = strAttachments + ";";
                                                }

                                                // Characters that can break a file path are replaced
                                                // with "_" before saving, so "re: q?.txt" becomes
                                                // "re_ q_.txt". The list in strAttachments keeps the
                                                // names as they were.
                                                attachName = attachName
                                                    .Replace(':', '_')
                                                    .Replace('*', '_')
                                                    .Replace('?', '_')
                                                    .Replace('>', '_')
                                                    .Replace('<', '_')
                                                    .Replace('|', '_')
                                                    .Replace('"', '_')
                                                    .Replace('\\', '_')
                                                    .Replace('/', '_')
                                                    .Replace('\t', '_')
                                                    .Replace('\n', '_');

                                                string strAttachPath = attachmentPath + "/" + attachName;

                                                // One failing save ends the loop through the catch
                                                // below, so later attachments of that message are
                                                // neither saved nor listed.
                                                att.Save(strAttachPath);
                                            }
                                        }
                                        catch (Exception exHMTLAttach)
                                        {
                                            string msg1 = String.Format("{0} exception caught", exHMTLAttach);
                                            Log.WriteErrorLog(" " + msg1 + " in VC.TP45");
                                        }
                                        string finalReport = string.Empty;
                                        // Format email's information of the message from  MapiMessage object
                                        string strReport = string.Empty;

                                        string strCharSet = string.Empty;
                                        try
                                        {
                                            // The charset is the fixed text utf-8, matching the
                                            // UTF-8 bytes written when the file is rewritten at
                                            // the end of the branch.
                                            strCharSet = "utf-8";
                                        }
                                        catch (Exception exHTML8)
                                        {
                                            string msg1 = String.Format("{0} exception caught", exHTML8);
                                            Log.WriteErrorLog(" " + msg1 + " in VC.TP46");
                                        }

                                        // The header block starts a new HTML document; the saved
                                        // HTML, with its own markup, is then placed inside this
                                        // body.
                                        strReport = strReport + "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=" + strCharSet + "\"></head><body>";

                                        try
                                        {
                                            // DeliveryTime from the MapiMessage is preferred, and
                                            // the MailMessage date is used only if that text is
                                            // empty.
                                            if (mapiMessage.DeliveryTime.ToString().Length > 0)
                                            {
                                                strReport = strReport + "<b>Date : " + mapiMessage.DeliveryTime.ToString() + "</b><br />";
                                            }
                                            else if (mailMessage.Date.ToString().Length > 0)
                                            {
                                                strReport = strReport + "<b>Date : " + mailMessage.Date.ToString() + "</b><br />";
                                            }
                                        }
                                        catch (Exception exHTML9)
                                        {
                                            string msg1 = String.Format("{0} exception caught", exHTML9);
                                            Log.WriteErrorLog(" " + msg1 + " in VC.TP47");
                                        }
                                        try
                                        {
                                            if (mailMessage.From.ToString().Length > 0)
                                            {
                                                // From, To, Cc and Bcc drop "<" and ">" instead of
                                                // encoding them, so "Ann <x>" appears as "Ann x" and
                                                // cannot open a tag; Subject and the attachment list
                                                // are HTML-encoded instead, so "a<b" becomes
                                                // "a&lt;b".
                                                string htmlFrom = mailMessage.From.ToString();
                                                htmlFrom = htmlFrom.Replace("<", "");
                                                htmlFrom = htmlFrom.Replace(">", "");
                                                strReport = strReport + "<b>From : " + htmlFrom + "</b><br />";
                                            }
                                        }
                                        catch (Exception exHTML10)
                                        {
                                            string msg1 = String.Format("{0} exception caught", exHTML10);
                                            Log.WriteErrorLog(" " + msg1 + " in VC.TP48");
                                        }
                                        try
                                        {
                                            if (mailMessage.To.ToString().Length > 0)
                                            {
                                                string htmlTo = mailMessage.To.ToString();
                                                htmlTo = htmlTo.Replace("<", "");
                                                htmlTo = htmlTo.Replace(">", "");
                                                strReport = strReport + "<b>To : " + htmlTo + "</b><br />";
                                            }
                                        }
                                        catch (Exception exHTML11)
                                        {
                                            string msg1 = String.Format("{0} exception caught", exHTML11);
                                            Log.WriteErrorLog(" " + msg1 + " in VC.TP49");
                                        }
                                        try
                                        {
                                            if (mailMessage.CC.Count > 0)
                                            {
                                                string htmlCc = mailMessage.CC.ToString();
                                                htmlCc = htmlCc.Replace("<", "");
                                                htmlCc = htmlCc.Replace(">", "");
                                                strReport = strReport + "<b>Cc : " + htmlCc + "</b><br />";
                                            }
                                        }
                                        catch (Exception exHTML12)
                                        {
                                            string msg1 = String.Format("{0} exception caught", exHTML12);
                                            Log.WriteErrorLog(" " + msg1 + " in VC.TP50");
                                        }

                                        try
                                        {
                                            // Bcc is added only when the collection has entries,
                                            // the same way as Cc, and shares its bracket removal.
                                            if (mailMessage.Bcc.Count > 0)
                                            {
                                                string htmlBcc = mailMessage.Bcc.ToString();
                                                htmlBcc = htmlBcc.Replace("<", "");
                                                htmlBcc = htmlBcc.Replace(">", "");
                                                strReport = strReport + "<b>BCc : " + htmlBcc + "</b><br />";
                                            }
                                        }
                                        catch (Exception exHTML13)
                                        {
                                            string msg1 = String.Format("{0} exception caught", exHTML13);
                                            Log.WriteErrorLog(" " + msg1 + " in VC.TP51");
                                        }
                                        try
                                        {
                                            if (mailMessage.Subject.ToString().Length > 0)
                                            {
                                                strReport = strReport + "<b>Subject : " + System.Net.WebUtility.HtmlEncode(mailMessage.Subject.ToString()) + "</b><br />";
                                                string iCurMhtTitle = mailMessage.Subject.ToString();
                                                iCurMhtTitle.Trim();
                                                iCurMhtTitle = iCurMhtTitle.Replace(':', '_')
                                                    .Replace('*', '_')
                                                    .Replace('?', '_')
                                                    .Replace('>', '_')
                                                    .Replace('<', '_')
                                                    .Replace('|', '_')
                                                    .Replace('"', '_')
                                                    .Replace('\\', '_')
                                                    .Replace('/', '_')
                                                    .Replace('\t', '_')
                                                    .Replace('\n', '_');
                                            }
                                        }
                                        catch (Exception exHTML14)
                                        {
                                            string msg1 = String.Format("{0} exception caught", exHTML14);
                                            Log.WriteErrorLog(" " + msg1 + " in VC.TP52");
                                        }

                                        // The attachment line is added only when at least one
                                        // attachment had a name, and the encoded list keeps its
                                        // trailing ";".
                                        if (strAttachments.Length > 0)
                                        {
                                            strReport = strReport + "<b>Attachment : " + System.Net.WebUtility.HtmlEncode(strAttachments.ToString()) + "</b><br />";
                                        }

                                        // The header block, a line break, the saved HTML decoded
                                        // as UTF-8 and the closing tags are joined and written
                                        // over the same file, replacing what Save wrote.
                                        strReport += "\r\n";
                                        strReport += System.Text.Encoding.UTF8.GetString(htmlFileByte);
                                        strReport += "</body></html>";
                                        File.WriteAllBytes(strSaveOption, System.Text.Encoding.UTF8.GetBytes(strReport));
                                        continue;
                                    }
                                    catch (Exception exHTML7)
                                    {
                                        // An unexpected error in this branch is logged and the
                                        // next message follows; the counters keep whatever was set
                                        // before the error.
                                        string msg1 = String.Format("{0} exception caught", exHTML7);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.TP53");
                                        continue;
                                    }
                                }
                            }

                            else if (iExportType == Constants.Const_csv)
                            {
                                string strAttachments = string.Empty;
                                string strCsvHeader = "";

                                try
                                {
                                    // The header row is written only when the folder's CSV file
                                    // does not exist yet, so a file kept from an earlier run gets
                                    // new rows and no second header. strCsvFileName and the list
                                    // entry name the same file here, as both were set in this
                                    // folder's step.
                                    if (!File.Exists(strCsvFileName))
                                    {
                                        strCsvHeader = "\"Date\",\"Subject\",\"Body\",\"From:\",\"To:\",\"CC:\",\"Attachments:\",\"Attachments Path:\"";
                                        // WriteAllText creates the file with the header row as its
                                        // only content, in UTF-8.
                                        File.WriteAllText(inputListFinCSVFolderInfo[iForIndex], strCsvHeader, System.Text.Encoding.UTF8);
                                    }
                                }
                                catch (Exception exCSV1)
                                {
                                    string msg1 = String.Format("{0} exception caught", exCSV1);
                                    Log.WriteErrorLog(" " + msg1 + " in VC.Thread45");
                                }

                                strAttachments = string.Empty;
                                try
                                {
                                    // GetCSVStringFromEmail builds the row and receives the
                                    // folder's attachment directory. If it throws, the row stays
                                    // empty, a blank line is still appended and the message counts
                                    // as converted.
                                    strAttachments = GetCSVStringFromEmail(mapiMessage, mailMessage, inputListFinCSVAttFolderInfo[iForIndex]);
                                }
                                catch (Exception exCSV2)
                                {
                                    string msg1 = String.Format("{0} exception caught", exCSV2);
                                    Log.WriteErrorLog(" " + msg1 + " in VC.Thread46");
                                }

                                try
                                {
                                    // Each row is preceded by "\n" rather than followed by one, so
                                    // the file runs header, "\n", row 1, "\n", row 2 and ends
                                    // without a line break.
                                    File.AppendAllText(inputListFinCSVFolderInfo[iForIndex], "\n");
                                    File.AppendAllText(inputListFinCSVFolderInfo[iForIndex], strAttachments);
                                }
                                catch (Exception exCSV3)
                                {
                                    string msg1 = String.Format("{0} exception caught", exCSV3);
                                    Log.WriteErrorLog(" " + msg1 + " in VC.Thread47");
                                    try
                                    {
                                        FailedEMailsPerFolderCountList[iForIndex] = FailedEMailsPerFolderCountList[iForIndex] + 1;
                                        iTotFailedEmailsCount += 1;
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            this.UpdateExportStatus();
                                        });
                                    }
                                    catch (Exception exLog2)
                                    {
                                        string msg2 = String.Format("{0} exception caught", exLog2);
                                        Log.WriteErrorLog(" " + msg2 + " in VC.Thread48");
                                    }
                                    continue;
                                }
                                try
                                {
                                    // The CSV row counts as converted once both appends have
                                    // succeeded.
                                    ConvertedEMailsPerFolderCountList[iForIndex] = ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                    iTotConvertedEmailsCount += 1;
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        this.UpdateExportStatus();
                                    });
                                }
                                catch (Exception exLog1)
                                {
                                    string msg1 = String.Format("{0} exception caught", exLog1);
                                    Log.WriteErrorLog(" " + msg1 + " in VC.Thread49");
                                }

                                continue;
                            }
                            else if (iExportType == Constants.const_isPDF)
                            {
                                string strPdfTempPath = System.IO.Path.GetTempPath(); // temp folder for the attachments to embed in the pdf
                                // Makes sure the temp path ends in "/" before the fixed subfolder
                                // and "/Pdf" are added.
                                if (strPdfTempPath.Substring(strPdfTempPath.Length - 1, 1) != "/")
                                {
                                    strPdfTempPath = strPdfTempPath + "/";
                                }
                                string strPdfTempPath1 = string.Empty;

                                // the temp folder is created if missing and cleared otherwise, so no attachment is embedded twice
                                try
                                {
                                    strPdfTempPath = strPdfTempPath + "TalsaTix" + "/Pdf";
                                    if (!Directory.Exists(strPdfTempPath))
                                    {
                                        Directory.CreateDirectory(strPdfTempPath);
                                    }
                                    else
                                    {
                                        // Only files directly in the temp folder are removed; the
                                        // folder itself is kept and reused by the next message.
                                        foreach (string file in Directory.EnumerateFiles(strPdfTempPath, "*.*", SearchOption.TopDirectoryOnly))
                                        {
                                            File.Delete(file);
                                        }
                                    }
                                }
                                catch (Exception exPDFDeleteDir)
                                {
                                    string msg1 = String.Format("{0} exception caught", exPDFDeleteDir);
                                    Log.WriteErrorLog(" " + msg1 + " in VC.Thread50");
                                }

                                try
                                {
                                    string strFileName = string.Empty;
                                    string strHtmlPath = string.Empty;

                                    try
                                    {
                                        strFileName = this.GetSavingName(mapiMessage, mailMessage, iCurConvertedEMailsPerFolder);
                                    }
                                    catch (Exception exPDF1)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exPDF1);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread51");
                                        strFileName = iCurConvertedEMailsPerFolder.ToString();
                                    }

                                    // The intermediate HTML uses the same place and naming as the
                                    // HTML export and is deleted once the PDF exists. Its fallback
                                    // is dest/name.html, by file name rather than by count.
                                    strHtmlPath = strDestFilePath + "/" + curFolderList[iForIndex] + "/" + strFileName + ".html";
                                    if (File.Exists(strHtmlPath))
                                    {
                                        strHtmlPath = string.Empty;
                                        strHtmlPath = strDestFilePath + "/" + curFolderList[iForIndex] + "/" + strFileName + "_" + iCurConvertedEMailsPerFolder + ".html";
                                    }

                                    try
                                    {
                                        int iFileNameIndex = 0;
                                        if (strHtmlPath.Length > 250)
                                        {
                                            string tempFileName = "";
                                            tempFileName = strHtmlPath.Remove(250, strHtmlPath.Length - 250);
                                            strHtmlPath = tempFileName;
                                            strHtmlPath = strHtmlPath + ".html";
                                            iFileNameIndex = 0;
                                            while (File.Exists(strHtmlPath))
                                            {
                                                strHtmlPath = tempFileName + "_" + iFileNameIndex + ".html";
                                                iFileNameIndex = iFileNameIndex + 1;
                                            }
                                        }
                                        FileStream fs = System.IO.File.Create(strHtmlPath);
                                        fs.Close();
                                    }
                                    catch (Exception exPDFHtmlCreate)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exPDFHtmlCreate);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread52");
                                    }
                                    // Here the probe file is deleted without its own try; a
                                    // failure goes to the branch's outer catch, and the message
                                    // gets no PDF and no count.
                                    if (System.IO.File.Exists(strHtmlPath))
                                    {
                                        System.IO.File.Delete(strHtmlPath);
                                    }
                                    else
                                    {
                                        strHtmlPath = strDestFilePath + "/" + strFileName + ".html";
                                    }

                                    string strSaveOption = strHtmlPath;
                                    try
                                    {
                                        mailMessage.BodyEncoding = System.Text.Encoding.UTF8;
                                        // A failed HTML save counts the message as failed, and no
                                        // PDF is made for it.
                                        mailMessage.Save(strSaveOption, SaveOptions.DefaultHtml);
                                    }
                                    catch (Exception exPDF2)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exPDF2);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread53");
                                        try
                                        {
                                            FailedEMailsPerFolderCountList[iForIndex] = FailedEMailsPerFolderCountList[iForIndex] + 1;
                                            iTotFailedEmailsCount += 1;
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                this.UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception exLog2)
                                        {
                                            string msg2 = String.Format("{0} exception caught", exLog2);
                                            Log.WriteErrorLog(" " + msg2 + " in VC.Thread54");
                                        }
                                        continue;
                                    }

                                    // The saved HTML is read back before the file is rewritten, so
                                    // the rewrite can wrap it in the header block.
                                    byte[] htmlFileByte = File.ReadAllBytes(strSaveOption);
                                    MapiMessage mapiMessageForHtml = null;

                                    try
                                    {
                                        // Here a failure to make the second MapiMessage counts the
                                        // message as failed and skips the PDF, while the
                                        // intermediate HTML stays where it was written.
                                        mapiMessageForHtml = MapiMessage.FromMailMessage(mailMessage, MapiConversionOptions.UnicodeFormat);
                                    }
                                    catch (Exception exPDF5)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exPDF5);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread55");
                                        try
                                        {
                                            FailedEMailsPerFolderCountList[iForIndex] = FailedEMailsPerFolderCountList[iForIndex] + 1;
                                            iTotFailedEmailsCount += 1;
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                this.UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception exLog2)
                                        {
                                            string msg2 = String.Format("{0} exception caught", exLog2);
                                            Log.WriteErrorLog(" " + msg2 + " in VC.Thread56");
                                        }
                                        continue;
                                    }

                                    string textname1 = string.Empty;
                                    try
                                    {
                                        textname1 = mapiMessage.DeliveryTime.ToString();
                                    }
                                    catch (Exception exPDF6)
                                    {
                                        textname1 = mailMessage.Date.ToString();
                                        string msg1 = String.Format("{0} exception caught", exPDF6);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread57");
                                    }
                                    string strCC = string.Empty;
                                    try
                                    {
                                        if (mailMessage.CC.Count > 0)
                                        {
                                            textname1 = mailMessage.CC.ToString();
                                        }
                                    }
                                    catch (Exception exPDF12)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exPDF12);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread58");
                                    }
                                    string strAttachments = string.Empty;
                                    // Attachments are saved to the temp folder, not the export
                                    // directory, so they can be embedded in the PDF. This loop has
                                    // no catch of its own, so a failing attachment sends the
                                    // message to the branch's outer catch with no PDF and no
                                    // count.
                                    foreach (MapiAttachment att in mapiMessageForHtml.Attachments)
                                    {
                                        string attachName = string.Empty;

                                        if (att.LongFileName != null)
                                        {
                                            attachName = att.LongFileName;
                                        }
                                        else if (att.DisplayName != null)
                                        {
                                            attachName = att.DisplayName;
                                        }
                                        else if (att.FileName != null)
                                        {
                                            attachName = att.FileName;
                                        }

                                        if (attachName.Length > 0)
                                        {
                                            strAttachments = strAttachments + attachName;
                                            strAttachments = strAttachments + ";";
                                        }

                                        attachName = attachName
                                            .Replace(':', '_')
                                            .Replace('*', '_')
                                            .Replace('?', '_')
                                            .Replace('>', '_')
                                            .Replace('<', '_')
                                            .Replace('|', '_')
                                            .Replace('"', '_')
                                            .Replace('\\', '_')
                                            .Replace('/', '_')
                                            .Replace('\t', '_')
                                            .Replace('\n', '_');

                                        string strAttachPath = strPdfTempPath + "/" + attachName;

                                        att.Save(strAttachPath);
                                    }

                                    string strReport = string.Empty;

                                    string strCharSet = string.Empty;
                                    try
                                    {
                                        strCharSet = "utf-8";
                                    }
                                    catch (Exception exPDF59)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exPDF59);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread59");
                                    }

                                    // Same header block as the HTML export, with the charset fixed
                                    // to utf-8 to match the bytes written back below.
                                    strReport = strReport + "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=" + strCharSet + "\"></head><body>";

                                    try
                                    {
                                        if (mapiMessage.DeliveryTime.ToString().Length > 0)
                                        {
                                            strReport = strReport + "<b>Date : " + mapiMessage.DeliveryTime.ToString() + "</b><br />";
                                        }
                                        else if (mailMessage.Date.ToString().Length > 0)
                                        {
                                            strReport = strReport + "<b>Date : " + mailMessage.Date.ToString() + "</b><br />";
                                        }
                                    }
                                    catch (Exception exPDF60)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exPDF60);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread60");
                                    }
                                    try
                                    {
                                        if (mailMessage.From.ToString().Length > 0)
                                        {
                                            string htmlFrom = mailMessage.From.ToString();
                                            htmlFrom = htmlFrom.Replace("<", "");
                                            htmlFrom = htmlFrom.Replace(">", "");
                                            strReport = strReport + "<b>From : " + htmlFrom + "</b><br />";
                                        }
                                    }
                                    catch (Exception exPDF61)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exPDF61);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread61");
                                    }
                                    try
                                    {
                                        if (mailMessage.To.ToString().Length > 0)
                                        {
                                            string htmlTo = mailMessage.To.ToString();
                                            htmlTo = htmlTo.Replace("<", "");
                                            htmlTo = htmlTo.Replace(">", "");
                                            strReport = strReport + "<b>To : " + htmlTo + "</b><br />";
                                        }
                                    }
                                    catch (Exception exPDF62)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exPDF62);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread62");
                                    }
                                    try
                                    {
                                        if (mailMessage.CC.Count > 0)
                                        {
                                            string htmlCc = mailMessage.CC.ToString();
                                            htmlCc = htmlCc.Replace("<", "");
                                            htmlCc = htmlCc.Replace(">", "");
                                            strReport = strReport + "<b>Cc : " + htmlCc + "</b><br />";
                                        }
                                    }
                                    catch (Exception exPDF63)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exPDF63);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread63");
                                    }

                                    try
                                    {
                                        if (mailMessage.Bcc.Count > 0)
                                        {
                                            string htmlBcc = mailMessage.Bcc.ToString();
                                            htmlBcc = htmlBcc.Replace("<", "");
                                            htmlBcc = htmlBcc.Replace(">", "");
                                            strReport = strReport + "<b>BCc : " + htmlBcc + "</b><br />";
                                        }
                                    }
                                    catch (Exception exPDF65)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exPDF65);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread65");
                                    }
                                    try
                                    {
                                        if (mailMessage.Subject.ToString().Length > 0)
                                        {
                                            strReport = strReport + "<b>Subject : " + System.Net.WebUtility.HtmlEncode(mailMessage.Subject.ToString()) + "</b><br />";

                                            string iCurMhtTitle = mailMessage.Subject.ToString();
                                            iCurMhtTitle.Trim();
                                            iCurMhtTitle = iCurMhtTitle.Replace(':', '_')
                                                .Replace('*', '_')
                                                .Replace('?', '_')
                                                .Replace('>', '_')
                                                .Replace('<', '_')
                                                .Replace('|', '_')
                                                .Replace('"', '_')
                                                .Replace('\\', '_')
                                                .Replace('/', '_')
                                                .Replace('\t', '_')
                                                .Replace('\n', '_');
                                        }
                                    }
                                    catch (Exception exPDF66)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exPDF66);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread66");
                                    }

                                    if (strAttachments.Length > 0)
                                    {
                                        strReport = strReport + "<b>Attachment : " + System.Net.WebUtility.HtmlEncode(strAttachments.ToString()) + "</b><br />";
                                    }

                                    strReport += "\r\n";
                                    strReport += System.Text.Encoding.UTF8.GetString(htmlFileByte);
                                    strReport += "</body></html>";

                                    // The combined header and HTML overwrite the intermediate
                                    // file, and strReport keeps the same text for the Aspose.Words
                                    // load below.
                                    File.WriteAllBytes(strSaveOption, System.Text.Encoding.UTF8.GetBytes(strReport));

                                    string strPdfPath = "";
                                    // PDF names use the folder's converted count for both suffix
                                    // and fallback: "Hello.pdf" existing with 3 done gives
                                    // "Hello_3.pdf", and the fallback is dest/3.pdf.
                                    strPdfPath = strDestFilePath + "/" + curFolderList[iForIndex] + "/" + strFileName + ".pdf";
                                    if (File.Exists(strPdfPath))
                                    {
                                        strPdfPath = string.Empty;
                                        strPdfPath = strDestFilePath + "/" + curFolderList[iForIndex] + "/" + strFileName + "_" + ConvertedEMailsPerFolderCountList[iForIndex] + ".pdf";
                                    }
                                    try
                                    {
                                        if (strPdfPath.Length > 250)
                                        {
                                            string tempFileName = "";
                                            tempFileName = strPdfPath.Remove(250, strPdfPath.Length - 250);
                                            strPdfPath = tempFileName;
                                            strPdfPath = strPdfPath + ".pdf";
                                            int iFileNameIndex = 0;
                                            while (File.Exists(strPdfPath))
                                            {
                                                strPdfPath = tempFileName + "_" + iFileNameIndex + ".pdf";
                                                iFileNameIndex = iFileNameIndex + 1;
                                            }
                                        }
                                        FileStream fs = System.IO.File.Create(strPdfPath);
                                        fs.Close();
                                    }
                                    catch (Exception exPDF67)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exPDF67);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread67");
                                    }
                                    if (System.IO.File.Exists(strPdfPath))
                                    {
                                        System.IO.File.Delete(strPdfPath);
                                    }
                                    else
                                    {
                                        strPdfPath = strDestFilePath + "/" + ConvertedEMailsPerFolderCountList[iForIndex] + ".pdf";
                                    }

                                    try
                                    {
                                        // Aspose.Words loads the combined HTML from memory with
                                        // UTF-8 as its load encoding and saves it as a PDF at
                                        // strPdfPath. A failure is only logged, and the embedding
                                        // step below still runs on that path.
                                        MemoryStream ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(strReport));
                                        StreamWriter sw = new StreamWriter(ms);
                                        sw.Write(strReport);
                                        sw.Flush();

                                        //this is the essential point, for handling the \n character
                                        Aspose.Words.LoadOptions loadOptions = new Aspose.Words.LoadOptions();
                                        loadOptions.Encoding = System.Text.Encoding.UTF8;
                                        Aspose.Words.Document doc = new Aspose.Words.Document(ms, loadOptions);
                                        doc.Save(strPdfPath, Aspose.Words.SaveFormat.Pdf);
                                    }
                                    catch (Exception exPDF80)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exPDF80);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.TP80");
                                    }

                                    // The PDF with embedded files is written under a second name:
                                    // "dir/Hello.pdf" loses its 4-character extension and becomes
                                    // "dir/Hello1.pdf", which then replaces the first file.
                                    string strPdfPathWithAttachments = strPdfPath.Remove(strPdfPath.Length - 4);
                                    strPdfPathWithAttachments = strPdfPathWithAttachments + "1.pdf";
                                    try
                                    {
                                        // Only messages that listed an attachment name get
                                        // embedded files. Every file in the temp folder is
                                        // attached under its own name, which is why the folder is
                                        // emptied before and after each message.
                                        if (strAttachments.Length > 0)
                                        {
                                            // PdfReader opens the converted PDF and PdfWriter
                                            // writes a PDF 2.0 copy under the second name; the
                                            // PdfDocument built from both carries the pages over
                                            // and takes the embedded files.
                                            iText.Kernel.Pdf.PdfReader pdfReader = new iText.Kernel.Pdf.PdfReader(strPdfPath);
                                            iText.Kernel.Pdf.PdfWriter pdfWriter = new iText.Kernel.Pdf.PdfWriter(strPdfPathWithAttachments, new iText.Kernel.Pdf.WriterProperties().SetPdfVersion(iText.Kernel.Pdf.PdfVersion.PDF_2_0));
                                            iText.Kernel.Pdf.PdfDocument pdfDocument = new iText.Kernel.Pdf.PdfDocument(pdfReader, pdfWriter);
                                            new iText.Layout.Document(pdfDocument);
                                            foreach (string fileName2 in System.IO.Directory.EnumerateFiles(strPdfTempPath, "*.*", SearchOption.TopDirectoryOnly))
                                            {
                                                System.IO.FileInfo fi1 = new System.IO.FileInfo(fileName2);
                                                byte[] attachmentBytes = File.ReadAllBytes(fileName2);
                                                // Each temp file is read into memory, turned into an
                                                // embedded file spec named after the file, and added
                                                // to the document's file attachments under that
                                                // name.
                                                iText.Kernel.Pdf.Filespec.PdfFileSpec fileSpecification = iText.Kernel.Pdf.Filespec.PdfFileSpec.CreateEmbeddedFileSpec(pdfDocument, attachmentBytes, null, fi1.Name, null, null, null);
                                                pdfDocument.AddFileAttachment(fi1.Name, fileSpecification);
                                            }
                                            // Closing the PdfDocument finishes the new file; the
                                            // original is then deleted and the new one moved to
                                            // the original name.
                                            pdfDocument.Close();
                                            File.Delete(strPdfPath);
                                            File.Move(strPdfPathWithAttachments, strPdfPath);
                                            File.Delete(strPdfPathWithAttachments);
                                        }
                                    }
                                    catch (Exception exPDF9090)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exPDF9090);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.TPR79");
                                    }

                                    // When strProductType is "1", WaterMarkPdf is called on the
                                    // finished PDF; a failure there is logged and the message
                                    // still counts.
                                    if (strProductType == "1")
                                    {
                                        try
                                        {
                                            WaterMarkPdf(strPdfPath);
                                        }
                                        catch (Exception exPDFWaterMark)
                                        {
                                            string msg1 = String.Format("{0} exception caught", exPDFWaterMark);
                                            Log.WriteErrorLog(" " + msg1 + " in VC.TPR7901");
                                        }
                                    }

                                    try
                                    {
                                        // The message counts as converted even if the Aspose.Words
                                        // save or the embedding failed, since those failures were
                                        // only logged.
                                        ConvertedEMailsPerFolderCountList[iForIndex] = ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                        iTotConvertedEmailsCount += 1;
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            this.UpdateExportStatus();
                                        });
                                    }
                                    catch (Exception exLog1)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exLog1);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread72");
                                    }
                                    // The intermediate HTML is removed and the temp folder
                                    // emptied, so the next message starts with no leftover
                                    // attachments.
                                    if (File.Exists(strSaveOption))
                                    {
                                        File.Delete(strSaveOption);
                                    }
                                    strPdfTempPath1 = strSaveOption;
                                    foreach (string file in Directory.EnumerateFiles(strPdfTempPath, "*.*", SearchOption.TopDirectoryOnly))
                                    {
                                        File.Delete(file);
                                    }

                                    continue;
                                }
                                catch (Exception exPDF90)
                                {
                                    string msg1 = String.Format("{0} exception caught", exPDF90);
                                    Log.WriteErrorLog(" " + msg1 + " in VC.Thread73");
                                    if (File.Exists(strPdfTempPath1))
                                    {
                                        File.Delete(strPdfTempPath1);
                                    }
                                    continue;
                                }
                            }
                            else if (iExportType == Constants.const_isTB)
                            {
                                try
                                {
                                    try
                                    {
                                        try
                                        {
                                            // Writes to the writer stored at iForIndex, opened for
                                            // this folder's deepest mbox file in the folder step;
                                            // success and failure are counted as for MBOX.
                                            inputListFinTBFileInfo[iForIndex].WriteMessage(mailMessage);

                                            try
                                            {
                                                ConvertedEMailsPerFolderCountList[iForIndex] = ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                                iTotConvertedEmailsCount += 1;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    this.UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception exLog1)
                                            {
                                                string msg1 = String.Format("{0} exception caught", exLog1);
                                                Log.WriteErrorLog(" " + msg1 + " in VC.Thread74");
                                            }
                                        }
                                        catch (Exception exTB1)
                                        {
                                            string msg1 = String.Format("{0} exception caught", exTB1);
                                            Log.WriteErrorLog(" " + msg1 + " in VC.Thread75");
                                            try
                                            {
                                                FailedEMailsPerFolderCountList[iForIndex] = FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                iTotFailedEmailsCount += 1;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    this.UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception exLog2)
                                            {
                                                string msg2 = String.Format("{0} exception caught", exLog2);
                                                Log.WriteErrorLog(" " + msg2 + " in VC.Thread76");
                                            }
                                            continue;
                                        }
                                    }
                                    catch (Exception exTB5)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exTB5);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread77");
                                    }
                                    continue;
                                }
                                catch (Exception exTB6)
                                {
                                    string msg1 = String.Format("{0} exception caught", exTB6);
                                    Log.WriteErrorLog(" " + msg1 + " in VC.Thread78");
                                    continue;
                                }
                            }

                            else if (iExportType == Constants.const_isImap || iExportType == Constants.const_isGMail || iExportType == Constants.const_isRediffmail || iExportType == Constants.const_isYahoo || iExportType == Constants.const_isGoogleApps || iExportType == Constants.const_isLiveExchange || iExportType == Constants.const_isOffice365)
                            {
                                try
                                {
                                    try
                                    {
                                        bool IsExportOkForIMAP = false;
                                        try
                                        {
                                            // The message is saved as EML into memory only to
                                            // measure its size. Only a message under 26214400
                                            // bytes is appended; a larger one leaves the retry
                                            // loop at once, counted neither as converted nor as
                                            // failed.
                                            MemoryStream msmem = new System.IO.MemoryStream();
                                            mailMessage.Save(msmem, SaveOptions.DefaultEml);
                                            if (msmem.Length < 26214400) // IMAP max upload size 
                                            {
                                                IsExportOkForIMAP = true;
                                            }
                                        }
                                        catch (Exception exIMAP1)
                                        {
                                            string msg1 = String.Format("{0} exception caught", exIMAP1);
                                            Log.WriteErrorLog(" " + msg1 + " in VC.Thread79");
                                            try
                                            {
                                                FailedEMailsPerFolderCountList[iForIndex] = FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                iTotFailedEmailsCount += 1;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    this.UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception exLog2)
                                            {
                                                string msg2 = String.Format("{0} exception caught", exLog2);
                                                Log.WriteErrorLog(" " + msg2 + " in VC.Thread80");
                                            }
                                            continue;
                                        }
                                        // Retries the append until it succeeds or the user gives
                                        // up. On an exception IMAPAppendAlertReturnFlag becomes 2,
                                        // IMAPAppendAlert is queued on the main thread, and this
                                        // thread spins until the alert code sets another value.
                                        while (true)
                                        {
                                            try
                                            {
                                                if (IsExportOkForIMAP == true)
                                                {
                                                    // AppendMessages stores the message in the server
                                                    // folder that the folder step put in IMAPDestPath.
                                                    imapClientDest.AppendMessages(IMAPDestPath, mailMessage);
                                                    try
                                                    {
                                                        ConvertedEMailsPerFolderCountList[iForIndex] = ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                                        iTotConvertedEmailsCount += 1;
                                                        BeginInvokeOnMainThread(() =>
                                                        {
                                                            this.UpdateExportStatus();
                                                        });
                                                    }
                                                    catch (Exception exIMAP2)
                                                    {
                                                        string msg1 = String.Format("{0} exception caught", exIMAP2);
                                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread81");
                                                    }
                                                }
                                                break;
                                            }
                                            catch (Exception exIMAP3)
                                            {
                                                string msg1 = String.Format("{0} exception caught", exIMAP3);
                                                Log.WriteErrorLog(" " + msg1 + " in VC.Thread82");
                                                // The flag is the hand-off with the main thread: it
                                                // is set to 2 before the alert is queued, so an
                                                // answer written by the alert cannot be overwritten
                                                // by this assignment.
                                                IMAPAppendAlertReturnFlag = 2;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    this.IMAPAppendAlert();
                                                });

                                                while (IMAPAppendAlertReturnFlag == 2) { };

                                                // A value of 1 counts the message as failed and
                                                // leaves the loop without queuing
                                                // UpdateExportStatus; any other value goes round the
                                                // loop and tries the append again.
                                                if (IMAPAppendAlertReturnFlag == 1)
                                                {
                                                    iTotFailedEmailsCount += 1;
                                                    FailedEMailsPerFolderCountList[iForIndex] = FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception exIMAP5)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exIMAP5);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread83");
                                    }
                                    continue;
                                }
                                catch (Exception exIMAP4)
                                {
                                    string msg1 = String.Format("{0} exception caught", exIMAP4);
                                    Log.WriteErrorLog(" " + msg1 + " in VC.Thread84");
                                    continue;
                                }
                            }
                            else if (iExportType == Constants.const_isDOC)
                            {
                                // DOC export follows the HTML steps, saving the HTML, its
                                // attachments and a header block, then converts the combined text
                                // to a .doc with Aspose.Words and removes the intermediate HTML.
                                try
                                {
                                    string strHtmlPath = string.Empty;
                                    string strPdfPathTemp = string.Empty;
                                    string strFileName = string.Empty;
                                    try
                                    {
                                        strFileName = this.GetSavingName(mapiMessage, mailMessage, iCurConvertedEMailsPerFolder);
                                    }
                                    catch (Exception exMSE1)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exMSE1);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread85");
                                        strFileName = iCurConvertedEMailsPerFolder.ToString();
                                    }
                                    //Save Attachment
                                    string attachmentPath = strDestFilePath;
                                    // As in the HTML export, the intermediate file is
                                    // dest/folder/name.html and attachments go to
                                    // dest/folder/Attachments when strDestFilePath exists.
                                    strHtmlPath = strDestFilePath + "/" + curFolderList[iForIndex] + "/" + strFileName + ".html";
                                    try
                                    {
                                        if (Directory.Exists(attachmentPath))
                                        {
                                            attachmentPath = attachmentPath + "/" + curFolderList[iForIndex] + "/" + "Attachments";

                                            try
                                            {
                                                Directory.CreateDirectory(attachmentPath);
                                            }
                                            catch (Exception exExchange1)
                                            {
                                                string msg1 = String.Format("{0} exception caught", exExchange1);
                                                Log.WriteErrorLog(" " + msg1 + " in VC.Thread86");
                                                attachmentPath = strDestFilePath;
                                            }
                                        }
                                        else
                                        {
                                            attachmentPath = strDestFilePath;
                                        }
                                    }
                                    catch (Exception exExchange2)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exExchange2);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread87");
                                        attachmentPath = strDestFilePath;
                                    }
                                    if (File.Exists(strHtmlPath))
                                    {
                                        strHtmlPath = string.Empty;
                                        strHtmlPath = strDestFilePath + "/" + curFolderList[iForIndex] + "/" + strFileName + "_" + iCurConvertedEMailsPerFolder + ".html";
                                    }

                                    try
                                    {
                                        int iFileNameIndex = 0;
                                        if (strHtmlPath.Length > 250)
                                        {
                                            string tempFileName = "";
                                            tempFileName = strHtmlPath.Remove(250, strHtmlPath.Length - 250);
                                            strHtmlPath = tempFileName;
                                            strHtmlPath = strHtmlPath + ".html";
                                            iFileNameIndex = 0;
                                            while (File.Exists(strHtmlPath))
                                            {
                                                strHtmlPath = tempFileName + "_" + iFileNameIndex + ".html";
                                                iFileNameIndex = iFileNameIndex + 1;
                                            }
                                        }
                                        FileStream fs = System.IO.File.Create(strHtmlPath);
                                        fs.Close();
                                    }
                                    catch (Exception exExchange3)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exExchange3);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread88");
                                    }
                                    if (System.IO.File.Exists(strHtmlPath))
                                    {
                                        try
                                        {
                                            System.IO.File.Delete(strHtmlPath);
                                        }
                                        catch (Exception exExchange4)
                                        {
                                            string msg1 = String.Format("{0} exception caught", exExchange4);
                                            Log.WriteErrorLog(" " + msg1 + " in VC.Thread89");
                                            strHtmlPath = strDestFilePath + "/" + iCurConvertedEMailsPerFolder + ".html";
                                        }
                                    }
                                    else
                                    {
                                        strHtmlPath = strDestFilePath + "/" + iCurConvertedEMailsPerFolder + ".html";
                                    }

                                    string strSaveOption = strHtmlPath;
                                    try
                                    {
                                        mailMessage.BodyEncoding = System.Text.Encoding.UTF8;
                                        mailMessage.Save(strSaveOption, SaveOptions.DefaultHtml);
                                    }
                                    catch (Exception exExchange5)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exExchange5);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread89");
                                        try
                                        {
                                            FailedEMailsPerFolderCountList[iForIndex] = FailedEMailsPerFolderCountList[iForIndex] + 1;
                                            iTotFailedEmailsCount += 1;
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                this.UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception exLog2)
                                        {
                                            string msg2 = String.Format("{0} exception caught", exLog2);
                                            Log.WriteErrorLog(" " + msg2 + " in VC.Thread90");
                                        }
                                        continue;
                                    }

                                    int iDocSaveIndex = strSaveOption.Length;
                                    try
                                    {
                                        // The .doc path replaces the last four characters of the
                                        // HTML path, "html", with "doc": "dir/Hello.html" gives
                                        // "dir/Hello.doc".
                                        strPdfPathTemp = strSaveOption.Substring(0, iDocSaveIndex - 4);
                                        strPdfPathTemp = strPdfPathTemp + "doc";

                                        // Over 250 characters the cut is taken from the HTML path
                                        // and ".doc" appended, with _0, _1 and so on tried while
                                        // the name is taken.
                                        if (strPdfPathTemp.Length > 250)
                                        {
                                            string tempFileName = "";
                                            tempFileName = strSaveOption.Remove(250, strSaveOption.Length - 250);
                                            strPdfPathTemp = tempFileName;
                                            strPdfPathTemp = strPdfPathTemp + ".doc";
                                            int iFileNameIndex = 0;
                                            while (File.Exists(strPdfPathTemp))
                                            {
                                                strPdfPathTemp = tempFileName + "_" + iFileNameIndex + ".doc";
                                                iFileNameIndex = iFileNameIndex + 1;
                                            }
                                        }
                                    }
                                    catch (Exception exExchange7)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exExchange7);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread91");
                                        strPdfPathTemp = strSaveOption.Substring(0, iDocSaveIndex - 4);
                                        strPdfPathTemp = strPdfPathTemp + "doc";
                                    }

                                    byte[] htmlFileByte = File.ReadAllBytes(strSaveOption);
                                    MapiMessage mapiMessageForHtml = null;

                                    try
                                    {
                                        // As in the HTML export, a failed conversion here leaves
                                        // the value null and costs only the attachment list and
                                        // the saved attachments.
                                        mapiMessageForHtml = MapiMessage.FromMailMessage(mailMessage, MapiConversionOptions.UnicodeFormat);
                                    }
                                    catch (Exception exExchange8)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exExchange8);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread92");
                                    }

                                    string textname1 = string.Empty;
                                    try
                                    {
                                        textname1 = mailMessage.Date.ToString();
                                    }
                                    catch (Exception exExchange10)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exExchange10);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread93");
                                    }
                                    string strCC = string.Empty;
                                    try
                                    {
                                        if (mailMessage.CC.Count > 0)
                                        {
                                            textname1 = mailMessage.CC.ToString();
                                        }
                                    }
                                    catch (Exception exExchange9)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exExchange9);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread94");
                                    }
                                    string strAttachments = string.Empty;
                                    try
                                    {
                                        foreach (MapiAttachment att in mapiMessageForHtml.Attachments)
                                        {
                                            string attachName = string.Empty;

                                            if (att.LongFileName != null)
                                            {
                                                attachName = att.LongFileName;
                                            }
                                            else if (att.DisplayName != null)
                                            {
                                                attachName = att.DisplayName;
                                            }
                                            else if (att.FileName != null)
                                            {
                                                attachName = att.FileName;
                                            }

                                            if (attachName.Length > 0)
                                            {
                                                strAttachments = strAttachments + attachName;
                                                strAttachments = strAttachments + ";";
                                            }

                                            attachName = attachName
                                                .Replace(':', '_')
                                                .Replace('*', '_')
                                                .Replace('?', '_')
                                                .Replace('>', '_')
                                                .Replace('<', '_')
                                                .Replace('|', '_')
                                                .Replace('"', '_')
                                                .Replace('\\', '_')
                                                .Replace('/', '_')
                                                .Replace('\t', '_')
                                                .Replace('\n', '_');

                                            string strAttachPath = attachmentPath + "/" + attachName;

                                            att.Save(strAttachPath);
                                        }
                                    }
                                    catch (Exception exExchangeAttach)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exExchangeAttach);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread95");
                                    }

                                    string strReport = string.Empty;

                                    string strCharSet = string.Empty;
                                    try
                                    {
                                        strCharSet = "utf-8";
                                    }
                                    catch (Exception exExchange96)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exExchange96);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread96");
                                    }

                                    // The DOC header block is built the same way as the HTML
                                    // export's and, with the charset fixed to utf-8, sits above
                                    // the saved HTML in the text given to Aspose.Words.
                                    strReport = strReport + "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=" + strCharSet + "\"></head><body>";

                                    try
                                    {
                                        if (mapiMessage.DeliveryTime.ToString().Length > 0)
                                        {
                                            strReport = strReport + "<b>Date : " + mapiMessage.DeliveryTime.ToString() + "</b><br />";
                                        }
                                        else if (mailMessage.Date.ToString().Length > 0)
                                        {
                                            strReport = strReport + "<b>Date : " + mailMessage.Date.ToString() + "</b><br />";
                                        }
                                    }
                                    catch (Exception exExchange11)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exExchange11);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread97");
                                    }
                                    try
                                    {
                                        if (mailMessage.From.ToString().Length > 0)
                                        {
                                            string htmlFrom = mailMessage.From.ToString();
                                            htmlFrom = htmlFrom.Replace("<", "");
                                            htmlFrom = htmlFrom.Replace(">", "");
                                            strReport = strReport + "<b>From : " + htmlFrom + "</b><br />";
                                        }
                                    }
                                    catch (Exception exExchange12)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exExchange12);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread98");
                                    }
                                    try
                                    {
                                        if (mailMessage.To.ToString().Length > 0)
                                        {
                                            string htmlTo = mailMessage.To.ToString();
                                            htmlTo = htmlTo.Replace("<", "");
                                            htmlTo = htmlTo.Replace(">", "");
                                            strReport = strReport + "<b>To : " + htmlTo + "</b><br />";
                                        }
                                    }
                                    catch (Exception exExchange13)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exExchange13);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread99");
                                    }
                                    try
                                    {
                                        if (mailMessage.CC.Count > 0)
                                        {
                                            string htmlCc = mailMessage.CC.ToString();
                                            htmlCc = htmlCc.Replace("<", "");
                                            htmlCc = htmlCc.Replace(">", "");
                                            strReport = strReport + "<b>Cc : " + htmlCc + "</b><br />";
                                        }
                                    }
                                    catch (Exception exExchange14)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exExchange14);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread100");
                                    }
                                    try
                                    {
                                        if (mailMessage.Bcc.Count > 0)
                                        {
                                            string htmlBcc = mailMessage.Bcc.ToString();
                                            htmlBcc = htmlBcc.Replace("<", "");
                                            htmlBcc = htmlBcc.Replace(">", "");
                                            strReport = strReport + "<b>BCc : " + htmlBcc + "</b><br />";
                                        }
                                    }
                                    catch (Exception exExchange15)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exExchange15);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread101");
                                    }
                                    try
                                    {
                                        if (mailMessage.Subject.ToString().Length > 0)
                                        {
                                            strReport = strReport + "<b>Subject : " + System.Net.WebUtility.HtmlEncode(mailMessage.Subject.ToString()) + "</b><br />";

                                            string iCurMhtTitle = mailMessage.Subject.ToString();
                                            iCurMhtTitle.Trim();
                                            iCurMhtTitle = iCurMhtTitle.Replace(':', '_')
                                                .Replace('*', '_')
                                                .Replace('?', '_')
                                                .Replace('>', '_')
                                                .Replace('<', '_')
                                                .Replace('|', '_')
                                                .Replace('"', '_')
                                                .Replace('\\', '_')
                                                .Replace('/', '_')
                                                .Replace('\t', '_')
                                                .Replace('\n', '_');
                                        }
                                    }
                                    catch (Exception exExchange16)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exExchange16);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread102");
                                    }

                                    if (strAttachments.Length > 0)
                                    {
                                        strReport = strReport + "<b>Attachment : " + System.Net.WebUtility.HtmlEncode(strAttachments.ToString()) + "</b><br />";
                                    }

                                    // The combined text goes only to the .doc; the HTML file on
                                    // disk still holds what Save wrote until it is deleted after
                                    // conversion.
                                    strReport += "\r\n";
                                    strReport += System.Text.Encoding.UTF8.GetString(htmlFileByte);
                                    strReport += "</body></html>";

                                    try
                                    {
                                        string strDocBaseName = "";
                                        // A .doc of the same name is not overwritten: with
                                        // "Hello.doc" present, the base "dir/Hello" yields
                                        // "dir/Hello_1.doc", then "dir/Hello_2.doc".
                                        strDocBaseName = strPdfPathTemp.Substring(0, strPdfPathTemp.Length - 4);
                                        int iDocIndex = 1;
                                        while (File.Exists(strPdfPathTemp))
                                        {
                                            strPdfPathTemp = strDocBaseName + "_" + iDocIndex + ".doc";
                                            iDocIndex++;
                                        }

                                        MemoryStream ms = new MemoryStream();
                                        StreamWriter sw = new StreamWriter(ms);
                                        sw.Write(strReport);
                                        sw.Flush();

                                        // This conversion runs only for const_isDOC, and
                                        // the output is a .doc file.
                                        Aspose.Words.Document doc = new Aspose.Words.Document(ms);
                                        // The combined HTML is written into an empty MemoryStream
                                        // and loaded with default options, unlike the PDF branch,
                                        // which passes UTF-8 LoadOptions. The message counts as
                                        // converted only after this save.
                                        doc.Save(strPdfPathTemp, Aspose.Words.SaveFormat.Doc);

                                        try
                                        {
                                            ConvertedEMailsPerFolderCountList[iForIndex] = ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                            iTotConvertedEmailsCount += 1;
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                this.UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception exLog1)
                                        {
                                            string msg1 = String.Format("{0} exception caught", exLog1);
                                            Log.WriteErrorLog(" " + msg1 + " in VC.Thread103");
                                        }

                                        //remove the intermediate html file
                                        if (File.Exists(strSaveOption))
                                        {
                                            File.Delete(strSaveOption);
                                        }
                                    }
                                    catch (Exception exExchangeDoc)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exExchangeDoc);
                                        // A failed .doc conversion counts the message as failed,
                                        // and the intermediate HTML is then left in place.
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread104");
                                        try
                                        {
                                            FailedEMailsPerFolderCountList[iForIndex] = FailedEMailsPerFolderCountList[iForIndex] + 1;
                                            iTotFailedEmailsCount += 1;
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                this.UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception exLog2)
                                        {
                                            string msg2 = String.Format("{0} exception caught", exLog2);
                                            Log.WriteErrorLog(" " + msg2 + " in VC.Thread105");
                                        }
                                        continue;
                                    }
                                    continue;
                                }
                                catch (Exception exExchange17)
                                {
                                    string msg1 = String.Format("{0} exception caught", exExchange17);
                                    Log.WriteErrorLog(" " + msg1 + " in VC.Thread106");
                                    continue;
                                }
                            }
                            else if (iExportType == Constants.const_isTXT)
                            {
                                // TXT export follows the DOC steps and saves with SaveFormat.Text,
                                // so the text comes from the combined header and HTML, while
                                // attachments still go to the Attachments directory.
                                try
                                {
                                    string strHtmlPath = string.Empty;
                                    string strTxtPath = string.Empty;

                                    string strFileName = string.Empty;
                                    try
                                    {
                                        strFileName = this.GetSavingName(mapiMessage, mailMessage, iCurConvertedEMailsPerFolder);
                                    }
                                    catch (Exception exText1)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exText1);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread107");
                                        strFileName = iCurConvertedEMailsPerFolder.ToString();
                                    }

                                    string attachmentPath = strDestFilePath;
                                    strHtmlPath = strDestFilePath + "/" + curFolderList[iForIndex] + "/" + strFileName + ".html";

                                    try
                                    {
                                        if (Directory.Exists(attachmentPath))
                                        {
                                            attachmentPath = attachmentPath + "/" + curFolderList[iForIndex] + "/" + "Attachments";

                                            try
                                            {
                                                Directory.CreateDirectory(attachmentPath);
                                            }
                                            catch (Exception exText2)
                                            {
                                                string msg1 = String.Format("{0} exception caught", exText2);
                                                Log.WriteErrorLog(" " + msg1 + " in VC.Thread108");
                                                attachmentPath = strDestFilePath;
                                            }
                                        }
                                        else
                                        {
                                            attachmentPath = strDestFilePath;
                                        }
                                    }
                                    catch (Exception exText3)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exText3);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread109");
                                        attachmentPath = strDestFilePath;
                                    }
                                    if (File.Exists(strHtmlPath))
                                    {
                                        strHtmlPath = string.Empty;
                                        strHtmlPath = strDestFilePath + "/" + curFolderList[iForIndex] + "/" + strFileName + "_" + iCurConvertedEMailsPerFolder + ".html";
                                    }

                                    try
                                    {
                                        int iFileNameIndex = 0;
                                        if (strHtmlPath.Length > 250)
                                        {
                                            string tempFileName = "";
                                            tempFileName = strHtmlPath.Remove(250, strHtmlPath.Length - 250);
                                            strHtmlPath = tempFileName;
                                            strHtmlPath = strHtmlPath + ".html";
                                            iFileNameIndex = 0;
                                            while (File.Exists(strHtmlPath))
                                            {
                                                strHtmlPath = tempFileName + "_" + iFileNameIndex + ".html";
                                                iFileNameIndex = iFileNameIndex + 1;
                                            }
                                        }
                                        FileStream fs = System.IO.File.Create(strHtmlPath);
                                        fs.Close();
                                    }
                                    catch (Exception exText4)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exText4);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread110");
                                    }
                                    if (System.IO.File.Exists(strHtmlPath))
                                    {
                                        try
                                        {
                                            System.IO.File.Delete(strHtmlPath);
                                        }
                                        catch (Exception exText5)
                                        {
                                            string msg1 = String.Format("{0} exception caught", exText5);
                                            Log.WriteErrorLog(" " + msg1 + " in VC.Thread111");
                                            strHtmlPath = strDestFilePath + "/" + iCurConvertedEMailsPerFolder + ".html";
                                        }
                                    }
                                    else
                                    {
                                        strHtmlPath = strDestFilePath + "/" + iCurConvertedEMailsPerFolder + ".html";
                                    }

                                    string strSaveOption = strHtmlPath;
                                    try
                                    {
                                        mailMessage.BodyEncoding = System.Text.Encoding.UTF8;
                                        mailMessage.Save(strSaveOption, SaveOptions.DefaultHtml);
                                    }
                                    catch (Exception exText6)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exText6);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread112");
                                        try
                                        {
                                            FailedEMailsPerFolderCountList[iForIndex] = FailedEMailsPerFolderCountList[iForIndex] + 1;
                                            iTotFailedEmailsCount += 1;
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                this.UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception exLog2)
                                        {
                                            string msg2 = String.Format("{0} exception caught", exLog2);
                                            Log.WriteErrorLog(" " + msg2 + " in VC.Thread113");
                                        }
                                        continue;
                                    }

                                    int iDocSaveIndex = strSaveOption.Length;
                                    try
                                    {
                                        // The .txt path replaces "html" at the end of the HTML
                                        // path: "dir/Hello.html" gives "dir/Hello.txt". If this
                                        // step throws, strTxtPath stays empty, the name step below
                                        // throws, and the message counts as failed.
                                        strTxtPath = strSaveOption.Substring(0, iDocSaveIndex - 4);
                                        strTxtPath = strTxtPath + "txt";

                                        if (strTxtPath.Length > 250)
                                        {
                                            string tempFileName = "";
                                            tempFileName = strSaveOption.Remove(250, strSaveOption.Length - 250);
                                            strTxtPath = tempFileName;
                                            strTxtPath = strTxtPath + ".txt";
                                            int iFileNameIndex = 0;
                                            while (File.Exists(strTxtPath))
                                            {
                                                strTxtPath = tempFileName + "_" + iFileNameIndex + ".txt";
                                                iFileNameIndex = iFileNameIndex + 1;
                                            }
                                        }
                                    }
                                    catch (Exception exTXT1)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exTXT1);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread114");
                                    }

                                    // The saved HTML bytes are read back so the combined text for
                                    // the .txt can wrap them; as in the DOC branch, the file on
                                    // disk is not rewritten.
                                    byte[] htmlFileByte = File.ReadAllBytes(strSaveOption);
                                    MapiMessage mapiMessageForHtml = null;

                                    try
                                    {
                                        mapiMessageForHtml = MapiMessage.FromMailMessage(mailMessage, MapiConversionOptions.UnicodeFormat);
                                    }
                                    catch (Exception exTxt2)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exTxt2);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread115");
                                    }

                                    string textname1 = string.Empty;
                                    try
                                    {
                                        textname1 = mailMessage.Date.ToString();
                                    }
                                    catch (Exception exTXT2)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exTXT2);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread116");
                                    }
                                    string strCC = string.Empty;
                                    try
                                    {
                                        if (mailMessage.CC.Count > 0)
                                        {
                                            textname1 = mailMessage.CC.ToString();
                                        }
                                    }
                                    catch (Exception exTXT3)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exTXT3);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread117");
                                    }
                                    string strAttachments = string.Empty;
                                    try
                                    {
                                        // Attachments are written to attachmentPath under cleaned
                                        // names and listed in the header, the same way as in the
                                        // HTML and DOC exports.
                                        foreach (MapiAttachment att in mapiMessageForHtml.Attachments)
                                        {
                                            string attachName = string.Empty;

                                            if (att.LongFileName != null)
                                            {
                                                attachName = att.LongFileName;
                                            }
                                            else if (att.DisplayName != null)
                                            {
                                                attachName = att.DisplayName;
                                            }
                                            else if (att.FileName != null)
                                            {
                                                attachName = att.FileName;
                                            }

                                            if (attachName.Length > 0)
                                            {
                                                strAttachments = strAttachments + attachName;
                                                strAttachments = strAttachments + ";";
                                            }

                                            attachName = attachName
                                                .Replace(':', '_')
                                                .Replace('*', '_')
                                                .Replace('?', '_')
                                                .Replace('>', '_')
                                                .Replace('<', '_')
                                                .Replace('|', '_')
                                                .Replace('"', '_')
                                                .Replace('\\', '_')
                                                .Replace('/', '_')
                                                .Replace('\t', '_')
                                                .Replace('\n', '_');

                                            string strAttachPath = attachmentPath + "/" + attachName;

                                            att.Save(strAttachPath);
                                        }
                                    }
                                    catch (Exception exTXTAttach)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exTXTAttach);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread118");
                                    }

                                    string strReport = string.Empty;

                                    string strCharSet = string.Empty;
                                    try
                                    {
                                        strCharSet = "utf-8";
                                    }
                                    catch (Exception exTXT119)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exTXT119);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread119");
                                    }

                                    // The header block gives the .txt its Date, From, To, Cc, Bcc,
                                    // Subject and Attachment lines above the message text.
                                    strReport = strReport + "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=" + strCharSet + "\"></head><body>";

                                    try
                                    {
                                        if (mapiMessage.DeliveryTime.ToString().Length > 0)
                                        {
                                            strReport = strReport + "<b>Date : " + mapiMessage.DeliveryTime.ToString() + "</b><br />";
                                        }
                                        else if (mailMessage.Date.ToString().Length > 0)
                                        {
                                            strReport = strReport + "<b>Date : " + mailMessage.Date.ToString() + "</b><br />";
                                        }
                                    }
                                    catch (Exception exTXT4)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exTXT4);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread120");
                                    }
                                    try
                                    {
                                        if (mailMessage.From.ToString().Length > 0)
                                        {
                                            string htmlFrom = mailMessage.From.ToString();
                                            htmlFrom = htmlFrom.Replace("<", "");
                                            htmlFrom = htmlFrom.Replace(">", "");
                                            strReport = strReport + "<b>From : " + htmlFrom + "</b><br />";
                                        }
                                    }
                                    catch (Exception exTXT5)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exTXT5);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread121");
                                    }
                                    try
                                    {
                                        if (mailMessage.To.ToString().Length > 0)
                                        {
                                            string htmlTo = mailMessage.To.ToString();
                                            htmlTo = htmlTo.Replace("<", "");
                                            htmlTo = htmlTo.Replace(">", "");
                                            strReport = strReport + "<b>To : " + htmlTo + "</b><br />";
                                        }
                                    }
                                    catch (Exception exTXT6)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exTXT6);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread122");
                                    }
                                    try
                                    {
                                        if (mailMessage.CC.Count > 0)
                                        {
                                            string htmlCc = mailMessage.CC.ToString();
                                            htmlCc = htmlCc.Replace("<", "");
                                            htmlCc = htmlCc.Replace(">", "");
                                            strReport = strReport + "<b>Cc : " + htmlCc + "</b><br />";
                                        }
                                    }
                                    catch (Exception exTXT7)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exTXT7);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread123");
                                    }

                                    try
                                    {
                                        if (mailMessage.Bcc.Count > 0)
                                        {
                                            string htmlBcc = mailMessage.Bcc.ToString();
                                            htmlBcc = htmlBcc.Replace("<", "");
                                            htmlBcc = htmlBcc.Replace(">", "");
                                            strReport = strReport + "<b>BCc : " + htmlBcc + "</b><br />";
                                        }
                                    }
                                    catch (Exception exTXT8)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exTXT8);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread124");
                                    }
                                    try
                                    {
                                        if (mailMessage.Subject.ToString().Length > 0)
                                        {
                                            strReport = strReport + "<b>Subject : " + System.Net.WebUtility.HtmlEncode(mailMessage.Subject.ToString()) + "</b><br />";

                                            string iCurMhtTitle = mailMessage.Subject.ToString();
                                            iCurMhtTitle.Trim();
                                            iCurMhtTitle = iCurMhtTitle.Replace(':', '_')
                                                .Replace('*', '_')
                                                .Replace('?', '_')
                                                .Replace('>', '_')
                                                .Replace('<', '_')
                                                .Replace('|', '_')
                                                .Replace('"', '_')
                                                .Replace('\\', '_')
                                                .Replace('/', '_')
                                                .Replace('\t', '_')
                                                .Replace('\n', '_');
                                        }
                                    }
                                    catch (Exception exTXT9)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exTXT9);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread125");
                                    }

                                    if (strAttachments.Length > 0)
                                    {
                                        strReport = strReport + "<b>Attachment : " + System.Net.WebUtility.HtmlEncode(strAttachments.ToString()) + "</b><br />";
                                    }

                                    strReport += "\r\n";
                                    strReport += System.Text.Encoding.UTF8.GetString(htmlFileByte);
                                    strReport += "</body></html>";

                                    try
                                    {
                                        string strTxtBaseName = "";
                                        strTxtBaseName = strTxtPath.Substring(0, strTxtPath.Length - 4);
                                        int iTxtIndex = 1;
                                        // A .txt of the same name is not overwritten: with
                                        // "Hello.txt" present, "dir/Hello_1.txt" is tried, then
                                        // "dir/Hello_2.txt".
                                        while (File.Exists(strTxtPath))
                                        {
                                            strTxtPath = strTxtBaseName + "_" + iTxtIndex + ".txt";
                                            iTxtIndex++;
                                        }

                                        MemoryStream ms = new MemoryStream();
                                        StreamWriter sw = new StreamWriter(ms);
                                        sw.Write(strReport);
                                        sw.Flush();

                                        Aspose.Words.Document doc = new Aspose.Words.Document(ms);
                                        // SaveFormat.Text writes the document as plain text; only
                                        // after this save does the message count as converted.
                                        doc.Save(strTxtPath, Aspose.Words.SaveFormat.Text);

                                        try
                                        {
                                            ConvertedEMailsPerFolderCountList[iForIndex] = ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                            iTotConvertedEmailsCount += 1;
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                this.UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception exLog1)
                                        {
                                            string msg1 = String.Format("{0} exception caught", exLog1);
                                            Log.WriteErrorLog(" " + msg1 + " in VC.Thread126");
                                        }

                                        //remove the intermediate html file
                                        if (File.Exists(strSaveOption))
                                        {
                                            File.Delete(strSaveOption);
                                        }
                                    }
                                    catch (Exception exTXT10)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exTXT10);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread127");
                                        try
                                        {
                                            FailedEMailsPerFolderCountList[iForIndex] = FailedEMailsPerFolderCountList[iForIndex] + 1;
                                            iTotFailedEmailsCount += 1;
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                this.UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception exLog2)
                                        {
                                            string msg2 = String.Format("{0} exception caught", exLog2);
                                            Log.WriteErrorLog(" " + msg2 + " in VC.Thread128");
                                        }
                                        continue;
                                    }
                                    continue;
                                }
                                catch (Exception exTXT11)
                                {
                                    string msg1 = String.Format("{0} exception caught", exTXT11);
                                    Log.WriteErrorLog(" " + msg1 + " in VC.Thread129");
                                    continue;
                                }
                            }
                            else if (iExportType == Constants.const_isOLM)
                            {
                                try
                                {
                                    // Each message becomes an XML file in the folder's directory,
                                    // named from listIndexJ after the fixed text "message_0000"
                                    // with no padding: index 7 gives message_00007.xml and index
                                    // 12 gives message_000012.xml.
                                    string OlmEMLPath = inputListFinOLMFolderInfo[iForIndex] + "/" + "message_0000" + listIndexJ + ".xml";

                                    // CreateXMLFile receives both message forms, the target file
                                    // and the folder directory; the count rises only if it returns
                                    // without an exception.
                                    CreateXMLFile(mailMessage, mapiMessage, OlmEMLPath, inputListFinOLMFolderInfo[iForIndex]);

                                    try
                                    {
                                        ConvertedEMailsPerFolderCountList[iForIndex] = ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                        iTotConvertedEmailsCount += 1;
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            this.UpdateExportStatus();
                                        });
                                    }
                                    catch (Exception exOLM2)
                                    {
                                        string msg1 = String.Format("{0} exception caught", exOLM2);
                                        Log.WriteErrorLog(" " + msg1 + " in VC.Thread130");
                                    }
                                }
                                catch (Exception exOLM3)
                                {
                                    string msg1 = String.Format("{0} exception caught", exOLM3);
                                    Log.WriteErrorLog(" " + msg1 + " in VC.Thread131");
                                    // Any failure in the OLM branch, CreateXMLFile included,
                                    // counts the message as failed.
                                    FailedEMailsPerFolderCountList[iForIndex] = FailedEMailsPerFolderCountList[iForIndex] + 1;
                                    iTotFailedEmailsCount += 1;
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        this.UpdateExportStatus();
                                    });
                                }
                            }
                        }
                    }
                    // After the last message or a break, the status becomes "Aborted" if StopFlag
                    // is set and "Completed" otherwise, which includes a loop ended by the
                    // 25-message limit or one whose messages all failed.
                    ExportedStatusList[iForIndex] = StopFlag ? "Aborted" : "Completed";
                    // UpdateLog is called on this thread with the folder's index in a ThreadParam,
                    // before iForIndex moves on.
                    UpdateLog(this, new DoWorkEventArgs(new ThreadParam { index = iForIndex }));
                    // iCurMsgFilesCount counts folders that reached the message loop; skipped
                    // folders and those left at a folder-step continue are not included.
                    iCurMsgFilesCount++;
                    iForIndex += 1;
                }
                // bMainThreadComplete and iCurThreadCount are set before MainThreadCompleteProc is
                // queued, so the main-thread code sees the run as finished.
                bMainThreadComplete = true;
                iCurThreadCount = 0;

                BeginInvokeOnMainThread(() =>
                {
                    MainThreadCompleteProc();
                });
            }
            catch (Exception exMainThread1)
            {
                // An exception not handled inside ends the run here with only a log entry;
                // bMainThreadComplete is not set and MainThreadCompleteProc is not queued on this
                // path.
                string msg1 = String.Format("{0} exception caught", exMainThread1);
                Log.WriteErrorLog(" " + msg1 + " in VC.Thread132");
            }
        }
    }
}
