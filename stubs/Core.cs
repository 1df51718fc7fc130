// Stand-in for the host client's non-visual parts (MBD, MBD.Data, MBD.IO, MBD.Query, MBD.Units,
// MBD.Utilities, MBD.Services, MBD.Presentation), which can't be had: the members the plug-in and
// the example host call, each doing that work plainly. Not the host's own code.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using MBD.Data;
using MBD.Data.Business;
using MBD.Units;
using Microsoft.Win32;

namespace MBD
{
    public delegate void ServerCallDelegate();

    /// <summary>
    /// The business server as the plug-in calls it.
    /// </summary>
    public interface IBusinessServer
    {
        Job GetJobById(Guid sessionId, Guid jobId, bool fullyLoaded);
        MBD.Data.Business.Prices.JobAccounting GetJobAccounting(Guid sessionId, Guid jobLogicalId);
        FileNode GenerateDesLoadFileNode(Guid sessionId, Guid jobLogicalId, Guid jobBuildingId);
        MBD.Query.DxfExportResponse DxfExport(MBD.Query.DxfExportRequest request);
        IList<JobExport> GetJobExportList(Guid sessionId, Guid jobLogicalId);
        void SaveJobExport(Guid sessionId, JobExport jobExport);
        MBD.Query.ProcessWordDocResponse ProcessWordDocumentUsingJobData(MBD.Query.ProcessWordDocRequest request);
    }

    public class SessionExpiredException : Exception
    {
    }

    public class GraphCloneContext
    {
    }

    public static class BoolExtensions
    {
        public static string GetYNString(this bool value)
        {
            return value ? "Y" : "N";
        }
    }
}

namespace MBD.Data
{
    /// <summary>
    /// A file (with its contents) or a directory (with its children), kept in memory.
    /// </summary>
    [Serializable]
    public class FileNode
    {
        public FileNode(string name, bool isDirectory)
        {
            Name = name;
            IsDirectory = isDirectory;
        }

        public FileNode(string name, byte[] contents)
        {
            Name = name;
            Contents = contents;
        }

        public string Name { get; set; }
        public bool IsDirectory { get; }
        public byte[] Contents { get; set; }
        public bool ContentsLoaded { get { return Contents != null; } }
        public FileNodeCollection Children { get; } = new FileNodeCollection();

        public static FileNode LoadFromFile(string path)
        {
            return new FileNode(Path.GetFileName(path), File.ReadAllBytes(path));
        }

        public void SaveToFile(string path)
        {
            File.WriteAllBytes(path, Contents ?? new byte[0]);
        }

        /// <summary>
        /// Writes this node under dir: a file as dir/Name, a directory as dir/Name with its children.
        /// </summary>
        public void SaveToDirectory(string dir)
        {
            if (IsDirectory)
                SaveDirectoryNode(dir);
            else
                SaveToFile(Path.Combine(dir, Name));
        }

        public void SaveDirectoryNode(string dir)
        {
            string path = Path.Combine(dir, Name);
            Directory.CreateDirectory(path);
            foreach (FileNode child in Children)
                child.SaveToDirectory(path);
        }

        /// <summary>
        /// Renames every node of the subtree whose name is a key of the map, by the map's comparer.
        /// </summary>
        public void RenameRecursively(IDictionary<string, string> newNames)
        {
            string newName;
            if (newNames.TryGetValue(Name, out newName))
                Name = newName;
            foreach (FileNode child in Children)
                child.RenameRecursively(newNames);
        }

        public override string ToString()
        {
            return Name;
        }
    }

    [Serializable]
    public class FileNodeCollection : List<FileNode>
    {
    }
}

namespace MBD.IO
{
    public static class FileNodeUtil
    {
        /// <summary>
        /// Adds node to parent, renamed "Name (2)", "Name (3)"… while a sibling has its name.
        /// </summary>
        public static void AddWithUniqueName(FileNode parent, FileNode node)
        {
            string name = node.Name;
            for (int i = 2; FindFileByName(parent, node.Name) != null; i++)
                node.Name = name + " (" + i + ")";
            parent.Children.Add(node);
        }

        public static FileNode FindFileByName(FileNode directory, string name)
        {
            return directory.Children.Find(child => string.Equals(child.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }
}

namespace MBD.Query
{
    public class DxfExportRequest
    {
        public Guid SessionId { get; set; }
        public Job Job { get; set; }
    }

    public class DxfExportResponse
    {
        public FileNodeCollection Files { get; set; }
    }

    public class ProcessWordDocRequest
    {
        public Guid SessionId { get; set; }
        public Job Job { get; set; }
        public FileNode InputDocument { get; set; }
        public bool CreatePdf { get; set; }
        public bool SaveToJob { get; set; }
    }

    public class ProcessWordDocResponse
    {
        public FileNode File { get; set; }
    }
}

namespace MBD.Units
{
    public class DistanceUnitConverter
    {
        /// <summary>
        /// Feet as feet-inches to the nearest inch: 40 gives 40', 40.5 gives 40'-6".
        /// </summary>
        public string ToTargetUnitShortString(double feet)
        {
            long inches = (long)Math.Round(feet * 12, MidpointRounding.AwayFromZero);
            string result = (inches / 12) + "'";
            if (inches % 12 != 0)
                result += "-" + (inches % 12) + "\"";
            return result;
        }
    }
}

namespace MBD.Utilities
{
    /// <summary>
    /// Values kept under HKCU\Software\DORVERIO (under Mono, its registry file).
    /// </summary>
    public static class RegistryUtil
    {
        private const string KeyPath = @"Software\DORVERIO";

        public static string GetRegistryValue(string name, string defaultValue)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath))
            {
                return key == null ? defaultValue : (string)key.GetValue(name, defaultValue);
            }
        }

