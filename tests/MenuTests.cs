/*
 * Checks which Dorverio menu entries the plugin offers for each user. The default administrator
 * window gets two items, the first a submenu of nine commands. A sales user gets only the job
 * prices command. An administrator employed by the sales person's company gets no items at all.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DORVERIO.Host;
using MBD;
using MBD.Data.Business;
using MBD.Presentation;
using Xunit;

namespace DORVERIO.Internal.Tests
{
    public class MenuTests
    {
        [Fact]
        public void OnlyAnAdministratorOfTheRootCompanyGetsTheDorverioCommands()
        {
            JobQuoteForm administratorWindow = DialogScript.Window();
            ToolStripItem[] items = administratorWindow.DorverioMenu.DropDownItems.Cast<ToolStripItem>().ToArray();
            // The first item is the plugin's submenu. It must carry an image, and its commands are
            // compared after stripping the ampersands that mark access keys.
            Assert.Equal(2, items.Length);
            ToolStripMenuItem pluginItem = (ToolStripMenuItem)items[0];
            Assert.NotNull(pluginItem.Image);
            Assert.Equal(new[] { "Show Price Inspector", "Show Job Tree Inspector", "Show MBS files", "Export DXF", "Export MBS Files",
                "Lock Job", "Unlock Job", "Process Word document", "Edit Variable Overrides" },
                pluginItem.DropDownItems.Cast<ToolStripItem>().Select(item => item.Text.Replace("&", "")));

            JobQuoteForm salesWindow = DialogScript.Window("--user", "sales");
            Assert.Equal(new[] { "Job prices…" }, salesWindow.DorverioMenu.DropDownItems.Cast<ToolStripItem>().Select(item => item.Text));

            // An administrator of a company that is not the root gets nothing either.
            Job job = SampleJob.Create().Job;
            // Init is given this administrator directly, and GetAdditionalMenuItems must then
            // return nothing.
            PersonnelT dealerAdministrator = new PersonnelT { FullName = "Dee", Employer = job.SalesPerson.Employer, IsAdministrator = true };
            DorverioPlugin plugin = new DorverioPlugin();
            plugin.Init(new InMemoryBusinessServer(), null, new JobPresentation(job, Guid.NewGuid()), dealerAdministrator, new UserServerData());
            Assert.Empty(plugin.GetAdditionalMenuItems());
        }
    }
}
