/*
 * Plays the child tutorial items in phase order, forever. Each pass resets every item and waits
 * one second. It then acts all items of phase 0 and waits on the shared counter until their moves
 * end. It goes on to phase 1 and so on, until every item has acted. After another second, a fresh
 * pass starts in a new coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace BubbleShooter
{
    public class TutorialAnimManager : MonoBehaviour
    {
        List<TutorialAnimItem> datas = new List<TutorialAnimItem>();

        // Start is called before the first frame update
        void Start()
        {
            datas.AddRange(GetComponentsInChildren<TutorialAnimItem>(true));
            StartCoroutine(Runn());
        }
        IEnumerator Runn()
        {
            int phase = 0;
            List<TutorialAnimItem> datasCopy = new List<TutorialAnimItem>(datas);
            int saftey = 10000;
            for (int a = datasCopy.Count-1; a >=0 ; a--)
            {
                datasCopy[a].Reset();
            }
            yield return new WaitForSeconds(1f);
            while (datasCopy.Count > 0)
            {

                CounterByReferance counterE = new CounterByReferance();
                // Items with a PhaseID below 0 never match any phase, so the list would never
                // empty; this counter ends such a pass after 10000 phases.
                saftey--;
                if (saftey == 0) { Debug.LogError("Runn 10000"); yield break; }
                // Walking backwards keeps RemoveAt from skipping items, and removal means each
                // item acts only once per pass.
                for (int a = datasCopy.Count-1; a >=0; a--)
                {
                    if(datasCopy[a].PhaseID == phase)
                    {
                        datasCopy[a].Act(counterE);
                        datasCopy.RemoveAt(a);
                    }
                    
                }
                while (!counterE.IsFinish() )
                {
                    yield return null;
                }
                phase++;

            }
            yield return new WaitForSeconds(1f);
            StartCoroutine(Runn());
        }
    }

}
