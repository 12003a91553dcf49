/*
 * Runs ModuleInit.Initialize from the static constructor, once, before the class is first used.
 */
namespace Ciphers {
    sealed class Bootstrapper {

        [System.Security.SecuritySafeCritical]
        static Bootstrapper() {
            ModuleInit.Initialize();
        }
    }
}
