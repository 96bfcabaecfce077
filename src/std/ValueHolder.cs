namespace std {
    /// <summary>
    /// The size is fixed at 28 bytes. Copying and destruction go only through these two helpers.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 28)]
    internal unsafe struct ValueHolder {
        [System.Runtime.CompilerServices.SpecialName]
        public static void CopyConstruct(ValueHolder* target, ValueHolder* source) {
            Module1.dka(target, source);
        }


        [System.Runtime.CompilerServices.SpecialName]
        public static void DestroyValue(ValueHolder* target) {
            Module1.dkb(target);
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
            Module1.dle(target, source);
        }


        [System.Runtime.CompilerServices.SpecialName]
        public static void DestroyValue(FixedBlock* target) {
            Module1.dlf(target);
        }
    }
}
