/*
 * Shows one job as a tree on the right, while the property grid on the left shows whatever object
 * the selected node's Tag holds. The tree covers the job, its customer, the sales person with the
 * employer's parent chain, the quotes, vendors, buildings, mezzanines, price layers and file
 * trees. The constructor builds the whole tree once through InitializeTree and its Create/Add
 * helpers, then expands everything except file nodes. Right-clicking a file node offers Show File.
 * That item and a double-click both go through OpenFileNode, which acts only on a selected node
 * that is a file rather than a directory.
 */
using System;
using System.Windows.Forms;
using MBD.Data.Business;
using MBD.Data;
using WW.Windows.Forms;
using WW;

namespace DORVERIO.Internal
{
    public partial class JobTreeForm : Form
    {
        /// <summary>
        /// The job the tree shows; it is set once in the constructor before InitializeTree reads
        /// it.
        /// </summary>
        private Job job;

        public JobTreeForm(Job job)
        {
            // InitializeComponent must run first, because InitializeTree adds nodes to treeView,
            // which it creates.
            InitializeComponent();
            this.job = job;
            this.InitializeTree();
        }

        /// <summary>
        /// Builds every node under a single job root, and each node's Tag holds the object it
        /// labels so AfterSelect can hand it to the property grid. Customer, SalesPerson,
        /// VendorJobQuoteDictionary and Buildings are read without null checks, so they must be
        /// set.
        /// </summary>
        private void InitializeTree()
        {
            TreeNode jobNode = new TreeNode("Job " + this.job.JobNumber);
            jobNode.Tag = this.job;
            this.treeView.Nodes.Add(jobNode);
            // The root is made the selected node, so the grid starts on the job itself.
            this.treeView.SelectedNode = jobNode;

            TreeNode customerNode = new TreeNode("Customer: " + this.job.Customer.FullName);
            customerNode.Tag = this.job.Customer;
            jobNode.Nodes.Add(customerNode);

            TreeNode salesPersonNode = new TreeNode("Sales person: " + this.job.SalesPerson.FullName);
            salesPersonNode.Tag = this.job.SalesPerson;
            jobNode.Nodes.Add(salesPersonNode);

            // Walks the employer's Parent chain and nests each company under the previous one.
            // Example: employer A with parent B, where B has no parent, gives Sales person, then
            // Company A, then Company B inside A. The loop ends when Parent is null.
            TreeNode parentCompanyNode = salesPersonNode;
            CompanyT parentCompany = this.job.SalesPerson.Employer;
            while (parentCompany != null)
            {
                TreeNode companyNode = new TreeNode("Company " + parentCompany.Name);
                companyNode.Tag = parentCompany;
                parentCompanyNode.Nodes.Add(companyNode);
                this.AddCompanyNodes(companyNode, parentCompany);
                parentCompany = parentCompany.Parent;
                // The company node just added becomes the parent for the next, higher company.
                parentCompanyNode = companyNode;
            }

            // The sales person's own markups are added after the company chain, so they follow the
            // employer node among the sales person's children. Each is added only when it is set.
            if (this.job.SalesPerson.IncomingJobMarkup != null)
            {
                TreeNode incomingJobMarkupNode = new TreeNode("Incoming job markup");
                incomingJobMarkupNode.Tag = this.job.SalesPerson.IncomingJobMarkup;
                salesPersonNode.Nodes.Add(incomingJobMarkupNode);
            }

            if (this.job.SalesPerson.IncomingBuildingMarkup != null)
            {
                TreeNode incomingBuildingMarkupNode = new TreeNode("Incoming building markup");
                incomingBuildingMarkupNode.Tag = this.job.SalesPerson.IncomingBuildingMarkup;
                salesPersonNode.Nodes.Add(incomingBuildingMarkupNode);
            }
            if (this.job.SalesPerson.OutgoingJobMarkup != null)
            {
                TreeNode outgoingJobMarkupNode = new TreeNode("Outgoing job markup");
                outgoingJobMarkupNode.Tag = this.job.SalesPerson.OutgoingJobMarkup;
                salesPersonNode.Nodes.Add(outgoingJobMarkupNode);
            }

            if (this.job.SalesPerson.OutgoingBuildingMarkup != null)
            {
                TreeNode outgoingBuildingMarkupNode = new TreeNode("Outgoing building markup");
                outgoingBuildingMarkupNode.Tag = this.job.SalesPerson.OutgoingBuildingMarkup;
                salesPersonNode.Nodes.Add(outgoingBuildingMarkupNode);
            }

            // The job's own quote comes before the vendor quotes; each vendor then gets a node
            // with its quote beneath it.
            if (this.job.JobQuote != null)
            {
                jobNode.Nodes.Add(CreateJobQuoteNode(this.job.JobQuote));
            }

            if (this.job.VendorJobQuoteDictionary.Count > 0)
            {
                foreach (Vendor vendor in this.job.VendorJobQuoteDictionary.Keys)
                {
                    TreeNode vendorNode = new TreeNode("Vendor: " + vendor.Name);
                    vendorNode.Tag = vendor;
                    jobNode.Nodes.Add(vendorNode);
                    JobQuote jobQuote = this.job.VendorJobQuoteDictionary[vendor];
                    vendorNode.Nodes.Add(CreateJobQuoteNode(jobQuote));
                }
            }

            // Counting starts at 1, so labels read Job building 1, Job building 2 and so on, in
            // the order of Buildings.
            int buildingIndex = 1;
            foreach (JobBuilding jobBuilding in this.job.Buildings)
            {
                TreeNode jobBuildingNode = new TreeNode("Job building " + buildingIndex);
                jobBuildingNode.Tag = jobBuilding;
                jobNode.Nodes.Add(jobBuildingNode);

                // Every building gets a design directory, materials and price layers node, even
                // when the directory is null, in which case CreateFileNode labels it null.
                jobBuildingNode.Nodes.Add(CreateFileNode("Design directory", jobBuilding.DesignDirectory));
                jobBuildingNode.Nodes.Add(CreateBuildingMaterialsNode(jobBuilding.BuildingMaterials));
                jobBuildingNode.Nodes.Add(CreateBuildingPricesLayersNode(jobBuilding.BuildingPricesLayers));

                if (jobBuilding.VendorBuildingPricesDictionary.Count > 0)
                {
                    foreach (Vendor vendor in jobBuilding.VendorBuildingPricesDictionary.Keys)
                    {
                        TreeNode vendorNode = new TreeNode("Vendor: " + vendor.Name);
                        vendorNode.Tag = vendor;
                        jobBuildingNode.Nodes.Add(vendorNode);

                        JobBuildingVendorPrices jobBuildingVendorPrices = jobBuilding.VendorBuildingPricesDictionary[vendor];
                        vendorNode.Nodes.Add(CreateFileNode("Design directory", jobBuildingVendorPrices.DesignDirectory));
                        vendorNode.Nodes.Add(CreateBuildingMaterialsNode(jobBuildingVendorPrices.BuildingMaterials));
                        vendorNode.Nodes.Add(CreateBuildingPricesLayersNode(jobBuildingVendorPrices.BuildingPricesLayers));

                        // Pairs the vendor's mezzanine prices with the building's mezzanines by
                        // position: the n-th price entry is shown with Mezzanines[n]. Both
                        // collections must therefore be in the same order, and the price
                        // collection no longer than Mezzanines.
                        int mezzanineIndex = 0;
                        foreach (JobMezzanineVendorPrices buildingMezzanineVendorPrices in jobBuildingVendorPrices.JobMezzanineVendorPricesCollection)
                        {
                            // Each price entry gets a node that holds the matching Mezzanine
                            // itself, plus the entry's own directory, materials and price layers.
                            TreeNode mezzanineNode = new TreeNode("Mezzanine prices");
                            mezzanineNode.Tag = buildingMezzanineVendorPrices;

                            Mezzanine mezzanine = jobBuilding.Building.Mezzanines[mezzanineIndex];
                            TreeNode mezzanineBuildingNode = new TreeNode("Mezzanine");
                            mezzanineBuildingNode.Tag = mezzanine;
                            mezzanineNode.Nodes.Add(mezzanineBuildingNode);

                            mezzanineNode.Nodes.Add(CreateFileNode("Design directory", buildingMezzanineVendorPrices.DesignDirectory));
                            mezzanineNode.Nodes.Add(CreateBuildingMaterialsNode(buildingMezzanineVendorPrices.BuildingMaterials));
                            mezzanineNode.Nodes.Add(CreateBuildingPricesLayersNode(buildingMezzanineVendorPrices.BuildingPricesLayers));

                            vendorNode.Nodes.Add(mezzanineNode);
                            mezzanineIndex++;
                        }
                    }
                }

                // The building's mezzanines are also listed directly under the building,
                // independent of any vendor.
                foreach (Mezzanine mezzanine in jobBuilding.Building.Mezzanines)
                {
                    TreeNode mezzanineNode = new TreeNode("Mezzanine");
                    mezzanineNode.Tag = mezzanine;
                    jobBuildingNode.Nodes.Add(mezzanineNode);
                }

                buildingIndex++;
            }

            // Expanding many nodes is wrapped in SuspendLayout and ResumeLayout so the tree lays
            // out once at the end.
            this.treeView.SuspendLayout();
            foreach (TreeNode node in this.treeView.Nodes)
            {
                this.ExpandNode(node);
            }
            this.treeView.ResumeLayout();
        }

