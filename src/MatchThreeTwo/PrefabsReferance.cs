/*
 * Holds the piece prefabs assigned in the scene and exposes them through a static instance set in
 * Awake, so other code can spawn any kind of board piece without keeping its own references.
 */
using UnityEngine;

namespace MatchThreeTwo
{
    public class PrefabsReferance : MonoBehaviour
    {

        /// <summary>
        /// Set in Awake. If the scene has more than one of these components, the last one to wake
        /// is kept, and any code reading it before that Awake sees null.
        /// </summary>
        public static PrefabsReferance instance;

        /// <summary>
        /// Each field is a prefab reference filled in the inspector; a field that is not assigned
        /// stays null and spawning from it fails.
        /// </summary>
        public GameObject NormalCube;


        public GameObject Missle;
        public GameObject Bomb;
        public GameObject ColorDestroy;
        public GameObject ColorSwitch;

        public GameObject Bubble;
        public GameObject Box;
        public GameObject FrontIce;
        public GameObject Jail;
        public GameObject Spreading;


        public GameObject Toy;
        public GameObject LegoWhite;
        public GameObject LegoColor;

        public GameObject ChangeColorCube;

        public GameObject JarAllColor;
        public GameObject JarColor;

        public GameObject CubeMissle;
        public GameObject CubeBomb;

        public GameObject BossCharacterA;
        public GameObject BossBottlesColor;

        public GameObject BubbleMachine;
        public GameObject IceMachine;
        public GameObject DiamondVault;
        public GameObject BirdClockHouse;

        public GameObject SoapA;
        public GameObject SoapB;

        public GameObject ToasterAllColors;
        public GameObject ToasterColor;

        public GameObject RabitHat;
        public GameObject BoostCrate;

        public GameObject PengiunIce;
        public GameObject MovingPig;

        public GameObject ToyMachine;
        public GameObject ChickEgg;
        public GameObject MoneyVault;

        public GameObject CrystalBall;
        public GameObject Ball;
        public GameObject BallMachine;
        public GameObject Duck;
        public GameObject ChocolateEgg;
        public GameObject ChocolateEggMachine;

        public GameObject BombCrate;
        public GameObject Shavshevet;
        public GameObject Helicopter;
        public GameObject Spaceship;
        public GameObject ColorBottle;
        public GameObject BossCharacterB;
        public GameObject PinkCandy;
        public GameObject Clam;
        public GameObject OrangeJar;
        public GameObject BalloonMachine;

        public GameObject Balloon;
        public GameObject Kiwi;
        public GameObject Mole;
        public GameObject ColorBox;
        public GameObject BirdHeartHouse;
        public GameObject Lightbulb;
        public GameObject Jelly;
        public GameObject Rocketship;
        public GameObject Cans;
        public GameObject Bowling;
        public GameObject ColorRings;
        public GameObject Squide;
        public GameObject Chains;
        public GameObject Wall2;
        public GameObject Wall3;
        public GameObject JarLineBoxes;
        public GameObject LightWall;
        public GameObject Rails;

        /// <summary>
        /// Awake runs before any Start in the loaded scene, so code that reads instance from Start
        /// onward finds it set.
        /// </summary>
        void Awake()
        {
            instance = this;

        }

    }

}
