/*
 * Holds the result of one traced shot: its hit points, the balls hit and the target cells. It also
 * turns the hit points into evenly spaced dots for the aim path. AnalyzeData must run once
 * HitPoints and the hits are filled, since it sets DidHitBall and PathPoints.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    public class ShootBallData
    {
        public bool DidHitBall;
        public Vector3 BallHitPosition;
        public Tile TopCell;
        public Tile closestCell;

        public List<Vector3> HitPoints = new List<Vector3>();
        public List<BallBaseLogic> BallsHitted = new List<BallBaseLogic>();
        public List<Vector3> PathPoints = new List<Vector3>();
        
        //This is called after we finished calculating shoot data to anlayze it
        public void AnalyzeData()
        {
            // A top cell alone counts as a hit.
            DidHitBall = BallsHitted.Count > 0 || TopCell != null;

            PathPoints = CreatePathPoints();
        }

        List<Vector3> CreatePathPoints()
        {
            List<Vector3> pathPoints = new List<Vector3>();

            const float pixelToShow = 0.4f;
            float amount = 0;
            float totalAmount = 0;
            int pointsCounter = 0;
            // Fewer than two hit points yield an empty path.
            for (int i = 0; i < HitPoints.Count - 1; i++)
            {
                float amountToCheck = Vector3.Distance(HitPoints[i], HitPoints[i + 1]);
                float currentTotalAmount = totalAmount;
                totalAmount += amountToCheck;
                // The leftover distance since the last dot carries across corners. For segments of
                // length 1, dots fall at 0.4 and 0.8; the next segment starts 0.2 in, then 0.6,
                // keeping 0.4 spacing.
                float modifyPixelCalc = currentTotalAmount - amount;

                int count = 1;
                while (totalAmount - amount > pixelToShow)
                {
                    Vector3 direction = HitPoints[i + 1] - HitPoints[i];

                    Vector3 positionToUse = HitPoints[i] + direction.normalized * -modifyPixelCalc + direction * (pixelToShow * count / amountToCheck);
                    amount += pixelToShow;
                    count++;

                    pathPoints.Add(positionToUse);

                    if (i >= 1) pointsCounter++;

                    // Without super aim, dots past the first segment stop after four.
                    if (PlayerHandler.instance.IsSuperAim <= 0 && i >= 1 && pointsCounter >= 4)
                        return pathPoints;
                }
            }

            return pathPoints;
        }
    }
}
