// SQLite is real: Debian's libsqlite3 through DllImport (only the calls the module makes, and what
// its callers need to open, prepare, bind, step and close a query).
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    [DllImport("libsqlite3.so.0")]
    internal static extern unsafe void* sqlite3_column_text16(void* statement, int column);
    [DllImport("libsqlite3.so.0")] internal static extern int sqlite3_column_count(void* statement);
    [DllImport("libsqlite3.so.0")] internal static extern int sqlite3_column_int(void* statement, int column);
    [DllImport("libsqlite3.so.0")] internal static extern void* sqlite3_column_name16(void* statement, int column);
    [DllImport("libsqlite3.so.0")] internal static extern int sqlite3_open(string file, void** db);
    [DllImport("libsqlite3.so.0", CharSet = CharSet.Unicode)] internal static extern int sqlite3_prepare16_v2(void* db, string sql, int bytes, void** statement, void* tail);
    [DllImport("libsqlite3.so.0", CharSet = CharSet.Unicode)] internal static extern int sqlite3_bind_text16(void* statement, int index, string text, int bytes, nint destructor);
    [DllImport("libsqlite3.so.0")] internal static extern int sqlite3_step(void* statement);
    [DllImport("libsqlite3.so.0")] internal static extern int sqlite3_finalize(void* statement);
    [DllImport("libsqlite3.so.0")] internal static extern int sqlite3_close(void* db);
}