        /// <summary>
        /// Expands a node and recurses into its children, but stops at nodes tagged with a
        /// FileNode, so design directory trees start collapsed. A node for a null file has a null
        /// Tag, which is not a FileNode, so it is expanded, but it has no children.
        /// </summary>
        private void ExpandNode(TreeNode node)
        {
            if (!(node.Tag is FileNode))
            {
                node.Expand();
                foreach (TreeNode childNode in node.Nodes)
                {
                    this.ExpandNode(childNode);
                }
            }
        }

        private TreeNode CreateBuildingMaterialsNode(BuildingMaterials buildingMaterials)
        {
            TreeNode buildingMaterialsNode = new TreeNode("Building materials");
            buildingMaterialsNode.Tag = buildingMaterials;
            return buildingMaterialsNode;
        }

        /// <summary>
        /// Builds a node for a file or directory; for a directory it adds one child per entry of
        /// Children, recursing with an empty prefix. The label joins prefix and description with ":
        /// " only when the prefix is non-empty. Examples: "Design directory" with a directory named
        /// Plans gives "Design directory: Directory Plans", a nested file a.txt gives "File a.txt",
        /// and a null file gives "Design directory: null".
        /// </summary>
        private TreeNode CreateFileNode(string nodePrefix, FileNode fileNode)
        {
            string infoText;
            if (fileNode == null)
            {
                infoText = "null";
            }
            else if (fileNode.IsDirectory)
            {
                infoText = "Directory " + fileNode.Name;
            }
            else
            {
                infoText = "File " + fileNode.Name;
            }

            string nodeText = nodePrefix;
            if (!string.IsNullOrEmpty(infoText))
            {
                if (!string.IsNullOrEmpty(nodeText))
                {
                    nodeText += ": ";
                }
                nodeText += infoText;
            }

            TreeNode fileTreeNode = new TreeNode(nodeText);
            // The Tag may be null; ExpandNode, the right-click handler and OpenFileNode test it
            // with is or as, which treat null as not a FileNode.
            fileTreeNode.Tag = fileNode;
            if (fileNode != null && fileNode.IsDirectory)
            {
                foreach (FileNode childNode in fileNode.Children)
                {
                    fileTreeNode.Nodes.Add(this.CreateFileNode(string.Empty, childNode));
                }
            }
            return fileTreeNode;
        }

