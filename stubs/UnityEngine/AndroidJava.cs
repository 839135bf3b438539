// Stand-in for UnityEngine's Java bridge on the Android device: the activity's package manager, which knows no other app until a test's own call installs one.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        /// <summary>The other apps installed on the device (a test's own call adds one).</summary>
        public static readonly HashSet<string> InstalledPackages = new HashSet<string>();

        readonly string _className;

        public AndroidJavaObject(string className, params object[] args) { _className = className; }

        public T GetStatic<T>(string fieldName) { return Answer<T>(fieldName, null); }

        public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }

        T Answer<T>(string member, object[] args)
        {
            switch (_className + "." + member)
            {
                case "com.unity3d.player.UnityPlayer.currentActivity":
                    return (T)(object)new AndroidJavaObject("android.app.Activity");
                case "android.app.Activity.getPackageManager":
                    return (T)(object)new AndroidJavaObject("android.content.pm.PackageManager");
                case "android.content.pm.PackageManager.getPackageInfo":
                    if (InstalledPackages.Contains((string)args[0])) return (T)(object)new AndroidJavaObject("android.content.pm.PackageInfo");
                    throw new AndroidJavaException("android.content.pm.PackageManager$NameNotFoundException: " + args[0]);
            }
            throw new AndroidJavaException("java.lang.NoSuchMethodError: " + member);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }
}
