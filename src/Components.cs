// CppSQLite3Query's field lookup by name.
using System;

/// <summary>What CppSQLite3Query throws when it fails.</summary>
internal sealed class CppSQLite3Exception : Exception { internal CppSQLite3Exception(string message) : base(message) { } }

internal unsafe partial class Module1
{
    /// <summary>The index of the column named field (exact match); an unknown name throws.</summary>
    internal static unsafe int GetFieldIndex(CppSQLite3Query* query, char* field)
    {
        string name = Arena.Read(field);
        for (int i = 0, n = sqlite3_column_count(query->m_pVM); i < n; i++)
            if (Arena.Read((char*)sqlite3_column_name16(query->m_pVM, i)) == name) return i;
        throw new CppSQLite3Exception("invalid field name: " + name);
    }
}
