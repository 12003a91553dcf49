/* Stand-in for the driver's native setup library, which is not in the tree.
 * unixODBC's SQLConfigDataSource loads the library named by the driver's Setup= entry in odbcinst.ini
 * and calls its ConfigDSN. This one writes the data source and each KEY=VALUE attribute with odbcinst's
 * own calls, in the system or user odbc.ini as the config mode that SQLConfigDataSource set says. */
#include <string.h>
#include <odbcinst.h>

BOOL INSTAPI ConfigDSN(HWND hwnd, WORD request, LPCSTR driver, LPCSTR attributes)
{
    char dsn[256] = "";
    const char *p;
    (void)hwnd;
    for (p = attributes; p && *p; p += strlen(p) + 1)
        if (strncmp(p, "DSN=", 4) == 0)
            strncpy(dsn, p + 4, sizeof(dsn) - 1);
    if (!dsn[0])
        return 0;
    if (request == ODBC_REMOVE_DSN)
        return SQLRemoveDSNFromIni(dsn);
    if (request == ODBC_ADD_DSN && !SQLWriteDSNToIni(dsn, driver))
        return 0;
    for (p = attributes; *p; p += strlen(p) + 1) {
        char key[256];
        const char *eq = strchr(p, '=');
        size_t n = eq ? (size_t)(eq - p) : 0;
        if (!eq || n >= sizeof(key) || strncmp(p, "DSN=", 4) == 0)
            continue;
        memcpy(key, p, n);
        key[n] = 0;
        if (!SQLWritePrivateProfileString(dsn, key, eq + 1, "ODBC.INI"))
            return 0;
    }
    return 1;
}
