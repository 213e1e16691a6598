/*
 * Turns one mail message into an XML file by patching a copy of a template, and packs a folder
 * tree into one binary archive file. CreateXMLFile saves the message's attachments into a
 * com.microsoft.__Attachments folder under the given folder. It then rebuilds elements such as
 * body, addresses, subject and times by plain string search, and writes the text back once.
 * CreateOLMFile walks every file and directory under a folder and writes one record per entry,
 * then a directory of those records, then closing records pointing back at them. Most steps log
 * failures with a short code and carry on.
 */
using AppKit;
using System;
using Aspose.Email.Mapi;
using Aspose.Email;
using System.IO;
using System.Text;
using Foundation;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using iText.Kernel.Pdf;
using Aspose.Words;
using System.Linq;
using iText.Layout;
using iText.Layout.Element;
using Aspose.Email.Mime;
using Microsoft.Win32;
using Aspose;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Builds the XML for one message at strXMLPath. Attachments, body type, subject and
        /// delivery time come from mapiMessage; sender, recipients and a second set of attachments
        /// come from mailMessage. Each section runs in its own try block, so a missing tag or bad
        /// value only skips that section. Only failures outside those blocks (template copy, read
        /// or final write) reach the outer catch, which logs CXF015 and rethrows to the caller.
        /// </summary>
        private void CreateXMLFile(MailMessage mailMessage, MapiMessage mapiMessage, string strXMLPath, string strFolderPath)
        {
            try
            {
                // The template is looked up by relative path, so it must sit in the current
                // working directory. Overwrite is true, so an earlier file at strXMLPath is
                // replaced. All later edits work on the text in memory.
                File.Copy("messsage.dat", strXMLPath, true);
                byte[] bytes = File.ReadAllBytes(strXMLPath);
                // Decoding as UTF-8 here and encoding as UTF-8 in the final write keeps the file's
                // encoding the same across the edits.
                string xmlStr = Encoding.UTF8.GetString(bytes);
                try
                {
                    // attachStr collects the attachment list XML. It stays empty when neither
                    // message has attachments, and then nothing is inserted.
                    var attachStr = string.Empty;
                    // get attacmnet directory path
                    var attDirPath = strFolderPath + "/" + "com.microsoft.__Attachments";

                    // Create Attachment Directory if there is nay Attachment
                    if (mailMessage.Attachments.Count > 0 || mapiMessage.Attachments.Count > 0)
                    {
                        // Create directory
                        if (!Directory.Exists(attDirPath))
                        {
                            //Create folder
                            Directory.CreateDirectory(attDirPath);
                        }

                        // message attachments list    
                        try
                        {
                            // Opening tag of the list. The closing tag is appended further down
                            // under the same attachment-count test, so the two always come as a
                            // pair.
                            attachStr = "<OPFMessageCopyAttachmentList" + " " + "xml:space=\"preserve\">";
                        }
                        catch (Exception ex)
                        {
                            var message = string.Format("{0} exception caught", ex);
                            // Every catch in these methods logs the exception text with a short
                            // code that tells which step failed. CXF003 and CXF004 are each shared
                            // by two catches.
                            Log.WriteErrorLog(" " + message + " CXF001");
                        }
                    }

                    // attColl is walked by index. Each matching attachment has its own try block,
                    // so one failure is logged and the loop goes on to the next.
                    MapiAttachmentCollection attColl = mapiMessage.Attachments;
                    // Export mapimessage attachments to directory and build string for xml file
                    for (var i = 0; i < attColl.Count; i++)
                    {
                        var att = attColl[i];

                        // Only MAPI attachments whose DisplayName text appears in the HTML body
                        // are exported here; the rest of this collection is skipped. Every
                        // attachment of mailMessage is exported in the next loop.
                        if (mapiMessage.BodyHtml.Contains(att.DisplayName))
                        {
                            //Calc File Size and other info for XML file
                            try
                            {
                                var attContentID = string.Empty;

                                //get attach content type for xml file
                                try
                                {
                                    // Prefers PR_ATTACH_CONTENT_ID and falls back to
                                    // PR_ATTACH_CONTENT_ID_W. If neither is present, attContentID
                                    // stays empty and the OPFAttachmentContentID attribute is left
                                    // out below.
                                    if (att.Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_CONTENT_ID) || att.Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_CONTENT_ID_W))
                                    {
                                        attContentID = att.Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_CONTENT_ID) ? att.Properties[MapiPropertyTag.PR_ATTACH_CONTENT_ID].GetString() : att.Properties[MapiPropertyTag.PR_ATTACH_CONTENT_ID_W].GetString();
                                    }

                                }
                                catch (Exception ex)
                                {
                                    var message = string.Format("{0} exception caught", ex);
                                    Log.WriteErrorLog(" " + message + " CXF002");
                                }

                                //Create valide file name
                                var fName = string.Empty;

                                // The name falls back from LongFileName to DisplayName to
                                // FileName. If all three are null, fName stays empty.
                                if (att.LongFileName != null)
                                {
                                    fName = att.LongFileName;
                                }
                                else if (att.DisplayName != null)
                                {
                                    fName = att.DisplayName;
                                }
                                else if (att.FileName != null)
                                {
                                    fName = att.FileName;
                                }

                                // Path.GetFileName keeps only the last path segment, so a name
                                // such as docs/report.pdf is saved as report.pdf directly inside
                                // the attachment directory.
                                var attFPath = attDirPath + "/" + Path.GetFileName(fName);

                                // Save attachment
                                att.Save(attFPath);

                                // create <messageAttachment > string
                                if (File.Exists(attFPath))
                                {

                                    // The XML entry is built only when the save actually produced
                                    // a file, so the list refers only to files that exist on disk.
                                    try
                                    {
                                        //get attachment file size
                                        long fSize = new FileInfo(attFPath).Length;

                                        //create string
                                        string strAttach = "<messageAttachment xml:space=\"preserve\"" + " ";

                                        // Uses att.Extension when it is set, otherwise the text
                                        // after the last dot of fName. For example,
                                        // report.final.pdf gives pdf, and a name with no dot gives
                                        // an empty extension.
                                        string ext = string.Empty;
                                        if (att.Extension != null)
                                        {
                                            ext = att.Extension;
                                        }
                                        else
                                        {
                                            int dotIdx = fName.LastIndexOf(".");
                                            if (dotIdx != -1)
                                            {
                                                ext = fName.Substring(dotIdx + 1);
                                            }
                                        }

                                        strAttach += "OPFAttachmentContentExtension=" + "\"" + ext + "\"" + " ";

                                        // E4 writes scientific notation with four decimals and an
                                        // exponent of at least three digits, so a 2048-byte file
                                        // becomes 2.0480E+003. The decimal separator follows the
                                        // current culture.
                                        var format = "E4";
                                        string fileSize = fSize.ToString(format);

                                        strAttach += "OPFAttachmentContentFileSize=" + "\"" + fileSize + "\"" + " ";

                                        if (attContentID.Length > 0)
                                        {
                                            strAttach += "OPFAttachmentContentID=" + "\"" + attContentID + "\"" + " ";
                                        }
                                        // Attributes go in a fixed order: extension, size,
                                        // optional content ID, type, name, then URL, which also
                                        // closes the element.
                                        strAttach += "OPFAttachmentContentType=" + "\"" + att.MimeTag + "\"" + " ";

                                        strAttach += "OPFAttachmentName=" + "\"" + fName + "\"" + " ";


                                        // Just write relative path  
                                        var attPath = string.Empty;
                                        // Makes the URL relative by stripping strDestFilePath and
                                        // one separator, which assumes attFPath starts with that
                                        // path. With strDestFilePath /out and attFPath
                                        // /out/Inbox/com.microsoft.__Attachments/a.pdf, the result
                                        // is Inbox/com.microsoft.__Attachments/a.pdf. Backslashes
                                        // are then turned into forward slashes.
                                        attPath = attFPath.Remove(0, strDestFilePath.Length + 1);
                                        attPath = attPath.Replace("\\", "/");

                                        strAttach += "OPFAttachmentURL=" + "\"" + attPath + "\"" + "></messageAttachment>";

                                        //append messageAttachments string
                                        attachStr += strAttach;
                                    }
                                    catch (Exception ex)
                                    {
                                        var message = string.Format("{0} exception caught", ex);
                                        Log.WriteErrorLog(" " + message + " CXF003");
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                var message = string.Format("{0} exception caught", ex);
                                Log.WriteErrorLog(" " + message + " CXF003");
                            }
                        }
                    }

                    // Export Message attachment to directory
                    foreach (var att in mailMessage.Attachments)
                    {
                        try
                        {
                            // Unlike the MAPI loop, every attachment of mailMessage is saved here.
                            // It is named only by att.Name, with any directory part removed.
                            var attFPath = attDirPath + "/" + Path.GetFileName(att.Name);

                            //Save attachment
                            att.Save(attFPath);

                            // create <messageAttachment > string
                            if (File.Exists(attFPath))
                            {
                                try
                                {
                                    //get attachment file szie
                                    long fSize = new FileInfo(attFPath).Length;

                                    //create string
                                    string strAttach = "<messageAttachment xml:space=\"preserve\"" + " ";


                                    string ext = string.Empty;
                                    // The extension comes from att.Name alone: the text after the
                                    // last dot, or empty when there is none. No content ID
                                    // attribute is written for these attachments.
                                    int dotIdx = att.Name.LastIndexOf(".");
                                    if (dotIdx != -1)
                                    {
                                        ext = att.Name.Substring(dotIdx + 1);
                                    }

                                    strAttach += "OPFAttachmentContentExtension=" + "\"" + ext + "\"" + " ";


                                    var format = "E4";
                                    string fileSize = fSize.ToString(format);

                                    strAttach += "OPFAttachmentContentFileSize=" + "\"" + fileSize + "\"" + " ";

                                    // The type attribute is the media type of the attachment's
                                    // ContentType.
                                    strAttach += "OPFAttachmentContentType=" + "\"" + att.ContentType.MediaType + "\"" + " ";

                                    strAttach += "OPFAttachmentName=" + "\"" + att.Name + "\"" + " ";


                                    // Just write relative path  
                                    var attPath = string.Empty;
                                    // Same relative URL rule as in the MAPI loop: the attachment
                                    // path must begin with strDestFilePath plus one separator.
                                    attPath = attFPath.Remove(0, strDestFilePath.Length + 1);
                                    attPath = attPath.Replace("\\", "/");

                                    strAttach += "OPFAttachmentURL=" + "\"" + attPath + "\"" + "></messageAttachment>";

                                    //append messageAttachments string //
                                    attachStr += strAttach;
                                }
                                catch (Exception ex)
                                {
                                    var message = string.Format("{0} exception caught", ex);
                                    Log.WriteErrorLog(" " + message + " CXF004");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            var message = string.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + message + " CXF004");
                        }

                    }
                    // The list is closed and inserted under the same test that opened it, directly
                    // before the first <OPFMessageCopyBody tag. If the template lacks that tag,
                    // IndexOf returns -1 and Insert throws. CXF005 is logged, and the saved
                    // attachment files stay on disk with no list in the XML.
                    if (mailMessage.Attachments.Count > 0 || mapiMessage.Attachments.Count > 0)
                    {
                        attachStr += "</OPFMessageCopyAttachmentList>";

                        string searchStr = "<OPFMessageCopyBody";
                        int location = xmlStr.IndexOf(searchStr, 0);
                        // Insert before the body element
                        xmlStr = xmlStr.Insert(location, attachStr);
                    }
                }
                catch (Exception ex)
                {
                    var message = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + message + " CXF005");
                }

                //remove old body and html atg from xml and insert new once
                try
                {
                    // The MAPI body type selects which element is rebuilt: the HTML body element
                    // for HTML, the plain body element otherwise. The start tag is searched
                    // without its closing bracket, so attributes on the template's tag do not
                    // affect the match.
                    var oldBodyStr = string.Empty;
                    var newBodyStr = string.Empty;

                    if (mapiMessage.BodyType == BodyContentType.Html)
                    {
                        oldBodyStr = "<OPFMessageCopyHTMLBody";
                        newBodyStr = "</OPFMessageCopyHTMLBody>";
                    }
                    else
                    {
                        oldBodyStr = "<OPFMessageCopyBody";
                        newBodyStr = "</OPFMessageCopyBody>";
                    }
                    // Deletste Old Body
                    int location = xmlStr.IndexOf(oldBodyStr, 0);
                    // Removes everything from the start tag through the end of the closing tag
                    // found after it. For a start at 100 and a 21-character </OPFMessageCopyBody>
                    // found at 150, eLocation becomes 171 and 71 characters are removed. A missing
                    // start tag makes this search throw, so CXF006 is logged and the template body
                    // stays.
                    int eLocation = xmlStr.IndexOf(newBodyStr, location);
                    eLocation = eLocation + newBodyStr.Length;
                    xmlStr = xmlStr.Remove(location, eLocation - location);

                    // build new body string
                    var bodyStr = string.Empty;
                    var bodyContent = string.Empty;
                    if (mapiMessage.BodyType == BodyContentType.Html)
                    {
                        bodyContent = mapiMessage.BodyHtml;
                    }
                    else
                    {
                        bodyContent = mapiMessage.Body;
                    }


                    // Escapes & first, then < and >, so entities added by later replacements are
                    // not escaped again. For example, a<b&c becomes a&lt;b&amp;c. Replacing & last
                    // would turn &lt; into &amp;lt;.
                    bodyContent = bodyContent.Replace("&", "&amp;");
                    bodyContent = bodyContent.Replace("<", "&lt;");
                    bodyContent = bodyContent.Replace(">", "&gt;");

                    // The new element is inserted at the position the old one occupied, so it
                    // keeps its place. The body is stored as escaped text, so an HTML body ends up
                    // as escaped markup rather than as child elements.
                    bodyStr = oldBodyStr + " xml:space=\"preserve\">" + bodyContent + newBodyStr;
                    //Insert new body
                    xmlStr = xmlStr.Insert(location, bodyStr);
                }
                catch (Exception ex)
                {
                    var message = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + message + " CXF006");
                }

                //Build OPFMessageCopyCCAddresses and insert it into the xml
                try
                {
                    // The CC block is built and inserted only when there is at least one CC
                    // address. Otherwise the XML gets no CC element.
                    string ccAddressesStr = string.Empty;
                    if (mailMessage.CC.Count > 0)
                    {
                        ccAddressesStr = "<OPFMessageCopyCCAddresses xml:space=\"preserve\">";
                    }
                    for (var eAddress = 0; eAddress < mailMessage.CC.Count; eAddress++)
                    {
                        // User and Address go into attributes as they are, one emailAddress
                        // element of type 0 per recipient, in list order.
                        var userAddress = mailMessage.CC[eAddress].User;
                        var address = mailMessage.CC[eAddress].Address;
                        ccAddressesStr += "<emailAddress xml:space=\"preserve\" ";
                        ccAddressesStr += "OPFContactEmailAddressAddress=" + "\"" + address + "\"" + " ";
                        ccAddressesStr += "OPFContactEmailAddressName=" + "\"" + userAddress + "\"" + " ";
                        ccAddressesStr += "OPFContactEmailAddressType=\"0\"></emailAddress>";
                    }
                    if (mailMessage.CC.Count > 0)
                    {
                        ccAddressesStr += "</OPFMessageCopyCCAddresses>";
                    }
                    //Insert before OPFMessageCopyToAddresses
                    if (mailMessage.CC.Count > 0 && ccAddressesStr.Length > 0)
                    {
                        // The CC block goes directly before the To element. The later To rebuild
                        // searches for <OPFMessageCopyToAddresses, which does not match the CC
                        // tag, so it still finds the To element after this insertion.
                        string searchStr = "<OPFMessageCopyToAddresses";
                        int location = xmlStr.IndexOf(searchStr, 0);
                        xmlStr = xmlStr.Insert(location, ccAddressesStr);
                    }

                }
                catch (Exception ex)
                {
                    var message = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + message + " CXF007");
                }

                //Remove OPFMessageCopyFromAddresses
                try
                {
                    // From, To, subject and the three time elements share one pattern. Each finds
                    // its start tag and the closing tag after it, cuts out the whole element,
                    // builds a new one and inserts it at the same position.
                    string oldAddressesStr = "<OPFMessageCopyFromAddresses";
                    string newAddressesStr = "</OPFMessageCopyFromAddresses>";

                    // Remove fromAddresses from xml
                    int location = xmlStr.IndexOf(oldAddressesStr, 0);
                    int endLocation = xmlStr.IndexOf(newAddressesStr, location);
                    endLocation = endLocation + newAddressesStr.Length;
                    xmlStr = xmlStr.Remove(location, endLocation - location);

                    // build string
                    string fromAddressesStr = "<OPFMessageCopyFromAddresses xml:space=\"preserve\">";
                    // Unlike CC, the From element is always rewritten. When the sender list is
                    // empty, it holds no emailAddress children.
                    for (var eAddress = 0; eAddress < mailMessage.From.Count; eAddress++)
                    {
                        var userAddress = mailMessage.From[eAddress].User;
                        var address = mailMessage.From[eAddress].Address;
                        fromAddressesStr += "<emailAddress xml:space=\"preserve\" ";
                        fromAddressesStr += "OPFContactEmailAddressAddress=" + "\"" + address + "\"" + " ";
                        fromAddressesStr += "OPFContactEmailAddressName=" + "\"" + userAddress + "\"" + " ";
                        fromAddressesStr += "OPFContactEmailAddressType=\"0\"></emailAddress>";
                    }
                    fromAddressesStr += "</OPFMessageCopyFromAddresses>";
                    xmlStr = xmlStr.Insert(location, fromAddressesStr);
                }
                catch (Exception ex)
                {
                    var message = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + message + " CXF008");
                }

                //Remove OPFMessageCopyToAddresses
                try
                {
                    string oldAddressesStr = "<OPFMessageCopyToAddresses";
                    string newAddressesStr = "</OPFMessageCopyToAddresses>";

                    // Remove toAddresses from xml
                    int location = xmlStr.IndexOf(oldAddressesStr, 0);
                    int endLocation = xmlStr.IndexOf(newAddressesStr, location);
                    endLocation = endLocation + newAddressesStr.Length;
                    xmlStr = xmlStr.Remove(location, endLocation - location);

                    // build string
                    string toAddressesStr = "<OPFMessageCopyToAddresses xml:space=\"preserve\">";
                    // Recipients come from mailMessage.To in list order. An empty list gives an
                    // empty To element rather than removing it.
                    for (var eAddress = 0; eAddress < mailMessage.To.Count; eAddress++)
                    {
                        var userAddress = mailMessage.To[eAddress].User;
                        var address = mailMessage.To[eAddress].Address;
                        toAddressesStr += "<emailAddress xml:space=\"preserve\" ";
                        toAddressesStr += "OPFContactEmailAddressAddress=" + "\"" + address + "\"" + " ";
                        toAddressesStr += "OPFContactEmailAddressName=" + "\"" + userAddress + "\"" + " ";
                        toAddressesStr += "OPFContactEmailAddressType=\"0\"></emailAddress>";
                    }
                    toAddressesStr += "</OPFMessageCopyToAddresses>";
                    xmlStr = xmlStr.Insert(location, toAddressesStr);
                }
                catch (Exception ex)
                {
                    var message = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + message + " CXF009");
                }

                //delete OPFMessageCopySubject and insert new with string
                try
                {
                    string oldSubjectStr = "<OPFMessageCopySubject";
                    string newSubjectStr = "</OPFMessageCopySubject>";

                    // Remove OPFMessageCopySubject from xml
                    int location = xmlStr.IndexOf(oldSubjectStr, 0);
                    int endLocation = xmlStr.IndexOf(newSubjectStr, location);
                    endLocation = endLocation + newSubjectStr.Length;
                    xmlStr = xmlStr.Remove(location, endLocation - location);

                    // build string
                    string subjStr = string.Empty;
                    // SecurityElement.Escape turns &, <, >, quotes and apostrophes into entities,
                    // so a subject such as A & B is stored as A &amp; B.
                    subjStr = oldSubjectStr + " xml:space=\"preserve\">" + System.Security.SecurityElement.Escape(mapiMessage.Subject) + newSubjectStr;
                    xmlStr = xmlStr.Insert(location, subjStr);
                }
                catch (Exception ex)
                {
                    var message = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + message + " CXF010");
                }

                // Remove OPFMessageCopyModDate and build new string
                try
                {
                    // The modification date is filled from DeliveryTime in the sortable s format,
                    // yyyy-MM-ddTHH:mm:ss, with no time zone part.
                    string oldModDString = "<OPFMessageCopyModDate";
                    string newModDString = "</OPFMessageCopyModDate>";

                    // Remove OPFMessageCopyModDate from xml
                    int location = xmlStr.IndexOf(oldModDString, 0);
                    int endLocation = xmlStr.IndexOf(newModDString, location);
                    endLocation = endLocation + newModDString.Length;
                    xmlStr = xmlStr.Remove(location, endLocation - location);

                    // bulid OPFMessageCopyModDate
                    string idata = mapiMessage.DeliveryTime.ToString("s");
                    string subjStr = string.Empty;
                    subjStr = oldModDString + " xml:space=\"preserve\">" + idata + newModDString;
                    xmlStr = xmlStr.Insert(location, subjStr);
                }
                catch (Exception ex)
                {
                    var message = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + message + " CXF011");
                }

                //delete OPFMessageCopyReceivedTime and insert new with string
                try
                {
                    // The received time uses the same DeliveryTime value and format as the
                    // modification date.
                    string oldReceivedTimeStr = "<OPFMessageCopyReceivedTime";
                    string newReceivedTimeStr = "</OPFMessageCopyReceivedTime>";

                    // Remove OPFMessageCopyReceivedTime from xml
                    int location = xmlStr.IndexOf(oldReceivedTimeStr, 0);
                    int endLocation = xmlStr.IndexOf(newReceivedTimeStr, location);
                    endLocation = endLocation + newReceivedTimeStr.Length;
                    xmlStr = xmlStr.Remove(location, endLocation - location);

                    // bulid OPFMessageCopyReceivedTime
                    string idata = mapiMessage.DeliveryTime.ToString("s");
                    string subjStr = string.Empty;
                    subjStr = oldReceivedTimeStr + " xml:space=\"preserve\">" + idata + newReceivedTimeStr;
                    xmlStr = xmlStr.Insert(location, subjStr);

                }
                catch (Exception ex)
                {
                    var message = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + message + " CXF012");
                }
                //delete OPFMessageCopySentTime and insert new with string
                try
                {
                    // The sent time is also taken from DeliveryTime, so all three time elements
                    // end up with the same text.
                    string oldSentTimeStr = "<OPFMessageCopySentTime";
                    string newSentTimeStr = "</OPFMessageCopySentTime>";

                    // Remove OPFMessageCopySentTime from xml
                    int location = xmlStr.IndexOf(oldSentTimeStr, 0);
                    int endLocation = xmlStr.IndexOf(newSentTimeStr, location);
                    endLocation = endLocation + newSentTimeStr.Length;
                    xmlStr = xmlStr.Remove(location, endLocation - location);

                    // bulid OPFMessageCopySentTime
                    string idata = mapiMessage.DeliveryTime.ToString("s");
                    string subjStr = string.Empty;
                    subjStr = oldSentTimeStr + " xml:space=\"preserve\">" + idata + newSentTimeStr;
                    xmlStr = xmlStr.Insert(location, subjStr);

                }
                catch (Exception ex)
                {
                    var message = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + message + " CXF013");
                }


                // The HTML flag element is rewritten to 1 only for HTML bodies. For other bodies,
                // the template's value is kept.
                if (mapiMessage.BodyType == BodyContentType.Html)
                {
                    // delete old OPFMessageGetHasHTML and insert new with string
                    try
                    {
                        string oldHasHTMLStr = "<OPFMessageGetHasHTML";
                        string newHasHTMLStr = "</OPFMessageGetHasHTML>";

                        // Remove OPFMessageGetHasHTML from xml
                        int location = xmlStr.IndexOf(oldHasHTMLStr, 0);
                        int endLocation = xmlStr.IndexOf(newHasHTMLStr, location);
                        endLocation = endLocation + newHasHTMLStr.Length;
                        xmlStr = xmlStr.Remove(location, endLocation - location);

                        // bulid oldHasHTMLStr

                        string subjStr = oldHasHTMLStr + " xml:space=\"preserve\">" + "1" + newHasHTMLStr;
                        xmlStr = xmlStr.Insert(location, subjStr);
                    }
                    catch (Exception ex)
                    {
                        var message = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + message + " CXF014");
                    }
                }

                // One write of the fully edited text replaces the template copy made at the start.
                // Sections that failed above leave their template text in place.
                File.WriteAllBytes(strXMLPath, Encoding.UTF8.GetBytes(xmlStr));
            }
            catch (Exception ex)
            {
                var message = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + message + " CXF015");
                // throw; rethrows the original exception with its stack trace, so callers see
                // failures of the copy, read or final write.
                throw;
            }
        }
        /// <summary>
        /// Packs every file and directory under strFolderPath into a new file at strOLMPath in
        /// three stages. First, one record per entry with its name, checksum, size and content.
        /// Second, a central directory with a second record per entry that points back to the
        /// first. Third, closing records with the entry count, directory size and offsets. Numbers
        /// are written byte by byte, lowest byte first. Errors are logged with COF codes and never
        /// rethrown, so a failure shows up only in the log.
        /// </summary>
        private void CreateOLMFile(string strFolderPath, string strOLMPath)
        {
            try
            {
                // Collect Offsets
                List<long> contentOffsetList = new List<long>();

                /*  Create Directory Tree */
                string[] listOfEntries = Directory.GetFileSystemEntries(strFolderPath, "*", SearchOption.AllDirectories);
                // File.Create truncates any existing file at that path. contentOffsetList,
                // declared above, receives the stream position where each entry's record starts,
                // one value per entry in listOfEntries order. The directory stage reads those
                // values back by index.
                FileStream fs = File.Create(strOLMPath);

                /* Create OLMContnet Array */
                byte[] olmHeader = new byte[10] { 0x50, 0x4B, 0x03, 0x04, 0x2D, 0x00, 0x00, 0x08, 0x00, 0x00 };
                // GetFileSystemEntries with AllDirectories returns files and subdirectories at
                // every depth. Both loops walk this same array, so they see the entries in the
                // same order.
                foreach (string entryName in listOfEntries)
                {

                    try
                    {
                        FileInfo fileInfo = new FileInfo(entryName);
                        string name = string.Empty;
                        // Removes strFolderPath plus one separator to get the entry's name inside
                        // the archive. With strFolderPath /tmp/x, /tmp/x/Inbox/m.xml becomes
                        // Inbox/m.xml. Directories get a trailing slash, as in Inbox/.
                        name = entryName.Remove(0, strFolderPath.Length + 1);
                        if (fileInfo.Attributes.HasFlag(FileAttributes.Directory))
                        {
                            name += "/";
                        }


                        // The position is recorded before any byte of the record is written, so it
                        // marks where this entry's record begins. The first entry starts at 0.
                        long currentOffset = fs.Position;
                        contentOffsetList.Add(currentOffset);
                        fs.Write(olmHeader, 0, 10);

                        /* Set CRC */
                        try
                        {
                            // The same four literal bytes are written for every entry, ahead of
                            // the computed checksum.
                            byte[] crc = { 0x23, 0x3e, 0xa7, 0x4c };
                            fs.Write(crc, 0, 4);
                        }
                        catch (Exception ex)
                        {
                            var message = string.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + message + " COF01");
                        }
                        /* Set file Contnet */
                        int fileSize = 0;
                        try
                        {
                            if (!fileInfo.Attributes.HasFlag(FileAttributes.Directory))
                            {
                                byte[] data = File.ReadAllBytes(entryName);
                                // Crc32.CountCrc gives a 32-bit checksum of the whole file,
                                // written lowest byte first: a value of 0x12345678 is stored as 78
                                // 56 34 12. Directories get four zero bytes, and their fileSize
                                // stays 0.
                                uint crc = Crc32.CountCrc(data);

                                byte[] crcData = new byte[4];
                                crcData[3] = (byte)((crc >> 24) & 0x00ff);
                                crcData[2] = (byte)((crc >> 16) & 0x0000ff);
                                crcData[1] = (byte)((crc >> 8) & 0x000000ff);
                                crcData[0] = (byte)(crc & 0x00000000ff);
                                fs.Write(crcData, 0, 4);


                                // fileSize feeds the size fields below. If reading failed, it
                                // stays 0 and the COF02 log is the only trace.
                                fileSize = data.Length;
                            }
                            else
                            {
                                byte[] crcData = new byte[4];
                                fs.Write(crcData, 0, 4);
                            }
                        }
                        catch (Exception ex)
                        {
                            var message = string.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + message + " COF02");
                        }

                        // Eight 0xFF bytes follow the checksum in every record.
                        byte[] contnet_1 = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
                        fs.Write(contnet_1, 0, 8);

                        /* Write File name lenthg */
                        String fName = name;
                        // The name length is the UTF-8 byte count, not the character count,
                        // written as two bytes lowest first. Inbox/m.xml is 11 bytes and gives 0B
                        // 00, while each accented letter such as é adds two bytes.
                        short l = (short)Encoding.UTF8.GetByteCount(fName);
                        var b0 = (byte)l;
                        fs.WriteByte(b0);
                        var b1 = (byte)(l >> 8);
                        fs.WriteByte(b1);
                        byte[] contnet_3e = { 0x14, 0x00 };
                        fs.Write(contnet_3e, 0, 2);

                        // The name is written as UTF-8, so its byte length matches the value
                        // written just above.
                        byte[] contnet_3_1 = Encoding.UTF8.GetBytes(fName);
                        fs.Write(contnet_3_1, 0, contnet_3_1.Length);


                        byte[] contnet_4e = { 0x01, 0x00, 0x10, 0x00 };
                        fs.Write(contnet_4e, 0, 4);

                        // The size is written lowest byte first: a 1000-byte file (0x3E8) gives E8
                        // 03 00 00. The same four bytes appear twice, each followed by four zero
                        // bytes.
                        byte[] contnet_5e = new byte[4];
                        contnet_5e[3] = (byte)((fileSize >> 24) & 0x00ff);
                        contnet_5e[2] = (byte)((fileSize >> 16) & 0x0000ff);
                        contnet_5e[1] = (byte)((fileSize >> 8) & 0x000000ff);
                        contnet_5e[0] = (byte)(fileSize & 0x00000000ff);
                        fs.Write(contnet_5e, 0, 4);

                        byte[] contnet_6 = { 0x00, 0x00, 0x00, 0x00 };
                        fs.Write(contnet_6, 0, 4);
                        fs.Write(contnet_5e, 0, 4);
                        fs.Write(contnet_6, 0, 4);

                        // Content follows the header directly; directories have none. The file is
                        // read again here, so its bytes must not change between the checksum read
                        // and this one.
                        if (!fileInfo.Attributes.HasFlag(FileAttributes.Directory))
                        {
                            byte[] data = File.ReadAllBytes(entryName);
                            fs.Write(data, 0, data.Length);
                        }
                    }
                    catch (Exception ex)
                    {
                        var message = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + message + " COF03");
                    }
                }

                // cdStart is where the directory begins, right after the last record. It is
                // written into the closing records and used to work out the directory's size.
                long cdStart = fs.Position;

                /* Write CD */
                byte[] cdHeader = { 0x50, 0x4B, 0x01, 0x02, 0x2D, 0x00, 0x0A, 0x00, 0x00, 0x08, 0x00, 0x00 };
                // baseOffset walks contentOffsetList in step with listOfEntries. It advances only
                // after a directory record is fully written, pairing the n-th directory record
                // with the n-th offset from the first stage.
                var baseOffset = 0;
                foreach (string entryName in listOfEntries)
                {
                    try
                    {
                        FileInfo fileInfo = new FileInfo(entryName);
                        string name = string.Empty;
                        // The name is rebuilt the same way as in the first stage, so both records
                        // of an entry carry identical names.
                        name = entryName.Remove(0, strFolderPath.Length + 1);
                        if (fileInfo.Attributes.HasFlag(FileAttributes.Directory))
                        {
                            name += "/";
                        }


                        // Directory records start with a 12-byte fixed prefix, then repeat the
                        // four fixed bytes and the checksum layout of the first stage.
                        fs.Write(cdHeader, 0, 12);

                        /* Set CRC */
                        try
                        {
                            byte[] crc = { 0x23, 0x3e, 0xa7, 0x4c };
                            fs.Write(crc, 0, 4);
                        }
                        catch (Exception ex)
                        {
                            var message = string.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + message + " COF04");
                        }
                        /* Set file Contnet */
                        int fileSize = 0;
                        try
                        {
                            if (!fileInfo.Attributes.HasFlag(FileAttributes.Directory))
                            {
                                // Each file is read again here to recompute the same checksum and
                                // size as in its first record.
                                byte[] data = File.ReadAllBytes(entryName);

                                uint crc = Crc32.CountCrc(data);

                                byte[] crcData = new byte[4];
                                crcData[3] = (byte)((crc >> 24) & 0x00ff);
                                crcData[2] = (byte)((crc >> 16) & 0x0000ff);
                                crcData[1] = (byte)((crc >> 8) & 0x000000ff);
                                crcData[0] = (byte)(crc & 0x00000000ff);
                                fs.Write(crcData, 0, 4);


                                fileSize = data.Length;
                            }
                            else
                            {
                                byte[] crcData = new byte[4];
                                fs.Write(crcData, 0, 4);
                            }
                        }
                        catch (Exception ex)
                        {
                            var message = string.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + message + " COF05");
                        }

                        byte[] contnet_1 = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
                        fs.Write(contnet_1, 0, 8);

                        // Write Header file
                        String fName = name;
                        // The same two-byte name length as before is followed by two fixed bytes
                        // that differ from the first stage, eight zero bytes and six fixed bytes,
                        // and only then the name.
                        short l = (short)Encoding.UTF8.GetByteCount(fName);
                        var b0 = (byte)l;
                        fs.WriteByte(b0);
                        var b1 = (byte)(l >> 8);
                        fs.WriteByte(b1);
                        byte[] contnet_3e = { 0x1C, 0x00 };
                        fs.Write(contnet_3e, 0, 2);

                        byte[] contnet_2_h = new byte[8];
                        fs.Write(contnet_2_h, 0, 8);

                        byte[] contnet_2e = { 0xED, 0x41, 0xFF, 0xFF, 0xFF, 0xFF };
                        fs.Write(contnet_2e, 0, 6);

                        byte[] contnet_3_1 = Encoding.UTF8.GetBytes(fName);
                        fs.Write(contnet_3_1, 0, contnet_3_1.Length);


                        byte[] contnet_4e = { 0x01, 0x00, 0x18, 0x00 };
                        fs.Write(contnet_4e, 0, 4);

                        // The size pair is written exactly as in the first stage.
                        byte[] contnet_5e = new byte[4];
                        contnet_5e[3] = (byte)((fileSize >> 24) & 0x00ff);
                        contnet_5e[2] = (byte)((fileSize >> 16) & 0x0000ff);
                        contnet_5e[1] = (byte)((fileSize >> 8) & 0x000000ff);
                        contnet_5e[0] = (byte)(fileSize & 0x00000000ff);
                        fs.Write(contnet_5e, 0, 4);

                        byte[] contnet_6 = { 0x00, 0x00, 0x00, 0x00 };
                        fs.Write(contnet_6, 0, 4);
                        fs.Write(contnet_5e, 0, 4);
                        fs.Write(contnet_6, 0, 4);


                        // Stores the entry's record start from contentOffsetList as eight bytes,
                        // lowest first. An offset of 300 (0x12C) gives 2C 01 followed by six zero
                        // bytes.
                        byte[] contnet_7 = new byte[8];
                        contnet_7[7] = (byte)((contentOffsetList[baseOffset] >> 56) & 0xff);
                        contnet_7[6] = (byte)((contentOffsetList[baseOffset] >> 48) & 0xff);
                        contnet_7[5] = (byte)((contentOffsetList[baseOffset] >> 40) & 0xff);
                        contnet_7[4] = (byte)((contentOffsetList[baseOffset] >> 32) & 0xff);
                        contnet_7[3] = (byte)((contentOffsetList[baseOffset] >> 24) & 0xff);
                        contnet_7[2] = (byte)((contentOffsetList[baseOffset] >> 16) & 0xff);
                        contnet_7[1] = (byte)((contentOffsetList[baseOffset] >> 8) & 0xff);
                        contnet_7[0] = (byte)(contentOffsetList[baseOffset] & 0xff);
                        fs.Write(contnet_7, 0, 8);
                        baseOffset++;
                    }
                    catch (Exception ex)
                    {
                        var message = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + message + " COF06");
                    }
                }

                /* End of central Direactory */
                long endOfCD = fs.Position;

                // endOfCD, taken just before this, is where the closing records begin, right after
                // the last directory record. This 16-byte fixed block opens them.
                byte[] cdEnd = { 0x50, 0x4B, 0x06, 0x06, 0x2C, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x2D, 0x00, 0x0A, 0x00 };
                try
                {
                    fs.Write(cdEnd, 0, cdEnd.Length);
                }
                catch (Exception ex)
                {
                    var message = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + message + " COF07");
                }
                // contnet_2 is eight zero bytes. Later writes use only its first four or three
                // bytes as zero padding.
                byte[] contnet_2 = new byte[8];
                fs.Write(contnet_2, 0, 8);

                // The entry count is the number of recorded offsets, written lowest first and
                // repeated once with four zero bytes between. For example, 3 entries give 03 00 00
                // 00.
                byte[] contnet_5 = new byte[4];
                contnet_5[3] = (byte)((contentOffsetList.Count >> 24) & 0x00ff);
                contnet_5[2] = (byte)((contentOffsetList.Count >> 16) & 0x0000ff);
                contnet_5[1] = (byte)((contentOffsetList.Count >> 8) & 0x000000ff);
                contnet_5[0] = (byte)(contentOffsetList.Count & 0x00000000ff);
                fs.Write(contnet_5, 0, 4);


                fs.Write(contnet_2, 0, 4);
                fs.Write(contnet_5, 0, 4);
                fs.Write(contnet_2, 0, 4);

                // The directory size is endOfCD minus cdStart, as eight bytes lowest first. With
                // cdStart 5000 and endOfCD 5300 it is 300, stored as 2C 01 and six zeros.
                byte[] contnet_3 = new byte[8];
                contnet_3[7] = (byte)(((endOfCD - cdStart) >> 56) & 0xff);
                contnet_3[6] = (byte)(((endOfCD - cdStart) >> 48) & 0xff);
                contnet_3[5] = (byte)(((endOfCD - cdStart) >> 40) & 0xff);
                contnet_3[4] = (byte)(((endOfCD - cdStart) >> 32) & 0xff);
                contnet_3[3] = (byte)(((endOfCD - cdStart) >> 24) & 0xff);
                contnet_3[2] = (byte)(((endOfCD - cdStart) >> 16) & 0xff);
                contnet_3[1] = (byte)(((endOfCD - cdStart) >> 8) & 0xff);
                contnet_3[0] = (byte)((endOfCD - cdStart) & 0xff);
                fs.Write(contnet_3, 0, 8);

                // The directory's start offset, cdStart, is written in the same eight-byte form.
                byte[] contnet_4 = new byte[8];
                contnet_4[7] = (byte)((cdStart >> 56) & 0xff);
                contnet_4[6] = (byte)((cdStart >> 48) & 0xff);
                contnet_4[5] = (byte)((cdStart >> 40) & 0xff);
                contnet_4[4] = (byte)((cdStart >> 32) & 0xff);
                contnet_4[3] = (byte)((cdStart >> 24) & 0xff);
                contnet_4[2] = (byte)((cdStart >> 16) & 0xff);
                contnet_4[1] = (byte)((cdStart >> 8) & 0xff);
                contnet_4[0] = (byte)(cdStart & 0xff);
                fs.Write(contnet_4, 0, 8);


                // This fixed block opens a short record that points back at the position where the
                // closing records began.
                byte[] contnet_bufer6 = new byte[] { 0x50, 0x4B, 0x06, 0x07 };
                try
                {
                    fs.Write(contnet_bufer6, 0, contnet_bufer6.Length);
                }
                catch (Exception ex)
                {
                    var message = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + message + " COF08");
                }

                fs.Write(contnet_2, 0, 4);

                // contnet_4 was already written, so refilling it with endOfCD does not change the
                // cdStart bytes already in the file.
                contnet_4[7] = (byte)((endOfCD >> 56) & 0xff);
                contnet_4[6] = (byte)((endOfCD >> 48) & 0xff);
                contnet_4[5] = (byte)((endOfCD >> 40) & 0xff);
                contnet_4[4] = (byte)((endOfCD >> 32) & 0xff);
                contnet_4[3] = (byte)((endOfCD >> 24) & 0xff);
                contnet_4[2] = (byte)((endOfCD >> 16) & 0xff);
                contnet_4[1] = (byte)((endOfCD >> 8) & 0xff);
                contnet_4[0] = (byte)(endOfCD & 0xff);
                fs.Write(contnet_4, 0, 8);

                // A single 0x01 byte and three zero bytes end this record.
                fs.WriteByte(0x01);
                fs.Write(contnet_2, 0, 3);

                // The last record is a fixed signature followed by sixteen 0xFF bytes and two zero
                // bytes. It stores no counts or offsets.
                byte[] contnet_bufer7 = new byte[] { 0x50, 0x4B, 0x05, 0x06 };
                try
                {
                    fs.Write(contnet_bufer7, 0, contnet_bufer7.Length);
                }
                catch (Exception ex)
                {
                    var message = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + message + " COF09");
                }

                byte[] contnet_8 = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x00, 0x00 };
                try
                {
                    fs.Write(contnet_8, 0, contnet_8.Length);
                }
                catch (Exception ex)
                {
                    var message = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + message + " COF010");
                }

                // Close flushes buffered bytes to disk. It is reached only when nothing in the
                // outer try throws.
                fs.Close();

            }
            catch (Exception ex)
            {
                var message = string.Format("{0} exception caught", ex);
                // Logged with COF011 and not rethrown, unlike CreateXMLFile, so the caller gets no
                // exception from a failed archive.
                Log.WriteErrorLog(" " + message + " COF011");
            }
        }
    }
}
