/*
 * Settings dialog that shows cMaster's web server and gate count plus an editable copy of the port
 * parameters, saving all of them only on OK.
 */
using System;
using System.Windows.Forms;
using com.bratanix;

namespace SecuViewer
{
    public partial class fSettings : Form
    {
        internal fSettings(COMParams prm)
        {
            InitializeComponent();

            txtWww.Text = cMaster.www;
            numGates.Value = cMaster.NGates;
            // The grid edits a clone, so prm stays as it was loaded.
            pgPorts.SelectedObject = prm.Clone();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            cMaster.www = txtWww.Text;
            cMaster.NGates = (int)numGates.Value;
            cMaster.SaveUserPref();
            ((COMParams)pgPorts.SelectedObject).Save();
        }
    }
}
