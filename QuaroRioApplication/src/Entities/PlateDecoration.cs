/*
 * Keeps a decoration's Arch children in step with its own lifecycle. It collects them from its
 * direct children when started, and on each creation it creates, resets and reparents them. Unlike
 * Plate, it looks up the Animator on every toggle instead of caching it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuaroRio.Application.Entities
{
    public class PlateDecoration : Entity
    {
        [HideInInspector]
        public List<Arch> archList = new List<Arch>();
        public PlateDecoration() { }

        protected override void OnStart()
        {
            base.OnStart();

            // Only direct children that carry an Arch are collected.
            archList.Clear();
            foreach (Transform child in transform)
            {
                Arch arch = child.GetComponent<Arch>();
                if (arch)
                {
                    archList.Add(arch);
                }
            }
        }

        protected override void OnCreate()
        {
            base.OnCreate();

            foreach (Arch arch in archList)
            {
                // The arches are reparented on every creation so they belong to this decoration
                // again after reuse.
                arch.Create();
                arch.Reset();
                arch.SetParent(this, false);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public void UpdateColor(Color color)
        {

        }

        public void EnableAnimation()
        {
            if (GetComponent<Animator>())
            {
                GetComponent<Animator>().enabled = true;
            }
        }

        public void DisableAnimation()
        {
            if (GetComponent<Animator>())
            {
                GetComponent<Animator>().enabled = false;
            }
        }
    }
}
