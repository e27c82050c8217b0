using UnityEngine;
using QuaroRio.Audio;

namespace QuaroRio.Application.Entities
{
    /// <summary>
    /// The ball. It moves itself along Y: gravity pulls it, a release on a plate bounces it up and
    /// a held pointer drives it down through the plates. The arch it meets on a plate is the one
    /// facing the ball's bearing around the tower.
    /// </summary>
    public class Character : Entity
    {
        [Header("Character audio references")]
        public Audio audio;
        [System.Serializable]
        public struct Audio
        {
            public AudioSource jump;
        }

        /// <summary>
        /// Set by Generators.Plate.Reset from remote config before it calls Reset.
        /// </summary>
        [Header("Character settings")]
        public float gravity;
        public float velocity;
        public float velocityDown;
        public float timeBoost;
        public float characterSize;
        public float startDrag;
        public float finalDrag;
        public int plateToBoost;

        /// <summary>
        /// The last plate broken, written by Plate.BreakOut.
        /// </summary>
        [HideInInspector]
        public Plate plate;

        /// <summary>
        /// current is the plate the ball last landed on; row counts plates broken since the last
        /// bounce and boost is the boost time left.
        /// </summary>
        protected Plate current;
        protected float speed;
        protected float boost;
        protected int row;
        protected bool move;
        protected bool pause;

        /// <summary>
        /// The ball is a unit sphere scaled to characterSize.
        /// </summary>
        public virtual void Reset()
        {
            this.SetScale(characterSize);

            speed = 0;
            boost = 0;
            row = 0;
        }

        public virtual Plate GetPlate()
        {
            return current;
        }

        /// <summary>
        /// Every plate broken scores and fills the level progress; plateToBoost of them in a row,
        /// outside a boost, give timeBoost seconds in which black arches break too.
        /// </summary>
        public virtual void OnScore()
        {
            controller.counter.OnScore();
            controller.counter.OnProgress();
            controller.controllers.mission.OnScore();

            if (boost <= 0 && ++row >= plateToBoost)
            {
                row = 0;
                boost = timeBoost;
                controller.controllers.mission.OnBoost();
            }
        }

        /// <summary>
        /// Cuts the jump sound still playing when sound has just been switched off.
        /// </summary>
        public virtual void ChangeSoundState()
        {
            if (Sound.state == Sound.State.OFF)
            {
                Sound.Stop(audio.jump);
            }
        }

        /// <summary>
        /// A new run: the ball, destroyed when a run is left, is created again at the top of the
        /// tower, where the camera rig also starts.
        /// </summary>
        public virtual void OnGame()
        {
            Create();
            Reset();
            this.SetPositionY(0);
            move = true;
        }

        /// <summary>
        /// Runs after OnGame when a revive resumes the run: the ball bounces off the plate it was
        /// lost on.
        /// </summary>
        public virtual void OnContinual()
        {
            this.SetPositionY(current.GetPositionY() + characterSize * 0.5f);
            speed = velocity;
        }

        public virtual void OnRevive() { }
        public virtual void OnStore() { }
        public virtual void OnRent() { }
        public virtual void OnMore() { }
        public virtual void OnWheel() { }
        public virtual void OnCapture() { }
        public virtual void OnPromotion() { }

        public virtual void OnLose()
        {
            move = false;
        }

        public virtual void Pause()
        {
            pause = true;
        }

        public virtual void Resume()
        {
            pause = false;
        }

        /// <summary>
        /// The game screen's pair, run with the environment's Pause and Resume.
        /// </summary>
        public virtual void OnPause()
        {
            Pause();
        }

        public virtual void OnResume()
        {
            Resume();
        }

        public virtual void UpdateMenu() { }
        public virtual void UpdatePrepare() { }

