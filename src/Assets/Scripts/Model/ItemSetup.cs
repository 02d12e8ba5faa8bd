/*
 * Unity component whose inspector fields supply the style arrays and the prefabs for items,
 * effects and static and dynamic props.
 */
using UnityEngine;

namespace Assets.Scripts.Model
{
    public class ItemSetup : MonoBehaviour
    {
        public GameStyleSpecific[] GameStyles;
        public GameStyleItem[] Items;
        public GameStyleItem[] Effects;
        public GameStyleItem[] Props;
        public GameObject ItemPrefab;
        public GameObject EffectPrefab;
        public GameObject StaticPropPrefab;
        public GameObject DynamicPropPrefab;
    }
}
