/*
 * Builds a read-only grid comparing each job pricing layer, and lets the user print it, view or
 * edit a BOM sheet, and change which buildings and mezzanines are priced. The constructor loads
 * the job's price layers, fills the cross-section combo box and builds the grid. FillDataGrid lays
 * out one column per layer, plus a sub-total column before each later cost layer and a final
 * total. AddColumn writes one value per row and adds markup-percentage tooltips. Choosing a
 * cross-section reloads the building price layers and rebuilds the grid, and the BOM sheet
 * handlers read the first layer and the running sub-totals that FillDataGrid records.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using WW.Collections.Generic;

using DataGridViewNumericUpDownElements;

using MBD;
using MBD.Data;
using MBD.Data.Business;
using MBD.Presentation;
using MBD.Forms;

namespace DORVERIO.Internal
{
	public partial class JobPricesLayersForm : Form
	{
		/// <summary>
		/// Running job totals, one clone per layer, taken after that layer was added; index i is
		/// the sum of layers 0 to i and feeds GetRootDealerJobPricesTotal.
		/// </summary>
		private List<JobPrices> jobPricesSubTotals = new List<JobPrices>();
		/// <summary>
		/// Running building totals, cloned per layer in step with jobPricesSubTotals.
		/// </summary>
		private List<BuildingPrices> buildingPricesSubTotals = new List<BuildingPrices>();
		/// <summary>
		/// Columns holding sub-totals or the final total; AddColumn checks it so these columns are
		/// not counted as preceding cost.
		/// </summary>
		private List<DataGridViewColumn> totalColumns = new List<DataGridViewColumn>();
		private JobPresentation jobPresentation;
		private Job job;
		private IJobSaver jobSaver;
		/// <summary>
		/// Job-level price layers; entry 0 is read as the base cost by the BOM sheet code.
		/// </summary>
		private JobPricesCollection jobPricesLayers;
		/// <summary>
		/// Building price layers for all buildings, loaded once in the constructor; entry 0 is used
		/// as the building base cost for the BOM sheet.
		/// </summary>
		private List<BuildingPrices> buildingPricesLayers;
		/// <summary>
		/// Building price layers for the chosen cross-section; FillDataGrid pairs entry i with
		/// jobPricesLayers[i].
		/// </summary>
		private List<BuildingPrices> pricesCrossSectionLayers;
		/// <summary>
		/// Running sums rebuilt by every FillDataGrid call and written into the sub-total and total
		/// columns.
		/// </summary>
		private JobPrices jobPricesTotal;
		private BuildingPrices buildingPricesTotal;
		/// <summary>
		/// Row handles kept so AddColumn can write one cell per row by column index.
		/// </summary>
		private DataGridViewRow totalRow;
		private DataGridViewRow depositRow;
		private DataGridViewRow taxRow;
		private DataGridViewRow buildingShippingRow;
		private DataGridViewRow insulationShippingRow;
		private DataGridViewRow totalWithDiscountAndShippingAndTaxRow;
		private DataGridViewRow extraItemsRow;
		private DataGridViewRow feesDiscountRow;
		private DataGridViewRow accessoriesRow;
		private DataGridViewRow doorsRow;
		private DataGridViewRow lineItemsRow;
		private DataGridViewRow buildingMaterialsTotalRow;
		private DataGridViewRow framesRow;
		private DataGridViewRow jambsAndHeadersRow;
		private DataGridViewRow purlinsGirtsAndEaveStrutsRow;
		private DataGridViewRow wallSheetingRow;
		private DataGridViewRow roofSheetingRow;
		private DataGridViewRow connectionPlatesRow;
		private DataGridViewRow anglesRow;
		private DataGridViewRow trimRow;
		private DataGridViewRow hardwareRow;
		private DataGridViewRow fastenersRow;
		private DataGridViewRow wallInsulationRow;
		private DataGridViewRow roofInsulationRow;
		private DataGridViewRow wallLinerRow;
		private DataGridViewRow roofLinerRow;
		private DataGridViewRow guttersAndDownSpoutsRow;
		private DataGridViewRow primaryFramesGalvanizedRow;
		private DataGridViewRow secondaryFramesGalvanizedRow;
		private DataGridViewRow adminFeesRow;
		private DataGridViewRow engineeringFeesRow;
		private DataGridViewRow detailingFeesRow;
		private DataGridViewRow foundationPlansFeesRow;
		private DataGridViewRow complexDesignFeesRow;
		private DataGridViewRow discountRow;

		/// <summary>
		/// Reads everything from jobPresentation.Job; jobSaver is used only when an edited BOM
		/// sheet is accepted.
		/// </summary>
		public JobPricesLayersForm(JobPresentation jobPresentation, IBusinessServer businessServer, IJobSaver jobSaver)
		{
			InitializeComponent();

			this.jobPresentation = jobPresentation;
			this.job = jobPresentation.Job;
			this.jobSaver = jobSaver;
			this.jobPricesLayers = job.JobQuote.JobPricesLayers;
			// Building materials totals are recomputed on every layer before first use so the
			// totals row matches its parts.
			this.buildingPricesLayers = job.GetAccumulatedBuildingsPricesLayers(job.CurrentVendor, true, true);
			this.pricesCrossSectionLayers = this.buildingPricesLayers;
			foreach (BuildingPrices buildingPrices in this.buildingPricesLayers)
			{
				buildingPrices.RecalculateBuildingMaterialsTotal();
			}

			// Setting the combo box's SelectedIndex here raises SelectedIndexChanged, which
			// reloads pricesCrossSectionLayers for the first item and fills the grid once already.
			InitPricingCrossSectionComboBox();

			// The grid is filled again below, so the rows use the 18-pixel height; AddRow copies
			// the template height into each row.
			this.dataGridView.RowTemplate.Height = 18;
			FillDataGrid();

			this.vendorToolStripComboBox.Visible = false;
		}

		/// <summary>
		/// Rebuilds the whole grid from the current layers. Columns are created first, then every
		/// row, so that AddColumn can write to any cell by column index.
		/// </summary>
		private void FillDataGrid()
		{
			this.dataGridView.SuspendLayout();
			this.dataGridView.Rows.Clear();
			this.dataGridView.Columns.Clear();

			// Create the columns.
			for (int i = 0; i < this.jobPricesLayers.Count; i++)
			{
				// A layer with a JobMarkup is a markup layer; any other layer is a cost layer.
				JobMarkup jobMarkup = this.jobPricesLayers[i].JobMarkup;
				bool isMarkupLayer = jobMarkup != null;
				
				// Insert a column with sub-totals.
				if (!isMarkupLayer && i > 0)
				{
					DataGridViewColumn totalColumn = CreateColumn();
					totalColumn.HeaderText = "Sub total";
					this.dataGridView.Columns.Add(totalColumn);
					this.totalColumns.Add(totalColumn);
				}

				// Add the column for the jobPricesLayer or markup.
				DataGridViewColumn column = CreateColumn();
				// Header numbers are one-based; the layer at i = 2 with a markup shows "3
				// (markup)".
				column.HeaderText = string.Format("{0} ({1})", i + 1, isMarkupLayer ? "markup" : "cost");
				if (isMarkupLayer)
				{
					// Markup columns get a green background and cost columns a red one, so the two
					// kinds stand apart.
					column.DefaultCellStyle.BackColor = Color.FromArgb(220, 255, 220);
				}
				else
				{
					column.DefaultCellStyle.BackColor = Color.FromArgb(255, 240, 240);
				}
				this.dataGridView.Columns.Add(column);
			}

			// Insert a column with the complete total.
			DataGridViewColumn completeTotalColumn = CreateColumn();
			completeTotalColumn.HeaderText = "Total";
			this.dataGridView.Columns.Add(completeTotalColumn);
			this.totalColumns.Add(completeTotalColumn);

			Color green = Color.Green;
			Color blue = Color.Blue;
			// Job-level rows are green and building-level rows are blue; this order is also the
			// row order in the printed HTML.
			this.totalRow = AddRow("Total (excluding discount, shipping and tax)", green);
			this.depositRow = AddRow("Deposit", green);
			this.taxRow = AddRow("Tax", green);
			this.buildingShippingRow = AddRow("Building shipping", green);
			this.insulationShippingRow = AddRow("Insulation shipping", green);
			this.discountRow = AddRow("Discount", green);
			this.totalWithDiscountAndShippingAndTaxRow = AddRow("Total (including discount, shipping and tax)", green);
			this.extraItemsRow = AddRow("Extra items", green);
			this.feesDiscountRow = AddRow("Fees discount", green);
			this.accessoriesRow = AddRow("Accessories", green);
			this.doorsRow = AddRow("Doors", green);
			this.lineItemsRow = AddRow("Line items", green);
			this.buildingMaterialsTotalRow = AddRow("Building materials total", blue);
			this.framesRow = AddRow("Frames (MBS)", blue);
			this.jambsAndHeadersRow = AddRow("Jambs & headers (MBS)", blue);
			this.purlinsGirtsAndEaveStrutsRow = AddRow("Purlins, girts & eave struts (MBS)", blue);
			this.wallSheetingRow = AddRow("Wall sheeting (MBS)", blue);
			this.roofSheetingRow = AddRow("Roof sheeting", blue);
			this.connectionPlatesRow = AddRow("Connection plates (MBS)", blue);
			this.anglesRow = AddRow("Angles (MBS)", blue);
			this.trimRow = AddRow("Trim (MBS)", blue);
			this.hardwareRow = AddRow("Hardware", blue);
			this.fastenersRow = AddRow("Fasteners (MBS)", blue);
			this.wallInsulationRow = AddRow("Wall insulation", blue);
			this.roofInsulationRow = AddRow("Roof insulation", blue);
			this.wallLinerRow = AddRow("Wall liner", blue);
			this.roofLinerRow = AddRow("Roof liner", blue);
			this.guttersAndDownSpoutsRow = AddRow("Gutters & downspouts", blue);
			this.primaryFramesGalvanizedRow = AddRow("Primary frames galvanized", blue);
			this.secondaryFramesGalvanizedRow = AddRow("Secondary frames galvanized", blue);
			this.adminFeesRow = AddRow("Administration fees", blue);
			this.engineeringFeesRow = AddRow("Engineering fees", blue);
			this.detailingFeesRow = AddRow("Detailing fees", blue);
			this.foundationPlansFeesRow = AddRow("Foundation plans fees", blue);
			this.complexDesignFeesRow = AddRow("Complex design fees", blue);
			
			// Totals start from fresh objects on every fill, so a rebuild for a new cross-section
			// does not carry sums over.
			this.jobPricesTotal = new JobPrices();
			this.buildingPricesTotal = new BuildingPrices();
			
			// layerIndex is the grid column index; it runs ahead of i by one for each sub-total
			// column inserted, matching the layout built above.
			int layerIndex = 0;
			for (int i = 0; i < this.buildingPricesLayers.Count; i++, layerIndex++)
			{
				JobPrices jobPrices = this.jobPricesLayers[i];
				BuildingPrices buildingPrices = this.pricesCrossSectionLayers[i];

				bool isMarkupLayer = jobPrices.JobMarkup != null;
				// The same rule as in the column loop, so the sub-total is written into the column
				// that was reserved for it, holding the sum of all earlier layers.
				if (!isMarkupLayer && i > 0)
				{
					this.buildingPricesTotal.RecalculateBuildingMaterialsTotal();
					AddColumn(layerIndex, this.jobPricesTotal, this.buildingPricesTotal, true);
					layerIndex++;
				}
				buildingPrices.RecalculateBuildingMaterialsTotal();

				AddColumn(layerIndex, jobPrices, buildingPrices, false);

				// The running totals are updated after the layer's own column, so each sub-total
				// column covers only the layers to its left.
				this.jobPricesTotal += jobPrices;
				this.buildingPricesTotal += buildingPrices;
				this.jobPricesTotal.OverrideSpecialFields(jobPrices);
				// Clones keep each snapshot fixed while the running totals keep growing.
				this.jobPricesSubTotals.Add((JobPrices)this.jobPricesTotal.Clone());
				this.buildingPricesSubTotals.Add((BuildingPrices)this.buildingPricesTotal.Clone());
			}
			// The final column gets the sum of every layer.
			this.buildingPricesTotal.RecalculateBuildingMaterialsTotal();
			AddColumn(layerIndex, this.jobPricesTotal, this.buildingPricesTotal, true);

			this.dataGridView.ResumeLayout();
		}

		/// <summary>
		/// Fills the cross-section choices; in JobPricingCrossSection, -2 stands for all and -1 for
		/// none.
		/// </summary>
		private void InitPricingCrossSectionComboBox()
		{
			// Add item to indicate that all buildings and mezzanines should be included in the pricing.
			this.pricingCrossSectionToolStripComboBox.Items.Add(new JobPricingCrossSection()
			{
				IncludeBuildingPrice = true,
				BuildingIndex = -2,
				MezzanineIndex = -2
			});

			// The mezzanine choices are offered only when at least one building has a mezzanine.
			bool hasMezzanines = false;
			foreach (JobBuilding jobBuilding in this.job.Buildings)
			{
				if (jobBuilding.Building.Mezzanines.Count > 0)
				{
					hasMezzanines = true;
					break;
				}
			}
			if (hasMezzanines)
			{
				// Add item to indicate that all buildings but no mezzanines
				// should be included in the pricing.
				this.pricingCrossSectionToolStripComboBox.Items.Add(new JobPricingCrossSection()
				{
					IncludeBuildingPrice = true,
					BuildingIndex = -2,
					MezzanineIndex = -1
				});
				// Add item to indicate that all mezzanines (but not the buildings themselves) should be included in the pricing.
				this.pricingCrossSectionToolStripComboBox.Items.Add(new JobPricingCrossSection()
					{
						IncludeBuildingPrice = false,
						BuildingIndex = -2,
						MezzanineIndex = -2
					});
				// Add item for each mezzanine, including information about the building it's part of.
				for (int b = 0; b < this.job.Buildings.Count; b++)
				{
					JobBuilding jobBuilding = this.job.Buildings[b];
					for (int m = 0; m < jobBuilding.Building.Mezzanines.Count; m++)
					{
						this.pricingCrossSectionToolStripComboBox.Items.Add(new JobPricingCrossSection()
						{
							IncludeBuildingPrice = false,
							BuildingIndex = b,
							MezzanineIndex = m
						});
					}
				}
			}

			// Selects "all buildings and mezzanines", which raises SelectedIndexChanged and
			// rebuilds the grid.
			this.pricingCrossSectionToolStripComboBox.SelectedIndex = 0;
		}

		/// <summary>
		/// Every column shows values with two decimals and thousands separators, right-aligned;
		/// 1234.5 shows as "1,234.50".
		/// </summary>
		private static DataGridViewColumn CreateColumn()
		{
			DataGridViewColumn column = new DataGridViewNumericUpDownColumn();
			column.DefaultCellStyle.Format = "#,###.00";
			DataGridViewNumericUpDownCell template = new DataGridViewNumericUpDownCell();
			template.DecimalPlaces = 2;
			template.ThousandsSeparator = true;
			column.CellTemplate = template;
			column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
			return column;
		}

		/// <summary>
		/// Writes one layer, sub-total or total into grid column layerIndex, then sets tooltips.
		/// Every row's cell must be written before the tooltip loop, because that loop unboxes cell
		/// values as decimal.
		/// </summary>
		private void AddColumn(int layerIndex, JobPrices jobPrices, BuildingPrices buildingPrices, bool isTotal)
		{
			JobMarkup jobMarkup = jobPrices.JobMarkup;
			this.totalRow.Cells[layerIndex].Value = jobPrices.Total;
			this.depositRow.Cells[layerIndex].Value = jobPrices.Deposit;
			this.taxRow.Cells[layerIndex].Value = jobPrices.Tax;
			this.buildingShippingRow.Cells[layerIndex].Value = jobPrices.BuildingShipping;
			this.insulationShippingRow.Cells[layerIndex].Value = jobPrices.InsulationShipping;
			this.discountRow.Cells[layerIndex].Value = jobPrices.Discount;
			this.totalWithDiscountAndShippingAndTaxRow.Cells[layerIndex].Value =
				jobPrices.TotalWithDiscountAndShippingAndTax;
			this.extraItemsRow.Cells[layerIndex].Value = jobPrices.ExtraItems;
			this.feesDiscountRow.Cells[layerIndex].Value = jobPrices.FeesDiscount;
			this.accessoriesRow.Cells[layerIndex].Value = jobPrices.Accessories;
			this.doorsRow.Cells[layerIndex].Value = buildingPrices.Doors;
			this.lineItemsRow.Cells[layerIndex].Value = jobPrices.LineItems;
			this.buildingMaterialsTotalRow.Cells[layerIndex].Value = buildingPrices.BuildingMaterialsTotal;
			this.framesRow.Cells[layerIndex].Value = buildingPrices.Frames;
			this.jambsAndHeadersRow.Cells[layerIndex].Value = buildingPrices.JambsAndHeaders;
			this.purlinsGirtsAndEaveStrutsRow.Cells[layerIndex].Value = buildingPrices.PurlinsGirtsAndEaveStruts;
			this.wallSheetingRow.Cells[layerIndex].Value = buildingPrices.WallSheeting;
			this.roofSheetingRow.Cells[layerIndex].Value = buildingPrices.RoofSheeting;
			this.connectionPlatesRow.Cells[layerIndex].Value = buildingPrices.ConnectionPlates;
			this.anglesRow.Cells[layerIndex].Value = buildingPrices.Angles;
			this.trimRow.Cells[layerIndex].Value = buildingPrices.Trim;
			this.hardwareRow.Cells[layerIndex].Value = buildingPrices.Hardware;
			this.fastenersRow.Cells[layerIndex].Value = buildingPrices.Fasteners;
			// The insulation rows fall back to the second insulation figure when the first is
			// zero.
			this.wallInsulationRow.Cells[layerIndex].Value = buildingPrices.WallInsulation != 0 ?
				buildingPrices.WallInsulation : buildingPrices.WallInsulation2;
			this.roofInsulationRow.Cells[layerIndex].Value = buildingPrices.RoofInsulation != 0 ?
				buildingPrices.RoofInsulation : buildingPrices.RoofInsulation2;
			this.wallLinerRow.Cells[layerIndex].Value = buildingPrices.WallLiner;
			this.roofLinerRow.Cells[layerIndex].Value = buildingPrices.RoofLiner;
			this.guttersAndDownSpoutsRow.Cells[layerIndex].Value = buildingPrices.GuttersAndDownSpouts;
			this.primaryFramesGalvanizedRow.Cells[layerIndex].Value = buildingPrices.PrimaryFramesGalvanized;
			this.secondaryFramesGalvanizedRow.Cells[layerIndex].Value = buildingPrices.SecondaryFramesGalvanized;
			this.adminFeesRow.Cells[layerIndex].Value = buildingPrices.AdminFees;
			this.engineeringFeesRow.Cells[layerIndex].Value = buildingPrices.EngineeringFees;
			this.detailingFeesRow.Cells[layerIndex].Value = buildingPrices.DetailingFees;
			this.foundationPlansFeesRow.Cells[layerIndex].Value = buildingPrices.FoundationPlansFees;
			this.complexDesignFeesRow.Cells[layerIndex].Value = buildingPrices.ComplexDesignFees;

			// Calculate the percentages of the markup relative to the preceding cost columns.
			int lastPrecedingColumnIndex = layerIndex - 1;
			if (isTotal)
			{
				lastPrecedingColumnIndex = 0;
			}
			
			// At column 0 there is nothing to compare with, so those cells get no percentage
			// tooltip.
			if (lastPrecedingColumnIndex >= 0)
			{
				foreach (DataGridViewRow dataGridViewRow in this.dataGridView.Rows)
				{
					DataGridViewCell cell = dataGridViewRow.Cells[layerIndex];
					// Only markup and total columns get a percentage; cost columns show "N.A.".
					if (jobMarkup != null || isTotal)
					{
						decimal precedingCost = 0;
						for (int c = 0; c <= lastPrecedingColumnIndex; c++)
						{
							// Sub-total columns are skipped so earlier sums are not counted twice;
							// earlier markup columns do count as cost.
							bool isTotalColumn = this.totalColumns.Contains(this.dataGridView.Columns[c]);
							if (!isTotalColumn)
							{
								precedingCost += (decimal)dataGridViewRow.Cells[c].Value;
							}
						}
						if (precedingCost != 0)
						{
							decimal markup;
							if (isTotal)
							{
								// A total column's tooltip shows how far the total is above the
								// base cost: base 1000 and total 1300 give 300 / 1000 = "30.0 %".
								markup = (decimal)cell.Value -
								         precedingCost;
							}
							else
							{
								// A markup column's value is already the markup: 200 over a
								// preceding cost of 1000 gives "20.0 %".
								markup = (decimal)cell.Value;
							}
							double markupFraction = (double)(markup / precedingCost);
							double markupPercentage = 100 * markupFraction;
							cell.ToolTipText = markupPercentage.ToString("0.0") + " %";
						}
						else
						{
							// A preceding cost of zero would divide by zero, so "? %" is shown.
							cell.ToolTipText = "? %";
						}
					}
					else
					{
						cell.ToolTipText = "N.A.";
					}
				}
			}

			// The deposit, discount and tax tooltips show the markup's configured fractions rather
			// than ratios of cell values.
			DataGridViewCell depositCell = this.depositRow.Cells[layerIndex];
			if (jobMarkup != null)
			{
				depositCell.ToolTipText = GetPercentageStringFromFraction(jobMarkup.DepositFraction);
			}
			else
			{
				depositCell.ToolTipText = "N.A.";
			}

			DataGridViewCell discountCell = this.discountRow.Cells[layerIndex];
			if (jobMarkup != null)
			{
				discountCell.ToolTipText = GetPercentageStringFromFraction(jobMarkup.DiscountFraction);
			}
			else
			{
				discountCell.ToolTipText = "N.A.";
			}

			DataGridViewCell taxCell = this.taxRow.Cells[layerIndex];
			if (jobMarkup != null)
			{
				taxCell.ToolTipText = GetPercentageStringFromFraction(jobMarkup.TaxFraction);
			}
			else
			{
				taxCell.ToolTipText = "N.A.";
			}
		}

		/// <summary>
		/// A fraction of 0.075 gives "7.5 %".
		/// </summary>
		private static string GetPercentageStringFromFraction(double fraction)
		{
			return (100 * fraction).ToString("0.0") + " %";
		}

		/// <summary>
		/// The row takes the grid's current template height, and its header holds the label. The
		/// row is fetched back through the grid's indexer, so callers get the row as the grid holds
		/// it.
		/// </summary>
		private DataGridViewRow AddRow(string rowName, Color foreColor)
		{
			DataGridViewRow dataGridViewRow = new DataGridViewRow();
			dataGridViewRow.HeaderCell.Style.ForeColor = foreColor;
			dataGridViewRow.DefaultCellStyle.ForeColor = foreColor;
			dataGridViewRow.Height = this.dataGridView.RowTemplate.Height;
			dataGridViewRow.HeaderCell.Value = rowName;
			this.dataGridView.Rows.Add(dataGridViewRow);
			return this.dataGridView.Rows[this.dataGridView.Rows.Count - 1];
		}

		/// <summary>
		/// The BOM sheet is built into a modal rich-text window. Any exception while building or
		/// showing it is reported through FormUtil instead of escaping the handler.
		/// </summary>
		private void showBomSheetToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				using (var rtfForm = new RichTextBoxForm("BOM sheet"))
				{
					rtfForm.SaveToFileRequested += this.rtfForm_SaveToFileRequested;
					
					CreateBomSheet(rtfForm);
					
					rtfForm.ShowDialog();
				}
			}
			catch (Exception ex)
			{
				FormUtil.ShowExceptionInfo(ex, this.jobPresentation);
			}
		}

		/// <summary>
		/// Opens the BOM sheet editor with figures taken from the base cost layer and the root
		/// dealer total. On OK it saves the edits, or clears the BOM sheet when every value is
		/// empty, and then saves the job. Cancel changes nothing.
		/// </summary>
		private void editBOMSheetToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			JobPrices jobBaseCost = this.jobPricesLayers[0];
			BuildingPrices buildingBaseCost = this.buildingPricesLayers[0];
			JobPrices totalLayer = GetRootDealerJobPricesTotal();
			decimal vendorJobMaterialsTotalCost = GetVendorJobMaterialsTotalCost(jobBaseCost, buildingBaseCost);
			decimal insulationTotal = buildingBaseCost.GetInsulationTotal();

			using (var bomSheetEditor = new BomSheetEditor(this.job,
				totalLayer.TotalWithDiscountAndShippingAndTax, vendorJobMaterialsTotalCost,
				jobBaseCost.BuildingShipping, insulationTotal, jobBaseCost.InsulationShipping,
				 buildingBaseCost.EngineeringFees, totalLayer.Tax))
			{
				DialogResult dialogResult = bomSheetEditor.ShowDialog();
				if (dialogResult == DialogResult.OK)
				{
					if (bomSheetEditor.HasNonEmptyValues)
					{
						if (this.job.BomSheet == null)
						{
							this.job.BomSheet = new BomSheet();
						}
						bomSheetEditor.DataSave(this.job.BomSheet);
					}
					else
					{
						this.job.BomSheet = null;
					}
					this.jobSaver.SaveJob(true);
				}
			}
		}

		/// <summary>
		/// Writes the BOM sheet text. The job-level figures come from the first layer, and the
		/// quoted price and tax come from the root dealer sub-total.
		/// </summary>
		private void CreateBomSheet(RichTextBoxForm rtfForm)
		{
			JobPrices jobBaseCost = this.jobPricesLayers[0];
			BuildingPrices buildingBaseCost = this.buildingPricesLayers[0];
			JobPrices totalLayer = GetRootDealerJobPricesTotal();
			decimal vendorJobMaterialsTotalCost = GetVendorJobMaterialsTotalCost(jobBaseCost, buildingBaseCost);
			decimal insulationTotal = buildingBaseCost.GetInsulationTotal();
			decimal oldInsulationTotal = buildingBaseCost.GetOldInsulationTotal();

			// A 200-pixel tab stop lines up the value after each "label:\t" pair.
			rtfForm.RichTextBox.SelectionTabs = new[] {200};
			rtfForm.RichTextBox.SelectionFont = new Font("Arial", 16, FontStyle.Bold);
			rtfForm.RichTextBox.AppendText("BOM SHEET for job " + this.job.JobNumber);

			// The position is recorded after the title, so that only the lines below it get the
			// 14-point regular font.
			var start = rtfForm.RichTextBox.TextLength;

			AppendLine(rtfForm.RichTextBox, string.Empty);
			AppendLine(rtfForm.RichTextBox, string.Empty);
			AppendLine(rtfForm.RichTextBox, "Quoted Price:\t" + GetPriceString(totalLayer.TotalWithDiscountAndShippingAndTax));
			// The building BOM is the vendor materials total minus the old insulation total, while
			// the insulation lines use the current insulation total.
			AppendLine(rtfForm.RichTextBox, "Bld. BOM:\t" + GetPriceString(vendorJobMaterialsTotalCost - oldInsulationTotal));
			AppendLine(rtfForm.RichTextBox, "Building (only) Freight:\t" + GetPriceString(jobBaseCost.BuildingShipping));
			// Doors and engineering cost come from a saved BOM sheet, and are 0 when the job has
			// none.
			AppendLine(rtfForm.RichTextBox, "Doors:\t" + GetPriceString((this.job.BomSheet == null ? 0 : this.job.BomSheet.DoorsCost)));
			AppendLine(rtfForm.RichTextBox, "Insulation:\t" + GetPriceString(insulationTotal));
			AppendLine(rtfForm.RichTextBox, "Insulation Freight:\t" + GetPriceString(jobBaseCost.InsulationShipping));
			AppendLine(rtfForm.RichTextBox, "Insulation including freight:\t" + GetPriceString(insulationTotal + jobBaseCost.InsulationShipping));
			AppendLine(rtfForm.RichTextBox, "Eng (customer):\t" + GetPriceString(buildingBaseCost.EngineeringFees));
			AppendLine(rtfForm.RichTextBox, "Eng (Contoso):\t" + GetPriceString((this.job.BomSheet == null ? 0 : this.job.BomSheet.TrueEngineeringCost)));
			AppendLine(rtfForm.RichTextBox, "Tax:\t" + GetPriceString(totalLayer.Tax));
			AppendLine(rtfForm.RichTextBox, "Other:\t");
			AppendLine(rtfForm.RichTextBox, string.Empty);
			AppendLine(rtfForm.RichTextBox, "Dealer:\t" + this.job.SalesPerson.Employer.Name);
			AppendLine(rtfForm.RichTextBox, "Job #:\t" + this.job.JobNumber);
			AppendLine(rtfForm.RichTextBox, "Job name:\t" + job.EffectiveProjectName);
			AppendLine(rtfForm.RichTextBox, "Revision:\t" + this.job.Revision);
			AppendLine(rtfForm.RichTextBox, "Revision date:\t" + this.job.ValidStart.ToLocalTime());
			string companyTypeString;
			// Maps the dealer's company type to a label: Dealer shows as "Retail", DealerReseller
			// as "Dealer", PrivateContractor as "Private label", and any other type as "UNKNOWN".
			switch (this.job.SalesPerson.Employer.Type)
			{
				case CompanyType.Dealer:
					companyTypeString = "Retail";
					break;
				case CompanyType.DealerReseller:
					companyTypeString = "Dealer";
					break;
				case CompanyType.PrivateContractor:
					companyTypeString = "Private label";
					break;
				default:
					companyTypeString = "UNKNOWN";
					break;
			}
			AppendLine(rtfForm.RichTextBox, "Type:\t" + companyTypeString);

			rtfForm.RichTextBox.Select(start, rtfForm.RichTextBox.TextLength - start);
			rtfForm.RichTextBox.SelectionFont = new Font("Arial", 14, FontStyle.Regular);

			// Clears the selection so the window opens with the caret at the start.
			rtfForm.RichTextBox.Select(0, 0);
		}

		/// <summary>
		/// Vendor materials cost is building materials plus accessories plus line items, all from
		/// the base layer.
		/// </summary>
		private static decimal GetVendorJobMaterialsTotalCost(JobPrices jobBaseCost, BuildingPrices buildingBaseCost)
		{
			return buildingBaseCost.BuildingMaterialsTotal +
				   jobBaseCost.Accessories +
				   jobBaseCost.LineItems;
		}

		/// <summary>
		/// Picks a running sub-total by the number of layers. With 3 layers it returns index 2, the
		/// sum of all three. With more than 3 it returns index 1, the sum of the first two. With
		/// fewer than 3 it throws.
		/// </summary>
		private JobPrices GetRootDealerJobPricesTotal()
		{
			int totalsIndex;
			if (this.jobPricesLayers.Count == 3)
			{
				// Exported job.
				totalsIndex = 2;
			}
			else if (this.jobPricesLayers.Count > 3)
			{
				// Imported job.
				totalsIndex = 1;
			}
			else
			{
				throw new Exception("Unexpected number of prices layers.");
			}

			return this.jobPricesSubTotals[totalsIndex];
		}

		/// <summary>
		/// The sender is the RichTextBoxForm raising the event. The suggested name is built from
		/// the job number and revision, and the text is saved as RTF.
		/// </summary>
		private void rtfForm_SaveToFileRequested(object sender, EventArgs e)
		{
			RichTextBoxForm rtfForm = (RichTextBoxForm)sender;
			using (SaveFileDialog saveFileDialog = new SaveFileDialog())
			{
				saveFileDialog.FileName = "BomSheet_" + this.job.JobNumber + "_" + this.job.Revision + ".rtf";
				if (saveFileDialog.ShowDialog() == DialogResult.OK)
				{
					rtfForm.RichTextBox.SaveFile(saveFileDialog.FileName);
				}
			}
		}

		/// <summary>
		/// "c" formats as currency in the current culture.
		/// </summary>
		private string GetPriceString(decimal price)
		{
			return price.ToString("c");
		}

		/// <summary>
		/// Appends text followed by a CRLF line break.
		/// </summary>
		private void AppendLine(RichTextBox richTextBox, string line)
		{
			richTextBox.AppendText(line);
			richTextBox.AppendText("\r\n");
		}

		private void AppendLine(StringBuilder report, string line)
		{
			report.Append(line);
			report.Append("\r\n");
		}

		/// <summary>
		/// Shows the grid as HTML in a modal browser window.
		/// </summary>
		private void printToolStripMenuItem_Click(object sender, EventArgs e)
		{
			using (WebBrowserForm webBrowserForm = new WebBrowserForm())
			{
				webBrowserForm.Text = "Job prices";
				webBrowserForm.WebBrowser.DocumentText = GetPricingHtml();
				webBrowserForm.ShowDialog();
			}
		}

		/// <summary>
		/// Builds an HTML table from the grid as it stands: the column headers, then one row per
		/// grid row with its label and values.
		/// </summary>
		private string GetPricingHtml()
		{
			StringBuilder result = new StringBuilder();

			string lineSeparator = Environment.NewLine;

			result.Append("<html>" + lineSeparator);
			result.Append("<head>" + lineSeparator);
			result.Append("<style type=\"text/css\">" + lineSeparator);
			result.Append("p,table,li {" + lineSeparator);
			result.Append("font-family: Tahoma, arial, 'sans serif';" + lineSeparator);
			result.Append("font-size: 9pt;" + lineSeparator);
			result.Append("}" + lineSeparator);
			result.Append("h1 {" + lineSeparator);
			result.Append("font-family: Tahoma, arial, 'sans serif';" + lineSeparator);
			result.Append("font-size: 11pt;" + lineSeparator);
			result.Append("color:#804040;" + lineSeparator);
			result.Append("}" + lineSeparator);
			result.Append("th.money { padding-left:10px; text-align:right; }" + lineSeparator);
			result.Append("td.money { padding-left:10px; text-align:right; }" + lineSeparator);
			result.Append("</style>" + lineSeparator);
			result.Append("</head>" + lineSeparator);
			result.Append("<body>" + lineSeparator);

			result.Append("<h1>Prices for job " + this.job.JobNumber +
				", revision: " + this.job.Revision +
				", dealer: " + this.job.SalesPerson.Employer.Name +
				", creation date: " + this.job.CreateDate.ToLocalTime() +
				", revision date: " + this.job.ValidStart.ToLocalTime() +
				"</h1>" + lineSeparator);

			result.Append(" <table>" + lineSeparator);
			result.Append("   <th></th>");
			foreach (DataGridViewColumn column in this.dataGridView.Columns)
			{
				result.Append("  <th class=\"money\">" + column.HeaderText + "</th>" + lineSeparator);
			}
			foreach (DataGridViewRow row in this.dataGridView.Rows)
			{
				result.Append("  <tr>" + lineSeparator);
				result.Append("    <td>" + row.HeaderCell.Value + "</td>");
				foreach (DataGridViewCell cell in row.Cells)
				{
					// Convert.ToDecimal turns a null cell into 0, and unlike the grid's format,
					// zero prints as "0.00".
					result.Append("    <td class=\"money\">" + Convert.ToDecimal(cell.Value).ToString("#,##0.00") +
						"</td>");
				}
				result.Append("  </tr>" + lineSeparator);
			}
			result.Append(" </table>" + lineSeparator);

			result.Append("</body>" + lineSeparator);
			result.Append("</html>" + lineSeparator);

			return result.ToString();
		}

		/// <summary>
		/// Runs on every selection change, including the one set during construction. It reloads
		/// the building layers for the chosen cross-section and rebuilds the whole grid.
		/// </summary>
		private void pricingCrossSectionToolStripComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			JobPricingCrossSection jobPricingCrossSection =
				(JobPricingCrossSection)this.pricingCrossSectionToolStripComboBox.SelectedItem;
			if (jobPricingCrossSection != null)
			{
				this.pricesCrossSectionLayers = this.job.GetAccumulatedBuildingsPricesLayers(this.job.CurrentVendor,
																							 jobPricingCrossSection.
																							 IncludeBuildingPrice,
																							 jobPricingCrossSection.
																							 BuildingIndex,
																							 jobPricingCrossSection.
																							 MezzanineIndex);
				FillDataGrid();
			}
		}

		/// <summary>
		/// One combo-box choice of which buildings and mezzanines to price. An index of -2 means
		/// all, -1 means none, and 0 or more picks one by zero-based position.
		/// </summary>
		public class JobPricingCrossSection
		{
			private bool includeBuildingPrice;
			private int buildingIndex;
			private int mezzanineIndex;

			public bool IncludeBuildingPrice
			{
				get { return this.includeBuildingPrice; }
				set { this.includeBuildingPrice = value; }
			}

			public int BuildingIndex
			{
				get { return this.buildingIndex; }
				set { this.buildingIndex = value; }
			}

			public int MezzanineIndex
			{
				get { return this.mezzanineIndex; }
				set { this.mezzanineIndex = value; }
			}

			/// <summary>
			/// Produces the text the combo box shows. For example, (true, -2, -2) gives "All
			/// buildings, all mezzanines", (true, -2, -1) gives "All buildings", (false, -2, -2)
			/// gives "All mezzanines", and (false, 0, 1) gives "Building 1, mezzanine 2".
			/// </summary>
			public override string ToString()
			{
				StringBuilder result = new StringBuilder();

				if (this.buildingIndex == -2)
				{
					// With all buildings chosen but building prices left out, nothing is written,
					// so the mezzanine part leads.
					if (this.includeBuildingPrice)
					{
						result.Append("All buildings");
					}
				}
				else if (this.buildingIndex != -1)
				{
					result.Append("Building " + (this.buildingIndex + 1));
				}

				if (this.mezzanineIndex == -2)
				{
					// The comma form is used only when something was already written.
					result.Append(result.Length > 0 ? ", all mezzanines" : "All mezzanines");
				}
				else if (this.mezzanineIndex != -1)
				{
					result.Append(result.Length > 0 ? (", mezzanine " + (this.mezzanineIndex + 1)) :
					                                  ("Mezzanine " + (this.mezzanineIndex + 1)));
				}
				return result.ToString();
			}
		}
	}
}