        public virtual void UpdateGame()
        {
            if (!move || pause)
            {
                return;
            }

            float time = Time.deltaTime;
            float radius = characterSize * 0.5f;
            float y = this.GetPositionY();

            boost -= time;
            speed = controller.control.pointerDown ? velocityDown : speed + gravity * time;

            float next = y + speed * time;

            // Only the nearest plate below that is not broken is tested: it is reached when the
            // step would take the bottom of the ball through its height.
            Plate below = speed < 0 ? GetPlateBelow(y - radius) : null;
            if (below != null && next - radius <= below.GetPositionY())
            {
                Arch arch = GetArch(below);
                if (arch != null)
                {
                    current = below;
                    if (below.CompareTag("Finish") || arch.CompareTag("Finish"))
                    {
                        OnStage(below);
                    }
                    else if (!controller.control.pointerDown)
                    {
                        next = below.GetPositionY() + radius;
                        OnJump(arch, next);
                    }
                    else if (arch.CompareTag("Fail") && boost <= 0)
                    {
                        next = below.GetPositionY() + radius;
                        speed = 0;
                        controller.environment.OnLose();
                    }
                    else
                    {
                        below.BreakOut();
                    }
                }
            }

            this.SetPositionY(next);

            // The camera rig follows the ball down, never back up with a bounce.
            if (next < controller.cameras.parent.GetPositionY())
            {
                controller.cameras.parent.SetPositionY(next);
            }
        }

        public virtual void UpdateFinish() { }
        public virtual void UpdateRevive() { }
        public virtual void UpdateStore() { }
        public virtual void UpdateRent() { }
        public virtual void UpdateMore() { }
        public virtual void UpdateWheel() { }
        public virtual void UpdateCapture() { }
        public virtual void UpdatePromotion() { }

        /// <summary>
        /// The highest created plate of the tower not yet broken whose height is at or below the
        /// given one.
        /// </summary>
        protected virtual Plate GetPlateBelow(float y)
        {
            Plate result = null;

            foreach (Transform child in controller.environment.parent.transform)
            {
                Plate found = child.GetComponent<Plate>();
                if (found && found.states.create && !found.isBreakOut && found.GetPositionY() <= y + 0.001f && (result == null || found.GetPositionY() > result.GetPositionY()))
                {
                    result = found;
                }
            }

            return result;
        }

        /// <summary>
        /// The active arch of the plate whose world rotation about Y is nearest the bearing of the
        /// ball around the tower axis; null when the plate has no active arch.
        /// </summary>
        protected virtual Arch GetArch(Plate plate)
        {
            Vector3 axis = controller.environment.parent.transform.position;
            float bearing = Mathf.Atan2(transform.position.x - axis.x, transform.position.z - axis.z) * Mathf.Rad2Deg;
            float nearest = float.MaxValue;
            Arch result = null;

            foreach (Arch arch in plate.archList)
            {
                float delta = Mathf.Abs(Mathf.Repeat(arch.transform.eulerAngles.y - bearing + 180, 360) - 180);
                if (arch.isActiveAndEnabled && delta < nearest)
                {
                    nearest = delta;
                    result = arch;
                }
            }

            return result;
        }

        /// <summary>
        /// A bounce: the splash stays on the arch it hit, the second burst plays where the ball
        /// landed.
        /// </summary>
        protected virtual void OnJump(Arch arch, float y)
        {
            speed = velocity;
            row = 0;

            Vector3 point = new Vector3(transform.position.x, y - characterSize * 0.5f, transform.position.z);
            Elements.SkinPool skin = controller.environment.GetCurrentSkin();

            CharacterDecoration1 splash = (CharacterDecoration1)skin.characterDecoration1.Create();
            splash.SetParent(arch, false);
            splash.transform.position = point;
            arch.listCD.Add(splash);
            splash.OnSplash();

            CharacterDecoration2 burst = (CharacterDecoration2)skin.characterDecoration2.Create();
            burst.transform.position = point;
            burst.OnSplash();

            Sound.Play(audio.jump);
            controller.controllers.mission.OnJump();
        }

        /// <summary>
        /// The finish plate ends the level: it shatters, the passed level is shown, then the stage
        /// counter and the level advance and the next level's plates are laid.
        /// </summary>
        protected virtual void OnStage(Plate plate)
        {
            plate.BreakOut();
            controller.screens.game.OnStageFinish();
            controller.counter.OnStageCounter();
            controller.generator.components.plate.OnStage();
            controller.controllers.store.CheckSkinUnlock();
        }
    }
}
