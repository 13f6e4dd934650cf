/*
 * Holds one version response and hands it back for five minutes after it was last set, returning
 * null once that window has passed.
 */
using OnlineFc.Contract.Response;
using OnlineMkProxy.InternalInterface;
using System;

namespace OnlineMkProxy.Support
{
    public class LocalVersionCache : ILocalVersionCache
    {
        private readonly TimeSpan _timesToNotOperateCache = TimeSpan.FromMinutes(5);
        private VersionInfoResponse _localSavedVersion;
        private DateTime _lastSetTime;

        public VersionInfoResponse FcCachedVersion { get => GetNewVersion(); set => SetNewVersion(value); }

        private void SetNewVersion(VersionInfoResponse newRequestResVersion)
        {
            _localSavedVersion = newRequestResVersion;
            _lastSetTime = DateTime.Now;
        }

        private VersionInfoResponse GetNewVersion()
        {
            if (_localSavedVersion == null)
            {
                return null;
            }
            // Example: a value set at time t is returned at t plus four minutes and null at t plus
            // six. Expiry does not clear the field, so setting a value again restarts the window.
            if (DateTime.Now.Subtract(_lastSetTime) > _timesToNotOperateCache)
            {
                return null;
            }
            return _localSavedVersion;
        }
    }
}
