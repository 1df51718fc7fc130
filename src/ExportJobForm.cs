/*
 * Lets the user pick a target folder and one of three export types while showing the job's earlier
 * exports. The constructor fills the type list, selects its first entry and disables OK. Editing
 * the folder box, by typing or through Browse, raises TextChanged, which enables OK only while the
 * trimmed text is non-empty. Callers set ExportList and FolderName before showing the dialog, then
 * read FolderName and ExportType once it closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MBD.Data.Business;

namespace DORVERIO.Internal
{
    /// <summary>
    /// Asks where and for what an export goes, listing the job's earlier exports. OK is enabled
    /// only while a folder is given.
    /// </summary>
    public partial class ExportJobForm : Form
    {
        private IList<JobExport> exportList;

        public ExportJobForm()
        {
            InitializeComponent();

            this.exportTypeComboBox.Items.Add(ExportType.Proposals);
            this.exportTypeComboBox.Items.Add(ExportType.Approvals);
            this.exportTypeComboBox.Items.Add(ExportType.Detailing);
            this.exportTypeComboBox.SelectedIndex = 0;
            // Setting FolderName to an empty string fires no TextChanged, so OK starts disabled
            // here. Any non-empty value set later enables it through the handler.
            this.okButton.Enabled = false;
        }

        /// <summary>
        /// The earlier exports, one row each: date, description, exporter and location.
        /// </summary>
        public IList<JobExport> ExportList
        {
            get { return this.exportList; }
            set
            {
                this.exportList = value;
                // Rows are cleared even when value is null, leaving an empty list.
                this.exportListView.Items.Clear();
                if (value != null)
                {
                    foreach (JobExport jobExport in value)
                    {
                        // ToLocalTime treats a DateTime of unspecified kind as UTC. "g" formats it
                        // as short date and time in the current culture.
                        this.exportListView.Items.Add(new ListViewItem(new string[] {
                            jobExport.ExportDate.ToLocalTime().ToString("g"), jobExport.Description,
                            jobExport.ExporterName, jobExport.ExportLocation }));
                    }
                }
            }
        }

        public string FolderName
        {
            // Trimmed, so whitespace alone counts as no folder and keeps OK disabled.
            get { return this.folderTextBox.Text.Trim(); }
            set { this.folderTextBox.Text = value; }
        }

        public ExportType ExportType
        {
            // The constructor selects index 0, and a DropDownList allows no free text, so this
            // cast always unboxes one of the three added values.
            get { return (ExportType)this.exportTypeComboBox.SelectedItem; }
        }

        private void folderTextBox_TextChanged(object sender, EventArgs e)
        {
            this.okButton.Enabled = this.FolderName.Length > 0;
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog())
            {
                // The browser opens at the folder currently typed. A cancelled browse leaves the
                // text unchanged.
                folderBrowserDialog.SelectedPath = this.FolderName;
                if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.FolderName = folderBrowserDialog.SelectedPath;
                }
            }
        }
    }
}
