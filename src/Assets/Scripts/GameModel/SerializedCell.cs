/*
 * Plain serializable record of one cell: its group, effect and props.
 */
using System;

namespace GameModel
{
    [Serializable]
    public class SerializedCell
    {
        public int GroupId;
        public EffectType EffectType;
        public PropType PropType;
    }
}
