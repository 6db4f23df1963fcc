/*
 * Owns the two player bubbles, a shooting ball at ShootingBallPos and a waiting ball at
 * WaitingBallPos, plus the dotted aim path. Create builds the waiting ball first and then promotes
 * it, because CreateShootingBall takes the current waiting ball and creates a new one behind it.
 * Switching swaps the two references after an arc animation, and a boost replaces the shooting
 * ball in place. Each of these sets ShootingBallChanged, which ShowBallPath reads to resample the
 * path color from the shooting ball's sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BubbleShooter
{
    public class PlayerHandler : MonoBehaviour {

        public static PlayerHandler instance;

        public Transform Cannon;

        public Transform ShootingBallPos;
        public Transform WaitingBallPos;

        public List<BallPathScript> BallPathObjects = new List<BallPathScript>();
		public BallBaseLogic WaitingBall;
		public BallBaseLogic ShootingBall;
		public const float WaitingBallSize = 0.8f;

        public GameObject BallTrail;

        public Transform BallPathParent;
        public GameObject BallPathPrefab;

        /// <summary>
        /// True for the length of SwitchBallC; SwitchBallOnClick refuses to start another switch
        /// meanwhile.
        /// </summary>
        public bool IsSwitchingBall;
        /// <summary>
        /// Set by OnBoostUseClicked and cleared only by OnBoostFired; while set, switching is
        /// refused.
        /// </summary>
        public bool IsBoostActive;
        public int IsSuperAim; //A boosts that checks if outside guide should be hidden

        Color CurrentPathColor;

        /// <summary>
        /// Consumed and cleared by SetColorPath on the next ShowBallPath call.
        /// </summary>
        bool ShootingBallChanged;
        public GameObject SwitchBallFinger;

        /// <summary>
        /// Integer value of the previous waiting ball's color; it is 0 before the first ball.
        /// </summary>
        int lastColor;

        void Awake()
        {
            instance = this;
        }

        public void CreateShootingPos()
        {
            // Only y changes: the cannon is placed at the banner's top in world space.
            Cannon.transform.position = new Vector3(Cannon.transform.position.x, AdmobAdsImp.BannerWorldTopY(), Cannon.transform.position.z);
        }

        public void Create()
        {
            CreateWaitingBall();
            CreateShootingBall();
        }

		public void OnBoostUseClicked(BallBaseLogic.BallObjectType type)
		{
			OnBoostSet ();
			StartCoroutine (ChangeBallToBoost (type));

			ShootingBallChanged = true;
		}

        IEnumerator ChangeBallToBoost(BallBaseLogic.BallObjectType type)
        {
            float animationTime = 0.2f;

            //We don't want to change the position of the ball so keep a cached bubble position
            Vector3 bubblePosition = ShootingBall.GetUI().transform.position;

            // The old ball is destroyed before the new one is created, and the cached position
            // carries over.
            ShootingBall.ForceDestroy(true, true);

            //Create the new ball
            ShootingBall = GameGrid.CommonCreateBall(type, BallBaseLogic.BallObjectColor.NON);
			//Set on bubbles pos
            ShootingBall.GetUI().transform.position = bubblePosition;
			
			ShootingBall.GetUI().GetComponent<CircleCollider2D>().enabled = false;
			GameGui.instance.SetShootingBallBackColor ();

            #region Change on start
            float startTime = Time.time;
            float normalizeTime = 0;

            Vector3 scaleSource = ShootingBall.GetUI().transform.localScale;
            // The ball pulses to 1.2 times its scale over 0.2 s, then back over another 0.2 s;
            // e.g. 1 → 1.2 → 1.
            Vector3 scaleTarget = scaleSource * 1.2f;

            while (normalizeTime < 1)
            {
                normalizeTime = (Time.time - startTime) / animationTime;
                normalizeTime = normalizeTime > 1 ? 1 : normalizeTime;

                ShootingBall.GetUI().transform.localScale = Vector3.Lerp(scaleSource, scaleTarget, normalizeTime);

                yield return null;
            }
            #endregion

            #region Change on finish
            startTime = Time.time;
            normalizeTime = 0;

            // The shrink stops early if the ball's UI becomes null, and the final scale reset
            // checks again.
            while (normalizeTime < 1 && ShootingBall.GetUI() != null)
            {
                normalizeTime = (Time.time - startTime) / animationTime;
                normalizeTime = normalizeTime > 1 ? 1 : normalizeTime;

                ShootingBall.GetUI().transform.localScale = Vector3.Lerp(scaleTarget, scaleSource, normalizeTime);

                yield return null;
            }

            if (ShootingBall.GetUI() != null)
                ShootingBall.GetUI().transform.localScale = scaleSource;
            #endregion
        }
	
		void OnBoostSet()
		{
			IsBoostActive = true;
		}
		public void OnBoostFired()
		{
			IsBoostActive = false;
		}

        public void SwitchBallOnClick()
        {
            // Taps are ignored during a switch, after game over or while a boost is armed.
            if (IsSwitchingBall == false && GameHandler.instance.IsGameOver == false && IsBoostActive == false)
            {
                Audio.instance.playSound("SwapBall", 0.05f);
                StartCoroutine(SwitchBallC());

                // Stores 1 under this key after the first switch; the value is not read in this
                // class.
                if (PlayerPrefs.GetInt("SwitchBallFirstTime") == 0)
                {
                    PlayerPrefs.SetInt("SwitchBallFirstTime", 1);
                }
            }
        }

        public IEnumerator SwitchBallC()
        {
            IsSwitchingBall = true;
            Vector3 waitingScale = WaitingBall.GetUI().transform.localScale;
            Vector3 shootingScale = ShootingBall.GetUI().transform.localScale;
            // The arc peaks at 30% of the gap halfway through, since sin(π/2) = 1; balls 2 units
            // apart bend by 0.6.
            float _BendingAmount = Vector3.Distance(WaitingBallPos.position, ShootingBallPos.position) * 0.3f;
            float startTime = Time.time;
            float normalizeTime = 0;
            while (normalizeTime < 1)
            {
                // Time is not clamped here, but Vector3.Lerp clamps its t and the sine uses
                // Clamp01; positions and scales are then snapped after the loop.
                normalizeTime = (Time.time - startTime) / 0.2f;

                Vector3 bendingUp = Vector3.up * _BendingAmount;
                Vector3 bendingDown = Vector3.down * _BendingAmount;

                Vector3 toWaiting = Vector3.Lerp(ShootingBallPos.position, WaitingBallPos.position, normalizeTime);
                Vector3 toShooting = Vector3.Lerp(WaitingBallPos.position, ShootingBallPos.position, normalizeTime);

                // The outgoing shooting ball dips below the straight line, while the waiting ball
                // arcs above it.
                toWaiting.x += bendingDown.x * Mathf.Sin(Mathf.Clamp01(normalizeTime) * Mathf.PI);
                toWaiting.y += bendingDown.y * Mathf.Sin(Mathf.Clamp01(normalizeTime) * Mathf.PI);
                toWaiting.z += bendingDown.z * Mathf.Sin(Mathf.Clamp01(normalizeTime) * Mathf.PI);

                toShooting.x += bendingUp.x * Mathf.Sin(Mathf.Clamp01(normalizeTime) * Mathf.PI);
                toShooting.y += bendingUp.y * Mathf.Sin(Mathf.Clamp01(normalizeTime) * Mathf.PI);
                toShooting.z += bendingUp.z * Mathf.Sin(Mathf.Clamp01(normalizeTime) * Mathf.PI);

                WaitingBall.GetUI().transform.position = toShooting;
                ShootingBall.GetUI().transform.position = toWaiting;

                WaitingBall.GetUI().transform.localScale = Vector3.Lerp(waitingScale, shootingScale, normalizeTime);
                ShootingBall.GetUI().transform.localScale = Vector3.Lerp(shootingScale, waitingScale, normalizeTime);

                yield return null;
            }

            WaitingBall.GetUI().transform.position = ShootingBallPos.position;
            ShootingBall.GetUI().transform.position = WaitingBallPos.position;

            WaitingBall.GetUI().transform.localScale = shootingScale;
            ShootingBall.GetUI().transform.localScale = waitingScale;

            // References are swapped only after the animation, so during it ShootingBall still
            // names the ball heading to the waiting slot.
            BallBaseLogic referanceHolder = ShootingBall;

            ShootingBall = WaitingBall;
            WaitingBall = referanceHolder;
            
            IsSwitchingBall = false;

            ShootingBallChanged = true;
            GameGui.instance.SetShootingBallBackColor();
            GameGui.instance.SetWaitingBallBackColor();
        }

        void CreateWaitingBall()
        {
			// Fallback color used when no visible color is found: the drawn number plus one, cast
			// to the color enum.
			BallBaseLogic.BallObjectColor randomColor = (BallBaseLogic.BallObjectColor)(GameHandler.instance.GetNextNumber(0, GameHandler.instance.MaxColor) + 1);
			List<BallBaseLogic.BallObjectColor> colorsArray = GetRandomColorForBall();
            if (colorsArray.Count > 0)
			{
				randomColor = colorsArray[GameHandler.instance.GetNextNumber(0, colorsArray.Count)];
                // The redraw loop runs only with two or more colors, since a single color equal to
                // lastColor would never end it; with {Red, Blue} and last Red, draws repeat until
                // Blue.
                if (colorsArray.Count >= 2)//make sure more than one color
					while ((int)randomColor == lastColor)
					{
						randomColor = colorsArray[GameHandler.instance.GetNextNumber(0, colorsArray.Count)];
					}
			}
			
            // Updated whichever branch chose the color.
            lastColor = (int)randomColor;
			
            WaitingBall = GameGrid.CommonCreateBall(BallBaseLogic.BallObjectType.NORMAL_BUBBLE, randomColor);
            WaitingBall.GetUI().transform.position = WaitingBallPos.position;
            WaitingBall.GetUI().GetComponent<CircleCollider2D>().enabled = false;
			
            GameGui.instance.SetWaitingBallBackColor();
        }
		
        public void CreateShootingBall()
        {
            // The existing waiting ball is promoted, so a waiting ball must already exist.
            ShootingBall = WaitingBall;
			ShootingBall.GetUI().transform.position = ShootingBallPos.position;
			
            GameGui.instance.SetShootingBallBackColor();
			
            CreateWaitingBall();

            BallsAnimations.instance.AnimateShootinBallCreation();

            ShootingBallChanged = true;
			GameGui.instance.StartCoroutine(GameGui.instance.ShowHideBackShootingBall(true));
        }

        public void ShowBallPath(ShootBallData data)
        {
            // The path color is resampled only after the shooting ball has changed.
            if (ShootingBallChanged)
            {
                SetColorPath();
            }
            for (int i = 0; i < BallPathObjects.Count; i++)
            {
                BallPathObjects[i].gameObject.SetActive(false);
            }
            // After Clear, the Count check below always passes, so each point gets an object from
            // ReferanceHandler.Get; earlier objects are only deactivated.
            BallPathObjects.Clear();
            // Null data just hides the path.
            if (data == null) return;
            for (int i = 0; i < data.PathPoints.Count; i++)
            {
                if (BallPathObjects.Count <= i)
                {
                    GameObject obj = ReferanceHandler.Get(BallPathPrefab);
                    obj.SetActive(true);

                    obj.transform.SetParent(BallPathParent);

                    BallPathObjects.Add(obj.GetComponent<BallPathScript>());
                }

                BallPathObjects[i].transform.position = data.PathPoints[i];
                BallPathObjects[i].sprite.color = CurrentPathColor;

                BallPathObjects[i].SetIndex(i);
            }
        }

        /// <summary>
        /// Returns the distinct colors of color-matchable balls in visible tiles, in first-seen
        /// order. The list is empty when there are none, which sends CreateWaitingBall to its
        /// fallback.
        /// </summary>
        public List<BallBaseLogic.BallObjectColor> GetRandomColorForBall()
        {
            List<BallBaseLogic.BallObjectColor> colorsArray = new List<BallBaseLogic.BallObjectColor>();
            List<Tile> tiles = GameGrid.instance.GetVisableTiles();
            for (int i = 0; i < tiles.Count; i++)
            {
                for (int j=0; j < tiles[i].BallsInTile.Count; j++)
                {
                    if (tiles[i].BallsInTile[j].GetCanBeUsedForColorMatch())
                        if (!colorsArray.Contains(tiles[i].BallsInTile[j].ColorType))
                            colorsArray.Add(tiles[i].BallsInTile[j].ColorType);
                }
            }
            return colorsArray;
        }

        public Color GetShootingBallColorPath()
        {
            if (ShootingBall == null) return Color.white;
            // Samples the pixel at the centre of the sprite's rect, which is in texture pixels, so
            // atlased sprites work; e.g. a rect spanning x 128 to 192 reads x 160.
            // Texture2D.GetPixel needs a readable texture.
            Sprite sprite = ShootingBall.GetUI().GetComponentInChildren<SpriteRenderer>(true).sprite;
            int x = (int)sprite.rect.center.x;
            int y = (int)sprite.rect.center.y;
            Color pixelColor = sprite.texture.GetPixel(x, y);

            return pixelColor;
        }
        public Color GetWaitingBallColorPath()
        {
            if (WaitingBall == null) return Color.white;
            Sprite sprite = WaitingBall.GetUI().GetComponentInChildren<SpriteRenderer>(true).sprite;
            int x = (int)sprite.rect.center.x;
            int y = (int)sprite.rect.center.y;

            Color pixelColor = sprite.texture.GetPixel(x, y);

            return pixelColor;
        }

        void SetColorPath()
        {
            // The flag is cleared before the null check, so a null ball still consumes it.
            ShootingBallChanged = false;

            if (ShootingBall == null) return;

            CurrentPathColor = GetShootingBallColorPath();
        }
    }
}
