/*
 * Answers the host's Ribbon callbacks for the add-in module. Each public callback reads the
 * control's context and resolves the control id to a component through FindRibbonComponent, or
 * through FindMsoControl for some repurposed clicks. It then either hands an action to the
 * component, or boxes the component's current property value, passes it by reference through
 * DoChangeProperty so handlers can replace it, and returns the possibly changed value. Images come
 * from an image list index, which wins over a glyph, and are returned as an IPictureDisp, or
 * through getImage2_Callback as a bitmap handle or, for OneNote, a PNG stream. Glyphs can be sized
 * to the DPI of the host's active window, found per host through late-bound HWnd and Caption
 * properties or by matching window titles.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace ObroVik.MSO
{
    public partial class ADXAddinModule
    {
        /// <summary>
        /// Square pixel sizes picked by GetNormalizedImage. Indexes 0 to 4 serve regular controls
        /// at below 120, from 120, from 144, from 168 and from 192 DPI, and indexes 4 to 8 serve
        /// large controls at the same steps. So a large control at 192 DPI uses index 8, which is
        /// 64 pixels, and a regular one at 96 DPI uses index 0, which is 16.
        /// </summary>
        private static readonly int[] NormalizedImageSizes = new int[] { 16, 20, 24, 28, 32, 40, 48, 56, 64 };

        #region Callback helpers

        /// <summary>
        /// Resolves a ribbon id to a component. The module's own controls in allRibbonControls are
        /// tried first. Only when that yields nothing implementing IADXRibbonComponent is
        /// FindMsoControl asked, with the context and the repurposed flag passed on. A null result
        /// makes each callback return its own default value.
        /// </summary>
        private IADXRibbonComponent FindRibbonComponent(string ribbonId, object context, bool repurposed)
        {
            IADXRibbonComponent component = allRibbonControls[ribbonId] as IADXRibbonComponent;

            if (component == null)
            {
                component = FindMsoControl(ribbonId, context, repurposed);
            }

            return component;
        }

        /// <summary>
        /// Every callback releases the context and the control proxy in its finally block. Once
        /// released, neither may be used again, so any read of control.Context or control.Id must
        /// happen before the release. An object that is no COM proxy (a host's own .NET object)
        /// holds no COM reference and is left alone.
        /// </summary>
        private static void ReleaseCallbackObjects(object context, IRibbonControl control)
        {
            if (context != null)
            {
                Globals.ReleaseComObject(context);
            }

            if (control != null)
            {
                Globals.ReleaseComObject(control);
            }
        }

        /// <summary>
        /// Clones any Image and keeps the clone only if it is a Bitmap. A value that is no Image,
        /// such as something a handler put in place of the glyph, or a clone of another Image kind
        /// such as a metafile, yields null, which the image callbacks treat as no image. The caller
        /// owns and disposes the clone.
        /// </summary>
        private static Bitmap CloneAsBitmap(object value)
        {
            Image image = value as Image;

            return image == null ? null : image.Clone() as Bitmap;
        }

        /// <summary>
        /// Color.Transparent serves as the mark for no transparent color. Color.Equals also
        /// compares whether a color is a named known color, so only that named value skips the
        /// call; an unnamed ARGB color with the same components still goes to MakeTransparent. Any
        /// exception from MakeTransparent is swallowed and the bitmap is used unchanged.
        /// </summary>
        private static void TryMakeTransparent(Bitmap bitmap, Color transparentColor)
        {
            if (transparentColor.Equals(Color.Transparent))
            {
                return;
            }

            try
            {
                bitmap.MakeTransparent(transparentColor);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Turns a bitmap into the form getImage2_Callback returns. For OneNote the bitmap is saved
        /// as PNG into a memory stream, which is wrapped as a read-only stream object. Every other
        /// host gets the GDI bitmap handle from GetHbitmap, boxed as a 64-bit integer whatever the
        /// process bitness. The bitmap itself stays owned by the caller, which disposes it after
        /// this returns.
        /// </summary>
        private object ToRibbonImage(Bitmap bitmap)
        {
            if (HostType == ADXOfficeHostApp.ohaOneNote)
            {
                MemoryStream stream = new MemoryStream();

                bitmap.Save(stream, ImageFormat.Png);

                return new ReadOnlyIStreamWrapper(stream);
            }

            return bitmap.GetHbitmap().ToInt64();
        }

        /// <summary>
        /// Returns the DPI of the monitor showing the host's active window, or 0 when no window
        /// handle is found. GetNormalizedImage reads 0 as a request to use the shared Utilities.DPI
        /// value. Whether per-monitor DPI is asked for comes from GetActiveWindowHandle.
        /// </summary>
        private float GetActiveWindowDpi(object context)
        {
            bool supportPerMonitor;

            IntPtr handle = GetActiveWindowHandle(context, out supportPerMonitor);

            return handle != IntPtr.Zero ? ObroVik.Projects.Common.WinAPI.GetMonitorDPI(handle, supportPerMonitor) : 0f;
        }

        #endregion

        #region State callbacks

        /// <summary>
        /// Flow shared by the state callbacks: the component's own value is boxed, handlers may
        /// replace it through DoChangeProperty, and the result is unboxed. The unboxing cast needs
        /// a handler to leave a bool there; any other type throws InvalidCastException, which still
        /// passes through the finally release. An unresolved id shows the control.
        /// </summary>
        public bool getVisible_Callback(IRibbonControl control)
        {
            object context = control.Context;

            try
            {
                IADXRibbonComponent component = FindRibbonComponent(ExtractRibbonId(control.Id), context, false);

                if (component != null)
                {
                    object value = component.Visible;

                    component.DoChangeProperty(ADXRibbonControlPropertyType.Visible, ref value, context, -1);

                    return (bool)value;
                }
            }
            finally
            {
                ReleaseCallbackObjects(context, control);
            }

            return true;
        }

        /// <summary>
        /// Same flow as getVisible_Callback, for Enabled; an unresolved id leaves the control
        /// enabled.
        /// </summary>
        public bool getEnabled_Callback(IRibbonControl control)
        {
            object context = control.Context;

            try
            {
                IADXRibbonComponent component = FindRibbonComponent(ExtractRibbonId(control.Id), context, false);

                if (component != null)
                {
                    object value = component.Enabled;

                    component.DoChangeProperty(ADXRibbonControlPropertyType.Enabled, ref value, context, -1);

                    return (bool)value;
                }
            }
            finally
            {
                ReleaseCallbackObjects(context, control);
            }

            return true;
        }

        /// <summary>
        /// Same flow, for the toggle state; an unresolved id reports the control as not pressed.
        /// </summary>
        public bool getPressed_Callback(IRibbonControl control)
        {
            object context = control.Context;

            try
            {
                IADXRibbonComponent component = FindRibbonComponent(ExtractRibbonId(control.Id), context, false);

                if (component != null)
                {
                    object value = component.Pressed;

                    component.DoChangeProperty(ADXRibbonControlPropertyType.Pressed, ref value, context, -1);

                    return (bool)value;
                }
            }
            finally
            {
                ReleaseCallbackObjects(context, control);
            }

            return false;
        }

        #endregion

        #region Image callbacks

        /// <summary>
        /// Returns the control image as an IPictureDisp. An image index above -1 takes priority,
        /// and the glyph is never consulted on that path, even when the index proves unusable. The
        /// component's own ImageList is used, else the module's imageList; a missing list, an empty
        /// list or an index past the end returns null. Only when the index is -1 or less is the
        /// Glyph used, cloned at its stored size with no DPI scaling.
        /// </summary>
        public IPictureDisp getImage_Callback(IRibbonControl control)
        {
            object context = control.Context;

            try
            {
                IADXRibbonComponent component = FindRibbonComponent(ExtractRibbonId(control.Id), context, false);

                if (component == null)
                {
                    return null;
                }

                if (component.Image > -1)
                {
                    ImageList images = component.ImageList ?? imageList;

                    if (images == null || images.Images.Count == 0 || component.Image >= images.Images.Count)
                    {
                        return null;
                    }

                    object value = images.Images[component.Image];

                    // Handlers see the list image, and may replace it, before it is cloned. Glyph
                    // is the property type raised for both image sources.
                    component.DoChangeProperty(ADXRibbonControlPropertyType.Glyph, ref value, context, -1);

                    using (Bitmap bitmap = CloneAsBitmap(value))
                    {
                        if (bitmap == null)
                        {
                            return null;
                        }

                        // MakeTransparent is called directly here, so an exception from it leaves
                        // the callback through the finally release rather than being ignored as in
                        // TryMakeTransparent.
                        if (!component.ImageTransparentColor.Equals(Color.Transparent))
                        {
                            bitmap.MakeTransparent(component.ImageTransparentColor);
                        }

                        // The cloned bitmap is disposed when the using block ends, after the
                        // conversion has returned.
                        return PictureConverter.ImageToPictureDisp(bitmap);
                    }
                }

                if (component.Glyph != null)
                {
                    object value = component.Glyph;

                    component.DoChangeProperty(ADXRibbonControlPropertyType.Glyph, ref value, context, -1);

                    using (Bitmap bitmap = CloneAsBitmap(value))
                    {
                        if (bitmap == null)
                        {
                            return null;
                        }

                        TryMakeTransparent(bitmap, component.ImageTransparentColor);

                        return PictureConverter.ImageToPictureDisp(bitmap);
                    }
                }
            }
            finally
            {
                ReleaseCallbackObjects(context, control);
            }

            return null;
        }

        /// <summary>
        /// Produces a bitmap for a glyph value. A Bitmap is cloned at its own size with no scaling.
        /// Icon objects and byte arrays get a square target size from NormalizedImageSizes, and any
        /// other value returns null. For example, a large control at 144 DPI starts at index 4,
        /// adds 2 and gets 48 pixels, while a regular control at 100 DPI stays at index 0 and gets
        /// 16. The returned bitmap belongs to the caller.
        /// </summary>
        private Bitmap GetNormalizedImage(object imageObj, ADXRibbonXControlSize defaultSize, float dpi = 0f)
        {
            if (imageObj is Bitmap)
            {
                return ((Bitmap)imageObj).Clone() as Bitmap;
            }

            if (!(imageObj is byte[]) && !(imageObj is Icon))
            {
                return null;
            }

            // Any size other than Large, Regular included, starts at index 0.
            int sizeIndex = defaultSize == ADXRibbonXControlSize.Large ? 4 : 0;

            // A dpi of 0, which GetActiveWindowDpi returns when no window is found, falls back to
            // the shared DPI value.
            float effectiveDpi = dpi == 0f ? ObroVik.Projects.Common.Utilities.DPI : dpi;

            if (effectiveDpi >= 192f)
            {
                sizeIndex += 4;
            }
            else if (effectiveDpi >= 168f)
            {
                sizeIndex += 3;
            }
            else if (effectiveDpi >= 144f)
            {
                sizeIndex += 2;
            }
            else if (effectiveDpi >= 120f)
            {
                sizeIndex++;
            }

            int size = NormalizedImageSizes[sizeIndex];

            if (imageObj is byte[])
            {
                using (MemoryStream stream = new MemoryStream((byte[])imageObj))
                using (Image image = Image.FromStream(stream))
                {
                    // Only icon data is resized. Other encoded formats are copied at their stored
                    // size into a bitmap that no longer needs the stream and image disposed here.
                    if (image.RawFormat.Equals(ImageFormat.Icon))
                    {
                        // Icon data is drawn at the computed square size, for example 32 by 32 for
                        // a large control below 120 DPI.
                        return new Bitmap(image, size, size);
                    }

                    return new Bitmap(image);
                }
            }

            // The Icon(Icon, int, int) constructor picks the stored icon image closest to the
            // requested size before ToBitmap. Only the temporary Icon is disposed here, not the
            // source icon.
            using (Icon icon = new Icon((Icon)imageObj, size, size))
            {
                return icon.ToBitmap();
            }
        }

        #endregion

        #region Active window

        /// <summary>
        /// Collects the current thread's top-level windows whose title starts with the caption
        /// followed by a space, so "Report" matches "Report - ..." but not "Report2 - ...". Only a
        /// single match is used; no match or several matches fall back to the foreground window,
        /// which may itself be zero. The shared 256-character buffer limits each title read to 255
        /// characters.
        /// </summary>
        private IntPtr GetActiveWindowHandleByDocumentPath(string caption)
        {
            List<IntPtr> handles = new List<IntPtr>();

            StringBuilder windowText = new StringBuilder(256);

            // EnumThreadWindows calls the lambda synchronously for each window, so the captured
            // list is complete before the count check below.
            EnumThreadWindows(Win32.GetCurrentThreadId(), new EnumThreadDelegate((IntPtr hWnd, IntPtr lParam) =>
            {
                Win32.GetWindowText(hWnd, windowText, windowText.Capacity);

                if (windowText.ToString().StartsWith(caption + " "))
                {
                    handles.Add(hWnd);
                }

                // Returning true keeps the enumeration going over every window rather than
                // stopping at the first match.
                return true;
            }), IntPtr.Zero);

            return handles.Count == 1 ? handles[0] : Win32.GetForegroundWindow();
        }

        /// <summary>
        /// Reads the host object's HWnd property through late binding. The value is converted as a
        /// 32-bit integer in a 32-bit process and as a 64-bit integer otherwise. A missing property
        /// or a value that does not fit throws, and each caller catches that and moves to its next
        /// fallback.
        /// </summary>
        private IntPtr GetWindowHandleProperty(object source)
        {
            object value = source.GetType().InvokeMember("HWnd", BindingFlags.GetProperty, null, source, null);

            return x86Process ? new IntPtr(Convert.ToInt32(value)) : new IntPtr(Convert.ToInt64(value));
        }

        /// <summary>
        /// Reads the Caption property through late binding. Convert.ToString turns a null result
        /// into an empty string.
        /// </summary>
        private static string GetCaptionProperty(object source)
        {
            return Convert.ToString(source.GetType().InvokeMember("Caption", BindingFlags.GetProperty, null, source, null));
        }

        /// <summary>
        /// Finds the window whose monitor DPI sizes glyphs, and reports whether per-monitor DPI
        /// applies. The host-specific lookup runs only for host major version 16 or later on OS
        /// major version 10 or later. Otherwise only OneNote gets a handle, and every other host
        /// gets zero, which sends GetNormalizedImage to the shared DPI. Each step that can throw is
        /// caught, so a failure either moves on to the next fallback or leaves the handle at zero.
        /// </summary>
        private IntPtr GetActiveWindowHandle(object context, out bool supportPerMonitor)
        {
            IntPtr handle = IntPtr.Zero;

            supportPerMonitor = false;

            if (HostMajorVersion >= 16 && Environment.OSVersion.Version.Major >= 10)
            {
                switch (HostType)
                {
                    // Excel tries three sources in order. First the context's HWnd, then a title
                    // match on the context caption with its extension removed (so "Sales.xlsx"
                    // looks for titles starting "Sales "), and last the application's HWnd.
                    case ADXOfficeHostApp.ohaExcel:

                        supportPerMonitor = true;

                        try
                        {
                            handle = GetWindowHandleProperty(context);
                        }
                        catch (Exception)
                        {
                        }

                        if (handle == IntPtr.Zero)
                        {
                            try
                            {
                                handle = GetActiveWindowHandleByDocumentPath(Path.GetFileNameWithoutExtension(GetCaptionProperty(context)));
                            }
                            catch (Exception)
                            {
                            }
                        }

                        if (handle == IntPtr.Zero)
                        {
                            try
                            {
                                handle = GetWindowHandleProperty(HostApplication);
                            }
                            catch (Exception)
                            {
                            }
                        }

                        break;

                    // The Outlook helper is disposed right after the lookup. If it throws or finds
                    // nothing, the foreground window is used.
                    case ADXOfficeHostApp.ohaOutlook:

                        supportPerMonitor = true;

                        try
                        {
                            using (OutlookWindowHandle outlookWindow = new OutlookWindowHandle(this))
                            {
                                handle = outlookWindow.GetOutlookWindowHandle(context, OutlookWindowHandle.ADXOutlookVersion.v2010);
                            }
                        }
                        catch (Exception)
                        {
                        }

                        if (handle == IntPtr.Zero)
                        {
                            handle = Win32.GetForegroundWindow();
                        }

                        break;

                    // PowerPoint uses only the caption title match, with no extension removed. If
                    // reading the caption throws, the handle stays zero.
                    case ADXOfficeHostApp.ohaPowerPoint:

                        supportPerMonitor = true;

                        try
                        {
                            handle = GetActiveWindowHandleByDocumentPath(GetCaptionProperty(context));
                        }
                        catch (Exception)
                        {
                        }

                        break;

                    // With no context, Word goes straight to the foreground window. Otherwise the
                    // context's HWnd is tried before the caption title match.
                    case ADXOfficeHostApp.ohaWord:

                        supportPerMonitor = true;

                        if (context == null)
                        {
                            handle = Win32.GetForegroundWindow();

                            break;
                        }

                        try
                        {
                            handle = GetWindowHandleProperty(context);
                        }
                        catch (Exception)
                        {
                        }

                        if (handle == IntPtr.Zero)
                        {
                            try
                            {
                                handle = GetActiveWindowHandleByDocumentPath(GetCaptionProperty(context));
                            }
                            catch (Exception)
                            {
                            }
                        }

                        break;

                    // OneNote is the only host handled in this switch that leaves
                    // supportPerMonitor false. Hosts with no case here return a zero handle.
                    case ADXOfficeHostApp.ohaOneNote:

                        handle = GetOneNoteHWnd();

                        break;
                }

                // This branch returns even with a zero handle, so the OneNote check below runs
                // only for older hosts or older systems.
                return handle;
            }

            if (HostType == ADXOfficeHostApp.ohaOneNote)
            {
                handle = GetOneNoteHWnd();
            }

            return handle;
        }

        /// <summary>
        /// Walks the handles that FindWindow reports for these arguments. It returns the first
        /// whose title contains "OneNote" in any letter case, or zero when none does.
        /// </summary>
        private IntPtr GetOneNoteHWnd()
        {
            FindWindow finder = new FindWindow(IntPtr.Zero, 0, "Framework::CFrameApp", null);

            foreach (IntPtr handle in finder.Handles)
            {
                StringBuilder windowText = new StringBuilder(256);

                Win32.GetWindowText(handle, windowText, windowText.Capacity);

                if (windowText.ToString().IndexOf("OneNote", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return handle;
                }
            }

            return IntPtr.Zero;
        }

        #endregion

        #region Image callbacks (handles)

        /// <summary>
        /// Handle-returning form of getImage_Callback, with the same order of sources; a boxed 0
        /// stands for no image, and results go through ToRibbonImage. Unlike getImage_Callback, a
        /// glyph here passes through GetNormalizedImage at the active window's DPI, so Icon and
        /// byte-array glyphs are accepted and sized. List images are not rescaled.
        /// </summary>
        public object getImage2_Callback(IRibbonControl control)
        {
            object context = control.Context;

            try
            {
                IADXRibbonComponent component = FindRibbonComponent(ExtractRibbonId(control.Id), context, false);

                if (component == null)
                {
                    return 0;
                }

                if (component.Image > -1)
                {
                    ImageList images = component.ImageList ?? imageList;

                    if (images == null || images.Images.Count == 0 || component.Image >= images.Images.Count)
                    {
                        return 0;
                    }

                    object value = images.Images[component.Image];

                    component.DoChangeProperty(ADXRibbonControlPropertyType.Glyph, ref value, context, -1);

                    using (Bitmap bitmap = CloneAsBitmap(value))
                    {
                        if (bitmap == null)
                        {
                            return 0;
                        }

                        if (!component.ImageTransparentColor.Equals(Color.Transparent))
                        {
                            bitmap.MakeTransparent(component.ImageTransparentColor);
                        }

                        return ToRibbonImage(bitmap);
                    }
                }

                if (component.Glyph != null)
                {
                    object value = component.Glyph;

                    component.DoChangeProperty(ADXRibbonControlPropertyType.Glyph, ref value, context, -1);

                    using (Bitmap bitmap = GetNormalizedImage(value, component.Size, GetActiveWindowDpi(context)))
                    {
                        if (bitmap == null)
                        {
                            return 0;
                        }

                        TryMakeTransparent(bitmap, component.ImageTransparentColor);

                        return ToRibbonImage(bitmap);
                    }
                }
            }
            finally
            {
                ReleaseCallbackObjects(context, control);
            }

            return 0;
        }

        /// <summary>
        /// By default an image is shown when any of three sources is set: a non-empty ImageMso, an
        /// image index above -1, or a glyph. Handlers may override the result. An unresolved id
        /// shows no image.
        /// </summary>
        public bool getShowImage_Callback(IRibbonControl control)
        {
            object context = control.Context;

            try
            {
                IADXRibbonComponent component = FindRibbonComponent(ExtractRibbonId(control.Id), context, false);

                if (component != null)
                {
                    object value = !ObroVik.Projects.Common.Utilities.IsNullOrEmpty(component.ImageMso) || component.Image > -1 || component.Glyph != null;

                    component.DoChangeProperty(ADXRibbonControlPropertyType.ShowImage, ref value, context, -1);

                    return (bool)value;
                }
            }
            finally
            {
                ReleaseCallbackObjects(context, control);
            }

            return false;
        }

        #endregion

        #region Text callbacks

        /// <summary>
        /// An empty or null tip, or a non-string value left by a handler, is returned as null. An
        /// unresolved id returns an empty string instead.
        /// </summary>
        public string getScreenTip_Callback(IRibbonControl control)
        {
            object context = control.Context;

            try
            {
                IADXRibbonComponent component = FindRibbonComponent(ExtractRibbonId(control.Id), context, false);

                if (component != null)
                {
                    object value = component.ScreenTip;

                    component.DoChangeProperty(ADXRibbonControlPropertyType.ScreenTip, ref value, context, -1);

                    string screenTip = value as string;

                    return string.IsNullOrEmpty(screenTip) ? null : screenTip;
                }
            }
            finally
            {
                ReleaseCallbackObjects(context, control);
            }

            return string.Empty;
        }

        /// <summary>
        /// A handler that leaves a non-string value makes this return null, while an unresolved id
        /// returns an empty string.
        /// </summary>
        public string getSuperTip_Callback(IRibbonControl control)
        {
            object context = control.Context;

            try
            {
                IADXRibbonComponent component = FindRibbonComponent(ExtractRibbonId(control.Id), context, false);

                if (component != null)
                {
                    object value = component.SuperTip;

                    component.DoChangeProperty(ADXRibbonControlPropertyType.SuperTip, ref value, context, -1);

                    return value as string;
                }
            }
            finally
            {
                ReleaseCallbackObjects(context, control);
            }

            return string.Empty;
        }

        #endregion

        #region Action callbacks

        /// <summary>
        /// Plain click: the event args carry only the control and are passed to the component's
        /// DoAction.
        /// </summary>
        public void onActionCommon_Callback(IRibbonControl control)
        {
            object context = control.Context;

            try
            {
                IADXRibbonComponent component = FindRibbonComponent(ExtractRibbonId(control.Id), context, false);

                if (component != null)
                {
                    component.DoAction(new ADXRibbonOnActionEventArgs(control));
                }
            }
            finally
            {
                ReleaseCallbackObjects(context, control);
            }
        }

        /// <summary>
        /// Click on a repurposed built-in control. The lookup goes straight to FindMsoControl with
        /// repurposed set, skipping allRibbonControls. cancelDefault is reset to false first, so it
        /// stays false when no component is found; otherwise the value left in the event args after
        /// DoAction is copied back to the host.
        /// </summary>
        public void onActionCommonRepurposed_Callback(IRibbonControl control, ref bool cancelDefault)
        {
            object context = control.Context;

            try
            {
                cancelDefault = false;

                IADXRibbonComponent component = FindMsoControl(ExtractRibbonId(control.Id), context, true);

                if (component != null)
                {
                    ADXRibbonOnActionEventArgs e = new ADXRibbonOnActionEventArgs(control, cancelDefault);

                    component.DoAction(e);

                    cancelDefault = e.CancelDefault;
                }
            }
            finally
            {
                ReleaseCallbackObjects(context, control);
            }
        }

        /// <summary>
        /// Toggle click: the new pressed state goes into the args together with a false cancel
        /// flag.
        /// </summary>
        public void onActionState_Callback(IRibbonControl control, bool pressed)
        {
            object context = control.Context;

            try
            {
                IADXRibbonComponent component = FindRibbonComponent(ExtractRibbonId(control.Id), context, false);

                if (component != null)
                {
                    component.DoAction(new ADXRibbonOnActionEventArgs(control, pressed, false));
                }
            }
            finally
            {
                ReleaseCallbackObjects(context, control);
            }
        }

        /// <summary>
        /// Repurposed toggle. Unlike onActionCommonRepurposed_Callback, the lookup tries
        /// allRibbonControls first, and the incoming cancelDefault is passed on unchanged rather
        /// than reset. The args' CancelDefault after DoAction is written back.
        /// </summary>
        public void onActionStateRepurposed_Callback(IRibbonControl control, bool pressed, ref bool cancelDefault)
        {
            object context = control.Context;

            try
            {
                IADXRibbonComponent component = FindRibbonComponent(ExtractRibbonId(control.Id), context, true);

                if (component != null)
                {
                    ADXRibbonOnActionEventArgs e = new ADXRibbonOnActionEventArgs(control, pressed, cancelDefault);

                    component.DoAction(e);

                    cancelDefault = e.CancelDefault;
                }
            }
            finally
            {
                ReleaseCallbackObjects(context, control);
            }
        }

        /// <summary>
        /// Selection from a list-style control: both the selected item id and its index are passed
        /// to DoAction.
        /// </summary>
        public void onActionSelected_Callback(IRibbonControl control, string selectedId, int selectedIndex)
        {
            object context = control.Context;

            try
            {
                IADXRibbonComponent component = FindRibbonComponent(ExtractRibbonId(control.Id), context, false);

                if (component != null)
                {
                    component.DoAction(new ADXRibbonOnActionEventArgs(control, selectedId, selectedIndex));
                }
            }
            finally
            {
                ReleaseCallbackObjects(context, control);
            }
        }

        /// <summary>
        /// Text change: the entered text is passed to DoAction.
        /// </summary>
        public void OnChange_Callback(IRibbonControl control, string text)
        {
            object context = control.Context;

            try
            {
                IADXRibbonComponent component = FindRibbonComponent(ExtractRibbonId(control.Id), context, false);

                if (component != null)
                {
                    component.DoAction(new ADXRibbonOnActionEventArgs(control, text));
                }
            }
            finally
            {
                ReleaseCallbackObjects(context, control);
            }
        }

        #endregion

        #region Layout callbacks

        /// <summary>
        /// Caption visibility, with the same flow as the other state callbacks. An unresolved id
        /// shows the label.
        /// </summary>
        public bool getShowLabel_Callback(IRibbonControl control)
        {
            object context = control.Context;

            try
            {
                IADXRibbonComponent component = FindRibbonComponent(ExtractRibbonId(control.Id), context, false);

                if (component != null)
                {
                    object value = component.ShowCaption;

                    component.DoChangeProperty(ADXRibbonControlPropertyType.ShowCaption, ref value, context, -1);

                    return (bool)value;
                }
            }
            finally
            {
                ReleaseCallbackObjects(context, control);
            }

            return true;
        }

        /// <summary>
        /// The value left by a handler must unbox to ADXRibbonXControlSize or its underlying
        /// integral type. An unresolved id gives Regular.
        /// </summary>
        public ADXRibbonXControlSize getSize_Callback(IRibbonControl control)
        {
            object context = control.Context;

            try
            {
                IADXRibbonComponent component = FindRibbonComponent(ExtractRibbonId(control.Id), context, false);

                if (component != null)
                {
                    object value = component.Size;

                    component.DoChangeProperty(ADXRibbonControlPropertyType.Size, ref value, context, -1);

                    return (ADXRibbonXControlSize)value;
                }
            }
            finally
            {
                ReleaseCallbackObjects(context, control);
            }

            return ADXRibbonXControlSize.Regular;
        }

        /// <summary>
        /// Same string handling as getSuperTip_Callback.
        /// </summary>
        public string getDescription_Callback(IRibbonControl control)
        {
            object context = control.Context;

            try
            {
                IADXRibbonComponent component = FindRibbonComponent(ExtractRibbonId(control.Id), context, false);

                if (component != null)
                {
                    object value = component.Description;

                    component.DoChangeProperty(ADXRibbonControlPropertyType.Description, ref value, context, -1);

                    return value as string;
                }
            }
            finally
            {
                ReleaseCallbackObjects(context, control);
            }

            return string.Empty;
        }

        /// <summary>
        /// Same string handling as getSuperTip_Callback.
        /// </summary>
        public string getText_Callback(IRibbonControl control)
        {
            object context = control.Context;

            try
            {
                IADXRibbonComponent component = FindRibbonComponent(ExtractRibbonId(control.Id), context, false);

                if (component != null)
                {
                    object value = component.Text;

                    component.DoChangeProperty(ADXRibbonControlPropertyType.Text, ref value, context, -1);

                    return value as string;
                }
            }
            finally
            {
                ReleaseCallbackObjects(context, control);
            }

            return string.Empty;
        }

        #endregion

        #region Item callbacks

        /// <summary>
        /// The count comes from the same Items collection that getItemID_Callback and
        /// getItemImage_Callback index into. A handler may change it, but the value must stay an
        /// int. An unresolved id reports zero items.
        /// </summary>
        public int getItemCount_Callback(IRibbonControl control)
        {
            object context = control.Context;

            try
            {
                IADXRibbonComponent component = FindRibbonComponent(ExtractRibbonId(control.Id), context, false);

                if (component != null)
                {
                    object value = component.Items.Count;

                    component.DoChangeProperty(ADXRibbonControlPropertyType.ItemCount, ref value, context, -1);

                    return (int)value;
                }
            }
            finally
            {
                ReleaseCallbackObjects(context, control);
            }

            return 0;
        }

        /// <summary>
        /// The index goes both to the Items lookup and to DoChangeProperty, so handlers know which
        /// item is asked for. The default id comes from the item itself, not from the parent.
        /// </summary>
        public string getItemID_Callback(IRibbonControl control, int index)
        {
            object context = control.Context;

            try
            {
                IADXRibbonComponent component = FindRibbonComponent(ExtractRibbonId(control.Id), context, false);

                if (component != null)
                {
                    object value = component.Items[index].AsRibbon.Id;

                    component.DoChangeProperty(ADXRibbonControlPropertyType.ItemID, ref value, context, index);

                    return value as string;
                }
            }
            finally
            {
                ReleaseCallbackObjects(context, control);
            }

            return string.Empty;
        }

        public IPictureDisp getItemImage_Callback(IRibbonControl control, int index)
        {
            object context = control.Context;

            try
            {
                IADXRibbonComponent component = FindRibbonComponent(ExtractRibbonId(control.Id), context, false);

                if (component == null)
                {
                    return null;
                }

                // The item's own settings choose the image source, but property changes are raised
                // on the parent component with ItemGlyph and the item index.
                ADXRibbonCustomControl item = component.Items[index];

                if (item.AsRibbon.Image > -1)
                {
                    ImageList images = item.AsRibbon.ImageList ?? imageList;

                    if (images == null || images.Images.Count == 0 || item.AsRibbon.Image >= images.Images.Count)
                    {
                        return null;
                    }

                    object value = images.Images[item.AsRibbon.Image];

                    component.DoChangeProperty(ADXRibbonControlPropertyType.ItemGlyph, ref value, context, index);

                    using (Bitmap bitmap = CloneAsBitmap(value))
                    {
                        if (bitmap == null)
                        {
                            return null;
                        }

                        if (!item.AsRibbon.ImageTransparentColor.Equals(Color.Transparent))
                        {
                            bitmap.MakeTransparent(item.AsRibbon.ImageTransparentColor);
                        }

                        return PictureConverter.ImageToPictureDisp(bitmap);
                    }
                }

                if (item.AsRibbon.Glyph != null)
                {
                    object value = item.AsRibbon.Glyph;

                    component.DoChangeProperty(ADXRibbonControlPropertyType.ItemGlyph, ref value, context, index);

                    // Glyph sizing uses the parent component's Size, not the item's.
                    using (Bitmap bitmap = GetNormalizedImage(value, component.Size, GetActiveWindowDpi(context)))
                    {
                        if (bitmap == null)
                        {
                            return null;
                        }

                        TryMakeTransparent(bitmap, item.AsRibbon.ImageTransparentColor);

                        return PictureConverter.ImageToPictureDisp(bitmap);
                    }
                }
            }
            finally
            {
                ReleaseCallbackObjects(context, control);
            }

            return null;
        }

        #endregion
    }
}
