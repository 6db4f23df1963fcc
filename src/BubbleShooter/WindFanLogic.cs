/*
 * A wind fan ball that cannot be hit and is not moved by conveyor belts. After the grid is built,
 * it flood-fills from its own tile through neighbouring tiles, collecting every wind ball it
 * reaches. It then links those balls in discovery order through NextWind, and WindFanUI animates
 * along the resulting list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BubbleShooter
{
    public class WindFanLogic : BallBaseLogic
    {
        public List<BallBaseLogic> WindFanWind;

        public override BallBaseUI CreatePlayObjectUI()
        {
            return  UnityEngine.Object.Instantiate(PrefabReferance.instance.WIND_FAN).GetComponent<BallBaseUI>();
        }

        public override bool CanMoveConveyorBelt()
        {
            return false;
        }

        public override BallBaseLogic.CanBeHitTypes GetCanBeHitType()
        {
            return BallBaseLogic.CanBeHitTypes.NON;
        }

        /// <summary>
        /// A pass expands each unvisited tile of a collected ball and adds wind balls found in its
        /// unvisited neighbours. Passes repeat until one adds nothing. Only tiles holding collected
        /// balls are expanded, so the fill follows connected wind tiles only.
        /// </summary>
        public override void AfterGridCreated()
        {
            //Standart flood code
            Tile.GlobalSearchCounter++;
            WindFanWind = new List<BallBaseLogic>()
            {
                this
            };

            bool found = false;
            do
            {
                found = false;
                for (int ii = 0; ii < WindFanWind.Count; ii++)
                {
                    if (WindFanWind[ii].CurrentTile.SearchCounter == Tile.GlobalSearchCounter)
                        continue;

                    WindFanWind[ii].CurrentTile.SearchCounter = Tile.GlobalSearchCounter;
                    for (int k = 0; k < WindFanWind[ii].CurrentTile.Neighbors.Count; k++)
                    {
                        Tile nt = WindFanWind[ii].CurrentTile.Neighbors[k];
                        if (nt.SearchCounter == Tile.GlobalSearchCounter)
                            continue;

                        for (int j = 0; j < nt.BallsInTile.Count; j++)
                        {
                            var ball = nt.BallsInTile[j];
                            if (ball != null && ball.MainType == BallObjectType.WIND_FAN_WIND && !WindFanWind.Contains(ball))
                            {
                                WindFanWind.Add(ball);
                                found = true;
                            }
                        }
                    }
                }
            } while (found);

            // Drops the fan itself, which seeded the search, so the list holds only wind balls in
            // the order found.
            WindFanWind.RemoveAt(0);

            // Each wind ball points to the next one found; the last one's NextWind is not set
            // here.
            for (int i = 0; i < WindFanWind.Count-1; i++)
            {
                (WindFanWind[i] as WindFanWindLogic).NextWind = WindFanWind[i + 1] as WindFanWindLogic;
            }

            base.AfterGridCreated();
        }
    }
}
