// Stand-in for the java.io, java.util and java.lang members that Ralvolio.PdfTools calls, over
// System.IO and System.Collections.
using System;
using System.Collections.Generic;
using System.Linq;

namespace java.lang
{
    public class Integer
    {
        internal readonly int m_Value;

        public Integer(int value)
        {
            m_Value = value;
        }

        public override string ToString() => m_Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}

namespace java.io
{
    public class IOException : Exception
    {
        public IOException(string message) : base(message) { }
    }

    public class File
    {
        public static readonly string separator = System.IO.Path.DirectorySeparatorChar.ToString();

        internal readonly string m_Path;

        public File(string path)
        {
            m_Path = path;
        }

        /// <summary>
        /// A folder that cannot be made throws here, from Directory.CreateDirectory, whereas Java's
        /// mkdirs returns false.
        /// </summary>
        public bool mkdirs()
        {
            bool existed = System.IO.Directory.Exists(m_Path);
            System.IO.Directory.CreateDirectory(m_Path);
            return !existed;
        }

        public string getCanonicalPath() => System.IO.Path.GetFullPath(m_Path);
    }

    public abstract class InputStream
    {
        protected readonly System.IO.Stream m_Stream;

        protected InputStream(System.IO.Stream stream)
        {
            m_Stream = stream;
        }

        /// <summary>
        /// Gives -1 at the end of the stream.
        /// </summary>
        public int read(byte[] buffer, int offset, int length)
        {
            int read = m_Stream.Read(buffer, offset, length);
            return read == 0 && length > 0 ? -1 : read;
        }

        public void close() => m_Stream.Dispose();

        internal byte[] ReadAll()
        {
            var all = new System.IO.MemoryStream();
            m_Stream.CopyTo(all);
            return all.ToArray();
        }
    }

    public class FileInputStream : InputStream
    {
        public FileInputStream(File file) : base(System.IO.File.OpenRead(file.m_Path)) { }
    }

    public class ByteArrayInputStream : InputStream
    {
        public ByteArrayInputStream(byte[] data) : base(new System.IO.MemoryStream(data, false)) { }
    }

    public abstract class OutputStream
    {
        protected readonly System.IO.Stream m_Stream;

        protected OutputStream(System.IO.Stream stream)
        {
            m_Stream = stream;
        }

        public void write(byte[] buffer) => m_Stream.Write(buffer, 0, buffer.Length);

        public void write(byte[] buffer, int offset, int length) => m_Stream.Write(buffer, offset, length);

        public void close() => m_Stream.Dispose();

        internal System.IO.Stream Stream => m_Stream;
    }

    public class FileOutputStream : OutputStream
    {
        public FileOutputStream(File file) : base(System.IO.File.Create(file.m_Path)) { }
    }

    public class ByteArrayOutputStream : OutputStream
    {
        public ByteArrayOutputStream() : base(new System.IO.MemoryStream()) { }

        public byte[] toByteArray() => ((System.IO.MemoryStream)m_Stream).ToArray();
    }
}

namespace java.util
{
    public interface Iterator
    {
        bool hasNext();
        object next();
    }

    public interface Set
    {
        Iterator iterator();
    }

    public interface Map
    {
        Set keySet();
        object get(object key);
        object put(object key, object value);
    }

    public interface List
    {
        int size();
        object get(int index);
    }

    /// <summary>
    /// Keeps its keys in the order they were first put.
    /// </summary>
    public class HashMap : Map
    {
        internal readonly Dictionary<object, object> m_Entries = new Dictionary<object, object>();

        /// <summary>
        /// The key set is a copy taken now, so keys put later don't show in it. Java's keySet is a
        /// live view of the map.
        /// </summary>
        public Set keySet() => new KeySet(m_Entries.Keys.ToList());

        /// <summary>
        /// A null key throws ArgumentNullException here, from Dictionary, while Java's HashMap
        /// accepts null keys.
        /// </summary>
        public object get(object key) => m_Entries.TryGetValue(key, out var value) ? value : null;

        public object put(object key, object value)
        {
            var previous = get(key);
            m_Entries[key] = value;
            return previous;
        }

        private sealed class KeySet : Set
        {
            private readonly List<object> m_Keys;

            public KeySet(List<object> keys)
            {
                m_Keys = keys;
            }

            public Iterator iterator() => new ListIterator(m_Keys);
        }
    }

    public class ArrayList : List
    {
        internal readonly List<object> m_Items = new List<object>();

        public int size() => m_Items.Count;

        public object get(int index) => m_Items[index];
    }

    internal sealed class ListIterator : Iterator
    {
        private readonly List<object> m_Items;
        private int m_Next;

        public ListIterator(List<object> items)
        {
            m_Items = items;
        }

        public bool hasNext() => m_Next < m_Items.Count;

        public object next() => m_Items[m_Next++];
    }

    public class Calendar
    {
        internal DateTime m_Time = DateTime.Now;

        public static Calendar getInstance() => new GregorianCalendar();
    }

    public class GregorianCalendar : Calendar
    {
    }
}
