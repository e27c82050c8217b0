/*
 * Builds the descending track of plates for a level, adding one plate per Create call while the
 * generator's vertical cursor stays near the character. Reset and OnStage choose the level's
 * segment list from the challenge data and set numberPlate. Create then asks CreatePlatePosition
 * for the plate's timing and type, and CreatePlate for the pooled entity, whose model and turn
 * come from the current segment item. The cursor (position, index, constructAngle) and the segment
 * counters carry over between calls; only Reset and ResetLevel rewind them.
 */
using System;
using System.Collections.Generic;

using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace QuaroRio.Application.Generators
{
    using Math = QuaroRio.Core.Math;
    
    using QuaroRio.Audio;
	using QuaroRio.Application.Entities;
    using QuaroRio.Application.Generators;
    
    using Storage = QuaroRio.Core.Storage.Local;
    using Times = QuaroRio.Misc.Times;

    using Tweener = QuaroRio.Entities.Tweener;

    public class Plate : Components
    {
        [Serializable] public struct LevelSetting
        {
            public List<int> beginCount;
            public List<int> easyCount;
            public List<int> midCount;
            public List<int> hardCount;
        }

        [Serializable] public struct Settings
        {
            public LevelSetting levelSetting;
        }

        [Header("Component settings")]
	    public Settings settings;
        
		/// <summary>
		/// distance is the vertical gap between consecutive plates and also scales plate speed;
		/// Reset overwrites it from the plate_distance parameter, which defaults to 5.5.
		/// </summary>
		[Header("Games settings")]
		public float distance;
        [HideInInspector]
        public float totalTime;
		[HideInInspector]
		public float timeStep;
		[HideInInspector]
		private float timeInterval;
        /// <summary>
        /// Set from the segment's totalCount: indexes 0 to numberPlate - 1 are track plates and
        /// index numberPlate is the finish plate, so a level spans numberPlate + 1 plates.
        /// </summary>
        public int numberPlate;
        public int levelIndex;
        [HideInInspector]
        public GameMode gameMode;
        public bool useNewLevelDesign;
		
		public int index;
        protected bool decorations;
        
        private bool firstPlatform = true;
        public PlatePosition currentPosition;
        private PlatePosition lastPosition;
        private float constructAngle;
        private int num = 0;
        public int stage;

        private LevelSegment currentLevelSegment;
        public int levelMapIndex;

        /// <summary>
        /// segmentIndex selects the current segment item and segmentIndexCount counts the plates
        /// that item has produced so far.
        /// </summary>
        private int lastIndex;
        private  int segmentIndex;
        private  int segmentIndexCount;

		/// <summary>
		/// Reads the current index before Create advances it, so the record and CreatePlate
		/// describe the same plate. For example, distance 5.5 with a 120 bpm song gives a speed of
		/// 5.5 * 120 / 60 = 11.
		/// </summary>
		public PlatePosition CreatePlatePosition()
		{
			PlatePosition position = new PlatePosition();
			
            position.time = this.totalTime; 
            position.duration = this.timeStep;
			
			this.timeInterval += this.timeStep;
            this.totalTime +=  this.timeStep;
			   
            if(index >= numberPlate) 
                position.type = PlateType.END_GAME;
            else
                position.type = PlateType.TRACK;
                
            position.distance = this.distance;
            position.speed =  position.distance * GetCurrentLevel().bpm / 60f;

            lastPosition = position;

			return (position);   
        }

        public void SwitchEndlessMode()
        {
            gameMode = GameMode.ENDLESS;
        }
        
        public SongData GetCurrentLevel()
        {
            return controller.controllers.songs.GetCurrentLevel();
        }

        public void SetCurrentPosition(PlatePosition p)
        {
            currentPosition = p;
        }

        /// <summary>
        /// Rewinds only currentPosition and the game mode; the generator cursor and segment
        /// counters keep their values.
        /// </summary>
        public virtual void ResetToFirst()
        {
            var level = GetCurrentLevel();
            
            currentPosition.position = Vector3.zero;
            currentPosition.distance = distance;
            currentPosition.index = 1;

            gameMode = GameMode.NONE;

            controller.environment.UpdateIndexes();
        }

        protected void Start()
        {
        }

        /// <summary>
        /// ResetLevel has to run before ResetLevelProgress because it sets numberPlate, which the
        /// progress reset receives.
        /// </summary>
        public void OnStage()
        {
            controller.counter.OnLevel();
            ResetLevel();
            controller.counter.ResetLevelProgress(numberPlate);
        }
        
        private LevelData GetLevelData()
        {
            return controller.controllers.challenge.GetLevelData();
        }
        
        private LevelSetting GetLevelSetting()
        {
            return settings.levelSetting;
        }
        
        private void ResetLevel()
        {
            lastIndex = 0;
            segmentIndexCount = 0;
            segmentIndex = 0;
            

            // The counter's level goes through Math.Range with the last level index as the upper
            // bound before indexing. An empty level list would make that bound -1.
            levelIndex = Math.Range(controller.counter.values.level, 0, GetLevelData().levels.Count - 1);

            currentLevelSegment = GetLevelData().levels[levelIndex];
            numberPlate = currentLevelSegment.totalCount;
            
            
            // Removes the previous level's plates; children without a Node component are left in
            // place.
            foreach (Transform child in controller.environment.parent.transform)
            {
                var node = child.GetComponent<Node>();
                if (node)
                {
                    node.Destroy();
                }
            }
        }

        /// <summary>
        /// Puts the cursor back at (0, -2, 0) with angle -80, then reloads character physics and
        /// plate spacing from remote parameters, using the listed defaults, before choosing the
        /// level.
        /// </summary>
        public override void Reset()
        {
            base.Reset();

            index = 0;
            
            position.x = 0;
            position.y = -2f;
            position.z = 0;

            constructAngle = -80;
            
            firstPlatform = true;
            stage = 0;
            
            lastIndex = 0;
            segmentIndexCount = 0;
            segmentIndex = 0;

            controller.character.gravity = QuaroRio.Platform.Firebase.Parameters.GetFloat("physic_gravity_", -132f);
            controller.character.velocity = QuaroRio.Platform.Firebase.Parameters.GetFloat("ball_velocity", 54f);
            controller.character.plateToBoost = QuaroRio.Platform.Firebase.Parameters.GetInt("plate_to_boost", 3);
            controller.character.timeBoost = QuaroRio.Platform.Firebase.Parameters.GetFloat("boost_duration",1f);
            controller.character.characterSize = QuaroRio.Platform.Firebase.Parameters.GetFloat("character_size", 2.5f);
            controller.character.velocityDown = -QuaroRio.Platform.Firebase.Parameters.GetFloat("velocity_down", 50f);
            controller.character.Reset();
            
            distance = QuaroRio.Platform.Firebase.Parameters.GetFloat("plate_distance", 5.5f);
            controller.character.startDrag = QuaroRio.Platform.Firebase.Parameters.GetFloat("start_darg", 0);
            controller.character.finalDrag = QuaroRio.Platform.Firebase.Parameters.GetFloat("final_darg", 0);

            controller.counter.StageCountMax = QuaroRio.Platform.Firebase.Parameters.GetInt("stage_count_max", 3);
            controller.counter.UpdateStageCounter();
            
            ResetLevel();
            controller.counter.ResetLevelProgress(numberPlate);
        }
        
        private int GetValue(string key)
        {
            return QuaroRio.Platform.Firebase.Parameters.GetInt(key, 0);
        }

        private QuaroRio.Application.Entities.Plate CreatePlate()
        {
            var levelType = currentLevelSegment.segmentItems[segmentIndex];
            // Walks through the segment items by their counts. With counts [3, 2], plates 1 to 3
            // use item 0; the fourth plate raises the counter to 4, which exceeds 3, so the
            // counter restarts at 1 and item 1 is used.
            segmentIndexCount++;
            if (segmentIndexCount > levelType.count)
            {
                segmentIndexCount = 1;
                segmentIndex++;
                segmentIndex = Math.Range(segmentIndex , 0 ,currentLevelSegment.segmentItems.Count-1);

                levelType = currentLevelSegment.segmentItems[segmentIndex];
            }
            
            
            
            QuaroRio.Application.Entities.Plate plate;
            // On the last index only a finish plate is created.
            if (index == numberPlate)
            {
                plate = (QuaroRio.Application.Entities.Plate) controller.environment.GetCurrentSkin().plateFinish.GetRandomPool(0).Create();
            }
            else plate = (QuaroRio.Application.Entities.Plate) controller.environment.GetCurrentSkin().plateBegin.GetPool(levelType.ids.Random()).Create();
            // With no fixed rotate, the turn is 80 to 119 degrees in either direction.
            // Random.Range(-5, 5) yields -5 to 4, and Mathf.Sign returns -1 for the five negative
            // values and 1 for 0 to 4.
            if(levelType.rotate == 0)
                constructAngle -= Mathf.Sign(UnityEngine.Random.Range(-5,5)) * UnityEngine.Random.Range(80, 120);
            else
            {
                constructAngle -= levelType.rotate;
            }

            plate.SetRotationY(constructAngle);
            
            plate.SetIndex(index);
            plate.passed = false;
            
            return plate;
        }

        /// <summary>
        /// Compares the cursor height with the character's height measured relative to the
        /// environment parent; Create does nothing while this is false.
        /// </summary>
        public override bool State()
        {
            return active && Math.Abs(position.y - (controller.character.transform.position.y - controller.environment.parent.transform.position.y)) < controller.generator.distance;
        }

        public override void Create()
        {
            if (State())
            {
                PlatePosition data = CreatePlatePosition();
                data.position = position;
                data.index = index;

                QuaroRio.Application.Entities.Plate plate = CreatePlate();
                
                plate.position = data;
                plate.SetPosition(data.position);
                plate.UpdateCollider(controller.control.pointerDown == false);
                
                index++;

                // After the finish plate the index restarts at 0 and the cursor drops 80 gaps,
                // which is 440 units at the default distance of 5.5.
                if (data.type == PlateType.END_GAME)
                {
                    index = 0;
                    position.y -= 80f * distance;
                }
                else position.y -= distance;
            }
        }
    }

    
}
