using System;
using System.Threading;
using System.Windows.Forms;
using MBD;
using MBD.Data.Business;
using MBD.Forms;
using MBD.Presentation;

namespace DORVERIO.Host
{
    /// <summary>
    /// The example host: plays the job-quoting client's part for the plug-in.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Options: --user sales logs in the sample's sales person, who is no administrator;
        /// without it the root company's administrator is logged in.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            JobQuoteForm window = CreateWindow(args);
            Application.ThreadException += delegate(object sender, ThreadExceptionEventArgs e)
            {
                FormUtil.ShowExceptionInfo(e.Exception, window.JobPresentation);
            };
            Application.Run(window);
        }

        /// <summary>
        /// Stores the sample job in the stand-in server, logs the user in and opens the job in
        /// the window, the first building selected.
        /// </summary>
        public static JobQuoteForm CreateWindow(string[] args)
        {
            SampleJob sample = SampleJob.Create();
            InMemoryBusinessServer server = new InMemoryBusinessServer();
            server.StoreJob(sample.Job);

            int userIndex = Array.IndexOf(args, "--user");
            PersonnelT user = userIndex >= 0 && userIndex + 1 < args.Length && args[userIndex + 1] == "sales" ?
                sample.SalesPerson : sample.Administrator;

            Guid sessionId = Guid.NewGuid();
            Job job = server.GetJobById(sessionId, sample.Job.Id, true);
            JobPresentation jobPresentation = new JobPresentation(job, sessionId);
            jobPresentation.SelectedJobBuilding = job.Buildings[0];
            return new JobQuoteForm(server, jobPresentation, user);
        }
    }
}
