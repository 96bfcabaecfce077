// Placeholders for the program's own missing logic; each issue replaces its own.
using System;

internal unsafe partial class Module1
{
}
