/*
 * Keeps a fixed set of inactive clones of a prefab and replays one named animation on them at
 * requested positions. Initialize must finish, setting IsReady to true, before Play is used. Play
 * takes a clone from the stack, and Update returns each clone whose animation has stopped.
 */
using System.Collections;
using System.Collections.Generic;
using GameModel;
using UnityEngine;

namespace Assets.Scripts.Common
{
    public class AnimatedSpritePool : MonoBehaviour
    {
        public EffectType EffectType;
        public PropType PropType;
        public GameObject Prefab;
        public int Size;
        public string Animation;

        private readonly List<tk2dSpriteAnimator> playing = new List<tk2dSpriteAnimator>();
        private ArrayStack<tk2dSpriteAnimator> pool;

        public bool IsReady { get; private set; }

        public IEnumerator Initialize()
        {
            pool = new ArrayStack<tk2dSpriteAnimator>(Size);
            for (int i = 0; i < Size; i++)
            {
                GameObject view = (GameObject)Instantiate(Prefab);
                view.transform.parent = transform;
                view.SetActive(false);
                pool.Push(view.GetComponent<tk2dSpriteAnimator>());

                // Yields after every tenth clone so creation is spread over frames; a size of 64
                // yields six times.
                if ((i + 1) % 10 == 0)
                {
                    yield return null;
                }
            }

            IsReady = true;
        }

        public void Play(Vector3 position)
        {
            // When every clone is busy the request is dropped, so Pop is never called on an empty
            // stack.
            if (pool.Count == 0)
            {
                return;
            }

            tk2dSpriteAnimator animator = pool.Pop();
            animator.gameObject.SetActive(true);
            animator.transform.position = position;
            animator.Play(Animation);
            playing.Add(animator);
        }

        private void Update()
        {
            // Walks backwards so RemoveAt does not skip the next entry. Finished clones are hidden
            // and pushed back, which keeps the stack within Size.
            for (int i = playing.Count - 1; i >= 0; i--)
            {
                if (!playing[i].Playing)
                {
                    playing[i].gameObject.SetActive(false);
                    pool.Push(playing[i]);
                    playing.RemoveAt(i);
                }
            }
        }
    }
}
