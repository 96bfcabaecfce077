// SQLite is real: Debian's libsqlite3 through DllImport (only the calls the module makes).
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    [DllImport("libsqlite3.so.0")]
    internal static extern unsafe void* sqlite3_column_text16(void* statement, int column);
}
