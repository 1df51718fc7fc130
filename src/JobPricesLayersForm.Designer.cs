namespace DORVERIO.Internal
{
	partial class JobPricesLayersForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JobPricesLayersForm));
			this.dataGridView = new System.Windows.Forms.DataGridView();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.showBomSheetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editBOMSheetToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.vendorToolStripComboBox = new System.Windows.Forms.ToolStripComboBox();
			this.pricingCrossSectionToolStripComboBox = new System.Windows.Forms.ToolStripComboBox();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
			this.menuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// dataGridView
			// 
			this.dataGridView.AllowUserToAddRows = false;
			this.dataGridView.AllowUserToDeleteRows = false;
			this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridView.Location = new System.Drawing.Point(0, 27);
			this.dataGridView.Name = "dataGridView";
			this.dataGridView.ReadOnly = true;
			this.dataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
			this.dataGridView.RowTemplate.Height = 20;
			this.dataGridView.Size = new System.Drawing.Size(992, 674);
			this.dataGridView.TabIndex = 0;
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.showBomSheetToolStripMenuItem,
			this.editBOMSheetToolStripMenuItem,
			this.printToolStripMenuItem,
			this.vendorToolStripComboBox,
			this.pricingCrossSectionToolStripComboBox});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(992, 27);
			this.menuStrip1.TabIndex = 1;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// showBomSheetToolStripMenuItem
			// 
			this.showBomSheetToolStripMenuItem.Image = global::DORVERIO.Internal.Properties.Resources.Document16;
			this.showBomSheetToolStripMenuItem.Name = "showBomSheetToolStripMenuItem";
			this.showBomSheetToolStripMenuItem.Size = new System.Drawing.Size(125, 23);
			this.showBomSheetToolStripMenuItem.Text = "Show BOM sheet";
			this.showBomSheetToolStripMenuItem.Click += new System.EventHandler(this.showBomSheetToolStripMenuItem_Click);
			// 
			// editBOMSheetToolStripMenuItem
			// 
			this.editBOMSheetToolStripMenuItem.Image = global::DORVERIO.Internal.Properties.Resources.EditInformation16;
			this.editBOMSheetToolStripMenuItem.Name = "editBOMSheetToolStripMenuItem";
			this.editBOMSheetToolStripMenuItem.Size = new System.Drawing.Size(116, 23);
			this.editBOMSheetToolStripMenuItem.Text = "Edit BOM sheet";
			this.editBOMSheetToolStripMenuItem.Click += new System.EventHandler(this.editBOMSheetToolStripMenuItem_Click);
			// 
			// printToolStripMenuItem
			// 
			this.printToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.printToolStripMenuItem.Image = global::DORVERIO.Internal.Properties.Resources.Print16;
			this.printToolStripMenuItem.Name = "printToolStripMenuItem";
			this.printToolStripMenuItem.Size = new System.Drawing.Size(28, 23);
			this.printToolStripMenuItem.Text = "Print";
			this.printToolStripMenuItem.Click += new System.EventHandler(this.printToolStripMenuItem_Click);
			// 
			// vendorToolStripComboBox
			// 
			this.vendorToolStripComboBox.Name = "vendorToolStripComboBox";
			this.vendorToolStripComboBox.Size = new System.Drawing.Size(121, 23);
			// 
			// pricingCrossSectionToolStripComboBox
			// 
			this.pricingCrossSectionToolStripComboBox.Name = "pricingCrossSectionToolStripComboBox";
			this.pricingCrossSectionToolStripComboBox.Size = new System.Drawing.Size(220, 23);
			this.pricingCrossSectionToolStripComboBox.SelectedIndexChanged += new System.EventHandler(this.pricingCrossSectionToolStripComboBox_SelectedIndexChanged);
			// 
			// JobPricesLayersForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(992, 701);
			this.Controls.Add(this.dataGridView);
			this.Controls.Add(this.menuStrip1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.menuStrip1;
			this.Name = "JobPricesLayersForm";
			this.Text = "Job prices layers inspector";
			((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.DataGridView dataGridView;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem showBomSheetToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem editBOMSheetToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem printToolStripMenuItem;
		private System.Windows.Forms.ToolStripComboBox vendorToolStripComboBox;
		private System.Windows.Forms.ToolStripComboBox pricingCrossSectionToolStripComboBox;
	}
}
