/*
 * Builds every scene from code. RegisterAll maps "Menu" to BuildMenu and maps "Parkour_<id>" and
 * "Killer_<id>" to BuildLevel for each of the LevelsCount ids. Both builders begin with Common,
 * which makes the game data, the effects manager and its prefabs, the dialog window and the
 * camera. BuildMenu then adds the menu canvas with two level-button groups and the vote dialog.
 * BuildLevel adds the controller, props, the player and, in killer mode, two enemies, then the HUD
 * from Hud and the outfit shop from Outfit. Small helpers create named objects and set component
 * fields directly, so later code reads those fields instead of searching by name.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The host's scene files: each builder makes the objects and serialized references a Unity scene holds.
public static class Scenes
{
	/// <summary>
	/// LevelsCount 20 yields 40 level scenes plus Menu. The layers feed the shoot masks: the player
	/// weapon uses 1 &lt;&lt; 9 = 512 and the enemy gun uses 1 &lt;&lt; 8 = 256.
	/// </summary>
	public const int LevelsCount = 20, PlayerLayer = 8, EnemyLayer = 9;
	/// <summary>
	/// Order sets prices (100 * (i + 1): backflip 100 up to superman 400) and shop button x
	/// positions (-300, -150, 0, 150).
	/// </summary>
	public static readonly string[] Stunts = { "backflip", "frontflip", "corkscrew", "superman" };
	public static readonly string[] Properties = { "bullet_protection", "collision_protection", "weight", "agility" };
	/// <summary>
	/// Index order chooses each limb's type in MakeLimbs: 0–2 body, 3 head, 4–7 arm, 8–11 leg.
	/// </summary>
	public static readonly string[] Limbs = { "spine0", "spine1", "spine2", "head", "upperArmL", "lowerArmL", "upperArmR", "lowerArmR", "upperLegL", "lowerLegL", "upperLegR", "lowerLegR" };
	/// <summary>
	/// Parallel to Limbs. Each entry is the index of that limb's parent, or -1 for the root. Every
	/// parent index is lower than its child's, which MakeLimbs relies on when it reads r[p] and
	/// pos[p]; for example, lowerArmL 5 → upperArmL 4 → spine2 2 → spine1 1 → spine0 0.
	/// </summary>
	static readonly int[] limbParent = { -1, 0, 1, 2, 2, 4, 2, 6, 0, 8, 0, 10 };

	public static void RegisterAll()
	{
		SceneManager.RegisterScene("Menu", BuildMenu);
		for (int i = 0; i < LevelsCount; i++)
		{
			// A per-iteration copy, because the lambdas would otherwise all capture the shared
			// loop variable and see 20.
			int id = i;
			SceneManager.RegisterScene("Parkour_" + id, () => BuildLevel(GameType.parkour, id));
			SceneManager.RegisterScene("Killer_" + id, () => BuildLevel(GameType.killer, id));
		}
	}

	public static GameObject Go(string name, Transform parent, params Type[] components)
	{
		var g = new GameObject(name);
		// Unity's bool conversion skips a null or destroyed parent, leaving the object at the
		// root. worldPositionStays false keeps its local transform as is.
		if (parent) g.transform.SetParent(parent, false);
		foreach (var t in components) g.AddComponent(t);
		return g;
	}
	/// <summary>
	/// Because of this overload, callers passing a literal null must cast it, as in
	/// (Transform)null, to avoid an ambiguous call.
	/// </summary>
	public static GameObject Go(string name, GameObject parent, params Type[] components) => Go(name, parent ? parent.transform : null, components);
	/// <summary>
	/// Returns its argument, so it can wrap a creation call inline and leave that object inactive.
	/// </summary>
	static GameObject Off(GameObject g) { g.SetActive(false); return g; }
	static Image Img(string name, GameObject parent) => Go(name, parent, typeof(Image)).GetComponent<Image>();
	static Text Txt(string name, GameObject parent, string text = "")
	{
		var t = Go(name, parent, typeof(Text)).GetComponent<Text>();
		t.text = text;
		return t;
	}
	// An Image with an Image (icon) or Text (label) as child 0.
	static GameObject Btn(string name, GameObject parent, bool label = false)
	{
		var g = Go(name, parent, typeof(Image));
		if (label) Txt("Text", g, name); else Img("Icon", g);
		return g;
	}
	/// <summary>
	/// The extra components are added before T, so T's own setup can find them on the same object.
	/// </summary>
	static T Add<T>(string name, GameObject parent, params Type[] components) where T : Component => Go(name, parent, components).AddComponent<T>();
	/// <summary>
	/// Sets the world position after parenting, so children of a sprite also sit at (x, -2) and not
	/// at an offset.
	/// </summary>
	static SpriteRenderer Sr(string name, GameObject parent, float x = 0) { var s = Add<SpriteRenderer>(name, parent); s.transform.position = new Vector3(x, -2, 0); return s; }
	/// <summary>
	/// A mono clip at 44100 Hz with a truncated sample count: 0.1 s gives 4410 samples and 120 s
	/// gives 5,292,000.
	/// </summary>
	static AudioClip Clip(string name, float length) => AudioClip.Create(name, (int)(length * 44100), 1, 44100, false);
	/// <summary>
	/// Each call makes a new 64×64 texture and sprite with a centred pivot.
	/// </summary>
	static Sprite Icon() => Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));

	// Objects of both scenes: game data, effects with their prefabs, the dialog window and the main camera.
	static Camera Common()
	{
		var data = Add<GameData>("GameData", null);
		data.outfitItemsPropertiesNames.AddRange(Properties);
		// Stunt i costs 100 * (i + 1), and its user name is the technical name in upper case, for
		// example "backflip" becomes "BACKFLIP" at price 100.
		data.stuntsInfo.AddRange(Stunts.Select((s, i) => new StuntInfo { technicalStuntName = s, userStuntName = s.ToUpper(), description = "Stunt " + s, price = 100 * (i + 1) }));
		var fx = Add<EffectsManager>("EffectsManager", null);
		fx.musicClip = Clip("Music", 120);
		fx.soundClips = new[] { Clip("SlowmotionIn", 1), Clip("SlowmotionOut", 1) };
		fx.soundPlayerPrefab = GameObject.CreatePrefab("SoundPlayerInstance").AddComponent<SoundPlayerInstance>();
		// Set explicitly because the field is read directly: Program reads audioSource.clip and
		// isPlaying.
		fx.soundPlayerPrefab.audioSource = fx.soundPlayerPrefab.gameObject.AddComponent<AudioSource>();
		var impact = Prefab<BulletImpactParticle>(typeof(ParticleSystem));
		impact.ps = impact.GetComponent<ParticleSystem>();
		var blood = Prefab<BloodParticle>(typeof(ParticleSystem));
		blood.ps = blood.GetComponent<ParticleSystem>();
		var dust = Prefab<DustParticle>(typeof(ParticleSystem));
		dust.ps = dust.GetComponent<ParticleSystem>();
		// The explosion prefab carries an Animator instead of a ParticleSystem and sets its
		// animator field in place of ps.
		var boom = Prefab<ExplosionParticle>(typeof(Animator));
		boom.animator = boom.GetComponent<Animator>();
		// EffectsManager.SummonParticle<T> uses the first entry that is a T, so one prefab per
		// type is enough.
		fx.particlePrefabs = new UnityPoolObject[] { impact, blood, dust, boom };
		var dialog = Add<DialogWindow>("DialogCanvas", null, typeof(Canvas));
		// The root starts hidden; DialogWindow.ShowWindow activates it. The two labelled buttons
		// cap a dialog at two visible buttons.
		dialog.root = Off(Go("DialogRoot", dialog.gameObject, typeof(Image)));
		dialog.dialogText = Txt("DialogText", dialog.root);
		dialog.buttons = new[] { Btn("DialogButton0", dialog.root, true), Btn("DialogButton1", dialog.root, true) };
		var cam = Add<Camera>("Main Camera", null);
		// The tag is what lets Camera.main find this camera.
		cam.tag = "MainCamera";
		cam.orthographicSize = 5;
		cam.transform.position = new Vector3(0, 0, -10);
		return cam;
	}
	static T Prefab<T>(params Type[] components) where T : Component
	{
		// A separate prefab object, not part of the scene; the components are added before T, as
		// in Add<T>.
		var g = GameObject.CreatePrefab(typeof(T).Name);
		foreach (var t in components) g.AddComponent(t);
		return g.AddComponent<T>();
	}

	public static void BuildMenu()
	{
		Common();
		// Background props are sprites only, with no colliders.
		foreach (var n in new[] { "Ground", "Ground (1)", "Ground (2)", "Truck", "Tower", "Barrel", "StickmanEnemy (7)", "StickmanEnemy (5)", "StickmanEnemy (2)" })
			Sr(n, null);
		var box = Sr("Box_2", null).gameObject;
		Sr("Lid", box);
		Sr("Label", box);
		var canvas = Go("MenuCanvas", (Transform)null, typeof(Canvas), typeof(CanvasScaler));
		var menu = canvas.AddComponent<MenuCanvas>();
		var main = menu.mainGroup = Go("MainGroup", canvas);
		Go("LogoHolder", main, typeof(RectTransform));
		// Program reads "Stickman", "Stickman (1)" and "version-text" by name through
		// GameObject.Find.
		Txt("Stickman", main, "STICKMAN");
		Txt("Stickman (1)", main, "STUNTS");
		foreach (var n in new[] { "ParkourModeButton", "KillerModeButton" })
		{
			var b = Go(n, main, typeof(Image));
			Img("Frame", b);
			Img("Icon", b);
		}
		Btn("Restart", main);
		Txt("Disclaimer", main, "Disclaimer");
		Txt("version-text", main);
		Btn("MoreGames", main);
		var social = Go("Social", main, typeof(Image));
		foreach (var n in new[] { "VK", "Youtube", "Facebook" }) Btn(n, social);
		// Starts hidden, with its hint as the only child.
		menu.spawnClickGroup = Off(Go("SpawnClickGroup", main));
		Txt("Hint", menu.spawnClickGroup, "Tap to spawn");
		// Type 0 is parkour and type 1 is killer; both groups start hidden until MenuCanvas shows
		// one.
		menu.parkourButtonsGroup = LevelsGroup("ParkourLevelsGroup", canvas, menu, 0);
		menu.killerButtonsGroup = LevelsGroup("KillerLevelsGroup", canvas, menu, 1);
		var vote = Add<VoteDialog>("VoteDialog", canvas);
		// Every vote dialog part starts hidden; the panels get 5, 1 and 2 icon buttons.
		vote.background = Off(Btn("Background", vote.gameObject));
		vote.dialogGraphics = Off(Panel("DialogGraphics", vote.gameObject, 5));
		vote.thanksDialogGraphics = Off(Panel("ThanksDialogGraphics", vote.gameObject, 1));
		vote.askToVoteDialog = Off(Panel("AskToVoteDialog", vote.gameObject, 2));
	}
	// Images 0 and 1, a Text 2, then buttons with an icon.
	static GameObject Panel(string name, GameObject parent, int buttons)
	{
		var g = Go(name, parent);
		Img("Header", g);
		Img("Body", g);
		Txt("Text", g, name);
		for (int i = 0; i < buttons; i++) Btn("Button " + i, g);
		return g;
	}
	static MenuLevelButtonsGroup LevelsGroup(string name, GameObject canvas, MenuCanvas menu, int type)
	{
		// The group is created inactive, so its buttons stay off until the menu shows it.
		var g = Off(Go(name, canvas));
		var group = g.AddComponent<MenuLevelButtonsGroup>();
		group.menuCanvas = menu;
		var bar = Go("Scrollbar", g, typeof(Image));
		foreach (var n in new[] { "Rect", "Rect2", "Handle" }) Img(n, bar);
		Btn("BackButton", g);
		var content = Go("Content", g);
		for (int i = 0; i < LevelsCount; i++)
		{
			// Child order under each button is Completed, Frame, Stars, Lock, LevelText, Play.
			var b = Add<MenuLevelButton>("LevelButton " + i, content, typeof(Image));
			var done = Img("Completed", b.gameObject).gameObject;
			Img("Frame", b.gameObject);
			var stars = Img("Stars", b.gameObject).gameObject;
			b.lockedGroup = Img("Lock", b.gameObject).gameObject;
			// The label is one-based while levelID stays zero-based: button 0 reads "1".
			b.levelIDText = Txt("LevelText", b.gameObject, (i + 1).ToString());
			Btn("Play", b.gameObject);
			// Completed and Stars are both grouped as the completed state.
			b.completedGroup = new[] { done, stars };
			b.manager = group;
			b.levelID = i;
			b.levelType = type;
		}
		return group;
	}

	public static void BuildLevel(GameType type, int id)
	{
		var cam = Common();
		var gc = Add<GameControllerBase>("GameController", null);
		gc.levelID = id;
		gc.gameType = type;
		// Only ids 15 to 19, the last five levels, allow the weapon.
		gc.canUseWeapon = id >= 15;
		// A unit BoxCollider scaled 200 wide, so the ground spans x -100 to 100.
		Add<BoxCollider>("Ground", null).transform.localScale = new Vector3(200, 1, 1);
		var truck = Sr("Truck", null, -5).gameObject;
		// Each truck part sits at world x -5 like the truck itself.
		for (int i = 0; i < 8; i++) Sr("Part " + i, truck, -5);
		foreach (var n in new[] { "Box_1 (1)", "Box_1 (2)", "Box_1 (3)", "Barrel (1)" }) Sr(n, null, 3);
		// Only parkour levels get a run zone; in killer levels runZoneTrigger stays null.
		if (type == GameType.parkour) gc.runZoneTrigger = Add<RunZoneTrigger>("RunZoneTrigger", null, typeof(BoxCollider));
		var player = gc.stickmanPlayer = Stickman<StickmanPlayer>("StickmanPlayer", Vector3.zero, PlayerLayer);
		// Stickman already added this component to the root, so it is fetched instead of added.
		player.physicsAnimationController = player.GetComponent<StickmanPhysicsAnimation>();
		player.equipmentHolder = player.gameObject.AddComponent<StickmanEquipmentHolder>();
		// Parkour starts with a run and killer with a jump.
		player.motionStartType = type == GameType.parkour ? StickmanMotionStartType.run : StickmanMotionStartType.jump;
		var ws = player.playerWeaponSystem = Add<PlayerWeaponSystem>("PlayerWeaponSystem", player.gameObject);
		ws.transform.localPosition = new Vector3(0, 0.6f, 0);
		var weapon = ws.playerWeapon = Add<PlayerWeapon>("PlayerWeapon", ws.gameObject);
		// The weapon and its bullet line start hidden.
		weapon.gameObject.SetActive(false);
		weapon.shootPoint = Go("ShootPoint", weapon.gameObject).transform;
		weapon.shootPoint.localPosition = new Vector3(0.5f, 0, 0);
		// 1 << 9 = 512, so the player's shots hit only the enemy layer.
		weapon.shootLayerMask = 1 << EnemyLayer;
		weapon.bulletLine = Add<LineRenderer>("BulletLine", weapon.gameObject);
		weapon.bulletLine.gameObject.SetActive(false);
		if (type == GameType.killer)
			for (int i = 0; i < 2; i++) Enemy("StickmanEnemy " + i, new Vector3(15 + 10 * i, 0, 0));
		var follow = cam.gameObject.AddComponent<CameraFollow>();
		follow.cam = cam;
		follow.followOffset = new Vector3(0, 1, 0);
		// A linear curve from (0, 0) to (1, 1).
		follow.tempFollowCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
		// Hud returns the CanvasManager, and Outfit stores the outfit shop into it.
		Outfit(Hud());
	}

	// Root with StickmanPhysicsAnimation (added after its limbs, so they awake first) and the given behaviour.
	public static T Stickman<T>(string name, Vector3 position, int layer) where T : Component
	{
		var root = Go(name, (Transform)null);
		root.transform.position = position;
		var anim = AnimationModel("AnimationModel", root);
		var phys = Add<StickmanPhysicsController>("PhysicsModel", root);
		// Physics limbs take the stickman's layer, while animation limbs stay on layer 0.
		phys.physicsLimbs = MakeLimbs<StickmanPhysicsLimb>(phys.gameObject, true, layer);
		var pa = root.AddComponent<StickmanPhysicsAnimation>();
		pa.animationController = anim;
		pa.physicsController = phys;
		return root.AddComponent<T>();
	}
	/// <summary>
	/// Also used alone, with no parent, for the outfit shop's preview model.
	/// </summary>
	static StickmanAnimationController AnimationModel(string name, GameObject parent)
	{
		var anim = Add<StickmanAnimationController>(name, parent, typeof(Animator));
		anim.animator = anim.GetComponent<Animator>();
		anim.posesHolder = anim.gameObject.AddComponent<StickmanSkeletonPoseHolder>();
		anim.animationLimbs = MakeLimbs<StickmanAnimationLimb>(anim.gameObject, false, 0);
		return anim;
	}
	// Animation limbs nest as a skeleton; physics limbs are flat bodies. Child 0 of each limb is its sprite.
	static T[] MakeLimbs<T>(GameObject root, bool physics, int layer) where T : StickmanSkeletonLimb
	{
		var r = new T[Limbs.Length];
		var pos = new Vector3[Limbs.Length];
		for (int i = 0; i < Limbs.Length; i++)
		{
			int p = limbParent[i];
			// Legs step 0.4 down and the other limbs 0.3 up from their parent; the root has no
			// offset.
			var offset = p < 0 ? Vector3.zero : new Vector3(0, Limbs[i].Contains("Leg") ? -0.4f : 0.3f, 0);
			// Accumulates offsets along the parent chain: spine1 (0, 0.3), spine2 (0, 0.6), head
			// (0, 0.9), lowerArmL (0, 1.2), lowerLegL (0, -0.8).
			pos[i] = p < 0 ? offset : pos[p] + offset;
			// Physics limbs all hang directly under the root, while animation limbs nest under
			// their parent's object.
			var g = Go(Limbs[i], physics || p < 0 ? root : r[p].gameObject);
			g.layer = layer;
			// Physics limbs need the accumulated position because they are flat; animation limbs
			// need only their own offset because they nest.
			g.transform.localPosition = physics ? pos[i] : offset;
			var sprite = Add<SpriteRenderer>("Sprite", g);
			if (physics)
			{
				// The sprite child also inherits this scale.
				g.transform.localScale = new Vector3(0.2f, 0.3f, 0.2f);
				g.AddComponent<Rigidbody>();
				g.AddComponent<BoxCollider>();
			}
			var limb = r[i] = g.AddComponent<T>();
			limb.limbName = Limbs[i];
			limb.physicsLimbType = i < 3 ? PhysicsLimbType.body : i == 3 ? PhysicsLimbType.head : i < 8 ? PhysicsLimbType.arm : PhysicsLimbType.leg;
			// Only animation limbs keep a sprite reference, though both kinds get the child.
			if (limb is StickmanAnimationLimb a) a.spriteRenderer = sprite;
		}
		return r;
	}
	static StickmanEnemy Enemy(string name, Vector3 position)
	{
		var enemy = Stickman<StickmanEnemy>(name, position, EnemyLayer);
		// Fetched because Stickman already added the component.
		enemy.physicsAnimation = enemy.GetComponent<StickmanPhysicsAnimation>();
		var gun = Add<EnemyShotgun>("Shotgun", enemy.gameObject);
		gun.transform.localPosition = new Vector3(0, 0.6f, 0);
		gun.weaponIK = gun.gameObject.AddComponent<WeaponIK>();
		gun.shootPoint = Go("ShootPoint", gun.gameObject).transform;
		gun.shootPoint.localPosition = new Vector3(0.5f, 0, 0);
		// The gun's body is the right forearm's physics Rigidbody.
		gun.rb = StickmanSkeletonUtils.GetPhysicsLimb(enemy.physicsAnimation.physicsController.physicsLimbs, "lowerArmR").GetComponent<Rigidbody>();
		// 1 << 8 = 256, so enemy shots hit only the player layer.
		gun.shootLayerMask = 1 << PlayerLayer;
		// One hidden trail per bullet; the count is read from the gun's bulletsCount as it stands
		// at this point.
		gun.lineRenderes = Enumerable.Range(0, gun.bulletsCount).Select(i => Add<LineRenderer>("Trail " + i, gun.gameObject)).ToArray();
		foreach (var l in gun.lineRenderes) l.gameObject.SetActive(false);
		enemy.weapon = gun;
		return enemy;
	}

	// The level's HUD canvas: CanvasManager, InGameCanvasController and the stunt shop.
	static CanvasManager Hud()
	{
		var canvas = Go("Canvas", (Transform)null, typeof(Canvas), typeof(CanvasScaler));
		// The UI is laid out against a 1280×720 reference resolution.
		canvas.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1280, 720);
		var cm = canvas.AddComponent<CanvasManager>();
		var hud = cm.inGameCanvasController = canvas.AddComponent<InGameCanvasController>();
		// One icon per stunt, each a fresh sprite, in Stunts order.
		cm.stuntIcons = Stunts.Select(s => new StuntIcon { stuntName = s, stuntSprite = Icon() }).ToArray();
		var info = hud.infoBarGroup = Go("InfoBar", canvas, typeof(Animator));
		hud.gameInfoBar = info.AddComponent<GameInfoBar>();
		Btn("MenuButton", info);
		Btn("HardRestartButton", info);
		hud.moneyText = Txt("MoneyText", info);
		hud.playerHealthbar = Add<UIHealthbar>("Healthbar", info, typeof(Image));
		hud.playerHealthbar.fillImage = Img("Fill", hud.playerHealthbar.gameObject);
		hud.parkourInfoBarLayoutGroup = Go("ParkourInfo", info);
		// Both info bars name their lives text "LifesCountText"; the separate fields keep them
		// apart.
		hud.lifesCountParkourText = Txt("LifesCountText", hud.parkourInfoBarLayoutGroup);
		hud.killerInfoBarLayoutGroup = Go("KillerInfo", info);
		hud.lifesCountKillerText = Txt("LifesCountText", hud.killerInfoBarLayoutGroup);
		hud.enemiesCountText = Txt("EnemiesCountText", hud.killerInfoBarLayoutGroup);
		var before = hud.beforeStartGroup = Go("BeforeStartGroup", canvas);
		Txt("Hint", before, "Press start");
		Btn("OutfitShopButton", before);
		Btn("StuntShopButton", before);
		var after = hud.afterStartGroup = Off(Go("AfterStartGroup", canvas));
		hud.leftRotationButton = Add<InGameRotationButton>("LeftRotationButton", after, typeof(Image));
		// Left rotates with +1 and right with -1.
		hud.leftRotationButton.direction = 1;
		hud.rightRotationButton = Add<InGameRotationButton>("RightRotationButton", after, typeof(Image));
		hud.rightRotationButton.direction = -1;
		// Three in-game stunt buttons, matching the three shop inventory cells.
		hud.inGameStuntButtons = Enumerable.Range(0, 3).Select(i => Add<InGameStuntButton>("InGameStuntButton " + i, after, typeof(Image))).ToArray();
		foreach (var b in hud.inGameStuntButtons) b.stuntImage = Img("Icon", b.gameObject);
		var wa = hud.playerWeaponActivationGroup = Go("PlayerWeaponActivationGroup", after);
		hud.playerWeaponUseImage = Btn("PlayerWeaponButton", wa).GetComponent<Image>();
		hud.weaponLockedNotification = Txt("WeaponLockedNotification", wa);
		Off(hud.weaponLockedNotification.gameObject);
		var dir = hud.jumpDirectionChooseGroup = Off(Go("JumpDirectionChooseGroup", canvas));
		hud.leftJumpDirectionButton = Add<CustomButton>("LeftJumpDirectionButton", dir, typeof(Image));
		hud.rightJumpDirectionButton = Add<CustomButton>("RightJumpDirectionButton", dir, typeof(Image));
		var wg = hud.playerWeaponGroup = Off(Go("PlayerWeaponGroup", canvas));
		hud.weaponRotateLeftButton = Add<CustomButton>("WeaponRotateLeftButton", wg, typeof(Image));
		hud.weaponRotateRightButton = Add<CustomButton>("WeaponRotateRightButton", wg, typeof(Image));
		Btn("HideWeaponButton", wg);
		hud.runStartButton = Add<RunStartButton>("RunStartButton", canvas, typeof(Image));
		// Both start buttons begin inactive.
		hud.runStartButton.gameObject.SetActive(false);
		hud.jumpStartButton = Add<JumpStartButton>("JumpStartButton", canvas, typeof(Image));
		hud.jumpStartButton.gameObject.SetActive(false);
		hud.ungrabButton = Off(Btn("UngrabButton", canvas));
		hud.gameMenuRoot = Off(Go("GameMenu", canvas));
		var mg = Go("MenuGroup", hud.gameMenuRoot);
		Img("Shade", mg);
		var mp = Go("Panel", mg, typeof(Image));
		Img("Header", mp);
		Txt("Title", mp, "PAUSE");
		Btn("ContinueButton", mp, true);
		Btn("MainMenuButton", mp, true);
		hud.notificationBarRoot = Off(Go("NotificationBar", canvas, typeof(Image)));
		hud.notificationBarText = Txt("NotificationText", hud.notificationBarRoot);
		// The AudioSource is added first so that Coins can fetch it from the same object.
		hud.randomCoinsRect = Coins(Off(Go("RandomCoins", canvas, typeof(AudioSource))));
		hud.stuntsManager = StuntShop(Off(Go("StuntShop", canvas)), hud);
		return cm;
	}
	static RandomCoins Coins(GameObject g)
	{
		var coins = g.AddComponent<RandomCoins>();
		coins.audioSource = g.GetComponent<AudioSource>();
		// These lengths give 4410 and 22050 samples.
		coins.coinRollSound = Clip("CoinRoll", 0.1f);
		coins.coinWinSound = Clip("CoinWin", 0.5f);
		Img("Shade", g);
		Img("Panel", g);
		Img("Header", g);
		Txt("Title", g, "RANDOM COINS");
		coins.randomSlots = new Text[3];
		for (int i = 0; i < 3; i++)
		{
			var slot = Go("Slot " + i, g, typeof(Image));
			Img("Back", slot);
			// Each of the three slots starts showing "0".
			coins.randomSlots[i] = Txt("Digit", slot, "0");
		}
		coins.totalRewardText = Txt("TotalReward", g);
		return coins;
	}
	static StuntShopManager StuntShop(GameObject g, InGameCanvasController hud)
	{
		var shop = g.AddComponent<StuntShopManager>();
		shop.inGameCanvasController = hud;
		Img("Shade", g);
		var panel = Go("StuntsPanel", g, typeof(Image));
		shop.moneyText = Txt("Money", Go("MoneyPanel", panel, typeof(Image)));
		var list = Go("StuntsList", panel);
		var cells = Go("Cells", panel);
		Txt("Title", panel, "STUNTS");
		var about = Go("StuntInfo", panel);
		shop.stuntNameText = Txt("StuntName", about);
		shop.stuntDescriptionText = Txt("StuntDescription", about);
		shop.stuntPriceText = Txt("StuntPrice", about);
		shop.buyStuntDragMask = Add<CustomButton>("BuyStuntDragMask", panel, typeof(Image));
		for (int i = 0; i < Stunts.Length; i++)
		{
			// Each button is named by the technical stunt name, which also matches its StuntInfo
			// and StuntIcon.
			var b = Add<ShopStuntButton>(Stunts[i], list, typeof(Image));
			b.rectTransform.anchoredPosition = new Vector2(-300 + 150 * i, 100);
			b.manager = shop;
			b.stuntName = Stunts[i];
			b.stuntImage = Img("Icon", b.gameObject);
			b.lockImage = Btn("Lock", b.gameObject);
			b.notification = Btn("Notification", b.gameObject);
			shop.stuntButtons.Add(b);
		}
		for (int i = 0; i < 3; i++)
		{
			var c = Add<ShopStuntInventoryCell>("Cell " + i, cells, typeof(Image));
			// Cells sit at x -150, 0 and 150 at y -150, below the stunt buttons at y 100.
			c.rectTransform.anchoredPosition = new Vector2(-150 + 150 * i, -150);
			c.manager = shop;
			c.blockedOverlay = Off(Btn("Blocked", c.gameObject));
			shop.stuntCells.Add(c);
		}
		shop.dragBack = Add<StuntShopDragBack>("DragBack", g, typeof(Image));
		// The drag helper starts hidden.
		shop.dragBack.gameObject.SetActive(false);
		return shop;
	}

	// The outfit shop: two item types (helmets on "head", armour on "spine1"), its cameras and preview model.
	static void Outfit(CanvasManager cm)
	{
		var g = Go("OutfitCanvas", (Transform)null, typeof(Canvas));
		var shop = g.AddComponent<OutfitCanvasManager>();
		cm.outfitCanvasManager = shop;
		// Both shop cameras start inactive.
		shop.canvasCamera = Off(Go("OutfitCanvasCamera", (Transform)null, typeof(Camera))).GetComponent<Camera>();
		shop.outfitCamera = Off(Go("OutfitCamera", (Transform)null, typeof(Camera))).GetComponent<Camera>();
		shop.animationController = AnimationModel("OutfitModel", null);
		// The preview model is placed at x 100, away from the stickman at the origin.
		shop.animationController.transform.position = new Vector3(100, 0, 0);
		Img("Background", g);
		var listBack = Go("ItemsListBackground", g, typeof(Image));
		var infoGroup = Go("ItemsInfoGroup", g, typeof(Image));
		shop.itemNameText = Txt("ItemName", infoGroup);
		for (int i = 0; i < 4; i++)
		{
			var d = Add<OutfitTextPropertyDisplayer>("Property " + i, infoGroup, typeof(Image));
			// Displayers follow Properties order, one per property.
			d.propertyName = Properties[i];
			d.propertyIcon = d.GetComponent<Image>();
			d.propertyValueText = Txt("Value", d.gameObject);
			shop.propertyDisplayers.Add(d);
		}
		shop.itemPriceText = Txt("ItemPrice", infoGroup);
		shop.lockedItemBuyButton = Btn("PurchaseButtonLocked", infoGroup);
		shop.unlockedItemBuyButton = Btn("PurchaseButtonUnlocked", infoGroup, true);
		shop.itemIcon = Img("ItemIcon", infoGroup);
		shop.moneyText = Txt("Money", Go("MoneyBackground", g, typeof(Image)));
		var totals = Go("TotalScoreProperty", g);
		for (int i = 0; i < 4; i++)
		{
			var d = Add<OutfitBarPropertyDisplayer>("Total " + i, totals, typeof(Image));
			d.propertyName = Properties[i];
			Img("Icon", d.gameObject);
			d.propertyBar = Img("Fill", Go("Bar", d.gameObject, typeof(Image)));
			shop.totalPropertyDisplayers.Add(d);
		}
		var switches = Go("TypeSwitches", g);
		// Names follow Unity's duplicate style, "ItemTypeSwitch", "ItemTypeSwitch (1)" and so on;
		// only the first types.Length go into itemTypeSwitches.
		var sw = Enumerable.Range(0, 5).Select(i => Go(i == 0 ? "ItemTypeSwitch" : "ItemTypeSwitch (" + i + ")", switches, typeof(Image)).GetComponent<RectTransform>()).ToArray();
		string[] types = { "Helmets", "Armour" };
		shop.itemTypeSwitches = sw.Take(types.Length).ToArray();
		shop.itemTypeGroups = new GameObject[types.Length];
		shop.scrollRects = new ScrollRect[types.Length];
		shop.contentHolders = new RectTransform[types.Length];
		shop.selectionFrames = new RectTransform[types.Length];
		for (int t = 0; t < types.Length; t++)
		{
			var group = shop.itemTypeGroups[t] = Go(types[t] + "Group", listBack, typeof(ScrollRect));
			shop.scrollRects[t] = group.GetComponent<ScrollRect>();
			var content = Go("Content", group, typeof(RectTransform));
			shop.contentHolders[t] = content.GetComponent<RectTransform>();
			shop.selectionFrames[t] = Go("SelectionFrame", content, typeof(Image)).GetComponent<RectTransform>();
			// Helmets get three items and armour two.
			int count = t == 0 ? 3 : 2;
			var data = new OutfitItemData[count];
			for (int i = 0; i < count; i++)
			{
				// Ids group items by type: helmet i is i and armour i is itemsTypeIDSeparator + i.
				int itemId = t * OutfitCanvasManager.itemsTypeIDSeparator + i;
				// Price is 150 * i * (t + 1): helmets 0, 150, 300; armour 0, 300.
				data[i] = new OutfitItemData { outfitItemName = types[t] + " " + i, outfitItemID = itemId, price = 150 * i * (t + 1) };
				// Property k is 1 + i * (k + 1) + t, so armour item 1 has values 3, 4, 5, 6 and
				// every helmet 0 property is 1.
				data[i].properties = Properties.Select((p, k) => new OutfitSerializableFloatProperty(p, 1 + i * (k + 1) + t)).ToList();
				// Item 0 of each type has no prefab. Later items get a HelmetItem on "head" or an
				// OutfitItem on "spine1".
				if (i > 0) data[i].outfitPrefab = OutfitPrefab(data[i].outfitItemName, t == 0 ? "head" : "spine1", t == 0);
				var b = Add<OutfitItemButton>("OutfitItemButton " + itemId, content, typeof(Image));
				// Buttons step 120 apart: x 0, 120, 240.
				b.GetComponent<RectTransform>().anchoredPosition = new Vector2(120 * i, 0);
				b.manager = shop;
				b.itemID = itemId;
				b.backgroundImage = b.GetComponent<Image>();
				b.itemImage = Img("ItemImage", b.gameObject);
				var price = Go("PriceGroup", b.gameObject);
				Img("Coin", price);
				b.itemPriceText = Txt("Price", price);
				b.lockImage = Img("Lock", b.gameObject);
				b.equipedImage = Img("Equiped", b.gameObject);
				b.notificationImage = Img("Notification", b.gameObject);
			}
			// Equipped and selected ids are t * 100, which point at item 0 of each type only while
			// itemsTypeIDSeparator is 100.
			shop.items.Add(new OutfitItemTypeData { typeName = types[t], typeID = t, equipedItemID = t * 100, selectedItemID = t * 100, itemsData = data });
		}
	}
	static Transform OutfitPrefab(string name, string limb, bool helmet)
	{
		// A prefab object kept out of the scene, holding the item component and a sprite child.
		var root = GameObject.CreatePrefab(name);
		var item = helmet ? root.AddComponent<HelmetItem>() : root.AddComponent<OutfitItem>();
		item.targetLimbName = limb;
		item.localRotation = Quaternion.identity;
		item.localScale = Vector3.one;
		Go("Sprite", root, typeof(SpriteRenderer));
		return root.transform;
	}
}
