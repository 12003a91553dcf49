// The obfuscator's call forwards and start-up hook that nsoftware/core (AboutBox, LoadCertificateForm) calls on Hashing
// classes and that nothing defines: each forwards to one framework member; the two trailing key arguments are dummies.
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace Hashing
{
	internal static class ControlPropertySetters
	{
		// The start-up hook of the static constructors: it runs no code of its own here.
		internal static void HookResourceResolve()
		{
		}
	}

	internal static class MiscHelpers
	{
		internal static DialogResult ShowMessage<T0, T1>(T0 text, T1 caption, MessageBoxButtons buttons, char key1, int key2) where T0 : class where T1 : class
		{
			return MessageBox.Show((string)(object)text, (string)(object)caption, buttons);
		}
	}

	internal static class ExecStage
	{
		internal static Process StartProcess<T0>(T0 fileName, int key1, char key2) where T0 : class
		{
			return Process.Start((string)(object)fileName);
		}
	}

	internal static class IntegerConverter
	{
		// LoadCertificateForm's container and password controls.
		internal struct ComponentContainer
		{
			internal IContainer Components;
			internal TextBox PasswordTextBox;
			internal Label PasswordLabel;
			internal CheckBox ShowPasswordCheckBox;
		}
	}

	internal static class ValueConverter
	{
		internal static string GetControlText<T0>(T0 control, int key1, char key2) where T0 : Control
		{
			return control.Text;
		}
	}

	internal static class ControlTextApplier
	{
		internal static void SetText<T0, T1>(T0 control, T1 text, int key1, char key2) where T0 : Control where T1 : class
		{
			control.Text = (string)(object)text;
		}
	}

	internal static class ResourceLookup
	{
		internal static string GetString<T0, T1>(T0 manager, T1 name, int key1, int key2) where T0 : ResourceManager where T1 : class
		{
			return manager.GetString((string)(object)name);
		}
	}

	internal static class AnchorHelper
	{
		internal static bool IsChecked<T0>(T0 checkBox, int key1, char key2) where T0 : CheckBox
		{
			return checkBox.Checked;
		}
	}

	internal static class TextBuilder
	{
		internal static void SetPasswordChar<T0>(T0 textBox, char passwordChar, char key1, int key2) where T0 : TextBox
		{
			textBox.PasswordChar = passwordChar;
		}
	}

	internal static class PacketCodec
	{
		internal static void SuspendControlLayout<T0>(T0 control, char key1, int key2) where T0 : Control
		{
			control.SuspendLayout();
		}
	}

	internal static class RecordWriter2
	{
		internal static void SetDialogResult<T0>(T0 button, DialogResult result, int key1, int key2) where T0 : Button
		{
			button.DialogResult = result;
		}
	}

	internal static class RecordBase
	{
		internal static void SetLocation<T0>(T0 control, Point location, int key1, char key2) where T0 : Control
		{
			control.Location = location;
		}
	}

	internal static class AesEncryptor
	{
		internal static void SetControlName<T0, T1>(T0 control, T1 name, int key1, char key2) where T0 : Control where T1 : class
		{
			control.Name = (string)(object)name;
		}
	}

	internal static class StreamDecoder
	{
		internal static void SetTabIndex<T0>(T0 control, int tabIndex, char key1, int key2) where T0 : Control
		{
			control.TabIndex = tabIndex;
		}
	}

	internal static class ReceiveBuffer2
	{
		internal static void SetButtonStyle<T0>(T0 button, bool useVisualStyleBackColor, int key1, int key2) where T0 : ButtonBase
		{
			button.UseVisualStyleBackColor = useVisualStyleBackColor;
		}
	}

	internal static class SessionHelpers
	{
		internal static void ConfigureControlAutoSize<T0>(T0 control, bool autoSize, char key1, int key2) where T0 : Control
		{
			control.AutoSize = autoSize;
		}
	}
}

namespace nsoftware.core
{
	internal static partial class GenCertDlg
	{
		internal static void SetControlSize<T0>(T0 control, Size size, char key1, int key2) where T0 : Control
		{
			control.Size = size;
		}
	}
}
