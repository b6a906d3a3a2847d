using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using Android;
using Android.Views;
using Cirrious.CrossCore;
using FindTheCat.Core.Services;
using FindTheCat.Core.ViewModels;
using FindTheCat.Droid;
using Xunit;

namespace FindTheCat.Tests
{
    /// <summary>The app started on the device stand-in, as the device program starts it.</summary>
    public class Phone : IDisposable
    {
        public const int Width = 480, Height = 800;
        private readonly bool keepData;
        /// <summary>One proxy for the process, as the device has: its requests share one connection pool.</summary>
        private static readonly WebProxy proxy = new WebProxy();

        public Phone(float density = 1f, bool network = true, string dataDir = null, int width = Width, int height = Height, int scoresPort = 0)
        {
            keepData = dataDir != null;
            Device.DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "findthecat-test-" + Guid.NewGuid().ToString("N"));
            Device.Density = density;
            Device.NetworkUp = network;
            Device.ScreenWidth = width;
            Device.ScreenHeight = height;
            proxy.Address = new Uri("http://127.0.0.1:" + (scoresPort == 0 ? ClosedPort() : scoresPort));
            WebRequest.DefaultWebProxy = proxy;
            Device.Start(typeof(Setup).Assembly);
        }

        /// <summary>A loopback port that nothing listens on: the scores server is down.</summary>
        public static int ClosedPort()
        {
            var listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static IGameSettings Settings { get { return Mvx.Resolve<IGameSettings>(); } }

        public string Do(string command) { return Device.Execute(command); }

        public string Screen { get { return Device.Screen(); } }

        public string Top { get { return Device.Top?.GetType().Name; } }

        public T View<T>(string id) where T : View { return Device.Find<T>(id); }

        public bool Saw(string text) { lock (Device.Log) return Device.Log.Any(l => l.Contains(text)); }

        public int Count(string text) { lock (Device.Log) return Device.Log.Count(l => l.Contains(text)); }

        public void ClearLog() { lock (Device.Log) Device.Log.Clear(); }

        /// <summary>Waits for work done on other threads (network) to reach the UI.</summary>
        public void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !Device.Run(condition); i++)
                Thread.Sleep(50);
            Assert.True(Device.Run(condition), "condition not met in time; screen:\n" + Screen);
        }

        public GameViewModel Game { get { return ((GameView)Device.Top).ViewModel; } }

        /// <summary>Opens a level from the main menu.</summary>
        public void Play(string levelButton = "btnVeryEasy")
        {
            Do("click btnPlay");
            Do("click " + levelButton);
        }

        /// <summary>Where a picture point (in the art's pixels) is on screen: fitted, centred, at the density.</summary>
        public static float[] OnScreen(float x, float y)
        {
            float w = 900 * Device.Density, h = 700 * Device.Density;
            float scale = Math.Min(Device.ScreenWidth / w, Device.ScreenHeight / h);
            return new[] { x * Device.Density * scale + (Device.ScreenWidth - w * scale) / 2, y * Device.Density * scale + (Device.ScreenHeight - h * scale) / 2 };
        }

        /// <summary>Taps the middle of the current picture's answer box.</summary>
        public void TapCat()
        {
            var box = Device.Run(() => Game.AnswerCoordinates);
            var p = OnScreen((box.TopLeft.Item1 + box.BottomRight.Item1) / 2f, (box.TopLeft.Item2 + box.BottomRight.Item2) / 2f);
            Do(string.Format("tap imgCat {0} {1}", (int)p[0], (int)p[1]));
        }

        /// <summary>Finds every picture of Very Easy, each after that many seconds.</summary>
        public void CompleteLevel(int secondsPerPicture)
        {
            Play();
            for (int i = 0; i < 21; i++)
            {
                Tick(secondsPerPicture);
                TapCat();
                if (i < 20) Do("click btnNav");
            }
        }

        /// <summary>Raises the game's own timer, as its one-second ticks do.</summary>
        public void Tick(int seconds)
        {
            var timer = (IGameTimer)typeof(GameViewModel).GetField("gameTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
            Device.Run(() => { for (int i = 0; i < seconds; i++) timer.SecondsElapsed++; });
            Device.Settle();
        }

        public void Dispose()
        {
            Device.Quit();
            Assert.Empty(Device.Errors);
            if (!keepData && Directory.Exists(Device.DataDir)) Directory.Delete(Device.DataDir, true);
        }
    }
}
