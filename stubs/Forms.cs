// Stand-in for the host client's forms (MBD.Forms), which can't be had: plain WinForms dialogs
// with only the members the plug-in and the example host call. Not the host's own code.
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using MBD.Data;
using MBD.Data.Business;
using MBD.Data.Business.Prices;
using MBD.Presentation;

namespace MBD.Forms
{
    /// <summary>
    /// What the host asks of its DORVERIO plug-in.
    /// </summary>
    public interface IDorverioPlugin
    {
        void Init(IBusinessServer businessServer, IJobSaver jobSaver, JobPresentation jobPresentation, Person user, UserServerData userServerData);
        void ShowJobPricesDialog();
        ToolStripItem[] GetAdditionalMenuItems();
    }

    public interface IProgressBar
    {
        event EventHandler Shown;
        DialogResult ShowDialog();
        void Finish(object result);
    }

    public class ProgressBarForm : Form, IProgressBar
    {
        public ProgressBarForm(string title)
        {
            Text = title;
            ClientSize = new Size(320, 50);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            Controls.Add(new ProgressBar { Style = ProgressBarStyle.Marquee, Bounds = new Rectangle(12, 14, 296, 22) });
        }

        public void Finish(object result)
        {
            Close();
        }
    }

    /// <summary>
    /// A tree of file nodes, the job's number and revision in the title.
    /// </summary>
    public class FileBrowserForm : Form
    {
        public FileBrowserForm(FileNodeCollection fileNodes, int revision, JobAccounting jobAccounting)
        {
            Text = "MBS files, job " + jobAccounting.JobNumber + ", revision " + revision;
            ClientSize = new Size(500, 500);
            TreeView treeView = new TreeView { Dock = DockStyle.Fill };
            AddNodes(treeView.Nodes, fileNodes);
            treeView.ExpandAll();
            Controls.Add(treeView);
        }

        private static void AddNodes(TreeNodeCollection treeNodes, FileNodeCollection fileNodes)
        {
            foreach (FileNode fileNode in fileNodes)
            {
                AddNodes(treeNodes.Add(fileNode.Name).Nodes, fileNode.Children);
            }
        }
    }

    /// <summary>
    /// The job's price layer totals, as shown to the given sales person.
    /// </summary>
    public class PersonnelJobPricesForm : Form
    {
        public PersonnelJobPricesForm(IBusinessServer businessServer, IJobSaver jobSaver, JobPresentation jobPresentation,
            PersonnelT salesPerson, UserServerData userServerData)
        {
            Text = "Job prices for " + salesPerson.FullName + " (" + salesPerson.Employer.Name + ")";
            ClientSize = new Size(420, 220);
            ListView listView = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
            listView.Columns.Add("Price layer", 150);
            listView.Columns.Add("Total", 200, HorizontalAlignment.Right);
            JobPricesCollection layers = jobPresentation.Job.JobQuote.JobPricesLayers;
            for (int i = 0; i < layers.Count; i++)
            {
                string layerName = (i + 1) + (layers[i].JobMarkup != null ? " (markup)" : " (cost)");
                listView.Items.Add(new ListViewItem(new[] { layerName, layers[i].TotalWithDiscountAndShippingAndTax.ToString("#,##0.00") }));
            }
            Controls.Add(listView);
        }
    }

    public class RichTextBoxForm : Form
    {
        public event EventHandler SaveToFileRequested;

        public RichTextBoxForm(string title)
        {
            Text = title;
            ClientSize = new Size(640, 520);
            RichTextBox = new RichTextBox { Dock = DockStyle.Fill };
            Button saveButton = new Button { Text = "Save", Dock = DockStyle.Bottom };
            saveButton.Click += delegate
            {
                EventHandler handler = SaveToFileRequested;
                if (handler != null)
                    handler(this, EventArgs.Empty);
            };
            Controls.Add(RichTextBox);
            Controls.Add(saveButton);
        }

        public RichTextBox RichTextBox { get; }
    }

    /// <summary>
    /// Shows an HTML page's source. Mono has no browser engine here, so the page is shown as
    /// read-only text rather than rendered.
    /// </summary>
    public class WebBrowserForm : Form
    {
        public WebBrowserForm()
        {
            ClientSize = new Size(900, 600);
            WebBrowser = new HtmlTextBox { Dock = DockStyle.Fill };
            Controls.Add(WebBrowser);
        }

        public HtmlTextBox WebBrowser { get; }
    }

    public class HtmlTextBox : TextBox
    {
        public HtmlTextBox()
        {
            Multiline = true;
            ReadOnly = true;
            ScrollBars = ScrollBars.Both;
            WordWrap = false;
        }

        public string DocumentText
        {
            get { return Text; }
            set { Text = value; }
        }
    }

