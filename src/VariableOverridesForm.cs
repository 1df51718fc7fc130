/*
 * Edits per-company variable overrides for one job in a grid with one row per JobVariableId other
 * than None. The constructor collects the sales person's employer and its parent companies. For
 * each it keeps a working override collection, taken from GraphClone of the job's existing one or
 * created empty, then fills the grid for the employer. Switching company redisplays that company's
 * collection, cell edits update it, and only closing with OK writes them back into the job.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MBD.Data.Business;
using WW.Windows.Forms;
using MBD.Presentation;

namespace DORVERIO.Internal
{
    public partial class VariableOverridesForm : Form
    {
        private Job job;
        /// <summary>
        /// Holds the employer first, then each parent up the chain, in the same order as the combo
        /// box.
        /// </summary>
        private List<CompanyT> companies = new List<CompanyT>();
        /// <summary>
        /// Working overrides per company, edited through the grid and written into the job's
        /// company info in OnClosing.
        /// </summary>
        private Dictionary<CompanyT, JobCompanyVarOverrideCollection> companyToVarOverrides = new Dictionary<CompanyT, JobCompanyVarOverrideCollection>();

        public VariableOverridesForm(Job job)
        {
            InitializeComponent();

            this.job = job;

            // compact UI
            this.dataGridView.RowTemplate.Height = 18;

            // populate company list
            CompanyT company = job.SalesPerson.Employer;
            this.companies.Add(company);
            // The employer must be non-null, since its Parent is read at once; the loop stops at
            // the first company without a parent. Example: A with parent B gives [A, B].
            while (company.Parent != null)
            {
                company = company.Parent;
                this.companies.Add(company);
            }
            foreach(CompanyT c in this.companies)
            {
                this.companyComboBox.Items.Add(c);

                JobCompanyInfo jci;
                JobCompanyVarOverrideCollection overrides;
                if (this.job.JobCompanyInfoCollection.TryGetValue(c, out jci))
                {
                    // An existing company info supplies its overrides through GraphClone; a
                    // company without one starts from an empty collection.
                    overrides = (JobCompanyVarOverrideCollection)jci.JobCompanyVarOverrides.GraphClone(new MBD.GraphCloneContext());
                }
                else
                {
                    overrides = new JobCompanyVarOverrideCollection();
                }
                this.companyToVarOverrides.Add(c, overrides);
            }
            // Selecting the employer raises SelectedIndexChanged before any rows exist, so
            // ShowOverrides fills no cells then. The explicit call after the rows are built does
            // the filling.
            this.companyComboBox.SelectedItem = job.SalesPerson.Employer;

            // create datagridview rows
            foreach(JobVariableId varId in Enum.GetValues(typeof(JobVariableId)))
            {
                // None is skipped; each other id becomes a row headed by its enum description,
                // with the id kept in Tag for lookups.
                if(varId != JobVariableId.None)
                {
                    DataGridViewRow newRow = AddRow(StringUtil.GetEnumDescription(varId));
                    newRow.Tag = varId;
                }
            }

            // have to do this here to initialize everything
            this.ShowOverrides(job.SalesPerson.Employer);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            // Writes back only on OK; any other close leaves the job's company info as it was.
            if(this.DialogResult == DialogResult.OK)
            {
                // save overrides
                foreach (CompanyT company in this.companyToVarOverrides.Keys)
                {
                    JobCompanyVarOverrideCollection newOverrides = this.companyToVarOverrides[company];
                    // An empty working collection clears an existing company info's overrides but
                    // never creates a new company info.
                    if(newOverrides.Count == 0)
                    {
                        // clear existing company info
                        JobCompanyInfo jci;
                        if (this.job.JobCompanyInfoCollection.TryGetValue(company, out jci))
                        {
                            jci.JobCompanyVarOverrides.Clear();
                        }
                    }
                    else
                    {
                        // get existing company info
                        JobCompanyInfo jci;
                        if (this.job.JobCompanyInfoCollection.TryGetValue(company, out jci))
                        {
                            // Clearing before copying makes the result a replacement, so an
                            // override removed in the grid is removed from the job too.
                            jci.JobCompanyVarOverrides.Clear();
                        }
                        else
                        {
                            // create new company info
                            jci = new JobCompanyInfo(company);
                            this.job.JobCompanyInfoCollection.Add(jci);
                        }

                        // copy overrides
                        foreach (JobVariableId varId in newOverrides.Keys)
                        {
                            jci.JobCompanyVarOverrides[varId] = newOverrides[varId];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills each row from the company's collection by the id in the row's Tag. Setting a cell
        /// raises CellValueChanged, which stores the same value back for the selected company.
        /// </summary>
        private void ShowOverrides(CompanyT company)
        {
            JobCompanyVarOverrideCollection overrideCollection = this.companyToVarOverrides[company];

            foreach (DataGridViewRow row in this.dataGridView.Rows)
            {
                JobVariableId varId = (JobVariableId)row.Tag;
                string varValue = string.Empty;
                overrideCollection.TryGetValue(varId, out varValue);
                row.Cells[0].Value = varValue;
            }
        }

        private DataGridViewRow AddRow(string rowName)
        {
            DataGridViewRow row = new DataGridViewRow();
            row.Height = this.dataGridView.RowTemplate.Height;
            row.HeaderCell.Value = rowName;
            this.dataGridView.Rows.Add(row);
            // Returns the grid's last row, the one just added, so the caller's Tag lands on the
            // row the grid holds.
            return this.dataGridView.Rows[this.dataGridView.Rows.Count - 1];
        }

        private void companyComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            CompanyT company = (CompanyT)this.companyComboBox.SelectedItem;
            this.ShowOverrides(company);
        }

        /// <summary>
        /// Keeps the working collection in step with the grid for the selected company. An emptied
        /// or null cell removes the override, and anything else sets it; for example, clearing a
        /// cell that read 12 removes that id.
        /// </summary>
        private void dataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            CompanyT company = (CompanyT)this.companyComboBox.SelectedItem;
            if (company != null)
            {
                JobCompanyVarOverrideCollection overrideCollection = this.companyToVarOverrides[company];
                DataGridViewRow row = this.dataGridView.Rows[e.RowIndex];
                JobVariableId varId = (JobVariableId)row.Tag;
                string varValue = (string)row.Cells[0].Value;
                if (string.IsNullOrEmpty(varValue))
                {
                    overrideCollection.Remove(varId);
                }
                else
                {
                    overrideCollection[varId] = varValue;
                }
            }
        }
    }
}
