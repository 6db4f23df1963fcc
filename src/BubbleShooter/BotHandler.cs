/*
 * Runs automated test plays. Static lists of bot scores and moves persist across reloads of the
 * game scene. Each run shows the try count and reloads the scene until the move list holds ten
 * entries. CalculateShots sweeps aim points across the play area, tracing each shot and passing
 * its data to the game handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace BubbleShooter
{
	public class BotHandler : MonoBehaviour
	{
		public static BotHandler instance;
		public static List<int> BotScores = new List<int>();
		public static List<int> BotMoves = new List<int>();
		public GameObject BackToEditorButton;
		public Text BotGames;
		
		private const int maxTrys = 10;
		private int devisions = 100;
		
		public void BackToEditorOnClick()
		{
			return;
		}
		private void Awake()
		{
			instance = this;
		}

		public void Create()
		{
			StartCoroutine(LogicRoutine());
		}

		private IEnumerator LogicRoutine()
		{		
			
			BotGames.text = "Trys " + (BotScores.Count + 1) + "/" + maxTrys;
	        BotGames.gameObject.SetActive(true);
			yield return new WaitForFixedUpdate();
			
			if(BotMoves.Count < maxTrys)
			{
				UnityEngine.SceneManagement.SceneManager.LoadScene("GameBbl");
			}
			else
			{
				BackToEditorOnClick();
			}
		}

		public void CalculateShots(Dictionary<Vector3,int> xPosAndHitCount)
		{
			float leftX = GameGrid.instance.LeftCollider.position.x;
			float rightX = GameGrid.instance.RightCollider.position.x;
			devisions = 100; 
			float lowestShootPoint = InputHandler.instance.GetLowestShootY();
			
			float currentZ = 0;
			for (int i = 0;i <= devisions;i++)
			{
				
				// Gives 101 evenly spaced x values from the left to the right collider; i=50 gives
				// their midpoint.
				float currentX = leftX + (rightX - leftX) * ((float) i / (float) devisions);
				
				
				Vector3 shootingDir = new Vector3(currentX,lowestShootPoint,currentZ);
				
				ShootBallData shootBall = new ShootBallData();
				// Each trace starts from the shooting ball's position.
				shootBall.HitPoints.Add(PlayerHandler.instance.ShootingBallPos.position);
				InputHandler.instance.RayStart(shootingDir,shootBall);
				
				shootBall.AnalyzeData();
				GameHandler.instance.CalculateBallShootData(shootBall,true);
			}
		}

		private void ResetBallToShooting(BallBaseLogic shootingBall, Tile cellToClear)
		{
		}
		
		/// <summary>
		/// Returns the key with the most hits. If that count is below 2, it instead returns the key
		/// reached when a random countdown hits zero, while maxHits still reports the real best
		/// count.
		/// </summary>
		private Vector3 GetBestShootPosition(Dictionary<Vector3,int> xPosAndHitCount,out int maxHits)
		{
			int maxHits1 = 0;
			Vector3 maxPos = Vector3.zero;
			int randomIndex = Random.Range(0,devisions);
			Vector3 randomPos = Vector3.zero;
			
			foreach (var vector3 in xPosAndHitCount.Keys)
			{
				int hits = xPosAndHitCount[vector3];
				if (hits > maxHits1)
				{
					maxHits1 = hits;
					maxPos = vector3;
				}
				randomIndex--;
				if (randomIndex == 0)
				{
					randomPos = vector3;
				}
			}

			if (maxHits1 < 2)
			{
				maxPos = randomPos;
			}

			maxHits = maxHits1;
			
			return maxPos;
		}
	}
}
