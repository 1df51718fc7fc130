/*
 * Drives the example host's DXF export and Word document commands through their dialogs, as a user
 * would, and checks the files they write, the folder the export remembers and the job's saved
 * state. Each test gets its own host window and its own temporary folder. The file contents come
 * from the in-memory server's generated DXF and filled .docx.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using DORVERIO.Host;
using MBD.Utilities;
using Xunit;
using static DORVERIO.Internal.Tests.DialogScript;

namespace DORVERIO.Internal.Tests
{
    public class DxfAndWordTests
    {
        private readonly JobQuoteForm window = Window();
        private readonly string folder = Path.Combine(Path.GetTempPath(), "dxf-word-" + Guid.NewGuid());

        /// <summary>
        /// Runs one DXF export and returns the path the folder dialog showed when it opened, before
        /// choose edits it and presses a button. That opening path is how the tests see which
        /// folder was remembered.
        /// </summary>
        private string ExportDxf(Action<TextBox, Form> choose)
        {
            string openedAt = null;
            new DialogScript().On("Browse for folder", form =>
            {
                TextBox path = Find<TextBox>(form);
                openedAt = path.Text;
                choose(path, form);
            }).Run(Click(window, "Export DXF"));
            return openedAt;
        }

        [Fact]
        public void DxfFilesGoIntoTheJobNumberFolderAndTheFolderIsRemembered()
        {
            string first = Path.Combine(folder, "first"), second = Path.Combine(folder, "second");
            ExportDxf((path, form) => { path.Text = first; Press(form, "OK"); });
            // The second dialog must open at the first chosen folder. Files land in a subfolder
            // named by the job number. Building 2's footprint is 50 by 100, so its second line
            // ends at x 50, y 100 (group codes 11 and 21).
            Assert.Equal(first, ExportDxf((path, form) => { path.Text = second; Press(form, "OK"); }));
            string dxf = File.ReadAllText(Path.Combine(second, "24017", "24017_Building2.dxf"));
            Assert.Contains("LINE", dxf);
            Assert.Contains("11\r\n50\r\n21\r\n100\r\n", dxf);
            Assert.True(File.Exists(Path.Combine(first, "24017", "24017_Building1.dxf")));

            // Cancel keeps the remembered folder at second, creates no folder, and leaves the
            // stored registry value at second.
            Assert.Equal(second, ExportDxf((path, form) => { path.Text = Path.Combine(folder, "cancelled"); Press(form, "Cancel"); }));
            Assert.False(Directory.Exists(Path.Combine(folder, "cancelled")));
            Assert.Equal(second, RegistryUtil.GetRegistryValue("exportdxffolder", null));
        }

        private string WordDocument(string name)
        {
            // A minimal .docx: a zip holding only word/document.xml with the four placeholders,
            // which is the only entry the server fills.
            string path = Path.Combine(folder, name);
            using (ZipArchive archive = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
            using (StreamWriter writer = new StreamWriter(archive.CreateEntry("word/document.xml").Open()))
                writer.Write("<w:document><w:t>Job {JobNumber} rev {Revision}: {ProjectName} for {CustomerName}</w:t></w:document>");
            return path;
        }

        [Fact]
        public void WordDocumentIsFilledFromTheJobAndSavedWhereTheUserChooses()
        {
            Directory.CreateDirectory(folder);
            string input = WordDocument("Proposal.docx"), output = Path.Combine(folder, "out.docx");
            string proposedName = null;
            // Reports an override change first, so the job starts dirty and the checks below show
            // that the command saved it.
            window.JobPresentation.Job.NotifyJobCompanyVarOverridesChanged();
            Exception opening = Record.Exception(() => new DialogScript()
                .On("Open", form => ChooseFile(form, input))
                .On("Save As", form =>
                {
                    proposedName = FileNameBox(form).Text;
                    ChooseFile(form, output);
                })
                .Run(Click(window, "Process Word document")));
            // Opening the saved document needs a shell association, which Mono has not.
            Assert.True(opening == null || opening is Win32Exception, "" + opening);
            // The save dialog proposes the input's base name, an underscore and the job number.
            Assert.Equal("Proposal_24017.docx", proposedName);
            Assert.Equal("Job 24017 saved (locked: no)", window.StatusText);
            Assert.False(window.JobPresentation.IsJobDirty());
            using (ZipArchive archive = new ZipArchive(File.OpenRead(output)))
            using (StreamReader reader = new StreamReader(archive.GetEntry("word/document.xml").Open()))
                Assert.Contains("Job 24017 rev 2: Riverside Storage Hall for Dana Whitfield", reader.ReadToEnd());

            string notWord = Path.Combine(folder, "notes.txt");
            File.WriteAllText(notWord, "not a Word document");
            // A .txt input yields no document and an error dialog. Only this run's output is
            // counted, and it must hold no save. The cancelled open that follows must simply raise
            // nothing.
            string cleanSaves = new DialogScript()
                .On("Open", form => ChooseFile(form, notWord))
                .On("Error processing Word document", form => Press(form, "OK"))
                .Run(Click(window, "Process Word document"));
            new DialogScript().On("Open", form => Press(form, "Cancel")).Run(Click(window, "Process Word document"));
            Assert.Equal(0, Saves(cleanSaves));
        }
    }
}
