/*
 * Holds prefab references as public serialized fields on one scene component and exposes that
 * component through a static instance set in Awake, so other code can reach a prefab by field name
 * without keeping its own reference. Nothing here spawns or checks the prefabs: callers read a
 * field and instantiate from it.
 */
using UnityEngine;

namespace BlockBlastTwo
{
	public class PrefabsReferance : MonoBehaviour
	{

		/// <summary>
		/// The last Awake to run wins. If two of these components exist, the later one replaces the
		/// reference, and code that reads it before any Awake has run sees null.
		/// </summary>
		public static PrefabsReferance instance;

		/// <summary>
		/// Each GameObject field is filled in the Inspector. A field left empty stays null, and the
		/// code reading it must cope with that.
		/// </summary>
		public GameObject NormalCube;


		public GameObject Missle;
		public GameObject Bomb;
		public GameObject ColorDestroy;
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



		#region Default Code

		void Awake()
		{

			instance = this;
		}

		#endregion
	}
}
