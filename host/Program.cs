using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part: registers the scenes and resources, loads scene 0 as Unity's first scene,
/// runs frames and reads typed commands, one per line ('#' starts a comment), echoing each.
/// </summary>
public static class Program
{
	/// <summary>
	/// Real time the host waits for requests in flight before it goes on.
	/// </summary>
	const double REQUEST_WAIT = 5;

	public static int Main(string[] args)
	{
		Console.OutputEncoding = Encoding.UTF8;
		Run(Console.In);
		return 0;
	}

	public static void Run(TextReader input)
	{
		Scenes.Register();
		SceneManager.LoadScene((int)E_SceneID.Main);
		Wait(1f);

		string line;
		while (!Application.isQuitRequested && (line = input.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			string command = line.Trim();
			if (command.Length == 0 || command.StartsWith("#"))
			{
				continue;
			}
			string[] parts = command.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			string argument = command.Substring(parts[0].Length).Trim();
			switch (parts[0])
			{
				case "screen": PrintScreen(); break;
				case "click": Click(argument); break;
				case "type": Type(parts.Length > 1 ? parts[1] : string.Empty, parts.Length > 2 ? parts[2] : string.Empty); break;
				case "key": Key(argument); break;
				case "wait": Wait(float.Parse(argument, CultureInfo.InvariantCulture)); break;
				case "pause": Engine.ApplicationPause(true); PlayerPrefs.Save(); break;
				case "resume": Engine.ApplicationPause(false); break;
				case "quit": Application.Quit(); break;
				default: Console.WriteLine("unknown command: " + parts[0]); break;
			}
		}
		Application.Shutdown();
	}

	/// <summary>
	/// Runs that much game time in frames of 1/30 s. The requests made up to the end of a frame are
	/// answered before the next one, never sooner, so a run repeats.
	/// </summary>
	static void Wait(float seconds)
	{
		int frames = (int)Math.Round(seconds / Engine.FRAME_TIME);
		for (int i = 0; i < frames && !Application.isQuitRequested; i++)
		{
			Engine.Frame();
			Engine.SettleRequests(REQUEST_WAIT);
		}
	}

	static void Key(string key)
	{
		if (key == "escape")
		{
			Input.Press(KeyCode.Escape);
		}
		else
		{
			Console.WriteLine("unknown key: " + key);
		}
	}

	//--------------------------------------------------------------------------

	/// <summary>
	/// The path from the nearest window or page (else the root) down to the object.
	/// </summary>
	static string PathOf(GameObject gameObject)
	{
		Transform transform = gameObject.transform;
		string path = NameOf(transform);
		while (transform.parent != null && transform.GetComponent<Window>() == null && transform.GetComponent<Page>() == null)
		{
			transform = transform.parent;
			path = NameOf(transform) + "/" + path;
		}
		return path;
	}

	/// <summary>
	/// Objects that share their name with a sibling, such as copies of one prefab, get their
	/// number among those siblings: Item(Clone)[2].
	/// </summary>
	static string NameOf(Transform transform)
	{
		if (transform.parent == null)
		{
			return transform.name;
		}
		List<Transform> same = new List<Transform>();
		foreach (Transform sibling in transform.parent)
		{
			if (sibling.name == transform.name)
			{
				same.Add(sibling);
			}
		}
		return same.Count > 1 ? transform.name + "[" + same.IndexOf(transform) + "]" : transform.name;
	}

	static List<T> Active<T>() where T : Component
	{
		List<T> result = new List<T>();
		foreach (GameObject gameObject in Engine.LiveObjects())
		{
			if (gameObject.transform.parent == null)
			{
				result.AddRange(gameObject.GetComponentsInChildren<T>());
			}
		}
		return result;
	}

	static List<T> Named<T>(string name) where T : Component
	{
		return Active<T>().Where(c => PathOf(c.gameObject) == name || PathOf(c.gameObject).EndsWith("/" + name)).ToList();
	}

	static void Click(string name)
	{
		List<Button> buttons = Named<Button>(name);
		if (buttons.Count > 1)
		{
			buttons = buttons.Where(b => b.interactable).ToList();
		}
		if (buttons.Count == 0)
		{
			Console.WriteLine("no active button " + name);
		}
		else if (buttons.Count > 1)
		{
			Console.WriteLine("more than one button " + name + ": " + string.Join(", ", buttons.Select(b => PathOf(b.gameObject))));
		}
		else if (!buttons[0].interactable || !buttons[0].enabled)
		{
			Console.WriteLine("button " + name + " is not interactable");
		}
		else
		{
			buttons[0].onClick.Invoke();
		}
	}

	static void Type(string name, string value)
	{
		List<InputField> fields = Named<InputField>(name);
		List<Slider> sliders = Named<Slider>(name);
		if (fields.Count == 1)
		{
			fields[0].text = value;
		}
		else if (sliders.Count == 1)
		{
			sliders[0].value = float.Parse(value, CultureInfo.InvariantCulture);
		}
		else
		{
			Console.WriteLine("no single active input or slider " + name);
		}
	}

	//--------------------------------------------------------------------------

	static void PrintScreen()
	{
		Console.WriteLine("scenes: " + string.Join(", ", SceneManager.LoadedSceneNames));
		foreach (Window window in Active<Window>())
		{
			Console.WriteLine("window: " + window.name);
		}
		foreach (Page page in Active<Page>())
		{
			Console.WriteLine("page: " + page.name);
		}
		foreach (Text text in Active<Text>())
		{
			if (!string.IsNullOrEmpty(text.text) && text.GetComponent<Button>() == null && (text.transform.parent == null || text.transform.parent.GetComponent<Button>() == null))
			{
				Color c = text.color;
				string color = c.r == 1 && c.g == 1 && c.b == 1 ? string.Empty : string.Format(" (#{0:X2}{1:X2}{2:X2})", (int)Math.Round(c.r * 255), (int)Math.Round(c.g * 255), (int)Math.Round(c.b * 255));
				Console.WriteLine(text.name + ": " + text.text.Replace("\n", " ") + color);
			}
		}
		foreach (Button button in Active<Button>())
		{
			Text label = button.GetComponentInChildren<Text>();
			Console.WriteLine("[" + PathOf(button.gameObject) + "]"
				+ (label != null && label.text.Length > 0 ? " \"" + label.text.Replace("\n", " ") + "\"" : string.Empty)
				+ (button.interactable ? string.Empty : " (not interactable)"));
		}
		foreach (Image image in Active<Image>())
		{
			if (image.sprite != null)
			{
				Console.WriteLine(image.name + " = " + image.sprite.name);
			}
		}
		foreach (Component timeLine in Active<UiTimeLine>().Cast<Component>().Concat(Active<UiQuestTimeLine>()))
		{
			Image image = SceneBuilder.Get<Image>(timeLine, "image") ?? SceneBuilder.Get<Image>(timeLine, "timelineImage");
			Console.WriteLine(timeLine.name + ": " + Math.Round(image.rectTransform.sizeDelta.x / Scenes.TIME_LINE_WIDTH * 100) + "%");
		}
		foreach (Slider slider in Active<Slider>())
		{
			Console.WriteLine(slider.name + " = " + slider.value.ToString(CultureInfo.InvariantCulture));
		}
		foreach (InputField field in Active<InputField>())
		{
			Console.WriteLine(field.name + " = \"" + field.text + "\"");
		}
		foreach (AudioSource source in Active<AudioSource>())
		{
			Console.WriteLine("audio: " + (source.clip != null ? source.clip.name : "-") + " volume " + source.volume.ToString(CultureInfo.InvariantCulture)
				+ (source.mute ? " muted" : string.Empty) + (source.loop ? " loop" : string.Empty) + (source.isPlaying ? " playing" : string.Empty));
		}
		if (Camera.main != null)
		{
			Console.WriteLine("camera: orthographic size " + Camera.main.orthographicSize.ToString(CultureInfo.InvariantCulture) + ", screen scale " + CameraControl.screenScale.ToString(CultureInfo.InvariantCulture));
		}
		foreach (string label in GUI.LastFrameLabels)
		{
			Console.WriteLine("gui: " + label);
		}
		PrintBoard();
	}

	/// <summary>
	/// The 8 x 8 board, row by row: an open chip shows its colour digit, a taken chip '#'; marks
	/// follow for a bonus (B bomb, F firework, H and V lines), a key (K) and a mine (M and its
	/// steps left). Then the colour buttons, '#' after a closed one.
	/// </summary>
	static void PrintBoard()
	{
		ChipManager chipManager = Active<ChipManager>().FirstOrDefault();
		if (chipManager == null || chipManager.Chips == null)
		{
			return;
		}
		Console.WriteLine("board:");
		for (int row = 0; row < Grid.CELL_ROW; row++)
		{
			StringBuilder line = new StringBuilder();
			for (int col = 0; col < Grid.CELL_COL; col++)
			{
				Chip chip = chipManager.Chips[row * Grid.CELL_COL + col].Chip;
				string cell = chip.isClose ? "#" : ((int)chip.colorType).ToString();
				if (chip.bonusType != E_BonusType.None)
				{
					cell += "BFHV"[(int)chip.bonusType];
				}
				if (chip.isKey)
				{
					cell += "K";
				}
				if (chip.isMine)
				{
					cell += "M" + chip.mineTimer;
				}
				line.Append(cell.PadRight(4));
			}
			Console.WriteLine("  " + line.ToString().TrimEnd());
		}
		ColorButtonManager colorButtonManager = chipManager.GetComponent<ColorButtonManager>();
		if (colorButtonManager != null && colorButtonManager.ColorButtons != null)
		{
			Console.WriteLine("colours: " + string.Join(" ", colorButtonManager.ColorButtons.Select(b => (int)b.ColorType + (b.IsClose ? "#" : string.Empty))));
		}
	}
}
