using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace ObroVik.MSO
{
    /// <summary>
    /// The child controls of a ribbon control. Adding a control makes this collection its
    /// Collection (and so its owner its parent); disposing a control takes it out. The owner may
    /// restrict the types it takes (GetAllowedTypes) and how many (restricted, 0: any number).
    /// </summary>
    [ComVisible(false)]
    [TypeConverter(typeof(ADXRibbonControlCollectionConverter))]
    public class ADXRibbonControlCollection : CollectionBase, IDisposable
    {
        private readonly ADXRibbonCustomControl owner;
        private readonly int restricted;
        private readonly string name;

        public ADXRibbonControlCollection(ADXRibbonCustomControl owner)
            : this(owner, 0, "Controls")
        {
        }

        public ADXRibbonControlCollection(ADXRibbonCustomControl owner, int restricted, string name)
        {
            this.owner = owner;
            this.restricted = restricted;
            this.name = name;
        }

        public ADXRibbonCustomControl Owner
        {
            get { return owner; }
        }

        /// <summary>Set for a collection the designer's editors must not change.</summary>
        public bool IsProtected { get; set; }

        public ADXRibbonCustomControl this[int index]
        {
            get { return (ADXRibbonCustomControl)List[index]; }
        }

        public ADXRibbonCustomControl Add(ADXRibbonCustomControl control)
        {
            if (List.Contains(control))
                return control;
            List.Add(control);
            return control;
        }

        public void Remove(ADXRibbonCustomControl control)
        {
            if (List.Contains(control))
                List.Remove(control);
        }

        public bool Contains(ADXRibbonCustomControl control)
        {
            return List.Contains(control);
        }

        public int IndexOf(ADXRibbonCustomControl control)
        {
            return List.IndexOf(control);
        }

        protected override void OnValidate(object value)
        {
            base.OnValidate(value);
            Type[] allowed = owner.GetAllowedTypes(name);
            if (allowed != null && Array.Find(allowed, type => type.IsInstanceOfType(value)) == null)
                throw new ArgumentException(string.Format("{0} cannot hold a {1}.", name, value.GetType().Name));
        }

        protected override void OnInsert(int index, object value)
        {
            if (restricted > 0 && Count >= restricted)
                throw new InvalidOperationException(string.Format("{0} holds at most {1} controls.", name, restricted));
            base.OnInsert(index, value);
        }

        protected override void OnInsertComplete(int index, object value)
        {
            ((IADXRibbonComponent)value).Collection = this;
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            ((IADXRibbonComponent)value).Collection = null;
        }

        protected override void OnClear()
        {
            foreach (IADXRibbonComponent control in List)
                control.Collection = null;
        }

        /// <summary>Disposes every control in the collection (each takes itself out).</summary>
        public void Dispose()
        {
            while (Count > 0)
                this[0].Dispose();
        }
    }
}
