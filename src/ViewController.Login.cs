/*
 * Drives the login step of the first tab and the hand-off to the second tab, and adds a few
 * helpers for the window. A Next/Login click runs NextButtonClick_Tab1_Thread on a background
 * worker. It calls Tab1NextThread_Login, which builds a POP3 client from the Tab1Source* fields,
 * trying up to three hosts for the named sources. On success a second worker runs
 * Tab1NextThread_FillTreeData, which puts one inbox node labelled with the server's message count
 * into nodeTree. Worker threads queue their UI changes with BeginInvokeOnMainThread, and state
 * passes between the steps through pop3Client, nodeTree, bTab1SourceConnectionStatus, StopFlag and
 * Tab2StopFlag. The helpers toggle the host and port controls, look up names in inputList and
 * inputListFin, open the help, support and buy pages, and test internet access before login
 * starts.
 */
using System;
using AppKit;

using Foundation;
using System.Linq;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        #region Common
        #region to Hide Host Box
        /// <summary>
        /// Hides all six host and port controls and sets HostHideFlag, so other code can tell the
        /// host box is hidden. UnHideHostBox reverses exactly the same six controls and the flag,
        /// so a control added to one method must also be added to the other to keep them in step.
        /// </summary>
        public void HideHostBox()
        {
            HostHideFlag = true;
            Tab1Host.Hidden = true;
            Tab1Port.Hidden = true;
            Tab1HostHelp.Hidden = true;
            Tab1Box2HostText.Hidden = true;
            Tab1Box2PortText.Hidden = true;
            Tab1HostBox.Hidden = true;
        }

        public void UnHideHostBox()
        {
            HostHideFlag = false;
            Tab1Host.Hidden = false;
            Tab1Port.Hidden = false;
            Tab1HostHelp.Hidden = false;
            Tab1Box2HostText.Hidden = false;
            Tab1Box2PortText.Hidden = false;
            Tab1HostBox.Hidden = false;
        }
        #endregion  

        public override NSObject RepresentedObject
        {
            get
            {
                return base.RepresentedObject;
            }
            set
            {
                base.RepresentedObject = value;
            }
        }
        #endregion

        #region Functions
        /// <summary>
        /// Returns true when some entry of inputList satisfies Contains(fileName). For string
        /// entries a partial match counts: fileName "a.mbox" matches the entry "/Users/me/a.mbox".
        /// Any exception, such as a null list or a null fileName passed to Contains, is logged and
        /// gives false.
        /// </summary>
        public bool FindFileInInputList(string fileName)
        {
            try
            {
                bool iRetValue = true;
                // An empty list gives false here, and Find on an empty list also returns null, so
                // both checks lead to the same false result.
                if (inputList.Count == 0)
                {
                    iRetValue = false;
                }
                if (inputList.Find(x => x.Contains(fileName)) == null)
                {
                    iRetValue = false;
                }

                return iRetValue;
            }
            catch (Exception ex)
            {
                string Ex = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + Ex + " in VC.FindFileInInputList func");
                return false;
            }
        }
        /// <summary>
        /// Does the same lookup against inputListFin but with exact, case-sensitive equality
        /// instead of Contains. So "a.mbox" does not match "/Users/me/a.mbox", and only an
        /// identical entry returns true.
        /// </summary>
        public bool FindFileInInputListFin(string fileName)
        {
            try
            {
                bool iRetValue = true;
                if (inputListFin.Count == 0)
                {
                    iRetValue = false;
                }
                if (inputListFin.Find(x => x == fileName) == null)
                {
                    iRetValue = false;
                }

                return iRetValue;
            }
            catch (Exception ex)
            {
                string Ex = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + Ex + " in VC.FindFileInInputListFin func");
                return false;
            }
        }
        #endregion

        #region Menu Item Click Methods
        public void AboutUsButtonClick(NSObject sender)
        {
           
        }
        /// <summary>
        /// Opens Constants.HELPURL through Process.Start. If the launch fails, the exception is
        /// only written to the error log, so the click has no visible effect.
        /// </summary>
        [Action("HelpButtonClick:")]
        public void HelpButtonClick(NSObject sender)
        {
            try
            {
                System.Diagnostics.Process.Start(Constants.HELPURL);
            }
            catch(Exception ex)
            {
                string Ex = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + Ex + " in VC.HelpButtonClick func");
            }            
        }
        /// <summary>
        /// Opens Constants.SUPPORTURL. It handles failure the same way as HelpButtonClick, logging
        /// only.
        /// </summary>
        [Action("SuportBottonClick:")]
        public void SuportBottonClick(NSObject sender)
        {
            try
            {
                System.Diagnostics.Process.Start(Constants.SUPPORTURL);
            }
            catch (Exception ex)
            {
                string Ex = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + Ex + " in VC.SuportBottonClick func");
            }
        }
        /// <summary>
        /// Opens Constants.BUYURL and logs any launch failure. The log tag is spelled
        /// BuyBottonClick, so search the log for that spelling.
        /// </summary>
        [Action("BuyButtonClick:")]
        public void BuyButtonClick(NSObject sender)
        {
            try
            {
                System.Diagnostics.Process.Start(Constants.BUYURL);
            }
            catch (Exception ex)
            {
                string Ex = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + Ex + " in VC.BuyBottonClick func");
            }
        }
        #endregion       
        
        #region Tab2
        public void UpdateTab2Status()
        {
            Tab2WaitMessage.StringValue = "" + Tab1SourceEmail + " / " + Tab2StatusText;
        }

        /// <summary>
        /// Rebuilds nodeTree with a single root node for the inbox and then queues RefreshTab2 on
        /// the main thread. It always returns 0. If the server call fails, the catch logs the
        /// error, no root is added and the tree stays empty.
        /// </summary>
        public int FillDataForTab2Tree()
        {

            // The list is cleared here on the worker thread. ClearTab2Tree, queued on the main thread
            // by the caller, only reloads the view, so the two may run in either order.
            nodeTree.NodeList.Clear();
            nodeTree.State = 2;
            long ino = 102;
            long iPno = 101;
            int count = 0;
            try
            {
                // GetMessageCount uses the connection left in pop3Client by a successful
                // Tab1NextThread_Login, so this must run only after that returned 0. With 42
                // messages the root label becomes "Inbox(42)" and 42 is also passed as the node's
                // last argument.
                count = pop3Client.GetMessageCount();
                Node root = new Node("Inbox(" + count.ToString() + ")", "Inbox", "", ino, iPno, 1, 0, count);

                if (root == null)
                {
                    Log.WriteErrorLog("Null reference for in VC.FillDataForTab2-4 func");
                }
                // The root gets the same State value 2 that was set on nodeTree above.
                root.State = 2;
                nodeTree.NodeList.Add(root);
                // The root is added before the refresh is queued, so RefreshTab2 already sees the
                // new node when it runs on the main thread.
                BeginInvokeOnMainThread(() =>
                {
                    RefreshTab2(); ;
                });


            }
            catch (Exception ex)
            {
                string Ex = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + Ex + " in VC.FDFT2T01");
            }

            return 0;
        }
        #endregion Tab2
        
        #region Tab 1 functions
        /// <summary>
        /// Runs on a background worker thread, so every UI change here is posted through
        /// BeginInvokeOnMainThread. Returns 1 when login fails, after an alert has been queued, and
        /// 0 when pop3Client holds a connected Pop3Client.
        /// </summary>
        public int Tab1NextThread_Login()
        {
            try
            {
                // The 995 default is overwritten at once. int.Parse throws on empty or non-numeric
                // port text, and the outer catch turns that into an alert and a return value of 1.
                int sPort = 995;
                sPort = int.Parse(Tab1SourcePort);


                // Each named source follows the same pattern. It tries the user's host, then up to
                // two fallback hosts, each in its own try, and only when all three attempts fail
                // does it choose an alert and return 1. The final else branch tries the user's
                // host just once.
                if (selectedSource == "Amazon Workmail")
                {
                    try
                    {
                        // Any exception from the constructor or from setting Timeout sends control
                        // to the next host. A client built without throwing is kept in pop3Client
                        // and the method returns 0.
                        pop3Client = new Aspose.Email.Clients.Pop3.Pop3Client(Tab1SourceHost, sPort, Tab1SourceEmail, Tab1SourcePass);
                        // This source uses a 10000 ms timeout. The third and fifth source branches
                        // use 15000 ms.
                        pop3Client.Timeout = 10000;
                    }
                    catch (Exception ex)
                    {
                        string Ex = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + Ex + " in VC.T1NT_L01001");
                        try
                        {
                            // If the first constructor threw, pop3Client may still hold a client
                            // from an earlier login or be null. The fallback hosts are tried in a
                            // fixed order, and each failure moves on to the next one.
                            pop3Client?.Dispose();
                            pop3Client = new Aspose.Email.Clients.Pop3.Pop3Client("imap.mail.us-west-2.awsapps.com", sPort, Tab1SourceEmail, Tab1SourcePass);
                            pop3Client.Timeout = 10000;
                        }
                        catch (Exception ex1)
                        {
                            string Ex1 = string.Format("{0} exception caught", ex1);
                            Log.WriteErrorLog(" " + Ex1 + " in VC.T1NT_L01002");
                            try
                            {
                                pop3Client?.Dispose();
                                pop3Client = new Aspose.Email.Clients.Pop3.Pop3Client("imap.mail.us-west-1.awsapps.com", sPort, Tab1SourceEmail, Tab1SourcePass);
                                pop3Client.Timeout = 10000;
                            }
                            catch (Exception ex2)
                            {
                                string Ex2 = string.Format("{0} exception caught", ex2);
                                Log.WriteErrorLog(" " + Ex2 + " in VC.T1NT_L01003");
                                // pop3Client is disposed before returning 1, so callers must not
                                // use it after a failed login.
                                pop3Client?.Dispose();
                                // The alert is chosen from Ex, the text of the first attempt's
                                // exception, not from the fallbacks. The case-insensitive search
                                // covers the whole exception text, type name included, so a
                                // TimeoutException on the user's host shows the timeout alert even
                                // if a fallback failed for another reason.
                                if (Ex.IndexOf("Invalid Credentials", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });
                                }
                                else if (Ex.IndexOf("TimeoutException", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPTimeOutAlert();
                                    });
                                }
                                else
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginError();
                                    });
                                }
                                // Returning 1 makes NextButtonClick_Tab1_Thread show "Unable to
                                // connect.", stop the progress bar and re-enable the buttons.
                                return 1;
                            }
                        }
                    }
                }
                else if (selectedSource == "GoDaddy")
                {
                    try
                    {
                        // This branch repeats the three-host pattern. After the user's host it
                        // tries two fixed regional hosts in order, all with a 10000 ms timeout.
                        pop3Client = new Aspose.Email.Clients.Pop3.Pop3Client(Tab1SourceHost, sPort, Tab1SourceEmail, Tab1SourcePass);
                        pop3Client.Timeout = 10000;
                    }
                    catch (Exception ex)
                    {
                        string Ex = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + Ex + " in VC.T1NT_L01004");
                        try
                        {
                            pop3Client?.Dispose();
                            pop3Client = new Aspose.Email.Clients.Pop3.Pop3Client("imap.europe.secureserver.net", sPort, Tab1SourceEmail, Tab1SourcePass);
                            pop3Client.Timeout = 10000;
                        }
                        catch (Exception ex1)
                        {
                            string Ex1 = string.Format("{0} exception caught", ex1);
                            Log.WriteErrorLog(" " + Ex1 + " in VC.T1NT_L01005");
                            try
                            {
                                pop3Client?.Dispose();
                                pop3Client = new Aspose.Email.Clients.Pop3.Pop3Client("imap.asia.secureserver.net", sPort, Tab1SourceEmail, Tab1SourcePass);
                                pop3Client.Timeout = 10000;
                            }

                            catch (Exception ex2)
                            {
                                string Ex2 = string.Format("{0} exception caught", ex2);
                                Log.WriteErrorLog(" " + Ex2 + " in VC.T1NT_L01006");
                                pop3Client?.Dispose();
                                // Alert selection works as in the first branch and depends only on
                                // the first failure's text in Ex.
                                if (Ex.IndexOf("Invalid Credentials", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });
                                }
                                else if (Ex.IndexOf("TimeoutException", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPTimeOutAlert();
                                    });
                                }
                                else
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginError();
                                    });
                                }
                                return 1;
                            }
                        }
                    }

                }
                else if (selectedSource == "Horde Webmail")
                {
                    try
                    {
                        // This branch uses a 15000 ms timeout. Its fallbacks are derived from the
                        // user's input instead of being fixed hosts.
                        pop3Client = new Aspose.Email.Clients.Pop3.Pop3Client(Tab1SourceHost, sPort, Tab1SourceEmail, Tab1SourcePass);
                        pop3Client.Timeout = 15000;
                    }
                    catch (Exception ex)
                    {
                        string Ex = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + Ex + " in VC.T1NT_L01007");
                        try
                        {

                            pop3Client?.Dispose();


                            // The second try removes every "mail." from the host the user typed.
                            // For example, "mail.example.com" becomes "example.com".
                            string regionalServer = Tab1SourceHost;
                            regionalServer = regionalServer.Replace("mail.", "");
                            pop3Client = new Aspose.Email.Clients.Pop3.Pop3Client(regionalServer, sPort, Tab1SourceEmail, Tab1SourcePass);
                            pop3Client.Timeout = 15000;
                        }
                        catch (Exception ex1)
                        {
                            string Ex1 = string.Format("{0} exception caught", ex1);
                            Log.WriteErrorLog(" " + Ex1 + " in VC.T1NT_L01008");
                            try
                            {
                                pop3Client?.Dispose();


                                string regionalServer = Tab1SourceHost;
                                int startIndex = Tab1SourceEmail.IndexOf("@");
                                if (startIndex != -1)
                                {
                                    regionalServer = Tab1SourceEmail.Substring(startIndex + 1);
                                }
                                pop3Client = new Aspose.Email.Clients.Pop3.Pop3Client(regionalServer, sPort, Tab1SourceEmail, Tab1SourcePass);
                                pop3Client.Timeout = 15000;
                            }

                            catch (Exception ex2)
                            {
                                string Ex2 = string.Format("{0} exception caught", ex2);
                                Log.WriteErrorLog(" " + Ex2 + " in VC.T1NT_L01009");
                                pop3Client?.Dispose();
                                // The same three-way alert choice is made from the first attempt's
                                // exception text.
                                if (Ex.IndexOf("Invalid Credentials", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });
                                }
                                else if (Ex.IndexOf("TimeoutException", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPTimeOutAlert();
                                    });
                                }
                                else
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginError();
                                    });
                                }
                                return 1;
                            }
                        }
                    }

                }
                else if (selectedSource == "IBM Verse")
                {
                    try
                    {
                        // This branch uses the three-host pattern with two fixed fallback hosts
                        // tried in the order written, all with a 10000 ms timeout.
                        pop3Client = new Aspose.Email.Clients.Pop3.Pop3Client(Tab1SourceHost, sPort, Tab1SourceEmail, Tab1SourcePass);
                        pop3Client.Timeout = 10000;
                    }
                    catch (Exception ex)
                    {
                        string Ex = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + Ex + " in VC.T1NT_L010010");
                        try
                        {
                            pop3Client?.Dispose();
                            pop3Client = new Aspose.Email.Clients.Pop3.Pop3Client("imap.notes.ap.collabserv.com", sPort, Tab1SourceEmail, Tab1SourcePass);
                            pop3Client.Timeout = 10000;
                        }
                        catch (Exception ex1)
                        {
                            string Ex1 = string.Format("{0} exception caught", ex1);
                            Log.WriteErrorLog(" " + Ex1 + " in VC.T1NT_L010011");
                            try
                            {
                                pop3Client?.Dispose();
                                pop3Client = new Aspose.Email.Clients.Pop3.Pop3Client("imap.notes.ce.collabserv.com", sPort, Tab1SourceEmail, Tab1SourcePass);
                                pop3Client.Timeout = 10000;
                            }
                            catch (Exception ex2)
                            {
                                string Ex2 = string.Format("{0} exception caught", ex2);
                                Log.WriteErrorLog(" " + Ex2 + " in VC.T1NT_L010012");
                                pop3Client?.Dispose();
                                // As in the other branches, the first failure's text in Ex decides
                                // which alert is queued.
                                if (Ex.IndexOf("Invalid Credentials", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });
                                }
                                else if (Ex.IndexOf("TimeoutException", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPTimeOutAlert();
                                    });
                                }
                                else
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginError();
                                    });
                                }
                                return 1;
                            }
                        }
                    }

                }
                else if (selectedSource == "EarthLink" || selectedSource == "BlueHost" || selectedSource == "HostGator" ||
                    selectedSource == "HostMonster" || selectedSource == "DreamHost" || selectedSource == "SiteGround" ||
                    selectedSource == "IceWarp Cloud" || selectedSource == "Roundcube Webmail" || selectedSource == "SquirrelMail Webmail" ||
                    selectedSource == "Zimbra Cloud" || selectedSource == "Axigen" || selectedSource == "SmarterMail" || selectedSource == "Network Solutions")
                {
                    // This one branch serves the whole list of sources named in the condition
                    // above. It uses the same derived fallbacks as the previous branch: the host
                    // without "mail.", then the domain after '@', all with 15000 ms.
                    try
                    {
                        pop3Client = new Aspose.Email.Clients.Pop3.Pop3Client(Tab1SourceHost, sPort, Tab1SourceEmail, Tab1SourcePass);
                        pop3Client.Timeout = 15000;
                    }
                    catch (Exception ex)
                    {
                        string Ex = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + Ex + " in VC.T1NT_L010013");
                        try
                        {
                            pop3Client?.Dispose();

                            string regionalServer = Tab1SourceHost;
                            regionalServer = regionalServer.Replace("mail.", "");
                            pop3Client = new Aspose.Email.Clients.Pop3.Pop3Client(regionalServer, sPort, Tab1SourceEmail, Tab1SourcePass);
                            pop3Client.Timeout = 15000;
                        }
                        catch (Exception ex1)
                        {
                            string Ex1 = string.Format("{0} exception caught", ex1);
                            Log.WriteErrorLog(" " + Ex1 + " in VC.T1NT_L010014");
                            try
                            {
                                pop3Client?.Dispose();


                                string regionalServer = Tab1SourceHost;
                                int startIndex = Tab1SourceEmail.IndexOf("@");
                                if (startIndex != -1)
                                {
                                    regionalServer = Tab1SourceEmail.Substring(startIndex + 1);
                                }
                                pop3Client = new Aspose.Email.Clients.Pop3.Pop3Client(regionalServer, sPort, Tab1SourceEmail, Tab1SourcePass);
                                pop3Client.Timeout = 15000;
                            }
                            catch (Exception ex2)
                            {
                                string Ex2 = string.Format("{0} exception caught", ex2);
                                Log.WriteErrorLog(" " + Ex2 + " in VC.T1NT_L010015");
                                pop3Client?.Dispose();
                                // The alert is again chosen from the first attempt's exception
                                // text before returning 1.
                                if (Ex.IndexOf("Invalid Credentials", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });
                                }
                                else if (Ex.IndexOf("TimeoutException", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPTimeOutAlert();
                                    });
                                }
                                else
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginError();
                                    });
                                }
                                return 1;
                            }
                        }
                    }

                }
                else
                {
                    try
                    {
                        // This branch covers any source not listed above and makes a single
                        // attempt. It sets SecurityOptions to Auto, which the named branches leave
                        // at the library default, and it sets no Timeout here.
                        pop3Client = new Aspose.Email.Clients.Pop3.Pop3Client(Tab1SourceHost, sPort, Tab1SourceEmail, Tab1SourcePass);
                        pop3Client.SecurityOptions = Aspose.Email.Clients.SecurityOptions.Auto;

                    }
                    catch (Exception ex)
                    {
                        string Ex = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + Ex + " in VC.T1NT_L01");
                        // On failure the last fallback alert here is IMAPAlert, where the named
                        // branches use IMAPLoginError. The "Invalid Credentials" and
                        // "TimeoutException" checks are the same.
                        if (Ex.IndexOf("Invalid Credentials", StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            BeginInvokeOnMainThread(() =>
                            {
                                IMAPLoginAlert();
                            });
                        }
                        else if (Ex.IndexOf("TimeoutException", StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            BeginInvokeOnMainThread(() =>
                            {
                                IMAPTimeOutAlert();
                            });
                        }
                        else
                        {
                            BeginInvokeOnMainThread(() =>
                            {
                                IMAPAlert();
                            });
                        }
                        return 1;
                    }

                    var tmpClient = pop3Client.AccessToken;
                    var tmpMsg = pop3Client.CurrentConnection;
                    if (pop3Client == null)
                    {
                        Log.WriteErrorLog("imapclient is null in VC.T1NT_L02");
                        return 1;
                    }
                }

            }
            catch (Exception ex)
            {
                // Catches what the inner handlers do not, such as int.Parse failing on the port
                // text. It picks among the same alerts as the single-attempt branch and returns 1.
                string Ex = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + Ex + " in VC.T1NT_L03");
                if (Ex.IndexOf("Invalid Credentials", StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    BeginInvokeOnMainThread(() =>
                    {
                        IMAPLoginAlert();
                    });
                }
                else if (Ex.IndexOf("TimeoutException", StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    BeginInvokeOnMainThread(() =>
                    {
                        IMAPTimeOutAlert();
                    });
                }
                else
                {
                    BeginInvokeOnMainThread(() =>
                    {
                        IMAPAlert();
                    });
                }
                return 1;
            }
            // Reached when a client was built without throwing. pop3Client then holds it for
            // FillDataForTab2Tree and later work.
            return 0;
        }

        public void StopTab1ProgressBar()
        {
            // Stops the spinner started for the login attempt. It is queued on the main thread for
            // both success and failure.
            Tab1ProgressBar.StopAnimation(this);
        }

        public void ChangeTab1StatusTextFailure()
        {
            Tab1ConnectionStatusText.StringValue = "Unable to connect.";
        }

        public void ChangeTab1StatusTextSuccess()
        {
            Tab1ConnectionStatusText.StringValue = "Connected";
        }

        /// <summary>
        /// Prepares the second tab for a fresh scan. It shows the tree and status UI, starts the
        /// wait spinner, disables Start, enables Stop, blanks the account/status line and selects
        /// the tab at index 1.
        /// </summary>
        public void ChangeTab1ToTab2Status()
        {
            //Unhide Tab2 Left pane and right pane.
            UnHideTab2TreeStatusUI();
            Tab2WaitCursor.Hidden = false;
            Tab2WaitCursor.StartAnimation(this);
            Tab2StartBackup.Enabled = false;
            Tab2WaitMessage2.StringValue = "Analysing folders. Please wait...";
            Tab2WaitMessage.StringValue = "";
            Tab2StopButton.Enabled = true;
            //Change Item
            var tabViewItem = TabView.Item(1);
            TabView.Select(tabViewItem);
        }
      

        /// <summary>
        /// Queued right after ChangeTab1ToTab2Status. It shows the first tab's left pane in place
        /// of the second tab's, calls StartEmailBackupClick with this controller as sender, and
        /// selects index 1 again, which leaves that tab selected.
        /// </summary>
        public void CallTab2()
        {
            Tab2LeftPane.Hidden = true;
            Tab1LeftPane.Hidden = false;
            UnHideTab2TreeStatusUI();
            StartEmailBackupClick(this);
            //Switch tab
            var tabViewItem = TabView.Item(1);
            TabView.Select(tabViewItem);
        }

        /// <summary>
        /// Used when a login has already succeeded. It shows the wait cursor stopped, disables Stop
        /// and hides the tree-status UI before switching to index 1, so no new scan is started from
        /// here.
        /// </summary>
        public void CallTab2WithoutLogin()
        {
            //Hide Tab2 Left pane and unhide Tab1 pane
            Tab2LeftPane.Hidden = true;
            Tab1LeftPane.Hidden = false;
            Tab2WaitCursor.Hidden = false;
            Tab2WaitCursor.StopAnimation(this);
            Tab2StopButton.Enabled = false;
            //Change Item
            HideTab2TreeStatusUI();
            var tabViewItem = TabView.Item(1);
            TabView.Select(tabViewItem);

        }

        /// <summary>
        /// DoWork handler for the Next/Login button. bTab1SourceConnectionStatus stays true after a
        /// successful login, so later clicks skip logging in and only switch tabs.
        /// </summary>
        private void NextButtonClick_Tab1_Thread(Object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                if (!bTab1SourceConnectionStatus)
                {
                    
                   
                    // Login runs synchronously on this worker thread. A result of 1 means an alert
                    // has already been queued for the main thread.
                    if (Tab1NextThread_Login() == 1)
                    {
                        // The failure UI steps are queued one by one and run on the main thread in
                        // the order queued: status text, then spinner, then buttons.
                        BeginInvokeOnMainThread(() =>
                        {
                            ChangeTab1StatusTextFailure();
                        });
                        BeginInvokeOnMainThread(() =>
                        {
                            StopTab1ProgressBar();
                        });
                        // The flag stays false, so the next click tries the whole login again
                        // instead of just switching tabs.
                        bTab1SourceConnectionStatus = false;
                        BeginInvokeOnMainThread(() =>
                        {
                            EnableTab1LoginButton();
                        });

                        return;
                    }
                    // The stop flags are cleared before the tree worker below is started for this
                    // account.
                    StopFlag = false;
                    Tab2StopFlag = 0;
                    // The tree's name fields are set to the account address that was just logged
                    // in.
                    nodeTree.Name = Tab1SourceEmail;
                    nodeTree.FullName = Tab1SourceEmail;
                    nodeTree.root = Tab1SourceEmail;
                    // Update the status on Tab1
                    BeginInvokeOnMainThread(() =>
                    {
                        ChangeTab1StatusTextSuccess();
                    });
                    BeginInvokeOnMainThread(() =>
                    {
                        StopTab1ProgressBar();
                    });
                    // Set on the worker thread before the tab switch is queued, so a later click
                    // goes to the else branch even if the tree scan is still running.
                    bTab1SourceConnectionStatus = true;
                    BeginInvokeOnMainThread(() =>
                    {
                        ChangeTab1ToTab2Status();
                    });
                    BeginInvokeOnMainThread(() =>
                    {
                        CallTab2();
                    });
                    // A second BackgroundWorker fills the tree, so this handler does not wait for
                    // the server's message count. The login buttons are re-enabled right after it
                    // starts, possibly while the scan is still running.
                    System.ComponentModel.BackgroundWorker bkThreadTab1NextFillTree = new System.ComponentModel.BackgroundWorker();
                    bkThreadTab1NextFillTree.DoWork += new System.ComponentModel.DoWorkEventHandler(
                       Tab1NextThread_FillTreeData);
                    bkThreadTab1NextFillTree.RunWorkerAsync();
                    BeginInvokeOnMainThread(() =>
                    {
                        EnableTab1LoginButton();
                    });
                }
                else
                {
                    // Already connected, so this click only queues the tab switch without a scan
                    // and re-enables the buttons.
                    BeginInvokeOnMainThread(() =>
                    {
                        CallTab2WithoutLogin();
                    });
                    BeginInvokeOnMainThread(() =>
                    {
                        EnableTab1LoginButton();
                    });

                }


            }

            catch (Exception ex)
            {
                string Ex = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + Ex + " in VC.NBCT1T01");
            }
        }


        /// <summary>
        /// Runs in three steps: queue the view clear, rebuild nodeTree on this thread with
        /// FillDataForTab2Tree, then queue the post-scan UI update. FillDataForTab2Tree catches its
        /// own errors, so this catch sees failures outside it. It stops the busy cursor and still
        /// runs the post-scan update so the tab is not left busy.
        /// </summary>
        private void Tab1NextThread_FillTreeData(Object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                //Clear Tree
                BeginInvokeOnMainThread(() =>
                {
                    ClearTab2Tree();
                });
                FillDataForTab2Tree();
                BeginInvokeOnMainThread(() =>
                {
                    Tab2UIStatusUpdatePostOLMScan();
                });
            }
            catch (Exception ex)
            {
                BeginInvokeOnMainThread(() =>
                {
                    Tab2StopBusyCursor();
                });
                BeginInvokeOnMainThread(() =>
                {
                    Tab2UIStatusUpdatePostOLMScan();
                });
                string Ex = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + Ex + " in VC.bkThreadTab1Next_DoWork func");
            }
        }


        /// <summary>
        /// Re-enables both the login and reset buttons. Any exception is logged instead of being
        /// passed to the queued caller.
        /// </summary>
        public void EnableTab1LoginButton()
        {
            try
            {
                Tab1LoginButton.Enabled = true;
                Tab1ResetButton.Enabled = true;
            }
            catch(Exception ex)
            {
                string Ex = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + Ex + " in VC.ENB01");
            }
        }
        /// <summary>
        /// Counterpart of EnableTab1LoginButton. It disables both buttons and logs any exception.
        /// </summary>
        public void DisableTab1LoginButton()
        {
            try
            {
                Tab1LoginButton.Enabled = false;
                Tab1ResetButton.Enabled = false;
            }
            catch(Exception ex)
            {
                string Ex = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + Ex + " in VC.EBB01");
            }
        }
        #endregion
        /// <summary>
        /// Tests internet access by opening a fixed web address. On success it queues Tab1LoginProc
        /// on the main thread and returns true, so the login starts from here rather than from the
        /// caller. On failure it stops the progress bar and sets the status text directly in this
        /// method, queues only the button re-enable, logs the error and returns false.
        /// </summary>
        public bool CheckForInternetConnection()
        {
            try
            {
                // Both usings dispose the client and the opened stream right away, because only
                // whether the open succeeds matters. Any exception from opening the address goes
                // to the catch below.
                using (var client = new System.Net.WebClient())
                using (client.OpenRead("http://www.google.com"))
                {
                    BeginInvokeOnMainThread(() =>
                        {
                            Tab1LoginProc();
                        });
                    return true;
                }
               
            }
            catch (Exception ex)
            {
                Tab1ProgressBar.StopAnimation(this);
                Tab1ConnectionStatusText.StringValue = "Connection failed. No internet.";
                BeginInvokeOnMainThread(() =>
                    {
                        EnableTab1LoginButton();
                    });
                string Ex = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + Ex + " in VC.CFIC01");
                return false;
            }
        }
    }
}
