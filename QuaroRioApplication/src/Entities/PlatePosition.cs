/*
 * Plain data record of a plate's position, type, timing, index, score, distance and speed;
 * Serializable lets Unity store and edit it inside other objects.
 */
using UnityEngine;
using System;

namespace QuaroRio.Application.Entities {
    [Serializable]
    public class PlatePosition {
#pragma warning disable 0649 
        public Vector3 position;
        public PlateType type;
        public float time;
        public int index;
        public float duration;
        public int score;
        public float distance;
        public float speed;
    }
}
