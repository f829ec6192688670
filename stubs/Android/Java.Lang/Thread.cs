// Stand-in for Java.Lang.Thread (Mono.Android): Start runs Run on a background thread of the process; an
// exception escaping Run goes where an uncaught Java exception goes (AndroidEnvironment, then the default handler).
using System;
using Android.Runtime;

namespace Java.Lang
{
    [Register("java/lang/Thread", DoNotGenerateAcw = true)]
    public class Thread : Object
    {
        [Register("java/lang/Thread$UncaughtExceptionHandler")]
        public interface IUncaughtExceptionHandler : IJavaObject, Java.Interop.IJavaPeerable
        {
            [Register("uncaughtException", "(Ljava/lang/Thread;Ljava/lang/Throwable;)V", "")]
            void UncaughtException(Thread t, Throwable e);
        }

        public static IUncaughtExceptionHandler DefaultUncaughtExceptionHandler { get; set; }

        public Thread() { }

        [Register("run", "()V", "")]
        public virtual void Run() { }

        public void Start()
        {
            var t = new System.Threading.Thread(() => {
                try { Run(); }
                catch (System.Exception e) { Uncaught(this, e); }
            }) { IsBackground = true };
            t.Start();
        }

        /// <summary>What the runtime does with an exception nobody caught: the app's raiser first, then the default handler.</summary>
        public static void Uncaught(Thread thread, System.Exception e)
        {
            if (AndroidEnvironment.RaiseUnhandled(e)) return;
            var handler = DefaultUncaughtExceptionHandler ?? throw e;
            handler.UncaughtException(thread ?? new Thread(), Throwable.FromException(e));
        }
    }
}
