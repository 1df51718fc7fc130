// Stand-in for the host's business server, which can't be had: an in-memory IBusinessServer.
// Jobs are kept as stored by StoreJob and handed out as fresh copies, as a server loads them anew
// on each call; files are computed from the job's data. Not the real server's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Text;
using MBD.Data;
using MBD.Data.Business;
using MBD.Data.Business.Prices;
using MBD.Query;

namespace MBD
{
    public class InMemoryBusinessServer : IBusinessServer
    {
        private readonly Dictionary<Guid, byte[]> storedJobs = new Dictionary<Guid, byte[]>();
        private readonly List<JobExport> jobExports = new List<JobExport>();

        /// <summary>
        /// Stores a copy of the job as it is now; later changes to the job are not seen until it
        /// is stored again.
        /// </summary>
        public void StoreJob(Job job)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, job);
                lock (storedJobs)
                    storedJobs[job.Id] = stream.ToArray();
            }
        }

        public Job GetJobById(Guid sessionId, Guid jobId, bool fullyLoaded)
        {
            return FindJob(job => job.Id == jobId);
        }

        public JobAccounting GetJobAccounting(Guid sessionId, Guid jobLogicalId)
        {
            Job job = FindJob(j => j.LogicalId == jobLogicalId);
            return job == null ? null : new JobAccounting { JobNumber = job.JobNumber };
        }

        /// <summary>
        /// A text load file from the stored building's dimensions, or null for an unknown building.
        /// </summary>
        public FileNode GenerateDesLoadFileNode(Guid sessionId, Guid jobLogicalId, Guid jobBuildingId)
        {
            Job job = FindJob(j => j.LogicalId == jobLogicalId);
            JobBuilding jobBuilding = job == null ? null : job.Buildings.Find(b => b.Id == jobBuildingId);
            if (jobBuilding == null)
                return null;
            Building building = jobBuilding.Building;
            string text = string.Format(CultureInfo.InvariantCulture,
                "DES LOAD FILE\r\nJOB {0} REV {1}\r\nWIDTH {2}\r\nLENGTH {3}\r\nEAVE HEIGHT {4}\r\nPURLIN SPACING {5}\r\nMEZZANINES {6}\r\n",
                job.JobNumber, job.Revision, building.Width, building.Length, building.FrontWall.EaveHeight,
                building.PurlinSpacing, building.Mezzanines.Count);
            return new FileNode("LOAD.DES", Encoding.ASCII.GetBytes(text));
        }

        /// <summary>
        /// One ASCII DXF per building of the request's job: its footprint, width by length, as
        /// four lines.
        /// </summary>
        public DxfExportResponse DxfExport(DxfExportRequest request)
        {
            FileNodeCollection files = new FileNodeCollection();
            for (int i = 0; i < request.Job.Buildings.Count; i++)
            {
                Building building = request.Job.Buildings[i].Building;
                double[] x = { 0, building.Width, building.Width, 0 };
                double[] y = { 0, 0, building.Length, building.Length };
                StringBuilder dxf = new StringBuilder("0\r\nSECTION\r\n2\r\nENTITIES\r\n");
                for (int corner = 0; corner < 4; corner++)
                {
                    int next = (corner + 1) % 4;
                    dxf.AppendFormat(CultureInfo.InvariantCulture, "0\r\nLINE\r\n8\r\nFOOTPRINT\r\n10\r\n{0}\r\n20\r\n{1}\r\n11\r\n{2}\r\n21\r\n{3}\r\n",
                        x[corner], y[corner], x[next], y[next]);
                }
                dxf.Append("0\r\nENDSEC\r\n0\r\nEOF\r\n");
                files.Add(new FileNode(request.Job.JobNumber + "_Building" + (i + 1) + ".dxf", Encoding.ASCII.GetBytes(dxf.ToString())));
            }
            return new DxfExportResponse { Files = files };
        }

        public IList<JobExport> GetJobExportList(Guid sessionId, Guid jobLogicalId)
        {
            lock (jobExports)
                return jobExports.FindAll(export => export.JobLogicalId == jobLogicalId);
        }

        public void SaveJobExport(Guid sessionId, JobExport jobExport)
        {
            lock (jobExports)
                jobExports.Add(jobExport);
        }

        /// <summary>
        /// A copy of the .docx with {JobNumber}, {ProjectName}, {CustomerName} and {Revision}
        /// replaced in word/document.xml; no file when the input is not a .docx.
        /// </summary>
        public ProcessWordDocResponse ProcessWordDocumentUsingJobData(ProcessWordDocRequest request)
        {
            FileNode input = request.InputDocument;
            if (!input.Name.EndsWith(".docx", StringComparison.OrdinalIgnoreCase))
                return new ProcessWordDocResponse();
            Job job = request.Job;
            using (MemoryStream stream = new MemoryStream())
            {
                stream.Write(input.Contents, 0, input.Contents.Length);
                try
                {
                    using (ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Update, true))
                    {
                        ZipArchiveEntry entry = archive.GetEntry("word/document.xml");
                        if (entry == null)
                            return new ProcessWordDocResponse();
                        string xml;
                        using (StreamReader reader = new StreamReader(entry.Open()))
                            xml = reader.ReadToEnd();
                        entry.Delete();
                        xml = xml.Replace("{JobNumber}", SecurityElement.Escape(job.JobNumber))
                            .Replace("{ProjectName}", SecurityElement.Escape(job.ProjectName))
                            .Replace("{CustomerName}", SecurityElement.Escape(job.Customer.FullName))
                            .Replace("{Revision}", job.Revision.ToString(CultureInfo.InvariantCulture));
                        using (StreamWriter writer = new StreamWriter(archive.CreateEntry("word/document.xml").Open()))
                            writer.Write(xml);
                    }
                }
                catch (InvalidDataException)
                {
                    return new ProcessWordDocResponse();
                }
                string name = Path.GetFileNameWithoutExtension(input.Name) + "_" + job.JobNumber + ".docx";
                return new ProcessWordDocResponse { File = new FileNode(name, stream.ToArray()) };
            }
        }

        private Job FindJob(Predicate<Job> match)
        {
            List<byte[]> jobs;
            lock (storedJobs)
                jobs = new List<byte[]>(storedJobs.Values);
            foreach (byte[] data in jobs)
            {
                using (MemoryStream stream = new MemoryStream(data))
                {
                    Job job = (Job)new BinaryFormatter().Deserialize(stream);
                    if (match(job))
                        return job;
                }
            }
            return null;
        }
    }
}
