/*
 * An abstract list of command bar controls, built on CollectionBase: subclasses create, find and
 * remove controls, and the base class handles indexing and membership. Clear and RemoveAt dispose
 * controls instead of taking them out of the list, while Remove asks the subclass to remove the
 * control, detaches it and then drops it from the list.
 */
using System.Collections;
using System;
using Microsoft.Office.Core;
namespace ObroVik.MSO
{
	/// <summary>
	/// WARNING! Implementation of the ADXBaseControlCollection component is subject to change.
	/// 
	/// Direct use of this class should be avoided as API may change in future releases.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public abstract class ADXBaseControlCollection : CollectionBase
	{
		protected bool disposed;
		public abstract object Owner {get;}
		public abstract ObroVik.MSO.ADXCommandBarControl Add(Type controlType, string controlTag, int id, int before, bool temporary);
		public abstract ObroVik.MSO.ADXCommandBarControl GetControlByTag(string tag, bool recursive);
		public abstract ObroVik.MSO.ADXCommandBarControl GetControlByControlTag(string controlTag, bool recursive);
		protected abstract void RemoveControl(ObroVik.MSO.ADXCommandBarControl control);
		public ObroVik.MSO.ADXCommandBarControl this[int index]
		{
			get{return (ObroVik.MSO.ADXCommandBarControl)List[index];}
		}

		public ObroVik.MSO.ADXCommandBarControl Add(ObroVik.MSO.ADXCommandBarControl control)
		{
			// A control already in the list is returned unchanged, so it is never added twice.
			if(List.Contains(control))
				return control;
			if (List.Add(control) >= 0)
				return control;
			return null;
		}

		public ObroVik.MSO.ADXCommandBarControl Add(Type controlType)
		{
			// A new GUID string becomes the control tag, with id 1, before 0 and temporary false.
			return this.Add(controlType, System.Guid.NewGuid().ToString(),1,0,false);
		}

		public void Clear()
		{
			// This always disposes the item at index 0, so the loop only ends if disposing a
			// control removes it from this list.
			while(this.List.Count > 0)
				this[0].Dispose();
		}

		public void RemoveAt(int index)
		{ 
			// An out-of-range index is ignored rather than throwing.
			if(index >= 0 && index < this.Count)
				this[index].Dispose();
		}

		public int IndexOf(ObroVik.MSO.ADXCommandBarControl control)
		{
			return List.IndexOf(control);
		}

		public bool Contains(object control)
		{
			return List.Contains(control);
		}

		public void Remove(ObroVik.MSO.ADXCommandBarControl control)
		{
			// A control not in this list is ignored.
			if(List.IndexOf(control) != -1)
			{
				this.RemoveControl(control);
				control.SetCollection(null);
				List.Remove(control);
			}
		}
	}
}
