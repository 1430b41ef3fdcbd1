// A plain stand-in for the Unity engine, not a rebuild: only what the game's scripts call, and the
// engine's part (Awake, Start, coroutines resumed each frame) that Engine.RunUntilIdle plays.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine {
	/// <summary>
	/// The engine's part: Start runs once before a component's first frame, and each frame resumes
	/// the coroutines. A coroutine that yielded a WWW waits until its request is done.
	/// </summary>
	public static class Engine {
		internal static List<MonoBehaviour> s_lNotStarted = new List<MonoBehaviour>();
		private static List<IEnumerator> s_lCoroutines = new List<IEnumerator>();

		internal static void Call(MonoBehaviour component,string method) {
			component.GetType().GetMethod(method,BindingFlags.Instance|BindingFlags.Public|BindingFlags.NonPublic)?.Invoke(component,null);
		}

		internal static void Resume(IEnumerator routine) {
			if( routine.Current is WWW post && !post.isDone ) {
				return;
			}
			s_lCoroutines.Remove(routine);
			if( routine.MoveNext() ) {
				s_lCoroutines.Add(routine);
			}
		}

		/// <summary>
		/// Runs frames until no component waits for its Start and no coroutine is running.
		/// </summary>
		public static void RunUntilIdle() {
			while( s_lNotStarted.Count > 0 || s_lCoroutines.Count > 0 ) {
				MonoBehaviour[] aStarting = s_lNotStarted.ToArray();
				s_lNotStarted.Clear();
				foreach( MonoBehaviour component in aStarting ) {
					Call(component,"Start");
				}
				foreach( IEnumerator routine in s_lCoroutines.ToArray() ) {
					Resume(routine);
				}
				Thread.Sleep(10);
			}
		}
	}

	public class MonoBehaviour {
		public GameObject gameObject;

		/// <summary>
		/// As in the engine, the coroutine runs at once up to its first yield.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) {
			Engine.Resume(routine);
		}
	}

	public class GameObject {
		public string name;

		public GameObject(string name) {
			this.name = name;
		}

		public T AddComponent<T>() where T : MonoBehaviour, new() {
			T component = new T();
			component.gameObject = this;
			Engine.s_lNotStarted.Add(component);
			Engine.Call(component,"Awake");
			return component;
		}
	}

	public class WWWForm {
		internal List<KeyValuePair<string,string>> m_lFields = new List<KeyValuePair<string,string>>();

		public void AddField(string fieldName,string value) {
			m_lFields.Add(new KeyValuePair<string,string>(fieldName,value));
		}

		public void AddField(string fieldName,int i) {
			AddField(fieldName,i.ToString());
		}
	}

	/// <summary>
	/// Posts the form over HTTP. When the environment variable WWW_SERVER_URL is set, its scheme, host
	/// and port replace the requested URL's and the path is kept.
	/// </summary>
	public class WWW : IDisposable {
		private static HttpClient s_hClient = new HttpClient();
		private Task<string> m_hRequest;

		public WWW(string url,WWWForm form) {
			string server = Environment.GetEnvironmentVariable("WWW_SERVER_URL");
			if( !string.IsNullOrEmpty(server) ) {
				Uri serverUri = new Uri(server);
				url = new UriBuilder(url) { Scheme = serverUri.Scheme, Host = serverUri.Host, Port = serverUri.Port }.ToString();
			}
			m_hRequest = Post(url,form);
		}

		private static async Task<string> Post(string url,WWWForm form) {
			using HttpResponseMessage response = await s_hClient.PostAsync(url,new FormUrlEncodedContent(form.m_lFields));
			response.EnsureSuccessStatusCode();
			return await response.Content.ReadAsStringAsync();
		}

		public bool isDone { get { return m_hRequest.IsCompleted; } }
		public string error { get { return m_hRequest.IsFaulted ? m_hRequest.Exception.GetBaseException().Message : null; } }
		public string text { get { return m_hRequest.IsCompletedSuccessfully ? m_hRequest.Result : ""; } }

		/// <summary>
		/// The response is released once it is read, so nothing else is held.
		/// </summary>
		public void Dispose() {
		}
	}

	/// <summary>
	/// Every value in one file, PlayerPrefs.json beside the program's assembly, written by Save.
	/// </summary>
	public static class PlayerPrefs {
		private static string s_Path = Path.Combine(AppContext.BaseDirectory,"PlayerPrefs.json");
		private static Dictionary<string,string> s_Values = File.Exists(s_Path) ? JsonSerializer.Deserialize<Dictionary<string,string>>(File.ReadAllText(s_Path)) : new Dictionary<string,string>();

		public static int GetInt(string key,int defaultValue = 0) {
			return s_Values.TryGetValue(key,out string value) ? int.Parse(value) : defaultValue;
		}

		public static string GetString(string key,string defaultValue = "") {
			return s_Values.TryGetValue(key,out string value) ? value : defaultValue;
		}

		public static void SetInt(string key,int value) {
			s_Values[key] = value.ToString();
		}

		public static void SetString(string key,string value) {
			s_Values[key] = value;
		}

		public static bool HasKey(string key) {
			return s_Values.ContainsKey(key);
		}

		public static void DeleteAll() {
			s_Values.Clear();
		}

		public static void Save() {
			File.WriteAllText(s_Path,JsonSerializer.Serialize(s_Values));
		}
	}

	public class Sprite {
	}

	/// <summary>
	/// Loads from the Resources folder that the game's build copies beside its assembly: a Sprite
	/// for an image at the path, else null.
	/// </summary>
	public static class Resources {
		public static object Load(string path,Type systemTypeInstance) {
			return File.Exists(Path.Combine(AppContext.BaseDirectory,"Resources",path+".png")) ? new Sprite() : null;
		}
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x,float y,float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public static class Mathf {
		public const float PI = (float)Math.PI;
	}

	public enum NetworkReachability {
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public static class Application {
		public static NetworkReachability internetReachability { get { return NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; } }
	}

	public static class SystemInfo {
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static string deviceModel { get { return Environment.MachineName; } }
	}
}

namespace UnityEngine.SceneManagement {
	internal class SceneManagementNamespace {
	}
}

namespace UnityEngine.Networking {
	internal class NetworkingNamespace {
	}
}

namespace UnityEngine.UI {
	internal class UINamespace {
	}
}
