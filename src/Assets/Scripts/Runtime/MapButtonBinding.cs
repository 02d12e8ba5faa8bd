/*
 * Finds the parts of one level-select button by child name. The label is the first UILabel
 * anywhere below it, while the three stars and the lock sprite come from its direct children.
 */
using UnityEngine;

namespace Assets.Scripts.Runtime
{
    public class MapButtonBinding
    {
        public readonly GameObject GameObject;
        public readonly UILabel Label;
        public readonly GameObject Star1;
        public readonly GameObject Star2;
        public readonly GameObject Star3;
        public readonly GameObject SpriteLock;

        public MapButtonBinding(GameObject gameObject)
        {
            GameObject = gameObject;
            Label = gameObject.GetComponentInChildren<UILabel>();
            for (var i = 0; i < gameObject.transform.childCount; i++)
            {
                var child = gameObject.transform.GetChild(i);
                // Only direct children are scanned, and names must match exactly. A missing or
                // renamed child leaves its field null, and with duplicate names the last match
                // wins.
                switch (child.name)
                {
                    case "Star 1":
                        Star1 = child.gameObject;
                        break;
                    case "Star 2":
                        Star2 = child.gameObject;
                        break;
                    case "Star 3":
                        Star3 = child.gameObject;
                        break;
                    case "Lock":
                        SpriteLock = child.gameObject;
                        break;
                }
            }
        }
    }
}
