/*
 * Opens the MBS files tree and the export dialog of a scripted job window and checks what they
 * show, write to disk and save. The tree nests building, vendor, design or mezzanine folder, then
 * files. Exports go to a temporary folder made unique per test with a GUID. The job's status and
 * stored design files decide whether either command shows a refusal message instead.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DORVERIO.Host;
using MBD.Data.Business;
using Xunit;
using static DORVERIO.Internal.Tests.DialogScript;

namespace DORVERIO.Internal.Tests
{
    public class MbsFilesTests
    {
        private readonly JobQuoteForm window = Window();
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own window and its
        /// own export folder name.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "mbs-" + Guid.NewGuid());

        private Job Job
        {
            get { return window.JobPresentation.Job; }
        }

        private static string[] Names(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().Select(node => node.Text).ToArray();
        }

        private TreeNodeCollection ShowMbsFiles()
        {
            TreeNodeCollection buildings = null;
            new DialogScript().On("MBS files, job 24017, revision 2", form =>
            {
                buildings = Find<TreeView>(form).Nodes;
                form.Close();
            }).Run(Click(window, "Show MBS files"));
            return buildings;
        }

        [Fact]
        public void MbsFilesShowEachBuildingsVendorsWithOneGeneratedDesFile()
        {
            // The first opening is discarded, so the assertions below check the tree as built on a
            // second opening.
            ShowMbsFiles();
            TreeNodeCollection buildings = ShowMbsFiles();
            Assert.Equal(new[] { "40' x 60' x 14'", "50' x 100' x 16'-6\"" }, Names(buildings));
            Assert.Equal(new[] { "Vendor: North Steel (selected vendor)", "Vendor: Lone Star Metals" }, Names(buildings[0].Nodes));
            TreeNode selectedVendor = buildings[0].Nodes[0];
            Assert.Equal(new[] { "Design", "Mezzanine 1" }, Names(selectedVendor.Nodes));
            Assert.Equal(new[] { "BOM.OUT", "FRAME.OUT", "DESIGN.LOG", "Generated" }, Names(selectedVendor.Nodes[0].Nodes));
            Assert.Equal(new[] { "LOAD.DES" }, Names(selectedVendor.Nodes[0].Nodes[3].Nodes));
            Assert.Equal(new[] { "Mezzanine design" }, Names(selectedVendor.Nodes[1].Nodes));
            // Only the selected vendor's design folder gains a Generated folder.
            Assert.DoesNotContain("Generated", Names(buildings[0].Nodes[1].Nodes[0].Nodes));
            // The second building shows no mezzanine folder.
            Assert.Equal(new[] { "Design" }, Names(buildings[1].Nodes[0].Nodes));

            // Two buildings of the same size get unique names.
            Job.Buildings[1].Building = Job.Buildings[0].Building;
            // The duplicated building is saved before the tree is rebuilt from it.
            window.SaveJob(true);
            Assert.Equal(new[] { "40' x 60' x 14'", "40' x 60' x 14' (2)" }, Names(ShowMbsFiles()));

            // With no building selected, the command runs with no dialog handlers. With a Quoted
            // status, it shows a message instead of the tree.
            window.JobPresentation.SelectedJobBuilding = null;
            new DialogScript().Run(Click(window, "Show MBS files"));
            window.JobPresentation.SelectedJobBuilding = Job.Buildings[0];
            Job.JobStatus = JobStatus.Quoted;
            new DialogScript().On("Job has no associated MBS files", form => Press(form, "OK")).Run(Click(window, "Show MBS files"));
        }

        private string Export(ExportType exportType, int earlierExports)
        {
            // Checks that the list shows one row per earlier export and that OK starts disabled.
            // It then types a folder named after the export type, selects that type, and presses
            // OK.
            return new DialogScript().On("Export MBS files", form =>
            {
                Assert.Equal(earlierExports, Find<ListView>(form).Items.Count);
                Assert.False(Find<Button>(form, button => button.Text == "OK").Enabled);
                Find<TextBox>(form).Text = Path.Combine(folder, exportType.ToString());
                Find<ComboBox>(form).SelectedItem = exportType;
                Press(form, "OK");
            }).Run(Click(window, "Export MBS Files"));
        }

        [Fact]
        public void ExportWritesTheMbsFilesRecordsTheExportAndLocksTheJob()
        {
            // The first export saves the job once and leaves it locked.
            Assert.Equal(1, Saves(Export(ExportType.Approvals, 0)));
            Assert.True(Job.Locked);
            // Files go under the job number and revision, then the building's size with the inch
            // mark dropped, so 16'-6" becomes 16'-6.
            string building = Path.Combine(folder, "Approvals", "24017_R2", "50' x 100' x 16'-6");
            // BOM.OUT is written as BOM-ORG.OUT, not under its own name.
            Assert.True(File.Exists(Path.Combine(building, "BOM-ORG.OUT")));
            Assert.False(File.Exists(Path.Combine(building, "BOM.OUT")));
            Assert.Contains("WIDTH 50", File.ReadAllText(Path.Combine(building, "LOAD.DES")));

            // A second export of the now locked job saves nothing.
            Assert.Equal(0, Saves(Export(ExportType.Detailing, 1)));
            string[] descriptions = null;
            new DialogScript().On("Export MBS files", form =>
            {
                // Reads the second and third columns of each earlier export, then cancels; the
                // typed folder must not be created.
                descriptions = Find<ListView>(form).Items.Cast<ListViewItem>().Select(item => item.SubItems[1].Text + ", " + item.SubItems[2].Text).ToArray();
                Find<TextBox>(form).Text = Path.Combine(folder, "Cancelled");
                Press(form, "Cancel");
            }).Run(Click(window, "Export MBS Files"));
            Assert.Equal(new[] { "Export MBS for Approval Drawings, Alice Admin", "Export MBS for Detailing, Alice Admin" }, descriptions);
            Assert.False(Directory.Exists(Path.Combine(folder, "Cancelled")));
        }

        [Fact]
        public void ExportRefusesJobsWithoutSavedPricingDesignFilesOrVendorPrices()
        {
            // Emptying every design directory and saving leaves nothing to export, so the command
            // shows a message.
            foreach (JobBuildingVendorPrices vendorPrices in Job.Buildings.SelectMany(b => b.VendorBuildingPricesDictionary.Values))
                vendorPrices.DesignDirectory.Children.Clear();
            window.SaveJob(true);
            new DialogScript().On("No MBS files to export", form => Press(form, "OK")).Run(Click(window, "Export MBS Files"));

            window.JobPresentation.SelectedJobBuilding.VendorBuildingPricesDictionary.Clear();
            // With the selected building's vendor prices cleared, the command is expected to throw
            // AccessViolationException out of the script run.
            Assert.Throws<AccessViolationException>(() => new DialogScript().Run(Click(window, "Export MBS Files")));

            Job.JobStatus = JobStatus.Quoted;
            new DialogScript().On("Job has no associated MBS files", form => Press(form, "OK")).Run(Click(window, "Export MBS Files"));
            // None of these refusals creates the export folder.
            Assert.False(Directory.Exists(folder));
        }
    }
}
