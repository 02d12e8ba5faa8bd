/*
 * Builds, in one pass, the whole object tree the game expects at start. Build creates the
 * MainModel root and its components, then fills cameras, play field, template objects, sprite
 * pools, item and sound setup and levels, and finally the menus. Bind fills a menu binding's
 * public fields by reflection, creating one child object or component per field and nesting later
 * fields under the last panel made. Create makes each of those objects. Public static fields keep
 * the root, the UI root, the play field and the interface camera for Program and ScreenText to
 * reach.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Common;
using Assets.Scripts.Model;
using Assets.Scripts.Runtime;
using GameModel;
using UnityEngine;

namespace Example
{
    // Builds the scene that Unity would load: the MainModel root, its cameras, play field, pools, menus and placeholder art.
    public static class Scene
    {
        /// <summary>
        /// Sprite names for the six item kinds. SetupItems gives them group ids in this order, and
        /// ScreenText shows each item by the first letter of its sprite name.
        /// </summary>
        public static readonly string[] ItemSprites = { "Amber", "Beryl", "Coral", "Dragonstone", "Emerald", "Flint" };

        public static GameObject Root;
        public static GameObject UIRoot;
        public static GameObject PlayField;
        public static Camera InterfaceCamera;

        public static void Build()
        {
            Root = new GameObject("MainModel");
            MainModel model = Root.AddComponent<MainModel>();
            MenuBinding menu = Root.AddComponent<MenuBinding>();
            ItemSetup setup = Root.AddComponent<ItemSetup>();
            Sounds sounds = Root.AddComponent<Sounds>();
            GameMapModel map = Root.AddComponent<GameMapModel>();

            model.MainCamera = CreateCamera("MainCamera");
            model.BackgroundCamera = CreateCamera("BackgroundCamera");
            model.InterfaceCamera = InterfaceCamera = CreateCamera("InterfaceCamera");
            PlayField = model.PlayField = Child(Root, "PlayField");
            // Selection and Hint sit under PlayField and start hidden. Once shown, ScreenText
            // reports them by cell position.
            model.Selection = Sprite(Child(PlayField, "Selection"), "Selection");
            model.Hint = Sprite(Child(PlayField, "Hint"), "Hint").transform;
            model.Selection.gameObject.SetActive(false);
            model.Hint.gameObject.SetActive(false);

            GameObject prefabs = Child(Root, "Prefabs");
            // The Prefabs holder is made inactive, so every template below it is inactive in the
            // hierarchy and Program.Target does not match it.
            prefabs.SetActive(false);
            setup.ItemPrefab = Sprite(Child(prefabs, "Item"), "").gameObject;
            setup.EffectPrefab = Sprite(Child(prefabs, "Effect"), "").gameObject;
            setup.StaticPropPrefab = Child(prefabs, "StaticProp");
            // Static props get a Front and a Back sprite child. ScreenText puts a sprite under
            // Front in the front-prop slot and any other in the back slot.
            Sprite(Child(setup.StaticPropPrefab, "Front"), "");
            Sprite(Child(setup.StaticPropPrefab, "Back"), "");
            setup.DynamicPropPrefab = Child(prefabs, "DynamicProp");
            // The dynamic prop template is a single animated sprite, and every pool below clones
            // it.
            Sprite(setup.DynamicPropPrefab, "Spider");
            setup.DynamicPropPrefab.AddComponent<tk2dSpriteAnimator>();
            // Template for map level buttons: a label, three star sprites and a lock, each named
            // after its sprite.
            GameObject levelButton = Child(prefabs, "ButtonLevel");
            levelButton.AddComponent<UIDragScrollView>();
            Child(levelButton, "Label").AddComponent<UILabel>();
            foreach (string part in new[] { "Star 1", "Star 2", "Star 3", "Lock" })
            {
                Child(levelButton, part).AddComponent<UISprite>().spriteName = part;
            }

            // Each pool holds a fixed number of clones and plays one named animation. The item
            // wipe pool has 64 clones, and the effect and prop pools have 16 each.
            model.ItemWipePool = Pool("ItemWipePool", setup.DynamicPropPrefab, 64, "Wipe");
            foreach (EffectType effect in new[] { EffectType.NearbyBonus3X3, EffectType.BonusHorizontal, EffectType.BonusVertical, EffectType.MagicColor })
            {
                // Effect pools play "<effect> Blast", for example "MagicColor Blast", and are
                // tagged with their effect type.
                Pool("MagicPool " + effect, setup.DynamicPropPrefab, 16, effect + " Blast").EffectType = effect;
            }
            foreach (PropType prop in new[] { PropType.Block, PropType.Lock, PropType.Stone, PropType.Spider, PropType.Hole })
            {
                // Prop pools play "<prop> Break", for example "Stone Break", and are tagged with
                // their prop type.
                Pool("PropPool " + prop, setup.DynamicPropPrefab, 16, prop + " Break").PropType = prop;
            }
            model.ScoreLabelPool = Child(Root, "ScoreLabelPool").AddComponent<LabelPool>();

            SetupItems(setup);
            SetupSounds(sounds);
            // Levels get their own child holder, which Levels.Create deactivates.
            map.Levels = Levels.Create(Child(Root, "Levels"));
            model.ItemSetup = setup;
            model.Map = map;
            model.Sounds = sounds;
            model.Menu = menu;
            UIRoot = Child(Root, "UI Root");
            // Menus are bound only after UIRoot exists, since Bind parents everything under it.
            menu.MainMenu = Bind<MainMenuBinding>();
            menu.GameMenu = Bind<GameMenuBinding>();
            menu.MapMenu = Bind<MapMenuBinding>();
            menu.TutorialMenu = Bind<TutorialMenuBinding>();
            menu.MenuDecorationRoot = Child(UIRoot, "MenuDecorationRoot");
            // Bind skips ButtonLevelPrefab, so it is set here to the template built above.
            menu.MapMenu.ButtonLevelPrefab = levelButton;
            menu.MapMenu.ButtonLevelTop = 2f;
            menu.MapMenu.ButtonLevelOffset = new Vector2(0.6f, 0.6f);
            // Relies on Bind having already created the ButtonSelectChapter array. Each chapter
            // button gets a Completed sprite child and a Lock sprite child.
            foreach (GameObject chapter in menu.MapMenu.ButtonSelectChapter)
            {
                Child(chapter, "Completed").AddComponent<UISprite>().spriteName = "Completed";
                Child(chapter, "Lock").AddComponent<UISprite>().spriteName = "Lock";
            }
        }

        private static Camera CreateCamera(string name)
        {
            Camera camera = Child(Root, name).AddComponent<Camera>();
            camera.orthographicSize = 4f;
            return camera;
        }

        private static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }

        private static tk2dSprite Sprite(GameObject go, string name)
        {
            tk2dSprite sprite = go.AddComponent<tk2dSprite>();
            sprite.SetSprite(name);
            return sprite;
        }

        private static AnimatedSpritePool Pool(string name, GameObject prefab, int size, string animation)
        {
            AnimatedSpritePool pool = Child(Root, name).AddComponent<AnimatedSpritePool>();
            pool.Prefab = prefab;
            pool.Size = size;
            pool.Animation = animation;
            return pool;
        }

        private static void SetupItems(ItemSetup setup)
        {
            setup.GameStyles = new[] { new GameStyleSpecific { GameStyle = GameStyle.Alchemy } };
            // Group ids start at 1, so Amber is 1 and Flint is 6.
            setup.Items = ItemSprites.Select((sprite, i) => new GameStyleItem { GroupId = i + 1, Sprite = sprite }).ToArray();
            // Effect sprites are "Bonus" plus the enum name, for example "BonusMagicColor", and
            // all effects share the Blast sound.
            setup.Effects = new[] { EffectType.NearbyBonus3X3, EffectType.BonusHorizontal, EffectType.BonusVertical, EffectType.MagicColor }
                .Select(effect => new GameStyleItem { EffectType = effect, Sprite = "Bonus" + effect, SoundExplode = "Blast" }).ToArray();
            // Block and Hole are drawn as backgrounds, Lock and Stone as sprites, and Spider only
            // through its animations.
            setup.Props = new[]
            {
                new GameStyleItem { PropType = PropType.Block, Background = "Block", SoundExplode = "Block Break" },
                new GameStyleItem { PropType = PropType.Lock, Sprite = "Lock", SoundExplode = "Lock Break" },
                new GameStyleItem { PropType = PropType.Stone, Sprite = "Stone", SoundExplode = "Stone Break" },
                new GameStyleItem
                {
                    PropType = PropType.Spider, AnimationIdle = "Spider Idle", AnimationExplode = "Spider Explode",
                    AnimationBlock = "Spider Block", SoundExplode = "Spider Explode", SoundBlock = "Spider Block"
                },
                new GameStyleItem { PropType = PropType.Hole, Background = "Hole" }
            };
        }

        private static void SetupSounds(Sounds sounds)
        {
            // The clip names cover every sound name set in SetupItems, plus Button, Win Star and
            // PropRespawn.
            string[] names =
            {
                "Button", "Win Star", "PropRespawn", "Blast", "Block Break", "Lock Break", "Stone Break", "Spider Explode", "Spider Block"
            };
            sounds.Clips = names.Select(name => new AudioClip { name = name }).ToArray();
            // Sound effects and music each get their own AudioSource on the root.
            sounds.Effects = Root.AddComponent<AudioSource>();
            sounds.Music = Root.AddComponent<AudioSource>();
            sounds.Music.clip = new AudioClip { name = "Alchemia Theme" };
        }

        /// <summary>
        /// Creates a binding and gives each public field a new object named after the field, in the
        /// order reflection lists the fields. Fields marked NonSerialized are left unset. So are
        /// ButtonLevelPrefab and any field that is neither a GameObject, a Component nor an array.
        /// </summary>
        private static T Bind<T>() where T : new()
        {
            T binding = new T();
            GameObject group = UIRoot;
            foreach (FieldInfo field in typeof(T).GetFields().Where(f => !f.IsDefined(typeof(NonSerializedAttribute)) && f.Name != "ButtonLevelPrefab"))
            {
                Type type = field.FieldType;
                if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type) && !type.IsArray)
                {
                    continue;
                }
                // A field whose name starts with Panel or Tutorial is placed directly under
                // UIRoot. A non-array one then becomes the parent for the fields after it.
                bool top = field.Name.StartsWith("Panel") || field.Name.StartsWith("Tutorial");
                // ButtonTwitter goes under the first object named Panel anywhere in the scene, not
                // under the current group.
                GameObject parent = top ? UIRoot : field.Name == "ButtonTwitter" ? Find("Panel") : group;
                if (type.IsArray)
                {
                    Type element = type.GetElementType();
                    // ButtonSelectChapter gets one element per chapter and every other array gets
                    // three. Elements are named with a 1-based suffix, such as
                    // ButtonSelectChapter1.
                    IList items = Array.CreateInstance(element, field.Name == "ButtonSelectChapter" ? Constants.Chapters : 3);
                    for (int i = 0; i < items.Count; i++)
                    {
                        items[i] = Create(parent, field.Name + (i + 1), element);
                    }
                    field.SetValue(binding, items);
                    continue;
                }
                object value = Create(parent, field.Name, type);
                field.SetValue(binding, value);
                if (top)
                {
                    group = (GameObject)value;
                }
            }
            return binding;
        }

        /// <summary>
        /// GameObject and Transform fields get the new object or its transform. Any other type is
        /// added to the new object as a component through the generic AddComponent.
        /// </summary>
        private static object Create(GameObject parent, string name, Type type)
        {
            GameObject go = Child(parent, name);
            if (type == typeof(GameObject))
            {
                return go;
            }
            if (type == typeof(Transform))
            {
                return go.transform;
            }
            return typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(go, null);
        }

        /// <summary>
        /// Returns the first object with that exact name, or null if there is none.
        /// </summary>
        public static GameObject Find(string name)
        {
            return PlayerLoop.Objects.FirstOrDefault(go => go.name == name);
        }
    }
}
