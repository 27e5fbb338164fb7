// Stand-in for Mono.Android's Java.Lang and Java.IO types: Java peers without a JVM.
using System;
using Android.Runtime;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public Object() : this(JNIEnv.StartCreateInstance("java/lang/Object", "()V"), JniHandleOwnership.TransferLocalRef) { }
        public Object(IntPtr handle, JniHandleOwnership transfer) { Handle = handle; }
        public IntPtr Handle { get; private set; }
        /// <summary>
        /// Only clears the handle in this stub; Mono.Android's Dispose also releases the Java
        /// reference.
        /// </summary>
        public void Dispose() { Handle = IntPtr.Zero; }
        public static implicit operator Object(int value) => new Integer(value);
    }

    public sealed class Integer : Object
    {
        readonly int value;
        public Integer(int value) { this.value = value; }
        public override string ToString() => value.ToString();
    }

    public abstract class Enum : Object
    {
        protected Enum(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }

    public class Exception : System.Exception
    {
        public Exception(string detailMessage) : base(detailMessage) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException(string detailMessage) : base(detailMessage) { }
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException(string detailMessage) : base(detailMessage) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string detailMessage) : base(detailMessage) { }
    }

    public class File : Java.Lang.Object
    {
        /// <summary>
        /// GetFullPath resolves "." and ".." segments, unlike Java's getAbsolutePath, which keeps
        /// them.
        /// </summary>
        public File(string pathname) { AbsolutePath = System.IO.Path.GetFullPath(pathname); }
        public string AbsolutePath { get; }
    }
}
