// The host: plays Unity's part. Starts the game at scene 0 and reads commands from standard input, one a line.
using System;
using System.Collections.Generic;
using System.Linq;
using Goscurry.Host;
using Holoville.ConnectionLib;
using Holoville.GameCore;
using Holoville.GameLib.Enums;
using Holoville.GameLib.GameplaySystems;
using Holoville.GameLib.GameplaySystems.WorldSystems;
using Holoville.HO2DToolkit;
using UnityEngine;

for (int i = 0; i < args.Length - 1; ++i) {
	if (args[i] != "--url-map") continue;
	// The bound of Length - 1 skips a trailing --url-map; the limit of 2 keeps later '=' in TO, so
	// a=b=c maps a to b=c.
	string[] map = args[i + 1].Split('=', 2);
	if (map.Length == 2) WWW.UrlMap[map[0]] = map[1];
	else Console.WriteLine("--url-map takes FROM=TO: " + args[i + 1]);
}

GoscurryScenes.Register();
Game.GameEvent += e => Console.WriteLine("GameEvent: " + e.type);
ConnectionManager.ConnectionEvent += e => Console.WriteLine("ConnectionEvent: " + e.type + " (connected: " + ConnectionManager.isConnected + ", online version " + ConnectionManager.onlineGameData.version + ")");
EngineHost.Start(0);

string line;
while (!EngineHost.quitRequested && (line = Console.ReadLine()) != null) {
	// The limit of 2 keeps spaces inside the argument; a blank line becomes the empty command,
	// which does nothing.
	string[] cmd = line.Trim().Split(' ', 2);
	string arg = cmd.Length > 1 ? cmd[1] : "";
	KeyCode key = KeyCode.None;
	// Parsed once for key, hold and release, ignoring case.
	if ((cmd[0] == "key" || cmd[0] == "hold" || cmd[0] == "release") && !Enum.TryParse(arg, true, out key)) {
		Console.WriteLine("Unknown key " + arg);
		continue;
	}
	switch (cmd[0]) {
		case "frames":
			int frames;
			if (int.TryParse(arg, out frames)) EngineHost.Frames(frames);
			else Console.WriteLine("Unknown command: " + line);
			break;
		case "key":
			// Only key runs a frame so the press is seen; hold and release wait for the next
			// frames or key command.
			Input.PressKey(key);
			EngineHost.Frame();
			break;
		case "hold":
			Input.HoldKey(key);
			break;
		case "release":
			Input.ReleaseKey(key);
			break;
		case "mouse":
			string[] xy = arg.Split(' ');
			float x, y;
			if (xy.Length == 2 && float.TryParse(xy[0], out x) && float.TryParse(xy[1], out y)) Input.mousePosition = new Vector3(x, y, 0);
			else Console.WriteLine("Unknown command: " + line);
			break;
		case "type":
			Input.Type(arg);
			EngineHost.Frame();
			break;
		case "screen":
			Console.WriteLine("-- screen (level " + Application.loadedLevel + ", " + Screen.width + "x" + Screen.height + (Screen.fullScreen ? " fullscreen" : "") + ", quality " + QualitySettings.GetQualityLevel() + ", vsync " + QualitySettings.vSyncCount + ", frame rate " + Application.targetFrameRate + ")");
			foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType<AudioSource>()) {
				// Lists only playing sources, with their enabled components whose type name ends
				// in Filter.
				if (a.isPlaying) Console.WriteLine("audio " + Path(a.transform) + ": \"" + (a.clip == null ? "" : a.clip.name) + "\" volume " + a.volume + " pitch " + a.pitch + string.Concat(a.GetComponents<Behaviour>().Where(f => f.enabled && f.GetType().Name.EndsWith("Filter")).Select(f => ", " + f.GetType().Name)));
			}
			// What is on screen: panels slid out are past its right edge
			var texts = UnityEngine.Object.FindObjectsOfType<HOtk2dTextMesh>().Where(t => t.transform.position.x < Screen.width).Select(t => "text " + Path(t.transform) + ": \"" + t.text + "\"");
			// Identical lines print once, e.g. three alike end in (x3).
			foreach (var same in texts.GroupBy(t => t)) Console.WriteLine(same.Key + (same.Count() > 1 ? " (x" + same.Count() + ")" : ""));
			foreach (string label in GUI.drawnLabels.Distinct()) Console.WriteLine("label \"" + label + "\"");
			foreach (HOtk2dButton b in UnityEngine.Object.FindObjectsOfType<HOtk2dButton>()) {
				if (b.enabled && b.transform.position.x < Screen.width) Console.WriteLine("button " + Path(b.transform) + Label(b) + (b.selected ? " (selected)" : ""));
			}
			string road = RoadAhead();
			if (road != null) Console.WriteLine("road ahead: " + road);
			break;
		case "click":
			// The one on screen first, as the screen command lists them
			HOtk2dButton button = UnityEngine.Object.FindObjectsOfType<HOtk2dButton>().Where(b => (b.name == arg || Path(b.transform).EndsWith("/" + arg)) && b.enabled).OrderBy(b => b.transform.position.x >= Screen.width).FirstOrDefault();
			if (button == null) Console.WriteLine("No active button " + arg);
			else EngineHost.Frame(button.SimulatePress);
			break;
		case "quit":
			Application.Quit();
			break;
		case "":
			break;
		default:
			Console.WriteLine("Unknown command: " + line);
			break;
	}
}

static string Label(HOtk2dButton b)
{
	HOtk2dTextMesh t = b.GetComponentsInChildren<HOtk2dTextMesh>().FirstOrDefault();
	return t == null || t.text == "" ? "" : " \"" + t.text + "\"";
}
// What the road holds from the ship's block (0) to the next blocks (how many blocks ahead: what), up to a fork, where the player chooses a side
static string RoadAhead()
{
	// Null when ship, block or block data is missing, so screen prints no road line.
	if (GameplaySystem.playerShip == null || GameplaySystem.playerShip.currentBlock == null || GameplaySystem.playerShip.currentBlock.data == null) return null;
	var seen = new List<string>();
	BlockData data = GameplaySystem.playerShip.currentBlock.data;
	// The ship's block and at most eight more, following only the first next block; the walk stops
	// after a dual branch or a block with no next block.
	for (int ahead = 0; ahead <= 8 && data != null; ++ahead) {
		string what = data.blockType == BlockType.RoadCorner ? " corner " + (data.direction == data.prevBlockData.direction.RotateBy90(true) ? "right" : "left")
			: data.blockType == BlockType.Road ? "" : " " + data.blockType;
		if (data.prop != PropType.None) what += " " + data.prop;
		if (data.specialFeature != BlockSpecialFeatureType.None) what += " " + data.specialFeature;
		// Plain road is left out, so a corner three blocks on reads 3: corner right.
		if (what != "") seen.Add(ahead + ":" + what);
		data = data.blockType == BlockType.RoadDualBranch || data.nextBlockDatas.Count == 0 ? null : data.nextBlockDatas[0];
	}
	return seen.Count == 0 ? "clear" : string.Join(", ", seen);
}
// Names from the root down, e.g. Root/Panel/Play.
static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }
