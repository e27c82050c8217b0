/*
 * Adds a public Controller field, filled in from outside, through which subclasses reach
 * controller.environment.
 */
using QuaroRio.Core;
using UnityEngine;
 
namespace QuaroRio.Application.Entities {
    public class Entity : Node {
#pragma warning disable 0649
        [Header("Entity references")]
        public Controller controller;
#pragma warning restore 0649
    }
}
