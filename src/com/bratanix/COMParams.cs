/*
 * Holds the settings of one serial output port and a switch delay, shown in a property grid with
 * Greek labels under a single category. The port properties read and write the wrapped SerialPort
 * directly, while the delay lives in a field. Load and Save use the base class helpers under the
 * keys Delay and OutPort, with every port setting packed into one delimited string. Clone builds a
 * copy with its own SerialPort.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;


namespace com.bratanix
{
    internal class COMParams : ParamsBase
    {
        private const string CTG_OUT1 = "Έξοδος 1";
        private const int DEF_DELAY = 500;

        /// <summary>
        /// The public field and the Out1 property refer to the same port. Load replaces it with a
        /// new instance, so a reference taken earlier no longer reflects loaded values.
        /// </summary>
        public SerialPort m_OutSp1 = new SerialPort();

        private int m_delay1 = DEF_DELAY;

        /// <summary>
        /// This must match the separator SavePort writes between fields.
        /// </summary>
        private readonly char[] delim = { '\x04' };

        public COMParams(string key) : base(key) { }

		/// <summary>
		/// This hides the port object itself from the grid; its settings appear through the
		/// properties below.
		/// </summary>
		[Browsable(false)]
		public SerialPort Out1 {
			get { return m_OutSp1; }
			private set { m_OutSp1 = value; }
		}

        /// <summary>
        /// The PortNameEditor drop-down supplies a detected name, and both picked and typed names
        /// go through CheckAndReturnPort.
        /// </summary>
        [DisplayName("Θύρα εξόδου 1"), DefaultValue("COM1"), Category(CTG_OUT1)]
        [Description("Η σειριακή θύρα στην οποία είναι συνδεδεμένοι οι διακόπτες εξόδου (και πιθανόν και οι φωτεινές ενδείξεις)")]
		[Editor(typeof(PortNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public String OutPort1 {
			get { return m_OutSp1.PortName; }
            set { CheckAndReturnPort(value,Out1); }
        }

        [DisplayName("Χρόνος ανοίγματος διακόπτη (ms)"), DefaultValue(DEF_DELAY), Category(CTG_OUT1)]
        [Description("Ο χρόνος που μεσολαβεί μεταξύ του ανοίγματος και του κλεισίματος κάποιου διακόπτη ελέγχου πύλης (και πιθανόν ελέγχου φωτεινής ένδειξης)")]
        public int Delay1
        {
            get { return m_delay1; }
            set { m_delay1 = value; }
        }

        [DefaultValue(Handshake.None), DisplayName("Flow Control"), Category(CTG_OUT1)]
        public Handshake OutHandshake1
        {
            get { return m_OutSp1.Handshake; }
            set { m_OutSp1.Handshake = value; }
        }

        [DefaultValue(Parity.None), DisplayName("Ισοτιμία"), Category(CTG_OUT1)]
        public Parity OutParity1
        {
            get { return m_OutSp1.Parity; }
            set { m_OutSp1.Parity = value; }
        }

        [DefaultValue(StopBits.One), DisplayName("Stop Bits"), Category(CTG_OUT1)]
        public StopBits OutStopBits1
        {
            get { return m_OutSp1.StopBits; }
            set { m_OutSp1.StopBits = value; }
        }

        [DefaultValue(8), DisplayName("Data Bits"), Category(CTG_OUT1)]
        public int OutDataBits1
        {
            get { return m_OutSp1.DataBits; }
            set { m_OutSp1.DataBits = value; }
        }

        [DefaultValue(9600), DisplayName("Baud Rate"), Category(CTG_OUT1)]
        public int OutBaud1
        {
            get { return m_OutSp1.BaudRate; }
            set { m_OutSp1.BaudRate = value; }
        }

        /// <summary>
        /// Trims the value and applies it only when it is non-empty and is either among the ports
        /// found now or confirmed in a Yes/No box that defaults to No. Otherwise the port name is
        /// left as it was, so " COM3 " on a machine that has COM3 sets "COM3".
        /// </summary>
        private void CheckAndReturnPort(String value, SerialPort sp)
        {
            String[] names = SerialPort.GetPortNames();
            String fs = String.IsNullOrEmpty(value) ? String.Empty : value.Trim();

            if (!String.IsNullOrEmpty(fs))
            {
                if (Array.IndexOf<String>(names, fs) < 0)
                {
                    if (DialogResult.Yes == MessageBox.Show("Δεν υπάρχει τέτοια θύρα. Είστε σίγουρος/η;",
                        "ΠΡΟΣΟΧΗ", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2))
                        sp.PortName = fs;
                }
                else
                    sp.PortName = fs;
            }
        }

        public override void Load()
        {
            Delay1 = LoadInt("Delay", DEF_DELAY);
            Out1 = LoadPort("OutPort", Out1);
        }

        public override void Save()
        {
            SaveValue("Delay", Delay1);
            SavePort("OutPort", Out1);
        }

        private void SavePort(string key, SerialPort port)
        {
            // Packs name, baud, data bits and the numeric parity, stop bits and handshake, in that
            // order. With the defaults COM1, 9600, 8, Parity.None, StopBits.One and
            // Handshake.None, this gives "COM1\x049600\x048\x040\x041\x040".
            string s = String.Format("{0}\x04{1}\x04{2}\x04{3}\x04{4}\x04{5}", port.PortName
                , port.BaudRate, port.DataBits, (Int32)port.Parity, (Int32)port.StopBits, (Int32)port.Handshake);
            SaveValue(key, s);
        }

        /// <summary>
        /// Builds a new SerialPort from the packed string, setting fields in order as far as they
        /// are present. An empty value gives a default SerialPort. A parse or range error stops at
        /// that field and returns the port with earlier fields set and defaults for the rest.
        /// </summary>
        private SerialPort LoadPort(string key, SerialPort port)
        {
            string s = LoadString(key, String.Empty);
            SerialPort x = new SerialPort();

            try
            {
                if (String.IsNullOrEmpty(s))
                    return x;

                string[] fs = s.Split(delim);

                if (fs.Length >= 1)
                    x.PortName = fs[0];
                if (fs.Length >= 2)
                    x.BaudRate = Convert.ToInt32(fs[1]);
                if (fs.Length >= 3)
                    x.DataBits = Convert.ToInt32(fs[2]);
                if (fs.Length >= 4)
                    x.Parity = (Parity)Convert.ToInt32(fs[3]);
                if (fs.Length >= 5)
                    x.StopBits = (StopBits)Convert.ToInt32(fs[4]);
                if (fs.Length >= 6)
                    x.Handshake = (Handshake)Convert.ToInt32(fs[5]);

                return x;
            }
            catch
            {
                return x;
            }
        }

		public override object Clone() {
			COMParams newone = new COMParams(RegistryString);
			newone.Delay1 = Delay1;
			
			if (Out1 != null) {
				// Handshake is copied separately because this constructor does not take it.
				newone.Out1 = new SerialPort(Out1.PortName, Out1.BaudRate, Out1.Parity, Out1.DataBits, Out1.StopBits);
				newone.Out1.Handshake = Out1.Handshake;
			}

			return newone;
		}
    
    }

}
