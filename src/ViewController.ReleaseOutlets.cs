/*
 * Releases the controller's storyboard outlets and declares the callback delegate types used
 * elsewhere in the class. ReleaseDesignerOutlets goes through the outlet fields one after another,
 * disposing any wrapper it finds and setting the field to null. Once it returns normally, every
 * listed outlet field is null, whatever state it started in. Any code that reads an outlet,
 * including work queued to the main thread, has to finish before this runs. None of the delegates
 * holds state of its own. RefreshNode and UpdateTab4Status take no arguments, while getDir and
 * getSubDir take a directory, two root paths, a Node and a Pid value that the target can change in
 * the caller's variable.
 */
using Foundation;
using AppKit;
using System.Runtime.CompilerServices;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
		/// <summary>
		/// Called when the controller's views are torn down. Each block releases the native wrapper
		/// behind one outlet and clears the field. Each block stands alone, so an outlet can be
		/// added or removed without touching the others.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			// The null check lets an outlet that was never connected in the storyboard be skipped.
			// It also makes a second call to this method do nothing.
			if (ActLic != null) {
				// When the config file is missing, CheckProductType unhides and enables ActLic.
				// Its catch turns any failure into a return of 1, so that check has to run while
				// this field is still set.
				ActLic.Dispose ();
				// Clearing the field after Dispose means later code sees null rather than a
				// disposed object. It also stops a repeat call from disposing the same object
				// twice.
				ActLic = null;
			}

			// Each block names a declared outlet field. Removing an outlet from its declaration
			// therefore also means removing its block here, or the class no longer compiles.
			if (BackButton != null) {
				// If a Dispose call throws, the method stops at that point, and the outlets in
				// later blocks keep their wrappers and stay non-null.
				BackButton.Dispose ();
				BackButton = null;
			}

			// The sort ignores case, which is why CheckPst2 sits between CheckPST1 and CheckPST3.
			// Identifiers are case-sensitive, though, so each spelling must match its declaration
			// exactly.
			if (CheckPST1 != null) {
				CheckPST1.Dispose ();
				CheckPST1 = null;
			}

			if (CheckPst2 != null) {
				CheckPst2.Dispose ();
				CheckPst2 = null;
			}

			if (CheckPST3 != null) {
				CheckPST3.Dispose ();
				CheckPST3 = null;
			}

			if (ComboExportType != null) {
				ComboExportType.Dispose ();
				ComboExportType = null;
			}

			if (ComboNameCon != null) {
				ComboNameCon.Dispose ();
				ComboNameCon = null;
			}

			if (DestPathField != null) {
				DestPathField.Dispose ();
				DestPathField = null;
			}

			if (EmailBkReports != null) {
				EmailBkReports.Dispose ();
				EmailBkReports = null;
			}

			if (FilterOptions != null) {
				FilterOptions.Dispose ();
				FilterOptions = null;
			}

			if (FirstProgressBar != null) {
				FirstProgressBar.Dispose ();
				FirstProgressBar = null;
			}

			if (NextButton != null) {
				NextButton.Dispose ();
				NextButton = null;
			}

			if (PopupCellExportType != null) {
				PopupCellExportType.Dispose ();
				PopupCellExportType = null;
			}

			if (PopupExportType != null) {
				PopupExportType.Dispose ();
				PopupExportType = null;
			}

			if (PopupNameCon != null) {
				PopupNameCon.Dispose ();
				PopupNameCon = null;
			}

			if (ProdNameLabelText1 != null) {
				ProdNameLabelText1.Dispose ();
				ProdNameLabelText1 = null;
			}

			if (ProdNameLabelText2 != null) {
				ProdNameLabelText2.Dispose ();
				ProdNameLabelText2 = null;
			}

			if (SelectEmailBkSource != null) {
				SelectEmailBkSource.Dispose ();
				SelectEmailBkSource = null;
			}

			if (SourceList != null) {
				SourceList.Dispose ();
				SourceList = null;
			}

			if (StartEmailBk != null) {
				StartEmailBk.Dispose ();
				StartEmailBk = null;
			}

			if (StopButton != null) {
				StopButton.Dispose ();
				StopButton = null;
			}

			// The order follows the outlet names, not the view hierarchy, so a container such as
			// Tab1 is released before the controls inside it. Nothing here depends on
			// parent-before-child order.
			if (Tab1 != null) {
				// Dispose drops only the managed wrapper's hold on the native view. Subviews are
				// still retained by the native hierarchy, so disposing the container's wrapper
				// first leaves the child wrappers below usable until their own blocks run.
				Tab1.Dispose ();
				Tab1 = null;
			}

			if (Tab1AddFiles != null) {
				Tab1AddFiles.Dispose ();
				Tab1AddFiles = null;
			}

			if (Tab1AddFolder != null) {
				Tab1AddFolder.Dispose ();
				Tab1AddFolder = null;
			}

			if (Tab1Box1 != null) {
				Tab1Box1.Dispose ();
				Tab1Box1 = null;
			}

			if (Tab1Box1PassHelp != null) {
				Tab1Box1PassHelp.Dispose ();
				Tab1Box1PassHelp = null;
			}

			if (Tab1Box2HostText != null) {
				Tab1Box2HostText.Dispose ();
				Tab1Box2HostText = null;
			}

			if (Tab1Box2PortText != null) {
				Tab1Box2PortText.Dispose ();
				Tab1Box2PortText = null;
			}

			if (Tab1BusyCursor != null) {
				Tab1BusyCursor.Dispose ();
				Tab1BusyCursor = null;
			}

			if (Tab1ConnectionStatusText != null) {
				Tab1ConnectionStatusText.Dispose ();
				Tab1ConnectionStatusText = null;
			}

			if (Tab1Email != null) {
				Tab1Email.Dispose ();
				Tab1Email = null;
			}

			if (Tab1Help1 != null) {
				Tab1Help1.Dispose ();
				Tab1Help1 = null;
			}

			if (Tab1Host != null) {
				Tab1Host.Dispose ();
				Tab1Host = null;
			}

			if (Tab1HostBox != null) {
				Tab1HostBox.Dispose ();
				Tab1HostBox = null;
			}

			if (Tab1HostHelp != null) {
				Tab1HostHelp.Dispose ();
				Tab1HostHelp = null;
			}

			if (Tab1LeftPane != null) {
				Tab1LeftPane.Dispose ();
				Tab1LeftPane = null;
			}

			if (Tab1LoginButton != null) {
				Tab1LoginButton.Dispose ();
				Tab1LoginButton = null;
			}

			if (Tab1Pass != null) {
				Tab1Pass.Dispose ();
				Tab1Pass = null;
			}

			if (Tab1Port != null) {
				Tab1Port.Dispose ();
				Tab1Port = null;
			}

			if (Tab1ProgressBar != null) {
				Tab1ProgressBar.Dispose ();
				Tab1ProgressBar = null;
			}

			if (Tab1Remove != null) {
				Tab1Remove.Dispose ();
				Tab1Remove = null;
			}

			if (Tab1RemoveAll != null) {
				Tab1RemoveAll.Dispose ();
				Tab1RemoveAll = null;
			}

			if (Tab1ResetButton != null) {
				Tab1ResetButton.Dispose ();
				Tab1ResetButton = null;
			}

			// Tab1RightPAne keeps its capitalisation as declared; in the case-insensitive order it
			// still falls after Tab1ResetButton.
			if (Tab1RightPAne != null) {
				Tab1RightPAne.Dispose ();
				Tab1RightPAne = null;
			}

			if (Tab1SplitView != null) {
				Tab1SplitView.Dispose ();
				Tab1SplitView = null;
			}

			if (Tab1Table != null) {
				Tab1Table.Dispose ();
				Tab1Table = null;
			}

			if (Tab1TableColumn1 != null) {
				Tab1TableColumn1.Dispose ();
				Tab1TableColumn1 = null;
			}

			if (Tab2 != null) {
				Tab2.Dispose ();
				Tab2 = null;
			}

			// Tab2Box1DestPathHelp stays in the sorted run, while its three sibling
			// Tab2Box1DestPath outlets are handled after TabView. As a result, the four outlets of
			// this group do not appear together.
			if (Tab2Box1DestPathHelp != null) {
				Tab2Box1DestPathHelp.Dispose ();
				Tab2Box1DestPathHelp = null;
			}

			if (Tab2Box2 != null) {
				Tab2Box2.Dispose ();
				Tab2Box2 = null;
			}

			if (Tab2Box3 != null) {
				Tab2Box3.Dispose ();
				Tab2Box3 = null;
			}

			if (Tab2Box3EmailEdit != null) {
				Tab2Box3EmailEdit.Dispose ();
				Tab2Box3EmailEdit = null;
			}

			if (Tab2Box3EmailText != null) {
				Tab2Box3EmailText.Dispose ();
				Tab2Box3EmailText = null;
			}

			if (Tab2Box3HostEdit != null) {
				Tab2Box3HostEdit.Dispose ();
				Tab2Box3HostEdit = null;
			}

			if (Tab2Box3HostHelp != null) {
				Tab2Box3HostHelp.Dispose ();
				Tab2Box3HostHelp = null;
			}

			if (Tab2Box3HostText != null) {
				Tab2Box3HostText.Dispose ();
				Tab2Box3HostText = null;
			}

			if (Tab2Box3PassEdit != null) {
				Tab2Box3PassEdit.Dispose ();
				Tab2Box3PassEdit = null;
			}

			if (Tab2Box3PassText != null) {
				Tab2Box3PassText.Dispose ();
				Tab2Box3PassText = null;
			}

			if (Tab2Box3PortEdit != null) {
				Tab2Box3PortEdit.Dispose ();
				Tab2Box3PortEdit = null;
			}

			if (Tab2Box3PortText != null) {
				Tab2Box3PortText.Dispose ();
				Tab2Box3PortText = null;
			}

			// PostActivation clears this list, refills it with twelve format names and selects
			// index 0, so it must run before this release. Once the field is null, that call fails
			// after setting the window title, lands in its catch and logs VC.PA01.
			if (Tab2Combo != null) {
				Tab2Combo.Dispose ();
				Tab2Combo = null;
			}

			if (Tab2Combo2 != null) {
				Tab2Combo2.Dispose ();
				Tab2Combo2 = null;
			}

			if (Tab2Combo2Label != null) {
				Tab2Combo2Label.Dispose ();
				Tab2Combo2Label = null;
			}

			if (Tab2LeftPane != null) {
				Tab2LeftPane.Dispose ();
				Tab2LeftPane = null;
			}

			if (Tab2OutlineView != null) {
				Tab2OutlineView.Dispose ();
				Tab2OutlineView = null;
			}

			if (Tab2SplitView != null) {
				Tab2SplitView.Dispose ();
				Tab2SplitView = null;
			}

			if (Tab2StartBackup != null) {
				Tab2StartBackup.Dispose ();
				Tab2StartBackup = null;
			}

			if (Tab2StopButton != null) {
				Tab2StopButton.Dispose ();
				Tab2StopButton = null;
			}

			if (Tab2Table != null) {
				Tab2Table.Dispose ();
				Tab2Table = null;
			}

			if (Tab2TableColumn1 != null) {
				Tab2TableColumn1.Dispose ();
				Tab2TableColumn1 = null;
			}

			if (Tab2WaitCursor != null) {
				Tab2WaitCursor.Dispose ();
				Tab2WaitCursor = null;
			}

			if (Tab2WaitMessage != null) {
				Tab2WaitMessage.Dispose ();
				Tab2WaitMessage = null;
			}

			if (Tab2WaitMessage2 != null) {
				Tab2WaitMessage2.Dispose ();
				Tab2WaitMessage2 = null;
			}

			if (Tab3 != null) {
				Tab3.Dispose ();
				Tab3 = null;
			}

			if (Tab3Box1 != null) {
				Tab3Box1.Dispose ();
				Tab3Box1 = null;
			}

			if (Tab3Box2 != null) {
				Tab3Box2.Dispose ();
				Tab3Box2 = null;
			}

			if (Tab3Box2DestBrowseButton != null) {
				Tab3Box2DestBrowseButton.Dispose ();
				Tab3Box2DestBrowseButton = null;
			}

			if (Tab3Box2DestEdit != null) {
				Tab3Box2DestEdit.Dispose ();
				Tab3Box2DestEdit = null;
			}

			if (Tab3Box2DestText != null) {
				Tab3Box2DestText.Dispose ();
				Tab3Box2DestText = null;
			}

			if (Tab3Box2THelp != null) {
				Tab3Box2THelp.Dispose ();
				Tab3Box2THelp = null;
			}

			if (Tab3Box3 != null) {
				Tab3Box3.Dispose ();
				Tab3Box3 = null;
			}

			if (Tab3Box3C2 != null) {
				Tab3Box3C2.Dispose ();
				Tab3Box3C2 = null;
			}

			if (Tab3Box3Text != null) {
				Tab3Box3Text.Dispose ();
				Tab3Box3Text = null;
			}

			if (Tab3Box4 != null) {
				Tab3Box4.Dispose ();
				Tab3Box4 = null;
			}

			if (Tab3Box4EditEmail != null) {
				Tab3Box4EditEmail.Dispose ();
				Tab3Box4EditEmail = null;
			}

			if (Tab3Box4EditHost != null) {
				Tab3Box4EditHost.Dispose ();
				Tab3Box4EditHost = null;
			}

			if (Tab3Box4EditPassword != null) {
				Tab3Box4EditPassword.Dispose ();
				Tab3Box4EditPassword = null;
			}

			if (Tab3Box4EditPort != null) {
				Tab3Box4EditPort.Dispose ();
				Tab3Box4EditPort = null;
			}

			// The outlet name is used exactly as declared; it must match the name the storyboard
			// connects to.
			if (Tab3Box4TeaxPass != null) {
				Tab3Box4TeaxPass.Dispose ();
				Tab3Box4TeaxPass = null;
			}

			if (Tab3Box4Text != null) {
				Tab3Box4Text.Dispose ();
				Tab3Box4Text = null;
			}

			if (Tab3Box4TextEmail != null) {
				Tab3Box4TextEmail.Dispose ();
				Tab3Box4TextEmail = null;
			}

			if (Tab3Box4TextHost != null) {
				Tab3Box4TextHost.Dispose ();
				Tab3Box4TextHost = null;
			}

			if (Tab3Box4TextPort != null) {
				Tab3Box4TextPort.Dispose ();
				Tab3Box4TextPort = null;
			}

			// Only the outlet wrappers are released here. Plain fields that CheckMessageSave
			// reads, such as T3C11 to T3C14, strSub and nsDate1, are left untouched and keep their
			// values after teardown.
			if (Tab3Check1 != null) {
				Tab3Check1.Dispose ();
				Tab3Check1 = null;
			}

			if (Tab3Check1Date1 != null) {
				Tab3Check1Date1.Dispose ();
				Tab3Check1Date1 = null;
			}

			if (Tab3Check1Date2 != null) {
				Tab3Check1Date2.Dispose ();
				Tab3Check1Date2 = null;
			}

			if (Tab3Check1DateRangeCheck != null) {
				Tab3Check1DateRangeCheck.Dispose ();
				Tab3Check1DateRangeCheck = null;
			}

			if (Tab3Check1FromCheck != null) {
				Tab3Check1FromCheck.Dispose ();
				Tab3Check1FromCheck = null;
			}

			if (Tab3Check1FromText != null) {
				Tab3Check1FromText.Dispose ();
				Tab3Check1FromText = null;
			}

			if (Tab3Check1SubCheck != null) {
				Tab3Check1SubCheck.Dispose ();
				Tab3Check1SubCheck = null;
			}

			if (Tab3Check1SubText != null) {
				Tab3Check1SubText.Dispose ();
				Tab3Check1SubText = null;
			}

			if (Tab3Check1ToCheck != null) {
				Tab3Check1ToCheck.Dispose ();
				Tab3Check1ToCheck = null;
			}

			if (Tab3Check1ToText != null) {
				Tab3Check1ToText.Dispose ();
				Tab3Check1ToText = null;
			}

			if (Tab3Check2 != null) {
				Tab3Check2.Dispose ();
				Tab3Check2 = null;
			}

			if (Tab3Check21 != null) {
				Tab3Check21.Dispose ();
				Tab3Check21 = null;
			}

			if (Tab3Check22 != null) {
				Tab3Check22.Dispose ();
				Tab3Check22 = null;
			}

			if (Tab3SingleVCF != null) {
				Tab3SingleVCF.Dispose ();
				Tab3SingleVCF = null;
			}

			if (Tab4 != null) {
				Tab4.Dispose ();
				Tab4 = null;
			}

			if (Tab4FileCount != null) {
				Tab4FileCount.Dispose ();
				Tab4FileCount = null;
			}

			if (Tab4FileCountStatusText != null) {
				Tab4FileCountStatusText.Dispose ();
				Tab4FileCountStatusText = null;
			}

			if (Tab4FolderCountStatusText != null) {
				Tab4FolderCountStatusText.Dispose ();
				Tab4FolderCountStatusText = null;
			}

			if (Tab4ItemCountStatusText != null) {
				Tab4ItemCountStatusText.Dispose ();
				Tab4ItemCountStatusText = null;
			}

			if (Tab4ProgressBar != null) {
				Tab4ProgressBar.Dispose ();
				Tab4ProgressBar = null;
			}

			if (Tab4StatusText != null) {
				Tab4StatusText.Dispose ();
				Tab4StatusText = null;
			}

			if (Tab4StatusText2 != null) {
				Tab4StatusText2.Dispose ();
				Tab4StatusText2 = null;
			}

			if (Tab4StatusText3 != null) {
				Tab4StatusText3.Dispose ();
				Tab4StatusText3 = null;
			}

			if (Tab4Table != null) {
				Tab4Table.Dispose ();
				Tab4Table = null;
			}

			if (Tab4TableColumn1 != null) {
				Tab4TableColumn1.Dispose ();
				Tab4TableColumn1 = null;
			}

			if (Tab4TableColumn2 != null) {
				Tab4TableColumn2.Dispose ();
				Tab4TableColumn2 = null;
			}

			if (Tab4TableColumn3 != null) {
				Tab4TableColumn3.Dispose ();
				Tab4TableColumn3 = null;
			}

			if (Tab4TableColumn4 != null) {
				Tab4TableColumn4.Dispose ();
				Tab4TableColumn4 = null;
			}

			if (TabNew != null) {
				TabNew.Dispose ();
				TabNew = null;
			}

			if (TabObj != null) {
				TabObj.Dispose ();
				TabObj = null;
			}

			// TabView ends the sorted run; the outlets after it follow the same pattern and need
			// the same null-then-clear handling.
			if (TabView != null) {
				TabView.Dispose ();
				TabView = null;
			}
            // These three destination-path outlets are released last. Any new outlet needs a block
            // like these, or its wrapper stays referenced after teardown.
            if (Tab2Box1DestPathText != null)
            {
                // No block reads another outlet, so moving these three into the sorted run above
                // would change only their release order and nothing else.
                Tab2Box1DestPathText.Dispose();
                Tab2Box1DestPathText = null;
            }
            if (Tab2Box1DestPathEdit != null)
            {
                Tab2Box1DestPathEdit.Dispose();
                Tab2Box1DestPathEdit = null;
            }
            if (Tab2Box1DestPathBrowseBT != null)
            {
                Tab2Box1DestPathBrowseBT.Dispose();
                Tab2Box1DestPathBrowseBT = null;
            }
        }

        /// <summary>
        /// Takes no arguments and returns nothing, so a target that needs state must capture it
        /// when the delegate is created.
        /// </summary>
        public delegate void RefreshNode();
        /// <summary>
        /// This has the same empty signature as RefreshNode but is a separate type. A method group
        /// converts to either, yet an instance of one must be wrapped to be stored as the other.
        /// Targets that touch AppKit views must run on the main thread, the way
        /// MainThreadCompleteProc queues its updates through BeginInvokeOnMainThread.
        /// </summary>
        public delegate void UpdateTab4Status();
        /// <summary>
        /// getDir and getSubDir have the same signature, so one method can be bound to either. They
        /// remain distinct types, though, and an instance of one cannot be assigned to the other
        /// directly. Pid is passed by ref, so a change made by the target is seen by the caller.
        /// That lets a running value be carried through nested calls on one variable.
        /// </summary>
        public delegate void getDir(string dir, string root, string superRoot, ref long Pid, Node nn);
        /// <summary>
        /// A lambda or anonymous method cannot capture a ref parameter, so a target that forwards
        /// Pid to a nested getDir or getSubDir call must pass it on directly. The caller must also
        /// supply an assignable variable for Pid, because a property or constant cannot be passed
        /// by ref.
        /// </summary>
        public delegate void getSubDir(string dir, string root, string superRoot, ref long Pid, Node nn);
    }
}
