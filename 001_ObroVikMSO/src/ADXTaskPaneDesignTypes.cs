using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>Edits the module's task panes.</summary>
    [ComVisible(false)]
    public class ADXTaskPaneCollectionEditor : CollectionEditor
    {
        public ADXTaskPaneCollectionEditor(Type type)
            : base(type)
        {
        }

        protected override Type CreateCollectionItemType()
        {
            return typeof(ADXTaskPane);
        }
    }

    /// <summary>Shows the module's task panes in the property grid.</summary>
    [ComVisible(false)]
    public class ADXTaskPaneCollectionConverter : CollectionConverter
    {
    }
}
