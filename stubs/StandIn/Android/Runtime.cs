// Stand-in for Mono.Android's Android.Runtime: JNI handles are counted here, there is no JVM.
using System;
using System.Threading;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Constructor)]
    public sealed class RegisterAttribute : Attribute
    {
        public RegisterAttribute(string name) { }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    public struct JValue { }

    public static class JNIEnv
    {
        static long lastHandle;

        public static IntPtr StartCreateInstance(string jniClassName, string jniCtorSignature, params JValue[] constructorParameters)
        {
            if (string.IsNullOrEmpty(jniClassName))
                throw new Java.Lang.RuntimeException("NoClassDefFoundError");
            // The handle is just the next counter value; unlike Mono.Android, no Java class is
            // looked up and no Java object is created.
            return new IntPtr(Interlocked.Increment(ref lastHandle));
        }

        public static void FinishCreateInstance(IntPtr instance, string jniCtorSignature, params JValue[] constructorParameters)
        {
            if (instance == IntPtr.Zero)
                throw new ArgumentException("No Java peer to construct", nameof(instance));
        }
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}
