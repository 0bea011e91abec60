/*
 * Builds the game's scenes in code. Register first builds every prefab once into the Prefabs table
 * while Engine.BuildingAssets is raised, then registers one builder per scene name with Engine.
 * Builders create objects with Make and copy prefabs with Place. They fill script fields directly,
 * or through Field, which reaches private serialized fields by reflection. Arena and
 * SpawnChosenCharacter give every playing scene its shared setup. Prefab names serve as keys in
 * Prefabs, as Resources paths for the networked players, and as the source of the field names that
 * scenes map them onto.
 */
using System.Collections.Generic;
using System.Linq;
using Equipment.Enemies;
using GameResources;
using Menu;
using Photon.Chat.UtilityScripts;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// The game's scenes and prefabs, built in code as the scene and prefab files would hold them: objects, tags,
/// components and serialized fields. Art and sound are blank placeholders.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Filled once by BuildPrefabs and only read afterwards. A name that is missing throws
    /// KeyNotFoundException when the scene using it is built.
    /// </summary>
    private static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
    /// <summary>
    /// This order sets the model positions in Models, the characterPrefabs array in
    /// SpawnChosenCharacter and the PhotonPlayer numbering; index 0 is the model shown first.
    /// </summary>
    private static readonly string[] Characters = { "Assassin", "Archer", "Mage", "Knight" };

    /// <summary>The character in PhotonPlayer1 to 4, as GameSetupController picks them.</summary>
    private static readonly string[] NetworkedCharacters = { "Assassin", "Knight", "Archer", "Mage" };

    private static readonly string[] Weapons =
    {
        "Dagger", "Golden Dagger", "Axe", "Battle Axe", "Labrys", "Saber", "Sword", "Heavy Sword", "Golden Sword",
        "Claymore", "War Hammer", "Heavy War Hammer", "Spear", "Scythe"
    };

    private static readonly string[] Shields = { "Round Shield", "Reinforced Round Shield", "Heater Shield", "Reinforced Heater Shield", "Golden Shield" };

    /// <summary>
    /// Empty objects. Dungeon hands them to MapGenerator fields whose names match once the first
    /// letter is capitalised, as the field combat1 takes Combat1.
    /// </summary>
    private static readonly string[] Rooms =
    {
        "BorderN", "BorderS", "BorderE", "BorderW", "CornerNe", "CornerNw", "CornerSe", "CornerSw",
        "Combat1", "Combat2", "Combat3", "Chest1", "Chest2", "Enigma1", "Enigma2", "FillerEw", "FillerNs"
    };

    public static void Register()
    {
        // This is set before anything connects, because on connecting PhotonNetwork copies
        // FixedRegion into CloudRegion.
        PhotonNetwork.PhotonServerSettings.AppSettings.FixedRegion = "eu";
        Engine.BuildingAssets = true;
        BuildPrefabs();
        Engine.BuildingAssets = false;
        // Scenes are registered as builders, so each load creates its objects afresh while all
        // loads share the same prefabs.
        Engine.RegisterScene("Menu", Menu);
        Engine.RegisterScene("Credits", () => Make("Credits").AddComponent<MenuHUD>());
        Engine.RegisterScene("Player Choice", () =>
        {
            var selection = Make("CharacterSelection").AddComponent<CharacterSelection>();
            selection.characters = Models(selection.gameObject);
        });
        Engine.RegisterScene("PlayerChoiceMulti", () =>
        {
            var selection = Make("CharacterSelectionMulti").AddComponent<CharacterSelectionMulti>();
            selection.characters = Models(selection.gameObject);
            Make("NetworkController").AddComponent<NetworkController>();
        });
        Engine.RegisterScene("Début", Dungeon);
        Engine.RegisterScene("Combat final", BossFight);
        Engine.RegisterScene("Multiplayer", Multiplayer);
    }

    private static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        // The parent is set before the position, so x, y and z are local to the parent, or world
        // coordinates for a root object.
        go.transform.parent = parent == null ? null : parent.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// The centre moves only on y and z. A weapon's box, 1.2 deep and centred at z 0.6, runs from z
    /// 0 to 1.2, ahead of the weapon's origin.
    /// </summary>
    private static T Box<T>(GameObject go, float width, float height, float depth, float centerY = 0, float centerZ = 0) where T : Collider, new()
    {
        var box = go.AddComponent<T>();
        box.size = new Vector3(width, height, depth);
        box.center = new Vector3(0, centerY, centerZ);
        return box;
    }

    /// <summary>
    /// A placeholder clip that carries only its name.
    /// </summary>
    private static AudioClip Clip(string name) => new AudioClip { name = name };

    private static GameObject Place(string prefab, float x, float y, float z)
    {
        // Instantiate names the copy "Name(Clone)". Resetting the name to the prefab key lets
        // console commands find the object by its plain name.
        var instance = Object.Instantiate(Prefabs[prefab], new Vector3(x, y, z), Quaternion.identity);
        instance.name = prefab;
        return instance;
    }

    private static void BuildPrefabs()
    {
        foreach (var name in Weapons)
        {
            var weapon = Make(name, tag: "Weapon");
            Box<BoxCollider>(weapon, 0.1f, 0.1f, 1.2f, 0, 0.6f);
            weapon.AddComponent<Rigidbody>();
            weapon.AddComponent<Weapon>();
            Prefabs[name] = weapon;
        }
        foreach (var name in Shields)
        {
            var shield = Make(name, tag: "Shield");
            Box<BoxCollider>(shield, 0.8f, 0.8f, 0.8f);
            shield.AddComponent<Rigidbody>();
            shield.AddComponent<Shield>();
            Prefabs[name] = shield;
        }
        var totem = Make("Totem", tag: "Totem");
        Box<BoxCollider>(totem, 0.2f, 0.3f, 0.2f, 0.15f);
        totem.AddComponent<Rigidbody>();
        totem.AddComponent<MeshFilter>().mesh = new Mesh { name = "Jar" };
        var totemScript = totem.AddComponent<Totem>();
        Interact(totemScript, 1.5f);
        totemScript.audiosource = totem.AddComponent<AudioSource>();
        totemScript.drink = Clip("Drink");
        // jarEmpty is not set directly like the other fields, so Field assigns it by name, as the
        // Inspector would.
        Field(totemScript, "jarEmpty", new Mesh { name = "JarEmpty" });
        Make("TotemLight", totem).AddComponent<Light>();
        Prefabs["Totem"] = totem;

        var key = Make("Key", tag: "Key");
        Box<BoxCollider>(key, 0.2f, 0.2f, 0.2f, 0.1f);
        key.AddComponent<Rigidbody>();
        Interact(key.AddComponent<Key>(), 1.5f);
        Prefabs["Key"] = key;

        var chest = Make("Chest");
        chest.AddComponent<Animator>();
        Interact(chest.AddComponent<ChestEngine>(), 2);
        Prefabs["Chest"] = chest;

        // The two doors differ only in script type and sound clip; both get an interaction reach
        // of 2.5.
        Door<Door>("Door", "DoorOpen");
        Door<DoorLocked>("DoorLocked", "DoorUnlock");

        foreach (var room in Rooms)
        {
            Prefabs[room] = Make(room);
        }

        Prefabs["Squelette"] = Enemy("Squelette", "Enemy", 10, 15, 2, 2, 2f, "Blade", 0.3f, 0.6f);
        Prefabs["Golem"] = Enemy("Golem", "Boss", 60, 30, 5, 3, 1.5f, "Fist", 0.5f, 0.9f);
        Prefabs["Wizard"] = Enemy("Wizard", "Boss", 60, 25, 5, 3, 1.5f, "Staff", 0.5f, 0.9f);

        for (int i = 0; i < Characters.Length; i++)
        {
            Prefabs[Characters[i]] = Player(Characters[i] + " Player", Characters[i], false);
            // The numbered prefab takes its character from NetworkedCharacters. So at i = 1 the
            // local prefab is "Archer Player", while PhotonPlayer2 holds a Knight.
            Prefabs["PhotonPlayer" + (i + 1)] = Player("PhotonPlayer" + (i + 1), NetworkedCharacters[i], true);
            // Registering under this Resources path lets PhotonNetwork.Instantiate load the prefab
            // by the name "PhotonPrefabs/PhotonPlayerN".
            Resources.Register("PhotonPrefabs/PhotonPlayer" + (i + 1), Prefabs["PhotonPlayer" + (i + 1)]);
        }
    }

    private static void Door<T>(string name, string clip) where T : Interactable, new()
    {
        var door = Make(name);
        var script = door.AddComponent<T>();
        Interact(script, 2.5f);
        // These fields are set by name through Field, which also searches the base classes of the
        // door script.
        Field(script, "audiosource", door.AddComponent<AudioSource>());
        Field(script, "audioclip", Clip(clip));
        Prefabs[name] = door;
    }

    private static void Interact(Interactable interactable, float distance)
    {
        // Field searches base classes, so this works for any Interactable subclass whose chain
        // declares interactDist.
        Field(interactable, "interactDist", distance);
    }

    /// <summary>Sets a private serialized field, as the Inspector does.</summary>
    private static void Field(object target, string name, object value)
    {
        // DeclaredOnly returns only the fields declared on that exact class, and a base class's
        // private field is not visible from a subclass, so the loop climbs from the runtime type
        // upward. A name that no class declares is skipped silently. A value of the wrong type
        // makes SetValue throw ArgumentException.
        for (var type = target.GetType(); type != null; type = type.BaseType)
        {
            var field = type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
            if (field != null)
            {
                field.SetValue(target, value);
                return;
            }
        }
    }

    private static GameObject Enemy(string name, string tag, double health, double power, double armor, float speed, float attackRange, string weaponName, float weaponReach, float weaponDepth)
    {
        var enemy = Make(name, tag: tag);
        enemy.AddComponent<Animator>();
        // The capsule is 0.6 wide and 2 tall, centred 1 unit up, so it stands on the object's
        // origin and spans y 0 to 2.
        Box<CapsuleCollider>(enemy, 0.6f, 2, 0.6f, 1);
        enemy.AddComponent<Rigidbody>();
        enemy.AddComponent<NavMeshAgent>().speed = speed;
        var statistics = enemy.AddComponent<EnemyStatistics>();
        statistics.enemyHealth = health;
        statistics.enemyPower = power;
        statistics.enemyArmor = armor;
        statistics.enemySpeed = speed;
        statistics.enemyStamina = 10;
        // The tag decides which AI script is added, and attackRange goes to whichever one it is.
        if (tag == "Boss")
        {
            enemy.AddComponent<IABossScript>().attackRange = attackRange;
        }
        else
        {
            enemy.AddComponent<IAScript>().attackRange = attackRange;
        }
        var weapon = Make(weaponName, enemy);
        // For the Squelette the box is 0.6 deep with a reach of 0.3, so its centre is at z 0.3 +
        // 0.6 / 2 = 0.6. It spans z 0.3 to 0.9 at height 1, ahead of the enemy.
        Box<BoxCollider>(weapon, 0.2f, 0.2f, weaponDepth, 1, weaponReach + weaponDepth / 2).isTrigger = true;
        weapon.AddComponent<EnemyWeapon>();
        // The health bar floats 2.3 units above the enemy's origin, with its Slider on a child
        // object.
        var bar = Make("AIHealthBar", enemy, 0, 2.3f, 0);
        bar.AddComponent<AIHealthBar>();
        Make("Slider", bar).AddComponent<Slider>();
        return enemy;
    }

    /// <summary>
    /// A player prefab: a root that holds the character (which moves), its camera, HUD, item label, end menu and
    /// death music, so that these stay when the character turns or is hidden at death.
    /// </summary>
    private static GameObject Player(string name, string character, bool networked)
    {
        var root = Make(name);
        // Only networked prefabs get a PhotonView. Local prefabs pass null into the PV fields of
        // FollowingCamera and PlayerMotor.
        var view = networked ? root.AddComponent<PhotonView>() : null;
        // The character, tagged "Player", carries the collider, body, audio and player scripts;
        // the root only groups it with its camera and UI objects.
        var player = Make(character, root, tag: "Player");
        var animator = player.AddComponent<Animator>();
        Box<CapsuleCollider>(player, 0.6f, 2, 0.6f, 1);
        player.AddComponent<Rigidbody>();
        var sounds = player.AddComponent<AudioSource>();

        var bone = Make("Armature", player);
        foreach (var part in new[] { "Hips", "Spine", "Spine1", "Spine2" })
        {
            // Each bone nests under the previous one, giving Armature, then Hips 1 unit up, then
            // three spine bones 0.15 apart.
            bone = Make("mixamorig:" + part, bone, 0, part == "Hips" ? 1 : 0.15f, 0);
        }
        foreach (var side in new[] { "Left", "Right" })
        {
            // Both arms branch from the last spine bone. Each chain runs shoulder (0.3 to its
            // side), arm, forearm, and a hand 0.3 down and 0.3 forward of the forearm.
            var arm = bone;
            foreach (var part in new[] { "Shoulder", "Arm", "ForeArm", "Hand" })
            {
                arm = Make("mixamorig:" + side + part, arm, part == "Shoulder" ? (side == "Left" ? -0.3f : 0.3f) : 0, part == "Hand" ? -0.3f : 0, part == "Hand" ? 0.3f : 0);
            }
        }

        var camera = Make("Main Camera", root, 0, 8, -6);
        // The camera sits at (0, 8, -6) relative to the root and looks along (0, -8, 6), the
        // direction from the camera to the root's origin.
        camera.transform.rotation = Quaternion.LookRotation(new Vector3(0, -8, 6));
        var follow = camera.AddComponent<FollowingCamera>();
        Field(follow, "player", player);
        Field(follow, "PV", view);

        var hud = Make("HUD", root);
        hud.AddComponent<Canvas>();
        hud.AddComponent<HUDestruct>();
        Bar<HealthBar>(hud, "HealthBar");
        Bar<StaminaBar>(hud, "StaminaBar");
        Bar<SpeedBar>(hud, "SpeedBar");
        Bar<PowerBar>(hud, "PowerBar");
        Bar<ArmorBar>(hud, "ArmorBar");

        var itemStats = Make("ItemStats", root);
        var label = Make("Label", itemStats);
        label.AddComponent<IgnoreUiRaycastWhenInactive>();
        itemStats.AddComponent<Canvas>();
        // The Text lives on the Label child, while the Canvas and ItemsStats sit on ItemStats
        // itself.
        itemStats.AddComponent<ItemsStats>().text = label.AddComponent<Text>();
        var endMenu = Make("EndMenu", root);
        endMenu.AddComponent<Canvas>();
        endMenu.AddComponent<MenuHUD>();
        var deathMusic = Make("DeathMusic", root).AddComponent<AudioSource>();

        var motor = player.AddComponent<PlayerMotor>();
        motor.jumpSpeed = new Vector3(0, 5, 0);
        motor.playerCamera = camera.AddComponent<Camera>();
        Field(motor, "PV", view);
        var equipment = player.AddComponent<PlayerEquipment>();
        equipment.equippedKeys = new List<GameObject>();
        equipment.inputLoot = "e";
        equipment.inputDropWeapon = "r";
        equipment.inputDropShield = "t";
        equipment.audiosource = sounds;
        var statistics = player.AddComponent<PlayerStatistics>();
        statistics.animator = animator;
        // These Canvas components were added to their objects above, so GetComponent finds them.
        statistics.endMenu = endMenu.GetComponent<Canvas>();
        statistics.HUD = hud.GetComponent<Canvas>();
        statistics.itemStats = itemStats.GetComponent<Canvas>();
        statistics.music = deathMusic;
        statistics.audiosource = sounds;
        var playSounds = player.AddComponent<PlaySounds>();
        playSounds.audiosource = sounds;
        playSounds.sounds = new[] { Clip("Step"), Clip("SwordSwing"), Clip("ShieldBash") };
        return root;
    }

    private static void Bar<T>(GameObject hud, string name) where T : MonoBehaviour, new()
    {
        // Each bar is a child of the HUD holding a Slider and its bar script.
        var bar = Make(name, hud);
        bar.AddComponent<Slider>();
        bar.AddComponent<T>();
    }

    private static void Menu()
    {
        Make("MainMenu").AddComponent<MainMenu>();
        Make("ChooseGameMenu").AddComponent<ChooseGameMenu>();
        var settings = Make("SettingsMenu").AddComponent<SettingsMenu>();
        settings.audioMixer = new AudioMixer { name = "MainMixer" };
        settings.resolutionDropdown = Make("ResolutionDropdown", settings.gameObject).AddComponent<TMP_Dropdown>();
    }

    private static GameObject[] Models(GameObject stage)
    {
        var models = new GameObject[Characters.Length];
        for (int i = 0; i < models.Length; i++)
        {
            // The models stand 2 units apart along x, so the Assassin is at 0 and the Knight at 6.
            // Only index 0 starts active.
            models[i] = Make(Characters[i], stage, i * 2);
            models[i].SetActive(i == 0);
        }
        return models;
    }

    /// <summary>What every playing scene holds: the game controller, the music, lit ground, and a spawn point.</summary>
    private static Transform Arena(float size, string spawnName = "SpawnPoint")
    {
        var controller = Make("GameController", tag: "GameController");
        controller.AddComponent<GetGameObjectsByTag>();
        var dictionary = controller.AddComponent<GameDictionary>();
        foreach (var name in Weapons.Concat(Shields))
        {
            // Each weapon or shield goes to the GameDictionary field named by lowering the first
            // letter and dropping spaces, so "Heavy War Hammer" fills heavyWarHammer.
            Field(dictionary, char.ToLowerInvariant(name[0]) + name.Replace(" ", "").Substring(1), Prefabs[name]);
        }
        dictionary.totem = Prefabs["Totem"];
        Make("Music", tag: "Music").AddComponent<AudioSource>().Play();
        var ground = GameObject.CreatePrimitive(PrimitiveType.Plane);
        ground.name = "Ground";
        // A Unity plane primitive is 10 units across, so a scale of size / 10 makes the ground
        // size units wide; Arena(120) gives a scale of 12.
        ground.transform.localScale = new Vector3(size / 10, 1, size / 10);
        ground.AddComponent<PlaneCoordinates>();
        var light = Make("Directional Light", y: 10);
        light.AddComponent<Light>();
        light.AddComponent<LightImprove>();
        // The spawn point is a bare object at the world origin; callers use only its transform.
        return Make(spawnName).transform;
    }

    /// <summary>Spawns the chosen character there, from the four character prefabs.</summary>
    private static void SpawnChosenCharacter(Transform spawn)
    {
        var loader = Make("LoadCharacter").AddComponent<LoadCharacter>();
        loader.spawnPoint = spawn;
        // The prefabs are listed in the same order as Characters.
        loader.characterPrefabs = new[] { Prefabs["Assassin"], Prefabs["Archer"], Prefabs["Mage"], Prefabs["Knight"] };
    }

    private static void Dungeon()
    {
        SpawnChosenCharacter(Arena(120));

        var map = Make("Map");
        map.AddComponent<NavMeshSurface>();
        var generator = map.AddComponent<MapGenerator>();
        generator.mapSize = 3;
        generator.xOffset = 300;
        generator.zOffset = 300;
        generator.floorMaterial = new Material { name = "Floor" };
        generator.borderMaterial = new Material { name = "Border" };
        // Each public GameObject field on MapGenerator gets the prefab named like the field with
        // its first letter capitalised, as borderN takes BorderN. A field without such a prefab
        // throws when the dungeon is built.
        foreach (var field in typeof(MapGenerator).GetFields())
        {
            if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(generator, Prefabs[char.ToUpperInvariant(field.Name[0]) + field.Name.Substring(1)]);
            }
        }
        Make("GetPoint").AddComponent<GetPoint>().range = 5;

        // Each placed object keeps its prefab's plain name, so these can be targeted by send and
        // inspect.
        Place("Sword", 1, 0.1f, 1);
        Place("Round Shield", -3, 0.4f, 1);
        Place("Axe", 3, 0.1f, 0);
        Place("Chest", 6, 0, 0);
        Place("Totem", -6, 0, 0);
        Place("Key", 0, 0, -4);
        Place("DoorLocked", 4, 1.5f, -4);
        Place("Door", 10, 1.5f, -4);
        Place("Squelette", -14, 0, -14);

        var potions = Make("PotionSpawn", null, 0, 0.5f, 6);
        potions.AddComponent<PotionSpawn>();
        foreach (var colour in new[] { "PotionRed", "PotionBlue", "PotionGreen" })
        {
            Make(colour, potions).AddComponent<PotionEngine>();
        }

        var enigma = Make("SlabEnigma", null, 0, 0, 14);
        var slabs = enigma.AddComponent<SlabEnigma>();
        slabs.chest = Prefabs["Chest"];
        slabs.key = Prefabs["Key"];
        foreach (var x in new[] { -3, 0, 3 })
        {
            // The expression (x + 3) / 3 numbers the slabs Slab0, Slab1 and Slab2 for x at -3, 0
            // and 3.
            Interact(Make("Slab" + (x + 3) / 3, enigma, x).AddComponent<Slab>(), 1);
        }

        // A free camera rig with its own CharacterController, separate from the player's camera.
        var rig = Make("FreeCamera", null, 0, 2, -20);
        rig.AddComponent<CharacterController>();
        Make("Camera", rig).AddComponent<MouseCamLook>();
    }

    private static void BossFight()
    {
        SpawnChosenCharacter(Arena(80));
        var boss = Make("BossGeneration").AddComponent<BossGeneration>();
        boss.SpawnPoint = Make("BossSpawnPoint", null, 0, 0, 15).transform;
        boss.Golem = Prefabs["Golem"];
        boss.Wizard = Prefabs["Wizard"];
        var hud = Make("BossHUD");
        var victoryMenu = Make("VictoryMenu");
        victoryMenu.AddComponent<MenuHUD>();
        // The victory menu starts hidden. Victory gets that menu's Canvas as its endMenu and the
        // BossHUD Canvas as its HUD.
        victoryMenu.SetActive(false);
        var victory = Make("Victory").AddComponent<Victory>();
        victory.HUD = hud.AddComponent<Canvas>();
        victory.endMenu = victoryMenu.AddComponent<Canvas>();
        victory.music = victory.gameObject.AddComponent<AudioSource>();
        victory.audioclip = Clip("VictoryFanfare");
    }

    private static void Multiplayer()
    {
        var spawn = Arena(40, "SpawnPoint1");
        Make("GameSetup").AddComponent<GameSetupController>().SpawnPoint1 = spawn;
        var remote = Place("PhotonPlayer2", 6, 0, 0);
        // Actor 2 differs from the local actor number 1, so IsMine is false on this view and it
        // counts as another client's player.
        remote.GetComponent<PhotonView>().OwnerActorNr = 2;

        var chat = Make("ChatGui").AddComponent<ChatGui>();
        chat.CurrentChannelText = Make("ChannelName", chat.gameObject).AddComponent<Text>();
        var channel = Make("ChannelButton").AddComponent<ChannelSelector>();
        Make("Label", channel.gameObject).AddComponent<Text>();
        var warning = Make("AppIdWarning").AddComponent<ChatAppIdCheckerUI>();
        warning.Description = warning.gameObject.AddComponent<Text>();
        Make("EventSystemSpawner").AddComponent<EventSystemSpawner>();
        Make("OnStartDelete").AddComponent<OnStartDelete>();
        var send = Make("SendButton");
        send.AddComponent<Text>();
        send.AddComponent<TextButtonTransition>();
    }
}
