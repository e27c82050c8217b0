using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using QuaroRio.Application;
using QuaroRio.Application.Entities;
using QuaroRio.Application.Misc;
using QuaroRio.Application.Screens;
using Button = QuaroRio.Entities.Button;
using Text = QuaroRio.Entities.Text;
using Object = UnityEngine.Object;
using Plate = QuaroRio.Application.Entities.Plate;

namespace QuaroRio.Player
{
	/// <summary>
	/// Does what the scene file does when the engine loads it: creates the objects of the game's own
	/// classes, sets their serialized fields and wires the buttons' clicks to their handlers. The
	/// root is built inactive and activated last, so Awake runs once every field is set.
	/// </summary>
	public class Scene
	{
		public GameObject root;
		public Controller controller;

		/// <summary>
		/// Holds the prefabs; it is never activated, so they are never updated.
		/// </summary>
		GameObject prefabs;
		/// <summary>
		/// Objects that exist once in the scene, found by their exact type.
		/// </summary>
		readonly Dictionary<Type, Object> single = new Dictionary<Type, Object>();
		readonly Queue<(Component component, bool ui)> pending = new Queue<(Component, bool)>();
		static readonly Assembly game = typeof(Controller).Assembly;

		/// <summary>
		/// Nodes of the screens and popups start inactive, since the code creates them when they
		/// show. These are never created by the code and show with their parent, so they start
		/// active (declaring class, then field).
		/// </summary>
		static readonly HashSet<string> shown = new HashSet<string>(("Capture.decoration1 Capture.decoration2 Game.backGround Game.texts.levelFrom " +
			"Game.texts.levelTo Game.buttons.more Game.buttons.noads Menu.currency More.buttons.ad More.application More.decoration2 More.decoration3 " +
			"More.buttons.music More.buttons.rate More.buttons.restore More.buttons.services More.buttons.sound More.texts.sound More.texts.music " +
			"Store.foreground CurrencyMission.text CurrencyPromotion.text Pause.background Process.song UnlockSkin.background DisplayApplication.icon " +
			"DisplayApplication.text DisplayCurrency.icon DisplayCurrency.text DisplayMissions.texts.title DisplayMissions.texts.description " +
			"DisplayMissionsProgress.background DisplayMissionsProgress.foreground DisplayMissionsProgress.text DisplayPromotionCounter.text " +
			"DisplayPromotionElement.decoration1 DisplayScore.icon DisplayScore.text DisplayScoreShare.icon DisplayScoreShare.text DisplaySong.text " +
			"DisplayStoreElementState.text DisplayStoreSeparator.texts.name DisplayStoreSeparator.texts.count DisplayWheel.background " +
			"DisplayWheel.decoration1 DisplayWheel.decoration2 DisplayWheelCounter.text Switch.element").Split(' '));

		/// <summary>
		/// The formats of the texts that show several values.
		/// </summary>
		static readonly Dictionary<string, string> formats = new Dictionary<string, string>
		{
			["Present.text1"] = "{0}:{1}", ["DisplayWheelCounter.text"] = "{0}:{1}:{2}", ["DisplayPromotionCounter.text"] = "{0}:{1}:{2}",
			["DisplayStoreSeparator.texts.count"] = "{0}/{1}", ["DisplayMissions.texts.title"] = "MISSION {0}", ["DisplayMissionsProgress.text"] = "{0}/{1}",
			["Finish.texts.complete"] = "{0}%", ["Revive.texts.complete"] = "{0}%", ["Game.texts.passed"] = "LEVEL {0} PASSED"
		};

		public Scene()
		{
			root = new GameObject("scene");
			root.SetActive(false);
			prefabs = new GameObject("prefabs");
			prefabs.SetActive(false);

			Make<QuaroRio.Settings>(root, "settings", true, false);
			controller = Make<Controller>(root, "controller", true, false);
			single[typeof(Controller)] = controller;
			// The controller's own references first, so that every later field can find them.
			Fill(controller, controller, "", 0, false, true);
			controller.environment.control = controller.control;
			controller.control.speed = 60;
			controller.controllers.applications.applications = new[]
			{
				new ControllerApplications.Info { id = "1000001", name = "Tower Tiles", bundle = "com.quarorio.towertiles" },
				new ControllerApplications.Info { id = "1000002", name = "Color Rush", bundle = "com.quarorio.colorrush" }
			};
			Cameras();
			Ball ball = Make<Ball>(controller.character, "ball", true, false);
			ball.collider = ball.gameObject.AddComponent<Collider>();
			Generator();
			Environment();
			Elements();
			Screens();
			Popups();
			while (pending.Count > 0)
			{
				var (component, ui) = pending.Dequeue();
				Fill(component, component, "", 0, ui, false);
			}
			Bindings.Bind(controller);
			root.SetActive(true);
		}

