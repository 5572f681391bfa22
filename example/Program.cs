// The start: it does the engine's part through the stand-in in stubs/, building the level as a scene
// would and running frames, driven by typed commands. Arguments: [MISSION ENV]; none is free play.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

// With two or more arguments, the first two must parse as integers (int.Parse throws otherwise)
// and give the mission and environment; with fewer, Level(0, 0) is free play.
Level level = args.Length >= 2 ? new Level(int.Parse(args[0]), int.Parse(args[1])) : new Level(0, 0);
Console.WriteLine(level.Status());
string line;
while ((line = Console.ReadLine()) != null) {
	Console.WriteLine(level.Command(line));
}

/// <summary>
/// Builds the scene by hand and keeps the parts that Status and the tests read; each text command
/// becomes a call on the goat followed by a status line.
/// </summary>
public class Level {
	// In the order that PlayAnimation's indices use: 0 jump down, 1 idle, 2 run, 5 explode, 8 walk, 10 attack.
	static readonly string[] clipNames = { "jumpDown", "idle", "run", "turnLeft", "turnRight", "explode", "howl", "die", "walk", "angry", "attack" };
	/// <summary>
	/// These become goat.cityEffects in this order, so index 3 is arrowRainBase, the effect given
	/// an "arrows" child below.
	/// </summary>
	static readonly string[] cityEffectNames = { "leaves", "splinters", "dust", "arrowRainBase", "bolt", "shroomCloud", "strawFire", "boxSmoke" };

	public readonly GoatController goat;
	public readonly GameController game;
	public readonly GameObject terrain;
	public readonly GameObject pallet;
	private readonly List<GameObject> effects = new List<GameObject>();

	// Mission 0 is free play.
	public Level(int mission, int env) {
		// Must come first: it starts a new scene, so the objects of any earlier Level, the static
		// shared instances among them, now equal null, and the behaviours made below can claim
		// those slots in Awake.
		Engine.Clear();
		Controller controller = new GameObject("Controller").AddComponent<Controller>();
		controller.isMissions = mission > 0;
		controller.missionNumber = mission;
		controller.envNumber = env;

		game = new GameObject("GameController").AddComponent<GameController>();
		game.scoreLabel = new GameObject("ScoreLabel").AddComponent<UILabel>();
		game.resultLabel = new GameObject("ResultLabel").AddComponent<UILabel>();

		GameObject speaker = new GameObject("SoundManager");
		// Added before SoundManager, so it is the first AudioSource and the one SoundManager's
		// audio returns; the source that SoundManager's Awake adds only plays the move loop.
		speaker.AddComponent<AudioSource>();
		SoundManager sound = speaker.AddComponent<SoundManager>();
		// Each public clip field gets a clip named after the field, so played sounds print as
		// lines like "sound: goatMoveSound" that the tests look for.
		foreach (FieldInfo field in typeof(SoundManager).GetFields()) {
			field.SetValue(sound, new AudioClip { name = field.Name });
		}

		// Box positions are centres, so the terrain spans x and z from 0 to 500 with its top at y
		// = 0.
		terrain = Box("Terrain", 250f, -1f, 250f, 500f, 2f, 500f);
		terrain.tag = "TerrainTag";
		Box("Sand", 100f, 0f, 50f, 20f, 0.2f, 20f);
		Box("Deck", 100f, 0f, 100f, 20f, 0.2f, 20f);
		Box("Water", 150f, 0f, 50f, 20f, 0.2f, 20f);
		pallet = Box("Pallet", 30f, 0.25f, 50f, 4f, 0.5f, 4f);
		pallet.tag = "PalletTag";
		pallet.layer = 13;
		pallet.AddComponent<PalletScript>();
		// The crate is 5 units along +x and the man 6 units along +z from the goat's start at (50,
		// 0, 50).
		GameObject crate = Box("Crate", 55f, 0.5f, 50f, 1f, 1f, 1f);
		crate.AddComponent<Rigidbody>();
		crate.AddComponent<ObjectScript>();
		GameObject man = Box("Man", 50f, 1f, 56f, 1f, 2f, 1f);
		man.AddComponent<Rigidbody>();
		man.AddComponent<HumanScript>();

		// The goat stays inactive until its fields are set, so that its Awake sees them.
		GameObject goatObject = new GameObject("Goat");
		goatObject.SetActive(false);
		goatObject.transform.position = new Vector3(50f, 0f, 50f);
		CapsuleCollider capsule = goatObject.AddComponent<CapsuleCollider>();
		capsule.center = new Vector3(0f, 1f, 0f);
		capsule.height = 2.4f;
		goatObject.AddComponent<Rigidbody>().mass = 10f;
		goat = goatObject.AddComponent<GoatController>();
		goat.model = new GameObject("GoatModel");
		Animation animation = goat.model.AddComponent<Animation>();
		foreach (string clip in clipNames) {
			animation.AddClip(new AnimationClip { name = clip, length = 1f }, clip);
		}
		goat.shadow = new GameObject("Shadow");
		goat.coinLabel = new GameObject("CoinLabel").AddComponent<UILabel>();
		goat.fireBreath = Effect("fireBreath");
		goat.bloodEffects = new GameObject[] { Effect("blood") };
		goat.cityEffects = Array.ConvertAll(cityEffectNames, Effect);
		new GameObject("arrows").transform.parent = goat.cityEffects[3].transform;
		goat.fireworks = Effect("fireworks");
		goatObject.SetActive(true);

		Engine.RunFrame();
	}

