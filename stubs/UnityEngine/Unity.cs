// Stand-in for the Unity engine (Unity can't run here): the math, input, time, PlayerPrefs, WWW, UI, scene and
// audio members that Swampy Fish's scripts call, written from those calls. Not Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var d = target - current;
            float length = MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
            if (length <= maxDistanceDelta)
                return target;
            float k = maxDistanceDelta / length;
            return new Vector3(current.x + d.x * k, current.y + d.y * k, current.z + d.z * k);
        }
    }

    // Only turns about z, as a 2D game does; z and w are the quaternion's parts.
    public struct Quaternion
    {
        public float z, w;

        public Vector3 eulerAngles { get { return new Vector3(0, 0, (2 * MathF.Atan2(z, w) * Mathf.Rad2Deg + 360) % 360); } }

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { z = MathF.Sin(z * Mathf.Deg2Rad / 2), w = MathF.Cos(z * Mathf.Deg2Rad / 2) };
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180 / MathF.PI, Deg2Rad = MathF.PI / 180;

        public static float Atan2(float y, float x)
        {
            return MathF.Atan2(y, x);
        }

        // A critically damped spring toward target over about smoothTime seconds.
        public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
        {
            // Unlike Unity's SmoothDamp, this one never clamps a result that would pass the
            // target.
            float omega = 2 / Math.Max(0.0001f, smoothTime), x = omega * Time.deltaTime;
            float exp = 1 / (1 + x + 0.48f * x * x + 0.235f * x * x * x), change = current - target;
            float temp = (currentVelocity + omega * change) * Time.deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * exp;
            return target + (change + temp) * exp;
        }

        // As SmoothDamp, the short way round to the target angle in degrees.
        public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime)
        {
            float delta = ((target - current) % 360 + 540) % 360 - 180;
            return SmoothDamp(current, current + delta, ref currentVelocity, smoothTime);
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static int Range(int min, int max) { return random.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 1/60 s, where Unity gives the measured frame time.
        /// </summary>
        public static float deltaTime { get { return 1 / 60f; } }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    // Game time and real time run alike here: nothing scales time.
    public class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float time) : base(time) { }
    }

    public enum KeyCode { Mouse0 }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Mouse0 && Engine.tap; }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static NetworkReachability internetReachability
        {
            // Read from UNITY_OFFLINE instead of the device's network state. Any value other than
            // "1" counts as reachable.
            get { return Environment.GetEnvironmentVariable("UNITY_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    // Keys kept as key=value lines in the file UNITY_PLAYERPREFS names, read and written on each call.
    public static class PlayerPrefs
    {
        static string path { get { return Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? "PlayerPrefs.txt"; } }

        static Dictionary<string, string> Load()
        {
            return File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
        }

        static void Set(string key, string value)
        {
            var prefs = Load();
            prefs[key] = value;
            File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
        }

        public static bool HasKey(string key) { return Load().ContainsKey(key); }
        public static string GetString(string key) { return Load().GetValueOrDefault(key, ""); }
        public static int GetInt(string key) { return int.TryParse(GetString(key), out var i) ? i : 0; }
        public static void SetString(string key, string value) { Set(key, value); }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
    }

    // A GET, done when made; a request for game-server.example goes to GAME_SERVER where that is set.
    public class WWW
    {
        static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public string text, error;

        /// <summary>
        /// Unity's WWW sends a POST when given postData and finishes in the background. This one
        /// ignores postData, always sends a GET, and has finished when the constructor returns.
        /// </summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            var uri = new Uri(url);
            var server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (server != null && uri.Host == "game-server.example")
                url = server.TrimEnd('/') + uri.PathAndQuery;
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            foreach (var h in headers)
                request.Headers.TryAddWithoutValidation(h.Key, h.Value);
            try
            {
                var response = client.Send(request);
                text = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
                if (!response.IsSuccessStatusCode)
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Vector2 size;
    }

    public class Collider2D : Component
    {
        public Vector2 size = new Vector2(1, 1);
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class InputField : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Loads at the end of the frame; the last call in a frame stands.
        public static void LoadScene(string sceneName) { Engine.pending = sceneName; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        string[] snapshots;

        public AudioMixer(params string[] snapshots)
        {
            this.snapshots = snapshots;
        }

        public AudioMixerSnapshot FindSnapshot(string name)
        {
            return snapshots.Contains(name) ? new AudioMixerSnapshot { name = name } : null;
        }
    }

    public class AudioMixerSnapshot : Object
    {
        /// <summary>
        /// Prints the snapshot's name instead of blending the audio. timeToReach is ignored.
        /// </summary>
        public void TransitionTo(float timeToReach) { Console.WriteLine("Music: snapshot " + name + " plays"); }
    }
}
