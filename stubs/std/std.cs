// Stand-in for the C++ standard library types that TordeTia's native half hands in: each a pointer
// to its characters and their count.
namespace std
{
    /// <summary>
    /// A narrow (UTF-8) string.
    /// </summary>
    public unsafe struct basic_string
    {
        public byte* m_Chars;
        public int m_Length;
    }
}

namespace std.filesystem
{
    /// <summary>
    /// A wide path.
    /// </summary>
    public unsafe struct path
    {
        public char* m_Chars;
        public int m_Length;
    }
}
