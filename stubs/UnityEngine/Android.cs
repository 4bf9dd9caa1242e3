// Stand-in for the Unity engine's Java bridge and for the Android device behind it: the activity,
// its dialogs, intents, package manager and connectivity, the FetchPath plug-in's storage folder and
// the Flurry analytics agent. Online state, installed packages and the storage folder are device
// settings that the host program sets.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public delegate void AndroidJavaRunnable();

	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	public class AndroidJavaProxy
	{
		public readonly string javaInterface;

		public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
	}

	public class AndroidJavaObject : IDisposable
	{
		internal readonly string className;
		internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();

		/// <summary>
		/// Unity passes every argument to the Java constructor; this stub keeps only the first, as
		/// the field context, and drops the rest.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className.Replace('/', '.');
			if (args.Length > 0)
			{
				fields["context"] = args[0];
			}
		}

		public void Call(string methodName, params object[] args) => AndroidDevice.Call(this, methodName, args);

		public T Call<T>(string methodName, params object[] args) => (T)AndroidDevice.Call(this, methodName, args);

		public void CallStatic(string methodName, params object[] args) => AndroidDevice.CallStatic(className, methodName, args);

		public T CallStatic<T>(string methodName, params object[] args) => (T)AndroidDevice.CallStatic(className, methodName, args);

		public T GetStatic<T>(string fieldName) => (T)AndroidDevice.GetStatic(className, fieldName);

		/// <summary>
		/// Empty here; Unity's Dispose releases the Java reference.
		/// </summary>
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public static class AndroidDevice
	{
		public static bool Online = true;
		public static readonly HashSet<string> Installed = new HashSet<string>();
		public static string StoragePath = "storage";
		static readonly List<AndroidJavaObject> dialogs = new List<AndroidJavaObject>();
		static bool flurrySession;

		internal static void Reset()
		{
			dialogs.Clear();
			flurrySession = false;
			Online = true;
			Installed.Clear();
		}

		/// <summary>The message of the dialog on screen, or null.</summary>
		public static string Dialog => dialogs.Count > 0 ? (string)dialogs[dialogs.Count - 1].fields["message"] : null;

		/// <summary>Presses the positive button of the dialog on screen; false when there is none.</summary>
		public static bool PressOk()
		{
			if (dialogs.Count == 0)
			{
				return false;
			}
			AndroidJavaObject dialog = dialogs[dialogs.Count - 1];
			dialogs.Remove(dialog);
			if (dialog.fields.TryGetValue("listener", out object listener))
			{
				MethodInfo onClick = listener.GetType().GetMethod("onClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				Host.Guard(() => onClick?.Invoke(listener, new object[] { dialog, -1 }), "onClick");
			}
			return true;
		}

		static AndroidJavaObject New(string className, params (string, object)[] values)
		{
			AndroidJavaObject o = new AndroidJavaObject(className);
			foreach ((string key, object value) in values)
			{
				o.fields[key] = value;
			}
			return o;
		}

		static Exception Missing(string className, string member) => new AndroidJavaException("java.lang.NoSuchMethodError: " + className + "." + member);

		internal static object GetStatic(string className, string field)
		{
			switch (className + "." + field)
			{
				case "com.unity3d.player.UnityPlayer.currentActivity": return New("android.app.Activity");
				case "android.content.Context.CONNECTIVITY_SERVICE": return "connectivity";
				case "android.content.Intent.ACTION_SEND": return "android.intent.action.SEND";
				case "android.content.Intent.EXTRA_SUBJECT": return "android.intent.extra.SUBJECT";
				case "android.content.Intent.EXTRA_TEXT": return "android.intent.extra.TEXT";
				default: throw Missing(className, field);
			}
		}

		internal static object CallStatic(string className, string method, object[] args)
		{
			switch (className + "." + method)
			{
				case "com.newb.fetchpathlib.FetchPath.returnPath":
					return StoragePath;
				case "android.content.Intent.createChooser":
					return New("android.content.Intent", ("action", "android.intent.action.CHOOSER"), ("target", args[0]), ("title", args[1]));
				case "com.flurry.android.FlurryAgent.setLogEnabled":
				case "com.flurry.android.FlurryAgent.setLogEvents":
					return null;
				case "com.flurry.android.FlurryAgent.init":
					Host.Print("[flurry] init " + args[1]);
					return null;
				case "com.flurry.android.FlurryAgent.onStartSession":
					flurrySession = true;
					Host.Print("[flurry] session started");
					return null;
				case "com.flurry.android.FlurryAgent.onEndSession":
					flurrySession = false;
					Host.Print("[flurry] session ended");
					return null;
				case "com.flurry.android.FlurryAgent.logEvent":
					Host.Print("[flurry] event " + args[0] + (flurrySession ? " recorded" : " failed"));
					return New("com.flurry.android.FlurryEventRecordStatus", ("ordinal", flurrySession ? 1 : 0));
				default:
					throw Missing(className, method);
			}
		}

		internal static object Call(AndroidJavaObject o, string method, object[] args)
		{
			switch (o.className + "." + method)
			{
				// The runnable runs at once on the caller's thread; on a device Unity's main
				// thread is not the UI thread, so Android would queue it.
				case "android.app.Activity.runOnUiThread":
					((AndroidJavaRunnable)args[0])();
					return null;
				case "android.app.Activity.getPackageManager":
					return New("android.content.pm.PackageManager");
				case "android.app.Activity.getSystemService":
					// Any service but connectivity gives null here.
					return (string)args[0] == "connectivity" ? New("android.net.ConnectivityManager") : null;
				case "android.app.Activity.startActivity":
					AndroidJavaObject intent = (AndroidJavaObject)args[0];
					string via = "";
					if (intent.fields.TryGetValue("target", out object target))
					{
						via = " via chooser \"" + intent.fields["title"] + "\"";
						intent = (AndroidJavaObject)target;
					}
					IEnumerable<string> extras = intent.fields.Where(f => f.Key.StartsWith("android.intent.extra.")).Select(f => f.Key + "=\"" + f.Value + "\"");
					Host.Print("[intent] " + intent.fields["action"] + " type=" + intent.fields["type"] + " " + string.Join(" ", extras) + via);
					return null;
				case "android.content.pm.PackageManager.getApplicationInfo":
					if (!Installed.Contains((string)args[0]))
					{
						throw new AndroidJavaException("android.content.pm.PackageManager$NameNotFoundException: " + args[0]);
					}
					return New("android.content.pm.ApplicationInfo", ("packageName", args[0]));
				case "android.net.ConnectivityManager.getActiveNetworkInfo":
					return Online ? New("android.net.NetworkInfo") : null;
				// Every network info this stub makes reports connected; being offline shows only
				// as getActiveNetworkInfo giving null.
				case "android.net.NetworkInfo.isConnected":
					return true;
				case "com.flurry.android.FlurryEventRecordStatus.ordinal":
					return o.fields["ordinal"];
				case "android.app.AlertDialog$Builder.setMessage":
				case "android.app.AlertDialog$Builder.setCancelable":
				case "android.app.AlertDialog$Builder.setPositiveButton":
					o.fields[method == "setMessage" ? "message" : method == "setCancelable" ? "cancelable" : "listener"] = args[args.Length - 1];
					return o;
				case "android.app.AlertDialog$Builder.create":
					return New("android.app.AlertDialog", o.fields.Select(f => (f.Key, f.Value)).ToArray());
				case "android.app.AlertDialog.show":
					dialogs.Add(o);
					Host.Print("[dialog] " + ((string)o.fields["message"]).Replace("\n", " "));
					return null;
				case "android.content.Intent.setAction":
				case "android.content.Intent.setType":
					o.fields[method == "setAction" ? "action" : "type"] = args[0];
					return o;
				case "android.content.Intent.putExtra":
					o.fields[(string)args[0]] = args[1];
					return o;
				default:
					throw Missing(o.className, method);
			}
		}
	}
}
