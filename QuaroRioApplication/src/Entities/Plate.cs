/*
 * Runs one plate of arches in the tower. When started it collects its Arch children and any
 * Animator or DOTweenAnimation, and each creation reparents it under the environment parent,
 * clears its flags, and re-creates and reparents its arches. Every LateUpdate breaks the plate out
 * once the character drops more than one unit below it, which scores and hands the plate to the
 * character. Breaking swaps each arch for a pooled broken piece from the current skin, spawns an
 * effect, and destroys the plate after 0.2 seconds. Arch colliders are off while the pointer is
 * held and on otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using QuaroRio.Application.Misc;

namespace QuaroRio.Application.Entities
{
    public class Plate : Element
    {
        [Header("Plate references")]
        public PlatePosition position;
        protected double speed;
        public int index;
        public bool passed;
        /// <summary>
        /// BreakOut sets this together with isDestroy and OnCreate clears both, so a plate breaks
        /// out at most once per creation.
        /// </summary>
        public bool isBreakOut;
        public bool isDestroy;
        public bool isTouch;
        public Animator animator;
        DOTweenAnimation dOTweenAnimation;

        [HideInInspector]
        public List<Arch> archList = new List<Arch>();

        public Plate() { }
        protected override void OnCreate()
        {
            base.OnCreate();

            this.SetParent(controller.environment.parent, false);
            UpdateTexture();
            // If nothing moves the plate before its next LateUpdate, a height of 1000 breaks it
            // out unless the character is above 999 or the plate is tagged Finish.
            this.SetPositionY(1000);
            passed = false;
            isBreakOut = false;
            isDestroy = false;

            // The arches are re-created and reparented on every creation because breaking the
            // plate destroys them. The back-reference lets each arch reach its plate.
            foreach(Arch arch in archList)
            {
                arch.Create();
                arch.plate = this;
                arch.Reset();
                arch.SetParent(this, false);
            }

            StopAnimation();
        }
        protected override void OnStart()
        {
            base.OnStart();

            archList.Clear();
            // Enumerating a Transform yields only its direct children.
            foreach (Transform child in transform)
            {
                Arch arch = child.GetComponent<Arch>();
                if (arch)
                {
                    archList.Add(arch);
                }
            }

            if (GetComponent<Animator>())
            {
                animator = GetComponent<Animator>();
            }

            if (GetComponent<DOTweenAnimation>())
            {
                dOTweenAnimation = GetComponent<DOTweenAnimation>();
            }

            // The plate starts still, and StartAnimation must be called to run its animation.
            StopAnimation();
        }

        public void UpdateColor(Color color)
        {

        }

        public void StartAnimation()
        {
            // Both components are optional, so either toggle is skipped when absent.
            if (animator)
            {
                animator.enabled = true;
            }

            if (dOTweenAnimation)
            {
                dOTweenAnimation.DOPlay();
            }
        }

        public void StopAnimation()
        {
            if (animator)
            {
                animator.enabled = false;
            }

            if (dOTweenAnimation)
            {
                dOTweenAnimation.DOPause();
            }
        }

        protected override void OnDestroy()
        {
            // The plate is detached before the base destroy, so it stops following the environment
            // parent.
            this.SetParent(null, false);
            StopAnimation();
            this.SetPositionY(100);
            base.OnDestroy();
        }

        public virtual void SetSpeed(double speed)
        {
            this.speed = speed;
        }

        public virtual double GetSpeed()
        {
            return speed;
        }

        public virtual void SetIndex(int index)
        {
            this.index = index;
        }

        public virtual int GetIndex()
        {
            return index;
        }

        /// <summary>
        /// This is empty here. OnCreate calls it, so an override runs at every creation.
        /// </summary>
        public virtual void UpdateTexture()
        {

        }

        protected override void LateUpdate()
        {
            // Example: with the character at Y 5, a plate at Y 6.5 exceeds 6 and breaks out. A
            // plate tagged Finish never breaks out here.
            if (!isBreakOut && !CompareTag("Finish") && this.GetPositionY() > controller.character.GetPositionY() + 1)
            {
                BreakOut();
            }

            // This runs every frame, so the colliders follow the pointer state with no delay.
            if (controller.control.pointerDown)
            {
                UpdateCollider(false);
            }
            else
            {
                UpdateCollider(true);
            }
        }

        public void BreakOut()
        {
            if (!isBreakOut)
            {
                // StartCoroutine runs the body up to its first yield at once, so the arches are
                // shattered before the flags are set.
                StartCoroutine(brokenPlateCoroutine());
                isBreakOut = true;
                isDestroy = true;

                if (!CompareTag("Finish"))
                {
                    controller.character.OnScore();
                }

                // This records the most recently broken plate on the character.
                controller.character.plate = this;
            }
        }

        IEnumerator brokenPlateCoroutine()
        {
            float time = 0;
            // This is the same list object, not a copy.
            List<Arch> objectList = archList;

            StopAnimation();

            foreach (Arch arch in objectList)
            {
                arch.DisableColliders();
                arch.Destroy();

                // Indexes outside 0 to 7 fall back to broken pool 0. For example, -1 and 9 both
                // use pool 0.
                if (arch.brokeIndex < 0 || arch.brokeIndex > 7)
                {
                    arch.brokeIndex = 0;
                }

                ArchBroken archBroken = (ArchBroken)controller.environment.GetCurrentSkin().archBrokenPool.GetPool(arch.brokeIndex).Create();
                // Adding the environment parent's rotation keeps the piece aligned once it is
                // unparented below.
                archBroken.SetRotation(arch.GetRotation() + controller.environment.parent.GetRotation());
                archBroken.SetPositionY(this.GetPositionY());
                archBroken.SetParent(null, false);
                archBroken.SetTexture(arch.meshRenderer.material.mainTexture);
                archBroken.OnBroken();
            }

            var skinPool = controller.environment.GetCurrentSkin();
            var effect = (CharacterDecoration3)skinPool.characterDecoration3.Create();
            effect.SetPositionY(this.GetPositionY());
            effect.OnBroken();

            // Elapsed frame time is summed until it reaches 0.2 seconds, and then the plate is
            // destroyed.
            while (time < 0.2f)
            {
                time += Time.deltaTime;
                yield return null;
            }

            Destroy();
        }

        /// <summary>
        /// Detaches the arches and, for one second, throws them backward and down while spinning
        /// them, then destroys the plate.
        /// </summary>
        IEnumerator destroyPlateCoroutine()
        {
            float speed = 0f;
            float time = 0.0f;
            List<Arch> objectList = archList;

            StopAnimation();

            foreach (Arch arch in objectList)
            {
                arch.DisableColliders();
                arch.transform.parent = null;
            }

            while(time < 1)
            {
                time += Time.deltaTime;
                // With gravity.y at -9.81, speed drops by about 19.6 each second, so the fall
                // accelerates.
                speed += Time.deltaTime * Physics.gravity.y * 2;

                foreach (Arch arch in objectList)
                {
                    // Each arch moves 50 units per second opposite its own forward axis, and only
                    // the x and z of that move are used.
                    Vector3 forward = -arch.transform.forward * Time.deltaTime * 50f;
                    arch.transform.position += new Vector3(forward.x, speed * Time.deltaTime, forward.z);
                    arch.transform.Rotate(90f * Time.deltaTime, 0f, 20f * Time.deltaTime);
                }

                yield return null;
            }

            Destroy();
        }

        /// <summary>
        /// Refreshes the texture of each active Normal arch here, but only when the given plate has
        /// at least one Normal-tagged arch. The break stops after the first match, so each arch
        /// updates once.
        /// </summary>
        public void UpdateTexture(Plate plate)
        {
            foreach (Arch arch in archList)
            {
                if (arch.isActiveAndEnabled && arch.CompareTag("Normal"))
                {
                    if (plate.archList.Count > 0)
                    {
                        foreach (Arch other in plate.archList)
                        {
                            if (other.CompareTag("Normal"))
                            {
                                arch.UpdateTexture();
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only active arches tagged Normal that have a mesh collider are switched.
        /// </summary>
        public void UpdateCollider(bool enabled)
        {
            foreach (Arch arch in archList)
            {
                if (arch.isActiveAndEnabled && arch.CompareTag("Normal"))
                {
                    if (arch.meshCollider)
                    {
                        arch.meshCollider.enabled = enabled;
                    }
                }
            }
        }
    }
}