	static GameObject Box(string name, float x, float y, float z, float width, float height, float depth) {
		GameObject box = new GameObject(name);
		box.transform.position = new Vector3(x, y, z);
		box.AddComponent<BoxCollider>().size = new Vector3(width, height, depth);
		return box;
	}

	GameObject Effect(string name) {
		GameObject effect = new GameObject(name);
		effect.SetActive(false);
		effects.Add(effect);
		return effect;
	}

	// The level's object of that name, made on first use.
	public GameObject Thing(string name) {
		GameObject found = Engine.objects.Find(obj => obj.name == name);
		return found ? found : new GameObject(name);
	}

	public void Wait(float seconds) {
		// The frame count is seconds / 0.02, rounded: wait 1 runs 50 frames, wait 0.9 runs 45, and
		// zero or a negative time runs none.
		for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++) {
			Engine.RunFrame();
		}
	}

	public string Command(string line) {
		// Up to three numbers after the verb are read with the invariant culture, so a dot is the
		// decimal mark; a missing or unreadable one stays 0, so "walk 0" calls Walk with (0, 0).
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float[] n = new float[3];
		for (int i = 1; i < words.Length && i <= 3; i++) {
			float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i - 1]);
		}
		// A blank line switches on the empty string and ends in the unknown-command reply, the
		// only reply that is not a status line.
		switch (words.Length > 0 ? words[0] : string.Empty) {
			case "run": goat.Run(new Vector2(n[0], n[1])); break;
			case "walk": goat.Walk(new Vector2(n[0], n[1])); break;
			case "idle": goat.BecomeIdle(); break;
			case "attack": goat.Attack(); break;
			case "fire": goat.BreathFire(); break;
			case "jump": goat.Jump(); break;
			case "explode": goat.Explode(); break;
			case "ragdoll": goat.CreateRagdoll(); break;
			case "hit" when words.Length > 1: goat.Hit(Thing(words[1])); break;
			// Nothing here detects collisions, so landing is acted out by delivering
			// OnCollisionEnter with the terrain as the other object.
			case "land": goat.SendMessage("OnCollisionEnter", new Collision { gameObject = terrain }, SendMessageOptions.DontRequireReceiver); break;
			case "goto": goat.transform.position = new Vector3(n[0], n[1], n[2]); break;
			case "wait": Wait(n[0]); break;
			default: return "unknown command: " + line;
		}
		return Status();
	}

	public string Status() {
		Animation animation = goat.model.animation;
		string clip = "none";
		// clip keeps the last playing state in the order the clips were added; Animation here
		// holds one playing name, so at most one state matches.
		foreach (AnimationState state in animation) {
			clip = animation.IsPlaying(state.name) ? state.name : clip;
		}
		List<string> shown = new List<string>(), moving = new List<string>();
		foreach (GameObject obj in Engine.objects) {
			// Lists active effects plus any Instantiate copy, which has "(Clone)" at the end of
			// its name.
			if (obj.activeSelf && (effects.Contains(obj) || obj.name.EndsWith("(Clone)"))) {
				shown.Add(obj.name);
			}
			if (obj != goat.gameObject && obj.rigidbody && obj.rigidbody.velocity.magnitude > 0f) {
				moving.Add(obj.name + obj.rigidbody.velocity);
			}
		}
		return string.Format(CultureInfo.InvariantCulture,
			"t={0:F2} state={1} pos={2} vel={3} yaw={4:F1} clip={5} centre={6:F2} score={7} time={8:F0} coins={9} shown={10} moving={11}",
			Time.time, goat.State, goat.transform.position, goat.rigidbody.velocity, goat.transform.eulerAngles.y, clip,
			goat.GetComponent<CapsuleCollider>().center.y, game.totalScore, game.timeLeft,
			goat.coinLabel.gameObject.activeSelf ? goat.coinLabel.text : "hidden", string.Join(",", shown), string.Join(" ", moving));
	}
}
