/*
 * Gives the 28-byte std::string its copy and destroy steps through Module1: a copy gets its own
 * arena text, and destroying frees that text and zeroes the fields.
 */
namespace std {
    /// <summary>
    /// Module1 reads and writes the text pointer at +4 and the length at +20 of these 28 bytes.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 28)]
    internal unsafe struct basic_string {
        [System.Runtime.CompilerServices.SpecialName]
        public static void CopyConstruct(basic_string* target, basic_string* source) {
            Module1.CopyStdString(target, source);
        }


        [System.Runtime.CompilerServices.SpecialName]
        public static void DestroyValue(basic_string* target) {
            Module1.DestroyStdString(target);
        }
    }
}
