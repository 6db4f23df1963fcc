/*
 * Small spinner balls that work in touching pairs; after each finished move, one ball of each pair
 * has the UI swap the contents of the two tiles with a half-turn. Pairing is done once per
 * connected group, in AfterGridCreated of whichever member runs first. It flood-fills all
 * connected balls of the same type, looks for a way to split them fully into adjacent pairs, and
 * marks every paired ball managed so later members skip the work. The move-finish subscription
 * starts in OnCreate and ends on destroy or fall.
 */
namespace BubbleShooter {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// Logic
    /// </summary>
    public class SpinnerSmallLogic : BallBaseLogic{
        SpinnerSmallUI uiObject;
        /// <summary>
        /// Set only on the first ball of each pair, so only one of the two drives the swap.
        /// </summary>
        SpinnerSmallLogic otherPair;
        /// <summary>
        /// True once this ball has been placed in a pair, whether or not it holds otherPair.
        /// </summary>
        bool managed;
        
        /// <summary>
        /// Constructor
        /// </summary>
        public SpinnerSmallLogic() { 
        }

        /// <summary>
        /// Main type
        /// </summary>
        /// <returns></returns>
        public override bool GetIsMain() {
            return false;
        }

        /// <summary>
        /// Cant
        /// </summary>
        /// <returns></returns>
        public override bool CanMoveConveyorBelt() {
            return false;
        }

        /// <summary>
        /// Hit type
        /// </summary>
        /// <returns></returns>
        public override CanBeHitTypes GetCanBeHitType() {
            return CanBeHitTypes.NON;
        }

        /// <summary>
        /// UI
        /// </summary>
        /// <returns></returns>
        public override BallBaseUI CreatePlayObjectUI() {
            this.uiObject = GameObject.Instantiate(PrefabReferance.instance.SPINNER_SMALL)
                .GetComponent<SpinnerSmallUI>();
            return this.uiObject;
        }

