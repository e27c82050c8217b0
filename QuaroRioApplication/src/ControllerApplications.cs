using QuaroRio.Application.Entities;
using UnityEngine;

namespace QuaroRio.Application
{
    /// <summary>
    /// The other applications the promotion button advertises; each request picks one at random.
    /// </summary>
    public class ControllerApplications : Entity
    {
        /// <summary>
        /// bundle is the store id and also the Resources path of the icon sprite; id is the
        /// numeric id other stores use.
        /// </summary>
        [System.Serializable]
        public struct Info
        {
            public string id;
            public string name;
            public string bundle;
        }

        [Header("ControllerApplications settings")]
        public Info[] applications;

        public virtual Info GetApplication()
        {
            return applications[Math.Random(0, applications.Length - 1)];
        }
    }
}
