/*
 * Moves the bubble grid up and down. The whole grid transform shifts so that either the topmost
 * ball reaches a cached screen-top limit or the lowest ball sits five ball radii above the
 * shooter. The move is animated in a coroutine, and nearby tiles are told when it starts and ends.
 * Create must run first, because it caches the top edge that GetScreenHighestY and every later
 * move read. Create then chains the initial move, the start animation and a delayed objectives and
 * tutorial popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace BubbleShooter
{
    public class GridMovement : MonoBehaviour {

        public static GridMovement instance;

        public Transform TopEdge;
        public Transform LowestEdge;
		/// <summary>
		/// Set to true after the first completed grid move and never reset in this class.
		/// </summary>
		public bool BallsReady;

        /// <summary>
        /// Read by GetScreenHighestY; it stays at zero until Create has run.
        /// </summary>
        Vector3 cachedTopScreenPos;

        public TutorialFinger FirstTimeTutorialFinger;

        void Awake()
        {
            instance = this;
        }

        public void Create()
        {
            float highestBallY = GameGrid.instance.GetHighestBallY();
            float lowestEdgeY = LowestEdge.transform.position.y;
            float distance = (highestBallY - lowestEdgeY);
            // Drops the grid so the highest ball ends three radii below LowestEdge; e.g. highest
            // ball at 4, edge at -2 and radius 0.5 move the grid down by 6 + 1.5 = 7.5, leaving
            // that ball at -3.5.
            transform.position -= new Vector3(0, distance + GameGrid.instance.BallRadius * 3, 0);
			
            // Cached after the shift, and every later top limit is derived from this value.
            cachedTopScreenPos = TopEdge.transform.position;

            CalculateMovementDown(() =>
            {
                AnimateOnStart();
            });
			
            // Invoked by method name after one second, so renaming ShowPopBubbles silently stops
            // the popup.
            Invoke("ShowPopBubbles", 1);
        }

        void ShowPopBubbles()
        {
            // While the in-game tutorial panel is active, neither the objectives panel nor the
            // finger appears, since the finger is shown only from the panel's callback.
            if (TutorialInGamePanel.instance.gameObject.activeInHierarchy == false)
            {
                UIStartObjectivesPanel.instance.Show(() =>
                {
                    ShowTutorialFinger();
                });
            }
        }

        void ShowTutorialFinger()
        {
            // The finger appears only on level 1, before any move has been used and before the
            // first press.
            if (GameHandler.LevelNumber != 1) return;
            if (GameHandler.instance.MovesUsed != 0) return;
            if (InputHandler.instance.PressedOnce == false)
            {
                FirstTimeTutorialFinger.transform.position = new Vector3(0f, PlayerHandler.instance.ShootingBallPos.position.y + GameGrid.instance.BallRadius * 2, 0);
                FirstTimeTutorialFinger.gameObject.SetActive(true);
            }
        }

        public float GetScreenHighestY()
        {
            // The usable top lies 0.425 radius below the cached edge.
            return cachedTopScreenPos.y - GameGrid.instance.BallRadius * 0.425f;
        }

        public void CalculateMovementDown(Action OnFinish)
        {
            float playerPosY = PlayerHandler.instance.ShootingBallPos.position.y;
            float lowestBallY = GameGrid.instance.GetLowsetBallY();
            float highestBallY = GameGrid.instance.GetHighestBallY();
            float screenHighestY = GetScreenHighestY();
            
            //Check if we need to move according to top
            float tiltTop = highestBallY - screenHighestY;

            //check if we need to move according to bottom
            float tiltBottom = lowestBallY - (playerPosY + GameGrid.instance.BallRadius*5);

            float amount;
            // The smaller gap decides which limit is used. With screen top 10, shooter -8 and
            // radius 0.5, a top ball at 12 and a lowest ball at -6 give tiltTop 2 and tiltBottom
            // -0.5. The bottom rule wins, and the grid rises 0.5, putting the lowest ball at -5.5.
            if (tiltTop < tiltBottom)
            {
                amount = tiltTop;
                // When the chosen ball is below the shooter, the grid always rises by the gap's
                // size; otherwise the gap is negated. Example: a top ball at 12 and a lowest ball
                // at 2 give tiltTop 2 and tiltBottom 7.5, so the amount is -2 and the top ball
                // lands on 10.
                if (highestBallY < playerPosY) amount = Mathf.Abs(amount);
                else amount = -amount;
            }
            else
            {
                amount = tiltBottom;
                if (lowestBallY < playerPosY) amount = Mathf.Abs(amount);
                else amount = -amount;
            }

            // Moves under 0.1 are skipped, and after a win a move runs only when a callback is
            // given. In every case BallShooted is cleared here or at the end of MoveGridC.
            if (Mathf.Abs(amount) > 0.1f && (LevelObjectives.instance.DidWin () == false || OnFinish != null))
            {
                StartCoroutine(MoveGridC(amount, OnFinish));
            }
            else
            {
                InputHandler.instance.BallShooted = false;
            }
        }

        IEnumerator MoveGridC(float amount, Action OnFinish)
        {
            float startTime = Time.time;
            float normalize = 0;
            // The grid moves at 6 units per second: an amount of -3 takes 0.5 s. The 0.1 guard
            // above keeps this duration above zero.
            float overTime = Mathf.Abs(amount) / 6f;

            Vector3 startPosition = transform.position;
            Vector3 targetPosition = startPosition;
            targetPosition.y += amount;

            // This threshold, measured before the move, picks the tiles that end up below two
            // radii above the usable top once the grid has dropped by the amount.
            float highestY = GetScreenHighestY() + GameGrid.instance.BallRadius * 2 + Mathf.Abs(amount);
            float lowestY = highestY;
            List<Tile> tilesToAnimate = new List<Tile>();
            
            //Deal with this only on bottom movement
            if (amount < 0)
            {
                // The column count comes from row 0, so the grid needs at least one row and rows
                // at least that long; empty tiles are skipped.
                for (int cols = 0; cols < GameGrid.instance.BallCellsGrid[0].Count; cols++) //cols
                {
                    for (int rows = 0; rows < GameGrid.instance.BallCellsGrid.Count; rows++)
                    {
                        if (GameGrid.instance.BallCellsGrid[rows][cols] == null) continue;
                        if (GameGrid.instance.BallCellsGrid[rows][cols].BallsInTile.Count == 0) continue;
                        Tile cellToCheck = GameGrid.instance.BallCellsGrid[rows][cols];

                        if (cellToCheck.GetWorldPosition().y < highestY)
                        {
                            tilesToAnimate.Add(cellToCheck);
                        }
                        if (cellToCheck.GetWorldPosition().y < lowestY)
                        {
                            lowestY = cellToCheck.GetWorldPosition().y;
                        }
                    }
                }
            }

            for(int i=0; i<tilesToAnimate.Count; i++)            
                tilesToAnimate[i].OnMoveBoardStart(highestY, lowestY);            

            // On the final step the loop exits without waiting another frame.
            while(normalize < 1)
            {
                normalize = (Time.time - startTime) / overTime;
                normalize = normalize > 1 ? 1 : normalize;
                transform.position = Vector3.Lerp(startPosition, targetPosition, normalize);
                if (normalize < 1) yield return null;
            }

            // Both bounds are shifted by the distance moved, so the end callback receives
            // post-move heights.
            highestY -= Mathf.Abs(amount);
            lowestY -= Mathf.Abs(amount);

            for(int i=0; i<tilesToAnimate.Count; i++)            
                tilesToAnimate[i].OnMoveBoardEnd(highestY, lowestY);
            
            transform.position = targetPosition;
            InputHandler.instance.BallShooted = false;
            if (BallsReady == false)
            {
                BallsReady = true;
            }
            if (OnFinish != null)
                OnFinish.Invoke();
        }

        void AnimateOnStart()
        {
            // Uses the same scan as a downward move but with no offset, and calls start and end
            // back to back.
            float highestY = GetScreenHighestY() + GameGrid.instance.BallRadius * 2;
            float lowestY = highestY;
            List<Tile> tilesToAnimate = new List<Tile>();
            for (int cols = 0; cols < GameGrid.instance.BallCellsGrid[0].Count; cols++) //cols
            {
                for (int rows = 0; rows < GameGrid.instance.BallCellsGrid.Count; rows++)
                {
                    if (GameGrid.instance.BallCellsGrid[rows][cols] == null) continue;
                    if (GameGrid.instance.BallCellsGrid[rows][cols].BallsInTile.Count == 0) continue;
                    Tile cellToCheck = GameGrid.instance.BallCellsGrid[rows][cols];

                    if (cellToCheck.GetWorldPosition().y < highestY)
                    {
                        tilesToAnimate.Add(cellToCheck);
                    }
                    if (cellToCheck.GetWorldPosition().y < lowestY)
                    {
                        lowestY = cellToCheck.GetWorldPosition().y;
                    }
                }
            }
            for (int i = 0; i < tilesToAnimate.Count; i++)
                tilesToAnimate[i].OnMoveBoardStart(highestY, lowestY);

            for (int i = 0; i < tilesToAnimate.Count; i++)
                tilesToAnimate[i].OnMoveBoardEnd(highestY, lowestY);

        }

    }


}
