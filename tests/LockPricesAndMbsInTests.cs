/*
 * Drives a scripted job window through the lock and unlock commands and the job prices dialog. It
 * also checks the MBS.IN text that GenerateMbsIn builds for a sample job. Dialog answers come from
 * DialogScript handlers keyed by window title, and each save count is read by Saves from the text
 * a script run returns.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DORVERIO.Host;
using MBD.Data.Business;
using Xunit;
using static DORVERIO.Internal.Tests.DialogScript;

namespace DORVERIO.Internal.Tests
{
    public class LockPricesAndMbsInTests
    {
        private readonly JobQuoteForm window = Window();

        /// <summary>
        /// Runs a menu command, presses the named button on the dialog with the given title, and
        /// returns the script's output for Saves to count.
        /// </summary>
        private string Answer(string command, string title, string button)
        {
            return new DialogScript().On(title, form => Press(form, button)).Run(Click(window, command));
        }

        [Fact]
        public void LockAndUnlockAskFirstAndSaveOnlyAChange()
        {
            Job job = window.JobPresentation.Job;
            // Answering No leaves the lock flag unchanged and writes nothing; only Yes saves, and
            // only once.
            Assert.Equal(0, Saves(Answer("Lock Job", "Confirm lock job", "No")));
            Assert.False(job.Locked);
            Assert.Equal(1, Saves(Answer("Lock Job", "Confirm lock job", "Yes")));
            Assert.True(job.Locked);
            Assert.Equal("Job 24017 saved (locked: yes)", window.StatusText);
            // Locking a job that is already locked shows a refusal instead of a confirmation and
            // saves nothing; the unlock steps below repeat the same sequence.
            Assert.Equal(0, Saves(Answer("Lock Job", "Cannot lock job", "OK")));

            Assert.Equal(0, Saves(Answer("Unlock Job", "Confirm unlock job", "No")));
            Assert.True(job.Locked);
            Assert.Equal(1, Saves(Answer("Unlock Job", "Confirm unlock job", "Yes")));
            Assert.Equal("Job 24017 saved (locked: no)", window.StatusText);
            Assert.Equal(0, Saves(Answer("Unlock Job", "Cannot unlock job", "OK")));
        }

        [Fact]
        public void JobPricesDialogShowsTheLayerTotalsForTheSalesPersonAndIsDisposed()
        {
            Form dialog = null;
            string[] rows = null;
            new DialogScript().On("Job prices for Sam Sales (Prairie Buildings LLC)", form =>
            {
                dialog = form;
                // Each row becomes its first column and its second column joined by a space, to
                // match the expected strings built below.
                rows = Find<ListView>(form).Items.Cast<ListViewItem>().Select(item => item.Text + " " + item.SubItems[1].Text).ToArray();
                form.Close();
            }).Run(() => Item(window.DorverioMenu.DropDownItems, "Job prices…").PerformClick());
            // Even layer indexes read as cost and odd ones as markup, so index 0 with a total of
            // 1500 expects "1 (cost) 1,500.00" under comma grouping.
            Assert.Equal(window.JobPresentation.Job.JobQuote.JobPricesLayers.Select((layer, i) =>
                (i + 1) + (i % 2 == 0 ? " (cost) " : " (markup) ") + layer.TotalWithDiscountAndShippingAndTax.ToString("#,##0.00")), rows);
            Assert.True(dialog.IsDisposed);
        }

        private static string[] MbsIn(Job job)
        {
            // The file's UTF-8 text is split on the platform newline into 564 pieces. The last
            // piece is empty because the text ends with a newline, so the file holds 563 lines.
            MBD.Data.FileNode file = GenerateMbsIn.GenerateFileNode(job);
            Assert.Equal("MBS.IN", file.Name);
            string[] lines = Encoding.UTF8.GetString(file.Contents).Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            Assert.Equal(564, lines.Length);
            Assert.Equal("", lines[563]);
            return lines;
        }

        [Theory]
        [InlineData(FrameColor.Gray, FrameColor.Galvanized, DrawingCertification.SealedFromEngineer, "2", "2", "3", "3", "0")]
        [InlineData(FrameColor.GrayPrimed, FrameColor.Red, DrawingCertification.SignedFromEngineer, "2", "1", "0", "3", "0")]
        [InlineData(FrameColor.Galvanized, FrameColor.Galvanized, DrawingCertification.None, "3", "2", "0", "0", "3")]
        [InlineData(FrameColor.Red, FrameColor.Galvanized, DrawingCertification.None, "4", "2", "0", "0", "3")]
        [InlineData(FrameColor.Red, FrameColor.Red, DrawingCertification.SealedFromEngineer, "1", "1", "3", "3", "0")]
        public void MbsInCarriesTheColourCodesAndCertificationFields(FrameColor primary, FrameColor secondary,
            DrawingCertification certification, string j43, string j150, string j52, string j58and59and67, string j69)
        {
            Job job = SampleJob.Create().Job;
            job.Buildings[0].Building.PrimaryFramesColor = primary;
            job.Buildings[0].Building.SecondaryFramesColor = secondary;
            job.DrawingCertification = certification;
            // Prepending an empty entry makes j[n] the n-th line of the file, so j[43] is
            // lines[42].
            string[] j = new[] { "" }.Concat(MbsIn(job)).ToArray();
            // In every data row j[53], j[54], j[57] and j[68] are 0, and j[58], j[59] and j[67]
            // share one value. Certification alone sets j[52], j[58] and j[69]: sealed gives 3, 3,
            // 0; signed gives 0, 3, 0; none gives 0, 0, 3.
            Assert.Equal(new[] { j43, j150, j52, "0", "0", "0", j58and59and67, j58and59and67, j58and59and67, "0", j69 },
                new[] { j[43], j[150], j[52], j[53], j[54], j[57], j[58], j[59], j[67], j[68], j[69] });
        }

        [Fact]
        public void MbsInCarriesTheJobsCustomerAddressSizeShippingAndPurlinSpacing()
        {
            Job job = SampleJob.Create().Job;
            string[] j = new[] { "" }.Concat(MbsIn(job)).ToArray();
            Assert.Equal("Whitfield Farms", j[4]);
            Assert.Equal("4 Depot Street", j[8]);
            Assert.Equal("Bastrop, TX 78602", j[9]);
            Assert.Equal("24017", j[10]);
            Assert.Equal(" 40' x 60' x 14'", j[13]);
            Assert.Equal("Y", j[16]);
            // The expected numbers are formatted with the current culture, so the comparison holds
            // on any decimal separator as long as the file uses the same culture.
            Assert.Equal(1800m.ToString("0.00"), j[77]);
            Assert.Equal(5.ToString("0.00"), j[92]);

            // Without a company name and a delivery address, j[4] and j[8] take other names and
            // addresses from the job. Using the second building's data changes the size line and
            // j[92].
            job.Customer.CompanyName = null;
            job.JobData.DeliveryAddress = null;
            job.Buildings[0].Building = job.Buildings[1].Building;
            j = new[] { "" }.Concat(MbsIn(job)).ToArray();
            Assert.Equal("Dana Whitfield", j[4]);
            Assert.Equal("800 River Road", j[8]);
            Assert.Equal(" 50' x 100' x 16'-6\"", j[13]);
            Assert.Equal(12.ToString("0.00"), j[92]);
        }
    }
}
