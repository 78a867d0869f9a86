/*
 * Holds a category's function descriptors in a typed CollectionBase list whose owner is fixed at
 * construction. Add, IndexOf and Remove go through List, so CollectionBase's checks and hooks run.
 * Copy and Dispose work on InnerList directly, and Copy shares the same descriptor objects rather
 * than cloning them.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>The functions of a category.</summary>
    [ComVisible(false)]
    public class ADXExcelFunctionDescriptors : CollectionBase, IDisposable
    {
        private readonly ADXExcelFunctionCategory owner;

        public ADXExcelFunctionDescriptors(ADXExcelFunctionCategory owner)
        {
            this.owner = owner;
        }

        public ADXExcelFunctionCategory Owner
        {
            get { return owner; }
        }

        public ADXExcelFunctionDescriptor this[int index]
        {
            get { return (ADXExcelFunctionDescriptor)List[index]; }
        }

        public int Add(ADXExcelFunctionDescriptor function)
        {
            return List.Add(function);
        }

        public int IndexOf(ADXExcelFunctionDescriptor function)
        {
            return List.IndexOf(function);
        }

        public void Remove(ADXExcelFunctionDescriptor function)
        {
            List.Remove(function);
        }

        /// <summary>A new collection of the same owner with the same functions.</summary>
        internal ADXExcelFunctionDescriptors Copy()
        {
            ADXExcelFunctionDescriptors copy = new ADXExcelFunctionDescriptors(owner);
            // AddRange on InnerList bypasses the OnInsert hooks; this collection gives its
            // descriptors no back-link, so nothing is lost.
            copy.InnerList.AddRange(InnerList);
            return copy;
        }

        public void Dispose()
        {
            // Only empties the list; the descriptor components it held are not disposed.
            InnerList.Clear();
        }
    }
}
