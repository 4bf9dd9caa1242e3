using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh start of the app through the example, with its own save folder; optional save
/// values are written first and the app started again.</summary>
public sealed class Play : IDisposable
{
	public readonly string Dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	readonly StringWriter output = new StringWriter();
	readonly Action configure;

	public Play(params (string node, string value)[] save) : this(null, save) { }

	/// <summary>With the device's or services' settings changed before the first frame of each start.</summary>
	public Play(Action configure, params (string node, string value)[] save)
	{
		this.configure = configure;
		Game.Start(Dir, output, configure);
		if (save.Length > 0)
		{
			foreach ((string node, string value) in save)
			{
				Write(node, value);
			}
			Restart();
		}
	}

	/// <summary>A new launch of the app on the same device and save.</summary>
	public void Restart()
	{
		output.GetStringBuilder().Clear();
		Game.Start(Dir, output, configure);
	}

	public string Out => output.ToString();

	public Play Run(params string[] commands)
	{
		foreach (string c in commands)
		{
			Game.Run(c);
		}
		return this;
	}

	string SaveFile => Path.Combine(Dir, "cgProjectData.xml");

	public string Save(string node) => XDocument.Load(SaveFile).Root.Element(node).Value;

	public void Write(string node, string value)
	{
		XDocument doc = XDocument.Load(SaveFile);
		doc.Root.Element(node).Value = value;
		doc.Save(SaveFile);
	}

	public string Show(string name) => Game.Show(name);

	public T Get<T>(string name) => (GameObject.Find(name) ?? Host.FindAny(name)).GetComponent<T>();

	/// <summary>Lines printed since the last call.</summary>
	public string[] Lines()
	{
		string[] lines = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')).ToArray();
		output.GetStringBuilder().Clear();
		return lines;
	}

	public void Dispose()
	{
		Host.Out = Console.Out;
		try { Directory.Delete(Dir, true); } catch (IOException) { }
	}
}
