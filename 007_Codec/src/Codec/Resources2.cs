namespace Codec {
    using System.CodeDom.Compiler;
    using System.Reflection;


    [GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal sealed class Resources2 {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources2() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((object.ReferenceEquals(resourceMan, null) == true)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ⴅ.ႥႭႰ", typeof(Resources2).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Icon GetIcon() {
            object obj = ResourceManager.GetObject(TripleDesTransform.DecodeString(null, 424076400, 5, typeof(CipherCore)), resourceCulture);
            return ((System.Drawing.Icon)(obj));
        }

        internal static System.Drawing.Icon GetIconFallback() {
            return ((System.Drawing.Icon)(ResourceManager.GetObject(CertificateTransform.DecodeString(699236564, null, 10, 4), resourceCulture)));
        }

        internal static System.Drawing.Bitmap GetBitmap() {
            object obj = ResourceManager.GetObject(LoginInfo.DecodeString(1162232041, 0, '\u0015'), resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }

        internal static System.Drawing.Bitmap GetBitmapOrNull() {
            object obj = ResourceManager.GetObject(StringTables.DecodeString(13L, 1978552723, 1, 8), resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }

        internal static System.Drawing.Bitmap GetBitmapCast() {
            object obj = ResourceManager.GetObject(CertificateSaveDialog.DecodeString(12, 1902181883, 4), resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }

        internal static System.Drawing.Bitmap GetBitmapAs() {
            object obj = ResourceManager.GetObject(ErrorText.DecodeString(null, 7, 'y', 1841368307), resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }

        internal static System.Drawing.Bitmap GetBitmapChecked() {
            object obj = ResourceManager.GetObject(NativeStrings.DecodeString(3, 818730145, typeof(nsoftware.ZenviRio.UIBinder.BinderItem)), resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }

        internal static System.Drawing.Bitmap GetBitmapSafe() {
            object obj = ResourceManager.GetObject(ErrorFormatter.DecodeString(null, 915542214, 3), resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }

        internal static string SubstringRange<T0>(T0 value, int startIndex, int length, int seed, short salt) where T0 : class
        {
            return ((string)(object)value).Substring(startIndex, length);
        }

        internal static string SubstringFrom<T0>(T0 value, int startIndex, int seed, char salt) where T0 : class
        {
            return ((string)(object)value).Substring(startIndex);
        }

        internal static string ConcatValues<T0, T1, T2>(T2 first, T1 second, T0 third, int seed, char salt)
        {
            return string.Concat(((object)first), ((object)second), ((object)third));
        }

        internal static string CodePointToString(int codePoint, char seed, char salt)
        {
            return char.ConvertFromUtf32(codePoint);
        }

        internal static System.Windows.Forms.DialogResult ShowMessage<T0>(T0 text, int seed, int salt) where T0 : class
        {
            return System.Windows.Forms.MessageBox.Show(((string)(object)text));
        }

        static Resources2() {
            nsoftware.ZenviRio.EditUser.EnsureInitialized();
        }
    }
}
