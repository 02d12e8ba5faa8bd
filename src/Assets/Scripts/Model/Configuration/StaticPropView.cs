/*
 * Wraps a pooled prop object and finds its children named exactly "Front" and "Back", taking the
 * tk2dSprite of each. If either is missing it only logs a warning, and the matching field stays
 * null.
 */
using UnityEngine;

namespace Assets.Scripts.Model
{
    public class StaticPropView
    {
        public readonly GameObject GameObject;
        public readonly Transform Transform;
        public readonly tk2dSprite FrontSprite;
        public readonly tk2dSprite BackSprite;

        public StaticPropView(GameObject gameObject)
        {
            GameObject = gameObject;
            Transform = gameObject.transform;
            // Only direct children are searched; if a name repeats, the last match wins.
            for (int t = 0; t < Transform.childCount; t++)
            {
                Transform child = Transform.GetChild(t);
                if (child.name.Equals("Front"))
                {
                    FrontSprite = child.GetComponent<tk2dSprite>();
                }
                else if (child.name.Equals("Back"))
                {
                    BackSprite = child.GetComponent<tk2dSprite>();
                }
            }

            if (FrontSprite == null || BackSprite == null)
            {
                Debug.LogWarning("FrontSprite == null || BackSprite == null");
            }
        }
    }
}
