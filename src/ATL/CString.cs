namespace ATL {
    /// <summary>
    /// The size is fixed at 4 bytes. Copying and destruction go only through these two helpers.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4)]
    internal unsafe struct CString {
        [System.Runtime.CompilerServices.SpecialName]
        public static void CopyConstruct(CString* target, CString* source) {
            Module1.CopyString(target, source);
        }


        [System.Runtime.CompilerServices.SpecialName]
        public static void DestroyValue(CString* target) {
            Module1.DestroyString(target);
        }
    }
}
