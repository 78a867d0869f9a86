/*
 * Edits one custom schedule entry: a name plus three checkboxes for the bootstrap phases build
 * list, before package and after package. LoadFromFile fills the controls from the attributes of
 * an XML element, and SaveToFile writes them back as a CustomSchedule child element. Build turns
 * the same state into a Schedule on a Product. Any edit sets a dirty flag, and loading or saving
 * clears it. Changing the name also refreshes how this control is shown in the owning ListBox,
 * through DisplayText.
 */
using ObroVik.Installer.Prerequisites.Manifests;
using System;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace ObroVik.Installer.Prerequisites
{
  internal class UICustomSchedule : UserControl
	{
		// constants
		public const string AfterPackageAttribute = "AfterPackage";
		public const string BeforePackageAttribute = "BeforePackage";
		public const string BuildListAttribute = "BuildList";
		public const string NameAttribute = "Name";
		public const string SaveFileElementName = "CustomSchedule";
		private CheckBox AfterPackage;
        private CheckBox BeforePackage;
        private CheckBox BuildList;
		private Label Label1;
		public TextBox ScheduleName;
		private ToolTip ToolTip1;
		private System.ComponentModel.IContainer components;
		private ListBox m_OwnerList;
		/// <summary>
		/// Set by every edit handler and cleared at the end of LoadFromFile and SaveToFile; IsDirty
		/// reads it only while the control is enabled.
		/// </summary>
		private bool m_Dirty;
        /// <summary>
        /// Cached copy of the name text, updated only on a name change, and returned by ToString
        /// for list display.
        /// </summary>
        string displayName = string.Empty;

		public UICustomSchedule(ListBox ownerList)
		{
			m_Dirty = false;
			m_OwnerList = ownerList;
			// Without an owner list the control is disabled, which also makes IsDirty always
			// false.
			if (m_OwnerList == null)
			{
				this.Enabled = false;
			}
			this.InitializeComponent();
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Label1 = new Label();
            this.ScheduleName = new TextBox();
            this.BuildList = new CheckBox();
            this.BeforePackage = new CheckBox();
            this.AfterPackage = new CheckBox();
            this.ToolTip1 = new ToolTip(this.components);
            this.SuspendLayout();
            this.Label1.AutoSize = true;
            this.Label1.Location = new System.Drawing.Point(11, 13);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(42, 15);
            this.Label1.TabIndex = 0;
            this.Label1.Text = "Name:";
            this.ScheduleName.Location = new System.Drawing.Point(11, 31);
            this.ScheduleName.Name = "ScheduleName";
            this.ScheduleName.Size = new System.Drawing.Size(310, 23);
            this.ScheduleName.TabIndex = 0;
            this.ToolTip1.SetToolTip(this.ScheduleName, "Required. The name of the schedule item.");
            this.ScheduleName.TextChanged += new System.EventHandler(this.handle_Schedule_Name_Change);
            this.BuildList.AutoSize = true;
            this.BuildList.Location = new System.Drawing.Point(11, 60);
            this.BuildList.Name = UICustomSchedule.BuildListAttribute;
            this.BuildList.Size = new System.Drawing.Size(71, 19);
            this.BuildList.TabIndex = 1;
            this.BuildList.Text = "Build list";
            this.ToolTip1.SetToolTip(this.BuildList, "Instructs the installer to execute an install condition immediately after the bootstrapping application is started.");
            this.BuildList.UseVisualStyleBackColor = true;
            this.BuildList.CheckedChanged += new System.EventHandler(this.BuildList_CheckedChanged);
            this.BeforePackage.AutoSize = true;
            this.BeforePackage.Location = new System.Drawing.Point(11, 85);
            this.BeforePackage.Name = UICustomSchedule.BeforePackageAttribute;
            this.BeforePackage.Size = new System.Drawing.Size(107, 19);
            this.BeforePackage.TabIndex = 2;
            this.BeforePackage.Text = "Before package";
            this.ToolTip1.SetToolTip(this.BeforePackage, "Instructs the installer to execute an install condition before the specified package is installed.");
            this.BeforePackage.UseVisualStyleBackColor = true;
            this.BeforePackage.CheckedChanged += new System.EventHandler(this.BeforePackage_CheckedChanged);
            this.AfterPackage.AutoSize = true;
            this.AfterPackage.Location = new System.Drawing.Point(11, 110);
            this.AfterPackage.Name = UICustomSchedule.AfterPackageAttribute;
            this.AfterPackage.Size = new System.Drawing.Size(99, 19);
            this.AfterPackage.TabIndex = 3;
            this.AfterPackage.Text = "After package";
            this.ToolTip1.SetToolTip(this.AfterPackage, "Instructs the installer to execute an install condition after the specified package is installed.\r\n");
            this.AfterPackage.UseVisualStyleBackColor = true;
            this.AfterPackage.CheckedChanged += new System.EventHandler(this.AfterPackage_CheckedChanged);
            this.ToolTip1.ShowAlways = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.AfterPackage);
            this.Controls.Add(this.BeforePackage);
            this.Controls.Add(this.BuildList);
            this.Controls.Add(this.ScheduleName);
            this.Controls.Add(this.Label1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "UICustomSchedule";
            this.Size = new System.Drawing.Size(327, 139);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private void AfterPackage_CheckedChanged(object sender, EventArgs e)
		{
			m_Dirty = true;
		}

		private void BeforePackage_CheckedChanged(object sender, EventArgs e)
		{
			m_Dirty = true;
		}

		/// <summary>
		/// Phases are added in a fixed order: BuildList, BeforePackage, then AfterPackage. If no
		/// box is checked, the Schedule is still added, with an empty RunSchedule.
		/// </summary>
		public void Build(Product nodeToAddTo, BootstrapperProduct rootProduct)
		{
			Schedule item = new Schedule();
			item.Name = ScheduleName.Text;
			if (BuildList.Checked)
			{
				item.RunSchedule.Add(Schedule.BootstrapPhases.BuildList);
			}
			if (BeforePackage.Checked)
			{
				item.RunSchedule.Add(Schedule.BootstrapPhases.BeforePackage);
			}
			if (AfterPackage.Checked)
			{
				item.RunSchedule.Add(Schedule.BootstrapPhases.AfterPackage);
			}
			nodeToAddTo.Schedules.Add(item);
		}

        private void BuildList_CheckedChanged(object sender, EventArgs e)
        {
            m_Dirty = true;
        }

        public void handle_Schedule_Name_Change(object sender, EventArgs e)
        {
            // Updates the cached name before the owner list is told to redraw, so the list shows
            // the new text.
            SetListViewItemText();
            // Returns focus to the name box after the owner list refresh.
            ScheduleName.Focus();
            m_Dirty = true;
        }

		public void LoadFromFile(XmlElement nodeToLoadFrom)
		{
			// The Name attribute must be present, because its value is read without a null check;
			// the other three are optional.
			ScheduleName.Text = nodeToLoadFrom.Attributes[UICustomSchedule.NameAttribute].Value;
			if (nodeToLoadFrom.Attributes[UICustomSchedule.BuildListAttribute] != null)
			{
				// Convert.ToBoolean accepts "True" or "False" in any case and throws
				// FormatException on other text; a missing attribute leaves the checkbox as it
				// was.
				BuildList.Checked = Convert.ToBoolean(nodeToLoadFrom.Attributes[UICustomSchedule.BuildListAttribute].Value);
			}
			if (nodeToLoadFrom.Attributes[UICustomSchedule.BeforePackageAttribute] != null)
			{
				BeforePackage.Checked = Convert.ToBoolean(nodeToLoadFrom.Attributes[UICustomSchedule.BeforePackageAttribute].Value);
			}
			if (nodeToLoadFrom.Attributes[UICustomSchedule.AfterPackageAttribute] != null)
			{
				AfterPackage.Checked = Convert.ToBoolean(nodeToLoadFrom.Attributes[UICustomSchedule.AfterPackageAttribute].Value);
			}
			// Setting the text and checkboxes above fires the change handlers, which mark the
			// control dirty; this resets it so freshly loaded data counts as unchanged.
			m_Dirty = false;
		}

		public void SaveToFile(XmlElement nodeToAddTo)
		{
			XmlElement newElement = nodeToAddTo.OwnerDocument.CreateElement(UICustomSchedule.SaveFileElementName);
            XmlAttribute nameNode = nodeToAddTo.OwnerDocument.CreateAttribute(UICustomSchedule.NameAttribute);
			nameNode.Value = ScheduleName.Text;
			newElement.Attributes.Append(nameNode);
			// Only checked phases are written, as "True"; unchecked ones are omitted, and loading
			// treats a missing attribute as leaving the box unchanged.
			if (BuildList.Checked)
			{
                XmlAttribute buildNode = nodeToAddTo.OwnerDocument.CreateAttribute(UICustomSchedule.BuildListAttribute);
				buildNode.Value = bool.TrueString;
				newElement.Attributes.Append(buildNode);
			}
			if (BeforePackage.Checked)
			{
				XmlAttribute beforeNode = nodeToAddTo.OwnerDocument.CreateAttribute(UICustomSchedule.BeforePackageAttribute);
				beforeNode.Value = bool.TrueString;
				newElement.Attributes.Append(beforeNode);
			}
			if (AfterPackage.Checked)
			{
				XmlAttribute afterNode = nodeToAddTo.OwnerDocument.CreateAttribute(UICustomSchedule.AfterPackageAttribute);
				afterNode.Value = bool.TrueString;
				newElement.Attributes.Append(afterNode);
			}
			nodeToAddTo.AppendChild(newElement);
			m_Dirty = false;
		}

        private void SetListViewItemText()
        {
            this.displayName = ScheduleName.Text;

            if (this.m_OwnerList != null)
            {
                // Setting DisplayMember to its current value would not refresh the list, so
                // clearing it first makes the ListBox read DisplayText again for its items.
                this.m_OwnerList.DisplayMember = "";
                this.m_OwnerList.DisplayMember = "DisplayText";
            }
        }

		public bool IsDirty
		{
			get
			{
                return Enabled && m_Dirty;
			}
		}

        public override string ToString()
        {
            // Before any name is typed, or after it is cleared, the item shows the placeholder
            // text.
            if (string.IsNullOrEmpty(displayName))
            {
                return "New Custom Schedule";
            }
            return displayName;
        }

        public string DisplayText
        {
            get 
            {
                return this.ToString();
            }
        }
    }
}
