/*
 * Tests cMaster's preferences and the fSettings window against the registry. Values preset before
 * cMaster is first used are read once, SaveUserPref writes them back, OK stores what was entered
 * and Cancel stores nothing. EditInWindow drives the form like a user, and Stored reads back what
 * the registry now holds.
 */
using System;
using System.Windows.Forms;
using com.bratanix;
using Microsoft.Win32;
using SecuViewer;
using Xunit;

public class SettingsTests
{
    const string PrefKey = @"SOFTWARE\ZALTALIN Hellas\SecuViewer";
    const string PortsKey = @"SOFTWARE\SecuViewer.Tests\Window";
    static readonly string wwwAtStart;
    static readonly int gatesAtStart;

    static SettingsTests()
    {
        // cMaster reads the registry once: its values go in before anything touches cMaster
        using (RegistryKey rk = Registry.CurrentUser.CreateSubKey(PrefKey))
        {
            rk.SetValue("web_server", "start.test");
            rk.SetValue("gates_no", 12);
        }
        // Captured here, since later tests overwrite cMaster's values.
        wwwAtStart = cMaster.www;
        gatesAtStart = cMaster.NGates;
    }

    [Fact]
    public void PreferencesAreReadClampedAndSaved()
    {
        Assert.Equal("start.test", wwwAtStart);
        // 12 was stored but 8 is read, the same maximum as the numGates control.
        Assert.Equal(8, gatesAtStart);

        cMaster.www = "saved.test";
        cMaster.NGates = 5;
        cMaster.SaveUserPref();
        object[] stored = Stored();
        Assert.Equal("saved.test", stored[0]);
        Assert.Equal(5, stored[1]);
    }

    [Fact]
    public void WindowSavesOnOK()
    {
        Assert.Equal(EditInWindow("btnOK"), Stored());
    }

    [Fact]
    public void WindowSavesNothingOnCancel()
    {
        object[] before = Stored();
        EditInWindow("btnCancel");
        Assert.Equal(before, Stored());
    }

    // opens the window as Main does, enters new values, presses the button and returns what was entered
    static object[] EditInWindow(string button)
    {
        COMParams prm = new COMParams(PortsKey);
        prm.Load();
        // Each value differs from the current one. NGates % 8 + 1 maps 1–7 to n+1 and 8 to 1,
        // which keeps it inside numGates' range of 1 to 8.
        object[] entered = { Guid.NewGuid().ToString(), cMaster.NGates % 8 + 1, prm.Delay1 + 1 };
        using (fSettings f = new fSettings(prm))
        {
            f.Show();
            Assert.Equal(cMaster.www, f.Controls["txtWww"].Text);
            f.Controls["txtWww"].Text = (string)entered[0];
            ((NumericUpDown)f.Controls["numGates"]).Value = (int)entered[1];
            ((COMParams)((PropertyGrid)f.Controls["pgPorts"]).SelectedObject).Delay1 = (int)entered[2];
            // The grid holds a clone, so prm has not seen the new delay.
            Assert.NotEqual(entered[2], prm.Delay1);
            ((Button)f.Controls[button]).PerformClick();
        }
        return entered;
    }

    // the user preferences in the registry and the delay that a new COMParams loads
    static object[] Stored()
    {
        // A fresh COMParams reads the delay from the registry, not from any object in memory.
        COMParams prm = new COMParams(PortsKey);
        prm.Load();
        using (RegistryKey rk = Registry.CurrentUser.OpenSubKey(PrefKey))
            return new object[] { rk.GetValue("web_server"), rk.GetValue("gates_no"), prm.Delay1 };
    }
}
