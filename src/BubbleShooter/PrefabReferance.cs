/*
 * Keeps scene-assigned references to the prefab of every play object kind and exposes them through
 * a static instance. Logic classes such as ToggleLogic, WindFanLogic and WoodLogic create their UI
 * by calling Instantiate on one of these fields. Awake assigns the instance, so it has to run
 * before any CreatePlayObjectUI call reads PrefabReferance.instance.
 */
using UnityEngine;

namespace BubbleShooter
{
    // Let's use this class to reference all prefabs. (Instead of resources)
    public class PrefabReferance : MonoBehaviour
    {
        public GameObject NORMAL_BUBBLE;

        public GameObject FIREBALL;
        public GameObject BOMB;
        public GameObject MINI_BOMB;
        public GameObject MULTI_COLOR_BOMB;
        public GameObject ROCKETS;

        public GameObject WOOD;
        public GameObject ICE;

        public GameObject CHANGE_COLOR;

        public GameObject SPIKE;
        public GameObject BOUNCER;

        public GameObject FOAM;

        public GameObject WIND_FAN;
        public GameObject WIND_FAN_WIND;

        public GameObject CHAIN_AND_LOCK;

        public GameObject TOGGLE;
        public GameObject CLOUD;

        public GameObject EARTH;
        public GameObject BALLOON;
        public GameObject DEATH;
        public GameObject SPIKE_TOGGLE;
        public GameObject GLASS;
        public GameObject BRICKS;
        public GameObject GHOST;

        public GameObject CHAIN_REACTION;

        public GameObject SPINNER_BIG_CENTER;
        public GameObject SPINNER_BIG_EDGE;
        public GameObject SPINNER_SMALL;
        public GameObject CONVEYOR_BALT;
        public GameObject SPACESHIP;
        public GameObject BAT;

        public GameObject ICE_MACHINE;
        public GameObject ICE_FRONT;

        public GameObject EARTH_BOMB;

        public GameObject JELLY;

        public GameObject RESCUE;

        /// <summary>
        /// Assigned in Awake; if more than one component exists, the one whose Awake runs last is
        /// the one used.
        /// </summary>
        public static PrefabReferance instance;

        void Awake()
        {
            instance = this;
        }
    }
}
