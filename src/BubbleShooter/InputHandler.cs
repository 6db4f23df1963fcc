/*
 * Turns left-mouse input into an aim preview and a shot for the player's current ball. Each frame
 * Update converts the pointer to a world point at z 0 and, unless CantClick blocks it, sends press
 * and drag to OnMouseMoved and release to OnMouseUp. Both paths call RayStart, which resets the
 * step budget and lets CalcRay trace a bouncing 2D raycast from the shooting position, filling a
 * ShootBallData with hit points, hit balls and a top cell. The preview passes that data to
 * PlayerHandler.ShowBallPath, while ShootBall also sets BallShooted, prepares the trail and hands
 * the data to GameHandler.CalculateBallShootData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BubbleShooter;

namespace BubbleShooter
{
	public class InputHandler : MonoBehaviour 
	{	
		/// <summary>
		/// Set in Awake, so the last instance to wake is the one every caller reaches.
		/// </summary>
		public static InputHandler instance;

		/// <summary>
		/// Step budget for CalcRay: RayStart sets it to 100 and each call decrements it first, so
		/// one trace casts at most 99 rays.
		/// </summary>
		int mRecrusiveMaxCount;

		public bool PressedOnce;

		/// <summary>
		/// Set by ShootBall and never cleared in this class; while true, both CantClick and
		/// CanShowAimAndShoot reject input.
		/// </summary>
		public bool BallShooted; 

		/// <summary>
		/// Written only by OnMouseMoved when aiming is allowed, so a held button re-traces only
		/// after the pointer moves.
		/// </summary>
		Vector3 lastMousePosition;

		void Awake()
		{
			InputHandler.instance = this;

			PressedOnce = false;
		}

		public bool CantClick()
		{
			return BallShooted || GridMovement.instance.BallsReady == false || MenuPanel.CurrentlyIn != null || PlayerHandler.instance.IsSwitchingBall;
		}
				
		void Update()
		{
			if(CantClick())
				return;
			Vector3 mousePosition = Input.mousePosition;
			// A depth of 10 gives ScreenToWorldPoint a point in front of the main camera; z is
			// then zeroed so the aim lies on the 2D play plane.
			mousePosition.z = 10;
			mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
			mousePosition.z = 0;

			if (Input.GetMouseButtonDown(0))
			{
				OnMouseDown(mousePosition);
			}
		    else if(Input.GetMouseButton(0))
			{
				// mouse pointer is still on the screen and was moved
				if (lastMousePosition != mousePosition) 
				{
					OnMouseMoved(mousePosition);
				}
			}
			else if (Input.GetMouseButtonUp(0))
			{
				OnMouseUp(mousePosition);
			}
		}

		void OnMouseDown (Vector3 mousePosition)
		{
			// A press is handled as a move, so the preview appears on the first frame of the
			// press.
			OnMouseMoved(mousePosition);
		}

		void OnMouseMoved (Vector3 mousePosition)
		{
			if(!CanShowAimAndShoot(mousePosition))
			{
				
				// Passing null clears the aim preview.
				PlayerHandler.instance.ShowBallPath(null); 
				return;
			}

			lastMousePosition = mousePosition;

			ShootBallData data = new ShootBallData();
			// The shooting position is always the first hit point, so the drawn path starts at the
			// ball.
			data.HitPoints.Add(PlayerHandler.instance.ShootingBallPos.position);

			RayStart(mousePosition,data);
			data.AnalyzeData();

			PlayerHandler.instance.ShowBallPath(data);
			PressedOnce = true;
		}

		void OnMouseUp (Vector3 mousePosition)
		{
			if(!CanShowAimAndShoot(mousePosition))
			{				
				PlayerHandler.instance.ShowBallPath(null); 
				return;
			}

			// The path is traced again from the release point rather than reusing the last
			// preview.
			ShootBall(mousePosition);
			PlayerHandler.instance.ShowBallPath(null);
		}

		private bool CanShowAimAndShoot(Vector3 mousePosition) {
			if(BallShooted) {
				return false;
			}

			if (PlayerHandler.instance.IsSwitchingBall) {
				return false;
			}

			if (GameHandler.instance.IsGameOver) {
				return false;
			}

			// Example: shooting position y 2 and BallRadius 0.5 give a limit of 2.5, so a pointer
			// at y 2.4 hides the aim and cancels a release.
			if (mousePosition.y < GetLowestShootY()) {
				return false;
			}
			return true;
		}

		public float GetLowestShootY ()
		{
			return PlayerHandler.instance.ShootingBallPos.position.y + (GameGrid.instance.BallRadius * 1f);
		}

		public void ShootBall(Vector3 target)
		{
			GameGui.instance.StartCoroutine(GameGui.instance.ShowHideBackShootingBall(false));
			
			BallShooted = true;
			GameHandler.instance.OnBallShooted(PlayerHandler.instance.ShootingBall);

			ShootBallData data = new ShootBallData();
			data.HitPoints.Add(PlayerHandler.instance.ShootingBallPos.position);

			RayStart(target,data);
			data.AnalyzeData();

			PlayerHandler.instance.ShowBallPath(data);

			// Bombs and fireballs get their own trail object; every other type uses the default
			// trail.
			if(PlayerHandler.instance.ShootingBall.MainType == BallBaseLogic.BallObjectType.BOMB)
			{
				PlayerHandler.instance.BallTrail = ReferanceHandler.instance.BombTrail;
			}
			else if(PlayerHandler.instance.ShootingBall.MainType == BallBaseLogic.BallObjectType.FIREBALL)
			{
				PlayerHandler.instance.BallTrail = ReferanceHandler.instance.FireballTrail;
			}
			else
				PlayerHandler.instance.BallTrail = ReferanceHandler.instance.BallTrail;

			PlayerHandler.instance.BallTrail.transform.position = PlayerHandler.instance.ShootingBall.GetUI().transform.position;
			PlayerHandler.instance.BallTrail.GetComponent<TrailRenderer>().Clear();
			// Clear drops old trail vertices and the off-on toggle re-enables the trail at the
			// ball's position.
			PlayerHandler.instance.BallTrail.SetActive(false);
			PlayerHandler.instance.BallTrail.SetActive(true);


			ParticleSystem[] trails = PlayerHandler.instance.BallTrail.GetComponentsInChildren<ParticleSystem>();
			for(int i = 0; i < trails.Length;i++)
			{
				trails[i].Play(true);
			}

			Audio.instance.playSound("ShootBall", 0.05f);

			GameHandler.instance.CalculateBallShootData(data, false);
			PlayerHandler.instance.IsSuperAim--;
		}

		public void RayStart(Vector3 mousePosition,ShootBallData data)
		{
			mRecrusiveMaxCount = 100;

			Vector3 source = PlayerHandler.instance.ShootingBallPos.position;

			Vector3 direction = mousePosition - source;
						
			// Colliders hidden here stay inactive until the whole trace ends, so later rays cannot
			// hit them again.
			List<GameObject> setActiveAtEnd = new List<GameObject>();

			CalcRay(source,direction,null,setActiveAtEnd,data);

			for(int i = 0; i < setActiveAtEnd.Count;i++)
			{
				setActiveAtEnd[i].SetActive(true);
			}
		}

		Vector3 ManipulateHitPoint(Vector2 hitPoint)
		{
			return (Vector3)hitPoint;
		}

		/// <summary>
		/// Casts one ray per call and recurses for bounces. setActive is the collider hidden by the
		/// previous step so this ray does not hit it again; it is shown once this step is done,
		/// unless it is held in setActiveAtEnd.
		/// </summary>
		void CalcRay(Vector3 source,Vector3 direction,GameObject setActive,List<GameObject> setActiveAtEnd,ShootBallData data)
		{
			mRecrusiveMaxCount--;
			if(mRecrusiveMaxCount == 0)
			{
				if(setActive != null)
				{
					setActive.SetActive(true);
				}

				return;
			}

			RaycastHit2D hit2D = Physics2D.Raycast(source, direction);

			if(hit2D.collider == null)
			{
				if(setActive != null)
				{
					setActive.SetActive(true);
				}

				return;
			}

			// Used by the layer 9 branch; the layer 12 branch computes its own.
			Vector3 reflect = Vector3.Reflect(direction, (Vector3)hit2D.normal);

			if(setActive != null && setActiveAtEnd.Contains(setActive) == false)
			{
				setActive.SetActive(true);
			}

			// Layer 10: the ray goes on in the same direction from the hit point with that
			// collider hidden; a fireball's trace ends here.
			if(hit2D.collider.gameObject.layer == 10)
			{
				data.HitPoints.Add(ManipulateHitPoint(hit2D.point));

				setActive = hit2D.collider.gameObject;
				setActive.SetActive(false);

				if(PlayerHandler.instance.ShootingBall.MainType != BallBaseLogic.BallObjectType.FIREBALL)
					CalcRay(hit2D.point, direction, setActive,setActiveAtEnd,data);					
			} 
			else if(hit2D.collider.gameObject.layer == 9 || hit2D.collider.gameObject.layer == 10)
			{
				// Layer 9: the ray bounces off the surface along the reflected direction; a
				// fireball's trace ends here.
				data.HitPoints.Add(ManipulateHitPoint(hit2D.point));

				setActive = hit2D.collider.gameObject;
				setActive.SetActive(false);
				if(PlayerHandler.instance.ShootingBall.MainType != BallBaseLogic.BallObjectType.FIREBALL)
					CalcRay(hit2D.point, reflect,setActive,setActiveAtEnd,data);
			}
			else if(hit2D.collider.gameObject.layer == 11)
			{
				// Layer 11 ends the trace at the hit point.
				if(setActive != null)
				{
					setActive.SetActive(true);
				}
			

				data.HitPoints.Add(ManipulateHitPoint(hit2D.point));
			}
			else if(hit2D.collider.gameObject.layer == 12)
			{
				data.HitPoints.Add(ManipulateHitPoint(hit2D.point));

				BallBaseUI hitBall = hit2D.collider.gameObject.GetComponent<BallBaseUI>();
					
				data.BallHitPosition = hit2D.point;

				if(hitBall != null) {
					data.BallsHitted.Add(hitBall.logicBase);
				}

				// Fireballs and pass-through balls do not stop the ray: the ball is hidden until
				// the trace ends and the ray goes on straight.
				if(PlayerHandler.instance.ShootingBall.MainType == BallBaseLogic.BallObjectType.FIREBALL || hitBall.logicBase.GetIsPassThrough()) 
				{
					setActiveAtEnd.Add(hit2D.collider.gameObject);
					hit2D.collider.gameObject.SetActive(false);
					CalcRay(hit2D.point, direction, null,setActiveAtEnd, data);
				}
				else if(hitBall.logicBase.GetChangeDirection() != BallBaseLogic.ChangeDirectionType.NON)
				{
					setActive = hit2D.collider.gameObject;
					setActive.SetActive(false);

					if(PlayerHandler.instance.ShootingBall.MainType != BallBaseLogic.BallObjectType.FIREBALL)
					{
						if(hitBall.logicBase.MainType == BallBaseLogic.BallObjectType.WIND_FAN_WIND) {

							// The wind fan redirects only when its tile has no main ball;
							// otherwise the trace ends here. The new direction runs from this
							// tile's centre to the next wind's tile, or keeps the old direction
							// when there is no next wind.
							if(hitBall.logicBase.CurrentTile.GetMainBall() == null)
							{
								WindFanWindLogic nextWind = (hitBall.logicBase as WindFanWindLogic).NextWind;

								Vector3 currentTilePos  = hitBall.logicBase.CurrentTile.GetWorldPosition();
								Vector3 nextTurbinePos = nextWind == null ? currentTilePos + direction : nextWind.CurrentTile.GetWorldPosition();
							
								direction = nextTurbinePos - currentTilePos;
							
								data.HitPoints.Add(ManipulateHitPoint(hit2D.point));
								data.HitPoints.Add(ManipulateHitPoint(currentTilePos));
							
								setActiveAtEnd.Add(hit2D.collider.gameObject);

								setActive = null;
							
								CalcRay(currentTilePos, direction, setActive,setActiveAtEnd, data);
							}

						}
						else {

							reflect = Vector3.Reflect(direction, (Vector3)hit2D.normal);

							data.HitPoints.Add(ManipulateHitPoint(hit2D.point));
							
							CalcRay(hit2D.point, reflect, setActive,setActiveAtEnd, data);
						}
					}
					else
					{
						// A fireball stops at a direction-changing ball.
						data.HitPoints.Add(ManipulateHitPoint(hit2D.point));

					}
				} else if (setActive != null) {
					setActive.SetActive(true);
				}


			}
			else if(hit2D.collider.gameObject.layer == 13)
			{
				// Layer 13 ends the trace and snaps it to the nearest cell in the top row.
				if(setActive != null)
				{
					setActive.SetActive(true);
				}

				data.HitPoints.Add(ManipulateHitPoint(hit2D.point));

				Tile top = null;
				float nearestDis = float.MaxValue;

				// The last index of the first column serves as the top-row index in every column;
				// columns of 12 cells give index 11.
				int topRowHide = GameGrid.instance.BallCellsGrid[0].Count - 1;


				// Picks the non-null top-row cell closest to the hit point; if all are null,
				// TopCell is left unset.
				for(int i =0;i < GameGrid.instance.BallCellsGrid.Count;i++)
				{
						if(GameGrid.instance.BallCellsGrid[i][topRowHide] == null)
							continue;

					float dist = Vector3.Distance(ManipulateHitPoint(hit2D.point), GameGrid.instance.BallCellsGrid[i][topRowHide].GetWorldPosition());
					
					if(dist < nearestDis)
					{
						nearestDis = dist;
						top = GameGrid.instance.BallCellsGrid[i][topRowHide];
					}
				}

				data.BallHitPosition = hit2D.point;
				if(top != null)
				data.TopCell = top;
			}

			// Shows the collider hidden by the previous step again once this step is done.
			if(setActive != null)
			{
				setActive.SetActive(true);
			}
		}
	}
}
