// Stands in for the Apptutti ad SDK's callback listeners.
using System;

namespace com.apptutti.sdk
{
    public class IInitListener
    {
        public readonly Action<UserInfo> onSuccess;

        public IInitListener(Action<UserInfo> onSuccess, Action<string> onFail)
        {
            this.onSuccess = onSuccess;
        }
    }

    public class IAdsListener
    {
        public readonly Action onLoaded;
        public readonly Action onExit;

        public IAdsListener(Action onLoaded, Action onExit)
        {
            this.onLoaded = onLoaded;
            this.onExit = onExit;
        }
    }
}