        /// <summary>
        /// Lists each BuildingPrices layer with its totals, its optional building markup with
        /// optional markup reductions, and its optional option prices.
        /// </summary>
        private static TreeNode CreateBuildingPricesLayersNode(BuildingPricesCollection buildingPricesLayers)
        {
            TreeNode buildingPricesLayersNode = new TreeNode("Price layers");
            buildingPricesLayersNode.Tag = buildingPricesLayers;

            foreach (BuildingPrices buildingPrices in buildingPricesLayers)
            {
                // The materials total is recalculated on the data object before it is read, so
                // building the tree updates the BuildingPrices it shows. Both totals use two
                // decimals, for example 1234.5 shows as 1234.50.
                buildingPrices.RecalculateBuildingMaterialsTotal();
                TreeNode buildingPricesNode = new TreeNode("Building prices, building materials total: " + buildingPrices.BuildingMaterialsTotal.ToString("0.00") + ", total: " + buildingPrices.Total.ToString("0.00"));
                buildingPricesNode.Tag = buildingPrices;
                buildingPricesLayersNode.Nodes.Add(buildingPricesNode);
                if (buildingPrices.BuildingMarkup != null)
                {
                    TreeNode buildingMarkupNode = new TreeNode("Building markup");
                    buildingMarkupNode.Tag = buildingPrices.BuildingMarkup;
                    buildingPricesNode.Nodes.Add(buildingMarkupNode);
                    if (buildingPrices.BuildingMarkup.MarkupReductions != null)
                    {
                        MarkupReductions markupReductions = buildingPrices.BuildingMarkup.MarkupReductions;
                        // Minimums use two decimals and factors use four, so a factor of 0.05
                        // shows as 0.0500.
                        TreeNode buildingMarkupReductionsNode = new TreeNode("Markup reductions, min 1 = " + markupReductions.Min1.ToString("0.00") + ", factor 1 = " + markupReductions.Factor1.ToString("0.0000") + ", min 2 = " + markupReductions.Min2.ToString("0.00") + ", factor 2 = " + markupReductions.Factor2.ToString("0.0000") + ", min 3 = " + markupReductions.Min3.ToString("0.00") + ", factor 3 = " + markupReductions.Factor3.ToString("0.0000"));
                        buildingMarkupReductionsNode.Tag = markupReductions;
                        buildingMarkupNode.Nodes.Add(buildingMarkupReductionsNode);
                    }
                }

                if (buildingPrices.BuildingOptionPrices != null)
                {
                    TreeNode buildingOptionPricesNode = new TreeNode("Building options prices");
                    buildingOptionPricesNode.Tag = buildingPrices.BuildingOptionPrices;
                    buildingPricesNode.Nodes.Add(buildingOptionPricesNode);
                }
            }

            return buildingPricesLayersNode;
        }

