/*
 * Builds the host window around one job and hands it to the plug-in. The constructor calls Init on
 * a new DorverioPlugin with the server, this form, the job presentation and the user. It then
 * fills a DORVERIO menu with the plug-in's extra items plus a "Job prices…" item, and docks a text
 * summary of the job between the menu and a status bar. When SaveJob runs, it writes the job to
 * the in-memory server, marks the presentation saved and puts a status line on the status bar and
 * the console. StatusText reads that line back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DORVERIO.Internal;
using MBD;
using MBD.Data.Business;
using MBD.Presentation;

namespace DORVERIO.Host
{
    /// <summary>
    /// The host's job quote window: its DORVERIO menu holds the plug-in's items and "Job
    /// prices…". It saves the job for the plug-in into the stand-in server.
    /// </summary>
    public class JobQuoteForm : Form, IJobSaver
    {
        private readonly InMemoryBusinessServer server;
        private readonly ToolStripStatusLabel statusLabel = new ToolStripStatusLabel();

        public JobQuoteForm(InMemoryBusinessServer server, JobPresentation jobPresentation, PersonnelT user)
        {
            this.server = server;
            JobPresentation = jobPresentation;
            Job job = jobPresentation.Job;
            Text = "Job quote - job " + job.JobNumber + " - " + user.FullName;
            ClientSize = new Size(640, 300);

            DorverioPlugin plugin = new DorverioPlugin();
            // This form is passed in as well, so the plug-in holds a reference to the window whose
            // SaveJob writes into the same server.
            plugin.Init(server, this, jobPresentation, user, new UserServerData());
            DorverioMenu = new ToolStripMenuItem("DORVERIO");
            DorverioMenu.DropDownItems.AddRange(plugin.GetAdditionalMenuItems());
            ToolStripMenuItem jobPricesMenuItem = new ToolStripMenuItem("Job prices…");
            // The handler closes over the local plugin, so the plug-in stays reachable as long as
            // the menu item does.
            jobPricesMenuItem.Click += delegate { plugin.ShowJobPricesDialog(); };
            DorverioMenu.DropDownItems.Add(jobPricesMenuItem);

            MenuStrip menuStrip = new MenuStrip();
            menuStrip.Items.Add(DorverioMenu);
            StatusStrip statusStrip = new StatusStrip();
            statusStrip.Items.Add(statusLabel);
            Label summary = new Label
            {
                Dock = DockStyle.Fill,
                Padding = new Padding(12),
                Text = string.Format("Job {0}, revision {1}: {2}\r\nCustomer: {3}\r\nSales person: {4} ({5})\r\nStatus: {6}, {7} buildings\r\nLogged in: {8}",
                    job.JobNumber, job.Revision, job.ProjectName, job.Customer.FullName, job.SalesPerson.FullName,
                    job.SalesPerson.Employer.Name, job.JobStatus, job.Buildings.Count, user.FullName)
            };
            // WinForms lays out docked controls starting from the last one added. The menu strip
            // and status strip therefore take the top and bottom edges first, and the Fill label
            // gets the space left between them.
            Controls.Add(summary);
            Controls.Add(menuStrip);
            Controls.Add(statusStrip);
            MainMenuStrip = menuStrip;
        }

        public JobPresentation JobPresentation { get; }
        public ToolStripMenuItem DorverioMenu { get; }

        public string StatusText
        {
            // Stays empty until SaveJob has run once.
            get { return statusLabel.Text; }
        }

        public void SaveJob(bool forceSave)
        {
            Job job = JobPresentation.Job;
            // The job is stored first. MarkJobSaved runs only if StoreJob returns, so an exception
            // here leaves the presentation unsaved.
            server.StoreJob(job);
            JobPresentation.MarkJobSaved();
            statusLabel.Text = string.Format("Job {0} saved (locked: {1})", job.JobNumber, job.Locked ? "yes" : "no");
            Console.WriteLine(statusLabel.Text);
        }
    }
}
