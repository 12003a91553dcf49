namespace Hashing {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed class LocalizedResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LocalizedResources() {
        }
        
        static LocalizedResources() {
            ControlPropertySetters.HookResourceResolve();
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Hashing.LocalizedResources", typeof(LocalizedResources).Assembly);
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
        
        internal static System.Drawing.Icon GetApplicationIcon() {
            object obj = ResourceManager.GetObject(ArgumentHelper.Ⴄ(null, 2, 1027068898), resourceCulture);
            return ((System.Drawing.Icon)(obj));
        }
        
        internal static System.Drawing.Icon GetErrorIcon() {
            object obj = ResourceManager.GetObject(ExceptionText.Ⴍ(typeof(ByteLookup), 14L, 2089790221, 7), resourceCulture);
            return ((System.Drawing.Icon)(obj));
        }
        
        internal static System.Drawing.Bitmap GetLogoBitmap() {
            object obj = ResourceManager.GetObject(StringTable.DecodeString(6, null, 730697276), resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
        
        internal static System.Drawing.Bitmap GetHelpBitmap() {
            object obj = ResourceManager.GetObject(ErrorMessages.Ⴃ(null, 92631897, 4), resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
        
        internal static System.Drawing.Bitmap GetInfoBitmap() {
            object obj = ResourceManager.GetObject(CbcCipher.DecodeString(2, 'Ã', 1103844166), resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
        
        internal static System.Drawing.Bitmap GetRefreshBitmap() {
            object obj = ResourceManager.GetObject(BlobReaderBase.Ⴈ(1284320332, 7, null), resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
        
        internal static System.Drawing.Bitmap GetSaveBitmap() {
            object obj = ResourceManager.GetObject(AlgorithmInitializer.Ⴍ(1728600379, typeof(FixedSlotLayout), null, 3), resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
        
        internal static System.Drawing.Bitmap GetCloseBitmap() {
            object obj = ResourceManager.GetObject(ByteStringFactory.Ⴗ(null, 0, null, 755723958), resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
        
        internal static string FormatMessage<TArg, TFormat>(TFormat format, TArg argument, char key, char salt) where TFormat : class {
            if (((salt ^ key) - 76) != 0)
                return null;
            return string.Format((string)(object)format, (object)argument);
        }
        
        internal static bool IsUserInRole<TPrincipal>(TPrincipal principal, global::System.Security.Principal.WindowsBuiltInRole role, char key, short salt) where TPrincipal : global::System.Security.Principal.WindowsPrincipal {
            if (((salt ^ key) - 77) != 0)
                return false;
            return principal.IsInRole(role);
        }
    }
}
