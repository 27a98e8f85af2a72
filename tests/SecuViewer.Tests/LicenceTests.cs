/*
 * Checks that the licence check refuses, with a nonzero error and a null hasp ID, both when run
 * without a licence file and when the file's expiry date has passed.
 */
using System.IO;
using System.Windows.Forms;
using SecuViewer;
using Xunit;

// the settings window and its dialogs share one UI thread and one registry
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LicenceTests
{
    [Fact]
    public void WithoutLicenceTheCheckRefuses()
    {
        cReadLicense lic = new cReadLicense("SecuViewer");

        Assert.NotEqual(0, lic.err);
        Assert.Null(lic.haspID);
    }

    [Fact]
    public void ExpiredTestLicenceIsRefused()
    {
        // The file is written next to the running executable, where this test expects the check to
        // look.
        string dfn = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "SecuViewer.dat");
        // expdate is day * 437 + month * 33 + (year - 2000): 1 January 2001
        File.WriteAllText(dfn, "haspid=1234\nuserid=42\nexpdate=" + (437 + 33 + 1) + "\n");
        try
        {
            cReadLicense lic = new cReadLicense("SecuViewer");

            Assert.NotEqual(0, lic.err);
            Assert.Null(lic.haspID);
            Assert.Equal("", lic.userID);
        }
        finally
        {
            // Deleting in finally stops the file from reaching WithoutLicenceTheCheckRefuses,
            // which relies on no licence file being present.
            File.Delete(dfn);
        }
    }
}
