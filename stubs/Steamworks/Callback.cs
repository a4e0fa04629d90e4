// Stands in for Steamworks.NET's Callback<T>: a registration that SteamAPI.RunCallbacks calls with each
// posted callback of its type, until it is disposed.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public sealed class Callback<T> : IDisposable
    {
        public delegate void DispatchDelegate(T param);

        private readonly DispatchDelegate func;
        private bool registered;

        private Callback(DispatchDelegate func)
        {
            this.func = func;
        }

        public static Callback<T> Create(DispatchDelegate func)
        {
            var callback = new Callback<T>(func);
            callback.Register();
            return callback;
        }

        private void Register()
        {
            if (registered) return;
            registered = true;
            SteamHost.Listeners.Add((typeof(T), this, param => func((T)param)));
        }

        public void Unregister()
        {
            registered = false;
            SteamHost.Listeners.RemoveAll(l => ReferenceEquals(l.owner, this));
        }

        public void Dispose() => Unregister();
    }
}
