/*
 * Scene singleton that holds shared references (cameras, play field, pools, menus, Twitter client)
 * and drives the game's state machine. Awake registers the instance and hides the UI, and Start
 * enters PrepareToInitializeState. Each frame, Update passes the frame time and the back key to
 * whichever state SetState last installed. Other code reaches everything through the static
 * Instance, so it can only be used after Awake has run.
 */
using Assets.Scripts.Common;
using Assets.Scripts.Model;
using GameModel;
using UnityEngine;

namespace Assets.Scripts.Runtime
{
    public class MainModel : MonoBehaviour
    {
        public static MainModel Instance { get; private set; }

        public ItemSetup ItemSetup;
        public GameMapModel Map;
        public Sounds Sounds;
        public Camera MainCamera;
        public Camera BackgroundCamera;
        public Camera InterfaceCamera;
        public GameObject PlayField;
        public tk2dSprite Selection;
        public Transform Hint;
        public AnimatedSpritePool ItemWipePool;
        public LabelPool ScoreLabelPool;
        public MenuBinding Menu;

        /// <summary>
        /// These pools and services exist only at runtime. NonSerialized keeps Unity from saving
        /// them, so they stay null until some code fills them.
        /// </summary>
        [System.NonSerialized]
        [HideInInspector]
        public ArrayStack<ItemView> ItemPool;
        [System.NonSerialized]
        [HideInInspector]
        public ArrayStack<ItemView> EffectPool;
        [System.NonSerialized]
        [HideInInspector]
        public ArrayStack<StaticPropView> StaticPropPool;
        [System.NonSerialized]
        [HideInInspector]
        public ArrayStack<DynamicPropView> DynamicPropPool;
        [System.NonSerialized]
        [HideInInspector]
        public System.Collections.Generic.Dictionary<EffectType, AnimatedSpritePool> MapMagicPools;
        [System.NonSerialized]
        [HideInInspector]
        public System.Collections.Generic.Dictionary<PropType, AnimatedSpritePool> MapPropPools;
        [System.NonSerialized]
        [HideInInspector]
        public ITwitter Twitter;

        [System.NonSerialized]
        [HideInInspector]
        private GameState state;

        private void Awake()
        {
            // A second MainModel destroys its own GameObject and returns before touching Instance,
            // so the first one stays registered.
            if (Instance != null)
            {
                Debug.LogError("Duplicate MainModel instance");
                Destroy(gameObject);
                return;
            }
            Instance = this;
            Menu.HideAll();
            PlayField.SetActive(false);
            Application.targetFrameRate = 60;
            Twitter = new TwitterAndroidWeb();
        }

        private void Start()
        {
            SetState(new PrepareToInitializeState());
        }

        private void Update()
        {
            var time = Time.deltaTime;
            if(state != null)
                state.Update(time);
            // Unity also reports the Android back key as Escape, so the current state handles both
            // through OnBack.
            if (Input.GetKeyDown(KeyCode.Escape) && state != null)
                state.OnBack();
        }

        public void SetState(GameState newState)
        {
            GenericState.SwitchState(ref state, newState);
        }

        /// <summary>
        /// Forwards the auth callback URL to the Twitter client created in Awake.
        /// </summary>
        private void OnTwitterAuthCallback(string url)
        {
            Twitter.AuthCallback(url);
        }

        private void OnTwitterAuthCancel(string a)
        {
            Twitter.AuthCancel();
        }
    }
}
