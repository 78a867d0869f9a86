/*
 * Decides whether a host ribbon ID belongs to a given set of ADXRibbons flags, and serves the
 * callbacks and helpers that the host ribbon uses to reach this add-in module. Queries about
 * built-in controls (image, enabled, caption, pressed, tips, visible, execute) share one pattern:
 * check the host version, refresh the shared CommandBarsObj field from GetAppCommandBars, make a
 * late-bound InvokeMember call, and return a default value if anything throws. Tab activation goes
 * through the IRibbonUI stored by ribbonLoaded_Callback, so it returns false until that callback
 * has run. Backstage show and hide callbacks turn the host type into a ribbon mask and notify each
 * matching ADXBackstageView. Label and keytip callbacks turn a control ID into a component from
 * allRibbonControls or msoRibbonIds and let it adjust the value before returning it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.ComponentModel.Design.Serialization;

#region For VS2005 and VS2008
using Microsoft.Win32;
#endregion

using ADXOffice;

using ObroVik.MSO.List;

namespace ObroVik.MSO {
	public partial class ADXAddinModule : Component, IDTExtensibility2, ICustomTaskPaneConsumer, IRibbonExtensibility, IFormRegionStartup, IConnectionPointContainer, IEnumConnectionPoints, Projects.Common.IApplicationContext, IUnmanagedHooks {

        /// <summary>
        /// Maps a host ribbon ID to one ADXRibbons flag by substring matching and reports whether
        /// that flag is set in ribbons. The branches are tested in order and the first match
        /// decides the result, so later branches are never reached for an ID that an earlier one
        /// already matched. Every flag branch requires its substring to appear after the start of
        /// the ID (a position greater than zero). An ID that consists only of, say, "Mail.Read"
        /// therefore matches no branch and ends with false.
        /// </summary>
        private bool IsRibbonSupported(string ribbonID, ADXRibbons ribbons)
        {
            // A null or empty ID is accepted for every ribbon set, and so are IDs that begin with
            // the "Microsoft.Mso.IMLayerUI" or "All" prefixes checked next. These three tests
            // require a match at position zero, unlike the flag branches below.
            if (String.IsNullOrEmpty(ribbonID))
                return true;
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "Microsoft.Mso.IMLayerUI") == 0)
                return true;
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "All") == 0)
                return true;
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "Mail.Read") > 0)
            {
                // Each branch keeps a flag only when all of its bits survive the AND. For example,
                // the ID "Microsoft.Outlook.Mail.Read" finds "Mail.Read" after the start, so the
                // result is true only if ribbons contains msrOutlookMailRead.
                if ((ADXRibbons.msrOutlookMailRead & ribbons) != ADXRibbons.msrOutlookMailRead)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "Mail.Compose") > 0)
            {
                // This branch is reached only when "Mail.Read" was not found, so an ID holding
                // both substrings is judged by the read flag alone.
                if ((ADXRibbons.msrOutlookMailCompose & ribbons) != ADXRibbons.msrOutlookMailCompose)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "MeetingRequest.Read") > 0)
            {
                if ((ADXRibbons.msrOutlookMeetingRequestRead & ribbons) != ADXRibbons.msrOutlookMeetingRequestRead)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "MeetingRequest.Send") > 0)
            {
                if ((ADXRibbons.msrOutlookMeetingRequestSend & ribbons) != ADXRibbons.msrOutlookMeetingRequestSend)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "Appointment") > 0)
            {
                // "Appointment" is matched anywhere after the start of the ID, so any ID not
                // claimed by an earlier branch that contains this word is judged by
                // msrOutlookAppointment.
                if ((ADXRibbons.msrOutlookAppointment & ribbons) != ADXRibbons.msrOutlookAppointment)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "Contact") > 0)
            {
                // The bare word "Contact" is matched in the same loose way as "Appointment" above.
                if ((ADXRibbons.msrOutlookContact & ribbons) != ADXRibbons.msrOutlookContact)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "Journal") > 0)
            {
                if ((ADXRibbons.msrOutlookJournal & ribbons) != ADXRibbons.msrOutlookJournal)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "Task") > 0)
            {
                // "Task" is a short substring. Any ID that reaches this branch and contains it is
                // tied to msrOutlookTask, which is why the more specific names must stay above it.
                if ((ADXRibbons.msrOutlookTask & ribbons) != ADXRibbons.msrOutlookTask)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "DistributionList") > 0)
            {
                if ((ADXRibbons.msrOutlookDistributionList & ribbons) != ADXRibbons.msrOutlookDistributionList)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "Report") > 0)
            {
                // "Report" and the branches after it keep the same test. A substring found after
                // the start selects the flag, and a missing bit gives false.
                if ((ADXRibbons.msrOutlookReport & ribbons) != ADXRibbons.msrOutlookReport)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "Resend") > 0)
            {
                if ((ADXRibbons.msrOutlookResend & ribbons) != ADXRibbons.msrOutlookResend)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "Response.Read") > 0)
            {
                // The three meeting-response branches (Read, Compose, CounterPropose) each check
                // their own flag. "Response.Send" is tested much later, after the sharing read
                // branch.
                if ((ADXRibbons.msrOutlookResponseRead & ribbons) != ADXRibbons.msrOutlookResponseRead)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "Response.Compose") > 0)
            {
                if ((ADXRibbons.msrOutlookResponseCompose & ribbons) != ADXRibbons.msrOutlookResponseCompose)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "Response.CounterPropose") > 0)
            {
                if ((ADXRibbons.msrOutlookResponseCounterPropose & ribbons) != ADXRibbons.msrOutlookResponseCounterPropose)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "RSS") > 0)
            {
                // RSS IDs are checked before the post branches and test only msrOutlookRSS.
                if ((ADXRibbons.msrOutlookRSS & ribbons) != ADXRibbons.msrOutlookRSS)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "Post.Read") > 0)
            {
                if ((ADXRibbons.msrOutlookPostRead & ribbons) != ADXRibbons.msrOutlookPostRead)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "Post.Compose") > 0)
            {
                if ((ADXRibbons.msrOutlookPostCompose & ribbons) != ADXRibbons.msrOutlookPostCompose)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "Sharing.Read") > 0)
            {
                if ((ADXRibbons.msrOutlookSharingRead & ribbons) != ADXRibbons.msrOutlookSharingRead)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "Response.Send") > 0)
            {
                // "Response.Send" sits between the two sharing branches. Its position only matters
                // if an ID contained more than one of these substrings.
                if ((ADXRibbons.msrOutlookResponseSend & ribbons) != ADXRibbons.msrOutlookResponseSend)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "Sharing.Compose") > 0)
            {
                if ((ADXRibbons.msrOutlookSharingCompose & ribbons) != ADXRibbons.msrOutlookSharingCompose)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "Access.Database") > 0)
            {
                // The non-Outlook hosts follow. Each one maps one document-level ID fragment to
                // its host flag.
                if ((ADXRibbons.msrAccessDatabase & ribbons) != ADXRibbons.msrAccessDatabase)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "Excel.Workbook") > 0)
            {
                if ((ADXRibbons.msrExcelWorkbook & ribbons) != ADXRibbons.msrExcelWorkbook)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "PowerPoint.Presentation") > 0)
            {
                if ((ADXRibbons.msrPowerPointPresentation & ribbons) != ADXRibbons.msrPowerPointPresentation)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "Word.Document") > 0)
            {
                if ((ADXRibbons.msrWordDocument & ribbons) != ADXRibbons.msrWordDocument)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "Outlook.Explorer") > 0)
            {
                // The Outlook main window ribbon is judged by msrOutlookExplorer, separately from
                // every inspector flag above.
                if ((ADXRibbons.msrOutlookExplorer & ribbons) != ADXRibbons.msrOutlookExplorer)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "OMS.SMS.Read") > 0)
            {
                // The SMS and MMS branches use "OMS." prefixed fragments, each with its own read
                // or compose flag.
                if ((ADXRibbons.msrOutlookSMSRead & ribbons) != ADXRibbons.msrOutlookSMSRead)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "OMS.SMS.Compose") > 0)
            {
                if ((ADXRibbons.msrOutlookSMSCompose & ribbons) != ADXRibbons.msrOutlookSMSCompose)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "OMS.MMS.Read") > 0)
            {
                if ((ADXRibbons.msrOutlookMMSRead & ribbons) != ADXRibbons.msrOutlookMMSRead)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "OMS.MMS.Compose") > 0)
            {
                if ((ADXRibbons.msrOutlookMMSCompose & ribbons) != ADXRibbons.msrOutlookMMSCompose)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "InfoPath.Designer") > 0)
            {
                // InfoPath has three branches: designer, editor and print preview.
                if ((ADXRibbons.msrInfoPathDesigner & ribbons) != ADXRibbons.msrInfoPathDesigner)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "InfoPath.Editor") > 0)
            {
                // The "InfoPath.Editor" fragment is checked against msrInfoPathFiller. The flag
                // name does not follow the fragment name.
                if ((ADXRibbons.msrInfoPathFiller & ribbons) != ADXRibbons.msrInfoPathFiller)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "InfoPath.PrintPreview") > 0)
            {
                if ((ADXRibbons.msrInfoPathPrintPreview & ribbons) != ADXRibbons.msrInfoPathPrintPreview)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "Publisher.Publication") > 0)
            {
                if ((ADXRibbons.msrPublisherPublication & ribbons) != ADXRibbons.msrPublisherPublication)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "Project.Project") > 0)
            {
                if ((ADXRibbons.msrProjectProject & ribbons) != ADXRibbons.msrProjectProject)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "Visio.Drawing") > 0)
            {
                if ((ADXRibbons.msrVisioDrawing & ribbons) != ADXRibbons.msrVisioDrawing)
                    return false;
                else
                    return true;
            }
            else if (Projects.Common.Utilities.IndexOfADXString(ribbonID, "OneNote") > 0)
            {
                if ((ADXRibbons.msrOneNote & ribbons) != ADXRibbons.msrOneNote)
                    return false;
                else
                    return true;
            }

            // No known fragment matched, so the ID is treated as not belonging to any requested
            // ribbon.
            return false;
        }

		/// <summary>
		/// Exposes the IRibbonUI last handed over by ribbonLoaded_Callback. It is null before the
		/// host has loaded the ribbon.
		/// </summary>
		internal IRibbonUI RibbonUI {
			get {
				return ribbonUI;
			}
		}

		/// Returns an Image object that represents the image to display for the control
        public Object GetRibbonControlImage(string idMso, int width, int height) {
			// Built-in control queries are attempted only on 2007 hosts and later. Older versions
			// get null straight away.
			if (Projects.Common.Utilities.GetMajorHostVersion(hostVersion) >= (int)Projects.Common.OfficeVersion.ov2007) {
				// The shared CommandBarsObj field is overwritten on each call, so it always holds
				// the object from the most recent query rather than a cached one.
				CommandBarsObj = GetAppCommandBars();
				if (null != CommandBarsObj) {
					object objAppCommandBars = CommandBarsObj;
					try {
						// GetImageMso is called by name with the ID and pixel size. An unknown ID
						// or a failed call is swallowed by the catch below, and the method falls
						// through to null.
						return objAppCommandBars.GetType().InvokeMember("GetImageMso", System.Reflection.BindingFlags.Default | System.Reflection.BindingFlags.InvokeMethod, null, objAppCommandBars, new object[] { idMso, width, height });
					}
					catch (Exception) { }
				}
			}
			// Null covers three cases: an old host, no command bars object, or a failed late-bound
			// call.
			return null;
        }

		/// Executes a Ribbon or CommandBar control
        public bool RibbonControlExecute(string idMso) {
			// Same version gate and command bars refresh as the image query. Only the invoked
			// method differs.
			if (Projects.Common.Utilities.GetMajorHostVersion(hostVersion) >= (int)Projects.Common.OfficeVersion.ov2007) {
				CommandBarsObj = GetAppCommandBars();
				if (null != CommandBarsObj) {
					object objAppCommandBars = CommandBarsObj;
					try {
						// Success means ExecuteMso returned without throwing. The method does not
						// check any result from the host.
						objAppCommandBars.GetType().InvokeMember("ExecuteMso", System.Reflection.BindingFlags.Default | System.Reflection.BindingFlags.InvokeMethod, null, objAppCommandBars, new object[] { idMso });
						return true;
					}
					catch (Exception) { }
				}
			}
			// False means the command was not run: the host is too old, it has no command bars, or
			// ExecuteMso threw.
			return false;
        }

		/// Require that the Ribbon tab with the specified identifier be displayed
        public bool ActivateRibbonTabMso(string controlID) {
            // Tab activation needs both the stored IRibbonUI and a 2010 or later host. Before
            // ribbonLoaded_Callback has run, ribbonUI is null and this returns false.
            if ((null != ribbonUI) && (Projects.Common.Utilities.GetMajorHostVersion(hostVersion) >= (int)Projects.Common.OfficeVersion.ov2010)) {
                try {
                    // Activates a built-in tab by its idMso. Any host error becomes a false
                    // result.
                    ribbonUI.ActivateTabMso(controlID);
                    return true;
                }
                catch (Exception) { }
            }
            return false;
        }

		/// Require that the Ribbon tab with the specified identifier be displayed
		public bool ActivateRibbonTabQ(string controlID, string Namespace) {
			// Same preconditions as ActivateRibbonTabMso, but for a custom tab qualified by a
			// namespace.
			if ((null != ribbonUI) && (Projects.Common.Utilities.GetMajorHostVersion(hostVersion) >= (int)Projects.Common.OfficeVersion.ov2010)) {
				try {
					// The control ID and namespace are passed to ActivateTabQ unchanged.
					ribbonUI.ActivateTabQ(controlID, Namespace);
					return true;
				}
				catch (Exception) { }
			}
			return false;
		}

		/// Require that the Ribbon tab with the specified identifier be displayed
		public bool ActivateRibbonTab(string controlID) {
			// The third variant activates a custom tab by its plain control ID.
			if ((null != ribbonUI) && (Projects.Common.Utilities.GetMajorHostVersion(hostVersion) >= (int)Projects.Common.OfficeVersion.ov2010)) {
				try {
                    // An unknown ID or a host refusal throws into the empty catch and gives false.
                    ribbonUI.ActivateTab(controlID);
                    return true;
				}
				catch (Exception) { }
			}
			// False here also covers hosts older than 2010.
			return false;
		}

        /// Returns a value indicating whether a Ribbon or CommandBar control is enabled
        public bool GetRibbonControlEnabled(string idMso) {
            // The enabled state is read through GetEnabledMso on 2007 hosts and later.
            if (Projects.Common.Utilities.GetMajorHostVersion(hostVersion) >= (int)Projects.Common.OfficeVersion.ov2007) {
                CommandBarsObj = GetAppCommandBars();
                if (null != CommandBarsObj) {
                    object objAppCommandBars = CommandBarsObj;
                    try {
                        // Convert.ToBoolean turns the late-bound result into a bool. A failed
                        // conversion lands in the catch as well.
                        return Convert.ToBoolean(objAppCommandBars.GetType().InvokeMember("GetEnabledMso", System.Reflection.BindingFlags.Default | System.Reflection.BindingFlags.InvokeMethod, null, objAppCommandBars, new object[] { idMso }));
                    }
                    catch (Exception) { }
                }
            }
            // A caller cannot tell a disabled control from a failed query, since both give false.
            return false;
        }

		/// Returns the caption of a Ribbon control
		public string GetRibbonControlCaption(string idMso) {
			// The caption query needs a 2010 host, one version later than the other Mso queries
			// here.
			if (Projects.Common.Utilities.GetMajorHostVersion(hostVersion) >= (int)Projects.Common.OfficeVersion.ov2010) {
				CommandBarsObj = GetAppCommandBars();
				if (null != CommandBarsObj) {
					object objAppCommandBars = CommandBarsObj;
					try {
						// GetLabelMso returns the built-in label, which Convert.ToString turns
						// into a string.
						return Convert.ToString(objAppCommandBars.GetType().InvokeMember("GetLabelMso", System.Reflection.BindingFlags.Default | System.Reflection.BindingFlags.InvokeMethod, null, objAppCommandBars, new object[] { idMso }));
					}
					catch (Exception) { }
				}
			}
			// An empty string stands for "no caption available" in every failure path.
			return string.Empty;
		}

		/// Returns a value indicating whether a Ribbon toggle control is pressed
        public bool GetRibbonControlPressed(string idMso) {
            // Reads the toggle state through GetPressedMso with the usual version gate.
            if (Projects.Common.Utilities.GetMajorHostVersion(hostVersion) >= (int)Projects.Common.OfficeVersion.ov2007) {
                CommandBarsObj = GetAppCommandBars();
                if (null != CommandBarsObj) {
                    object objAppCommandBars = CommandBarsObj;
                    try {
                        // Convert.ToBoolean turns the pressed state into a bool.
                        return Convert.ToBoolean(objAppCommandBars.GetType().InvokeMember("GetPressedMso", System.Reflection.BindingFlags.Default | System.Reflection.BindingFlags.InvokeMethod, null, objAppCommandBars, new object[] { idMso }));
                    }
                    catch (Exception) { }
                }
            }
            // False covers both "not pressed" and "could not be read".
            return false;
        }

		/// Returns the screentip of a Ribbon or CommandBar control.
        public string GetRibbonControlScreentip(string idMso) {
            // Reads the short tooltip through GetScreentipMso.
            if (Projects.Common.Utilities.GetMajorHostVersion(hostVersion) >= (int)Projects.Common.OfficeVersion.ov2007) {
                CommandBarsObj = GetAppCommandBars();
                if (null != CommandBarsObj) {
                    object objAppCommandBars = CommandBarsObj;
                    try {
                        // Convert.ToString turns the screentip into a string.
                        return Convert.ToString(objAppCommandBars.GetType().InvokeMember("GetScreentipMso", System.Reflection.BindingFlags.Default | System.Reflection.BindingFlags.InvokeMethod, null, objAppCommandBars, new object[] { idMso }));
                    }
                    catch (Exception) { }
                }
            }
			// An empty string is returned on every failure path.
			return string.Empty;
        }

		/// Returns the supertip of a Ribbon or CommandBar control.
		public string GetRibbonControlSupertip(string idMso) {
			// Reads the longer supertip text through GetSupertipMso, following the same pattern as
			// the screentip.
			if (Projects.Common.Utilities.GetMajorHostVersion(hostVersion) >= (int)Projects.Common.OfficeVersion.ov2007) {
				CommandBarsObj = GetAppCommandBars();
				if (null != CommandBarsObj) {
					object objAppCommandBars = CommandBarsObj;
					try {
						// Convert.ToString turns the supertip into a string.
						return Convert.ToString(objAppCommandBars.GetType().InvokeMember("GetSupertipMso", System.Reflection.BindingFlags.Default | System.Reflection.BindingFlags.InvokeMethod, null, objAppCommandBars, new object[] { idMso }));
					}
					catch (Exception) { }
				}
			}
			// An empty string is returned on every failure path.
			return string.Empty;
		}

        /// Returns a value indicating whether the control is visible
        public bool GetRibbonControlVisible(string idMso) {
            // Reads visibility through GetVisibleMso.
            if (Projects.Common.Utilities.GetMajorHostVersion(hostVersion) >= (int)Projects.Common.OfficeVersion.ov2007) {
                CommandBarsObj = GetAppCommandBars();
                if (null != CommandBarsObj) {
                    object objAppCommandBars = CommandBarsObj;
                    try {
                        // Convert.ToBoolean turns the visibility into a bool.
                        return Convert.ToBoolean(objAppCommandBars.GetType().InvokeMember("GetVisibleMso", System.Reflection.BindingFlags.Default | System.Reflection.BindingFlags.InvokeMethod, null, objAppCommandBars, new object[] { idMso }));
                    }
                    catch (Exception) { }
                }
            }
            // Failure reports the control as not visible.
            return false;
        }

        /// <summary>
        /// Exposes allRibbonControls, the sorted list that the callbacks below index by control ID
        /// to find custom components.
        /// </summary>
        internal SortedList RibbonControlsCollection {
            get { return allRibbonControls; }
        }

        /// <summary>
        /// Exposes msoRibbonIds, the list that FindMsoControl scans in order when a control ID is
        /// not a key of allRibbonControls.
        /// </summary>
        internal ArrayList MsoRibbonControlsCollection {
            get { return msoRibbonIds; }
        }

        /// <summary>
        /// Called by the host when the ribbon loads. It replaces the stored IRibbonUI that the tab
        /// activation methods depend on.
        /// </summary>
        public void ribbonLoaded_Callback(IRibbonUI ribbon) {
			// Any previous ribbonUI is passed to Globals.ReleaseComObject before the reference is
			// overwritten.
			if (null != ribbonUI) {
				Globals.ReleaseComObject(ribbonUI);
			}
            ribbonUI = ribbon;
			// If OfficeXMLNS is still empty, GetCustomUI is run with a null ribbon ID before
			// subscribers are notified.
			if (string.IsNullOrEmpty(OfficeXMLNS)) {
				(this as IRibbonExtensibility).GetCustomUI(null);
			}
            // Subscriber exceptions are caught here. They are wrapped with
            // ADXExternalException.Wrap and sent to DoError, so they do not propagate back into
            // the host's callback.
            if (null != OnRibbonLoaded) {
				try {
					OnRibbonLoaded(this, ribbon);
				}
				catch (Exception ex) {
					DoError(this, ADXExternalException.Wrap(ex));
				}
            }
        }

        /// <summary>
        /// Notifies, through DoInternalOnShow, each enabled ADXBackstageView in allRibbonControls
        /// whose Ribbons share at least one bit with the mask. Entries of other control types are
        /// skipped.
        /// </summary>
        private void RaiseShow(ADXRibbons ribbons, object context) {
            foreach (ADXRibbonCustomControl item in allRibbonControls.GetValueList()) {
                if (item is ADXBackstageView) {
                    var backstageView = item as ADXBackstageView;
                    // A single shared bit is enough. A view registered only for msrOutlookMailRead
                    // still receives the broad inspector mask built in backstageOnShow_Callback.
                    if (backstageView.Enabled && ((backstageView.Ribbons & ribbons) != 0))
                        backstageView.DoInternalOnShow(context);
                }
            }
        }

		/// Backstage View capability
		public void backstageOnShow_Callback(object context) {
			// Chooses the ribbon mask from the host type. Hosts not listed in the switch notify no
			// backstage view.
			switch (HostType) {
				case ADXOfficeHostApp.ohaExcel: {
						RaiseShow(ADXRibbons.msrExcelWorkbook, context);
						break;
					}
				case ADXOfficeHostApp.ohaWord: {
						RaiseShow(ADXRibbons.msrWordDocument, context);
						break;
					}
				case ADXOfficeHostApp.ohaOutlook: {
						// In Outlook an IOlInspector context means an item window, so every
						// inspector ribbon flag is passed. Any other context is treated as the
						// explorer.
						if (context is IOlInspector) {
							RaiseShow(ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose
								| ADXRibbons.msrOutlookMeetingRequestRead | ADXRibbons.msrOutlookMeetingRequestSend
								| ADXRibbons.msrOutlookAppointment | ADXRibbons.msrOutlookContact
								| ADXRibbons.msrOutlookJournal | ADXRibbons.msrOutlookTask
								| ADXRibbons.msrOutlookDistributionList | ADXRibbons.msrOutlookReport
								| ADXRibbons.msrOutlookResend | ADXRibbons.msrOutlookResponseRead
								| ADXRibbons.msrOutlookResponseCompose | ADXRibbons.msrOutlookResponseCounterPropose
								| ADXRibbons.msrOutlookRSS | ADXRibbons.msrOutlookPostRead
								| ADXRibbons.msrOutlookPostCompose | ADXRibbons.msrOutlookSharingRead
								| ADXRibbons.msrOutlookSharingCompose | ADXRibbons.msrOutlookSMSRead | ADXRibbons.msrOutlookSMSCompose
								| ADXRibbons.msrOutlookMMSRead | ADXRibbons.msrOutlookMMSCompose | ADXRibbons.msrOutlookResponseSend, context);
						}
						else {
							// Explorer backstage views must carry msrOutlookExplorer to be
							// notified.
							RaiseShow(ADXRibbons.msrOutlookExplorer, context);
						}
						break;
					}
				case ADXOfficeHostApp.ohaPowerPoint: {
						RaiseShow(ADXRibbons.msrPowerPointPresentation, context);
						break;
					}
				case ADXOfficeHostApp.ohaAccess: {
						RaiseShow(ADXRibbons.msrAccessDatabase, context);
						break;
					}
				case ADXOfficeHostApp.ohaMSProject: {
						RaiseShow(ADXRibbons.msrProjectProject, context);
						break;
					}
				case ADXOfficeHostApp.ohaVisio: {
						RaiseShow(ADXRibbons.msrVisioDrawing, context);
						break;
					}
				case ADXOfficeHostApp.ohaPublisher: {
						RaiseShow(ADXRibbons.msrPublisherPublication, context);
						break;
					}
				case ADXOfficeHostApp.ohaInfoPath: {
						// InfoPath passes both the designer and filler flags, so a view tied to
						// either one is notified.
						RaiseShow(ADXRibbons.msrInfoPathDesigner | ADXRibbons.msrInfoPathFiller, context);
						break;
					}
				case ADXOfficeHostApp.ohaOneNote: {
						RaiseShow(ADXRibbons.msrOneNote, context);
						break;
					}
			}
		}

        /// <summary>
        /// Mirror of RaiseShow that calls DoInternalOnHide on the same set of enabled, matching
        /// backstage views.
        /// </summary>
        private void RaiseHide(ADXRibbons ribbons, object context) {
            foreach (ADXRibbonCustomControl item in allRibbonControls.GetValueList()) {
                if (item is ADXBackstageView) {
                    var backstageView = item as ADXBackstageView;
                    // The mask test must match RaiseShow, so that a view that was shown is also
                    // hidden.
                    if (backstageView.Enabled && ((backstageView.Ribbons & ribbons) != 0))
                        backstageView.DoInternalOnHide(context);
                }
            }
        }

		/// Backstage View capability
		public void backstageOnHide_Callback(object context) {
			// Uses the same host-to-mask mapping as backstageOnShow_Callback. Changes to one
			// switch need the same change in the other.
			switch (HostType) {
				case ADXOfficeHostApp.ohaExcel: {
						RaiseHide(ADXRibbons.msrExcelWorkbook, context);
						break;
					}
				case ADXOfficeHostApp.ohaWord: {
						RaiseHide(ADXRibbons.msrWordDocument, context);
						break;
					}
				case ADXOfficeHostApp.ohaOutlook: {
						// The IOlInspector test separates item windows from the explorer, as it
						// does in the show path.
						if (context is IOlInspector) {
							RaiseHide(ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose
								| ADXRibbons.msrOutlookMeetingRequestRead | ADXRibbons.msrOutlookMeetingRequestSend
								| ADXRibbons.msrOutlookAppointment | ADXRibbons.msrOutlookContact
								| ADXRibbons.msrOutlookJournal | ADXRibbons.msrOutlookTask
								| ADXRibbons.msrOutlookDistributionList | ADXRibbons.msrOutlookReport
								| ADXRibbons.msrOutlookResend | ADXRibbons.msrOutlookResponseRead
								| ADXRibbons.msrOutlookResponseCompose | ADXRibbons.msrOutlookResponseCounterPropose
								| ADXRibbons.msrOutlookRSS | ADXRibbons.msrOutlookPostRead
								| ADXRibbons.msrOutlookPostCompose | ADXRibbons.msrOutlookSharingRead
								| ADXRibbons.msrOutlookSharingCompose | ADXRibbons.msrOutlookSMSRead | ADXRibbons.msrOutlookSMSCompose
								| ADXRibbons.msrOutlookMMSRead | ADXRibbons.msrOutlookMMSCompose | ADXRibbons.msrOutlookResponseSend, context);
						}
						else {
							// Any non-inspector Outlook context goes to the explorer mask.
							RaiseHide(ADXRibbons.msrOutlookExplorer, context);
						}
						break;
					}
				case ADXOfficeHostApp.ohaPowerPoint: {
						RaiseHide(ADXRibbons.msrPowerPointPresentation, context);
						break;
					}
				case ADXOfficeHostApp.ohaAccess: {
						RaiseHide(ADXRibbons.msrAccessDatabase, context);
						break;
					}
				case ADXOfficeHostApp.ohaMSProject: {
						RaiseHide(ADXRibbons.msrProjectProject, context);
						break;
					}
				case ADXOfficeHostApp.ohaVisio: {
						RaiseHide(ADXRibbons.msrVisioDrawing, context);
						break;
					}
				case ADXOfficeHostApp.ohaPublisher: {
						RaiseHide(ADXRibbons.msrPublisherPublication, context);
						break;
					}
				case ADXOfficeHostApp.ohaInfoPath: {
						// Both InfoPath flags are passed, as in the show path.
						RaiseHide(ADXRibbons.msrInfoPathDesigner | ADXRibbons.msrInfoPathFiller, context);
						break;
					}
				case ADXOfficeHostApp.ohaOneNote: {
						RaiseHide(ADXRibbons.msrOneNote, context);
						break;
					}
			}
		}

		/// <summary>
		/// The image callback always returns null, whatever imageName is.
		/// </summary>
		public IPictureDisp getImages_Callback(string imageName) {
            return null;
        }

        /// <summary>
        /// Looks up a component registered for a built-in control ID. The repurposed flag limits
        /// matches to ADXRibbonCommand entries. Outside Outlook inspectors, the first entry in
        /// msoRibbonIds whose IdMso matches is returned (if repurposed, the first such command),
        /// and null if none qualifies.
        /// </summary>
        private IADXRibbonComponent FindMsoControl(string id, object context, bool repurposed) {
            IADXRibbonComponent result;
            // Only Outlook inspectors need the item's message class, because the same idMso can be
            // registered for several inspector ribbons.
            if (HostType == ADXOfficeHostApp.ohaOutlook) {
                var inspector = context as IOlInspector;
                if (inspector != null) {
                    object item = null;
                    string messageClass = String.Empty;
                    try {
                        // CurrentItem and MessageClass are read by late binding. If either read
                        // throws, messageClass stays empty and the prefix checks below see an
                        // empty string.
                        item = inspector.GetType().InvokeMember("CurrentItem", System.Reflection.BindingFlags.Default | System.Reflection.BindingFlags.GetProperty, null, inspector, null);
                        messageClass = Convert.ToString(item.GetType().InvokeMember("MessageClass", System.Reflection.BindingFlags.Default | System.Reflection.BindingFlags.GetProperty, null, item, null));
                    }
                    catch { }
                    finally {
                        // The current item is released in finally whether or not the MessageClass
                        // read succeeded.
                        if (null != item)
                            Globals.ReleaseComObject(item);
                    }
                    // Scans every registered entry in list order. An entry qualifies when its
                    // IdMso matches and its Ribbons contain a flag suited to the item's message
                    // class.
                    for (int i = 0; i < msoRibbonIds.Count; i++) {
                        IADXRibbonComponent found = null;
                        result = msoRibbonIds[i] as IADXRibbonComponent;
                        if (Projects.Common.Utilities.CompareADXStrings(result.IdMso, id)) {
                            // Prefixes are matched at position zero. For example,
                            // "IPM.Note.Custom" starts with "IPM.Note", so it needs the mail read
                            // or compose flag.
                            if (Projects.Common.Utilities.IndexOfADXString(messageClass, "IPM.Note") == 0) {
                                if ((result.Ribbons & (ADXRibbons.msrOutlookMailRead | ADXRibbons.msrOutlookMailCompose))
                                    != 0) {
                                    found = result;
                                }
                            }
                            else if (Projects.Common.Utilities.IndexOfADXString(messageClass, "IPM.Schedule.Meeting.Request") == 0) {
                                if ((result.Ribbons & (ADXRibbons.msrOutlookMeetingRequestRead | ADXRibbons.msrOutlookMeetingRequestSend))
                                    != 0) {
                                    found = result;
                                }
                            }
                            else if (Projects.Common.Utilities.IndexOfADXString(messageClass, "IPM.Schedule.Meeting.Canceled") == 0) {
                                if ((result.Ribbons & ADXRibbons.msrOutlookMeetingRequestRead) != 0) {
                                    found = result;
                                }
                            }
                            else if ((Projects.Common.Utilities.IndexOfADXString(messageClass, "IPM.Appointment") == 0)
                                || (Projects.Common.Utilities.IndexOfADXString(messageClass, "IPM.OLE.CLASS.{00061055-0000-0000-C000-000000000046}") == 0)) {
                                if ((result.Ribbons & ADXRibbons.msrOutlookAppointment) != 0) {
                                    found = result;
                                }
                            }
                            else if (Projects.Common.Utilities.IndexOfADXString(messageClass, "IPM.Contact") == 0) {
                                if ((result.Ribbons & ADXRibbons.msrOutlookContact) != 0) {
                                    found = result;
                                }
                            }
                            else if (Projects.Common.Utilities.IndexOfADXString(messageClass, "IPM.Activity") == 0) {
                                if ((result.Ribbons & ADXRibbons.msrOutlookJournal) != 0) {
                                    found = result;
                                }
                            }
                            else if (Projects.Common.Utilities.IndexOfADXString(messageClass, "IPM.Task") == 0) {
                                if ((result.Ribbons & ADXRibbons.msrOutlookTask) != 0) {
                                    found = result;
                                }
                            }
                            else if (Projects.Common.Utilities.IndexOfADXString(messageClass, "IPM.DistList") == 0) {
                                if ((result.Ribbons & ADXRibbons.msrOutlookDistributionList) != 0) {
                                    found = result;
                                }
                            }
                            else if ((Projects.Common.Utilities.IndexOfADXString(messageClass, "IPM.Report") == 0)
                                || (Projects.Common.Utilities.IndexOfADXString(messageClass, "Report.IPM") == 0)) {
                                if ((result.Ribbons & ADXRibbons.msrOutlookReport) != 0) {
                                    found = result;
                                }
                            }
                            else if (Projects.Common.Utilities.IndexOfADXString(messageClass, "IPM.Resend") == 0) {
                                if ((result.Ribbons & ADXRibbons.msrOutlookResend) != 0) {
                                    found = result;
                                }
                            }
                            else if (Projects.Common.Utilities.IndexOfADXString(messageClass, "IPM.Schedule.Meeting.Resp") == 0) {
                                if ((result.Ribbons & (ADXRibbons.msrOutlookResponseRead | ADXRibbons.msrOutlookResponseCompose | ADXRibbons.msrOutlookResponseCounterPropose))
                                    != 0) {
                                    found = result;
                                }
                            }
                            else if (Projects.Common.Utilities.IndexOfADXString(messageClass, "IPM.Post.Rss") == 0) {
                                if ((result.Ribbons & ADXRibbons.msrOutlookRSS) != 0) {
                                    found = result;
                                }
                            }
                            else if (Projects.Common.Utilities.IndexOfADXString(messageClass, "IPM.Post") == 0) {
                                if ((result.Ribbons & (ADXRibbons.msrOutlookPostRead | ADXRibbons.msrOutlookPostCompose))
                                    != 0) {
                                    found = result;
                                }
                            }
                            else if ((Projects.Common.Utilities.IndexOfADXString(messageClass, "IPM.Sharing") == 0)
                                && ((result.Ribbons & (ADXRibbons.msrOutlookSharingRead | ADXRibbons.msrOutlookSharingCompose)) != 0)) {
                                found = result;
                            }
                        }
                        // With repurposed set, a match that is not an ADXRibbonCommand is skipped
                        // and the scan goes on to later entries instead of returning null.
                        if (null != found) {
                            if (repurposed) {
                                if (found is ADXRibbonCommand)
                                    return found;
                            }
                            else
                                return found;
                        }
                    }
                }
                else {
                    // An Outlook context that is not an inspector, such as the explorer, matches
                    // on IdMso alone with no message class filter.
                    for (int i = 0; i < msoRibbonIds.Count; i++) {
                        result = msoRibbonIds[i] as IADXRibbonComponent;
                        if (Projects.Common.Utilities.CompareADXStrings(result.IdMso, id)) {
                            if (repurposed) {
                                if (result is ADXRibbonCommand)
                                    return result;
                            }
                            else
                                return result;
                        }
                    }
                }
            }
            else {
                // Other hosts use the same IdMso-only scan.
                for (int i = 0; i < msoRibbonIds.Count; i++) {
                    result = msoRibbonIds[i] as IADXRibbonComponent;
                    if (Projects.Common.Utilities.CompareADXStrings(result.IdMso, id)) {
                        if (repurposed) {
                            if (result is ADXRibbonCommand)
                                return result;
                        }
                        else
                            return result;
                    }
                }
            }
            // Null means no registered entry fits the ID, the message class or the repurposed
            // filter.
            return null;
        }

        /// <summary>
        /// Reduces a callback control ID to the key used in allRibbonControls. For example,
        /// "btn_wrapped" becomes "btn", and "btn_adx_context_menu_2" becomes "btn".
        /// </summary>
        private string ExtractRibbonId(string controlId) {
            // Every occurrence of "_wrapped" is removed, not only one at the end.
            string id = controlId.Replace("_wrapped", String.Empty);
            int position = Projects.Common.Utilities.IndexOfADXString(id, "_adx_context_menu_");
            // Everything from the first context menu marker onwards is cut off. An ID without the
            // marker is left unchanged.
            if (position != -1)
                id = id.Substring(0, position);
            return id;
        }

        /// <summary>
        /// Keytip callback. Each component reports its KeyTip, and DoChangeProperty may replace
        /// that value for this context before it is returned.
        /// </summary>
        public string getKeytip_Callback(IRibbonControl control) {
            // The context is read before the try block, so it can be released in finally once the
            // value has been produced.
            object context = control.Context;
            try {
                object result = null;
                string id = ExtractRibbonId(control.Id);
                // The SortedList indexer yields null for a missing key, and then the registered
                // built-in controls are searched instead.
                var component = allRibbonControls[id] as IADXRibbonComponent;
                if (null == component)
                    component = FindMsoControl(id, context, false);
                if (null != component) {
                    result = component.KeyTip;
                    // The value is passed by ref together with the live context and an index of
                    // -1. Handlers must not hold on to the context, since it is released when this
                    // callback ends.
                    component.DoChangeProperty(ADXRibbonControlPropertyType.KeyTip, ref result, context, -1);
                    // If a handler sets a value that is not a string, the "as" cast returns null.
                    return result as string;
                }
            }
            finally {
                // Both the context and the control are passed to Globals.ReleaseComObject on every
                // path, including when no component was found.
                if (null != context)
                    Globals.ReleaseComObject(context);
                if (null != control)
                    Globals.ReleaseComObject(control);
            }
            // An unknown control gives an empty keytip.
            return string.Empty;
        }

        /// <summary>
        /// Label callback built the same way as getKeytip_Callback, but working on Caption.
        /// </summary>
        public string getLabel_Callback(IRibbonControl control) {
            // The context is taken first so that finally can release it.
            object context = control.Context;
            try {
                object result = null;
                string id = ExtractRibbonId(control.Id);
                // Custom controls are tried first, then built-in ones through FindMsoControl
                // without the repurposed filter.
                var component = allRibbonControls[id] as IADXRibbonComponent;
                if (null == component)
                    component = FindMsoControl(id, context, false);
                if (null != component) {
                    result = component.Caption;
                    // Handlers may rewrite the caption for this context before it reaches the
                    // host.
                    component.DoChangeProperty(ADXRibbonControlPropertyType.Caption, ref result, context, -1);
                    return result as string;
                }
            }
            finally {
                // Release order and conditions match getKeytip_Callback.
                if (null != context)
                    Globals.ReleaseComObject(context);
                if (null != control)
                    Globals.ReleaseComObject(control);
            }
            // An empty label is returned when no component matches the ID.
            return string.Empty;
        }
	}
}
