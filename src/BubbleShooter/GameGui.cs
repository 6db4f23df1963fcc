/*
 * Drives the in-game HUD: it sizes the switch-ball button and the halos behind the waiting and
 * shooting balls to the grid's ball radius, then keeps them spinning every frame. Create reads
 * PlayerHandler's waiting-ball position and GameGrid's ball radius, so both instances must already
 * exist, and it starts the endless spin coroutine. Halo colours are pulled from PlayerHandler on
 * request, and ShowHideBackShootingBall grows or shrinks the shooting halos over 0.3 seconds.
 * Sprites whose name contains "Arrow" are skipped by every scaling and rotation pass.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace BubbleShooter
{
    public class GameGui : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Awake, so it points at the last GameGui to wake.
        /// </summary>
        public static GameGui instance;
        public Text ScoreText;
        public TextMesh MovesText;
        public RectTransform SwitchBallButton;

        public RectTransform BoostLeft;
        public RectTransform BoostRight;
        public RectTransform BoostDown;
        public RectTransform SpinnigSwitch;
        [Space(10)]
        public Transform BoostLeftPos;
        public Transform BoostRightPos;
        private int animateBarStar;				
        public Image StarBar;						
        public Transform[] StarsBarParents;

        public Transform cannonA;
        public Transform cannonB;
        public SpriteRenderer[] waitingBallBacks;
        public SpriteRenderer[] shootingBallBacks;
        void Awake()
        {
            instance = this;
        }

        public void Create()
        {
            SetSwitchButtonPosition();
            SetBoostsPosition();
            // The 1.8 factor matches the full size used by ShowHideBackShootingBall, so its grow
            // animation ends at the size set here.
            for (int i = 0; i < waitingBallBacks.Length; i++)
                if (!waitingBallBacks[i].name.Contains("Arrow"))
                    waitingBallBacks[i].transform.localScale = GraphicHelper.GetScaleToBallSize(waitingBallBacks[i].sprite, 1.8f);
            for (int i = 0; i < shootingBallBacks.Length; i++)
                if (!shootingBallBacks[i].name.Contains("Arrow"))
                    shootingBallBacks[i].transform.localScale = GraphicHelper.GetScaleToBallSize(shootingBallBacks[i].sprite, 1.8f);
        }

        public void OnClickMenu()
        {
            // && binds tighter than ||, so the click is ignored when a menu panel is open, or
            // while the game is running and the grid's balls aren't ready; after game over the
            // pause panel opens even if balls aren't ready.
            if (!GameHandler.instance.IsGameOver && !GridMovement.instance.BallsReady || MenuPanel.CurrentlyIn)
                return;
            PauseGamePanel.instance.Show();
            Audio.instance.playSound("Click", 0.05f);
        }

        public void OnBuyBoost(BoostGui boost)
        {
        }

        void SetBoostsPosition()
        {
        }

        void SetSwitchButtonPosition()
        {
            // A z offset of -1 puts the button in front of the waiting ball.
            SwitchBallButton.transform.position = PlayerHandler.instance.WaitingBallPos.position + new Vector3(0, 0, -1f);
            Vector3[] corners = new Vector3[4];
            SwitchBallButton.GetWorldCorners(corners);
            // Corners 0 and 2 are opposite corners, giving the button's world-space width.
            float switchButtonW = Mathf.Abs(corners[0].x - corners[2].x);
            // Rescales so the width becomes 1.6 ball radii; e.g. width 2 and radius 0.5 multiply
            // the scale by 0.4, giving width 0.8.
            SwitchBallButton.localScale *= (GameGrid.instance.BallRadius * 1.6f) / switchButtonW;

            // The coroutine never ends, so each extra call to Create adds another one and speeds
            // up the spin.
            StartCoroutine(SpinSwitchButton());
        }

        IEnumerator SpinSwitchButton()
        {
            float speed = 10;
            float addM = 0;
            float addD = 1;
            Transform ArrowRHolder = SpinnigSwitch.Find("ArrowRHolder");
            Transform ArrowLHolder = SpinnigSwitch.Find("ArrowLHolder");
            while (true)
            {
                // addM ping-pongs between 0 and 1 at one unit per second, overshooting by at most
                // one frame's delta.
                if (addM <= 0)
                    addD = 1;
                if (addM >= 1)
                    addD = -1;
                addM += Time.deltaTime * addD;
                // Rotates clockwise at 10 degrees per second when addM is 0, rising to 60 when
                // addM is 1.
                SpinnigSwitch.localEulerAngles -= new Vector3(0, 0, speed + speed * 5 * addM * addM) * Time.deltaTime;
                // The arrows pulse between 0.5 and 0.75 scale in step with the spin.
                ArrowRHolder.localScale = Vector3.one * (0.5f + 0.25f * addM);
                ArrowLHolder.localScale = ArrowRHolder.localScale;

                // Halos turn the other way at a steady 20 degrees per second.
                for (int i = 0; i < waitingBallBacks.Length; i++)
                    if (!waitingBallBacks[i].name.Contains("Arrow"))
                        waitingBallBacks[i].transform.localEulerAngles += new Vector3(0, 0, speed * 2 * Time.deltaTime);
                for (int i = 0; i < shootingBallBacks.Length; i++)
                    if (!shootingBallBacks[i].name.Contains("Arrow"))
                        shootingBallBacks[i].transform.localEulerAngles += new Vector3(0, 0, speed * 2 * Time.deltaTime);
                yield return null;
            }
        }

        public void SetWaitingBallBackColor()
        {
            // Unlike the scaling passes, colouring includes the Arrow sprites.
            for (int i = 0; i < waitingBallBacks.Length; i++)
                waitingBallBacks[i].color = PlayerHandler.instance.GetWaitingBallColorPath();
        }

        public void SetShootingBallBackColor()
        {
            for (int i = 0; i < shootingBallBacks.Length; i++)
                shootingBallBacks[i].color = PlayerHandler.instance.GetShootingBallColorPath();
        }

        public IEnumerator ShowHideBackShootingBall(bool big)
        {
            float StartTime = Time.time;
            float normalize = 0;
            // The target size comes from the first halo's sprite and is applied to all halos.
            Vector3 scaleBig = GraphicHelper.GetScaleToBallSize(shootingBallBacks[0].sprite, 1.8f);
            while (normalize < 1)
            {
                // normalize can pass 1 on the last frame, but Vector3.Lerp clamps it, so the final
                // scale is exactly scaleBig or zero.
                normalize = (Time.time - StartTime) / 0.3f;
                for (int i = 0; i < shootingBallBacks.Length; i++)
                {
                    if (!shootingBallBacks[i].name.Contains("Arrow"))
                    {
                        if (big)
                            shootingBallBacks[i].transform.localScale = Vector3.Lerp(Vector3.zero, scaleBig, normalize);
                        if (!big)
                            shootingBallBacks[i].transform.localScale = Vector3.Lerp(scaleBig, Vector3.zero, normalize);
                    }
                }
                yield return null;
            }
        }
    }
}