        /// <summary>
        /// Expects a non-null quote, since JobPricesLayers is read without a check. The job's quote
        /// is tested for null by the caller, while vendor quotes are passed straight from the
        /// dictionary.
        /// </summary>
        private static TreeNode CreateJobQuoteNode(JobQuote jobQuote)
        {
            TreeNode jobQuoteNode = new TreeNode("Job quote");
            jobQuoteNode.Tag = jobQuote;

            TreeNode jobPricesLayersNode = new TreeNode("Price layers");
            jobPricesLayersNode.Tag = jobQuote.JobPricesLayers;
            jobQuoteNode.Nodes.Add(jobPricesLayersNode);

            foreach (JobPrices jobPrices in jobQuote.JobPricesLayers)
            {
                // The total uses the default ToString, unlike the fixed two-decimal format used
                // for building prices.
                TreeNode jobPricesNode = new TreeNode("Job prices, total = " + jobPrices.TotalWithDiscountAndShippingAndTax.ToString());
                jobPricesNode.Tag = jobPrices;
                jobPricesLayersNode.Nodes.Add(jobPricesNode);
                if (jobPrices.JobMarkup != null)
                {
                    TreeNode jobMarkupNode = new TreeNode("Job markup");
                    jobMarkupNode.Tag = jobPrices.JobMarkup;
                    jobPricesNode.Nodes.Add(jobMarkupNode);
                }
            }
            return jobQuoteNode;
        }

