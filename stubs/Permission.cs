// Stand-in for the device's permission dialog (UnityEngine.Android.Permission): each permission that
// is asked for is granted.
using System.Collections.Generic;

namespace UnityEngine.Android
{
    public static class Permission
    {
        static readonly HashSet<string> granted = new HashSet<string>();

        internal static void Reset() => granted.Clear();
        public static bool HasUserAuthorizedPermission(string permission) => granted.Contains(permission);
        public static void RequestUserPermission(string permission) => granted.Add(permission);
    }
}
