// Stand-in for Xamarin.Android's Android.Animation, Android.Views.Animations, Android.Media,
// Android.Net, Android.OS, Android.Provider and Android.Runtime: plain, with effects printed.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.Graphics;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
    }
}

namespace Android.Views.Animations
{
    public interface IInterpolator { }
    public class AnticipateOvershootInterpolator : IInterpolator { }
    public class BounceInterpolator : IInterpolator { }
}

namespace Android.Animation
{
    public abstract class Animator
    {
        public abstract void Start();
    }

    /// <summary>Plain: Start sets the end value at once.</summary>
    public class ObjectAnimator : Animator
    {
        private object target;
        private string property;
        private float end;

        public static ObjectAnimator OfFloat(object target, string propertyName, params float[] values)
        {
            // OfFloat keeps only the last value in values, so any start or middle values are
            // dropped; an empty values array throws here.
            return new ObjectAnimator { target = target, property = propertyName, end = values[values.Length - 1] };
        }

        /// <summary>
        /// The duration is ignored in this stub, while Android uses it to time the animation.
        /// </summary>
        public ObjectAnimator SetDuration(long duration) { return this; }

        /// <summary>
        /// The end value is set at once, through a public property whose name is propertyName with
        /// its first letter upper-cased, unlike Android's ObjectAnimator, which steps the property
        /// through its values over the duration.
        /// </summary>
        public override void Start()
        {
            var name = char.ToUpperInvariant(property[0]) + property.Substring(1);
            target.GetType().GetProperty(name).SetValue(target, end);
        }
    }

    public class AnimatorSet : Animator
    {
        private readonly List<Animator> animators = new List<Animator>();

        public void PlayTogether(params Animator[] items) { animators.AddRange(items); }
        public AnimatorSet SetDuration(long duration) { return this; }
        public void SetInterpolator(Android.Views.Animations.IInterpolator interpolator) { }

        public Builder Play(Animator animator)
        {
            animators.Add(animator);
            return new Builder(this);
        }

        public class Builder
        {
            private readonly AnimatorSet set;
            internal Builder(AnimatorSet set) { this.set = set; }
            public Builder With(Animator animator) { set.animators.Add(animator); return this; }
        }

        public override void Start()
        {
            foreach (var animator in animators) animator.Start();
        }
    }
}

namespace Android.Media
{
    public enum Stream
    {
        Music = 3,
    }

    public class MediaPlayer
    {
        private string name;
        private float volume = 1f;

        public static MediaPlayer Create(Context context, int resid)
        {
            Device.ResourceFile(resid);
            return new MediaPlayer { name = Device.ResourceName(resid).Item2 };
        }

        public bool Looping { get; set; }
        public bool IsPlaying { get; private set; }

        public void SetVolume(float leftVolume, float rightVolume)
        {
            // Only the left volume is kept, and the right one is ignored, whereas Android sets
            // each channel on its own.
            volume = leftVolume;
            if (IsPlaying) Device.Print(string.Format("[music] {0} volume {1:0.00}", name, volume));
        }

        public void Start()
        {
            IsPlaying = true;
            Device.Print(string.Format("[music] {0} play volume {1:0.00}{2}", name, volume, Looping ? " looping" : ""));
        }

        public void Pause()
        {
            if (!IsPlaying) return;
            IsPlaying = false;
            Device.Print("[music] " + name + " pause");
        }

        public void Release()
        {
            IsPlaying = false;
            Device.Print("[music] " + name + " release");
        }
    }

    public class SoundPool
    {
        private readonly List<string> sounds = new List<string>();

        /// <summary>
        /// All three arguments are ignored in this stub, so no stream limit applies.
        /// </summary>
        public SoundPool(int maxStreams, Stream streamType, int srcQuality) { }

        /// <summary>Returns the sound's id in this pool (from 1).</summary>
        public int Load(Context context, int resId, int priority)
        {
            Device.ResourceFile(resId);
            sounds.Add(Device.ResourceName(resId).Item2);
            return sounds.Count;
        }

        public int Play(int soundID, float leftVolume, float rightVolume, int priority, int loop, float rate)
        {
            if (soundID < 1 || soundID > sounds.Count) return 0;
            Device.Print(string.Format("[sound] {0} volume {1:0.00}", sounds[soundID - 1], leftVolume));
            // The stream id returned is the sound id itself, which SetVolume relies on; Android
            // gives each playback its own stream id, and this stub ignores loop, rate and
            // priority.
            return soundID;
        }

        public void SetVolume(int streamID, float leftVolume, float rightVolume)
        {
            if (streamID > 0) Device.Print(string.Format("[sound] {0} volume {1:0.00}", sounds[streamID - 1], leftVolume));
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        private readonly string text;

        private Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) { return new Uri(uriString); }
        public string Scheme { get { return text.Contains(':') ? text.Substring(0, text.IndexOf(':')) : null; } }
        public override string ToString() { return text; }
    }

    public class NetworkInfo
    {
        public bool IsConnected { get { return Device.NetworkUp; } }
    }

    public class ConnectivityManager
    {
        /// <summary>Null when the device's network is down.</summary>
        public NetworkInfo ActiveNetworkInfo { get { return Device.NetworkUp ? new NetworkInfo() : null; } }
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }

    public static class Build
    {
        /// <summary>
        /// A fixed text, whereas Android gives the device's real model name.
        /// </summary>
        public static string Model { get { return "FindTheCat device"; } }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>The device's own id, made once and kept in its data folder.</summary>
            public static string GetString(ContentResolver resolver, string name)
            {
                // Any name gets a random 16-character id, made and kept in a file of that name;
                // Android returns the stored value of the named setting, or null when there is
                // none.
                var file = System.IO.Path.Combine(Device.DataDir, name);
                if (!File.Exists(file))
                    File.WriteAllText(file, Guid.NewGuid().ToString("N").Substring(0, 16));
                return File.ReadAllText(file);
            }
        }
    }

    public static class MediaStore
    {
        public static class Images
        {
            public static class Media
            {
                /// <summary>Saves the picture in the device's data folder and returns its content URI.</summary>
                public static string InsertImage(ContentResolver cr, Bitmap source, string title, string description)
                {
                    var folder = System.IO.Path.Combine(Device.DataDir, "media");
                    Directory.CreateDirectory(folder);
                    int number = Directory.GetFiles(folder).Length + 1;
                    var file = System.IO.Path.Combine(folder, number + "_" + title + ".png");
                    using (var stream = File.Create(file))
                        source.Compress(Bitmap.CompressFormat.Png, 100, stream);
                    Device.Print(string.Format("[media] saved {0} {1}x{2} as {3}", title, source.Width, source.Height, file));
                    return "content://media/external/images/media/" + number;
                }
            }
        }
    }
}
