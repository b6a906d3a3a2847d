// Stand-in for the phone: one UI thread with its SynchronizationContext, the activity stack and
// lifecycle, intents, the open dialog, the screen dump, device effects printed as [tag] lines,
// screen size and density, the data folder and the network. stubs/Device and the tests drive it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android
{
    public static class Device
    {
        private static UiThread ui;
        private static readonly List<Activity> stack = new List<Activity>();

        public static int ScreenWidth { get; set; } = 480;
        public static int ScreenHeight { get; set; } = 800;
        public static float Density { get; set; } = 1f;
        public static bool NetworkUp { get; set; } = true;
        public static string DataDir { get; set; } = Path.Combine(Path.GetTempPath(), "findthecat-device");
        public static string BaseDir { get; set; } = AppContext.BaseDirectory;

        /// <summary>Effect lines ([sound], [intent], ...) since the start; each is also printed when Echo is set.</summary>
        public static List<string> Log { get; } = new List<string>();
        public static List<Exception> Errors { get; } = new List<Exception>();
        public static bool Echo { get; set; }

        public static Assembly App { get; private set; }
        public static Type ResourceClass { get; private set; }
        public static Application Application { get; private set; }
        public static AlertDialog Dialog { get; internal set; }
        public static IReadOnlyList<Activity> Activities { get { lock (stack) return stack.ToList(); } }
        public static Activity Top { get { lock (stack) return stack.LastOrDefault(); } }
        public static bool IsUiThread { get { return ui != null && Thread.CurrentThread == ui.Thread; } }
        public static SynchronizationContext UiContext { get { return ui; } }

        public static void Print(string line)
        {
            lock (Log) Log.Add(line);
            if (Echo) Console.WriteLine(line);
        }

        /// <summary>Starts the app: the activity marked MainLauncher, on a fresh UI thread.</summary>
        public static void Start(Assembly app)
        {
            Quit();
            App = app;
            ResourceClass = app.GetTypes().First(t => t.Name == "Resource" && !t.IsNested);
            lock (Log) Log.Clear();
            Errors.Clear();
            Xamarin.InAppBilling.BillingStore.Reset();
            Android.Content.Res.Resources.Instance = new Android.Content.Res.Resources();
            Directory.CreateDirectory(DataDir);
            ui = new UiThread();
            Run(() =>
            {
                Application = new Application();
                var launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                StartActivity(Application, new Intent(Application, launcher));
            });
            Settle();
        }

        /// <summary>Destroys every activity and stops the UI thread.</summary>
        public static void Quit()
        {
            if (ui == null) return;
            Run(() =>
            {
                Dialog = null;
                foreach (var activity in Activities.AsEnumerable().Reverse())
                    Finish(activity);
            });
            ui.Stop();
            ui = null;
        }

        public static void Post(Action action)
        {
            ui.Post(_ => action(), null);
        }

        /// <summary>Runs the action on the UI thread and waits for it.</summary>
        public static void Run(Action action)
        {
            if (IsUiThread) { action(); return; }
            ui.Send(_ => action(), null);
        }

        public static T Run<T>(Func<T> func)
        {
            T result = default(T);
            Run(() => { result = func(); });
            return result;
        }

        /// <summary>Waits until the UI queue has drained (posted continuations included).</summary>
        public static void Settle()
        {
            for (int i = 0; i < 3 || ui.Pending > 0; i++)
                Run(() => { });
        }

        /// <summary>Draws the top screen's pictures, as the host does between messages: a recycled bitmap throws.</summary>
        private static void DrawFrame()
        {
            foreach (var image in All(Top?.ContentView).OfType<ImageView>())
                if (image.Drawable is Android.Graphics.Drawables.BitmapDrawable b && b.Bitmap != null && b.Bitmap.IsRecycled)
                    throw new InvalidOperationException("Canvas: trying to use a recycled bitmap");
        }

        #region Activities

        public static void StartActivity(Context from, Intent intent)
        {
            if (intent.ComponentType == null)
            {
                // A market: view link always throws here, as on a device with no store app;
                // Android starts the store when one is installed.
                if (intent.Action == Intent.ActionView && intent.Data != null && intent.Data.Scheme == "market")
                    throw new ActivityNotFoundException("No Activity found to handle " + intent);
                // Any other intent without a component is only logged as an [intent] line and
                // reaches no app, so nothing answers it and no result comes back.
                Print("[intent] " + intent);
                return;
            }
            var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
            activity.Intent = intent;
            var below = Top;
            if (below != null) below.PerformPause();
            lock (stack) stack.Add(activity);
            activity.PerformCreate();
            activity.PerformStart();
            activity.PerformResume();
            if (below != null && stack.Contains(below))
            {
                below.PerformStop();
                if (below.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                    Finish(below);
            }
        }

        /// <summary>Creates an activity that lives inside another (a tab's content).</summary>
        public static Activity CreateEmbedded(Intent intent)
        {
            var activity = (Activity)Activator.CreateInstance(intent.ComponentType);
            activity.Intent = intent;
            activity.PerformCreate();
            activity.PerformStart();
            activity.PerformResume();
            return activity;
        }

        public static void Finish(Activity activity)
        {
            if (activity.IsFinishing) return;
            activity.IsFinishing = true;
            bool wasTop = Top == activity;
            if (wasTop && activity.IsResumed) activity.PerformPause();
            lock (stack) stack.Remove(activity);
            if (wasTop && Top != null)
            {
                Top.PerformRestart();
                Top.PerformResume();
            }
            if (!activity.IsStopped) activity.PerformStop();
            activity.PerformDestroy();
        }

        #endregion

        #region Resources

        public static int ResourceId(string type, string name)
        {
            var nested = ResourceClass.GetNestedType(char.ToUpperInvariant(type[0]) + type.Substring(1));
            var field = nested?.GetField(name);
            return field == null ? 0 : (int)field.GetValue(null);
        }

        public static Tuple<string, string> ResourceName(int id)
        {
            foreach (var nested in ResourceClass.GetNestedTypes())
                foreach (var field in nested.GetFields())
                    if ((int)field.GetValue(null) == id)
                        return Tuple.Create(nested.Name.ToLowerInvariant(), field.Name);
            foreach (var field in typeof(Android.Resource.Id).GetFields())
                if ((int)field.GetValue(null) == id)
                    return Tuple.Create("id", "android:" + field.Name.ToLowerInvariant());
            return null;
        }

        /// <summary>The file under Resources/&lt;type&gt;/ for a resource id.</summary>
        public static string ResourceFile(int id)
        {
            var name = ResourceName(id) ?? throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            return Directory.GetFiles(Path.Combine(BaseDir, "Resources", name.Item1), name.Item2 + ".*").First();
        }

        #endregion

        #region Commands

        /// <summary>Runs one command line (see DESIGN.md) and returns what it prints.</summary>
        public static string Execute(string line)
        {
            var parts = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return "";
            string result = "";
            switch (parts[0])
            {
                case "wait":
                    Thread.Sleep(TimeSpan.FromSeconds(double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture)));
                    break;
                case "quit":
                    Quit();
                    break;
                default:
                    result = Run(() => Command(parts, line));
                    break;
            }
            if (ui != null) Settle();
            return result;
        }

        private static string Command(string[] parts, string line)
        {
            switch (parts[0])
            {
                case "screen": return Screen();
                case "click": Find<View>(parts[1]).PerformClick(); break;
                case "text":
                    var value = line.Substring(line.IndexOf(parts[1], line.IndexOf(parts[0]) + parts[0].Length) + parts[1].Length);
                    Find<TextView>(parts[1]).Text = value.StartsWith(" ") ? value.Substring(1) : value;
                    break;
                case "progress": Find<SeekBar>(parts[1]).SetProgressFromUser(int.Parse(parts[2])); break;
                case "select": Find<Spinner>(parts[1]).SetSelection(int.Parse(parts[2])); break;
                case "tap": Tap(Find<View>(parts[1]), float.Parse(parts[2]), float.Parse(parts[3]), Environment.TickCount64); break;
                case "doubletap":
                    var view = Find<View>(parts[1]);
                    long now = Environment.TickCount64;
                    Tap(view, float.Parse(parts[2]), float.Parse(parts[3]), now);
                    Tap(view, float.Parse(parts[2]), float.Parse(parts[3]), now + 100);
                    break;
                case "tab": Find<TabHost>("android:tabhost").SetCurrentTabByTag(parts[1]); break;
                case "dialog":
                    var dialog = Dialog ?? throw new InvalidOperationException("no dialog open");
                    dialog.Press(parts[1] == "positive");
                    break;
                case "back": Top?.OnBackPressed(); break;
                case "pause": Top?.PerformPause(); Top?.PerformStop(); break;
                case "resume": Top?.PerformRestart(); Top?.PerformResume(); break;
                case "shot":
                    var bitmap = ((Android.Graphics.Drawables.BitmapDrawable)Find<ImageView>(parts[1]).Drawable).Bitmap;
                    using (var file = File.Create(parts[2]))
                        bitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, file);
                    return "saved " + parts[2];
                default: return "unknown command: " + parts[0];
            }
            return "";
        }

        private static void Tap(View view, float x, float y, long time)
        {
            view.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, x, y, time));
            view.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, x, y, time + 10));
        }

        /// <summary>The view of the top activity with that id name (e.g. btnPlay, android:tabhost).</summary>
        public static T Find<T>(string idName) where T : View
        {
            var top = Top ?? throw new InvalidOperationException("no activity");
            var view = All(top.ContentView).FirstOrDefault(v => IdName(v.Id) == idName) as T;
            return view ?? throw new InvalidOperationException("no view " + idName + " on " + top.GetType().Name);
        }

        public static IEnumerable<View> All(View view)
        {
            if (view == null) yield break;
            yield return view;
            if (view is ViewGroup group)
                foreach (var child in group.Children.ToList())
                    foreach (var v in All(child))
                        yield return v;
        }

        public static string IdName(int id)
        {
            return id == 0 ? null : ResourceName(id)?.Item2;
        }

        public static string Screen()
        {
            var text = new StringBuilder();
            var top = Top;
            text.AppendLine(top == null ? "(no activity)" : top.GetType().Name);
            Dump(top?.ContentView, 1, text);
            if (Dialog != null) text.AppendLine(Dialog.ToString());
            return text.ToString();
        }

        private static void Dump(View view, int depth, StringBuilder text)
        {
            if (view == null) return;
            text.Append(new string(' ', depth * 2)).AppendLine(view.Describe());
            if (view is ViewGroup group && view.Visibility == ViewStates.Visible)
                foreach (var child in group.Children)
                    Dump(child, depth + 1, text);
        }

        #endregion

        private class UiThread : SynchronizationContext
        {
            private readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
            public readonly Thread Thread;
            public int Pending { get { return queue.Count; } }

            public UiThread()
            {
                Thread = new Thread(Loop) { IsBackground = true, Name = "ui" };
                Thread.Start();
            }

            private void Loop()
            {
                SetSynchronizationContext(this);
                foreach (var action in queue.GetConsumingEnumerable())
                    foreach (var step in new Action[] { DrawFrame, action })
                    {
                        try { step(); }
                        catch (Exception e)
                        {
                            Errors.Add(e);
                            Print("[error] " + e.GetBaseException().Message);
                        }
                    }
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                if (!queue.IsAddingCompleted) queue.Add(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == Thread) { d(state); return; }
                Exception error = null;
                using (var done = new ManualResetEventSlim())
                {
                    queue.Add(() =>
                    {
                        try { d(state); }
                        catch (Exception e) { error = e; }
                        finally { done.Set(); }
                    });
                    done.Wait();
                }
                if (error != null) throw new InvalidOperationException(error.Message, error);
            }

            public void Stop()
            {
                queue.CompleteAdding();
                Thread.Join(5000);
            }
        }
    }
}