        public static void StoreRegistryValue(string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                key.SetValue(name, value);
            }
        }
    }

    public static class SessionUtil
    {
        public static void PerformServerCall(MBD.Presentation.JobPresentation jobPresentation, IBusinessServer businessServer, ServerCallDelegate serverCall)
        {
            serverCall();
        }
    }
}

namespace MBD.Services
{
    public interface IDesLoadNodeFactory
    {
        FileNode CreateDesLoadNode(Guid jobBuildingId);
    }

    /// <summary>
    /// A DES load node factory that asks the given call, normally the business server.
    /// </summary>
    public class ClientDesLoadNodeFactory : IDesLoadNodeFactory
    {
        private readonly Func<Guid, FileNode> generate;

        private ClientDesLoadNodeFactory(Func<Guid, FileNode> generate)
        {
            this.generate = generate;
        }

        public static IDesLoadNodeFactory Create(Func<Guid, FileNode> generate)
        {
            return new ClientDesLoadNodeFactory(generate);
        }

        public FileNode CreateDesLoadNode(Guid jobBuildingId)
        {
            return generate(jobBuildingId);
        }
    }

    public class MultiBuildingMbsExportService
    {
        public MultiBuildingMbsExportService(MBD.Presentation.JobPresentation jobPresentation)
        {
        }

        /// <summary>
        /// A directory named after the job number and revision, with a folder per building
        /// holding the current vendor's design files (else the building's own), and the
        /// factory's DES load file where that folder has none.
        /// </summary>
        public FileNode ExportMultiBuildingJob(Job job, IDesLoadNodeFactory desLoadNodeFactory)
        {
            FileNode root = new FileNode(job.JobNumber + "_R" + job.Revision, true);
            foreach (JobBuilding jobBuilding in job.Buildings)
            {
                // Inch marks are left out of the folder name: Windows allows no '"' in a file name.
                FileNode buildingFolder = new FileNode(jobBuilding.GetComputedDisplayName().Replace("\"", ""), true);
                JobBuildingVendorPrices vendorPrices = jobBuilding.GetVendorPrices(job.CurrentVendor);
                FileNode designDirectory = vendorPrices != null && vendorPrices.DesignDirectory != null ?
                    vendorPrices.DesignDirectory : jobBuilding.DesignDirectory;
                if (designDirectory != null)
                    buildingFolder.Children.AddRange(designDirectory.Children);
                if (!buildingFolder.Children.Exists(file => file.Name.EndsWith(".DES", StringComparison.OrdinalIgnoreCase)))
                {
                    FileNode desLoadNode = desLoadNodeFactory.CreateDesLoadNode(jobBuilding.Id);
                    if (desLoadNode != null)
                        buildingFolder.Children.Add(desLoadNode);
                }
                MBD.IO.FileNodeUtil.AddWithUniqueName(root, buildingFolder);
            }
            return root;
        }
    }
}

namespace MBD.Presentation
{
    public interface IJobSaver
    {
        void SaveJob(bool forceSave);
    }

    /// <summary>
    /// The job as the client shows it, with the session and the selected building. The job is
    /// dirty from a change of its company variable overrides until the host marks it saved.
    /// </summary>
    public class JobPresentation
    {
        private bool jobDirty;

        public JobPresentation(Job job, Guid sessionId)
        {
            Job = job;
            SessionId = sessionId;
            job.JobCompanyVarOverridesChanged += delegate { jobDirty = true; };
        }

        public Job Job { get; }
        public Guid SessionId { get; }
        public JobBuilding SelectedJobBuilding { get; set; }

        public bool IsJobDirty()
        {
            return jobDirty;
        }

        public void MarkJobSaved()
        {
            jobDirty = false;
        }
    }

    public class UnitConverterProvider
    {
        public DistanceUnitConverter DistanceUnitConverter { get { return new DistanceUnitConverter(); } }
    }

    public static class StringUtil
    {
        /// <summary>
        /// The value's [Description], else its name.
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            System.Reflection.FieldInfo field = value.GetType().GetField(value.ToString());
            DescriptionAttribute description = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return description == null ? value.ToString() : description.Description;
        }
    }
}
