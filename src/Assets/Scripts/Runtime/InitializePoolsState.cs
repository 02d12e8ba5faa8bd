/*
 * Builds the object pools the game needs and waits for them before opening the main menu.
 * PostInitialize creates the item, effect, static prop and dynamic prop pools and fills each in
 * its own coroutine. It also registers and starts every AnimatedSpritePool found under MainModel,
 * starts the score label pool, and shows the loading panel. Update polls each ready flag and each
 * pool's IsReady, and switches to MainMenuState only when all are done.
 */
using Assets.Scripts.Common;
using Assets.Scripts.Model;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameModel;

namespace Assets.Scripts.Runtime
{
    public class InitializePoolsState : GameState
    {
        /// <summary>
        /// Kept so Update can check each animation pool's IsReady.
        /// </summary>
        private AnimatedSpritePool[] animationPools;

        private bool itemViewReady;
        private bool effectViewReady;
        private bool staticPropViewReady;
        private bool dynamicPropViewReady;

        public InitializePoolsState()
        {
        }

        public override void PostInitialize()
        {
            MainModel model = MainModel.Instance;

            model.ItemPool = new ArrayStack<ItemView>(Constants.ItemPoolSize);
            model.StartCoroutine(InitializeItemViewPool());

            model.EffectPool = new ArrayStack<ItemView>(Constants.EffectPoolSize);
            model.StartCoroutine(InitializeEffectViewPool());

            model.StaticPropPool = new ArrayStack<StaticPropView>(Constants.StaticPropPoolSize);
            model.StartCoroutine(InitializeStaticPropViewPool());

            model.DynamicPropPool = new ArrayStack<DynamicPropView>(Constants.DynamicPropPoolSize);
            model.StartCoroutine(InitializeDynamicPropViewPool());

            model.MapMagicPools = new Dictionary<EffectType, AnimatedSpritePool>();
            model.MapPropPools = new Dictionary<PropType, AnimatedSpritePool>();

            InitializeAnimationPools();
            model.StartCoroutine(model.ScoreLabelPool.Initialize());

            model.Menu.HideAll();
            model.Menu.MainMenu.PanelLoading.SetActive(true);
            // StartCoroutine runs each fill coroutine up to its first yield straight away, so up
            // to ten views per pool already exist before the play field is hidden here.
            model.PlayField.SetActive(false);
        }

        private void InitializeAnimationPools()
        {
            MainModel model = MainModel.Instance;
            animationPools = model.GetComponentsInChildren<AnimatedSpritePool>();

            foreach (var pool in animationPools)
            {
                // A pool can be registered under both an effect type and a prop type.
                // Dictionary.Add throws if two pools share a key. Pools with neither type are
                // still initialized and waited on.
                if (pool.EffectType != EffectType.None)
                {
                    model.MapMagicPools.Add(pool.EffectType, pool);
                }

                if (pool.PropType != PropType.None)
                {
                    model.MapPropPools.Add(pool.PropType, pool);
                }

                model.StartCoroutine(pool.Initialize());
            }
        }

        private IEnumerator InitializeItemViewPool()
        {
            MainModel mainModel = MainModel.Instance;

            for (int i = 0; i < Constants.ItemPoolSize; i++)
            {
                // Each view is parented to the play field, deactivated and hidden from the editor
                // hierarchy before it is pushed to the pool.
                GameObject view = (GameObject) Object.Instantiate(mainModel.ItemSetup.ItemPrefab);
                view.transform.parent = mainModel.PlayField.transform;
                view.SetActive(false);
                view.hideFlags = HideFlags.HideInHierarchy;
                mainModel.ItemPool.Push(new ItemView(view));

                // Yields after every tenth view to spread the work over frames. With 25 views it
                // pauses after views 10 and 20 and finishes on its third run.
                if ((i + 1)%10 == 0)
                {
                    yield return null;
                }
            }

            // Set only after the whole loop, so Update waits for the last view.
            itemViewReady = true;
        }

        private IEnumerator InitializeEffectViewPool()
        {
            MainModel mainModel = MainModel.Instance;

            for (int i = 0; i < Constants.EffectPoolSize; i++)
            {
                GameObject view = (GameObject) Object.Instantiate(mainModel.ItemSetup.EffectPrefab);
                view.transform.parent = mainModel.PlayField.transform;
                view.SetActive(false);
                view.hideFlags = HideFlags.HideInHierarchy;
                mainModel.EffectPool.Push(new ItemView(view));

                if ((i + 1)%10 == 0)
                {
                    yield return null;
                }
            }

            effectViewReady = true;
        }

        private IEnumerator InitializeStaticPropViewPool()
        {
            MainModel mainModel = MainModel.Instance;

            for (int i = 0; i < Constants.StaticPropPoolSize; i++)
            {
                GameObject view = (GameObject) Object.Instantiate(mainModel.ItemSetup.StaticPropPrefab);
                view.transform.parent = mainModel.PlayField.transform;
                view.SetActive(false);
                view.hideFlags = HideFlags.HideInHierarchy;
                mainModel.StaticPropPool.Push(new StaticPropView(view));

                if ((i + 1)%10 == 0)
                {
                    yield return null;
                }
            }

            staticPropViewReady = true;
        }

        private IEnumerator InitializeDynamicPropViewPool()
        {
            MainModel mainModel = MainModel.Instance;

            for (int i = 0; i < Constants.DynamicPropPoolSize; i++)
            {
                GameObject view = (GameObject) Object.Instantiate(mainModel.ItemSetup.DynamicPropPrefab);
                view.transform.parent = mainModel.PlayField.transform;
                view.SetActive(false);
                view.hideFlags = HideFlags.HideInHierarchy;
                mainModel.DynamicPropPool.Push(new DynamicPropView(view));

                if ((i + 1)%10 == 0)
                {
                    yield return null;
                }
            }

            dynamicPropViewReady = true;
        }

        /// <summary>
        /// Runs every frame while loading. Returning early keeps this state until every flag is set
        /// and every animation pool reports ready.
        /// </summary>
        public override void Update(float deltaTime)
        {
            if (!effectViewReady || !itemViewReady || !staticPropViewReady || !dynamicPropViewReady ||
                !MainModel.Instance.ScoreLabelPool.IsReady)
            {
                return;
            }

            for (int i = 0; i < animationPools.Length; i++)
            {
                if (!animationPools[i].IsReady)
                {
                    return;
                }
            }

            MainModel.Instance.SetState(new MainMenuState());
        }
    }
}
