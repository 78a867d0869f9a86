/*
 * Wraps a WiX Verb element. Each property reads or writes the attribute of the same name and marks
 * the entity dirty. TargetFile and TargetProperty exclude each other: a non-empty value in one
 * clears the other.
 */
using System;
using System.Xml;

namespace ObroVik.Installer.WiXDesigner
{
	class WiXVerb : WiXEntity
	{
        #region Constructor

        internal WiXVerb(WiXProjectParser project, IWiXEntity owner, IWiXEntity parent, XmlNode xmlNode)
			: base(project, owner, parent, xmlNode)
		{
		}

		#endregion

		#region Properties

		#region Id

		internal string Id
		{
			get { return GetAttributeValue("Id"); }
			set
			{
				SetAttributeValue("Id", value);
				SetDirty();
			}
		}

		#endregion

		#region Argument

		internal string Argument
		{
			get { return GetAttributeValue("Argument"); }
			set
			{
				SetAttributeValue("Argument", value);
				SetDirty();
			}
		}

		#endregion

		#region Command

		internal string Command
		{
			get { return GetAttributeValue("Command"); }
			set
			{
				SetAttributeValue("Command", value);
				SetDirty();
			}
		}

		#endregion

		#region Sequence

		internal string Sequence
		{
			get { return GetAttributeValue("Sequence"); }
			set
			{
				SetAttributeValue("Sequence", value);
				SetDirty();
			}
		}

		#endregion

		#region Target

		internal string Target
		{
			get { return GetAttributeValue("Target"); }
			set
			{
				SetAttributeValue("Target", value);
				SetDirty();
			}
		}

		#endregion

		#region TargetFile

		internal string TargetFile
		{
			get { return GetAttributeValue("TargetFile"); }
			set
			{
				SetAttributeValue("TargetFile", value);
				// Only a non-empty value clears TargetProperty; setting null or "" leaves it as it
				// is.
				if (!String.IsNullOrEmpty(value))
				{
					// Writes null to remove the other target attribute, so at most one of the two
					// stays set.
					SetAttributeValue("TargetProperty", (string)null);
				}
				SetDirty();
			}
		}

		#endregion

		#region TargetProperty

		internal string TargetProperty
		{
			get { return GetAttributeValue("TargetProperty"); }
			set
			{
				SetAttributeValue("TargetProperty", value);
				// This mirrors TargetFile. For example, setting TargetProperty to "X" when
				// TargetFile is "a.exe" leaves only TargetProperty="X".
				if (!String.IsNullOrEmpty(value))
				{
					SetAttributeValue("TargetFile", (string)null);
				}
				SetDirty();
			}
		}

		#endregion

        public override object SupportedObject
        {
            // Unlike the radio button group, the verb returns itself as the object the designer
            // works with.
            get { return this; }
        }

        #endregion
    }
}