		#region Fields
		/// <summary>
		/// Gives every serialized reference field that is still null what the scene gives it: the
		/// scene's one object of that type, or a new child named after the field (struct members as
		/// "buttons.close") with a component of the field's type, filled the same way in turn.
		/// Serializable classes and lists left null are made empty, as the engine does on loading.
		/// </summary>
		void Fill(object target, Component host, string prefix, int depth, bool ui, bool top)
		{
			foreach (FieldInfo f in Serialized(target.GetType()))
			{
				Type t = f.FieldType;
				object value = f.GetValue(target);
				string name = prefix + f.Name;
				if (typeof(Object).IsAssignableFrom(t))
				{
					if (value as Object != null) continue;
					if (single.TryGetValue(t, out Object one)) f.SetValue(target, one);
					else if (typeof(Component).IsAssignableFrom(t) && !Runtime(t))
					{
						bool childUi = ui || typeof(QuaroRio.Screens.Screen).IsAssignableFrom(t) || typeof(QuaroRio.Popups.Popup).IsAssignableFrom(t);
						string key = host.GetType().Name + "." + name;
						bool active = !childUi || !typeof(Node).IsAssignableFrom(t) || shown.Contains(key);
						Component c = Make(host.gameObject, name, t, active, childUi);
						if (c is Text text && formats.TryGetValue(key, out string format)) text.format = format;
						if (top && t.Assembly == game && t != typeof(Node)) single[t] = c;
						f.SetValue(target, c);
					}
				}
				else if (t.IsValueType && t.Assembly == game && !t.IsEnum)
				{
					Fill(value, host, name + ".", depth + 1, ui, top);
					f.SetValue(target, value);
				}
				else if (t.IsClass && t.Assembly == game && t.IsDefined(typeof(SerializableAttribute)) && depth < 4)
				{
					if (value == null && t.GetConstructor(Type.EmptyTypes) != null) f.SetValue(target, value = Activator.CreateInstance(t));
					if (value != null) Fill(value, host, name + ".", depth + 1, ui, top);
				}
				else if (value == null && (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
				{
					f.SetValue(target, t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t));
				}
			}
		}

		/// <summary>
		/// The fields the engine would serialize, declared by the game's classes below the
		/// framework's Node (whose pool link and state are runtime data).
		/// </summary>
		static IEnumerable<FieldInfo> Serialized(Type t)
		{
			for (; t != null && t != typeof(Node) && t.Assembly == game; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
						yield return f;
		}

		/// <summary>
		/// Links made while the game runs (the plate of an arch, the last plate broken) and the
		/// pools, which are set by hand.
		/// </summary>
		static bool Runtime(Type t)
		{
			return typeof(Pool).IsAssignableFrom(t) || typeof(Plate).IsAssignableFrom(t);
		}

		T Make<T>(Component parent, string name, bool active, bool ui) where T : Component
		{
			return (T) Make(parent.gameObject, name, typeof(T), active, ui);
		}

		T Make<T>(GameObject parent, string name, bool active, bool ui) where T : Component
		{
			return (T) Make(parent, name, typeof(T), active, ui);
		}

		/// <summary>
		/// A new child object holding one component of the given type, to be filled later. A node
		/// placed active is saved as created, as the scene holds a shown node.
		/// </summary>
		Component Make(GameObject parent, string name, Type type, bool active, bool ui)
		{
			GameObject go = new GameObject(name);
			go.SetActive(active);
			go.transform.SetParent(parent.transform, false);
			Component c = go.AddComponent(type);
			if (active && c is Node node) node.states.create = true;
			pending.Enqueue((c, ui));
			return c;
		}

		/// <summary>
		/// A prefab: an inactive object under the prefab root, made active by the pool that creates it.
		/// </summary>
		T Prefab<T>(string name, string tag = null, bool ui = false) where T : Component
		{
			T c = Make<T>(prefabs, name, false, ui);
			if (tag != null) c.gameObject.tag = tag;
			return c;
		}

		ParticleSystem Particles(GameObject go, float duration)
		{
			ParticleSystem particles = go.AddComponent<ParticleSystem>();
			ParticleSystem.MainModule main = particles.main;
			main.duration = duration;
			return particles;
		}
		#endregion

		#region Game objects
		/// <summary>
		/// The camera rig: the parent that follows the ball and the main camera under it, with the
		/// post effects (bloom on, blur and grayscale at rest) and the recorder that the capture
		/// screen plays back.
		/// </summary>
		void Cameras()
		{
			Node main = controller.cameras.main;
			main.transform.SetParent(controller.cameras.parent.transform, false);
			main.gameObject.AddComponent<Camera>();
			QuaroRio.Post.Bloom bloom = main.gameObject.AddComponent<QuaroRio.Post.Bloom>();
			(bloom.intensity, bloom.threshhold, bloom.blur) = (1, 0.5f, 1);
			QuaroRio.Post.Blur blur = main.gameObject.AddComponent<QuaroRio.Post.Blur>();
			(blur.horizontalStep, blur.verticalStep) = (0.5f, 0.5f);
			main.gameObject.AddComponent<QuaroRio.Post.Grayscale>();
			QuaroRio.Capture capture = main.gameObject.AddComponent<QuaroRio.Capture>();
			capture.node = main;
			single[typeof(QuaroRio.Capture)] = capture;
		}

		/// <summary>
		/// The generator iterates its children and expects a Generators.Components on each, so the
		/// plate generator is its only child.
		/// </summary>
		void Generator()
		{
			Generator generator = controller.generator;
			generator.distance = 50;
			generator.components.plate = Make<QuaroRio.Application.Generators.Plate>(generator, "plate", true, false);
			single[typeof(QuaroRio.Application.Generators.Plate)] = generator.components.plate;
		}

		/// <summary>
		/// One skin scheme per skin (Fruit, Cake, Vegetable, Christmas): the plate mesh and four
		/// colour schemes that cycle with the plate index.
		/// </summary>
		void Environment()
		{
			Color[] palette =
			{
				new Color(1f, 0.3f, 0.2f), new Color(1f, 0.65f, 0.1f), new Color(0.95f, 0.45f, 0.7f), new Color(0.6f, 0.35f, 0.2f),
				new Color(0.3f, 0.8f, 0.3f), new Color(0.55f, 0.4f, 0.9f), new Color(0.9f, 0.1f, 0.15f), new Color(0.2f, 0.6f, 0.95f)
			};
			controller.environment.skinSchemes = Enumerable.Range(0, 4).Select(s =>
			{
				MeshFilter filter = Make<MeshFilter>(controller.environment, "skinSchemes[" + s + "].meshFilter", true, false);
				filter.sharedMesh = new Mesh();
				return new QuaroRio.Application.Environment.SkinScheme
				{
					meshFilter = filter,
					schemeColors = Enumerable.Range(0, 4).Select(i => new QuaroRio.Application.Environment.Scheme
					{
						ball = palette[(2 * s + i) % 8],
						ballEmission = palette[(2 * s + i + 1) % 8],
						collision = Color.black,
						effect = palette[(2 * s + i + 2) % 8]
					}).ToArray()
				};
			}).ToArray();
		}

		/// <summary>
		/// The pools and their prefabs: the coin, and per skin the plates of each difficulty, the
		/// finish plate, eight broken-arch pieces and the three character effects. The plate
		/// generator picks plate designs by the level data's ids (0 to 10), clamped to the pools.
		/// </summary>
		void Elements()
		{
			Elements elements = controller.elements;
			elements.currency = Pool(elements, "currency", Prefab<Node>("coin").gameObject);
			GameObject[] designs = Enumerable.Range(0, 11).Select(i => PlatePrefab("plate" + i, null, i < 4 ? 1 : 2)).ToArray();
			GameObject finish = PlatePrefab("plateFinish", "Finish", 0);
			GameObject[] broken = Enumerable.Range(0, 8).Select(i =>
			{
				ArchBroken piece = Prefab<ArchBroken>("archBroken" + i, i == 7 ? "Fail" : null);
				Particles(piece.gameObject, 1);
				piece.material = new Material(Shader.Find("Standard"));
				return piece.gameObject;
			}).ToArray();

			CharacterDecoration1 splash = Prefab<CharacterDecoration1>("characterDecoration1");
			splash.particleSystem = Particles(splash.gameObject, 0.5f);
			CharacterDecoration2 burst = Prefab<CharacterDecoration2>("characterDecoration2");
			burst.particleSystem = Particles(burst.gameObject, 0.5f);
			CharacterDecoration3 drops = Prefab<CharacterDecoration3>("characterDecoration3");
			drops.drop = Particles(drops.gameObject, 0.5f);

			elements.skinPool = Enumerable.Range(0, 4).Select(s =>
			{
				string n = "skinPool[" + s + "].";
				return new Elements.SkinPool
				{
					plates = 4,
					plateBegin = Plates(elements, n + "plateBegin", designs),
					plateEasy = Plates(elements, n + "plateEasy", designs.Take(4)),
					plateMid = Plates(elements, n + "plateMid", designs.Skip(4).Take(4)),
					plateHard = Plates(elements, n + "plateHard", designs.Skip(8)),
					plateFinish = Plates(elements, n + "plateFinish", new[] { finish }),
					archBrokenPool = new Elements.ArchBrokenPool { decorations = broken.Select((b, i) => Pool(elements, n + "archBrokenPool[" + i + "]", b)).ToArray() },
					characterDecoration1 = Pool(elements, n + "characterDecoration1", splash.gameObject),
					characterDecoration2 = Pool(elements, n + "characterDecoration2", burst.gameObject),
					characterDecoration3 = Pool(elements, n + "characterDecoration3", drops.gameObject)
				};
			}).ToArray();
		}

		Elements.PlatePool Plates(Elements elements, string name, IEnumerable<GameObject> designs)
		{
			return new Elements.PlatePool { decorations = designs.Select((d, i) => Pool(elements, name + "[" + i + "]", d)).ToArray() };
		}

		Pool Pool(Elements elements, string name, GameObject reference)
		{
			Pool pool = Make<Pool>(elements, name, true, false);
			typeof(Pool).GetField("reference", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(pool, reference);
			return pool;
		}

		/// <summary>
		/// A plate of eight arches, 45 degrees apart around Y. Arch 0 (and arch 4 when fails is 2) is
		/// tagged "Fail", the rest "Normal"; fail arches break into the "Fail" piece, pool 7.
		/// </summary>
		GameObject PlatePrefab(string name, string tag, int fails)
		{
			Plate plate = Prefab<Plate>(name, tag);
			for (int i = 0; i < 8; i++)
			{
				bool fail = i % 4 == 0 && i / 4 < fails;
				GameObject go = new GameObject("arch" + i);
				go.tag = fail ? "Fail" : "Normal";
				go.SetActive(false);
				go.transform.SetParent(plate.transform, false);
				go.transform.localEulerAngles = new Vector3(0, i * 45, 0);
				Arch arch = go.AddComponent<Arch>();
				arch.meshCollider = go.AddComponent<MeshCollider>();
				go.AddComponent<MeshFilter>();
				arch.meshRenderer = go.AddComponent<MeshRenderer>();
				arch.brokeIndex = fail ? 7 : i % 7;
			}
			return plate.gameObject;
		}
		#endregion

		#region Screens and popups
		/// <summary>
		/// The scene's own pieces of the screens: the buttons placed only in the scene (pause, wheel,
		/// present, capture, socials, store tabs and video), the list prefabs of the store, and nodes whose
		/// scene object is a display class (promotion days, wheel counter, missions, capture preview).
		/// </summary>
		void Screens()
		{
			var s = controller.screens;
			s.game.skinElement = Make<DisplaySkinElement>(s.game, "skinElement", false, true);
			single[typeof(DisplaySkinElement)] = s.game.skinElement;
			Mesh(s.game.skinElement.elements.plate = Make<Node>(s.game.skinElement, "elements.plate", false, true));
			s.game.mainMenu = Make<Node>(s.game, "mainMenu", false, true);
			Make<Button>(s.game, "pause", true, true);
			Make<QuaroRio.Application.Misc.Buttons.Wheel>(s.game.mainMenu, "wheel", true, true);
			Make<QuaroRio.Application.Misc.Buttons.Present>(s.game.mainMenu, "present", true, true);
			Make<Button>(s.game.mainMenu, "capture", true, true);

			s.menu.buttons.facebook = Social(s.menu, "facebook");
			s.menu.buttons.twitter = Social(s.menu, "twitter");
			s.menu.buttons.instagram = Social(s.menu, "instagram");

			s.more.application = Make<DisplayApplication>(s.more, "application", true, true);

			Make<Button>(s.store, "video", true, true);
			DisplayStoreRow row = Prefab<DisplayStoreRow>("reference.store.row", null, true);
			row.mItem = Enumerable.Range(0, 4).Select(i =>
			{
				DisplayStoreElement element = Make<DisplayStoreElement>(row, "mItem[" + i + "]", false, true);
				Mesh(element.elements.plate = Make<Node>(element, "elements.plate", false, true));
				return element;
			}).ToList();
			GameObject separator = Prefab<DisplayStoreSeparator>("reference.store.separator", null, true).gameObject;
			s.store.tabs = Enumerable.Range(0, 3).Select(i =>
			{
				Node section = Make<Node>(s.store, "tabs[" + i + "].section", false, true);
				LoopListView2 list = Make<LoopListView2>(section, "listview", true, true);
				list.itemPrefabs = new List<GameObject> { row.gameObject, separator };
				return new Store.Tab { button = Make<Button>(s.store, "tabs[" + i + "].button", true, true), section = section, listview = list };
			}).ToArray();

			Node[] days = new Node[7];
			for (int i = 0; i < 7; i++)
			{
				DisplayPromotionElement day = Make<DisplayPromotionElement>(s.promotion, "element" + (i + 1), false, true);
				day.index = i + 1;
				days[i] = day;
			}
			(s.promotion.element1, s.promotion.element2, s.promotion.element3, s.promotion.element4, s.promotion.element5, s.promotion.element6, s.promotion.element7) =
				(days[0], days[1], days[2], days[3], days[4], days[5], days[6]);
			Make<DisplayPromotionCounter>(s.promotion, "counter", true, true);

			s.wheel.counter = Make<DisplayWheelCounter>(s.wheel, "counter", false, true);
			s.wheel.wheel = Make<DisplayWheel>(s.wheel, "wheel", false, true);
			// Coin slots alternate with ball and plate unlocks, which pay 200 coins once nothing is left.
			s.wheel.wheel.elements = Enumerable.Range(0, 8).Select(i =>
			{
				DisplayWheelElement slot = Make<DisplayWheelElement>(s.wheel.wheel, "elements[" + i + "]", false, true);
				slot.type = i % 2 == 0 ? DisplayWheel.Type.CURRENCY : i % 4 == 1 ? DisplayWheel.Type.BALL : DisplayWheel.Type.PLATE;
				slot.parameter = i % 2 == 0 ? 50 * (i / 2 + 1) : 200;
				return slot;
			}).ToList();

			s.capture.element = Make<DisplayScoreShare>(s.capture, "element", false, true);
			Make<QuaroRio.CapturePreview>(s.capture.element, "preview", true, true);

			Missions(Make<DisplayMissions>(s.finish, "missions", true, true));
		}

		void Popups()
		{
			var p = controller.popups;
			Missions((DisplayMissions) (p.currency.mission.mission = Make<DisplayMissions>(p.currency.mission, "mission", false, true)));
			Mesh(p.unlock.index.element2 = Make<Node>(p.unlock.index, "element2", false, true));
			Mesh(p.unlock.random.element2 = Make<Node>(p.unlock.random, "element2", false, true));
			Mesh(p.unlock.skin.element = Make<Node>(p.unlock.skin, "element", false, true));
			p.unlock.index.element3 = Make<Node>(p.unlock.index, "element3", false, true);
			Make<Text>(p.unlock.index.element3, "text", true, true);
			p.unlock.random.element3 = Make<Node>(p.unlock.random, "element3", false, true);
			Make<Text>(p.unlock.random.element3, "text", true, true);
		}

		Button Social(Component screen, string name)
		{
			var social = Make<QuaroRio.Application.Misc.Buttons.Social>(screen, "buttons." + name, false, true);
			social.index = "social." + name;
			return social;
		}

		void Missions(DisplayMissions missions)
		{
			missions.progress = Make<DisplayMissionsProgress>(missions, "progress", false, true);
		}

		static void Mesh(Node node)
		{
			node.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh();
		}
		#endregion
	}
}
