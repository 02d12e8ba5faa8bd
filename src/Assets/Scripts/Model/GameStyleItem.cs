/*
 * Serializable record of the look and sounds for one item, with its style, group, effect and prop;
 * Scale starts at 1 and Color at white when not set.
 */
using System;
using GameModel;
using UnityEngine;

namespace Assets.Scripts.Model
{
    [Serializable]
    public class GameStyleItem
    {
        public GameStyle GameStyle;
        public int GroupId;
        public EffectType EffectType;
        public PropType PropType;
        public string Sprite;
        public string Background;
        public float Scale = 1f;
        public Color Color = Color.white;
        public string AnimationIdle;
        public string AnimationExplode;
        public string AnimationBlock;
        public string SoundExplode;
        public string SoundBlock;
    }
}
