/*
 * Lets a property grid edit a port name by dropping down a list of the serial ports present when
 * the drop-down opens. Double-clicking an entry closes the list, and the selected item becomes the
 * new value.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.IO.Ports;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace com.bratanix {
	internal class PortNameEditor : UITypeEditor {
		IWindowsFormsEditorService svc;

		public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context) {
			return UITypeEditorEditStyle.DropDown;
		}

		public override object EditValue(System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value) {
			svc = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (svc == null)
				return base.EditValue(context, provider, value);
			
			ListBox lb = new ListBox();
			lb.MouseDoubleClick += new MouseEventHandler(lb_MouseDoubleClick);
			lb.Items.Clear();
			lb.Items.AddRange(SerialPort.GetPortNames());
			svc.DropDownControl(lb);
			// Closing without a selection yields null, which CheckAndReturnPort treats as empty
			// and ignores.
			value = lb.SelectedItem;
			lb.Dispose();
			return value;
		}

		void lb_MouseDoubleClick(object sender, MouseEventArgs e) {
			svc.CloseDropDown();
		}
	}
}
