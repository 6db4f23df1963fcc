/*
 * Drives one element of a looping tutorial demo: when its phase comes, it can show or hide itself,
 * swap its image sprite and glide to a target, and later return to its authored state. The first
 * Act or Reset snapshots the element's active flag, sprite and local position, so that Reset can
 * undo what Act changed. A glide increments the shared counter when it starts and decrements it
 * when it ends, so the caller can wait for all of a phase's moves.
 */
using BlockBlastTwo;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace BubbleShooter
{
    public class TutorialAnimItem : MonoBehaviour
    {
        public int PhaseID;
        public Transform MoveTo;
        public bool SetOn=false;
        public bool SetOff=false;
        public Sprite ChangeSprite;
        private bool activeR;
        private Sprite spriteR;
        private bool cache;
        private Vector3 positionStart;

        public void Act(CounterByReferance counter)
        {
            if (!cache) { Cache(); }
            if (SetOn) { this.gameObject.SetActive(true); }
            if (SetOff) 
            { this.gameObject.SetActive(false);
                // Hiding also spawns the explode effect at this element's position, so the element
                // seems to burst.
                GameObject g = ReferanceHandler.Get(ReferanceHandler.instance.BubbleExplodeTutorial);
                g.transform.position = this.transform.position;
                g.SetActive(true);
            }
            if (ChangeSprite) { GetComponent<UnityEngine.UI.Image>().sprite = ChangeSprite; }
            if (MoveTo) { StartCoroutine(MoveObjectToTile(counter)); }

        }
        public void Reset()
        {
            if (!cache) { Cache(); }         
            this.gameObject.SetActive(activeR);
            if (ChangeSprite) { GetComponent<UnityEngine.UI.Image>().sprite = spriteR; }
            this.transform.localPosition = positionStart;
        }

        void Cache()
        {
            cache = true;
            activeR =this.gameObject.activeSelf;
            if (ChangeSprite) { spriteR = GetComponent<UnityEngine.UI.Image>().sprite; }
            positionStart = this.transform.localPosition;
        }
      
        
        public IEnumerator MoveObjectToTile(CounterByReferance counter)
        {
            counter.counter++;
            float startTime = Time.time;
            float normalize = 0;
            Vector3 fromPos = transform.position;
            Vector3 toPos = MoveTo.position;
            // The glide takes 0.2 s for every 0.75 units of distance: a 1.5-unit move gives
            // multiply 2 and lasts 0.4 s.
            float multiply = Vector3.Distance(fromPos, toPos) /0.75f;
            while (normalize < 1f)
            {
                normalize = multiply > 0f ? ((Time.time - startTime) /(0.2f*multiply)) : 1f;
                normalize = normalize > 1 ? 1 : normalize;
                transform.position = Vector3.Lerp(fromPos, toPos, normalize);
                yield return null;
            }
            counter.counter--;

        }

 
    }

}
