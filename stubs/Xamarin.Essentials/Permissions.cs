// Stand-in for Xamarin.Essentials.Permissions. Each permission keeps its status here (Unknown until asked).
// RequestAsync asks the host through RequestHandler (the permission's name in, the user's answer out); while the
// host sets no handler, nobody is there to refuse and the permission is granted.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown = 0,
        Denied = 1,
        Disabled = 2,
        Granted = 3,
        Restricted = 4
    }

    public static class Permissions
    {
        static readonly Dictionary<Type, PermissionStatus> statuses = new Dictionary<Type, PermissionStatus>();

        public static Func<string, PermissionStatus> RequestHandler { get; set; }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return new TPermission().CheckStatusAsync();
        }

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return new TPermission().RequestAsync();
        }

        public abstract class BasePermission
        {
            public virtual Task<PermissionStatus> CheckStatusAsync()
            {
                lock (statuses)
                {
                    return Task.FromResult(statuses.TryGetValue(GetType(), out var status) ? status : PermissionStatus.Unknown);
                }
            }

            public virtual Task<PermissionStatus> RequestAsync()
            {
                var handler = RequestHandler;
                var status = handler == null ? PermissionStatus.Granted : handler(GetType().Name);
                lock (statuses)
                {
                    statuses[GetType()] = status;
                }
                return Task.FromResult(status);
            }
        }

        public class Camera : BasePermission
        {
        }

        public class StorageRead : BasePermission
        {
        }
    }
}
