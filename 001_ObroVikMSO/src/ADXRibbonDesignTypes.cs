/*
 * Provides the design-time helpers for ribbon controls: a marker attribute, property-grid
 * converters, an image editor, and collection editors. The collection editors decide which control
 * types a designer may add to each kind of collection. Each concrete editor passes its fixed list
 * of types to ADXRibbonControlCollectionEditorBase, which returns that list whenever the editor
 * asks what it may create.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObroVik.MSO
{
    /// <summary>Marks the properties that the visual ribbon designer shows.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Event)]
    [ComVisible(false)]
    public sealed class SupportedInVisualDesignerAttribute : Attribute
    {
    }

    /// <summary>Shows a ribbon control collection in the property grid.</summary>
    [ComVisible(false)]
    public class ADXRibbonControlCollectionConverter : CollectionConverter
    {
    }

    /// <summary>The image index of a ribbon control, shown with the images of its ImageList.</summary>
    [ComVisible(false)]
    public class AdvancedImageIndexConverter : ImageIndexConverter
    {
    }

    /// <summary>Picks a ribbon control's image from its ImageList.</summary>
    [ComVisible(false)]
    public class ADXImageIndexEditor : UITypeEditor
    {
    }

    /// <summary>Edits a ribbon control collection, creating the control types it takes.</summary>
    [ComVisible(false)]
    public abstract class ADXRibbonControlCollectionEditorBase : CollectionEditor
    {
        /// <summary>
        /// The params array as passed; a call with no types leaves it empty.
        /// </summary>
        private readonly Type[] itemTypes;

        protected ADXRibbonControlCollectionEditorBase(Type type, params Type[] itemTypes)
            : base(type)
        {
            this.itemTypes = itemTypes;
        }

        protected override Type[] CreateNewItemTypes()
        {
            // Returns the same array every time, so the editor's Add choices are the types the
            // subclass passed, in that order.
            return itemTypes;
        }
    }

    [ComVisible(false)]
    public class ADXRibbonTabsControlCollectionEditor : ADXRibbonControlCollectionEditorBase
    {
        public ADXRibbonTabsControlCollectionEditor(Type type)
            : base(type, typeof(ADXRibbonTab))
        {
        }
    }

    [ComVisible(false)]
    public class ADXRibbonTabSetControlCollectionEditor : ADXRibbonControlCollectionEditorBase
    {
        public ADXRibbonTabSetControlCollectionEditor(Type type)
            : base(type, typeof(ADXRibbonTabSet))
        {
        }
    }

    [ComVisible(false)]
    public class ADXRibbonQATControlCollectionEditor : ADXRibbonControlCollectionEditorBase
    {
        /// <summary>
        /// The quick access toolbar collection offers only these two types.
        /// </summary>
        public ADXRibbonQATControlCollectionEditor(Type type)
            : base(type, typeof(ADXRibbonSharedControls), typeof(ADXRibbonDocumentControls))
        {
        }
    }

    [ComVisible(false)]
    public class ADXRibbonMenuControlCollectionEditor : ADXRibbonControlCollectionEditorBase
    {
        /// <summary>
        /// Unlike the shared list, a menu takes a separator but no edit box.
        /// </summary>
        public ADXRibbonMenuControlCollectionEditor(Type type)
            : base(type, typeof(ADXRibbonButton), typeof(ADXRibbonToggleButton), typeof(ADXRibbonCheckBox), typeof(ADXRibbonMenu),
                  typeof(ADXRibbonDynamicMenu), typeof(ADXRibbonMenuSeparator), typeof(ADXRibbonGallery), typeof(ADXRibbonSplitButton))
        {
        }
    }

    [ComVisible(false)]
    public class ADXRibbonSharedControlsCollectionEditor : ADXRibbonControlCollectionEditorBase
    {
        public ADXRibbonSharedControlsCollectionEditor(Type type)
            : base(type, typeof(ADXRibbonButton), typeof(ADXRibbonToggleButton), typeof(ADXRibbonCheckBox), typeof(ADXRibbonMenu),
                  typeof(ADXRibbonDynamicMenu), typeof(ADXRibbonSplitButton), typeof(ADXRibbonEditBox), typeof(ADXRibbonGallery))
        {
        }
    }

    [ComVisible(false)]
    public class ADXRibbonAdvancedControlsCollectionEditor : ADXRibbonSharedControlsCollectionEditor
    {
        /// <summary>
        /// Adds no types of its own, so advanced collections offer the same list as shared ones.
        /// </summary>
        public ADXRibbonAdvancedControlsCollectionEditor(Type type)
            : base(type)
        {
        }
    }
}
