/*
 * Adds an administrator-only drop-down to the job quote form's DORVERIO menu and runs the job
 * tools behind it: price and job-tree inspectors, an MBS design-file browser, DXF and MBS exports,
 * job locking, Word document processing and variable override editing. Init stores the server,
 * saver, presentation and user references that every handler later reads. It builds the menu only
 * for an administrator of the root company, and GetAdditionalMenuItems then hands that menu to the
 * host. Most handlers check the job status, fetch the fully loaded job or other data from the
 * business server, and then show a dialog or write files. The server work runs either directly
 * through SessionUtil.PerformServerCall or on a BackgroundWorker behind a modal progress form.
 * Worker exceptions are caught into a local and rethrown on the UI thread once the progress form
 * has closed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

using MBD;
using MBD.IO;
using MBD.Data;
using MBD.Data.Business;
using MBD.Data.Business.Prices;
using MBD.Query;
using MBD.Presentation;
using MBD.Forms;
using MBD.Units;
using MBD.Services;
using MBD.Utilities;
using System.Diagnostics;

namespace DORVERIO.Internal
{
    /// <summary>
    /// Holds no state besides what Init passes in and the menu it builds, so Init must run before
    /// any other member; the click handlers dereference jobPresentation and businessServer without
    /// null checks.
    /// </summary>
    public class DorverioPlugin : IDorverioPlugin
    {
        /// <summary>
        /// The business server.
        /// </summary>
        private IBusinessServer businessServer;
        /// <summary>
        /// The job saver.
        /// </summary>
        private IJobSaver jobSaver;
        /// <summary>
        /// The job presentation object.
        /// </summary>
        private JobPresentation jobPresentation;
        /// <summary>
        /// The logged in user.
        /// </summary>
        private Person user;
        /// <summary>
        /// The user server data.
        /// </summary>
        private UserServerData userServerData;
        /// <summary>
        /// Additional menu item holder.
        /// </summary>
        private ToolStripMenuItem menuItem;

        #region IDorverioPlugin Members

        /// <summary>
        /// Stores the collaborators and builds one top-level item with nine sub-items wired to the
        /// handlers below, but only when the user is a PersonnelT whose employer is the root
        /// company and who is an administrator. For any other user, including one that isn't a
        /// PersonnelT, menuItem stays null and GetAdditionalMenuItems returns an empty array.
        /// </summary>
        public void Init(IBusinessServer businessServer, IJobSaver jobSaver, JobPresentation jobPresentation, Person user, UserServerData userServerData)
        {
            this.businessServer = businessServer;
            this.jobSaver = jobSaver;
            this.jobPresentation = jobPresentation;
            this.user = user;
            this.userServerData = userServerData;

            // Create menu - actual display of menu is checked at getter time
            PersonnelT personnel = user as PersonnelT;
            // The as-cast yields null for other Person types, and the null test short-circuits
            // before Employer is read.
            if (personnel != null && personnel.Employer.IsRootCompany && personnel.IsAdministrator)
            {
                menuItem = new ToolStripMenuItem("ICON");
                menuItem.Image = Properties.Resources.DORVERIO16;

                // Each sub-item's Click handler is bound once here; the handlers themselves decide
                // whether the job is in a state to act on.
                ToolStripItem showPriceInspectorMenuItem = new ToolStripMenuItem("Show &Price Inspector");
                showPriceInspectorMenuItem.Click += new EventHandler(showPriceInspectorMenuItem_Click);
                menuItem.DropDownItems.Add(showPriceInspectorMenuItem);

                ToolStripItem showJobTreeInspectorMenuItem = new ToolStripMenuItem("Show &Job Tree Inspector");
                showJobTreeInspectorMenuItem.Click += new EventHandler(showJobTreeInspectorMenuItem_Click);
                menuItem.DropDownItems.Add(showJobTreeInspectorMenuItem);

                ToolStripItem showMbsFilesMenuItem = new ToolStripMenuItem("Show &MBS files");
                showMbsFilesMenuItem.Click += showMbsFilesMenuItem_Click;
                menuItem.DropDownItems.Add(showMbsFilesMenuItem);

                ToolStripItem dxfExportMenuItem = new ToolStripMenuItem("&Export DXF");
                dxfExportMenuItem.Click += dxfExportMenuItem_Click;
                menuItem.DropDownItems.Add(dxfExportMenuItem);

                ToolStripItem exportMbsFilesMenuItem = new ToolStripMenuItem("Export MBS Files");
                exportMbsFilesMenuItem.Click += exportMbsFilesMenuItem_Click;
                menuItem.DropDownItems.Add(exportMbsFilesMenuItem);

                // Lock and Unlock are both always present; each handler checks the current Locked
                // flag and refuses the redundant action with a message.
                ToolStripItem lockMenuItem = new ToolStripMenuItem("&Lock Job");
                lockMenuItem.Click += lockJobMenuItem_Click;
                lockMenuItem.Image = Properties.Resources.Lock16;
                menuItem.DropDownItems.Add(lockMenuItem);

                ToolStripItem unlockMenuItem = new ToolStripMenuItem("&Unlock Job");
                unlockMenuItem.Click += unlockJobMenuItem_Click;
                unlockMenuItem.Image = Properties.Resources.Unlock16;
                menuItem.DropDownItems.Add(unlockMenuItem);

                ToolStripItem processWordDocMenuItem = new ToolStripMenuItem("Process &Word document");
                processWordDocMenuItem.Click += processWordDoc_Click;
                processWordDocMenuItem.Image = Properties.Resources.Winword16;
                menuItem.DropDownItems.Add(processWordDocMenuItem);

                ToolStripItem variableOverridesMenuItem = new ToolStripMenuItem("Edit &Variable Overrides");
                variableOverridesMenuItem.Click += variableOverridesMenuItem_Click;
                menuItem.DropDownItems.Add(variableOverridesMenuItem);
            }
        }

        /// <summary>
        /// Displays the job prices dialog.
        /// </summary>
        public void ShowJobPricesDialog()
        {
            // Passes the job's SalesPerson, not the logged-in user held in the user field, as the
            // person argument of the form.
            using (PersonnelJobPricesForm jobPricesForm = new PersonnelJobPricesForm(businessServer, jobSaver,
                jobPresentation, jobPresentation.Job.SalesPerson, this.userServerData))
            {
                jobPricesForm.ShowDialog();
            }
        }

        /// <summary>
        /// Gets an array of menu items to add to the DORVERIO menu in the main
        /// Job quote form.  Normally, this will be empty.
        /// </summary>
        /// <returns></returns>
        public ToolStripItem[] GetAdditionalMenuItems()
        {
            // A new array is built on each call, but the item inside is the same instance every
            // time.
            if (menuItem == null)
                return new ToolStripItem[0];
            else
                return new ToolStripItem[] { menuItem };
        }

        #endregion

        #region Non-public members

        /// <summary>
        /// Shows the price inspector
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void showPriceInspectorMenuItem_Click(object sender, EventArgs e)
        {
            // JobStatus is compared by enum order: any status before Quoted means no design files
            // exist yet, so the inspector is not opened.
            if (jobPresentation.Job.JobStatus < JobStatus.Quoted)
            {
                MessageBox.Show("The job has not been quoted yet. Run a quote to create the design files.",
                    "Job has no associated MBS files", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            using (JobPricesLayersForm jobPrices = new JobPricesLayersForm(jobPresentation, businessServer, jobSaver))
            {
                jobPrices.ShowDialog();
            }
        }

        private void showJobTreeInspectorMenuItem_Click(object sender, EventArgs e)
        {
            // jobFullyLoaded is assigned inside the delegate, so it is only read after
            // PerformServerCall has returned; the tree form is given this reloaded job rather than
            // the in-memory jobPresentation.Job.
            Job jobFullyLoaded = null;
            SessionUtil.PerformServerCall(jobPresentation, businessServer, delegate
            {
                jobFullyLoaded = businessServer.GetJobById(jobPresentation.SessionId, jobPresentation.Job.Id, true);

            });
           
            using (JobTreeForm jobTree = new JobTreeForm(jobFullyLoaded))
            {
                jobTree.ShowDialog();
            }
        }

        private void showMbsFilesMenuItem_Click(object sender, EventArgs e)
        {
            // Returns without a message when no building is selected, although the tree below is
            // built for every building of the job, not only the selected one.
            if (jobPresentation.SelectedJobBuilding == null)
                return;

            // A stricter gate than the price inspector: the job must have reached SavePricing, not
            // just Quoted.
            if (jobPresentation.Job.JobStatus < JobStatus.SavePricing)
            {
                MessageBox.Show("The job has not saved the quote and pricing yet. Run a quote and press Save Pricing to create the design files.",
                    "Job has no associated MBS files", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            Job jobFullyLoaded 				= null;
            JobAccounting jobAccounting 	= null;

            // This builds a node structure with only the design file nodes
            // we want to expose to the user.
            FileNode rootDir = new FileNode("Buildings", true);

            // Exceptions thrown on the worker thread are stored here and rethrown after the modal
            // progress form closes, so they surface on the UI thread.
            Exception caughtException = null;

            IProgressBar progressBar = new ProgressBarForm("Building MBS files...");
            BackgroundWorker worker = new BackgroundWorker();

            // Runs on the worker thread: loads the full job and its accounting record, then builds
            // one subtree per building under rootDir.
            worker.DoWork += delegate(object workerSender, DoWorkEventArgs workerArgs)
            {
                try
                {
                    jobFullyLoaded = businessServer.GetJobById(jobPresentation.SessionId, jobPresentation.Job.Id, true);
                    jobAccounting  = businessServer.GetJobAccounting(jobPresentation.SessionId, jobPresentation.Job.LogicalId);

					// build new node structure for each building
					foreach (JobBuilding jobBuilding in jobFullyLoaded.Buildings)
					{
						FileNodeUtil.AddWithUniqueName(rootDir, BuildBuildingFileNode(jobFullyLoaded, jobBuilding));
					} // foreach
                }
                catch (Exception ex)
                {
                    caughtException = ex;
                }
            };

            // Runs once DoWork ends, whether or not it caught an exception; Finish receives the
            // loaded job, which is still null if the first server call threw.
            worker.RunWorkerCompleted += delegate(object completedSender, RunWorkerCompletedEventArgs completedArgs)
            {
                progressBar.Finish(jobFullyLoaded);
            };

            // Starting the worker from Shown means work begins only once the progress form is
            // displayed; the ShowDialog call below blocks until that form closes.
            progressBar.Shown += delegate(object shownSender, EventArgs shownArgs)
            {
                worker.RunWorkerAsync();
            };

            progressBar.ShowDialog();
            ((IDisposable)progressBar).Dispose();

            // When nothing was caught, both jobFullyLoaded and jobAccounting have been set by the
            // worker; a rethrow here leaves the browser unopened.
            if (caughtException != null)
            {
                throw caughtException;
            }

            // Only the children of the Buildings root are passed, so the browser lists one
            // top-level folder per building, together with the job revision and the accounting
            // data.
            using (FileBrowserForm browserForm = new FileBrowserForm(rootDir.Children, jobFullyLoaded.Revision, jobAccounting))
            {
                browserForm.ShowDialog();
            }
        }

        /// <summary>
        /// Builds the folder shown for one building. With vendor price entries it adds one "Vendor:
        /// name" folder per vendor, holding that vendor's design directory and a "Mezzanine n"
        /// folder per mezzanine price entry; with none it attaches the building's own design
        /// directory directly. The DES load node from the server is placed afterwards.
        /// </summary>
        private FileNode BuildBuildingFileNode(Job jobFullyLoaded, JobBuilding jobBuildingFullyLoaded)
        {
            FileNode buildingNode = new FileNode(jobBuildingFullyLoaded.GetComputedDisplayName(), true);

            // Vendor price entries take precedence: the building's own DesignDirectory is used
            // only when the dictionary is empty.
            if (jobBuildingFullyLoaded.VendorBuildingPricesDictionary.Count > 0)
            {
                List<Vendor> vendors = new List<Vendor>();
                vendors.AddRange(jobBuildingFullyLoaded.VendorBuildingPricesDictionary.Keys);

                foreach (Vendor vendor in vendors)
                {
                    string vendorName = "Vendor: " + vendor.Name;
                    // Vendors are matched by logical id, so a different Vendor instance for the
                    // job's current vendor still gets the " (selected vendor)" marker.
                    if (Vendor.AreLogicalIdsEqual(jobFullyLoaded.CurrentVendor, vendor))
                    {
                        vendorName += " (selected vendor)";
                    }
                    FileNode vendorNode = new FileNode(vendorName, true);
                    buildingNode.Children.Add(vendorNode);

                    JobBuildingVendorPrices priceData = jobBuildingFullyLoaded.VendorBuildingPricesDictionary[vendor];
                    if (priceData.DesignDirectory != null)
                    {
                        vendorNode.Children.Add(priceData.DesignDirectory);
                    }

                    if (priceData.JobMezzanineVendorPricesCollection.Count > 0)
                    {
                        int mezzanineCount = 0;

                        foreach (JobMezzanineVendorPrices jobMezzanineVendorPrices in priceData.JobMezzanineVendorPricesCollection)
                        {
                            // The label is one-based and follows collection order: the first entry
                            // becomes "Mezzanine 1", the third "Mezzanine 3". A mezzanine folder
                            // is added even when its design directory is null, so it may be empty.
                            FileNode mezzanineNode = new FileNode("Mezzanine " + (mezzanineCount + 1).ToString(), true);
                            vendorNode.Children.Add(mezzanineNode);

                            if (jobMezzanineVendorPrices.DesignDirectory != null)
                            {
                                mezzanineNode.Children.Add(jobMezzanineVendorPrices.DesignDirectory);
                            }

                            mezzanineCount++;
                        }
                    }
                }
            }
            else if (jobBuildingFullyLoaded.DesignDirectory != null)
            {
                buildingNode.Children.Add(jobBuildingFullyLoaded.DesignDirectory);
            }

            // Add the DES load file (MBS-37888). Place it into a "Generated" subfolder of the
            // current vendor's design directory, so it appears once per building even with
            // multiple vendors.
            FileNode desLoadNode = businessServer.GenerateDesLoadFileNode(jobPresentation.SessionId, jobFullyLoaded.LogicalId, jobBuildingFullyLoaded.Id);
            // The server may return null, in which case no DES node is added. Otherwise it goes
            // under a Generated folder of one resolved design directory, so it appears once per
            // building however many vendors there are.
            if (desLoadNode != null)
            {
                // Uses the same vendor-or-building design directory choice as the tree built
                // above, so the Generated folder lands inside a directory node that is already in
                // the tree.
                FileNode currentVendorDesignDir = ResolveDesignDirectory(jobFullyLoaded, jobBuildingFullyLoaded);
                if (currentVendorDesignDir != null)
                {
                    // Reuses an existing Generated folder instead of adding a second one with the
                    // same name.
                    FileNode generatedFolder = GetOrCreateGeneratedFolder(currentVendorDesignDir);
                    generatedFolder.Children.Add(desLoadNode);
                }
                else
                {
                    // No design directory at all - fall back to the building node.
                    buildingNode.Children.Add(desLoadNode);
                }
            }

            return buildingNode;
        }

        /// <summary>
        /// Returns the design directory of the building's current vendor, falling back to any
        /// vendor design directory, or null when the building has no design files.
        /// </summary>
        private static FileNode ResolveDesignDirectory(Job jobFullyLoaded, JobBuilding jobBuildingFullyLoaded)
        {
            // With no vendor entries the building's own directory is returned, which may itself be
            // null.
            if (jobBuildingFullyLoaded.VendorBuildingPricesDictionary.Count == 0)
            {
                return jobBuildingFullyLoaded.DesignDirectory;
            }

            FileNode fallback = null;

            // Example: vendor A with a null directory, vendor B with a directory and current
            // vendor C with a directory returns C's; if C's were null, B's is returned as the
            // first non-null one met in key enumeration order.
            foreach (Vendor vendor in jobBuildingFullyLoaded.VendorBuildingPricesDictionary.Keys)
            {
                FileNode designDir = jobBuildingFullyLoaded.VendorBuildingPricesDictionary[vendor].DesignDirectory;
                if (designDir == null)
                {
                    continue;
                }

                if (Vendor.AreLogicalIdsEqual(jobFullyLoaded.CurrentVendor, vendor))
                {
                    return designDir;
                }

                if (fallback == null)
                {
                    fallback = designDir;
                }
            }

            return fallback;
        }

        /// <summary>
        /// Returns the "Generated" subfolder of the given design directory, creating it if
        /// necessary. Adding generated files in a folder of their own keeps them grouped and
        /// visually separated from the MBS design files in the file browser.
        /// </summary>
        private static FileNode GetOrCreateGeneratedFolder(FileNode designDirectory)
        {
            // The lookup name must match the name used when the folder is created below, or each
            // call would add another Generated folder.
            FileNode generatedFolder = FileNodeUtil.FindFileByName(designDirectory, "Generated");
            if (generatedFolder == null)
            {
                generatedFolder = new FileNode("Generated", true);
                designDirectory.Children.Add(generatedFolder);
            }

            return generatedFolder;
        }

        private void dxfExportMenuItem_Click(object sender, EventArgs e)
        {
            // Stays null when the server returns no response or no files, and the handler then
            // ends without any message.
            FileNodeCollection dxfFiles = null;

            DxfExportRequest request = new DxfExportRequest
            {
                SessionId = jobPresentation.SessionId,
                Job = jobPresentation.Job
            };

            SessionUtil.PerformServerCall(jobPresentation, businessServer, delegate
            {
                DxfExportResponse response = businessServer.DxfExport(request);
                if (response != null)
                {
                    dxfFiles = response.Files;
                }
            });

            if (dxfFiles != null)
            {
                // The last chosen folder is remembered under the registry value exportdxffolder
                // and preselected in the dialog.
                string dxfLocation = RegistryUtil.GetRegistryValue("exportdxffolder", string.Empty);

                FolderBrowserDialogEx fbDialog = new FolderBrowserDialogEx();
                try
                {
                    fbDialog.Description = "Select where you'd like to export the DXFs. A folder with the job number will be created.";
                    fbDialog.RootFolder = Environment.SpecialFolder.MyComputer;
                    fbDialog.ShowNewFolderButton = true;
                    fbDialog.ShowEditBox = true;
                    fbDialog.SelectedPath = dxfLocation;
                    fbDialog.ShowFullPathInEditBox = false;
                    DialogResult res = fbDialog.ShowDialog();
                    if (res == DialogResult.OK)
                    {
                        dxfLocation = fbDialog.SelectedPath;

                        // Files go into a subfolder named after the job number, e.g. choosing
                        // D:\Exports for job number 1234 writes into D:\Exports\1234.
                        string jobExportPath = System.IO.Path.Combine(dxfLocation, jobPresentation.Job.JobNumber);
                        if (!System.IO.Directory.Exists(jobExportPath))
                        {
                            System.IO.Directory.CreateDirectory(jobExportPath);
                        }

                        // If saving one root node throws, the remaining nodes are skipped and the
                        // chosen folder is not stored.
                        foreach (FileNode rootFile in dxfFiles)
                        {
                            rootFile.SaveToDirectory(jobExportPath);
                        }

                        // Stored only after every file was saved, and it is the parent folder the
                        // user picked, not the job subfolder, that is remembered.
                        RegistryUtil.StoreRegistryValue("exportdxffolder", dxfLocation);
                    }
                }
                finally
                {
                    // Runs on OK, on cancel and when saving throws.
                    fbDialog.Dispose();
                    fbDialog = null;
                }
            }
        }

        /// <summary>
        /// Performs a server call on a background worker while showing a progress bar.
        /// An expired session causes the call to be retried through the session utility.
        /// </summary>
        private void PerformServerCallWithProgress(String title, ServerCallDelegate serverCall)
        {
            // Follows the same worker pattern as the MBS file browser: the call runs on a worker
            // started from the progress form's Shown event, and its exception is held until the
            // modal form has closed.
            Exception caughtException = null;

            IProgressBar progressBar = new ProgressBarForm(title);
            BackgroundWorker worker = new BackgroundWorker();

            worker.DoWork += delegate(object workerSender, DoWorkEventArgs workerArgs)
            {
                try
                {
                    serverCall();
                }
                catch (Exception ex)
                {
                    caughtException = ex;
                }
            };

            worker.RunWorkerCompleted += delegate(object completedSender, RunWorkerCompletedEventArgs completedArgs)
            {
                // Finish receives null here because the caller's delegate stores its own results
                // in captured locals.
                progressBar.Finish(null);
            };

            progressBar.Shown += delegate(object shownSender, EventArgs shownArgs)
            {
                worker.RunWorkerAsync();
            };

            progressBar.ShowDialog();
            ((IDisposable)progressBar).Dispose();

            if (caughtException != null)
            {
                // On an expired session the whole serverCall runs a second time on the UI thread,
                // without a progress form; any other exception is rethrown. A delegate passed in
                // must therefore tolerate being run twice.
                if (caughtException is SessionExpiredException)
                {
                    SessionUtil.PerformServerCall(jobPresentation, businessServer, serverCall);
                }
                else
                {
                    throw caughtException;
                }
            }
        }

        /// <summary>
        /// Export all job building Mbs files. Time to completion is currently rather slow,
        /// so account for that with a progress bar here.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void exportMbsFilesMenuItem_Click(object sender, EventArgs e)
        {
            // Same SavePricing gate as the MBS file browser.
            if (jobPresentation.Job.JobStatus < JobStatus.SavePricing)
            {
                MessageBox.Show("The job has not saved the quote and pricing yet. Run a quote and press Save Pricing to create the design files.",
                    "Job has no associated MBS files", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Rename the original BOM file in the exported files.
            Dictionary<String, String> renameFiles = new Dictionary<String, String>(StringComparer.InvariantCultureIgnoreCase);
            // Keys in this dictionary compare case-insensitively, so BOM.OUT, bom.out and Bom.Out
            // are all the same key.
            renameFiles.Add("BOM.OUT", "BOM-ORG.OUT");

            Job jobFullyLoaded = null;

            // jobFullyLoaded is set only if this call returns without throwing.
            PerformServerCallWithProgress("Loading MBS files...", delegate
            {
                jobFullyLoaded = businessServer.GetJobById(jobPresentation.SessionId, jobPresentation.Job.Id, true);
            });

            // Only the selected building is checked: an exception is thrown when it exists but has
            // no vendor price entries, and the check is skipped when no building is selected.
            if (jobPresentation.SelectedJobBuilding != null && jobPresentation.SelectedJobBuilding.VendorBuildingPricesDictionary.Count == 0)
            {
                throw new AccessViolationException("Your account does not have vendor access as required by the export command. Please contact an administrator to gain vendor access.");
            }

            // Guard: the DES is generated during a completed MBS run (the save step).
            // If that run failed or never completed, the job has no design files and the
            // export would otherwise be silently blank (MBS-37888).
            if (!HasMbsDesignFiles(jobFullyLoaded))
            {
                // Reached after the full job loads but before the export form opens, so the user
                // is never asked for a folder when there is nothing to export.
                MessageBox.Show("No MBS design files were found for this job. The MBS run may have failed or not been completed. Run the job and save the quote, then try again.",
                    "No MBS files to export", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            IList<JobExport> exportList = null;

            // The existing export list is fetched with the fully loaded job's logical id and
            // handed to the export form.
            SessionUtil.PerformServerCall(jobPresentation, businessServer, delegate
            {
                exportList = businessServer.GetJobExportList(jobPresentation.SessionId, jobFullyLoaded.LogicalId);
            });

            ExportJobForm exportForm = new ExportJobForm();
            try
            {
                exportForm.ExportList = exportList;
                DialogResult res = exportForm.ShowDialog();

                if (res == DialogResult.OK)
                {
                    // Both values are read after the dialog returns OK and before the form is
                    // disposed in the finally block.
                    string folderName       = exportForm.FolderName;
                    ExportType exportType   = exportForm.ExportType;

                    // Export the job
                    string exportPath = null;

                    Exception exportException = null;

                    IProgressBar exportProgressBar = new ProgressBarForm("Exporting MBS files...");
                    BackgroundWorker exportWorker = new BackgroundWorker();

                    exportWorker.DoWork += delegate(object workerSender, DoWorkEventArgs workerArgs)
                    {
                        try
                        {
                            // The export service and the DES factory run on the worker thread; the
                            // factory's delegate asks the server for a DES node per building id,
                            // using the current session and job logical id.
                            MultiBuildingMbsExportService mbsExportService = new MultiBuildingMbsExportService(jobPresentation);

                            // Wired up here so the export can request a building's DES node if the
                            // data store didn't persist one on save (MBS-37888).
                            FileNode exportRootNode = mbsExportService.ExportMultiBuildingJob(
                                jobFullyLoaded, ClientDesLoadNodeFactory.Create(delegate(Guid jobBuildingId)
                                {
                                    return businessServer.GenerateDesLoadFileNode(jobPresentation.SessionId, jobFullyLoaded.LogicalId, jobBuildingId);
                                }));

                            // Renaming happens on the in-memory tree before anything is written,
                            // so the saved files already carry BOM-ORG.OUT.
                            exportRootNode.RenameRecursively(renameFiles);
                            exportRootNode.SaveDirectoryNode(folderName);

                            // The recorded location is the chosen folder combined with the root
                            // node's name, e.g. folder D:\Out and root node name Job42 give
                            // D:\Out\Job42.
                            exportPath = System.IO.Path.Combine(folderName, exportRootNode.Name);
                        }
                        catch (Exception ex)
                        {
                            exportException = ex;
                        }
                    };

                    exportWorker.RunWorkerCompleted += delegate(object completedSender, RunWorkerCompletedEventArgs completedArgs)
                    {
                        // As in the file browser, Finish runs whether or not the export threw,
                        // which lets the modal progress form close.
                        exportProgressBar.Finish(jobFullyLoaded);
                    };

                    exportProgressBar.Shown += delegate(object shownSender, EventArgs shownArgs)
                    {
                        exportWorker.RunWorkerAsync();
                    };

                    exportProgressBar.ShowDialog();
                    ((IDisposable)exportProgressBar).Dispose();

                    // An export failure rethrows here, so no export history is saved and the job
                    // is not locked.
                    if (exportException != null)
                    {
                        throw exportException;
                    }

                    // Detailing is the label for every export type other than Approvals and
                    // Proposals.
                    string reportType = "Detailing";
                    switch (exportType)
                    {
                        case ExportType.Approvals:
                            reportType = "Approval Drawings";
                            break;
                        case ExportType.Proposals:
                            reportType = "Proposals";
                            break;
                    }

                    // Save off an export history as new job export
                    JobExport jobExport = new JobExport
                    {
                        JobLogicalId = jobFullyLoaded.LogicalId,
                        ExportDate = DateTime.UtcNow,
                        Description = String.Format("Export MBS for {0}", reportType),
                        ExportLocation = exportPath,
                        ExporterName = user.FullName
                    };

                    // The history record carries UTC time, the recorded path and the logged-in
                    // user's full name, not the sales person's.
                    SessionUtil.PerformServerCall(jobPresentation, businessServer, delegate
                    {
                        businessServer.SaveJobExport(jobPresentation.SessionId, jobExport);
                    });

                    // Set the job to locked so the client may not modify it further.
                    if (!jobPresentation.Job.Locked)
                    {
                        // Skipped when the job is already locked, so SaveJob(true) runs only when
                        // the flag actually changes.
                        jobPresentation.Job.Locked = true;
                        jobSaver.SaveJob(true);
                    }
                }
            }
            finally
            {
                // The form is disposed whether or not the user confirmed the export, and also when
                // the export failed.
                exportForm.Dispose();
                exportForm = null;
            }
        }

        private void lockJobMenuItem_Click(object sender, EventArgs e)
        {
            // Lock and unlock mirror each other: each refuses a no-op with a Stop message, asks
            // for Yes/No confirmation, then flips the flag and saves with SaveJob(true); choosing
            // No leaves the job untouched.
            if (jobPresentation.Job.Locked)
            {
                MessageBox.Show("The job is already locked.", "Cannot lock job", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            else
            {
                if (MessageBox.Show("Are you sure you want to lock the job?", "Confirm lock job", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    jobPresentation.Job.Locked = true;
                    jobSaver.SaveJob(true);
                }
            }
        }

        private void unlockJobMenuItem_Click(object sender, EventArgs e)
        {
            if (!jobPresentation.Job.Locked)
            {
                MessageBox.Show("The job is already unlocked.", "Cannot unlock job", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            else
            {
                if (MessageBox.Show("Are you sure you want to unlock the job?", "Confirm unlock job", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    jobPresentation.Job.Locked = false;
                    jobSaver.SaveJob(true);
                }
            }
        }

        private void processWordDoc_Click(object sender, EventArgs e)
        {
            // Unsaved edits are saved with SaveJob(false) before the file dialog opens and the job
            // is sent to the server.
            if (jobPresentation.IsJobDirty())
            {
                jobSaver.SaveJob(false);
            }

            FileNode docIn = null;

            using (OpenFileDialog dlgFile = new OpenFileDialog())
            {
                dlgFile.Filter = "Word document (*.docx)|*.docx";

                if (dlgFile.ShowDialog() == DialogResult.OK)
                {
                    // docIn stays null when the dialog is cancelled, which ends the handler
                    // without a message.
                    docIn = FileNode.LoadFromFile(dlgFile.FileName);
                }
            }

            if (docIn != null)
            {
                FileNode docOut = null;

                // Both flags are off; the processed document is taken only from the response's
                // File.
                ProcessWordDocRequest request = new ProcessWordDocRequest
                {
                    SessionId = jobPresentation.SessionId,
                    Job = jobPresentation.Job,
                    InputDocument = docIn,
                    CreatePdf = false,
                    SaveToJob = false
                };

                SessionUtil.PerformServerCall(jobPresentation, businessServer, delegate
                {
                    ProcessWordDocResponse response = businessServer.ProcessWordDocumentUsingJobData(request);
                    if (response != null)
                    {
                        docOut = response.File;
                    }
                });

                // A null response and a response with a null File both lead to the same error
                // message.
                if (docOut != null)
                {
                    using (SaveFileDialog dlgFile = new SaveFileDialog())
                    {
                        dlgFile.FileName = docOut.Name;
                        if (dlgFile.ShowDialog() == DialogResult.OK)
                        {
                            docOut.SaveToFile(dlgFile.FileName);
                            // Process.Start opens the saved file with whichever application the
                            // shell associates with it.
                            Process.Start(dlgFile.FileName);
                        }
                    }
                }
                else
                {
                    MessageBox.Show("Error processing Word document, no result was returned.", "Error processing Word document", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
            }
        }

        /// <summary>
        /// Opens the variable overrides form so the user may add/edit/remove overrides.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void variableOverridesMenuItem_Click(object sender, EventArgs e)
        {
            using (VariableOverridesForm variableOverridesForm = new VariableOverridesForm(this.jobPresentation.Job))
            {
                variableOverridesForm.ShowDialog();
            }

            // Runs after every close of the form, whatever its dialog result.
            this.jobPresentation.Job.NotifyJobCompanyVarOverridesChanged();
        }

        /// <summary>
        /// True when at least one of the job's buildings has generated MBS design files
        /// (a non-empty design directory on some vendor's build).
        /// </summary>
        private static bool HasMbsDesignFiles(Job job)
        {
            // Only vendor price entries are checked: a building whose files sit only in its own
            // DesignDirectory, with no vendor entries, doesn't count, and a design directory with
            // no children counts as no files.
            foreach (JobBuilding building in job.Buildings)
            {
                foreach (JobBuildingVendorPrices priceData in building.VendorBuildingPricesDictionary.Values)
                {
                    if (priceData.DesignDirectory != null && priceData.DesignDirectory.Children.Count > 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion
    }
}
