/*
 * Checks two inspection dialogs of the example host through DialogScript. The job tree is checked
 * for its company chain, vendors, expansion state, property grid and file viewer. The
 * variable-overrides editor is checked to show that its grid edits reach the job's per-company
 * overrides only when Ok is pressed. Both tests read the job of a window made fresh for each test.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DORVERIO.Host;
using MBD.Data;
using MBD.Data.Business;
using MBD.Forms;
using Xunit;
using static DORVERIO.Internal.Tests.DialogScript;

namespace DORVERIO.Internal.Tests
{
    public class JobTreeAndOverridesTests
    {
        private readonly JobQuoteForm window = Window();

        /// <summary>
        /// Single makes each lookup an assertion too: it throws when no child, or more than one,
        /// has the text.
        /// </summary>
        private static TreeNode Child(TreeNode node, string text)
        {
            return node.Nodes.Cast<TreeNode>().Single(child => child.Text == text);
        }

        [Fact]
        public void JobTreeShowsTheJobWithItsCompanyChainVendorsAndCollapsedFiles()
        {
            string shownFile = null;
            new DialogScript()
                .On("Job Tree", form =>
                {
                    TreeView tree = Find<TreeView>(form);
                    TreeNode job = tree.Nodes[0];
                    Assert.Equal("Job 24017", job.Text);
                    // The sales person's employer holds its parent company as a child. The parent
                    // has no company child of its own, so the chain ends there.
                    TreeNode dealer = Child(Child(job, "Sales person: Sam Sales"), "Company Prairie Buildings LLC");
                    TreeNode root = Child(dealer, "Company Example Steel Structures");
                    Assert.DoesNotContain(root.Nodes.Cast<TreeNode>(), node => node.Text.StartsWith("Company"));
                    Assert.IsType<JobMarkup>(Child(root, "Outgoing job markup").Tag);
                    Assert.IsType<BuildingMarkup>(Child(dealer, "Personnel Incoming building markup").Tag);
                    Assert.Equal(4, Child(Child(Child(job, "Vendor: Lone Star Metals"), "Job quote"), "Price layers").Nodes.Count);

                    TreeNode building = Child(job, "Job building 1");
                    TreeNode mezzaninePrices = Child(Child(building, "Vendor: North Steel"), "Mezzanine prices");
                    Assert.IsType<Mezzanine>(Child(mezzaninePrices, "Mezzanine").Tag);
                    TreeNode designDirectory = Child(building, "Design directory: Directory Design");
                    Assert.True(building.IsExpanded);
                    Assert.False(designDirectory.IsExpanded);

                    tree.SelectedNode = Child(job, "Customer: Dana Whitfield");
                    Assert.Same(tree.SelectedNode.Tag, Find<PropertyGrid>(form).SelectedObject);
                    // The file is right-clicked while the customer stays selected.
                    typeof(TreeView).GetMethod("OnNodeMouseClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tree,
                        new object[] { new TreeNodeMouseClickEventArgs(Child(designDirectory, "File BOM.OUT"), MouseButtons.Right, 1, 0, 0) });
                    // The context menu item is a private field of JobTreeForm, so it is fetched by
                    // reflection and clicked directly.
                    ToolStripMenuItem showFile = (ToolStripMenuItem)typeof(JobTreeForm)
                        .GetField("showFileToolStripMenuItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                    // Clicking opens the file viewer over the tree. Once the viewer closes, the
                    // tree is topmost again and is not the last form acted on, so a further Job
                    // Tree step can close it and let the modal menu command return.
                    showFile.PerformClick();
                })
                .On("BOM.OUT", form =>
                {
                    // The file opens in a RichTextBoxForm titled with its name. Its text is kept
                    // for the check made after Run returns.
                    shownFile = ((RichTextBoxForm)form).RichTextBox.Text;
                    form.Close();
                })
                .On("Job Tree", form => form.Close())
                .Run(Click(window, "Show Job Tree Inspector"));
            Assert.StartsWith("BILL OF MATERIALS, JOB 24017 (own design)", shownFile);
        }

        [Fact]
        public void VariableOverridesAreWrittenToTheJobOnOkOnly()
        {
            // dealer and root are the two companies reached from the job's sales person, and the
            // combo box must list them in that order.
            Job job = window.JobPresentation.Job;
            CompanyT dealer = job.SalesPerson.Employer;
            CompanyT root = dealer.Parent;
            new DialogScript().On("Variable Overrides", form =>
            {
                ComboBox companies = Find<ComboBox>(form);
                Assert.Equal(new[] { dealer, root }, companies.Items.Cast<CompanyT>());
                DataGridView grid = Find<DataGridView>(form);
                Assert.Equal(new object[] { "Wind speed (mph)", "Ground snow load (psf)", "Building code" },
                    grid.Rows.Cast<DataGridViewRow>().Select(row => row.HeaderCell.Value));
                grid.Rows[0].Cells[0].Value = "115";
                // Switching company shows that company's values, so its cell is empty. The
                // dealer's pending edit is not lost, as the checks after Ok show.
                companies.SelectedItem = root;
                Assert.Null(grid.Rows[0].Cells[0].Value);
                grid.Rows[2].Cells[0].Value = "IBC 2021";
                Press(form, "Ok");
            }).Run(Click(window, "Edit Variable Overrides"));
            Assert.Equal("115", job.JobCompanyInfoCollection[dealer].JobCompanyVarOverrides[JobVariableId.WindSpeed]);
            Assert.Equal("IBC 2021", job.JobCompanyInfoCollection[root].JobCompanyVarOverrides[JobVariableId.BuildingCode]);
            Assert.True(window.JobPresentation.IsJobDirty());

            new DialogScript().On("Variable Overrides", form =>
            {
                DataGridView grid = Find<DataGridView>(form);
                // The dialog reopens on the dealer with the stored override loaded.
                Assert.Equal("115", grid.Rows[0].Cells[0].Value);
                grid.Rows[0].Cells[0].Value = "";
                grid.Rows[1].Cells[0].Value = "30";
                Press(form, "Cancel");
            }).Run(Click(window, "Edit Variable Overrides"));
            // Cancel discarded both the cleared value and the new one, so the dealer still has
            // exactly its one override.
            Assert.Single(job.JobCompanyInfoCollection[dealer].JobCompanyVarOverrides);

            new DialogScript().On("Variable Overrides", form =>
            {
                // An empty cell confirmed with Ok removes the override rather than storing an
                // empty string, while the other company's override stays.
                Find<DataGridView>(form).Rows[0].Cells[0].Value = "";
                Press(form, "Ok");
            }).Run(Click(window, "Edit Variable Overrides"));
            Assert.Empty(job.JobCompanyInfoCollection[dealer].JobCompanyVarOverrides);
            Assert.Equal("IBC 2021", job.JobCompanyInfoCollection[root].JobCompanyVarOverrides[JobVariableId.BuildingCode]);
        }
    }
}
