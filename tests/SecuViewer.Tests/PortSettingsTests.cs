/*
 * Tests COMParams and the port-name editor. Saved values load back, a clone changes apart from its
 * source, and a missing key gives defaults. The drop-down lists the serial ports, and typed names
 * are checked through a prompt that Answer replies to.
 */
using System;
using System.ComponentModel;
using System.IO.Ports;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using com.bratanix;
using Xunit;

public class PortSettingsTests
{
    const string Key = @"SOFTWARE\SecuViewer.Tests\COMParams";

    [Fact]
    public void SavedSettingsLoadBackAndACloneIsApart()
    {
        COMParams prm = new COMParams(Key);
        prm.Out1.PortName = "COM7";
        prm.OutBaud1 = 19200;
        prm.OutDataBits1 = 7;
        prm.OutParity1 = Parity.Even;
        prm.OutStopBits1 = StopBits.Two;
        prm.OutHandshake1 = Handshake.XOnXOff;
        prm.Delay1 = 750;
        prm.Save();

        COMParams back = new COMParams(Key);
        back.Load();
        // Both arrays are in the same order, so one assertion covers every field that was set.
        Assert.Equal(new object[] { "COM7", 19200, 7, Parity.Even, StopBits.Two, Handshake.XOnXOff, 750 },
            new object[] { back.OutPort1, back.OutBaud1, back.OutDataBits1, back.OutParity1, back.OutStopBits1, back.OutHandshake1, back.Delay1 });

        COMParams copy = (COMParams)back.Clone();
        Assert.Equal(Handshake.XOnXOff, copy.OutHandshake1);
        copy.OutBaud1 = 4800;
        copy.Delay1 = 100;
        // After the copy is changed to 4800 and 100, the source still holds 19200 and 750.
        Assert.Equal(19200, back.OutBaud1);
        Assert.Equal(750, back.Delay1);
    }

    [Fact]
    public void MissingKeyGivesDefaults()
    {
        COMParams prm = new COMParams(@"SOFTWARE\SecuViewer.Tests\None");
        prm.Load();

        // No key exists, so the loaded values are the defaults, 500 and 9600.
        Assert.Equal(500, prm.Delay1);
        Assert.Equal(9600, prm.OutBaud1);
    }

    [Fact]
    public void PortNameDropDownListsTheSerialPorts()
    {
        EditorService svc = new EditorService();
        object value = new PortNameEditor().EditValue(null, svc, "COM1");

        Assert.Equal(SerialPort.GetPortNames(), svc.Listed);
        // The expected result is the first listed port, which EditorService selects, or null when
        // none are listed.
        Assert.Equal(svc.Listed.Length > 0 ? svc.Listed[0] : null, value);
    }

    [Fact]
    public void TypedPortNameIsCheckedAndEmptyIgnored()
    {
        COMParams prm = new COMParams(Key);
        prm.Out1.PortName = "COM7";

        prm.OutPort1 = " ";
        Assert.Equal("COM7", prm.OutPort1);
        // An unknown name raises a prompt: No keeps COM7, and Yes stores the name trimmed.
        Answer(DialogResult.No, () => prm.OutPort1 = "NOPORT");
        Assert.Equal("COM7", prm.OutPort1);
        Answer(DialogResult.Yes, () => prm.OutPort1 = " NOPORT ");
        Assert.Equal("NOPORT", prm.OutPort1);
    }

    // answers the message box that the action shows
    static void Answer(DialogResult answer, Action action)
    {
        // A Forms timer ticks on this thread's message loop, which the modal prompt runs while
        // action() blocks.
        Timer t = new Timer { Interval = 200 };
        bool shown = false;
        t.Tick += (s, e) =>
        {
            if (Application.OpenForms.Count > 0)
            {
                shown = true;
                // Setting DialogResult closes the modal form with that answer.
                Application.OpenForms[0].DialogResult = answer;
            }
        };
        t.Start();
        action();
        t.Dispose();
        // Fails if no form appeared, so a missing prompt cannot pass silently.
        Assert.True(shown);
    }

    /// <summary>
    /// Stands in for the drop-down host: it returns itself for any service type.
    /// </summary>
    class EditorService : IServiceProvider, IWindowsFormsEditorService
    {
        public string[] Listed;

        public object GetService(Type serviceType) { return this; }

        public void DropDownControl(Control control)
        {
            // Records the list instead of showing it, then selects the first item as a user pick
            // would.
            ListBox lb = (ListBox)control;
            Listed = new string[lb.Items.Count];
            lb.Items.CopyTo(Listed, 0);
            if (lb.Items.Count > 0)
                lb.SelectedIndex = 0;
        }

        public void CloseDropDown() { }

        public DialogResult ShowDialog(Form dialog) { return DialogResult.None; }
    }
}
