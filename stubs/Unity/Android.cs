// Stand-in for UnityEngine.Android.Permission on a device that grants every permission asked for.
using System.Collections.Generic;

namespace UnityEngine.Android
{
    public struct Permission
    {
        private static readonly HashSet<string> granted = new HashSet<string>();

        /// <summary>
        /// Granted as soon as this returns; Android asks the user first.
        /// </summary>
        public static void RequestUserPermissions(string[] permissions)
        {
            lock (granted)
            {
                foreach (var permission in permissions) granted.Add(permission);
            }
        }

        public static bool HasUserAuthorizedPermission(string permission)
        {
            lock (granted) return granted.Contains(permission);
        }
    }
}