        /// <summary>
        /// Adds one child per company markup that is set, up to eight, in a fixed order: the four
        /// company markups, then the four personnel markups.
        /// </summary>
        private void AddCompanyNodes(TreeNode companyNode, CompanyT company)
        {
            if (company.IncomingJobMarkup != null)
            {
                TreeNode incomingJobMarkupNode = new TreeNode("Incoming job markup");
                incomingJobMarkupNode.Tag = company.IncomingJobMarkup;
                companyNode.Nodes.Add(incomingJobMarkupNode);
            }

            if (company.IncomingBuildingMarkup != null)
            {
                TreeNode incomingBuildingMarkupNode = new TreeNode("Incoming building markup");
                incomingBuildingMarkupNode.Tag = company.IncomingBuildingMarkup;
                companyNode.Nodes.Add(incomingBuildingMarkupNode);
            }

            if (company.OutgoingJobMarkup != null)
            {
                TreeNode outgoingJobMarkupNode = new TreeNode("Outgoing job markup");
                outgoingJobMarkupNode.Tag = company.OutgoingJobMarkup;
                companyNode.Nodes.Add(outgoingJobMarkupNode);
            }

            if (company.OutgoingBuildingMarkup != null)
            {
                TreeNode outgoingBuildingMarkupNode = new TreeNode("Outgoing building markup");
                outgoingBuildingMarkupNode.Tag = company.OutgoingBuildingMarkup;
                companyNode.Nodes.Add(outgoingBuildingMarkupNode);
            }

            if (company.PersonnelIncomingJobMarkup != null)
            {
                TreeNode personnelIncomingJobMarkupNode = new TreeNode("Personnel incoming job markup");
                personnelIncomingJobMarkupNode.Tag = company.PersonnelIncomingJobMarkup;
                companyNode.Nodes.Add(personnelIncomingJobMarkupNode);
            }

            if (company.PersonnelIncomingBuildingMarkup != null)
            {
                TreeNode personnelIncomingBuildingMarkupNode = new TreeNode("Personnel Incoming building markup");
                personnelIncomingBuildingMarkupNode.Tag = company.PersonnelIncomingBuildingMarkup;
                companyNode.Nodes.Add(personnelIncomingBuildingMarkupNode);
            }

            if (company.PersonnelOutgoingJobMarkup != null)
            {
                TreeNode personnelOutgoingJobMarkupNode = new TreeNode("Personnel outgoing job markup");
                personnelOutgoingJobMarkupNode.Tag = company.PersonnelOutgoingJobMarkup;
                companyNode.Nodes.Add(personnelOutgoingJobMarkupNode);
            }

            if (company.PersonnelOutgoingBuildingMarkup != null)
            {
                TreeNode personnelOutgoingBuildingMarkupNode = new TreeNode("Personnel outgoing building markup");
                personnelOutgoingBuildingMarkupNode.Tag = company.PersonnelOutgoingBuildingMarkup;
                companyNode.Nodes.Add(personnelOutgoingBuildingMarkupNode);
            }
        }

        /// <summary>
        /// Whatever the selected node's Tag holds becomes the property grid's object, including a
        /// collection or null.
        /// </summary>
        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            this.propertyGrid.SelectedObject = e.Node.Tag;
        }

        /// <summary>
        /// A right-click on a file, not a directory, attaches the file menu and shows it at the
        /// click point. On any other node the menu is detached and nothing is shown.
        /// </summary>
        private void treeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                FileNode fileNode = e.Node != null ? e.Node.Tag as FileNode : null;
                if (fileNode != null && !fileNode.IsDirectory)
                {
                    // The right-clicked node becomes the selected one, so that "Show File" opens
                    // the file that the menu's state came from.
                    this.treeView.SelectedNode = e.Node;
                    this.treeView.ContextMenuStrip = this.fileNodeContextMenuStrip;
                    // Show File is enabled only when the file's contents are loaded; otherwise the
                    // item is shown disabled.
                    this.showFileToolStripMenuItem.Enabled = fileNode.ContentsLoaded;
                }
                else
                {
                    this.treeView.ContextMenuStrip = null;
                }
                if (this.treeView.ContextMenuStrip != null)
                {
                    // The menu is shown at the mouse position, given relative to treeView.
                    this.treeView.ContextMenuStrip.Show(this.treeView, e.Location);
                }
            }
        }

        private void showFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.OpenFileNode();
        }

        /// <summary>
        /// A double-click opens the selected node's file; on directories and other nodes
        /// OpenFileNode does nothing.
        /// </summary>
        private void treeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            this.OpenFileNode();
        }

        /// <summary>
        /// Shared by the menu item and double-click. It works on the selected node, which is why
        /// the right-click handler selects the clicked file first.
        /// </summary>
        private void OpenFileNode()
        {
            if (this.treeView.SelectedNode != null)
            {
                FileNode fileNode = this.treeView.SelectedNode.Tag as FileNode;
                if (fileNode != null && !fileNode.IsDirectory)
                {
                    MBD.Forms.FormUtil.OpenFileNode(fileNode);
                }
            }
        }
    }
}
