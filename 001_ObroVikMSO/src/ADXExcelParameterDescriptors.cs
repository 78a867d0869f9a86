/*
 * Holds a function's parameter descriptors and keeps each parameter's Collection pointing at the
 * collection it was last added to. Additions through Add, including those Copy makes, pass through
 * CollectionBase's List, which calls OnInsertComplete after the item is stored. That hook writes
 * the back-link the parameter editor follows to Owner.FunctionName.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>The parameters of a function; each knows the collection it is in.</summary>
    [ComVisible(false)]
    public class ADXExcelParameterDescriptors : CollectionBase, IDisposable
    {
        private readonly ADXExcelFunctionDescriptor owner;

        public ADXExcelParameterDescriptors(ADXExcelFunctionDescriptor owner)
        {
            this.owner = owner;
        }

        public ADXExcelFunctionDescriptor Owner
        {
            get { return owner; }
        }

        public ADXExcelParameterDescriptor this[int index]
        {
            get { return (ADXExcelParameterDescriptor)List[index]; }
        }

        public int Add(ADXExcelParameterDescriptor parameter)
        {
            return List.Add(parameter);
        }

        public int IndexOf(ADXExcelParameterDescriptor parameter)
        {
            return List.IndexOf(parameter);
        }

        public void Remove(ADXExcelParameterDescriptor parameter)
        {
            List.Remove(parameter);
        }

        /// <summary>
        /// Runs only for inserts through List, not InnerList. A parameter added to two collections
        /// points at the later one.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            ((ADXExcelParameterDescriptor)value).Collection = this;
        }

        /// <summary>A new collection of the same owner with the same parameters, which now belong to it.</summary>
        internal ADXExcelParameterDescriptors Copy()
        {
            ADXExcelParameterDescriptors copy = new ADXExcelParameterDescriptors(owner);
            // Add is used instead of InnerList.AddRange so that each parameter is re-pointed to
            // the copy; afterwards the original's items report the copy as their Collection.
            foreach (ADXExcelParameterDescriptor parameter in InnerList)
                copy.Add(parameter);
            return copy;
        }

        public void Dispose()
        {
            InnerList.Clear();
        }
    }
}
