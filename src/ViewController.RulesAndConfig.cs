/*
 * Finishing, filtering and settings code for a macOS mail export view controller. CheckMessageSave
 * decides whether a message passes the enabled filters. GetSavingName and GetCSVStringFromEmail
 * shape the file name and CSV row written for a message. MainThreadCompleteProc wraps up an export
 * by packaging OLM output, logging summary counts and handing back to the UI on the main thread.
 * The config methods share CONFIGFILEPATH and CONFIGFILENAMEWITHPATH, encrypt each line
 * separately, and are read back one decrypted line at a time. Failures are mostly caught close to
 * where they happen, so a failing step gives a fallback value instead of ending the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using AppKit;
using Foundation;
using System.Threading;
using Aspose.Email.Mapi;
using Aspose.Email;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Clients.Pop3;
using Aspose.Email.Storage.Pst;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Clients;
using Aspose.Words;
using System.Resources;

using System.Runtime.InteropServices;
using System.ComponentModel;
using iText.Kernel.Pdf;
using iText.Layout;
using iText.Layout.Element;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Runs the closing steps of an export in a fixed order: mark completion, package OLM
        /// output, log the destination and totals, then queue the UI updates. Each later step sits
        /// in its own try block, so a failure in one is logged under its own MTCP tag and the
        /// remaining steps still run.
        /// </summary>
        public void MainThreadCompleteProc()
        {
            // Sets the completion flag before any packaging or logging runs, so code that reads
            // MainThreadCompleteFlag sees the export as finished even if a later step throws.
            MainThreadCompleteFlag = 1;
            ShowXButton();

            // For OLM exports, messages are first written under a "Local" folder in the
            // destination. That folder is packed into a single archive and then removed.
            if (iExportType == Constants.const_isOLM)
            {
                try
                {
                    // The hour format "hh" is 12-hour and has no AM/PM marker, and hyphens are
                    // used instead of colons, so the time adds no colon to the file name.
                    string timeStampolk = DateTime.Now.ToString("dd-MM-yyyy hh-mm");
                    string olkName = "Outlook for Mac Archive_" + timeStampolk + ".olm";
                    string sourceOlk = strDestFilePath + "/" + olkName;
                    CreateOLMFile(strDestFilePath, sourceOlk);

                }
                catch (Exception e)
                {
                    string strError = string.Format("{0} exception caught", e);
                    Log.WriteErrorLog(" " + strError + " in VC.MTCP01");
                }

                try
                {
                    // The "Local" folder is deleted recursively even if archive creation failed
                    // above, because the two steps are in separate try blocks.
                    Directory.Delete(strDestFilePath + "/" + "Local", true);
                }
                catch (Exception e)
                {
                    string strError = string.Format("{0} exception caught", e);
                    Log.WriteErrorLog(" " + strError + " in VC.MTCP02");
                }
            }

            try
            {
                // For every IMAP-style destination, the logged path is prefixed with the
                // destination account, because strDestFilePath alone is a folder on that server.
                if (iExportType == Constants.const_isImap || iExportType == Constants.const_isGMail || iExportType == Constants.const_isGoogleApps || iExportType == Constants.const_isOffice365 || iExportType == Constants.const_isLiveExchange || iExportType == Constants.const_isRediffmail || iExportType == Constants.const_isYahoo)
                {
                    Log.WriteLog("Destination Path : " + IMAPEmailDest + "/" + strDestFilePath);
                }
                else
                {
                    Log.WriteLog("Destination Path : " + strDestFilePath);
                }

                Log.WriteLog("\n");
            }
            catch (Exception e)
            {
                string strError = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strError + " in VC.MTCP03");
            }

            int iTotFoldersLessSkippedCount = 0;
            try
            {
                // Folders processed equals the folders in inputListFin minus those skipped. For
                // example, 10 listed and 2 skipped gives 8, which is logged as "8/10". If the
                // subtraction throws, the value stays 0.
                iTotFoldersLessSkippedCount = inputListFin.Count - iTotFoldersSkippedCount;
            }
            catch (Exception e)
            {
                string strError = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strError + " in VC.MTCP04");
            }

            try
            {
                Log.WriteLog("Total Folders Processed :" + iTotFoldersLessSkippedCount.ToString() + "/" + inputListFin.Count.ToString());
                Log.WriteLog("Total Folders Skipped :" + iTotFoldersSkippedCount.ToString());
                Log.WriteLog("Total Messages Converted : " + iTotConvertedEmailsCount.ToString());
                Log.WriteLog("Total Messages Failed : " + iTotFailedEmailsCount.ToString());
                Log.WriteLog("\n");

                // StopFlag chooses between the aborted and completed lines. Totals are logged in
                // both cases, so a stopped run still records its partial counts.
                if (StopFlag == true)
                {
                    Log.WriteLog("Conversion aborted.");
                }
                else
                {
                    Log.WriteLog("Conversion completed successfully");
                }

                Log.WriteLog("----------------------------------------------");
            }
            catch (Exception e)
            {
                string strError = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strError + " in VC.MTCP05");
            }

            try
            {
                // BeginInvokeOnMainThread queues both delegates on the main thread in order, so
                // UpdateExportStatus runs before OnExportComplete. This lets the method be called
                // from a worker thread and still touch the UI.
                BeginInvokeOnMainThread(delegate
                {
                    UpdateExportStatus();
                });

                BeginInvokeOnMainThread(delegate
                {
                    OnExportComplete();
                });
            }
            catch (Exception e)
            {
                string strError = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strError + " in VC.MTCP06");
            }
        }

        /// <summary>
        /// Returns true when the message should be exported. With no filter enabled it always
        /// passes. Otherwise every enabled filter must match: an AND over the subject, from, to and
        /// date checks. Example: subject and from filters are on, the subject matches but the
        /// sender does not, so 2 are applicable, 1 is valid, and the result is false.
        /// </summary>
        public bool CheckMessageSave(string strFromMailMessage, string strToMailMessage, string strSubMailMessage, DateTime dtTimeMailMessage)
        {
            string strSubjectMailMessage = strSubMailMessage;

            string strFromMailMessage1 = string.Empty;
            try
            {
                strFromMailMessage1 = strFromMailMessage;
            }
            catch
            {
            }

            string strToMailMessage1 = string.Empty;
            try
            {
                strToMailMessage1 = strToMailMessage;
            }
            catch
            {
            }

            DateTime dtTimeMailMessage1 = dtTimeMailMessage;
            // Both branches assign the same value, so dtTimeMailMessage1 always equals the
            // incoming date whatever its text form is.
            if (dtTimeMailMessage.ToString() != "01-01-0001 00:00:00")
            {
                dtTimeMailMessage1 = dtTimeMailMessage;
            }
            else
            {
                dtTimeMailMessage1 = dtTimeMailMessage;
            }

            // iTotApplicableFilterCount counts the enabled filters and iTotValidFilterCount counts
            // the ones that matched. The decision at the end compares the two.
            int iTotApplicableFilterCount = 0;
            int iTotValidFilterCount = 0;

            try
            {
                try
                {
                    // T3C14 enables the subject filter. The applicable count is raised before any
                    // work that can throw. If a null subject or null strSub throws, that filter
                    // counts as enabled but unmatched, and the message is rejected.
                    if (T3C14 == true)
                    {
                        iTotApplicableFilterCount = iTotApplicableFilterCount + 1;

                        // Reserved path characters in the subject are turned into '_' before
                        // matching. For example, "Re: Plan?" becomes "Re_ Plan_", so it is this
                        // replaced text that the filter is searched against.
                        if (strSubjectMailMessage.Length > 0)
                        {
                            strSubjectMailMessage.Trim();
                            strSubjectMailMessage = strSubjectMailMessage.Replace(':', '_');
                            strSubjectMailMessage = strSubjectMailMessage.Replace('*', '_');
                            strSubjectMailMessage = strSubjectMailMessage.Replace('?', '_');
                            strSubjectMailMessage = strSubjectMailMessage.Replace('>', '_');
                            strSubjectMailMessage = strSubjectMailMessage.Replace('<', '_');
                            strSubjectMailMessage = strSubjectMailMessage.Replace('|', '_');
                            strSubjectMailMessage = strSubjectMailMessage.Replace('"', '_');
                            strSubjectMailMessage = strSubjectMailMessage.Replace('\\', '_');
                            strSubjectMailMessage = strSubjectMailMessage.Replace('/', '_');
                            strSubjectMailMessage = strSubjectMailMessage.Replace('\t', '_');
                            strSubjectMailMessage = strSubjectMailMessage.Replace('\n', '_');
                        }

                        string strFilterSubText = strSub;
                        // The match is a case-insensitive substring test. An empty message field
                        // or an empty filter text never matches, so enabling a filter with blank
                        // text rejects every message.
                        if (strSubjectMailMessage.Length > 0 && strFilterSubText.Length > 0 && strSubjectMailMessage.ToLower().IndexOf(strFilterSubText.ToLower(), 0) != -1)
                        {
                            iTotValidFilterCount = iTotValidFilterCount + 1;
                        }
                    }
                }
                catch
                {
                }

                try
                {
                    // T3C12 enables the sender filter. It uses the same replace-then-substring
                    // test as the subject, against strFrom.
                    if (T3C12 == true)
                    {
                        iTotApplicableFilterCount = iTotApplicableFilterCount + 1;

                        if (strFromMailMessage1.Length > 0)
                        {
                            strFromMailMessage1.Trim();
                            strFromMailMessage1 = strFromMailMessage1.Replace(':', '_');
                            strFromMailMessage1 = strFromMailMessage1.Replace('*', '_');
                            strFromMailMessage1 = strFromMailMessage1.Replace('?', '_');
                            strFromMailMessage1 = strFromMailMessage1.Replace('>', '_');
                            strFromMailMessage1 = strFromMailMessage1.Replace('<', '_');
                            strFromMailMessage1 = strFromMailMessage1.Replace('|', '_');
                            strFromMailMessage1 = strFromMailMessage1.Replace('"', '_');
                            strFromMailMessage1 = strFromMailMessage1.Replace('\\', '_');
                            strFromMailMessage1 = strFromMailMessage1.Replace('/', '_');
                            strFromMailMessage1 = strFromMailMessage1.Replace('\t', '_');
                            strFromMailMessage1 = strFromMailMessage1.Replace('\n', '_');
                        }

                        string strFilterFromText = strFrom;
                        if (strFromMailMessage1.Length > 0 && strFilterFromText.Length > 0 && strFromMailMessage1.ToLower().IndexOf(strFilterFromText.ToLower(), 0) != -1)
                        {
                            iTotValidFilterCount = iTotValidFilterCount + 1;
                        }
                    }
                }
                catch
                {
                }

                try
                {
                    // T3C13 enables the recipient filter. It uses the same test against strTo.
                    if (T3C13 == true)
                    {
                        iTotApplicableFilterCount = iTotApplicableFilterCount + 1;

                        if (strToMailMessage1.Length > 0)
                        {
                            strToMailMessage1.Trim();
                            strToMailMessage1 = strToMailMessage1.Replace(':', '_');
                            strToMailMessage1 = strToMailMessage1.Replace('*', '_');
                            strToMailMessage1 = strToMailMessage1.Replace('?', '_');
                            strToMailMessage1 = strToMailMessage1.Replace('>', '_');
                            strToMailMessage1 = strToMailMessage1.Replace('<', '_');
                            strToMailMessage1 = strToMailMessage1.Replace('|', '_');
                            strToMailMessage1 = strToMailMessage1.Replace('"', '_');
                            strToMailMessage1 = strToMailMessage1.Replace('\\', '_');
                            strToMailMessage1 = strToMailMessage1.Replace('/', '_');
                            strToMailMessage1 = strToMailMessage1.Replace('\t', '_');
                            strToMailMessage1 = strToMailMessage1.Replace('\n', '_');
                        }

                        string strFilterToText = strTo;
                        if (strToMailMessage1.Length > 0 && strFilterToText.Length > 0 && strToMailMessage1.ToLower().IndexOf(strFilterToText.ToLower(), 0) != -1)
                        {
                            iTotValidFilterCount = iTotValidFilterCount + 1;
                        }
                    }
                }
                catch
                {
                }

                try
                {
                    // T3C11 enables the date-range filter. Both ends and the message date are cut
                    // to their day, so time of day is ignored.
                    if (T3C11 == true)
                    {
                        iTotApplicableFilterCount = iTotApplicableFilterCount + 1;

                        // nsDate1 and nsDate2 are converted from NSDate with an explicit cast. If
                        // either conversion throws, the date filter counts as applicable but
                        // unmatched.
                        var firstDate = (DateTime)nsDate1;
                        var secondDate = (DateTime)nsDate2;
                        var now1 = new DateTime(firstDate.Year, firstDate.Month, firstDate.Day);
                        var now2 = new DateTime(dtTimeMailMessage1.Year, dtTimeMailMessage1.Month, dtTimeMailMessage1.Day);

                        // The start day is inclusive and the end day is exclusive. With range days
                        // 1 to 5, a message on day 1 passes and one on day 5 fails.
                        if (DateTime.Compare(now2, now1) >= 0)
                        {
                            var now3 = new DateTime(secondDate.Year, secondDate.Month, secondDate.Day);
                            if (DateTime.Compare(now2, now3) < 0)
                            {
                                iTotValidFilterCount = iTotValidFilterCount + 1;
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            catch
            {
            }

            // The check iTotValidFilterCount > 0 keeps a true result from depending on equal
            // counts of zero. That case is already covered by the first branch.
            if (iTotApplicableFilterCount == 0)
            {
                return true;
            }
            else if (iTotValidFilterCount > 0 && iTotApplicableFilterCount == iTotValidFilterCount)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Builds one CSV row for the message. The columns are date, subject, body, from, to, cc,
        /// attachment names, and the folder path when there are attachments. Every field is wrapped
        /// in double quotes and followed by a comma, so the row ends with a trailing separator. A
        /// field that throws is written as an empty quoted field, which keeps later columns in
        /// place. Attachments are also saved to strFolderPath as a side effect.
        /// </summary>
        public string GetCSVStringFromEmail(MapiMessage mapiMessageObj, Aspose.Email.MailMessage mailMessageObj, string strFolderPath)
        {
            string strCsvStr = string.Empty;

            try
            {
                // csvDelimiter is the quoting character around each field, not the column
                // separator. Double quotes are removed from field text, so a field cannot close
                // its own quotes early.
                char csvDelimiter = '\"';
                char csvSeparator = ',';

                //Date
                try
                {
                    // The date is written with DateTime.ToString(), so its layout follows the
                    // current culture.
                    DateTime objDate = mapiMessageObj.DeliveryTime;
                    strCsvStr = strCsvStr + csvDelimiter + objDate.ToString() + csvDelimiter + csvSeparator;
                }
                catch
                {
                    strCsvStr = strCsvStr + csvDelimiter + csvDelimiter + csvSeparator;
                }

                //Subject
                try
                {
                    // A null Subject throws here and falls to the catch, which writes an empty
                    // field.
                    strCsvStr = strCsvStr + csvDelimiter + mapiMessageObj.Subject.Replace("\"", "") + csvDelimiter + csvSeparator;
                }
                catch
                {
                    strCsvStr = strCsvStr + csvDelimiter + csvDelimiter + csvSeparator;
                }

                //Body
                try
                {
                    string strFileBodyCont = mapiMessageObj.Body;
                    strFileBodyCont = strFileBodyCont.Replace("\"", "");
                    // The body is cut to its first 32500 characters after quotes are removed. A
                    // longer body keeps only that prefix.
                    if (strFileBodyCont.Length > 32500)
                    {
                        strFileBodyCont = strFileBodyCont.Remove(32500);
                    }
                    strCsvStr = strCsvStr + csvDelimiter + strFileBodyCont + csvDelimiter + csvSeparator;
                }
                catch
                {
                    strCsvStr = strCsvStr + csvDelimiter + csvDelimiter + csvSeparator;
                }

                //From
                try
                {
                    string strFileFromCont = mapiMessageObj.SenderEmailAddress;
                    strFileFromCont = strFileFromCont.Replace("\"", "");
                    // Commas in address fields become semicolons. Commas inside quoted fields
                    // would still parse, so this only changes how address lists read.
                    strFileFromCont = strFileFromCont.Replace(",", ";");
                    strCsvStr = strCsvStr + csvDelimiter + strFileFromCont + csvDelimiter + csvSeparator;
                }
                catch
                {
                    strCsvStr = strCsvStr + csvDelimiter + csvDelimiter + csvSeparator;
                }

                //To
                try
                {
                    string strFileToCont = mapiMessageObj.DisplayTo;
                    strFileToCont = strFileToCont.Replace("\"", "");
                    strFileToCont = strFileToCont.Replace(",", ";");
                    strCsvStr = strCsvStr + csvDelimiter + strFileToCont + csvDelimiter + csvSeparator;
                }
                catch
                {
                    strCsvStr = strCsvStr + csvDelimiter + csvDelimiter + csvSeparator;
                }

                //Cc
                try
                {
                    string strCcToCont = mapiMessageObj.DisplayCc;
                    strCcToCont = strCcToCont.Replace("\"", "");
                    strCcToCont = strCcToCont.Replace(",", ";");
                    strCsvStr = strCsvStr + csvDelimiter + strCcToCont + csvDelimiter + csvSeparator;
                }
                catch
                {
                    strCsvStr = strCsvStr + csvDelimiter + csvDelimiter + csvSeparator;
                }

                //Attach File Names
                string strAttachFileNames = string.Empty;
                try
                {
                    // For each attachment, the name comes from LongFileName, then DisplayName,
                    // then FileName, whichever is first non-null. An attachment with none of these
                    // is left out of the list and is not saved.
                    foreach (MapiAttachment mapiAttachmentObj in mapiMessageObj.Attachments)
                    {
                        string strFileName = string.Empty;
                        if (mapiAttachmentObj.LongFileName != null)
                        {
                            strFileName = mapiAttachmentObj.LongFileName;
                        }
                        else if (mapiAttachmentObj.DisplayName != null)
                        {
                            strFileName = mapiAttachmentObj.DisplayName;
                        }
                        else if (mapiAttachmentObj.FileName != null)
                        {
                            strFileName = mapiAttachmentObj.FileName;
                        }

                        if (strFileName.Length > 0)
                        {
                            // The CSV lists the name before reserved characters are replaced, each
                            // followed by "; ". The copy on disk uses the replaced name below, so
                            // the two can differ.
                            strAttachFileNames = strAttachFileNames + strFileName + "; ";

                            try
                            {
                                strFileName.Trim();
                                strFileName = strFileName.Replace(':', '_');
                                strFileName = strFileName.Replace('*', '_');
                                strFileName = strFileName.Replace('?', '_');
                                strFileName = strFileName.Replace('>', '_');
                                strFileName = strFileName.Replace('<', '_');
                                strFileName = strFileName.Replace('|', '_');
                                strFileName = strFileName.Replace('"', '_');
                                strFileName = strFileName.Replace('\\', '_');
                                strFileName = strFileName.Replace('/', '_');
                                strFileName = strFileName.Replace('\t', '_');
                                strFileName = strFileName.Replace('\n', '_');

                                string strAttachFile = strFolderPath + "/" + strFileName;
                                // Each attachment is saved into strFolderPath. A save failure is
                                // logged and the loop goes on with the next attachment, and the
                                // name stays in the CSV list.
                                mapiAttachmentObj.Save(strAttachFile);
                            }
                            catch (Exception e)
                            {
                                string strError = string.Format("{0} exception caught", e);
                                Log.WriteErrorLog(" " + strError + " in ThreadRunFunc60 func");
                            }
                        }
                    }

                    // If the attachment loop throws partway, this line is skipped and the catch
                    // writes an empty field instead. Any names already gathered are then not
                    // written to the row.
                    strCsvStr = strCsvStr + csvDelimiter + strAttachFileNames + csvDelimiter + csvSeparator;
                }
                catch (Exception e)
                {
                    strCsvStr = strCsvStr + csvDelimiter + csvDelimiter + csvSeparator;
                    string strError = string.Format("{0} exception caught", e);
                    Log.WriteErrorLog(" " + strError + " in ThreadRunFunc61 func");
                }

                try
                {
                    // The folder path column is added only when at least one attachment name was
                    // found. Rows with attachments therefore have one more column than rows
                    // without.
                    if (strAttachFileNames.Length > 0)
                    {
                        strCsvStr = strCsvStr + csvDelimiter + strFolderPath + csvDelimiter + csvSeparator;
                    }
                }
                catch (Exception e)
                {
                    string strError = string.Format("{0} exception caught", e);
                    Log.WriteErrorLog(" " + strError + " in ThreadRunFunc62 func");
                }
            }
            catch (Exception e)
            {
                string strError = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strError + " in ThreadRunFunc63 func");
            }

            return strCsvStr;
        }

        /// <summary>
        /// Builds the base file name for a message from its subject, sender and delivery time, in
        /// the pattern chosen by SelectedNamingCon (0 to 9). Any other value returns an empty
        /// string. Pattern 9 uses only the running number iFileNo.
        /// </summary>
        public string GetSavingName(MapiMessage mapiMessage, Aspose.Email.MailMessage mailMessages, int iFileNo)
        {
            string strSavingName = string.Empty;
            string strSubject = string.Empty;
            string strFrom = string.Empty;
            string strDay = string.Empty;
            string strMonth = string.Empty;
            string strYear = string.Empty;
            string strHour = string.Empty;
            string strMinute = string.Empty;
            string strSecond = string.Empty;

            try
            {
                // Subject and From are each replaced character by character into file-name-safe
                // text. If either is null or throws, its part stays empty and the name still
                // forms, for example "_5-3-…" for pattern 0 with no subject.
                if (mailMessages.Subject.ToString().Length > 0)
                {
                    strSubject = mailMessages.Subject.ToString();
                    strSubject.Trim();
                    strSubject = strSubject.Replace(':', '_');
                    strSubject = strSubject.Replace('*', '_');
                    strSubject = strSubject.Replace('?', '_');
                    strSubject = strSubject.Replace('>', '_');
                    strSubject = strSubject.Replace('<', '_');
                    strSubject = strSubject.Replace('|', '_');
                    strSubject = strSubject.Replace('"', '_');
                    strSubject = strSubject.Replace('\\', '_');
                    strSubject = strSubject.Replace('/', '_');
                    strSubject = strSubject.Replace('\t', '_');
                    strSubject = strSubject.Replace('\n', '_');
                }
            }
            catch (Exception e)
            {
                string strError = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strError + " in GetSavingName01 func");
            }

            try
            {
                if (mailMessages.From.ToString().Length > 0)
                {
                    strFrom = mailMessages.From.ToString();
                    strFrom.Trim();
                    strFrom = strFrom.Replace(':', '_');
                    strFrom = strFrom.Replace('*', '_');
                    strFrom = strFrom.Replace('?', '_');
                    strFrom = strFrom.Replace('>', '_');
                    strFrom = strFrom.Replace('<', '_');
                    strFrom = strFrom.Replace('|', '_');
                    strFrom = strFrom.Replace('"', '_');
                    strFrom = strFrom.Replace('\\', '_');
                    strFrom = strFrom.Replace('/', '_');
                    strFrom = strFrom.Replace('\t', '_');
                    strFrom = strFrom.Replace('\n', '_');
                }
            }
            catch (Exception e)
            {
                string strError = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strError + " in GetSavingName02 func");
            }

            try
            {
                // Date parts come from the MAPI delivery time. Only if reading it throws does the
                // code fall back to the MailMessage Date.
                strDay = mapiMessage.DeliveryTime.Day.ToString();
                strMonth = mapiMessage.DeliveryTime.Month.ToString();
                strYear = mapiMessage.DeliveryTime.Year.ToString();
                strHour = mapiMessage.DeliveryTime.Hour.ToString();
                strMinute = mapiMessage.DeliveryTime.Minute.ToString();
                // Numbers are not zero-padded. Hour 9 and minute 5 give "95" in patterns 5 and 6,
                // and day 5 is "5", not "05".
                strSecond = mapiMessage.DeliveryTime.Second.ToString();
            }
            catch (Exception e)
            {
                string strError = string.Format("{0} exception caught", e);
                strDay = mailMessages.Date.Day.ToString();
                strMonth = mailMessages.Date.Month.ToString();
                strYear = mailMessages.Date.Year.ToString();
                strHour = mailMessages.Date.Hour.ToString();
                strMinute = mailMessages.Date.Minute.ToString();
                strSecond = mailMessages.Date.Second.ToString();
                Log.WriteErrorLog(" " + strError + " in GetSavingName03 func");
            }

            if (SelectedNamingCon == 0)
            {
                // Patterns 0, 2 and 3 use day-month-year. Patterns 1, 4, 5, 6 and 8 use
                // year-month-day. Pattern 7 uses month-day-year. Pattern 4 also adds hour, minute
                // and second joined by '_'.
                strSavingName = strSubject + "_" + strDay + "-" + strMonth + "-" + strYear;
            }
            else if (SelectedNamingCon == 1)
            {
                strSavingName = strFrom + "_" + strSubject + "_" + strYear + "-" + strMonth + "-" + strDay;
            }
            else if (SelectedNamingCon == 2)
            {
                strSavingName = strFrom + "_" + strSubject + "_" + strDay + "-" + strMonth + "-" + strYear;
            }
            else if (SelectedNamingCon == 3)
            {
                strSavingName = strDay + "-" + strMonth + "-" + strYear + "_" + strFrom + "_" + strSubject;
            }
            else if (SelectedNamingCon == 4)
            {
                strSavingName = strYear + "-" + strMonth + "-" + strDay + " " + strHour + "_" + strMinute + "_" + strSecond + "_" + strFrom + "_" + strSubject;
            }
            else if (SelectedNamingCon == 5)
            {
                strSavingName = strYear + "-" + strMonth + "-" + strDay + "-" + strHour + strMinute;
            }
            else if (SelectedNamingCon == 6)
            {
                strSavingName = strFrom + "_" + strYear + "-" + strMonth + "-" + strDay + "-" + strHour + strMinute;
            }
            else if (SelectedNamingCon == 7)
            {
                strSavingName = strMonth + "-" + strDay + "-" + strYear + "_" + strSubject + "_" + strFrom;
            }
            else if (SelectedNamingCon == 8)
            {
                strSavingName = strYear + "-" + strMonth + "-" + strDay + "_" + strFrom + "_" + strSubject;
            }
            else if (SelectedNamingCon == 9)
            {
                strSavingName = iFileNo.ToString();
            }

            return strSavingName;
        }

        /// <summary>
        /// Creates CONFIGFILEPATH if needed, then creates or overwrites strFileName inside it with
        /// one encrypted header line. Any earlier entries in that file are lost.
        /// AddEntryInToConfigFile appends to CONFIGFILENAMEWITHPATH, so entries follow this header
        /// only when both refer to the same file.
        /// </summary>
        public void CreateConfigFile(string strFileName)
        {
            try
            {
                if (!Directory.Exists(CONFIGFILEPATH))
                {
                    Directory.CreateDirectory(CONFIGFILEPATH);
                }

                FileStream objFileStream = new FileStream(CONFIGFILEPATH + "/" + strFileName, FileMode.Create, FileAccess.ReadWrite);
                StreamWriter sw = new StreamWriter(objFileStream);

                // The header is encrypted with the same key and line format as the entries, so
                // readers can decrypt every line the same way.
                String strwriteString = Security.Encrypt(Constants.PRODUCTNAMEDIR + " config File", Constants.SECURITY_KEY);
                sw.WriteLine(strwriteString);
                sw.Close();
                objFileStream.Close();
            }
            catch (Exception e)
            {
                string strError = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strError + " in CreateConfigFile func");
            }
        }

        /// <summary>
        /// Appends strData as one encrypted line. FileMode.Append creates the file if it is
        /// missing, though it then has no header line.
        /// </summary>
        public void AddEntryInToConfigFile(string strData)
        {
            try
            {
                FileStream objFileStream = new FileStream(CONFIGFILENAMEWITHPATH, FileMode.Append, FileAccess.Write);
                StreamWriter sw = new StreamWriter(objFileStream);

                String strwriteString = Security.Encrypt(strData, Constants.SECURITY_KEY);
                sw.WriteLine(strwriteString);
                sw.Close();
                objFileStream.Close();
            }
            catch (Exception e)
            {
                string strError = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strError + " in AddEntryInToConfigFile func");
            }
        }

        /// <summary>
        /// Finds the first decrypted line containing strDataToRead and returns the rest of that
        /// line. It returns "1" when the file is missing or reading fails, and an empty string when
        /// no line matches. Callers must tell "1" apart from a stored value of "1".
        /// </summary>
        public string ReadEntryFromConfigFile(string strFileName, string strDataToRead)
        {
            string strData = "";

            try
            {
                string strFileNameWithPath;

                strFileNameWithPath = CONFIGFILEPATH + "/" + strFileName;

                if (!File.Exists(strFileNameWithPath))
                {
                    return "1";
                }

                StreamReader objStreamReader = new StreamReader(new FileStream(strFileNameWithPath, FileMode.Open, FileAccess.Read));
                string strRead;

                while ((strRead = objStreamReader.ReadLine()) != null)
                {
                    // Each line is decrypted on its own, which matches the
                    // one-encrypted-line-per-entry format the writers use.
                    string strLineRead = Security.Decrypt(strRead, Constants.ENC_DEC_KEY);

                    if (strLineRead.Contains(strDataToRead))
                    {
                        // The value is taken after the first strDataToRead.Length characters, so
                        // the key must start the line. For example, "PType:2" with key "PType:"
                        // gives "2".
                        strData = strLineRead.Substring(strDataToRead.Length);
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                string strError = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strError + " in RConfig");

                // A read error is reported to the user in a modal alert, so this method must run
                // on the main thread when it fails.
                NSAlert objAlert = new NSAlert();
                objAlert.AlertStyle = NSAlertStyle.Warning;
                objAlert.MessageText = "ErrorCode008: Error in reading product config file. ";
                objAlert.Icon = NSImage.ImageNamed(NSImageName.Caution);
                objAlert.RunModal();

                strData = "1";
            }

            return strData;
        }

        /// <summary>
        /// Returns 1 or 2 from the first PType line whose value is "1" or "2". It returns 0 when no
        /// such line exists, 3 when the config file is missing, and 1 when reading throws. Lines
        /// with any other PType value are skipped and the scan goes on.
        /// </summary>
        public int CheckProductType()
        {
            try
            {
                int iRetVal = 0;

                // A missing config file shows a modal alert and shows and enables ActLic before
                // returning 3.
                if (!File.Exists(CONFIGFILENAMEWITHPATH))
                {
                    NSAlert objAlert = new NSAlert();
                    objAlert.AlertStyle = NSAlertStyle.Warning;
                    objAlert.MessageText = "Product config file is missing. You have to re-activate your product.";
                    objAlert.Icon = NSImage.ImageNamed(NSImageName.Caution);
                    objAlert.RunModal();

                    ActLic.Hidden = false;
                    ActLic.Enabled = true;
                    return 3;
                }

                StreamReader objStreamReader = new StreamReader(new FileStream(CONFIGFILENAMEWITHPATH, FileMode.Open, FileAccess.Read));
                string strRead;

                while ((strRead = objStreamReader.ReadLine()) != null)
                {
                    string strLineRead = Security.Decrypt(strRead, Constants.SECURITY_KEY);

                    if (strLineRead.Contains("PType:"))
                    {
                        // Substring(6) removes the six characters of "PType:", so "PType:2" gives
                        // "2". It assumes the key starts the line.
                        string ProdType = strLineRead.Substring(6);

                        if (ProdType == "1")
                        {
                            iRetVal = 1;
                            break;
                        }
                        else if (ProdType == "2")
                        {
                            iRetVal = 2;
                            break;
                        }
                    }
                }

                return iRetVal;
            }
            catch (Exception e)
            {
                string strError = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strError + " in CheckProductType func");
                return 1;
            }
        }

        /// <summary>
        /// Sets the window title from the stored PType value. "2" gets the standard title and the
        /// output format list, "3" gets the pro title, and anything else gets the demo title. That
        /// includes "1", and "1" is also what ReadEntryFromConfigFile returns for a missing or
        /// unreadable file.
        /// </summary>
        public void PostActivation()
        {
            //read the product type from the config file and act accordingly
            strProductType = ReadEntryFromConfigFile(Constants.CONFIGFILE, "PType:");

            if (strProductType == "2")
            {
                try
                {
                    SetWindowTitle(Constants.STANDARD_PRODUCTNAME);

                    // The combo is cleared before adding the items, so calling this again does not
                    // duplicate the twelve format entries. Item 0, "PST", is selected.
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

                    Tab2Combo.SelectItem(0);
                }
                catch (Exception e)
                {
                    string strError = string.Format("{0} exception caught", e);
                    Log.WriteErrorLog(" " + strError + " in VC.PA01");
                }
            }
            else
            {
                // Only the "2" branch rebuilds Tab2Combo. For other product types the combo keeps
                // whatever items it already had.
                try
                {
                    if (strProductType == "3")
                    {
                        SetWindowTitle(Constants.PRO_PRODUCTNAME);
                    }
                    else
                    {
                        SetWindowTitle(Constants.PRODUCTNAMEDEMO);
                    }
                }
                catch (Exception e)
                {
                    string strError = string.Format("{0} exception caught", e);
                    Log.WriteErrorLog(" " + strError + " in VC.PA02");
                }
            }
        }

        /// <summary>
        /// Asks the user how to handle a failed IMAP save and records the choice in
        /// IMAPAppendAlertReturnFlag. Abort and Ignore set it to 1. Retry reconnects and sets it to
        /// 0, and so does any failure outside the reconnect block.
        /// </summary>
        public void IMAPAppendAlert()
        {
            try
            {
                string strMessage = "Some problem encountered while saving the message, Try Again?";
                NSAlert objAlert = new NSAlert();
                objAlert.AlertStyle = NSAlertStyle.Warning;
                objAlert.Icon = NSImage.ImageNamed(NSImageName.Caution);
                objAlert.InformativeText = strMessage;
                objAlert.MessageText = "Message Saving failed";
                objAlert.AddButton("Abort");
                objAlert.AddButton("Retry");
                objAlert.AddButton("Ignore");

                // RunModal returns 1000, 1001 or 1002 for the first, second and third added
                // button, so these codes follow the order Abort, Retry, Ignore.
                nint intret = objAlert.RunModal();

                if (intret == 1000)
                {
                    IMAPAppendAlertReturnFlag = 1;
                }
                if (intret == 1001)
                {
                    // The old destination client is disposed before a new one is made with the
                    // stored host, port, account and password.
                    imapClientDest.Dispose();

                    int iPort = 993;
                    // The default of 993 is always overwritten by the parsed IMAPPortDest. A
                    // non-numeric port throws here, outside the inner try, so the outer catch logs
                    // VC.IAA02 and sets the flag to 0.
                    iPort = int.Parse(IMAPPortDest);
                    try
                    {
                        imapClientDest = new ImapClient(IMAPHostDest, iPort , IMAPEmailDest, IMAPPassDest);
                        // Timeout is 40000 milliseconds. SecurityOptions.Auto lets the client
                        // choose the connection security.
                        imapClientDest.Timeout = 40000;
                        imapClientDest.SecurityOptions = Aspose.Email.Clients.SecurityOptions.Auto;

                        IMAPAppendAlertReturnFlag = 0;
                    }
                    catch (Exception e)
                    {
                        // If reconnecting fails, the error is logged and IMAPAppendAlertReturnFlag
                        // keeps the value it had before this prompt.
                        string strError = string.Format("{0} exception caught", e);
                        Log.WriteErrorLog(" " + strError + " in VC.IAA01");
                    }
                }
                if (intret == 1002)
                {
                    IMAPAppendAlertReturnFlag = 1;
                }
            }
            catch (Exception e)
            {
                string strError = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strError + " in VC.IAA02");
                IMAPAppendAlertReturnFlag = 0;
            }
        }
    }
}
