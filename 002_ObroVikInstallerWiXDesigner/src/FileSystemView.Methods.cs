/*
 * Splits a selection of list view items into the components whose files are all selected, returned
 * as the result, and the remaining items, returned through restItems.
 */
using System.Windows.Forms;
using System.Collections.Generic;

namespace ObroVik.Installer.WiXDesigner
{
    internal partial class FileSystemView
    {               
        private List<VSComponent> CheckComponents(ListView.SelectedListViewItemCollection sourceListViewItems, ref List<ListViewItem> restItems)
        {
            List<VSComponent> targetComponents = new List<VSComponent>();
            // The caller's list is replaced here, not appended to.
            restItems = new List<ListViewItem>();
            // Maps each parent component to how many of its files appear in the selection.
            Dictionary<VSComponent, int> componentAmount = new Dictionary<VSComponent, int>();
            foreach (ListViewItem item in sourceListViewItems)
            {
                if (item.Tag is VSBaseFile && (item.Tag as VSBaseFile).ParentComponent != null)
                {
                    if (!componentAmount.ContainsKey((item.Tag as VSBaseFile).ParentComponent))
                    {
                        componentAmount.Add((item.Tag as VSBaseFile).ParentComponent, 0);
                    }
                    componentAmount[(item.Tag as VSBaseFile).ParentComponent] = componentAmount[(item.Tag as VSBaseFile).ParentComponent] + 1;
                }
            }
            foreach (VSComponent key in componentAmount.Keys)
            {
                // A component counts as whole only when every one of its files was selected. For
                // example, 3 files with 3 selected qualifies, but 2 of 3 does not.
                if (key.Files.Count == componentAmount[key])
                {
                    targetComponents.Add(key);
                }
            }
            // Items whose tag is not a file of a whole component go to restItems.
            for (int i = 0; i < sourceListViewItems.Count; i++)
            {
                bool inTarget = false;
                foreach (VSComponent component in targetComponents)
                {
                    if (component.Files.Contains(sourceListViewItems[i].Tag as VSBaseFile))
                    {
                        inTarget = true;
                    }
                }
                if (!inTarget)
                {
                    restItems.Add(sourceListViewItems[i]);
                }
            }
            return targetComponents;
        }
    }

}