    /// <summary>
    /// The BOM sheet figures, read-only, with the doors cost and the true engineering cost to edit.
    /// </summary>
    public class BomSheetEditor : Form
    {
        private readonly TextBox doorsCostTextBox;
        private readonly TextBox trueEngineeringCostTextBox;
        private int nextFieldTop = 12;

        public BomSheetEditor(Job job, decimal quotedPrice, decimal materialsCost, decimal buildingFreight,
            decimal insulation, decimal insulationFreight, decimal customerEngineering, decimal tax)
        {
            Text = "Edit BOM sheet";
            AddField("Quoted price", quotedPrice.ToString("#,##0.00"), true);
            AddField("Building BOM", materialsCost.ToString("#,##0.00"), true);
            AddField("Building freight", buildingFreight.ToString("#,##0.00"), true);
            AddField("Insulation", insulation.ToString("#,##0.00"), true);
            AddField("Insulation freight", insulationFreight.ToString("#,##0.00"), true);
            AddField("Engineering (customer)", customerEngineering.ToString("#,##0.00"), true);
            AddField("Tax", tax.ToString("#,##0.00"), true);
            doorsCostTextBox = AddField("Doors cost", job.BomSheet == null ? "" : job.BomSheet.DoorsCost.ToString(), false);
            trueEngineeringCostTextBox = AddField("True engineering cost", job.BomSheet == null ? "" : job.BomSheet.TrueEngineeringCost.ToString(), false);

            Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(194, nextFieldTop + 8, 75, 23) };
            Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(275, nextFieldTop + 8, 75, 23) };
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(362, nextFieldTop + 43);
        }

        public bool HasNonEmptyValues
        {
            get { return doorsCostTextBox.Text.Trim().Length > 0 || trueEngineeringCostTextBox.Text.Trim().Length > 0; }
        }

        public void DataSave(BomSheet bomSheet)
        {
            bomSheet.DoorsCost = ParseAmount(doorsCostTextBox.Text);
            bomSheet.TrueEngineeringCost = ParseAmount(trueEngineeringCostTextBox.Text);
        }

        private static decimal ParseAmount(string text)
        {
            return text.Trim().Length == 0 ? 0 : decimal.Parse(text);
        }

        private TextBox AddField(string label, string value, bool readOnly)
        {
            TextBox textBox = new TextBox { Name = label, Text = value, ReadOnly = readOnly, Bounds = new Rectangle(170, nextFieldTop, 180, 20) };
            Controls.Add(new Label { Text = label, Bounds = new Rectangle(12, nextFieldTop + 3, 155, 20) });
            Controls.Add(textBox);
            nextFieldTop += 26;
            return textBox;
        }
    }

    /// <summary>
    /// A folder chooser with a description and an edit box for the path.
    /// </summary>
    public class FolderBrowserDialogEx : Form
    {
        private readonly Label descriptionLabel = new Label { Bounds = new Rectangle(12, 9, 456, 40) };
        private readonly TextBox pathTextBox = new TextBox { Bounds = new Rectangle(12, 52, 456, 20) };

        public FolderBrowserDialogEx()
        {
            Text = "Browse for folder";
            ClientSize = new Size(480, 116);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Button okButton = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(312, 84, 75, 23) };
            Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(393, 84, 75, 23) };
            AcceptButton = okButton;
            CancelButton = cancelButton;
            Controls.AddRange(new Control[] { descriptionLabel, pathTextBox, okButton, cancelButton });
        }

        public string Description
        {
            get { return descriptionLabel.Text; }
            set { descriptionLabel.Text = value; }
        }

        public string SelectedPath
        {
            get { return pathTextBox.Text; }
            set { pathTextBox.Text = value; }
        }

        public bool ShowEditBox
        {
            get { return pathTextBox.Visible; }
            set { pathTextBox.Visible = value; }
        }

        public Environment.SpecialFolder RootFolder { get; set; }
        public bool ShowNewFolderButton { get; set; }
        public bool ShowFullPathInEditBox { get; set; }
    }

    public static class FormUtil
    {
        public static void ShowExceptionInfo(Exception exception, JobPresentation jobPresentation)
        {
            MessageBox.Show(exception.Message, exception.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Shows the file's text; Save writes the file where the user chooses.
        /// </summary>
        public static void OpenFileNode(FileNode fileNode)
        {
            using (RichTextBoxForm form = new RichTextBoxForm(fileNode.Name))
            {
                form.RichTextBox.Text = Encoding.UTF8.GetString(fileNode.Contents);
                form.RichTextBox.ReadOnly = true;
                form.SaveToFileRequested += delegate
                {
                    using (SaveFileDialog saveFileDialog = new SaveFileDialog { FileName = fileNode.Name })
                    {
                        if (saveFileDialog.ShowDialog() == DialogResult.OK)
                            fileNode.SaveToFile(saveFileDialog.FileName);
                    }
                };
                form.ShowDialog();
            }
        }
    }
}
