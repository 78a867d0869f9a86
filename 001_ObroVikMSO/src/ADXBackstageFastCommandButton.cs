/*
 * Describes a Backstage fast-command button as a Ribbon XML element. GetXmlType supplies the tag
 * name and GetAttributes builds its attributes from the state held by AsRibbon, which the public
 * properties below read and write directly. With IdMso set, the element refers to a built-in
 * control and carries static values; otherwise it carries its own id and callback names. At most
 * one insert-position attribute is added in either mode, unless the early return below applies.
 */
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;

namespace ObroVik.MSO
{
	#region ADXBackstageFastCommandButton
	[ToolboxItem(false), DesignTimeVisible(false), System.Runtime.InteropServices.ComVisible(false), DefaultEvent("OnClick")]
	public class ADXBackstageFastCommandButton : ADXBackstageButtonBase
	{
		private bool disposed;
		private System.ComponentModel.Container components;

		#region Constructors (2)

		/// <summary>
		/// The component is added to the container before InitializeComponent runs; a null
		/// container throws here.
		/// </summary>
		public ADXBackstageFastCommandButton(System.ComponentModel.IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		public ADXBackstageFastCommandButton()
		{
			InitializeComponent();
		}

		#endregion Constructors

		/// <summary>
		/// Runs once per type, before the first instance or static member is used.
		/// </summary>
		static ADXBackstageFastCommandButton()
		{
			ObroVik.Projects.Common.Utilities.UpdateTypeAttributes(typeof(ADXBackstageFastCommandButton));
		}

		#region Methods (3)

		// Protected Methods (3) 

		protected override void Dispose( bool disposing )
		{
			// The disposed flag only records the first disposing call; base.Dispose is still
			// reached on every call.
			if (disposing && !disposed)
			{
				disposed = true;
			}
			base.Dispose( disposing );
		}

        protected override string GetXmlType()
        {
            return "button";
        }

        protected override SortedList GetAttributes()
        {
            // A SortedList keeps the attributes ordered by key, so the order in which they are set
            // below does not affect the output order.
            SortedList Attributes = new SortedList();
            IADXRibbonComponent ribbon = AsRibbon;
            if (IdMso != string.Empty)
            {
                Attributes["idMso"] = ribbon.IdMso;
                // When the owning collection's component also has a non-empty IdMso, only idMso is
                // returned, and the label, tips, state and insert position are all skipped.
                if (AsRibbon.Collection.Owner.AsRibbon.IdMso != string.Empty)
                    return Attributes;
                if (ribbon.Caption != string.Empty)
                    Attributes["label"] = ribbon.Caption;
                if (ribbon.SuperTip != string.Empty)
                    Attributes["supertip"] = ribbon.SuperTip;
                if (ribbon.ScreenTip != string.Empty)
                    Attributes["screentip"] = ribbon.ScreenTip;
                // Enabled and Visible are always written as the literal strings "true" or "false"
                // in this branch.
                Attributes["enabled"] = ribbon.Enabled ? "true" : "false";
                Attributes["visible"] = ribbon.Visible ? "true" : "false";
            }
            else
            {
                Attributes["id"] = ribbon.Id;
                // An image index or a Glyph takes priority over ImageMso. For example, Image = -1,
                // Glyph null and ImageMso "X" gives imageMso="X", while Image = 0 gives getImage
                // and ignores ImageMso.
                if (ribbon.Image >= 0 || ribbon.Glyph != null)
                    Attributes["getImage"] = "getImage_Callback";
                else if (ribbon.ImageMso != string.Empty)
                    Attributes["imageMso"] = ribbon.ImageMso;
                Attributes["isDefinitive"] = IsDefinitive ? "true" : "false";
                // In custom mode, label, keytip, enabled state and visibility are supplied at
                // runtime through these callback names, not as static values.
                Attributes["getKeytip"] = "getKeytip_Callback";
                Attributes["getLabel"] = "getLabel_Callback";
                Attributes["getEnabled"] = "getEnabled_Callback";
                Attributes["onAction"] = "onActionCommon_Callback";
                    Attributes["getVisible"] = "getVisible_Callback";
            }

            // Only the first non-empty property in this chain is emitted. For example, if both
            // InsertAfterId and InsertBeforeIdMso are set, only insertAfterQ is written.
            if (ribbon.InsertAfterIdMso != string.Empty)
                Attributes["insertAfterMso"] = ribbon.InsertAfterIdMso;
            else if (ribbon.InsertAfterId != string.Empty)
                Attributes["insertAfterQ"] = ribbon.InsertAfterId;
            else if (ribbon.InsertBeforeIdMso != string.Empty)
                Attributes["insertBeforeMso"] = ribbon.InsertBeforeIdMso;
            else if (ribbon.InsertBeforeId != string.Empty)
                Attributes["insertBeforeQ"] = ribbon.InsertBeforeId;

            return Attributes;
        }
		#endregion Methods

        #region design-time

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Stores nothing in this class; the value lives on AsRibbon, and an empty value selects
        /// the custom-id branch of GetAttributes.
        /// </summary>
        [Browsable(true), DefaultValue(""), SupportedInVisualDesigner, Description("A string value representing the Id of a built-in Ribbon control.")]
        public string IdMso
        {
            get { return AsRibbon.IdMso; }
            set { AsRibbon.IdMso = value; }
        }

        /// <summary>
        /// Repaint makes the designer redraw the property grid after a change. As with the other
        /// insert properties, a value here is ignored when an earlier property in the GetAttributes
        /// chain is set.
        /// </summary>
        [Browsable(true), DefaultValue(""), SupportedInVisualDesigner, RefreshProperties(RefreshProperties.Repaint),
        Description("The control will be inserted after a built-in Ribbon control identified by the IdMso specified in this property.")]
        public string InsertAfterIdMso
        {
            get { return AsRibbon.InsertAfterIdMso; }
            set { AsRibbon.InsertAfterIdMso = value; }
        }

        [Browsable(true), DefaultValue(""), SupportedInVisualDesigner, RefreshProperties(RefreshProperties.Repaint),
        Description("The control will be inserted after a custom Ribbon control identified by the Id specified in this property.")]
        public string InsertAfterId
        {
            get { return AsRibbon.InsertAfterId; }
            set { AsRibbon.InsertAfterId = value; }
        }

        [Browsable(true), DefaultValue(""), SupportedInVisualDesigner, RefreshProperties(RefreshProperties.Repaint),
        Description("The control will be inserted before a built-in Ribbon control identified by the IdMso specified in this property.")]
        public string InsertBeforeIdMso
        {
            get { return AsRibbon.InsertBeforeIdMso; }
            set { AsRibbon.InsertBeforeIdMso = value; }
        }

        [Browsable(true), DefaultValue(""), SupportedInVisualDesigner, RefreshProperties(RefreshProperties.Repaint),
        Description("The control will be inserted before a custom Ribbon control identified by the Id specified in this property.")]
        public string InsertBeforeId
        {
            get { return AsRibbon.InsertBeforeId; }
            set { AsRibbon.InsertBeforeId = value; }
        }
        #endregion design-time
    }
	#endregion
}
