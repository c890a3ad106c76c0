// Stands in for the Apptutti ad SDK's callback listeners.
using System;

namespace com.apptutti.sdk
{
    public class IInitListener
    {
        public readonly Action<UserInfo> onSuccess;
        public readonly Action<string> onFail;

        public IInitListener(Action<UserInfo> onSuccess, Action<string> onFail)
        {
            this.onSuccess = onSuccess;
            this.onFail = onFail;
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
