/*
 * Caches a pooled GameObject's Transform and tk2dSprite component once, so item code reaches them
 * without repeated lookups.
 */
using UnityEngine;

namespace Assets.Scripts.Model
{
    public class ItemView
    {
        public readonly GameObject GameObject;
        public readonly Transform Transform;
        public readonly tk2dSprite Sprite;

        public ItemView(GameObject gameObject)
        {
            GameObject = gameObject;
            Transform = gameObject.transform;
            Sprite = gameObject.GetComponent<tk2dSprite>();
        }
    }
}
