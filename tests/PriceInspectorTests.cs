/*
 * Opens the job prices layers inspector from a scripted job window and checks its grid, its
 * cross-section selector, the BOM sheet view and editor, and the printed HTML. Each test chains
 * DialogScript handlers by window title in the order the dialogs should appear, returning to an
 * inspector handler after each child dialog closes. The grid has one column per price layer plus
 * sub-total and total columns. Its first two rows hold totals and deposits that are compared with
 * the job's JobPricesLayers.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DORVERIO.Host;
using MBD.Data.Business;
using MBD.Forms;
using Xunit;
using static DORVERIO.Internal.Tests.DialogScript;

namespace DORVERIO.Internal.Tests
{
    public class PriceInspectorTests
    {
        private const string Inspector = "Job prices layers inspector";
        private readonly JobQuoteForm window = Window();

        private Job Job
        {
            get { return window.JobPresentation.Job; }
        }

        /// <summary>
        /// Grid cells hold boxed decimals, so unboxing any other value type throws.
        /// </summary>
        private static decimal Cell(DataGridView grid, int row, int column)
        {
            return (decimal)grid.Rows[row].Cells[column].Value;
        }

        private static string Percent(decimal part, decimal whole)
        {
            // Expresses part as a percentage of whole with one decimal; for example, 10 of 100
            // gives "10.0 %". A zero whole throws, because the division is done in decimal.
            return (100 * (double)(part / whole)).ToString("0.0") + " %";
        }

        private static void Pick(Form inspector, string crossSection)
        {
            // The cross-section selector is the only combo box in the menu strip that has items. A
            // name missing from its list gives index -1, which clears the selection.
            ToolStripComboBox box = Find<MenuStrip>(inspector).Items.OfType<ToolStripComboBox>().Single(b => b.Items.Count > 0);
            box.SelectedIndex = box.Items.Cast<object>().Select(item => item.ToString()).ToList().IndexOf(crossSection);
        }

        private static void Menu(Form form, string text)
        {
            Item(Find<MenuStrip>(form).Items, text).PerformClick();
        }

        [Fact]
        public void GridShowsTheLayersWithRunningSubTotalsAndMarkupPercentages()
        {
            JobPricesCollection layers = Job.JobQuote.JobPricesLayers;
            new DialogScript().On(Inspector, form =>
            {
                DataGridView grid = Find<DataGridView>(form);
                Assert.Equal(new[] { "1 (cost)", "2 (markup)", "Sub total", "3 (cost)", "4 (markup)", "Total" },
                    grid.Columns.Cast<DataGridViewColumn>().Select(column => column.HeaderText));
                // Six columns: two layers, their sub-total, two more layers, then the total.
                Assert.Equal(35, grid.Rows.Count);
                // Row 0 holds layer totals, so column 3, the third layer, equals layers[2].Total.
                Assert.Equal(layers[2].Total, Cell(grid, 0, 3));
                for (int row = 0; row < grid.Rows.Count; row++)
                {
                    if (row == 1)
                        continue; // The deposit is the latest layer's own, checked below.
                    // Column 2 must equal columns 0 and 1 added together, and column 5 must equal
                    // columns 2, 3 and 4.
                    Assert.Equal(Cell(grid, row, 0) + Cell(grid, row, 1), Cell(grid, row, 2));
                    Assert.Equal(Cell(grid, row, 2) + Cell(grid, row, 3) + Cell(grid, row, 4), Cell(grid, row, 5));
                }
                // In row 1 the sub-total column shows the second layer's deposit and the total
                // column shows the fourth layer's deposit.
                Assert.Equal(layers[1].Deposit, Cell(grid, 1, 2));
                Assert.Equal(layers[3].Deposit, Cell(grid, 1, 5));

                DataGridViewCellCollection totals = grid.Rows[0].Cells;
                // Tooltips give percentages: column 1 over column 0, column 4 over columns 0, 1
                // and 3, and column 5's gain over column 0. For example, a cost of 1000 with a
                // markup of 100 gives 10.0 %.
                Assert.Equal(Percent(Cell(grid, 0, 1), Cell(grid, 0, 0)), totals[1].ToolTipText);
                Assert.Equal(Percent(Cell(grid, 0, 4), Cell(grid, 0, 0) + Cell(grid, 0, 1) + Cell(grid, 0, 3)), totals[4].ToolTipText);
                Assert.Equal(Percent(Cell(grid, 0, 5) - Cell(grid, 0, 0), Cell(grid, 0, 0)), totals[5].ToolTipText);
                Assert.Equal("N.A.", totals[3].ToolTipText);
                Assert.Equal("10.0 %", grid.Rows[1].Cells[1].ToolTipText);
                form.Close();
            }).Run(Click(window, "Show Price Inspector"));

            // With status Created, the command shows a message instead of the inspector.
            Job.JobStatus = JobStatus.Created;
            new DialogScript().On("Job has no associated MBS files", form => Press(form, "OK"))
                .Run(Click(window, "Show Price Inspector"));
        }

        [Fact]
        public void CrossSectionsRefillTheGridWithThatPartsPricesOnly()
        {
            JobBuildingVendorPrices[] vendorPrices = Job.Buildings.Select(b => b.VendorBuildingPricesDictionary[Job.CurrentVendor]).ToArray();
            new DialogScript().On(Inspector, form =>
            {
                ToolStripComboBox box = Find<MenuStrip>(form).Items.OfType<ToolStripComboBox>().Single(b => b.Items.Count > 0);
                // Choices cover the whole job, all buildings, all mezzanines, and this job's
                // single mezzanine.
                Assert.Equal(new[] { "All buildings, all mezzanines", "All buildings", "All mezzanines", "Building 1, mezzanine 1" },
                    box.Items.Cast<object>().Select(item => item.ToString()));
                DataGridView grid = Find<DataGridView>(form);

                // Choosing the mezzanine refills the grid from that mezzanine's layers. Row 10
                // column 0 becomes its first layer's doors and row 13 column 1 its second layer's
                // frames.
                Pick(form, "Building 1, mezzanine 1");
                Assert.Equal(vendorPrices[0].JobMezzanineVendorPricesCollection[0].BuildingPricesLayers[0].Doors, Cell(grid, 10, 0));
                Assert.Equal(vendorPrices[0].JobMezzanineVendorPricesCollection[0].BuildingPricesLayers[1].Frames, Cell(grid, 13, 1));

                Pick(form, "All buildings");
                // All buildings adds the buildings' own layers, so row 10 holds both buildings'
                // doors; row 0 column 0 still matches the job's first layer total.
                Assert.Equal(vendorPrices[0].BuildingPricesLayers[0].Doors + vendorPrices[1].BuildingPricesLayers[0].Doors, Cell(grid, 10, 0));
                Assert.Equal(Job.JobQuote.JobPricesLayers[0].Total, Cell(grid, 0, 0));
                form.Close();
            }).Run(Click(window, "Show Price Inspector"));
        }

        [Fact]
        public void BomSheetShowsTheJobsFiguresAndSavesAsRtf()
        {
            JobPricesCollection layers = Job.JobQuote.JobPricesLayers;
            string folder = Path.Combine(Path.GetTempPath(), "bomsheet-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            string text = null, proposedName = null;
            // The BOM sheet title is handled twice. The first handler presses Save, the save
            // dialog handler picks the proposed name in the temporary folder, and the second sheet
            // handler closes the sheet.
            new DialogScript()
                .On(Inspector, form => Menu(form, "Show BOM sheet"))
                .On("BOM sheet", form =>
                {
                    text = ((RichTextBoxForm)form).RichTextBox.Text;
                    Press(form, "Save");
                })
                .On("Save", form =>
                {
                    proposedName = FileNameBox(form).Text;
                    ChooseFile(form, Path.Combine(folder, proposedName));
                })
                .On("BOM sheet", form => form.Close())
                .On(Inspector, form => form.Close())
                .Run(Click(window, "Show Price Inspector"));

            Assert.StartsWith("BOM SHEET for job 24017", text);
            // With four layers the quoted price is the root dealer's: the sub-total through layer 2.
            Assert.Contains("Quoted Price:\t" + (layers[0].TotalWithDiscountAndShippingAndTax + layers[1].TotalWithDiscountAndShippingAndTax).ToString("c"), text);
            // Amounts use the current culture's currency format, so the expected text follows the
            // machine's settings.
            Assert.Contains("Building (only) Freight:\t" + layers[0].BuildingShipping.ToString("c"), text);
            Assert.Contains("Doors:\t" + 0m.ToString("c"), text);
            Assert.Contains("Dealer:\tPrairie Buildings LLC", text);
            Assert.Contains("Revision:\t2", text);
            Assert.Contains("Type:\tRetail", text);
            // The proposed file name is built from the job number and the revision, and the saved
            // file must be RTF.
            Assert.Equal("BomSheet_24017_2.rtf", proposedName);
            Assert.StartsWith(@"{\rtf", File.ReadAllText(Path.Combine(folder, proposedName)));
        }

        [Fact]
        public void BomSheetEditorStoresOrRemovesTheBomSheetOnOkOnly()
        {
            string sheet = null;
            string output = new DialogScript()
                .On(Inspector, form => Menu(form, "Edit BOM sheet"))
                .On("Edit BOM sheet", form =>
                {
                    // The editor's quoted price starts at the sum of the first two layers' totals
                    // with discount, shipping and tax.
                    Assert.Equal((Job.JobQuote.JobPricesLayers[0].TotalWithDiscountAndShippingAndTax + Job.JobQuote.JobPricesLayers[1].TotalWithDiscountAndShippingAndTax).ToString("#,##0.00"),
                        Find<TextBox>(form, box => box.Name == "Quoted price").Text);
                    // Typed values reach Job.BomSheet through OK, and the sheet shown next must
                    // already use them.
                    Find<TextBox>(form, box => box.Name == "Doors cost").Text = "1234.50";
                    Find<TextBox>(form, box => box.Name == "True engineering cost").Text = "987";
                    Press(form, "OK");
                })
                .On(Inspector, form => Menu(form, "Show BOM sheet"))
                .On("BOM sheet", form =>
                {
                    sheet = ((RichTextBoxForm)form).RichTextBox.Text;
                    form.Close();
                })
                .On(Inspector, form => form.Close())
                .Run(Click(window, "Show Price Inspector"));
            Assert.Equal(1234.50m, Job.BomSheet.DoorsCost);
            Assert.Equal(987m, Job.BomSheet.TrueEngineeringCost);
            // The whole run, including the editor's OK, saves exactly once.
            Assert.Equal(1, Saves(output));
            Assert.Contains("Doors:\t" + 1234.50m.ToString("c"), sheet);
            Assert.Contains("Eng (Contoso):\t" + 987m.ToString("c"), sheet);

            output = new DialogScript()
                .On(Inspector, form => Menu(form, "Edit BOM sheet"))
                .On("Edit BOM sheet", form =>
                {
                    // Blanking both fields and pressing OK removes the BOM sheet entirely. The
                    // next edit is cancelled, so its 5 is discarded and adds no save.
                    Find<TextBox>(form, box => box.Name == "Doors cost").Text = "";
                    Find<TextBox>(form, box => box.Name == "True engineering cost").Text = "";
                    Press(form, "OK");
                })
                .On(Inspector, form => Menu(form, "Edit BOM sheet"))
                .On("Edit BOM sheet", form =>
                {
                    Find<TextBox>(form, box => box.Name == "Doors cost").Text = "5";
                    Press(form, "Cancel");
                })
                .On(Inspector, form => form.Close())
                .Run(Click(window, "Show Price Inspector"));
            Assert.Null(Job.BomSheet);
            Assert.Equal(1, Saves(output));
        }

        [Fact]
        public void PrintShowsTheGridAsItStandsAsAnHtmlTable()
        {
            string html = null;
            string[] headers = null, values = null;
            new DialogScript()
                .On(Inspector, form =>
                {
                    Pick(form, "All mezzanines");
                    DataGridView grid = Find<DataGridView>(form);
                    headers = grid.Columns.Cast<DataGridViewColumn>().Select(column => column.HeaderText).ToArray();
                    // Cell values are captured row by row before printing, so they can be compared
                    // in the same order with the HTML's money cells.
                    values = grid.Rows.Cast<DataGridViewRow>().SelectMany(row => row.Cells.Cast<DataGridViewCell>())
                        .Select(cell => ((decimal)cell.Value).ToString("#,##0.00")).ToArray();
                    Menu(form, "Print");
                })
                .On("Job prices", form =>
                {
                    html = ((WebBrowserForm)form).WebBrowser.DocumentText;
                    form.Close();
                })
                .On(Inspector, form => form.Close())
                .Run(Click(window, "Show Price Inspector"));

            Assert.Contains("<h1>Prices for job 24017, revision: 2, dealer: Prairie Buildings LLC", html);
            // Headers come from th cells and values from td cells with class money, and both must
            // match the grid text in order.
            Assert.Equal(headers, Regex.Matches(html, "<th class=\"money\">([^<]*)</th>").Cast<Match>().Select(m => m.Groups[1].Value));
            Assert.Equal(values, Regex.Matches(html, "<td class=\"money\">([^<]*)</td>").Cast<Match>().Select(m => m.Groups[1].Value));
        }
    }
}
