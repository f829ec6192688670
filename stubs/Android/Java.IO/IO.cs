// Stand-in for Java.IO.File and Java.IO.ByteArrayOutputStream (Mono.Android), over the host's file system and memory.
using System;
using System.IO;
using Android.Runtime;

namespace Java.IO
{
    [Register("java/io/File", DoNotGenerateAcw = true)]
    public class File : Java.Lang.Object
    {
        public File(string pathname) { Path = pathname; }
        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        public bool Delete()
        {
            if (System.IO.File.Exists(Path)) { System.IO.File.Delete(Path); return true; }
            if (Directory.Exists(Path) && Directory.GetFileSystemEntries(Path).Length == 0) { Directory.Delete(Path); return true; }
            return false;
        }
        public override string ToString() => Path;
    }

    [Register("java/io/ByteArrayOutputStream", DoNotGenerateAcw = true)]
    public class ByteArrayOutputStream : Java.Lang.Object
    {
        readonly MemoryStream buffer;
        public ByteArrayOutputStream(int size) { buffer = new MemoryStream(size); }
        public void Write(int oneByte) => buffer.WriteByte((byte)oneByte);
        public void Write(byte[] data) => buffer.Write(data, 0, data.Length);
        public byte[] ToByteArray() => buffer.ToArray();
    }
}

namespace Java.IO
{
    [Register("java/io/IOException", DoNotGenerateAcw = true)]
    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message) { }
        protected IOException(System.IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }
}
