/*
 * A WinForms control that shows build progress as a read-only, scrolling log under a header strip
 * holding an output-folder link and a failure-details link. A host drives it in order: StartBuild
 * resets the status bar, log and links; AddResults appends lines as the build runs;
 * SetBuildLocation reveals the output link; EndBuild colours the status and can reveal the failure
 * link. StatusBar must be assigned before StartBuild or EndBuild, since both write to it. Failure
 * text travels through the details link's Tag from EndBuild to the click handler.
 */
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace ObroVik.Installer.Prerequisites
{
    internal class BuildResultsControl : UserControl
    {
        public LinkLabel BuildFailureDetailsLink;
        public Label BuildOutputLabel;
        public LinkLabel BuildOutputLink;
        private TextBox Results;
        private Panel panel1;
        private System.ComponentModel.IContainer components = new System.ComponentModel.Container();

        public BuildResultsControl()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.BuildFailureDetailsLink = new LinkLabel();
            this.BuildOutputLabel = new Label();
            this.BuildOutputLink = new LinkLabel();
            this.Results = new TextBox();
            this.panel1 = new Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // BuildFailureDetailsLink
            // 
            this.BuildFailureDetailsLink.Dock = DockStyle.Right;
            this.BuildFailureDetailsLink.LinkArea = new LinkArea(0, 15);
            this.BuildFailureDetailsLink.Location = new System.Drawing.Point(518, 0);
            this.BuildFailureDetailsLink.Name = "BuildFailureDetailsLink";
            this.BuildFailureDetailsLink.Size = new System.Drawing.Size(80, 31);
            this.BuildFailureDetailsLink.TabIndex = 9;
            this.BuildFailureDetailsLink.TabStop = true;
            this.BuildFailureDetailsLink.Text = "Failure details";
            this.BuildFailureDetailsLink.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.BuildFailureDetailsLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.BuildFailureDetailsLink_LinkClicked);
            // 
            // BuildOutputLabel
            // 
            this.BuildOutputLabel.AutoSize = true;
            this.BuildOutputLabel.Location = new System.Drawing.Point(3, 8);
            this.BuildOutputLabel.Name = "BuildOutputLabel";
            this.BuildOutputLabel.Size = new System.Drawing.Size(76, 15);
            this.BuildOutputLabel.TabIndex = 7;
            this.BuildOutputLabel.Text = "Build output:";
            // 
            // BuildOutputLink
            // 
            this.BuildOutputLink.AutoEllipsis = true;
            this.BuildOutputLink.LinkArea = new LinkArea(0, 10);
            this.BuildOutputLink.Location = new System.Drawing.Point(87, 8);
            this.BuildOutputLink.Name = "BuildOutputLink";
            this.BuildOutputLink.Size = new System.Drawing.Size(341, 15);
            this.BuildOutputLink.TabIndex = 6;
            this.BuildOutputLink.TabStop = true;
            this.BuildOutputLink.Text = "LinkLabel1";
            this.BuildOutputLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.BuildOutputLink_LinkClicked);
            // 
            // Results
            // 
            this.Results.BackColor = System.Drawing.SystemColors.Window;
            this.Results.Dock = DockStyle.Fill;
            this.Results.Location = new System.Drawing.Point(0, 31);
            this.Results.Multiline = true;
            this.Results.Name = "Results";
            this.Results.ReadOnly = true;
            this.Results.ScrollBars = ScrollBars.Both;
            this.Results.Size = new System.Drawing.Size(598, 115);
            this.Results.TabIndex = 5;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.BuildOutputLabel);
            this.panel1.Controls.Add(this.BuildFailureDetailsLink);
            this.panel1.Controls.Add(this.BuildOutputLink);
            this.panel1.Dock = DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(598, 31);
            this.panel1.TabIndex = 10;
            // 
            // BuildResultsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.Results);
            this.Controls.Add(this.panel1);
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "BuildResultsControl";
            this.Size = new System.Drawing.Size(598, 146);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Supplied by the host; StartBuild and EndBuild dereference it without a null check.
        /// </summary>
        public StatusBar StatusBar { get; set; }

        public void AddResults(string newResults)
        {
            var resultsBox = this.Results;
            // The separator is added only when the log already has text, so the first entry has no
            // leading blank line; for example, "Build Starting..." followed by "x" gives "Build
            // Starting...\r\nx".
            if (!string.IsNullOrEmpty(resultsBox.Text))
                resultsBox.Text += "\r\n";
            resultsBox.Text += newResults;
            // ensure selection is visible
            resultsBox.Select(resultsBox.Text.Length - 1, 1);
            // Selecting the last character puts the caret at the end so ScrollToCaret brings the
            // newest line into view; DoEvents then handles pending messages so the log repaints
            // while the build keeps the UI thread busy.
            resultsBox.ScrollToCaret();

            // ensure UI gets updated properly
            Application.DoEvents();
        }

        private void BuildFailureDetailsLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Tag holds the text that EndBuild stored; the link is visible only after that
            // assignment.
            MessageBox.Show(PrerequisitesForm.Instance, BuildFailureDetailsLink.Tag.ToString(), "Failure Details", MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        private void BuildOutputLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The link text is the full output path written by SetBuildLocation, and it is handed
            // as is to Process.Start.
            Process.Start(BuildOutputLink.Text);
        }

        public void ClearResults()
        {
            this.Results.Text = "";
        }

        public void EndBuild()
        {
            // Reports success with no details, so the failure link keeps the hidden state set by
            // StartBuild.
            this.EndBuild(true, null);
        }

        public void EndBuild(bool success, string failureDetails)
        {
            if (success)
            {
                this.StatusBar.Text = "Build Succeeded.";
                this.StatusBar.ForeColor = System.Drawing.Color.Black;
            }
            else
            {
                this.StatusBar.Text = "Build Failed.";
                this.StatusBar.ForeColor = System.Drawing.Color.Red;
            }

            // Details are shown whatever the success flag; null or empty details leave the link
            // hidden.
            if (!string.IsNullOrEmpty(failureDetails))
            {
                this.BuildFailureDetailsLink.Tag = failureDetails;
                this.BuildFailureDetailsLink.Visible = true;
            }
            Results.ScrollToCaret();
        }

        public void SetBuildLocation(DirectoryInfo path)
        {
            this.BuildOutputLink.Text = path.FullName;
            // The link area spans the whole path, replacing the designer's (0, 10) span, so a
            // 20-character path gives LinkArea(0, 20).
            var linkArea = new LinkArea(0, path.FullName.Length);
            this.BuildOutputLink.LinkArea = linkArea;
            this.BuildOutputLink.Visible = true;
        }

        public void StartBuild()
        {
            this.StatusBar.Text = "Building...";
            this.BuildOutputLink.Visible = false;
            this.BuildFailureDetailsLink.Visible = false;
            // The log is cleared before the start line is added, so each build's log begins with
            // "Build Starting...".
            this.ClearResults();
            this.AddResults("Build Starting...");
        }
    }
}
