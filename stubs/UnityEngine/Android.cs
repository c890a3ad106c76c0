// Engine stand-in for the device's Java side: a current activity whose runOnUiThread runs the
// runnable, and a Toast whose show prints its text.
namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject
    {
        readonly string className;
        readonly object[] args;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; this.args = args; }

        public void Call(string methodName, params object[] callArgs)
        {
            // The runnable runs at once on the calling thread, whereas Unity hands it to the
            // Android UI thread.
            if (methodName == "runOnUiThread") ((AndroidJavaRunnable)callArgs[0])();
            else if (methodName == "show" && className == "android.widget.Toast") System.Console.WriteLine("[toast] " + args[1]);
        }

        public T GetStatic<T>(string fieldName) where T : class
        {
            return fieldName == "currentActivity" ? new AndroidJavaObject("android.app.Activity") as T : null;
        }

        public T CallStatic<T>(string methodName, params object[] callArgs) where T : class
        {
            return methodName == "makeText" ? new AndroidJavaObject(className, callArgs) as T : null;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