        /// <summary>
        /// Ready all around so we can set thire pair
        /// </summary>
        public override void AfterGridCreated() {
            if (this.managed == true)
                return;

            // A fresh global counter value marks tiles as visited for this search without clearing
            // older marks.
            Tile.GlobalSearchCounter++;
            List<BallBaseLogic> allInTheLoop = new List<BallBaseLogic>() { this };
            bool found = false;
            // Repeats passes over the growing list until a pass adds nothing, so the list ends up
            // holding every same-type ball reachable through adjacent tiles, this one included.
            do {
                found = false;
                for (int i = 0; i < allInTheLoop.Count; i++) {
                    if (allInTheLoop[i].CurrentTile.SearchCounter == Tile.GlobalSearchCounter)
                        continue;

                    allInTheLoop[i].CurrentTile.SearchCounter = Tile.GlobalSearchCounter;
                    int added = 0;
                    for (int j = 0; j < allInTheLoop[i].CurrentTile.Neighbors.Count; j++) {
                        Tile next = allInTheLoop[i].CurrentTile.Neighbors[j];

                        if (next.SearchCounter == Tile.GlobalSearchCounter)
                            continue;

                        for (int k = 0; k < next.BallsInTile.Count; k++) {
                            BallBaseLogic nextBall = next.BallsInTile[k];
                            if (nextBall != null && nextBall.MainType == this.MainType && allInTheLoop.Contains(nextBall) == false) {
                                allInTheLoop.Add(nextBall);
                                added++;
                                found = true;
                            }
                        }
                    }
                }
            } while (found == true);


            // Pairing them: Its a loop so now we assume each two nodes that opposite to each other are pair

            int k2 = 0;
            List<List<BallBaseLogic>> pairs = new List<List<BallBaseLogic>>();
            // Tries each member in turn as the first start. From a start it pairs with an adjacent
            // remaining ball, scanning from the end of the list, and removes both. It then
            // continues from a remaining ball adjacent to either of the two, or from index 0 if
            // there is none. A try stops when a start has no adjacent partner or fewer than two
            // balls remain, and only a try that empties the list is kept. If no try succeeds,
            // pairs stays empty, so for example a group of three balls gets no pairs.
            while (true) {
                List<BallBaseLogic> repet = new List<BallBaseLogic>(allInTheLoop);
                BallBaseLogic start = repet[k2];
                List<List<BallBaseLogic>> localPairsList = new List<List<BallBaseLogic>>();

                int up = 0;
                while (repet.Count >= 2) {
                    if (start == null)
                        start = repet[up];
                    up = 0;
                    for (int i = repet.Count - 1; i >= 0; i--) {
                        if (start.CurrentTile.Neighbors.Contains(repet[i].CurrentTile)) {

                            BallBaseLogic opposite = repet[i];
                            repet.RemoveAt(i);
                            repet.Remove(start);

                            localPairsList.Add(new List<BallBaseLogic>() { opposite, start });

                            for (int j = repet.Count - 1; j >= 0; j--) {
                                if (start.CurrentTile.Neighbors.Contains(repet[j].CurrentTile) ||
                                    opposite.CurrentTile.Neighbors.Contains(repet[j].CurrentTile)) {
                                    up = j;
                                    break;
                                }
                            }

                            start = null;
                            break;
                        }
                    }
                    // This start has no adjacent partner left, so the current try is abandoned.
                    if (start != null)
                        break;

                }

                if (repet.Count == 0) {
                    pairs = localPairsList;
                    break;
                }

                k2++;

                if (k2 >= allInTheLoop.Count)
                    break;
            }

            // Setting pairss

            for (int i = 0; i < pairs.Count; i++) {
                // A pair containing a ball that is already managed is skipped, so no ball is given
                // two partners.
                if ((pairs[i][0] as SpinnerSmallLogic).managed || (pairs[i][1] as SpinnerSmallLogic).managed)
                    continue;

                (pairs[i][0] as SpinnerSmallLogic).otherPair = pairs[i][1] as SpinnerSmallLogic;
                (pairs[i][0] as SpinnerSmallLogic).managed = true;
                (pairs[i][1] as SpinnerSmallLogic).managed = true;

                ((pairs[i][1] as SpinnerSmallLogic).GetUI() as SpinnerSmallUI).SetCenter(pairs[i][0] as SpinnerSmallLogic);
                ((pairs[i][0] as SpinnerSmallLogic).GetUI() as SpinnerSmallUI).SetCenter(pairs[i][1] as SpinnerSmallLogic);
            }

            base.AfterGridCreated();
        }

        /// <summary>
        /// On created
        /// </summary>
        public override void OnCreate() {
            GameHandler.instance.OnMoveFinishEvent += OnMoveFinishEvent;
            base.OnCreate();
        }

        /// <summary>
        /// Remove
        /// </summary>
        /// <param name="disableEvents"></param>
        protected override void OnDestroy(bool disableEvents, CounterByReferance counter) {
            GameHandler.instance.OnMoveFinishEvent -= OnMoveFinishEvent;
            base.OnDestroy(disableEvents, counter);
        }

        /// <summary>
        /// On fall
        /// </summary>
        /// <param name="counter"></param>
        public override void OnFall(CounterByReferance counter, int lowestY) {
            GameHandler.instance.OnMoveFinishEvent -= OnMoveFinishEvent;
            base.OnFall(counter, lowestY);
        }

        /// <summary>
        /// On finishing moves
        /// </summary>
        public void OnMoveFinishEvent(CounterByReferance counter) {
            // The second ball of each pair has no otherPair and returns here, so each pair swaps
            // once per move.
            if (this.otherPair == null)
                return;

            // If both balls held partners, the pair would swap twice, so that case is logged.
            if (this.otherPair.otherPair != null) {
                Debug.LogError("Spinner error !!!!");
            }
            this.uiObject.StartCoroutine(this.uiObject.Spin(counter, CurrentTile, this.otherPair.CurrentTile));
        }
    }
}
