namespace std {
    /// <summary>
    /// The size is fixed at 28 bytes. Copying and destruction go only through these two helpers.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 28)]
    internal unsafe struct ValueHolder {
        [System.Runtime.CompilerServices.SpecialName]
        public static void CopyConstruct(ValueHolder* target, ValueHolder* source) {
            Module1.CopyStdString(target, source);
        }


        [System.Runtime.CompilerServices.SpecialName]
        public static void DestroyValue(ValueHolder* target) {
            Module1.DestroyStdString(target);
        }
    }
}
namespace ATL {
    /// <summary>
    /// The size is fixed at 4 bytes, and copying and destruction are forwarded the same way.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4)]
    internal unsafe struct FixedBlock {
        [System.Runtime.CompilerServices.SpecialName]
        public static void CopyConstruct(FixedBlock* target, FixedBlock* source) {
            Module1.CopyString(target, source);
        }


        [System.Runtime.CompilerServices.SpecialName]
        public static void DestroyValue(FixedBlock* target) {
            Module1.DestroyString(target);
        }
    }
}
